using CalteMex.Components.Base;
using CalteMex.Models.ViewPos;
using PelmeNia.OtherMethods;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CalteMex.Components.PosSetupPages.Discount
{
    /// <summary>
    /// Edit page of one discount: loads {ClassName}/Edit/{RecordId}/{CompId} into the discount form
    /// and posts the saved form to {ClassName}/Edit.
    /// </summary>
    [Route("/editdiscount/{ClassName}/{CompId}/{RecordId}")]
    public class EditDiscount : BasePage
    {
        [Parameter] public string ClassName { get; set; }
        [Parameter] public string RecordId { get; set; }
        public discount ModelInstance { get; set; }
        public string PageMessage { get; set; } = "";

        private CreateOrEditDiscount? _form1;
        private bool _firstRenderCompleted;
        private bool _pendingLoad;
        private string? _prevRecordId;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "DyFx FxDnCn Mm:FxDnRw PgLtRt10 Wh100p BrRs15");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "CrWe DyFx FxGw1 Wh100p FtSe18 Mm:Ftse30 FtWt600");
            builder.OpenElement(4, "h1");
            builder.AddAttribute(5, "class", "FxGw1 FtSe20 Mm:FtSe25 Le:FtSe32");
            builder.OpenElement(6, "span");
            builder.AddContent(7, "Edit ");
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
                Nav.NavigateTo($"/indexdiscount/{ClassName}/{comp.Id}?module={LayoutState.ActiveModule}")));
            builder.AddMarkupContent(18, "<i class=\"CT-List-OLine\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Form
            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "PlFmWh CrBdWe91 Gp5 Pg10 BrRs10 MnBm10 PgRt5");
            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "FxWhFl98 PlFmCt1");
            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "CrBdWe Wh100p BrTp3 Br1 CrBrTe BrTp3 Pg14 BrRs15");
            builder.AddMarkupContent(25, "<h3 class=\"MnTp7 MnBm5 Br2 BrRs4 CrBrWe90Lt TtAnCr Pg5 HrCrTe\"><i class=\"CT-PenNibSmall\"></i>\r\n                Edit Detail\r\n            </h3>");
            if (!string.IsNullOrWhiteSpace(PageMessage))
            {
                builder.OpenElement(26, "h3");
                builder.AddAttribute(27, "class", "MnBm10");
                builder.OpenElement(28, "span");
                builder.AddAttribute(29, "style", "color:red");
                builder.AddContent(30, PageMessage);
                builder.CloseElement();
                builder.CloseElement();
            }
            if (ModelInstance != null)
            {
                builder.OpenComponent<CreateOrEditDiscount>(31);
                builder.AddComponentParameter(32, "Model", ModelInstance);
                builder.AddComponentParameter(33, "OnSave", EventCallback.Factory.Create<discount>(this, EditRecord));
                builder.AddComponentParameter(34, "IsJsReady", _firstRenderCompleted);
                // Keyed on the instance, so the record loaded again after a save rebuilds the form.
                builder.SetKey(ModelInstance);
                builder.AddComponentReferenceCapture(35, value => _form1 = (CreateOrEditDiscount)value);
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        protected override Task OnParametersSetAsync()
        {
            // Loads again only when the record changes; the load itself waits for the first
            // render, because the loader script needs the page.
            if (_prevRecordId != RecordId)
            {
                _prevRecordId = RecordId;
                PageMessage = "";
                ModelInstance = null;
                RefreshModelMetadata(ClassName);
                _pendingLoad = true;
            }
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
            var response = await client.GetAsync($"{ClassName}/Edit/{RecordId}/{comp.Id}");
            using var stream = await response.Content.ReadAsStreamAsync();
            var options = new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull, PropertyNameCaseInsensitive = true };

            if (response.IsSuccessStatusCode)
            {
                ModelInstance = await JsonSerializer.DeserializeAsync<discount>(stream, options);
                return;
            }

            var responsemsg = await JsonSerializer.DeserializeAsync<Response>(stream, options);
            if (responsemsg?.Message == "NotFound")
                PageMessage = "Entry does not Exits!";
            if (responsemsg?.Message == "GlobalItem")
                PageMessage = "Sytem Entry, Can't Change !";
        }

        private async Task EditRecord(discount model)
        {
            await JS.InvokeVoidAsync("ShowLoader");
            var response = await (await ApiFactory.CreateClient(GetApiName(ClassName), false, true))
                .PostAsJsonAsync($"{ClassName}/Edit", model);
            using var stream = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                // The record is fetched again, so the form shows what was stored.
                await LoadEditData();
                await JS.InvokeVoidAsync("HideLoader");
                await JS.InvokeVoidAsync("PopUpSuccess");
                return;
            }

            var responsemsg = await JsonSerializer.DeserializeAsync<Response>(stream,
                new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull, PropertyNameCaseInsensitive = true });
            if (responsemsg?.Message == "Duplicate" && _form1 != null)
            {
                foreach (var x in responsemsg.Errors)
                    await _form1.AddValidationMessage(x.Key, x.Value);
            }
            if (responsemsg?.Message == "GlobalItem")
                PageMessage = "Sytem Entry, Can't Change !";
            if (responsemsg?.Message == "Verified")
                PageMessage = "You can not Edit Verified Entry !";
            if (responsemsg?.Message == "NotFound")
                PageMessage = "Entry does not Exits!";
            await JS.InvokeVoidAsync("HideLoader");
            await JS.InvokeVoidAsync("PopUpError");
        }
    }
}
