using Bunit;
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
        JSInterop.Mode = JSRuntimeMode.Loose;
        Services.AddScoped(_ => factory.CreateClient());
        HotelReservation.Client.Program.AddServices(Services);
        AddBunitPersistentComponentState();
    }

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
    protected static void ClickDay(IRenderedComponent<HotelReservation.Client.App> cut, DateOnly date)
    {
        var calendar = cut.FindComponent<Search>().FindComponents<Calendar>()
            .First(c => c.Instance.CalendarDate.Month == date.Month && c.Instance.CalendarDate.Year == date.Year);
        calendar.FindAll("div.DayPicker-Day > div").First(d => d.TextContent.Trim() == date.Day.ToString()).Click();
    }

    /// <summary>
    /// Picks the stay in the search bar's calendar, each click seen in the bar, and searches it.
    /// </summary>
    protected static void SearchStay(IRenderedComponent<HotelReservation.Client.App> cut, DateOnly checkIn, DateOnly checkOut)
    {
        var search = cut.FindComponent<Search>();
        Do(cut, () => ClickDay(cut, checkIn));
        cut.WaitForAssertion(() => Assert.Contains($"Check-in{checkIn:ddd, MMM dd, yyyy}", search.Find(".search-bar-container_top").TextContent), Wait);
        Do(cut, () => ClickDay(cut, checkOut));
        cut.WaitForAssertion(() => Assert.Contains($"Check-out{checkOut:ddd, MMM dd, yyyy}", search.Find(".search-bar-container_top").TextContent), Wait);
        Do(cut, () => cut.Find("#btnSearch").Click());
    }

    /// <summary>
    /// Runs the click or change again when a render still under way replaced its element.
    /// </summary>
    protected static void Do(IRenderedComponent<HotelReservation.Client.App> cut, Action action)
        => cut.WaitForAssertion(action, Wait);

    protected static string Heading(IRenderedComponent<HotelReservation.Client.App> cut)
        => cut.FindComponent<SelectRoom>().Find(".message_heading").TextContent;

    protected static string[] RoomNames(IRenderedComponent<HotelReservation.Client.App> cut)
        => cut.FindAll(".thumb-cards_cardHeader h2").Select(h => h.TextContent).ToArray();

    /// <summary>
    /// Chooses the rate in View Rate and books the named room, landing on the guest page.
    /// </summary>
    protected void BookRoom(IRenderedComponent<HotelReservation.Client.App> cut, string rateType, string roomType)
    {
        cut.FindAll(".filter-bar_layout li").First(li => li.TextContent == rateType).MouseDown();
        cut.WaitForAssertion(() => Assert.Contains(rateType, Heading(cut)), Wait);
        cut.FindAll(".thumb-cards_container").First(c => c.TextContent.Contains(roomType)).QuerySelector(".thumb-cards_button button")!.Click();
        cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindAll("input[name='First Name']")), Wait);
    }

    protected static void FillGuest(IRenderedComponent<HotelReservation.Client.App> cut, string firstName = "Ada")
    {
        cut.Find("select[name=Title]").Change("1");
        cut.Find("input[name='First Name']").Change(firstName);
        cut.Find("input[name='Last Name']").Change("Lovelace");
        cut.Find("input[name=Email]").Change("ada@example.com");
        cut.Find("input[name=Phone]").Change("555-0100");
    }
}
