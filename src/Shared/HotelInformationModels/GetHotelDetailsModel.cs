/*
 * GetHotelDetails request: short HotelId, start and end dates, and a nullable RateId.
 */
namespace HotelReservation.Shared.HotelInformationModels;

public class GetHotelDetailsModel
{
    public short HotelId { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public string? RateId { get; set; }
}
