namespace HotelReservation.Shared.Attributes;

/// <summary>
/// The display text of an enum member, read back through ExtenstionClass.GetStringValue.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class StringValueAttribute : Attribute
{
    public StringValueAttribute(string value)
    {
        Value = value;
    }

    public string Value { get; }
}
