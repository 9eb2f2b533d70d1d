/*
 * Renders a page for creating a thermal receipt format, with an entry form on one side and a live
 * sample receipt on the other. After authentication, the model is bound to the current company and
 * group, and the route's class name is resolved to a loaded type. The child form sends edits back
 * through callbacks: format changes re-render the preview, a chosen logo file is held until save,
 * and a save posts the record first and uploads the logo only after that succeeds. The preview is
 * built by hand with RenderTreeBuilder and several region-scoped helpers, and printing hands the
 * preview container's id to a JavaScript routine.
 */
using CalteMex.Components.Base;
using CalteMex.Models.ViewPos;
using CalteMex.Services;
using PelmeNia.ImagesMethods;
using PelmeNia.OtherMethods;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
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
    /// ClassName is matched against the simple names of loaded types and is also used as the API
    /// route prefix for the create call.
    /// </summary>
    [Route("/createthermalformat/{ClassName}/{CompId}")]
    public class HCreateThermalFormat : BasePage
    {
        /// <summary>
        /// Set on the first render pass; together with _firstRenderCompleted it gates the loader
        /// and pop-up JavaScript calls made while saving.
        /// </summary>
        private bool _dataLoaded;
        private EditContext editContext;
        private ValidationMessageStore messageStore;
        /// <summary>
        /// Captured by reference when the child form renders, so it stays null until Model is set
        /// and authentication is ready.
        /// </summary>
        private PCreateOrEditThermalFormat form1;
        private bool _firstRenderCompleted = false;


        /// <summary>
        /// Used as a type name, an API path segment and part of the index page link, so it has to
        /// match all three.
        /// </summary>
        [Parameter] public string? ClassName { get; set; }
        [Inject] private FormResetService FormReset { get; set; }
        public Type? ModelType { get; set; }
        private int pagenoselect = 1, pagesize = 25;
        /// <summary>
        /// Starts as a blank instance rather than null, so the render code can read Model's flags
        /// even before authentication completes.
        /// </summary>
        public invoicethermalformat? Model { get; set; } = new invoicethermalformat();
        private readonly BuildPagingModelForBlazorHelper _pagingHelper = new();
        private Guid FormKey = Guid.NewGuid();
        //Files
        private CsUploadImages Files = new CsUploadImages();
        /// <summary>
        /// 20 * 1024 * 1024 = 20,971,520 bytes, passed as the limit to OpenReadStream when the logo
        /// is streamed into the upload.
        /// </summary>
        public int MaxFileSize = 20 * 1024 * 1024; // 20MB
        private readonly string[] AllowedTypes = new[] { "image/" };

        /// <summary>
        /// Shared inline style for the full-width centred tables in the preview.
        /// </summary>
        private const string CenteredTable = "text-align:center;width:100%;";

        /// <summary>
        /// Emitted inside the PrintInv container, so a print of that container keeps the table
        /// striping and the page-break rules for rows, headers and footers.
        /// </summary>
        private const string PrintStyles = @"<style>
.TtAnCr { width: 100%; text-align: center; }
.Wh100p { width: 100%; }
.OwAo { overflow: auto; }
.TeStrip td, .Te td { padding: var(--Pl6); }
.TeStrip tr:nth-child(odd) { background-color: var(--CrTeTe-aOdRwBd); }
.TeStrip tr:nth-child(even) { background-color: var(--CrTeTe-aEnRwBd); }
.TeStrip th, .Te th { padding: var(--Pl7); background-color: var(--CrTeTe-aThRwBd); color: var(--CrTeTt); }
.TeStrip :not(:first-child) tr:hover, .Te :not(:first-child) tr:hover { background-color: var(--CrTeTe-aThRwBd); color: var(--CrTeTt); }
.TeStrip thead > tr > td, .Te thead > tr > td { padding: 0 !important; }
.TeStrip thead { background-color: rgb(245 242 242 / 0.95); }
.TeBr td, .TeBr th, .TeBr tr { border: 1px solid var(--CrTeTe-aThRwBd); }
.TeFxCl1 thead th:nth-child(1), .TeFxCl1 thead td:nth-child(1),
.TeFxCl1 tbody td:nth-child(1) { position: sticky; left: 0; width: 150px; min-width: 150px; }
.TeFxHd { position: -webkit-sticky; position: sticky; top: 0; z-index: 100000; }
table { page-break-inside: auto }
tr { page-break-inside: avoid; page-break-after: auto }
thead { display: table-header-group }
tfoot { display: table-footer-group }
.MnTp18 { margin-top: var(--Pl18) !important; }
.DyFx FxWp { display: -webkit-box; display: -webkit-flex; display: flex; flex-direction: row; flex-wrap: wrap; width: 100%; }
.FxGw1 { flex-grow: 1; }
.Fx10 { flex: 0 0 10%; max-width: 10%; }
.Fx80 { flex: 0 0 80%; max-width: 80%; }
</style>";

        /// <summary>
        /// The first render sets both _dataLoaded and _firstRenderCompleted in the same call,
        /// because the second check sees the flag set just before it.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // InitFormToggle is called only once, after the first render, because the toggle
            // markup it works on only exists in the DOM by then.
            if (firstRender)
            {
                _dataLoaded = true;
                StateHasChanged(); // Trigger rendering of form

                // Call JavaScript code only after the component has rendered.
                await JS.InvokeVoidAsync("InitFormToggle");
            }
            // First interactive render is complete
            if (_dataLoaded && !_firstRenderCompleted)
            {
                _firstRenderCompleted = true;

            }
        }

        /// <summary>
        /// Passes all its guards only when authentication is ready, ModelType has been resolved and
        /// Model is null; in any other case it returns without changing anything.
        /// </summary>
        private void TryCreateModel()
        {
            if (!AuthReady)
                return; // Still waiting for service

            if (ModelType == null)
                return; // Wait for InitItem() to complete
                        //This will run after user authenticated
            if (Model != null)
                return;
            ModelType?.GetProperty("CompId")?.SetValue(Model, comp.Id);
            ModelType?.GetProperty("CompGroupId")?.SetValue(Model, CompanyGroupId);
            FormKey = Guid.NewGuid();
            InvokeAsync(StateHasChanged);
        }
        /// <summary>
        /// Runs TryCreateModel before InitializeItem, so the reflection path is tried first and
        /// InitializeItem then covers a Model that still has no company set.
        /// </summary>
        protected override void OnAuthReady()
        {
            base.OnAuthReady();
            TryCreateModel();   // Run your finalize step
            InitializeItem();
        }
        private void InitializeItem()
        {
            // Replaces the blank start-up Model with a fresh one tied to the current company and
            // group. A later auth-ready signal (the sign-in hand-off, a token refresh) finds the
            // company set and keeps what the user has entered.
            if (Model?.CompId != null)
                return;
            Model = new invoicethermalformat { CompId = comp.Id, CompGroupId = CompanyGroupId };
            StateHasChanged();
        }
        /// <summary>
        /// Runs whenever parameters are set, so a route change to another class name resolves the
        /// type again.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            RefreshModelMetadata(ClassName);
            // Find the model type based on the provided class name
            ModelType = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == ClassName);
            // An unknown class name throws instead of rendering an empty form.
            if (ModelType == null)
                throw new Exception($"Model '{ClassName}' not found.");
            TryCreateModel();
        }

        /// <summary>
        /// Wired to the child form's OnFormatChanged, so every format edit rebuilds the preview
        /// from the current Model flags and sizes.
        /// </summary>
        private void RefreshPreview()
        {
            StateHasChanged(); // Triggers re-render
        }
        /// <summary>
        /// The record is posted first; the logo goes in a second request only when the create
        /// succeeds, so a failed create never uploads an orphan image.
        /// </summary>
        private async Task SaveRecord(object model)
        {
            if (_firstRenderCompleted)
                await JS.InvokeVoidAsync("ShowLoader");
            using var content = new MultipartFormDataContent();

            //Post Data
            var data = (invoicethermalformat)model;

            // A null Files (after an earlier save) or a Files with no file skips the logo step
            // completely, and the record is posted without a new image name.
            if (Files?.File != null)
            {
                Files.Status = UploadStatus.Pending;
                // Builds the stored name from the first five hex characters of a new GUID plus the
                // original extension; for example "logo.png" could become "3fa9c.png".
                var r = Guid.NewGuid().ToString().Replace("-", "").Substring(0, 5);               
                var exe = Path.GetExtension(Files.File.Name);
                var fileName = r + exe;               
                // The generated name is written into the record before the JSON post, so the saved
                // format refers to the same name that the upload uses.
                data.LogoImageName = fileName;
                // OpenReadStream is given MaxFileSize, so a file larger than 20 MB fails when the
                // stream is read instead of being sent.
                var fileContent = new StreamContent(Files.File.OpenReadStream(MaxFileSize));
                fileContent.Headers.ContentType = new MediaTypeHeaderValue(Files.File.ContentType);
                content.Add(fileContent, "file", fileName);
            }

            var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            // Only the JSON record goes to the create endpoint; the multipart content built above
            // is sent separately to the image service.
            var response = await client.PostAsJsonAsync(ClassName + "/Create", data);
            // The body is read before the status check, so the failure branch can deserialize the
            // error response from this stream.
            var datastream = await response.Content.ReadAsStreamAsync();
            if (response.IsSuccessStatusCode)
            {
                //Check File exist or not
                if (data.LogoImageName != null)
                {

                    var clientimage = await ApiFactory.CreateClient("APIImageNFile", false, true);

                    //upload the file
                    var responseimg = await clientimage.PostAsync("Images/UploadUnAuthImagesNFiles?FolderName=PosRetailBillLogo", content);

                    var datastreamimg = await responseimg.Content.ReadAsStreamAsync();

                    // A failed image upload only shows an error pop-up; the record is already
                    // saved, and the form is still reset below.
                    if (!responseimg.IsSuccessStatusCode)//Failed to upload image
                    {
                        await JS.InvokeVoidAsync("PopUpError");
                    }
                    //Change Status
                    Files.Status = UploadStatus.Done;
                }
                // The form is replaced with a fresh model for the same company and group, ready
                // for the next entry.
                ResetForm();
                Files = null;//Free Memory

                if (_firstRenderCompleted)
                    await JS.InvokeVoidAsync("PopUpSuccess");

                // Focus moves to the element with id "Name" after a successful save.
                await JS.InvokeVoidAsync("focusElement", "Name");//After successful save focus first Field
            }
            else //Status Failed
            {
                //Add Validation Message for Duplication
                var errorresponse = await JsonSerializer.DeserializeAsync<Response>(datastream, new JsonSerializerOptions
                { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull, PropertyNameCaseInsensitive = true });
                // Only a "Duplicate" message is turned into field errors, with each key naming the
                // property that gets the message; any other failure shows just the error pop-up.
                if (errorresponse?.Message == "Duplicate")
                {
                    foreach (var item in errorresponse.Errors)
                    {
                        //Check if Duplicate then Show Validation Message under the Field
                        await DynamicFormAddDuplicateError(item.Key, item.Value);
                    }
                }
                if (_firstRenderCompleted)
                    await JS.InvokeVoidAsync("PopUpError");
                // The failure branch hides the loader and returns here, so the tooltip and table
                // re-initialisation below run only after a successful save.
                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();
                return;
            }
            // The tooltip and table set-up run after a short pause, on the success path only.
            await Task.Delay(50);

            if (_firstRenderCompleted)
                await JS.InvokeVoidAsync("CT.ItTlTp");//Initialize Tool Tips Again After Successfully Added Item
            await JS.InvokeVoidAsync("InitTable");
        }
        //Need Duplication Validation Message
        private async Task DynamicFormAddDuplicateError(string propertyName, string message)
        {
            if (form1 != null)
                await form1.AddValidationMessage(propertyName, message);
        }

        /// <summary>
        /// Keeps the latest selection from the child form; the file is not read until SaveRecord
        /// runs.
        /// </summary>
        private void OnFilesChanged(CsUploadImages files)
        {
            Files = files;
            StateHasChanged();
        }


        /// <summary>
        /// Swaps both the model and the edit context from the reset service, keeping the current
        /// company id and group id; the result's model must be an invoicethermalformat for the cast
        /// to succeed.
        /// </summary>
        private void ResetForm()
        {
            var result = FormReset.Reset(typeof(invoicethermalformat), comp.Id, CompanyGroupId);
            Model = (invoicethermalformat)result.Model;
            editContext = result.EditContext;
        }

        //Print

        private async Task PrintBill()
        {
            // Passes the id of the preview container, so only the sample receipt and its embedded
            // styles are printed, not the form.
            await JS.InvokeVoidAsync("printDiv", "PrintInv");
        }

        /// <summary>
        /// Sequence numbers are fixed literals for each position in the tree, so the diff can line
        /// up elements between renders; the helpers open their own regions so they can restart
        /// numbering at 0.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Page heading with the form toggle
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
            // Navigates to the index page for the same class and company and carries the active
            // module in the query string.
            builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
                () => Nav.NavigateTo($"/indexthermalformat/{ClassName}/{comp.Id}?module={LayoutState.ActiveModule}", false, false)));
            builder.AddMarkupContent(18, "<i class=\"CT-List-OLine\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "PlFmWh CrBdWe91 Gp5 Pg10 BrRs10 MnBm10 PgRt5");

            // Entry form
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "FxWhFl40 PlFmCt1");
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "CrBdWe Wh100p BrTp3 Br1 CrBrTe BrTp3 Pg14 BrRs15");
            builder.AddAttribute(26, "style", "height:550px;overflow-y:auto;");
            builder.AddMarkupContent(27, "<h3 class=\"MnTp7 MnBm5 Br2 BrRs4 CrBrWe90Lt TtAnCr Pg5 HrCrTe\"><i class=\"CT-PenNibSmall\"></i> Add Detail</h3>");
            // The child form is created only when both Model and authentication are ready; until
            // then a loading placeholder takes its slot.
            if (Model != null && AuthReady)
            {
                builder.OpenComponent<PCreateOrEditThermalFormat>(28);
                // Each save from the child form goes to SaveRecord, which casts the received
                // object back to invoicethermalformat.
                builder.AddComponentParameter(29, "OnSave", EventCallback.Factory.Create<invoicethermalformat>(this, SaveRecord));
                builder.AddComponentParameter(30, "Model", Model);
                builder.AddComponentParameter(31, "OnFilesSelect", EventCallback.Factory.Create<CsUploadImages>(this, OnFilesChanged));
                builder.AddComponentParameter(32, "OnFormatChanged", EventCallback.Factory.Create(this, RefreshPreview));
                builder.AddComponentReferenceCapture(33, component => form1 = (PCreateOrEditThermalFormat)component);
                builder.CloseComponent();
            }
            else
            {
                builder.AddMarkupContent(34, "<div>Loading form...</div>");
            }
            builder.CloseElement();
            builder.CloseElement();

            // Receipt preview
            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "class", "FxWhFl59 PlFmCt2");
            builder.AddAttribute(42, "id", "TableData");
            builder.OpenElement(43, "div");
            // PrintBill sends this id to the print routine, so changing it breaks printing.
            builder.AddAttribute(44, "id", "PrintInv");
            builder.AddAttribute(45, "class", "CrBdWe Wh100p BrTp3 Br1 CrBrTe PgLtRt10 PgTpBm10 BrRs15");
            builder.OpenElement(46, "div");
            builder.AddMarkupContent(47, PrintStyles);
            BuildPreviewHeader(builder, 48);
            BuildBillDetails(builder, 49);
            BuildItemTables(builder, 50);
            // Blank footer text falls back to "Thank You" in the preview, so the section stays
            // visible while it is being set up.
            AddFooterTable(builder, 51, Model.ShowFooter, "BFooter", "BFooterText", "center", Model.FooterFtSe,
                string.IsNullOrWhiteSpace(Model.FooterText) ? "Thank You" : Model.FooterText);
            AddFooterTable(builder, 52, Model.ShowAdditionalFooter, "BAdditionalFooter", "BAdditionalFooterText", "center", Model.AdditionalFooterFtSe,
                string.IsNullOrWhiteSpace(Model.AdditionalFooterText) ? "Additional Footer" : Model.AdditionalFooterText);
            // The guest signature line is right-aligned and has no editable text, so the preview
            // always shows "Guest Sign.".
            AddFooterTable(builder, 53, Model.ShowGuestSign, "BGuestSign", "BGuestSignFtSe", "right", Model.GuestSignFtSe, "Guest Sign.");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(60, "div");
            builder.AddAttribute(61, "class", "TtAnRt MnTp10");
            builder.OpenElement(62, "button");
            builder.AddAttribute(63, "id", "PrintBtn");
            builder.AddAttribute(64, "class", "Bn Pg5 Br2 CrBrTe CrBdTe80Lt HrCrTe FtSe18");
            builder.AddAttribute(65, "type", "button");
            builder.AddAttribute(66, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, PrintBill));
            builder.AddMarkupContent(67, "<i class=\"CT-PrintDocLine\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Lays out a 10% logo column next to an 80% column of business lines, and each line
        /// appears only when its Show flag is set.
        /// </summary>
        private void BuildPreviewHeader(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "DyFx FxWp");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "Fx10");
            builder.OpenElement(4, "table");
            // AddTableAttributes uses sequences 5, 6 and 7, which is why the next number used here
            // is 8.
            AddTableAttributes(builder, 5, CenteredTable);
            // The logo cell shows a fixed icon, not the uploaded image.
            if (Model.ShowLogo)
                builder.AddMarkupContent(8, "<tr><th class=\"TtAnLt\"><i class=\"Lg-MeltaVia CrTe60Lt FtSe60\"></i></th></tr>");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "Fx80");
            builder.OpenElement(11, "table");
            AddTableAttributes(builder, 12, CenteredTable);
            if (Model.ShowHeader)
                AddHeaderLine(builder, 15, "th", "BHeader", Model.HeaderFtSe,
                    string.IsNullOrWhiteSpace(Model.HeaderText) ? "Your Business" : Model.HeaderText);
            if (Model.ShowTagLine)
                AddHeaderLine(builder, 16, "td", "BTagLine", Model.TagLineFtSe,
                    string.IsNullOrWhiteSpace(Model.TagLineText) ? "Tagline" : Model.TagLineText);
            if (Model.ShowAddress)
                AddHeaderLine(builder, 17, "td", "BAddress", Model.AddressFtSe,
                    string.IsNullOrWhiteSpace(Model.AddressText) ? "Address" : Model.AddressText);
            // The label prefix is added only when text is present; for example PhoneText "12345"
            // shows "Phone: 12345", while blank text shows just "Phone".
            if (Model.ShowEmail)
                AddHeaderLine(builder, 18, "td", "BEmail", Model.EmailFtSe,
                    string.IsNullOrWhiteSpace(Model.EmailText) ? "Email" : "Email: " + Model.EmailText);
            if (Model.ShowPhone)
                AddHeaderLine(builder, 19, "td", "BPhone", Model.PhoneFtSe,
                    string.IsNullOrWhiteSpace(Model.PhoneText) ? "Phone" : "Phone: " + Model.PhoneText);
            if (Model.ShowGST)
                AddHeaderLine(builder, 20, "td", "BGST", Model.GSTFtSe,
                    string.IsNullOrWhiteSpace(Model.GSTText) ? "GSTIN" : "GSTIN: " + Model.GSTText);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Pairs of fields share one row, with the first left-aligned and the second right-aligned,
        /// and a row is left out completely when both of its flags are off.
        /// </summary>
        private void BuildBillDetails(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "table");
            AddTableAttributes(builder, 1, CenteredTable);
            if (Model.ShowInvNo)
            {
                builder.OpenElement(4, "tr");
                AddInfoCell(builder, 5, "BInvNo", "left", Model.InvNoFtSe, "Inv.No: UT-2023-49");
                builder.CloseElement();
            }
            if (Model.ShowBilledTo || Model.ShowTable)
            {
                builder.OpenElement(6, "tr");
                if (Model.ShowBilledTo)
                    AddInfoCell(builder, 7, "BBilledTo", "left", Model.BilledToFtSe, "Billed To: Jane Doe");
                if (Model.ShowTable)
                    AddInfoCell(builder, 8, "BTable", "right", Model.TableFtSe, "Table: Table 3");
                builder.CloseElement();
            }
            if (Model.ShowFolioNo || Model.ShowBillNo)
            {
                builder.OpenElement(9, "tr");
                if (Model.ShowFolioNo)
                    AddInfoCell(builder, 10, "BFolioNo", "left", Model.FolioNoFtSe, "Folio No: 222");
                if (Model.ShowBillNo)
                    AddInfoCell(builder, 11, "BBillNo", "right", Model.BillNoFtSe, "Bill No: 202");
                builder.CloseElement();
            }
            if (Model.ShowBillStatus || Model.ShowSalesBy)
            {
                builder.OpenElement(12, "tr");
                if (Model.ShowBillStatus)
                    AddInfoCell(builder, 13, "BBillStatus", "left", Model.BillStatusFtSe, "Bill Status: Payable");
                if (Model.ShowSalesBy)
                    AddInfoCell(builder, 14, "BSalesBy", "right", Model.SalesByFtSe, "Sales By: John Smith");
                builder.CloseElement();
            }
            if (Model.ShowDateTime)
            {
                builder.OpenElement(15, "tr");
                // DateTime.Now is read on every render and formatted with the current culture, so
                // the preview time moves forward with each re-render.
                AddInfoCell(builder, 16, "BDateTime", "left", Model.DateTimeFtSe, "Date: " + DateTime.Now);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders fixed sample data for items, totals, tax break-up, token and running balance, so
        /// only the flags and font sizes from Model affect this part.
        /// </summary>
        private void BuildItemTables(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);

            // Sample item lines
            builder.OpenElement(0, "table");
            AddTableAttributes(builder, 1, "width:100%; border-style:solid; border-width:thin; border-color:black;");
            AddGridRow(builder, 4, "th", Model.ItemTableHeadFtSe,
                new[] { "Name", "Qty", "Rate", "Dis", "Tax", "Total Tax", "Total" }, true, false);
            // The tax cell contains a <br>, which appears as a line break because AddGridRow
            // inserts each cell as markup.
            AddGridRow(builder, 5, "td", Model.ItemTableDataFtSe,
                new[] { "Tea", "1", "60", "0", "12%|CGST 12|₹2.6 <br>\r\n12%|SGST 12|₹2.6", "7.2", "67.2" }, false, false);
            builder.CloseElement();

            // Totals
            builder.OpenElement(6, "table");
            AddTableAttributes(builder, 7, CenteredTable);
            // The totals row is left out when both line-item and total flags are off, but its
            // table is still emitted empty.
            if (Model.ShowLineItems || Model.ShowTotalAmt)
            {
                builder.OpenElement(10, "tr");
                if (Model.ShowLineItems)
                    AddInfoCell(builder, 11, "BLineItems", "left", Model.LineItemsFtSe, "Line Items: 2");
                if (Model.ShowTotalAmt)
                    AddInfoCell(builder, 12, "BTotalAmt", "right", Model.TotalAmtFtSe, "Total Amt: Rs. 134.4");
                builder.CloseElement();
            }
            builder.CloseElement();

            if (Model.ShowTaxBreakUp)
            {
                builder.OpenElement(13, "div");
                builder.AddAttribute(14, "id", "BTaxBreakUp");
                builder.OpenElement(15, "table");
                AddTableAttributes(builder, 16, "width:100%; border-top-style:solid; border-bottom-style:solid; border-width:thin; border-color:black;");
                builder.OpenElement(19, "tr");
                builder.OpenElement(20, "td");
                builder.AddAttribute(21, "style", FontStyle(Model.TaxBreakUpFtSe) + ";");
                builder.AddContent(22, "Sale @ 18 %= 113.68 CGST = 9.37 SGST= 9.37 @ 28 %= 93.75 CESS = 26.25");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            // Token number
            builder.OpenElement(23, "table");
            AddTableAttributes(builder, 24, CenteredTable);
            builder.OpenElement(27, "tr");
            builder.OpenElement(28, "th");
            // The token line takes its font size from the item table header size, since it has no
            // size setting of its own.
            builder.AddAttribute(29, "style", FontStyle(Model.ItemTableHeadFtSe) + ";padding-top:10px; text-align:center;");
            builder.AddAttribute(30, "id", "BToken");
            builder.AddMarkupContent(31, "<span id=\"BTokenFtSe\">Token No. 199</span>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Running balance summary
            if (Model.ShowBillGiveReceiveSummary)
            {
                builder.OpenElement(32, "table");
                AddTableAttributes(builder, 33, "width:100%; padding-top:10px;border-style:solid; border-width:thin; border-color:black;");
                builder.OpenElement(36, "tr");
                builder.AddAttribute(37, "align", "center");
                builder.OpenElement(38, "th");
                // A colspan of 5 matches the five columns of the running balance rows below.
                builder.AddAttribute(39, "colspan", "5");
                builder.AddAttribute(40, "style", GridCellStyle(Model.ItemTableHeadFtSe, true, true));
                builder.AddContent(41, "Running Balance Summary");
                builder.CloseElement();
                builder.CloseElement();
                builder.OpenElement(42, "tr");
                builder.OpenElement(43, "td");
                builder.AddAttribute(44, "colspan", "5");
                builder.AddAttribute(45, "style", GridCellStyle(Model.ItemTableHeadFtSe, true, true));
                builder.AddMarkupContent(46, "<span>Date</span>\r\n<span>: 7/17/2023 10:51:27 AM</span>");
                builder.CloseElement();
                builder.CloseElement();
                AddGridRow(builder, 47, "th", Model.ItemTableHeadFtSe,
                    new[] { "Item", "Existing", "Supplied", "Returned", "Balanced" }, true, true);
                AddGridRow(builder, 48, "td", Model.ItemTableDataFtSe,
                    new[] { "Tea", "1", "6", "0", "4" }, false, true);
                builder.CloseElement();
            }

            builder.CloseRegion();
        }

        /// <summary>
        /// Uses three consecutive sequence numbers from the one it is given, so callers must skip
        /// ahead by three afterwards.
        /// </summary>
        private static void AddTableAttributes(RenderTreeBuilder builder, int sequence, string style)
        {
            builder.AddAttribute(sequence, "cellspacing", "0");
            builder.AddAttribute(sequence + 1, "cellpadding", "0");
            builder.AddAttribute(sequence + 2, "style", style);
        }

        /// <summary>
        /// Puts one centred line in its own row; the element id lets the same line be found by id
        /// in the rendered preview.
        /// </summary>
        private static void AddHeaderLine(RenderTreeBuilder builder, int sequence, string cellTag, string id, object fontSize, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "tr");
            builder.OpenElement(1, cellTag);
            builder.AddAttribute(2, "class", "TtAnCr");
            builder.AddAttribute(3, "id", id);
            builder.AddAttribute(4, "style", FontStyle(fontSize));
            builder.AddContent(5, text);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// The span gets the cell id with "FtSe" added, for example "BInvNo" gives "BInvNoFtSe", so
        /// the cell and its sized text have separate ids.
        /// </summary>
        private static void AddInfoCell(RenderTreeBuilder builder, int sequence, string id, string align, object fontSize, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "td");
            builder.AddAttribute(1, "id", id);
            builder.AddAttribute(2, "style", "text-align:" + align + ";");
            builder.OpenElement(3, "span");
            builder.AddAttribute(4, "id", id + "FtSe");
            builder.AddAttribute(5, "style", FontStyle(fontSize));
            builder.AddContent(6, text);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Reusing sequences 2 to 4 on each loop pass follows the standard Blazor pattern for loops
        /// inside one region.
        /// </summary>
        private static void AddGridRow(RenderTreeBuilder builder, int sequence, string cellTag, object fontSize, string[] cells, bool bottomBorder, bool lastRightBorder)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "tr");
            builder.AddAttribute(1, "align", "center");
            for (var i = 0; i < cells.Length; i++)
            {
                // Every cell except the last gets a right border, and the last one gets it only
                // when lastRightBorder is set; for example, seven cells with false give borders on
                // cells 0 to 5.
                var rightBorder = i < cells.Length - 1 || lastRightBorder;
                builder.OpenElement(2, cellTag);
                builder.AddAttribute(3, "style", GridCellStyle(fontSize, rightBorder, bottomBorder));
                // Cell strings are inserted as raw markup, not as text, which is what lets sample
                // values carry tags such as <br>.
                builder.AddMarkupContent(4, cells[i]);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// The table and row are always emitted, and only the cell depends on show, so a hidden
        /// footer still leaves an empty table in the preview.
        /// </summary>
        private static void AddFooterTable(RenderTreeBuilder builder, int sequence, bool show, string id, string spanId, string align, object fontSize, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "table");
            AddTableAttributes(builder, 1, CenteredTable);
            builder.OpenElement(4, "tr");
            if (show)
            {
                builder.OpenElement(5, "th");
                builder.AddAttribute(6, "style", "padding-top:10px; text-align:" + align + ";");
                builder.AddAttribute(7, "id", id);
                builder.OpenElement(8, "span");
                builder.AddAttribute(9, "id", spanId);
                builder.AddAttribute(10, "style", FontStyle(fontSize));
                builder.AddContent(11, text);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Joins the value into a pixel size, so 14 gives "font-size:14px"; a null value gives
        /// "font-size:px", because string concatenation treats null as empty.
        /// </summary>
        private static string FontStyle(object fontSize) => "font-size:" + fontSize + "px";

        /// <summary>
        /// For example, size 12 with only rightBorder set gives "font-size:12px;
        /// border-right-style:solid; border-width:thin; border-color:black;".
        /// </summary>
        private static string GridCellStyle(object fontSize, bool rightBorder, bool bottomBorder)
        {
            var style = FontStyle(fontSize) + ";";
            if (rightBorder)
                style += " border-right-style:solid;";
            if (bottomBorder)
                style += " border-bottom-style:solid;";
            // Width and colour are added once, only when at least one border side is set.
            if (rightBorder || bottomBorder)
                style += " border-width:thin; border-color:black;";
            return style;
        }
    }
}
