/*
 * Drives the driver/truck allocation form on Home through bUnit. The user logs in as a driver
 * (access type MD), searches by registration or fleet ID and picks a row. The start odometer is
 * then entered in the "Select Truck" dialog and confirmed. The first test checks that the
 * allocation reaches both the backend store and the device's storage. The second checks that an
 * empty search, an unmatched search and an inactive truck are refused and that nothing is stored.
 */
using Bunit;
using GalveBex.Components.Pages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace GalveBex.Tests;

public class AllocationTests
{
    /// <summary>
    /// Waits up to ten seconds because Home fills in its form only after its own asynchronous
    /// checks.
    /// </summary>
    private static async Task<IRenderedComponent<Home>> AllocationForm(Phone phone)
    {
        await phone.LogIn("DRV001", "MD");
        var home = phone.Render<Home>();
        home.WaitForAssertion(() => Assert.Contains("Driver/Truck Allocation", home.Markup), TimeSpan.FromSeconds(10));
        return home;
    }

    private static async Task Search(IRenderedComponent<Home> home, string text)
    {
        // Writes into the first input with class form-control, then presses the button whose text
        // is exactly "Search".
        await home.Find("input.form-control").ChangeAsync(new ChangeEventArgs { Value = text });
        await home.FindAll("button").First(b => b.TextContent == "Search").ClickAsync(new MouseEventArgs());
    }

    /// <summary>
    /// Single fails the test if the "Select Truck" dialog is absent or shown more than once. The
    /// dialog's first button is taken as the confirm button.
    /// </summary>
    private static Task ConfirmTruck(IRenderedComponent<Home> home) =>
        home.FindAll(".modal-content").Single(m => m.TextContent.Contains("Select Truck")).QuerySelector("button")!.ClickAsync(new MouseEventArgs());

    [Fact]
    public async Task DriverFindsATruckAndTheAllocationIsStoredOnTheDeviceAndOnline()
    {
        using var phone = new Phone();
        var home = await AllocationForm(phone);

        // The first search text matches three trucks and the second matches one, so the result
        // list is shown to narrow with each search.
        await Search(home, "fl00");
        home.WaitForAssertion(() => Assert.Equal(3, home.FindAll("tbody tr").Count));
        await Search(home, "ca65");
        home.WaitForAssertion(() => Assert.Single(home.FindAll("tbody tr")));
        await home.Find("tbody tr").ClickAsync(new MouseEventArgs());
        // Clicking the row opens the dialog. 80500 becomes the start odometer, which the backend
        // is later expected to hold as a decimal.
        home.WaitForElement("#selectTruck").Change("80500");
        await ConfirmTruck(home);

        home.WaitForAssertion(() => Assert.DoesNotContain("Driver/Truck Allocation", home.Markup));
        // The allocation now counts as valid, and exactly one driver detail is expected on the
        // backend.
        Assert.True(await phone.Trips.ValidateDriverDetail());
        var online = phone.Store.DriverDetails.Values.Single();
        Assert.Equal(("CA654321", 80500m), ((string?)online["VehicleReg"], (decimal)online["StartODO"]!));
        // The device keeps the chosen vehicle's ID as a JSON string, separate from the
        // registration stored online.
        Assert.Equal("VH002", phone.Storage.Read<string>("VehicleID"));
    }

    [Fact]
    public async Task AnEmptySearchNoMatchAndAnInactiveTruckAreRefused()
    {
        using var phone = new Phone();
        var home = await AllocationForm(phone);

        // An empty search and an unmatched one are expected to give the same message in the modal.
        await Search(home, "");
        home.WaitForAssertion(() => Assert.Contains("No/Invalid Registration/Fleet ID", home.Find(".modal-body").TextContent));
        await Search(home, "ZZ99");
        home.WaitForAssertion(() => Assert.Contains("No/Invalid Registration/Fleet ID", home.Find(".modal-body").TextContent));
        await Search(home, "GP111");
        home.WaitForAssertion(() => Assert.Single(home.FindAll("tbody tr")));
        await home.Find("tbody tr").ClickAsync(new MouseEventArgs());
        home.WaitForElement("#selectTruck");
        // Confirms with whatever odometer the dialog already shows, since the test expects a
        // refusal for the inactive truck anyway.
        await ConfirmTruck(home);

        home.WaitForAssertion(() => Assert.Contains("Selected Vehicle Status is Inactive", home.Markup));
        Assert.False(await phone.Trips.ValidateDriverDetail());
        // After the refusal, nothing may have reached the backend.
        Assert.Empty(phone.Store.DriverDetails);
    }
}
