using CalteMex.Components.Base;
using CalteMex.Models.ViewPos;
using PelmeNia.ImagesMethods;
using PelmeNia.OtherMethods;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CalteMex.Components.PosSetupPages.InvoiceThermalFormat
{
    /// <summary>
    /// Host of PCreateOrEditThermalFormat for a stored thermal format: loads
    /// {ClassName}/Edit/{RecordId}/{CompId}, posts the form's model back to {ClassName}/Edit and then
    /// uploads a newly chosen logo, as HCreateThermalFormat does after Create.
    /// </summary>
    [Route("/editthermalformat/{ClassName}/{CompId}/{RecordId}")]
    public class HEditThermalFormat : BasePage
    {
        [Parameter] public string ClassName { get; set; }
        [Parameter] public string RecordId { get; set; }
        public invoicethermalformat ModelInstance { get; set; }
        public string PageMessage { get; set; } = "";

        private PCreateOrEditThermalFormat form1;
        private string _prevRecordId;
        private string _prevClassName;
        private bool _firstRenderCompleted = false;
        private bool _pendingLoad = false;
        // A logo chosen in the form; it replaces the stored one when the edit is saved.
        private CsUploadImages Files;
        public int MaxFileSize = 20 * 1024 * 1024; // 20MB

        private static readonly JsonSerializerOptions JsonOptions = new()
        {
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
            PropertyNameCaseInsensitive = true
        };

        protected override void OnParametersSet()
        {
            base.OnParametersSet();
            // Reloads only when the record or class changes.
            if (_prevRecordId == RecordId && _prevClassName == ClassName)
                return;

            _prevRecordId = RecordId;
            _prevClassName = ClassName;
            PageMessage = "";
            ModelInstance = null;
            RefreshModelMetadata(ClassName);
            // The load waits for a rendered page, because it drives the loader through JS.
            _pendingLoad = true;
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

            if (response.IsSuccessStatusCode)
            {
                // A new instance also rebuilds the form, which is keyed on it.
                ModelInstance = await JsonSerializer.DeserializeAsync<invoicethermalformat>(stream, JsonOptions);
                return;
            }

            var responsemsg = await JsonSerializer.DeserializeAsync<Response>(stream, JsonOptions);
            if (responsemsg?.Message == "NotFound")
                PageMessage = "Entry does not Exits!";
            if (responsemsg?.Message == "GlobalItem")
                PageMessage = "Sytem Entry, Can't Change !";
        }

        private async Task EditRecord(invoicethermalformat model)
        {
            await JS.InvokeVoidAsync("ShowLoader");
            using var content = new MultipartFormDataContent();
            if (Files?.File != null)
            {
                // The same naming as on create: five hex digits of a new GUID plus the extension,
                // set on the record before it is posted.
                var fileName = Guid.NewGuid().ToString("N").Substring(0, 5) + Path.GetExtension(Files.File.Name);
                model.LogoImageName = fileName;
                var fileContent = new StreamContent(Files.File.OpenReadStream(MaxFileSize));
                fileContent.Headers.ContentType = new MediaTypeHeaderValue(Files.File.ContentType);
                content.Add(fileContent, "file", fileName);
            }

            var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            var response = await client.PostAsJsonAsync($"{ClassName}/Edit", model);
            using var stream = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                if (Files?.File != null)
                {
                    // The logo goes up only after the record is saved, as on create.
                    var clientimage = await ApiFactory.CreateClient("APIImageNFile", false, true);
                    var responseimg = await clientimage.PostAsync("Images/UploadUnAuthImagesNFiles?FolderName=PosRetailBillLogo", content);
                    Files = null;
                    if (!responseimg.IsSuccessStatusCode)
                    {
                        await JS.InvokeVoidAsync("PopUpError");
                        return;
                    }
                }
                // The record is fetched again, so the form shows the stored values.
                await LoadEditData();
                StateHasChanged();
                await JS.InvokeVoidAsync("PopUpSuccess");
                return;
            }

            var responsemsg = await JsonSerializer.DeserializeAsync<Response>(stream, JsonOptions);
            if (responsemsg?.Message == "Duplicate" && form1 != null)
            {
                // Each error key is a form property name, so the message attaches to that field.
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
            StateHasChanged();
        }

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
            builder.AddMarkupContent(9, "<div class=\"Ht100p AnCr\"><div class=\"FmSh VwOyMeTb\"><input type=\"checkbox\" class=\"FmSh-checkbox PlFmTeIt\" id=\"Fm\">"
                + "<label class=\"FmSh-label\" for=\"Fm\"><span class=\"FmSh-inner\"></span> <span class=\"FmSh-switch\"></span></label></div>"
                + "<input type=\"checkbox\" class=\"Pg10 DyNe \" name=\"FormToggle\"></div>");
            builder.CloseElement();
            builder.OpenElement(10, "div");
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "DyFx FxJyCtFxEd Wh100p PgTp10");
            builder.OpenElement(13, "button");
            builder.AddAttribute(14, "id", "AllEntriesBtn");
            builder.AddAttribute(15, "class", "CrBdWe CrBrTe BrRs18 PgTpBm3 PgLtRt5 FtSe19 PgTpBm1 BxSwCrGy HrTmSeo94 ToolTipButton PnRe");
            builder.AddAttribute(16, "ot", "{\"Tt\":\"All Entries\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
                () => Nav.NavigateTo($"/indexthermalformat/{ClassName}/{comp.Id}?module={LayoutState.ActiveModule}")));
            builder.AddMarkupContent(18, "<i class=\"CT-List-OLine\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "PlFmWh CrBdWe91 Gp5 Pg10 BrRs10 MnBm10 PgRt5");
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "FxWhFl98 PlFmCt1");
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "CrBdWe Wh100p BrTp3 Br1 CrBrTe BrTp3 Pg14 BrRs15");
            builder.AddMarkupContent(26, "<h3 class=\"MnTp7 MnBm5 Br2 BrRs4 CrBrWe90Lt TtAnCr Pg5 HrCrTe\"><i class=\"CT-PenNibSmall\"></i> Edit Detail</h3>");
            if (!string.IsNullOrWhiteSpace(PageMessage))
            {
                builder.OpenElement(27, "h3");
                builder.AddAttribute(28, "class", "MnBm10");
                builder.OpenElement(29, "span");
                builder.AddAttribute(30, "style", "color:red");
                builder.AddContent(31, PageMessage);
                builder.CloseElement();
                builder.CloseElement();
            }
            if (ModelInstance != null)
            {
                builder.OpenComponent<PCreateOrEditThermalFormat>(32);
                builder.AddComponentParameter(33, "Model", ModelInstance);
                builder.AddComponentParameter(34, "IsJsReady", _firstRenderCompleted);
                builder.AddComponentParameter(35, "OnSave", EventCallback.Factory.Create<invoicethermalformat>(this, EditRecord));
                builder.AddComponentParameter(37, "OnFilesSelect", EventCallback.Factory.Create<CsUploadImages>(this, files => Files = files));
                builder.SetKey(ModelInstance);
                builder.AddComponentReferenceCapture(36, component => form1 = (PCreateOrEditThermalFormat)component);
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
