/*
 * Lays out each page as a sidebar holding NavMenu beside a main article into which the routed
 * page's Body is rendered. The component also keeps a nav-collapse flag, a string list that
 * initialisation sets to empty, and a BlazorBootstrap grid data provider that applies each grid
 * request to an in-memory list of COSTC rows.
 */
using System.Threading.Tasks.Sources;
using BlazorBootstrap;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Text.Json;
using System;
using Microsoft.JSInterop;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components.Authorization;
using System.Security.Cryptography;
using GalveBex.Data;
using GalveBex.Components;
using System.Timers;

namespace GalveBex.Components.Layout
{
    public class MainLayout : LayoutComponentBase
    {
        public class COSTC
        {
            string ID { get; set; }
            string Name { get; set; }
            string Type { get; set; }
        }

        Grid<string> grid;

        bool collapseNavMenu;

        List<string> ccList;

        string[] testccList;

        /// <summary>
        /// Open and Close calls pair in reverse order (page div, sidebar div, main, article), and
        /// each call keeps a fixed, rising sequence number so the renderer can diff one render
        /// against the next.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "page");
            builder.AddAttribute(2, "b-xrqs35iksv");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "sidebar eclipse-color");
            builder.AddAttribute(5, "b-xrqs35iksv");
            builder.OpenComponent<NavMenu>(6);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(7, "\r\n\r\n    ");
            builder.OpenElement(8, "main");
            builder.AddAttribute(9, "b-xrqs35iksv");
            builder.OpenElement(10, "article");
            builder.AddAttribute(11, "class", "content px-4");
            builder.AddAttribute(12, "b-xrqs35iksv");
            builder.AddContent(13, Body);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {
            try
            {
                // Starts the list empty rather than null, so code that reads ccList after
                // initialisation gets an empty list.
                ccList = new List<string>();
            }
            catch (Exception ex)
            {

            }
        }

        private async Task ToggleNavMenuDisplay(bool collapse)
        {
            collapseNavMenu = collapse;
            // The caller resumes only after the 100 ms delay that follows setting the flag.
            await Task.Delay(100);
        }

        async Task<GridDataProviderResult<COSTC>> CostCentreDataProvider(GridDataProviderRequest<COSTC> request)
        {
            try
            {
                List<COSTC> _costcs = new List<COSTC>();

                // ApplyTo works on the in-memory list; with the empty list here, the grid receives
                // no rows and a total of 0.
                return await Task.FromResult(request.ApplyTo(_costcs));
            }
            catch (Exception)
            {
                // Any failure yields null instead of a result, so the grid gets no data object.
                return null;
            }
        }

        private async Task SetCostCentreList()
        {
            try
            {
            }
            catch (Exception ex)
            {
            }
        }
    }
}
