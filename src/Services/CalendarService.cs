/*
 * Lays out one month as rows of seven cells, Sunday to Saturday, for a calendar view.
 * BuildCalendar walks the weekday slots one at a time. It pads the first row with blank cells
 * until the month's first weekday and pads the last row after the month ends. Each real day gets
 * its date, a flag for being on or after the reference day, a highlight flag for the start/end
 * range and its matching availability entry. GetCalendarDate picks that reference day from the
 * hotel operation date held in the shared AppDataService, or from UTC now when that date is
 * absent.
 */
using HotelReservation.Shared.RoomInformationModels;
using System;
using HotelReservation.Client.Interfaces;
using HotelReservation.Client.Models;
namespace HotelReservation.Client.Services
{
    public class CalendarService : ICalendarService
    {
        private readonly AppDataService _appDataService;

        public CalendarService(AppDataService appDataService)
        {
            _appDataService = appDataService;
        }

        /// <summary>
        /// Passes the arguments straight to BuildCalendar; the list is read only through LINQ
        /// lookups.
        /// </summary>
        public List<List<DayOfWeekInCalendarModel>> GetDayOfWeekInCalendars(DateOnly calendarMonthYear, DateOnly startDate, DateOnly? endDate, List<DayAvailabilityModel> dayAvailabilityModels)
        {
            return BuildCalendar(calendarMonthYear, startDate,  endDate, dayAvailabilityModels);
        }

        private List<List<DayOfWeekInCalendarModel>> BuildCalendar(DateOnly calendarMonthYear, DateOnly startDate, DateOnly? endDate, IEnumerable<DayAvailabilityModel> dayAvailabilityModels)
        {
            // After this, calendarMonthYear.Day is the cutoff used for the fifth constructor
            // argument below: in the reference month it is the reference day, and in any other
            // month it is 1.
            calendarMonthYear = GetCalendarDate(calendarMonthYear);

            // build calendar
            List<List<DayOfWeekInCalendarModel>> calendar = new List<List<DayOfWeekInCalendarModel>>();
            // firstDate starts at day 1 and advances one day with each real cell, so it always
            // holds the date of the cell being added.
            DateOnly firstDate = new DateOnly(calendarMonthYear.Year, calendarMonthYear.Month, 1);
            DayOfWeek firstDayOfWeek = firstDate.DayOfWeek;
            var numOfDays = DateTime.DaysInMonth(calendarMonthYear.Year, calendarMonthYear.Month);

            // days in calendar
            Func<int, bool> isDateHighlighted = (day) => {

                bool select = false;
                // With no end date, only startDate is highlighted. With an end date, every day
                // from startDate to endDate inclusive is highlighted. When endDate is null and the
                // day is not startDate, control reaches the else branch, where the lifted
                // comparison with null is false, so nothing more is highlighted.
                DateOnly date = new DateOnly(calendarMonthYear.Year, calendarMonthYear.Month, day);

                // No End Date, display only one date
                if (!endDate.HasValue && startDate == date)
                {
                    select = true;
                }
                // Start Date and End Date
                else
                {
                    if (startDate <= date && date <= endDate)
                    {
                        select = true;
                    }
                }

                return select;
            };

            // days in calendar
            Func<int, DayAvailabilityModel> availability = (day) => {
                // Picks the first availability entry whose Date falls on that day, ignoring the
                // time of day. It gives null when nothing matches or the list is null.
                return dayAvailabilityModels?.FirstOrDefault(dd => DateOnly.FromDateTime(dd.Date) == new DateOnly(calendarMonthYear.Year, calendarMonthYear.Month, day));
            };

            // currentWeekNum indexes the row, and currentDayOfWeek runs from 1 to 7, mapped to
            // Sunday through Saturday by GetDayOfWeek. dayNumber is the next day of the month to
            // place.
            int currentWeekNum = 0;
            int currentDayOfWeek = 1;
            int dayNumber = 1;

            while (true)
            {
                // weeks in a month
                if (calendar.Count != (currentWeekNum + 1))
                {
                    // A row is created the first time currentWeekNum points past the last existing
                    // row.
                    calendar.Add(new List<DayOfWeekInCalendarModel>());
                }
                var week = calendar[currentWeekNum];
                var dayOfWeek = GetDayOfWeek(currentDayOfWeek);

                // intial week
                if (currentWeekNum == 0)
                {
                    // get first day or any date with no ignore as initial day
                    if (dayOfWeek == firstDayOfWeek || week.Any(l => l.Ignore == false))
                    {
                        // In row 0, real days start at the slot matching the month's first
                        // weekday, and after that the Any check keeps filling because the row now
                        // holds a non-ignored cell. Row 0 needs no month-length check, since at
                        // most seven days fit in it.
                        week.Add(new DayOfWeekInCalendarModel(firstDate, dayOfWeek, dayNumber, false, calendarMonthYear.Day <= dayNumber, isDateHighlighted(dayNumber), availability(dayNumber)));
                        dayNumber++;
                        firstDate = firstDate.AddDays(1);
                    }
                    // display empty boxes
                    else
                    {
                        // Leading blanks carry a null date, weekday and day number, with true as
                        // the fourth argument.
                        week.Add(new DayOfWeekInCalendarModel(null, null, null, true, false, false));
                    }
                }
                else
                {
                    // Later rows place days until dayNumber passes the month length, then switch
                    // to blank cells.
                    if (dayNumber <= numOfDays)
                    {
                        week.Add(new DayOfWeekInCalendarModel(firstDate, dayOfWeek, dayNumber, false, calendarMonthYear.Day <= dayNumber, isDateHighlighted(dayNumber), availability(dayNumber)));
                        dayNumber++;
                        firstDate = firstDate.AddDays(1);
                    }
                    else
                    {
                        // display empty boxes
                        week.Add(new DayOfWeekInCalendarModel(null, null, null, true, false, false));

                        if (GetDayOfWeek(currentDayOfWeek) == DayOfWeek.Saturday)
                        {
                            // Stops once the trailing blanks reach Saturday, which completes the
                            // final row.
                            break;
                        }
                    }
                }

                // new iteration; a month whose last day is a Saturday ends with that row
                if (GetDayOfWeek(currentDayOfWeek) == DayOfWeek.Saturday)
                {
                    // Ends the loop when the month's last day fell on Saturday, so no all-blank
                    // row follows. Example: a 31-day month starting on Wednesday gives three
                    // leading blanks and days 1 to 4, full rows for days 5 to 25, then days 26 to
                    // 31 from Sunday to Friday and one blank Saturday, five rows in all.
                    if (dayNumber > numOfDays) break;
                    currentWeekNum++;
                    currentDayOfWeek = 1;
                }
                else
                {
                    currentDayOfWeek++;
                }
            }

            return calendar;
        }

        private DateOnly GetCalendarDate(DateOnly calendarDate)
        {
            // The reference date is the calendar day of the hotel operation date, or today in UTC
            // when the data service, its form data or that value is null.
            DateOnly defaultCalendarDate = DateOnly.FromDateTime(_appDataService?.RoomFormDataModel?.HotelOperationDateTime ?? DateTime.UtcNow);
            // Only year and month are compared. A request for the reference month keeps the
            // reference day: with an operation date on the 15th, days 1 to 14 get false as the
            // fifth argument. Any other month, earlier or later, resets to day 1, so all its days
            // get true.
            if (calendarDate.Year == defaultCalendarDate.Year && calendarDate.Month == defaultCalendarDate.Month)
                calendarDate = defaultCalendarDate;
            else
                calendarDate = new DateOnly(calendarDate.Year, calendarDate.Month, 1);

            return calendarDate;
        }


        /// <summary>
        /// Maps the 1-based slot to a DayOfWeek. Any number outside 1 to 7 falls to Monday;
        /// BuildCalendar never passes one.
        /// </summary>
        private DayOfWeek GetDayOfWeek(int numOfDay)
        {
            switch (numOfDay)
            {
                case 1:
                    return DayOfWeek.Sunday;
                case 2:
                    return DayOfWeek.Monday;
                case 3:
                    return DayOfWeek.Tuesday;
                case 4:
                    return DayOfWeek.Wednesday;
                case 5:
                    return DayOfWeek.Thursday;
                case 6:
                    return DayOfWeek.Friday;
                case 7:
                    return DayOfWeek.Saturday;
                default:
                    return DayOfWeek.Monday;
            }
        }
    }
}
