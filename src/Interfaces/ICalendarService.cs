/*
 * Lays a month out as nested lists of grid cells from a month, a start date, an optional end date
 * and per-day availability.
 */
using HotelReservation.Client.Models;
using HotelReservation.Shared.RoomInformationModels;

namespace HotelReservation.Client.Interfaces;

public interface ICalendarService
{
    List<List<DayOfWeekInCalendarModel>> GetDayOfWeekInCalendars(DateOnly calendarMonthYear, DateOnly startDate, DateOnly? endDate, List<DayAvailabilityModel> dayAvailabilityModels);
}
