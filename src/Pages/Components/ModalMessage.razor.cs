/*
 * Renders a modal dialog with a main heading, a subheading and an optional slot for
 * caller-supplied buttons, but only when ShowModalMessage is true. The parent controls visibility
 * entirely through that parameter. When it is false or null the render tree is empty, so the
 * overlay is removed from the DOM rather than hidden.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace HotelReservation.Client.Pages.Components
{
    public class ModalMessage : ComponentBase
    {
        /// <summary>
        /// Null counts as false.
        /// </summary>
        [Parameter]
        public bool? ShowModalMessage { get; set; }

        [Parameter]
        public string MainHeader { get; set; }

        [Parameter]
        public string SubHeader { get; set; }

        [Parameter]
        public RenderFragment SubmitButtons { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Returning before any frame is added leaves an empty tree, and switching the flag
            // back to true rebuilds the whole dialog.
            if (!ShowModalMessage.GetValueOrDefault())
            {
                return;
            }

            builder.OpenElement(0, "aside");
            builder.AddAttribute(1, "class", "modal-message_overlay");
            builder.AddAttribute(2, "id", "automation-expired-session-modal-overlay");
            builder.AddAttribute(3, "role", "dialog");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "modal-message_modalMessage modal-message_dialog");
            builder.AddAttribute(6, "id", "automation-expired-session-modal-dialog");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "modal-message_contentWrapper");
            builder.AddAttribute(9, "id", "modal-message-content");

            builder.OpenElement(10, "section");
            builder.AddAttribute(11, "class", "message_container message_type-clock");
            builder.AddAttribute(12, "datatest", "Message");
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "message_wrapper");
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "message_content");
            builder.AddMarkupContent(17, "<div class=\"message_icon\"></div>");
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "aria-hidden", "true");
            builder.AddAttribute(20, "class", "message_text");
            builder.OpenElement(21, "h2");
            builder.AddAttribute(22, "class", "app_heading2 message_heading");
            builder.OpenElement(23, "span");
            // Both headers are added as text content, so Blazor encodes them instead of parsing
            // them as HTML.
            builder.AddContent(24, MainHeader);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(25, "\r\n                                ");
            builder.OpenElement(26, "p");
            builder.OpenElement(27, "span");
            builder.AddContent(28, SubHeader);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            // This buttons container is always emitted empty; the caller's buttons go in the
            // wrapper below.
            builder.AddMarkupContent(29, "<div class=\"message_buttons\"></div>");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(30, "\r\n                ");

            builder.OpenElement(31, "div");
            builder.AddAttribute(32, "class", "expired-session-modal_button");
            // The wrapper div renders even when SubmitButtons is null; only its content is
            // skipped.
            if (SubmitButtons != null)
            {
                builder.AddContent(33, SubmitButtons);
            }
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
