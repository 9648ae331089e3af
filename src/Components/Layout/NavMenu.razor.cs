/*
 * Renders the sidebar: a title bar showing the current section name, a checkbox toggler, and three
 * NavLinks for Home, Process Trips and Truck Allocation. Clicking a link both navigates by its
 * href and calls OnMenuItemClick with that link's number. That method maps the number to a title
 * in selectedMenuText, which the title bar reads on the next render. OnInitializedAsync sets the
 * Home title, so the bar has text before the first render.
 */
using System.Reflection.Metadata;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;

namespace GalveBex.Components.Layout
{
    public class NavMenu : ComponentBase
    {
        /// <summary>
        /// Title bar text; it is set at initialisation and on each recognised menu click, and kept
        /// as is for any other number.
        /// </summary>
        private string selectedMenuText { get; set; }

        /// <summary>
        /// Each menu entry is a nav-item div wrapping a NavLink whose icon and label come from a
        /// RenderFragment. Sequence numbers rise in call order and must stay fixed per call site
        /// for render diffing.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The style block targets body, so while the menu is in the DOM it sets the background
            // of the whole page, not only the sidebar.
            builder.AddMarkupContent(0, "<style b-h4laocmczu>\r\n    body {\r\n        background-color: #044180; /* Page Background Color */\r\n    }\r\n</style>\r\n\r\n");
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "eclipse-color");
            builder.AddAttribute(3, "b-h4laocmczu");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "navbar-brand top-row eclipse-color justify-content-center");
            builder.AddAttribute(6, "style", "color: white; font-size: 30px; font-weight: bold");
            builder.AddAttribute(7, "b-h4laocmczu");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "justify-content-center");
            builder.AddAttribute(10, "b-h4laocmczu");
            // Shows selectedMenuText as of the latest render; it changes on screen only after a
            // re-render that follows OnMenuItemClick.
            builder.AddContent(11, selectedMenuText);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            // Plain checkbox used as the collapse toggler; its checked state lives in the DOM and
            // in no component field.
            builder.AddMarkupContent(12, "\r\n\r\n<input type=\"checkbox\" title=\"Navigation menu\" class=\"navbar-toggler\" b-h4laocmczu>\r\n\r\n");
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "nav-scrollable navbar navbar-dark eclipse-color");
            // A JavaScript string, not a Blazor event: any click inside the scrollable area clicks
            // the toggler checkbox and flips its checked state, so choosing a link also toggles
            // the menu.
            builder.AddAttribute(15, "onclick", "document.querySelector('.navbar-toggler').click()");
            builder.AddAttribute(16, "b-h4laocmczu");
            builder.OpenElement(17, "nav");
            builder.AddAttribute(18, "class", "flex-column");
            builder.AddAttribute(19, "b-h4laocmczu");

            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "nav-item px-3");
            builder.AddAttribute(22, "b-h4laocmczu");
            builder.OpenComponent<NavLink>(23);
            builder.AddComponentParameter(24, "class", "nav-link");
            builder.AddComponentParameter(25, "href", "");
            // NavLinkMatch.All marks Home active only on an exact URL match; the other links use
            // the default prefix match.
            builder.AddComponentParameter(26, "Match", NavLinkMatch.All);
            // NavLink passes unmatched parameters such as onclick on to its anchor, so one click
            // both navigates and calls OnMenuItemClick(1).
            builder.AddComponentParameter(27, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnMenuItemClick(1)));
            builder.AddAttribute(28, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.AddMarkupContent(29, "<span class=\"bi bi-house-door-fill-nav-menu\" aria-hidden=\"true\" b-h4laocmczu></span> Home\r\n            ");
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(30, "\r\n        ");

            builder.OpenElement(31, "div");
            builder.AddAttribute(32, "class", "nav-item px-3");
            builder.AddAttribute(33, "b-h4laocmczu");
            builder.OpenComponent<NavLink>(34);
            builder.AddComponentParameter(35, "class", "nav-link");
            builder.AddComponentParameter(36, "href", "loadtripspage");
            // The 2 must match the Process Trips branch in OnMenuItemClick; changing one without
            // the other puts the wrong title in the bar.
            builder.AddComponentParameter(37, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnMenuItemClick(2)));
            builder.AddAttribute(38, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.AddMarkupContent(39, "<span class=\"bi bi-list-nested-nav-menu\" aria-hidden=\"true\" b-h4laocmczu></span> Process Trips\r\n            ");
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(40, "\r\n        ");

            builder.OpenElement(41, "div");
            builder.AddAttribute(42, "class", "nav-item px-3");
            builder.AddAttribute(43, "b-h4laocmczu");
            builder.OpenComponent<NavLink>(44);
            builder.AddComponentParameter(45, "class", "nav-link");
            builder.AddComponentParameter(46, "href", "truckallocationpage");
            // The 3 pairs with the Truck Allocation branch in OnMenuItemClick, as the 2 does
            // above.
            builder.AddComponentParameter(47, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnMenuItemClick(3)));
            builder.AddAttribute(48, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.AddMarkupContent(49, "<span class=\"bi bi-list-nested-nav-menu\" aria-hidden=\"true\" b-h4laocmczu></span> Truck Allocation\r\n            ");
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {
            try
            {
                // Same text as the menuNum 1 branch, so the bar shows the Home title before any
                // click.
                selectedMenuText = "Contoso Logistics";
            }
            catch(Exception ex)
            { }
        }

        /// <summary>
        /// Update page toolbar title according to selected menu item
        /// </summary>
        /// <param name="menuNum"></param>
        /// <returns></returns>
        public async Task OnMenuItemClick(int menuNum)
        {
            try
            {
                // Maps the link number to a title, e.g. 3 gives Truck Allocation; any other number
                // keeps the previous title. The call runs through an EventCallback bound to this
                // component, so a re-render follows and the bar shows the new text.
                if (menuNum == 1)
                    selectedMenuText = "Contoso Logistics";
                else if (menuNum == 2)
                    selectedMenuText = "Process Trips";
                else if (menuNum == 3)
                    selectedMenuText = "Truck Allocation";
            }
            catch (Exception ex)
            { }
        }
    }
}
