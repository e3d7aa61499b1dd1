// Plain stand-in for the Element hosted card page: a transaction set up for the card frame, and
// once a card is approved, its payment account.
using HotelReservation.Shared.ReservationInformationModels;

namespace HotelReservation.Server.CardServices;

public class ElementSetup
{
    public ReservationModel ReservationModel { get; set; } = new();
    public string ReturnUrl { get; set; } = "";
    public string? PaymentAccountId { get; set; }
    public CardResult? Card { get; set; }
}
