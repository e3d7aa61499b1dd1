/*
 * GetWebSetup result, which MainLayout stores in AppDataService as WebLayoutSetupModel.
 */
namespace HotelReservation.Shared.HotelInformationModels;

public class WebSetupModel
{
    public string? Key { get; set; }
    public string? Dscr { get; set; }
}
