/*
 * Provides a guest-count flyout with increment and decrement buttons and text inputs for adults
 * and, optionally, children. Edits change only two temporary counts, which OnParametersSet reloads
 * from the bound NumberOfAdults and NumberOfChildren parameters. Apply copies the temporaries into
 * those bound properties, whose setters raise the matching Changed callbacks, then invokes
 * ApplyCallback. Cancel and the close button only invoke CancelCallback, leaving the bound values
 * untouched. RenderQuantitySelection draws each counter from the current temporary value and a
 * setter.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System;
using System.Threading.Tasks;

namespace HotelReservation.Client.Pages.RoomInfo;

public class Guests : ComponentBase
{
    [Parameter]
    public bool? ShouldAskChildrenQuestion { get; set; }

    [Parameter]
    public bool IsGuestEditMode { get; set; }

    [Parameter]
    public EventCallback ApplyCallback { get; set; }

    [Parameter]
    public EventCallback CancelCallback { get; set; }

    [Inject]
    private IJSRuntime _jsRuntime { get; set; } = null;

    // Adult data
    private int _numberOfAdults;

    /// <summary>
    /// The setter ignores assignments of the current value; otherwise it stores the new count and
    /// fires NumberOfAdultsChanged without awaiting it, so a parent using two-way binding is
    /// notified whenever the count changes, including through Apply.
    /// </summary>
    [Parameter]
    public int NumberOfAdults
    {
        get => _numberOfAdults;
        set
        {
            if (_numberOfAdults == value)
                return;
            _numberOfAdults = value;
            NumberOfAdultsChanged.InvokeAsync(value);
        }
    }

    [Parameter]
    public EventCallback<int> NumberOfAdultsChanged { get; set; }

    // Children data
    private int _numberOfChildren;

    /// <summary>
    /// Behaves like NumberOfAdults: it fires NumberOfChildrenChanged, without awaiting it, only
    /// when the stored value actually changes.
    /// </summary>
    [Parameter]
    public int NumberOfChildren
    {
        get => _numberOfChildren;
        set
        {
            if (_numberOfChildren == value)
                return;
            _numberOfChildren = value;
            NumberOfChildrenChanged.InvokeAsync(value);
        }
    }

    [Parameter]
    public EventCallback<int> NumberOfChildrenChanged { get; set; }

    /// <summary>
    /// The working copies that the buttons and inputs change while the flyout is open; the bound
    /// counts change only on Apply.
    /// </summary>
    private int NumberOfAdultsTemp { get; set; }

    private int NumberOfChildrenTemp { get; set; }

    /// <summary>
    /// Each new parameter set overwrites the working copies with the bound counts, which discards
    /// any edits that were not applied.
    /// </summary>
    protected override void OnParametersSet()
    {
        base.OnParametersSet();
        NumberOfAdultsTemp = NumberOfAdults;
        NumberOfChildrenTemp = NumberOfChildren;
    }

    /// <summary>
    /// The bound counts are assigned before ApplyCallback is awaited, so the change callbacks for
    /// the new values are started before the apply handler runs.
    /// </summary>
    private async Task ApplyOnClick(MouseEventArgs args)
    {
        NumberOfAdults = NumberOfAdultsTemp;
        NumberOfChildren = NumberOfChildrenTemp;

        await ApplyCallback.InvokeAsync();
    }

    /// <summary>
    /// The working copies are not reset here; they keep the edited values until OnParametersSet
    /// next copies the bound counts back.
    /// </summary>
    private async Task CancelOnClick(MouseEventArgs args)
    {
        await CancelCallback.InvokeAsync();
    }

    /// <summary>
    /// No upper limit is enforced; each click adds one.
    /// </summary>
    private void AddAdultOnClick(MouseEventArgs args)
    {
        NumberOfAdultsTemp++;
    }

    /// <summary>
    /// Keeps the adult count from going below zero, the same floor that typed input is clamped to.
    /// </summary>
    private void SubtractAdultOnClick(MouseEventArgs args)
    {
        if (NumberOfAdultsTemp > 0)
        {
            NumberOfAdultsTemp--;
        }
    }

    private void AddChildrenOnClick(MouseEventArgs args)
    {
        NumberOfChildrenTemp++;
    }

    private void SubtractChildrenOnClick(MouseEventArgs args)
    {
        if (NumberOfChildrenTemp > 0)
        {
            NumberOfChildrenTemp--;
        }
    }

    /// <summary>
    /// The whole flyout is always rendered and shown or hidden through the hidden attribute; a
    /// false value leaves the attribute out, so the flyout is visible only in edit mode.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "guests-selection-flyout_container");
        builder.AddAttribute(2, "hidden", !IsGuestEditMode);

        // Heading
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "guests-selection-flyout_guestHeading");
        builder.AddMarkupContent(5, "<h2 class=\"app_subheading2\"><span>Select Guests</span></h2>\r\n        ");
        builder.OpenElement(6, "button");
        builder.AddAttribute(7, "class", "guests-selection-flyout_closeButton");
        builder.AddAttribute(8, "aria-label", "Close");
        builder.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelOnClick));
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(10, "\r\n    ");

        // Quantity selection
        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "guest-quantity-selection_container");
        builder.AddAttribute(13, "role", "presentation");
        // The adult counter always renders and carries the extra active class; its setter lambda
        // writes straight to the working copy.
        RenderQuantitySelection(builder, 14, "Adults", "input-field_container input-field_active",
            NumberOfAdultsTemp, value => NumberOfAdultsTemp = value, SubtractAdultOnClick, AddAdultOnClick);
        // The children counter appears only when the flag is exactly true; null is treated like
        // false.
        if (ShouldAskChildrenQuestion == true)
        {
            RenderQuantitySelection(builder, 15, "Children", "input-field_container",
                NumberOfChildrenTemp, value => NumberOfChildrenTemp = value, SubtractChildrenOnClick, AddChildrenOnClick);
        }
        builder.CloseElement();
        builder.AddMarkupContent(16, "\r\n    ");

        // Buttons
        builder.OpenElement(17, "div");
        builder.AddAttribute(18, "class", "button_group");
        builder.OpenElement(19, "button");
        builder.AddAttribute(20, "class", "btn button_link");
        builder.AddAttribute(21, "datatest", "Button");
        builder.AddAttribute(22, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelOnClick));
        builder.AddMarkupContent(23, "<span>Cancel</span>");
        builder.CloseElement();
        builder.AddMarkupContent(24, "\r\n        ");
        builder.OpenElement(25, "button");
        builder.AddAttribute(26, "class", "btn button_btn button_primary button_sm");
        builder.AddAttribute(27, "datatest", "Button");
        builder.AddAttribute(28, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ApplyOnClick));
        builder.AddMarkupContent(29, "<span>Apply</span>");
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Draws one counter from the given value, setter and click handlers, so the adult and child
    /// counters share the same markup and differ only in label, class and state.
    /// </summary>
    private void RenderQuantitySelection(RenderTreeBuilder builder, int sequence, string label, string inputFieldClass,
        int value, Action<int> setValue, Action<MouseEventArgs> subtractOnClick, Action<MouseEventArgs> addOnClick)
    {
        // The caller's sequence, 14 or 15, keeps the two counters distinct, and the region lets
        // the inner frames restart at zero.
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "quantity-selection_container");
        builder.AddMarkupContent(3, $"<span>{label}</span>");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "quantity-selection_wrapper");

        builder.OpenElement(6, "button");
        builder.AddAttribute(7, "class", "button_btn button_primary button_md");
        // The label is inserted into the accessible name, for example "Remove one Adults".
        builder.AddAttribute(8, "aria-label", $"Remove one {label}");
        builder.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, subtractOnClick));
        builder.AddMarkupContent(10, "<span class=\"button_subtract\"></span>");
        builder.CloseElement();
        builder.AddMarkupContent(11, "\r\n                    ");

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", inputFieldClass);
        builder.AddAttribute(14, "data-error", "false");
        builder.AddAttribute(15, "data-warning", "false");
        builder.OpenElement(16, "label");
        builder.AddMarkupContent(17, $"<span class=\"input-field_label\">{label}</span>\r\n                            ");
        builder.OpenElement(18, "input");
        builder.AddAttribute(19, "type", "text");
        builder.AddAttribute(20, "placeholder", "");
        builder.AddAttribute(21, "value", BindConverter.FormatValue(value));
        // Unparseable text falls back to the current value, which restores what the field shows,
        // and a negative count becomes zero, the floor the buttons keep.
        builder.AddAttribute(22, "onchange", EventCallback.Factory.CreateBinder<int>(this, newValue => setValue(Math.Max(newValue, 0)), value));
        // Tells the renderer that the onchange handler keeps the value attribute in step with the
        // browser, which is how Blazor's two-way binding avoids overwriting the user's typed text
        // during diffing.
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(23, "\r\n                        <div aria-live=\"assertive\" aria-relevant=\"all\" aria-atomic=\"true\" aria-hidden=\"false\"></div>");
        builder.CloseElement();
        builder.AddMarkupContent(24, "\r\n                    ");

        builder.OpenElement(25, "button");
        builder.AddAttribute(26, "class", "button_btn button_primary button_md");
        builder.AddAttribute(27, "aria-label", $"Add one {label}");
        builder.AddAttribute(28, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, addOnClick));
        builder.AddMarkupContent(29, "<span class=\"button_add\"></span>");
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }
}
