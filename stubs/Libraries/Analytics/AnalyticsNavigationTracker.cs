// Stand-in for TELVILIO.WebAssembly.Utilities.Analytics' tracker, a plain version of an analytics
// service: it renders nothing and records every navigation, for each of its models, in the page's
// data layer.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.JSInterop;
using TELVILIO.WebAssembly.Utilities.Analytics.Models;

namespace TELVILIO.WebAssembly.Utilities.Analytics.Components;

public class AnalyticsNavigationTracker : ComponentBase, IDisposable
{
    [Inject] private IJSRuntime JSRuntime { get; set; } = null!;

    [Inject] private NavigationManager NavigationManager { get; set; } = null!;

    [Parameter] public List<AnalyticModel>? AnalyticsModels { get; set; }

    protected override void OnInitialized()
        => NavigationManager.LocationChanged += LocationChanged;

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            await Record(NavigationManager.Uri);
        }
    }

    private async void LocationChanged(object? sender, LocationChangedEventArgs e)
        => await Record(e.Location);

    private async Task Record(string location)
    {
        foreach (var analyticModel in AnalyticsModels ?? new List<AnalyticModel>())
        {
            await JSRuntime.InvokeVoidAsync("essTrackers.record", new { @event = "pageview", page = location, analyticId = analyticModel.AnalyticId, type = analyticModel.AnalyticTypeModel.ToString() });
        }
    }

    public void Dispose()
        => NavigationManager.LocationChanged -= LocationChanged;
}
