/*
 * Pairs an Id string with one AnalyticTypeModel value; GetAnalyticCodes returns a list.
 */
namespace HotelReservation.Shared.HotelInformationModels;

public class AnalyticDetailsModel
{
    public string? Id { get; set; }
    public AnalyticTypeModel AnalyticTypeModel { get; set; }
}
