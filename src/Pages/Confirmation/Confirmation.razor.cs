/*
 * Shows the booking summary after a successful reservation and offers ways to leave the page. On
 * initialization the component copies the reservation, booking result, room form data and
 * per-night costs out of the shared AppDataService, sums the per-night costs into the displayed
 * totals, and asks the hotel information service for hotel and policy details by the booking's
 * transaction id. When those details arrive, it also builds a JavaScript constructor source string
 * and hands it to a ScriptsInit child component. The render tree reads only the component's own
 * properties, so any missing piece renders as empty text instead of throwing. Both Close and Book
 * Another clear the booking data from AppDataService before handing control to JavaScript or
 * navigation.
 */
using System.Web;
using HotelReservation.Client.Pages.Components;
using HotelReservation.Client.Services;
using HotelReservation.Shared.HotelInformationModels;
using HotelReservation.Shared.Interfaces;
using HotelReservation.Shared.ReservationInformationModels;
using HotelReservation.Shared.RoomInformationModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace HotelReservation.Client.Pages.Confirmation;

/// <summary>
/// Navigating to /Confirmation shows this page. All of its data comes from AppDataService, so it
/// only has content when an earlier step in the same session has filled that service.
/// </summary>
[Route("/Confirmation")]
public class Confirmation : ComponentBase
{
    /// <summary>
    /// The injected services are set by the framework before any lifecycle method runs. The null!
    /// initializers only silence nullable warnings and are never read as null.
    /// </summary>
    [Inject] private SpinnerService _spinnerService { get; set; } = null!;
    [Inject] private IHotelInformationService _hotelInformationService { get; set; } = null!;
    [Inject] private IJSRuntime _jsRuntime { get; set; } = null!;
    [Inject] private AppDataService _appDataService { get; set; } = null!;
    [Inject] private NavigationManager NavManager { get; set; } = null!;

    /// <summary>
    /// Decides whether the guest line shows a children count, through ShouldAskChildrenQuestion. If
    /// it is null, that check is false and the children part is left out.
    /// </summary>
    private RoomFormDataModel? RoomFormDataModel { get; set; }
    
    private ReservationModel? ReservationModel { get; set; }

    private BookingResultModel? BookingResultModel { get; set; }
    
    private ConfirmationDetailsModel? ConfirmationDetailsModel { get; set; } 
        
    /// <summary>
    /// Per-night cost rows from AppDataService. Each row carries Rate, Tax, Fee, Request and Total,
    /// which OnInitializedAsync sums into the five decimal totals below. The rows themselves also
    /// make up the nightly price breakdown.
    /// </summary>
    private IEnumerable<RoomDailyCostModel>? RoomDailyCostModels { get; set; }
    
    /// <summary>
    /// Set once in OnInitializedAsync and never changed afterwards. Each stays 0 when the session
    /// data is missing or there are no cost rows, and a value of 0 hides the matching fee row in
    /// the breakdown.
    /// </summary>
    private decimal TotalRoomCost { get; set; }
          
    private decimal OccupancyTax { get; set; }
    
    private decimal ResortFee { get; set; }
        
    private decimal RequestFee { get; set; }
        
    private decimal TotalCost { get; set; }

    /// <summary>
    /// A double because it comes from TimeSpan.TotalDays, so a stay whose end time is not a whole
    /// number of days after its start shows a fraction.
    /// </summary>
    private double NumberOfNightsStay { get; set; }
    
    /// <summary>
    /// Stays null unless the details call succeeds and the script builds without an exception. The
    /// render check uses IsNullOrWhiteSpace, so a null value just leaves out the ScriptsInit
    /// component.
    /// </summary>
    private string PreRenderScript = null!;

    /// <summary>
    /// Built as "Dear," followed by an optional title, then "Last, First". With a title whose Dscr
    /// is "Mr." the result is "Dear, Mr. Last, First". With no contact info at all every part is
    /// empty and the result is "Dear, , ".
    /// </summary>
    private string Greeting
    {
        get
        {
            var greeting = "Dear,";
            
            if (ReservationModel?.GuestInformationModel?.ContactInfoModel?.Title is not null)
            {
                // The null check covers only Title. If Title exists but its Dscr is null, the
                // string still gets the leading space, so there is a double space before the last
                // name.
                greeting += $" {ReservationModel?.GuestInformationModel?.ContactInfoModel?.Title?.Dscr}";
            }

            greeting += $" {ReservationModel?.GuestInformationModel?.ContactInfoModel?.LastName}," +
                        $" {ReservationModel?.GuestInformationModel?.ContactInfoModel?.FirstName}";

            return greeting;
        }
    }

    /// <summary>
    /// Builds the markup by hand with RenderTreeBuilder. Every element, attribute and content call
    /// carries a constant sequence number that Blazor uses to match output between renders. Any new
    /// call needs its own number that does not clash with its neighbours, and every OpenElement
    /// must be paired with a CloseElement in the right nesting order, or the tree is malformed.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The page stylesheet is emitted as raw markup at the top of the component's output, not
        // through a head-management component.
        builder.AddMarkupContent(0, "<link href=\"public/css/confirmation.css\" rel=\"stylesheet\" data-custom-content-head=\"true\" nonce>\r\n\r\n");
        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "id", "main");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "pageWrapper");
        // A visually hidden polite live region, so screen readers announce the page change.
        builder.AddMarkupContent(5, "<div class=\"sr-only\"><div role=\"status\" aria-live=\"polite\" aria-atomic=\"true\"><span>Navigated to Confirmation</span></div></div>\r\n        ");
        builder.AddMarkupContent(6, "<div aria-live=\"assertive\" aria-relevant=\"all\"><section class=\"messages app_container\"></section></div>\r\n        ");
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "app_page-animation");
        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "confirmation-container_section");
        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "app_container");
        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "app_row app_columnLayoutForPrint");
        builder.OpenElement(15, "main");
        builder.AddAttribute(16, "id", "mainContent");
        builder.AddAttribute(17, "class", "app_col-sm-12 app_col-md-12 app_col-lg-8");

        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "aria-live", "assertive");
        builder.AddAttribute(20, "aria-relevant", "all");
        builder.AddMarkupContent(21, "<section class=\"messages app_container\"></section>\r\n                                ");
        builder.OpenElement(22, "section");
        builder.AddAttribute(23, "class", "message_container message_type-success message_box");
        builder.AddAttribute(24, "datatest", "Message");
        builder.OpenElement(25, "div");
        builder.AddAttribute(26, "class", "message_wrapper");
        builder.OpenElement(27, "div");
        builder.AddAttribute(28, "class", "message_content");
        builder.AddMarkupContent(29, "<div class=\"message_icon\"></div>\r\n                                            ");
        builder.OpenElement(30, "div");
        // The visible success text is hidden from assistive technology. The sr-only paragraph with
        // role alert further down carries the same message for screen readers, so it is not read
        // twice.
        builder.AddAttribute(31, "aria-hidden", "true");
        builder.AddAttribute(32, "class", "message_text");
        builder.AddMarkupContent(33, "<h2 class=\"app_heading2 message_heading\"><span>Success!  Your room is booked.</span></h2>\r\n                                                ");
        builder.OpenElement(34, "p");
        builder.OpenElement(35, "span");
        builder.AddContent(36, "Check ");
        // A null email at any point in the chain renders as nothing, leaving "Check  to view your
        // confirmation email."
        builder.AddContent(37, ReservationModel?.GuestInformationModel?.ContactInfoModel?.Email);
        builder.AddContent(38, " to view your confirmation email.");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(39, "\r\n                                            ");
        builder.OpenElement(40, "p");
        builder.AddAttribute(41, "role", "alert");
        builder.AddAttribute(42, "class", "sr-only");
        builder.AddContent(43, "Success!  Your room is booked. Check  ");
        builder.AddContent(44, ReservationModel?.GuestInformationModel?.ContactInfoModel?.Email);
        builder.AddContent(45, " to view your confirmation email.");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(46, "\r\n                                        <div class=\"message_buttons\"></div>");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(47, "\r\n                            ");

        builder.OpenElement(48, "div");
        builder.AddMarkupContent(49, "<h1 class=\"sr-only\"><span>Confirmation Summary</span></h1>\r\n                                ");
        builder.OpenElement(50, "div");
        builder.AddAttribute(51, "class", "confirmation-message_container");
        builder.OpenElement(52, "h2");
        builder.AddAttribute(53, "class", "app_heading1");
        builder.OpenElement(54, "span");
        builder.AddContent(55, Greeting);
        builder.CloseElement();
        builder.AddMarkupContent(56, "<br> ");
        builder.OpenElement(57, "span");
        builder.AddContent(58, "Your confirmation number is ");
        // The confirmation number appears here and again in the per-room heading. Both read
        // BookingResultModel, so they always show the same value.
        builder.AddContent(59, BookingResultModel?.ConfirmationNumber);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(60, "\r\n                                    ");
        builder.AddMarkupContent(61, "<div class=\"confirmation-message_thankYou\"><span>Thank you for choosing our property. We look forward to your arrival.</span></div>");
        builder.CloseElement();
        builder.AddMarkupContent(62, "\r\n                                ");

        builder.OpenElement(63, "div");
        builder.AddAttribute(64, "class", "confirmation-summary_container");
        builder.AddMarkupContent(65, "<div class=\"booking-summary-hotel-details_container\"><h2 class=\"app_heading1\"><span>Reservation Details</span></h2></div>\r\n                                    ");
        builder.OpenElement(66, "div");
        builder.AddAttribute(67, "class", "booking-summary-reservations_container");
        builder.OpenElement(68, "div");
        builder.AddAttribute(69, "class", "booking-summary-reservations_perRoom");
        builder.AddAttribute(70, "data-room-number", "0");
        builder.OpenElement(71, "div");
        builder.AddAttribute(72, "class", "booking-summary-reservations_perRoomDetails");
        builder.OpenElement(73, "div");
        builder.AddAttribute(74, "class", "booking-summary-reservations_perRoomHeading");
        builder.OpenElement(75, "span");
        builder.AddAttribute(76, "class", "app_heading2 booking-summary-reservations_confirmNumber");
        builder.AddMarkupContent(77, "<span>Confirmation</span> #");
        builder.AddContent(78, BookingResultModel?.ConfirmationNumber);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(79, "\r\n                                                ");
        builder.AddMarkupContent(80, "<h4 class=\"sr-only\"><span>Stay Information</span></h4>\r\n                                                ");

        builder.OpenElement(81, "div");
        builder.AddAttribute(82, "class", "booking-summary-reservations_roomDetails");
        builder.OpenElement(83, "div");
        builder.AddAttribute(84, "class", "booking-summary-reservations_namePrice");
        builder.OpenElement(85, "strong");
        builder.AddAttribute(86, "class", "booking-summary-reservations_roomName");
        builder.AddContent(87, ReservationModel?.RoomInformationModel?.RoomModel?.RoomType);
        builder.CloseElement();
        builder.AddMarkupContent(88, "\r\n                                                        ");
        builder.OpenElement(89, "div");
        builder.AddAttribute(90, "class", "booking-summary-reservations_roomTotal");
        builder.AddMarkupContent(91, "<span class=\"sr-only\"><span>Room Price</span></span>");
        builder.OpenElement(92, "span");
        builder.AddContent(93, "$");
        // No currency format string is applied. The amount shows in the decimal's own string form
        // after a literal dollar sign.
        builder.AddContent(94, TotalRoomCost);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(95, "\r\n                                                    ");
        builder.OpenElement(96, "div");
        builder.AddAttribute(97, "class", "booking-summary-reservations_rateName");
        builder.AddContent(98, ReservationModel?.RoomInformationModel?.RateModel?.RateType);
        builder.CloseElement();
        builder.AddMarkupContent(99, "\r\n                                                    ");
        builder.OpenElement(100, "div");
        builder.AddAttribute(101, "class", "price-table_container");
        builder.OpenElement(102, "button");
        builder.AddAttribute(103, "class", "btn button_link button_arrowDownAfter");
        builder.AddAttribute(104, "id", "btnPriceBreakdown");
        builder.AddAttribute(105, "datatest", "Button");
        builder.OpenElement(106, "span");
        // The count of cost rows, not NumberOfNightsStay. If RoomDailyCostModels is null, the
        // count is null and the button shows only " Night".
        builder.AddContent(107, RoomDailyCostModels?.Count());
        builder.AddContent(108, " Night");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(109, "\r\n                                                        ");
        builder.OpenElement(110, "div");
        builder.AddAttribute(111, "class", "price-table_breakdown");
        builder.AddAttribute(112, "id", "divPriceBreakdown");
        // The breakdown starts hidden. Its id and the button id are the only hooks for showing it,
        // and no handler in this class changes the style.
        builder.AddAttribute(113, "style", "display:none;");
        // Each cost row becomes one price-table row. The loop reuses the same sequence numbers on
        // every pass, which is how Blazor expects repeated content from one source position to be
        // numbered.
        if (RoomDailyCostModels is not null)
        {
            foreach (var dailyCost in RoomDailyCostModels)
            {
                builder.OpenElement(114, "div");
                builder.AddAttribute(115, "class", "price-table_row");
                builder.OpenElement(116, "span");
                builder.AddAttribute(117, "class", "price-table_label");
                builder.OpenElement(118, "span");
                // Each row shows its Date as, for example, "Mar 05, 2024"-style text from the "MMM
                // dd, yyyy" pattern, next to that night's Rate.
                builder.AddContent(119, dailyCost.Date.ToString("MMM dd, yyyy"));
                builder.CloseElement();
                builder.AddMarkupContent(120, "&nbsp;\r\n                                                                        ");
                builder.CloseElement();
                builder.OpenElement(121, "span");
                builder.AddAttribute(122, "class", "price-table_price");
                builder.OpenElement(123, "span");
                builder.AddContent(124, "$");
                builder.AddContent(125, dailyCost.Rate);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(126, "\r\n                                                <ul class=\"product-icons_iconList product-icons_isReviewAndConfirmation\"></ul>\r\n                                                ");

        builder.OpenElement(127, "div");
        builder.AddAttribute(128, "class", "booking-summary-reservations_datesAndGuests");
        builder.OpenElement(129, "div");
        builder.AddAttribute(130, "class", "booking-summary-reservations_dates");
        builder.AddMarkupContent(131, "<strong><span>Dates</span></strong>\r\n                                                        ");
        builder.OpenElement(132, "div");
        builder.OpenElement(133, "span");
        // StartDate is reached with a plain dot and EndDate with ?. because only the end date is
        // nullable. A missing end date leaves that line empty.
        builder.AddContent(134, ReservationModel?.RoomInformationModel?.StartDate.ToString("ddd, MMM dd, yyyy"));
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(135, "\r\n                                                        ");
        builder.OpenElement(136, "div");
        builder.OpenElement(137, "span");
        builder.AddContent(138, ReservationModel?.RoomInformationModel?.EndDate?.ToString("ddd, MMM dd, yyyy"));
        builder.CloseElement();
        builder.AddContent(139, " (");
        builder.OpenElement(140, "span");
        // Three whole days between start and end shows "3 Night". A null end date shows "0 Night",
        // because OnInitializedAsync falls back to the default.
        builder.AddContent(141, NumberOfNightsStay);
        builder.AddContent(142, " Night");
        builder.CloseElement();
        builder.AddContent(143, ")");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(144, "\r\n                                                    ");
        builder.OpenElement(145, "div");
        builder.AddAttribute(146, "class", "booking-summary-reservations_guests");
        builder.AddMarkupContent(147, "<strong><span>Guests</span></strong>\r\n                                                        ");
        builder.OpenElement(148, "div");
        builder.OpenElement(149, "span");
        builder.AddContent(150, ReservationModel?.RoomInformationModel?.NumberOfAdults);
        builder.AddContent(151, " Adult(s)");
        builder.CloseElement();
        // Compared with == true, so both false and a null RoomFormDataModel skip the children
        // span.
        if (RoomFormDataModel?.ShouldAskChildrenQuestion == true)
        {
            builder.OpenElement(152, "span");
            builder.AddMarkupContent(153, "\r\n                                                                    , ");
            builder.AddContent(154, ReservationModel?.RoomInformationModel?.NumberOfChildren);
            builder.AddMarkupContent(155, " Children\r\n                                                                ");
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(156, "\r\n                                                ");

        builder.OpenElement(157, "div");
        builder.AddAttribute(158, "class", "booking-summary-reservations_guestInfo");
        builder.AddMarkupContent(159, "<h4><span>Guest Information</span></h4>\r\n                                                    ");
        builder.OpenElement(160, "div");
        builder.AddAttribute(161, "class", "booking-summary-reservations_wrapper");
        builder.OpenElement(162, "div");
        builder.AddAttribute(163, "class", "booking-summary-reservations_guest");
        builder.OpenElement(164, "div");
        builder.AddAttribute(165, "class", "booking-summary-reservations_guestName");
        builder.AddContent(166, ReservationModel?.GuestInformationModel?.ContactInfoModel?.FirstName);
        builder.AddContent(167, " ");
        builder.AddContent(168, ReservationModel?.GuestInformationModel?.ContactInfoModel?.LastName);
        builder.CloseElement();
        builder.AddMarkupContent(169, "\r\n                                                            ");
        builder.OpenElement(170, "div");
        builder.AddAttribute(171, "class", "booking-summary-reservations_guestEmail");
        builder.AddContent(172, ReservationModel?.GuestInformationModel?.ContactInfoModel?.Email);
        builder.CloseElement();
        builder.AddMarkupContent(173, "\r\n                                                            ");
        builder.OpenElement(174, "div");
        builder.AddAttribute(175, "class", "booking-summary-reservations_guestPhone");
        builder.AddContent(176, ReservationModel?.GuestInformationModel?.ContactInfoModel?.Phone);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(177, "\r\n                                                        <div class=\"booking-summary-reservations_loyalty\"></div>");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(178, "\r\n                                                ");

        builder.OpenElement(179, "div");
        builder.AddAttribute(180, "class", "booking-summary-reservations_payment");
        builder.OpenElement(181, "div");
        builder.AddAttribute(182, "class", "guest-details_container");
        builder.OpenElement(183, "div");
        builder.AddMarkupContent(184, "<h4><span>Payment Method</span></h4>");
        // Each known card type maps to its own logo image. Any other value falls through to the
        // final else.
        if (BookingResultModel?.CcTypeModel == CcTypeModel.Visa)
        {
            builder.AddMarkupContent(185, "<img alt=\"Visa\" src=\"/public/images/Visa.png\" class=\"guest-details_image\">");
        }
        else if (BookingResultModel?.CcTypeModel == CcTypeModel.AmericanExpress)
        {
            builder.AddMarkupContent(186, "<img alt=\"American Express\" src=\"/public/images/Amex.png\" class=\"guest-details_image\">");
        }
        else if (BookingResultModel?.CcTypeModel == CcTypeModel.MasterCard)
        {
            builder.AddMarkupContent(187, "<img alt=\"MasterCard\" src=\"/public/images/MasterCard.png\" class=\"guest-details_image\">");
        }
        else if (BookingResultModel?.CcTypeModel == CcTypeModel.Discover)
        {
            builder.AddMarkupContent(188, "<img alt=\"Discover\" src=\"/public/images/Discover.png\" class=\"guest-details_image\">");
        }
        else if (BookingResultModel?.CcTypeModel == CcTypeModel.DinersClub)
        {
            builder.AddMarkupContent(189, "<img alt=\"Diners Club International\" src=\"/public/images/DinersClub.png\" class=\"guest-details_image\">");
        }
        else
        {
            // Unknown card types show the enum value's name as text. A null BookingResultModel
            // makes the whole expression null, so nothing is shown.
            builder.OpenElement(190, "span");
            builder.AddContent(191, BookingResultModel?.CcTypeModel.ToString());
            builder.CloseElement();
        }
        builder.OpenElement(192, "div");
        builder.AddAttribute(193, "class", "guest-details_cardEnding");
        builder.AddMarkupContent(194, "<span>Card ending in </span>");
        builder.AddContent(195, BookingResultModel?.CCLastFour);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(196, "\r\n                                                ");
        // Static markup. This button is hidden and has no handler attached.
        builder.AddMarkupContent(197, "<button class=\"btn button_link\" datatest=\"Button\" style=\"display:none;\"><span>Cancel Room</span></button>\r\n                                                <hr>\r\n                                                ");

        builder.OpenElement(198, "div");
        builder.AddAttribute(199, "class", "booking-summary-reservations_taxesAndFees");
        builder.OpenElement(200, "div");
        builder.OpenElement(201, "button");
        builder.AddAttribute(202, "class", "btn button_link button_arrowDownAfter");
        builder.AddAttribute(203, "id", "btnFeesBreakdown");
        builder.AddMarkupContent(204, "<span>Taxes and Fees</span>: ");
        builder.OpenElement(205, "span");
        builder.AddContent(206, "$");
        // The header total adds the three fee figures shown in the breakdown below. For example,
        // 10 + 25 + 12.50 shows $47.50.
        builder.AddContent(207, RequestFee + ResortFee + OccupancyTax);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(208, "\r\n                                                    ");
        builder.OpenElement(209, "div");
        builder.AddAttribute(210, "class", "price-table_container");
        builder.AddAttribute(211, "id", "divFeesBreakdown");
        builder.AddAttribute(212, "style", "display:none;");
        builder.OpenElement(213, "div");
        builder.AddAttribute(214, "class", "price-table_breakdown");
        // Each fee row appears only when its amount is non-zero. With all three at zero the
        // breakdown is an empty container.
        if (RequestFee != 0m)
        {
            builder.OpenElement(215, "div");
            builder.AddAttribute(216, "class", "price-table_row");
            builder.AddMarkupContent(217, "<span class=\"price-table_label\">Request Fee&nbsp;</span>\r\n                                                                    ");
            builder.OpenElement(218, "span");
            builder.AddAttribute(219, "class", "price-table_price");
            builder.OpenElement(220, "span");
            builder.AddContent(221, "$");
            builder.AddContent(222, RequestFee);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
        if (ResortFee != 0m)
        {
            builder.OpenElement(223, "div");
            builder.AddAttribute(224, "class", "price-table_row");
            builder.AddMarkupContent(225, "<span class=\"price-table_label\">Resort Fee&nbsp;</span>");
            builder.OpenElement(226, "span");
            builder.AddAttribute(227, "class", "price-table_price");
            builder.OpenElement(228, "span");
            builder.AddContent(229, "$");
            builder.AddContent(230, ResortFee);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
        if (OccupancyTax != 0m)
        {
            builder.OpenElement(231, "div");
            builder.AddAttribute(232, "class", "price-table_row");
            builder.AddMarkupContent(233, "<span class=\"price-table_label\">Occupancy Tax&nbsp;</span>");
            builder.OpenElement(234, "span");
            builder.AddAttribute(235, "class", "price-table_price");
            builder.OpenElement(236, "span");
            builder.AddContent(237, "$");
            builder.AddContent(238, OccupancyTax);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(239, "\r\n                                    ");

        builder.OpenElement(240, "div");
        builder.AddAttribute(241, "class", "confirmation-summary_total");
        builder.OpenElement(242, "div");
        builder.AddAttribute(243, "class", "confirmation-summary_duePayment");
        builder.AddMarkupContent(244, "<span>Total:</span> ");
        builder.OpenElement(245, "span");
        builder.AddAttribute(246, "class", "confirmation-summary_amount");
        builder.OpenElement(247, "span");
        builder.AddContent(248, "$");
        // TotalCost is the sum of each row's own Total field, not a sum of the room cost and fees
        // shown above. The two only agree if the source rows are consistent.
        builder.AddContent(249, TotalCost);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(250, "\r\n                                ");

        builder.OpenElement(251, "div");
        builder.AddAttribute(252, "class", "policy-info_container");
        builder.AddMarkupContent(253, "<h2 class=\"app_heading1\"><span>Policies</span></h2>\r\n                                    ");
        builder.OpenElement(254, "div");
        builder.OpenElement(255, "div");
        builder.AddAttribute(256, "class", "policy-info_perRoom");
        builder.OpenElement(257, "h3");
        builder.AddAttribute(258, "class", "app_subheading1");
        builder.OpenElement(259, "span");
        builder.OpenElement(260, "span");
        builder.AddContent(261, ReservationModel?.RoomInformationModel?.RoomModel?.RoomType);
        builder.CloseElement();
        builder.AddContent(262, ", ");
        builder.OpenElement(263, "span");
        builder.AddContent(264, ReservationModel?.RoomInformationModel?.RateModel?.RateType);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(265, "\r\n                                            ");
        builder.OpenElement(266, "div");
        builder.AddAttribute(267, "class", "policy-info_cancelPolicy");
        builder.AddMarkupContent(268, "<h4 class=\"app_subheading2\"><span>Cancellation Policy</span></h4>\r\n                                                ");
        builder.OpenElement(269, "span");
        // The cancellation policy is cast to MarkupString, so its HTML is inserted as markup
        // rather than escaped text. A null policy becomes an empty string.
        builder.AddContent(270, (MarkupString)(ConfirmationDetailsModel?.PolicyModel?.CancellationPolicy ?? ""));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(271, "\r\n                                ");

        builder.OpenElement(272, "div");
        builder.AddAttribute(273, "class", "policy-info_container");
        builder.AddMarkupContent(274, "<h2 class=\"app_heading1\"><span>Hotel Details</span></h2>\r\n                                    ");
        builder.OpenElement(275, "div");
        builder.OpenElement(276, "div");
        builder.AddAttribute(277, "class", "policy-info_perRoom");
        builder.OpenElement(278, "h3");
        builder.AddAttribute(279, "class", "app_subheading1");
        builder.OpenElement(280, "strong");
        // Every hotel detail here comes from ConfirmationDetailsModel. All of them stay empty when
        // the details call failed, returned no data or was never made.
        builder.AddContent(281, ConfirmationDetailsModel?.HotelName);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(282, "\r\n                                            ");
        builder.OpenElement(283, "div");
        builder.AddAttribute(284, "class", "policy-info_cancelPolicy");
        builder.OpenElement(285, "span");
        builder.AddContent(286, ConfirmationDetailsModel?.HotelAddressModel?.Address1);
        builder.AddContent(287, " ");
        builder.AddContent(288, ConfirmationDetailsModel?.HotelAddressModel?.Address2);
        builder.CloseElement();
        builder.AddMarkupContent(289, "<br>\r\n                                                ");
        builder.OpenElement(290, "span");
        builder.AddContent(291, ConfirmationDetailsModel?.HotelAddressModel?.City);
        builder.AddContent(292, ", ");
        builder.AddContent(293, ConfirmationDetailsModel?.HotelAddressModel?.StateModel?.State);
        builder.AddContent(294, " ");
        builder.AddContent(295, ConfirmationDetailsModel?.HotelAddressModel?.Zip);
        builder.CloseElement();
        builder.AddMarkupContent(296, "<br>\r\n                                                ");
        builder.OpenElement(297, "span");
        builder.AddContent(298, ConfirmationDetailsModel?.Phone);
        builder.CloseElement();
        builder.AddMarkupContent(299, "<br>\r\n                                                ");
        builder.OpenElement(300, "span");
        builder.AddContent(301, ConfirmationDetailsModel?.Email);
        builder.CloseElement();
        builder.AddMarkupContent(302, "<br>");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(303, "\r\n                            ");

        builder.OpenElement(304, "div");
        builder.AddAttribute(305, "class", "guest-info-container_bottomContinue button_group");
        builder.OpenElement(306, "button");
        builder.AddAttribute(307, "class", "btn button_btn button_primary button_md");
        builder.AddAttribute(308, "datatest", "Button");
        // Creating the callback with this as the receiver makes the component re-render after the
        // handler's task completes.
        builder.AddAttribute(309, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClosePage));
        builder.AddMarkupContent(310, "<span><span>Close</span></span>");
        builder.CloseElement();
        builder.AddMarkupContent(311, "\r\n                                ");
        builder.OpenElement(312, "button");
        builder.AddAttribute(313, "class", "btn button_btn button_secondary button_md");
        builder.AddAttribute(314, "datatest", "Button");
        builder.AddAttribute(315, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GoToCalendar));
        builder.AddMarkupContent(316, "<span><span>Book Another</span></span>");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(317, "\r\n                            ");

        // The mobile footer repeats the same two buttons with smaller styling and wires them to
        // the same handlers as the desktop pair.
        builder.OpenElement(318, "div");
        builder.AddAttribute(319, "class", "mobile-footer_container mobile-footer_noDelay");
        builder.OpenElement(320, "div");
        builder.AddAttribute(321, "class", "mobile-footer_twoButtons mobile-footer_fullWidth");
        builder.OpenElement(322, "button");
        builder.AddAttribute(323, "class", "btn button_btn button_primary button_sm");
        builder.AddAttribute(324, "datatest", "Button");
        builder.AddAttribute(325, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClosePage));
        builder.AddMarkupContent(326, "<span>Close</span>");
        builder.CloseElement();
        builder.AddMarkupContent(327, "\r\n                                    ");
        builder.OpenElement(328, "button");
        builder.AddAttribute(329, "class", "btn button_btn button_secondary button_sm");
        builder.AddAttribute(330, "datatest", "Button");
        builder.AddAttribute(331, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GoToCalendar));
        builder.AddMarkupContent(332, "<span><span>Book Another</span></span>");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(333, "\r\n                        ");
        // A hidden block of static markup. None of its buttons or links has a handler in this
        // class.
        builder.AddMarkupContent(334, "<div style=\"display:none;\" class=\"app_col-sm-12 app_col-md-12 app_col-lg-4\"><div class=\"confirmation-container_actions\"><div class=\"tabletDesktopOnly\"><div class=\"share-itinerary-tools_container\"><div class=\"app_doNotPrint share-itinerary-tools_print\"><button class=\"btn button_link button_print\" datatest=\"Button\"><span>Print this page</span></button></div>\r\n                                        <div class=\"share-itinerary-tools_calendar\"><button class=\"btn button_link button_calendar\" datatest=\"Button\"><span>Add to calendar</span></button></div>\r\n                                        <div class=\"share-itinerary-tools_share\"><button class=\"btn button_link button_share\" datatest=\"Button\"><span>Share</span></button></div></div></div>\r\n                                <div class=\"confirmation-container_editCancelContainer\"><div class=\"confirmation-container_editReservation\"><strong><span>Changing Reservations</span></strong>\r\n                                        <div class=\"confirmation-container_message\"><span>Click here to make changes to this reservation or you can always go to <a href=\"#\" tabindex=\"0\"><span>My Reservations</span></a></span></div>\r\n                                        <button class=\"btn button_btn button_primary button_sm\" datatest=\"Button\"><span>Change this Reservation</span></button></div>\r\n                                    <div class=\"confirmation-container_cancelReservations\"><strong><span>Cancellations</span></strong>\r\n                                        <div class=\"confirmation-container_message\">You must cancel your reservation 24 hours prior to arrival to avoid penalty of one night's room and tax.</div>\r\n                                        <button class=\"btn button_btn button_primary button_sm\" datatest=\"Button\"><span>Cancel Reservation</span></button></div></div></div></div>");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // The generated script is passed to ScriptsInit as its PreRenderScript parameter only when
        // there is non-blank text to pass.
        if (!string.IsNullOrWhiteSpace(PreRenderScript))
        {
            builder.OpenComponent<ScriptsInit>(335);
            builder.AddAttribute(336, "PreRenderScript", PreRenderScript);
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Blazor renders the page once when this method first awaits something that is not yet
    /// complete, and again when it finishes. The first render can therefore show empty fields
    /// before the details call returns.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        _spinnerService.Show();

        // Both the reservation and a transaction id are required. Without the id the details call
        // cannot be made, and ClearReservationData nulls both, so revisiting the page after Close
        // or Book Another skips this whole block.
        if (_appDataService?.ReservationModel is not null && _appDataService?.BookingResultModel?.TransactionId is not null)
        {
            RoomFormDataModel = _appDataService?.RoomFormDataModel;
            ReservationModel = _appDataService?.ReservationModel;
            BookingResultModel = _appDataService?.BookingResultModel;
            RoomDailyCostModels = _appDataService?.RoomDailyCostModels;

            // Each total is a plain sum over the cost rows. Two nights with Rate 100 and Tax 12
            // give TotalRoomCost 200 and OccupancyTax 24. A null list gives 0 for every total.
            TotalRoomCost = RoomDailyCostModels?.Sum(c => c.Rate) ?? 0m;
            OccupancyTax = RoomDailyCostModels?.Sum(c => c.Tax) ?? 0m;
            ResortFee = RoomDailyCostModels?.Sum(c => c.Fee) ?? 0m;
            RequestFee = RoomDailyCostModels?.Sum(c => c.Request) ?? 0m;
            TotalCost = RoomDailyCostModels?.Sum(c => c.Total) ?? 0m;

            // Subtracting a nullable date gives a nullable TimeSpan, which becomes null if the end
            // date or anything before it in the chain is null.
            var nightsStay = ReservationModel?.RoomInformationModel?.EndDate - 
                             ReservationModel?.RoomInformationModel?.StartDate;
            
            // Gives 0 when the difference is null.
            NumberOfNightsStay = nightsStay?.TotalDays ?? default;

            // Looks up hotel name, address, contact details and policy using the booking's
            // transaction id.
            var response = await _hotelInformationService
                .GetConfirmationDetails(_appDataService?.BookingResultModel?.TransactionId);

            // Success and a non-null Data are both required. Otherwise ConfirmationDetailsModel
            // and PreRenderScript stay unset.
            if (response?.Data is not null && response.Success)
            {
                ConfirmationDetailsModel = response.Data;

                // Any exception while building the script is discarded. PreRenderScript then keeps
                // its earlier value, so the page still renders its HTML, just without ScriptsInit.
                try
                {
                    PreRenderScript = GetConfirmationJavascript(
                        BookingResultModel, 
                        ReservationModel,
                        ConfirmationDetailsModel,
                        NumberOfNightsStay,
                        ResortFee, 
                        RequestFee, 
                        OccupancyTax, 
                        TotalRoomCost, 
                        TotalCost);
                }
                catch {}
            }
        }

        // The spinner is hidden on every path. When the session data is missing, or the details
        // call fails or returns no data, the page renders with empty fields.
        _spinnerService.Hide();
    }
    
    /// <summary>
    /// Turns the booking figures into JavaScript source text. It takes them as parameters rather
    /// than reading the properties, so the caller decides which values are passed in.
    /// </summary>
    private string GetConfirmationJavascript(BookingResultModel? bookingResultModel, 
                                             ReservationModel? reservationModel,
                                             ConfirmationDetailsModel? confirmationDetailsModel,
                                             double numberOfNightsStay,
                                             decimal resortFee, 
                                             decimal requestFee, 
                                             decimal occupancyTax, 
                                             decimal totalRoomCost, 
                                             decimal totalCost)
    {
        // Returns the text of a JavaScript constructor that assigns each value to a field as a
        // single-quoted string. Doubled braces in the verbatim interpolated string become literal
        // braces. Text fields go through HttpUtility.JavaScriptStringEncode, so their quotes and
        // backslashes are escaped. Dates and numbers use their default string forms. If either
        // guest count is null, the guest sum is null and interpolates as an empty string.
        return $@"function ConfirmationDetailsModel(){{
            this.modelConfirmationNumber = '{bookingResultModel?.ConfirmationNumber}';
            this.modelRateId = '{HttpUtility.JavaScriptStringEncode(reservationModel?.RoomInformationModel?.RateModel?.RateId)}';
            this.modelRoomTypeId = '{HttpUtility.JavaScriptStringEncode(reservationModel?.RoomInformationModel?.RoomModel?.RoomType)}';
            this.modelStartDate = '{reservationModel?.RoomInformationModel?.StartDate}';
            this.modelEndDate = '{reservationModel?.RoomInformationModel?.EndDate}';
            this.modelCity = '{HttpUtility.JavaScriptStringEncode(reservationModel?.GuestInformationModel?.GuestAddressModel?.City)}';
            this.modelZipCode = '{HttpUtility.JavaScriptStringEncode(reservationModel?.GuestInformationModel?.GuestAddressModel?.Zip)}';
            this.modelCountry = '{HttpUtility.JavaScriptStringEncode(reservationModel?.GuestInformationModel?.GuestAddressModel?.CountryModel?.Country)}';
            this.modelState = '{HttpUtility.JavaScriptStringEncode(reservationModel?.GuestInformationModel?.GuestAddressModel?.StateModel?.State)}';
            this.modelHotelName = '{HttpUtility.JavaScriptStringEncode(confirmationDetailsModel?.HotelName)}';
            this.modelGuests = '{(reservationModel?.RoomInformationModel?.NumberOfAdults + reservationModel?.RoomInformationModel?.NumberOfChildren)}';
            this.modelNumOfNights = '{numberOfNightsStay}';
            this.modelResortFee = '{resortFee}';
            this.modelRequestFee = '{requestFee}';
            this.modelTax = '{occupancyTax}';
            this.modelRoomCharge = '{totalRoomCost}';
            this.modelTotalAmount = '{totalCost}';
        }}";
    }

    /// <summary>
    /// Calls the page's ConfirmationLoaded JavaScript function once, after the first render.
    /// Because of the render timing of OnInitializedAsync, it can run before the details call has
    /// finished.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            await _jsRuntime.InvokeVoidAsync("ConfirmationLoaded");
        }
    }
    
    /// <summary>
    /// Shows the spinner and clears the booking data before navigating. Navigation happens after
    /// the title call finishes.
    /// </summary>
    private async Task GoToCalendar(MouseEventArgs mouseEventArgs)
    {
        _spinnerService.Show();
        ClearReservationData();
        // Sets the page title through JavaScript before leaving the page.
        await _jsRuntime.InvokeVoidAsync("SetDestinationPageTitle", "Hotel Reservations");
        // Passing false navigates inside the running app instead of forcing a full page reload.
        NavManager.NavigateTo("/", false);
    }
    
    /// <summary>
    /// Shows the spinner and clears the booking data, then hands control to the page's ClosePage
    /// JavaScript function. It does not navigate on the .NET side.
    /// </summary>
    private async Task ClosePage(MouseEventArgs mouseEventArgs)
    {
        _spinnerService.Show();
        
        ClearReservationData();

        // Passes the layout description to the JavaScript function, or an empty string when there
        // is no layout model or no description.
        await _jsRuntime.InvokeVoidAsync("ClosePage", _appDataService?.WebLayoutSetupModel?.Dscr ?? "");
    }
    
    /// <summary>
    /// Nulls the booking-specific values in AppDataService, so the next reservation starts without
    /// them. RoomFormDataModel and WebLayoutSetupModel are left in place.
    /// </summary>
    private void ClearReservationData()
    {
        // Clearing BookingResultModel and ReservationModel is what makes the guard in
        // OnInitializedAsync fail when the page is opened again in the same session.
        _appDataService.BookingResultModel = null;
        _appDataService.ReservationModel = null;
        _appDataService.RoomDailyCostModels = null;
        _appDataService.RateModels = null;
    }
}
