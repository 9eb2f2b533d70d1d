using PelmeNia.OtherMethods;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CalteMex.Components.Base
{
    /// <summary>
    /// Host page of one entry's form, as HEditBillSetting is. It draws the page frame (title with
    /// the form toggle, the All Entries button, the detail card with the page message), loads
    /// {ClassName}/Edit/{RecordId}/{CompId} after a render whenever the record or the class changes,
    /// and posts the form's model to {ClassName}/Edit, or to {ClassName}/Create on a create page.
    /// A refusal puts Duplicate errors on the form's fields and NotFound, GlobalItem or Verified in
    /// the page message. A page keeps its route, names its list route and renders its own form.
    /// </summary>
    public abstract class EditHostBase<TModel> : BasePage where TModel : class
    {
        [Parameter] public string ClassName { get; set; }
        [Parameter] public string RecordId { get; set; }
        public TModel ModelInstance { get; set; }
        public string PageMessage { get; set; } = "";

        /// <summary>
        /// Tells the form whether the first render has happened, so it knows when JS interop is
        /// available.
        /// </summary>
        protected bool FirstRenderCompleted { get; private set; }

        private string _prevRecordId;
        private string _prevClassName;
        private bool _pendingLoad;

        protected static readonly JsonSerializerOptions JsonOptions = new()
        {
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
            PropertyNameCaseInsensitive = true
        };

        private const string FormToggleMarkup = "<div class=\"Ht100p AnCr\"><div class=\"FmSh VwOyMeTb\"><input type=\"checkbox\" class=\"FmSh-checkbox PlFmTeIt\" id=\"Fm\">\r\n                <label class=\"FmSh-label\" for=\"Fm\"><span class=\"FmSh-inner\"></span>\r\n                    <span class=\"FmSh-switch\"></span></label></div>\r\n            <input type=\"checkbox\" class=\"Pg10 DyNe \" name=\"FormToggle\"></div>";
        private const string CollapsedFormToggleMarkup = "<div class=\"Ht100p AnCr\"><div class=\"FmSh VwOyMeTb\"><input type=\"checkbox\" class=\"FmSh-checkbox PlFmTeIt\" id=\"Fm\">"
            + "<label class=\"FmSh-label\" for=\"Fm\"><span class=\"FmSh-inner\"></span> <span class=\"FmSh-switch\"></span></label></div>"
            + "<input type=\"checkbox\" class=\"Pg10 DyNe \" name=\"FormToggle\"></div>";
        private const string DetailHeadingStart = "<h3 class=\"MnTp7 MnBm5 Br2 BrRs4 CrBrWe90Lt TtAnCr Pg5 HrCrTe\"><i class=\"CT-PenNibSmall\"></i>";

        // ──────────────────────────────────────────────
        // What a page tells the frame
        // ──────────────────────────────────────────────

        /// <summary>
        /// Route name of the list page that the All Entries button opens, e.g. "indexdiscount".
        /// </summary>
        protected abstract string ListRoute { get; }

        /// <summary>
        /// A create page shows "Add", loads nothing, posts to {ClassName}/Create and shows
        /// "Loading form..." until its blank model is there.
        /// </summary>
        protected virtual bool IsCreate => false;

        /// <summary>
        /// Class of the column holding the detail card; pages with the list beside the form use
        /// "FxWhFl35 PlFmCt1".
        /// </summary>
        protected virtual string FormColumnClass => "FxWhFl98 PlFmCt1";

        /// <summary>
        /// The form toggle and the detail heading without the line breaks the Razor source kept.
        /// </summary>
        protected virtual bool CollapsedMarkup => false;

        /// <summary>
        /// The generic pages' title: no span, no form toggle (and so no toggle script), and the
        /// button row not wrapped in a further div.
        /// </summary>
        protected virtual bool PlainTitle => false;

        /// <summary>
        /// Whether the form is drawn; otherwise a create page shows "Loading form...".
        /// </summary>
        protected virtual bool ShowForm => ModelInstance != null;

        /// <summary>
        /// Whether the pending load may start after this render.
        /// </summary>
        protected virtual bool ReadyToLoad => true;

        /// <summary>
        /// The type the loaded record is read as.
        /// </summary>
        protected virtual Type ReadType => typeof(TModel);

        /// <summary>
        /// Id of the input focused after a successful save, or null.
        /// </summary>
        protected virtual string FocusAfterSave => null;

        /// <summary>
        /// Whether a refusal already shown on a field or as the page message still gets the error
        /// popup; the generic pages pop up only for the others.
        /// </summary>
        protected virtual bool PopUpShownRefusals => true;

        /// <summary>
        /// Renders the page's form inside the detail card; called only while ShowForm holds.
        /// </summary>
        protected abstract void RenderForm(RenderTreeBuilder __builder);

        /// <summary>
        /// Renders what stands beside the detail card, such as the list on a create page.
        /// </summary>
        protected virtual void RenderBesideForm(RenderTreeBuilder __builder)
        {
        }

        /// <summary>
        /// Puts a server message under the form's field of that name.
        /// </summary>
        protected abstract Task AddFieldErrorAsync(string propertyName, string message);

        // ──────────────────────────────────────────────
        // BuildRenderTree override manual
        // ──────────────────────────────────────────────
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            var verb = IsCreate ? "Add" : "Edit";
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "DyFx FxDnCn Mm:FxDnRw PgLtRt10 Wh100p BrRs15");
            __builder.OpenElement(2, "div");
            __builder.AddAttribute(3, "class", "CrWe DyFx FxGw1 Wh100p FtSe18 Mm:Ftse30 FtWt600");
            __builder.OpenElement(4, "h1");
            __builder.AddAttribute(5, "class", "FxGw1 FtSe20 Mm:FtSe25 Le:FtSe32");
            if (!PlainTitle)
                __builder.OpenElement(6, "span");
            __builder.AddContent(7, verb + " ");
            __builder.AddContent(8, TableDisplayName);
            if (!PlainTitle)
                __builder.CloseElement();
            __builder.CloseElement();
            if (!PlainTitle)
                __builder.AddMarkupContent(9, CollapsedMarkup ? CollapsedFormToggleMarkup : FormToggleMarkup);
            __builder.CloseElement();

            // All entries button
            if (!PlainTitle)
                __builder.OpenElement(10, "div");
            __builder.OpenElement(11, "div");
            __builder.AddAttribute(12, "class", "DyFx FxJyCtFxEd Wh100p PgTp10");
            __builder.OpenElement(13, "button");
            __builder.AddAttribute(14, "id", "AllEntriesBtn");
            __builder.AddAttribute(15, "class", "CrBdWe CrBrTe BrRs18 PgTpBm3 PgLtRt5 FtSe19 PgTpBm1 BxSwCrGy HrTmSeo94 ToolTipButton PnRe");
            __builder.AddAttribute(16, "ot", "{\"Tt\":\"All Entries\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            __builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
                () => Nav.NavigateTo($"/{ListRoute}/{ClassName}/{comp.Id}?module={LayoutState.ActiveModule}")));
            __builder.AddMarkupContent(18, "<i class=\"CT-List-OLine\"></i>");
            __builder.CloseElement();
            __builder.CloseElement();
            if (!PlainTitle)
                __builder.CloseElement();
            __builder.CloseElement();

            // Detail card with the page message and the form, and what stands beside it
            __builder.OpenElement(19, "div");
            __builder.AddAttribute(20, "class", "PlFmWh CrBdWe91 Gp5 Pg10 BrRs10 MnBm10 PgRt5");
            __builder.OpenElement(21, "div");
            __builder.AddAttribute(22, "class", FormColumnClass);
            __builder.OpenElement(23, "div");
            __builder.AddAttribute(24, "class", "CrBdWe Wh100p BrTp3 Br1 CrBrTe BrTp3 Pg14 BrRs15");
            __builder.AddMarkupContent(25, CollapsedMarkup
                ? DetailHeadingStart + " " + verb + " Detail</h3>"
                : DetailHeadingStart + "\r\n                " + verb + " Detail\r\n            </h3>");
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
            if (ShowForm)
            {
                __builder.OpenRegion(31);
                RenderForm(__builder);
                __builder.CloseRegion();
            }
            else if (IsCreate)
            {
                __builder.AddMarkupContent(32, "<div>Loading form...</div>");
            }
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.OpenRegion(33);
            RenderBesideForm(__builder);
            __builder.CloseRegion();
            __builder.CloseElement();
        }

        // ──────────────────────────────────────────────
        // Lifecycle
        // ──────────────────────────────────────────────
        protected override void OnParametersSet()
        {
            base.OnParametersSet();
            // Reloads only when the record or class changes; other parameter updates keep the
            // loaded model and any message.
            if (_prevRecordId == RecordId && _prevClassName == ClassName)
                return;

            _prevRecordId = RecordId;
            _prevClassName = ClassName;
            RefreshModelMetadata(ClassName);
            OnRecordChanged();
        }

        /// <summary>
        /// An edit page clears the page and loads the record after the next render, because the
        /// load drives the loader through JS; a create page keeps its blank model.
        /// </summary>
        protected virtual void OnRecordChanged()
        {
            if (IsCreate)
                return;
            PageMessage = "";
            // Clearing the model hides the form until the new record has loaded.
            ModelInstance = null;
            _pendingLoad = true;
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);
            if (firstRender)
                FirstRenderCompleted = true;

            // The flag is cleared before the awaits, so a render during the load does not start a
            // second load.
            if (!_pendingLoad || !ReadyToLoad)
                return;

            _pendingLoad = false;
            await JS.InvokeVoidAsync("ShowLoader");
            await LoadEditData();
            if (!PlainTitle)
                await JS.InvokeVoidAsync("InitFormToggle");
            await JS.InvokeVoidAsync("HideLoader");
            StateHasChanged();
        }

        // ──────────────────────────────────────────────
        // Load and save
        // ──────────────────────────────────────────────
        protected async Task LoadEditData()
        {
            var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            var response = await client.GetAsync($"{ClassName}/Edit/{RecordId}/{comp.Id}");
            using var stream = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                // A new instance also rebuilds a form keyed on it.
                ModelInstance = (TModel)await JsonSerializer.DeserializeAsync(stream, ReadType, JsonOptions);
                return;
            }

            var responsemsg = await JsonSerializer.DeserializeAsync<Response>(stream, JsonOptions);
            await OnLoadRefusedAsync(responsemsg?.Message);
        }

        /// <summary>
        /// Only NotFound and GlobalItem set a message; any other failure leaves the page blank with
        /// no form.
        /// </summary>
        protected virtual Task OnLoadRefusedAsync(string message)
        {
            if (message == "NotFound")
                PageMessage = "Entry does not Exits!";
            if (message == "GlobalItem")
                PageMessage = "Sytem Entry, Can't Change !";
            return Task.CompletedTask;
        }

        protected virtual async Task SaveRecord(TModel model)
        {
            await JS.InvokeVoidAsync("ShowLoader");
            var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            var response = await client.PostAsJsonAsync($"{ClassName}/{(IsCreate ? "Create" : "Edit")}", model);
            // Read before the status check so the failure branch can parse the same body.
            using var stream = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                if (!await OnSavedAsync(model))
                    return;
                await JS.InvokeVoidAsync("HideLoader");
                await JS.InvokeVoidAsync("PopUpSuccess");
                if (FocusAfterSave != null)
                    await JS.InvokeVoidAsync("focusElement", FocusAfterSave);
                StateHasChanged();
                return;
            }

            var responsemsg = await JsonSerializer.DeserializeAsync<Response>(stream, JsonOptions);
            var message = responsemsg?.Message;
            var shown = false;
            if (message == "Duplicate" && responsemsg.Errors != null)
            {
                // Each error key is a form property name, so the message attaches to that field.
                foreach (var x in responsemsg.Errors)
                    await AddFieldErrorAsync(x.Key, x.Value);
                shown = true;
            }
            else if (!IsCreate)
            {
                shown = ShowSaveRefusal(message);
            }
            if (PopUpShownRefusals || !shown)
                await JS.InvokeVoidAsync("PopUpError");
            await JS.InvokeVoidAsync("HideLoader");
            StateHasChanged();
        }

        /// <summary>
        /// After a successful save: an edit page reads the record again, so the form shows the
        /// stored values. False stops the save there, with no success popup.
        /// </summary>
        protected virtual async Task<bool> OnSavedAsync(TModel model)
        {
            if (!IsCreate)
                await LoadEditData();
            return true;
        }

        private bool ShowSaveRefusal(string message)
        {
            switch (message)
            {
                case "GlobalItem":
                    PageMessage = "Sytem Entry, Can't Change !";
                    return true;
                case "Verified":
                    PageMessage = "You can not Edit Verified Entry !";
                    return true;
                case "NotFound":
                    PageMessage = "Entry does not Exits!";
                    return true;
                default:
                    return false;
            }
        }
    }
}
