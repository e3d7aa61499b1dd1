/*
 * Carries a hotel's cancellation policy text inside ConfirmationDetailsModel.
 */
namespace HotelReservation.Shared.PolicyModels;

public class PolicyModel
{
    public string? CancellationPolicy { get; set; }
}
