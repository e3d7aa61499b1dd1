/*
 * Drives the room search page through the whole rendered client app, which calls the in-memory
 * server that WebApplicationFactory hosts. Each test opens an address with OpenSearch, which waits
 * until either the rooms or an error message has rendered. The test then acts through the search
 * bar, the rate and sort lists or the room cards, and reads results back through CSS classes in
 * the markup. Clicks and changes go through Act, so an event that lands on an element a re-render
 * has just replaced is retried. Later checks use WaitForAssertion with the shared Wait, because
 * the page updates only after its service calls finish.
 */
using HotelReservation.Client.Pages.RoomInfo;
using HotelReservation.Client.Services;
using Microsoft.AspNetCore.Mvc.Testing;

namespace HotelReservation.Tests;

/// <summary>
/// The room search page, /, through the app as the browser starts it.
/// </summary>
public class RoomSearchTests : SiteTest
{
    /// <summary>
    /// The factory is the class fixture SiteTest takes, so one in-memory server serves every test
    /// in the class. xUnit builds a new instance for each test, so each test still gets its own
    /// render context and JS interop record.
    /// </summary>
    public RoomSearchTests(WebApplicationFactory<Program> factory) : base(factory)
    {
    }

    [Fact]
    public async Task Opening_the_page_shows_the_default_rates_rooms_with_prices_and_the_hotel_in_the_cart()
    {
        // Hotel 1 with an ad id but no dates, guests or rate, so the page shows its default stay
        // and the rate this test expects in the heading.
        var cut = OpenSearch("/?Hotel=1&ggId=ad-1");

        Assert.Equal(new[] { "Harbor King Room", "Double Queen Room", "Family Suite" }, RoomNames(cut));
        Assert.Equal(new[] { "Take a tour of Harbor King Room", "Take a tour of Double Queen Room", "Take a tour of Family Suite" }, cut.FindAll(".thumb-cards_openImage").Select(b => b.GetAttribute("aria-label")));
        // Counting distinct ids checks that each room's condensed category element has its own id,
        // one for each of the three rooms.
        Assert.Equal(3, cut.FindAll(".thumb-cards_condensedCategory").Select(c => c.Id).Distinct().Count());
        Assert.Contains("Rate Selected: Best Available Rate", Heading(cut));
        // Find returns the first match, so this is the price on the first room card.
        Assert.Contains("$232.62", cut.Find(".thumb-cards_price").TextContent);
        Assert.Contains("Your Stay at Harbor View Hotel", cut.Find(".reservation-cart-container_collapsed").TextContent);
        Assert.Contains("heated pool", cut.Find(".socialDistancing").TextContent);
        // The ggId value is stored through the setCookie script call under the
        // ReservationInformation name, with 5 passed as the third argument.
        Assert.Equal(new object[] { "ReservationInformation", "ad-1", 5 }, JSInterop.VerifyInvoke("setCookie").Arguments);
    }

    [Fact]
    public async Task The_address_sets_the_stay_guests_and_rate()
    {
        // Today reads DateTime.Today, so a check-in two days out stays in the future whenever the
        // test runs.
        var checkIn = Today.AddDays(2);
        // guests=3 drops the room that holds fewer guests, and rateid=AP selects the rate named in
        // the heading.
        var cut = OpenSearch($"/?Hotel=1&checkin={checkIn:yyyy-MM-dd}&nights=2&guests=3&rateid=AP");

        Assert.Equal(new[] { "Double Queen Room", "Family Suite" }, RoomNames(cut));
        Assert.Contains("Rate Selected: Advance Purchase", Heading(cut));
        // nights=2 makes the cart's range end on checkIn plus 2 days.
        Assert.Contains($"{checkIn.AddDays(2):ddd, MMM dd, yyyy}", cut.Find(".reservation-cart-container_collapsed .reservation-cart-container_dates").TextContent);
    }

    [Fact]
    public async Task The_ad_id_comes_back_from_the_cookie_when_the_address_has_none()
    {
        // The cookie lookup is keyed by its name, and the address below carries no ggId, so the
        // page has to read the id from here.
        JSInterop.Setup<string?>("getCookie", "ReservationInformation").SetResult("ad-2");
        var cut = OpenSearch("/?Hotel=1");
        // Called with an id and "true", GetGoogleAdId hands back that id. Neither this call nor
        // the page load has written the cookie.
        Assert.Equal("ad-3", await cut.FindComponent<RoomInfo>().Instance.GetGoogleAdId("ad-3", "true"));
        Assert.Empty(JSInterop.Invocations["setCookie"]);

        await Act(() => cut.FindAll(".thumb-cards_button button")[0].ClickAsync(new()));
        // Booking puts the id read from the cookie into the reservation model held by
        // AppDataService.
        cut.WaitForAssertion(() => Assert.Equal("ad-2", Service<AppDataService>().ReservationModel?.GoogleAdId), Wait);
    }

    [Fact]
    public async Task Searching_new_dates_loads_that_stay_and_cancel_restores_the_last_search()
    {
        var cut = OpenSearch("/?Hotel=1");
        var checkIn = Today.AddDays(2);

        // SearchStay clicks both days in the bar's calendar, waits for each one to appear in the
        // bar, then presses search.
        await SearchStay(cut, checkIn, checkIn.AddDays(2));

        cut.WaitForAssertion(() => Assert.Contains($"{checkIn:ddd, MMM dd, yyyy} - {checkIn.AddDays(2):ddd, MMM dd, yyyy}", cut.Find(".reservation-cart-container_collapsed .reservation-cart-container_dates").TextContent), Wait);
        Assert.Equal(3, RoomNames(cut).Length);
        // A finished search asks the script side to hide the search form.
        JSInterop.VerifyInvoke("HideSearchForm");

        // A new check-in is only picked in the bar and not searched. After Cancel, the cart still
        // shows the range from the last search.
        await ClickDay(cut, checkIn.AddDays(5));
        cut.WaitForAssertion(() => Assert.Contains($"Check-in{checkIn.AddDays(5):ddd, MMM dd, yyyy}", cut.Find(".search-bar-container_top").TextContent), Wait);
        await Act(() => cut.Find("#btnCancel").ClickAsync(new()));
        cut.WaitForAssertion(() => Assert.Contains($"{checkIn:ddd, MMM dd, yyyy} - {checkIn.AddDays(2):ddd, MMM dd, yyyy}", cut.Find(".reservation-cart-container_collapsed .reservation-cart-container_dates").TextContent), Wait);
    }

    [Fact]
    public async Task A_search_from_the_bar_keeps_the_pages_hotel()
    {
        // Hotel 2 has rooms of its own. Its two room names and the missing unavailable message
        // show that the search kept Hotel=2.
        var cut = OpenSearch("/?Hotel=2");
        var checkIn = Today.AddDays(2);

        await SearchStay(cut, checkIn, checkIn.AddDays(1));

        cut.WaitForAssertion(() => Assert.Contains($"{checkIn.AddDays(1):ddd, MMM dd, yyyy}", cut.Find(".reservation-cart-container_collapsed .reservation-cart-container_dates").TextContent), Wait);
        cut.WaitForAssertion(() => Assert.Equal(new[] { "Lake View Queen", "Lake View King" }, RoomNames(cut)), Wait);
        Assert.Empty(cut.FindAll(".product-availability-container_unavailableMessage"));
    }

    [Fact]
    public async Task The_calendar_marks_the_rule_days_and_greys_past_days()
    {
        var cut = OpenSearch("/?Hotel=1");
        // The rule classes are looked for in the markup of the whole search component, so they may
        // come from any of its calendars.
        var markup = cut.FindComponent<Search>().Markup;

        Assert.Contains("shs-widgets--calendar--day__SoldOut", markup);
        Assert.Contains("shs-widgets--calendar--day__NoArrival", markup);
        Assert.Contains("shs-widgets--calendar--day__TwoDayMin", markup);
        Assert.Contains("shs-widgets--calendar--day__ThreeDayMin", markup);
        Assert.Contains("shs-widgets--calendar--day__NoCancel", markup);
        // Today.Day - 1 counts the past days of the current month; on the 5th, days 1 through 4
        // must be greyed, and on the 1st none. Days outside the month are excluded, and the label
        // format must match the calendar's aria-labels.
        Assert.Equal(Enumerable.Range(1, Today.Day - 1).Select(day => new DateOnly(Today.Year, Today.Month, day).ToString("dddd, MMMM d, yyyy")),
            cut.FindComponent<Search>().FindComponents<Calendar>()[0].FindAll(".DayPicker-Day--disabled:not(.DayPicker-Day--outside)").Select(d => d.GetAttribute("aria-label")));
    }

    [Fact]
    public async Task More_guests_than_a_room_holds_leave_that_room_out()
    {
        var cut = OpenSearch("/?Hotel=1");
        var search = cut.FindComponent<Search>();

        // Opens the guest flyout; the wait holds until its hidden attribute is gone.
        await Act(() => search.Find(".search-bar-container_guests").ClickAsync(new()));
        cut.WaitForAssertion(() => Assert.False(search.Find(".guests-selection-flyout_container").HasAttribute("hidden")), Wait);
        // Two clicks from the starting single adult reach 3, which the input's value confirms.
        await Act(() => search.Find("button[aria-label='Add one Adults']").ClickAsync(new()));
        await Act(() => search.Find("button[aria-label='Add one Adults']").ClickAsync(new()));
        cut.WaitForAssertion(() => Assert.Equal("3", search.Find(".guests-selection-flyout_container input").GetAttribute("value")), Wait);
        // The last primary button in the flyout applies the guest count to the bar.
        await Act(() => search.FindAll(".guests-selection-flyout_container .button_primary").Last().ClickAsync(new()));
        cut.WaitForAssertion(() => Assert.Contains("3 Adult", search.Find(".search-bar-container_guests").TextContent), Wait);
        // The first room is booked while 3 guests are set but not yet searched, which ends in the
        // unavailable alert through the script alert call.
        await Act(() => cut.FindAll(".thumb-cards_button button")[0].ClickAsync(new()));
        cut.WaitForAssertion(() => Assert.Equal("The selected room is no longer available for this stay.", JSInterop.VerifyInvoke("alert").Arguments[0]), Wait);
        // The spinner has to leave first, so the search runs only after the failed booking has
        // finished.
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll("#spinner")), Wait);
        await Act(() => cut.Find("#btnSearch").ClickAsync(new()));

        // The new search with 3 guests leaves out the smaller room, as the address with guests=3
        // did.
        cut.WaitForAssertion(() => Assert.Equal(new[] { "Double Queen Room", "Family Suite" }, RoomNames(cut)), Wait);
        Assert.Contains("3 Adult", cut.Find(".reservation-cart-container_collapsed .reservation-cart-container_guests").TextContent);
    }

    [Fact]
    public async Task A_group_code_shows_its_rates_and_hides_the_view_rate_list()
    {
        var cut = OpenSearch("/?Hotel=1");
        var search = cut.FindComponent<Search>();

        // Items in the promo type list react to mouse down, so the test raises MouseDown on the
        // list item rather than a click.
        await Act(() => search.FindAll("#selectPromoCodeUL li").First(li => li.TextContent == "Group Code").MouseDownAsync(new()));
        await Act(() => search.Find(".criteria-promo-codes_input input").ChangeAsync(new() { Value = "wedding" }));
        cut.WaitForAssertion(() => Assert.Contains("Group Code", search.Find(".criteria-promo-codes_type .select_label").TextContent), Wait);
        await Act(() => cut.Find("#btnSearch").ClickAsync(new()));

        // A group code limits the rooms to those in its block, names the block in the heading and
        // leaves out the View Rate filter bar.
        cut.WaitForAssertion(() => Assert.Equal(new[] { "Harbor King Room", "Family Suite" }, RoomNames(cut)), Wait);
        Assert.Contains("Group Code Selected: Smith Wedding Block", Heading(cut));
        Assert.Empty(cut.FindAll(".filter-bar_layout"));
    }

    [Fact]
    public async Task A_company_code_names_the_company_and_a_wrong_code_finds_no_rooms()
    {
        var cut = OpenSearch("/?Hotel=1");
        var search = cut.FindComponent<Search>();
        await Act(() => search.FindAll("#selectPromoCodeUL li").First(li => li.TextContent == "Company").MouseDownAsync(new()));
        await Act(() => search.Find(".criteria-promo-codes_input input").ChangeAsync(new() { Value = "ACME" }));
        cut.WaitForAssertion(() => Assert.Contains("Company", search.Find(".criteria-promo-codes_type .select_label").TextContent), Wait);
        await Act(() => cut.Find("#btnSearch").ClickAsync(new()));
        // Waiting on the first card's room price confirms the company rate has loaded before the
        // heading is read.
        cut.WaitForAssertion(() => Assert.Contains("$159.00 room", cut.Find(".thumb-cards_taxesFees").TextContent), Wait);
        Assert.Contains("Company Selected: Acme Corporation", Heading(cut));
        // Unlike a group code, a company code keeps the View Rate filter bar.
        Assert.NotEmpty(cut.FindAll(".filter-bar_layout"));

        // Only the code text changes and the Company type stays selected; an unknown code empties
        // the room list and shows the no-rooms message.
        await Act(() => search.Find(".criteria-promo-codes_input input").ChangeAsync(new() { Value = "NOPE" }));
        await Act(() => cut.Find("#btnSearch").ClickAsync(new()));
        cut.WaitForAssertion(() => Assert.Contains("No available rooms found for your search.", cut.Find(".product-availability-container_unavailableMessage").TextContent), Wait);
        Assert.Empty(RoomNames(cut));
    }

    [Fact]
    public async Task Viewing_another_rate_shows_its_rooms_and_prices()
    {
        var cut = OpenSearch("/?Hotel=1");

        // Choosing a rate in the filter bar reloads the rooms without pressing search.
        await Act(() => cut.FindAll(".filter-bar_layout li").First(li => li.TextContent == "Bed and Breakfast").MouseDownAsync(new()));

        cut.WaitForAssertion(() => Assert.Equal(new[] { "Harbor King Room", "Double Queen Room" }, RoomNames(cut)), Wait);
        // The first card's room price before taxes and fees under Bed and Breakfast.
        Assert.Contains("$209.00 room", cut.Find(".thumb-cards_taxesFees").TextContent);
    }

    [Fact]
    public async Task Sort_by_highest_price_reorders_the_rooms()
    {
        var cut = OpenSearch("/?Hotel=1");

        await Act(() => cut.FindAll(".filter-bar_sortBy li").First(li => li.TextContent == "Highest Price").MouseDownAsync(new()));

        // Highest Price puts the rooms in descending price order. Lowest Price gives ascending
        // order, which differs from the default load order, so the change is visible.
        cut.WaitForAssertion(() => Assert.Equal(new[] { "Family Suite", "Harbor King Room", "Double Queen Room" }, RoomNames(cut)), Wait);
        await Act(() => cut.FindAll(".filter-bar_sortBy li").First(li => li.TextContent == "Lowest Price").MouseDownAsync(new()));
        cut.WaitForAssertion(() => Assert.Equal(new[] { "Double Queen Room", "Harbor King Room", "Family Suite" }, RoomNames(cut)), Wait);
    }

    [Fact]
    public async Task A_rooms_image_button_opens_its_slider_and_close_hides_it()
    {
        var cut = OpenSearch("/?Hotel=1");

        // Index 1 opens the second room's gallery, and its two slides are checked by image source
        // in order.
        await Act(() => cut.FindAll(".thumb-cards_openImage")[1].ClickAsync(new()));

        cut.WaitForAssertion(() => Assert.Equal(new[] { "public/images/room2.png", "public/images/room3.png" }, cut.FindAll(".carousel-item img").Select(i => i.GetAttribute("src"))), Wait);
        await Act(() => cut.Find(".gallery_closeButton").ClickAsync(new()));
        // Close takes the overlay out of the markup rather than only hiding it.
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".gallery_overlay")), Wait);
    }

    [Fact]
    public async Task Book_now_loads_the_nightly_costs_and_opens_the_guest_page_with_the_cart()
    {
        var cut = OpenSearch("/?Hotel=1");
        var checkIn = Today.AddDays(2);
        // A two-night stay is searched first, so that the guest page's cart can list the costs for
        // both nights.
        await SearchStay(cut, checkIn, checkIn.AddDays(2));
        cut.WaitForAssertion(() => Assert.Contains($"{checkIn.AddDays(2):ddd, MMM dd, yyyy}", cut.Find(".reservation-cart-container_collapsed .reservation-cart-container_dates").TextContent), Wait);

        await Act(() => cut.FindAll(".thumb-cards_button button")[0].ClickAsync(new()));

        // Booking navigates to the guest page, where the cart lists the room total, each tax or
        // fee line and the stay total.
        cut.WaitForAssertion(() => Assert.EndsWith("/guestinfo", Navigation.Uri), Wait);
        cut.WaitForAssertion(() => Assert.Contains("2 Night(s)", cut.Find(".reservation-cart-container_collapsed").TextContent), Wait);
        var cart = cut.Find(".reservation-cart-container_collapsed").TextContent;
        Assert.Contains("$378.00", cart);
        Assert.Contains("Occupancy Tax", cart);
        Assert.Contains("Resort Fee", cart);
        Assert.Contains("$465.24", cart);
        // Once the cart is filled, it is flashed through the BlinkElement script call.
        JSInterop.VerifyInvoke("BlinkElement");
    }

    [Fact]
    public async Task The_mobile_search_changes_guests_searches_and_its_cart_totals_the_stay()
    {
        var cut = OpenSearch("/?Hotel=1");
        // The mobile search bar renders next to the desktop one, so it is found as its own
        // component.
        var mobile = cut.FindComponent<SearchMobile>();

        // Opening the mobile bar asks the script side to open the mobile calendar.
        await Act(() => mobile.Find(".search-bar-mobile-container_showIcon").ClickAsync(new()));
        JSInterop.VerifyInvoke("OpenMobileCalendar");
        await Act(() => mobile.Find("button[aria-label='Add one Adults']").ClickAsync(new()));
        cut.WaitForAssertion(() => Assert.Contains("2 Adult(s)", mobile.Find(".criteria-button-mobile_guests").TextContent), Wait);
        // The footer's primary button runs the search with 2 adults.
        await Act(() => mobile.Find(".criteria-flyout-mobile_footer .button_primary").ClickAsync(new()));

        cut.WaitForAssertion(() => Assert.Equal(3, RoomNames(cut).Length), Wait);
        await Act(() => cut.FindAll(".thumb-cards_button button")[0].ClickAsync(new()));
        // After booking, the toggle cart shows the same first-room figure that the default search
        // showed on its price.
        cut.WaitForAssertion(() => Assert.Contains("$232.62", cut.Find(".toggle-cart_container").TextContent), Wait);
        Assert.Contains("Harbor King Room", cut.Find(".reservation-cart-container_expanded").TextContent);
        Assert.Contains("2 Adult", cut.Find(".reservation-cart-container_expanded .reservation-cart-container_guests").TextContent);
    }

    [Fact]
    public void The_icon_list_page_lists_the_product_icons()
    {
        // Open is used because this page has no rooms to wait for. The icon classes are checked in
        // order, and every item must have text.
        var cut = Open("/IconList");

        Assert.Equal(new[] { "product-icons_ac", "product-icons_bold", "product-icons_creditCard", "product-icons_dot", "product-icons_hairDryer", "product-icons_iron", "product-icons_wifi" },
            cut.FindAll("ul.product-icons_iconList li").Select(li => li.ClassName));
        Assert.All(cut.FindAll("ul.product-icons_iconList li"), li => Assert.NotEmpty(li.TextContent));
    }

    [Fact]
    public async Task An_unknown_hotel_shows_only_the_support_message()
    {
        // An unknown hotel number leaves only the support message; the headers, room cards and
        // cart are all absent.
        var cut = OpenSearch("/?Hotel=99");

        Assert.Equal("Please contact customer support for assistance.", cut.Find(".product-availability-container_unavailableMessage").TextContent.Trim());
        Assert.Empty(cut.FindAll(".bookingHeaderLarge, .bookingHeader, .thumb-cards_products, .reservation-cart-container_collapsed"));
    }

    [Fact]
    public async Task A_stay_over_a_closed_night_shows_the_no_rooms_message()
    {
        var cut = OpenSearch("/?Hotel=1");

        // The stay from 9 to 11 days out crosses a closed night, so the search finds no rooms.
        await SearchStay(cut, Today.AddDays(9), Today.AddDays(11));

        cut.WaitForAssertion(() => Assert.Contains("No available rooms found for your search.", cut.Find(".product-availability-container_unavailableMessage").TextContent), Wait);
        Assert.Empty(RoomNames(cut));
    }
}
