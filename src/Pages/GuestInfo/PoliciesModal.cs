/*
 * Renders a fixed policies dialog as one markup block: an overlay aside with role dialog, a close
 * button, the same check-in and check-out times as Policies, one room's guarantee and cancellation
 * policy, and an additional policy section. No values come from data or parameters, so the content
 * is the same on every render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace HotelReservation.Client.Pages.GuestInfo
{
    public class PoliciesModal : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Starts hidden through inline display:none. The overlay and dialog ids and the close
            // button id btnCloseViewPolicy are its only hooks, since this component attaches no
            // click handler. The close button has no text and relies on aria-label for its
            // accessible name.
            builder.AddMarkupContent(0, "<aside class=\"modal-message_overlay\" id=\"outsideModalBody-overlay-policy\" role=\"dialog\" style=\"display:none;\"><div class=\"modal-message_modalMessage modal-message_dialog\" id=\"outsideModalBody-dialog\"><div class=\"modal-message_closeButtonWrapper\"><button class=\"modal-message_closeButton\" id=\"btnCloseViewPolicy\" aria-label=\"Close\"></button></div><div class=\"modal-message_contentWrapper\" id=\"modal-message-content\"><h2 class=\"app_modalTitle guest-policies_policiesModalHeading\"><span>Policies</span></h2>\r\n            <div class=\"guest-policies_hotelDetails\"><div class=\"guest-policies_checkIn\"><b><span>Check-in</span></b>\r\n                    <span>After</span> 4:00 PM\r\n                </div><div class=\"guest-policies_checkOut\"><b><span>Check-out</span></b><span>Before</span> 12:00 PM</div></div>\r\n            <div class=\"guest-policies_perRoom\"><h3 class=\"app_subheading1\"><span>Room 1 <span>Garvetec</span>, <span>Garvetec King Room</span></span></h3><div class=\"guest-policies_guaranteePolicy\"><h4 class=\"app_subheading2\"><span>Guarantee Policy</span></h4><span>All bookings must be guaranteed with a valid credit card.</span>&nbsp;</div><div class=\"guest-policies_cancelPolicy\"><h4 class=\"app_subheading2\"><span>Cancel Policy</span></h4><span>You must cancel your reservation 24 hours prior to arrival to avoid penalty of one night's room and tax.</span>&nbsp;<span><span>$399.00</span></span></div></div><div class=\"guest-policies_additionalPolicy\"><h4 class=\"app_subheading2\"><span>Additional Policy</span></h4><span>Additional Policy Information</span></div></div></div></aside>");
        }
    }
}
