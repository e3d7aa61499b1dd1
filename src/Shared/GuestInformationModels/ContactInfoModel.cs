/*
 * Guest contact details; GuestInfoForm requires names and a valid email, title and phone optional.
 */
namespace HotelReservation.Shared.GuestInformationModels;

public class ContactInfoModel
{
    public TitleModel? Title { get; set; }
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
    public string? Email { get; set; }
    public string? Phone { get; set; }
}
