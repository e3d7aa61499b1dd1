// Stand-in for the hotel booking API server: an availability rule that holds on any date, on a
// weekday or on the day that many days from today.
namespace HotelReservation.Server.Data;

public class RuleRecord
{
    public DayOfWeek? Weekday { get; set; }
    public int? DaysFromToday { get; set; }
    public bool Closed { get; set; }
    public bool NoArrival { get; set; }
    public bool NoCncl { get; set; }
    public int MinDays { get; set; }
}
