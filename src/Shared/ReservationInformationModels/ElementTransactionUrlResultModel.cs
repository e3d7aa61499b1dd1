/*
 * Result holding one nullable TransactionUrl string and nothing else.
 */
namespace HotelReservation.Shared.ReservationInformationModels;

public class ElementTransactionUrlResultModel
{
    public string? TransactionUrl { get; set; }
}
