using Microsoft.AspNetCore.Components;

namespace HotelReservation.Client.Pages.RoomInfo
{
    [Route("/IconList")]
    public partial class IconList : ComponentBase
    {
    }
}
