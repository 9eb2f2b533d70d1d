using Bunit;
using CalteMex.Components;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Http;

namespace CalteMex.Tests;

/// <summary>
/// The API and sign-in stand-in, run in process once for all tests.
/// </summary>
public sealed class StandIn : WebApplicationFactory<ApiServer.Program>
{
    /// <summary>
    /// Signs in on the stand-in's page as a user would and returns the single sign-on token it hands back.
    /// </summary>
    public async Task<string> SignInAsync(string user = "owner@calte.mex", string password = "Owner@123")
    {
        var client = CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });
        var response = await client.PostAsync("/signin", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["userName"] = user, ["password"] = password, ["returnUrl"] = "http://localhost/"
        }));
        var location = response.Headers.Location?.ToString() ?? "";
        return location.Contains("sso=") ? location[(location.IndexOf("sso=") + 4)..] : null;
    }
}

[CollectionDefinition("app")]
public sealed class AppCollection : ICollectionFixture<StandIn> { }

/// <summary>
/// A bunit context with the host's own service registrations, its settings, and every API client's
/// requests going to the in-process stand-in. The browser's storage is emulated; other script calls are
/// loose.
/// </summary>
[Collection("app")]
public abstract class AppTest : BunitContext
{
    protected readonly StandIn Api;
    protected readonly Dictionary<string, string> Storage = new();

    protected AppTest(StandIn api)
    {
        Api = api;
        JSInterop.Mode = JSRuntimeMode.Loose;
        JSInterop.AddInvocationHandler(new StorageGet(Storage));
        JSInterop.SetupVoid(i => i.Identifier.EndsWith("Storage.setItem") && Remember(i)).SetVoidResult();
        JSInterop.SetupVoid(i => i.Identifier.EndsWith("Storage.removeItem") && Storage.Remove((string)i.Arguments[0]) | true).SetVoidResult();

        var config = new ConfigurationBuilder().AddJsonFile(Path.Combine(AppContext.BaseDirectory, "host.appsettings.json")).Build();
        Services.AddSingleton<IConfiguration>(config);
        CalteMex.Host.Program.AddAppServices(Services, config);
        Services.ConfigureAll<HttpClientFactoryOptions>(o =>
            o.HttpMessageHandlerBuilderActions.Add(b => b.PrimaryHandler = new Network(this, api.Server.CreateHandler())));
    }

    /// <summary>
    /// While set, every table search call fails as it does when the network is down.
    /// </summary>
    private bool _tableSearchFails;

    /// <summary>
    /// A new load of a page in this browser tab: the given test's own circuit over this tab's storage.
    /// </summary>
    protected TTab SameTab<TTab>(TTab tab) where TTab : AppTest
    {
        foreach (var (key, value) in Storage) tab.Storage[key] = value;
        return tab;
    }

    private bool Remember(JSRuntimeInvocation i)
    {
        Storage[(string)i.Arguments[0]] = (string)i.Arguments[1];
        return true;
    }

    /// <summary>
    /// Opens the app at a URL the way the browser does: the router picks the page, inside MainLayout.
    /// </summary>
    protected IRenderedComponent<Routes> Open(string relativeUrl)
    {
        Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo(relativeUrl);
        return Render<Routes>();
    }

    /// <summary>
    /// Signs in on the stand-in and opens the app with the single sign-on token, as the sign-in page does.
    /// </summary>
    protected async Task<IRenderedComponent<Routes>> SignInAndOpen(string page = "appsview/C1001")
    {
        var sso = await Api.SignInAsync();
        Assert.NotNull(sso);
        var cut = Open($"/{page}?sso={sso}");
        cut.WaitForAssertion(() => Assert.True(Storage.ContainsKey("access_token")), TimeSpan.FromSeconds(10));
        return cut;
    }

    /// <summary>
    /// Runs the table search of an item's cost price (tab 4) and selling price (tab 5) lists with empty boxes:
    /// each must still list only that item's prices.
    /// </summary>
    protected static void PriceListSearchesKeepToTheItem(IRenderedComponent<Routes> cut, int costRows, int sellingRows)
    {
        var wait = TimeSpan.FromSeconds(10);
        cut.WaitForAssertion(() => cut.Find("#TabItemIndexCt4 #SearchRightSolidBtn").Click(), wait);
        cut.WaitForAssertion(() => cut.Find("#TabItemIndexCt5 #SearchRightSolidBtn").Click(), wait);
        cut.WaitForAssertion(() =>
        {
            Assert.Contains("Table Search", cut.Find("#TabItemIndexCt4").TextContent);
            Assert.Contains("Table Search", cut.Find("#TabItemIndexCt5").TextContent);
            Assert.Equal(costRows, cut.FindAll("#TabItemIndexCt4 a[id^='EditBtn']").Count);
            Assert.Equal(sellingRows, cut.FindAll("#TabItemIndexCt5 a[id^='EditBtn']").Count);
        }, wait);
    }

    /// <summary>
    /// Runs the table search of the list (within <paramref name="scope"/>) while its call fails as on a lost
    /// network: the list shows the error popup instead of ending the session.
    /// </summary>
    protected void TableSearchOffline(IRenderedComponent<Routes> cut, string scope = "")
    {
        var wait = TimeSpan.FromSeconds(10);
        var shown = JSInterop.Invocations["PopUpError"].Count;
        _tableSearchFails = true;
        try
        {
            cut.WaitForAssertion(() => cut.Find(scope + "#SearchRightSolidBtn").Click(), wait);
            cut.WaitForAssertion(() => Assert.True(JSInterop.Invocations["PopUpError"].Count > shown), wait);
        }
        finally
        {
            _tableSearchFails = false;
        }
    }

    private sealed class Network(AppTest test, HttpMessageHandler server) : DelegatingHandler(server)
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            => test._tableSearchFails && request.RequestUri!.AbsolutePath.EndsWith("/TableSearch")
                ? throw new HttpRequestException("The network is down.")
                : base.SendAsync(request, cancellationToken);
    }

    private sealed class StorageGet : JSRuntimeInvocationHandlerBase<string>
    {
        private readonly Dictionary<string, string> _storage;

        public StorageGet(Dictionary<string, string> storage) : base(i => i.Identifier.EndsWith("Storage.getItem"), false)
            => _storage = storage;

        protected override Task<string> HandleAsync(JSRuntimeInvocation invocation)
            => Task.FromResult(_storage.GetValueOrDefault((string)invocation.Arguments[0]));
    }
}
