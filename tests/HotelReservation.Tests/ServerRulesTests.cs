using HotelReservation.Client.Services;
using HotelReservation.Shared.GuestInformationModels;
using HotelReservation.Shared.ReservationInformationModels;
using HotelReservation.Shared.RoomInformationModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Mvc.Testing;

namespace HotelReservation.Tests;

/// <summary>
/// The server stand-in's rules, asked through the client's own services.
/// </summary>
public class ServerRulesTests : IClassFixture<WebApplicationFactory<Program>>
{
    private static readonly DateTime Today = DateTime.Today;
    private readonly RoomInformationService _roomService;
    private readonly BookingService _bookingService;

    private class HostNavigationManager : NavigationManager
    {
        public HostNavigationManager() => Initialize("http://localhost/", "http://localhost/");
    }

    public ServerRulesTests(WebApplicationFactory<Program> factory)
    {
        var client = factory.CreateClient();
        _roomService = new RoomInformationService(client);
        _bookingService = new BookingService(client, new HostNavigationManager(), new AppDataService());
    }

    private Task<ESS.Server.Core.Responses.ServiceResponseModel<List<RateModel>>> Rates(int arrival, int nights, int adults = 1, SpecialCodeDetailsModel? code = null)
        => _roomService.GetRoomRates(new GetRoomRatesModel { HotelId = 1, StartDate = Today.AddDays(arrival), EndDate = Today.AddDays(arrival + nights), NumberOfAdults = adults, SpecialCodeDetailsModel = code });

    [Theory]
    [InlineData(9, 2)]
    [InlineData(12, 1)]
    [InlineData(14, 1)]
    [InlineData(16, 2)]
    [InlineData(-1, 2)]
    public async Task A_closed_night_a_no_arrival_day_an_unmet_minimum_or_a_past_arrival_leaves_no_rooms(int arrival, int nights)
    {
        var rates = await Rates(arrival, nights);

        Assert.False(rates.Success);
        Assert.Equal("No available rooms found for your search. Please try entering different dates, codes, etc.", rates.Message);
    }

    [Fact]
    public async Task A_stay_that_meets_the_minimum_and_passes_a_no_arrival_day_is_open()
    {
        Assert.True((await Rates(14, 2)).Success);
        Assert.True((await Rates(16, 3)).Success);
        Assert.True((await Rates(11, 2)).Success);
    }

    [Fact]
    public async Task Too_many_guests_for_every_room_leave_no_rooms()
    {
        Assert.False((await Rates(1, 1, adults: 7)).Success);
        Assert.Equal(new[] { 103 }, (await Rates(1, 1, adults: 5)).Data!.SelectMany(r => r.RoomModels!).Select(r => r.RmTypeId).Distinct());
    }

    [Fact]
    public async Task A_special_code_opens_only_its_rates()
    {
        var promo = await Rates(1, 1, code: new() { SpecialCodeType = SpecialCodeTypeModel.Promotion, SpecialCodeValue = "summer" });
        var wrongType = await Rates(1, 1, code: new() { SpecialCodeType = SpecialCodeTypeModel.GroupCode, SpecialCodeValue = "SUMMER" });
        var none = await Rates(1, 1, code: new() { SpecialCodeType = SpecialCodeTypeModel.General, SpecialCodeValue = "SUMMER" });

        Assert.Equal(new[] { "SUMMER" }, promo.Data!.Select(r => r.RateId));
        Assert.False(wrongType.Success);
        Assert.Equal(new[] { "BAR", "AP", "BB" }, none.Data!.Select(r => r.RateId));
    }

    [Fact]
    public async Task A_year_of_days_carries_the_rule_marks()
    {
        var days = (await _roomService.GetAvailableDays(new GetAvailableDaysModel { HotelId = 1, StartDate = Today })).Data!.ToList();

        Assert.Equal(new DateTime(Today.Year, Today.Month, 1), days[0].Date);
        Assert.Equal(new DateTime(Today.Year, Today.Month, 1).AddYears(1).AddDays(-1), days[^1].Date);
        var day = (int offset) => days.Single(d => d.Date == Today.AddDays(offset));
        Assert.True(day(10).Closed);
        Assert.True(day(12).NoArrival);
        Assert.Equal(2, day(14).MinDays);
        Assert.True(day(18).NoCncl);
        Assert.False(day(1).Closed || day(1).NoArrival || day(1).NoCncl || day(1).MinDays > 0);
    }

    [Fact]
    public async Task Each_night_costs_rate_tax_fee_and_the_requests()
    {
        var cost = await _roomService.GetRoomCost(new GetRoomCostModel
        {
            StartDate = Today.AddDays(1), EndDate = Today.AddDays(3), NumberOfAdults = 2, RateId = "BAR", RmTypeId = 101,
            RequestModels = new() { new RequestModel { Id = 2, Price = 0m } }
        });

        var nights = cost.Data!.RoomDailyCostModels!;
        Assert.Equal(new[] { Today.AddDays(1), Today.AddDays(2) }, nights.Select(n => n.Date));
        Assert.All(nights, n => Assert.Equal((189m, 23.62m, 20m, 30m, 262.62m), (n.Rate, n.Tax, n.Fee, n.Request, n.Total)));
    }

    [Fact]
    public async Task A_booking_without_the_guests_name_is_refused()
    {
        var reservation = new ReservationModel
        {
            HotelId = 1,
            RoomInformationModel = new RoomInformationModel
            {
                StartDate = Today.AddDays(1), EndDate = Today.AddDays(2), NumberOfAdults = 1,
                RateModel = new RateModel { RateId = "BB" }, RoomModel = new RoomModel { RmTypeId = 101 }
            },
            GuestInformationModel = new GuestInformationModel { ContactInfoModel = new ContactInfoModel { LastName = "Lovelace", Email = "ada@example.com" } }
        };

        var refused = await _bookingService.BookReservation(new BookingModel { ReservationModel = reservation });
        reservation.GuestInformationModel.ContactInfoModel.FirstName = "Ada";
        var booked = await _bookingService.BookReservation(new BookingModel { ReservationModel = reservation });

        Assert.False(refused.Success);
        Assert.Equal("Unable to book reservation.", refused.Message);
        Assert.True(booked.Success);
        Assert.Null(booked.Data!.CCLastFour);
    }
}
