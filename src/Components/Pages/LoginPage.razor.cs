/*
 * Draws a touch-device login screen by building its render tree in code. Until the first render
 * has fetched a stored user name, a spinner shows. After that a card asks for a password, plus a
 * user name when none came back. Password digits come from an on-screen keypad, and the fifth
 * digit starts the login just as a form submit does. ExecuteLogin sends the shared model to the
 * authentication service, then navigates by a stored access type or shows the error modal. The
 * afterRender flag, set by every path, picks between spinner and card on each render.
 */
using BlazorBootstrap;
using Blazored.LocalStorage;
using GalveBex.Authentication;
using GalveBex.Data.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Maui.Devices;
using System.Linq.Expressions;

namespace GalveBex.Components.Pages
{
    [Route("/EclipseLogin")]
    public class LoginPage : LayoutComponentBase
    {
        /// <summary>
        /// CSS classes shared by all twelve keypad buttons (digits 0–9, DEL and CLR).
        /// </summary>
        private const string KeypadButtonClass = "btn eclipse-color-btn1 rounded-button";

        /// <summary>
        /// False renders the spinner instead of the card. It turns true once the stored user is
        /// loaded, false during a login call, and true again afterwards or when the error modal is
        /// dismissed.
        /// </summary>
        private bool afterRender;
        private bool showAuthenticationError;
        /// <summary>
        /// Set by the component reference capture in BuildRenderTree, so it is only usable after
        /// the modal has rendered once.
        /// </summary>
        private Modal? errorModal = default!;
        /// <summary>
        /// One instance is bound to both inputs and the EditForm, and the keypad methods edit its
        /// Password directly.
        /// </summary>
        private AuthenticationUserModel model = new AuthenticationUserModel();
        [Inject] private ILocalStorageService _localStorage { get; set; } = default!;
        [Inject] private IAuthenticationService AuthService { get; set; } = null!;
        [Inject] private NavigationManager NavManager { get; set; }
        private string authenticationErrorText = "";

        /// <summary>
        /// An empty value means no stored user, so the card also asks for a user name.
        /// </summary>
        private string uname = "";

        /// <summary>
        /// The modal is emitted outside the if/else, so it stays in the tree while the page
        /// switches between spinner and card, and errorModal keeps pointing at the same instance.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (afterRender)
            {
                builder.OpenRegion(0);
                // Example: if GetUserRec returned "", knownUser is false and the user-name input
                // is rendered.
                RenderLoginCard(builder, uname != "");
                builder.CloseRegion();
            }
            else
            {
                builder.AddMarkupContent(1, "<div class=\"items-center justify-center\"><div class=\"lds-roller\"><div></div><div></div><div></div><div></div><div></div><div></div><div></div><div></div></div></div>");
            }

            builder.OpenComponent<Modal>(2);
            builder.AddComponentParameter(3, "Title", "Error");
            builder.AddAttribute(4, "FooterTemplate", (RenderFragment)(footer =>
            {
                footer.OpenComponent<BlazorBootstrap.Button>(0);
                footer.AddComponentParameter(1, "Color", ButtonColor.Primary);
                footer.AddComponentParameter(2, "class", " btn login-page-main-button m-3");
                footer.AddComponentParameter(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnHideModalClick));
                footer.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, "OK")));
                footer.CloseComponent();
            }));
            // Stores the rendered Modal so OnShowModalClick and OnHideModalClick can drive it.
            builder.AddComponentReferenceCapture(5, component => errorModal = (Modal)component);
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders the login card. A known user only enters the password,
        /// otherwise the username is asked for as well.
        /// </summary>
        private void RenderLoginCard(RenderTreeBuilder builder, bool knownUser)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "center-content");
            if (knownUser)
            {
                // Only a known user gets the full-height column layout; an unknown user keeps the
                // plain centered class.
                builder.AddAttribute(2, "style", "display: flex; flex-direction: column; align-items: center; justify-content: flex-start; height: 100vh;");
            }
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", knownUser ? "login-card" : "login-card w-1.5");
            builder.OpenComponent<EditForm>(5);
            builder.AddComponentParameter(6, "Model", model);
            builder.AddComponentParameter(7, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, ExecuteLogin));
            builder.AddComponentParameter(8, "class", knownUser ? "justify-content-center" : "justify-content-center p-12");
            // The EditContext is ignored; the fragment just renders the fields, passing knownUser
            // through.
            builder.AddAttribute(9, "ChildContent", (RenderFragment<EditContext>)(context => form => RenderFormContent(form, knownUser)));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        private void RenderFormContent(RenderTreeBuilder builder, bool knownUser)
        {
            builder.AddMarkupContent(0, "<div class=\"eclipse-heading-wrapping\"><img src=\"/eclipseheader.jpg\" alt=\"Header Image\" class=\"header-image text-center eclipse-heading\"></div>\r\n                    ");
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "grid grid-cols-2 gap-2 m-4");
            if (knownUser)
            {
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "col-span-1 text-center");
                builder.OpenElement(5, "label");
                builder.AddAttribute(6, "for", "UserID");
                builder.AddAttribute(7, "class");
                builder.AddAttribute(8, "style", "color: white");
                builder.AddContent(9, "Welcome: ");
                // Shows the user id prefilled from the stored user in OnAfterRenderAsync.
                builder.AddContent(10, model.UserID);
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                builder.AddMarkupContent(11, "<div class=\"col-span-1 text-center\"><label for=\"userid\" class style=\"color: white\">Username:</label></div>\r\n                        ");
                builder.OpenElement(12, "div");
                builder.AddAttribute(13, "class", "col-span-1");
                builder.OpenComponent<InputText>(14);
                builder.AddComponentParameter(15, "id", "userid");
                builder.AddComponentParameter(16, "class", "form-control");
                builder.AddComponentParameter(17, "placeholder", "Username");
                builder.AddComponentParameter(18, "Value", model.UserID);
                // Without @bind, typed text reaches the model only through this callback.
                builder.AddComponentParameter(19, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { model.UserID = value; }));
                // InputText requires ValueExpression to identify the bound field and throws
                // without it.
                builder.AddComponentParameter(20, "ValueExpression", (Expression<Func<string>>)(() => model.UserID));
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.AddMarkupContent(21, "\r\n                        <div class=\"col-span-1 text-center\"><label for=\"password\" class style=\"color: white\">Password:</label></div>\r\n                        ");
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "col-span-1");
            builder.OpenComponent<InputText>(24);
            builder.AddComponentParameter(25, "type", "password");
            builder.AddComponentParameter(26, "id", "password");
            builder.AddComponentParameter(27, "class", "form-control");
            builder.AddComponentParameter(28, "placeholder", "Password");
            builder.AddComponentParameter(29, "Value", model.Password);
            builder.AddComponentParameter(30, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { model.Password = value; }));
            builder.AddComponentParameter(31, "ValueExpression", (Expression<Func<string>>)(() => model.Password));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "row");
            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "col-12");
            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", knownUser ? "pin-grid" : "pin-grid m-4");
            // Digits 1–9 fill the grid first, with DEL, 0 and CLR as the last row below.
            for (var digit = 1; digit <= 9; digit++)
            {
                // The copy matters because a C# for-loop variable is shared by all iterations.
                // Without it, every button's lambda would read the final value 10.
                var number = digit;
                // Each button gets its own region, so RenderKeypadButton's sequence numbers 0–4
                // don't clash with this method's numbering or with the other buttons.
                builder.OpenRegion(38);
                RenderKeypadButton(builder, number.ToString(), 28, () => AppendNumber(number));
                builder.CloseRegion();
            }
            builder.OpenRegion(39);
            // The text labels use font size 18 instead of 28 so they fit the same 75px button.
            RenderKeypadButton(builder, "DEL", 18, DeleteLastDigit);
            builder.CloseRegion();
            builder.OpenRegion(40);
            RenderKeypadButton(builder, "0", 28, () => AppendNumber(0));
            builder.CloseRegion();
            builder.OpenRegion(41);
            RenderKeypadButton(builder, "CLR", 18, ClearPassword);
            builder.CloseRegion();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(42, "\r\n                    <div style=\"height: 30px\"></div> \r\n\r\n                    ");
            builder.AddMarkupContent(43, "<div class=\"login-page-anchor-texts\"><span class=\"m-1\" style=\"color: white\">Forgot My Password </span>\r\n                        <br>\r\n                        <span class=\"m-1\" style=\"color: white\">Update Email Password</span></div>");
        }

        /// <summary>
        /// The EventCallback is created with this component as receiver, so the page re-renders
        /// after every click. That is why the keypad methods never call StateHasChanged themselves.
        /// </summary>
        private void RenderKeypadButton(RenderTreeBuilder builder, string label, int fontSize, Action onClick)
        {
            builder.OpenComponent<BlazorBootstrap.Button>(0);
            builder.AddComponentParameter(1, "class", KeypadButtonClass);
            builder.AddComponentParameter(2, "style", $"color: white; font-size: {fontSize}px; font-weight: bold; height: 75px; width: 75px");
            builder.AddComponentParameter(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, label)));
            builder.CloseComponent();
        }

        /// <summary>
        /// onshowmodalclick: This function Shows the modal Dialog (ErrorModal) when an error is reported
        /// </summary>
        /// <param name="eMsg"></param>
        /// <returns></returns>
        private async Task OnShowModalClick(string eMsg)
        {
            try
            {
                // The body is replaced on every call, so the modal only ever shows the latest
                // message.
                errorModal.BodyTemplate = builder =>
                {
                    builder.AddContent(0, eMsg);
                };
                await errorModal.ShowAsync();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// OnHideModalClick: This function hides the ErrorModal (BlazorBootstrap Modal) after the user has
        /// pressed the (OK) button on the modal.
        /// </summary>
        void OnHideModalClick()
        {
            errorModal.HideAsync();
            // Brings the card back if an error left the spinner showing, for example after a
            // failure while loading the stored user.
            afterRender = true;
            StateHasChanged();

        }

        protected override async Task OnInitializedAsync()
        {
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            try
            {
                // The stored user is only fetched once, after the spinner has first been drawn.
                // StateHasChanged is needed because OnAfterRenderAsync does not trigger a new
                // render by itself.
                if (firstRender)
                {
                    uname = await AuthService.GetUserRec();
                    // Prefilling UserID means a known user only enters the password.
                    model.UserID = uname;
                    afterRender = true;
                    this.StateHasChanged();
                }
                await base.OnAfterRenderAsync(firstRender);
            }
            catch (Exception ex)
            {
                // afterRender stays false here, so the spinner remains behind the modal until OK
                // is pressed.
                OnShowModalClick(ex.Message.ToString());
            }
        }
        /// <summary>
        /// Runs from the form's valid submit and from AppendNumber when the fifth digit is entered.
        /// </summary>
        private async Task ExecuteLogin()
        {
            try
            {
                // Shows the spinner for the duration of the authentication call.
                afterRender = false;
                this.StateHasChanged();
                showAuthenticationError = false;
                // The id is sent upper-cased; for example, "abc" is sent as "ABC". A null UserID
                // would throw here and end in the catch block.
                model.UserID = model.UserID.ToUpper();
                var user = await AuthService.Login(model);
                afterRender = true;
                this.StateHasChanged();
                if (user != null)
                {
                    // Routing depends on the "AccessType" item in local storage. For "MU", one
                    // specific password goes to the reset page and any other goes home. Every
                    // other access type goes home.
                    if (await _localStorage.GetItemAsync<string>("AccessType") == "MU")
                    {
                        if (model.Password == "12345")
                        {
                            NavManager.NavigateTo("/resetpasswordpage", forceLoad: false, replace: false);
                        }
                        else
                        {
                            NavManager.NavigateTo("/", forceLoad: false, replace: false);
                        }
                    }
                    else
                    {
                        NavManager.NavigateTo("/", forceLoad: false, replace: false);
                    }
                }
                else
                {
                    authenticationErrorText = "There was an error when trying to login";
                    showAuthenticationError = true;
                    // A failed login empties the password so the keypad starts fresh.
                    model.Password = "";
                    await OnShowModalClick(authenticationErrorText);
                }
                // Restores the card after the error modal was shown; the success branches have
                // already navigated away.
                afterRender = true;
                this.StateHasChanged();

            }
            catch (Exception ex)
            {
                // If the exception came between the spinner being shown and the service returning,
                // afterRender is still false. The spinner then stays until the modal's OK button
                // restores the card.
                model.Password = "";
                OnShowModalClick(ex.Message.ToString());

            }
        }
        private void CloseModal()
        {

        }



        private void AppendNumber(int number)
        {
            // Gives short haptic feedback on each digit press.
            Vibration.Default.Vibrate(100);
            model.Password += number.ToString();
            // Login starts only when the length reaches exactly 5. For example, "1234" plus 5
            // gives "12345" and logs in. A sixth digit makes the length 6 and does not trigger it
            // again.
            if (model.Password.Length == 5)
            {
                ExecuteLogin();
            }
        }

        private void DeleteLastDigit()
        {
            // DEL on an empty password does nothing; otherwise one character is dropped, so "123"
            // becomes "12".
            if (!string.IsNullOrEmpty(model.Password))
            {
                model.Password = model.Password.Substring(0, model.Password.Length - 1);
            }
        }

        private void ClearPassword()
        {
            // CLR empties the password without resetting the user id.
            model.Password = "";
        }
    }
}
