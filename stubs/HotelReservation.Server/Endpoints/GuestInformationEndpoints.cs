// Stand-in for the hotel booking API server: the guest form route under api/guestinformation.
using HotelReservation.Server.Data;
using HotelReservation.Shared.GuestInformationModels;
using static HotelReservation.Server.Endpoints.RoomInformationEndpoints;

namespace HotelReservation.Server.Endpoints;

public static class GuestInformationEndpoints
{
    public static void Map(WebApplication app)
    {
        app.MapGet("api/guestinformation/getguestformdatamodel/{hotelId}", (short hotelId, HotelStore store) =>
            store.Hotel(hotelId) is { } hotel
                ? Success(new GuestFormDataModel
                {
                    TitleModels = store.Data.TitleModels,
                    StateModels = store.Data.StateModels,
                    CountryModels = store.Data.CountryModels,
                    RequestModels = hotel.RequestModels,
                    DataCapTokenIntegrationModel = hotel.DataCapTokenIntegrationModel
                })
                : Failure<GuestFormDataModel>("Unknown hotel."));
    }
}
