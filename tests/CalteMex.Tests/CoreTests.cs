using System.Security.Claims;
using System.Text;
using Bunit;
using CalteMex.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using PelmeNia.APIDataTransfer;
using PelmeNia.CTSecurity;
using PelmeNia.JWTService;
using PelmeNia.OtherMethods;
using PelmeNia.Pagination;

namespace CalteMex.Tests;

/// <summary>
/// Issue: the start — sign-in, the apps hub, the module chooser, the module homes, logout.
/// </summary>
public class CoreTests : AppTest
{
    public CoreTests(StandIn api) : base(api) { }

    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    [Fact]
    public async Task SignIn_OpensTheAppsHubWithWelcomeAndTiles_AndAWrongPasswordIsRefused()
    {
        Assert.Null(await Api.SignInAsync(password: "wrong"));

        var cut = await SignInAndOpen();

        cut.WaitForAssertion(() =>
        {
            Assert.Contains("Welcome", cut.Markup);
            Assert.Contains("Asha Owner", cut.Markup);
            Assert.Contains("Sales &amp; Inventory", cut.Markup);
        }, Wait);
        Assert.DoesNotContain("sso=", Services.GetRequiredService<NavigationManager>().Uri);
    }

    [Fact]
    public async Task AppTile_OpensTheModuleChooser_AndAModuleTileOpensItsHomeWithItsSideMenu()
    {
        var cut = await SignInAndOpen();
        var nav = Services.GetRequiredService<NavigationManager>();

        cut.WaitForAssertion(() => cut.Find("div.FxWhHf25").Click(), Wait);
        Assert.EndsWith("/appmodule/C1001", nav.Uri);
        cut.WaitForAssertion(() => Assert.Contains("Inventory", cut.Markup), Wait);

        foreach (var (module, active, link) in new[]
        {
            ("POS Setup", CsSideNavModule.PosSetup, "/indexitem/item/C1001"),
            ("Inventory", CsSideNavModule.Inventory, "/index/store/C1001"),
            ("Billing", CsSideNavModule.PosBilling, "/billinghome/C1001/PA3"),
        })
        {
            nav.NavigateTo("/appmodule/C1001");
            cut.WaitForAssertion(() => cut.FindAll("a.CrurPr").First(d => d.TextContent.Contains(module)).Click(), Wait);
            cut.WaitForAssertion(() =>
            {
                Assert.Equal(active, Services.GetRequiredService<LayoutState>().ActiveModule);
                Assert.Contains(link, cut.Markup);
            }, Wait);
        }

        // "All Apps" goes back to the hub through single sign-on, a new load in this tab: the hub has its own menu.
        using var tab = SameTab(new CoreTests(Api));   // the tab's storage as the module left it
        cut.FindAll("a").First(a => a.TextContent.Contains("All Apps")).Click();
        cut.WaitForAssertion(() => Assert.Contains("/appsview/C1001?sso=", nav.Uri), Wait);
        var hub = tab.Open(new Uri(nav.Uri).PathAndQuery);
        hub.WaitForAssertion(() => Assert.Equal("None", tab.Storage["ActiveModule"]), Wait);
        Assert.Contains("AI Agent Centre", hub.Markup);
    }

    [Fact]
    public async Task Logout_ClearsTheSessionAndGoesToTheSignInPage_AndNoDataLoadsAfter()
    {
        var cut = await SignInAndOpen();
        cut.WaitForAssertion(() => Assert.Contains("Asha Owner", cut.Markup), Wait);

        cut.FindAll("div.DpDnLk").First(d => d.TextContent.Contains("Logout")).Click();

        cut.WaitForAssertion(() => Assert.EndsWith("/login", Services.GetRequiredService<NavigationManager>().Uri), Wait);
        Assert.False(Storage.ContainsKey("access_token"));
        var client = await Services.GetRequiredService<IApiPathFactory>().CreateClient("APISale");
        Assert.Equal(System.Net.HttpStatusCode.Unauthorized, (await client.GetAsync("AppModuleSale/ProjectList")).StatusCode);
    }

    [Theory]
    [InlineData(10, 0, 1, 1, 0, false, false)]
    [InlineData(10, 95, 1, 1, 5, false, true)]
    [InlineData(10, 95, 7, 6, 5, true, true)]
    [InlineData(10, 95, 10, 6, 5, true, false)]
    [InlineData(25, 60, 9, 1, 3, true, false)]
    public async Task Pager_ShowsAWindowOfFivePages_AndPreviousNextOnlyWhereThereIsAPage(
        int size, int total, int page, int start, int buttons, bool previous, bool next)
    {
        var paging = await new PaginationMethod().PaginationData(size, total, page);

        Assert.Equal((start, buttons, previous, next), (paging.PageStartNumber, paging.PageSelectButtonCount, paging.ShowPagePreviousLink, paging.ShowPageNextLink));
        Assert.Contains(size, paging.PageSizeSelectList);
        Assert.Equal(total, paging.NetRecords);
    }

    [Fact]
    public async Task JwtClaims_ArraysBecomeSeveralClaims_AndABadTokenGivesNone()
    {
        var store = new MemoryTokenStore();
        var provider = new JwtAuthStateProvider(store);
        var payload = Base64UrlEncoder.Encode("{\"http://schemas.microsoft.com/ws/2008/06/identity/claims/role\":[\"Owner\",\"DataExtract\"],\"companyName\":\"Ä?>~\"}");
        await provider.SetTokenAsync(new CsLoginCookies { AccessToken = $"h.{payload}.s", Timezone = "UTC" });

        var user = (await provider.GetAuthenticationStateAsync()).User;
        Assert.Equal(new[] { "Owner", "DataExtract" }, user.FindAll(ClaimTypes.Role).Select(c => c.Value));
        Assert.Equal("Ä?>~", user.FindFirst("companyName")?.Value);

        await store.SetAsync("access_token", "not-a-jwt");
        Assert.False((await provider.GetAuthenticationStateAsync()).User.Identity.IsAuthenticated);
        Assert.Null(await store.GetAsync("access_token"));
    }

    [Fact]
    public void Encryption_RoundTripsWithAndWithoutAKey_AndBase64UrlHasNoUnsafeCharacters()
    {
        const string text = "Calte/Mex+data?=&", key = "0123456789abcdef0123456789abcdef";
        Assert.Equal(text, EncryptFixed.Decrypt(EncryptFixed.Encrypt(text)));
        Assert.Equal(text, EncryptFixed.Decrypt(key, EncryptFixed.Encrypt(key, text)));
        Assert.Equal(EncryptFixed.Encrypt(key, text), EncryptFixed.Encrypt(key, text));
        Assert.Equal(text, EncryptDynamic.Decrypt(EncryptDynamic.Encrypt(text)));
        Assert.Equal(text, EncryptDynamic.Decrypt(key, EncryptDynamic.Encrypt(key, text)));
        Assert.NotEqual(EncryptDynamic.Encrypt(key, text), EncryptDynamic.Encrypt(key, text));

        var bytes = new byte[] { 0xfb, 0xff, 0xfe, 0x3e, 0x3f };
        var encoded = Base64UrlEncoder.Encode(bytes);
        Assert.DoesNotContain('+', encoded);
        Assert.DoesNotContain('/', encoded);
        Assert.DoesNotContain('=', encoded);
        Assert.Equal(bytes, Base64UrlEncoder.DecodeBytes(encoded));
    }

    private sealed class MemoryTokenStore : ITokenStore
    {
        private readonly Dictionary<string, string> _values = new();
        public Task SetAsync(string key, string value) { _values[key] = value; return Task.CompletedTask; }
        public Task<string> GetAsync(string key) => Task.FromResult(_values.GetValueOrDefault(key));
        public Task RemoveAsync(string key) { _values.Remove(key); return Task.CompletedTask; }
    }
}
