/*
 * GetHotelDetails result: a hotel's name and HotelInfo text, both nullable.
 */
namespace HotelReservation.Shared.HotelInformationModels;

public class HotelDetailsModel
{
    public string? HotelName { get; set; }
    public string? HotelInfo { get; set; }
}
