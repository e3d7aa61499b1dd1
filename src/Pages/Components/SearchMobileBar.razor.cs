/*
 * Renders the mobile summary bar with the stay dates, guest counts and a total-cost button. It
 * also renders a hidden dialog that holds a CartMobile component, which receives the same room,
 * rate, date, guest and fee parameters. OnParametersSet recalculates TotalCost from the daily cost
 * models, but only when the room, the rate and the costs are all provided. Clicking the dates
 * button calls two page JavaScript functions to open the calendar and the search form, unless
 * IsCalendarEnabled is false.
 */
using HotelReservation.Client.Pages.RoomInfo;
using HotelReservation.Shared.RoomInformationModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace HotelReservation.Client.Pages.Components
{
    public class SearchMobileBar : ComponentBase
    {
        [Parameter]
        public List<RoomDailyCostModel>? RoomDailyCostModels { get; set; }
        [Parameter]
        public RoomModel? RoomModel { get; set; }
        [Parameter]
        public RateModel? RateModel { get; set; }
        [Parameter]
        public DateOnly StartDate { get; set; }
        [Parameter]
        public DateOnly? EndDate { get; set; }
        [Parameter]
        public int NumberOfAdults { get; set; }
        [Parameter]
        public int? NumberOfChildren { get; set; }
        [Parameter]
        public bool? ShouldAskChildrenQuestion { get; set; }
        [Parameter]
        public string? FeeLabel { get; set; }
        /// <summary>
        /// When this is false, the button gets the class without the icon, and OpenCalendarClick
        /// returns without calling JavaScript.
        /// </summary>
        [Parameter]
        public bool IsCalendarEnabled { get; set; } = true;
        /// <summary>
        /// Starts at 0 and keeps its last value whenever OnParametersSet skips the recalculation.
        /// </summary>
        private decimal TotalCost { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Blazor diffs renders by sequence number, so each number must stay fixed to its
            // source position; do not renumber when inserting elements.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "search-bar-mobile-container_wrapper");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "search-bar-mobile-container_searchButton");

            builder.OpenElement(4, "button");
            builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenCalendarClick));
            builder.AddAttribute(6, "class", IsCalendarEnabled ? "search-bar-mobile-container_showIcon" : "search-bar-mobile-container");
            builder.AddAttribute(7, "aria-expanded", "false");

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "criteria-button-mobile_container");

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "criteria-button-mobile_dates");
            builder.AddMarkupContent(12, "<span class=\"criteria-button-mobile_title\"><span>Your stay:</span></span>\r\n                    ");
            builder.OpenElement(13, "span");
            builder.AddAttribute(14, "class", "criteria-button-mobile_subtitle");
            builder.OpenElement(15, "span");
            builder.OpenElement(16, "span");
            // StartDate is shown as an abbreviated month and a two-digit day, and EndDate adds the
            // year. A null EndDate renders an empty span.
            builder.AddContent(17, StartDate.ToString("MMM dd"));
            builder.CloseElement();
            builder.AddContent(18, " - ");
            builder.OpenElement(19, "span");
            builder.AddContent(20, EndDate?.ToString("MMM dd, yyyy"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(21, "\r\n                ");

            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "criteria-button-mobile_guests");
            builder.AddMarkupContent(24, "<span class=\"criteria-button-mobile_title\"><span>Guests:</span></span>\r\n                    ");
            builder.OpenElement(25, "span");
            builder.AddAttribute(26, "class", "criteria-button-mobile_subtitle");
            builder.OpenElement(27, "span");
            builder.AddContent(28, NumberOfAdults);
            builder.AddContent(29, " Adult(s)");
            builder.CloseElement();
            // The children span appears only when this is exactly true, so null or false hides it;
            // a null NumberOfChildren then renders as nothing after the comma.
            if (ShouldAskChildrenQuestion == true)
            {
                builder.OpenElement(30, "span");
                builder.AddContent(31, ", ");
                builder.AddContent(32, NumberOfChildren);
                builder.AddContent(33, " Children");
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            // These three closes end the criteria container, the button and the search-button
            // wrapper div.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(34, "\r\n    ");

            builder.OpenElement(35, "div");
            builder.AddAttribute(36, "class", "toggle-cart_container");
            builder.OpenElement(37, "button");
            builder.AddAttribute(38, "id", "btnShowCartMobile");
            builder.AddAttribute(39, "class", "btn button_link button_arrowDownAfter");
            builder.AddMarkupContent(40, "<span class=\"sr-only\"><span>Your Stay Details:</span></span>");
            builder.AddMarkupContent(41, "<span class=\"toggle-cart_total\"><span>Total:</span>&nbsp;</span>");
            builder.OpenElement(42, "span");
            builder.AddContent(43, "$");
            // The decimal is written with no currency formatting and keeps its scale. For example,
            // daily totals of 100.25 and 150.25 show as "$250.50".
            builder.AddContent(44, TotalCost);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();

            builder.AddMarkupContent(45, "\r\n");

            builder.OpenElement(46, "aside");
            // Starts hidden by an inline style, and nothing in this class changes that style.
            builder.AddAttribute(47, "style", "display:none;");
            builder.AddAttribute(48, "class", "app_col-sm-12 app_col-md-12 app_col-lg-4 reservation-cart-container_expanded");
            builder.AddAttribute(49, "role", "dialog");
            builder.AddAttribute(50, "aria-modal", "true");
            builder.OpenElement(51, "div");
            builder.AddAttribute(52, "class", "reservation-cart-container_box");
            builder.OpenComponent<CartMobile>(53);
            builder.AddAttribute(54, "RateModel", RateModel);
            builder.AddAttribute(55, "RoomDailyCostModels", RoomDailyCostModels);
            builder.AddAttribute(56, "RoomModel", RoomModel);
            builder.AddAttribute(57, "StartDate", StartDate);
            builder.AddAttribute(58, "EndDate", EndDate);
            builder.AddAttribute(59, "NumberOfAdults", NumberOfAdults);
            builder.AddAttribute(60, "NumberOfChildren", NumberOfChildren);
            builder.AddAttribute(61, "FeeLabel", FeeLabel);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        protected override void OnParametersSet()
        {
            // All three values must be non-null. If any is missing, the previous TotalCost is kept
            // rather than reset to 0.
            if (RoomDailyCostModels != null && RoomModel != null && RateModel != null)
            {
                // The total is the sum of each day's Total, so daily totals of 120 and 130 give
                // 250.
                TotalCost = RoomDailyCostModels?.Sum(c => c.Total) ?? 0;
            }
        }
        private async Task OpenCalendarClick()
        {
            if (!IsCalendarEnabled)
                return;

            // The calls run in this order, and each is awaited before the next. Both functions
            // must exist on the page, or InvokeVoidAsync throws a JSException.
            await _jsRuntime.InvokeVoidAsync("OpenMobileCalendar", true);
            await _jsRuntime.InvokeVoidAsync("ShowSearchForm");
        }
        [Inject]
        private IJSRuntime _jsRuntime { get; set; } = null!;
    }
}
