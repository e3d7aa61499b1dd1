/*
 * Shows a mobile cart summary of a searched stay: dates, adult count, room and rate names, a
 * per-night price list, taxes and fees, and a grand total. OnParametersSet sums the per-day cost
 * records into five private totals, and BuildRenderTree reads those totals along with the
 * parameters to build the markup by hand. The room, nightly and fee sections appear only when
 * there is at least one daily cost record. RenderPrice and RenderFeeRow each wrap their output in
 * a region, so callers pass a single sequence number and the helpers number their own frames from
 * zero.
 */
using HotelReservation.Shared.RoomInformationModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Collections.Generic;
using System.Linq;

namespace HotelReservation.Client.Pages.RoomInfo;

public class CartMobile : ComponentBase
{
    /// <summary>
    /// Abbreviated month, two-digit day and four-digit year, formatted with the current culture;
    /// used for the stay dates and for every nightly row label.
    /// </summary>
    private const string DateFormat = "MMM dd, yyyy";

    // Searched Information
    [Parameter]
    public List<RoomDailyCostModel> RoomDailyCostModels { get; set; }

    [Parameter]
    public RoomModel RoomModel { get; set; }

    [Parameter]
    public RateModel RateModel { get; set; }

    [Parameter]
    public DateOnly StartDate { get; set; }

    [Parameter]
    public DateOnly? EndDate { get; set; }

    [Parameter]
    public int NumberOfAdults { get; set; }

    [Parameter]
    public int? NumberOfChildren { get; set; }

    [Parameter]
    public string FeeLabel { get; set; }

    // Calculated Information
    private decimal TotalRoomCost { get; set; }
    /// <summary>
    /// These totals are filled only by OnParametersSet and are read during rendering; the fee and
    /// tax parts are also shown as one combined figure.
    /// </summary>
    private decimal OccupancyTax { get; set; }
    private decimal ResortFee { get; set; }
    private decimal RequestFee { get; set; }
    private decimal TotalCost { get; set; }

    /// <summary>
    /// Recomputes the totals only when the daily costs, room and rate are all present; if any of
    /// them is null, the totals keep their values from the previous parameter set, which is zero
    /// before the first computation.
    /// </summary>
    protected override void OnParametersSet()
    {
        if (RoomDailyCostModels is not null && RoomModel is not null && RateModel is not null)
        {
            // Sum over an empty list gives zero, so a stay with no cost records shows $0; for
            // example, nightly rates of 100 and 120 give 220.
            TotalRoomCost = RoomDailyCostModels?.Sum(c => c.Rate) ?? 0m;

            OccupancyTax = RoomDailyCostModels?.Sum(c => c.Tax) ?? 0m;

            ResortFee = RoomDailyCostModels?.Sum(c => c.Fee) ?? 0m;

            RequestFee = RoomDailyCostModels?.Sum(c => c.Request) ?? 0m;

            // The grand total is the sum of each day's own Total field, not the sum of the four
            // totals above, so it matches them only if every record's Total already includes its
            // rate, tax, fee and request charge.
            TotalCost = RoomDailyCostModels?.Sum(c => c.Total) ?? 0m;
        }
    }

    /// <summary>
    /// Builds the markup in fixed sequence order; the four CloseElement calls after the conditional
    /// section must match the container, body, list, list item and details elements opened at the
    /// top, or the price summary would be nested in the wrong place.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "reservation-cart-container_inner");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "reservation-cart-container_body");
        builder.AddMarkupContent(4, "<div class=\"reservation-cart-container_header\"><h2 class=\"app_heading1\"><span>Your Stay</span></h2>\r\n            <button id=\"btnCloseCartMobile\" class=\"reservation-cart-container_close\"></button></div>");

        builder.OpenElement(5, "ol");
        builder.AddAttribute(6, "class", "reservation-cart-container_productsList");
        builder.OpenElement(7, "li");
        builder.AddAttribute(8, "class", "reservation-cart-container_product");
        builder.AddAttribute(9, "data-room-number", "0");
        builder.AddMarkupContent(10, "<hr>\r\n                ");
        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "reservation-cart-container_productDetails");
        builder.AddMarkupContent(13, "<hr>");

        // Stay summary
        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "reservation-cart-container_summary");
        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "reservation-cart-container_dates");
        builder.OpenElement(18, "span");
        builder.AddContent(19, StartDate.ToString(DateFormat));
        builder.CloseElement();
        builder.AddContent(20, " - ");
        builder.OpenElement(21, "span");
        // With no end date, the null string adds no text, so the second span is empty and only the
        // start date and the dash show.
        builder.AddContent(22, EndDate?.ToString(DateFormat));
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(23, "\r\n                        ");
        // The region restarts sequence numbering at zero for the guest line, so its numbers 0 to 4
        // do not clash with the outer frames.
        builder.OpenRegion(24);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "reservation-cart-container_guests");
        builder.OpenElement(2, "span");
        // Only the adult count is shown here, followed by the literal text " Adult";
        // NumberOfChildren is not rendered.
        builder.AddContent(3, NumberOfAdults);
        builder.AddContent(4, " Adult");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
        builder.CloseElement();

        // The room, nightly and fee blocks are skipped when the list is null or empty; in that
        // case only the dates, the guest line and the total render.
        if (RoomDailyCostModels?.Any() == true)
        {
            // Room and rate
            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "reservation-cart-container_room");
            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "reservation-cart-container_roomRate");
            builder.OpenElement(29, "a");
            builder.AddAttribute(30, "tabindex", "0");
            builder.AddAttribute(31, "role", "button");
            // The room and rate names come from the parameters as given; a null model renders an
            // empty anchor or span.
            builder.AddContent(32, RoomModel?.RoomType);
            builder.CloseElement();
            builder.AddMarkupContent(33, "\r\n                                ");
            builder.OpenElement(34, "span");
            builder.AddAttribute(35, "class", "reservation-cart-container_rate");
            builder.AddContent(36, RateModel?.RateType);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(37, "div");
            builder.AddAttribute(38, "class", "reservation-cart-container_price");
            // The room line shows the sum of nightly rates only, without taxes or fees.
            RenderPrice(builder, 39, TotalRoomCost);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(40, "\r\n                        <ul class=\"product-icons_iconList product-icons_isStaySummary\"></ul>\r\n                        ");

            // Nightly prices
            builder.OpenElement(41, "div");
            builder.AddAttribute(42, "class", "display-prices_wrapper display-prices_hasPortal");
            builder.OpenElement(43, "button");
            builder.AddAttribute(44, "class", "btn button_link button_arrowUpAfter");
            builder.AddAttribute(45, "aria-expanded", "true");
            builder.AddAttribute(46, "datatest", "Button");
            builder.AddAttribute(47, "aria-controls", "room1PricesPerNightBreakdown");
            builder.OpenElement(48, "span");
            // The night count is the number of daily cost records, so a three-record list shows "3
            // Night".
            builder.AddContent(49, RoomDailyCostModels?.Count());
            builder.AddContent(50, " Night");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(51, "\r\n                            ");
            builder.OpenElement(52, "div");
            builder.AddAttribute(53, "class", "display-prices_breakdown");
            builder.AddAttribute(54, "id", "room1PricesPerNightBreakdown");
            // Each pass reuses sequence numbers 55 to 64; the renderer matches the repeated rows
            // by their position in the list.
            foreach (var dailyCost in RoomDailyCostModels)
            {
                builder.OpenElement(55, "div");
                builder.AddAttribute(56, "class", "display-prices_row");
                builder.OpenElement(57, "div");
                builder.AddAttribute(58, "class", "display-prices_label");
                builder.OpenElement(59, "span");
                builder.AddContent(60, dailyCost.Date.ToString(DateFormat));
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(61, "\r\n                                        ");
                builder.OpenElement(62, "div");
                builder.AddAttribute(63, "class", "display-prices_price");
                RenderPrice(builder, 64, dailyCost.Rate);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(65, "\r\n                        ");

            // Taxes and fees
            builder.OpenElement(66, "div");
            builder.AddAttribute(67, "class", "reservation-cart-container_taxesAndFees");
            builder.AddMarkupContent(68, "<div id=\"Portal-9605590a-9b57-4c9d-ba02-327cfe67ab15\"><span>Taxes and Fees</span>\r\n                                <div class=\"display-prices_wrapper display-prices_portal\"><button class=\"btn button_link button_arrowUpAfter\" aria-expanded=\"true\" datatest=\"Button\" aria-controls=\"room1TaxesAndFeesBreakdown\"><span>Details</span></button></div></div>\r\n                            ");
            builder.OpenElement(69, "span");
            builder.AddAttribute(70, "class", "reservation-cart-container_price");
            // The summary shows one combined amount; for example, a request fee of 5, a resort fee
            // of 20 and a tax of 12.5 render as $37.5.
            RenderPrice(builder, 71, RequestFee + ResortFee + OccupancyTax);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(72, "\r\n                        ");
            builder.OpenElement(73, "div");
            builder.AddAttribute(74, "class", "display-prices_wrapper display-prices_hasPortal");
            builder.OpenElement(75, "div");
            builder.AddAttribute(76, "class", "display-prices_breakdown");
            builder.AddAttribute(77, "id", "room1TaxesAndFeesBreakdown");
            // Each breakdown row is added only when its total is non-zero, so an all-zero stay
            // shows the combined $0 with an empty breakdown.
            if (RequestFee != 0m)
            {
                RenderFeeRow(builder, 78, "Request Fee", RequestFee);
            }
            if (ResortFee != 0m)
            {
                // The resort fee row takes its caption from the FeeLabel parameter instead of a
                // fixed string.
                RenderFeeRow(builder, 79, FeeLabel, ResortFee);
            }
            if (OccupancyTax != 0m)
            {
                RenderFeeRow(builder, 80, "Occupancy Tax", OccupancyTax);
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        // These close the product details, list item, ordered list and body elements, in that
        // order.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(81, "\r\n    ");

        // Price summary
        builder.OpenElement(82, "div");
        builder.AddAttribute(83, "class", "price-summary_container");
        builder.AddMarkupContent(84, "<hr class=\"desktopOnly\">\r\n        ");
        builder.OpenElement(85, "div");
        builder.AddAttribute(86, "class", "price-summary_totalPrice");
        builder.AddMarkupContent(87, "<div class=\"price-summary_total\"><span>Total:</span></div>\r\n            ");
        builder.OpenElement(88, "div");
        builder.AddAttribute(89, "class", "price-summary_price");
        RenderPrice(builder, 90, TotalCost);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(91, "<div class=\"price-summary_taxIncluded\"><span>(USD tax included )</span></div>");
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Writes a literal dollar sign followed by the amount's default string form, so no rounding or
    /// culture currency formatting is applied; a decimal keeps its scale, and 150.00 prints as
    /// $150.00.
    /// </summary>
    private static void RenderPrice(RenderTreeBuilder builder, int sequence, object amount)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "span");
        builder.AddContent(1, "$");
        builder.AddContent(2, amount);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders one labelled breakdown row whose price goes through RenderPrice; the region lets
    /// each caller pass a single distinct sequence, here 78, 79 or 80.
    /// </summary>
    private static void RenderFeeRow(RenderTreeBuilder builder, int sequence, string label, decimal amount)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "display-prices_row");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "display-prices_label");
        builder.AddContent(4, label);
        builder.CloseElement();
        builder.AddMarkupContent(5, "\r\n                                        ");
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "display-prices_price");
        RenderPrice(builder, 8, amount);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }
}
