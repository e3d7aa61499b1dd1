/*
 * Renders a fixed informational banner telling the user they are editing a reservation, with a
 * Discard Edits button. The whole block is one static markup frame with no parameters, so it
 * renders identically every time. Its inline display:none keeps it out of view until that style is
 * changed elsewhere.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace HotelReservation.Client.Pages.Components
{
    public class EditRoomMessage : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The visible text is aria-hidden while a separate sr-only alert repeats it for screen
            // readers, so any wording change must be made in both places.
            builder.AddMarkupContent(0, "<div aria-live=\"assertive\" aria-relevant=\"all\" style=\"display:none;\"><section class=\"message_container message_type-info message_box\" datatest=\"Message\"><div class=\"message_wrapper\"><div class=\"message_content\"><div class=\"message_icon\"></div><div aria-hidden=\"true\" class=\"message_text\"><h2 class=\"app_heading2 message_heading\"><span>You are editing your reservation.</span></h2>\r\n                    <p>Please select a different room and rate below, or update your stay details above. Price and availability may change.</p></div>\r\n                <p role=\"alert\" class=\"sr-only\">You are editing your reservation. Please select a different room and rate below, or update your stay details above. Price and availability may change.</p></div>\r\n            <div class=\"message_buttons\"><button class=\"btn button_btn button_secondary button_sm\" datatest=\"Button\"><span>Discard Edits</span></button></div></div></section></div>");
        }
    }
}
