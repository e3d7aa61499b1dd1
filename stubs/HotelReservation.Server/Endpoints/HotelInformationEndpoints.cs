// Stand-in for the hotel booking API server: the hotel routes under api/hotelinformation.
using HotelReservation.Server.Data;
using HotelReservation.Shared.HotelInformationModels;
using HotelReservation.Shared.PolicyModels;
using static HotelReservation.Server.Endpoints.RoomInformationEndpoints;

namespace HotelReservation.Server.Endpoints;

public static class HotelInformationEndpoints
{
    public static void Map(WebApplication app)
    {
        app.MapPost("api/hotelinformation/gethoteldetails", (GetHotelDetailsModel model, HotelStore store) =>
            store.Hotel(model.HotelId) is { } hotel
                ? Success(new HotelDetailsModel { HotelName = hotel.HotelName, HotelInfo = hotel.HotelInfo })
                : Failure<HotelDetailsModel>("Unknown hotel."));

        app.MapPost("api/hotelinformation/getanalyticcodes", (GetAnalyticsModel model, HotelStore store) =>
            store.Hotel(model.HotelId) is { } hotel ? Success(hotel.AnalyticCodes) : Failure<List<AnalyticDetailsModel>>("Unknown hotel."));

        app.MapPost("api/hotelinformation/getanalytics", (GetAnalyticsModel model, HotelStore store) =>
            store.Hotel(model.HotelId) is { } hotel ? Success(hotel.Scripts) : Failure<List<ScriptDetailsModel>>("Unknown hotel."));

        app.MapPost("api/hotelinformation/getwebsetup", (GetWebSetupModel model, HotelStore store) =>
            store.Hotel(model.HotelId) is { } hotel ? Success(hotel.WebSetupModel) : Failure<WebSetupModel>("Unknown hotel."));

        app.MapGet("api/hotelinformation/getconfirmationdetails/{transactionId}", (string transactionId, HotelStore store) =>
        {
            if (!store.Bookings.TryGetValue(transactionId, out var hotelId) || store.Hotel(hotelId) is not { } hotel)
                return Failure<ConfirmationDetailsModel>("Unknown booking.");

            return Success(new ConfirmationDetailsModel
            {
                HotelName = hotel.HotelName,
                HotelAddressModel = hotel.HotelAddressModel,
                Phone = hotel.Phone,
                Email = hotel.Email,
                PolicyModel = new PolicyModel { CancellationPolicy = hotel.CancellationPolicy }
            });
        });
    }
}
