/*
 * Lists the active trips in a grid and lets the user edit one trip's odometer readings and notes
 * in a modal. The first render shows LoadingMarkup. OnAfterRenderAsync then loads the trips once
 * through the injected service, converts the returned DataSet table into GENSRCH objects and
 * re-renders with the grid. A row click fetches that trip's OPSTRPMS record into selectedTrip and
 * opens tripModal, whose inputs write straight into selectedTrip. Save closes the modal and passes
 * selectedTrip to UpdateLocalOPSTRPMS, and any exception on these paths is shown in the inherited
 * error modal.
 */
using BlazorBootstrap;
using GalveBex.Data.Models.Operaitions.Maintenance;
using GalveBex.Data.Services.Operations;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Newtonsoft.Json;
using System.Data;
using System.Linq.Expressions;

namespace GalveBex.Components.Pages
{
    [Route("/loadtripspage")]
    public class LoadTripsPage : ErrorModalPage
    {
        [Inject] private IOPSP0120TService service { get; set; }

        private Modal tripModal = default!;
        /// <summary>
        /// Null until the first load finishes. The grid is rendered only when loadedTrips is true,
        /// so its DataProvider never sees a null list.
        /// </summary>
        private List<GENSRCH> trips;
        /// <summary>
        /// Starts as an empty record because tripModal is rendered from the first pass onward,
        /// before any row is clicked, and binds its title and inputs to these fields.
        /// </summary>
        private OPSTRPMS selectedTrip = new OPSTRPMS();
        private bool loadedTrips;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h3 style=\"color: white\">Process Trips</h3>");
            if (loadedTrips)
            {
                builder.OpenComponent<Grid<GENSRCH>>(1);
                builder.AddComponentParameter(2, "Class", "table table-hover table-bordered table-striped");
                // The whole list is already in memory, so ApplyTo does the grid's sorting and
                // paging locally, and paging makes no further service call.
                builder.AddComponentParameter(3, "DataProvider", (GridDataProviderDelegate<GENSRCH>)(request => Task.FromResult(request.ApplyTo(trips))));
                builder.AddComponentParameter(4, "Responsive", true);
                builder.AddComponentParameter(5, "AllowRowClick", true);
                builder.AddComponentParameter(6, "HeaderRowCssClass", "bg-eclipse-color text-white border-bottom-0 eclipse-color");
                // Row clicks go to OnRowClickTrip, with the clicked GENSRCH in args.Item.
                builder.AddComponentParameter(7, "OnRowClick", EventCallback.Factory.Create<GridRowEventArgs<GENSRCH>>(this, OnRowClickTrip));
                builder.AddComponentParameter(8, "PaginationItemsTextFormat", "");
                builder.AddAttribute(9, "ChildContent", (RenderFragment)(columns =>
                {
                    // Each column needs its own outer sequence (0 to 4) because RenderColumn
                    // reuses sequences 0 to 3 inside its region. PropertyName names the GENSRCH
                    // property the grid sorts by, while the lambda supplies the cell text.
                    RenderColumn(columns, 0, "Trip", "ID", trip => trip.ID);
                    RenderColumn(columns, 1, "Order Number", "OrderNumber", trip => trip.OrderNumber);
                    RenderColumn(columns, 2, "Customer", "Customer", trip => trip.Customer);
                    RenderColumn(columns, 3, "From", "FromSiteName", trip => trip.FromSiteName);
                    RenderColumn(columns, 4, "To", "ToSiteName", trip => trip.ToSiteName);
                }));
                builder.CloseComponent();
            }
            else
            {
                // Sequence 10 is distinct from the grid branch's numbers, so the diff never
                // matches the spinner against the grid's frames.
                builder.AddMarkupContent(10, LoadingMarkup);
            }

            // The modal is rendered on every pass and stays hidden until ShowAsync, so its
            // reference exists before the first row click.
            builder.OpenComponent<Modal>(11);
            builder.AddComponentParameter(12, "Title", "Trip " + selectedTrip.ID);
            builder.AddAttribute(13, "BodyTemplate", (RenderFragment)(body =>
            {
                body.AddMarkupContent(0, "<label for=\"startodo\">StartODO:</label>");
                // The setter writes each edit straight into selectedTrip, and the expression tells
                // InputNumber which member it edits.
                RenderOdoInput(body, 1, "startodo", selectedTrip.StartODO, value => selectedTrip.StartODO = value, () => selectedTrip.StartODO);
                body.AddMarkupContent(2, "<label for=\"endodo\">EndODO:</label>");
                RenderOdoInput(body, 3, "endodo", selectedTrip.EndODO, value => selectedTrip.EndODO = value, () => selectedTrip.EndODO);
                body.AddMarkupContent(4, "<label for=\"notes\">Notes:</label>");
                body.OpenComponent<InputText>(5);
                body.AddComponentParameter(6, "id", "notes");
                body.AddComponentParameter(7, "class", "form-control");
                body.AddComponentParameter(8, "Value", selectedTrip.Notes);
                body.AddComponentParameter(9, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { selectedTrip.Notes = value; }));
                body.AddComponentParameter(10, "ValueExpression", (Expression<Func<string>>)(() => selectedTrip.Notes));
                body.CloseComponent();
            }));
            builder.AddAttribute(14, "FooterTemplate", (RenderFragment)(footer =>
            {
                footer.OpenComponent<BlazorBootstrap.Button>(0);
                footer.AddComponentParameter(1, "Color", ButtonColor.Primary);
                footer.AddComponentParameter(2, "class", " btn login-page-main-button m-3");
                footer.AddComponentParameter(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveTrip));
                footer.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Save")));
                footer.CloseComponent();
                footer.OpenComponent<BlazorBootstrap.Button>(5);
                footer.AddComponentParameter(6, "Color", ButtonColor.Secondary);
                footer.AddComponentParameter(7, "class", " btn login-page-main-button m-3");
                // Cancel only hides the modal. Edits already written into selectedTrip stay there
                // until the next row click replaces the whole record.
                footer.AddComponentParameter(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => tripModal.HideAsync()));
                footer.AddAttribute(9, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Cancel")));
                footer.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(15, component => tripModal = (Modal)component);
            builder.CloseComponent();
            RenderErrorModal(builder);
        }

        /// <summary>
        /// Builds one GridColumn inside a region, so callers only need to keep their outer
        /// sequences distinct. The value function turns a row into its cell text, and each cell is
        /// a div with white text.
        /// </summary>
        private static void RenderColumn(RenderTreeBuilder builder, int sequence, string headerText, string propertyName, Func<GENSRCH, string> value)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridColumn<GENSRCH>>(0);
            builder.AddComponentParameter(1, "HeaderText", headerText);
            builder.AddComponentParameter(2, "PropertyName", propertyName);
            builder.AddAttribute(3, "ChildContent", (RenderFragment<GENSRCH>)(trip => cell =>
            {
                cell.OpenElement(0, "div");
                cell.AddAttribute(1, "style", "color: white");
                cell.AddContent(2, value(trip));
                cell.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Follows the same region pattern for a decimal InputNumber. The value parameter is the
        /// current value, setValue receives the edits, and valueExpression identifies the bound
        /// member.
        /// </summary>
        private void RenderOdoInput(RenderTreeBuilder builder, int sequence, string id, decimal value, Action<decimal> setValue, Expression<Func<decimal>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<InputNumber<decimal>>(0);
            builder.AddComponentParameter(1, "id", id);
            builder.AddComponentParameter(2, "class", "form-control");
            builder.AddComponentParameter(3, "Value", value);
            builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<decimal>(this, setValue));
            builder.AddComponentParameter(5, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Loads only on the first render. The StateHasChanged below causes another render and
        /// another call to this method, and that call skips the load.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            try
            {
                if (firstRender)
                {
                    DataSet activeTrips = await service.LoadAllActiveTrips();
                    // Newtonsoft writes a DataTable as an array of row objects keyed by column
                    // name, and these deserialize into GENSRCH by matching property names. If the
                    // DataSet has no GENSRCH table, the indexer gives null, which serializes to
                    // "null" and deserializes to null, so the list falls back to empty.
                    trips = JsonConvert.DeserializeObject<List<GENSRCH>>(JsonConvert.SerializeObject(activeTrips.Tables["GENSRCH"])) ?? new List<GENSRCH>();
                    // If the load throws, this line never runs, so the spinner stays and the error
                    // modal shows the message.
                    loadedTrips = true;
                    StateHasChanged();
                }
            }
            catch (Exception ex)
            {
                await OnShowModalClick(ex.Message.ToString());
            }
        }

        private async Task OnRowClickTrip(GridRowEventArgs<GENSRCH> args)
        {
            try
            {
                DataSet trip = await service.GetTrip(args.Item.ID);
                // Takes the first row of the OPSTRPMS table through the same JSON round trip. An
                // empty table makes [0] throw and a missing table leaves null to index; both cases
                // end in the catch with tripModal unopened.
                selectedTrip = JsonConvert.DeserializeObject<List<OPSTRPMS>>(JsonConvert.SerializeObject(trip.Tables["OPSTRPMS"]))[0];
                // Re-renders first so the modal's title and inputs show the new trip before it
                // opens.
                StateHasChanged();
                await tripModal.ShowAsync();
            }
            catch (Exception ex)
            {
                await OnShowModalClick(ex.Message.ToString());
            }
        }

        /// <summary>
        /// Records the trip's StartODO, EndODO and Notes on the device; Home's upload posts them.
        /// </summary>
        private async Task SaveTrip()
        {
            try
            {
                // The modal closes before the update. If UpdateLocalOPSTRPMS then throws, the
                // error modal appears over the list while selectedTrip still holds the edits.
                await tripModal.HideAsync();
                await service.UpdateLocalOPSTRPMS(selectedTrip);
            }
            catch (Exception ex)
            {
                await OnShowModalClick(ex.Message.ToString());
            }
        }
    }
}
