// Stand-in for the hotel booking API server: the contents of hotels.json.
using HotelReservation.Shared.GuestInformationModels;

namespace HotelReservation.Server.Data;

public class HotelsFile
{
    public List<TitleModel> TitleModels { get; set; } = new();
    public List<StateModel> StateModels { get; set; } = new();
    public List<CountryModel> CountryModels { get; set; } = new();
    public List<HotelRecord> Hotels { get; set; } = new();
}
