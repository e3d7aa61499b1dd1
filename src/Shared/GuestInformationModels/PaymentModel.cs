/*
 * Card fields plus a token; GuestInfoForm requires the card fields only while ShouldValidateFields
 * is true.
 */
namespace HotelReservation.Shared.GuestInformationModels;

public class PaymentModel
{
    public string? CreditCard { get; set; }
    public string? ExpirationMonth { get; set; }
    public string? ExpirationYear { get; set; }
    public string? CVV { get; set; }
    public string? Token { get; set; }
    public bool ShouldValidateFields { get; set; }
}
