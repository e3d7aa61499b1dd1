/*
 * Pairs an integer Id with nullable Dscr text and nothing else.
 */
namespace HotelReservation.Shared.GuestInformationModels;

public class TitleModel
{
    public int Id { get; set; }
    public string? Dscr { get; set; }
}
