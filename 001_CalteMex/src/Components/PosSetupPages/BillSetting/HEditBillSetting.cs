/*
 * Provides a Blazor page that loads one bill-setting record from an API into a
 * PCreateOrEditBillSetting form and posts edits back. OnParametersSetAsync resets the page state
 * and sets _pendingJsInit only when RecordId or ClassName actually change. The next
 * OnAfterRenderAsync then shows the loader and runs LoadEditData, which fills ModelType and
 * ModelInstance. The form's OnValidSubmit calls EditRecord, which posts the model and either
 * reloads the record or turns the server's Message into PageMessage text or field errors. JS
 * interop runs only after the first render has completed, which is when Blazor makes it available.
 */
using CalteMex.Components.Base;
using CalteMex.Models.ViewPos;
using PelmeNia.OtherMethods;
using PelmeNia.Pagination;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CalteMex.Components.PosSetupPages.BillSetting
{
    /// <summary>
    /// ClassName and RecordId bind from route segments, while the API calls take the company id
    /// from comp.Id.
    /// </summary>
    [Route("/editbillsetting/{ClassName}/{CompId}/{RecordId}")]
    public class HEditBillSetting : BasePage
    {
        // ──────────────────────────────────────────────
        // Parameter dan properti
        // ──────────────────────────────────────────────
        [Parameter] public string ClassName { get; set; }
        /// <summary>
        /// Set by LoadEditData to the loaded type whose simple name equals ClassName, and passed to
        /// the form as its ModelType.
        /// </summary>
        public Type ModelType { get; set; }
        /// <summary>
        /// Stays null until a load succeeds and is cleared on every route change; the form is
        /// rendered only while this is non-null.
        /// </summary>
        public billsetting ModelInstance { get; set; }
        [Parameter] public string id { get; set; }
        [Parameter] public string RecordId { get; set; }

        private int pagenoselect = 1;
        private int pagesize = 25;
        public string PageMessage { get; set; } = "";
        readonly BuildPagingModelForBlazorHelper _pagingHelper = new();

        private bool _dataLoaded = false;
        /// <summary>
        /// Becomes true on the first OnAfterRenderAsync, gates every optional JS call, and is
        /// passed to the form as IsJsReady.
        /// </summary>
        private bool _firstRenderCompleted = false;

        /// <summary>
        /// Filled by the component reference capture in BuildRenderTree, so it stays null until the
        /// form has been rendered once.
        /// </summary>
        private PCreateOrEditBillSetting? form1;

        /// <summary>
        /// These hold the last handled route values, so a parent re-render with the same route does
        /// not trigger a reload.
        /// </summary>
        private string? _prevRecordId;
        private string? _prevClassName;
        /// <summary>
        /// _jsReady marks that a render has happened, and _pendingJsInit asks OnAfterRenderAsync to
        /// run one load.
        /// </summary>
        private bool _jsReady = false;
        private bool _pendingJsInit = false;

        // ──────────────────────────────────────────────
        // BuildRenderTree override manual
        // ──────────────────────────────────────────────
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // The sequence numbers are fixed per source position, because Blazor's diffing matches
            // elements by them.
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
            __builder.AddMarkupContent(9, "\r\n        ");
            __builder.AddMarkupContent(10, "<div class=\"Ht100p AnCr\"><div class=\"FmSh VwOyMeTb\"><input type=\"checkbox\" class=\"FmSh-checkbox PlFmTeIt\" id=\"Fm\">\r\n                <label class=\"FmSh-label\" for=\"Fm\"><span class=\"FmSh-inner\"></span>\r\n                    <span class=\"FmSh-switch\"></span></label></div>\r\n            <input type=\"checkbox\" class=\"Pg10 DyNe \" name=\"FormToggle\"></div>");
            __builder.CloseElement();
            __builder.AddMarkupContent(11, "\r\n\r\n\r\n    ");
            __builder.OpenElement(12, "div");
            __builder.OpenElement(13, "div");
            __builder.AddAttribute(14, "class", "DyFx FxJyCtFxEd Wh100p PgTp10");
            __builder.OpenElement(15, "button");
            __builder.AddAttribute(16, "id", "AllEntriesBtn");
            __builder.AddAttribute(17, "class", "CrBdWe CrBrTe BrRs18 PgTpBm3 PgLtRt5 FtSe19 PgTpBm1 BxSwCrGy HrTmSeo94 ToolTipButton PnRe");
            __builder.AddAttribute(18, "ot", "{\"Tt\":\"All Entries\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            // Returns to the index page for the same ClassName and company, and carries
            // LayoutState.ActiveModule in the module query value.
            __builder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
                () => Nav.NavigateTo($"/indexbillsetting/{ClassName}/{comp.Id}?module={LayoutState.ActiveModule}")));
            __builder.AddMarkupContent(20, "<i class=\"CT-List-OLine\"></i>");
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(21, "\r\n\r\n");
            __builder.OpenElement(22, "div");
            __builder.AddAttribute(23, "class", "PlFmWh CrBdWe91 Gp5 Pg10 BrRs10 MnBm10 PgRt5");
            __builder.OpenElement(24, "div");
            __builder.AddAttribute(25, "class", "FxWhFl98 PlFmCt1");
            __builder.OpenElement(26, "div");
            __builder.AddAttribute(27, "class", "CrBdWe Wh100p BrTp3 Br1 CrBrTe BrTp3 Pg14 BrRs15");
            __builder.AddMarkupContent(28, "<h3 class=\"MnTp7 MnBm5 Br2 BrRs4 CrBrWe90Lt TtAnCr Pg5 HrCrTe\"><i class=\"CT-PenNibSmall\"></i>\r\n                Edit Detail\r\n            </h3>");
            // The error heading appears only when a failed load or edit has set a non-blank
            // message.
            if (!string.IsNullOrWhiteSpace(PageMessage))
            {
                __builder.OpenElement(29, "h3");
                __builder.AddAttribute(30, "class", "MnBm10");
                __builder.OpenElement(31, "span");
                __builder.AddAttribute(32, "style", "color:red");
                __builder.AddContent(33, PageMessage);
                __builder.CloseElement();
                __builder.CloseElement();
            }
            if (ModelInstance != null)
            {
                // The form is rendered only after a record has loaded.
                __builder.OpenComponent<PCreateOrEditBillSetting>(34);
                __builder.AddComponentParameter(35, "Model", ModelInstance);
                __builder.AddComponentParameter(36, "ModelType", ModelType);
                __builder.AddComponentParameter(37, "IsJsReady", _firstRenderCompleted);
                __builder.AddComponentParameter(38, "OnValidSubmit", EventCallback.Factory.Create<billsetting>(this, new Func<billsetting, Task>(EditRecord)));
                // Keying on the model object makes Blazor build a new form whenever LoadEditData
                // replaces ModelInstance with a new object, instead of reusing the old form's
                // state.
                __builder.SetKey(ModelInstance);
                __builder.AddComponentReferenceCapture(39, value => form1 = (PCreateOrEditBillSetting)value);
                __builder.CloseComponent();
            }
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
        }

        // ──────────────────────────────────────────────
        // Lifecycle
        // ──────────────────────────────────────────────
        protected override async Task OnInitializedAsync()
        {
            comp.Id = comp.Id;
        }

        protected override Task OnParametersSetAsync()
        {
            // Blazor calls this on every parent re-render. For example, moving from RecordId 5 to
            // 6 passes this check, while a re-render that stays on 5 returns at once.
            if (_prevRecordId == RecordId && _prevClassName == ClassName)
                return Task.CompletedTask;

            _prevRecordId = RecordId;
            _prevClassName = ClassName;
            PageMessage = "";

            _dataLoaded = false;
            // Clearing the model removes the form, so the old record is not shown while the new
            // one loads.
            ModelInstance = null;
            InitializeModelMetadata(ClassName);
            RefreshModelMetadata(ClassName);
            _pendingJsInit = true; // flag siap jalan di OnAfterRender
            return Task.CompletedTask;
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                _jsReady = true;
                _firstRenderCompleted = true;
            }

            // The load waits for a completed render because it calls JS. Resetting _pendingJsInit
            // first means the re-render requested by StateHasChanged below does not start a second
            // load.
            if (_jsReady && _pendingJsInit)
            {
                _pendingJsInit = false;
                await JS.InvokeVoidAsync("ShowLoader");
                await LoadEditData(RecordId);
                _dataLoaded = true;
                await JS.InvokeVoidAsync("InitFormToggle");

                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();
            }
        }

        // ──────────────────────────────────────────────
        // Method data
        // ──────────────────────────────────────────────
        private async Task LoadEditData(string RecordId)
        {
            // Searches every loaded assembly and ignores namespaces, so the first type whose Name
            // equals ClassName is used.
            ModelType = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => t.Name == ClassName);

            var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            var response = await client.GetAsync($"{ClassName}/Edit/{RecordId}/{comp.Id}");

            // The body is read before the status check because both branches deserialize it.
            using var stream = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                // Deserializes into the runtime type found above; the `as` cast gives null when
                // the result is not a billsetting, and then the form is not rendered.
                var result = await JsonSerializer.DeserializeAsync(stream, ModelType,
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                ModelInstance = result as billsetting;
            }
            else
            {
                var responsemsg = await JsonSerializer.DeserializeAsync<Response>(stream,
                    new JsonSerializerOptions
                    {
                        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                        PropertyNameCaseInsensitive = true
                    });

                // Only "NotFound" and "GlobalItem" set a message; any other Message leaves
                // PageMessage as it was.
                if (responsemsg.Message == "NotFound")
                {
                    PageMessage = "Entry does not Exits!";
                }
                if (responsemsg.Message == "GlobalItem")
                {
                    PageMessage = "Sytem Entry, Can't Change !";
                }
                // When called from OnAfterRenderAsync the loader is hidden again by the caller;
                // this call also covers loads started from EditRecord.
                if (_firstRenderCompleted)
                {
                    await JS.InvokeVoidAsync("HideLoader");
                }
                StateHasChanged();
                return;

            }
            if (_firstRenderCompleted)
            {
                await JS.InvokeVoidAsync("CT.ItTlTp");
            }
        }

        /// <summary>
        /// Posts the edited model, then on success reloads it from the server; on failure it maps
        /// the response Message to feedback.
        /// </summary>
        private async Task EditRecord(object model)
        {
            if (_firstRenderCompleted)
            {
                await JS.InvokeVoidAsync("ShowLoader");
            }
                
            var response = await (await ApiFactory.CreateClient(GetApiName(ClassName), false, true))
                .PostAsJsonAsync($"{ClassName}/Edit", model);
            using var stream = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                // Reloading shows the stored values and assigns a new ModelInstance object, so the
                // keyed form is rebuilt.
                await LoadEditData(RecordId);
                if (_firstRenderCompleted)
                {
                    await JS.InvokeVoidAsync("HideLoader");
                    await JS.InvokeVoidAsync("PopUpSuccess");
                }
            }
            else
            {
                var responsemsg = await JsonSerializer.DeserializeAsync<Response>(stream,
                            new JsonSerializerOptions
                            {
                                DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                                PropertyNameCaseInsensitive = true
                            });
                if (responsemsg != null)
                {
                    // For "Duplicate", each Errors entry maps a property name to a message, which
                    // is attached to that field of the form.
                    if (responsemsg.Message == "Duplicate")
                    {
                        foreach (var x in responsemsg.Errors)
                            await DynamicFormAddDuplicateError(x.Key, x.Value);
                    }
                    if (responsemsg.Message == "GlobalItem")
                    {
                        PageMessage = "Sytem Entry, Can't Change !";
                    }
                    if (responsemsg.Message == "Verified")
                    {
                        PageMessage = "You can not Edit Verified Entry !";
                    }
                    if (responsemsg.Message == "NotFound")
                    {
                        PageMessage = "Entry does not Exits!";
                    }
                }
                else
                {
                    if (_firstRenderCompleted)
                    {
                        await JS.InvokeVoidAsync("PopUpError");
                    }
                }
                if (_firstRenderCompleted)
                {
                    await JS.InvokeVoidAsync("HideLoader");
                }
                    StateHasChanged();
                return;
            }
            if (_firstRenderCompleted)
            {
                await JS.InvokeVoidAsync("CT.ItTlTp");
            }
                
            // InitTable runs after every successful edit, even before the first render has
            // completed.
            await JS.InvokeVoidAsync("InitTable");
        }

        /// <summary>
        /// Does nothing while form1 is null, so duplicate errors that arrive before the form is
        /// captured are dropped.
        /// </summary>
        private async Task DynamicFormAddDuplicateError(string propertyName, string message)
        {
            if (form1 is not null)
                await form1.AddValidationMessage(propertyName, message);
        }
    }
}
