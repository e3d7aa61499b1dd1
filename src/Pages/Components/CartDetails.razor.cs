/*
 * Renders a reservation cart with the hotel name, stay dates and guest counts. When a room and its
 * daily cost list are both supplied, it adds the room type, per-night prices and a taxes-and-fees
 * breakdown, and an overall total always follows. OnParametersSetAsync runs each time the parent
 * passes parameters: it sums the daily cost list into the private totals that BuildRenderTree
 * reads, after first asking JavaScript to blink the container if the grand total is about to
 * change. The two breakdown sections start hidden, and their click handlers flip a hidden flag and
 * the matching arrow class together.
 */
using HotelReservation.Shared.RoomInformationModels;
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using HotelReservation.Client.Models;
using System;
using System.Threading.Tasks;
using Microsoft.JSInterop;
using System.Linq;

namespace HotelReservation.Client.Pages.Components
{
    public class CartDetails : ComponentBase
    {
        /// <summary>
        /// Null is treated as false, so the children count is shown only when the parent passes
        /// true.
        /// </summary>
        [Parameter]
        public bool? ShouldAskChildrenQuestion { get; set; }

        /// <summary>
        /// One entry is expected per night: the entry count is shown as the number of nights, and
        /// every total is a sum over this list. When it is null the room section is skipped and all
        /// totals become zero.
        /// </summary>
        [Parameter]
        public List<RoomDailyCostModel> RoomDailyCostModels { get; set; }

        [Parameter]
        public RoomModel RoomModel { get; set; }
        
        [Parameter]
        public RateModel RateModel { get; set; }

        [Parameter]
        public DateOnly StartDate { get; set; }

        /// <summary>
        /// When null, the renderer calls GetValueOrDefault, so the default DateOnly value is
        /// formatted in place of an end date.
        /// </summary>
        [Parameter]
        public DateOnly? EndDate { get; set; }

        [Parameter]
        public int NumberOfAdults { get; set; }

        [Parameter]
        public int? NumberOfChildren { get; set; }

        [Parameter]
        public string HotelName { get; set; }

        /// <summary>
        /// Text used as the label of the resort fee row in the taxes-and-fees breakdown.
        /// </summary>
        [Parameter]
        public string FeeLabel { get; set; }

        /// <summary>
        /// Each hidden flag is kept in step with its arrow class by the click handlers: hidden
        /// pairs with button_arrowDownAfter and shown pairs with button_arrowUpAfter. Both sections
        /// start collapsed.
        /// </summary>
        private bool IsHiddenPricesPerNightBreakdown { get; set; } = true;
        private string PricesPerNightBreakdownArrows { get; set; } = "button_arrowDownAfter";
        private bool IsHiddenTaxesAndFeesBreakdown { get; set; } = true;
        private string TaxesAndFeesBreakdownArrows { get; set; } = "button_arrowDownAfter";
        /// <summary>
        /// These totals are derived from RoomDailyCostModels in OnParametersSetAsync. Until that
        /// method overwrites TotalCost, it still holds the previous total, which is how a change in
        /// the total is detected.
        /// </summary>
        private decimal TotalRoomCost { get; set; }
        private decimal OccupancyTax { get; set; }
        private decimal ResortFee { get; set; }
        private decimal RequestFee { get; set; }
        private decimal TotalCost { get; set; }

        /// <summary>
        /// Used only to call the page's BlinkElement script when the total changes.
        /// </summary>
        [Inject]
        private IJSRuntime _jsRuntime { get; set; } = null;

        /// <summary>
        /// Sequence numbers are fixed literals in source order so Blazor's diff can match frames
        /// between renders, and any edit to the markup must keep them unique and increasing within
        /// this method. Elements are closed in strict reverse order of opening.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "reservation-cart-container_inner");
            // OnParametersSetAsync passes this same id to BlinkElement, so renaming it here stops
            // the blink from finding the element.
            builder.AddAttribute(2, "id", "CartContainer");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "reservation-cart-container_body");

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "reservation-cart-container_header");
            builder.OpenElement(7, "h2");
            builder.AddAttribute(8, "class", "app_heading1");
            builder.OpenElement(9, "span");
            builder.AddContent(10, "Your Stay at ");
            builder.AddContent(11, HotelName);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(12, "\r\n            <button aria-label=\"Close\" class=\"reservation-cart-container_close\"></button>");
            builder.CloseElement();
            builder.AddMarkupContent(13, "\r\n        ");

            builder.OpenElement(14, "ol");
            builder.AddAttribute(15, "class", "reservation-cart-container_productsList");
            builder.OpenElement(16, "li");
            builder.AddAttribute(17, "class", "reservation-cart-container_product");
            builder.AddAttribute(18, "data-room-number", "0");
            builder.AddMarkupContent(19, "<hr>\r\n                ");
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "reservation-cart-container_productDetails");
            builder.AddMarkupContent(22, "<hr>\r\n                    ");

            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "reservation-cart-container_summary");
            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "reservation-cart-container_dates");
            builder.OpenElement(27, "span");
            builder.AddContent(28, StartDate.ToString("ddd, MMM dd, yyyy"));
            builder.CloseElement();
            builder.AddContent(29, " - ");
            builder.OpenElement(30, "span");
            builder.AddContent(31, EndDate.GetValueOrDefault().ToString("ddd, MMM dd, yyyy"));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(32, "\r\n                        ");
            builder.OpenElement(33, "div");
            builder.AddAttribute(34, "class", "reservation-cart-container_guests");
            builder.OpenElement(35, "span");
            builder.AddContent(36, NumberOfAdults);
            builder.AddContent(37, " Adult");
            builder.CloseElement();
            // The children span is added only when the flag is true, and NumberOfChildren is
            // written as given.
            if (ShouldAskChildrenQuestion.GetValueOrDefault())
            {
                builder.OpenElement(38, "span");
                builder.AddContent(39, ", ");
                builder.AddContent(40, NumberOfChildren);
                builder.AddContent(41, " Children");
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            // Both checks are needed because the block reads RoomModel.RoomType and enumerates
            // RoomDailyCostModels. Without this block only the dates, guests and total render.
            if (RoomModel != null && RoomDailyCostModels != null)
            {
                builder.OpenElement(42, "div");
                builder.AddAttribute(43, "class", "reservation-cart-container_room");
                builder.OpenElement(44, "div");
                builder.AddAttribute(45, "class", "reservation-cart-container_roomRate");
                builder.OpenElement(46, "a");
                builder.AddAttribute(47, "tabindex", "0");
                builder.AddAttribute(48, "role", "button");
                builder.AddContent(49, RoomModel.RoomType);
                builder.CloseElement();
                builder.AddMarkupContent(50, "\r\n                                <span class=\"reservation-cart-container_rate\"></span>");
                builder.CloseElement();
                builder.AddMarkupContent(51, "\r\n                            ");
                builder.OpenElement(52, "div");
                builder.AddAttribute(53, "class", "reservation-cart-container_price");
                builder.OpenElement(54, "span");
                builder.AddContent(55, "$");
                builder.AddContent(56, TotalRoomCost);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(57, "<ul class=\"product-icons_iconList product-icons_isStaySummary\"></ul>\r\n                        ");

                builder.OpenElement(58, "div");
                builder.AddAttribute(59, "class", "display-prices_wrapper display-prices_hasPortal");
                builder.OpenElement(60, "button");
                // Creating the callback with this component as receiver makes Blazor re-render it
                // after the handler runs, and that re-render applies the toggled hidden flag and
                // arrow class.
                builder.AddAttribute(61, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, PricesPerNightBreakdownOnclick));
                builder.AddAttribute(62, "class", "btn button_link " + PricesPerNightBreakdownArrows);
                builder.OpenElement(63, "span");
                // Shows the number of daily entries, so three entries display as "3 Night(s)".
                builder.AddContent(64, RoomDailyCostModels.Count);
                builder.AddContent(65, " Night(s)");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(66, "\r\n                            ");
                builder.OpenElement(67, "div");
                builder.AddAttribute(68, "class", "display-prices_breakdown");
                // Blazor omits a boolean attribute whose value is false and writes hidden when it
                // is true, so the flag alone shows or hides the per-night rows.
                builder.AddAttribute(69, "hidden", IsHiddenPricesPerNightBreakdown);
                // Every iteration reuses the same sequence numbers, and without keys the rows are
                // matched by position across renders.
                foreach (RoomDailyCostModel dailyCost in RoomDailyCostModels)
                {
                    builder.OpenElement(70, "div");
                    builder.AddAttribute(71, "class", "display-prices_row");
                    builder.OpenElement(72, "div");
                    builder.AddAttribute(73, "class", "display-prices_label");
                    builder.OpenElement(74, "span");
                    builder.AddContent(75, dailyCost.Date.ToString("MMM dd, yyyy"));
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(76, "\r\n                                        ");
                    builder.OpenElement(77, "div");
                    builder.AddAttribute(78, "class", "display-prices_price");
                    builder.OpenElement(79, "span");
                    builder.AddContent(80, "$");
                    // Only each night's Rate is listed here; taxes and fees appear only as sums in
                    // the section below.
                    builder.AddContent(81, dailyCost.Rate);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(82, "\r\n                        ");

                builder.OpenElement(83, "div");
                builder.AddAttribute(84, "class", "reservation-cart-container_taxesAndFees");
                builder.OpenElement(85, "div");
                builder.AddAttribute(86, "id", "Portal-0868c2fb-ed05-4e7c-acf0-cc0a9086d1ff");
                builder.AddMarkupContent(87, "<span>Taxes and Fees</span>\r\n                                ");
                builder.OpenElement(88, "div");
                builder.AddAttribute(89, "class", "display-prices_wrapper display-prices_portal");
                builder.OpenElement(90, "button");
                builder.AddAttribute(91, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, TaxesAndFeesBreakdownOnclick));
                builder.AddAttribute(92, "class", "btn button_link " + TaxesAndFeesBreakdownArrows);
                builder.AddMarkupContent(93, "<span>Details</span>");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.OpenElement(94, "span");
                builder.AddAttribute(95, "class", "reservation-cart-container_price");
                builder.OpenElement(96, "span");
                builder.AddContent(97, "$");
                // The header figure is the sum of the three fee totals. For example, a request fee
                // of 0, resort fee of 30 and tax of 15.40 show $45.40, and only the resort and tax
                // rows appear in the breakdown.
                builder.AddContent(98, RequestFee + ResortFee + OccupancyTax);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(99, "\r\n                        ");

                builder.OpenElement(100, "div");
                builder.AddAttribute(101, "class", "display-prices_wrapper display-prices_hasPortal");
                builder.OpenElement(102, "div");
                builder.AddAttribute(103, "class", "display-prices_breakdown");
                builder.AddAttribute(104, "id", "divTaxesAndFeesBreakdown");
                builder.AddAttribute(105, "hidden", IsHiddenTaxesAndFeesBreakdown);
                // Each breakdown row is added only when its sum is nonzero.
                if (RequestFee != 0)
                {
                    builder.OpenElement(106, "div");
                    builder.AddAttribute(107, "class", "display-prices_row");
                    builder.AddMarkupContent(108, "<div class=\"display-prices_label\">Request Fee</div>\r\n                                        ");
                    builder.OpenElement(109, "div");
                    builder.AddAttribute(110, "class", "display-prices_price");
                    builder.OpenElement(111, "span");
                    builder.AddContent(112, "$");
                    builder.AddContent(113, RequestFee);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }
                if (ResortFee != 0)
                {
                    builder.OpenElement(114, "div");
                    builder.AddAttribute(115, "class", "display-prices_row");
                    builder.OpenElement(116, "div");
                    builder.AddAttribute(117, "class", "display-prices_label");
                    builder.AddContent(118, FeeLabel);
                    builder.CloseElement();
                    builder.AddMarkupContent(119, "\r\n                                        ");
                    builder.OpenElement(120, "div");
                    builder.AddAttribute(121, "class", "display-prices_price");
                    builder.OpenElement(122, "span");
                    builder.AddContent(123, "$");
                    builder.AddContent(124, ResortFee);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }
                if (OccupancyTax != 0)
                {
                    builder.OpenElement(125, "div");
                    builder.AddAttribute(126, "class", "display-prices_row");
                    builder.AddMarkupContent(127, "<div class=\"display-prices_label\">Occupancy Tax</div>\r\n                                        ");
                    builder.OpenElement(128, "div");
                    builder.AddAttribute(129, "class", "display-prices_price");
                    builder.OpenElement(130, "span");
                    builder.AddContent(131, "$");
                    builder.AddContent(132, OccupancyTax);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
            }
            // These four closes end the product details, list item, list and body that were opened
            // before the room block, so they run whether or not that block rendered.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(133, "\r\n    ");

            // The total sits inside the outer container but outside the body, and it renders even
            // without a room; with a null cost list it shows $0.
            builder.OpenElement(134, "div");
            builder.AddAttribute(135, "class", "price-summary_container");
            builder.AddMarkupContent(136, "<hr class=\"desktopOnly\">\r\n        ");
            builder.OpenElement(137, "div");
            builder.AddAttribute(138, "class", "price-summary_totalPrice");
            builder.AddMarkupContent(139, "<div class=\"price-summary_total\"><span>Total:</span></div>");
            builder.OpenElement(140, "div");
            builder.AddAttribute(141, "class", "price-summary_price");
            builder.OpenElement(142, "span");
            builder.AddContent(143, "$");
            // This figure is summed from each day's Total rather than from the room cost plus the
            // fees shown above.
            builder.AddContent(144, TotalCost);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(145, "<div class=\"price-summary_taxIncluded\"><span>(USD tax included )</span></div>");
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Runs on every parameter set, including the first. The comparison must come before the
        /// assignments below, because it tests the old TotalCost against the new sum. For example,
        /// an old total of 250 and new day Totals of 120 and 140 give 260, so the container blinks;
        /// on the first set TotalCost is 0, so any nonzero total blinks. Because the JS call is
        /// awaited, Blazor may render once with the old totals before the new ones are assigned.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            if (TotalCost != (RoomDailyCostModels?.Sum(c => c.Total) ?? 0))
            {
                await _jsRuntime.InvokeVoidAsync("BlinkElement", "CartContainer");
            }

            // Each total is a separate pass over the list, and a null list yields 0 for every one.
            TotalRoomCost = RoomDailyCostModels?.Sum(c => c.Rate) ?? 0;
            OccupancyTax = RoomDailyCostModels?.Sum(c => c.Tax) ?? 0;
            ResortFee = RoomDailyCostModels?.Sum(c => c.Fee) ?? 0;
            RequestFee = RoomDailyCostModels?.Sum(c => c.Request) ?? 0;
            TotalCost = RoomDailyCostModels?.Sum(c => c.Total) ?? 0;
        }

        /// <summary>
        /// Flips the visibility flag, then picks the arrow class from the new state; the re-render
        /// after the click shows both changes.
        /// </summary>
        private void PricesPerNightBreakdownOnclick()
        {
            IsHiddenPricesPerNightBreakdown = !IsHiddenPricesPerNightBreakdown;
            if (IsHiddenPricesPerNightBreakdown)
            {
                PricesPerNightBreakdownArrows = "button_arrowDownAfter";
            }
            else
            {
                PricesPerNightBreakdownArrows = "button_arrowUpAfter";
            }
        }

        /// <summary>
        /// Same toggle as PricesPerNightBreakdownOnclick, applied to the taxes-and-fees rows.
        /// </summary>
        private void TaxesAndFeesBreakdownOnclick()
        {
            IsHiddenTaxesAndFeesBreakdown = !IsHiddenTaxesAndFeesBreakdown;
            if (IsHiddenTaxesAndFeesBreakdown)
            {
                TaxesAndFeesBreakdownArrows = "button_arrowDownAfter";
            }
            else
            {
                TaxesAndFeesBreakdownArrows = "button_arrowUpAfter";
            }
        }
    }
}
