/*
 * Shows the loading spinner, then after the first render calls service.DeleteDriverDetail and
 * navigates to the root route. If the call throws, the spinner stays and the exception's message
 * appears in the inherited error modal.
 */
using GalveBex.Data.Services.Operations;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace GalveBex.Components.Pages
{
    [Route("/truckallocationpage")]
    public class TruckAllocationPage : ErrorModalPage
    {
        [Inject] private IOPSP0120TService service { get; set; }
        [Inject] private NavigationManager NavManager { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, LoadingMarkup);
            RenderErrorModal(builder);
        }

        /// <summary>
        /// Clears the day's driver/truck allocation, so that Home asks for a truck again.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            try
            {
                if (firstRender)
                {
                    await service.DeleteDriverDetail();
                    // Navigation happens only after the deletion completes without throwing.
                    NavManager.NavigateTo("/", forceLoad: false, replace: false);
                }
            }
            catch (Exception ex)
            {
                await OnShowModalClick(ex.Message.ToString());
            }
        }
    }
}
