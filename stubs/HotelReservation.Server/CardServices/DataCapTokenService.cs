// Plain stand-in for the DataCap token service: wwwroot/datacap/token.js posts the card fields
// here with the hotel's public key, and an approved card gets a token that bookreservation takes
// once.
using System.Text.Json;
using HotelReservation.Server.Data;

namespace HotelReservation.Server.CardServices;

public static class DataCapTokenService
{
    public static void Map(WebApplication app)
    {
        app.MapPost("datacap/token", (TokenRequest request, HotelStore store) =>
        {
            var hotel = store.Data.Hotels.FirstOrDefault(h => h.DataCapTokenIntegrationModel?.PublicKey == request.PublicKey);
            // The script reads Token and Error as written, so these names keep their case.
            var options = new JsonSerializerOptions();
            if (hotel is null || CardCheck.Refusal(request.CardNumber, request.ExpMonth, request.ExpYear, store.Today) is not null
                || request.Cvv?.Length is not (3 or 4) || !request.Cvv.All(char.IsDigit))
            {
                return Results.Json(new { Error = "Failed to create token" }, options);
            }

            var token = Guid.NewGuid().ToString("N");
            store.DataCapTokens[token] = CardCheck.Result(hotel.HotelId, request.CardNumber!);
            return Results.Json(new { Token = token }, options);
        });
    }

    public record TokenRequest(string? PublicKey, string? CardNumber, string? ExpMonth, string? ExpYear, string? Cvv);
}
