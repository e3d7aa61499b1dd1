/*
 * Renders GuestsMobile alone and checks that its buttons report counts through the Changed
 * callbacks, and that the children controls show only when ShouldAskChildrenQuestion is true.
 */
using HotelReservation.Client.Pages.RoomInfo;

namespace HotelReservation.Tests;

public class GuestsMobileTests : BunitContext
{
    [Fact]
    public void A_count_change_is_written_straight_back_and_children_show_only_when_asked()
    {
        var adults = 0;
        var cut = Render<GuestsMobile>(p => p
            .Add(g => g.NumberOfAdults, 2)
            .Add(g => g.NumberOfAdultsChanged, value => adults = value)
            .Add(g => g.ShouldAskChildrenQuestion, false));

        cut.Find("button[aria-label='Add one Adults']").Click();
        Assert.Equal(3, adults);
        cut.Find("button[aria-label='Remove one Adults']").Click();
        // The parameter stays at 2 because the callback does not write it back, so remove reports
        // 1, not 2.
        Assert.Equal(1, adults);
        Assert.Empty(cut.FindAll("button[aria-label='Add one Children']"));

        var children = -1;
        cut.Render(p => p.Add(g => g.ShouldAskChildrenQuestion, true).Add(g => g.NumberOfChildrenChanged, value => children = value));
        cut.Find("button[aria-label='Remove one Children']").Click();
        // With NumberOfChildren never passed, removing one reports 0.
        Assert.Equal(0, children);
    }
}
