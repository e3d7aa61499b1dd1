/*
 * Renders the routed Body, then the overlay only while SpinnerService.IsShown is true, then
 * AnalyticsInit. Initialization subscribes to SpinnerService.OnChange before any await, so spinner
 * changes during the GetWebSetup call already re-render, and Dispose removes that handler. When
 * GetWebSetup fails, nothing is stored and WebLayoutSetupModel stays as it was.
 */
using HotelReservation.Client.Pages.Components;
using HotelReservation.Client.Services;
using HotelReservation.Shared.HotelInformationModels;
using HotelReservation.Shared.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.WebUtilities;

namespace HotelReservation.Shared;

/// <summary>
/// The page, the spinner overlay while SpinnerService shows it, and the analytics tracker. On
/// start it keeps the address's Key and loads the hotel's web setup into AppDataService.
/// </summary>
public class MainLayout : LayoutComponentBase, IDisposable
{
    [Inject] private SpinnerService _spinnerService { get; set; } = null!;
    [Inject] private AppDataService _appDataService { get; set; } = null!;
    [Inject] private IHotelInformationService _hotelInformationService { get; set; } = null!;
    [Inject] private NavigationManager NavManager { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddContent(0, Body);

        if (_spinnerService.IsShown)
        {
            // Sequence numbers stay fixed whether or not the overlay is emitted, so the renderer's
            // diff still matches AnalyticsInit at 2 when the spinner comes and goes.
            builder.AddMarkupContent(1, "<div class=\"spinner_overlay\" id=\"spinner\"><div class=\"spinner_wheel\"></div></div>");
        }

        builder.OpenComponent<AnalyticsInit>(2);
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        _spinnerService.OnChange += SpinnerChanged;

        var uri = NavManager.ToAbsoluteUri(NavManager.Uri);
        var queryStrings = QueryHelpers.ParseQuery(uri.Query);
        // Hotel 1 is used when Hotel is absent or not a short, e.g. ?Hotel=abc or ?Hotel=40000,
        // which exceeds 32767.
        short hotelId = 1;
        if (queryStrings.TryGetValue("Hotel", out var hotel) && short.TryParse(hotel, out var parsedHotelId))
        {
            hotelId = parsedHotelId;
        }
        // Without a Key query value, whatever AppDataService.Key already held is what gets sent.
        if (queryStrings.TryGetValue("Key", out var key))
        {
            _appDataService.Key = key;
        }

        var response = await _hotelInformationService.GetWebSetup(new GetWebSetupModel { HotelId = hotelId, Key = _appDataService.Key });
        if (response.Success)
        {
            _appDataService.WebLayoutSetupModel = response.Data;
        }
    }

    private void SpinnerChanged()
        => InvokeAsync(StateHasChanged);

    public void Dispose()
        => _spinnerService.OnChange -= SpinnerChanged;
}
