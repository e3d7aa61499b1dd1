/*
 * One date's cost split into Rate, Tax, Fee and Request decimals, alongside a separately stored
 * Total.
 */
namespace HotelReservation.Shared.RoomInformationModels;

public class RoomDailyCostModel
{
    public DateTime Date { get; set; }
    public decimal Rate { get; set; }
    public decimal Tax { get; set; }
    public decimal Fee { get; set; }
    public decimal Request { get; set; }
    public decimal Total { get; set; }
}
