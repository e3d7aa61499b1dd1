// Stand-in for ESS.WebAssembly.Utilities.Scripts' tracker, a plain version of an analytics
// service: it renders nothing, runs the page's PreRenderScript, adds the scripts to the page head
// when AddToHeader, and records each location it is told of in the page's data layer.
using ESS.WebAssembly.Utilities.Scripts.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace ESS.WebAssembly.Utilities.Scripts.Components;

public class ScriptsNavigationTracker : ComponentBase
{
    [Inject] private IJSRuntime JSRuntime { get; set; } = null!;

    [Parameter] public bool AddToHeader { get; set; }

    [Parameter] public List<ScriptModel>? ScriptModels { get; set; }

    [Parameter] public string? PreRenderScript { get; set; }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (!firstRender)
            return;

        if (!string.IsNullOrWhiteSpace(PreRenderScript))
        {
            await JSRuntime.InvokeVoidAsync("essTrackers.addScript", PreRenderScript, false);
        }

        if (AddToHeader)
        {
            foreach (var scriptModel in ScriptModels ?? new List<ScriptModel>())
            {
                await JSRuntime.InvokeVoidAsync("essTrackers.addScript", scriptModel.Script, true);
            }
        }
    }

    public async Task OnLocationChanged(string location)
    {
        await JSRuntime.InvokeVoidAsync("essTrackers.record", new { @event = "pageview", page = location });
    }
}
