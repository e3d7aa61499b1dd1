/*
 * Drives both card flows from the guest page to the confirmation: hotel 1 through a card frame and
 * hotel 2 through a token script. The main bUnit context holds the booking page. For the frame, a
 * second context renders the return page with an HttpClient aimed at the same test server, and its
 * posted result goes to ElementPaymentPage's static GoToConfirmationAsync. The DataCap tests ask
 * the token service over HTTP and call the page's result callback with the answer. JSInterop's
 * recorded calls show what the pages asked the browser to do.
 */
using System.Net.Http.Json;
using System.Text.Json;
using HotelReservation.Client.Pages.GuestInfo.DataCapPaymentProvider;
using HotelReservation.Client.Pages.GuestInfo.ElementPaymentProvider;
using HotelReservation.Shared.ReservationInformationModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;

namespace HotelReservation.Tests;

/// <summary>
/// Card payments: the card frame (Element, hotel 1) and the DataCap token (hotel 2). The browser's
/// script side is played by the test: it posts the card page's form, shows the return page as the
/// frame would, and calls back the page with what the stand-ins answer.
/// </summary>
public class PaymentTests : SiteTest
{
    public PaymentTests(WebApplicationFactory<Program> factory) : base(factory)
    {
    }

    /// <summary>
    /// Posts the card to the card page and shows the address it returns to in a frame of its own,
    /// as the browser does; gives the frame's page.
    /// </summary>
    private async Task<(BunitContext Frame, IRenderedComponent<ElementCallbackPage> Page)> PayInFrame(string transactionUrl, string cardNumber)
    {
        // Redirects are off so the card page's redirect can be read from its Location header, the
        // address the frame would show next.
        var client = Factory.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });
        // A src of /element/card?TransactionSetupID=abc posts to /element/card with setup id abc.
        var setupId = transactionUrl.Split("TransactionSetupID=")[1];
        // The expiry year is two past today's two-digit year, for example 28 in 2026, so it always
        // lies in the future.
        var response = await client.PostAsync(transactionUrl.Split('?')[0], new FormUrlEncodedContent(new Dictionary<string, string>
        {
            { "TransactionSetupID", setupId }, { "CardNumber", cardNumber }, { "ExpirationMonth", "12" }, { "ExpirationYear", $"{Today.Year % 100 + 2}" }, { "CVV", "123" }
        }));

        // A second context plays the frame, with its own loose JS, the client's services, and an
        // HttpClient aimed at the same test server as the booking page.
        var frame = new BunitContext();
        frame.JSInterop.Mode = JSRuntimeMode.Loose;
        frame.Services.AddScoped(_ => Factory.CreateClient());
        HotelReservation.Client.Program.AddServices(frame.Services);
        // Navigating before render lets ElementCallbackPage read the return address, query
        // included, when it starts. The caller disposes the context.
        frame.Services.GetRequiredService<NavigationManager>().NavigateTo(response.Headers.Location!.ToString());
        return (frame, frame.Render<ElementCallbackPage>());
    }

    private async Task<IRenderedComponent<HotelReservation.Client.App>> GuestPage(string uri, string rateType, string roomType)
    {
        var cut = OpenSearch(uri);
        await BookRoom(cut, rateType, roomType);
        await FillGuest(cut);
        return cut;
    }

    [Fact]
    public async Task An_approved_card_in_the_frame_books_and_the_back_arrow_leaves_the_frame_first()
    {
        var cut = await GuestPage("/?Hotel=1&Key=harbor", "Best Available Rate", "Harbor King Room");
        await Act(() => cut.Find("button[type=submit]").ClickAsync(new()));
        // The valid submit swaps the guest form for the card frame under a Payment Info heading.
        cut.WaitForAssertion(() => Assert.StartsWith("/element/card?TransactionSetupID=", cut.Find("#CreditCardIFrame").GetAttribute("src")), Wait);
        Assert.Equal("Payment Info", cut.Find("h1").TextContent);
        Assert.Empty(cut.FindAll("input[name='First Name']"));

        // The back arrow first returns to the guest form, not to the search, and a new submit
        // opens a fresh frame.
        await Act(() => cut.Find(".breadcrumbs_backArrow").ClickAsync(new()));
        cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindAll("input[name='First Name']")), Wait);
        Assert.Equal("Guest Info", cut.Find("h1").TextContent);
        await Act(() => cut.Find("button[type=submit]").ClickAsync(new()));
        cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindAll("#CreditCardIFrame")), Wait);

        var (frame, page) = await PayInFrame(cut.Find("#CreditCardIFrame").GetAttribute("src")!, "4111 1111 1111 1111");
        using (frame)
        {
            // The return address keeps the Key from the first page's query.
            Assert.Contains("Key=harbor", frame.Services.GetRequiredService<NavigationManager>().Uri);
            page.WaitForState(() => frame.JSInterop.Invocations["PostMessageToParentIframe"].Any(), Wait);
            // The posted result is handed to the static, which carries it to the booking page in
            // the main context.
            ElementPaymentPage.GoToConfirmationAsync((ElementTransactionResultModel)frame.JSInterop.Invocations["PostMessageToParentIframe"][0].Arguments[0]!);
        }

        // The confirmation shows the card's last four digits and its brand image.
        cut.WaitForAssertion(() => Assert.Contains("Card ending in 1111", cut.Find(".guest-details_cardEnding").TextContent), Wait);
        Assert.EndsWith("/confirmation", Navigation.Uri);
        Assert.Equal("Visa", cut.Find(".guest-details_image").GetAttribute("alt"));
        Assert.Contains("Dear, Mr. Lovelace, Ada", cut.Find(".confirmation-message_container").TextContent);
    }

    [Fact]
    public async Task A_refused_card_shows_the_card_error_in_the_frame_and_books_nothing()
    {
        var cut = await GuestPage("/?Hotel=1", "Best Available Rate", "Harbor King Room");
        await Act(() => cut.Find("button[type=submit]").ClickAsync(new()));
        cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindAll("#CreditCardIFrame")), Wait);

        var (frame, page) = await PayInFrame(cut.Find("#CreditCardIFrame").GetAttribute("src")!, "4111 1111 1111 1112");
        using (frame)
        {
            // The refused card is reported inside the frame, nothing is posted to the parent, and
            // the booking page stays on /guestinfo.
            page.WaitForAssertion(() => Assert.Contains("There was an issue with processing your card: Declined: Invalid card number 20", page.Markup), Wait);
            Assert.Empty(frame.JSInterop.Invocations["PostMessageToParentIframe"]);
        }
        Assert.EndsWith("/guestinfo", Navigation.Uri);
    }

    /// <summary>
    /// Opens hotel 2's guest page, where the card inputs sit in the form itself, then fills them
    /// and submits. It returns once the page has called PostMntryToken with hotel 2's public key as
    /// the second argument.
    /// </summary>
    private async Task<(IRenderedComponent<HotelReservation.Client.App> Cut, IRenderedComponent<DataCapPaymentPage> Page)> DataCapPage()
    {
        var cut = await GuestPage("/?Hotel=2", "Lakeside Flexible", "Lake View King");
        cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindAll("input[data-token=card_number]")), Wait);
        await Act(() => cut.Find("input[data-token=card_number]").ChangeAsync(new() { Value = "4111111111111111" }));
        await Act(() => cut.Find("input[data-token=exp_month]").ChangeAsync(new() { Value = "12" }));
        await Act(() => cut.Find("input[data-token=exp_year]").ChangeAsync(new() { Value = $"{Today.Year % 100 + 2}" }));
        await Act(() => cut.Find("input[data-token=cvv]").ChangeAsync(new() { Value = "123" }));
        await Act(() => cut.Find("button[type=submit]").ClickAsync(new()));
        cut.WaitForAssertion(() => Assert.Equal("lakeside-public-key", JSInterop.VerifyInvoke("PostMntryToken").Arguments[1]), Wait);
        return (cut, cut.FindComponent<DataCapPaymentPage>());
    }

    /// <summary>
    /// What the token script asks of the stand-in token service for the card.
    /// </summary>
    private async Task<JsonElement> RequestToken(string cardNumber)
    {
        // Posts what the page would send, with the same public key, and returns the JSON answer,
        // which the tests read for Token or Error.
        var response = await Factory.CreateClient().PostAsJsonAsync("datacap/token", new { publicKey = "lakeside-public-key", cardNumber, expMonth = "12", expYear = $"{Today.Year % 100 + 2}", cvv = "123" });
        return await response.Content.ReadFromJsonAsync<JsonElement>();
    }

    [Fact]
    public async Task A_good_card_gets_a_token_that_books_once_the_script_is_loaded()
    {
        var (cut, page) = await DataCapPage();
        // The token script is loaded exactly once, from the hotel's token URL.
        Assert.Equal("/datacap/token.js", Assert.Single(JSInterop.Invocations["loadJs"]).Arguments[0]);

        var answer = await RequestToken("4111 1111 1111 1111");
        // A null error with the issued token, as the script would call back, books the stay and
        // opens the confirmation.
        await page.InvokeAsync(() => page.Instance.DataCapResultCallbackAsyc(null!, answer.GetProperty("Token").GetString()!));

        cut.WaitForAssertion(() => Assert.Contains("Card ending in 1111", cut.Find(".guest-details_cardEnding").TextContent), Wait);
        Assert.Matches(@"Your confirmation number is 2-\d+", cut.Find(".confirmation-message_container").TextContent);
    }

    [Fact]
    public async Task A_bad_card_shows_the_modal_until_close_and_a_token_not_issued_is_refused()
    {
        var (cut, page) = await DataCapPage();

        var answer = await RequestToken("4111 1111 1111 1112");
        // An error with no token shows the card message in the modal, which stays open until its
        // button is clicked.
        await page.InvokeAsync(() => page.Instance.DataCapResultCallbackAsyc(answer.GetProperty("Error").GetString()!, null!));
        page.WaitForAssertion(() => Assert.Contains("Please enter a valid credit card number.", page.Find("#automation-expired-session-modal-overlay").TextContent), Wait);
        await Act(() => page.Find("#automation-expired-session-modal-overlay button").ClickAsync(new()));
        page.WaitForAssertion(() => Assert.Empty(page.FindAll("#automation-expired-session-modal-overlay")), Wait);

        // A token the service never issued reaches the booking, which fails, so the modal shows
        // the refusal and the guest stays on /guestinfo.
        await page.InvokeAsync(() => page.Instance.DataCapResultCallbackAsyc(null!, "not-issued"));
        page.WaitForAssertion(() => Assert.Contains("Unable to book reservation.", page.Find("#automation-expired-session-modal-overlay").TextContent), Wait);
        Assert.EndsWith("/guestinfo", Navigation.Uri);
    }
}
