/*
 * Routes requests to the component whose Route attribute matches the path, renders it inside
 * MainLayout, and shows an alert paragraph when nothing matches.
 */
using GalveBex.Components.Layout;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;

namespace GalveBex.Components
{
    public class Routes : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Router>(0);
            // The Router only finds pages in Program's assembly, so a page such as
            // UpdateMobilePage must be compiled into it to be reachable.
            builder.AddComponentParameter(1, "AppAssembly", typeof(Program).Assembly);
            builder.AddComponentParameter(2, "Found", (RenderFragment<Microsoft.AspNetCore.Components.RouteData>)(routeData => found =>
            {
                found.OpenComponent<RouteView>(0);
                found.AddComponentParameter(1, "RouteData", routeData);
                // Used only when the page declares no layout of its own.
                found.AddComponentParameter(2, "DefaultLayout", typeof(MainLayout));
                found.CloseComponent();
            }));
            builder.AddComponentParameter(3, "NotFound", (RenderFragment)(notFound => notFound.AddMarkupContent(0, "<p role=\"alert\">Sorry, there's nothing at this address.</p>")));
            builder.CloseComponent();
        }
    }
}
