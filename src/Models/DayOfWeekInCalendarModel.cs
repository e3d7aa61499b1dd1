using HotelReservation.Shared.RoomInformationModels;

namespace HotelReservation.Client.Models;

/// <summary>
/// One cell of a month grid. An ignored cell is a blank before the first or after the last day.
/// </summary>
public class DayOfWeekInCalendarModel
{
    public DayOfWeekInCalendarModel(DateOnly? dateOnly, DayOfWeek? dayOfWeek, int? day, bool ignore, bool canSelect, bool isSelected)
        : this(dateOnly, dayOfWeek, day, ignore, canSelect, isSelected, null)
    {
    }

    public DayOfWeekInCalendarModel(DateOnly? dateOnly, DayOfWeek? dayOfWeek, int? day, bool ignore, bool canSelect, bool isSelected, DayAvailabilityModel? dayAvailabilityModel)
    {
        DateOnly = dateOnly;
        DayOfWeek = dayOfWeek;
        Day = day;
        Ignore = ignore;
        CanSelect = canSelect;
        IsSelected = isSelected;
        DayAvailabilityModel = dayAvailabilityModel;
    }

    public DateOnly? DateOnly { get; }
    public DayOfWeek? DayOfWeek { get; }
    public int? Day { get; }
    public bool Ignore { get; }
    public bool CanSelect { get; }
    public bool IsSelected { get; }
    public DayAvailabilityModel? DayAvailabilityModel { get; }
}
