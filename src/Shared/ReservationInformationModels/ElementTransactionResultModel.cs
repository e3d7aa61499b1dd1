/*
 * Card-frame outcome: TransactionSetupId, PaymentAccountId and LastFour as nullable strings, plus
 * a short HotelId.
 */
namespace HotelReservation.Shared.ReservationInformationModels;

public class ElementTransactionResultModel
{
    public string? TransactionSetupId { get; set; }
    public string? PaymentAccountId { get; set; }
    public string? LastFour { get; set; }
    public short HotelId { get; set; }
}
