/*
 * Renders a "General Info" heading followed by the hotel's HotelInfo text, inserted as raw HTML.
 */
using HotelReservation.Shared.HotelInformationModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace HotelReservation.Client.Pages.Components
{
    public class GeneralInfo : ComponentBase
    {
        [Parameter]
        public HotelDetailsModel HotelDetailsModel { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "socialDistancing");
            builder.AddAttribute(2, "style");
            builder.AddMarkupContent(3, "<h2 class=\"app_heading1\">General Info:</h2>\r\n     ");
            // MarkupString skips encoding, so any HTML in HotelInfo is rendered as markup. A null
            // model or a null HotelInfo leaves nothing after the heading.
            builder.AddContent(4, new MarkupString(HotelDetailsModel?.HotelInfo ?? ""));
            builder.CloseElement();
        }
    }
}
