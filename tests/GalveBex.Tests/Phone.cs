/*
 * Builds a bUnit context that acts as one phone. The app's services are registered through
 * Program.AddGalveBex with the app's own configuration, HTTP calls go to an in-process backend
 * made by WebApplicationFactory, and JS interop goes to an in-memory localStorage. Each new Phone
 * resets the SQLite pool and deletes the offline database, so it starts as a fresh device. The
 * exception is a Phone given another as sameDevice, which then shares that one's backend, storage
 * and database. Test parallelization is off for the assembly because every Phone uses the same
 * data folder, the process-wide environment variable and the static SQLite pool.
 */
using System.Data;
using System.Runtime.CompilerServices;
using Bunit;
using GalveBex.Authentication;
using GalveBex.Data.Models;
using GalveBex.Data.Services.Operations;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using Microsoft.Maui.ApplicationModel;
using Newtonsoft.Json;
using SQLite;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GalveBex.Tests;

/// <summary>
/// A phone running the app: the services joined as Program joins them, with the app's own
/// settings, talking to a fresh backend stand-in in-process; its SQLite file in a temporary folder.
/// </summary>
public sealed class Phone : BunitContext
{
    /// <summary>
    /// Shared by all tests: it lends its configuration to every Phone, and StartTests uses it to
    /// serve real HTTP requests to the app.
    /// </summary>
    public static readonly WebApplicationFactory<Program> App = new();
    /// <summary>
    /// The process ID keeps two test runs on one machine from sharing or deleting each other's
    /// database file.
    /// </summary>
    private static readonly string DataFolder = Path.Combine(Path.GetTempPath(), $"galvebex-tests-{Environment.ProcessId}");

    /// <summary>
    /// As a module initializer this runs before any test code, so the variable is in place before
    /// the app first asks for its data folder.
    /// </summary>
    [ModuleInitializer]
    internal static void UseTemporaryDataFolder()
    {
        Directory.CreateDirectory(DataFolder);
        // On Linux, .NET takes the local application data folder from XDG_DATA_HOME, so the app's
        // SQLite file lands in DataFolder, where the constructor deletes it.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataFolder);
    }

    public WebApplicationFactory<Backend.Program> Backend { get; }
    public LocalStorage Storage { get; }

    /// <summary>
    /// Each parameter steers a case. networkAccess goes into the app's NetworkAccess setting, and
    /// "None" makes a phone offline. latestVersion is what the backend reports as the newest
    /// version. tokenMinutes sets the lifetime of the tokens the backend issues, so -1 gives tokens
    /// that have already expired. sameDevice reuses another phone's backend and storage, and keeps
    /// its database file.
    /// </summary>
    public Phone(string networkAccess = "Internet", string? latestVersion = null, int tokenMinutes = 60, Phone? sameDevice = null)
    {
        if (sameDevice == null)
        {
            // Drops the pooled connections before the file is deleted, so no connection carries on
            // with the old database.
            SQLiteAsyncConnection.ResetPool();
            File.Delete(Path.Combine(DataFolder, "App_DataMobileOffline.db"));
        }
        // Defaults LatestVersion to the running app's own version, so Home does not send a fresh
        // phone to the update page.
        Backend = sameDevice?.Backend ?? new WebApplicationFactory<Backend.Program>().WithWebHostBuilder(host => host
            .UseSetting("LatestVersion", latestVersion ?? AppInfo.Current.Version.ToString())
            .UseSetting("TokenMinutes", tokenMinutes.ToString()));
        Storage = sameDevice?.Storage ?? new LocalStorage();
        // Sources added later win, so NetworkAccess here overrides any value in the app's
        // settings.
        var config = new ConfigurationBuilder()
            .AddConfiguration(App.Services.GetRequiredService<IConfiguration>())
            .AddInMemoryCollection(new Dictionary<string, string?> { ["NetworkAccess"] = networkAccess })
            .Build();
        Services.AddSingleton<IConfiguration>(config);
        Program.AddGalveBex(Services, config);
        // Registered after AddGalveBex, so it is the last HttpClient registration and therefore
        // the one resolved. It is scoped, so each scope gets its own client to the backend.
        Services.AddScoped(_ => Backend.CreateClient());
        // Replaces bUnit's JS interop, because the last IJSRuntime registration is the one
        // resolved. The app's localStorage calls then land in Storage.
        Services.AddSingleton<IJSRuntime>(Storage);
    }

    public T Get<T>() where T : notnull => Services.GetRequiredService<T>();

    public string Uri => Get<NavigationManager>().Uri;

    /// <summary>Waits for the app to navigate to an address that ends so.</summary>
    public void WaitForUri(string end) =>
        Assert.True(SpinWait.SpinUntil(() => Uri.EndsWith(end), TimeSpan.FromSeconds(10)), $"{Uri} does not end with {end}");

    /// <summary>Goes to the page's address and renders it, as the router would.</summary>
    public IRenderedComponent<T> Open<T>(string uri) where T : IComponent
    {
        Get<NavigationManager>().NavigateTo(uri);
        return Render<T>();
    }

    /// <summary>
    /// The backend's data, which tests read to check what reached it.
    /// </summary>
    public Backend.Store Store => Backend.Services.GetRequiredService<Backend.Store>();

    /// <summary>Registers this device for a seeded user and logs in with the PIN.</summary>
    public async Task<AuthenticatedUserModel> LogIn(string userID, string type, string pin = "12345")
    {
        var auth = Get<IAuthenticationService>();
        // A fresh GUID as the device ID, so separate logins never share a registration.
        await auth.RegisterDevice(new RegisterUserModel { UserID = userID, Type = type, DeviceID = Guid.NewGuid().ToString("N") });
        return await auth.Login(new AuthenticationUserModel { UserID = userID, Password = pin });
    }

    /// <summary>A table of a DataSet that the services return, as the models.</summary>
    public static List<T> Rows<T>(DataSet set, string table) =>
        JsonConvert.DeserializeObject<List<T>>(JsonConvert.SerializeObject(set.Tables[table])) ?? new();

    public IOPSP0120TService Trips => Get<IOPSP0120TService>();
}

/// <summary>The browser's localStorage, as Blazored.LocalStorage calls it through JS interop.</summary>
public sealed class LocalStorage : IJSRuntime
{
    /// <summary>
    /// Holds the JSON text that localStorage.setItem receives, so a string is kept with its quotes.
    /// Tests that write here directly store "\"DEV1\"", not DEV1.
    /// </summary>
    public Dictionary<string, string> Items { get; } = new();

    /// <summary>
    /// Parses the stored JSON with System.Text.Json. A missing key gives default, for example null
    /// for string.
    /// </summary>
    public T? Read<T>(string key) => Items.TryGetValue(key, out var json) ? System.Text.Json.JsonSerializer.Deserialize<T>(json) : default;

    public ValueTask<TValue> InvokeAsync<TValue>(string identifier, object?[]? args) => InvokeAsync<TValue>(identifier, CancellationToken.None, args);

    public ValueTask<TValue> InvokeAsync<TValue>(string identifier, CancellationToken cancellationToken, object?[]? args)
    {
        string key = (string)args![0]!;
        switch (identifier)
        {
            case "localStorage.getItem":
                // Returns the stored JSON text unparsed and leaves the parsing to the caller, so
                // this assumes TValue is a string. A missing key gives null.
                return ValueTask.FromResult((TValue)(object?)Items.GetValueOrDefault(key)!);
            case "localStorage.setItem":
                Items[key] = (string)args[1]!;
                break;
            case "localStorage.removeItem":
                Items.Remove(key);
                break;
        }
        // setItem, removeItem and any other identifier return default.
        return ValueTask.FromResult(default(TValue)!);
    }
}
