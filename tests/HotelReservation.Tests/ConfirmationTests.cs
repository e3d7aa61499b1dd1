/*
 * End-to-end checks of the confirmation page through SiteTest's helpers. Each test books one night
 * on hotel 1's Bed and Breakfast rate, then reads the page, its tracking script, or where its two
 * bottom buttons lead.
 */
using HotelReservation.Client.Services;
using Microsoft.AspNetCore.Mvc.Testing;

namespace HotelReservation.Tests;

/// <summary>
/// The confirmation page, /confirmation, after a booking made through the guest page.
/// </summary>
public class ConfirmationTests : SiteTest
{
    public ConfirmationTests(WebApplicationFactory<Program> factory) : base(factory)
    {
    }

    /// <summary>
    /// Returns only once the policy block names the hotel, which shows the confirmation has loaded.
    /// Both tests build on this state.
    /// </summary>
    private async Task<IRenderedComponent<HotelReservation.Client.App>> BookValueAdd()
    {
        var cut = OpenSearch("/?Hotel=1");
        await BookRoom(cut, "Bed and Breakfast", "Harbor King Room");
        await FillGuest(cut);
        await Act(() => cut.Find("button[type=submit]").ClickAsync(new()));
        cut.WaitForAssertion(() => Assert.Contains("Harbor View Hotel", cut.Find(".policy-info_container strong").TextContent), Wait);
        return cut;
    }

    [Fact]
    public async Task The_confirmation_shows_the_booking_the_hotel_and_mounts_the_tracking_script()
    {
        var cut = await BookValueAdd();
        var text = cut.Find("#main").TextContent;

        Assert.Contains("Dear, Mr. Lovelace, Ada", text);
        Assert.Contains("Harbor King Room", text);
        Assert.Contains("Bed and Breakfast", text);
        // The expected stay starts the day after Today and lasts one night, in the page's date
        // format.
        Assert.Contains($"{Today.AddDays(1):ddd, MMM dd, yyyy} (1 Night)", text);
        Assert.Contains("1 Adult(s)", text);
        Assert.Contains("$255.12", cut.Find(".confirmation-summary_amount").TextContent);
        Assert.Contains("$46.12", cut.Find("#btnFeesBreakdown").TextContent);
        Assert.Single(cut.FindAll("#divPriceBreakdown .price-table_row"));
        Assert.Contains("Cancel 24 hours before arrival", text);
        Assert.Contains("100 Harbor Way Suite A", text);
        Assert.Contains("San Diego, CA 92101", text);
        Assert.Contains("(619) 555-0100", text);
        Assert.Contains("stay@harborview.example", text);
        // The script is added through JS after render, so the test waits for an addScript call
        // whose text carries the hotel's name.
        cut.WaitForAssertion(() => Assert.Contains(JSInterop.Invocations["essTrackers.addScript"], i => ((string)i.Arguments[0]!).Contains("this.modelHotelName = 'Harbor View Hotel'")), Wait);
    }

    [Fact]
    public async Task Book_another_clears_the_booking_and_close_leaves_through_the_web_setup()
    {
        var cut = await BookValueAdd();

        // The second bottom button books another. It goes back to the site root and clears the
        // reservation and booking result from AppDataService.
        await Act(() => cut.FindAll(".guest-info-container_bottomContinue button")[1].ClickAsync(new()));
        cut.WaitForAssertion(() => Assert.Equal("http://localhost/", Navigation.Uri), Wait);
        Assert.Null(Service<AppDataService>().ReservationModel);
        Assert.Null(Service<AppDataService>().BookingResultModel);

        // A second booking is needed because the first was just cleared. The first bottom button
        // then closes the page through ClosePage with the web setup's address.
        var again = await BookValueAdd();
        await Act(() => again.FindAll(".guest-info-container_bottomContinue button")[0].ClickAsync(new()));
        again.WaitForAssertion(() => Assert.Equal("https://www.harborview.example/", JSInterop.VerifyInvoke("ClosePage").Arguments[0]), Wait);
    }
}
