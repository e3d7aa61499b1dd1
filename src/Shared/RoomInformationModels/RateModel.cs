/*
 * One rate in the GetRoomRates list: its type and Dscr, a nullable default flag, an optional
 * transaction type and its rooms.
 */
namespace HotelReservation.Shared.RoomInformationModels;

public class RateModel
{
    public string? RateId { get; set; }
    public string? RateType { get; set; }
    public string? RateDscr { get; set; }
    public bool? IsDefaultRate { get; set; }
    public TransactionTypeModel? TransactionTypeModel { get; set; }
    public List<RoomModel>? RoomModels { get; set; }
}
