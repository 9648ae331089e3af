/*
 * Renders the fixed notice at /updatemobilepage telling the user that a newer app version is
 * required, followed by the version this device reports.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace GalveBex.Components.Pages
{
    [Route("/updatemobilepage")]
    public class UpdateMobilePage : LayoutComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "center-content");
            builder.AddMarkupContent(2, "<div class=\"eclipse-heading-wrapping\"><img src=\"/eclipseheader.jpg\" alt=\"Header Image\" class=\"header-image text-center eclipse-heading\"></div>\r\n    <h3 style=\"color: white\">Update Required</h3>");
            builder.OpenElement(3, "p");
            builder.AddAttribute(4, "style", "color: white");
            builder.AddContent(5, "A newer version of the app must be installed before it can be used. This device has version ");
            builder.AddContent(6, AppInfo.Current.Version.ToString());
            builder.AddContent(7, ".");
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
