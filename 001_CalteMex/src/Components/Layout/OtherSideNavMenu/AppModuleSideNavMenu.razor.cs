/*
 * Renders the side navigation used on app module pages: a logo, an "All Apps" entry and a "Sales &
 * Inventory" entry. "All Apps" leaves the application for the hub, going through an SSO URL when
 * the SSO service provides one. Location changes update LayoutState's side nav link from the
 * route. After every render the current link is highlighted, but only once LayoutState is ready
 * and the script sets window.__sideNavReady. On the first render the component initializes the
 * SideNav script, marks LayoutState ready and sets the link from the current URL.
 */
using CalteMex.Components.Base;
using CalteMex.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using PelmeNia.JWTService;
using Microsoft.Extensions.Configuration;
using CalteMex.Components.Layout;
using Microsoft.AspNetCore.WebUtilities;

namespace CalteMex.Components.Layout.OtherSideNavMenu
{
    public class AppModuleSideNavMenu : BasePage, IDisposable
    {
        [Inject] private ISsoService SsoService { get; set; } = default!;
        [Inject] private IConfiguration Config { get; set; } = default!;
        /// <summary>
        /// Holds the link from the most recent highlight attempt, whether or not the script was
        /// ready.
        /// </summary>
        private string? _lastHighlighted;

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "section");
            __builder.AddAttribute(1, "class", "NvSdSn BrTpRtRs15 CrBdWe MnTp25 BxSwCrGy");
            __builder.OpenElement(2, "div");
            __builder.AddAttribute(3, "class", "NvSd");
            __builder.OpenComponent<SideNavMenuLogo>(4);
            __builder.CloseComponent();
            __builder.AddMarkupContent(5, "\r\n\r\n        ");
            __builder.OpenElement(6, "div");
            __builder.AddAttribute(7, "class", "NvSdDnLtRt CrBdWe95");
            __builder.OpenElement(8, "div");
            __builder.AddAttribute(9, "class", "NvSdLkSn");

            __builder.OpenElement(10, "div");
            __builder.AddAttribute(11, "class", "NvSdLkCr");
            __builder.OpenElement(12, "div");
            __builder.AddAttribute(13, "class", "NvSdLk");
            // The LkName values match the route segments these entries lead to: /appsview/ and
            // /appmodule/.
            __builder.AddAttribute(14, "LkName", "appsview");
            __builder.AddMarkupContent(15, "<i class='CT-AppsSolid FtSe20'></i>\r\n                        ");
            __builder.OpenElement(16, "a");
            __builder.AddAttribute(17, "class", "NvSdLkNe Wh100p");
            __builder.AddAttribute(18, "style", "cursor:pointer;");
            __builder.AddAttribute(19, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new System.Func<System.Threading.Tasks.Task>(GoToAllApps)));
            __builder.AddContent(20, " All Apps");
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(21, "\r\n\r\n                ");

            __builder.OpenElement(22, "div");
            __builder.AddAttribute(23, "class", "NvSdLkCr");
            __builder.OpenElement(24, "div");
            __builder.AddAttribute(25, "class", "NvSdLk");
            __builder.AddAttribute(26, "LkName", "appmodule");
            __builder.AddMarkupContent(27, "<i class='CT-POSComputer FtSe20'></i>\r\n                        ");
            __builder.OpenElement(28, "a");
            // The "module=AppModule" query value is what MainLayout's
            // RestoreModuleFromUrlOrStorage reads to switch the active module.
            __builder.AddAttribute(29, "href", "/appmodule/" + comp.Id + "?module=AppModule");
            __builder.AddAttribute(30, "class", "NvSdLkNe Wh100p");
            __builder.AddMarkupContent(31, " Sales & Inventory");
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();

            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(32, "\r\n\r\n\r\n");
            __builder.AddMarkupContent(33, "<div class=\"NvSdOpenDv NvSdOnBn VwOyDp\">\r\n    N<br>\r\n    A<br>\r\n    V<br></div>");
        }

        /// <summary>
        /// The hub base comes from the HubUrl setting, falling back to this app's own base URI,
        /// with any trailing '/' trimmed. For example, a HubUrl ending in '/' and an Id of 7 give
        /// "&lt;hub&gt;/appsview/7" with a single slash. A null SSO URL falls back to the plain
        /// target. The navigation uses forceLoad because the target is a full page load.
        /// </summary>
        async Task GoToAllApps()
        {
            var targetUrl = Config["HubUrl"]?.TrimEnd('/')
                ?? Nav.BaseUri.TrimEnd('/');
            var fullTargetUrl = $"{targetUrl}/appsview/{comp.Id}";

            var ssoUrl = await SsoService.GetSsoUrlAsync(fullTargetUrl);

            Nav.NavigateTo(ssoUrl ?? fullTargetUrl, forceLoad: true);
        }


        /// <summary>
        /// The same method is added here and removed in Dispose, so disposal fully detaches the
        /// handler from NavigationManager.
        /// </summary>
        protected override void OnInitialized() => Nav.LocationChanged += OnLocationChanged;

        void OnLocationChanged(object? sender, LocationChangedEventArgs e)
        {

            LayoutState.SetSideNavFromRoute(e.Location);
            // LocationChanged may be raised outside the renderer's context, hence InvokeAsync.
            InvokeAsync(StateHasChanged);
        }
        public void Dispose() => Nav.LocationChanged -= OnLocationChanged;


        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                await Task.Delay(50);
                await JS.InvokeVoidAsync("SideNav.init", new
                {
                    defaultCollapsed = false,
                    animate = true,
                    highlightOnLoad = false,
                    hoverDelay = 20,
                    animationDuration = 2000,
                    collapsedWidth = "240px"
                });
                // Marking the layout ready and setting the link before ApplyHighlightAsync lets
                // the first render already pass both early-return checks.
                LayoutState.MarkReady();
                LayoutState.SetSideNavFromRoute(Nav.Uri);
            }
            // Runs after every render, so the highlight follows route changes once the re-render
            // from OnLocationChanged completes.
            await ApplyHighlightAsync();
        }

        /// <summary>
        /// There are three separate exits. It stops when LayoutState is not ready, when there is no
        /// current link, and when the script has not set window.__sideNavReady to true. Only when
        /// all three pass does it call SideNav.highlight with the link.
        /// </summary>
        private async Task ApplyHighlightAsync()
        {
            if (!LayoutState.IsReady)
            {
                return;
            }

            var link = LayoutState.CurrentSideNavLink;
            if (string.IsNullOrWhiteSpace(link)) return;

            _lastHighlighted = link;

            // The interop call evaluates the expression in the page and returns its boolean
            // result. Any value other than true counts as not ready.
            var ready = await JS.InvokeAsync<bool>(
       "eval",
       "window.__sideNavReady === true");

            if (!ready)
            {
                return;
            }

            _lastHighlighted = link;
            await JS.InvokeVoidAsync("SideNav.highlight", new { link });
        }
    }
}
