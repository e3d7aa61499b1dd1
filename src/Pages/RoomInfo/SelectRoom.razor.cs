/*
 * Renders a banner naming the selected rate, then one card per room in RateModel, each with an
 * image, a description, nightly prices and a Book Now button. The banner text and whether the rate
 * description appears both depend on SpecialCodeTypeModel and SpecialCodeValue. Clicking a card's
 * image button stores that room and a visible flag for the RoomImageSlider child and then calls
 * the JavaScript function OpenRoomSlider. The slider reports hiding back through a two-way
 * callback. Book Now hands the room to the parent through BookNowCallback, while SortRooms
 * replaces the room list on RateModel so the next render shows the new order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using HotelReservation.Shared.RoomInformationModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace HotelReservation.Client.Pages.RoomInfo;

/// <summary>
/// Every element gets a fixed literal sequence number in BuildRenderTree. Inside the room loop the
/// same numbers repeat on each pass, so the renderer matches cards by position.
/// </summary>
public class SelectRoom : ComponentBase
{
    #region Parameters

    [Parameter]
    public RateModel RateModel { get; set; } = new RateModel();

    [Parameter]
    public bool IsRoomsHidden { get; set; } = false;

    [Parameter]
    public SpecialCodeTypeModel? SpecialCodeTypeModel { get; set; } = null;

    /// <summary>
    /// Null, empty or whitespace counts as no code, which sends both banner helpers to their
    /// default case even when SpecialCodeTypeModel is set.
    /// </summary>
    [Parameter]
    public string SpecialCodeValue { get; set; } = null;

    /// <summary>
    /// A default EventCallback has no delegate, so Book Now does nothing until the parent binds a
    /// handler.
    /// </summary>
    [Parameter]
    public EventCallback<RoomModel> BookNowCallback { get; set; } = new EventCallback<RoomModel>();

    #endregion Parameters

    #region Properties

    /// <summary>
    /// Stays null until the first tour click, and keeps the last clicked room after the slider is
    /// hidden again.
    /// </summary>
    private RoomModel ShowRoomModel { get; set; } = null;

    /// <summary>
    /// Starts true, is set false by a tour click, and is set back by the slider through the changed
    /// callback.
    /// </summary>
    private bool IsImageSliderHidden { get; set; } = true;

    [Inject] private NavigationManager NavManager { get; set; } = null;

    [Inject] private IJSRuntime JSRuntime { get; set; } = null;

    #endregion Properties

    #region Rendering

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Returning before any element is opened leaves an empty render tree, not a partly built
        // one.
        if (IsRoomsHidden)
        {
            return;
        }

        builder.OpenComponent<RoomImageSlider>(0);
        builder.AddAttribute(1, "RoomModel", ShowRoomModel);
        builder.AddAttribute(2, "IsHiddenImageSlider", IsImageSliderHidden);
        // With this component as the receiver, the slider's change triggers a re-render here, so
        // the next render passes the updated flag back down.
        builder.AddAttribute(3, "IsHiddenImageSliderChanged", EventCallback.Factory.Create<bool>(this, value => IsImageSliderHidden = value));
        builder.CloseComponent();

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "aria-live", "assertive");
        builder.AddAttribute(7, "aria-relevant", "all");
        builder.OpenElement(8, "section");
        builder.AddAttribute(9, "class", "message_container message_type-info message_box");
        builder.AddAttribute(10, "datatest", "Message");
        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "message_wrapper");
        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "message_content");
        builder.AddMarkupContent(15, "<div class=\"message_icon\"></div>");
        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "aria-hidden", "true");
        builder.AddAttribute(18, "class", "message_text");
        builder.OpenElement(19, "h2");
        builder.AddAttribute(20, "class", "app_heading2 message_heading");
        builder.OpenElement(21, "span");
        // GetRateTypeSelected returns HTML, so it is added as markup and its bold tag renders as
        // formatting, not as text.
        builder.AddMarkupContent(22, GetRateTypeSelected(RateModel));
        builder.CloseElement();
        builder.CloseElement();
        // For group and company codes the heading already shows RateDscr, so the paragraph would
        // repeat it.
        if (ShowRateDescription())
        {
            builder.OpenElement(23, "p");
            builder.AddMarkupContent(24, RateModel.RateDscr ?? "");
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(26, "div");
        builder.AddAttribute(27, "class", "thumb-cards_products");
        builder.OpenElement(28, "div");
        builder.AddAttribute(29, "class", "app_row");
        // A null list renders no cards. A null entry still gets a card, because every access below
        // goes through ?. and yields empty text.
        foreach (var roomModel in RateModel.RoomModels ?? new List<RoomModel>())
        {
            // Only the first image URL is used for the card; it is null when the room has no
            // images.
            var imageUrl = roomModel?.RoomImageUrls?.FirstOrDefault();

            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "thumb-cards_condensedCategory app_col-sm-12 app_col-md-12 app_col-lg-12");
            // Ids are built from RmTypeId. For example, RmTypeId "K2" gives
            // "auto-category-card-K2" here and "auto-parent-card-K2-0" below.
            builder.AddAttribute(32, "id", "auto-category-card-" + roomModel?.RmTypeId);
            builder.OpenElement(33, "div");
            builder.AddAttribute(34, "class", "thumb-cards_groupedCards");
            builder.AddAttribute(35, "id", "auto-parent-card-" + roomModel?.RmTypeId + "-0");
            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "thumb-cards_cardSplit thumb-cards_byRoom");
            builder.AddAttribute(38, "data-room-code", roomModel?.RmTypeId);
            builder.OpenElement(39, "div");
            builder.AddAttribute(40, "class", "thumb-cards_container");

            builder.OpenElement(41, "div");
            builder.AddAttribute(42, "class", "thumb-cards_extraDetails app_col-sm-12 app_col-md-4 app_col-lg-4");
            builder.OpenElement(43, "div");
            builder.AddAttribute(44, "class", "thumb-cards_imgWrapper thumb-cards_hasMultipleImages");
            builder.OpenElement(45, "button");
            builder.AddAttribute(46, "class", "thumb-cards_openImage");
            builder.AddAttribute(47, "aria-label", "Take a tour of " + roomModel?.RoomType);
            // The foreach variable is captured per iteration, so each card's button passes its own
            // room.
            builder.AddAttribute(48, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowRoomImageSliderOnClick(roomModel)));
            builder.CloseElement();
            // This img is hidden with display none; the visible picture is the background image of
            // the div that follows.
            builder.OpenElement(50, "img");
            builder.AddAttribute(51, "srcset", imageUrl);
            builder.AddAttribute(52, "src", imageUrl);
            builder.AddAttribute(53, "alt", roomModel?.RoomType + " image 0");
            builder.AddAttribute(54, "style", "display: none;");
            builder.CloseElement();
            builder.OpenElement(56, "div");
            builder.AddAttribute(57, "aria-label", roomModel?.RoomType + " image 0");
            builder.AddAttribute(58, "class", "thumb-cards_image");
            builder.AddAttribute(59, "role", "img");
            builder.AddAttribute(60, "style", "background-image: url('" + imageUrl + "');");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(62, "div");
            builder.AddAttribute(63, "class", "app_col-sm-12 app_col-md-8 app_col-lg-8");
            builder.OpenElement(64, "div");
            builder.AddAttribute(65, "class", "thumb-cards_cardHeader");
            builder.OpenElement(66, "h2");
            builder.AddAttribute(67, "class", "app_heading1");
            builder.AddContent(68, roomModel?.RoomType);
            builder.CloseElement();
            builder.AddMarkupContent(69, "<div class=\"thumb-cards_roomCategoryDescription\"></div>");
            builder.OpenElement(70, "div");
            builder.AddAttribute(71, "class", "thumb-cards_roomShortDesc");
            builder.AddMarkupContent(72, roomModel?.RmDscr ?? "");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(74, "div");
            builder.AddAttribute(75, "data-rate-code", RateModel.RateId);
            builder.AddAttribute(76, "class", "thumb-cards_rate thumb-cards_show");
            // The "1" is appended with no separator, so RmTypeId "K2" yields
            // "auto-child-card-K21".
            builder.AddAttribute(77, "id", "auto-child-card-" + roomModel?.RmTypeId + "1");
            builder.OpenElement(78, "div");
            builder.AddAttribute(79, "class", "thumb-cards_cardItem");
            builder.OpenElement(80, "div");
            builder.AddAttribute(81, "class", "thumb-cards_details");
            builder.AddMarkupContent(82, "<div class=\"thumb-cards_left\"></div>");
            builder.OpenElement(83, "div");
            builder.AddAttribute(84, "class", "thumb-cards_right");
            builder.OpenElement(85, "div");
            builder.AddAttribute(86, "class", "thumb-cards_priceMessages");
            builder.OpenElement(87, "div");
            builder.AddAttribute(88, "class", "thumb-cards_priceContainer");
            builder.OpenElement(89, "div");
            builder.AddAttribute(90, "class", "thumb-cards_price");
            builder.OpenElement(91, "span");
            builder.AddContent(92, "$");
            // A null amount renders as nothing. For example, a null
            // NightlyAvgTotal shows just "$".
            builder.AddContent(93, roomModel?.NightlyAvgTotal);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(95, "div");
            builder.AddAttribute(96, "class", "thumb-cards_taxesFees");
            builder.OpenElement(97, "span");
            builder.AddContent(98, "$");
            // With NightlyAvgRate 120 and NightlyAvgFee 15 this line reads "$120 room + $15 fees
            // ".
            builder.AddContent(99, roomModel?.NightlyAvgRate);
            builder.AddContent(100, " room + $");
            builder.AddContent(101, roomModel?.NightlyAvgFee);
            builder.AddContent(102, " fees ");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(104, "<div class=\"thumb-cards_frequency thumb-cards_primaryPriceText\"><span class=\"price-and-nights-text_perNight\"><span>Per Night</span></span></div>");
            // Only the label depends on NightlyAvgTax; the tax amount itself is never printed. A
            // null room makes the comparison false.
            if (roomModel?.NightlyAvgTax.HasValue == true)
            {
                builder.AddMarkupContent(105, "<div class=\"thumb-cards_taxesFees\"><span>Excluding Taxes</span></div>");
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(107, "div");
            builder.AddAttribute(108, "class", "thumb-cards_button");
            builder.OpenElement(109, "button");
            builder.AddAttribute(110, "class", "btn button_btn button_primary button_sm");
            builder.AddAttribute(111, "datatest", "Button");
            // The lambda sends this card's room to BookNowOnClick, which forwards it to the
            // parent.
            builder.AddAttribute(112, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => BookNowOnClick(roomModel)));
            builder.AddMarkupContent(113, "<span>Book Now</span>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // These close, in order, the container, card split, grouped cards and category card
            // divs opened at the top of the loop.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
        // These close the app_row and thumb-cards_products divs opened before the loop.
        builder.CloseElement();
        builder.CloseElement();
    }

    #endregion Rendering

    #region Functions

    /// <summary>
    /// Replaces RoomModels with a newly sorted list. Any unrecognised sortBy falls back to
    /// RoomOrder, the same as "Recommended". This method does not request a re-render itself.
    /// </summary>
    public void SortRooms(string sortBy)
    {
        if (sortBy == "Recommended")
        {
            // OrderBy is stable, so rooms with equal RoomOrder keep their current relative order.
            RateModel.RoomModels = RateModel?.RoomModels?.OrderBy(rm => rm.RoomOrder).ToList();
        }
        else if (sortBy == "Lowest Price")
        {
            // A null NightlyAvgRate sorts as 0, so such rooms come first here and last under
            // "Highest Price". For example, rates 90, null and 120 sort to null, 90, 120.
            RateModel.RoomModels = RateModel?.RoomModels?.OrderBy(rm => rm.NightlyAvgRate.GetValueOrDefault()).ToList();
        }
        else if (sortBy == "Highest Price")
        {
            RateModel.RoomModels = RateModel?.RoomModels?.OrderByDescending(rm => rm.NightlyAvgRate.GetValueOrDefault()).ToList();
        }
        else
        {
            RateModel.RoomModels = RateModel?.RoomModels?.OrderBy(rm => rm.RoomOrder).ToList();
        }
    }

    /// <summary>
    /// Awaiting the callback lets the parent's asynchronous handling finish before this event
    /// completes.
    /// </summary>
    private async Task BookNowOnClick(RoomModel roomModel)
    {
        await BookNowCallback.InvokeAsync(roomModel);
    }

    /// <summary>
    /// Both fields are set before the JavaScript call, so the re-render that the click triggers
    /// hands RoomImageSlider this room with the slider visible.
    /// </summary>
    private async Task ShowRoomImageSliderOnClick(RoomModel roomModel)
    {
        IsImageSliderHidden = false;
        ShowRoomModel = roomModel;

        await JSRuntime.InvokeVoidAsync("OpenRoomSlider", Array.Empty<object>());
    }
    #endregion Functions

    #region Private Methods

    /// <summary>
    /// The cases are chosen from the component's parameters, while the text comes from the
    /// rateModel argument. For example, GroupCode with value "ABC" gives "Group Code Selected:
    /// &lt;b&gt;" followed by RateDscr, but GroupCode with a blank value falls through to "Rate
    /// Selected: &lt;b&gt;" followed by RateType.
    /// </summary>
    private string GetRateTypeSelected(RateModel rateModel)
    {
        if ((SpecialCodeTypeModel == HotelReservation.Shared.RoomInformationModels.SpecialCodeTypeModel.GroupCode) && (!string.IsNullOrWhiteSpace(SpecialCodeValue)))
        {
            return "Group Code Selected: <b>" + rateModel.RateDscr + "</b>";
        }
        else if ((SpecialCodeTypeModel == HotelReservation.Shared.RoomInformationModels.SpecialCodeTypeModel.RateCategoryCode) && (!string.IsNullOrWhiteSpace(SpecialCodeValue)))
        {
            return "Company Selected: <b>" + rateModel.RateDscr + "</b>";
        }
        else
        {
            return "Rate Selected: <b>" + rateModel.RateType + "</b>";
        }
    }

    /// <summary>
    /// Uses the same two conditions as GetRateTypeSelected, so the description shows exactly when
    /// the heading uses the default RateType text.
    /// </summary>
    private bool ShowRateDescription()
    {
        if ((SpecialCodeTypeModel == HotelReservation.Shared.RoomInformationModels.SpecialCodeTypeModel.GroupCode) && (!string.IsNullOrWhiteSpace(SpecialCodeValue)))
        {
            return false;
        }
        else if ((SpecialCodeTypeModel == HotelReservation.Shared.RoomInformationModels.SpecialCodeTypeModel.RateCategoryCode) && (!string.IsNullOrWhiteSpace(SpecialCodeValue)))
        {
            return false;
        }
        else
        {
            return true;
        }
    }
    #endregion Private Methods
}
