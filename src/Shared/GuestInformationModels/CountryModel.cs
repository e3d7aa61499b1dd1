/*
 * A country choice; GuestInfoForm matches the selected option to it by Id.
 */
namespace HotelReservation.Shared.GuestInformationModels;

public class CountryModel
{
    public int Id { get; set; }
    public string? Country { get; set; }
}
