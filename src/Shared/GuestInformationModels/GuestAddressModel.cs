/*
 * The guest's postal address; state and country hold whole option objects picked by Id in
 * GuestInfoForm.
 */
namespace HotelReservation.Shared.GuestInformationModels;

public class GuestAddressModel
{
    public string? Address1 { get; set; }
    public string? City { get; set; }
    public StateModel? StateModel { get; set; }
    public string? Zip { get; set; }
    public CountryModel? CountryModel { get; set; }
}
