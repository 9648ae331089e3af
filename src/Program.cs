/*
 * Starts a web server that hosts the app's Razor components over interactive server rendering,
 * with App as the root page. AddGalveBex registers the services the components inject, and it must
 * run before Build, because the container is fixed then.
 */
using Blazored.LocalStorage;
using GalveBex.Authentication;
using GalveBex.Components;
using GalveBex.Data.Services.Authorizations;
using GalveBex.Data.Services.Operations;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Maui.Networking;

var builder = WebApplication.CreateBuilder(args);
// Serves the static web assets of referenced projects and packages in any environment, not only
// Development.
builder.WebHost.UseStaticWebAssets();
builder.Services.AddRazorComponents().AddInteractiveServerComponents();
Program.AddGalveBex(builder.Services, builder.Configuration);

var app = builder.Build();
app.UseStaticFiles();
app.UseAntiforgery();
app.MapRazorComponents<App>().AddInteractiveServerRenderMode();
app.Run();

public partial class Program
{
    /// <summary>
    /// Registers what the components and services inject, as MauiProgram does on the phone.
    /// </summary>
    public static void AddGalveBex(IServiceCollection services, IConfiguration config)
    {
        services.AddScoped(sp => new HttpClient());
        services.AddBlazoredLocalStorage();
        services.AddCascadingAuthenticationState();
        services.AddScoped<AuthenticationStateProvider, AuthStateProvider>();
        services.AddScoped<IAuthenticationService, AuthenticationService>();
        services.AddScoped<IOPSP0120TService, OPSP0120TService>();
        services.AddScoped<IAuthService, AuthService>();
        // Reads NetworkAccess from configuration and defaults to Internet; a value of None makes
        // the injected IConnectivity report no network.
        services.AddSingleton<IConnectivity>(new Connectivity(config.GetValue("NetworkAccess", NetworkAccess.Internet)));
    }
}
