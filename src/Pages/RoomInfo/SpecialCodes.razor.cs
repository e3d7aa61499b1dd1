/*
 * Renders a promo-code picker: a custom dropdown listing every SpecialCodeTypeModel value, plus a
 * text box for the code, each two-way bindable through its paired Changed callback. The component
 * draws nothing by itself. It passes BuildPromoCodes to the parent's ListTemplate, which decides
 * where the markup goes. Pressing the mouse on the select box opens the list and focuses it, and
 * losing focus closes it again. After the first render it calls the JavaScript function
 * SpecialCodesLoaded once.
 */
using HotelReservation.Shared.Attributes;
using HotelReservation.Shared.RoomInformationModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace HotelReservation.Client.Pages.RoomInfo;

public class SpecialCodes : ComponentBase
{
    private SpecialCodeTypeModel? _specialCodeType;
    private string _specialCodeValue;
    private ElementReference PromoCodeDropdown;
    /// <summary>
    /// Starts true so the list is closed. It is written into the ul's hidden attribute on each
    /// render.
    /// </summary>
    private bool IsPromoCodeULHidden { get; set; } = true;

    [Inject] private IJSRuntime _jsRuntime { get; set; } = null!;

    [Parameter]
    public RenderFragment<RenderFragment>? ListTemplate { get; set; }

    [Parameter]
    public SpecialCodeTypeModel? SpecialCodeType
    {
        get => _specialCodeType;
        set
        {
            // Skipping equal values stops the callback from firing again when the parent writes
            // back the same value through binding.
            if (_specialCodeType == value) return;
            _specialCodeType = value;
            SpecialCodeTypeChanged.InvokeAsync(value);
        }
    }

    [Parameter]
    public EventCallback<SpecialCodeTypeModel?> SpecialCodeTypeChanged { get; set; }

    [Parameter]
    public string SpecialCodeValue
    {
        get => _specialCodeValue;
        set
        {
            // Same guard as the type setter, so the binding does not echo unchanged text back to
            // the parent.
            if (_specialCodeValue == value) return;
            _specialCodeValue = value;
            SpecialCodeValueChanged.InvokeAsync(value);
        }
    }

    [Parameter]
    public EventCallback<string> SpecialCodeValueChanged { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // With no template, the component renders nothing at all.
        if (ListTemplate != null)
        {
            // The method group converts to a RenderFragment, which the template places inside its
            // own markup.
            builder.AddContent(0, ListTemplate(BuildPromoCodes));
        }
    }

    private void BuildPromoCodes(RenderTreeBuilder builder)
    {
        var selectedLabel = SpecialCodeType.HasValue
            ? ExtenstionClass.GetStringValue(SpecialCodeType.Value)
            : null;

        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "criteria-promo-codes_container");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "criteria-promo-codes_wrapper");
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "criteria-promo-codes_codes");
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "criteria-promo-codes_promoGroupCorp");
        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "criteria-promo-codes_type");
        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "select_container");
        builder.AddAttribute(13, "data-error", "false");
        builder.AddMarkupContent(14, "<label id=\"code-Promotion-select\">Promo Code</label>\r\n\r\n                                ");

        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "select_input");
        // Mouse-down opens the list before focus moves. Focusing the div lets its focusout close
        // the list later.
        builder.AddAttribute(17, "onmousedown", EventCallback.Factory.Create<MouseEventArgs>(this, async () =>
        {
            IsPromoCodeULHidden = false;
            await PromoCodeDropdown.FocusAsync();
        }));
        // Items react on mouse-down, which the browser fires before focus leaves, so a choice is
        // recorded before this hides the list.
        builder.AddAttribute(18, "onfocusout", EventCallback.Factory.Create<FocusEventArgs>(this, () =>
        {
            IsPromoCodeULHidden = true;
        }));
        // A tabindex of -1 makes the div focusable by script, so FocusAsync and focusout work
        // without adding it to the tab order.
        builder.AddAttribute(19, "tabindex", "-1");
        builder.AddElementReferenceCapture(20, reference => PromoCodeDropdown = reference);
        builder.OpenElement(21, "span");
        builder.AddAttribute(22, "class", "select_label");
        builder.AddContent(23, selectedLabel ?? "Promo Code");
        builder.AddMarkupContent(24, " <span class=\"select_required\"></span>");
        builder.CloseElement();
        builder.AddMarkupContent(25, "\r\n                                    <span class=\"select_caret\"></span>");
        builder.CloseElement();

        builder.AddMarkupContent(26, "\r\n                                ");
        builder.OpenElement(27, "div");
        builder.AddAttribute(28, "class", "select_dropdownWrapper");
        builder.AddMarkupContent(29, "<span class=\"select_dropdownCaret\"></span>\r\n                                    ");
        builder.OpenElement(30, "ul");
        builder.AddAttribute(31, "id", "selectPromoCodeUL");
        builder.AddAttribute(32, "class", "select_dropdown");
        // Blazor drops a boolean attribute when it is false, so the list shows once
        // IsPromoCodeULHidden is false.
        builder.AddAttribute(33, "hidden", IsPromoCodeULHidden);

        // Enum values come in declaration order. Sequence numbers 34–40 repeat on each pass, which
        // the renderer allows inside loops.
        foreach (var type in Enum.GetValues(typeof(SpecialCodeTypeModel)).Cast<SpecialCodeTypeModel>())
        {
            var typeLabel = ExtenstionClass.GetStringValue(type);
            // An item is marked selected when its label matches, e.g. "true" for the chosen type
            // and "false" for all others.
            var isSelected = typeLabel == selectedLabel ? "true" : "false";

            builder.OpenElement(34, "li");
            builder.AddAttribute(35, "data-selected", isSelected);
            builder.AddAttribute(36, "aria-selected", isSelected);
            builder.AddAttribute(37, "data-hover", "false");
            builder.AddAttribute(38, "onmousedown", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
            {
                // Assigning through the property fires SpecialCodeTypeChanged, and the
                // EventCallback re-renders this component.
                SpecialCodeType = type;
            }));
            builder.OpenElement(39, "span");
            builder.AddContent(40, typeLabel);
            builder.CloseElement();
            builder.CloseElement();
        }

        // Closes the ul, the dropdown wrapper, select_container and criteria-promo-codes_type, in
        // that order.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(41, "\r\n                        ");
        builder.OpenElement(42, "div");
        builder.AddAttribute(43, "class", "criteria-promo-codes_input");
        builder.OpenElement(44, "div");
        builder.AddAttribute(45, "class", "input-field_container");
        builder.AddAttribute(46, "data-error", "false");
        builder.AddAttribute(47, "data-warning", "false");
        builder.OpenElement(48, "label");
        builder.AddMarkupContent(49, "<span class=\"input-field_label\">Enter Code</span>\r\n                                    ");
        builder.OpenElement(50, "input");
        builder.AddAttribute(51, "type", "text");
        builder.AddAttribute(52, "placeholder", "");
        builder.AddAttribute(53, "value", BindConverter.FormatValue(SpecialCodeValue));
        // The binder runs on the change event, not on each keystroke, and writes through the
        // setter so SpecialCodeValueChanged is raised.
        builder.AddAttribute(54, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => SpecialCodeValue = value, SpecialCodeValue));
        // Tells the renderer that the browser updates value itself, so the DOM stays in step with
        // SpecialCodeValue.
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
	{
		if (firstRender)
		{
			// The function must exist globally on the page, or InvokeVoidAsync throws a
			// JSException.
			await _jsRuntime.InvokeVoidAsync("SpecialCodesLoaded");
		}
	}
}
