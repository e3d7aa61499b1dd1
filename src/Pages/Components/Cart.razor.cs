/*
 * Renders the reservation cart sidebar: a CartDetails summary of the stay followed by the hotel's
 * GeneralInfo, wrapped in an aside, or nothing when the cart is hidden. Stay details and the hotel
 * model arrive as parameters from the parent and are passed straight on to the two children.
 */
using HotelReservation.Shared.HotelInformationModels;
using HotelReservation.Shared.RoomInformationModels;
using Microsoft.AspNetCore.Components;

namespace HotelReservation.Client.Pages.Components;

public class Cart : ComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder)
    {
        // Compared against false rather than tested for true, so a null IsCartHidden hides the
        // cart just as true does; only an explicit false, the default, renders it.
        if (IsCartHidden == false)
        {
            // The sequence numbers 0 to 16 are fixed constants in source order; Blazor matches
            // them between renders to diff the tree, so they must stay unique and must not be
            // computed.
            builder.OpenElement(0, "aside");
            builder.AddAttribute(1, "class", "app_col-sm-12 app_col-md-12 app_col-lg-4 reservation-cart-container_collapsed");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "reservation-cart-container_box");
            builder.OpenComponent<CartDetails>(4);
            builder.AddAttribute(5, "RoomDailyCostModels", RoomDailyCostModels);
            builder.AddAttribute(6, "RoomModel", RoomModel);
            builder.AddAttribute(7, "StartDate", StartDate);
            builder.AddAttribute(8, "EndDate", EndDate);
            builder.AddAttribute(9, "NumberOfAdults", NumberOfAdults);
            builder.AddAttribute(10, "NumberOfChildren", NumberOfChildren);
            builder.AddAttribute(11, "ShouldAskChildrenQuestion", ShouldAskChildrenQuestion);
            // Yields a null hotel name rather than throwing when HotelDetailsModel has not been
            // supplied.
            builder.AddAttribute(12, "HotelName", HotelDetailsModel?.HotelName);
            builder.AddAttribute(13, "FeeLabel", FeeLabel);
            builder.CloseComponent();
            // Static markup that puts a line break between the cart details and the hotel info.
            builder.AddMarkupContent(14, "\r\n            <br>\r\n            ");
            builder.OpenComponent<GeneralInfo>(15);
            builder.AddAttribute(16, "HotelDetailsModel", HotelDetailsModel);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }
    }

    [Parameter] public bool? ShouldAskChildrenQuestion { get; set; }
    [Parameter] public List<RoomDailyCostModel> RoomDailyCostModels { get; set; } = null!;
    [Parameter] public RoomModel RoomModel { get; set; } = null!;
    [Parameter] public bool? IsCartHidden { get; set; } = false;
    [Parameter] public RateModel RateModel { get; set; } = null!;
    [Parameter] public DateOnly StartDate { get; set; }
    [Parameter] public DateOnly? EndDate { get; set; }
    [Parameter] public int NumberOfAdults { get; set; }
    [Parameter] public int? NumberOfChildren { get; set; }
    [Parameter] public HotelDetailsModel HotelDetailsModel { get; set; } = null!;
    [Parameter] public string FeeLabel { get; set; } = null!;
}
