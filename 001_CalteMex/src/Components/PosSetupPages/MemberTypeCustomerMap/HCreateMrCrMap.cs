using CalteMex.Components.Base;
using CalteMex.Models.ViewPos;
using PelmeNia.OtherMethods;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CalteMex.Components.PosSetupPages.MemberTypeCustomerMap
{
    /// <summary>
    /// Create page of the customers' membership types: the form beside the list, which is loaded
    /// again after each save.
    /// </summary>
    [Route("/createmembercustmermap/{ClassName}/{CompId}")]
    public class HCreateMrCrMap : BasePage
    {
        [Inject] private FormResetService FormReset { get; set; } = default!;
        [Parameter] public string ClassName { get; set; } = string.Empty;

        public membershiptypecustomermap Model { get; set; } = new();

        private PIndexHostMrCrMap? _indexHost;
        private PCreateOrEditMrCrMap? _form1;
        private bool _dataLoaded;
        private bool _firstRenderCompleted;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Header with title and form toggle
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "DyFx FxDnCn Mm:FxDnRw PgLtRt10 Wh100p BrRs15");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "CrWe DyFx FxGw1 Wh100p FtSe18 Mm:Ftse30 FtWt600");
            builder.OpenElement(4, "h1");
            builder.AddAttribute(5, "class", "FxGw1 FtSe20 Mm:FtSe25 Le:FtSe32");
            builder.OpenElement(6, "span");
            builder.AddContent(7, "Add ");
            builder.AddContent(8, TableDisplayName);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(9, "<div class=\"Ht100p AnCr\"><div class=\"FmSh VwOyMeTb\"><input type=\"checkbox\" class=\"FmSh-checkbox PlFmTeIt\" id=\"Fm\">\r\n                <label class=\"FmSh-label\" for=\"Fm\"><span class=\"FmSh-inner\"></span>\r\n                    <span class=\"FmSh-switch\"></span></label></div>\r\n            <input type=\"checkbox\" class=\"Pg10 DyNe \" name=\"FormToggle\"></div>");
            builder.CloseElement();

            // All entries button
            builder.OpenElement(10, "div");
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "DyFx FxJyCtFxEd Wh100p PgTp10");
            builder.OpenElement(13, "button");
            builder.AddAttribute(14, "id", "AllEntriesBtn");
            builder.AddAttribute(15, "class", "CrBdWe CrBrTe BrRs18 PgTpBm3 PgLtRt5 FtSe19 PgTpBm1 BxSwCrGy HrTmSeo94 ToolTipButton PnRe");
            builder.AddAttribute(16, "ot", "{\"Tt\":\"All Entries\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                Nav.NavigateTo($"/indexcustomer/{ClassName}/{comp.Id}?module={LayoutState.ActiveModule}")));
            builder.AddMarkupContent(18, "<i class=\"CT-List-OLine\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Form and table
            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "PlFmWh CrBdWe91 Gp5 Pg10 BrRs10 MnBm10 PgRt5");
            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "FxWhFl35 PlFmCt1");
            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "CrBdWe Wh100p BrTp3 Br1 CrBrTe BrTp3 Pg14 BrRs15");
            builder.AddMarkupContent(25, "<h3 class=\"MnTp7 MnBm5 Br2 BrRs4 CrBrWe90Lt TtAnCr Pg5 HrCrTe\"><i class=\"CT-PenNibSmall\"></i>\r\n                Add Detail\r\n            </h3>");
            // The form waits for auth, because the model takes CompId and CompGroupId from it.
            if (Model != null && AuthReady)
            {
                builder.OpenComponent<PCreateOrEditMrCrMap>(26);
                builder.AddComponentParameter(27, "Model", Model);
                builder.AddComponentParameter(28, "OnSave", EventCallback.Factory.Create<membershiptypecustomermap>(this, SaveFormRecord));
                builder.AddComponentParameter(29, "IsJsReady", _firstRenderCompleted);
                builder.AddComponentReferenceCapture(30, value => _form1 = (PCreateOrEditMrCrMap)value);
                builder.CloseComponent();
            }
            else
            {
                builder.AddMarkupContent(31, "<div>Loading form...</div>");
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "FxWhFl64 PlFmCt2");
            builder.AddAttribute(34, "id", "TableData");
            if (_dataLoaded)
            {
                builder.OpenComponent<PIndexHostMrCrMap>(35);
                builder.AddComponentParameter(36, "ModelType", typeof(membershiptypecustomermap));
                builder.AddComponentParameter(37, "ClassName", ClassName);
                builder.AddComponentParameter(38, "IsDeletedList", false);
                builder.AddComponentParameter(39, "ResetSearchFromIndex", EventCallback.Factory.Create(this, ResetSearchFromIndex));
                builder.AddComponentReferenceCapture(40, value => _indexHost = (PIndexHostMrCrMap)value);
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        protected override Task OnParametersSetAsync()
        {
            RefreshModelMetadata(ClassName);
            return Task.CompletedTask;
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                _dataLoaded = true;
                StateHasChanged();
                await JS.InvokeVoidAsync("InitFormToggle");
            }

            // Once, on the render that created the list host.
            if (_dataLoaded && _indexHost != null && !_firstRenderCompleted)
            {
                _firstRenderCompleted = true;
                await _indexHost.LoadIndexData(1, 25, false);
                await JS.InvokeVoidAsync("CT.ItTlTp");
                await JS.InvokeVoidAsync("InitTable");
            }
        }

        protected override void OnAuthReady()
        {
            base.OnAuthReady();
            // Auth may be ready before the route's CompId has reached comp.
            AssignCompIdIfPresent();
            Model = new membershiptypecustomermap
            {
                CompId = comp.Id,
                CompGroupId = CompanyGroupId
            };
            InvokeAsync(StateHasChanged);
        }

        private async Task SaveFormRecord(membershiptypecustomermap model)
        {
            await JS.InvokeVoidAsync("ShowLoader");
            var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            var response = await client.PostAsJsonAsync($"{ClassName}/Create", model);
            var content = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                // The list is loaded again first, then the form starts over for the next entry.
                if (_indexHost != null)
                    await _indexHost.LoadIndexData(1, 25, false);
                Model = (membershiptypecustomermap)FormReset.Reset(typeof(membershiptypecustomermap), comp.Id, CompanyGroupId).Model;
                await JS.InvokeVoidAsync("PopUpSuccess");
                return;
            }

            var errorModel = await JsonSerializer.DeserializeAsync<Response>(content,
                new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull, PropertyNameCaseInsensitive = true });
            // A "Duplicate" reply names the fields; the messages go under those inputs.
            if (errorModel?.Message == "Duplicate" && _form1 != null)
            {
                foreach (var keyValuePair in errorModel.Errors)
                    await _form1.AddValidationMessage(keyValuePair.Key, keyValuePair.Value);
            }
            await JS.InvokeVoidAsync("HideLoader");
            await JS.InvokeVoidAsync("PopUpError");
        }

        private async Task ResetSearchFromIndex()
        {
            if (_indexHost != null)
                await _indexHost.ResetAndReload(1, 25, false);
            StateHasChanged();
        }
    }
}
