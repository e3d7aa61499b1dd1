/*
 * GetRoomRates request: a short HotelId, non-nullable start and end dates, guest counts and an
 * optional special code.
 */
namespace HotelReservation.Shared.RoomInformationModels;

public class GetRoomRatesModel
{
    public short HotelId { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public int NumberOfAdults { get; set; }
    public int NumberOfChildren { get; set; }
    public SpecialCodeDetailsModel? SpecialCodeDetailsModel { get; set; }
}
