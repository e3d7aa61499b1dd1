/*
 * Handles the return leg of a card-entry flow. On first render it reads the current URL's query
 * string and either shows an error or forwards the card result to the browser. If a
 * TransactionSetupID key is present and ExpressResponseCode is not "0", the response message and
 * code go into ErrorMessage and render inside the nested divs. Otherwise a non-blank setup id is
 * packed into an ElementTransactionResultModel and passed to the page script
 * PostMessageToParentIframe. That model type is the same one
 * ElementPaymentPage.GoToConfirmationAsync takes as its parameter.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using HotelReservation.Client.Services;
using HotelReservation.Shared.ReservationInformationModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.JSInterop;

namespace HotelReservation.Client.Pages.GuestInfo.ElementPaymentProvider
{
    /// <summary>
    /// Reachable at /epay and rendered with EmptyLayout instead of the default layout; the query
    /// string carries the result read below.
    /// </summary>
    [Layout(typeof(Shared.EmptyLayout))]
    [Route("/epay")]
    public class ElementCallbackPage : ComponentBase
    {
        [Inject] SpinnerService _spinnerService { get; set; }
        [Inject] IJSRuntime jsRuntime { get; set; }
        [Inject] NavigationManager NavManager { get; set; }

        /// <summary>
        /// Null until a non-zero response code is seen; AddContent with null renders no text, so
        /// the container stays empty on success.
        /// </summary>
        string ErrorMessage { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "id", "main");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "pageWrapper");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "app_page-animation");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "guest-info-container_section");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "app_container");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "app_row");
            builder.AddContent(12, ErrorMessage);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// JS interop is only usable after rendering, so the work happens here, and only on the
        /// first render; later re-renders, such as the one StateHasChanged triggers, skip it.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                await PostMessageToParentIframe();
            }
        }

        private async Task PostMessageToParentIframe()
        {
            Uri uri = NavManager.ToAbsoluteUri(NavManager.Uri);
            // ParseQuery yields StringValues per key; for a key absent from the query, TryGetValue
            // returns false and leaves an empty StringValues.
            Dictionary<string, Microsoft.Extensions.Primitives.StringValues> queryStrings = QueryHelpers.ParseQuery(uri.Query);
            // Without a TransactionSetupID key nothing happens: no error is shown and the spinner
            // is left as it is.
            if (queryStrings.TryGetValue("TransactionSetupID", out var TransactionSetupID))
            {
                queryStrings.TryGetValue("Key", out var key);
                queryStrings.TryGetValue("Url", out var parentIframeUrl);
                queryStrings.TryGetValue("Hotel", out var hotel);
                // A missing or non-numeric Hotel value leaves hotelId at 0 rather than failing;
                // for example Hotel=12 gives 12 and Hotel=abc gives 0.
                short.TryParse(hotel, out short hotelId);
                queryStrings.TryGetValue("ExpressResponseCode", out var ExpressResponseCode);
                queryStrings.TryGetValue("ExpressResponseMessage", out var ExpressResponseMessage);
                queryStrings.TryGetValue("PaymentAccountID", out var PaymentAccountId);
                queryStrings.TryGetValue("LastFour", out var LastFour);
                // Anything other than exactly "0" counts as a failure, including an absent
                // ExpressResponseCode, which compares as an empty value.
                if (ExpressResponseCode != "0")
                {
                    ErrorMessage = $"There was an issue with processing your card: {ExpressResponseMessage} {ExpressResponseCode}";
                    _spinnerService.Hide();
                    // Needed because ErrorMessage changes after the render cycle; without it the
                    // message would not appear.
                    StateHasChanged();
                }
                else if (!string.IsNullOrWhiteSpace(TransactionSetupID))
                {
                    var elementTransactionResultModel = new ElementTransactionResultModel
                    {
                        TransactionSetupId = TransactionSetupID,
                        PaymentAccountId = PaymentAccountId,
                        LastFour = LastFour,
                        HotelId = hotelId
                    };
                    // PaymentAccountID and LastFour are copied as received, even when absent, and
                    // the script receives the serialized model.
                    await jsRuntime.InvokeVoidAsync("PostMessageToParentIframe", elementTransactionResultModel);
                }
            }
        }
    }
}
