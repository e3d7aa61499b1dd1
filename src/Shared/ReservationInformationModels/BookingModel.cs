/*
 * Booking request: the reservation plus the card-frame TransactionId, PaymentAccountId and
 * LastFour, all nullable.
 */
namespace HotelReservation.Shared.ReservationInformationModels;

public class BookingModel
{
    public ReservationModel? ReservationModel { get; set; }
    public string? TransactionId { get; set; }
    public string? PaymentAccountId { get; set; }
    public string? LastFour { get; set; }
}
