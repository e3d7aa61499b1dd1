/*
 * Two-month date-range picker made of a navigation bar, two Calendar children showing
 * Calendar1Date and Calendar2Date, and a static legend. The month buttons shift both displayed
 * months together, and the previous button is hidden while the first month is the current UTC
 * month. Clicks from either child arrive at SelectedDateClicked, which uses IsStartDateMode and
 * the current StartDate to decide whether the date starts a new range or ends the current one.
 * Each date change is pushed out through the matching Changed callback in the property setters for
 * two-way binding. Start and end are also reported through StartDateCallback and EndDateCallback.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Primitives;
using Microsoft.JSInterop;
using HotelReservation.Shared.Interfaces;
using HotelReservation.Shared.RoomInformationModels;

namespace HotelReservation.Client.Pages.RoomInfo
{
    public class CalendarList : ComponentBase
    {
        [Inject]
        private IJSRuntime _jsRuntime { get; set; } = null!;

        [Inject]
        private IRoomInformationService _roomInformationService { get; set; } = null!;

        /// <summary>
        /// When IsStartDateMode is false, a click is handled as an end-date pick relative to
        /// StartDate.
        /// </summary>
        [Parameter]
        public bool IsStartDateMode { get; set; }

        [Parameter]
        public bool IsEndDateMode { get; set; }

        /// <summary>
        /// Reported after each selection, in addition to the StartDateChanged and EndDateChanged
        /// binding callbacks that the setters fire.
        /// </summary>
        [Parameter]
        public EventCallback<DateOnly> StartDateCallback { get; set; }
        [Parameter]
        public EventCallback<DateOnly?> EndDateCallback { get; set; }

        private DateOnly _startDate;

        [Parameter]
        public DateOnly StartDate
        {
            get => _startDate;
            set
            {
                // The guard stops echo loops. A child Calendar given a new StartDate calls its
                // StartDateChanged, which writes the same value back here and returns at this
                // check.
                if (_startDate == value) return;

                _startDate = value;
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
                if (_endDate == value) return;

                _endDate = value;
                EndDateChanged.InvokeAsync(value);
            }
        }
        [Parameter]
        public EventCallback<DateOnly?> EndDateChanged { get; set; }

        [Parameter]
        public List<DayAvailabilityModel>? DayAvailabilityModels { get; set; }

        /// <summary>
        /// First displayed month. For the previous button only its month and year are compared,
        /// though the full date is passed to the first Calendar.
        /// </summary>
        private DateOnly _calendar1Date;

        [Parameter]
        public DateOnly Calendar1Date
        {
            get => _calendar1Date;
            set
            {
                if (_calendar1Date == value) return;

                _calendar1Date = value;
                Calendar1DateChanged.InvokeAsync(value);
            }
        }
        [Parameter]
        public EventCallback<DateOnly> Calendar1DateChanged { get; set; }

        /// <summary>
        /// Second displayed month. Navigation moves it by the same step as Calendar1Date, so the
        /// month gap the parent set between the two is kept.
        /// </summary>
        private DateOnly _calendar2Date;

        [Parameter]
        public DateOnly Calendar2Date
        {
            get => _calendar2Date;
            set
            {
                if (_calendar2Date == value) return;

                _calendar2Date = value;
                Calendar2DateChanged.InvokeAsync(value);
            }
        }
        [Parameter]
        public EventCallback<DateOnly> Calendar2DateChanged { get; set; }

        /// <summary>
        /// True while the first calendar shows the current UTC month. SetParametersAsync and the
        /// navigation methods set it, and rendering reads it.
        /// </summary>
        private bool IsPreviousButtonHidden { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "shs-widgets--calendar__container");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "DayPicker shs-widgets--calendar--component");
            builder.AddAttribute(4, "lang", "en-US");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "DayPicker-wrapper");

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "calendar_navBar");
            builder.OpenElement(9, "button");
            // Blazor omits a boolean attribute when it is false, so the button is hidden only
            // while this is true.
            builder.AddAttribute(10, "hidden", IsPreviousButtonHidden);
            builder.AddAttribute(11, "class", "calendar_navPrev");
            builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GoToPreviousMonth));
            builder.AddAttribute(13, "aria-label", "Previous Month");
            builder.CloseElement();
            builder.AddMarkupContent(14, "\r\n                ");
            builder.OpenElement(15, "button");
            builder.AddAttribute(16, "class", "calendar_navNext");
            builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GoToNextMonth));
            builder.AddAttribute(18, "aria-label", "Next Month");
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(19, "\r\n            ");
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "DayPicker-Months");

            // Both calendars share the same availability list and range, and each binds StartDate
            // and EndDate back into this component. A change raised in either one reaches the
            // other on the next render.
            builder.OpenComponent<Calendar>(22);
            builder.AddAttribute(23, "CalendarDate", Calendar1Date);
            builder.AddAttribute(24, "DayAvailabilityModels", DayAvailabilityModels);
            // Clicks from both months go through one handler, so a range can start in one month
            // and end in the other.
            builder.AddAttribute(25, "SelectedDateEvent", EventCallback.Factory.Create<DateOnly>(this, SelectedDateClicked));
            builder.AddAttribute(26, "StartDate", StartDate);
            builder.AddAttribute(27, "StartDateChanged", EventCallback.Factory.Create<DateOnly>(this, value => StartDate = value));
            builder.AddAttribute(28, "EndDate", EndDate);
            builder.AddAttribute(29, "EndDateChanged", EventCallback.Factory.Create<DateOnly?>(this, value => EndDate = value));
            builder.CloseComponent();

            builder.AddMarkupContent(30, "\r\n                ");

            builder.OpenComponent<Calendar>(31);
            builder.AddAttribute(32, "CalendarDate", Calendar2Date);
            builder.AddAttribute(33, "DayAvailabilityModels", DayAvailabilityModels);
            builder.AddAttribute(34, "SelectedDateEvent", EventCallback.Factory.Create<DateOnly>(this, SelectedDateClicked));
            builder.AddAttribute(35, "StartDate", StartDate);
            builder.AddAttribute(36, "StartDateChanged", EventCallback.Factory.Create<DateOnly>(this, value => StartDate = value));
            builder.AddAttribute(37, "EndDate", EndDate);
            builder.AddAttribute(38, "EndDateChanged", EventCallback.Factory.Create<DateOnly?>(this, value => EndDate = value));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(39, "\r\n");
            // Static legend whose entries match the status classes that Calendar assigns to each
            // day.
            builder.AddMarkupContent(40,
                "<ul class=\"calendar_legend\"><li class=\"calendar_twoDayMinKey\"><span>2 Day Min</span></li>\r\n    " +
                "<li class=\"calendar_soldOutKey\"><span>Sold Out</span></li>\r\n    " +
                "<li class=\"calendar_noArrivalKey\"><span>No Arrival</span></li>\r\n    " +
                "<li class=\"calendar_noCancelKey\"><span>No Cancel</span></li>\r\n    " +
                "<li class=\"calendar_threeDayMinKey\"><span>3 Day Min</span></li></ul>");
        }

        /// <summary>
        /// Recomputes the previous-button state after parameters are applied, so a parent that
        /// changes Calendar1Date directly is also reflected.
        /// </summary>
        public override async Task SetParametersAsync(ParameterView parameters)
        {
            await base.SetParametersAsync(parameters);

            SetPreviousButtonHidden(Calendar1Date);
        }

        private void GoToPreviousMonth()
        {
            // Both months move one step back. DateOnly.AddMonths clamps the day to the target
            // month's length, so a 31st becomes the last day of a shorter month.
            Calendar1Date = Calendar1Date.AddMonths(-1);
            Calendar2Date = Calendar2Date.AddMonths(-1);

            // Recomputed so the button hides again once the first month reaches the current month.
            SetPreviousButtonHidden(Calendar1Date);
        }

        private void GoToNextMonth()
        {
            // Moving forward shows the button again without checking the current month.
            IsPreviousButtonHidden = false;

            Calendar1Date = Calendar1Date.AddMonths(1);
            Calendar2Date = Calendar2Date.AddMonths(1);
        }

        private void SetPreviousButtonHidden(DateOnly calendarDate)
        {
            // Uses UTC, so near midnight at a month boundary the current month can differ from the
            // user's local month.
            DateOnly monthYearNow = DateOnly.FromDateTime(DateTime.UtcNow);
            // Only month and year matter. Any day in the current month hides the button, while a
            // Calendar1Date in an earlier or later month shows it.
            IsPreviousButtonHidden = calendarDate.Month == monthYearNow.Month && calendarDate.Year == monthYearNow.Year;
        }

        private async Task SelectedDateClicked(DateOnly selectedDateOnly)
        {
            // In start mode any date begins a new range, and the end is cleared so an old end
            // cannot come before the new start.
            if (IsStartDateMode)
            {
                StartDate = selectedDateOnly;
                EndDate = null;
                await StartDateCallback.InvokeAsync(StartDate);
                await EndDateCallback.InvokeAsync(EndDate);
            }
            else
            {
                // A date before the start restarts the range from that date. For example, with
                // StartDate on the 10th, clicking the 8th makes the 8th the start and clears the
                // end, while clicking the 12th sets the end to the 12th. Clicking StartDate itself
                // changes nothing.
                if (selectedDateOnly < StartDate)
                {
                    StartDate = selectedDateOnly;
                    EndDate = null;
                    await StartDateCallback.InvokeAsync(StartDate);
                    await EndDateCallback.InvokeAsync(EndDate);
                }
                else if (selectedDateOnly > StartDate)
                {
                    EndDate = selectedDateOnly;
                    await EndDateCallback.InvokeAsync(EndDate);
                }
            }
        }
    }
}
