using Bunit;
using GalveBex.Components.Pages;

namespace GalveBex.Tests;

public class AllocationTests
{
    private static async Task<IRenderedComponent<Home>> AllocationForm(Phone phone)
    {
        await phone.LogIn("DRV001", "MD");
        var home = phone.Render<Home>();
        home.WaitForAssertion(() => Assert.Contains("Driver/Truck Allocation", home.Markup), TimeSpan.FromSeconds(10));
        return home;
    }

    private static void Search(IRenderedComponent<Home> home, string text)
    {
        home.Find("input.form-control").Change(text);
        home.FindAll("button").First(b => b.TextContent == "Search").Click();
    }

    private static void ConfirmTruck(IRenderedComponent<Home> home) =>
        home.FindAll(".modal-content").Single(m => m.TextContent.Contains("Select Truck")).QuerySelector("button")!.Click();

    [Fact]
    public async Task DriverFindsATruckAndTheAllocationIsStoredOnTheDeviceAndOnline()
    {
        using var phone = new Phone();
        var home = await AllocationForm(phone);

        Search(home, "fl00");
        home.WaitForAssertion(() => Assert.Equal(3, home.FindAll("tbody tr").Count));
        Search(home, "ca65");
        home.WaitForAssertion(() => Assert.Single(home.FindAll("tbody tr")));
        home.Find("tbody tr").Click();
        home.WaitForElement("#selectTruck").Change("80500");
        ConfirmTruck(home);

        home.WaitForAssertion(() => Assert.DoesNotContain("Driver/Truck Allocation", home.Markup));
        Assert.True(await phone.Trips.ValidateDriverDetail());
        var online = phone.Store.DriverDetails.Values.Single();
        Assert.Equal(("CA654321", 80500m), ((string?)online["VehicleReg"], (decimal)online["StartODO"]!));
        Assert.Equal("VH002", phone.Storage.Read<string>("VehicleID"));
    }

    [Fact]
    public async Task AnEmptySearchNoMatchAndAnInactiveTruckAreRefused()
    {
        using var phone = new Phone();
        var home = await AllocationForm(phone);

        Search(home, "");
        home.WaitForAssertion(() => Assert.Contains("No/Invalid Registration/Fleet ID", home.Find(".modal-body").TextContent));
        Search(home, "ZZ99");
        home.WaitForAssertion(() => Assert.Contains("No/Invalid Registration/Fleet ID", home.Find(".modal-body").TextContent));
        Search(home, "GP111");
        home.WaitForAssertion(() => Assert.Single(home.FindAll("tbody tr")));
        home.Find("tbody tr").Click();
        home.WaitForElement("#selectTruck");
        ConfirmTruck(home);

        home.WaitForAssertion(() => Assert.Contains("Selected Vehicle Status is Inactive", home.Markup));
        Assert.False(await phone.Trips.ValidateDriverDetail());
        Assert.Empty(phone.Store.DriverDetails);
    }
}
