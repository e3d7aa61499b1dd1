/*
 * Holds an Id, Dscr text and decimal Price; GetRoomCostModel carries a list of these.
 */
namespace HotelReservation.Shared.GuestInformationModels;

public class RequestModel
{
    public int Id { get; set; }
    public string? Dscr { get; set; }
    public decimal Price { get; set; }
}
