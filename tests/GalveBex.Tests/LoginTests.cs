/*
 * Covers device registration, PIN login and the JWT the backend issues. It checks that the token
 * yields the user's claims through AuthenticationStateProvider, and that an unknown user or a
 * wrong access type is refused at registration. It shows a wrong PIN on both login screens and
 * what an expired token does. The last test checks that a token is accepted before its expiry
 * whatever its payload encodes.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using Bunit;
using GalveBex.Authentication;
using GalveBex.Components.Pages;
using GalveBex.Data.Models;
using GalveBex.Data.Services.Authorizations;
using Microsoft.AspNetCore.Components.Authorization;

namespace GalveBex.Tests;

public class LoginTests
{
    [Fact]
    public async Task RegisteredDeviceLogsInWithItsPinAndTheTokenGivesTheUsersClaims()
    {
        using var phone = new Phone();

        var user = await phone.LogIn("DRV001", "MD");

        // In the returned user record, index 1 holds the user ID and index 9 the user's full name.
        Assert.Equal("DRV001", user.userrec[1]);
        Assert.Equal("Thabo Mokoena", user.userrec[9]);
        Assert.True(await phone.Get<IAuthenticationService>().ValidateToken());
        var state = await phone.Get<AuthenticationStateProvider>().GetAuthenticationStateAsync();
        // The user ID comes back as the "sub" claim, read from the stored token.
        Assert.Equal("DRV001", state.User.FindFirst("sub")?.Value);
    }

    [Fact]
    public async Task RegistrationIsRefusedForAnUnknownUserOrAnotherAccessType()
    {
        using var phone = new Phone();
        var auth = phone.Get<IAuthenticationService>();
        // Collects the exception message from a refused registration. DeviceID is fixed because a
        // refusal must not depend on it.
        async Task<string> Refusal(string userID, string type) => (await Assert.ThrowsAsync<Exception>(() =>
            auth.RegisterDevice(new RegisterUserModel { UserID = userID, Type = type, DeviceID = "DEV1" }))).Message;

        Assert.Equal("User NOBODY is not known", await Refusal("NOBODY", "MD"));
        Assert.Equal("User OFF001 has no access of type MD", await Refusal("OFF001", "MD"));
        // After both refusals, the device still counts as unregistered.
        Assert.Null(await auth.CheckIfRegistered());
    }

    [Fact]
    public async Task WrongPinShowsTheBackendsMessageAndTheRightOneThenLogsIn()
    {
        using var phone = new Phone();
        await phone.Get<IAuthenticationService>().RegisterDevice(new RegisterUserModel { UserID = "DRV001", Type = "MD", DeviceID = "DEV1" });
        var login = phone.Open<LoginPage>("/EclipseLogin");
        // Registers with the first PIN "12345", then types a different PIN on the keypad.
        PageTests.EnterPin(login, "54321");
        login.WaitForAssertion(() => Assert.Contains("Invalid PIN, please try again", login.Find(".modal-body").TextContent));
        // A failed login must leave no token in storage.
        Assert.Null(phone.Storage.Read<string>("authToken"));
        login.Find(".modal-footer button").Click();
        PageTests.EnterPin(login, "12345");
        phone.WaitForUri("/");

        // The Login form is a second way in, and it must show the same backend message for a wrong
        // PIN.
        var form = phone.Render<Login>();
        form.Find("#password").Change("54321");
        await form.Find("form").SubmitAsync(new EventArgs());
        form.WaitForAssertion(() => Assert.Contains("Invalid PIN, please try again", form.Markup));
    }

    [Fact]
    public async Task AnExpiredTokenIsRefusedByTheBackend()
    {
        // With a lifetime of -1 minutes, the backend issues a token that has already expired.
        using var phone = new Phone(tokenMinutes: -1);
        await phone.LogIn("DRV001", "MD");

        Assert.False(await phone.Get<IAuthenticationService>().ValidateToken());
        var state = await phone.Get<AuthenticationStateProvider>().GetAuthenticationStateAsync();
        Assert.False(state.User.Identity!.IsAuthenticated);
        // With the expired token, the vehicle list comes back empty instead of throwing, and the
        // app navigates to the login page. An approval action throws with the session message
        // instead.
        Assert.Empty(await phone.Trips.GetVehicleList("CA"));
        Assert.EndsWith("/EclipseLogin", phone.Uri);
        var refusal = await Assert.ThrowsAsync<Exception>(() => phone.Get<IAuthService>().AcceptRejectAction("A", "PURP0010T&RFA08002000001", "1"));
        Assert.Contains("Your session has expired, please log in again", refusal.Message);
    }

    [Fact]
    public async Task ATokenIsValidBeforeItsExpiryWhateverItsPayloadHolds()
    {
        using var phone = new Phone();
        // Built without signing credentials and with an expiry an hour ahead. The extra claim is
        // chosen so the Base64url payload contains '_', which plain Base64 decoding rejects; the
        // next assertion makes sure it does.
        var token = new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken(claims: [new Claim("sub", "DRV001"), new Claim("note", "Full load???")], expires: DateTime.UtcNow.AddHours(1)));
        Assert.Contains('_', token.Split('.')[1]);
        // Stored as JSON text, as the app's localStorage writes would store it.
        phone.Storage.Items["authToken"] = System.Text.Json.JsonSerializer.Serialize(token);

        Assert.True(await phone.Get<IAuthenticationService>().ValidateToken());
        var state = await phone.Get<AuthenticationStateProvider>().GetAuthenticationStateAsync();
        Assert.Equal("DRV001", state.User.FindFirst("sub")?.Value);
    }
}
