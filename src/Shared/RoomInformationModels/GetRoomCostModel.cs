/*
 * GetRoomCost request for one RateId and RmTypeId: dates, adult and child counts, an optional
 * special code and chosen RequestModels; EndDate is nullable here, unlike in GetRoomRatesModel.
 */
using HotelReservation.Shared.GuestInformationModels;

namespace HotelReservation.Shared.RoomInformationModels;

public class GetRoomCostModel
{
    public DateTime StartDate { get; set; }
    public DateTime? EndDate { get; set; }
    public int NumberOfAdults { get; set; }
    public int NumberOfChildren { get; set; }
    public string? RateId { get; set; }
    public int RmTypeId { get; set; }
    public SpecialCodeDetailsModel? SpecialCodeDetailsModel { get; set; }
    public List<RequestModel>? RequestModels { get; set; }
}
