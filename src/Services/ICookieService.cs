/*
 * Gets a named cookie's value or sets one, with a day count.
 */
namespace HotelReservation.Client.Services;

public interface ICookieService
{
    Task<string?> GetValue(string name);
    Task SetValue(string name, string value, int days);
}
