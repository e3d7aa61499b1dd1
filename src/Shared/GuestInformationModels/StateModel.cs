/*
 * Pairs an integer Id with a State string; HotelAddressModel holds one.
 */
namespace HotelReservation.Shared.GuestInformationModels;

public class StateModel
{
    public int Id { get; set; }
    public string? State { get; set; }
}
