using Bunit;
using GalveBex.Authentication;
using GalveBex.Components.Pages;
using GalveBex.Data.Models;
using Microsoft.AspNetCore.Components.Authorization;

namespace GalveBex.Tests;

public class LoginTests
{
    [Fact]
    public async Task RegisteredDeviceLogsInWithItsPinAndTheTokenGivesTheUsersClaims()
    {
        using var phone = new Phone();

        var user = await phone.LogIn("DRV001", "MD");

        Assert.Equal("DRV001", user.userrec[1]);
        Assert.Equal("Thabo Mokoena", user.userrec[9]);
        Assert.True(await phone.Get<IAuthenticationService>().ValidateToken());
        var state = await phone.Get<AuthenticationStateProvider>().GetAuthenticationStateAsync();
        Assert.Equal("DRV001", state.User.FindFirst("sub")?.Value);
    }

    [Fact]
    public async Task RegistrationIsRefusedForAnUnknownUserOrAnotherAccessType()
    {
        using var phone = new Phone();
        var auth = phone.Get<IAuthenticationService>();
        async Task<string> Refusal(string userID, string type) => (await Assert.ThrowsAsync<Exception>(() =>
            auth.RegisterDevice(new RegisterUserModel { UserID = userID, Type = type, DeviceID = "DEV1" }))).Message;

        Assert.Equal("User NOBODY is not known", await Refusal("NOBODY", "MD"));
        Assert.Equal("User OFF001 has no access of type MD", await Refusal("OFF001", "MD"));
        Assert.Null(await auth.CheckIfRegistered());
    }

    [Fact]
    public async Task WrongPinShowsTheBackendsMessage()
    {
        using var phone = new Phone();
        await phone.Get<IAuthenticationService>().RegisterDevice(new RegisterUserModel { UserID = "DRV001", Type = "MD", DeviceID = "DEV1" });
        var login = phone.Render<LoginPage>();

        foreach (var digit in "54321")
            login.FindAll("button").First(b => b.TextContent == digit.ToString()).Click();

        login.WaitForAssertion(() => Assert.Contains("Invalid PIN, please try again", login.Find(".modal-body").TextContent));
        Assert.Null(phone.Storage.Read<string>("authToken"));
    }

    [Fact]
    public async Task AnExpiredTokenIsRefusedByTheBackend()
    {
        using var phone = new Phone(tokenMinutes: -1);
        await phone.LogIn("DRV001", "MD");

        Assert.False(await phone.Get<IAuthenticationService>().ValidateToken());
        var refusal = await Assert.ThrowsAsync<Exception>(() => phone.Trips.GetVehicleList("CA"));
        Assert.Equal("Your session has expired, please log in again", refusal.Message);
        Assert.EndsWith("/EclipseLogin", phone.Uri);
    }
}
