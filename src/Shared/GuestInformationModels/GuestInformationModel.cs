/*
 * Everything the guest enters; each part starts non-null, so the form can read sub-models without
 * null checks.
 */
namespace HotelReservation.Shared.GuestInformationModels;

public class GuestInformationModel
{
    public ContactInfoModel ContactInfoModel { get; set; } = new();
    public GuestAddressModel GuestAddressModel { get; set; } = new();
    public PaymentModel PaymentModel { get; set; } = new();
    public List<RequestModel> RequestModels { get; set; } = new();
}
