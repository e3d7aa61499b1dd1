/*
 * GetAvailableDays request: a short HotelId and a StartDate only.
 */
namespace HotelReservation.Shared.RoomInformationModels;

public class GetAvailableDaysModel
{
    public short HotelId { get; set; }
    public DateTime StartDate { get; set; }
}
