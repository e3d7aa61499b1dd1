/*
 * A Blazor component that builds a hotel room search bar by hand with a RenderTreeBuilder: a guest
 * selector, check-in and check-out buttons, special codes, a calendar flyout, and Cancel and
 * Search buttons. Most public values are two-way bound parameters. Each setter stores the new
 * value and raises its matching Changed callback only when the value differs, which keeps the
 * parent in sync. The child components Guests, SpecialCodes and CalendarList get the current
 * values plus lambdas that write back through these setters, so an edit in a child reaches the
 * parent. The click handlers switch mode flags and CSS classes and call JavaScript functions by
 * name through IJSRuntime. Search and Cancel then hand control back to the parent through their
 * callbacks.
 */
using System;
using HotelReservation.Shared.RoomInformationModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Web;

namespace HotelReservation.Client.Pages.RoomInfo
{
    public class Search : ComponentBase
    {
        /// <summary>
        /// Custom .NET date format: abbreviated weekday, abbreviated month, two-digit day and
        /// four-digit year, with names taken from the current culture.
        /// </summary>
        private const string DateDisplayFormat = "ddd, MMM dd, yyyy";

        /// <summary>
        /// Nullable on purpose: BuildRenderTree renders the bar only when this is exactly false, so
        /// both null and true hide everything.
        /// </summary>
        [Parameter]
        public bool? IsSearchHidden { get; set; } = false;

        /// <summary>
        /// Only a value of true shows the children count in the guest button; the raw nullable
        /// value is passed to Guests unchanged.
        /// </summary>
        [Parameter]
        public bool? ShouldAskChildrenQuestion { get; set; }
        /// <summary>
        /// Passed straight through to CalendarList; this component never reads or changes the list.
        /// </summary>
        [Parameter]
        public List<DayAvailabilityModel> DayAvailabilityModels { get; set; } = new List<DayAvailabilityModel>();

        private DateOnly _startDate;

        private DateOnly _calendar1Date;

        /// <summary>
        /// Bound both ways with CalendarList. The equality check means that re-supplying the same
        /// value from the parent does not raise Calendar1DateChanged again.
        /// </summary>
        [Parameter]
        public DateOnly Calendar1Date
        {
            get
            {
                return _calendar1Date;
            }

            set
            {
                if (_calendar1Date == value)
                    return;
                _calendar1Date = value;
                // Changed callbacks fire only after the backing field is updated, so a parent
                // handler that reads this property back sees the new value.
                Calendar1DateChanged.InvokeAsync(value);
            }
        }

        [Parameter]
        public EventCallback<DateOnly> Calendar1DateChanged { get; set; }

        private DateOnly _calendar2Date;

        /// <summary>
        /// Same bind pattern as Calendar1Date, for CalendarList's second calendar.
        /// </summary>
        [Parameter]
        public DateOnly Calendar2Date
        {
            get
            {
                return _calendar2Date;
            }

            set
            {
                if (_calendar2Date == value)
                    return;
                _calendar2Date = value;
                Calendar2DateChanged.InvokeAsync(value);
            }
        }

        [Parameter]
        public EventCallback<DateOnly> Calendar2DateChanged { get; set; }

        /// <summary>
        /// Starts as true to match the initial CheckInCss, which marks check-in as selected.
        /// CheckInEditModeClick and CheckOutEditModeClick keep this flag and IsEndDateMode opposite
        /// to each other.
        /// </summary>
        private bool IsStartDateMode { get; set; } = true;

        private bool IsEndDateMode { get; set; } = false;

        /// <summary>
        /// Set to true by ShowGuestsOnClick and back to false by either guest callback. It reaches
        /// the Guests child as a parameter on the next render.
        /// </summary>
        private bool IsGuestEditMode { get; set; } = false;

        [Parameter]
        public EventCallback CancelSearchEventCallback { get; set; }

        [Parameter]
        public EventCallback<GetRoomRatesModel> SearchRatesCallback { get; set; }

        /// <summary>
        /// Check-in date, shown in the check-in button with DateDisplayFormat and bound both ways
        /// with CalendarList.
        /// </summary>
        [Parameter]
        public DateOnly StartDate
        {
            get
            {
                return _startDate;
            }

            set
            {
                if (_startDate == value)
                    return;
                _startDate = value;
                StartDateChanged.InvokeAsync(value);
            }
        }

        [Parameter]
        public EventCallback<DateOnly> StartDateChanged { get; set; }

        private DateOnly? _endDate;

        /// <summary>
        /// Null means no check-out date has been chosen yet. The check-out button then shows no
        /// text, and the search button is disabled.
        /// </summary>
        [Parameter]
        public DateOnly? EndDate
        {
            get
            {
                return _endDate;
            }
            set
            {
                // The disabled flag is set from the incoming end date, before the equality check,
                // so it is updated even when the value is unchanged.
                if (value == null) IsSearchButtonDisabled = true;
                if (value != null) IsSearchButtonDisabled = false;
                if (_endDate == value)
                    return;
                _endDate = value;
                EndDateChanged.InvokeAsync(value);
            }
        }

        [Parameter]
        public EventCallback<DateOnly?> EndDateChanged { get; set; }

        /// <summary>
        /// Nullable, so clearing the code type through SpecialCodes also counts as a change and
        /// raises SpecialCodeTypeChanged.
        /// </summary>
        private SpecialCodeTypeModel? _specialCodeType;

        [Parameter]
        public SpecialCodeTypeModel? SpecialCodeType
        {
            get
            {
                return _specialCodeType;
            }

            set
            {
                if (_specialCodeType == value)
                    return;
                _specialCodeType = value;
                SpecialCodeTypeChanged.InvokeAsync(value);
            }
        }

        [Parameter]
        public EventCallback<SpecialCodeTypeModel?> SpecialCodeTypeChanged { get; set; }

        /// <summary>
        /// The string == comparison checks content, so assigning an equal but separate string
        /// instance raises no callback.
        /// </summary>
        private string _specialCodeValue;

        [Parameter]

        public string SpecialCodeValue
        {
            get
            {
                return _specialCodeValue;
            }

            set
            {
                if (_specialCodeValue == value)
                    return;
                _specialCodeValue = value;
                SpecialCodeValueChanged.InvokeAsync(value);
            }
        }

        [Parameter]
        public EventCallback<string> SpecialCodeValueChanged { get; set; }

        /// <summary>
        /// Only the EndDate setter writes this. It stays false if the parent never supplies
        /// EndDate, and becomes true once a null end date arrives.
        /// </summary>
        private bool IsSearchButtonDisabled { get; set; }

        [Inject]
        private IJSRuntime _jsRuntime { get; set; } = null;

        /// <summary>
        /// Sequence numbers are fixed literals so Blazor's diff can match frames between renders.
        /// The children span keeps numbers 19–22 whether or not it is rendered. Callbacks are
        /// created with this as receiver, so the component re-renders after each handler runs.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Renders nothing for null or true; see IsSearchHidden.
            if (IsSearchHidden != false)
                return;

            builder.OpenElement(0, "header");
            builder.AddAttribute(1, "class", "bookingHeaderLarge");
            builder.OpenElement(2, "div");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "search-bar-container_wrapper");
            builder.AddMarkupContent(5, "<div class=\"search-bar-container_overlay\" style=\"display:none;\"></div>\r\n                ");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "search-bar-container_inner");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "search-bar-container_top");

            // Guests selector
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "search-bar-container_guestsWrapper");
            builder.OpenElement(12, "button");
            builder.AddAttribute(13, "class", GuestsCss);
            // Opens the guest editor and moves the selected highlight to the guest button.
            builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowGuestsOnClick));
            builder.AddMarkupContent(15, "<span class=\"search-bar-container_label\"><span>Guests</span></span>");
            builder.OpenElement(16, "span");
            builder.AddContent(17, NumberOfAdults);
            builder.AddContent(18, " Adult");
            builder.CloseElement();
            if (ShouldAskChildrenQuestion == true)
            {
                builder.OpenElement(19, "span");
                builder.AddContent(20, ",");
                builder.AddContent(21, NumberOfChildren);
                builder.AddContent(22, " Children");
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.AddMarkupContent(23, "\r\n                            ");
            // Each Changed lambda assigns through this component's own setter. A new count from
            // Guests is therefore stored here and also forwarded to this component's parent.
            builder.OpenComponent<Guests>(24);
            builder.AddAttribute(25, "ApplyCallback", EventCallback.Factory.Create(this, ApplyGuestCallback));
            builder.AddAttribute(26, "IsGuestEditMode", IsGuestEditMode);
            builder.AddAttribute(27, "CancelCallback", EventCallback.Factory.Create(this, CancelGuestCallback));
            builder.AddAttribute(28, "ShouldAskChildrenQuestion", ShouldAskChildrenQuestion);
            builder.AddAttribute(29, "NumberOfAdults", NumberOfAdults);
            builder.AddAttribute(30, "NumberOfAdultsChanged", EventCallback.Factory.Create<int>(this, value => NumberOfAdults = value));
            builder.AddAttribute(31, "NumberOfChildren", NumberOfChildren);
            builder.AddAttribute(32, "NumberOfChildrenChanged", EventCallback.Factory.Create<int>(this, value => NumberOfChildren = value));
            builder.CloseComponent();
            builder.CloseElement();

            // Check-in button
            builder.AddMarkupContent(33, "\r\n                        ");
            builder.OpenElement(34, "button");
            builder.AddAttribute(35, "class", CheckInCss);
            // The mouse event arguments are discarded; only the mode switch matters.
            builder.AddAttribute(36, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, e => CheckInEditModeClick()));
            builder.AddMarkupContent(37, "<span class=\"search-bar-container_label\"><span>Check-in</span></span>");
            builder.OpenElement(38, "span");
            builder.OpenElement(39, "span");
            builder.AddContent(40, StartDate.ToString(DateDisplayFormat));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Check-out button
            builder.AddMarkupContent(41, "\r\n                        ");
            builder.OpenElement(42, "button");
            builder.AddAttribute(43, "class", CheckOutCss);
            builder.AddAttribute(44, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, e => CheckOutEditModeClick()));
            builder.AddMarkupContent(45, "<span class=\"search-bar-container_label\"><span>Check-out</span></span>");
            builder.OpenElement(46, "span");
            // While EndDate is null the null-conditional yields null and AddContent renders no
            // text.
            builder.AddContent(47, EndDate?.ToString(DateDisplayFormat));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Special codes
            builder.AddMarkupContent(48, "\r\n\r\n                    ");
            builder.OpenComponent<SpecialCodes>(49);
            builder.AddAttribute(50, "SpecialCodeType", SpecialCodeType);
            builder.AddAttribute(51, "SpecialCodeTypeChanged", EventCallback.Factory.Create<SpecialCodeTypeModel?>(this, value => SpecialCodeType = value));
            builder.AddAttribute(52, "SpecialCodeValue", SpecialCodeValue);
            builder.AddAttribute(53, "SpecialCodeValueChanged", EventCallback.Factory.Create<string>(this, value => SpecialCodeValue = value));
            // SpecialCodes supplies the codes fragment; this template wraps it in the
            // advanced-search container and the div with id SpecialCodesOrRatesDiv. The lambda
            // writes to its own builder, so its sequence numbers belong to a separate frame list.
            builder.AddAttribute(54, "ListTemplate", (RenderFragment<RenderFragment>)(codes => listBuilder =>
            {
                listBuilder.OpenElement(55, "div");
                listBuilder.AddAttribute(56, "class", "search-bar-container_advancedSearch");
                listBuilder.OpenElement(57, "div");
                listBuilder.AddAttribute(58, "id", "SpecialCodesOrRatesDiv");
                listBuilder.AddAttribute(59, "class", "search-bar-container_codes");
                listBuilder.AddContent(60, codes);
                listBuilder.CloseElement();
                listBuilder.CloseElement();
            }));
            builder.CloseComponent();

            // Calendar flyout
            builder.AddMarkupContent(61, "\r\n\r\n                    ");
            builder.OpenElement(62, "div");
            builder.AddAttribute(63, "class", "calendar-flyout_container");
            builder.AddMarkupContent(64, "<hr>\r\n                        ");
            builder.OpenElement(65, "div");
            builder.AddAttribute(66, "class", "calendar-flyout_calendar");
            builder.OpenElement(67, "div");
            builder.AddAttribute(68, "class", "shs-widgets--calendar undefined");
            builder.OpenComponent<CalendarList>(69);
            builder.AddAttribute(70, "IsStartDateMode", IsStartDateMode);
            builder.AddAttribute(71, "IsEndDateMode", IsEndDateMode);
            // Each end-date pick from CalendarList comes back through EndDateOnClick, which
            // decides which date the next click will edit.
            builder.AddAttribute(72, "EndDateCallback", EventCallback.Factory.Create<DateOnly?>(this, EndDateOnClick));
            builder.AddAttribute(73, "DayAvailabilityModels", DayAvailabilityModels);
            builder.AddAttribute(74, "Calendar1Date", Calendar1Date);
            builder.AddAttribute(75, "Calendar1DateChanged", EventCallback.Factory.Create<DateOnly>(this, value => Calendar1Date = value));
            builder.AddAttribute(76, "Calendar2Date", Calendar2Date);
            builder.AddAttribute(77, "Calendar2DateChanged", EventCallback.Factory.Create<DateOnly>(this, value => Calendar2Date = value));
            builder.AddAttribute(78, "StartDate", StartDate);
            builder.AddAttribute(79, "StartDateChanged", EventCallback.Factory.Create<DateOnly>(this, value => StartDate = value));
            builder.AddAttribute(80, "EndDate", EndDate);
            // Routes through the EndDate setter, which also updates IsSearchButtonDisabled before
            // the next render.
            builder.AddAttribute(81, "EndDateChanged", EventCallback.Factory.Create<DateOnly?>(this, value => EndDate = value));
            builder.CloseComponent();

            // Cancel / Search buttons
            builder.AddMarkupContent(82, "\r\n\r\n                                ");
            builder.OpenElement(83, "div");
            builder.AddAttribute(84, "class", "shs-widgets--calendar--submit");
            builder.OpenElement(85, "div");
            builder.AddAttribute(86, "class", "shs-widgets--calendar--button__container");
            builder.OpenElement(87, "div");
            builder.AddAttribute(88, "class", "button_group");
            builder.OpenElement(89, "button");
            builder.AddAttribute(90, "class", "btn button_link");
            builder.AddAttribute(91, "id", "btnCancel");
            builder.AddAttribute(92, "datatest", "Button");
            builder.AddAttribute(93, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelSearch));
            builder.AddMarkupContent(94, "<span>Cancel</span>");
            builder.CloseElement();
            builder.AddMarkupContent(95, "\r\n                                            ");
            builder.OpenElement(96, "button");
            builder.AddAttribute(97, "id", "btnSearch");
            builder.AddAttribute(98, "class", "btn button_btn button_primary button_md");
            builder.AddAttribute(99, "datatest", "Button");
            builder.AddAttribute(100, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SearchRates));
            // Blazor leaves out a boolean attribute when its value is false, so the button is
            // enabled whenever IsSearchButtonDisabled is false.
            builder.AddAttribute(101, "disabled", IsSearchButtonDisabled);
            builder.AddMarkupContent(102, "<span>Search</span>");
            builder.CloseElement();
            // Closes, in order, the button group, the button container, the submit div, the
            // calendar widget, calendar and flyout divs, then the inner, wrapper and outer divs
            // and the header. These eleven closes balance the opens still pending at this point.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// The dateOnly argument is ignored; the current EndDate decides the outcome. With no end
        /// date the calendar moves to check-out mode; once one is set it goes back to check-in mode
        /// for a new range.
        /// </summary>
        private async Task EndDateOnClick(DateOnly? dateOnly)
        {
            if(EndDate == null)
            {
                await CheckOutEditModeClick();
            } else
            {
                await CheckInEditModeClick();
            }
        }

        /// <summary>
        /// Clears the guest highlight but leaves IsGuestEditMode as it is. The two JavaScript calls
        /// run in order and are awaited one after the other.
        /// </summary>
        private async Task CheckInEditModeClick()
        {
            IsStartDateMode = true;
            IsEndDateMode = false;
            CheckInCss = "search-bar-container_checkIn search-bar-container_selected";
            CheckOutCss = CheckOutCssDefault;
            GuestsCss = GuestsCssDefault;
            await _jsRuntime.InvokeVoidAsync("ShowSearchForm");
            await _jsRuntime.InvokeVoidAsync("OpenMobileCalendar");
        }

        /// <summary>
        /// Mirror of CheckInEditModeClick with the two date modes and highlights swapped.
        /// </summary>
        private async Task CheckOutEditModeClick()
        {
            IsStartDateMode = false;
            IsEndDateMode = true;
            CheckInCss = CheckInCssDefault;
            CheckOutCss = "search-bar-container_checkOut search-bar-container_selected";
            GuestsCss = GuestsCssDefault;
            await _jsRuntime.InvokeVoidAsync("ShowSearchForm");
            await _jsRuntime.InvokeVoidAsync("OpenMobileCalendar");
        }

        /// <summary>
        /// Changes only the highlight classes and the guest edit flag; IsStartDateMode and
        /// IsEndDateMode keep their values, so the calendar stays in whichever date mode it was in.
        /// </summary>
        private async Task ShowGuestsOnClick(MouseEventArgs args)
        {
            CheckInCss = CheckInCssDefault;
            CheckOutCss = CheckOutCssDefault;
            GuestsCss = "search-bar-container_guests search-bar-container_selected";
            IsGuestEditMode = true;
            await _jsRuntime.InvokeVoidAsync("ShowGuestSelection");
            await _jsRuntime.InvokeVoidAsync("ShowSearchForm");
            await _jsRuntime.InvokeVoidAsync("OpenMobileCalendar");
        }

        /// <summary>
        /// The guest counts have already been written through the NumberOfAdultsChanged and
        /// NumberOfChildrenChanged lambdas, so applying only closes the editor.
        /// </summary>
        private async Task ApplyGuestCallback()
        {
            IsGuestEditMode = false;
            await _jsRuntime.InvokeVoidAsync("HideGuestSelection");
        }

        /// <summary>
        /// Does exactly what ApplyGuestCallback does; this code keeps no earlier counts to restore.
        /// </summary>
        private async Task CancelGuestCallback()
        {
            IsGuestEditMode = false;
            await _jsRuntime.InvokeVoidAsync("HideGuestSelection");
        }

        /// <summary>
        /// Each selected style is its default class plus search-bar-container_selected, and each
        /// click handler resets the other two buttons to these defaults.
        /// </summary>
        private const string CheckInCssDefault = "search-bar-container_checkIn";
        private const string CheckOutCssDefault = "search-bar-container_checkOut";
        private const string GuestsCssDefault = "search-bar-container_guests";

        /// <summary>
        /// Starts selected to match IsStartDateMode being true at startup.
        /// </summary>
        private string CheckInCss { get; set; } = "search-bar-container_checkIn search-bar-container_selected";
        private string CheckOutCss { get; set; } = CheckOutCssDefault;
        private string GuestsCss { get; set; } = GuestsCssDefault;

        private int _numberOfAdults;

        /// <summary>
        /// Bound both ways with the Guests child through the lambdas in BuildRenderTree, using the
        /// same equality-guarded setter pattern as the date parameters.
        /// </summary>
        [Parameter]
        public int NumberOfAdults
        {
            get
            {
                return _numberOfAdults;
            }

            set
            {
                if (_numberOfAdults == value)
                    return;
                _numberOfAdults = value;
                NumberOfAdultsChanged.InvokeAsync(value);
            }
        }

        [Parameter]
        public EventCallback<int> NumberOfAdultsChanged { get; set; }

        private int _numberOfChildren;

        /// <summary>
        /// Passed to Guests whether or not the children question is shown, but rendered only when
        /// ShouldAskChildrenQuestion is true.
        /// </summary>
        [Parameter]
        public int NumberOfChildren
        {
            get
            {
                return _numberOfChildren;
            }

            set
            {
                if (_numberOfChildren == value)
                    return;
                _numberOfChildren = value;
                NumberOfChildrenChanged.InvokeAsync(value);
            }
        }

        [Parameter]
        public EventCallback<int> NumberOfChildrenChanged { get; set; }



        /// <summary>
        /// The calendar is closed before the parent callback runs. Each DateOnly becomes a DateTime
        /// at midnight with TimeOnly.MinValue, for example a check-in day becomes that day at
        /// 00:00. A null EndDate becomes DateOnly's default value at midnight.
        /// </summary>
        public async Task SearchRates()
        {
            await _jsRuntime.InvokeVoidAsync("CloseCalendarMobile");
            await SearchRatesCallback.InvokeAsync(new GetRoomRatesModel
            {
                StartDate = StartDate.ToDateTime(TimeOnly.MinValue),
                EndDate = EndDate.GetValueOrDefault().ToDateTime(TimeOnly.MinValue),
                NumberOfAdults = NumberOfAdults,
                NumberOfChildren = NumberOfChildren
            });
        }

        /// <summary>
        /// Hides the form and closes the mobile calendar first, then notifies the parent, so the
        /// parent's handler runs after both JavaScript calls have finished.
        /// </summary>
        private async Task CancelSearch()
        {
            await _jsRuntime.InvokeVoidAsync("HideSearchForm");
            await _jsRuntime.InvokeVoidAsync("CloseCalendarMobile");
            await CancelSearchEventCallback.InvokeAsync();
        }
    }

}
