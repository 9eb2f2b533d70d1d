/*
 * Keeps the side navigation's highlighted link in step with the current route and sends users to
 * the hub's apps view through single sign-on. After the first render it starts the client-side nav
 * script, marks the shared layout state ready and seeds its link; route changes update that link,
 * and every render pushes it to the script once both sides are ready.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using CalteMex.Components.Base;
using CalteMex.Services;
using PelmeNia;
using PelmeNia.JWTService;
using System;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;

namespace CalteMex.Components.Layout
{
    public partial class SideNavMenu : BasePage, IDisposable
    {
        [Inject] private ISsoService SsoService { get; set; } = default!;
        [Inject] private IConfiguration Config { get; set; } = default!;
        private string? _lastHighlighted;

        private async Task GoToAllApps()
        {
            // Trailing slashes are trimmed from the configured hub address, or the base URI when
            // unset, so the joined path has one slash.
            var hubUrl = Config["HubUrl"]?.TrimEnd('/') ?? Nav.BaseUri.TrimEnd('/');
            var targetUrl = $"{hubUrl}/appsview/{comp.Id}";
            var ssoUrl = await SsoService.GetSsoUrlAsync(targetUrl);
            Nav.NavigateTo(ssoUrl ?? targetUrl, forceLoad: true);
        }
        protected override void OnInitialized()
        {
            Nav.LocationChanged += OnLocationChanged;
        }

        private void OnLocationChanged(object? sender, LocationChangedEventArgs e)
        {
            // Compute and publish new link to layout state
            LayoutState.SetSideNavFromRoute(e.Location);
            // The event can be raised outside the renderer's context, so the re-render is
            // marshalled through InvokeAsync.
            InvokeAsync(StateHasChanged);
        }

        public void Dispose()
        {
            Nav.LocationChanged -= OnLocationChanged;
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                await Task.Delay(50);
                await JS.InvokeVoidAsync("SideNav.init", new
                {
                    collapsed = false,
                    oneAtATime = true,
                    closeOnNavigation = false,
                    slideDurationMs = 20,
                    animationDurationMs = 2000,
                    openNavSize = "240px"
                });

                LayoutState.MarkReady();
                // LocationChanged is not raised for the initial address, so the current URI seeds
                // the link here.
                LayoutState.SetSideNavFromRoute(Nav.Uri);
            }

            await ApplyHighlightAsync();
        }

        private async Task ApplyHighlightAsync()
        {
            if (!LayoutState.IsReady)
                return;

            var link = LayoutState.CurrentSideNavLink;

            if (string.IsNullOrWhiteSpace(link))
                return;

            _lastHighlighted = link;

            // Until the script sets its ready flag, each render skips the highlight and the next
            // one retries.
            var isReady = await JS.InvokeAsync<bool>("eval", "window.__sideNavReady === true");
            if (!isReady)
                return;

            _lastHighlighted = link;
            await JS.InvokeVoidAsync("SideNav.highlight", link);
        }
    }
}
