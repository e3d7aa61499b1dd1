/*
 * Renders the mobile guest-count steppers as a hand-built tree: one row for adults and an optional
 * one for children, each drawn by the same helper. Every click sends the next count to the parent,
 * and the displayed value changes only when the parent passes it back as a parameter.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace HotelReservation.Client.Pages.RoomInfo;

/// <summary>
/// Guest counts of the mobile search. Unlike Guests there is no Apply: each change is written
/// straight back through NumberOfAdultsChanged or NumberOfChildrenChanged.
/// </summary>
public class GuestsMobile : ComponentBase
{
    [Parameter]
    public bool? ShouldAskChildrenQuestion { get; set; }

    [Parameter]
    public int NumberOfAdults { get; set; }

    /// <summary>
    /// Called with the new adult count; the parent must store it and pass it back for the display
    /// to change.
    /// </summary>
    [Parameter]
    public EventCallback<int> NumberOfAdultsChanged { get; set; }

    [Parameter]
    public int NumberOfChildren { get; set; }

    [Parameter]
    public EventCallback<int> NumberOfChildrenChanged { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "guest-quantity-selection_container criteria-flyout-mobile_guests");
        // The adults row has no condition and always renders.
        RenderQuantitySelection(builder, 2, "Adults", NumberOfAdults, NumberOfAdultsChanged);
        // As in Guests, the children row shows only when the parameter is explicitly true.
        if (ShouldAskChildrenQuestion == true)
        {
            RenderQuantitySelection(builder, 3, "Children", NumberOfChildren, NumberOfChildrenChanged);
        }
        builder.CloseElement();
    }

    /// <summary>
    /// Each row sits in its own region, so both calls reuse sequence numbers 0 to 17 without
    /// clashing.
    /// </summary>
    private void RenderQuantitySelection(RenderTreeBuilder builder, int sequence, string label, int value, EventCallback<int> valueChanged)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "quantity-selection_container");
        builder.AddMarkupContent(2, $"<span>{label}</span>");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "quantity-selection_wrapper");
        builder.OpenElement(5, "button");
        builder.AddAttribute(6, "class", "button_btn button_primary button_md");
        builder.AddAttribute(7, "aria-label", $"Remove one {label}");
        // The count does not go below zero, as in Guests.
        builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => valueChanged.InvokeAsync(Math.Max(value - 1, 0))));
        builder.AddMarkupContent(9, "<span class=\"button_subtract\"></span>");
        builder.CloseElement();
        builder.OpenElement(10, "span");
        builder.AddAttribute(11, "class", "quantity-selection_value");
        // Shows the parameter as passed; this component keeps no count of its own.
        builder.AddContent(12, value);
        builder.CloseElement();
        builder.OpenElement(13, "button");
        builder.AddAttribute(14, "class", "button_btn button_primary button_md");
        builder.AddAttribute(15, "aria-label", $"Add one {label}");
        // The handlers capture value at render time, so with value 2, two clicks before the parent
        // re-renders both send 3; there is no upper limit.
        builder.AddAttribute(16, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => valueChanged.InvokeAsync(value + 1)));
        builder.AddMarkupContent(17, "<span class=\"button_add\"></span>");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }
}
