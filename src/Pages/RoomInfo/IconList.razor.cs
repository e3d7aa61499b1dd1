using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace HotelReservation.Client.Pages.RoomInfo
{
    [Route("/IconList")]
    public partial class IconList : ComponentBase
    {
        /// <summary>
        /// The product icon list: one labelled item for each product-icons_ class that the room,
        /// policy and cart markup put on a list item.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<ul class=\"product-icons_iconList\"><li class=\"product-icons_ac\"><span>Air Conditioning</span></li>"
                + "<li class=\"product-icons_bold\"><span>Bold</span></li><li class=\"product-icons_creditCard\"><span>Credit Card</span></li>"
                + "<li class=\"product-icons_dot\"><span>Dot</span></li><li class=\"product-icons_hairDryer\"><span>Hair Dryer</span></li>"
                + "<li class=\"product-icons_iron\"><span>Iron</span></li><li class=\"product-icons_wifi\"><span>Wifi</span></li></ul>");
        }
    }
}
