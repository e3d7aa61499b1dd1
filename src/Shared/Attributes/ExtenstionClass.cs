using System.Reflection;

namespace HotelReservation.Shared.Attributes;

public static class ExtenstionClass
{
    /// <summary>
    /// The text of the member's StringValue attribute, or null when it has none.
    /// </summary>
    public static string? GetStringValue(this Enum value)
    {
        return value.GetType().GetField(value.ToString())?.GetCustomAttribute<StringValueAttribute>()?.Value;
    }
}
