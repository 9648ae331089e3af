/*
 * Base class for pages that build their render trees by hand and share one error modal. A subclass
 * calls RenderErrorModal in its BuildRenderTree, and that render captures the Modal's reference.
 * After that, OnShowModalClick puts a message into the modal's body and opens it, and the modal's
 * OK button calls the virtual OnHideModalClick to close it. The modalTitle field is read each time
 * the modal renders, so a subclass can change it before it shows a message.
 */
using BlazorBootstrap;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace GalveBex.Components.Pages
{
    /// <summary>
    /// A page with LoginPage's error modal, that shows exceptions and the backend's messages.
    /// </summary>
    public abstract class ErrorModalPage : LayoutComponentBase
    {
        /// <summary>
        /// Static loading markup that subclasses add in place of their content until their data is
        /// ready.
        /// </summary>
        protected const string LoadingMarkup = "<div class=\"items-center justify-center\"><div class=\"lds-roller\"><div></div><div></div><div></div><div></div><div></div><div></div><div></div><div></div></div></div>";

        /// <summary>
        /// Assigned only by the reference capture in RenderErrorModal, so it stays null until that
        /// Modal has rendered once. Both OnShowModalClick and OnHideModalClick use this instance.
        /// </summary>
        private Modal? errorModal = default!;
        protected string modalTitle = "Error";

        /// <summary>
        /// Renders a form on a login card, as LoginPage does.
        /// </summary>
        protected void RenderFormCard(RenderTreeBuilder builder, object model, Func<Task> onValidSubmit, RenderFragment content)
        {
            // The sequence numbers are constants because this tree always has the same shape, and
            // Blazor's diff matches frames by these numbers.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "center-content");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "login-card");
            builder.OpenComponent<EditForm>(4);
            builder.AddComponentParameter(5, "Model", model);
            // The callback uses this component as its receiver, so Blazor re-renders the page
            // after the task from onValidSubmit completes.
            builder.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, onValidSubmit));
            builder.AddComponentParameter(7, "class", "justify-content-center p-12");
            // The EditContext argument is ignored, so each render hands EditForm the same fragment
            // that the caller built.
            builder.AddAttribute(8, "ChildContent", (RenderFragment<EditContext>)(context => content));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        protected void RenderErrorModal(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Modal>(0);
            builder.AddComponentParameter(1, "Title", modalTitle);
            builder.AddAttribute(2, "FooterTemplate", (RenderFragment)(footer =>
            {
                footer.OpenComponent<BlazorBootstrap.Button>(0);
                footer.AddComponentParameter(1, "Color", ButtonColor.Primary);
                footer.AddComponentParameter(2, "class", " btn login-page-main-button m-3");
                footer.AddComponentParameter(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnHideModalClick));
                footer.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, "OK")));
                footer.CloseComponent();
            }));
            // Captures the Modal instance after it renders, so the show and hide methods below can
            // call it directly.
            builder.AddComponentReferenceCapture(3, component => errorModal = (Modal)component);
            builder.CloseComponent();
        }

        /// <summary>
        /// OnShowModalClick: shows the modal dialog with the message.
        /// </summary>
        protected async Task OnShowModalClick(string eMsg)
        {
            try
            {
                // Sets the body directly on the captured instance. If the modal has not rendered
                // yet, errorModal is null, the exception ends in the empty catch, and no message
                // appears.
                errorModal.BodyTemplate = builder =>
                {
                    builder.AddContent(0, eMsg);
                };
                // Queues a re-render so the Modal receives the current modalTitle before it is
                // shown.
                StateHasChanged();
                await errorModal.ShowAsync();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// OnHideModalClick: hides the modal after the user has pressed its (OK) button.
        /// </summary>
        protected virtual void OnHideModalClick()
        {
            errorModal.HideAsync();
        }
    }
}
