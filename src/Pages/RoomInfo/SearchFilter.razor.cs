/*
 * Renders a "Select a Room" header and a filter bar with a sort-by dropdown and, unless a
 * promotion or group code with a non-blank value is set, a rate-type dropdown. Each dropdown opens
 * on mousedown of its input, which shows the list and focuses the input, so losing focus hides the
 * list again. Picking an item updates local state, closes the list and reports the choice to the
 * parent through SortByEvent or ShowRateEvent. The selected rate is seeded from the default rate
 * in RateModels, and after the first render the page's JavaScript function SearchFilterLoaded is
 * called.
 */
using HotelReservation.Shared.RoomInformationModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace HotelReservation.Client.Pages.RoomInfo;

public class SearchFilter : ComponentBase
{
    [Inject]
    private NavigationManager NavManager { get; set; } = default!;

    [Inject]
    private IJSRuntime JSRuntime { get; set; } = default!;

    [Parameter]
    public IEnumerable<RateModel> RateModels { get; set; } = new List<RateModel>();

    [Parameter]
    public SpecialCodeTypeModel? SpecialCodeTypeModel { get; set; }

    [Parameter]
    public string? SpecialCodeValue { get; set; }

    [Parameter]
    public EventCallback<RateModel> ShowRateEvent { get; set; }

    [Parameter]
    public EventCallback<string> SortByEvent { get; set; }

    /// <summary>
    /// The rate list starts hidden, like the sort list, until a mousedown opens it.
    /// </summary>
    private bool IsRatesDropdownHidden { get; set; } = true;

    private bool IsSortByDropdownHidden { get; set; } = true;

    /// <summary>
    /// The key whose value is true is the one shown as the current sort; SortOnclick sets exactly
    /// that one entry to true and all others to false, starting from "Recommended".
    /// </summary>
    private Dictionary<string, bool> SortByOptions { get; set; } = new Dictionary<string, bool>
    {
        { "Recommended", true },
        { "Lowest Price", false },
        { "Highest Price", false }
    };

    /// <summary>
    /// Stays null until a default rate is found in RateModels or the user picks a rate, and is
    /// never reset to null by a later parameter set.
    /// </summary>
    private RateModel? SelectedRate { get; set; }

    /// <summary>
    /// Filled in by the element reference captures during rendering and used to move focus to the
    /// inputs so their focusout can close the lists.
    /// </summary>
    private ElementReference RatesDropdown;
    private ElementReference SortByDropdown;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed per source position so the renderer can match frames across
        // renders; each loop reuses the same numbers for every item.
        builder.AddMarkupContent(0, "<div class=\"breadcrumbs_wrapper\"><div class=\"breadcrumbs_header\"><div class=\"breadcrumbs_headerWithArrow\"><h2 class=\"app_pageTitle\">Select a Room</h2></div></div></div>\r\n");

        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "filter-bar_container");

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "filter-bar_box filter-bar_expanded");

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "filter-bar_options");
        builder.AddMarkupContent(7, "<div class=\"filter-bar_left\"></div>\r\n            ");

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "filter-bar_right");

        // Sort by
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "filter-bar_sortBy filter-bar-select_container");

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "select_container select_hasValue");

        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "select_input");
        // Mousedown fires before the browser moves focus, and tabindex -1 makes the div focusable,
        // so focusing it here lets the later focusout hide the list when the user clicks
        // elsewhere.
        builder.AddAttribute(16, "onmousedown", EventCallback.Factory.Create<MouseEventArgs>(this, async () =>
        {
            IsSortByDropdownHidden = false;
            await SortByDropdown.FocusAsync();
        }));
        builder.AddAttribute(17, "onfocusout", EventCallback.Factory.Create<FocusEventArgs>(this, () => IsSortByDropdownHidden = true));
        builder.AddAttribute(18, "tabindex", "-1");
        builder.AddElementReferenceCapture(19, value => SortByDropdown = value);
        builder.AddMarkupContent(20, "<label class=\"select_label\">\r\n                                Sort By\r\n                            </label>\r\n                            ");

        builder.OpenElement(21, "span");
        builder.AddAttribute(22, "class", "select_value");
        // If no entry were true, FirstOrDefault would return a default pair whose Key is null, and
        // nothing would be shown.
        builder.AddContent(23, SortByOptions.FirstOrDefault(s => s.Value).Key);
        builder.CloseElement();

        builder.AddMarkupContent(24, "\r\n                            <span class=\"select_caret\"></span>");
        builder.CloseElement();

        builder.AddMarkupContent(25, "\r\n                        ");

        builder.OpenElement(26, "div");
        builder.AddAttribute(27, "class", "select_dropdownWrapper");
        // Blazor writes the boolean hidden attribute only while the value is true, so false
        // removes it and shows the list.
        builder.AddAttribute(28, "hidden", IsSortByDropdownHidden);
        builder.AddMarkupContent(29, "<span class=\"select_dropdownCaret\"></span>\r\n                            ");

        builder.OpenElement(30, "ul");
        builder.AddAttribute(31, "class", "select_dropdown");
        foreach (var sortOption in SortByOptions)
        {
            builder.OpenElement(32, "li");
            // Items use mousedown rather than click so the choice is handled before the input
            // loses focus and the list is hidden.
            builder.AddAttribute(33, "onmousedown", EventCallback.Factory.Create<MouseEventArgs>(this, () => SortOnclick(sortOption)));
            builder.AddAttribute(34, "data-selected", sortOption.Value ? "true" : "false");
            builder.OpenElement(35, "span");
            builder.AddContent(36, sortOption.Key);
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // View rate
        if (ShowRateTypesDropdown())
        {
            builder.OpenElement(37, "div");
            builder.AddAttribute(38, "class", "filter-bar_layout filter-bar-select_container");

            builder.OpenElement(39, "div");
            builder.AddAttribute(40, "class", "select_container select_hasValue");
            builder.AddAttribute(41, "data-error", "false");

            builder.OpenElement(42, "div");
            builder.AddAttribute(43, "class", "select_input");
            builder.AddAttribute(44, "onmousedown", EventCallback.Factory.Create<MouseEventArgs>(this, async () =>
            {
                IsRatesDropdownHidden = false;
                await RatesDropdown.FocusAsync();
            }));
            builder.AddAttribute(45, "onfocusout", EventCallback.Factory.Create<FocusEventArgs>(this, () => IsRatesDropdownHidden = true));
            builder.AddAttribute(46, "tabindex", "-1");
            builder.AddElementReferenceCapture(47, value => RatesDropdown = value);
            builder.AddMarkupContent(48, "<label class=\"select_label\">\r\n                                    View Rate\r\n                                </label>\r\n                                ");

            builder.OpenElement(49, "span");
            builder.AddAttribute(50, "class", "select_value");
            // Renders empty while no rate is selected.
            builder.AddContent(51, SelectedRate?.RateType);
            builder.CloseElement();

            builder.AddMarkupContent(52, "\r\n                                <span class=\"select_caret\"></span>");
            builder.CloseElement();

            builder.AddMarkupContent(53, "\r\n                            ");

            builder.OpenElement(54, "div");
            builder.AddAttribute(55, "class", "select_dropdownWrapper");
            builder.AddAttribute(56, "hidden", IsRatesDropdownHidden);
            builder.AddMarkupContent(57, "<span class=\"select_dropdownCaret\"></span>\r\n                                ");

            builder.OpenElement(58, "ul");
            builder.AddAttribute(59, "class", "select_dropdown");
            foreach (var rate in RateModels)
            {
                builder.OpenElement(60, "li");
                builder.AddAttribute(61, "onmousedown", EventCallback.Factory.Create<MouseEventArgs>(this, () => RateOnclick(rate)));
                // Matches by RateId rather than by reference, so a new RateModel instance with the
                // same id still shows as selected.
                builder.AddAttribute(62, "data-selected", rate?.RateId == SelectedRate?.RateId ? "true" : "false");
                builder.OpenElement(63, "span");
                builder.AddContent(64, rate.RateType);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    public override async Task SetParametersAsync(ParameterView parameters)
    {
        // The base call assigns the incoming parameters first, so the default-rate search below
        // sees the current RateModels.
        await base.SetParametersAsync(parameters);

        if (SelectedRate == null)
        {
            // A rate whose IsDefaultRate is null counts as not default; if none qualify,
            // SelectedRate stays null and the search runs again on the next parameter set.
            SelectedRate = RateModels?.FirstOrDefault(r => r.IsDefaultRate.GetValueOrDefault());
        }
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Runs once, after the first render has put the markup into the DOM.
        if (firstRender == true)
        {
            await JSRuntime.InvokeVoidAsync("SearchFilterLoaded");
        }
    }

    protected async Task RateOnclick(RateModel rate)
    {
        // Local state is updated before notifying the parent; because the callback was created
        // with this component as receiver, it re-renders afterward.
        SelectedRate = rate;
        IsRatesDropdownHidden = true;

        await ShowRateEvent.InvokeAsync(rate);
    }

    protected async Task SortOnclick(KeyValuePair<string, bool> sortBy)
    {
        // Enumerating a copied key list lets the loop write into the dictionary without
        // enumerating it at the same time. Picking "Lowest Price" leaves Recommended false, Lowest
        // Price true and Highest Price false.
        foreach (var key in SortByOptions.Keys.ToList())
        {
            if (key == sortBy.Key)
            {
                SortByOptions[key] = true;
            }
            else
            {
                SortByOptions[key] = false;
            }
        }        
        IsSortByDropdownHidden = true;

        // Only the option's key string is passed, so the parent matches on the display text.
        await SortByEvent.InvokeAsync(sortBy.Key);
    }

    /// <summary>
    /// Hides the rate dropdown only when the code type is Promotion or GroupCode and
    /// SpecialCodeValue has non-whitespace text. A Promotion with value "  " still shows it, as
    /// does any other type or a null type.
    /// </summary>
    private bool ShowRateTypesDropdown()
    {
        if(this.SpecialCodeTypeModel == Shared.RoomInformationModels.SpecialCodeTypeModel.Promotion &&
            !string.IsNullOrWhiteSpace(SpecialCodeValue))
        {
            return false;
        }
        else if(this.SpecialCodeTypeModel == Shared.RoomInformationModels.SpecialCodeTypeModel.GroupCode &&
            !string.IsNullOrWhiteSpace(SpecialCodeValue))
        {
            return false;
        }

        return true;
    }
}
