/*
 * A hotel's postal address inside ConfirmationDetailsModel; the state is a StateModel rather than
 * text, and every field is nullable.
 */
using HotelReservation.Shared.GuestInformationModels;

namespace HotelReservation.Shared.HotelInformationModels;

public class HotelAddressModel
{
    public string? Address1 { get; set; }
    public string? Address2 { get; set; }
    public string? City { get; set; }
    public StateModel? StateModel { get; set; }
    public string? Zip { get; set; }
}
