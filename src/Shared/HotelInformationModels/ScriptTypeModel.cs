/*
 * Script kinds; the one value, GoogleTagManager, carries identical StringValue text.
 */
using HotelReservation.Shared.Attributes;

namespace HotelReservation.Shared.HotelInformationModels;

public enum ScriptTypeModel
{
    [StringValue("GoogleTagManager")]
    GoogleTagManager
}
