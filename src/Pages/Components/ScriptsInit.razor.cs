/*
 * Loads the analytics scripts for the current hotel and renders a ScriptsNavigationTracker with
 * them once they are ready. OnInitializedAsync fetches the script models, unless a debugger is
 * attached, and only then sets IsInitialized so that BuildRenderTree emits the tracker.
 * GetScriptModels reads the "Hotel" query value and calls GetAnalytics. It maps the results,
 * merges in a fixed Tag Manager script and caches the list in AppDataService, so later instances
 * reuse it. ExecuteScript forwards a location to the captured tracker.
 */
using HotelReservation.Shared.Attributes;
using ESS.WebAssembly.Utilities.Scripts.Components;
using ESS.WebAssembly.Utilities.Scripts.Models;
using HotelReservation.Client.Services;
using HotelReservation.Shared.HotelInformationModels;
using HotelReservation.Shared.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.JSInterop;
using EssScriptTypeModel = ESS.WebAssembly.Utilities.Scripts.Models.ScriptTypeModel;
using HotelScriptTypeModel = HotelReservation.Shared.HotelInformationModels.ScriptTypeModel;

namespace HotelReservation.Client.Pages.Components
{
    public class ScriptsInit : ComponentBase
    {
        [Parameter]
        public string? PreRenderScript { get; set; }

        /// <summary>
        /// Stays false when a debugger is attached, so nothing is rendered and ExecuteScript has no
        /// tracker to call.
        /// </summary>
        private bool IsInitialized = false;


        /// <summary>
        /// Set by the reference capture in BuildRenderTree, so it stays null until the first render
        /// after initialization.
        /// </summary>
        private ScriptsNavigationTracker? ScriptsNavigationTracker;
        /// <summary>
        /// True only when this instance loaded the models itself because the AppDataService cache
        /// was empty; it is passed to the tracker as its AddToHeader parameter.
        /// </summary>
        private bool AddToHeader = false;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Blazor renders again after OnInitializedAsync completes, and that later render emits
            // the tracker.
            if (!IsInitialized)
                return;

            builder.OpenComponent<ScriptsNavigationTracker>(0);
            builder.AddAttribute(1, "AddToHeader", AddToHeader);
            builder.AddAttribute(2, "ScriptModels", ScriptModels);
            builder.AddAttribute(3, "PreRenderScript", PreRenderScript);
            builder.AddComponentReferenceCapture(4, component => ScriptsNavigationTracker = (ScriptsNavigationTracker)component);
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
                //no need to track in debugging mode so don't get the models
                return;
            }

            // GetScriptModels also assigns this field internally; this line then replaces it with
            // the list the method returns.
            ScriptModels = await GetScriptModels();
            IsInitialized = true;
        }

        List<ScriptModel>? ScriptModels;
        private async Task<List<ScriptModel>?> GetScriptModels()
        {
            // A null cache means no earlier instance stored models, so the service is called;
            // otherwise a copy of the cached list is returned.
            if (_appDataService.ScriptModels == null)
            {
                AddToHeader = true;

                var uri = _navigationManager.ToAbsoluteUri(_navigationManager.Uri);
                var queryStrings = QueryHelpers.ParseQuery(uri.Query);
                queryStrings.TryGetValue("Hotel", out Microsoft.Extensions.Primitives.StringValues hotelIdQueryString);
                // Hotel 1 is used when the query value is missing or does not parse as a short.
                // For example, "?Hotel=12" gives 12, while "?Hotel=abc" or "?Hotel=40000" gives 1.
                short hotelInformationId = 1;
                if (short.TryParse(hotelIdQueryString, out short parsedHotelId))
                {
                    hotelInformationId = parsedHotelId;
                }
                var result = await _hotelInformationService.GetAnalytics(new GetAnalyticsModel { HotelId = hotelInformationId });
                // When the result or its data is null or empty, only the fixed script is returned.
                // It is not cached, so the next instance calls the service again.
                if (result?.Data?.Any() == true)
                {
                    // Any type other than GoogleTagManager, including null, is mapped to
                    // GoogleAnalytics.
                    Func<HotelScriptTypeModel?, EssScriptTypeModel> getTypeModel = (m) =>
                    {
                        if (m == HotelScriptTypeModel.GoogleTagManager)
                        {
                            return EssScriptTypeModel.GoogleTagManager;
                        }
                        return EssScriptTypeModel.GoogleAnalytics;
                    };
                    ScriptModels = result?.Data?.Select(s => new ScriptModel() { Location = s?.ScriptTypeModel?.GetStringValue() ?? "", ScriptTypeModel = getTypeModel(s?.ScriptTypeModel), Script = s?.Script ?? "" }).ToList();
                    // Only the first Tag Manager entry receives the fixed script; if there is
                    // none, the fixed script is added as its own entry.
                    var googleManagerScript = ScriptModels?.FirstOrDefault(m => m.ScriptTypeModel == EssScriptTypeModel.GoogleTagManager);
                    if (googleManagerScript != null)
                    {
                        googleManagerScript.Script += GetESSGoogleTagManagerScript().Script;
                    }
                    else
                    {
                        ScriptModels?.Add(GetESSGoogleTagManagerScript());
                    }
                    _appDataService.ScriptModels = ScriptModels;
                    // ToList returns a new list, but its items are the same objects held in the
                    // cache.
                    return _appDataService?.ScriptModels?.ToList();
                }
                return new List<ScriptModel> { GetESSGoogleTagManagerScript() };
            }
            return _appDataService?.ScriptModels?.ToList();
        }
        private ScriptModel GetESSGoogleTagManagerScript()
        {
            return new ScriptModel
            {
                Location = HotelScriptTypeModel.GoogleTagManager.GetStringValue() ?? "",
                ScriptTypeModel = EssScriptTypeModel.GoogleTagManager,
                Script = "(function(w,d,s,l,i){w[l]=w[l]||[];w[l].push({'gtm.start':new Date().getTime(),event:'gtm.js'});var f=d.getElementsByTagName(s)[0],"
                + "  j=d.createElement(s),dl=l!='dataLayer'?'&l='+l:'';j.async=true;j.src='https://www.googletagmanager.com/gtm.js?id='+i+dl;f.parentNode.insertBefore(j,f);"
                + "  })(window,document,'script','essdataLayer','GTM-XXXXXXX');"
            };
        }
        [Inject]
        private AppDataService _appDataService { get; set; } = null!;

        [Inject]
        private NavigationManager _navigationManager { get; set; } = null!;
        [Inject]
        private IHotelInformationService _hotelInformationService { get; set; } = null!;
        [Inject]
        private IJSRuntime _jsRuntime { get; set; } = null!;

        /// <summary>
        /// Does nothing until the tracker has rendered and its reference has been captured.
        /// </summary>
        public async void ExecuteScript(string location)
        {
            if (ScriptsNavigationTracker != null)
            {
                await ScriptsNavigationTracker.OnLocationChanged(location);
            }
        }
    }
}
