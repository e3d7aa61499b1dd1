// Stand-in for the hotel booking API server. It serves every api/... route the client calls from
// hotels.json, the plain card-service stand-ins, and hosts the client itself.
using HotelReservation.Server.CardServices;
using HotelReservation.Server.Data;
using HotelReservation.Server.Endpoints;

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseStaticWebAssets();
builder.Services.AddSingleton<HotelStore>();

var app = builder.Build();
app.UseBlazorFrameworkFiles();
app.UseStaticFiles();
app.UseRouting();

RoomInformationEndpoints.Map(app);
HotelInformationEndpoints.Map(app);
GuestInformationEndpoints.Map(app);
BookingEndpoints.Map(app);
ElementCardPage.Map(app);
DataCapTokenService.Map(app);

app.MapFallbackToFile("index.html");
app.Run();

public partial class Program
{
}
