/*
 * Loads the hotel's analytics codes once when the component initializes and, only if some come
 * back, renders a navigation tracker that is given them. The hotel is read from the "Hotel" query
 * parameter of the current address. Pages whose path starts with an ignored prefix never fetch
 * codes, so nothing renders there. The private `loaded` flag joins the async initialization to the
 * render step.
 */
using TELVILIO.WebAssembly.Utilities.Analytics.Components;
using TELVILIO.WebAssembly.Utilities.Analytics.Models;
using HotelReservation.Shared.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.JSInterop;

namespace HotelReservation.Client.Pages.Components;

public class AnalyticsInit : ComponentBase
{
    private bool loaded = false;

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder)
    {
        // Stays false until codes are fetched, so the first render, and any page with no codes,
        // outputs nothing; Blazor renders again once OnInitializedAsync completes.
        if (loaded)
        {
            builder.OpenComponent<AnalyticsNavigationTracker>(0);
            builder.AddAttribute(1, "AnalyticsModels", AnalyticsModels);
            builder.CloseComponent();
        }
    }
    private List<AnalyticModel> AnalyticsModels { get; set; } = new();

    /// <summary>
    /// Path prefixes where analytics are skipped, matched case-insensitively, so "/ePay/confirm" is
    /// skipped too.
    /// </summary>
    private List<string> IgnorePages = new() { "/epay" };
    [Inject]
    private NavigationManager _navigationManager { get; set; } = null!;
    [Inject] private IHotelInformationService _hotelInformationService { get; set; } = null!;
    [Inject] private IJSRuntime _jsRuntime { get; set; } = null!;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        var locationUri = new UriBuilder(_navigationManager.Uri);
        // If IgnorePages were null, the `?? false` makes the whole test false and no codes load.
        if (!IgnorePages?.Any(i => locationUri?.Path?.ToLower()?.StartsWith(i.ToLower()) ?? false) ?? false)
        {
            var fullUri = _navigationManager.ToAbsoluteUri(_navigationManager.Uri);
            var queryParams = QueryHelpers.ParseQuery(fullUri.Query);
            queryParams.TryGetValue("Hotel", out var hotel);
            // A missing or non-numeric "Hotel" value, such as "?Hotel=abc", leaves the hotel at 1;
            // "?Hotel=7" gives 7.
            short hotelId = 1;
            if (short.TryParse(hotel, out var parsedValue))
            {
                hotelId = parsedValue;
            }
            var response = await _hotelInformationService.GetAnalyticCodes(new() { HotelId = hotelId });
            if (response?.Data?.Any() == true)
            {
                // Maps the shared analytics enum to the tracker library's enum; any value not
                // listed falls back to GTM.
                AnalyticTypeModel getTypeModel(Shared.HotelInformationModels.AnalyticTypeModel m)
                {
                    return m switch
                    {
                        Shared.HotelInformationModels.AnalyticTypeModel.GTM => AnalyticTypeModel.GTM,
                        Shared.HotelInformationModels.AnalyticTypeModel.GA => AnalyticTypeModel.GA,
                        Shared.HotelInformationModels.AnalyticTypeModel.Facebook => AnalyticTypeModel.Facebook,
                        _ => AnalyticTypeModel.GTM,
                    };
                }
                AnalyticsModels = response.Data.Select(a => new AnalyticModel()
                {
                    AnalyticId = a.Id,
                    AnalyticTypeModel = getTypeModel(a.AnalyticTypeModel)
                }).ToList();
                // Set only after AnalyticsModels is filled, so the tracker is never rendered with
                // an empty list.
                loaded = true;
            }
        }
    }
}
