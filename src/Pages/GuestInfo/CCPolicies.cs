using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace HotelReservation.Client.Pages.GuestInfo
{
    /// <summary>
    /// Static card policy text shown under the card fields, with no parameters or bound data.
    /// </summary>
    public class CCPolicies : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<div class=\"guest-policies_ccPolicies\"><h4 class=\"app_subheading2\"><span>Credit Card Policy</span></h4>\r\n    <span>Your card is used to guarantee the reservation and is charged according to the cancel policy.</span></div>");
        }
    }
}
