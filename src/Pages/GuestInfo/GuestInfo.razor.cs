/*
 * Renders the guest-information step of a booking and picks one of three child forms to show. On
 * initialization it loads form data for the reservation's hotel. A non-null DataCap token
 * integration model switches the page to the DataCap payment form. Otherwise the rate's
 * transaction type chooses between the plain guest form (ValueAdd) and the Element payment page.
 * Shared state lives in AppDataService: the reservation read here, the daily costs replaced when
 * requests change, and the booking result stored before navigating to the confirmation page.
 */
using ESS.Server.Core.Responses;
using HotelReservation.Client.Interfaces;
using HotelReservation.Client.Pages.Components;
using HotelReservation.Client.Pages.GuestInfo.DataCapPaymentProvider;
using HotelReservation.Client.Pages.GuestInfo.ElementPaymentProvider;
using HotelReservation.Client.Services;
using HotelReservation.Shared.DataCapModels;
using HotelReservation.Shared.GuestInformationModels;
using HotelReservation.Shared.HotelInformationModels;
using HotelReservation.Shared.Interfaces;
using HotelReservation.Shared.ReservationInformationModels;
using HotelReservation.Shared.RoomInformationModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace HotelReservation.Client.Pages.GuestInfo;

[Route("/guestinfo")]
public class GuestInfo : ComponentBase
{
    #region Properties

    [Inject]
    private SpinnerService _spinnerService { get; set; } = null!;

    [Inject]
    private IJSRuntime _jsRuntime { get; set; } = null!;
    [Inject]
    private AppDataService _appDataService { get; set; } = null!;
    [Inject]
    private IBookingService _bookingService { get; set; } = null!;
    [Inject]
    private IRoomInformationService _roomInformationService { get; set; } = null!;
    [Inject]
    private IHotelInformationService _hotelInformationService { get; set; } = null!;
    [Inject]
    private IGuestInformationService _guestInformationService { get; set; } = null!;
    [Inject]
    private NavigationManager NavManager { get; set; } = null!;
    #endregion

    #region Local Variables 
    /// <summary>
    /// Starts true and is set false only when loaded form data carries a DataCap token integration
    /// model. Until loading finishes, or if it fails, rendering falls through to the ValueAdd or
    /// Element branch.
    /// </summary>
    private bool IsDataCapHidden { get; set; } = true;
    /// <summary>
    /// Shown in the h1 and passed to ElementPaymentPage, which can replace it through the
    /// PageTitleChanged callback.
    /// </summary>
    private string PageTitle { get; set; } = "Guest Info";

    /// <summary>
    /// An empty instance is handed to the child forms until a successful load in
    /// SetGuestFormDataModel replaces it.
    /// </summary>
    private GuestFormDataModel GuestFormDataModel { get; set; } = new GuestFormDataModel();
    /// <summary>
    /// The same instance is passed to whichever child form renders. ValidFormSubmitted stores this
    /// reference on the reservation before booking.
    /// </summary>
    private GuestInformationModel GuestInformationModel { get; set; } = new GuestInformationModel();

    /// <summary>
    /// Set only when the Element branch renders; it stays null otherwise, which is why GoBack calls
    /// through it with ?.
    /// </summary>
    private ElementPaymentPage? ElementPaymentPageComponentRef;

    #endregion

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Emitted before the reservation check, so the stylesheet is output even when the rest of
        // the page is skipped.
        builder.AddMarkupContent(0, "<link href=\"public/css/customerinfo.css\" rel=\"stylesheet\" data-custom-content-head=\"true\" nonce>");
        // With no reservation, nothing else renders; OnAfterRenderAsync then sends the user back
        // to the root page.
        if (_appDataService?.ReservationModel is null)
        {
            return;
        }

        var roomInformationModel = _appDataService.ReservationModel.RoomInformationModel;
        var roomFormDataModel = _appDataService.RoomFormDataModel;

        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "id", "main");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "pageWrapper");

        builder.OpenElement(5, "header");
        builder.AddAttribute(6, "class", "bookingHeader");
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "aria-live", "assertive");
        builder.AddAttribute(9, "aria-relevant", "all");
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "search-bar-mobile-container_container");
        builder.OpenComponent<SearchMobileBar>(12);
        builder.AddAttribute(13, "RoomDailyCostModels", _appDataService.RoomDailyCostModels?.ToList());
        builder.AddAttribute(14, "RateModel", roomInformationModel?.RateModel);
        builder.AddAttribute(15, "RoomModel", roomInformationModel?.RoomModel);
        // Missing room information falls back to today's UTC date, so the mobile bar always gets a
        // start and end date.
        builder.AddAttribute(16, "StartDate", DateOnly.FromDateTime(roomInformationModel?.StartDate ?? DateTime.UtcNow));
        builder.AddAttribute(17, "EndDate", (DateOnly?)DateOnly.FromDateTime(roomInformationModel?.EndDate ?? DateTime.UtcNow));
        builder.AddAttribute(18, "NumberOfAdults", roomInformationModel?.NumberOfAdults ?? 1);
        builder.AddAttribute(19, "NumberOfChildren", roomInformationModel?.NumberOfChildren);
        builder.AddAttribute(20, "ShouldAskChildrenQuestion", roomFormDataModel?.ShouldAskChildrenQuestion);
        builder.AddAttribute(21, "FeeLabel", roomFormDataModel?.FeeLabel);
        builder.AddAttribute(22, "IsCalendarEnabled", false);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(23, "\r\n                <div aria-live=\"assertive\" aria-relevant=\"all\"></div>");
        builder.CloseElement();
        builder.AddMarkupContent(24, "\r\n\r\n\r\n            ");

        builder.OpenElement(25, "div");
        builder.AddAttribute(26, "class", "app_page-animation");
        builder.OpenElement(27, "div");
        builder.AddAttribute(28, "class", "guest-info-container_section");
        builder.OpenElement(29, "div");
        builder.AddAttribute(30, "class", "app_container");
        builder.OpenElement(31, "div");
        builder.AddAttribute(32, "class", "app_row");

        builder.OpenElement(33, "main");
        builder.AddAttribute(34, "id", "mainContent");
        builder.AddAttribute(35, "class", "app_col-sm-12 app_col-md-12 app_col-lg-8");
        builder.OpenElement(36, "header");
        builder.OpenElement(37, "div");
        builder.AddAttribute(38, "class", "breadcrumbs_wrapper");
        builder.OpenElement(39, "div");
        builder.AddAttribute(40, "class", "breadcrumbs_header");
        builder.OpenElement(41, "div");
        builder.AddAttribute(42, "class", "breadcrumbs_headerWithArrow");
        builder.OpenElement(43, "button");
        builder.AddAttribute(44, "class", "breadcrumbs_backArrow");
        builder.AddAttribute(45, "tabindex", "0");
        // The back arrow routes through GoBack, which decides whether to leave the page or let the
        // Element payment page handle the step back.
        builder.AddAttribute(46, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GoBack));
        builder.CloseElement();
        builder.AddMarkupContent(47, "\r\n                                                ");
        builder.OpenElement(48, "h1");
        builder.AddAttribute(49, "class", "app_pageTitle");
        builder.AddContent(50, PageTitle);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(51, "\r\n                                ");
        builder.AddMarkupContent(52, "<div aria-live=\"assertive\" aria-relevant=\"all\"><div class=\"dismiss-edits-message_container\"></div></div>");

        // The DataCap check comes first, so a hotel with DataCap integration gets that form
        // whatever the rate's transaction type is.
        if (!IsDataCapHidden)
        {
            builder.OpenComponent<DataCapPaymentPage>(53);
            builder.AddAttribute(54, "GuestFormDataModel", GuestFormDataModel);
            builder.AddAttribute(55, "GuestInformationModel", GuestInformationModel);
            builder.AddAttribute(56, "RequestsUpdatedCallback", EventCallback.Factory.Create<List<RequestModel>>(this, RequestsUpdatedCallback));
            builder.CloseComponent();
        }
        else if (roomInformationModel?.RateModel?.TransactionTypeModel == TransactionTypeModel.ValueAdd)
        {
            builder.OpenComponent<GuestInfoForm>(57);
            builder.AddAttribute(58, "GuestFormDataModel", GuestFormDataModel);
            builder.AddAttribute(59, "GuestInformationModel", GuestInformationModel);
            builder.AddAttribute(60, "ValidFormSubmittedCallback", EventCallback.Factory.Create(this, ValidFormSubmitted));
            builder.AddAttribute(61, "RequestsUpdatedCallback", EventCallback.Factory.Create<List<RequestModel>>(this, RequestsUpdatedCallback));
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<ElementPaymentPage>(62);
            builder.AddAttribute(63, "GuestFormDataModel", GuestFormDataModel);
            builder.AddAttribute(64, "GuestInformationModel", GuestInformationModel);
            builder.AddAttribute(65, "RequestsUpdatedCallback", EventCallback.Factory.Create<List<RequestModel>>(this, RequestsUpdatedCallback));
            builder.AddAttribute(66, "PageTitle", PageTitle);
            // Two-way binding: when the child reports a new title, the field is updated. Because
            // the callback targets this component, it re-renders and the h1 shows the new text.
            builder.AddAttribute(67, "PageTitleChanged", EventCallback.Factory.Create<string>(this, new Action<string>(value => PageTitle = value)));
            // Keeps a reference to the rendered Element payment page so GoBack can call its own
            // GoBack method.
            builder.AddComponentReferenceCapture(68, value => ElementPaymentPageComponentRef = (ElementPaymentPage)value);
            builder.CloseComponent();
        }
        builder.CloseElement();
        builder.AddMarkupContent(69, "\r\n                            ");

        builder.OpenComponent<Cart>(70);
        builder.AddAttribute(71, "HotelDetailsModel", _appDataService.HotelDetailsModel);
        builder.AddAttribute(72, "RoomDailyCostModels", _appDataService.RoomDailyCostModels?.ToList());
        builder.AddAttribute(73, "RateModel", roomInformationModel?.RateModel);
        builder.AddAttribute(74, "RoomModel", roomInformationModel?.RoomModel);
        // Unlike the header bar, the cart has no fallback here and requires RoomInformationModel
        // to be present. A null EndDate becomes DateTime's default value.
        builder.AddAttribute(75, "StartDate", DateOnly.FromDateTime(roomInformationModel!.StartDate));
        builder.AddAttribute(76, "EndDate", (DateOnly?)DateOnly.FromDateTime(roomInformationModel.EndDate.GetValueOrDefault()));
        builder.AddAttribute(77, "NumberOfAdults", roomInformationModel?.NumberOfAdults ?? 1);
        builder.AddAttribute(78, "NumberOfChildren", roomInformationModel?.NumberOfChildren);
        builder.AddAttribute(79, "ShouldAskChildrenQuestion", roomFormDataModel?.ShouldAskChildrenQuestion);
        builder.AddAttribute(80, "FeeLabel", roomFormDataModel?.FeeLabel);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(81, "\r\n            ");
        builder.OpenComponent<PoliciesModal>(82);
        builder.CloseComponent();
        builder.AddMarkupContent(83, "\r\n            ");
        builder.OpenComponent<EditUndoRoomMessage>(84);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<ScriptsInit>(85);
        builder.CloseComponent();
    }

    /// <summary>
    /// The component renders once while this await is pending, so the first paint uses the initial
    /// empty model with IsDataCapHidden still true. It renders again after the load completes.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        if (_appDataService?.ReservationModel is not null)
        {
            await SetGuestFormDataModel(_appDataService.ReservationModel);
        }
    }

    /// <summary>
    /// Navigation waits for the first completed render because NavigateBackToRoomInfo makes
    /// JavaScript interop calls. Later renders never trigger it.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            if (_appDataService?.ReservationModel is null)
            {
                await NavigateBackToRoomInfo();

            }
        }
    }

    /// <summary>
    /// Fetches form data by the reservation's hotel id. On success it replaces the form model and
    /// may reveal the DataCap form. On failure it shows the service message in a browser alert. The
    /// spinner is hidden on both paths.
    /// </summary>
    private async Task SetGuestFormDataModel(ReservationModel reservationModel)
    {

        var result = await _guestInformationService.GetGuestFormDataModel(reservationModel.HotelId);

        if (result.Success)
        {
            // The data is assumed present whenever Success is true.
            GuestFormDataModel = result?.Data!;
            if (GuestFormDataModel?.DataCapTokenIntegrationModel is not null)
            {
                IsDataCapHidden = false;
            }
        }
        else
        {

            await _jsRuntime.InvokeVoidAsync("alert", result.Message);
        }
        _spinnerService.Hide();

    }

    /// <summary>
    /// Repeats the branch choice from BuildRenderTree. The DataCap form and ValueAdd rates return
    /// to the root page. The Element payment page is left to handle its own back step, and nothing
    /// happens if its reference was never captured.
    /// </summary>
    private async void GoBack(MouseEventArgs mouseEventArgs)
    {
        if (IsDataCapHidden)
        {
            if (_appDataService?.ReservationModel?.RoomInformationModel?.RateModel?.TransactionTypeModel == TransactionTypeModel.ValueAdd)
            {
                await NavigateBackToRoomInfo();
            }
            else
            {
                ElementPaymentPageComponentRef?.GoBack();
            }
        }
        else
        {
            await NavigateBackToRoomInfo();
        }
    }

    /// <summary>
    /// Wired only to GuestInfoForm, so booking from this page happens only on the ValueAdd path.
    /// </summary>
    private async Task ValidFormSubmitted()
    {
        _spinnerService.Show();
        // The guest details entered in the form travel inside the reservation that is sent to the
        // booking service.
        _appDataService.ReservationModel.GuestInformationModel = GuestInformationModel;

        var bookingModel = new BookingModel { ReservationModel = _appDataService.ReservationModel };
        var result = await _bookingService.BookReservation(bookingModel);
        // Both a non-null payload and an explicit Success of true are needed. A null result goes
        // to the alert branch with a null message.
        if (result?.Data is not null && result?.Success == true)
        {
            _appDataService.BookingResultModel = result.Data;
            // The spinner is left showing on success because navigation leaves the page. The
            // failure path hides it so the user can retry.
            await _jsRuntime.InvokeVoidAsync("SetDestinationPageTitle", "Confirmation");
            NavManager.NavigateTo("/confirmation");
        }
        else
        {
            await _jsRuntime.InvokeVoidAsync("alert", result?.Message);
            _spinnerService.Hide();
        }

    }

    /// <summary>
    /// Recomputes the room cost when the guest's requests change. It copies dates, occupancy, rate,
    /// room type and special code details from the stored room information, then adds the new
    /// request list. A successful result replaces the shared daily costs, which the mobile bar and
    /// the cart read on the next render. Any other result keeps the old costs and alerts the
    /// message.
    /// </summary>
    private async Task RequestsUpdatedCallback(List<RequestModel> requestModels)
    {
        GetRoomCostModel getRoomCostModel = new()
        {
            StartDate = _appDataService.ReservationModel.RoomInformationModel.StartDate,
            EndDate = _appDataService.ReservationModel.RoomInformationModel.EndDate,
            NumberOfAdults = _appDataService.ReservationModel.RoomInformationModel.NumberOfAdults,
            NumberOfChildren = _appDataService.ReservationModel.RoomInformationModel.NumberOfChildren,
            RateId = _appDataService.ReservationModel.RoomInformationModel.RateModel.RateId,
            RmTypeId = _appDataService.ReservationModel.RoomInformationModel.RoomModel.RmTypeId,
            SpecialCodeDetailsModel = _appDataService.ReservationModel.RoomInformationModel.SpecialCodeDetailsModel,
            RequestModels = requestModels

        };

        var result = await _roomInformationService.GetRoomCost(getRoomCostModel);
        if (result?.Success == true && result?.Data?.RoomDailyCostModels is not null)
        {
            _appDataService.RoomDailyCostModels = result.Data.RoomDailyCostModels;
        }
        else
        {
            await _jsRuntime.InvokeVoidAsync("alert", result?.Message);

        }

    }

    /// <summary>
    /// Shows the spinner and sets the destination title through JavaScript before navigating, so
    /// the spinner covers the transition to the root page.
    /// </summary>
    private async Task NavigateBackToRoomInfo()
    {
        _spinnerService.Show();

        await _jsRuntime.InvokeVoidAsync("SetDestinationPageTitle", "Hotel Reservations");
        NavManager.NavigateTo("/");

    }

}
