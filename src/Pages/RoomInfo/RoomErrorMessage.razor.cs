/*
 * Renders the room-unavailable notice as an assertive live region, or renders nothing while
 * IsUnavailableHidden is true.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace HotelReservation.Client.Pages.RoomInfo
{
    public class RoomErrorMessage : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Returning before any element is opened leaves no markup at all, so the live region
            // itself is absent while the notice is hidden.
            if (IsUnavailableHidden) return;

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "aria-live", "assertive");
            builder.AddAttribute(2, "aria-relevant", "all");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "product-availability-container_unavailableMessage");
            builder.OpenElement(5, "p");
            builder.OpenElement(6, "span");
            // The message goes in as a MarkupString, so any HTML tags in it render as markup
            // rather than escaped text; a null message gives an empty span.
            builder.AddContent(7, new MarkupString(ErrorMessage ?? ""));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        [Parameter]
        public bool IsUnavailableHidden { get; set; }

        [Parameter]
        public string ErrorMessage { get; set; }
    }
}
