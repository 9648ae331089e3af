/*
 * Form for a new PIN: the InputText writes into pin, and submitting sends pin to
 * AuthService.ResetMobiPin. An answer of exactly "200" navigates to the root route. Any other
 * answer string, or the message of a thrown exception, is shown in the inherited error modal.
 */
using GalveBex.Authentication;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using System.Linq.Expressions;

namespace GalveBex.Components.Pages
{
    [Route("/resetpasswordpage")]
    public class ResetPasswordPage : ErrorModalPage
    {
        [Inject] private IAuthenticationService AuthService { get; set; } = null!;
        [Inject] private NavigationManager NavManager { get; set; }

        /// <summary>
        /// Starts empty and is sent exactly as typed. Nothing here checks the five-digit length
        /// named in the label.
        /// </summary>
        private string pin = "";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The page itself serves as the EditForm model because its only field is pin. With no
            // validator added, every submit reaches ExecuteReset.
            RenderFormCard(builder, this, ExecuteReset, form =>
            {
                form.AddMarkupContent(0, "<div class=\"eclipse-heading-wrapping\"><img src=\"/eclipseheader.jpg\" alt=\"Header Image\" class=\"header-image text-center eclipse-heading\"></div>\r\n                    <h3 style=\"color: white\">Reset PIN</h3>\r\n                    <div class=\"col-span-1 text-center\"><label for=\"newpin\" class style=\"color: white\">New five digit PIN:</label></div>");
                form.OpenComponent<InputText>(1);
                // type, id, class and inputmode are not InputText parameters, so they pass through
                // as attributes of the input element. The result is a masked field with a numeric
                // keyboard hint.
                form.AddComponentParameter(2, "type", "password");
                form.AddComponentParameter(3, "id", "newpin");
                form.AddComponentParameter(4, "class", "form-control");
                form.AddComponentParameter(5, "inputmode", "numeric");
                form.AddComponentParameter(6, "Value", pin);
                form.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { pin = value; }));
                form.AddComponentParameter(8, "ValueExpression", (Expression<Func<string>>)(() => pin));
                form.CloseComponent();
                form.AddMarkupContent(9, "<div class=\"text-center\"><button type=\"submit\" class=\"btn login-page-main-button m-3\">Save PIN</button></div>");
            });
            RenderErrorModal(builder);
        }

        private async Task ExecuteReset()
        {
            try
            {
                string answer = await AuthService.ResetMobiPin(pin);
                // The answer serves as both status and message, and only the exact string 200
                // counts as success.
                if (answer == "200")
                {
                    NavManager.NavigateTo("/", forceLoad: false, replace: false);
                }
                else
                {
                    await OnShowModalClick(answer);
                }
            }
            catch (Exception ex)
            {
                await OnShowModalClick(ex.Message.ToString());
            }
        }
    }
}
