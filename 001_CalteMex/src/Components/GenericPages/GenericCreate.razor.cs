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
    /// Adds one row of any model: DynamicForm beside the list of the model's rows. ClassName names
    /// both the model type (any case) and the API path.
    /// </summary>
    [Route("/create/{ClassName}/{CompId}")]
    public class GenericCreate : BasePage
    {
        [Inject]
        FormResetService FormReset { get; set; }

        [Parameter]
        public string ClassName { get; set; }
        public object Model { get; set; }

        private DynamicForm _form;
        private GenericIndexHost _indexHost;
        private bool _dataLoaded;
        private string _previousClassName;

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "DyFx FxDnCn Mm:FxDnRw PgLtRt10 Wh100p BrRs15");
            __builder.OpenElement(2, "div");
            __builder.AddAttribute(3, "class", "CrWe DyFx FxGw1 Wh100p FtSe18 Mm:Ftse30 FtWt600");
            __builder.OpenElement(4, "h1");
            __builder.AddAttribute(5, "class", "FxGw1 FtSe20 Mm:FtSe25 Le:FtSe32");
            __builder.AddContent(6, "Add ");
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
            __builder.AddAttribute(19, "class", "FxWhFl35 PlFmCt1");
            __builder.OpenElement(20, "div");
            __builder.AddAttribute(21, "class", "CrBdWe Wh100p BrTp3 Br1 CrBrTe BrTp3 Pg14 BrRs15");
            __builder.AddMarkupContent(22, "<h3 class=\"MnTp7 MnBm5 Br2 BrRs4 CrBrWe90Lt TtAnCr Pg5 HrCrTe\"><i class=\"CT-PenNibSmall\"></i>\r\n                Add Detail\r\n            </h3>");
            // The form waits for sign-in, so the new row carries the company group of the user.
            if (Model != null && AuthReady)
            {
                __builder.OpenComponent<DynamicForm>(23);
                __builder.AddComponentParameter(24, "Model", Model);
                __builder.AddComponentParameter(25, "ModelType", ModelType);
                __builder.AddComponentParameter(26, "OnValidSubmit", EventCallback.Factory.Create<object>(this, CreateRecord));
                __builder.AddComponentReferenceCapture(27, value => _form = (DynamicForm)value);
                __builder.CloseComponent();
            }
            else
            {
                __builder.AddMarkupContent(28, "<div>Loading form...</div>");
            }
            __builder.CloseElement();
            __builder.CloseElement();

            __builder.OpenElement(29, "div");
            __builder.AddAttribute(30, "class", "FxWhFl64 PlFmCt2");
            __builder.AddAttribute(31, "id", "TableData");
            if (_dataLoaded && ModelType != null)
            {
                __builder.OpenComponent<GenericIndexHost>(32);
                __builder.AddComponentParameter(33, "ModelType", ModelType);
                __builder.AddComponentParameter(34, "ClassName", ClassName);
                __builder.AddComponentParameter(35, "IsDeletedList", false);
                __builder.AddComponentParameter(36, "ResetSearchFromIndex", EventCallback.Factory.Create(this, ReloadIndex));
                __builder.SetKey(ClassName);
                __builder.AddComponentReferenceCapture(37, value => _indexHost = (GenericIndexHost)value);
                __builder.CloseComponent();
            }
            __builder.CloseElement();
            __builder.CloseElement();
        }

        protected override void OnParametersSet()
        {
            base.OnParametersSet();
            if (_previousClassName == ClassName)
                return;

            _previousClassName = ClassName;
            RefreshModelMetadata(ClassName);
            ResetForm();
        }

        protected override void OnAuthReady()
        {
            base.OnAuthReady();
            ResetForm();
        }

        /// <summary>
        /// The list is shown from the second render on, once the page is in the DOM.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                _dataLoaded = true;
                StateHasChanged();
                await JS.InvokeVoidAsync("focusElement", "Name");
            }
        }

        /// <summary>
        /// A fresh row of the model with the company and group set; null until the type is known.
        /// </summary>
        private void ResetForm()
        {
            if (ModelType == null)
                return;
            Model = FormReset.Reset(ModelType, comp.Id, CompanyGroupId).Model;
        }

        private async Task ReloadIndex()
        {
            if (_indexHost != null)
                await _indexHost.ResetAndReload(1, 25, false);
        }

        /// <summary>
        /// On success the form is cleared for the next row and the list shows the new one; the
        /// server's Duplicate errors are put on their fields.
        /// </summary>
        private async Task CreateRecord(object model)
        {
            await JS.InvokeVoidAsync("ShowLoader");

            var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            var response = await client.PostAsJsonAsync($"{ClassName}/Create", model);
            var responseStream = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                ResetForm();
                await ReloadIndex();
                await JS.InvokeVoidAsync("HideLoader");
                await JS.InvokeVoidAsync("PopUpSuccess");
                StateHasChanged();
                await JS.InvokeVoidAsync("focusElement", "Name");
            }
            else
            {
                var errorResponse = await JsonSerializer.DeserializeAsync<Response>(responseStream,
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                if (errorResponse?.Message == "Duplicate" && errorResponse.Errors != null && _form != null)
                {
                    foreach (var kvp in errorResponse.Errors)
                        await _form.AddValidationMessage(kvp.Key, kvp.Value);
                }
                else
                {
                    await JS.InvokeVoidAsync("PopUpError");
                }
                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();
            }
        }
    }
}
