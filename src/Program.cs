/*
 * Starts the WebAssembly client: mounts App on the #app element, registers an HttpClient and the
 * app services, then runs the host.
 */
using HotelReservation.Client.Interfaces;
using HotelReservation.Client.Services;
using HotelReservation.Shared.Interfaces;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;

namespace HotelReservation.Client;

public class Program
{
    public static async Task Main(string[] args)
    {
        var builder = WebAssemblyHostBuilder.CreateDefault(args);
        builder.RootComponents.Add<App>("#app");

        // Relative paths such as api/roominformation/... resolve against the host's base address.
        builder.Services.AddScoped(sp => new HttpClient { BaseAddress = new Uri(builder.HostEnvironment.BaseAddress) });
        AddServices(builder.Services);

        await builder.Build().RunAsync();
    }

    /// <summary>
    /// The app's own services; the HttpClient they call is registered beside them.
    /// </summary>
    public static void AddServices(IServiceCollection services)
    {
        // In a WebAssembly app scoped services live for the whole app, so each of these acts as
        // one shared instance, and SpinnerService state is seen by every component.
        services.AddScoped<AppDataService>();
        services.AddScoped<SpinnerService>();
        services.AddScoped<IHotelInformationService, HotelInformationService>();
        services.AddScoped<IGuestInformationService, GuestInformationService>();
        services.AddScoped<IRoomInformationService, RoomInformationService>();
        services.AddScoped<IBookingService, BookingService>();
        services.AddScoped<ICalendarService, CalendarService>();
        services.AddScoped<ICookieService, CookieService>();
    }
}
