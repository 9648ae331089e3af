/*
 * Device registration form. The model is created with Type MD and with a new 32-digit uppercase
 * hex GUID as DeviceID each time this page component is constructed. The user fills in the ID,
 * names, company, cell number and access type, and submitting sends the model to
 * AuthService.RegisterDevice. A successful call sets registered, retitles the inherited modal to
 * Information and shows the returned message; closing that modal then leads to /EclipseLogin
 * through the OnHideModalClick override. A thrown exception is shown in the modal instead and
 * leaves the user on the form.
 */
using GalveBex.Authentication;
using GalveBex.Data.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using System.Linq.Expressions;

namespace GalveBex.Components.Pages
{
    [Route("/registermobilepage")]
    public class RegisterMobilePage : ErrorModalPage
    {
        [Inject] private IAuthenticationService AuthService { get; set; } = null!;
        [Inject] private NavigationManager NavManager { get; set; }

        //The device ID is generated once on the device and kept once the device is registered
        private RegisterUserModel model = new RegisterUserModel { DeviceID = Guid.NewGuid().ToString("N").ToUpper(), Type = "MD" };
        /// <summary>
        /// Set only when RegisterDevice returns without throwing, whatever its message says.
        /// OnHideModalClick reads it to choose between staying on the form and going to the login
        /// page.
        /// </summary>
        private bool registered;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // No validator component is added to the form, so every press of Register counts as a
            // valid submit and runs ExecuteRegister, even with empty fields.
            RenderFormCard(builder, model, ExecuteRegister, form =>
            {
                form.AddMarkupContent(0, "<div class=\"eclipse-heading-wrapping\"><img src=\"/eclipseheader.jpg\" alt=\"Header Image\" class=\"header-image text-center eclipse-heading\"></div>\r\n                    <h3 style=\"color: white\">Register Device</h3>");
                form.OpenElement(1, "div");
                form.AddAttribute(2, "class", "grid grid-cols-2 gap-2 m-4");
                // Each field takes its own outer sequence (3 to 7) because RenderField reuses
                // sequences 0 to 13 inside its region.
                RenderField(form, 3, "User ID:", "userid", model.UserID, value => model.UserID = value, () => model.UserID);
                RenderField(form, 4, "First Name:", "firstname", model.Firstname, value => model.Firstname = value, () => model.Firstname);
                RenderField(form, 5, "Last Name:", "lastname", model.Lastname, value => model.Lastname = value, () => model.Lastname);
                RenderField(form, 6, "Company:", "company", model.CompanyName, value => model.CompanyName = value, () => model.CompanyName);
                RenderField(form, 7, "Cell Number:", "cellnumber", model.CellNumber, value => model.CellNumber = value, () => model.CellNumber);
                form.AddMarkupContent(8, "<div class=\"col-span-1 text-center\"><label for=\"type\" class style=\"color: white\">Access Type:</label></div>");
                form.OpenElement(9, "div");
                form.AddAttribute(10, "class", "col-span-1");
                form.OpenComponent<InputSelect<string>>(11);
                form.AddComponentParameter(12, "id", "type");
                form.AddComponentParameter(13, "class", "form-control");
                // model.Type starts as MD, so the select opens on Driver. The option values MD, MU
                // and MV are what gets stored in Type.
                form.AddComponentParameter(14, "Value", model.Type);
                form.AddComponentParameter(15, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { model.Type = value; }));
                form.AddComponentParameter(16, "ValueExpression", (Expression<Func<string>>)(() => model.Type));
                form.AddAttribute(17, "ChildContent", (RenderFragment)(options => options.AddMarkupContent(0, "<option value=\"MD\">Driver</option><option value=\"MU\">Office User</option><option value=\"MV\">Subcontractor</option>")));
                form.CloseComponent();
                form.CloseElement();
                form.CloseElement();
                // A plain HTML submit button inside EditForm's form element, so clicking it
                // triggers validation and then OnValidSubmit.
                form.AddMarkupContent(18, "<div class=\"text-center\"><button type=\"submit\" class=\"btn login-page-main-button m-3\">Register</button></div>");
            });
            RenderErrorModal(builder);
        }

        /// <summary>
        /// Renders one label cell and one InputText cell of the two-column grid. The label's for
        /// attribute matches the input's id.
        /// </summary>
        private void RenderField(RenderTreeBuilder builder, int sequence, string label, string id, string value, Action<string> setValue, Expression<Func<string>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-span-1 text-center");
            builder.OpenElement(2, "label");
            builder.AddAttribute(3, "for", id);
            builder.AddAttribute(4, "style", "color: white");
            builder.AddContent(5, label);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "col-span-1");
            builder.OpenComponent<InputText>(8);
            builder.AddComponentParameter(9, "id", id);
            builder.AddComponentParameter(10, "class", "form-control");
            builder.AddComponentParameter(11, "Value", value);
            builder.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddComponentParameter(13, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        private async Task ExecuteRegister()
        {
            try
            {
                string message = await AuthService.RegisterDevice(model);
                registered = true;
                // This title is kept for the rest of the page's lifetime. The StateHasChanged
                // inside OnShowModalClick passes it to the modal before the message is shown.
                modalTitle = "Information";
                await OnShowModalClick(message);
            }
            catch (Exception ex)
            {
                await OnShowModalClick(ex.Message.ToString());
            }
        }

        /// <summary>
        /// Called by the modal's OK button, which the base class wires to this virtual method. The
        /// base call hides the modal in both cases.
        /// </summary>
        protected override void OnHideModalClick()
        {
            base.OnHideModalClick();
            if (registered)
            {
                // Navigates only after a successful registration. forceLoad false keeps this a
                // client-side route change.
                NavManager.NavigateTo("/EclipseLogin", forceLoad: false, replace: false);
            }
        }
    }
}
