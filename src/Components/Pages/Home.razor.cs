/*
 * Runs the root page, which checks the app version, login token and device registration on first
 * render and then shows one of three views: a welcome page, a driver/truck allocation screen, or a
 * redirect to the update, registration or login page. OnAfterRenderAsync sets the flags hasUpdate,
 * hasValidToken, hasRegistered and allocateDriver, then sets hasRendered and calls
 * StateHasChanged. BuildRenderTree reads those flags in a fixed order to pick the view. In
 * allocation mode, SearchVehicles fills the vehicles list, the grid reads it through
 * GENSRCHDataProvider, and a row click loads the selected truck into fields that SaveAllocation
 * writes to local storage and to the service. Three modals are rendered on every pass, and
 * DisplayErrorModal and DisplayInfoModal reach them through captured references.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BlazorBootstrap;
using GalveBex.Authentication;
using GalveBex.Data.Models.Operaitions.Maintenance;
using GalveBex.Data.Services.Operations;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace GalveBex.Components.Pages;

/// <summary>
/// Serves the site root. Deriving from LayoutComponentBase lets Blazor build this page through the
/// BuildRenderTree override below.
/// </summary>
[Route("/")]
public class Home : LayoutComponentBase
{
    /// <summary>
    /// Services supplied by dependency injection. They are in place before any lifecycle method
    /// runs, so every method below can use them without null checks.
    /// </summary>
    [Inject] private IJSRuntime ijsRuntime { get; set; }
    [Inject] private Blazored.LocalStorage.ILocalStorageService _localStorage { get; set; }
    [Inject] private IAuthenticationService AuthService { get; set; }
    [Inject] private IOPSP0120TService service { get; set; }
    [Inject] private NavigationManager NavManager { get; set; }
    /// <summary>
    /// These modal references are filled by the reference captures in BuildRenderTree and stay null
    /// until the first render has run. DisplayErrorModal and DisplayInfoModal swallow the
    /// null-reference exception this would cause if they were called before then.
    /// </summary>
    private Modal errorModal = default!;
    private Modal infoModal = default!;
    private Modal allocateDriverModal = default!;
    /// <summary>
    /// When true, a spinner is shown under the search area while SearchVehicles waits for the
    /// service.
    /// </summary>
    private bool loading = false;
    /// <summary>
    /// Bound two-way to the ID text box, so it holds whatever the user last typed. SearchVehicles
    /// treats an empty value as invalid input.
    /// </summary>
    private string srchRegNumber = "";
    public GENSRCH selectedVehicle = new GENSRCH();
    /// <summary>
    /// Filled from the credentials string in OnAfterRenderAsync and shown on the welcome view. They
    /// stay empty if the credentials string is empty.
    /// </summary>
    public string fName = "";
    public string lName = "";

    /// <summary>
    /// Bound two-way to the number input in the Select Truck modal and copied into
    /// DriverDetail.StartODO when the allocation is saved.
    /// </summary>
    private decimal StartODO;
    /// <summary>
    /// The details of the last clicked grid row, set by OnRowClickUser. SaveAllocation goes ahead
    /// only when selectedTruckStatus equals "TRUE" ignoring case, such as "True" or "true".
    /// </summary>
    private string selectedTruckReg = "";
    private string selectedTruckID = "";
    private string selectedTruckFleet = "";
    private string selectedTruckStatus = "";
    /// <summary>
    /// Set in OnAfterRenderAsync when an "MD" user fails driver validation, and cleared by
    /// SaveAllocation. While it is true, the render shows the allocation screen instead of the
    /// welcome page.
    /// </summary>
    public bool allocateDriver = false;
    /// <summary>
    /// Assigned by reference capture only once the grid is rendered, which happens when
    /// loadedVehicles is true. SearchVehicles therefore refreshes it only in that state.
    /// </summary>
    public Grid<GENSRCH> vehicleGrid;
    /// <summary>
    /// The list the grid's data provider reads. It stays null until the first search and is
    /// replaced as a whole on each later search.
    /// </summary>
    public List<GENSRCH> vehicles;
    /// <summary>
    /// hasRendered stays false until the first-render checks finish, and until then only a spinner
    /// is drawn. The other three flags steer BuildRenderTree's choice of view.
    /// </summary>
    public bool hasRendered;
    public bool hasValidToken;
    public bool hasRegistered;
    public bool hasUpdate;
    /// <summary>
    /// Becomes true after the first search that returns rows and is never reset. A later empty
    /// search therefore leaves an empty grid on screen rather than removing it.
    /// </summary>
    private bool loadedVehicles;

    /// <summary>
    /// Builds the page as a render tree. The fixed sequence numbers mark each node's position, and
    /// Blazor compares them between renders to apply only the changes. Once hasRendered is set, the
    /// checks run in this order: a missing update sends the user to the update page, then a missing
    /// registration to the registration page, then a valid token shows the allocation or welcome
    /// view, and anything else goes to login. The three modals are added after this branch, so they
    /// exist in every view.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        if (hasRendered)
        {
            if (!hasUpdate)
            {
                //Redirect user to Update Page
                NavManager.NavigateTo("/updatemobilepage");
            }
            else if (!hasRegistered)
            {
                //Redirect user to Registration Page
                NavManager.NavigateTo("/registermobilepage");
            }
            else if (hasValidToken)
            {
                // The allocation screen has an ID search box, a Search button, the results grid
                // once loaded, and a spinner while a search runs.
                if (allocateDriver)
                {
                    __builder.AddMarkupContent(0, "<h3 style=\"color: white\">Driver/Truck Allocation</h3>");
                    __builder.OpenElement(1, "div");
                    __builder.AddAttribute(2, "class", "form-group row mb-3");
                    __builder.AddMarkupContent(3, "<label class=\"col-md-2 col-form-label\" style=\"color: white; font-size: 18px; font-weight: bold\">ID:</label>\r\n                ");
                    __builder.OpenElement(4, "div");
                    __builder.AddAttribute(5, "class", "col-md-10");
                    __builder.OpenComponent<Microsoft.AspNetCore.Components.Forms.InputText>(6);
                    __builder.AddComponentParameter(7, "class", "form-control");
                    __builder.AddComponentParameter(8, "width", "30");
                    // Value, ValueChanged and ValueExpression together bind the text box two-way
                    // to srchRegNumber. Each change runs the delegate below, which stores the
                    // typed text.
                    __builder.AddComponentParameter(9, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(srchRegNumber));
                    __builder.AddComponentParameter(10, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this,
                        delegate (string __value) {
                            srchRegNumber = __value;
                        },
                        srchRegNumber))));
                    __builder.AddComponentParameter(11, "ValueExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<string>>>(
                        () => srchRegNumber
                    ));
                    __builder.CloseComponent();
                    __builder.CloseElement();
                    __builder.CloseElement();
                    __builder.AddMarkupContent(12, "\r\n            ");
                    __builder.OpenElement(13, "div");
                    __builder.AddAttribute(14, "class", "row");
                    __builder.OpenElement(15, "div");
                    __builder.AddAttribute(16, "class", "text-center justify-content-center");
                    __builder.OpenElement(17, "button");
                    __builder.AddAttribute(18, "type", "submit");
                    __builder.AddAttribute(19, "class", " btn eclipse-color-btn1");
                    // Clicking the button runs SearchVehicles with the current srchRegNumber.
                    __builder.AddAttribute(20, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this,
                        SearchVehicles
                    ));
                    __builder.AddContent(21, "Search");
                    __builder.CloseElement();
                    __builder.CloseElement();
                    __builder.CloseElement();
                    __builder.AddMarkupContent(22, "<div style=\"height: 20px\"></div>");
                    // The grid is added only after a search has returned rows. Until then
                    // vehicleGrid is not captured.
                    if (loadedVehicles)
                    {
                        __builder.OpenComponent<BlazorBootstrap.Grid<GalveBex.Data.Models.Operaitions.Maintenance.GENSRCH>>(23);
                        __builder.AddComponentParameter(24, "Class", "table table-hover table-bordered table-striped");
                        // The grid gets its rows on demand from GENSRCHDataProvider rather than
                        // from a fixed list, so RefreshDataAsync makes it read vehicles again.
                        __builder.AddComponentParameter(25, "DataProvider", (BlazorBootstrap.GridDataProviderDelegate<GalveBex.Data.Models.Operaitions.Maintenance.GENSRCH>)(GENSRCHDataProvider));
                        __builder.AddComponentParameter(26, "Responsive", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                        __builder.AddComponentParameter(27, "AllowRowClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                        __builder.AddComponentParameter(28, "HeaderRowCssClass", "bg-eclipse-color text-white border-bottom-0 eclipse-color");
                        // With AllowRowClick on, clicking a row passes that row's GENSRCH item to
                        // OnRowClickUser.
                        __builder.AddComponentParameter(29, "OnRowClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<BlazorBootstrap.GridRowEventArgs<GalveBex.Data.Models.Operaitions.Maintenance.GENSRCH>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<BlazorBootstrap.GridRowEventArgs<GalveBex.Data.Models.Operaitions.Maintenance.GENSRCH>>(this,
                            OnRowClickUser
                        )));
                        __builder.AddComponentParameter(30, "PaginationItemsTextFormat", "");
                        __builder.AddAttribute(31, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                            __builder2.OpenComponent<BlazorBootstrap.GridColumn<GalveBex.Data.Models.Operaitions.Maintenance.GENSRCH>>(32);
                            __builder2.AddComponentParameter(33, "HeaderText", "ID");
                            __builder2.AddComponentParameter(34, "PropertyName", "ID");
                            // Each column template renders one property of the row item in white.
                            // PropertyName names the property the grid uses for that column.
                            __builder2.AddAttribute(35, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<GalveBex.Data.Models.Operaitions.Maintenance.GENSRCH>)((GalveBex.Data.Models.Operaitions.Maintenance.GENSRCH GENSRCH) => (__builder3) => {
                                __builder3.OpenElement(36, "div");
                                __builder3.AddAttribute(37, "style", "color: white");
                                __builder3.AddContent(38,
                                    GENSRCH.ID
                                );
                                __builder3.CloseElement();
                            }));
                            __builder2.CloseComponent();
                            __builder2.AddMarkupContent(39, "\r\n                    ");
                            __builder2.OpenComponent<BlazorBootstrap.GridColumn<GalveBex.Data.Models.Operaitions.Maintenance.GENSRCH>>(40);
                            __builder2.AddComponentParameter(41, "HeaderText", "Registration Number");
                            __builder2.AddComponentParameter(42, "PropertyName", "Registration");
                            __builder2.AddAttribute(43, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<GalveBex.Data.Models.Operaitions.Maintenance.GENSRCH>)((GalveBex.Data.Models.Operaitions.Maintenance.GENSRCH GENSRCH) => (__builder3) => {
                                __builder3.OpenElement(44, "div");
                                __builder3.AddAttribute(45, "style", "color: white");
                                __builder3.AddContent(46,
                                    GENSRCH.RegistrationNumber
                                );
                                __builder3.CloseElement();
                            }));
                            __builder2.CloseComponent();
                            __builder2.AddMarkupContent(47, "\r\n                    ");
                            __builder2.OpenComponent<BlazorBootstrap.GridColumn<GalveBex.Data.Models.Operaitions.Maintenance.GENSRCH>>(48);
                            __builder2.AddComponentParameter(49, "HeaderText", "Fleet Number");
                            __builder2.AddComponentParameter(50, "PropertyName", "Fleet");
                            __builder2.AddAttribute(51, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<GalveBex.Data.Models.Operaitions.Maintenance.GENSRCH>)((GalveBex.Data.Models.Operaitions.Maintenance.GENSRCH GENSRCH) => (__builder3) => {
                                __builder3.OpenElement(52, "div");
                                __builder3.AddAttribute(53, "style", "color: white");
                                __builder3.AddContent(54,
                                    GENSRCH.FleetNumber
                                );
                                __builder3.CloseElement();
                            }));
                            __builder2.CloseComponent();
                            __builder2.AddMarkupContent(55, "\r\n                    ");
                            __builder2.OpenComponent<BlazorBootstrap.GridColumn<GalveBex.Data.Models.Operaitions.Maintenance.GENSRCH>>(56);
                            __builder2.AddComponentParameter(57, "HeaderText", "Active");
                            __builder2.AddComponentParameter(58, "PropertyName", "Active");
                            __builder2.AddAttribute(59, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<GalveBex.Data.Models.Operaitions.Maintenance.GENSRCH>)((GalveBex.Data.Models.Operaitions.Maintenance.GENSRCH GENSRCH) => (__builder3) => {
                                __builder3.OpenElement(60, "div");
                                __builder3.AddAttribute(61, "style", "color: white");
                                __builder3.AddContent(62,
                                    GENSRCH.Active
                                );
                                __builder3.CloseElement();
                            }));
                            __builder2.CloseComponent();
                        }
                        ));
                        // Stores the grid instance so SearchVehicles can call RefreshDataAsync on
                        // it after a new search.
                        __builder.AddComponentReferenceCapture(63, (__value) => {
                            vehicleGrid = (Grid<GENSRCH>)__value;
                        }
                        );
                        __builder.CloseComponent();
                    }
                    if (loading)
                    {
                        __builder.AddMarkupContent(64, "<div class=\"items-center justify-center\"><div class=\"lds-roller\"><div></div><div></div><div></div><div></div><div></div><div></div><div></div><div></div></div></div>");
                    }
                }
                else
                {
                    // The welcome view shows the first and last name on separate lines, sets the
                    // page title, and then adds a fixed block of carousel and contact markup.
                    __builder.OpenElement(65, "div");
                    __builder.AddAttribute(66, "class", "justify-content-center");
                    __builder.AddAttribute(67, "style", "color: white; font-size: 22px; font-weight: bold");
                    __builder.AddContent(68, " Welcome: ");
                    __builder.AddContent(69,
                        fName
                    );
                    __builder.CloseElement();
                    __builder.AddMarkupContent(70, "\r\n        ");
                    __builder.OpenElement(71, "div");
                    __builder.AddAttribute(72, "class", "justify-content-center");
                    __builder.AddAttribute(73, "style", "color: white; font-size: 22px; font-weight: bold");
                    __builder.AddContent(74,
                        lName
                    );
                    __builder.CloseElement();
                    __builder.AddMarkupContent(75, "\r\n        ");
                    __builder.OpenElement(76, "div");
                    __builder.AddAttribute(77, "class", "eclipse-color");
                    __builder.OpenComponent<Microsoft.AspNetCore.Components.Web.PageTitle>(78);
                    __builder.AddAttribute(79, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                        __builder2.AddContent(80, "Index");
                    }
                    ));
                    __builder.CloseComponent();
                    __builder.AddMarkupContent(81, "\r\n            ");
                    __builder.AddMarkupContent(82, "<body class=\"body-content\"><header><div id=\"robotcarousel\" class=\"carousel slide\" data-bs-ride=\"carousel\"><div class=\"carousel-indicators\"><button type=\"button\" data-bs-target=\"#robotcarousel\" data-bs-slide-to=\"0\" class=\"active\" aria-current=\"true\" aria-label=\"Slide 1\"></button>\r\n                            <button type=\"button\" data-bs-target=\"#robotcarousel\" data-bs-slide-to=\"1\" aria-label=\"Slide 2\"></button>\r\n                            <button type=\"button\" data-bs-target=\"#robotcarousel\" data-bs-slide-to=\"2\" aria-label=\"Slide 3\"></button></div>\r\n\r\n                        <div class=\"carousel-inner\"><div class=\"carousel-item \"><img src=\"/eclipseheader.jpg\" alt=\"Slider 1\" class=\"eclipse-heading-landing-page\">\r\n                                <div class=\"carousel-text-content\"><h1 class=\"carousel-text carousel-slide-one text-white m-1\">Total client Software Management Services on site or off site</h1></div>\r\n                                <div class=\"slider-1 d-block w-100 landing-page-image\"></div></div>\r\n\r\n                            <div class=\"carousel-item active\"><img src=\"/eclipseheader.jpg\" alt=\"Slider 2\" class=\"eclipse-heading-landing-page\">\r\n                                <div class=\"carousel-text-content\"><h1 class=\"carousel-text carousel-slide-two text-white\">Recognized U2 Universe Experts, Existing and new system upgrade.</h1></div>\r\n                                <div class=\"slider-2 d-block w-100 landing-page-image\"></div></div>\r\n\r\n                            <div class=\"carousel-item \"><img src=\"/eclipseheader.jpg\" alt=\"Slider 3\" class=\"eclipse-heading-landing-page\">\r\n                                <div class=\"carousel-text-content\"><h1 class=\"carousel-text carousel-slide-three eclipse-color\">Innovative cutting edge Web Developement</h1></div>\r\n                                <div class=\"slider-3 d-block w-100 landing-page-image\"></div></div></div>\r\n\r\n                        <button class=\"carousel-control-prev\" type=\"button\" data-bs-target=\"#robotcarousel\" data-bs-slide=\"prev\"><span class=\"carousel-control-prev-icon\" aria-hidden=\"true\"></span>\r\n                            <span class=\"visually-hidden\">Previous</span></button>\r\n                        <button class=\"carousel-control-next\" type=\"button\" data-bs-target=\"#robotcarousel\" data-bs-slide=\"next\"><span class=\"carousel-control-next-icon\" aria-hidden=\"true\"></span>\r\n                            <span class=\"visually-hidden\">Next</span></button></div></header>\r\n                <hr>\r\n                <section class=\"footer-information m-5 text-center\"><p>Tel:<span>(010) 555 -0100 </span></p>\r\n\r\n                    <p>Email: <span>info@company.example</span></p>\r\n\r\n                    <p>Website: <span>www.company.example</span></p></section></body>");
                    __builder.CloseElement();
                }
            }
            else
            {
                // This is reached only after the update and registration checks have passed, so
                // the user is sent to login only when the token is invalid.
                NavManager.NavigateTo("/EclipseLogin");
            }
        }
        else
        {
            // This spinner shows until OnAfterRenderAsync finishes its first-render checks and
            // sets hasRendered.
            __builder.AddMarkupContent(83, "<div class=\"items-center justify-center\"><div class=\"lds-roller\"><div></div><div></div><div></div><div></div><div></div><div></div><div></div><div></div></div></div>");
        }
        // The error modal has no fixed body. DisplayErrorModal sets its body before showing it,
        // and the OK button only hides it.
        __builder.OpenComponent<BlazorBootstrap.Modal>(84);
        __builder.AddComponentParameter(85, "Title", "Error");
        __builder.AddAttribute(86, "FooterTemplate", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<BlazorBootstrap.Button>(87);
            __builder2.AddComponentParameter(88, "Color", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<BlazorBootstrap.ButtonColor>(BlazorBootstrap.ButtonColor.Primary));
            __builder2.AddComponentParameter(89, "class", " btn login-page-main-button m-3");
            __builder2.AddComponentParameter(90, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this,
                () => errorModal.HideAsync()
            ));
            __builder2.AddAttribute(91, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.AddContent(92, "OK");
            }
            ));
            __builder2.CloseComponent();
        }
        ));
        __builder.AddComponentReferenceCapture(93, (__value) => {
            errorModal = (Modal)__value;
        }
        );
        __builder.CloseComponent();
        __builder.AddMarkupContent(94, "\r\n\r\n");
        // The allocation confirmation modal shows the selected registration and a StartODO input.
        // OK runs SaveAllocation, which hides the modal itself, and Cancel only hides it.
        __builder.OpenComponent<BlazorBootstrap.Modal>(95);
        __builder.AddComponentParameter(96, "Title", "Select Truck");
        __builder.AddAttribute(97, "BodyTemplate", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenElement(98, "label");
            __builder2.AddContent(99, "Allocate Truck: ");
            __builder2.AddContent(100,
                selectedTruckReg
            );
            __builder2.CloseElement();
            __builder2.AddMarkupContent(101, "\r\n        ");
            __builder2.AddMarkupContent(102, "<label>StartODO:</label>\r\n        ");
            __builder2.OpenElement(103, "div");
            __builder2.AddAttribute(104, "class", "col-span-1");
            // The helper infers the InputNumber type argument from StartODO, so this becomes
            // InputNumber<decimal>. The two delegates that follow bind it two-way to StartODO.
            TypeInference.CreateInputNumber_0(__builder2, 105, 106,
                "number"
            , 107, "selectTruck", 108, "form-control", 109, "StartODO", 110,
                StartODO
            , 111, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<decimal>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this,
                __value => StartODO = __value, StartODO)), 112,
                () => StartODO
            );
            __builder2.CloseElement();
        }
        ));
        __builder.AddAttribute(113, "FooterTemplate", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<BlazorBootstrap.Button>(114);
            __builder2.AddComponentParameter(115, "Color", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<BlazorBootstrap.ButtonColor>(BlazorBootstrap.ButtonColor.Primary));
            __builder2.AddComponentParameter(116, "class", " btn login-page-main-button m-3");
            __builder2.AddComponentParameter(117, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this,
                () => SaveAllocation()
            ));
            __builder2.AddAttribute(118, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.AddContent(119, "OK");
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(120, "\r\n        ");
            __builder2.OpenComponent<BlazorBootstrap.Button>(121);
            __builder2.AddComponentParameter(122, "Color", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<BlazorBootstrap.ButtonColor>(BlazorBootstrap.ButtonColor.Secondary));
            __builder2.AddComponentParameter(123, "class", " btn login-page-main-button m-3");
            __builder2.AddComponentParameter(124, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this,
                () => allocateDriverModal.HideAsync()
            ));
            __builder2.AddAttribute(125, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.AddContent(126, "Cancel");
            }
            ));
            __builder2.CloseComponent();
        }
        ));
        __builder.AddComponentReferenceCapture(127, (__value) => {
            allocateDriverModal = (Modal)__value;
        }
        );
        __builder.CloseComponent();
        __builder.AddMarkupContent(128, "\r\n\r\n");
        // The information modal works like the error modal: DisplayInfoModal sets its body, and OK
        // hides it.
        __builder.OpenComponent<BlazorBootstrap.Modal>(129);
        __builder.AddComponentParameter(130, "Title", "Information");
        __builder.AddAttribute(131, "FooterTemplate", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<BlazorBootstrap.Button>(132);
            __builder2.AddComponentParameter(133, "Color", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<BlazorBootstrap.ButtonColor>(BlazorBootstrap.ButtonColor.Primary));
            __builder2.AddComponentParameter(134, "class", " btn login-page-main-button m-3");
            __builder2.AddComponentParameter(135, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this,
                () => infoModal.HideAsync()
            ));
            __builder2.AddAttribute(136, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.AddContent(137, "OK");
            }
            ));
            __builder2.CloseComponent();
        }
        ));
        __builder.AddComponentReferenceCapture(138, (__value) => {
            infoModal = (Modal)__value;
        }
        );
        __builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
    }

    /// <summary>
    /// All startup checks run here, after the first render, because the modals they may show exist
    /// only once a render has captured them. Later renders skip the block and only call the base
    /// method. Every path through the block ends with hasRendered set and a re-render requested, so
    /// the spinner is always replaced.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        try
        {
            if (firstRender)
            {
                // The version check runs before the token check. If either call throws, the outer
                // catch takes over with hasUpdate still false, so the next render goes to the
                // update page.
                hasUpdate = await AuthService.ValidateVersion();
                hasValidToken = await AuthService.ValidateToken();
                // Local data is posted only when both the version and token checks pass, and the
                // text it returns is shown in the information modal.
                if (hasUpdate && hasValidToken)
                {
                    string postResult = await service.PostLocalOPSP0120T();
                    await DisplayInfoModal(postResult);
                }
                // A null result skips the whole block, so hasRegistered stays false and the render
                // sends the user to registration. An empty string also leaves hasRegistered false,
                // but the driver, credentials and upload steps below still run.
                string registration = await AuthService.CheckIfRegistered();
                if (registration != null)
                {
                    if (registration != "")
                    {
                        hasRegistered = true;
                    }
                    try
                    {
                        // Driver validation applies only when the stored access type is exactly
                        // "MD". If it fails, the page switches to allocation mode and re-renders
                        // at once.
                        if (await _localStorage.GetItemAsync<string>("AccessType") == "MD")
                        {
                            if (!await service.ValidateDriverDetail())
                            {
                                allocateDriver = true;
                                StateHasChanged();
                            }
                        }
                        // The credentials are split on '*' into first and last name. For example
                        // "Ann*Lee" gives fName "Ann" and lName "Lee".
                        string credentials = await AuthService.GetUserCredentials();
                        if (credentials != "")
                        {
                            string[] names = credentials.Split('*');
                            fName = names[0];
                            lName = names[1];
                        }
                        // The second upload and the offline trip load run only when no allocation
                        // is pending. A user in allocation mode skips them.
                        if (!allocateDriver)
                        {
                            string uploadResult = await service.PostLocalOPSP0120T();
                            await DisplayInfoModal(uploadResult);
                            await service.LoadAllOfflineTrips();
                        }
                    }
                    catch (Exception ex)
                    {
                        await DisplayErrorModal(ex.Message.ToString());
                        hasRendered = true;
                        StateHasChanged();
                    }
                }
                // This runs whether or not the device is registered, ending the first-render
                // spinner.
                hasRendered = true;
                StateHasChanged();
            }
            await base.OnAfterRenderAsync(firstRender);
        }
        catch (Exception ex)
        {
            hasValidToken = false;
            hasRendered = true;
            await DisplayErrorModal(ex.Message.ToString());
            StateHasChanged();
        }
    }

    /// <summary>
    /// Wraps the grid's in-memory paging and sorting: request.ApplyTo works on the current vehicles
    /// list, and Task.FromResult turns that synchronous result into the task the grid expects. If
    /// it throws, for example while vehicles is still null, the error is shown and null is
    /// returned.
    /// </summary>
    private async Task<GridDataProviderResult<GENSRCH>> GENSRCHDataProvider(GridDataProviderRequest<GENSRCH> request)
    {
        try
        {
            return await Task.FromResult(request.ApplyTo(vehicles));
        }
        catch (Exception ex)
        {
            await DisplayErrorModal(ex.Message.ToString());
            return null;
        }
    }

    /// <summary>
    /// Copies the clicked row's ID, registration, fleet and status into the selected-truck fields
    /// and then opens the Select Truck modal. That modal's body reads selectedTruckReg, so the
    /// fields must be set first.
    /// </summary>
    private async Task OnRowClickUser(GridRowEventArgs<GENSRCH> args)
    {
        try
        {
            selectedTruckID = args.Item.ID;
            selectedTruckReg = args.Item.RegistrationNumber;
            selectedTruckFleet = args.Item.FleetNumber;
            selectedTruckStatus = args.Item.Active;
            allocateDriverModal.ShowAsync();
        }
        catch (Exception ex)
        {
            await DisplayErrorModal(ex.Message.ToString());
        }
    }

    /// <summary>
    /// Empty search text goes straight to the error modal without calling the service. Otherwise it
    /// turns on the spinner, fetches matching vehicles and replaces the vehicles list.
    /// </summary>
    public async Task SearchVehicles()
    {
        try
        {
            if (srchRegNumber != "")
            {
                loading = true;
                StateHasChanged();
                vehicles = await service.GetVehicleList(srchRegNumber);
                // The refresh is needed only when the grid already exists, because the grid reads
                // the new list only when asked. On the first successful search the grid is created
                // by the re-render instead and reads the list then.
                if (loadedVehicles)
                {
                    await vehicleGrid.RefreshDataAsync();
                }
                // As a trace: a first search that returns 3 rows sets loadedVehicles, and the
                // re-render shows a grid of 3. A later search that returns 0 rows refreshes the
                // grid to empty and shows the error modal, while loadedVehicles stays true.
                if (vehicles.Count > 0)
                {
                    loadedVehicles = true;
                    loading = false;
                }
                else
                {
                    await DisplayErrorModal("No/Invalid Registration/Fleet ID");
                }
                // The spinner is cleared on both the found and not-found paths, followed by one
                // re-render.
                loading = false;
                StateHasChanged();
                return;
            }
            await DisplayErrorModal("No/Invalid Registration/Fleet ID");
        }
        catch (Exception ex)
        {
            await DisplayErrorModal(ex.Message.ToString());
        }
    }

    /// <summary>
    /// The modal is hidden before any checks, so it closes even when the vehicle is rejected. An
    /// inactive status shows an error and leaves allocateDriver set, so the user can pick another
    /// row.
    /// </summary>
    public async Task SaveAllocation()
    {
        try
        {
            await allocateDriverModal.HideAsync();
            if (selectedTruckStatus.ToUpper() == "TRUE")
            {
                // The DriverDetail record takes the device ID from the "Registration" local
                // storage entry, the current local time, the entered StartODO and the selected
                // registration.
                DriverDetail driverDetail = new DriverDetail();
                string deviceId = await _localStorage.GetItemAsync<string>("Registration");
                driverDetail.DeviceID = deviceId;
                driverDetail.Date = DateTime.Now;
                driverDetail.StartODO = StartODO;
                driverDetail.VehicleReg = selectedTruckReg;
                // The vehicle ID, registration and fleet are stored locally before either service
                // update, so they are in place even if an update fails.
                await _localStorage.SetItemAsync<string>("VehicleID", selectedTruckID);
                await _localStorage.SetItemAsync<string>("VehicleReg", selectedTruckReg);
                await _localStorage.SetItemAsync<string>("VehicleFleet", selectedTruckFleet);
                // The local update runs first and then the online one. A failure of either only
                // shows a message and does not stop the rest.
                if (!await service.UpdateLocalDriverDetail(driverDetail))
                {
                    await DisplayErrorModal("Something went wrong Updating Local DriverDetail");
                }
                if (!await service.UpdateOnlineDriverDetail(driverDetail))
                {
                    await DisplayErrorModal("Something went wrong Updating Online DriverDetail");
                }
                // Allocation mode ends even if an update above reported failure, and the re-render
                // switches to the welcome view.
                allocateDriver = false;
                StateHasChanged();
                return;
            }
            await DisplayErrorModal("Selected Vehicle Status is Inactive, Please select a valid active vehicle");
            StateHasChanged();
        }
        catch (Exception ex)
        {
            await DisplayErrorModal(ex.Message.ToString());
        }
    }

    /// <summary>
    /// Replaces the error modal's body with a fragment that shows eMsg as text, then opens the
    /// modal. Any exception, such as the modal not yet being captured, is swallowed, so a failed
    /// display never stops the caller.
    /// </summary>
    public async Task DisplayErrorModal(string eMsg)
    {
        try
        {
            errorModal.BodyTemplate = (builder) =>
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
    /// Works like DisplayErrorModal but targets the information modal. Startup uses it to report
    /// the text returned by the local post.
    /// </summary>
    public async Task DisplayInfoModal(string eMsg)
    {
        try
        {
            infoModal.BodyTemplate = (builder) =>
            {
                builder.AddContent(0, eMsg);
            };
            await infoModal.ShowAsync();
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// A generic helper that opens an InputNumber&lt;TValue&gt; and sets its type, id, class, name,
    /// Value, ValueChanged and ValueExpression parameters. TValue is inferred from the value
    /// argument passed in, and the caller supplies each parameter's sequence number, so the
    /// render-tree positions match the call site.
    /// </summary>
    private static class TypeInference
    {
        public static void CreateInputNumber_0<TValue>(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String __arg0, int __seq1, global::System.String __arg1, int __seq2, global::System.String __arg2, int __seq6, global::System.String __arg6, int __seq3, TValue __arg3, int __seq4, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg4, int __seq5, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg5)
        {
            __builder.OpenComponent<Microsoft.AspNetCore.Components.Forms.InputNumber<TValue>>(seq);
            __builder.AddComponentParameter(__seq0, "type", __arg0);
            __builder.AddComponentParameter(__seq1, "id", __arg1);
            __builder.AddComponentParameter(__seq2, "class", __arg2);
            __builder.AddComponentParameter(__seq6, "name", __arg6);
            __builder.AddComponentParameter(__seq3, "Value", __arg3);
            __builder.AddComponentParameter(__seq4, "ValueChanged", __arg4);
            __builder.AddComponentParameter(__seq5, "ValueExpression", __arg5);
            __builder.CloseComponent();
        }
    }
}
