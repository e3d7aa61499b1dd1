/*
 * Booking result: confirmation number, transaction id, and the card type and last four, each
 * nullable.
 */
namespace HotelReservation.Shared.ReservationInformationModels;

public class BookingResultModel
{
    public string? ConfirmationNumber { get; set; }
    public string? TransactionId { get; set; }
    public CcTypeModel? CcTypeModel { get; set; }
    public string? CCLastFour { get; set; }
}
