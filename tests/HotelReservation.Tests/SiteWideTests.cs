/*
 * Covers what the layout adds to every page: the hotel's analytics tracker and the events it
 * records, the hotel's scripts, the spinner SpinnerService raises during loads, and the web setup
 * read from the address. Results are read from the shared services or from the calls that bUnit's
 * JS interop records.
 */
using System.Text.Json;
using ESS.WebAssembly.Utilities.Scripts.Components;
using HotelReservation.Client.Pages.Components;
using HotelReservation.Client.Services;
using Microsoft.AspNetCore.Mvc.Testing;
using TELVILIO.WebAssembly.Utilities.Analytics.Components;

namespace HotelReservation.Tests;

/// <summary>
/// What every page shares: analytics, scripts, the spinner and the web setup.
/// </summary>
public class SiteWideTests : SiteTest
{
    public SiteWideTests(WebApplicationFactory<Program> factory) : base(factory)
    {
    }

    /// <summary>
    /// Interop arguments are serialized so that tests can search their JSON for an analytic id or a
    /// page path.
    /// </summary>
    private static string Json(object? value) => JsonSerializer.Serialize(value);

    [Fact]
    public async Task The_hotels_analytic_codes_mount_the_tracker_except_on_epay()
    {
        var cut = OpenSearch("/?Hotel=1");

        // Both of hotel 1's analytic ids reach the tracker in order, and the recorded event
        // carries the second id.
        cut.WaitForAssertion(() => Assert.Equal(new[] { "GTM-HARBOR1", "G-HARBOR1" }, cut.FindComponent<AnalyticsNavigationTracker>().Instance.AnalyticsModels!.Select(a => a.AnalyticId)), Wait);
        cut.WaitForAssertion(() => Assert.Contains(JSInterop.Invocations["essTrackers.record"], i => Json(i.Arguments[0]).Contains("G-HARBOR1")), Wait);

        Navigation.NavigateTo("/epay?Hotel=1");
        // Rendering AnalyticsInit alone at the epay address shows that no tracker is mounted
        // there.
        var epay = Render<AnalyticsInit>();
        Assert.Empty(epay.FindComponents<AnalyticsNavigationTracker>());
    }

    [Fact]
    public async Task The_hotels_scripts_load_once_and_a_rate_search_reports_the_room_page()
    {
        var cut = OpenSearch("/?Hotel=1");
        cut.WaitForAssertion(() => Assert.NotNull(cut.FindComponent<ScriptsNavigationTracker>()), Wait);

        await SearchStay(cut, Today.AddDays(2), Today.AddDays(3));
        // A finished search records a page of /room, whatever address the browser shows.
        cut.WaitForAssertion(() => Assert.Contains(JSInterop.Invocations["essTrackers.record"], i => Json(i.Arguments[0]).Contains("\"page\":\"/room\"")), Wait);
        await Act(() => cut.FindAll(".thumb-cards_button button")[0].ClickAsync(new()));
        cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindAll("input[name='First Name']")), Wait);

        // Assert.Single shows the script was added only once, across the first load, the search
        // and the move to the guest page.
        var script = Assert.Single(JSInterop.Invocations["essTrackers.addScript"]);
        Assert.Contains("window.hotelScripts", (string)script.Arguments[0]!);
        Assert.Contains("GTM-XXXXXXX", (string)script.Arguments[0]!);
        Assert.Equal(true, script.Arguments[1]);
    }

    [Fact]
    public async Task The_spinner_shows_while_a_page_loads_and_hides_after()
    {
        var cut = OpenSearch("/?Hotel=1");
        var shown = new List<bool>();
        // Each change logs IsShown, so the test can see the spinner was turned on and that the
        // last change turned it off.
        Service<SpinnerService>().OnChange += () => shown.Add(Service<SpinnerService>().IsShown);

        await Act(() => cut.FindAll(".thumb-cards_button button")[0].ClickAsync(new()));

        cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindAll("input[name='First Name']")), Wait);
        // LastOrDefault(true) keeps the wait failing until at least one change has been seen.
        cut.WaitForAssertion(() => Assert.False(shown.LastOrDefault(true)), Wait);
        Assert.Contains(true, shown);
        Assert.Empty(cut.FindAll("#spinner"));

        // The confirmation page without a booking must still not leave the spinner showing.
        var unbooked = Open("/confirmation");
        unbooked.WaitForAssertion(() => Assert.NotEmpty(unbooked.FindAll(".confirmation-message_container")), Wait);
        Assert.Empty(unbooked.FindAll("#spinner"));
    }

    [Fact]
    public async Task Hotel_and_key_from_the_address_load_the_web_setup()
    {
        // Open is enough here, because only the setup loaded into AppDataService is checked, not
        // any rooms.
        var cut = Open("/?Hotel=2&Key=lake-key");

        cut.WaitForAssertion(() => Assert.Equal("Lakeside Inn", Service<AppDataService>().WebLayoutSetupModel?.Dscr), Wait);
        Assert.Equal("lake-key", Service<AppDataService>().Key);
    }
}
