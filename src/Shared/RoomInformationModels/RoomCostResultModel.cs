/*
 * GetRoomCost result: a nullable list of RoomDailyCostModel entries.
 */
namespace HotelReservation.Shared.RoomInformationModels;

public class RoomCostResultModel
{
    public List<RoomDailyCostModel>? RoomDailyCostModels { get; set; }
}
