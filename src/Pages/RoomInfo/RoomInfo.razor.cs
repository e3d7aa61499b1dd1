/*
 * Renders the room search and selection page at the site root and drives it from URL query values,
 * previously stored booking data and a chain of service calls. Initialization reads the query
 * string, then any reservation held in AppDataService. It then loads form data, day availability,
 * room rates and hotel details in that order, each step only after the one before it succeeded.
 * Each response is restored from PersistentComponentState when present instead of being fetched
 * again. Every Set* method stores a response and flips the Is*Hidden flags that BuildRenderTree
 * reads to choose between the room list and an error message. Choosing a room fetches daily costs,
 * writes the whole selection into AppDataService and navigates to the guest information page, and
 * that stored data is read back when the user returns here.
 */
using ESS.Server.Core.Responses;
using HotelReservation.Client.Pages.Components;
using HotelReservation.Client.Services;
using HotelReservation.Shared.HotelInformationModels;
using HotelReservation.Shared.Interfaces;
using HotelReservation.Shared.ReservationInformationModels;
using HotelReservation.Shared.RoomInformationModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.JSInterop;

namespace HotelReservation.Client.Pages.RoomInfo;

[Route("/")]
public class RoomInfo : ComponentBase, IDisposable
{
    /// <summary>
    /// Captured by the render tree's reference capture; it is null until SelectRoom has rendered
    /// once, so sorting before then does nothing.
    /// </summary>
    private SelectRoom? SelectRoomComponent;
    /// <summary>
    /// Handle for the persisting callback registered in OnInitializedAsync; it is disposed in
    /// Dispose so PersistResponses is not called for a discarded page.
    /// </summary>
    private PersistingComponentStateSubscription _subscription;
    /// <summary>
    /// Set only after ShowAnalyticsScripts is true and ScriptsInit has rendered, so calls through
    /// it are skipped while it is null.
    /// </summary>
    private ScriptsInit? ScriptInitComponent;

    /// <summary>
    /// Carries the four service responses from the prerender to the interactive render, under keys
    /// equal to the property names.
    /// </summary>
    [Inject] private PersistentComponentState ApplicationState { get; set; } = default!;
    [Inject] private ICookieService _cookieService { get; set; } = default!;
    [Inject] private IHotelInformationService _hotelInformationService { get; set; } = default!;
    [Inject] private SpinnerService _spinnerService { get; set; } = default!;
    /// <summary>
    /// Holds the reservation, rates, daily costs, hotel details and form data across page
    /// navigations; these are read back when the user comes back to this page.
    /// </summary>
    [Inject] private AppDataService _appDataService { get; set; } = default!;
    [Inject] private IRoomInformationService _roomInformationService { get; set; } = default!;
    [Inject] private NavigationManager NavManager { get; set; } = default!;
    [Inject] private IJSRuntime _jsRuntime { get; set; } = default!;

    /// <summary>
    /// When built by SetRoomRates this is a deferred Select, so the IsDefaultRate flags on the
    /// shared RateModel objects are rewritten each time the sequence is enumerated.
    /// </summary>
    private IEnumerable<RateModel> RateModels { get; set; } = new List<RateModel>();
    /// <summary>
    /// The raw responses are kept next to the values derived from them so PersistResponses can save
    /// them as they came from the services.
    /// </summary>
    private ServiceResponseModel<List<RateModel>>? RoomRatesResponseModel { get; set; }
    private RateModel SelectedRateModel { get; set; } = new();
    private RoomModel? SelectedRoomModel { get; set; }
    private bool IsRoomsHidden { get; set; } = false;
    private string? ErrorMessage { get; set; }
    private List<DayAvailabilityModel>? DayAvailabilityModels { get; set; }
    private ServiceResponseModel<IEnumerable<DayAvailabilityModel>>? DayAvailabilityResponseModel { get; set; }
    private bool IsSearchMobileHidden { get; set; } = false;
    private bool IsSearchHidden { get; set; } = false;
    private bool IsCartHidden { get; set; } = false;
    /// <summary>
    /// True means a rate was chosen. SearchFilter is rendered only while this is true, and the
    /// value is passed to RoomErrorMessage along with ErrorMessage.
    /// </summary>
    private bool IsUnavailableHidden { get; set; } = true;
    /// <summary>
    /// Starts at one adult; the guests query value or a stored reservation overwrites it.
    /// </summary>
    private int NumberOfAdults { get; set; } = 1;
    private int NumberOfChildren { get; set; }
    private SpecialCodeTypeModel? SpecialCodeType { get; set; } = SpecialCodeTypeModel.General;
    private List<RoomDailyCostModel>? RoomDailyCostModels { get; set; }
    private string? SpecialCodeValue { get; set; }
    /// <summary>
    /// Ad id taken from the ggId query value or the ReservationInformation cookie; it is stored on
    /// the reservation when a room is booked.
    /// </summary>
    private string? GgId { get; set; }
    /// <summary>
    /// Hotel 1 unless the Hotel query value parses as a short.
    /// </summary>
    private short HotelId { get; set; } = 1;
    private RoomFormDataModel? RoomFormDataModel { get; set; }
    private ServiceResponseModel<RoomFormDataModel>? RoomFormDataResponseModel { get; set; }
    private HotelDetailsModel? HotelDetailsModel { get; set; }
    private ServiceResponseModel<HotelDetailsModel>? HotelDetailsResponseModel { get; set; }
    /// <summary>
    /// Wherever this class sets the calendar months itself, Calendar2Date is one month after
    /// Calendar1Date; the child forms can change either one through their callbacks.
    /// </summary>
    private DateOnly Calendar1Date { get; set; }
    private DateOnly Calendar2Date { get; set; }
    private DateOnly StartDate { get; set; }
    private DateOnly? EndDate { get; set; }
    /// <summary>
    /// Snapshot of the dates at the last search; CancelSearchEventCallback restores it so an
    /// abandoned date edit reverts.
    /// </summary>
    private DateOnly OriginalStartDate { get; set; }
    private DateOnly? OriginalEndDate { get; set; }
    /// <summary>
    /// Turned on after the first render, so ScriptsInit is added only on later renders.
    /// </summary>
    private bool ShowAnalyticsScripts { get; set; } = false;
    private bool ShowSessionTimeoutModalMessage { get; set; } = false;

    /// <summary>
    /// Sequence numbers are fixed literals so the renderer can match frames between renders; any
    /// new frame needs its own unused number.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "id", "main");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "pageWrapper");

        // SearchMobile and Search get the same bound values, and each *Changed callback writes the
        // shared property, so an edit in one form appears in the other on the next render.
        builder.OpenComponent<SearchMobile>(4);
        builder.AddAttribute(5, "SearchRatesCallback", EventCallback.Factory.Create<GetRoomRatesModel>(this, SearchRatesEventCallback));
        builder.AddAttribute(6, "CancelSearchEventCallback", EventCallback.Factory.Create(this, CancelSearchEventCallback));
        builder.AddAttribute(7, "DayAvailabilityModels", DayAvailabilityModels);
        builder.AddAttribute(8, "ShouldAskChildrenQuestion", RoomFormDataModel?.ShouldAskChildrenQuestion);
        builder.AddAttribute(9, "RoomModel", SelectedRoomModel);
        builder.AddAttribute(10, "RoomDailyCostModels", RoomDailyCostModels);
        builder.AddAttribute(11, "RateModel", SelectedRateModel);
        builder.AddAttribute(12, "IsSearchMobileHidden", IsSearchMobileHidden);
        builder.AddAttribute(13, "FeeLabel", RoomFormDataModel?.FeeLabel);
        builder.AddAttribute(14, "HotelDetailsModel", HotelDetailsModel);
        builder.AddAttribute(15, "Calendar1Date", Calendar1Date);
        // Each value and *Changed pair forms a two-way binding: the child raises the callback, the
        // lambda stores the value, and the EventCallback rerenders this page.
        builder.AddAttribute(16, "Calendar1DateChanged", EventCallback.Factory.Create<DateOnly>(this, value => Calendar1Date = value));
        builder.AddAttribute(17, "Calendar2Date", Calendar2Date);
        builder.AddAttribute(18, "Calendar2DateChanged", EventCallback.Factory.Create<DateOnly>(this, value => Calendar2Date = value));
        builder.AddAttribute(19, "StartDate", StartDate);
        builder.AddAttribute(20, "StartDateChanged", EventCallback.Factory.Create<DateOnly>(this, value => StartDate = value));
        builder.AddAttribute(21, "EndDate", EndDate);
        builder.AddAttribute(22, "EndDateChanged", EventCallback.Factory.Create<DateOnly?>(this, value => EndDate = value));
        builder.AddAttribute(23, "NumberOfAdults", NumberOfAdults);
        builder.AddAttribute(24, "NumberOfAdultsChanged", EventCallback.Factory.Create<int>(this, value => NumberOfAdults = value));
        builder.AddAttribute(25, "NumberOfChildren", NumberOfChildren);
        builder.AddAttribute(26, "NumberOfChildrenChanged", EventCallback.Factory.Create<int>(this, value => NumberOfChildren = value));
        builder.AddAttribute(27, "SpecialCodeType", SpecialCodeType);
        builder.AddAttribute(28, "SpecialCodeTypeChanged", EventCallback.Factory.Create<SpecialCodeTypeModel?>(this, value => SpecialCodeType = value));
        builder.AddAttribute(29, "SpecialCodeValue", SpecialCodeValue);
        builder.AddAttribute(30, "SpecialCodeValueChanged", EventCallback.Factory.Create<string>(this, value => SpecialCodeValue = value));
        builder.CloseComponent();

        builder.OpenElement(31, "div");
        builder.AddAttribute(32, "class", "app_page-animation");
        builder.OpenElement(33, "div");
        builder.AddAttribute(34, "class", "product-availability-container_section");
        builder.OpenElement(35, "div");
        builder.AddAttribute(36, "class", "app_container");
        builder.OpenElement(37, "div");
        builder.AddAttribute(38, "class", "app_row");
        builder.OpenElement(39, "main");
        builder.AddAttribute(40, "id", "mainContent");
        builder.AddAttribute(41, "class", "app_col-sm-12 app_col-md-12 app_col-lg-8");

        builder.OpenComponent<Search>(42);
        builder.AddAttribute(43, "SearchRatesCallback", EventCallback.Factory.Create<GetRoomRatesModel>(this, SearchRatesEventCallback));
        builder.AddAttribute(44, "CancelSearchEventCallback", EventCallback.Factory.Create(this, CancelSearchEventCallback));
        builder.AddAttribute(45, "DayAvailabilityModels", DayAvailabilityModels);
        builder.AddAttribute(46, "ShouldAskChildrenQuestion", RoomFormDataModel?.ShouldAskChildrenQuestion);
        builder.AddAttribute(47, "IsSearchHidden", IsSearchHidden);
        builder.AddAttribute(48, "Calendar1Date", Calendar1Date);
        builder.AddAttribute(49, "Calendar1DateChanged", EventCallback.Factory.Create<DateOnly>(this, value => Calendar1Date = value));
        builder.AddAttribute(50, "Calendar2Date", Calendar2Date);
        builder.AddAttribute(51, "Calendar2DateChanged", EventCallback.Factory.Create<DateOnly>(this, value => Calendar2Date = value));
        builder.AddAttribute(52, "StartDate", StartDate);
        builder.AddAttribute(53, "StartDateChanged", EventCallback.Factory.Create<DateOnly>(this, value => StartDate = value));
        builder.AddAttribute(54, "EndDate", EndDate);
        builder.AddAttribute(55, "EndDateChanged", EventCallback.Factory.Create<DateOnly?>(this, value => EndDate = value));
        builder.AddAttribute(56, "NumberOfAdults", NumberOfAdults);
        builder.AddAttribute(57, "NumberOfAdultsChanged", EventCallback.Factory.Create<int>(this, value => NumberOfAdults = value));
        builder.AddAttribute(58, "NumberOfChildren", NumberOfChildren);
        builder.AddAttribute(59, "NumberOfChildrenChanged", EventCallback.Factory.Create<int>(this, value => NumberOfChildren = value));
        builder.AddAttribute(60, "SpecialCodeType", SpecialCodeType);
        builder.AddAttribute(61, "SpecialCodeTypeChanged", EventCallback.Factory.Create<SpecialCodeTypeModel?>(this, value => SpecialCodeType = value));
        builder.AddAttribute(62, "SpecialCodeValue", SpecialCodeValue);
        builder.AddAttribute(63, "SpecialCodeValueChanged", EventCallback.Factory.Create<string>(this, value => SpecialCodeValue = value));
        builder.CloseComponent();

        builder.OpenComponent<EditRoomMessage>(64);
        builder.CloseComponent();

        // SearchFilter is dropped from the tree whenever no rate was chosen or the page error is
        // showing, because every one of those paths sets IsUnavailableHidden to false.
        if (IsUnavailableHidden)
        {
            builder.OpenComponent<SearchFilter>(65);
            builder.AddAttribute(66, "RateModels", RateModels);
            builder.AddAttribute(67, "ShowRateEvent", EventCallback.Factory.Create<RateModel>(this, RateOnclick));
            builder.AddAttribute(68, "SortByEvent", EventCallback.Factory.Create<string>(this, SortOnclick));
            builder.AddAttribute(69, "SpecialCodeTypeModel", SpecialCodeType);
            builder.AddAttribute(70, "SpecialCodeValue", SpecialCodeValue);
            builder.CloseComponent();
        }

        builder.OpenComponent<RoomErrorMessage>(71);
        builder.AddAttribute(72, "IsUnavailableHidden", IsUnavailableHidden);
        builder.AddAttribute(73, "ErrorMessage", ErrorMessage);
        builder.CloseComponent();

        builder.OpenComponent<SelectRoom>(74);
        builder.AddAttribute(75, "IsRoomsHidden", IsRoomsHidden);
        builder.AddAttribute(76, "RateModel", SelectedRateModel);
        builder.AddAttribute(77, "SpecialCodeTypeModel", SpecialCodeType);
        builder.AddAttribute(78, "SpecialCodeValue", SpecialCodeValue);
        builder.AddAttribute(79, "BookNowCallback", EventCallback.Factory.Create<RoomModel>(this, BookNowOnClick));
        // The reference lets SortOnclick call SortRooms on this exact instance.
        builder.AddComponentReferenceCapture(80, value => SelectRoomComponent = (SelectRoom)value);
        builder.CloseComponent();
        // Closes the main element; the cart sits beside it in the same row.
        builder.CloseElement();

        builder.OpenComponent<Cart>(81);
        builder.AddAttribute(82, "HotelDetailsModel", HotelDetailsModel);
        builder.AddAttribute(83, "IsCartHidden", IsCartHidden);
        builder.AddAttribute(84, "RateModel", SelectedRateModel);
        builder.AddAttribute(85, "RoomDailyCostModels", RoomDailyCostModels);
        builder.AddAttribute(86, "RoomModel", SelectedRoomModel);
        builder.AddAttribute(87, "StartDate", StartDate);
        builder.AddAttribute(88, "EndDate", EndDate);
        builder.AddAttribute(89, "NumberOfAdults", NumberOfAdults);
        builder.AddAttribute(90, "NumberOfChildren", NumberOfChildren);
        builder.AddAttribute(91, "ShouldAskChildrenQuestion", RoomFormDataModel?.ShouldAskChildrenQuestion);
        builder.AddAttribute(92, "FeeLabel", RoomFormDataModel?.FeeLabel);
        builder.CloseComponent();

        // Closes the row, container, section and animation wrappers, in reverse order of opening.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<RoomDetails>(93);
        builder.CloseComponent();

        builder.OpenComponent<ModalMessage>(94);
        builder.AddAttribute(95, "MainHeader", "You've been away for a while.");
        builder.AddAttribute(96, "SubHeader", "Would you like to update your search?");
        builder.AddAttribute(97, "ShowModalMessage", ShowSessionTimeoutModalMessage);
        // The button markup is a separate RenderFragment with its own builder, so its sequence
        // numbers start again at zero.
        builder.AddAttribute(98, "SubmitButtons", (RenderFragment)(buttonBuilder =>
        {
            buttonBuilder.OpenElement(0, "button");
            buttonBuilder.AddAttribute(1, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseExpiredSession));
            buttonBuilder.AddAttribute(2, "class", "btn button_btn button_primary button_sm");
            buttonBuilder.AddAttribute(3, "datatest", "Button");
            buttonBuilder.AddMarkupContent(4, "<span>Check Availability</span>");
            buttonBuilder.CloseElement();
        }));
        builder.CloseComponent();

        // Closes pageWrapper and then the outer main div.
        builder.CloseElement();
        builder.CloseElement();

        // Added only after OnAfterRenderAsync sets the flag, which keeps the scripts out of the
        // first render.
        if (ShowAnalyticsScripts)
        {
            builder.OpenComponent<ScriptsInit>(99);
            builder.AddComponentReferenceCapture(100, value => ScriptInitComponent = (ScriptsInit)value);
            builder.CloseComponent();
        }
    }

    protected override async Task OnInitializedAsync()
    {
        // Registered first so that the responses fetched below are persisted when the prerender's
        // state is saved.
        _subscription = ApplicationState.RegisterOnPersisting(PersistResponses);
        // Query values are read before the stored reservation. SetCalendarInfoFromMemory therefore
        // overwrites dates, guests and rate from the URL whenever a reservation exists.
        await SetQueryStringValues();

        await SetCalendarInfoFromMemory();

        // This key literal must match nameof(RoomFormDataResponseModel) in PersistResponses, or
        // the restored value is never found.
        if (ApplicationState.TryTakeFromJson<ServiceResponseModel<RoomFormDataModel>>("RoomFormDataResponseModel", out var restoredRoomFormDataResponseModel))
        {
            SetRoomFormData(restoredRoomFormDataResponseModel);
        }
        else
        {
            await GetRoomFormData(HotelId);
        }

        // Every later step needs form data. On failure, SetRoomFormData has already switched the
        // page to the error view and nothing further is requested.
        if (RoomFormDataResponseModel?.Success ?? false)
        {
            // Runs before the availability call so that GetAvailableDays gets a real start date
            // instead of DateOnly's default.
            SetDefaultDateTime();

            if (ApplicationState.TryTakeFromJson<ServiceResponseModel<IEnumerable<DayAvailabilityModel>>>("DayAvailabilityResponseModel", out var restoredDayAvailabilityResponseModel))
            {
                SetAvailableDays(restoredDayAvailabilityResponseModel);
            }
            else
            {
                await GetAvailableDays(StartDate);
            }

            // Rates and hotel details load only when availability succeeded; otherwise the error
            // set by SetAvailableDays stays on screen.
            if (DayAvailabilityResponseModel?.Success ?? false)
            {
                if (ApplicationState.TryTakeFromJson<ServiceResponseModel<List<RateModel>>>("RoomRatesResponseModel", out var restoredRoomRatesResponseModel))
                {
                    SetRoomRates(restoredRoomRatesResponseModel);
                }
                else
                {
                    await GetRoomRates();
                }

                if (ApplicationState.TryTakeFromJson<ServiceResponseModel<HotelDetailsModel>>("HotelDetailsResponseModel", out var restoredHotelDetailsResponseModel))
                {
                    SetHotelDetails(restoredHotelDetailsResponseModel);
                }
                else
                {
                    await GetHotelDetails();
                }
            }
        }

        // Reached on every path, including those that stop the chain early.
        _spinnerService.Hide();
    }

    /// <summary>
    /// Saves the four responses when the prerender state is persisted; the interactive render then
    /// restores them through TryTakeFromJson instead of calling the services again.
    /// </summary>
    private Task PersistResponses()
    {
        ApplicationState.PersistAsJson(nameof(DayAvailabilityResponseModel), DayAvailabilityResponseModel);
        ApplicationState.PersistAsJson(nameof(RoomRatesResponseModel), RoomRatesResponseModel);
        ApplicationState.PersistAsJson(nameof(RoomFormDataResponseModel), RoomFormDataResponseModel);
        ApplicationState.PersistAsJson(nameof(HotelDetailsResponseModel), HotelDetailsResponseModel);

        return Task.CompletedTask;
    }

    /// <summary>
    /// The flag takes effect on the next render of this page. CalendarLoaded is called only once,
    /// after the first render, when the markup exists in the DOM.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            ShowAnalyticsScripts = true;

            await _jsRuntime.InvokeVoidAsync("CalendarLoaded");
        }
    }

    public void Dispose()
        => _subscription.Dispose();

    //***Handlers***/

    private async Task GetRoomRates()
    {
        // When the user comes back from a later page with both a stored rate and a stored rate
        // list, these are reused without a service call; otherwise rates are requested for the
        // current dates and adult count.
        if (_appDataService?.ReservationModel?.RoomInformationModel?.RateModel is not null && _appDataService?.RateModels is not null)
        {
            IsUnavailableHidden = true;
            IsRoomsHidden = false;

            SelectedRateModel = _appDataService?.ReservationModel?.RoomInformationModel?.RateModel ?? new RateModel();

            RateModels = _appDataService?.RateModels;
        }
        else
        {
            // A missing EndDate is sent as DateOnly.MinValue at midnight.
            GetRoomRatesModel model = new GetRoomRatesModel
            {
                StartDate = StartDate.ToDateTime(TimeOnly.MinValue),
                EndDate = (EndDate ?? DateOnly.MinValue).ToDateTime(TimeOnly.MinValue),
                HotelId = HotelId,
                NumberOfAdults = NumberOfAdults,
            };

            await GetRoomRates(model);
        }
    }

    /// <summary>
    /// IsUnavailableHidden is true after GetRoomRates only when a rate was chosen. Success hides
    /// the search form and refreshes hotel details for that rate, while failure only hides the
    /// overlay so the error stays visible.
    /// </summary>
    private async Task SearchRatesEventCallback(GetRoomRatesModel model)
    {
        await GetRoomRates(model);

        if (IsUnavailableHidden)
        {
            await _jsRuntime.InvokeVoidAsync("HideSearchForm");

            await GetHotelDetails();
        }
        else
        {
            await _jsRuntime.InvokeVoidAsync("HideSearchFormOverlay");
        }

        // The snapshot is taken whether or not rates were found, so a later cancel returns to the
        // dates of this search.
        OriginalStartDate = StartDate;
        OriginalEndDate = EndDate;
    }

    /// <summary>
    /// Only the dates are reverted; guest counts and the special code keep their edited values.
    /// </summary>
    private void CancelSearchEventCallback()
    {
        StartDate = OriginalStartDate;
        EndDate = OriginalEndDate;
    }

    private async Task GetRoomRates(GetRoomRatesModel model)
    {
        // HotelId and the special code always come from page state, replacing whatever the caller
        // put in the model.
        model.HotelId = HotelId;
        model.SpecialCodeDetailsModel = new()
        {
            SpecialCodeValue = SpecialCodeValue,
            SpecialCodeType = SpecialCodeType,
        };

        var roomRatesResponseModel = await _roomInformationService.GetRoomRates(model);

        SetRoomRates(roomRatesResponseModel);
    }

    private void SetRoomRates(ServiceResponseModel<List<RateModel>>? roomRatesResponseModel)
    {
        RoomRatesResponseModel = roomRatesResponseModel;

        if (RoomRatesResponseModel?.Success ?? false)
        {
            // Picks the rate whose RateId matches the selection, or the first default rate when no
            // RateId is selected, and otherwise the first rate. Example: with Data = [A (default),
            // B], selecting B gives B, no selection gives A, and a selected id that is not in the
            // list gives A.
            var rateModel = RoomRatesResponseModel?.Data?.FirstOrDefault(rm => 
                                                                        (string.IsNullOrWhiteSpace(SelectedRateModel?.RateId) && rm.IsDefaultRate.GetValueOrDefault()) || rm.RateId == SelectedRateModel?.RateId)
                                            ?? RoomRatesResponseModel?.Data?.FirstOrDefault();

            // Null here means the call succeeded but returned an empty or missing list, which is
            // shown as unavailability.
            if (rateModel is not null)
            {
                IsUnavailableHidden = true;
                IsRoomsHidden = false;

                SelectedRateModel = rateModel;

                // Leaves only the chosen rate flagged IsDefaultRate; the projection is deferred
                // and mutates the shared RateModel objects each time it is enumerated.
                RateModels = RoomRatesResponseModel?.Data?.Select(r =>
                {
                    if (r.RateId == SelectedRateModel?.RateId)
                        r.IsDefaultRate = true;
                    else
                        r.IsDefaultRate = false;
                    return r;
                });

                // Skipped while the analytics component has not been captured.
                ScriptInitComponent?.ExecuteScript("/room");
            }
            else
            {
                IsUnavailableHidden = false;
                IsRoomsHidden = true;

                // The service's message is shown when present; the fixed text appears only when
                // the response carries no message.
                ErrorMessage = RoomRatesResponseModel?.Message ?? "No available rooms found for your search. Please try entering different dates, codes, etc.";
            }
        }
        else
        {
            // Also reached when the response itself is null, in which case the fixed text is used.
            IsUnavailableHidden = false;
            IsRoomsHidden = true;

            ErrorMessage = RoomRatesResponseModel?.Message ?? "No available rooms found for your search. Please try entering different dates, codes, etc.";
        }
    }

    /// <summary>
    /// A null rate keeps the current selection. Hotel details are fetched again either way because
    /// their request carries the selected RateId.
    /// </summary>
    private async Task RateOnclick(RateModel rate)
    {
        if (rate is not null)
        {
            SelectedRateModel = rate;
        }

        await GetHotelDetails();
    }
    /// <summary>
    /// Does nothing until SelectRoom has rendered and been captured.
    /// </summary>
    private void SortOnclick(string sortBy)
        => SelectRoomComponent?.SortRooms(sortBy);

    /// <summary>
    /// Called only during initialization, with the start date that also seeds the calendars.
    /// </summary>
    private async Task GetAvailableDays(DateOnly calendarDate)
    {
        GetAvailableDaysModel model = new GetAvailableDaysModel
        {
            StartDate = calendarDate.ToDateTime(TimeOnly.MinValue),
            HotelId = HotelId,
        };

        var dayAvailabilityResponseModel = await _roomInformationService.GetAvailableDays(model);

        SetAvailableDays(dayAvailabilityResponseModel);
    }

    private void SetAvailableDays(ServiceResponseModel<IEnumerable<DayAvailabilityModel>>? dayAvailabilityResponseModel)
    {
        DayAvailabilityResponseModel = dayAvailabilityResponseModel;

        if (DayAvailabilityResponseModel?.Success ?? false)
        {
            DayAvailabilityModels = DayAvailabilityResponseModel?.Data?.ToList();
        }
        else
        {
            // Any failure, including a null response, switches the page to the generic support
            // message; the response's own Message is not used.
            DisplayErroredWebReservation("Please contact customer support for assistance.");
        }
    }

    private async Task GetRoomFormData(short hotelId)
    {
        // Form data loaded on an earlier visit is wrapped in a synthetic successful response, so
        // both paths go through SetRoomFormData and PersistResponses sees the same shape.
        if (_appDataService?.RoomFormDataModel is not null)
        {
            ServiceResponseModel<RoomFormDataModel> roomFormDataResponseModel = new ()
            {
                Data = _appDataService.RoomFormDataModel,
                Success = true,
            };

            SetRoomFormData(roomFormDataResponseModel);
        }
        else
        {
            var roomFormDataResponseModel = await _roomInformationService.GetRoomFormData(hotelId);

            SetRoomFormData(roomFormDataResponseModel);
        }
    }

    private void SetRoomFormData(ServiceResponseModel<RoomFormDataModel>? roomFormDataResponseModel)
    {
        RoomFormDataResponseModel = roomFormDataResponseModel;

        if (RoomFormDataResponseModel?.Success ?? false)
        {
            RoomFormDataModel = RoomFormDataResponseModel?.Data;

            // Cached in AppDataService so that a return to this page skips the service call in
            // GetRoomFormData.
            _appDataService.RoomFormDataModel = RoomFormDataModel;
        }
        else
        {
            // A null or blank message becomes the generic support text inside
            // DisplayErroredWebReservation.
            DisplayErroredWebReservation(RoomFormDataResponseModel?.Message);
        }
    }

    /// <summary>
    /// Stores the full selection in AppDataService before navigating; SetCalendarInfoFromMemory and
    /// GetRoomRates read these values back when the user returns here.
    /// </summary>
    private async Task BookNowOnClick(RoomModel roomModel)
    {
        _spinnerService.Show();

        var dailyResult = await GetRoomDailyCosts(roomModel);

        // A null result means the cost call failed and an alert was shown. No reservation is
        // stored, the spinner is hidden and the page stays put.
        if (dailyResult is not null)
        {
            RoomDailyCostModels = dailyResult.ToList();

            // Whatever hotel details were last loaded for the selected rate go to the next page.
            _appDataService.HotelDetailsModel = HotelDetailsModel;
            // A new ReservationModel replaces any earlier one, so only the latest room choice is
            // kept.
            _appDataService.ReservationModel = new ReservationModel
            {
                HotelId = HotelId,
                GoogleAdId = GgId,
                RoomInformationModel = new RoomInformationModel()
            };
            _appDataService.ReservationModel.RoomInformationModel.RateModel = SelectedRateModel;
            _appDataService.ReservationModel.RoomInformationModel.RoomModel = roomModel;
            _appDataService.ReservationModel.RoomInformationModel.StartDate = StartDate.ToDateTime(TimeOnly.MinValue);
            _appDataService.ReservationModel.RoomInformationModel.EndDate = EndDate?.ToDateTime(TimeOnly.MinValue);
            _appDataService.ReservationModel.RoomInformationModel.NumberOfChildren = NumberOfChildren;
            _appDataService.ReservationModel.RoomInformationModel.NumberOfAdults = NumberOfAdults;
            _appDataService.ReservationModel.RoomInformationModel.SpecialCodeDetailsModel = new()
            {
                SpecialCodeValue = SpecialCodeValue,
                SpecialCodeType = SpecialCodeType,
            };
            _appDataService.RoomDailyCostModels = RoomDailyCostModels;

            // Stores a deferred projection that, whenever the stored list is enumerated, flags the
            // rate chosen here as the only default.
            _appDataService.RateModels = RateModels?.Select(r =>
            {
                if (r.RateId == SelectedRateModel?.RateId)
                    r.IsDefaultRate = true;
                else
                    r.IsDefaultRate = false;
                return r;
            });

            await _jsRuntime.InvokeVoidAsync("SetDestinationPageTitle", "Guest Information");

            // With forceLoad false this is a client-side navigation, so the data just written to
            // AppDataService is still in memory on the guest information page.
            NavManager.NavigateTo("/guestinfo", false, false);
        }
        else
        {
            _spinnerService.Hide();
        }
    }

    /// <summary>
    /// Requests per-day costs for the chosen room under the selected rate, dates, guests and
    /// special code. When the call fails or returns no cost list, it shows the service's message in
    /// a browser alert and returns null.
    /// </summary>
    private async Task<IEnumerable<RoomDailyCostModel>?> GetRoomDailyCosts(RoomModel roomModel)
    {
        // A missing EndDate is sent as DateTime.MinValue.
        GetRoomCostModel costModel = new GetRoomCostModel
        {
            StartDate = StartDate.ToDateTime(TimeOnly.MinValue),
            EndDate = EndDate?.ToDateTime(TimeOnly.MinValue) ?? DateTime.MinValue,
            NumberOfAdults = NumberOfAdults,
            NumberOfChildren = NumberOfChildren,
            RateId = SelectedRateModel.RateId,
            RmTypeId = roomModel.RmTypeId,
            SpecialCodeDetailsModel = new()
            {
                SpecialCodeValue = SpecialCodeValue,
                SpecialCodeType = SpecialCodeType,
            },
        };

        var serviceResponseModel = await _roomInformationService.GetRoomCost(costModel);

        if ((serviceResponseModel?.Success ?? false) && (serviceResponseModel?.Data?.RoomDailyCostModels is not null))
        {
            return serviceResponseModel.Data.RoomDailyCostModels;
        }
        else
        {
            await _jsRuntime.InvokeVoidAsync("alert", serviceResponseModel?.Message);
            return null;
        }
    }

    /// <summary>
    /// Restores the page from a reservation stored by BookNowOnClick, so returning from the guest
    /// page shows the earlier choice. The URL values read just before are overwritten when such a
    /// reservation exists.
    /// </summary>
    private async Task SetCalendarInfoFromMemory()
    {
        if(_appDataService?.RoomDailyCostModels is not null)
        {
            RoomDailyCostModels = _appDataService.RoomDailyCostModels.ToList();
        }

        if(_appDataService?.ReservationModel?.RoomInformationModel is not null)
        {
            SelectedRateModel = _appDataService?.ReservationModel?.RoomInformationModel?.RateModel;
            SelectedRoomModel = _appDataService?.ReservationModel?.RoomInformationModel?.RoomModel;
            StartDate = _appDataService?.ReservationModel?.RoomInformationModel?.StartDate is null ? StartDate : DateOnly.FromDateTime(_appDataService.ReservationModel.RoomInformationModel.StartDate);
            // EndDate stays null when the stored reservation had none.
            EndDate = _appDataService?.ReservationModel?.RoomInformationModel?.EndDate is null ? null : DateOnly.FromDateTime(_appDataService.ReservationModel.RoomInformationModel.EndDate.GetValueOrDefault());
            // Guest counts fall back to the current values only when the chain to them is null.
            NumberOfAdults = _appDataService?.ReservationModel?.RoomInformationModel?.NumberOfAdults ?? NumberOfAdults;
            NumberOfChildren = _appDataService?.ReservationModel?.RoomInformationModel?.NumberOfChildren ?? NumberOfChildren;
            // The originals and both calendar months are reset from the restored dates, so cancel
            // and the calendars match the stored search.
            OriginalStartDate = StartDate;
            OriginalEndDate = EndDate;
            Calendar1Date = StartDate;
            Calendar2Date = StartDate.AddMonths(1);
            SpecialCodeType = _appDataService?.ReservationModel?.RoomInformationModel?.SpecialCodeDetailsModel?.SpecialCodeType;
            SpecialCodeValue = _appDataService?.ReservationModel?.RoomInformationModel?.SpecialCodeDetailsModel?.SpecialCodeValue;
            // The search form is hidden because a previous search is being shown again.
            await _jsRuntime.InvokeVoidAsync("HideSearchForm");
        }
    }

    /// <summary>
    /// Requests hotel details for the current dates and selected rate; an unselected rate is sent
    /// as an empty RateId and a missing EndDate as DateOnly.MinValue.
    /// </summary>
    private async Task GetHotelDetails()
    {
        GetHotelDetailsModel getHotelDetailsModel = new GetHotelDetailsModel
        {
            StartDate = StartDate.ToDateTime(TimeOnly.MinValue),
            EndDate = (EndDate ?? DateOnly.MinValue).ToDateTime(TimeOnly.MinValue),
            RateId = SelectedRateModel.RateId ?? "",
            HotelId = HotelId,
        };

        var hotelDetailsResponseModel = await _hotelInformationService.GetHotelDetails(getHotelDetailsModel);

        SetHotelDetails(hotelDetailsResponseModel);
    }

    private void SetHotelDetails(ServiceResponseModel<HotelDetailsModel>? hotelDetailsResponseModel)
    {
        HotelDetailsResponseModel = hotelDetailsResponseModel;

        if (HotelDetailsResponseModel?.Success ?? false)
        {
            HotelDetailsModel = HotelDetailsResponseModel?.Data;
        }
        else
        {
            // Failure shows the generic support message rather than the service's message.
            DisplayErroredWebReservation("Please contact customer support for assistance.");
        }
    }

    /// <summary>
    /// Hides the room list, both search forms and the cart. It sets IsUnavailableHidden to false,
    /// which drops SearchFilter from the tree, and passes that value to RoomErrorMessage together
    /// with the message.
    /// </summary>
    private void DisplayErroredWebReservation(string? errorMessage = "Please contact customer support for assistance.")
    {
        IsRoomsHidden = true;
        IsSearchMobileHidden = true;
        IsSearchHidden = true;
        IsCartHidden = true;
        IsUnavailableHidden = false;

        // Null or whitespace messages, including an explicit null from callers, fall back to the
        // default text.
        ErrorMessage = string.IsNullOrWhiteSpace(errorMessage) ? "Please contact customer support for assistance." : errorMessage;
    }

    /// <summary>
    /// Only closes the modal; the search state is left unchanged.
    /// </summary>
    private void CloseExpiredSession()
        => ShowSessionTimeoutModalMessage = false;

    private async Task SetQueryStringValues()
    {
        //Hotel=1&checkin=2024-11-28&nights=2&;rateid=10012&guests=5&ggId=HHR1qwe78rqw98qr798q9QH
        var uri = NavManager.ToAbsoluteUri(NavManager.Uri);
        // Each value is applied only when it is present and parses; otherwise the current value is
        // kept.
        var queryStrings = QueryHelpers.ParseQuery(uri.Query);

        queryStrings.TryGetValue("Hotel", out var hotelIdQueryString);
        if (short.TryParse(hotelIdQueryString, out var hotelId))
        {
            HotelId = hotelId;
        }

        queryStrings.TryGetValue("checkin", out var checkinQueryString);
        // A check-in date also sets a one-night stay and both calendar months, so a URL with only
        // checkin still has an end date.
        if (DateOnly.TryParse(checkinQueryString, out var checkin))
        {
            StartDate = checkin;
            EndDate = StartDate.AddDays(1);
            Calendar1Date = checkin;
            Calendar2Date = checkin.AddMonths(1);
        }

        queryStrings.TryGetValue("nights", out var nightsQueryString);
        // Nights count from StartDate, so check-in day D with nights=3 gives EndDate D+3. Without
        // checkin the count starts from the default start date, which SetDefaultDateTime replaces,
        // along with EndDate, when it runs.
        if (short.TryParse(nightsQueryString, out var nights))
        {
            EndDate = StartDate.AddDays(nights);
        }

        queryStrings.TryGetValue("guests", out var guestsQueryString);
        // The guests value fills only the adult count; children are left unchanged.
        if (short.TryParse(guestsQueryString, out var guests))
        {
            NumberOfAdults = guests;
        }

        // Only the rate id is recorded here; SetRoomRates later picks the matching rate from the
        // response, or the first rate if none matches.
        if (queryStrings.TryGetValue("rateid", out var rateidQueryString))
        {
            SelectedRateModel = new()
            {
                IsDefaultRate = true,
                RateId = rateidQueryString,
            };
        }

        queryStrings.TryGetValue("ggId", out var ggIdQueryString);
        queryStrings.TryGetValue("add", out var addQueryString);
        GgId = await GetGoogleAdId(ggIdQueryString, addQueryString);
    }

    /// <summary>
    /// When add is "true" in any case, the cookie is neither read nor written and ggId is returned
    /// as given. Otherwise a non-blank ggId is saved to the ReservationInformation cookie, with 5
    /// as the last argument, and a blank one is replaced by the cookie value if there is one.
    /// Example: a visit with ggId=X stores X, and a later visit without ggId returns X.
    /// </summary>
    public async Task<string?> GetGoogleAdId(string? ggId, string? add)
    {
        if (!string.Equals(add, "true", StringComparison.OrdinalIgnoreCase))
        {
            string cookieName = "ReservationInformation";

            if (string.IsNullOrWhiteSpace(ggId))
            {
                //try to retrieve the Ad Id from the cookie
                var cookieValue = await _cookieService.GetValue(cookieName);

                if (!string.IsNullOrWhiteSpace(cookieValue))
                {
                    ggId = cookieValue;
                }
            }
            else
            {
                await _cookieService.SetValue(cookieName, ggId, 5);
            }
        }

        return ggId;
    }

    /// <summary>
    /// Applies defaults only when neither the URL nor a stored reservation gave a start date. It
    /// uses the hotel operation date from the form data, or UTC now when that is null. Example:
    /// operation date D gives StartDate D, EndDate D+1, and calendars for D and D plus one month.
    /// </summary>
    private void SetDefaultDateTime()
    {
        if (StartDate == default)
        {
            StartDate = OriginalStartDate = DateOnly.FromDateTime(RoomFormDataModel?.HotelOperationDateTime ?? DateTime.UtcNow);
            EndDate = OriginalEndDate = StartDate.AddDays(1);
            Calendar1Date = StartDate;
            Calendar2Date = StartDate.AddMonths(1);
        }
    }
}
