/*
 * Renders a page for creating an A4 invoice format, with a settings form on one side and a live
 * invoice preview on the other, both drawn from the same Model. OnParametersSetAsync resolves the
 * model type named in the route. Once authentication is ready, OnAuthReady seeds Model with the
 * current company and company group. The child form edits Model and calls RefreshPreview to
 * re-render the preview. It hands the record to SaveRecord, which posts it to the API and either
 * resets the form or pushes duplicate-field errors back into the child form. Small static helpers
 * write repeated table markup using fixed ranges of render sequence numbers.
 */
using CalteMex.Components.Base;
using CalteMex.Models.ViewPos;
using PelmeNia.OtherMethods;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;



namespace CalteMex.Components.PosSetupPages.InvoiveA4Format
{
    /// <summary>
    /// ClassName from this template is used for the type lookup, the API route of the save call and
    /// the All Entries navigation target.
    /// </summary>
    [Route("/createa4format/{ClassName}/{CompId}")]
    public class HCreateA4Format : BasePage
    {
        /// <summary>
        /// Both flags turn true during the first OnAfterRenderAsync call. SaveRecord checks
        /// _firstRenderCompleted before calling the loader, popup and tooltip scripts.
        /// </summary>
        private bool _dataLoaded = false;
        private EditContext editContext;
        private ValidationMessageStore messageStore;
        [Parameter]
        public string ClassName { get; set; }
        /// <summary>
        /// Starts as an empty instance, so the preview in BuildRenderTree can read its flags and
        /// font sizes before auth is ready. InitializeItem replaces it while its CompId is still
        /// null.
        /// </summary>
        public invoicea4format Model { get; set; } = new invoicea4format();
        /// <summary>
        /// Set from the route's ClassName in OnParametersSetAsync. TryCreateModel uses it to write
        /// CompId and CompGroupId through reflection.
        /// </summary>
        public Type ModelType { get; set; }
        private readonly BuildPagingModelForBlazorHelper _pagingHelper = new BuildPagingModelForBlazorHelper();
        int pagenoselect = 1;
        int pagesize = 25;
        /// <summary>
        /// TryCreateModel replaces this with a new value each time it stamps company ids onto the
        /// model.
        /// </summary>
        private Guid FormKey = Guid.NewGuid();


        private bool _firstRenderCompleted = false;
        /// <summary>
        /// On the first render this sets _dataLoaded, queues another render and runs the
        /// InitFormToggle script after the markup is in the DOM. The second check then marks
        /// _firstRenderCompleted in the same call. From the end of the first render onward,
        /// SaveRecord therefore calls the loader and popup scripts.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                _dataLoaded = true;
                StateHasChanged();
                await JS.InvokeVoidAsync("InitFormToggle");
            }

            if (_dataLoaded && !_firstRenderCompleted)
            {
                _firstRenderCompleted = true;
            }
        }
        /// <summary>
        /// Proceeds only when auth is ready, the model type is resolved and Model is null. It
        /// writes CompId and CompGroupId by reflection, and GetProperty returning null skips either
        /// property the type lacks. It then takes a new FormKey and queues a re-render through
        /// InvokeAsync, so the render is dispatched on the component's synchronization context.
        /// </summary>
        private void TryCreateModel()
        {
            if (!AuthReady) return;
            if (ModelType == null) return;
            if (Model != null) return;

            ModelType.GetProperty("CompId")?.SetValue(Model, comp.Id);
            ModelType.GetProperty("CompGroupId")?.SetValue(Model, CompanyGroupId);
            FormKey = Guid.NewGuid();
            InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Runs the base handling first, then both model set-up paths. The guard in InitializeItem
        /// stops a repeated auth signal from replacing a model that already carries a company.
        /// </summary>
        protected override void OnAuthReady()
        {
            base.OnAuthReady();
            TryCreateModel();
            InitializeItem();
        }
        [Inject]
        private FormResetService FormReset { get; set; }
        /// <summary>
        /// Builds a fresh invoicea4format stamped with the current company id and company group,
        /// then re-renders so the form and the preview pick it up.
        /// </summary>
        private void InitializeItem()
        {
            // A later auth-ready signal (the sign-in hand-off, a token refresh) finds the company
            // set and keeps what the user has entered.
            if (Model?.CompId != null)
                return;
            Model = new invoicea4format
            {
                CompId = comp.Id,
                CompGroupId = CompanyGroupId
            };
            StateHasChanged();
        }
        /// <summary>
        /// Runs on every parameter change. It refreshes metadata for ClassName, then scans every
        /// type of every loaded assembly and takes the first whose simple name equals ClassName.
        /// Namespaces are ignored, so two types sharing a name resolve to whichever is enumerated
        /// first. An unknown name throws, and the page cannot go on without a matching type.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            RefreshModelMetadata(ClassName);
            ModelType = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == ClassName);
            if (ModelType == null)
            {
                throw new Exception($"Model '{ClassName}' not found.");
            }
            TryCreateModel();
        }

        /// <summary>
        /// Passed to the child form as OnFormatChanged. A plain re-render is enough, because the
        /// preview reads Model's fields directly on each render.
        /// </summary>
        void RefreshPreview()
        {
            StateHasChanged();
        }

        /// <summary>
        /// Assigned by the component reference capture in BuildRenderTree. It stays null until the
        /// form is rendered, which needs both a non-null Model and AuthReady.
        /// </summary>
        PCreateOrEditA4Format form1;
        /// <summary>
        /// Posts the record as JSON to '{ClassName}/Create' on the client picked by GetApiName. On
        /// success it resets the form, shows the success popup and focuses the element with id
        /// 'Name'. On failure it parses the body, and when Message is 'Duplicate' each Errors pair
        /// becomes a field message; for example ('Name', text) marks the Name input. The failure
        /// branch hides the loader and returns early, so the tooltip and table scripts at the end
        /// run only after a successful save.
        /// </summary>
        private async Task SaveRecord(object model)
        {
            // Before the first render has finished, the loader, popup and tooltip scripts are
            // skipped. focusElement, HideLoader and InitTable are called either way.
            if (_firstRenderCompleted)
            {
                await JS.InvokeVoidAsync("ShowLoader");
            }

            var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            var response = await client.PostAsJsonAsync($"{ClassName}/Create", model);

            // The body is taken as a stream before the status check, and only ReadFailureAsync
            // consumes it, on the failure path.
            var jsonString = await response.Content.ReadAsStreamAsync();
            if (response.IsSuccessStatusCode)
            {
                ResetForm();
                if (_firstRenderCompleted)
                {
                    await JS.InvokeVoidAsync("PopUpSuccess");
                }
                // After a successful save, focus moves to the element with id 'Name' whether or
                // not the first render has completed.
                await JS.InvokeVoidAsync("focusElement", "Name");
            }
            else
            {
                var res = await ReadFailureAsync(jsonString);
                // The null-conditional check means a failure body that yields no result adds no
                // field messages, while the error popup still shows.
                if (res?.Message == "Duplicate")
                {
                    foreach (var data in res.Errors)
                    {
                        await DynamicFormAddDuplicateError(data.Key, data.Value);
                    }
                }

                if (_firstRenderCompleted)
                {
                    await JS.InvokeVoidAsync("PopUpError");
                }
                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();
                return;
            }

            // Waits 50 ms before the tooltip and table scripts. CT.ItTlTp is gated on the first
            // render like the popups, but InitTable is not.
            await Task.Delay(50);
            if (_firstRenderCompleted)
            {
                await JS.InvokeVoidAsync("CT.ItTlTp");
            }
            await JS.InvokeVoidAsync("InitTable");
        }
        /// <summary>
        /// Does nothing when form1 has not been captured, so duplicate messages are dropped if the
        /// form is not on screen.
        /// </summary>
        private async Task DynamicFormAddDuplicateError(string propertyName, string message)
        {
            if (form1 != null)
            {
                await form1.AddValidationMessage(propertyName, message);
            }
        }
        /// <summary>
        /// Asks FormResetService for a new invoicea4format bound to the current company and group,
        /// and keeps both its model and its edit context. Replacing Model makes the next render
        /// hand the blank model to the child form and redraw the preview from its values.
        /// </summary>
        private void ResetForm()
        {
            var result = FormReset.Reset(typeof(invoicea4format),comp.Id, CompanyGroupId);
            Model = (invoicea4format)result.Model;
            editContext = result.EditContext;
        }




        /// <summary>
        /// Sends the element with id PrintInv, the preview container, to the printDiv script.
        /// </summary>
        async Task PrintBill()
        {
            await JS.InvokeVoidAsync("printDiv", "PrintInv");
        }

        /// <summary>
        /// Written as a style element inside the PrintInv container, so these rules sit within the
        /// preview markup itself. The print rules keep table rows from splitting across pages and
        /// repeat thead and tfoot groups on each printed page. The colours and paddings come from
        /// CSS custom properties that the surrounding page has to define.
        /// </summary>
        private const string PreviewStyles = @"
                    .TtAnCr {
                        width: 100%;
                        text-align: center;
                    }

                    .Wh100p {
                        width: 100%;
                    }

                    .OwAo {
                        overflow: auto;
                    }

                    .TeStrip td, .Te td {
                        padding: var(--Pl6);
                    }

                    .TeStrip tr:nth-child(odd) {
                        background-color: var(--CrTeTe-aOdRwBd);
                    }

                    .TeStrip tr:nth-child(even) {
                        background-color: var(--CrTeTe-aEnRwBd);
                    }

                    .TeStrip th, .Te th {
                        padding: var(--Pl7);
                        background-color: var(--CrTeTe-aThRwBd);
                        color: var(--CrTeTt);
                    }

                    .TeStrip :not(:first-child) tr:hover, .Te :not(:first-child) tr:hover {
                        background-color: var(--CrTeTe-aThRwBd);
                        color: var(--CrTeTt);
                    }

                    .TeStrip thead > tr > td, .Te thead > tr > td {
                        padding: 0 !important;
                    }

                    .TeStrip thead {
                        background-color: rgb(245 242 242 / 0.95);
                    }

                    .TeBr td, .TeBr th, .TeBr tr {
                        border: 1px solid var(--CrTeTe-aThRwBd);
                    }

                    .TeFxCl1 thead th:nth-child(1), .TeFxCl1 thead td:nth-child(1),
                    .TeFxCl1 tbody td:nth-child(1) {
                        position: sticky;
                        left: 0;
                        width: 150px;
                        min-width: 150px;
                    }

                    .TeFxHd {
                        position: -webkit-sticky; /* for Safari */
                        position: sticky;
                        top: 0;
                        z-index: 100000;
                    }

                    table {
                        page-break-inside: auto
                    }

                    tr {
                        page-break-inside: avoid;
                        page-break-after: auto
                    }

                    thead {
                        display: table-header-group
                    }

                    tfoot {
                        display: table-footer-group
                    }

                    .MnTp18 {
                        margin-top: var(--Pl18) !important;
                    }

                    .DyFx FxWp {
                        display: -webkit-box;
                        display: -webkit-flex;
                        display: flex;
                        flex-direction: row;
                        flex-wrap: wrap;
                        width: 100%;
                    }

                    .FxGw1 {
                        flex-grow: 1;
                    }

                    .Fx10 {
                        flex: 0 0 10%;
                        max-width: 10%;
                    }

                    .Fx80 {
                        flex: 0 0 80%;
                        max-width: 80%;
                    }
                ";

        /// <summary>
        /// Turns a size into an inline style declaration; for example, 14 gives "font-size:14px". A
        /// null size concatenates as an empty string and yields "font-size:px", which browsers drop
        /// as invalid.
        /// </summary>
        private static string FontSize(object size) => "font-size:" + size + "px";

        /// <summary>
        /// Opens a table with zero cell spacing and padding and the given style, using sequence
        /// numbers sequence through sequence+3. The caller must close the element, and call sites
        /// place their next base 4 higher, as in 49 followed by 53.
        /// </summary>
        private static void OpenTable(RenderTreeBuilder builder, int sequence, string style)
        {
            builder.OpenElement(sequence, "table");
            builder.AddAttribute(sequence + 1, "cellspacing", "0");
            builder.AddAttribute(sequence + 2, "cellpadding", "0");
            builder.AddAttribute(sequence + 3, "style", style);
        }

        /// <summary>
        /// Writes one tr holding a single centred cell, using sequence through sequence+5. The text
        /// goes through AddContent, so it is HTML-encoded. Call sites step their bases by 6, as in
        /// 53, 59 and 65.
        /// </summary>
        private static void AddCenteredRow(RenderTreeBuilder builder, int sequence, string cell, string id, string style, string text)
        {
            builder.OpenElement(sequence, "tr");
            builder.OpenElement(sequence + 1, cell);
            builder.AddAttribute(sequence + 2, "class", "TtAnCr");
            builder.AddAttribute(sequence + 3, "id", id);
            builder.AddAttribute(sequence + 4, "style", style);
            builder.AddContent(sequence + 5, text);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Writes one cell whose content is raw markup, using three sequence numbers from the base,
        /// and callers step by 4. AddMarkupContent does not encode, so the br tags in the tax cell
        /// render as line breaks.
        /// </summary>
        private static void AddCell(RenderTreeBuilder builder, int sequence, string cell, string style, string markup)
        {
            builder.OpenElement(sequence, cell);
            builder.AddAttribute(sequence + 1, "style", style);
            builder.AddMarkupContent(sequence + 2, markup);
            builder.CloseElement();
        }

        /// <summary>
        /// Writes a terms row as a left-padded cell holding a styled span, using sequence through
        /// sequence+7. Text that is null, empty or whitespace falls back to the supplied default
        /// line. Callers step their bases by 9, as in 314, 323 and 332.
        /// </summary>
        private static void AddTermRow(RenderTreeBuilder builder, int sequence, string style, string text, string fallback)
        {
            builder.OpenElement(sequence, "tr");
            builder.OpenElement(sequence + 1, "td");
            builder.AddAttribute(sequence + 2, "style", "padding-left:10px;text-align:left;");
            builder.AddAttribute(sequence + 3, "id", "BTermConditionText");
            builder.OpenElement(sequence + 4, "span");
            builder.AddAttribute(sequence + 5, "id", "BTermConditionTextFtSe");
            builder.AddAttribute(sequence + 6, "style", style);
            builder.AddContent(sequence + 7, string.IsNullOrWhiteSpace(text) ? fallback : text);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Draws the title bar, the settings form and the invoice preview. Sequence numbers are
        /// fixed per source position so that Blazor's diff can match frames between renders, and
        /// loops reuse theirs on each pass. Every OpenElement, OpenTable or helper-opened element
        /// must be closed in the same branch, or later content nests inside the wrong parent.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "DyFx FxDnCn Mm:FxDnRw PgLtRt10 Wh100p BrRs15");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "CrWe DyFx FxGw1 Wh100p FtSe18 Mm:Ftse30 FtWt600");
            builder.OpenElement(4, "h1");
            builder.AddAttribute(5, "class", "FxGw1 FtSe20 Mm:FtSe25 Le:FtSe32");
            builder.OpenElement(6, "span");
            // The heading reads 'Add ' followed by TableDisplayName from the base page.
            builder.AddContent(7, "Add ");
            builder.AddContent(8, TableDisplayName);
            builder.CloseElement();
            builder.CloseElement();
            // This switch markup is written on every render, so it is already in the DOM when
            // InitFormToggle runs after the first render.
            builder.AddMarkupContent(10, "<div class=\"Ht100p AnCr\"><div class=\"FmSh VwOyMeTb\"><input type=\"checkbox\" class=\"FmSh-checkbox PlFmTeIt\" id=\"Fm\"> <label class=\"FmSh-label\" for=\"Fm\"><span class=\"FmSh-inner\"></span> <span class=\"FmSh-switch\"></span></label></div> <input type=\"checkbox\" class=\"Pg10 DyNe \" name=\"FormToggle\"></div>");
            builder.CloseElement();

            builder.OpenElement(12, "div");
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "DyFx FxJyCtFxEd Wh100p PgTp10");
            builder.OpenElement(15, "button");
            builder.AddAttribute(16, "id", "AllEntriesBtn");
            builder.AddAttribute(17, "class", "CrBdWe CrBrTe BrRs18 PgTpBm3 PgLtRt5 FtSe19 PgTpBm1 BxSwCrGy HrTmSeo94 ToolTipButton PnRe");
            builder.AddAttribute(18, "ot", "{\"Tt\":\"All Entries\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            // Goes back to the list page for the same ClassName and company, passing the active
            // layout module as the module query parameter.
            builder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                Nav.NavigateTo($"/indexa4format/{ClassName}/{comp.Id}?module={LayoutState.ActiveModule}")));
            builder.AddMarkupContent(20, "<i class=\"CT-List-OLine\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "PlFmWh CrBdWe91 Gp5 Pg10 BrRs10 MnBm10 PgRt5");

            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "FxWhFl40 PlFmCt1");
            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "CrBdWe Wh100p BrTp3 Br1 CrBrTe BrTp3 Pg14 BrRs15");
            builder.AddAttribute(28, "style", "height:550px;overflow-y:auto;");
            builder.AddMarkupContent(29, "<h3 class=\"MnTp7 MnBm5 Br2 BrRs4 CrBrWe90Lt TtAnCr Pg5 HrCrTe\"><i class=\"CT-PenNibSmall\"></i> Add Detail</h3>");
            // The form needs both a model and auth. Until then a loading message takes its place
            // and form1 stays unset.
            if (Model != null && AuthReady)
            {
                builder.OpenComponent<PCreateOrEditA4Format>(30);
                // Saving routes back to SaveRecord and any format change to RefreshPreview, so the
                // preview follows edits without holding state of its own.
                builder.AddComponentParameter(31, "OnSave", EventCallback.Factory.Create<invoicea4format>(this, new Func<invoicea4format, Task>(SaveRecord)));
                builder.AddComponentParameter(32, "Model", Model);
                builder.AddComponentParameter(33, "OnFormatChanged", EventCallback.Factory.Create(this, new Action(RefreshPreview)));
                builder.AddComponentReferenceCapture(34, value => form1 = (PCreateOrEditA4Format)value);
                builder.CloseComponent();
            }
            else
            {
                builder.AddMarkupContent(35, "<div>Loading form...</div>");
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(37, "div");
            builder.AddAttribute(38, "class", "FxWhFl59 PlFmCt2");
            builder.AddAttribute(39, "id", "TableData");
            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "id", "PrintInv");
            builder.AddAttribute(42, "class", "CrBdWe Wh100p BrTp3 Br1 CrBrTe PgLtRt10 PgTpBm10 BrRs15");
            builder.OpenElement(43, "div");
            builder.AddMarkupContent(44, "<style>" + PreviewStyles + "</style>");
            builder.OpenElement(45, "div");
            builder.AddAttribute(46, "class", "DyFx FxWp");
            builder.OpenElement(47, "div");
            builder.AddAttribute(48, "class", "Fx90");

            // Company header
            OpenTable(builder, 49, "text-align:center;width:100%;");
            // Unlike the form, the preview reads Model without a null check, so Model must be
            // non-null on every render. Each flag adds one centred row sized by its own font-size
            // field. Blank text falls back to built-in default text, and set text gets its label
            // where one applies; for example, PhoneText "12345" shows as "Phone No: 12345".
            if (Model.ShowTaxInvoice)
            {
                AddCenteredRow(builder, 53, "th", "BHeader", FontSize(Model.TaxInvoiceFtSe), "TAX INVOICE");
            }
            if (Model.ShowHeader)
            {
                AddCenteredRow(builder, 59, "th", "BHeader", FontSize(Model.HeaderFtSe),
                    string.IsNullOrWhiteSpace(Model.HeaderText) ? "Sample Traders" : Model.HeaderText);
            }
            if (Model.ShowTagLine)
            {
                AddCenteredRow(builder, 65, "td", "BTagLine", FontSize(Model.TagLineFtSe),
                    string.IsNullOrWhiteSpace(Model.TagLineText) ? "Make life Better" : Model.TagLineText);
            }
            if (Model.ShowAddress)
            {
                AddCenteredRow(builder, 71, "td", "BAddress", FontSize(Model.AddressFtSe),
                    string.IsNullOrWhiteSpace(Model.AddressText) ? "1 Sample Street, Sample City, India" : Model.AddressText);
            }
            if (Model.ShowEmail)
            {
                AddCenteredRow(builder, 77, "td", "BEmail", FontSize(Model.EmailFtSe),
                    string.IsNullOrWhiteSpace(Model.EmailText) ? "Email: contact@sample-company.example" : "Email: " + Model.EmailText);
            }
            if (Model.ShowPhone)
            {
                AddCenteredRow(builder, 83, "td", "BPhone", FontSize(Model.PhoneFtSe),
                    string.IsNullOrWhiteSpace(Model.PhoneText) ? "Phone No: 5550100001" : "Phone No: " + Model.PhoneText);
            }
            // Either flag brings in this row, and the row then holds both the GSTIN span and the
            // PAN span. Each span is sized by its own field and falls back to built-in text when
            // its value is blank.
            if (Model.ShowGST || Model.ShowPan)
            {
                builder.OpenElement(89, "tr");
                builder.OpenElement(90, "td");
                builder.OpenElement(91, "span");
                builder.AddAttribute(92, "style", FontSize(Model.GSTFtSe));
                builder.AddContent(93, string.IsNullOrWhiteSpace(Model.GSTText) ? "GSTIN: 00AAAAA0000A1Z0" : "GSTIN: " + Model.GSTText);
                builder.CloseElement();
                builder.AddMarkupContent(94, " ");
                builder.OpenElement(95, "span");
                builder.AddAttribute(96, "style", FontSize(Model.PanFtSe));
                builder.AddContent(97, string.IsNullOrWhiteSpace(Model.Pan) ? "PAN: AAAAA0000A" : "PAN: " + Model.Pan);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();

            // Billing and shipping details
            OpenTable(builder, 99, "width:100%; border-left-style:solid;border-right-style:solid;border-top-style:solid;border-bottom-style:solid; border-width:thin; border-color:black;");

            // Each billing row pairs fixed buyer details on the left with an optional label and
            // value pair on the right, controlled by that row's Show flag. With the flag off, the
            // row has just its two left cells.
            builder.OpenElement(103, "tr");
            builder.OpenElement(104, "td");
            builder.AddAttribute(105, "id", "BInvNo");
            builder.AddAttribute(106, "style", "text-align:left;");
            builder.OpenElement(107, "span");
            builder.AddAttribute(108, "id", "BInvNoFtSe");
            builder.AddAttribute(109, "style", FontSize(Model.InvNoFtSe));
            builder.AddMarkupContent(110, "Billed To");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(112, "<td style=\"padding-left:3px; border-right-style:solid;border-width:thin; border-color:black;\">: Jane Sample</td>");
            if (Model.ShowInvNo)
            {
                builder.OpenElement(113, "td");
                builder.AddAttribute(114, "class", "BInvoiceFtSe");
                builder.OpenElement(115, "span");
                builder.AddAttribute(116, "id", "BInvNoFtSe");
                builder.AddAttribute(117, "style", FontSize(Model.InvNoFtSe));
                builder.AddMarkupContent(118, "Inv.No");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(120, "<td class=\"BInvoiceFtSe\"><span class=\"BDateTime\">: UT-2023-49</span></td>");
            }
            builder.CloseElement();

            builder.OpenElement(122, "tr");
            builder.AddMarkupContent(123, "<td class=\"BInvoiceFtSe\" style=\"text-align:left;\"><span class=\"BDateTime\">Address </span></td>");
            builder.AddMarkupContent(124, "<td class=\"BInvoiceFtSe\" style=\"padding-left:3px; border-right-style:solid;border-width:thin; border-color:black;\"><span class=\"BDateTime\">: Near Main Road, Sample City</span></td>");
            if (Model.ShowDateTime)
            {
                builder.AddMarkupContent(125, "<td class=\"BInvoiceFtSe\"><span class=\"BDateTime\">Date</span></td>");
                builder.AddMarkupContent(126, "<td class=\"BInvoiceFtSe\"><span class=\"BDateTime\">: 7/17/2023 10:51:27 AM</span></td>");
            }
            builder.CloseElement();

            builder.OpenElement(128, "tr");
            builder.AddMarkupContent(129, "<td class=\"BInvoiceFtSe\" style=\"text-align:left;\"><span class=\"BState\">GSTIN</span></td>");
            builder.AddMarkupContent(130, "<td class=\"BInvoiceFtSe\" style=\"padding-left:3px;border-right-style:solid;border-width:thin;border-color:black;\"><span class=\"BState\">: 00AAAAA0000AZ0</span></td>");
            if (Model.ShowState)
            {
                builder.AddMarkupContent(131, "<td class=\"BInvoiceFtSe\"><span class=\"BState\">Place of Supply</span></td>");
                builder.OpenElement(132, "td");
                builder.AddAttribute(133, "class", "BInvoiceFtSe");
                builder.OpenElement(134, "span");
                builder.AddAttribute(135, "class", "BState");
                builder.AddContent(136, ": ");
                // StateText is the only live value in this table. AddContent encodes it, and a
                // null value leaves nothing after the colon.
                builder.AddContent(137, Model.StateText);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenElement(139, "tr");
            builder.AddMarkupContent(140, "<td class=\"BInvoiceFtSe\" style=\"text-align:left;\"><span class=\"BBillNo\">Phone</span></td>");
            builder.AddMarkupContent(141, "<td class=\"BInvoiceFtSe\" style=\"padding-left:3px;border-right-style:solid;border-width:thin;border-color:black;\"><span class=\"BBillNo\">: 5550100002</span></td>");
            if (Model.ShowBillNo)
            {
                builder.AddMarkupContent(142, "<td class=\"BInvoiceFtSe\"><span class=\"BBillNo\">Bill No</span></td>");
                builder.AddMarkupContent(143, "<td class=\"BInvoiceFtSe\"><span class=\"BBillNo\">: 202</span></td>");
            }
            builder.CloseElement();

            builder.OpenElement(145, "tr");
            builder.OpenElement(146, "td");
            builder.AddAttribute(147, "id", "BInvNo");
            builder.AddAttribute(148, "style", "padding-left:3px;border-top-style:solid;border-width:thin; border-color:black;text-align:left;");
            builder.OpenElement(149, "span");
            builder.AddAttribute(150, "id", "BInvNoFtSe");
            builder.AddAttribute(151, "style", FontSize(Model.InvNoFtSe));
            builder.AddMarkupContent(152, "Ship To");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(154, "<td style=\"padding-left:3px;border-top-style:solid;border-right-style:solid;border-width:thin; border-color:black;text-align:left;\">: Jane Sample</td>");
            if (Model.ShowBillStatus)
            {
                builder.AddMarkupContent(155, "<td class=\"BInvoiceFtSe\"><span class=\"BBillStatus\">Bill Status</span></td>");
                builder.AddMarkupContent(156, "<td class=\"BInvoiceFtSe\"><span class=\"BBillStatus\">: Payable</span></td>");
            }
            builder.CloseElement();

            builder.OpenElement(158, "tr");
            builder.AddMarkupContent(159, "<td class=\"BInvoiceFtSe\" style=\"text-align:left;\"><span class=\"BFolioNo\">Address</span></td>");
            builder.AddMarkupContent(160, "<td class=\"BInvoiceFtSe\" style=\"padding-left:3px;border-right-style:solid;border-width:thin;border-color:black;\"><span class=\"BFolioNo\">: Sample City,Near Main Road</span></td>");
            if (Model.ShowFolioNo)
            {
                builder.AddMarkupContent(161, "<td class=\"BInvoiceFtSe\"><span class=\"BFolioNo\">Folio No</span></td>");
                builder.AddMarkupContent(162, "<td class=\"BInvoiceFtSe\"><span class=\"BFolioNo\">: 222</span></td>");
            }
            builder.CloseElement();

            builder.OpenElement(164, "tr");
            builder.AddMarkupContent(165, "<td class=\"BInvoiceFtSe\" style=\"text-align:left;\"><span class=\"BRoomNo\">GSTIN</span></td>");
            builder.AddMarkupContent(166, "<td class=\"BInvoiceFtSe\" style=\"padding-left:3px;border-right-style:solid;border-width:thin;border-color:black;\"><span class=\"BRoomNo\">: 00AAAAA0000AZ0</span></td>");
            if (Model.ShowSalesBy)
            {
                builder.AddMarkupContent(167, "<td class=\"BInvoiceFtSe\"><span class=\"BSalesBy\">Sales By</span></td>");
                builder.AddMarkupContent(168, "<td class=\"BInvoiceFtSe\"><span class=\"BSalesBy\">: John Sample</span></td>");
            }
            builder.CloseElement();

            // The last row carries two empty cells so it spans the same four columns as the rows
            // above.
            builder.AddMarkupContent(170, "<tr><td class=\"BInvoiceFtSe\" style=\"text-align:left;\"><span class=\"BRoomNo\">Phone</span></td><td class=\"BInvoiceFtSe\" style=\"padding-left:3px;border-right-style:solid;border-width:thin;border-color:black;\"><span class=\"BRoomNo\">: 5550100002</span></td><td></td><td></td></tr>");
            builder.CloseElement();

            // Item lines
            var headStyle = FontSize(Model.ItemTableHeadFtSe) + ";border-right-style:solid;border-bottom-style:solid;border-width:thin;border-color:black;";
            // Head cells get right and bottom borders and data cells a right border, while the
            // last column's styles leave out the right border and rely on the table's own border.
            // With ItemTableHeadFtSe at 12, headStyle begins
            // "font-size:12px;border-right-style:solid".
            var lastHeadStyle = FontSize(Model.ItemTableHeadFtSe) + ";border-bottom-style:solid;border-width:thin;border-color:black;";
            var dataStyle = FontSize(Model.ItemTableDataFtSe) + ";border-right-style:solid;border-width:thin;border-color:black;";
            var lastDataStyle = FontSize(Model.ItemTableDataFtSe) + ";";

            OpenTable(builder, 172, "width:100%; border-style:solid; border-width:thin; border-color:black;");
            builder.OpenElement(176, "tr");
            builder.AddAttribute(177, "align", "center");
            AddCell(builder, 178, "th", headStyle, "SrNo");
            AddCell(builder, 182, "th", headStyle, "Description of Goods");
            AddCell(builder, 186, "th", headStyle, "HSN/SAC");
            AddCell(builder, 190, "th", headStyle, "Qty");
            AddCell(builder, 194, "th", headStyle, "Price");
            AddCell(builder, 198, "th", headStyle, "Disc.");
            AddCell(builder, 202, "th", headStyle, "Tax");
            AddCell(builder, 206, "th", headStyle, "Total Tax");
            AddCell(builder, 210, "th", lastHeadStyle, "Total");
            builder.CloseElement();

            // Renders two identical fixed rows, and the SrNo cell prints the loop counter, so they
            // are numbered 0 and 1.
            for (int c = 0; c < 2; c++)
            {
                builder.OpenElement(213, "tr");
                builder.AddAttribute(214, "align", "center");
                builder.OpenElement(215, "td");
                builder.AddAttribute(216, "style", dataStyle);
                builder.AddContent(217, c);
                builder.CloseElement();
                AddCell(builder, 219, "td", dataStyle, "Window Glass");
                AddCell(builder, 223, "td", dataStyle, "25232930");
                AddCell(builder, 227, "td", dataStyle, "4 Pieces");
                AddCell(builder, 231, "td", dataStyle, "400");
                AddCell(builder, 235, "td", dataStyle, "100");
                AddCell(builder, 239, "td", dataStyle, "9% CGST ₹40<br> 9% SGST ₹40<br> 18% CESS ₹200");
                AddCell(builder, 243, "td", dataStyle, "280");
                AddCell(builder, 247, "td", lastDataStyle, "600");
                builder.CloseElement();
            }

            // The label spans 8 columns and the amount takes the ninth, matching the nine header
            // cells. The amount here and the words below are fixed text, not sums of the rows.
            builder.OpenElement(250, "tr");
            builder.AddAttribute(251, "align", "center");
            builder.OpenElement(252, "th");
            builder.AddAttribute(253, "class", "BTotalAmtFtSe");
            builder.AddAttribute(254, "colspan", "8");
            builder.AddAttribute(255, "style", "border-right-style:solid;border-top-style:solid; border-width:thin; border-color:black;");
            builder.OpenElement(256, "span");
            builder.AddAttribute(257, "id", "BTotalAmtFtSe");
            builder.AddAttribute(258, "style", FontSize(Model.TotalAmtFtSe));
            builder.AddMarkupContent(259, "GrandTotal:");
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(261, "th");
            builder.AddAttribute(262, "class", "BTotalAmtFtSe");
            builder.AddAttribute(263, "style", "padding-left:3px;border-top-style:solid; border-width:thin; border-color:black;");
            builder.OpenElement(264, "span");
            builder.AddAttribute(265, "id", "BTotalAmtFtSe");
            builder.AddAttribute(266, "style", FontSize(Model.TotalAmtFtSe));
            builder.AddMarkupContent(267, "Rs. 134.4");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(269, "tr");
            builder.OpenElement(270, "th");
            builder.AddAttribute(271, "class", "BTotalAmtInWordsFtSe");
            builder.AddAttribute(272, "colspan", "9");
            builder.AddAttribute(273, "style", "padding-left:3px;border-top-style:solid; border-width:thin; border-color:black;");
            builder.OpenElement(274, "span");
            builder.AddAttribute(275, "id", "BTotalAmtInWordsFtSe");
            builder.AddAttribute(276, "style", FontSize(Model.TotalAmtInWordsFtSe));
            builder.AddMarkupContent(277, "InWords: <br> INR Only/-");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // The break-up is wrapped in a div with id BTaxBreakUp, and its table is opened and
            // closed entirely inside the flag check.
            if (Model.ShowTaxBreakUp)
            {
                builder.OpenElement(278, "div");
                builder.AddAttribute(279, "id", "BTaxBreakUp");
                OpenTable(builder, 280, "width:100%;border-top-style:solid;border-bottom-style:solid;border-width:thin;border-color:black;");
                builder.OpenElement(284, "tr");
                builder.OpenElement(285, "td");
                builder.AddAttribute(286, "style", FontSize(Model.TaxBreakUpFtSe) + ";");
                builder.AddMarkupContent(287, "Sale @ 18 %= 113.68 CGST = 9.37 SGST= 9.37 @ 28 %= 93.75 CESS = 26.25");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            // Bank detail
            OpenTable(builder, 288, "text-align:center;width:100%;border-style:solid; border-width:thin; border-color:black;");
            // The bordered bank table is always drawn, and only its row depends on the flag. With
            // the flag off, an empty bordered table remains.
            if (Model.ShowBankDetail)
            {
                builder.OpenElement(292, "tr");
                builder.OpenElement(293, "td");
                builder.AddAttribute(294, "style", "text-align:left;");
                builder.AddAttribute(295, "id", "BBankDetail");
                builder.OpenElement(296, "span");
                builder.AddAttribute(297, "id", "BBankDetailFtSe");
                builder.AddAttribute(298, "style", FontSize(Model.BankDetailFtSe));
                // Shows the bank-detail sample text whenever BankDetailText is blank.
                builder.AddContent(299, string.IsNullOrWhiteSpace(Model.BankDetailText) ? "Bank Detail: State Bank of India IFSC-0000000000 A/C No. 000000000" : "Bank Detail: " + Model.BankDetailText);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();

            // Terms and conditions
            OpenTable(builder, 301, "text-align:center;width:100%;border-style:solid; border-width:thin; border-color:black;");
            // The heading and all seven term rows share this one flag. Each term row uses
            // TermConditionTextFtSe for its size and its own text field, with a numbered default
            // line as the fallback.
            if (Model.ShowTermsCondition)
            {
                builder.OpenElement(305, "tr");
                builder.OpenElement(306, "th");
                builder.AddAttribute(307, "style", "padding-top:10px; text-align:left;");
                builder.AddAttribute(308, "id", "BTermCondition");
                builder.OpenElement(309, "span");
                builder.AddAttribute(310, "id", "BTermConditionFtSe");
                builder.AddAttribute(311, "style", FontSize(Model.TermConditionFtSe));
                builder.AddMarkupContent(312, "Terms &amp; Condition:");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                var termStyle = FontSize(Model.TermConditionTextFtSe);
                AddTermRow(builder, 314, termStyle, Model.TermCondition1Text, "1. Goods once sold will not be taken back.");
                AddTermRow(builder, 323, termStyle, Model.TermCondition2Text, "2. Goods once sold will not be taken back.");
                AddTermRow(builder, 332, termStyle, Model.TermCondition3Text, "3. Goods once sold will not be taken back.");
                AddTermRow(builder, 341, termStyle, Model.TermCondition4Text, "4. Goods once sold will not be taken back.");
                AddTermRow(builder, 350, termStyle, Model.TermCondition5Text, "5. Goods once sold will not be taken back.");
                AddTermRow(builder, 359, termStyle, Model.TermCondition6Text, "6. Goods once sold will not be taken back.");
                AddTermRow(builder, 368, termStyle, Model.TermCondition7Text, "7. Goods once sold will not be taken back.");
            }
            builder.CloseElement();

            // Running balance summary
            if (Model.ShowBillGiveReceiveSummary)
            {
                // This whole table exists only when ShowBillGiveReceiveSummary is set. Its title
                // and date rows reuse headStyle and its data row uses dataStyle, so they follow
                // the item table's head and data font sizes.
                OpenTable(builder, 376, "width:100%;padding-top:10px; border-style:solid; border-width:thin; border-color:black;");
                builder.OpenElement(380, "tr");
                builder.AddAttribute(381, "align", "center");
                builder.OpenElement(382, "th");
                builder.AddAttribute(383, "colspan", "5");
                builder.AddAttribute(384, "style", headStyle);
                builder.AddContent(385, "Running Balance Summary");
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(387, "tr");
                builder.OpenElement(388, "td");
                builder.AddAttribute(389, "colspan", "5");
                builder.AddAttribute(390, "style", headStyle);
                builder.AddMarkupContent(391, "<span>Date</span> ");
                builder.AddMarkupContent(392, "<span>: 7/17/2023 10:51:27 AM</span>");
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(394, "tr");
                builder.AddAttribute(395, "align", "center");
                AddCell(builder, 396, "th", headStyle, "Item");
                AddCell(builder, 400, "th", headStyle, "Existing");
                AddCell(builder, 404, "th", headStyle, "Supplied");
                AddCell(builder, 408, "th", headStyle, "Returned");
                AddCell(builder, 412, "th", headStyle, "Balanced");
                builder.CloseElement();

                // Runs once, giving a single fixed data row.
                for (int d = 0; d < 1; d++)
                {
                    builder.OpenElement(415, "tr");
                    builder.AddAttribute(416, "align", "center");
                    AddCell(builder, 417, "td", dataStyle, "Tea");
                    AddCell(builder, 421, "td", dataStyle, "1");
                    AddCell(builder, 425, "td", dataStyle, "6");
                    AddCell(builder, 429, "td", dataStyle, "0");
                    AddCell(builder, 433, "td", dataStyle, "4");
                    builder.CloseElement();
                }
                builder.CloseElement();
            }

            // Signatures and footer
            OpenTable(builder, 436, "text-align:center;width:100%;border-style:solid; border-width:thin; border-color:black;");
            // Each signature and footer table is opened with a row whether or not its flag is set.
            // Only the cell is conditional, so a cleared flag leaves an empty row in a still-drawn
            // table.
            builder.OpenElement(440, "tr");
            if (Model.ShowReceiverSign)
            {
                builder.OpenElement(441, "th");
                builder.AddAttribute(442, "style", "padding-top:10px; text-align:left;");
                builder.AddAttribute(443, "id", "BReceiverSign");
                builder.OpenElement(444, "span");
                builder.AddAttribute(445, "id", "BReceiverSign");
                builder.AddAttribute(446, "style", FontSize(Model.ReceiverSignFtSe));
                builder.AddMarkupContent(447, "ReceiverSign");
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            OpenTable(builder, 449, "text-align:center;width:100%;border-style:solid; border-width:thin; border-color:black;");
            builder.OpenElement(453, "tr");
            if (Model.ShowAuthorisedSign)
            {
                builder.OpenElement(454, "th");
                builder.AddAttribute(455, "style", "padding-top:10px; text-align:right;");
                builder.AddAttribute(456, "id", "BAuthorisedSign");
                builder.OpenElement(457, "span");
                builder.AddAttribute(458, "id", "BAuthorisedSignFtSe");
                builder.AddAttribute(459, "style", FontSize(Model.AuthorisedSignFtSe));
                builder.AddMarkupContent(460, "AuthorisedSign");
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            OpenTable(builder, 462, "text-align:center;width:100%;");
            builder.OpenElement(466, "tr");
            if (Model.ShowFooter)
            {
                builder.OpenElement(467, "th");
                builder.AddAttribute(468, "style", "padding-top:10px; text-align:center;");
                builder.AddAttribute(469, "id", "BFooter");
                builder.OpenElement(470, "span");
                builder.AddAttribute(471, "id", "BFooterText");
                builder.AddAttribute(472, "style", FontSize(Model.FooterFtSe));
                builder.AddMarkupContent(473, "This is computer generated invoice");
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            // Closes, in order, the Fx90 column, the flex wrapper, the style holder and the
            // PrintInv container.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // The print button is rendered after PrintInv closes but still inside the TableData
            // column, so it is not part of the element sent to printDiv.
            builder.OpenElement(475, "div");
            builder.AddAttribute(476, "class", "TtAnRt MnTp10");
            builder.OpenElement(477, "button");
            builder.AddAttribute(478, "id", "PrintBtn");
            builder.AddAttribute(479, "class", "Bn Pg5 Br2 CrBrTe CrBdTe80Lt HrCrTe FtSe18");
            builder.AddAttribute(480, "type", "button");
            builder.AddAttribute(481, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(PrintBill)));
            builder.AddMarkupContent(482, "<i class=\"CT-PrintDocLine\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            // Closes the TableData column and then the outer panel opened before the form section.
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
