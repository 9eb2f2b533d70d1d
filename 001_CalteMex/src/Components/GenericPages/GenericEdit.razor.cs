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
    /// Edits one row of any model in DynamicForm: GET {C}/Edit/{Id}/{compId}, then POST {C}/Edit.
    /// </summary>
    [Route("/edit/{ClassName}/{CompId}/{Id}")]
    public class GenericEdit : BasePage
    {
        [Parameter]
        public string ClassName { get; set; }
        [Parameter]
        public string Id { get; set; }
        public object Model { get; set; }
        public string PageMessage { get; set; } = "";

        private DynamicForm _form;
        private string _previousId;
        private string _previousClassName;
        private bool _pendingLoad;

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "DyFx FxDnCn Mm:FxDnRw PgLtRt10 Wh100p BrRs15");
            __builder.OpenElement(2, "div");
            __builder.AddAttribute(3, "class", "CrWe DyFx FxGw1 Wh100p FtSe18 Mm:Ftse30 FtWt600");
            __builder.OpenElement(4, "h1");
            __builder.AddAttribute(5, "class", "FxGw1 FtSe20 Mm:FtSe25 Le:FtSe32");
            __builder.AddContent(6, "Edit ");
            __builder.AddContent(7, TableDisplayName);
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.OpenElement(8, "div");
            __builder.AddAttribute(9, "class", "DyFx FxJyCtFxEd Wh100p PgTp10");
            __builder.OpenElement(10, "button");
            __builder.AddAttribute(11, "id", "AllEntriesBtn");
            __builder.AddAttribute(12, "class", "CrBdWe CrBrTe BrRs18 PgTpBm3 PgLtRt5 FtSe19 PgTpBm1 BxSwCrGy HrTmSeo94 ToolTipButton PnRe");
            __builder.AddAttribute(13, "ot", "{\"Tt\":\"All Entries\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            __builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
                () => Nav.NavigateTo($"/index/{ClassName}/{comp.Id}?module={LayoutState.ActiveModule}")));
            __builder.AddMarkupContent(15, "<i class=\"CT-List-OLine\"></i>");
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();

            __builder.OpenElement(16, "div");
            __builder.AddAttribute(17, "class", "PlFmWh CrBdWe91 Gp5 Pg10 BrRs10 MnBm10 PgRt5");
            __builder.OpenElement(18, "div");
            __builder.AddAttribute(19, "class", "FxWhFl98 PlFmCt1");
            __builder.OpenElement(20, "div");
            __builder.AddAttribute(21, "class", "CrBdWe Wh100p BrTp3 Br1 CrBrTe BrTp3 Pg14 BrRs15");
            __builder.AddMarkupContent(22, "<h3 class=\"MnTp7 MnBm5 Br2 BrRs4 CrBrWe90Lt TtAnCr Pg5 HrCrTe\"><i class=\"CT-PenNibSmall\"></i>\r\n                Edit Detail\r\n            </h3>");
            if (!string.IsNullOrWhiteSpace(PageMessage))
            {
                __builder.OpenElement(23, "h3");
                __builder.AddAttribute(24, "class", "MnBm10");
                __builder.OpenElement(25, "span");
                __builder.AddAttribute(26, "style", "color:red");
                __builder.AddContent(27, PageMessage);
                __builder.CloseElement();
                __builder.CloseElement();
            }
            if (Model != null)
            {
                __builder.OpenComponent<DynamicForm>(28);
                __builder.AddComponentParameter(29, "Model", Model);
                __builder.AddComponentParameter(30, "ModelType", ModelType);
                __builder.AddComponentParameter(31, "OnValidSubmit", EventCallback.Factory.Create<object>(this, EditRecord));
                // A reload gives a new instance, which the form takes as a new model.
                __builder.SetKey(Model);
                __builder.AddComponentReferenceCapture(32, value => _form = (DynamicForm)value);
                __builder.CloseComponent();
            }
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
        }

        protected override void OnParametersSet()
        {
            base.OnParametersSet();
            if (_previousId == Id && _previousClassName == ClassName)
                return;

            _previousId = Id;
            _previousClassName = ClassName;
            PageMessage = "";
            Model = null;
            RefreshModelMetadata(ClassName);
            _pendingLoad = true;
        }

        /// <summary>
        /// The row is loaded after a render (the loader is a script call) once sign-in is ready;
        /// OnAuthReady renders again.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (!_pendingLoad || !AuthReady)
                return;

            _pendingLoad = false;
            await JS.InvokeVoidAsync("ShowLoader");
            await LoadEditData();
            await JS.InvokeVoidAsync("HideLoader");
            StateHasChanged();
        }

        private async Task LoadEditData()
        {
            var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            var response = await client.GetAsync($"{ClassName}/Edit/{Id}/{comp.Id}");
            using var stream = await response.Content.ReadAsStreamAsync();
            var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };

            if (response.IsSuccessStatusCode)
            {
                Model = await JsonSerializer.DeserializeAsync(stream, ModelType, options);
                return;
            }

            var responsemsg = await JsonSerializer.DeserializeAsync<Response>(stream, options);
            if (responsemsg?.Message == "NotFound")
                PageMessage = "Entry does not Exits!";
            else if (responsemsg?.Message == "GlobalItem")
                PageMessage = "Sytem Entry, Can't Change !";
            else
                await JS.InvokeVoidAsync("PopUpError");
        }

        /// <summary>
        /// After a save the row is read again, so the form shows what was stored.
        /// </summary>
        private async Task EditRecord(object model)
        {
            await JS.InvokeVoidAsync("ShowLoader");

            var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            var response = await client.PostAsJsonAsync($"{ClassName}/Edit", model);
            using var stream = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                PageMessage = "";
                await LoadEditData();
                await JS.InvokeVoidAsync("HideLoader");
                await JS.InvokeVoidAsync("PopUpSuccess");
                StateHasChanged();
                return;
            }

            var responsemsg = await JsonSerializer.DeserializeAsync<Response>(stream,
                new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            if (responsemsg?.Message == "Duplicate" && responsemsg.Errors != null && _form != null)
            {
                foreach (var x in responsemsg.Errors)
                    await _form.AddValidationMessage(x.Key, x.Value);
            }
            else if (responsemsg?.Message == "GlobalItem")
                PageMessage = "Sytem Entry, Can't Change !";
            else if (responsemsg?.Message == "Verified")
                PageMessage = "You can not Edit Verified Entry !";
            else if (responsemsg?.Message == "NotFound")
                PageMessage = "Entry does not Exits!";
            else
                await JS.InvokeVoidAsync("PopUpError");

            await JS.InvokeVoidAsync("HideLoader");
            StateHasChanged();
        }
    }
}
