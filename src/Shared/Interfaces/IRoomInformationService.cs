/*
 * Asynchronous room queries wrapped in ServiceResponseModel: form data by hotel id, day
 * availability from a start date, rates for dates and guests, and nightly costs for one rate and
 * room type.
 */
using ESS.Server.Core.Responses;
using HotelReservation.Shared.RoomInformationModels;

namespace HotelReservation.Shared.Interfaces;

public interface IRoomInformationService
{
    Task<ServiceResponseModel<RoomFormDataModel>> GetRoomFormData(short hotelId);
    Task<ServiceResponseModel<IEnumerable<DayAvailabilityModel>>> GetAvailableDays(GetAvailableDaysModel getAvailableDaysModel);
    Task<ServiceResponseModel<List<RateModel>>> GetRoomRates(GetRoomRatesModel getRoomRatesModel);
    Task<ServiceResponseModel<RoomCostResultModel>> GetRoomCost(GetRoomCostModel getRoomCostModel);
}
