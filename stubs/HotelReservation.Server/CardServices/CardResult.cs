// Plain stand-in for the card payment services: what a checked card leaves behind.
using HotelReservation.Shared.ReservationInformationModels;

namespace HotelReservation.Server.CardServices;

public class CardResult
{
    public short HotelId { get; set; }
    public CcTypeModel? CcTypeModel { get; set; }
    public string LastFour { get; set; } = "";
}
