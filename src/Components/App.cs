/*
 * Renders the whole HTML page the server returns for every mapped route: head metadata and base
 * href, a HeadOutlet, the Routes component and the Blazor script. Both components are interactive
 * on the server, so their markup arrives over the circuit rather than in the first response.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace GalveBex.Components
{
    /// <summary>
    /// The html document that hosts the components, in place of MAUI's BlazorWebView page.
    /// </summary>
    public class App : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<!DOCTYPE html>\r\n");
            builder.OpenElement(1, "html");
            builder.AddAttribute(2, "lang", "en");
            builder.OpenElement(3, "head");
            builder.AddMarkupContent(4, "<meta charset=\"utf-8\"><meta name=\"viewport\" content=\"width=device-width, initial-scale=1.0\"><base href=\"/\"><title>GalveBex</title>");
            builder.OpenComponent<HeadOutlet>(5);
            // Prerendering is off, so the head and body components render nothing in the initial
            // response and appear only after blazor.web.js connects.
            builder.AddComponentRenderMode(new InteractiveServerRenderMode(prerender: false));
            builder.CloseComponent();
            builder.CloseElement();
            builder.OpenElement(6, "body");
            builder.OpenComponent<Routes>(7);
            builder.AddComponentRenderMode(new InteractiveServerRenderMode(prerender: false));
            builder.CloseComponent();
            builder.AddMarkupContent(8, "<script src=\"_framework/blazor.web.js\"></script>");
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
