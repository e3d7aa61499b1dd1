/*
 * Renders the guest-information form with card-entry fields and an error modal, and books the
 * reservation when a card token comes back from JavaScript. After any render in which a token
 * integration model is present, it asks the script function loadJs to load its TokenUrl, at most
 * once per instance. A valid form submission shows the spinner and passes a .NET object reference
 * and the public key to PostMntryToken. The script's call to DataCapResultCallbackAsyc then either
 * writes the token into the payment model and books through the booking service, or hides the
 * spinner and shows the modal. AppDataService is the shared state that carries the reservation in
 * and the booking result on to the confirmation page.
 */
using HotelReservation.Client.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using HotelReservation.Shared.GuestInformationModels;
using HotelReservation.Shared.ReservationInformationModels;
using HotelReservation.Client.Services;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using ESS.Server.Core.Responses;
using static System.Net.WebRequestMethods;
using HotelReservation.Shared.PolicyModels;

namespace HotelReservation.Client.Pages.GuestInfo.DataCapPaymentProvider
{
    public class DataCapPaymentPage : ComponentBase, IDisposable
    {
        /// <summary>
        /// Null until the first submit creates it; it is reused after that, which is why Dispose
        /// uses a null-conditional call.
        /// </summary>
        private DotNetObjectReference<DataCapPaymentPage> dotNetHelper;
        [Parameter] public EventCallback<List<RequestModel>> RequestsUpdatedCallback { get; set; }
        [Parameter] public GuestFormDataModel GuestFormDataModel { get; set; }
        [Parameter] public GuestInformationModel GuestInformationModel { get; set; }
        /// <summary>
        /// Set only after loadJs returns, so a failed interop call leaves it false and the next
        /// render tries again.
        /// </summary>
        private bool IsDataCapImportSet { get; set; } = false;
        private string ErrorMessage { get; set; }
        private bool ShowModalMessage { get; set; } = false;
        [Inject] private SpinnerService _spinnerService { get; set; } = null!;
        [Inject] private IBookingService _bookingService { get; set; } = null!;
        [Inject] private NavigationManager NavManager { get; set; } = null!;
        [Inject] private AppDataService _appDataService { get; set; } = null!;
        [Inject] private IJSRuntime _jsRuntime { get; set; } = null!;

        /// <summary>
        /// Runs before the first render, so ShouldValidateFields is already on when the form first
        /// builds. A null guest or payment model leaves it untouched.
        /// </summary>
        protected override void OnInitialized()
        {
            if (GuestInformationModel?.PaymentModel is not null)
            {
                GuestInformationModel.PaymentModel.ShouldValidateFields = true;
            }
        }

        /// <summary>
        /// Runs after every render, not only the first, so the model can arrive in a later
        /// parameter update and the script still loads once.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (GuestFormDataModel?.DataCapTokenIntegrationModel is not null && IsDataCapImportSet == false)
            {
                await _jsRuntime.InvokeVoidAsync("loadJs", GuestFormDataModel?.DataCapTokenIntegrationModel?.TokenUrl);
                IsDataCapImportSet = true;
            }
        }

        /// <summary>
        /// JSInvokable uses the method name as the identifier the script calls, so renaming this
        /// method breaks the callback.
        /// </summary>
        [JSInvokable]
        public async Task DataCapResultCallbackAsyc(string error, string mntryToken)
        {
            // Booking needs a blank error and a non-blank token. For example, error "" with token
            // "abc" books, while error null with token "" falls to the else branch and shows an
            // empty message.
            if (GuestInformationModel?.PaymentModel is not null && _appDataService.ReservationModel is not null && string.IsNullOrWhiteSpace(error) && !string.IsNullOrWhiteSpace(mntryToken))
            {
                GuestInformationModel.PaymentModel.Token = mntryToken;
                // Puts the edited guest data, now holding the token, on the shared reservation
                // that is sent in the booking request.
                _appDataService.ReservationModel.GuestInformationModel = GuestInformationModel;

                BookingModel bookingModel = new() { ReservationModel = _appDataService.ReservationModel };

                ServiceResponseModel<BookingResultModel> response = await _bookingService.BookReservation(bookingModel);

                // A null response also lands in the else branch, and response?.Message then gives
                // the modal a null sub-header.
                if (response?.Success is true)
                {
                    _appDataService.BookingResultModel = response.Data;
                    // The spinner was shown in ValidFormSubmitted, so each outcome of the callback
                    // has to hide it.
                    _spinnerService.Hide();

                    await _jsRuntime.InvokeVoidAsync("SetDestinationPageTitle", "Confirmation");

                    // The false arguments keep navigation client-side without a full reload and
                    // add a history entry instead of replacing the current one.
                    NavManager.NavigateTo("/confirmation", false, false);
                }
                else
                {
                    _spinnerService.Hide();
                    DisplayModalMessage(response?.Message);
                }
            }
            else
            {
                _spinnerService.Hide();

                // Only this exact text, compared without regard to case, is replaced with a
                // card-number hint. Every other error is shown as received.
                if (error?.Equals("Failed to create token", StringComparison.OrdinalIgnoreCase) is true)
                {
                    error = "Please enter a valid credit card number.";
                }
                
                DisplayModalMessage(error);
            }
        }

        /// <summary>
        /// Passed to GuestInfoForm as ValidFormSubmittedCallback, so it runs only after the form's
        /// own validation succeeds.
        /// </summary>
        public async Task ValidFormSubmitted()
        {
            _spinnerService.Show();

            if (GuestFormDataModel?.DataCapTokenIntegrationModel is not null)
            {
                // The reference is handed to the script so it can call DataCapResultCallbackAsyc
                // on this instance. One reference serves every submit and is released on dispose.
                dotNetHelper ??= DotNetObjectReference.Create(this);
                await _jsRuntime.InvokeVoidAsync("PostMntryToken", dotNetHelper, GuestFormDataModel?.DataCapTokenIntegrationModel?.PublicKey);
            }
        }

        /// <summary>
        /// StateHasChanged is needed here because the call can come from the JS-invoked callback,
        /// which does not re-render the component by itself.
        /// </summary>
        public void DisplayModalMessage(string message)
        {
            ErrorMessage = message;
            ShowModalMessage = true;
            StateHasChanged();
        }

        /// <summary>
        /// Called from the button's onclick EventCallback, which re-renders after the handler, so
        /// no StateHasChanged call is needed.
        /// </summary>
        public void CloseModalMessage()
        {
            ShowModalMessage = false;
        }

        /// <summary>
        /// Releasing the reference stops the script from reaching this instance after the component
        /// is gone.
        /// </summary>
        public void Dispose() => dotNetHelper?.Dispose();

        /// <summary>
        /// Sequence numbers are fixed literals so the diff can match frames across renders. Keep
        /// each one constant per call site when editing.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GuestInfoForm>(0);
            builder.AddAttribute(1, "GuestFormDataModel", GuestFormDataModel);
            builder.AddAttribute(2, "GuestInformationModel", GuestInformationModel);
            builder.AddAttribute(3, "ValidFormSubmittedCallback", EventCallback.Factory.Create(this, ValidFormSubmitted));
            builder.AddAttribute(4, "RequestsUpdatedCallback", EventCallback.Factory.Create<List<RequestModel>>(this, RequestsUpdatedCallback));
            // Because ChildContent is a RenderFragment of EditContext, the payment fields receive
            // the form's EditContext for CSS classes and validation messages.
            builder.AddAttribute(5, "ChildContent", (RenderFragment<EditContext>)(context => fieldsBuilder => BuildPaymentFields(fieldsBuilder, context)));
            builder.CloseComponent();

            // The modal is always in the tree, and ShowModalMessage controls whether it shows.
            builder.OpenComponent<HotelReservation.Client.Pages.Components.ModalMessage>(6);
            builder.AddAttribute(7, "MainHeader", "There was an error processing your request");
            builder.AddAttribute(8, "SubHeader", ErrorMessage);
            builder.AddAttribute(9, "ShowModalMessage", ShowModalMessage);
            builder.AddAttribute(10, "SubmitButtons", (RenderFragment)(buttonsBuilder =>
            {
                buttonsBuilder.OpenElement(0, "button");
                buttonsBuilder.AddAttribute(1, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseModalMessage));
                buttonsBuilder.AddAttribute(2, "class", "btn button_btn button_primary button_sm");
                buttonsBuilder.AddAttribute(3, "datatest", "Button");
                buttonsBuilder.AddMarkupContent(4, "<span>Close</span>");
                buttonsBuilder.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Nesting is div, fieldset, div, div. The first of the four closing calls ends the
        /// card-selection div, so CCPolicies sits in the credit-card container.
        /// </summary>
        private void BuildPaymentFields(RenderTreeBuilder builder, EditContext context)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "guest-payment_container");
            builder.AddMarkupContent(2, "<hr>");
            builder.OpenElement(3, "fieldset");
            builder.AddMarkupContent(4, "<legend><h2 class=\"app_heading1\"><span>Payment Information</span></h2></legend>");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "payment-select-fop_creditCardsContainer");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "guest-payment-create_paymentSelection");
            builder.AddMarkupContent(9, "<div class=\"guest-payment-create_ccimageContainer\"><img src=\"/public/images/Visa.png\" alt=\"Visa\" style=\"opacity: 0.5;\">\n"
                + "<img src=\"/public/images/MasterCard.png\" alt=\"MasterCard\" style=\"opacity: 0.5;\"><img src=\"/public/images/Amex.png\" alt=\"American Express\" style=\"opacity: 0.5;\">\n"
                + "<img src=\"/public/images/Discover.png\" alt=\"Discover\" style=\"opacity: 0.5;\"><img src=\"/public/images/DinersClub.png\" alt=\"Diners Club\" style=\"opacity: 0.5;\"></div>");

            // Each field takes one outer sequence number (10 to 13) and opens a region, so the
            // helper's own numbers from 0 can repeat safely. The card number gets no maxlength and
            // no status flags.
            AddPaymentField(builder, 10, context,
                "guest-payment-create_cardNumberField input-field_container input-field_withIconLeft",
                false,
                "<span class=\"input-field_label\">Card Number<span class=\"input-field_required\" aria-hidden=\"true\"> *</span></span><span class=\"input-field_icon guest-payment-create_ccard input-field_leftIcon\"></span>",
                "card_number",
                null,
                () => GuestInformationModel.PaymentModel.CreditCard,
                GuestInformationModel.PaymentModel.CreditCard,
                value => GuestInformationModel.PaymentModel.CreditCard = value,
                null);

            // Month and year set data-error and data-warning to "false" and cap input at 2
            // characters.
            AddPaymentField(builder, 11, context,
                "guest-payment-create_expMonthField input-field_container",
                true,
                "<span class=\"input-field_label\">MM<span class=\"input-field_required\" aria-hidden=\"true\"> *</span></span>",
                "exp_month",
                "2",
                () => GuestInformationModel.PaymentModel.ExpirationMonth,
                GuestInformationModel.PaymentModel.ExpirationMonth,
                value => GuestInformationModel.PaymentModel.ExpirationMonth = value,
                null);

            AddPaymentField(builder, 12, context,
                "guest-payment-create_expYearField input-field_container",
                true,
                "<span class=\"input-field_label\">YY<span class=\"input-field_required\" aria-hidden=\"true\"> *</span></span>",
                "exp_year",
                "2",
                () => GuestInformationModel.PaymentModel.ExpirationYear,
                GuestInformationModel.PaymentModel.ExpirationYear,
                value => GuestInformationModel.PaymentModel.ExpirationYear = value,
                null);

            // The CVV field is capped at 4 characters and adds an info link after the input inside
            // the label.
            AddPaymentField(builder, 13, context,
                "payment-cvv-field_cvvField input-field_container input-field_withIconRight",
                false,
                "<span class=\"input-field_label\"><span>CVV</span><span class=\"input-field_required\" aria-hidden=\"true\"> *</span></span><span class=\"input-field_icon input-field_rightIcon\"></span>",
                "cvv",
                "4",
                () => GuestInformationModel.PaymentModel.CVV,
                GuestInformationModel.PaymentModel.CVV,
                value => GuestInformationModel.PaymentModel.CVV = value,
                "<a role=\"button\" aria-label=\"CVV\" class=\"payment-cvv-field_cvvInfo\" tabindex=\"0\"></a>");

            builder.CloseElement();
            builder.OpenComponent<CCPolicies>(14);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// field is the model expression used for the CSS state and the ValidationMessage, while
        /// value and setValue read and write the same property.
        /// </summary>
        private void AddPaymentField(RenderTreeBuilder builder, int sequence, EditContext context, string containerClass, bool hasStatusFlags,
            string labelMarkup, string dataToken, string maxLength, Expression<Func<string>> field, string value, Action<string> setValue, string afterInputMarkup)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            // FieldCssClass adds the EditContext's validation-state classes for this field to the
            // fixed container classes.
            builder.AddAttribute(1, "class", containerClass + " " + context.FieldCssClass(field));
            if (hasStatusFlags)
            {
                builder.AddAttribute(2, "data-error", "false");
                builder.AddAttribute(3, "data-warning", "false");
            }
            builder.OpenElement(4, "label");
            builder.AddMarkupContent(5, labelMarkup);
            builder.OpenElement(6, "input");
            builder.AddAttribute(7, "data-token", dataToken);
            // A null maxLength leaves the attribute off, so that field has no length limit.
            if (maxLength is not null)
            {
                builder.AddAttribute(8, "maxlength", maxLength);
            }
            builder.AddAttribute(9, "type", "text");
            builder.AddAttribute(10, "placeholder", "");
            builder.AddAttribute(11, "value", BindConverter.FormatValue(value));
            // The binder converts the input text and calls setValue on change, which happens when
            // the input commits, not on every keystroke.
            builder.AddAttribute(12, "onchange", EventCallback.Factory.CreateBinder(this, setValue, value));
            // Tells the renderer that this event updates the value attribute, so the rendered
            // value stays in step with what the user typed.
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            if (afterInputMarkup is not null)
            {
                builder.AddMarkupContent(13, afterInputMarkup);
            }
            builder.CloseElement();
            // The validation message is placed after the label but still inside the field's
            // container div.
            builder.OpenComponent<ValidationMessage<string>>(14);
            builder.AddAttribute(15, "For", field);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }
    }
}
