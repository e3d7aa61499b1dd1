/*
 * End-to-end checks of the guest page, reached through SiteTest's helpers as a visitor would reach
 * it. They cover opening it with no room chosen, the form's select lists and required names, the
 * cost of a request in the cart, a booking the server refuses and then accepts, and the back arrow
 * keeping the chosen stay, rate and room.
 */
using HotelReservation.Client.Pages.RoomInfo;
using HotelReservation.Client.Services;
using HotelReservation.Server.Data;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;

namespace HotelReservation.Tests;

/// <summary>
/// The guest page, /guestinfo, reached as a guest reaches it: from Book Now on the search page.
/// </summary>
public class GuestInfoTests : SiteTest
{
    public GuestInfoTests(WebApplicationFactory<Program> factory) : base(factory)
    {
    }

    [Fact]
    public async Task Without_a_chosen_room_the_guest_goes_back_to_the_search()
    {
        // Opened directly with nothing chosen, the page sends the visitor to the site root, where
        // the room cards then load.
        var cut = Open("/guestinfo?Hotel=1");

        cut.WaitForAssertion(() => Assert.Equal("http://localhost/", Navigation.Uri), Wait);
        cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindAll(".thumb-cards_container")), Wait);
    }

    [Fact]
    public async Task The_guest_form_lists_the_hotels_choices_requires_the_names_and_reprices_a_request()
    {
        var cut = OpenSearch("/?Hotel=1");
        await BookRoom(cut, "Best Available Rate", "Harbor King Room");

        // The title list starts with an empty choice ahead of the hotel's titles.
        Assert.Equal(new[] { "", "Mr.", "Mrs.", "Ms.", "Dr." }, cut.FindAll("select[name=Title] option").Select(o => o.TextContent));
        Assert.Contains("NV", cut.Find("select[name=State]").TextContent);
        Assert.Contains("Canada", cut.Find("select[name=Country]").TextContent);

        // With the names empty, the submit stops at validation, so the page title never changes to
        // Payment Information.
        await Act(() => cut.Find("button[type=submit]").ClickAsync(new()));
        cut.WaitForAssertion(() => Assert.Contains("First name is required.", cut.Find(".validation-message").TextContent), Wait);
        Assert.DoesNotContain(JSInterop.Invocations["SetDestinationPageTitle"], i => "Payment Information".Equals(i.Arguments[0]));

        // Ticking the first request adds a Request Fee line to the collapsed cart and raises its
        // total.
        await Act(() => cut.FindAll(".guest-info_requests input")[0].ChangeAsync(new() { Value = true }));
        cut.WaitForAssertion(() => Assert.Contains("Request Fee", cut.Find(".reservation-cart-container_collapsed").TextContent), Wait);
        Assert.Contains("$257.62", cut.Find(".reservation-cart-container_collapsed .price-summary_price").TextContent);
    }

    [Fact]
    public async Task A_valid_submit_on_a_value_add_rate_books_and_opens_the_confirmation()
    {
        var cut = OpenSearch("/?Hotel=1");
        await BookRoom(cut, "Bed and Breakfast", "Harbor King Room");
        await FillGuest(cut);

        // The night is closed while the guest fills in the form: the booking is refused.
        var rules = Factory.Services.GetRequiredService<HotelStore>().Data.Hotels[0].Rules;
        // The server's HotelStore is a singleton, so this rule reaches the next booking request.
        // It is removed right after the refusal so that the second submit can book.
        var closedTonight = new RuleRecord { DaysFromToday = 0, Closed = true };
        rules.Add(closedTonight);
        await Act(() => cut.Find("button[type=submit]").ClickAsync(new()));
        cut.WaitForAssertion(() => Assert.Equal("Unable to book reservation.", JSInterop.VerifyInvoke("alert").Arguments[0]), Wait);
        rules.Remove(closedTonight);
        // The spinner going away shows the refused submit has finished, and the guest is still on
        // the guest page.
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll("#spinner")), Wait);
        Assert.EndsWith("/guestinfo", Navigation.Uri);

        await Act(() => cut.Find("button[type=submit]").ClickAsync(new()));

        cut.WaitForAssertion(() => Assert.EndsWith("/confirmation", Navigation.Uri), Wait);
        cut.WaitForAssertion(() => Assert.Matches(@"Your confirmation number is 1-\d+", cut.Find(".confirmation-message_container").TextContent), Wait);
    }

    [Fact]
    public async Task Back_from_the_guest_page_keeps_the_stay_rate_and_room()
    {
        var cut = OpenSearch("/?Hotel=1");
        // A stay three days ahead for two nights, with a child added, so the cart text below can
        // be matched exactly.
        var checkIn = Today.AddDays(3);
        var search = cut.FindComponent<Search>();
        await Act(() => search.Find(".search-bar-container_guests").ClickAsync(new()));
        await Act(() => search.Find("button[aria-label='Add one Children']").ClickAsync(new()));
        // The last primary button in the guests flyout applies the new counts.
        await Act(() => search.FindAll(".guests-selection-flyout_container .button_primary").Last().ClickAsync(new()));
        await SearchStay(cut, checkIn, checkIn.AddDays(2));
        // Waits until the cart shows the new check-out, so the search has been applied before a
        // room is booked.
        cut.WaitForAssertion(() => Assert.Contains($"{checkIn.AddDays(2):ddd, MMM dd, yyyy}", cut.Find(".reservation-cart-container_collapsed").TextContent), Wait);
        await BookRoom(cut, "Bed and Breakfast", "Double Queen Room");

        await Act(() => cut.Find(".breadcrumbs_backArrow").ClickAsync(new()));

        // After the back arrow, the search page names the rate that is still chosen.
        cut.WaitForAssertion(() => Assert.Contains("Rate Selected: Bed and Breakfast", Heading(cut)), Wait);
        var cart = cut.Find(".reservation-cart-container_collapsed").TextContent;
        Assert.Contains($"{checkIn:ddd, MMM dd, yyyy} - {checkIn.AddDays(2):ddd, MMM dd, yyyy}", cart);
        Assert.Contains("Double Queen Room", cart);
        Assert.Contains("1 Adult, 1 Children", cart);
        // The room is kept in AppDataService as well as in the cart text.
        Assert.Equal("Double Queen Room", Service<AppDataService>().ReservationModel?.RoomInformationModel?.RoomModel?.RoomType);
    }
}
