/*
 * Renders one month as a day-picker grid: a caption with the month name and year, a fixed
 * Sunday-to-Saturday header, then one row per week built from a grid of day models.
 * OnParametersSetAsync has the injected calendar service rebuild the grid from CalendarDate,
 * StartDate, EndDate and the availability list. BuildRenderTree then draws each day in one of
 * three forms: an empty placeholder, a disabled day, or a clickable day whose CSS classes come
 * from GetCalendarDayOptionClass. Clicking a selectable day only reports its date through
 * SelectedDateEvent, and the parent decides what that date means.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using HotelReservation.Client.Interfaces;
using HotelReservation.Client.Models;
using HotelReservation.Shared.RoomInformationModels;

namespace HotelReservation.Client.Pages.RoomInfo
{
    public class Calendar : ComponentBase
    {
        /// <summary>
        /// Weeks of the displayed month, each an inner list of day models drawn left to right under
        /// the weekday header. It starts empty, so the body renders no rows until availability data
        /// has arrived.
        /// </summary>
        private List<List<DayOfWeekInCalendarModel>> calendar = new List<List<DayOfWeekInCalendarModel>>();

        [Inject]
        private IJSRuntime _jsRuntime { get; set; } = null!;

        [Inject]
        private ICalendarService _calendarService { get; set; } = null!;

        [Parameter]
        public DateOnly CalendarDate { get; set; }

        private DateOnly _startDate;

        [Parameter]
        public DateOnly StartDate
        {
            get => _startDate;
            set
            {
                // The equality check keeps a value echoed back by the parent from raising
                // StartDateChanged again, so two-way binding does not loop.
                if (_startDate == value) return;

                _startDate = value;
                // The callback's task is started but not awaited, so the setter stays synchronous.
                StartDateChanged.InvokeAsync(value);
            }
        }
        [Parameter]
        public EventCallback<DateOnly> StartDateChanged { get; set; }

        private DateOnly? _endDate;

        [Parameter]
        public DateOnly? EndDate
        {
            get => _endDate;
            set
            {
                // Uses the same guard as StartDate, and a change between null and a date also
                // counts as a change and raises EndDateChanged.
                if (_endDate == value) return;

                _endDate = value;
                EndDateChanged.InvokeAsync(value);
            }
        }
        [Parameter]
        public EventCallback<DateOnly?> EndDateChanged { get; set; }

        /// <summary>
        /// While this is null the grid is not rebuilt, so the previous weeks keep being shown, or
        /// none on first render.
        /// </summary>
        [Parameter]
        public List<DayAvailabilityModel>? DayAvailabilityModels { get; set; }

        /// <summary>
        /// Raised with the date of a clicked selectable day. This component never changes StartDate
        /// or EndDate itself on a click.
        /// </summary>
        [Parameter]
        public EventCallback<DateOnly> SelectedDateEvent { get; set; }

        /// <summary>
        /// Sequence numbers are fixed per source position, and those inside the week and day loops
        /// repeat on every iteration. Blazor's diff uses this to match elements built by the same
        /// code across renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "DayPicker-Month");
            builder.AddAttribute(2, "role", "grid");

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "DayPicker-Caption font-weight-bold h5 text-secondary");
            builder.OpenElement(5, "div");
            // The month name is formatted with the current culture, and the year is added as a
            // separate text node after a space.
            builder.AddContent(6, CalendarDate.ToString("MMMM"));
            builder.AddContent(7, " ");
            builder.AddContent(8, CalendarDate.Year);
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(9, "\r\n    ");
            // Static weekday header, Sunday first. The day lists in the grid must follow this
            // order for each cell to sit under the right column.
            builder.AddMarkupContent(10,
                "<div class=\"DayPicker-WeekDays DayPicker-Weekdays\" role=\"rowgroup\"><div class=\"DayPicker-WeekDaysRow DayPicker-WeekdaysRow\" role=\"row\">" +
                "<div class=\"DayPicker-WeekDay\" title=\"Su\" role=\"columnheader\"><div class=\"sr-only\">Sunday</div>\r\n                <div>Su</div></div>\r\n            " +
                "<div class=\"DayPicker-WeekDay\" title=\"Mo\" role=\"columnheader\"><div class=\"sr-only\">Monday</div>\r\n                <div>Mo</div></div>\r\n            " +
                "<div class=\"DayPicker-WeekDay\" title=\"Tu\" role=\"columnheader\"><div class=\"sr-only\">Tuesday</div>\r\n                <div>Tu</div></div>\r\n            " +
                "<div class=\"DayPicker-WeekDay\" title=\"We\" role=\"columnheader\"><div class=\"sr-only\">Wednesday</div>\r\n                <div>We</div></div>\r\n            " +
                "<div class=\"DayPicker-WeekDay\" title=\"Th\" role=\"columnheader\"><div class=\"sr-only\">Thursday</div>\r\n                <div>Th</div></div>\r\n            " +
                "<div class=\"DayPicker-WeekDay\" title=\"Fr\" role=\"columnheader\"><div class=\"sr-only\">Friday</div>\r\n                <div>Fr</div></div>\r\n            " +
                "<div class=\"DayPicker-WeekDay\" title=\"Sa\" role=\"columnheader\"><div class=\"sr-only\">Saturday</div>\r\n                <div>Sa</div></div></div></div>\r\n    ");

            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "DayPicker-Body");
            builder.AddAttribute(13, "role", "rowgroup");

            foreach (List<DayOfWeekInCalendarModel> week in calendar)
            {
                builder.OpenElement(14, "div");
                builder.AddAttribute(15, "class", "DayPicker-Week");
                builder.AddAttribute(16, "role", "row");

                foreach (DayOfWeekInCalendarModel dayOfWeek in week)
                {
                    // An ignored day renders as an empty cell with the disabled and outside
                    // classes and has no number, label or click handler.
                    if (dayOfWeek.Ignore)
                    {
                        builder.AddMarkupContent(17, "<div class=\"DayPicker-Day text-body DayPicker-Day--disabled DayPicker-Day--outside\"></div>");
                    }
                    else if (!dayOfWeek.CanSelect)
                    {
                        // A day that cannot be selected still shows its number and a screen-reader
                        // label, but it gets no click handler and always uses the muted undefined
                        // styling, whatever its availability.
                        builder.OpenElement(18, "div");
                        builder.AddAttribute(19, "class", "DayPicker-Day text-body DayPicker-Day--disabled");
                        // Full date label in the form weekday, month day, year. It is null when
                        // the day model has no date.
                        builder.AddAttribute(20, "aria-label", dayOfWeek.DateOnly?.ToString("dddd, MMMM d, yyyy"));
                        builder.OpenElement(21, "div");
                        builder.AddAttribute(22, "class", "shs-widgets--calendar--day-container p-1 shs-widgets--calendar--day__undefined day-disabled text-muted");
                        builder.OpenElement(23, "span");
                        builder.AddAttribute(24, "class", "shs-widgets--calendar--day__number day-" + dayOfWeek.DateOnly?.ToString("yyyy-MM-dd"));
                        builder.AddContent(25, dayOfWeek.Day);
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    else
                    {
                        builder.OpenElement(26, "div");
                        builder.AddAttribute(27, "class", "DayPicker-Day");
                        builder.OpenElement(28, "div");
                        builder.AddAttribute(29, "class", GetCalendarDayOptionClass(dayOfWeek));
                        // The lambda captures this iteration's day model, so each cell reports its
                        // own date. If DateOnly is null, GetValueOrDefault sends
                        // default(DateOnly), the minimum date.
                        builder.AddAttribute(30, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, e => CalendarDayOnClick(dayOfWeek.DateOnly.GetValueOrDefault())));
                        builder.OpenElement(31, "span");
                        builder.AddAttribute(32, "class", "shs-widgets--calendar--day__number day-" + dayOfWeek.DateOnly?.ToString("yyyy-MM-dd"));
                        builder.AddContent(33, dayOfWeek.Day);
                        builder.CloseElement();
                        // Empty price span tagged with the day's date, so it can be targeted by
                        // its day-yyyy-MM-dd class.
                        builder.AddMarkupContent(34, "\r\n                                <span class=\"shs-widgets--calendar--day__price day-" + dayOfWeek.DateOnly?.ToString("yyyy-MM-dd") + "\"></span>");
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                }

                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();

            // The grid is only built once the parent has supplied an availability list, even an
            // empty one.
            if (DayAvailabilityModels != null)
            {
                // Rebuilding on every parameter set keeps selection highlights and availability in
                // step after StartDate, EndDate or CalendarDate change.
                calendar = _calendarService.GetDayOfWeekInCalendars(CalendarDate, StartDate, EndDate, DayAvailabilityModels);
            }
        }

        /// <summary>
        /// Awaiting the parent's handler means the click's handling, and the re-render that follows
        /// it, finish only after that handler completes.
        /// </summary>
        private async Task CalendarDayOnClick(DateOnly selectedDateOnly)
        {
            await SelectedDateEvent.InvokeAsync(selectedDateOnly);
        }

        /// <summary>
        /// Builds the class list for a selectable day from the base container classes, a highlight
        /// when selected, and then exactly one status class chosen by a fixed priority.
        /// </summary>
        private string GetCalendarDayOptionClass(DayOfWeekInCalendarModel dayInWeek)
        {
            StringBuilder classes = new StringBuilder("shs-widgets--calendar--day-container p-1");

            if (dayInWeek.IsSelected)
            {
                classes.Append(" bg-primary text-white rounded-left selected");
            }

            // The priority is NoArrival, then NoCncl, then Closed, then MinDays of 3, then MinDays
            // of 2. A day flagged both NoCncl and Closed gets only the NoCancel class, and a day
            // with MinDays 4 and no flags falls through to undefined.
            if (dayInWeek.DayAvailabilityModel?.NoArrival == true)
            {
                classes.Append(" shs-widgets--calendar--day__NoArrival");
            }
            else if (dayInWeek.DayAvailabilityModel?.NoCncl == true)
            {
                classes.Append(" shs-widgets--calendar--day__NoCancel");
            }
            else if (dayInWeek.DayAvailabilityModel?.Closed == true)
            {
                classes.Append(" shs-widgets--calendar--day__SoldOut");
            }
            else if (dayInWeek.DayAvailabilityModel?.MinDays == 3)
            {
                classes.Append(" shs-widgets--calendar--day__ThreeDayMin");
            }
            else if (dayInWeek.DayAvailabilityModel?.MinDays == 2)
            {
                classes.Append(" shs-widgets--calendar--day__TwoDayMin");
            }
            else
            {
                // Also reached when the availability model is null, because every null-conditional
                // comparison above is then false.
                classes.Append(" shs-widgets--calendar--day__undefined");
            }

            return classes.ToString();
        }
    }
}
