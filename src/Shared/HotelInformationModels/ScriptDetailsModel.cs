/*
 * A script's text and its optional ScriptTypeModel; GetAnalytics returns a list.
 */
namespace HotelReservation.Shared.HotelInformationModels;

public class ScriptDetailsModel
{
    public ScriptTypeModel? ScriptTypeModel { get; set; }
    public string? Script { get; set; }
}
