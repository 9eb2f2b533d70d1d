using CalteMex.Components.Base;
using CalteMex.Models.ViewPos;
using PelmeNia.OtherMethods;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CalteMex.Components.GlobalPosSetup.GlobalTax
{
    /// <summary>
    /// Edits one global tax in CreateOrEditGlobalTax: loads {ClassName}/Edit/{Id}/{CompId} and posts
    /// {ClassName}/Edit. The list's Edit button opens it.
    /// </summary>
    [Route("/editglobaltax/{ClassName}/{CompId}/{Id}")]
    public class EditGlobalTax : BasePage
    {
        [Parameter] public string ClassName { get; set; }
        [Parameter] public string Id { get; set; }
        public glitemtax ModelInstance { get; set; }
        public string PageMessage { get; set; } = "";

        private CreateOrEditGlobalTax? form1;
        private string? _prevId;
        private bool _firstRenderCompleted = false;
        private bool _pendingLoad = false;

        private static readonly JsonSerializerOptions ReadOptions = new()
        {
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
            PropertyNameCaseInsensitive = true
        };

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "DyFx FxDnCn Mm:FxDnRw PgLtRt10 Wh100p BrRs15");
            __builder.OpenElement(2, "div");
            __builder.AddAttribute(3, "class", "CrWe DyFx FxGw1 Wh100p FtSe18 Mm:Ftse30 FtWt600");
            __builder.OpenElement(4, "h1");
            __builder.AddAttribute(5, "class", "FxGw1 FtSe20 Mm:FtSe25 Le:FtSe32");
            __builder.OpenElement(6, "span");
            __builder.AddContent(7, "Edit ");
            __builder.AddContent(8, TableDisplayName);
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(9, "<div class=\"Ht100p AnCr\"><div class=\"FmSh VwOyMeTb\"><input type=\"checkbox\" class=\"FmSh-checkbox PlFmTeIt\" id=\"Fm\">\r\n                <label class=\"FmSh-label\" for=\"Fm\"><span class=\"FmSh-inner\"></span>\r\n                    <span class=\"FmSh-switch\"></span></label></div>\r\n            <input type=\"checkbox\" class=\"Pg10 DyNe \" name=\"FormToggle\"></div>");
            __builder.CloseElement();
            __builder.OpenElement(10, "div");
            __builder.OpenElement(11, "div");
            __builder.AddAttribute(12, "class", "DyFx FxJyCtFxEd Wh100p PgTp10");
            __builder.OpenElement(13, "button");
            __builder.AddAttribute(14, "id", "AllEntriesBtn");
            __builder.AddAttribute(15, "class", "CrBdWe CrBrTe BrRs18 PgTpBm3 PgLtRt5 FtSe19 PgTpBm1 BxSwCrGy HrTmSeo94 ToolTipButton PnRe");
            __builder.AddAttribute(16, "ot", "{\"Tt\":\"All Entries\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            __builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
                () => Nav.NavigateTo($"/indexglobaltax/{ClassName}/{comp.Id}?module={LayoutState.ActiveModule}")));
            __builder.AddMarkupContent(18, "<i class=\"CT-List-OLine\"></i>");
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();

            __builder.OpenElement(19, "div");
            __builder.AddAttribute(20, "class", "PlFmWh CrBdWe91 Gp5 Pg10 BrRs10 MnBm10 PgRt5");
            __builder.OpenElement(21, "div");
            __builder.AddAttribute(22, "class", "FxWhFl35 PlFmCt1");
            __builder.OpenElement(23, "div");
            __builder.AddAttribute(24, "class", "CrBdWe Wh100p BrTp3 Br1 CrBrTe BrTp3 Pg14 BrRs15");
            __builder.AddMarkupContent(25, "<h3 class=\"MnTp7 MnBm5 Br2 BrRs4 CrBrWe90Lt TtAnCr Pg5 HrCrTe\"><i class=\"CT-PenNibSmall\"></i>\r\n                Edit Detail\r\n            </h3>");
            if (!string.IsNullOrWhiteSpace(PageMessage))
            {
                __builder.OpenElement(26, "h3");
                __builder.AddAttribute(27, "class", "MnBm10");
                __builder.OpenElement(28, "span");
                __builder.AddAttribute(29, "style", "color:red");
                __builder.AddContent(30, PageMessage);
                __builder.CloseElement();
                __builder.CloseElement();
            }
            if (ModelInstance != null)
            {
                __builder.OpenComponent<CreateOrEditGlobalTax>(31);
                __builder.AddComponentParameter(32, "Model", ModelInstance);
                __builder.AddComponentParameter(33, "OnSave", EventCallback.Factory.Create<glitemtax>(this, EditRecord));
                __builder.AddComponentParameter(34, "IsJsReady", _firstRenderCompleted);
                // Keyed on the instance, so the record read again after a save gets a fresh form.
                __builder.SetKey(ModelInstance);
                __builder.AddComponentReferenceCapture(35, value => form1 = (CreateOrEditGlobalTax)value);
                __builder.CloseComponent();
            }
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
        }

        protected override Task OnParametersSetAsync()
        {
            // Loads again only when another record is asked for.
            if (_prevId == Id)
                return Task.CompletedTask;

            _prevId = Id;
            PageMessage = "";
            ModelInstance = null;
            RefreshModelMetadata(ClassName);
            // The load waits for OnAfterRenderAsync, where the loader script can run.
            _pendingLoad = true;
            return Task.CompletedTask;
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
                _firstRenderCompleted = true;

            if (_pendingLoad)
            {
                _pendingLoad = false;
                await JS.InvokeVoidAsync("ShowLoader");
                await LoadEditData();
                await JS.InvokeVoidAsync("InitFormToggle");
                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();
            }
        }

        private async Task LoadEditData()
        {
            var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            var response = await client.GetAsync($"{ClassName}/Edit/{Id}/{comp.Id}");
            using var stream = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                ModelInstance = await JsonSerializer.DeserializeAsync<glitemtax>(stream, ReadOptions);
                return;
            }

            var responsemsg = await JsonSerializer.DeserializeAsync<Response>(stream, ReadOptions);
            if (responsemsg?.Message == "NotFound")
                PageMessage = "Entry does not Exits!";
            if (responsemsg?.Message == "GlobalItem")
                PageMessage = "Sytem Entry, Can't Change !";
        }

        private async Task EditRecord(glitemtax model)
        {
            await JS.InvokeVoidAsync("ShowLoader");
            var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            var response = await client.PostAsJsonAsync($"{ClassName}/Edit", model);
            using var stream = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                // The stored record is read again, so the form shows what was saved.
                await LoadEditData();
                await JS.InvokeVoidAsync("HideLoader");
                await JS.InvokeVoidAsync("PopUpSuccess");
                await JS.InvokeVoidAsync("focusElement", "Name");
                StateHasChanged();
                return;
            }

            var responsemsg = await JsonSerializer.DeserializeAsync<Response>(stream, ReadOptions);
            // A duplicate name is shown on its field; the other refusals as a page message.
            if (responsemsg?.Message == "Duplicate" && responsemsg.Errors != null && form1 != null)
            {
                foreach (var x in responsemsg.Errors)
                    await form1.AddValidationMessage(x.Key, x.Value);
            }
            if (responsemsg?.Message == "GlobalItem")
                PageMessage = "Sytem Entry, Can't Change !";
            if (responsemsg?.Message == "Verified")
                PageMessage = "You can not Edit Verified Entry !";
            if (responsemsg?.Message == "NotFound")
                PageMessage = "Entry does not Exits!";

            await JS.InvokeVoidAsync("PopUpError");
            await JS.InvokeVoidAsync("HideLoader");
            StateHasChanged();
        }
    }
}
