/*
 * One date's availability marks: Closed, NoArrival and NoCncl flags plus MinDays; GetAvailableDays
 * returns these.
 */
namespace HotelReservation.Shared.RoomInformationModels;

public class DayAvailabilityModel
{
    public DateTime Date { get; set; }
    public bool Closed { get; set; }
    public bool NoArrival { get; set; }
    public bool NoCncl { get; set; }
    public int MinDays { get; set; }
}
