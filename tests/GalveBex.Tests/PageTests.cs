/*
 * Renders the app's pages in Phone contexts and follows where they navigate. Home's routing is
 * checked for an outdated app, an unregistered device, a logged-out device and an unreachable
 * backend. Other tests cover registration, the first-PIN reset for an office user, a trip's
 * odometer readings being uploaded when Home loads, and the truck allocation page clearing an
 * allocation.
 */
using Bunit;
using GalveBex.Authentication;
using GalveBex.Components.Pages;
using GalveBex.Data.Models;
using GalveBex.Data.Models.Operaitions.Maintenance;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Maui.ApplicationModel;

namespace GalveBex.Tests;

public class PageTests
{
    /// <summary>
    /// Waits for the PIN field to appear, then clicks, for each digit, the first button whose text
    /// is that digit.
    /// </summary>
    internal static void EnterPin(IRenderedComponent<LoginPage> login, string pin)
    {
        login.WaitForElement("#password");
        foreach (var digit in pin)
            login.FindAll("button").First(b => b.TextContent == digit.ToString()).Click();
    }

    [Fact]
    public void HomeSendsTheDeviceToUpdateRegisterOrLogIn()
    {
        using var outdated = new Phone(latestVersion: "9.9.9.9");
        outdated.Render<Home>();
        outdated.WaitForUri("/updatemobilepage");
        Assert.Contains(AppInfo.Current.Version.ToString(), outdated.Render<UpdateMobilePage>().Markup);

        using var unregistered = new Phone();
        unregistered.Render<Home>();
        unregistered.WaitForUri("/registermobilepage");

        using var loggedOut = new Phone();
        // A registration without a token sends Home to the login page instead of the registration
        // page.
        loggedOut.Storage.Items["Registration"] = "\"DEV1\"";
        loggedOut.Render<Home>();
        loggedOut.WaitForUri("/EclipseLogin");

        using var backendDown = new Phone();
        // Resolved while the backend still runs. The backend is then disposed, so Home's calls
        // fail, its spinner must go away and the modal must explain.
        backendDown.Get<IAuthenticationService>();
        backendDown.Backend.Dispose();
        var home = backendDown.Render<Home>();
        home.WaitForAssertion(() => Assert.DoesNotContain("lds-roller", home.Markup));
        Assert.NotEmpty(home.Find(".modal-body").TextContent);
    }

    [Fact]
    public async Task NewDeviceRegistersThenLogsInWithTheFirstPin()
    {
        using var phone = new Phone();
        var page = phone.Render<RegisterMobilePage>();
        page.Find("#userid").Change("DRV002");
        page.Find("#firstname").Change("Anna");
        page.Find("#lastname").Change("Smit");
        page.Find("#type").Change("MD");
        // An unregistered user with access type MD can register themselves. The modal then names
        // them, and closing it leads to the login page.
        await page.Find("form").SubmitAsync(new EventArgs());

        page.WaitForAssertion(() => Assert.Contains("Device registered for Anna Smit", page.Find(".modal-body").TextContent));
        page.Find(".modal-footer button").Click();
        Assert.EndsWith("/EclipseLogin", phone.Uri);
        var login = phone.Render<LoginPage>();
        // A newly registered driver logs in with the first PIN and goes straight to "/", with no
        // reset step.
        EnterPin(login, "12345");

        phone.WaitForUri("/");
        Assert.Equal("DRV002", phone.Storage.Read<string[]>("Userrec")![1]);
    }

    [Fact]
    public async Task RefusedRegistrationStaysWithTheReason()
    {
        using var phone = new Phone();
        var page = phone.Open<RegisterMobilePage>("/registermobilepage");
        // Only the access type is filled in, so the refusal names the missing user ID.
        page.Find("#type").Change("MV");
        await page.Find("form").SubmitAsync(new EventArgs());

        page.WaitForAssertion(() => Assert.Contains("A user ID is required", page.Find(".modal-body").TextContent));
        page.Find(".modal-footer button").Click();
        Assert.EndsWith("/registermobilepage", phone.Uri);
        // A refused registration stays on the page and stores no registration on the device.
        Assert.Null(phone.Storage.Read<string>("Registration"));
    }

    [Fact]
    public async Task OfficeUserResetsTheFirstPinAndLogsInWithTheNewOne()
    {
        using var phone = new Phone();
        await phone.Get<IAuthenticationService>().RegisterDevice(new RegisterUserModel { UserID = "OFF002", Type = "MU", DeviceID = "DEV2" });
        var login = phone.Render<LoginPage>();
        EnterPin(login, "12345");
        // The office user's first PIN leads to the reset page instead of "/".
        phone.WaitForUri("/resetpasswordpage");

        var reset = phone.Render<ResetPasswordPage>();
        reset.Find("#newpin").Change("2468");
        await reset.Find("form").SubmitAsync(new EventArgs());
        // Four digits are refused. The five-digit PIN then replaces the first one, which stops
        // working.
        reset.WaitForAssertion(() => Assert.Contains("The PIN must be five digits", reset.Find(".modal-body").TextContent));
        reset.Find("#newpin").Change("24680");
        await reset.Find("form").SubmitAsync(new EventArgs());
        phone.WaitForUri("/");

        var auth = phone.Get<IAuthenticationService>();
        Assert.Equal("Invalid PIN, please try again", (await Assert.ThrowsAsync<Exception>(() => auth.Login(new AuthenticationUserModel { Password = "12345" }))).Message);
        Assert.Equal("OFF002", (await auth.Login(new AuthenticationUserModel { Password = "24680" })).userrec[1]);
    }

    [Fact]
    public async Task TripOdoRecordedOnProcessTripsReachesTheBackendWithHomesUpload()
    {
        using var phone = new Phone();
        await phone.LogIn("OFF001", "MU");
        var page = phone.Render<LoadTripsPage>();
        page.WaitForAssertion(() => Assert.Equal(3, page.FindAll("tbody tr").Count));
        // Edits TRP0002, one of the three active trips, and saves it on the page.
        await page.FindAll("tbody tr").Single(row => row.TextContent.Contains("TRP0002")).ClickAsync(new MouseEventArgs());
        page.WaitForElement("#startodo").Change("1500");
        page.Find("#endodo").Change("1620");
        page.Find("#notes").Change("Fuel stop at Paarl");
        await page.FindAll("button").Single(b => b.TextContent == "Save").ClickAsync(new MouseEventArgs());

        var home = phone.Render<Home>();
        // Waits up to ten seconds for Home to finish loading, after which its modal reports the
        // upload.
        home.WaitForAssertion(() => Assert.Contains("Lerato Dlamini", home.Markup), TimeSpan.FromSeconds(10));

        Assert.Contains("Successfully updated records online", home.Find(".modal-body").TextContent);
        var trip = Phone.Rows<OPSTRPMS>(await phone.Trips.GetTrip("TRP0002"), "OPSTRPMS").Single();
        Assert.Equal((1500m, 1620m, "Fuel stop at Paarl"), (trip.StartODO, trip.EndODO, trip.Notes));
        // TRP0003 was not edited, yet its start date on the backend is expected in the form the
        // device kept it.
        var postedAsKeptOnTheDevice = Phone.Rows<OPSTRPMS>(await phone.Trips.GetTrip("TRP0003"), "OPSTRPMS").Single();
        Assert.Equal("2026-12-18", postedAsKeptOnTheDevice.StartDate);
    }

    [Fact]
    public async Task TruckAllocationBringsBackHomesAllocationForm()
    {
        using var phone = new Phone();
        await phone.LogIn("DRV001", "MD");
        string deviceID = phone.Storage.Read<string>("Registration")!;
        // Gives this device a local allocation, so that the app starts out allocated.
        await phone.Trips.UpdateLocalDriverDetail(new DriverDetail { DeviceID = deviceID, Date = DateTime.Now, StartODO = 100, VehicleReg = "CA123456" });

        phone.Open<TruckAllocationPage>("/truckallocationpage");
        // Opening the truck allocation page sends the phone back to "/". Afterwards the allocation
        // no longer counts, and Home shows its allocation form again.
        phone.WaitForUri("/");

        Assert.False(await phone.Trips.ValidateDriverDetail());
        var home = phone.Render<Home>();
        home.WaitForAssertion(() => Assert.Contains("Driver/Truck Allocation", home.Markup), TimeSpan.FromSeconds(10));
    }
}
