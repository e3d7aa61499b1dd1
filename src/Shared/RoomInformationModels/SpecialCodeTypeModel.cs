/*
 * Special code kinds, each tagged with StringValue text that differs from its name; for example,
 * RateCategoryCode carries "Company".
 */
using HotelReservation.Shared.Attributes;

namespace HotelReservation.Shared.RoomInformationModels;

public enum SpecialCodeTypeModel
{
    [StringValue("None")]
    General,
    [StringValue("Promo Code")]
    Promotion,
    [StringValue("Group Code")]
    GroupCode,
    [StringValue("Company")]
    RateCategoryCode
}
