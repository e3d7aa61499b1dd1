// Plain stand-in for the Element hosted card page that the card frame shows: a form for card
// number, month, year and CVV. An approved card redirects to the setup's ReturnUrl with
// ExpressResponseCode=0 and its PaymentAccountID and LastFour; a refused one with a non-zero code.
using System.Net;
using HotelReservation.Server.Data;
using Microsoft.AspNetCore.WebUtilities;

namespace HotelReservation.Server.CardServices;

public static class ElementCardPage
{
    public static void Map(WebApplication app)
    {
        app.MapGet("element/card", (string? TransactionSetupID, HotelStore store) =>
            TransactionSetupID is not null && store.ElementSetups.ContainsKey(TransactionSetupID)
                ? Results.Content(Form(TransactionSetupID), "text/html")
                : Results.NotFound("Unknown transaction setup."));

        app.MapPost("element/card", async (HttpRequest request, HotelStore store) =>
        {
            var form = await request.ReadFormAsync();
            string transactionSetupId = form["TransactionSetupID"].ToString();
            if (!store.ElementSetups.TryGetValue(transactionSetupId, out var setup))
                return Results.NotFound("Unknown transaction setup.");

            var query = new Dictionary<string, string?> { { "TransactionSetupID", transactionSetupId } };
            var refusal = CardCheck.Refusal(form["CardNumber"], form["ExpirationMonth"], form["ExpirationYear"], store.Today);
            if (refusal is null)
            {
                setup.Card = CardCheck.Result(setup.ReservationModel.HotelId, form["CardNumber"].ToString());
                setup.PaymentAccountId = Guid.NewGuid().ToString("N");
                query.Add("ExpressResponseCode", "0");
                query.Add("ExpressResponseMessage", "Approved");
                query.Add("PaymentAccountID", setup.PaymentAccountId);
                query.Add("LastFour", setup.Card.LastFour);
            }
            else
            {
                query.Add("ExpressResponseCode", "20");
                query.Add("ExpressResponseMessage", "Declined: " + refusal);
            }
            return Results.Redirect(QueryHelpers.AddQueryString(setup.ReturnUrl, query));
        });
    }

    private static string Form(string transactionSetupId) =>
        "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>Card</title></head><body>"
        + "<form method=\"post\" action=\"/element/card\" style=\"font-family:sans-serif\">"
        + $"<input type=\"hidden\" name=\"TransactionSetupID\" value=\"{WebUtility.HtmlEncode(transactionSetupId)}\">"
        + "<label>Card Number <input name=\"CardNumber\" autocomplete=\"cc-number\"></label><br>"
        + "<label>MM <input name=\"ExpirationMonth\" maxlength=\"2\" size=\"2\"></label> "
        + "<label>YY <input name=\"ExpirationYear\" maxlength=\"4\" size=\"4\"></label> "
        + "<label>CVV <input name=\"CVV\" maxlength=\"4\" size=\"4\"></label><br>"
        + "<button type=\"submit\">Process</button></form></body></html>";
}
