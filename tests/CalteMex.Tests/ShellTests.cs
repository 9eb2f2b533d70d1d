using System.Net;
using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json;
using Bunit;
using CalteMex.Components;
using CalteMex.Components.AccountPages;
using CalteMex.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Http;
using PelmeNia.APIDataTransfer;
using PelmeNia.ImagesMethods;
using PelmeNia.JWTService;
using PelmeNia.OtherMethods;

namespace CalteMex.Tests;

/// <summary>
/// Issue: the shell — the top menu's clips and CSV files, change password, create a business, token life.
/// </summary>
public class ShellTests : AppTest
{
    public ShellTests(StandIn api) : base(api) { }

    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    private string Uri => Services.GetRequiredService<NavigationManager>().Uri;

    private async Task<HttpClient> Client(string api) => await Services.GetRequiredService<IApiPathFactory>().CreateClient(api);

    private string UserId(IRenderedComponent<Routes> cut)
    {
        var auth = Services.GetRequiredService<AuthContextService>();
        cut.WaitForAssertion(() => Assert.NotNull(auth.UserId), Wait);
        return auth.UserId;
    }

    private async Task<IRenderedComponent<Routes>> SignInAs(string user, string page)
    {
        var cut = Open($"/{page}?sso={await Api.SignInAsync(user)}");
        cut.WaitForAssertion(() => Assert.True(Storage.ContainsKey("access_token")), Wait);
        return cut;
    }

    /// <summary>A new row starred as an index page does, then the top menu told, as those pages do.</summary>
    private async Task<string> StarNewRow(string userId, string name)
    {
        var pos = await Client("APIPos");
        var row = await (await pos.PostAsJsonAsync("shellnote/Create", new { Name = name, CompId = "C1001" })).Content.ReadFromJsonAsync<JsonElement>();
        var id = row.GetProperty("id").GetString();
        await pos.PostAsJsonAsync("UserClip/MarkStar", new { Id = new Dictionary<string, string> { [id] = name }, Host = "http://localhost", ControllerName = "shellnote", CreatedBy = userId });
        await Services.GetRequiredService<UserClippedDataService>().LoadAsync(userId);
        return id;
    }

    private AngleSharp.Dom.IElement Row<T>(IRenderedComponent<T> cut, string text) where T : IComponent =>
        cut.FindAll("#TeUT tbody tr").FirstOrDefault(r => r.TextContent.Contains(text));

    /// <summary>The token renewal timer (fired now in the tests instead of 5 minutes before the token expires).</summary>
    private System.Threading.Timer RenewalTimer()
    {
        var service = Services.GetRequiredService<IAutoTokenRefreshService>();
        return (System.Threading.Timer)service.GetType().GetField("_timer", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(service);
    }

    private void FireRenewal(IRenderedComponent<Routes> cut)
    {
        cut.WaitForAssertion(() => Assert.NotNull(RenewalTimer()), Wait);
        RenewalTimer().Change(TimeSpan.Zero, Timeout.InfiniteTimeSpan);
    }

    [Fact]
    public async Task TopMenu_ClippedData_ListsTheStarredRow_EditsItsRemarksAndDeletesIt()
    {
        var cut = await SignInAndOpen();
        await StarNewRow(UserId(cut), "Shell clip one");

        await cut.InvokeAsync(() => cut.Find("#ClippedDataBtn").Click());
        cut.WaitForAssertion(() => Assert.Contains("Details('http://localhost/index/shellnote/C1001')",
            Row(cut, "Shell clip one").QuerySelector("a")!.GetAttribute("onclick")), Wait);

        await cut.InvokeAsync(() => Row(cut, "Shell clip one").QuerySelectorAll("a")[1].Click());
        cut.WaitForAssertion(() => Assert.Contains("Shell clip one", cut.Find("#EditClippedData").TextContent), Wait);
        await cut.InvokeAsync(() => cut.Find("#EditClippedData input[placeholder=Remarks]").Change("Call the vendor"));
        await cut.InvokeAsync(() => cut.Find("#EditClippedData").Submit());
        cut.WaitForAssertion(() => Assert.Contains("Call the vendor", Row(cut, "Shell clip one").TextContent), Wait);

        await cut.InvokeAsync(() => Row(cut, "Shell clip one").QuerySelectorAll("a")[2].Click());
        cut.WaitForAssertion(() => Assert.Null(Row(cut, "Shell clip one")), Wait);
    }

    [Fact]
    public async Task TopMenu_CsvFiles_ListsAnExportedFile_ThatDownloadsAgain()
    {
        var cut = await SignInAndOpen();
        var name = $"shell_{Guid.NewGuid():N}.csv";
        Assert.Equal("Done", await new JaltaLia(Services.GetRequiredService<IApiPathFactory>())
            .GenericUploadAuthFiles(new List<CsUserDownloadFile> { new() { FileName = "exported row" } }, name, UserId(cut)));
        Services.GetRequiredService<UserCsvStateService>().Increment();

        await cut.InvokeAsync(() => cut.Find("#CsvFilesBtn").Click());
        cut.WaitForAssertion(() => Assert.NotNull(Row(cut, name)), Wait);
        var onclick = Row(cut, name).QuerySelector("a")!.GetAttribute("onclick");
        var url = onclick["DownloadCsvFile('".Length..^2];
        Assert.Contains("exported row", await Api.CreateClient().GetStringAsync(url));
    }

    [Fact]
    public async Task ChangePassword_RefusesAWrongOldPasswordOrAMismatch_AndKeepsTheNewOne()
    {
        var cut = await SignInAs("clerk@calte.mex", "appsview/C1001");
        cut.WaitForAssertion(() => cut.FindAll("div.DpDnLk").First(d => d.TextContent.Contains("Change Password")).Click(), Wait);
        JSInterop.VerifyInvoke("CT.CePp");

        Task Try(string old, string now, string again) => cut.InvokeAsync(() =>
        {
            cut.Find("#OldPassword").Change(old);
            cut.Find("#NewPassword").Change(now);
            cut.Find("#ConfirmPassword").Change(again);
            cut.Find("#ChangePasswordForm").Submit();
        });
        await Try("Wrong@1", "Clerk@456", "Clerk@456");
        cut.WaitForAssertion(() => Assert.Contains("Old password is wrong.", cut.Find("#ChangePasswordMessage").TextContent), Wait);
        await Try("Owner@123", "Clerk@456", "Clerk@457");
        cut.WaitForAssertion(() => Assert.Contains("Passwords do not match.", cut.Markup), Wait);
        Assert.NotNull(await Api.SignInAsync("clerk@calte.mex", "Owner@123"));

        await Try("Owner@123", "Clerk@456", "Clerk@456");
        cut.WaitForAssertion(() => JSInterop.VerifyInvoke("PopUpSuccess"), Wait);
        Assert.Empty(cut.FindAll("#ChangePasswordMessage"));
        Assert.NotNull(await Api.SignInAsync("clerk@calte.mex", "Clerk@456"));
        Assert.Null(await Api.SignInAsync("clerk@calte.mex", "Owner@123"));
    }

    [Fact]
    public async Task OwnerWithoutCompany_CreatesABusiness_AndItsPickedAppShowsInTheHub()
    {
        var cut = await SignInAs("startup@calte.mex", "appsview/NoCompany");
        cut.WaitForAssertion(() => Assert.Contains("/business/mybusiness/create", Uri), Wait);
        cut.WaitForAssertion(() => Assert.Contains("Coordinated Universal Time", cut.Find("#TimeZone").TextContent), Wait);
        cut.WaitForAssertion(() => Assert.Contains("POS Setup", cut.Markup), Wait);

        foreach (var (field, value) in new[] { ("Name", "Mira Startup"), ("CompanyName", "Mira Fresh Foods"), ("CompanyGroupName", "Mira Group"),
                     ("Phone", "9800000001"), ("Email", "startup@calte.mex"), ("PasswordHash", "Mira@123"), ("Address", "12 Market Road"), ("TimeZone", "UTC") })
            await cut.InvokeAsync(() => cut.Find($"#{field}").Change(value));
        var form = cut.FindComponent<CreateOrEditCustomer>();
        var states = JsonSerializer.Serialize(await form.Instance.SearchStateNameUI("APIComp", "GState/GetState?term=Karn"));
        Assert.Contains("Karnataka, India", states);
        await cut.InvokeAsync(() => form.Instance.OnStateSelected(new("KA", "Karnataka", "IN", "India", null)));
        Assert.Equal("Karnataka", cut.Find("#StateName").GetAttribute("value"));
        Assert.Contains("Mysuru", JsonSerializer.Serialize(await form.Instance.SearchCityNameUI("APIComp", "GCity/GetCity?term=Mys&StateId=KA")));
        await cut.InvokeAsync(() => form.Instance.OnCitySelected(new("CY3", "Mysuru", "Mysuru", "Devaraja Mohalla", "570001")));
        await cut.InvokeAsync(() => cut.FindAll("div.FxWhHf33").First(d => d.TextContent.Trim() == "Inventory").QuerySelector("input")!.Change(true));
        await cut.InvokeAsync(() => cut.Find("#Name").Closest("form")!.Submit());

        cut.WaitForAssertion(() => Assert.Contains("sso=", Uri), Wait);
        Assert.DoesNotContain("NoCompany", Uri);
        cut.WaitForAssertion(() => Assert.Contains("Sales &amp; Inventory", cut.Markup), Wait);
        var compId = Uri.Split("/appsview/")[1].Split('?')[0];
        var modules = await (await Client("APISale")).GetFromJsonAsync<JsonElement>($"AppModuleSale/CompanyMappedProjectApps/{compId}/3/U9401");
        Assert.Equal(new[] { "Inventory" }, modules.GetProperty("appsList").EnumerateArray().Select(a => a.GetProperty("name").GetString()));
    }

    [Fact]
    public async Task SignIn_StartsTheTokenRenewal_WhichRenewsTheTokenAndKeepsTheUserIn()
    {
        var cut = await SignInAndOpen();
        var before = Storage["access_token"];
        await Task.Delay(1100);

        FireRenewal(cut);

        cut.WaitForAssertion(() => Assert.NotEqual(before, Storage["access_token"]), Wait);
        Assert.NotNull(RenewalTimer());
        Assert.True((await (await Client("APISale")).GetAsync("AppModuleSale/ProjectList")).IsSuccessStatusCode);
        Assert.DoesNotContain("/login", Uri);
    }

    [Fact]
    public async Task AReloadWithTheStoredToken_StartsTheRenewal_AndAllAppsKeepsTheCompany()
    {
        var hub = await SignInAndOpen();
        hub.WaitForAssertion(() => Assert.Equal("C1001", Storage.GetValueOrDefault("ActiveCompId")), Wait);
        Storage["token_expiry"] = DateTime.UtcNow.AddMinutes(4).ToString("O");   // 56 of its 60 minutes gone

        using var tab = SameTab(new ShellTests(Api));
        var cut = tab.Open("/agent-command");

        cut.WaitForAssertion(() => Assert.True(DateTimeOffset.Parse(tab.Storage["token_expiry"]) > DateTimeOffset.UtcNow.AddMinutes(30)), Wait);
        Assert.NotNull(tab.RenewalTimer());
        cut.FindAll("a").First(a => a.TextContent.Contains("All Apps")).Click();
        cut.WaitForAssertion(() => Assert.Contains("/appsview/C1001?sso=", tab.Uri), Wait);
    }

    [Fact]
    public async Task ACallWithANearlyExpiredToken_RenewsItFirst()
    {
        var cut = await SignInAndOpen();
        var before = Storage["access_token"];
        await Task.Delay(1100);
        Storage["token_expiry"] = DateTime.UtcNow.AddSeconds(5).ToString("O");

        Assert.True((await (await Client("APISale")).GetAsync("AppModuleSale/ProjectList")).IsSuccessStatusCode);
        Assert.NotEqual(before, Storage["access_token"]);
        Assert.True(DateTimeOffset.Parse(Storage["token_expiry"]) > DateTimeOffset.UtcNow.AddMinutes(30));
    }

    [Fact]
    public async Task ARefusedRenewal_LogsTheUserOutToTheSignInPage()
    {
        var cut = await SignInAndOpen();
        cut.WaitForAssertion(() => Assert.NotNull(RenewalTimer()), Wait);
        Storage.Remove("access_token");   // signed out in another tab: the renewal is refused

        FireRenewal(cut);

        cut.WaitForAssertion(() => Assert.EndsWith("/login", Uri), Wait);
        Assert.False(Storage.ContainsKey("token_expiry"));
        Assert.Null(RenewalTimer());
    }

    [Fact]
    public async Task A401OnACallWithAToken_IsRetriedOnce_ThenLogsTheUserOut()
    {
        var sent = new List<string>();
        Services.ConfigureAll<HttpClientFactoryOptions>(o => o.HttpMessageHandlerBuilderActions.Add(b => b.AdditionalHandlers.Add(new Recorder(sent))));
        var cut = await SignInAndOpen();
        cut.WaitForAssertion(() => Assert.Contains("Sales &amp; Inventory", cut.Markup), Wait);
        lock (sent) sent.Clear();
        Storage["access_token"] += "x";   // a token the API no longer takes

        var response = await (await Client("APISale")).GetAsync("AppModuleSale/ProjectList");

        Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
        Assert.Equal(2, sent.Count(u => u.EndsWith("AppModuleSale/ProjectList")));
        cut.WaitForAssertion(() => Assert.EndsWith("/login", Uri), Wait);
        Assert.False(Storage.ContainsKey("access_token"));
    }

    [Fact]
    public async Task ClipList_FollowsTheStarsMadeAndRemovedOnThePages()
    {
        var cut = await SignInAndOpen();
        var userId = UserId(cut);
        await cut.InvokeAsync(() => cut.Find("#ClippedDataBtn").Click());
        var id = await StarNewRow(userId, "Shell clip two");
        cut.WaitForAssertion(() => Assert.NotNull(Row(cut, "Shell clip two")), Wait);

        await (await Client("APIPos")).PostAsJsonAsync("UserClip/UnMarkStar", new { UnStarId = new[] { id } });
        await Services.GetRequiredService<UserClippedDataService>().LoadAsync(userId);
        cut.WaitForAssertion(() => Assert.Null(Row(cut, "Shell clip two")), Wait);
    }

    private sealed class Recorder(List<string> sent) : DelegatingHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken token)
        {
            lock (sent) sent.Add(request.RequestUri!.ToString());
            return base.SendAsync(request, token);
        }
    }
}
