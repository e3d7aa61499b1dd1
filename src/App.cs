/*
 * Builds the root render tree by hand: a Router reads the routes of this assembly, renders a
 * matched page through RouteView, and otherwise writes a single alert paragraph.
 */
using HotelReservation.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;

namespace HotelReservation.Client;

/// <summary>
/// The root component: routes the address to a page of this assembly inside MainLayout.
/// </summary>
public class App : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Router>(0);
        builder.AddAttribute(1, "AppAssembly", typeof(App).Assembly);
        // Found is a template over RouteData, so each match builds a fresh RouteView.
        builder.AddAttribute(2, "Found", (RenderFragment<RouteData>)(routeData => foundBuilder =>
        {
            foundBuilder.OpenComponent<RouteView>(3);
            foundBuilder.AddAttribute(4, "RouteData", routeData);
            // MainLayout applies only to pages that declare no layout of their own.
            foundBuilder.AddAttribute(5, "DefaultLayout", typeof(MainLayout));
            foundBuilder.CloseComponent();
        }));
        builder.AddAttribute(6, "NotFound", (RenderFragment)(notFoundBuilder =>
        {
            notFoundBuilder.AddMarkupContent(7, "<p role=\"alert\">Sorry, there's nothing at this address.</p>");
        }));
        builder.CloseComponent();
    }
}
