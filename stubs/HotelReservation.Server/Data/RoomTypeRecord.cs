// Stand-in for the hotel booking API server: one room type of a hotel.
namespace HotelReservation.Server.Data;

public class RoomTypeRecord
{
    public int RmTypeId { get; set; }
    public string RoomType { get; set; } = "";
    public string RmDscr { get; set; } = "";
    public List<string> RoomImageUrls { get; set; } = new();
    public int RoomOrder { get; set; }
    public int MaxGuests { get; set; }
}
