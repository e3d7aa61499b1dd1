/*
 * GetRoomFormData result: a children-question flag, FeeLabel and hotel operation date, all
 * nullable.
 */
namespace HotelReservation.Shared.RoomInformationModels;

public class RoomFormDataModel
{
    public bool? ShouldAskChildrenQuestion { get; set; }
    public string? FeeLabel { get; set; }
    public DateTime? HotelOperationDateTime { get; set; }
}
