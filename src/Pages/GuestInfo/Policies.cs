/*
 * Renders a fixed policies section as one markup block: check-in after 4:00 PM, check-out before
 * 12:00 PM, and one room's guarantee and cancellation policy with a charge amount. Nothing is
 * bound to data or parameters, so every instance renders identically.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace HotelReservation.Client.Pages.GuestInfo
{
    public class Policies : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The inline display:none keeps the section hidden when rendered; the View Full Policy
            // button has id btnViewPolicy, but this component attaches no click handler to it.
            builder.AddMarkupContent(0, "<section class=\"guest-policies_container\" style=\"display:none;\"><h2 class=\"app_heading1\"><span>Policies:</span></h2>\r\n    <div class=\"guest-policies_hotelDetails\"><div class=\"guest-policies_checkIn\"><b><span>Check-in</span></b>\r\n            <span>After</span> 4:00 PM\r\n        </div>\r\n        <div class=\"guest-policies_checkOut\"><b><span>Check-out</span></b><span>Before</span> 12:00 PM</div></div>\r\n    <div class=\"guest-policies_perRoom\"><h3 class=\"app_subheading1\"><span>Room 1 <span>Garvetec</span>, <span>Garvetec King Room</span></span></h3>\r\n        <div class=\"guest-policies_guaranteePolicy\"><h4 class=\"app_subheading2\"><span>Guarantee Policy</span></h4>\r\n            <span>All bookings must be guaranteed with a valid credit card.</span>&nbsp;\r\n        </div><div class=\"guest-policies_cancelPolicy\"><h4 class=\"app_subheading2\"><span>Cancel Policy</span></h4><span>You must cancel your reservation 24 hours prior to arrival to avoid penalty of one night's room and tax.</span>&nbsp;\r\n            <span><span>$231.57</span></span></div></div><div class=\"guest-policies_fullPolicyLink\"><button class=\"btn button_link\" id=\"btnViewPolicy\" datatest=\"Button\"><span>View Full Policy</span></button></div></section>");
        }
    }
}
