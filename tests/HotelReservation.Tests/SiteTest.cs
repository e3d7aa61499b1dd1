using Bunit;
using Bunit.Rendering;
using HotelReservation.Client.Pages.RoomInfo;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;

namespace HotelReservation.Tests;

/// <summary>
/// Renders the client over its services as Program.cs registers them, talking to the server
/// stand-in run in memory. The browser's script side is bUnit's loose JS interop.
/// </summary>
public abstract class SiteTest : BunitContext, IClassFixture<WebApplicationFactory<Program>>
{
    protected static readonly TimeSpan Wait = TimeSpan.FromSeconds(20);

    protected SiteTest(WebApplicationFactory<Program> factory)
    {
        Factory = factory;
        JSInterop.Mode = JSRuntimeMode.Loose;
        Services.AddScoped(_ => factory.CreateClient());
        HotelReservation.Client.Program.AddServices(Services);
        AddBunitPersistentComponentState();
    }

    protected WebApplicationFactory<Program> Factory { get; }

    protected static DateOnly Today => DateOnly.FromDateTime(DateTime.Today);

    protected NavigationManager Navigation => Services.GetRequiredService<NavigationManager>();

    protected T Service<T>() where T : notnull => Services.GetRequiredService<T>();

    /// <summary>
    /// The whole app at the address, as the browser would start it.
    /// </summary>
    protected IRenderedComponent<HotelReservation.Client.App> Open(string uri)
    {
        Navigation.NavigateTo(uri);
        return Render<HotelReservation.Client.App>();
    }

    /// <summary>
    /// The room search at the address, waited on until its rooms or its error show.
    /// </summary>
    protected IRenderedComponent<HotelReservation.Client.App> OpenSearch(string uri)
    {
        var cut = Open(uri);
        cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindAll(".socialDistancing p, .product-availability-container_unavailableMessage")), Wait);
        return cut;
    }

    /// <summary>
    /// A click on the day in the search bar's calendar.
    /// </summary>
    protected static async Task ClickDay(IRenderedComponent<HotelReservation.Client.App> cut, DateOnly date)
    {
        await Act(() => cut.FindComponent<Search>().FindComponents<Calendar>()
            .First(c => c.Instance.CalendarDate.Month == date.Month && c.Instance.CalendarDate.Year == date.Year)
            .FindAll("div.DayPicker-Day > div").First(d => d.TextContent.Trim() == date.Day.ToString()).ClickAsync(new()));
    }

    /// <summary>
    /// Picks the stay in the search bar's calendar, each click seen in the bar, and searches it.
    /// </summary>
    protected static async Task SearchStay(IRenderedComponent<HotelReservation.Client.App> cut, DateOnly checkIn, DateOnly checkOut)
    {
        var search = cut.FindComponent<Search>();
        await ClickDay(cut, checkIn);
        cut.WaitForAssertion(() => Assert.Contains($"Check-in{checkIn:ddd, MMM dd, yyyy}", search.Find(".search-bar-container_top").TextContent), Wait);
        await ClickDay(cut, checkOut);
        cut.WaitForAssertion(() => Assert.Contains($"Check-out{checkOut:ddd, MMM dd, yyyy}", search.Find(".search-bar-container_top").TextContent), Wait);
        await Act(() => cut.Find("#btnSearch").ClickAsync(new()));
    }

    /// <summary>
    /// Runs the click or change again while a render still under way has replaced its element.
    /// </summary>
    protected static async Task Act(Func<Task> action)
    {
        for (var attempt = 1; ; attempt++)
        {
            try
            {
                await action();
                return;
            }
            catch (UnknownEventHandlerIdException) when (attempt < 50)
            {
                await Task.Delay(20);
            }
        }
    }

    protected static string Heading(IRenderedComponent<HotelReservation.Client.App> cut)
        => cut.FindComponent<SelectRoom>().Find(".message_heading").TextContent;

    protected static string[] RoomNames(IRenderedComponent<HotelReservation.Client.App> cut)
        => cut.FindAll(".thumb-cards_cardHeader h2").Select(h => h.TextContent).ToArray();

    /// <summary>
    /// Chooses the rate in View Rate and books the named room, landing on the loaded guest page.
    /// </summary>
    protected async Task BookRoom(IRenderedComponent<HotelReservation.Client.App> cut, string rateType, string roomType)
    {
        await Act(() => cut.FindAll(".filter-bar_layout li").First(li => li.TextContent == rateType).MouseDownAsync(new()));
        cut.WaitForAssertion(() => Assert.Contains(rateType, Heading(cut)), Wait);
        await Act(() => cut.FindAll(".thumb-cards_container").First(c => c.TextContent.Contains(roomType)).QuerySelector(".thumb-cards_button button")!.ClickAsync(new()));
        cut.WaitForAssertion(() => Assert.True(cut.FindAll("select[name=Title] option").Count > 1), Wait);
    }

    protected static async Task FillGuest(IRenderedComponent<HotelReservation.Client.App> cut, string firstName = "Ada")
    {
        await Act(() => cut.Find("select[name=Title]").ChangeAsync(new() { Value = "1" }));
        await Act(() => cut.Find("input[name='First Name']").ChangeAsync(new() { Value = firstName }));
        await Act(() => cut.Find("input[name='Last Name']").ChangeAsync(new() { Value = "Lovelace" }));
        await Act(() => cut.Find("input[name=Email]").ChangeAsync(new() { Value = "ada@example.com" }));
        await Act(() => cut.Find("input[name=Phone]").ChangeAsync(new() { Value = "555-0100" }));
    }
}
