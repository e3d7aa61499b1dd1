using Microsoft.JSInterop;

namespace HotelReservation.Client.Services;

/// <summary>
/// Reads and writes browser cookies through the getCookie and setCookie functions of app.js.
/// </summary>
public class CookieService : ICookieService
{
    private readonly IJSRuntime _jsRuntime;

    public CookieService(IJSRuntime jsRuntime)
    {
        _jsRuntime = jsRuntime;
    }

    public async Task<string?> GetValue(string name)
        => await _jsRuntime.InvokeAsync<string?>("getCookie", name);

    public async Task SetValue(string name, string value, int days)
        => await _jsRuntime.InvokeVoidAsync("setCookie", name, value, days);
}
