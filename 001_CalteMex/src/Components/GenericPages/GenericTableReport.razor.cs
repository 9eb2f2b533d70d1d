using CalteMex.Components.Base;
using PelmeNia.ChartReport;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Net.Http.Json;

namespace CalteMex.Components.GenericPages
{
    /// <summary>
    /// Entries of any model per user and date (GET {C}/TableReport/{compId}) in DynamicTableReport.
    /// AppModuleId, when given (billing), keeps that module active in the menu.
    /// </summary>
    [Route("/tablereport/{ClassName}/{CompId}")]
    [Route("/tablereport/{ClassName}/{CompId}/{AppModuleId}")]
    public class GenericTableReport : BasePage
    {
        [Parameter]
        public string ClassName { get; set; }
        [Parameter]
        public string AppModuleId { get; set; }
        public ChartDataViewModel Model { get; set; }

        private string _previousRoute;
        private bool _pendingLoad;

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "DyFx FxDnCn Mm:FxDnRw PgLtRt10 Wh100p BrRs15");
            __builder.OpenElement(2, "div");
            __builder.AddAttribute(3, "class", "CrWe DyFx FxGw1 Wh100p FtSe18 Mm:Ftse30 FtWt600");
            __builder.OpenElement(4, "h1");
            __builder.AddAttribute(5, "class", "FxGw1 FtSe20 Mm:FtSe25 Le:FtSe32");
            __builder.AddContent(6, TableDisplayName);
            __builder.AddContent(7, " Report");
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(8, "<div class=\"DyFx FxJyCtFxEd Wh100p PgTp10\"><button id=\"BackBtn\" class=\"CrBdWe CrBrTe BrRs18 PgTpBm3 PgLtRt5 FtSe19 PgTpBm1 BxSwCrGy HrTmSeo94 ToolTipButton PnRe\" ot='{\"Tt\":\"All Entries\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}' onclick=\"history.back();\"><i class=\"CT-List-OLine\"></i></button></div>");
            __builder.CloseElement();

            __builder.OpenElement(9, "div");
            __builder.AddAttribute(10, "class", "CrBdWe91 Gp5 Pg10 BrRs20 MnBm10 PgRt5");
            __builder.OpenComponent<DynamicTableReport>(11);
            __builder.AddComponentParameter(12, "Model", Model);
            __builder.CloseComponent();
            __builder.CloseElement();
        }

        protected override void OnParametersSet()
        {
            base.OnParametersSet();
            if (_previousRoute == $"{ClassName}/{AppModuleId}")
                return;

            _previousRoute = $"{ClassName}/{AppModuleId}";
            Model = null;
            RefreshModelMetadata(ClassName);
            _pendingLoad = true;
        }

        /// <summary>
        /// Loaded after a render (the loader is a script call) once sign-in is ready; OnAuthReady
        /// renders again.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (!_pendingLoad || !AuthReady)
                return;

            _pendingLoad = false;
            if (!string.IsNullOrEmpty(AppModuleId))
                await LayoutState.SetModuleAsync(LayoutState.ActiveModule, AppModuleId);

            await JS.InvokeVoidAsync("ShowLoader");
            var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            var response = await client.GetAsync($"{ClassName}/TableReport/{comp.Id}");
            await JS.InvokeVoidAsync("HideLoader");
            if (response.IsSuccessStatusCode)
            {
                Model = await response.Content.ReadFromJsonAsync<ChartDataViewModel>();
                StateHasChanged();
            }
            else
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }
    }
}
