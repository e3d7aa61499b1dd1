using HotelReservation.Shared.HotelInformationModels;
using HotelReservation.Shared.RoomInformationModels;
using Microsoft.AspNetCore.Components;

namespace HotelReservation.Client.Pages.Components;

/// <summary>
/// Side panel showing the stay summary and the hotel's general details.
/// </summary>
public class Cart : ComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // Only an explicit false shows the panel; a null IsCartHidden hides it like true.
        if (IsCartHidden == false)
        {
            __builder.OpenElement(0, "aside");
            __builder.AddAttribute(1, "class", "app_col-sm-12 app_col-md-12 app_col-lg-4 reservation-cart-container_collapsed");
            __builder.OpenElement(2, "div");
            __builder.AddAttribute(3, "class", "reservation-cart-container_box");
            __builder.OpenComponent<CartDetails>(4);
            __builder.AddAttribute(5, "RoomDailyCostModels", RoomDailyCostModels);
            __builder.AddAttribute(6, "RoomModel", RoomModel);
            __builder.AddAttribute(7, "StartDate", StartDate);
            __builder.AddAttribute(8, "EndDate", EndDate);
            __builder.AddAttribute(9, "NumberOfAdults", NumberOfAdults);
            __builder.AddAttribute(10, "NumberOfChildren", NumberOfChildren);
            __builder.AddAttribute(11, "ShouldAskChildrenQuestion", ShouldAskChildrenQuestion);
            // HotelName is null while HotelDetailsModel is null; GeneralInfo still receives the
            // null model.
            __builder.AddAttribute(12, "HotelName", HotelDetailsModel?.HotelName);
            __builder.AddAttribute(13, "FeeLabel", FeeLabel);
            __builder.CloseComponent();
            // Markup placed between the cost details and the general info.
            __builder.AddMarkupContent(14, "\r\n            <br>\r\n            ");
            __builder.OpenComponent<GeneralInfo>(15);
            __builder.AddAttribute(16, "HotelDetailsModel", HotelDetailsModel);
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
        }
    }

    /// <summary>
    /// Null and false are both passed on unchanged to CartDetails.
    /// </summary>
    [Parameter] public bool? ShouldAskChildrenQuestion { get; set; }
    [Parameter] public List<RoomDailyCostModel> RoomDailyCostModels { get; set; } = null!;
    [Parameter] public RoomModel RoomModel { get; set; } = null!;
    [Parameter] public bool? IsCartHidden { get; set; } = false;
    /// <summary>
    /// RateModel is accepted but never passed to the child components.
    /// </summary>
    [Parameter] public RateModel RateModel { get; set; } = null!;
    [Parameter] public DateOnly StartDate { get; set; }
    /// <summary>
    /// A null EndDate is forwarded as is to CartDetails.
    /// </summary>
    [Parameter] public DateOnly? EndDate { get; set; }
    [Parameter] public int NumberOfAdults { get; set; }
    [Parameter] public int? NumberOfChildren { get; set; }
    [Parameter] public HotelDetailsModel HotelDetailsModel { get; set; } = null!;
    [Parameter] public string FeeLabel { get; set; } = null!;
}
