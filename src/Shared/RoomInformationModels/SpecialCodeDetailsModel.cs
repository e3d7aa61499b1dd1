/*
 * A special code's nullable type and its entered value text.
 */
namespace HotelReservation.Shared.RoomInformationModels;

public class SpecialCodeDetailsModel
{
    public SpecialCodeTypeModel? SpecialCodeType { get; set; }
    public string? SpecialCodeValue { get; set; }
}
