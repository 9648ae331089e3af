/*
 * Checks which active trips each access type sees, by reading the GENSRCH table that the trip
 * service returns. The second test copies the trips onto the device while online, then opens a
 * second phone on the same device with no network. That phone must list the trips from its local
 * copy and report that posting online failed.
 */
using GalveBex.Data.Models.Operaitions.Maintenance;

namespace GalveBex.Tests;

public class TripTests
{
    private static async Task<string[]> ActiveTripIDs(Phone phone) =>
        Phone.Rows<GENSRCH>(await phone.Trips.LoadAllActiveTrips(), "GENSRCH").Select(t => t.ID).ToArray();

    [Fact]
    public async Task ActiveTripsFollowTheAccessTypeAndLeaveOutCompletedOnes()
    {
        using var driver = new Phone();
        await driver.LogIn("DRV001", "MD");
        // A driver's trips are expected to follow the vehicle stored on the device, so only
        // TRP0001 appears for VH001.
        driver.Storage.Items["VehicleID"] = "\"VH001\"";
        Assert.Equal(["TRP0001"], await ActiveTripIDs(driver));

        using var subcontractor = new Phone();
        await subcontractor.LogIn("SUBV1001", "MV");
        Assert.Equal(["TRP0003"], await ActiveTripIDs(subcontractor));

        using var office = new Phone();
        await office.LogIn("OFF001", "MU");
        // The IDs are sorted before comparing because the office list's order is not part of the
        // expectation.
        Assert.Equal(["TRP0001", "TRP0002", "TRP0003"], (await ActiveTripIDs(office)).Order());
    }

    [Fact]
    public async Task OfflineTheActiveTripsComeFromTheDevice()
    {
        using var online = new Phone();
        await online.LogIn("OFF001", "MU");
        // Fills the device's SQLite copy while the phone is online.
        await online.Trips.LoadAllOfflineTrips();

        // sameDevice keeps the database file and storage, while "None" makes this phone offline.
        using var offline = new Phone("None", sameDevice: online);

        Assert.Equal(["TRP0001", "TRP0002", "TRP0003"], (await ActiveTripIDs(offline)).Order());
        Assert.Equal("Cape Fuels", Phone.Rows<OPSTRPMS>(await offline.Trips.GetTrip("TRP0003"), "OPSTRPMS").Single().CustomerName);
        // Offline, posting returns this message instead of throwing.
        Assert.Equal("Failed To Post Online, Data will remain on local device until you have internet", await offline.Trips.PostLocalOPSP0120T());
    }
}
