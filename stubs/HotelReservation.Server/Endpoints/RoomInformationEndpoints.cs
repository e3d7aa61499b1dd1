// Stand-in for the hotel booking API server: the room search routes under api/roominformation.
using ESS.Server.Core.Responses;
using HotelReservation.Server.Data;
using HotelReservation.Shared.RoomInformationModels;

namespace HotelReservation.Server.Endpoints;

public static class RoomInformationEndpoints
{
    public static void Map(WebApplication app)
    {
        app.MapGet("api/roominformation/getroomformdata/{hotelId}", (short hotelId, HotelStore store) =>
        {
            var hotel = store.Hotel(hotelId);
            if (hotel is null)
                return Failure<RoomFormDataModel>("Please contact customer support for assistance.");

            return Success(new RoomFormDataModel
            {
                ShouldAskChildrenQuestion = hotel.ShouldAskChildrenQuestion,
                FeeLabel = hotel.FeeLabel,
                HotelOperationDateTime = store.Today
            });
        });

        app.MapPost("api/roominformation/getavailabledays", (GetAvailableDaysModel model, HotelStore store) =>
        {
            var hotel = store.Hotel(model.HotelId);
            if (hotel is null)
                return Failure<IEnumerable<DayAvailabilityModel>>("Unknown hotel.");

            var first = new DateTime(model.StartDate.Year, model.StartDate.Month, 1);
            var days = Enumerable.Range(0, (first.AddYears(1) - first).Days).Select(n => RoomRules.Day(hotel, first.AddDays(n), store.Today));
            return Success(days);
        });

        app.MapPost("api/roominformation/getroomrates", (GetRoomRatesModel model, HotelStore store) =>
        {
            var hotel = store.Hotel(model.HotelId);
            if (hotel is null)
                return Failure<List<RateModel>>("Unknown hotel.");

            var rates = RoomRules.OpenRates(hotel, model.StartDate, model.EndDate, model.NumberOfAdults + model.NumberOfChildren, model.SpecialCodeDetailsModel, store.Today);
            return rates.Any() ? Success(rates) : Failure<List<RateModel>>(RoomRules.NoRoomsMessage);
        });

        app.MapPost("api/roominformation/getroomcost", (GetRoomCostModel model, HotelStore store) =>
        {
            // The cost request carries no hotel; the rate id names it.
            var hotel = store.Data.Hotels.FirstOrDefault(h => h.Rates.Any(r => r.RateId == model.RateId));
            var costs = hotel is null || model.EndDate is null ? null
                : RoomRules.DailyCosts(hotel, model.StartDate, model.EndDate.Value, model.RateId, model.RmTypeId,
                    model.NumberOfAdults + model.NumberOfChildren, model.SpecialCodeDetailsModel, model.RequestModels, store.Today);
            return costs is null
                ? Failure<RoomCostResultModel>("The selected room is no longer available for this stay.")
                : Success(new RoomCostResultModel { RoomDailyCostModels = costs });
        });
    }

    public static IResult Success<T>(T data)
        => Results.Ok(new ServiceResponseModel<T> { Data = data, Success = true });

    public static IResult Failure<T>(string message)
        => Results.Ok(new ServiceResponseModel<T> { Success = false, Message = message });
}
