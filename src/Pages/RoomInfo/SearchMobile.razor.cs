/*
 * Renders a mobile booking search flyout with a summary bar, a calendar, guest and special-code
 * pickers, and Cancel and Search buttons, all built directly through RenderTreeBuilder. Dates,
 * guest counts and special codes are two-way bound parameters: each setter stores a value only
 * when it differs and then raises the matching Changed callback. Child components write back
 * through lambdas that call those same setters, so a child's change reaches this component's
 * parent too. Search packs the current dates and guest counts into a GetRoomRatesModel for the
 * parent, then calls JavaScript to hide the form and close the calendar.
 */
using HotelReservation.Client.Pages.Components;
using HotelReservation.Shared.RoomInformationModels;
using HotelReservation.Shared.HotelInformationModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace HotelReservation.Client.Pages.RoomInfo;

public class SearchMobile: ComponentBase
{
    /// <summary>
    /// Holds the check-in date; until a value is assigned it is DateOnly's default.
    /// </summary>
    private DateOnly _startDate;
    /// <summary>
    /// Null means no check-out date has been chosen, and that is what disables the Search button.
    /// </summary>
    private DateOnly? _endDate;
    /// <summary>
    /// These base class names are combined with a modifier to build the CSS properties below.
    /// </summary>
    private const string CheckInCssDefault = "search-bar-container_checkIn";
    private const string CheckOutCssDefault = "search-bar-container_checkOut";
    private const string GuestsCssDefault = "search-bar-container_guests";
    /// <summary>
    /// Starts at one adult while children start at zero, so the guest counts begin at one adult and
    /// no children.
    /// </summary>
    private int _numberOfAdults = 1;
    private int _numberOfChildren;
    private SpecialCodeTypeModel? _specialCodeType;
    private string? _specialCodeValue;

    /// <summary>
    /// Nullable, and the render check compares against false, so both null and true render nothing.
    /// </summary>
    [Parameter]
    public bool? IsSearchMobileHidden { get; set; } = false;
    private DateOnly _calendar1Date;
    /// <summary>
    /// The equality guard stops a parent that passes the same value back from raising
    /// Calendar1DateChanged again, which keeps a bind round-trip from looping.
    /// </summary>
    [Parameter]
    public DateOnly Calendar1Date {
        get { return _calendar1Date; }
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
    /// Uses the same guard-then-notify pattern as Calendar1Date, for the second calendar.
    /// </summary>
    private DateOnly _calendar2Date;
    [Parameter]
    public DateOnly Calendar2Date {
        get { return _calendar2Date; }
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
    /// A default EventCallback has no delegate, so invoking it does nothing when the parent binds
    /// no handler.
    /// </summary>
    [Parameter]
    public EventCallback CancelSearchEventCallback { get; set; } = new();
    [Parameter]
    public EventCallback<GetRoomRatesModel> SearchRatesCallback { get; set; } = new();
    [Parameter]
    public DateOnly StartDate
    {
        get { return _startDate; }
        set
        {
            if (_startDate == value) return;
            _startDate = value;
            StartDateChanged.InvokeAsync(value);
        }
    }
    [Parameter]
    public EventCallback<DateOnly> StartDateChanged { get; set; }
    /// <summary>
    /// Besides the usual bind pattern, this setter also drives the Search button's disabled state.
    /// </summary>
    [Parameter]
    public DateOnly? EndDate
    {
        get { return _endDate; }
        set
        {
            // IsSearchButtonDisabled is set from the incoming value on every write, before the
            // equality check below, so it updates even when that value matches the current one.
            if (value == null) IsSearchButtonDisabled = true;
            if (value != null) IsSearchButtonDisabled = false;
            if (_endDate == value) return;
            _endDate = value;
            EndDateChanged.InvokeAsync(value);
        }
    }
    [Parameter]
    public EventCallback<DateOnly?> EndDateChanged { get; set; }
    [Parameter]
    public List<DayAvailabilityModel> DayAvailabilityModels { get; set; } = new();
    [Parameter]
    public bool? ShouldAskChildrenQuestion { get; set; }
    [Parameter]
    public string? FeeLabel { get; set; }
    [Parameter]
    public HotelDetailsModel? HotelDetailsModel { get; set; }

    [Inject]
    private IJSRuntime _jsRuntime { get; set; } = null!;

    /// <summary>
    /// The calendar starts in start-date mode; EndDateOnClick flips these two flags and passes them
    /// to CalendarList.
    /// </summary>
    private bool IsStartDateMode { get; set; } = true;
    private bool IsEndDateMode { get; set; } = false;
    private bool IsGuestEditMode { get; set; } = false;
    /// <summary>
    /// Starts false and changes only when the EndDate setter runs, so it follows the last EndDate
    /// written.
    /// </summary>
    private bool IsSearchButtonDisabled { get; set; }

    /// <summary>
    /// Check-in starts with the selected modifier, which matches the initial start-date mode.
    /// </summary>
    private string CheckInCss { get; set; } = $"{CheckInCssDefault} search-bar-container_selected";

    private string CheckOutCss { get; set; } = CheckOutCssDefault;

    private string GuestsCss { get; set; } = GuestsCssDefault;

    /// <summary>
    /// Bound two-way with GuestsMobile; ApplyGuestCallback can also set it.
    /// </summary>
    [Parameter]
    public int NumberOfAdults
    {
        get { return _numberOfAdults; }
        set
        {
            if (_numberOfAdults == value) return;
            _numberOfAdults = value;
            NumberOfAdultsChanged.InvokeAsync(value);
        }
    }
    [Parameter]
    public EventCallback<int> NumberOfAdultsChanged { get; set; }
    [Parameter]
    public int NumberOfChildren
    {
        get { return _numberOfChildren; }
        set
        {
            if (_numberOfChildren == value) return;
            _numberOfChildren = value;
            NumberOfChildrenChanged.InvokeAsync(value);
        }
    }
    [Parameter]
    public EventCallback<int> NumberOfChildrenChanged { get; set; }
    /// <summary>
    /// Bound two-way with the SpecialCodes component.
    /// </summary>
    [Parameter]
    public SpecialCodeTypeModel? SpecialCodeType
    {
        get { return _specialCodeType; }
        set
        {
            if (_specialCodeType == value) return;
            _specialCodeType = value;
            SpecialCodeTypeChanged.InvokeAsync(value);
        }
    }
    [Parameter]
    public EventCallback<SpecialCodeTypeModel?> SpecialCodeTypeChanged { get; set; }
    [Parameter]
    public string? SpecialCodeValue
    {
        get { return _specialCodeValue; }
        set
        {
            if (_specialCodeValue == value) return;
            _specialCodeValue = value;
            SpecialCodeValueChanged.InvokeAsync(value);
        }
    }
    [Parameter]
    public EventCallback<string?> SpecialCodeValueChanged { get; set; }
    [Parameter]
    public RoomModel? RoomModel { get; set; }
    [Parameter]
    public RateModel? RateModel { get; set; }
    [Parameter]
    public List<RoomDailyCostModel>? RoomDailyCostModels { get; set; }

    /// <summary>
    /// Sequence numbers are fixed literals per call site so the diffing algorithm can match frames
    /// between renders; keep them constant and increasing. The template lambda has its own builder,
    /// which is why it continues the numbering from 63.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (IsSearchMobileHidden != false) return;

        builder.OpenElement(0, "header");
        builder.AddAttribute(1, "class", "bookingHeader");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "aria-live", "assertive");
        builder.AddAttribute(4, "aria-relevant", "all");
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "search-bar-mobile-container_container");

        // Gets values only and no Changed callbacks, so this bar displays the current search but
        // cannot write back to it.
        builder.OpenComponent<SearchMobileBar>(7);
        builder.AddAttribute(8, "RateModel", RateModel);
        builder.AddAttribute(9, "RoomDailyCostModels", RoomDailyCostModels);
        builder.AddAttribute(10, "RoomModel", RoomModel);
        builder.AddAttribute(11, "StartDate", StartDate);
        builder.AddAttribute(12, "EndDate", EndDate);
        builder.AddAttribute(13, "NumberOfAdults", NumberOfAdults);
        builder.AddAttribute(14, "NumberOfChildren", NumberOfChildren);
        builder.AddAttribute(15, "ShouldAskChildrenQuestion", ShouldAskChildrenQuestion);
        builder.AddAttribute(16, "FeeLabel", FeeLabel);
        builder.CloseComponent();
        builder.AddMarkupContent(17, "\r\n                ");

        builder.OpenElement(18, "aside");
        builder.AddAttribute(19, "class", "criteria-flyout-mobile_container");
        builder.AddAttribute(20, "role", "dialog");

        builder.OpenElement(21, "div");
        builder.AddAttribute(22, "class", "criteria-flyout-mobile_header");
        builder.OpenElement(23, "h2");
        builder.AddAttribute(24, "class", "app_heading2");
        builder.OpenElement(25, "span");
        builder.AddContent(26, "Select your dates for ");
        builder.OpenElement(27, "strong");
        // When HotelDetailsModel is null this adds null content, and the strong element renders
        // empty.
        builder.AddContent(28, HotelDetailsModel?.HotelName);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(29, "\r\n                    ");

        builder.OpenElement(30, "div");
        builder.AddAttribute(31, "class", "criteria-flyout-mobile_body");
        builder.OpenElement(32, "div");
        builder.AddAttribute(33, "class", "criteria-flyout-mobile_calendar");
        builder.OpenElement(34, "div");
        builder.AddAttribute(35, "class", "shs-widgets--calendar undefined");

        // Each Changed callback goes through this component's setter, so a date chosen in the
        // calendar is stored here and re-raised to the parent. EndDateCallback is a separate
        // notification that only switches the selection mode.
        builder.OpenComponent<CalendarList>(36);
        builder.AddAttribute(37, "IsStartDateMode", IsStartDateMode);
        builder.AddAttribute(38, "IsEndDateMode", IsEndDateMode);
        builder.AddAttribute(39, "EndDateCallback", EventCallback.Factory.Create<DateOnly?>(this, EndDateOnClick));
        builder.AddAttribute(40, "DayAvailabilityModels", DayAvailabilityModels);
        builder.AddAttribute(41, "Calendar1Date", Calendar1Date);
        builder.AddAttribute(42, "Calendar1DateChanged", EventCallback.Factory.Create<DateOnly>(this, value => Calendar1Date = value));
        builder.AddAttribute(43, "Calendar2Date", Calendar2Date);
        builder.AddAttribute(44, "Calendar2DateChanged", EventCallback.Factory.Create<DateOnly>(this, value => Calendar2Date = value));
        builder.AddAttribute(45, "StartDate", StartDate);
        builder.AddAttribute(46, "StartDateChanged", EventCallback.Factory.Create<DateOnly>(this, value => StartDate = value));
        builder.AddAttribute(47, "EndDate", EndDate);
        builder.AddAttribute(48, "EndDateChanged", EventCallback.Factory.Create<DateOnly?>(this, value => EndDate = value));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(49, "\r\n                        ");

        // Guest counts flow back through the adult and child setters, which forward them to the
        // parent.
        builder.OpenComponent<GuestsMobile>(50);
        builder.AddAttribute(51, "ShouldAskChildrenQuestion", ShouldAskChildrenQuestion);
        builder.AddAttribute(52, "NumberOfAdults", NumberOfAdults);
        builder.AddAttribute(53, "NumberOfAdultsChanged", EventCallback.Factory.Create<int>(this, value => NumberOfAdults = value));
        builder.AddAttribute(54, "NumberOfChildren", NumberOfChildren);
        builder.AddAttribute(55, "NumberOfChildrenChanged", EventCallback.Factory.Create<int>(this, value => NumberOfChildren = value));
        builder.CloseComponent();
        builder.AddMarkupContent(56, "\r\n\r\n                        ");

        // ListTemplate is a RenderFragment that takes a RenderFragment: SpecialCodes supplies its
        // code list as the codes argument, and this template wraps it in the advanced-search
        // container divs.
        builder.OpenComponent<SpecialCodes>(57);
        builder.AddAttribute(58, "SpecialCodeType", SpecialCodeType);
        builder.AddAttribute(59, "SpecialCodeTypeChanged", EventCallback.Factory.Create<SpecialCodeTypeModel?>(this, value => SpecialCodeType = value));
        builder.AddAttribute(60, "SpecialCodeValue", SpecialCodeValue);
        builder.AddAttribute(61, "SpecialCodeValueChanged", EventCallback.Factory.Create<string?>(this, value => SpecialCodeValue = value));
        builder.AddAttribute(62, "ListTemplate", (RenderFragment<RenderFragment>)(codes => innerBuilder =>
        {
            innerBuilder.OpenElement(63, "div");
            innerBuilder.AddAttribute(64, "class", "criteria-flyout-mobile_advancedSearch");
            innerBuilder.OpenElement(65, "div");
            innerBuilder.AddAttribute(66, "class", "criteria-flyout-mobile_codes");
            innerBuilder.AddContent(67, codes);
            innerBuilder.CloseElement();
            innerBuilder.CloseElement();
        }));
        builder.CloseComponent();
        // Closes the flyout body div opened for the calendar section.
        builder.CloseElement();
        builder.AddMarkupContent(68, "\r\n                    ");

        builder.OpenElement(69, "div");
        builder.AddAttribute(70, "class", "criteria-flyout-mobile_footer");
        builder.OpenElement(71, "button");
        builder.AddAttribute(72, "class", "btn button_link");
        builder.AddAttribute(73, "datatest", "Button");
        builder.AddAttribute(74, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelClick));
        builder.AddMarkupContent(75, "<span>Cancel</span>");
        builder.CloseElement();
        builder.AddMarkupContent(76, "\r\n                        ");
        builder.OpenElement(77, "button");
        builder.AddAttribute(78, "class", "btn button_btn button_primary button_sm");
        builder.AddAttribute(79, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SearchRates));
        // Blazor leaves out a boolean attribute whose value is false, so the button is enabled
        // unless IsSearchButtonDisabled is true.
        builder.AddAttribute(80, "disabled", IsSearchButtonDisabled);
        builder.AddMarkupContent(81, "<span>Search</span>");
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        // Adds a second, empty live region after the header's inner wrapper.
        builder.AddMarkupContent(82, "\r\n        <div aria-live=\"assertive\" aria-relevant=\"all\"></div>");
        builder.CloseElement();
    }

    /// <summary>
    /// Ignores its argument and decides from EndDate as it stands when CalendarList fires the
    /// callback. A null EndDate switches to end-date mode so the next pick sets check-out;
    /// otherwise it returns to start-date mode.
    /// </summary>
    private void EndDateOnClick(DateOnly? dateOnly)
    {
        if (EndDate == null)
        {
            IsStartDateMode = false;
            IsEndDateMode = true;
        }
        else
        {
            IsStartDateMode = true;
            IsEndDateMode = false;
        }
    }

    /// <summary>
    /// The JavaScript calls run first, so if either throws, the parent's cancel callback is never
    /// invoked.
    /// </summary>
    private async Task CancelClick()
    {
        await _jsRuntime.InvokeVoidAsync("HideSearchForm");
        await _jsRuntime.InvokeVoidAsync("CloseCalendarMobile", true);
        await CancelSearchEventCallback.InvokeAsync();
    }

    /// <summary>
    /// Item1 is the adult count and Item2 the children count. Each assignment goes through its
    /// setter, so the parent is notified of both before the guest picker is hidden.
    /// </summary>
    private async Task ApplyGuestCallback(Tuple<int, int> adultChildrenCount)
    {
        NumberOfAdults = adultChildrenCount.Item1;
        NumberOfChildren = adultChildrenCount.Item2;
        IsGuestEditMode = false;
        await _jsRuntime.InvokeVoidAsync("HideGuestSelection");
    }

    /// <summary>
    /// Both dates are sent as midnight DateTimes. A null EndDate becomes DateOnly's default (1
    /// January of year 1) through GetValueOrDefault, and special code values are not part of the
    /// model built here.
    /// </summary>
    public async Task SearchRates() {
        await SearchRatesCallback.InvokeAsync(new GetRoomRatesModel {
            StartDate = StartDate.ToDateTime(TimeOnly.MinValue),
            EndDate = EndDate.GetValueOrDefault().ToDateTime(TimeOnly.MinValue),
            NumberOfAdults = NumberOfAdults,
            NumberOfChildren = NumberOfChildren
        });
        // Runs only after the parent's search callback has finished, so the form stays open while
        // the parent handles the request.
        await _jsRuntime.InvokeVoidAsync("HideSearchForm");
        await _jsRuntime.InvokeVoidAsync("CloseCalendarMobile", true);
    }
}
