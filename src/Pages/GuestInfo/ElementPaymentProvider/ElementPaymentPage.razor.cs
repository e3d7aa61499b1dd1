/*
 * Drives a two-step checkout inside GuestInfoForm: first the guest fields with a continue button,
 * then, after a valid submit, a payment iframe loaded from a URL the booking service returns.
 * ValidFormSubmitted copies the form's GuestInformationModel into the shared AppDataService
 * reservation, requests the transaction URL and flips ShowPaymentForm and ShowContinueButton.
 * GoBack reverses that flip, or leaves for the home page. Booking is started from script through
 * the static GoToConfirmationAsync. It forwards to the delegate that OnInitialized points at this
 * instance's LocalGoToConfirmationActionAsync, which books, stores the result and navigates to
 * /confirmation.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using HotelReservation.Client.Services;
using HotelReservation.Shared.GuestInformationModels;
using HotelReservation.Client.Interfaces;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Components.Forms;
using ESS.Server.Core.Responses;
using HotelReservation.Shared.ReservationInformationModels;

namespace HotelReservation.Client.Pages.GuestInfo.ElementPaymentProvider
{
    public class ElementPaymentPage : ComponentBase
    {
        [Inject]
        SpinnerService _spinnerService { get; set; } = null!;

        [Inject]
        IJSRuntime _jsRuntime { get; set; } = null!;

        [Inject]
        AppDataService _appDataService { get; set; } = null!;

        [Inject]
        IBookingService _bookingService { get; set; } = null!;

        [Inject]
        NavigationManager _navManager { get; set; } = null!;

        string _pageTitle = null!;
        [Parameter]
        public string PageTitle
        {
            get { return _pageTitle; }
            // Returns early when the value is unchanged, so a parent that writes the same title
            // back through two-way binding doesn't raise PageTitleChanged again; the callback task
            // is not awaited, so the setter returns before the parent handles it.
            set
            {
                if (_pageTitle == value)
                    return;

                _pageTitle = value!;
                PageTitleChanged.InvokeAsync(value);
            }
        }

        [Parameter]
        public EventCallback<string> PageTitleChanged { get; set; }

        [Parameter]
        public EventCallback<List<RequestModel>> RequestsUpdatedCallback { get; set; }

        [Parameter]
        public GuestFormDataModel GuestFormDataModel { get; set; } = null!;

        [Parameter]
        public GuestInformationModel GuestInformationModel { get; set; } = null!;
        /// <summary>
        /// Null until ValidFormSubmitted gets a successful response with data; its TransactionUrl
        /// becomes the iframe src.
        /// </summary>
        private ElementTransactionUrlResultModel ElementTransactionUrlResultModel { get; set; } = null!;

        /// <summary>
        /// ShowPaymentForm and ShowContinueButton always hold opposite values: guest fields with
        /// the continue button in the first step, iframe without the button in the second.
        /// </summary>
        private bool ShowPaymentForm { get; set; } = false;

        private bool ShowContinueButton { get; set; } = true;

        /// <summary>
        /// Static so the static JS-invokable method can reach an instance; it holds the handler of
        /// whichever instance ran OnInitialized last, and stays set after that instance is gone.
        /// </summary>
        private static Func<ElementTransactionResultModel, Task> GoToConfirmationActionAsync { get; set; } = null!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GuestInfoForm>(0);
            builder.AddAttribute(1, "GuestFormDataModel", GuestFormDataModel);
            builder.AddAttribute(2, "GuestInformationModel", GuestInformationModel);
            builder.AddAttribute(3, "ValidFormSubmittedCallback", EventCallback.Factory.Create(this, ValidFormSubmitted));
            builder.AddAttribute(4, "ShowGuestInfoFields", !ShowPaymentForm);
            builder.AddAttribute(5, "RequestsUpdatedCallback", EventCallback.Factory.Create<List<RequestModel>>(this, RequestsUpdatedCallback));
            builder.AddAttribute(6, "ShowContinueButton", ShowContinueButton);
            // The child content receives the form's EditContext but doesn't use it; payment markup
            // is emitted only in the payment step.
            builder.AddAttribute(7, "ChildContent", (RenderFragment<EditContext>)(context => frameBuilder =>
            {
                if (ShowPaymentForm)
                {
                    frameBuilder.OpenElement(8, "div");
                    frameBuilder.AddAttribute(9, "class", "guest-payment_container");
                    frameBuilder.AddMarkupContent(10, "<hr>");
                    frameBuilder.OpenElement(11, "fieldset");
                    frameBuilder.OpenElement(12, "div");
                    frameBuilder.AddAttribute(13, "class", "payment-select-fop_creditCardsContainer");
                    frameBuilder.OpenElement(14, "iframe");
                    // Null-conditional, so a null result model renders the iframe with no src
                    // attribute.
                    frameBuilder.AddAttribute(15, "src", ElementTransactionUrlResultModel?.TransactionUrl);
                    frameBuilder.AddAttribute(16, "id", "CreditCardIFrame");
                    frameBuilder.AddAttribute(17, "width", "100%");
                    frameBuilder.AddAttribute(18, "height", "300");
                    frameBuilder.AddAttribute(19, "frameBorder", "0");
                    frameBuilder.AddAttribute(20, "scrolling", "yes");
                    frameBuilder.CloseElement();
                    frameBuilder.AddMarkupContent(21, "\r\n\r\n                    ");
                    frameBuilder.OpenComponent<CCPolicies>(22);
                    frameBuilder.CloseComponent();
                    frameBuilder.CloseElement();
                    frameBuilder.CloseElement();
                    frameBuilder.CloseElement();
                }
            }));
            builder.CloseComponent();
        }

        protected override void OnInitialized()
        {
            // Overwrites the shared static delegate each time an instance initializes.
            GoToConfirmationActionAsync = LocalGoToConfirmationActionAsync;
        }
        private async Task ValidFormSubmitted()
        {
            // The spinner is hidden at the end on every normal return, including when
            // ReservationModel is null and nothing is requested.
            _spinnerService.Show();
            if (_appDataService?.ReservationModel != null)
            {
                var data = new GetElementTransactionUrlModel();
                // The shared reservation is updated before the request, so it keeps the guest
                // details even if the URL request fails.
                _appDataService.ReservationModel.GuestInformationModel = GuestInformationModel;
                data.ReservationModel = _appDataService.ReservationModel;
                var response = await _bookingService.GetElementTransactionUrl(data);
                if (response == null || !response.Success)
                {
                    // Falls back to a fixed message when the response is null or its Message is
                    // blank.
                    await _jsRuntime.InvokeVoidAsync(
                    "alert",
                    string.IsNullOrWhiteSpace(response?.Message) ? "There was an issue with retreiving card form. Please contact customer service." : response?.Message);
                }
                else
                {
                    ElementTransactionUrlResultModel = response.Data;
                    // A successful response with null data leaves the page in the guest step
                    // without any alert.
                    if (ElementTransactionUrlResultModel != null)
                    {
                        PageTitle = "Payment Info";
                        await _jsRuntime.InvokeVoidAsync("SetDestinationPageTitle", "Payment Information");

                        ShowPaymentForm = true;
                        ShowContinueButton = false;
                    }
                }
            }
            _spinnerService.Hide();
        }
        /// <summary>
        /// In the payment step this returns to the guest fields and restores the title; in the
        /// guest step it shows the spinner and navigates to the root path. Being async void, its
        /// exceptions don't reach the caller.
        /// </summary>
        public async void GoBack()
        {
            if (ShowPaymentForm)
            {
                ShowPaymentForm = false;
                ShowContinueButton = true;
                PageTitle = "Guest Info";
                await  _jsRuntime.InvokeVoidAsync("SetDestinationPageTitle", "Guest Information");
            }
            else
            {
                _spinnerService.Show();
                await _jsRuntime.InvokeVoidAsync("SetDestinationPageTitle", "Hotel Reservations");
                _navManager.NavigateTo("/");
            }
        }
        /// <summary>
        /// Both TransactionSetupId and PaymentAccountId must be non-blank; otherwise the call does
        /// nothing.
        /// </summary>
        async Task LocalGoToConfirmationActionAsync(ElementTransactionResultModel elementTransactionResultModel)
        {
            if (!string.IsNullOrWhiteSpace(elementTransactionResultModel?.TransactionSetupId) && !string.IsNullOrWhiteSpace(elementTransactionResultModel?.PaymentAccountId))
            {
                // Only HotelId is set on the nested ReservationModel; the ?? 1 fallback applies
                // only when the lifted HotelId value is null.
                var data = new BookingModel()
                {
                    TransactionId = elementTransactionResultModel.TransactionSetupId,
                    PaymentAccountId = elementTransactionResultModel.PaymentAccountId,
                    LastFour = elementTransactionResultModel.LastFour,
                    ReservationModel = elementTransactionResultModel?.HotelId != null ? new ReservationModel()
                    {
                        HotelId = elementTransactionResultModel?.HotelId ?? 1
                    } : null
                };
                var response = await _bookingService.BookReservation(data);
                // A null response, null Data or Success false all raise an alert and return,
                // leaving the payment step on screen.
                if (response is null || response?.Data is null || !response.Success)
                {
                    await _jsRuntime.InvokeVoidAsync("alert", "There was an error with processing your card: " + response?.Message);
                    return;
                }
                // The booking result goes onto the shared AppDataService before navigating to
                // /confirmation.
                _appDataService.BookingResultModel = response?.Data;

                _navManager.NavigateTo("/confirmation");
            }
        }

        /// <summary>
        /// Static and JS-invokable, so page scripts can call it by assembly and method name without
        /// an object reference. It repeats the id checks and does nothing while no instance has set
        /// the delegate. Being async void, failures in the booking call are not seen by the script
        /// caller.
        /// </summary>
        [JSInvokable]
        public static async void GoToConfirmationAsync(ElementTransactionResultModel elementTransactionResultModel)
        {
            if (!string.IsNullOrWhiteSpace(elementTransactionResultModel?.TransactionSetupId)
                    && !string.IsNullOrWhiteSpace(elementTransactionResultModel?.PaymentAccountId)
                    && GoToConfirmationActionAsync is not null)
            {
                await GoToConfirmationActionAsync.Invoke(elementTransactionResultModel);
            }
        }
    }
}
