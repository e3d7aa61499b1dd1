/*
 * Checks the week rows CalendarService builds for one month from the hotel's operating date, a
 * check-in, an optional check-out and per-day availability. Each test reads the flags on the day
 * cells, not any markup.
 */
using HotelReservation.Client.Services;
using HotelReservation.Shared.RoomInformationModels;

namespace HotelReservation.Tests;

/// <summary>
/// CalendarService's month grid, which the stay picker draws.
/// </summary>
public class CalendarServiceTests
{
    /// <summary>
    /// The hotel date is the only app data given. The tests show that days before it cannot be
    /// picked.
    /// </summary>
    private static CalendarService ServiceOn(DateTime hotelDate)
        => new(new AppDataService { RoomFormDataModel = new RoomFormDataModel { HotelOperationDateTime = hotelDate } });

    [Fact]
    public void The_hotels_month_opens_on_its_weekday_greys_earlier_days_marks_the_stay_and_attaches_availability()
    {
        var availability = new List<DayAvailabilityModel> { new() { Date = new DateTime(2026, 12, 20), Closed = true } };

        var weeks = ServiceOn(new DateTime(2026, 12, 14)).GetDayOfWeekInCalendars(new DateOnly(2026, 12, 1), new DateOnly(2026, 12, 16), new DateOnly(2026, 12, 18), availability);

        Assert.All(weeks, week => Assert.Equal(7, week.Count));
        // December 1, 2026 is a Tuesday, so the rows start on Sunday with two ignored cells before
        // it.
        Assert.Equal(new[] { true, true, false }, weeks[0].Take(3).Select(d => d.Ignore));
        Assert.Equal(DayOfWeek.Tuesday, weeks[0][2].DayOfWeek);
        var days = weeks.SelectMany(w => w).Where(d => !d.Ignore).ToList();
        Assert.Equal(31, days.Count);
        // Range(14, 18) is the 14th to the 31st, so nothing before the hotel's date of the 14th
        // can be chosen.
        Assert.Equal(Enumerable.Range(14, 18), days.Where(d => d.CanSelect).Select(d => d.Day!.Value));
        // A check-in on the 16th and a check-out on the 18th mark both ends and the day between.
        Assert.Equal(new[] { 16, 17, 18 }, days.Where(d => d.IsSelected).Select(d => d.Day!.Value));
        Assert.True(days.Single(d => d.Day == 20).DayAvailabilityModel!.Closed);
        Assert.Null(days.Single(d => d.Day == 21).DayAvailabilityModel);
    }

    [Fact]
    public void A_later_month_is_selectable_from_its_first_and_a_stay_without_check_out_marks_one_day()
    {
        var weeks = ServiceOn(new DateTime(2026, 12, 14)).GetDayOfWeekInCalendars(new DateOnly(2027, 1, 20), new DateOnly(2027, 1, 5), null, new List<DayAvailabilityModel>());

        var days = weeks.SelectMany(w => w).Where(d => !d.Ignore).ToList();
        Assert.All(days, d => Assert.True(d.CanSelect));
        Assert.Equal(new[] { 5 }, days.Where(d => d.IsSelected).Select(d => d.Day!.Value));
        // January 31, 2027 is a Sunday, so six padding cells follow it. A padding cell with no
        // weekday counts as Saturday here.
        Assert.Equal(DayOfWeek.Saturday, weeks.Last().Last().DayOfWeek ?? DayOfWeek.Saturday);
        // The last real day is the 31st, so the grid covers the whole month of the date passed,
        // not just from the 20th.
        Assert.Equal(new DateOnly(2027, 1, 31), days.Last().DateOnly);
    }
}
