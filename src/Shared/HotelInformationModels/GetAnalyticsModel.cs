/*
 * Request for both GetAnalyticCodes and GetAnalytics, carrying only a short HotelId.
 */
namespace HotelReservation.Shared.HotelInformationModels;

public class GetAnalyticsModel
{
    public short HotelId { get; set; }
}
