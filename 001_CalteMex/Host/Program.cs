using CalteMex.Components;
using CalteMex.Components.Base;
using CalteMex.Host.Components;
using CalteMex.Services;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.FileProviders;
using PelmeNia.APIDataTransfer;
using PelmeNia.ImagesMethods;
using PelmeNia.JWTService;

namespace CalteMex.Host
{
    /// <summary>
    /// The start: a Blazor Web App serving the CalteMex pages over an interactive server circuit.
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            // Serves the libraries' and the framework's static files from the build output in every environment.
            builder.WebHost.UseStaticWebAssets();
            builder.Services.AddRazorComponents().AddInteractiveServerComponents();
            AddAppServices(builder.Services, builder.Configuration);

            var app = builder.Build();
            app.UseStaticFiles(new StaticFileOptions
            {
                FileProvider = new PhysicalFileProvider(Path.GetFullPath(
                    Path.Combine(builder.Environment.ContentRootPath, app.Configuration["CtScriptFolder"]))),
                RequestPath = "/ct"
            });
            app.UseAntiforgery();
            app.MapStaticAssets();
            MapSignIn(app);
            app.MapRazorComponents<App>()
                .AddInteractiveServerRenderMode()
                .AddAdditionalAssemblies(typeof(Routes).Assembly);
            app.Run();
        }

        /// <summary>
        /// Every service the pages inject, scoped to the circuit; the tests register them through this too.
        /// </summary>
        public static void AddAppServices(IServiceCollection services, IConfiguration config)
        {
            APIImageNFilePath.BaseUrl = config["ApiPaths:APIImageNFile"];
            services.AddHttpClient();
            foreach (var api in config.GetSection("ApiPaths").GetChildren())
                services.AddHttpClient(api.Key, client => client.BaseAddress = new Uri(api.Value));
            services.AddScoped(sp => sp.GetRequiredService<IHttpClientFactory>().CreateClient("APIPos"));

            services.AddAuthorizationCore();
            services.AddScoped<ITokenStore, WasmTokenStore>();
            services.AddScoped<JwtAuthStateProvider>();
            services.AddScoped<AuthenticationStateProvider>(sp => sp.GetRequiredService<JwtAuthStateProvider>());
            services.AddScoped<AuthContextService>();
            services.AddScoped<ISsoService, SsoService>();
            services.AddScoped<IJwtRefreshService, JwtRefreshService>();
            services.AddScoped<IAutoTokenRefreshService, AutoTokenRefreshService>();
            services.AddScoped<IApiPathFactory, ApiPathFactory>();

            services.AddScoped<CompContext>();
            services.AddScoped<LayoutState>();
            services.AddScoped<IExternalNavigator, ExternalNavigator>();
            services.AddScoped<FormDropdownService>();
            services.AddScoped<FormDropdownService2>();
            services.AddScoped<FormResetService>();
            services.AddScoped<AutocompleteService>();
            services.AddScoped<SearchEventService>();
            services.AddScoped<UserClippedDataService>();
            services.AddScoped<UserCsvStateService>();
            services.AddScoped<JaltaLia>();
            services.AddScoped<CodingAgentService>();
        }

        /// <summary>
        /// The sign-in page is the stand-in's (LoginUrl); it sends the browser back here with ?sso=.
        /// </summary>
        private static void MapSignIn(WebApplication app)
        {
            IResult ToSignIn(HttpContext context) => Results.Redirect(
                $"{app.Configuration["LoginUrl"]}?returnUrl={Uri.EscapeDataString($"{context.Request.Scheme}://{context.Request.Host}{context.Request.PathBase}/")}");
            app.MapGet("/login", ToSignIn);
            app.MapGet("/account/login", ToSignIn);
        }
    }
}
