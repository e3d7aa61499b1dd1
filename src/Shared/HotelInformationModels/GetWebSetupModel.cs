/*
 * GetWebSetup request; MainLayout fills Key from AppDataService after reading the query string.
 */
namespace HotelReservation.Shared.HotelInformationModels;

public class GetWebSetupModel
{
    public short HotelId { get; set; }
    public string? Key { get; set; }
}
