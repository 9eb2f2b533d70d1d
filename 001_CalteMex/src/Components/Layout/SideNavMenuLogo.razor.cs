/*
 * Starts the client-side side nav script once after the first render, with the same options the
 * main side menu passes, and lets the logo switch the script's partial mode.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using CalteMex.Components.Base;
using CalteMex.Services;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace CalteMex.Components.Layout
{
    public partial class SideNavMenuLogo : BasePage
    {
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // This initializes the overlay/drawer sidenav if it is on
                await JS.InvokeVoidAsync("SideNav.init", new
                {
                    collapsed = false,
                    oneAtATime = true,
                    closeOnNavigation = false,
                    slideDurationMs = 20,
                    animationDurationMs = 2000,
                    openNavSize = "240px"
                });
            }
        }

        private async Task TogglePartial()
        {
            // The toggling is done entirely in the script; nothing here tracks the state or
            // re-renders.
            await JS.InvokeVoidAsync("SideNav.togglePartial");
        }
    }
}
