/*
 * Draws the report charts and sets up a tab control through JavaScript after rendering. A flag,
 * cleared on every parameter set and checked after each render, makes this setup run once per
 * parameter update, and only once the DOM exists.
 */
using PelmeNia.ChartReport;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace CalteMex.Components.GenericPages
{
    public partial class DynamicTableReport : ComponentBase
    {
        [Parameter]
        public ChartDataViewModel? Model { get; set; }

        [Inject]
        private IJSRuntime JS { get; set; } = default!;

        private bool chartsInitialized = false;

        protected override void OnParametersSet()
        {
            chartsInitialized = false;
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // A null Model leaves the flag false, so setup runs on a later render once Model
            // arrives.
            if (chartsInitialized || Model == null)
                return;

            // The flag is set before awaiting, so renders during the JS calls don't repeat them.
            chartsInitialized = true;

            await JS.InvokeVoidAsync("initReportCharts",
                Model.Dates,
                Model.UserData,
                Model.TotalEntriesPerDate);

            // Initialize Tab Control AFTER charts & DOM are ready
            var tabOptions = new Dictionary<string, object?>
            {
                ["Id"] = "TabReport",
                ["Active"] = 0,
                ["NavAlign"] = "Top",
                ["NavWidthPercent"] = 28,
                ["NavLinkHeightPx"] = 40
            };

            await JS.InvokeVoidAsync("CT.TbCt", tabOptions);
        }

    }
}
