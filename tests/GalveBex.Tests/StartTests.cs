/*
 * Checks that the app's host serves the root page with a reference to the Blazor script and serves
 * that script. The second test checks that the nav menu's title follows the link clicked. The
 * third checks that the login keypad builds the PIN digit by digit, with DEL and CLR.
 */
using Bunit;
using GalveBex.Components.Layout;
using GalveBex.Components.Pages;

namespace GalveBex.Tests;

public class StartTests
{
    [Fact]
    public async Task TheStartServesTheRootPageAndTheBlazorScript()
    {
        // Real HTTP through the shared factory, with no bUnit rendering involved.
        var client = Phone.App.CreateClient();

        Assert.Contains("_framework/blazor.web.js", await client.GetStringAsync("/"));
        var script = await client.GetAsync("/_framework/blazor.web.js");
        Assert.True(script.IsSuccessStatusCode);
    }

    [Fact]
    public void NavMenuTitleFollowsTheItemClicked()
    {
        using var phone = new Phone();
        var menu = phone.Render<NavMenu>();
        string Title() => menu.Find(".navbar-brand").TextContent;

        // Links are taken by position. The first link brings back the brand title shown at start.
        menu.FindAll("a")[1].Click();
        Assert.Equal("Process Trips", Title());
        menu.FindAll("a")[2].Click();
        Assert.Equal("Truck Allocation", Title());
        menu.FindAll("a")[0].Click();
        Assert.Equal("Contoso Logistics", Title());
    }

    [Fact]
    public void LoginKeypadBuildsThePin()
    {
        using var phone = new Phone();
        var login = phone.Render<LoginPage>();
        void Press(string key) => login.FindAll("button").First(b => b.TextContent == key).Click();
        string Pin() => login.Find("#password").GetAttribute("value") ?? "";

        // DEL removes only the last digit and CLR empties the field. A leading zero is kept
        // because the PIN is built as text.
        Press("1"); Press("2"); Press("3");
        Assert.Equal("123", Pin());
        Press("DEL");
        Assert.Equal("12", Pin());
        Press("CLR");
        Assert.Equal("", Pin());
        Press("0"); Press("9");
        Assert.Equal("09", Pin());
    }
}
