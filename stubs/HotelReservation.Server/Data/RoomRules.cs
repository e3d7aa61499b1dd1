// Stand-in for the hotel booking API server: which days are open, which rates and rooms a stay
// can have, and what each night costs.
using HotelReservation.Shared.GuestInformationModels;
using HotelReservation.Shared.RoomInformationModels;

namespace HotelReservation.Server.Data;

public static class RoomRules
{
    public const string NoRoomsMessage = "No available rooms found for your search. Please try entering different dates, codes, etc.";

    /// <summary>
    /// The marks of every rule that holds on the date, merged.
    /// </summary>
    public static DayAvailabilityModel Day(HotelRecord hotel, DateTime date, DateTime today)
    {
        var day = new DayAvailabilityModel { Date = date.Date };
        foreach (var rule in hotel.Rules.Where(r => r.Weekday == date.DayOfWeek || r.DaysFromToday == (date.Date - today).Days))
        {
            day.Closed |= rule.Closed;
            day.NoArrival |= rule.NoArrival;
            day.NoCncl |= rule.NoCncl;
            day.MinDays = Math.Max(day.MinDays, rule.MinDays);
        }
        return day;
    }

    /// <summary>
    /// A stay is open when it starts today or later, has at least one night and the arrival day's
    /// minimum, arrival is allowed on its first day and none of its nights is closed.
    /// </summary>
    public static bool IsStayOpen(HotelRecord hotel, DateTime start, DateTime end, DateTime today)
    {
        var nights = (end.Date - start.Date).Days;
        if (start.Date < today || nights < 1)
            return false;

        var arrival = Day(hotel, start, today);
        if (arrival.NoArrival || nights < arrival.MinDays)
            return false;

        return Enumerable.Range(0, nights).All(n => !Day(hotel, start.Date.AddDays(n), today).Closed);
    }

    /// <summary>
    /// The rates open to the special code, or the public ones when there is no code, each with its
    /// priced rooms that hold the guests; rates left with no room are dropped.
    /// </summary>
    public static List<RateModel> OpenRates(HotelRecord hotel, DateTime start, DateTime end, int guests, SpecialCodeDetailsModel? code, DateTime today)
    {
        if (!IsStayOpen(hotel, start, end, today))
            return new List<RateModel>();

        return hotel.Rates
            .Where(rate => IsOpenToCode(rate, code))
            .Select(rate => new RateModel
            {
                RateId = rate.RateId,
                RateType = rate.RateType,
                RateDscr = rate.RateDscr,
                IsDefaultRate = rate.IsDefaultRate,
                TransactionTypeModel = rate.IsValueAdd ? TransactionTypeModel.ValueAdd : null,
                RoomModels = hotel.RoomTypes
                    .Where(room => room.MaxGuests >= guests && rate.NightlyPrices.ContainsKey(room.RmTypeId))
                    .OrderBy(room => room.RoomOrder)
                    .Select(room => PricedRoom(hotel, room, rate.NightlyPrices[room.RmTypeId]))
                    .ToList()
            })
            .Where(rate => rate.RoomModels!.Any())
            .ToList();
    }

    /// <summary>
    /// One cost a night of the stay, or null when the rate and room are not open to it.
    /// </summary>
    public static List<RoomDailyCostModel>? DailyCosts(HotelRecord hotel, DateTime start, DateTime end, string? rateId, int rmTypeId, int guests,
        SpecialCodeDetailsModel? code, IEnumerable<RequestModel>? requests, DateTime today)
    {
        var room = OpenRates(hotel, start, end, guests, code, today)
            .FirstOrDefault(rate => rate.RateId == rateId)?.RoomModels?
            .FirstOrDefault(roomModel => roomModel.RmTypeId == rmTypeId);
        if (room is null)
            return null;

        // Request prices come from the hotel's own list, not from the caller.
        var requestIds = requests?.Select(r => r.Id).ToHashSet() ?? new HashSet<int>();
        var request = hotel.RequestModels.Where(r => requestIds.Contains(r.Id)).Sum(r => r.Price);

        return Enumerable.Range(0, (end.Date - start.Date).Days)
            .Select(n => new RoomDailyCostModel
            {
                Date = start.Date.AddDays(n),
                Rate = room.NightlyAvgRate!.Value,
                Tax = room.NightlyAvgTax!.Value,
                Fee = room.NightlyAvgFee!.Value,
                Request = request,
                Total = room.NightlyAvgRate!.Value + room.NightlyAvgTax!.Value + room.NightlyAvgFee!.Value + request
            })
            .ToList();
    }

    private static bool IsOpenToCode(RateRecord rate, SpecialCodeDetailsModel? code)
    {
        if (code?.SpecialCodeType is null or SpecialCodeTypeModel.General || string.IsNullOrWhiteSpace(code.SpecialCodeValue))
            return rate.SpecialCodeType is null;

        return rate.SpecialCodeType == code.SpecialCodeType && string.Equals(rate.SpecialCode, code.SpecialCodeValue.Trim(), StringComparison.OrdinalIgnoreCase);
    }

    private static RoomModel PricedRoom(HotelRecord hotel, RoomTypeRecord room, decimal price)
    {
        var tax = Math.Round(price * hotel.TaxPercent / 100m, 2);
        return new RoomModel
        {
            RmTypeId = room.RmTypeId,
            RoomType = room.RoomType,
            RmDscr = room.RmDscr,
            RoomImageUrls = room.RoomImageUrls,
            RoomOrder = room.RoomOrder,
            NightlyAvgRate = price,
            NightlyAvgTax = tax,
            NightlyAvgFee = hotel.ResortFeePerNight,
            NightlyAvgTotal = price + tax + hotel.ResortFeePerNight
        };
    }
}
