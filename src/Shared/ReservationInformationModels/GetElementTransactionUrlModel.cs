/*
 * Request pairing a ReturnUrl with the ReservationModel it concerns.
 */
namespace HotelReservation.Shared.ReservationInformationModels;

public class GetElementTransactionUrlModel
{
    public string? ReturnUrl { get; set; }
    public ReservationModel? ReservationModel { get; set; }
}
