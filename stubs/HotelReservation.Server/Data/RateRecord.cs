// Stand-in for the hotel booking API server: one rate of a hotel, with its nightly price a room
// type. A rate with a special code type and code is open only to that code.
using HotelReservation.Shared.RoomInformationModels;

namespace HotelReservation.Server.Data;

public class RateRecord
{
    public string RateId { get; set; } = "";
    public string RateType { get; set; } = "";
    public string RateDscr { get; set; } = "";
    public bool IsDefaultRate { get; set; }
    public bool IsValueAdd { get; set; }
    public SpecialCodeTypeModel? SpecialCodeType { get; set; }
    public string? SpecialCode { get; set; }
    public Dictionary<int, decimal> NightlyPrices { get; set; } = new();
}
