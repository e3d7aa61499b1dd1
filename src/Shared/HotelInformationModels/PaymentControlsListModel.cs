/*
 * Result type of GetPaymentControls, declaring no members of its own.
 */
namespace HotelReservation.Shared.HotelInformationModels;

public class PaymentControlsListModel
{
}
