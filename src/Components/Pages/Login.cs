/*
 * Renders a login form as a Blazor component built by hand through RenderTreeBuilder: an EditForm
 * bound to one AuthenticationUserModel, with user ID and password InputText fields and a submit
 * button. On valid submit, ExecuteLogin passes the model to the injected authentication service. A
 * non-null result navigates to /testPage, while a null result or an exception sets error text and
 * a flag that the next render shows as a danger alert. The model, the flag and the text are fields
 * shared by the render and submit paths.
 */
namespace GalveBex.Components.Pages;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using GalveBex.Data.Models;
using GalveBex.Authentication;
public class Login : ComponentBase {
    [Inject]
    private IAuthenticationService AuthService { get; set; }

    [Inject]
    private NavigationManager NavManager { get; set; }

    /// <summary>
    /// The same instance is the form's Model and is written by the inputs' ValueChanged callbacks,
    /// so ExecuteLogin sends whatever was last typed.
    /// </summary>
    private AuthenticationUserModel model = new AuthenticationUserModel();
    private bool showAuthenticationError = false;
    private string authenticationErrorText = "";

    /// <summary>
    /// Sequence numbers are fixed literals so the renderer can diff frames between renders;
    /// renumbering or reusing them across branches can make it rebuild or mismatch elements.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder) {
        builder.OpenComponent<EditForm>(0);
        builder.AddComponentParameter(1, "Model", model);
        builder.AddComponentParameter(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, ExecuteLogin));
        builder.AddComponentParameter(3, "class", "form-row");
        // The EditContext argument is unused; the fragment reads the component's fields directly,
        // so each render reflects their current values.
        builder.AddAttribute(4, "ChildContent", (RenderFragment<EditContext>)(context => content => {
            content.OpenElement(5, "div");
            content.AddAttribute(6, "class", "row");

            content.OpenElement(7, "div");
            content.AddAttribute(8, "class", "col-auto");
            content.OpenComponent<InputText>(9);
            content.AddComponentParameter(10, "id", "userid");
            content.AddComponentParameter(11, "class", "form-control");
            content.AddComponentParameter(12, "placeholder", "UserID");
            content.AddComponentParameter(13, "Value", model.UserID);
            content.AddComponentParameter(14, "ValueChanged", EventCallback.Factory.Create<string>(this, value => model.UserID = value));
            // InputText needs ValueExpression to identify the bound field for validation state and
            // throws without it.
            content.AddComponentParameter(15, "ValueExpression", (Expression<Func<string>>)(() => model.UserID));
            content.CloseComponent();
            content.CloseElement();
            content.AddMarkupContent(16, "\r\n\r\n        ");

            content.OpenElement(17, "div");
            content.AddAttribute(18, "class", "col-auto");
            content.OpenComponent<InputText>(19);
            content.AddComponentParameter(20, "type", "password");
            content.AddComponentParameter(21, "id", "password");
            content.AddComponentParameter(22, "class", "form-control");
            content.AddComponentParameter(23, "placeholder", "Password");
            content.AddComponentParameter(24, "Value", model.Password);
            content.AddComponentParameter(25, "ValueChanged", EventCallback.Factory.Create<string>(this, value => model.Password = value));
            content.AddComponentParameter(26, "ValueExpression", (Expression<Func<string>>)(() => model.Password));
            content.CloseComponent();
            content.CloseElement();
            content.AddMarkupContent(27, "\r\n\r\n        ");

            content.AddMarkupContent(28, "<div class=\"col-auto\"><button type=\"submit\" class=\"btn login-page-main-button m-3\">Login</button></div>");
            // Closes the row div opened at sequence 5, so the alert renders after the row rather
            // than inside it.
            content.CloseElement();
            if (showAuthenticationError) {
                content.OpenElement(29, "div");
                content.AddAttribute(30, "class", "alert alert-danger");
                content.AddContent(31, authenticationErrorText);
                content.CloseElement();
            }
        }));
        builder.CloseComponent();
    }

    private async Task ExecuteLogin() {
        // Cleared before the await so an alert from an earlier failure is hidden while the new
        // attempt runs.
        showAuthenticationError = false;
        try {
            // Only a null result counts as a failed login; any non-null value is treated as
            // success.
            if (await AuthService.Login(model) != null) {
                NavManager.NavigateTo("/testPage", false, false);
            } else {
                authenticationErrorText = "There was an error when trying to login";
                showAuthenticationError = true;
            }
        } catch (Exception ex) {
            // The exception's message is shown to the user as-is.
            authenticationErrorText = ex.Message;
            showAuthenticationError = true;
        }
    }
}
