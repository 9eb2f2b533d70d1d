using CalteMex.Components.Base;
using PelmeNia.OtherMethods;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Net.Http.Json;
using System.Text.Json;

namespace CalteMex.Components.GenericPages
{
    /// <summary>
    /// Several rows of any model at once in DynamicBulkForm: new rows (/createbulk), or the rows
    /// named by ?ids=a,b (/editbulk). Each row is saved through {C}/Create or {C}/Edit; saved rows
    /// leave the table, refused ones stay with the server's reason.
    /// </summary>
    [Route("/createbulk/{ClassName}/{CompId}")]
    [Route("/editbulk/{ClassName}/{CompId}")]
    public class GenericCreateOrEditBulk : BasePage
    {
        [Inject]
        FormResetService FormReset { get; set; }

        [Parameter]
        public string ClassName { get; set; }
        public List<object> Rows { get; set; }
        public string PageMessage { get; set; } = "";

        private bool IsEditMode => Nav.ToBaseRelativePath(Nav.Uri).StartsWith("editbulk", StringComparison.OrdinalIgnoreCase);
        private string _previousUri;
        private bool _pendingLoad;

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "DyFx FxDnCn Mm:FxDnRw PgLtRt10 Wh100p BrRs15");
            __builder.OpenElement(2, "div");
            __builder.AddAttribute(3, "class", "CrWe DyFx FxGw1 Wh100p FtSe18 Mm:Ftse30 FtWt600");
            __builder.OpenElement(4, "h1");
            __builder.AddAttribute(5, "class", "FxGw1 FtSe20 Mm:FtSe25 Le:FtSe32");
            __builder.AddContent(6, IsEditMode ? "Edit Bulk " : "Add Bulk ");
            __builder.AddContent(7, TableDisplayName);
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.OpenElement(8, "div");
            __builder.AddAttribute(9, "class", "DyFx FxJyCtFxEd Wh100p PgTp10");
            __builder.OpenElement(10, "button");
            __builder.AddAttribute(11, "id", "AllEntriesBtn");
            __builder.AddAttribute(12, "class", "CrBdWe CrBrTe BrRs18 PgTpBm3 PgLtRt5 FtSe19 PgTpBm1 BxSwCrGy HrTmSeo94 ToolTipButton PnRe");
            __builder.AddAttribute(13, "ot", "{\"Tt\":\"All Entries\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            __builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, NavigateToIndex));
            __builder.AddMarkupContent(15, "<i class=\"CT-List-OLine\"></i>");
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();

            __builder.OpenElement(16, "div");
            __builder.AddAttribute(17, "class", "CrBdWe91 Gp5 Pg10 BrRs10 MnBm10 PgRt5");
            __builder.OpenElement(18, "div");
            __builder.AddAttribute(19, "class", "CrBdWe Wh100p BrTp3 Br1 CrBrTe BrTp3 Pg14 BrRs15");
            if (!string.IsNullOrWhiteSpace(PageMessage))
            {
                __builder.OpenElement(20, "h3");
                __builder.AddAttribute(21, "class", "MnBm10");
                __builder.OpenElement(22, "span");
                __builder.AddAttribute(23, "style", "color:red");
                __builder.AddContent(24, PageMessage);
                __builder.CloseElement();
                __builder.CloseElement();
            }
            if (Rows != null && Rows.Count > 0 && ModelType != null)
            {
                __builder.OpenComponent<DynamicBulkForm>(25);
                __builder.AddComponentParameter(26, "ModelType", ModelType);
                __builder.AddComponentParameter(27, "Rows", Rows);
                __builder.AddComponentParameter(28, "IsEditMode", IsEditMode);
                __builder.AddComponentParameter(29, "OnValidSubmit", EventCallback.Factory.Create(this, SaveRows));
                __builder.SetKey(Rows);
                __builder.CloseComponent();
            }
            else if (Rows == null)
            {
                __builder.AddMarkupContent(30, "<div>Loading form...</div>");
            }
            __builder.CloseElement();
            __builder.CloseElement();
        }

        protected override void OnParametersSet()
        {
            base.OnParametersSet();
            if (_previousUri == Nav.Uri)
                return;

            _previousUri = Nav.Uri;
            PageMessage = "";
            Rows = null;
            RefreshModelMetadata(ClassName);
            _pendingLoad = true;
        }

        /// <summary>
        /// The rows are made or loaded after a render (the loader is a script call) once sign-in
        /// is ready, so new rows carry the user's company group; OnAuthReady renders again.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (!_pendingLoad || !AuthReady || ModelType == null)
                return;

            _pendingLoad = false;
            if (!IsEditMode)
            {
                Rows = new List<object> { FormReset.Reset(ModelType, comp.Id, CompanyGroupId).Model };
                StateHasChanged();
                return;
            }

            await JS.InvokeVoidAsync("ShowLoader");
            var rows = new List<object>();
            var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            var ids = QueryParams.TryGetValue("ids", out var idList) ? idList.Split(',', StringSplitOptions.RemoveEmptyEntries) : [];
            var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
            foreach (var id in ids)
            {
                var response = await client.GetAsync($"{ClassName}/Edit/{id}/{comp.Id}");
                using var stream = await response.Content.ReadAsStreamAsync();
                if (response.IsSuccessStatusCode)
                    rows.Add(await JsonSerializer.DeserializeAsync(stream, ModelType, options));
                else
                    PageMessage = "Some entries can't be edited (System Entry or not found)!";
            }
            Rows = rows;
            await JS.InvokeVoidAsync("HideLoader");
            StateHasChanged();
        }

        private void NavigateToIndex()
        {
            Nav.NavigateTo($"/index/{ClassName}/{comp.Id}?module={LayoutState.ActiveModule}");
        }

        /// <summary>
        /// Posts the rows one by one; when all are saved the list of the model is shown.
        /// </summary>
        private async Task SaveRows()
        {
            await JS.InvokeVoidAsync("ShowLoader");
            var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            var action = IsEditMode ? "Edit" : "Create";
            var messages = new List<string>();

            foreach (var row in Rows.ToList())
            {
                var response = await client.PostAsJsonAsync($"{ClassName}/{action}", row);
                if (response.IsSuccessStatusCode)
                {
                    Rows.Remove(row);
                    continue;
                }

                var responsemsg = await JsonSerializer.DeserializeAsync<Response>(await response.Content.ReadAsStreamAsync(),
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                if (responsemsg?.Errors != null && responsemsg.Errors.Count > 0)
                    messages.AddRange(responsemsg.Errors.Values);
                else
                    messages.Add(responsemsg?.Message ?? "Error");
            }

            await JS.InvokeVoidAsync("HideLoader");
            if (messages.Count == 0)
            {
                await JS.InvokeVoidAsync("PopUpSuccess");
                NavigateToIndex();
                return;
            }

            PageMessage = "Rows left are not saved: " + string.Join(", ", messages.Distinct());
            StateHasChanged();
        }
    }
}
