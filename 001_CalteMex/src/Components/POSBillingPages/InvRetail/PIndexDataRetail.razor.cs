/*
 * Renders a generic paged index table for retail bills and carries out its row and bulk actions.
 * The parent passes rows and paging state in Model, plus callbacks. Header inputs write into
 * SearchValues, keyed by property name, and SearchTableWiseData later reads that dictionary to
 * build a search model. Paging and searching never fetch data here: they build CsPaging or
 * TableSearchArgs and raise PaginationPgNo or TableSearch. Star, verify, delete and revert actions
 * read the ticked checkboxes back through JS functions, post to InvRetail or UserClip endpoints,
 * and on success raise OnBtnInIndexData so the parent reloads.
 */
using System.Text.Json;
using CalteMex.Services;
using PelmeNia.APIDataTransfer;
using PelmeNia.ImagesMethods;
using PelmeNia.ModelValidation;
using PelmeNia.OtherMethods;
using PelmeNia.Pagination;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Reflection;
using System.Threading.Tasks;
using CalteMex.Components.Base;
using CalteMex.Components.GenericPages;
using CalteMex.Components.SearchData;
using CalteMex.Models.OtherClass;

namespace CalteMex.Components.POSBillingPages.InvRetail
{
    /// <summary>
    /// Generic over the row type. Columns come from TModel's public properties, and row actions
    /// read properties named Id, PosId, Fk_ItemPriceType_Name, Fk_Store_Name, BillStatus, Name and
    /// several status flags by reflection. All markup is built by hand in BuildRenderTree instead
    /// of by a Razor template.
    /// </summary>
    public class PIndexDataRetail<TModel> : BasePage
    {

        #region Parameters

        /// <summary>
        /// Gets or sets whether the current page is the Recycle Bin (deleted items) view.
        /// When true, rows offer delete and revert actions instead of star, detail and edit actions.
        /// </summary>
        [Parameter]
        public bool IsDeletedList { get; set; }

        /// <summary>
        /// Paging1 holds counts, the selected page, the search type and the page-size choices, and
        /// Data1 holds the rows of the current page. The default is a new instance rather than
        /// null, because BuildRenderTree reads Model.Paging1 and Model.Data1 without null checks.
        /// </summary>
        [Parameter]
        public GenericPagingViewModel1<TModel> Model { get; set; } = new GenericPagingViewModel1<TModel>();

        /// <summary>
        /// Gets the simple class name of the current generic model type.
        /// </summary>
        private string ClassName => typeof(TModel).Name;

        /// <summary>
        /// Fired after a bill detail record is loaded from the API.
        /// </summary>
        [Parameter]
        public EventCallback<CalteMex.Models.OtherClass.billing> LoadBillDetail { get; set; }

        /// <summary>
        /// Passed unchanged to the GenericDetail component inside the detail popup.
        /// </summary>
        [Parameter]
        public EventCallback OnBtnInDetail { get; set; }

        /// <summary>
        /// Raised after each successful star, unstar, bulk status, delete or revert call, so the
        /// parent can reload the list.
        /// </summary>
        [Parameter]
        public EventCallback OnBtnInIndexData { get; set; }

        /// <summary>
        /// Raised by OnResetClicked after the search type has been set back to AllList.
        /// </summary>
        [Parameter]
        public EventCallback ResetSearch { get; set; }

        /// <summary>
        /// Receives the search model built from the header inputs, together with the page number,
        /// the page size and whether the recycle-bin view is shown.
        /// </summary>
        [Parameter]
        public EventCallback<TableSearchArgs> TableSearch { get; set; }

        /// <summary>
        /// Receives a CsPaging object whenever a page link is clicked or the page size changes.
        /// </summary>
        [Parameter]
        public EventCallback<CsPaging> PaginationPgNo { get; set; }

        public object PagedResult { get; set; }

        #endregion

        #region Layout

        /// <summary>
        /// Shared by the deleted-data chip and the three reset chips so that all of them look the
        /// same.
        /// </summary>
        private const string SearchChipClass = "BrRs21 PgTpBm3 PgLtRt5 FtSe16 FtWt400 Br2 CrBrTt CrBdTe80Lt CrBk BxSwFgCrGy MnRt5 DyIeFx WeSeNoWp HrTmSeo94";

        /// <summary>
        /// Added as raw markup to every column header by RenderSearchHeader. It carries no Blazor
        /// event handlers, so any behaviour of these icons comes from the browser side.
        /// </summary>
        private const string SortFilterIcons = "<div><i class=\"sortButton CrurPr CT-FilterAlpha CrBdTe80Lt BrRs4 Pg3 FtSe15 BxSwCrGy HrTmSeo94 MnTpBm1 MnRt0 MnLt4\"></i>\r\n                                                <i class=\"filterButton CrurPr CT-FilterDots CrBdTe80Lt BrRs4 Pg3 FtSe15 BxSwCrGy HrTmSeo94 MnTpBm1 MnRt0 MnLt4\"></i></div>";

        /// <summary>
        /// True when the user holds any one of the three roles. This gates both CSV buttons; the
        /// all-data button also requires the live list view.
        /// </summary>
        private bool CanExtractData => AuthContext.IsInRole("DataExtract") || AuthContext.IsInRole("Owner") || AuthContext.IsInRole("Administrator");

        /// <summary>
        /// Builds the JSON string used as the "ot" attribute of tooltip buttons by string
        /// concatenation. For example, Tooltip("Reset") yields {"Tt":"Reset", "Pn":"Auto", ...},
        /// with the remaining keys fixed.
        /// </summary>
        private static string Tooltip(string text)
        {
            return "{\"Tt\":\"" + text + "\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}";
        }

        /// <summary>
        /// Forwards every paging field from Model.Paging1 unchanged except the page number. The
        /// previous, next and numbered links use it, and so does the page-size select.
        /// </summary>
        private Task GoToPage(int pageNo)
        {
            return PaginationPageNo(Model.Paging1.PaginationDvId, Model.Paging1.NetRecords, Model.Paging1.DataDvId, Model.Paging1.PageRecordSize, pageNo, Model.Paging1.CurrentSearchFormId, Model.Paging1.CurrentSearchType);
        }

        /// <summary>
        /// Navigates to the retail index route for this model's class name, the company id and the
        /// app module. The route carries no search terms or deleted-list flag. The deleted-data
        /// chip and the Reset icon both use it.
        /// </summary>
        private void NavigateToIndex()
        {
            Nav.NavigateTo($"/indexretail/{ClassName}/{comp.Id}/{AppModuleId}?module={LayoutState.ActiveModule}");
        }

        /// <summary>
        /// Sequence numbers are fixed literals for each call site, so the renderer can match frames
        /// across renders even when conditional blocks appear or disappear. For example, frames
        /// 18–27 exist only while the all-data CSV button is shown. Loops reuse the same numbers on
        /// every iteration, and helpers wrap their output in regions so that their own numbering
        /// can start again at 0.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "CrBdWe Wh100p BrTp3 Br1 CrBrTe PgLtRt10 PgTpBm10 BrRs10");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "id", "CommonPg");
            builder.AddAttribute(4, "class", "MnBm3 Wh100p OwXAo Pg10 Mm:Pg0 Le:Pg0");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "DyFx Wh100p Gp5");

            // Record count
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "DyIeBk");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "LtSeNe DyFx Mn0 Pg0");
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "Br1 CrBrTe80Lt DyFx Pg0 BrRs5 TePgBn");
            builder.OpenElement(13, "a");
            builder.AddAttribute(14, "class", "PgTpBm3 PgLtRt5 FtSe18 FtWt400");
            builder.AddAttribute(15, "href", "#");
            builder.AddMarkupContent(16, "<i class=\"CT-DataBaseTwoLineSolid\"></i>&nbsp;");
            // NetRecords is shown as the record count beside the database icon.
            builder.AddContent(17, Model.Paging1.NetRecords);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Download all data as CSV
            if (!IsDeletedList && CanExtractData)
            {
                // Shown only in the live list and only to users who pass CanExtractData. A click
                // runs AllDownloadCsv, which fetches every record from the API instead of using
                // the rows on this page.
                builder.OpenElement(18, "div");
                builder.AddAttribute(19, "class", "DyIeBk VwOyDp");
                builder.OpenElement(20, "div");
                builder.AddAttribute(21, "class", "LtSeNe DyFx Mn0 Pg0 CrurPr");
                builder.OpenElement(22, "div");
                builder.AddAttribute(23, "id", "AllDownloadExcelBtn");
                builder.AddAttribute(24, "class", "Br1 CrBrTe80Lt DyFx Pg0 BrRs5 TePgBn ToolTipButton PnRe");
                builder.AddAttribute(25, "ot", Tooltip("Download All Data in Csv"));
                builder.AddAttribute(26, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AllDownloadCsv));
                builder.AddMarkupContent(27, "<i class=\"CT-ExcelDownloadLine PgTpBm6 PgLtRt8 FtSe18\"></i>");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            // Current search type chips
            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "DyIeBk");
            // In the recycle-bin view this chip leaves through NavigateToIndex rather than through
            // ResetSearch, so the parent's reset callback is not raised.
            if (IsDeletedList)
            {
                builder.OpenElement(30, "button");
                builder.AddAttribute(31, "type", "button");
                builder.AddAttribute(32, "id", Model.Paging1.CurrentSearchType + "-BnID");
                builder.AddAttribute(33, "class", SearchChipClass);
                builder.AddAttribute(34, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, NavigateToIndex));
                builder.AddMarkupContent(35, "Deleted Data &nbsp;<i class=\"CT-CrossCircelSolid PgTp2\"></i>");
                builder.CloseElement();
            }
            // The three checks compare CurrentSearchType with different strings, so at most one
            // reset chip appears. Any other value, such as AllList after a reset, shows none. Each
            // chip gets its own region sequence number, 36, 37 or 38.
            if (Model.Paging1.CurrentSearchType == "DateList")
            {
                RenderResetChip(builder, 36, "Date Search");
            }
            if (Model.Paging1.CurrentSearchType == "TableList")
            {
                RenderResetChip(builder, 37, "Table Search");
            }
            if (Model.Paging1.CurrentSearchType == "FilterList")
            {
                RenderResetChip(builder, 38, "Filter Search");
            }
            builder.CloseElement();

            // Pagination
            builder.OpenElement(39, "div");
            builder.AddAttribute(40, "class", "FxGw1 DyFx FxJyCtFxEd");
            builder.OpenElement(41, "div");
            builder.AddAttribute(42, "class", "DyIeBk");
            builder.OpenElement(43, "div");
            builder.AddAttribute(44, "class", "LtSeNe DyFx Mn0 Pg0");
            // The target page is copied into a local before the lambda captures it, so the click
            // uses the value from this render. With page 4 selected, the link requests page 3.
            if (Model.Paging1.ShowPagePreviousLink)
            {
                int previousPage = Model.Paging1.PageNumberSelected - 1;
                builder.OpenElement(45, "div");
                builder.AddAttribute(46, "class", "Br1 CrBrTe80Lt DyFx Pg0 MnRt3 BrRs5 TePgBn");
                builder.OpenElement(47, "a");
                builder.AddAttribute(48, "class", "PgTp5 PgLtRt10 FtSe18 FtWt400");
                builder.AddAttribute(49, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => GoToPage(previousPage)));
                builder.AddMarkupContent(50, "<i class=\"CT-ArrowLeftCircleSolid\"></i>");
                builder.CloseElement();
                builder.CloseElement();
            }
            // Draws PageSelectButtonCount numbered buttons starting at PageStartNumber. For
            // example, a start of 6 and a count of 5 gives buttons 6 to 10. The button equal to
            // PageNumberSelected gets the extra TePgBnAe class. pageno is declared inside the
            // loop, so each click handler captures its own number.
            for (int c = 0; c < Model.Paging1.PageSelectButtonCount; c++)
            {
                int pageno = Model.Paging1.PageStartNumber + c;
                builder.OpenElement(51, "div");
                builder.AddAttribute(52, "class", pageno == Model.Paging1.PageNumberSelected
                    ? "Br1 CrBrTe80Lt DyFx Pg0 MnRt3 BrRs5 TePgBn TePgBnAe"
                    : "Br1 CrBrTe80Lt DyFx Pg0 MnRt3 BrRs5 TePgBn");
                builder.OpenElement(53, "a");
                builder.AddAttribute(54, "class", "PgTpBm3 PgLtRt10 FtSe18 FtWt400");
                builder.AddAttribute(55, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => GoToPage(pageno)));
                builder.AddContent(56, pageno);
                builder.CloseElement();
                builder.CloseElement();
            }
            // Mirrors the previous link. With page 4 selected, this link requests page 5.
            if (Model.Paging1.ShowPageNextLink)
            {
                int nextPage = Model.Paging1.PageNumberSelected + 1;
                builder.OpenElement(57, "div");
                builder.AddAttribute(58, "class", "Br1 CrBrTe80Lt DyFx Pg0 MnRt3 BrRs5 TePgBn");
                builder.OpenElement(59, "a");
                builder.AddAttribute(60, "class", "PgTp5 PgLtRt10 FtSe18 FtWt400");
                builder.AddAttribute(61, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => GoToPage(nextPage)));
                builder.AddMarkupContent(62, "<i class=\"CT-ArrowRightCircleSolid\"></i>");
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Current page CSV and page size
            builder.OpenElement(63, "div");
            builder.AddAttribute(64, "class", "FxGw1 DyFx FxJyCtFxEd");
            builder.OpenElement(65, "div");
            builder.AddAttribute(66, "class", "DyIeBk MnRt3 VwOyDp");
            // The current-page CSV button also appears in the recycle-bin view. Its onclick is a
            // plain string, so it runs the browser function DownloadCsv on the rendered
            // IndexTable. The file name is based on CurrentControllerName followed by "-Data".
            if (CanExtractData)
            {
                builder.OpenElement(67, "div");
                builder.AddAttribute(68, "class", "LtSeNe DyFx Mn0 Pg0 CrurPr");
                builder.OpenElement(69, "div");
                builder.AddAttribute(70, "id", "DownloadExcel");
                builder.AddAttribute(71, "class", "Br1 CrBrTe80Lt DyFx Pg0 BrRs5 TePgBn ToolTipButton PnRe");
                builder.AddAttribute(72, "ot", Tooltip("Download Current Page Csv"));
                builder.AddAttribute(73, "onclick", "DownloadCsv('" + Model.Paging1.CurrentControllerName + "-Data','IndexTable');");
                builder.AddMarkupContent(74, "<i class=\"CT-ExcelSolid PgTpBm6 PgLtRt8 FtSe18\"></i>");
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenElement(75, "div");
            builder.AddAttribute(76, "class", "DyIeBk");
            builder.OpenElement(77, "div");
            builder.AddAttribute(78, "class", "TxBxCnAeCr");
            builder.OpenElement(79, "select");
            builder.AddAttribute(80, "style", "width:max-content;");
            builder.AddAttribute(81, "type", "text");
            builder.AddAttribute(82, "class", "TxBxCnAe CrBrTe80Lt PgTpBm4 PgLtRt3");
            // BindConverter formats PageRecordSize as the select's value, so the displayed option
            // follows the model on every render.
            builder.AddAttribute(83, "value", BindConverter.FormatValue(Model.Paging1.PageRecordSize));
            // The binder parses the chosen option as an int and stores it in Paging1. It then
            // requests page 1 instead of keeping the current page number.
            builder.AddAttribute(84, "onchange", EventCallback.Factory.CreateBinder<int>(this, async value =>
            {
                Model.Paging1.PageRecordSize = value;
                await GoToPage(1);
            }, Model.Paging1.PageRecordSize));
            // Tells the renderer that this onchange handler updates the value attribute, so the
            // DOM select and the bound value stay in step.
            builder.SetUpdatesAttributeName("value");
            // Each entry in PageSizeSelectList becomes an option. The one equal to PageRecordSize
            // is marked selected and also copied into the pagesize field, which a later table
            // search uses. If no entry matches, pagesize keeps its earlier value, 25 by default.
            foreach (int size in Model.Paging1.PageSizeSelectList)
            {
                builder.OpenElement(85, "option");
                if (Model.Paging1.PageRecordSize == size)
                {
                    pagesize = size;
                    builder.AddAttribute(86, "selected", "selected");
                }
                builder.AddAttribute(87, "value", size);
                builder.AddContent(88, size);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Index table with column search
            builder.OpenElement(89, "div");
            builder.AddAttribute(90, "class", "OwXAo OwYAo HtMx70vh");
            // The whole table sits inside an EditForm, so pressing Enter in a header input submits
            // it. A submit runs SearchTableWiseData with the stored pagesize and pagenoselect,
            // while the search icon always asks for page 1.
            builder.OpenComponent<EditForm>(91);
            builder.AddComponentParameter(92, "Model", Model.Data1);
            builder.AddComponentParameter(93, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => SearchTableWiseData(pagesize, pagenoselect, IsDeletedList)));
            builder.AddComponentParameter(94, "id", "TableSearchID");
            // The EditContext argument is ignored; the delegate renders the complete table into
            // the form's own builder.
            builder.AddComponentParameter(95, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder => RenderTable(formBuilder)));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // Detail popup
            builder.OpenElement(96, "div");
            builder.AddAttribute(97, "id", "DetailPopUp2");
            builder.AddAttribute(98, "class", "ModalCT DyNe");
            builder.AddAttribute(99, "style", "z-index:2000000000;");
            // The close button is static markup that calls the browser function CT.CePpById with
            // the popup id. Closing the popup involves no .NET handler.
            builder.AddMarkupContent(100, "<span class=\"CloseBtn FtSe25 FtWt800 CrurPr PnAe CrBdWe CrBrBk BrRs50p BxSwCrGy HrCrBdTe AnCr HrTmRe360Se1o5\" style=\"right:10px; top:10px; height:30px;width:30px;\" onclick=\"CT.CePpById({ id: 'DetailPopUp2',});\"> &times;</span>");
            builder.OpenElement(101, "div");
            builder.AddAttribute(102, "class", "PgTp15 PgBm20");
            builder.AddAttribute(103, "id", "DetailShowDv");
            // GenericDetail is rendered only while DetailModel is set; otherwise the popup body
            // shows a loading heading.
            if (DetailModel != null)
            {
                builder.OpenComponent<GenericDetail<TModel>>(104);
                builder.AddComponentParameter(105, "DetailModel", DetailModel);
                builder.AddComponentParameter(106, "OnBtnInDetail", EventCallback.Factory.Create(this, OnBtnInDetail));
                builder.CloseComponent();
            }
            else
            {
                builder.AddMarkupContent(107, "<h3>Loading...</h3>");
            }
            builder.CloseElement();
            builder.AddMarkupContent(108, "<div class=\"DyFx FxJyCtFxEd PgTp20 PgBm20\"></div>");
            builder.CloseElement();
        }

        /// <summary>
        /// The region makes the inner sequence numbers 0–5 local to this chip. A click runs
        /// OnResetClicked. The button id is the current search type followed by "-BnID".
        /// </summary>
        private void RenderResetChip(RenderTreeBuilder builder, int sequence, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "type", "button");
            builder.AddAttribute(2, "id", Model.Paging1.CurrentSearchType + "-BnID");
            builder.AddAttribute(3, "class", SearchChipClass);
            builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnResetClicked));
            builder.AddMarkupContent(5, text + " &nbsp;<i class=\"CT-CrossCircelSolid PgTp2\"></i>");
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders the validators, then the table: a header row with one action cell and one
        /// searchable cell per visible property, and a body with one row per item in Model.Data1.
        /// </summary>
        private void RenderTable(RenderTreeBuilder builder)
        {
            // These validation components attach to the EditContext of the enclosing EditForm.
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();
            builder.OpenComponent<ValidationSummary>(1);
            builder.CloseComponent();

            builder.OpenElement(2, "table");
            builder.AddAttribute(3, "id", "IndexTable");
            builder.AddAttribute(4, "class", "Wh100p BrCeCe Br1 CrBrGy90Lt TeSd FtSe12 Mm:FtSe16");
            builder.OpenElement(5, "thead");
            builder.AddAttribute(6, "class", "CrBk Wh100p TeLtFd PnSy PnTp0 WeSeNoWp");
            builder.AddAttribute(7, "style", "z-index:999");
            builder.OpenElement(8, "tr");
            builder.AddAttribute(9, "class", "Br1 CrBrGy80Lt VlAnTp CrBdTe90Lt");

            // Action header cell
            builder.OpenElement(10, "th");
            builder.AddAttribute(11, "class", "Br1 CrBrTe90Lt Pg5 TtAnLt");
            builder.AddAttribute(12, "style", "z-index:1000;");
            builder.AddAttribute(13, "data-label", "OuterHeading");
            builder.AddMarkupContent(14, "<span class=\"headerTitle DyNe\">\r\n                                OuterHeading\r\n                            </span>\r\n                            ");
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "Pg5 TtAnLt FtWt600 DyFx FxDnCn FxJyCtFxEd");
            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp");
            // The select-all checkbox is plain markup with a browser onclick, so ticking rows
            // happens only in the DOM. The bulk methods later read the ticked boxes back through
            // JS functions.
            builder.AddMarkupContent(19, "<span class=\"CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp3 Mm:PgTp4 PgLtRt2 Mm:PgLtRt5 BxSwCrGy FtSe14 Mm:FtSe17 HrTmSeo94 MnRt10\"><input type=\"checkbox\" id=\"SelectAllCheckbox\" onclick=\"StAllCheckBox('SelectAllCheckbox','IndexTable')\"></span>");
            // The live list offers bulk edit and bulk DeleteTempBulk in its header. The two if
            // blocks are exclusive, so the recycle bin's bulk buttons never appear together with
            // these.
            if (!IsDeletedList)
            {
                RenderActionLink(builder, 20, "BulkEditBtn",
                    "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 MnRt8 ToolTipButton PnRe HrTmSeo94 VwOyDp",
                    "Edit Bulk Entries", EventCallback.Factory.Create<MouseEventArgs>(this, EditBulk), "CT-EditFileLine");
                RenderActionLink(builder, 21, "BulkDeleteBtnTemp",
                    "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8 ",
                    "Delete Bulk Entries", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteTempBulk(comp.Id)), "CT-DeletePageSolid");
            }
            // The recycle-bin header offers bulk permanent delete and bulk revert, and both ask
            // for confirmation before reading the selection.
            if (IsDeletedList)
            {
                RenderActionLink(builder, 22, "BulkDeleteBtn",
                    "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8 ",
                    "Delete Bulk Entries", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteBulk(comp.Id)), "CT-DeletePageSolid");
                RenderActionLink(builder, 23, "BulkRevertBtn",
                    "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8 ",
                    "Revert Bulk Entries", EventCallback.Factory.Create<MouseEventArgs>(this, () => RevertBulk(comp.Id)), "CT-CommentLeftSolid");
            }
            // Reset reloads the page through routing with NavigateToIndex, so it does not raise
            // ResetSearch.
            RenderActionLink(builder, 24, "RefreshIndexBtn",
                "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8 ",
                "Reset", EventCallback.Factory.Create<MouseEventArgs>(this, NavigateToIndex), "CT-RefreshArrowLine");
            builder.CloseElement();

            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp");
            // The clear button is markup that calls the browser function FormReset on the
            // TableSearchID form. It runs only in the browser.
            builder.AddMarkupContent(27, "<a id=\"ClearDocumentBtn\" class=\"CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt12 \" ot='" + Tooltip("Clear Document") + "' onclick=\"FormReset('TableSearchID');\"><i class=\"CT-ClearDocument\"></i></a>\r\n\r\n                                    ");
            // Searches from the first page with the current pagesize. A form submit uses the
            // stored page number instead.
            RenderActionLink(builder, 28, "SearchRightSolidBtn",
                "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8",
                "Search Entries", EventCallback.Factory.Create<MouseEventArgs>(this, () => SearchTableWiseData(pagesize, 1, IsDeletedList)), "CT-SearchRightSolid");
            if (!IsDeletedList)
            {
                // ShowIndexMoreBtns toggles the extra buttons in the browser. Every link rendered
                // with hidden set to true starts with display:none and carries the ShowMoreBtnDv
                // class that the toggle targets.
                builder.AddMarkupContent(29, "<a id=\"ShowMoreBtn\" class=\"CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8\" ot='" + Tooltip("Click to See More Options") + "' onclick=\"ShowIndexMoreBtns()\"><i class=\"CT-ArrowDownCircleSolid\"></i></a>");
                RenderActionLink(builder, 30, "BulkActiveBtn",
                    "ShowMoreBtnDv CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8 ",
                    "Active Bulk Entries", EventCallback.Factory.Create<MouseEventArgs>(this, () => VerifyUnverifyActiveInactiveBulk(comp.Id, "active")), "CT-BulbOn", true);
                RenderActionLink(builder, 31, "BulkInactiveBtn",
                    "ShowMoreBtnDv CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8",
                    "Inactive Bulk Entries", EventCallback.Factory.Create<MouseEventArgs>(this, () => VerifyUnverifyActiveInactiveBulk(comp.Id, "inactive")), "CT-BulbOff", true);
            }
            builder.CloseElement();

            // The second hidden row holds verify, unverify, star and unstar. The star buttons pass
            // an empty id and name, which makes StarUnstarAction take its bulk path.
            if (!IsDeletedList)
            {
                builder.OpenElement(32, "div");
                builder.AddAttribute(33, "style", "display:none;");
                builder.AddAttribute(34, "class", "ShowMoreBtnOrDv DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp");
                RenderActionLink(builder, 35, "BulkVerifyBtn",
                    "ShowMoreBtnDv CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt12",
                    "Verify Bulk Entries", EventCallback.Factory.Create<MouseEventArgs>(this, () => VerifyUnverifyActiveInactiveBulk(comp.Id, "verify")), "CT-VerifySolid", true);
                RenderActionLink(builder, 36, "BulkUnverifyBtn",
                    "ShowMoreBtnDv CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8",
                    "Unverify Bulk Entries", EventCallback.Factory.Create<MouseEventArgs>(this, () => VerifyUnverifyActiveInactiveBulk(comp.Id, "unverify")), "CT-VerifyNotSolid", true);
                RenderActionLink(builder, 37, "BulkStartBtn",
                    "ShowMoreBtnDv CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8",
                    "Star Mark Bulk Entries", EventCallback.Factory.Create<MouseEventArgs>(this, () => StarUnstarAction("star", "", "", comp.Id)), "CT-StarSolid", true);
                RenderActionLink(builder, 38, "BulkUnstartBtn",
                    "ShowMoreBtnDv CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8",
                    "Unstar Mark Bulk Entries", EventCallback.Factory.Create<MouseEventArgs>(this, () => StarUnstarAction("unstar", "", "", comp.Id)), "CT-UnstarSolid", true);
                builder.CloseElement();
                // The hide button sits in its own hidden container and calls the same toggle
                // function as the show button.
                builder.AddMarkupContent(39, "<div style=\"display:none;\" class=\"ShowMoreBtnOrDv DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp\"><a id=\"HideMoreBtn\" style=\"display:none;\" class=\"ShowMoreBtnDv CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8\" ot='" + Tooltip("Click to Hide More Options") + "' onclick=\"ShowIndexMoreBtns()\"><i class=\"CT-ArrowUpCircleSolid\"></i></a></div>");
            }
            builder.CloseElement();
            builder.CloseElement();

            // Column header cells with search inputs
            foreach (PropertyInfo prop in VisibleProps)
            {
                // Every visible column gets an empty entry before its header renders, because
                // RenderSearchHeader reads SearchValues[prop.Name] directly and would throw
                // KeyNotFoundException for a missing key. Existing entries are kept, so typed
                // filters survive re-renders.
                if (!SearchValues.ContainsKey(prop.Name))
                {
                    SearchValues[prop.Name] = "";
                }

                // The DeletedOn and DeletedBy columns are relabelled by view. In the live list,
                // DeletedOn shows "Reverted_On" with input id IxRevertedOn; in the recycle bin it
                // shows "Deleted_On" with id IxDeletedOn. Other columns get their display name and
                // the id "Ix" plus the property name, for example IxVerifiedOn, which
                // OnAfterRenderAsync targets.
                if (prop.Name == "DeletedOn")
                {
                    // deleteORrevert is overwritten here during rendering; no other method in this
                    // class sets it.
                    deleteORrevert = IsDeletedList ? "Deleted" : "Reverted";
                    RenderSearchHeader(builder, 40, prop, deleteORrevert + "_On", "Ix" + deleteORrevert + "On", "FxGw1");
                }
                else if (prop.Name == "DeletedBy")
                {
                    deleteORrevert = IsDeletedList ? "Deleted" : "Reverted";
                    RenderSearchHeader(builder, 41, prop, deleteORrevert + "_By", "Ix" + deleteORrevert + "By", "FxGw1");
                }
                else
                {
                    // Regular columns use the base GetDisplayName and an extra right margin on the
                    // title.
                    RenderSearchHeader(builder, 42, prop, GetDisplayName(prop), "Ix" + prop.Name, "FxGw1 MnRt3");
                }
            }
            builder.CloseElement();
            builder.CloseElement();

            // Rows
            builder.OpenElement(43, "tbody");
            builder.AddAttribute(44, "class", "VrAnTp");
            builder.AddAttribute(45, "id", "CommonData");
            // Each item becomes one table row: an action cell first, then one cell per visible
            // property.
            foreach (TModel item in Model.Data1)
            {
                // Values are looked up by property name. If a property is missing or its value is
                // null, the string is null rather than an exception.
                string idValue = typeof(TModel).GetProperty("Id")?.GetValue(item)?.ToString();
                string posid = typeof(TModel).GetProperty("PosId")?.GetValue(item)?.ToString();
                string pricetypeid = typeof(TModel).GetProperty("Fk_ItemPriceType_Name")?.GetValue(item)?.ToString();
                string posstoreid = typeof(TModel).GetProperty("Fk_Store_Name")?.GetValue(item)?.ToString();
                string billStatus = typeof(TModel).GetProperty("BillStatus")?.GetValue(item)?.ToString();
                string nameValue = typeof(TModel).GetProperty("Name")?.GetValue(item)?.ToString();
                // The "as bool?" cast gives null when the property is missing or does not hold a
                // bool, so later checks must handle null as well as true and false.
                bool? verifiedStatus = typeof(TModel).GetProperty("VerifiedStatus")?.GetValue(item) as bool?;
                bool? activeStatus = typeof(TModel).GetProperty("ActiveStatus")?.GetValue(item) as bool?;
                bool? globalStatus = typeof(TModel).GetProperty("GlobalStatus")?.GetValue(item) as bool?;
                bool? selectStatus = typeof(TModel).GetProperty("SelectStatus")?.GetValue(item) as bool?;

                builder.OpenElement(46, "tr");
                builder.AddAttribute(47, "class", "Wh100p");
                builder.OpenElement(48, "td");
                builder.AddAttribute(49, "class", "Pg10 Br1 CrBrTe90Lt");
                builder.OpenElement(50, "div");
                builder.AddAttribute(51, "class", "DyFx");
                // Recycle-bin rows get a checkbox and single-row delete and revert links bound to
                // this row's idValue.
                if (IsDeletedList)
                {
                    RenderRowCheckbox(builder, 52, "Selected", idValue, nameValue);
                    RenderActionLink(builder, 53, "DeleteBtn-item.Id",
                        "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 MnRt8 ToolTipButton PnRe HrTmSeo94",
                        "Delete Entry", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteSingle(comp.Id, idValue)), "CT-DeletePageSolid");
                    RenderActionLink(builder, 54, "RevertBtn-item.Id",
                        "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 MnRt8 ToolTipButton PnRe HrTmSeo94",
                        "Revert Entry", EventCallback.Factory.Create<MouseEventArgs>(this, () => RevertSingle(comp.Id, idValue)), "CT-CommentLeftSolid");
                }
                else
                {
                    // When SelectStatus is true, the checkbox is tagged Selected and the row shows
                    // an unstar link. When it is false or missing, the checkbox is tagged
                    // UnSelected and the row shows a star link.
                    if (selectStatus.GetValueOrDefault())
                    {
                        RenderRowCheckbox(builder, 55, "Selected", idValue, nameValue);
                        RenderActionLink(builder, 56, "UnstarMarkBtn-" + idValue,
                            "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17  MnRt8 ToolTipButton PnRe HrTmSeo94",
                            "Mark Unstar the Entry", EventCallback.Factory.Create<MouseEventArgs>(this, () => StarUnstarAction("unstar", idValue, nameValue, comp.Id)), "CT-StarSolid");
                    }
                    else
                    {
                        RenderRowCheckbox(builder, 57, "UnSelected", idValue, nameValue);
                        RenderActionLink(builder, 58, "StarMarkBtn-" + idValue,
                            "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17  MnRt8 ToolTipButton PnRe HrTmSeo94",
                            "Mark Star the Entry", EventCallback.Factory.Create<MouseEventArgs>(this, () => StarUnstarAction("star", idValue, nameValue, comp.Id)), "CT-UnstarSolid");
                    }
                    // Opens the detail flow for this row through LoadDetail, passing the company
                    // id and this row's Id.
                    RenderActionLink(builder, 59, "DetailBtn-item.Id",
                        "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 MnRt8 ToolTipButton PnRe HrTmSeo94",
                        "Data Detail", EventCallback.Factory.Create<MouseEventArgs>(this, () => LoadDetail(comp.Id, idValue)), "CT-DetailLine FtWt800");

                    // Only unverified, inactive, non-system and non-void bills can be edited.
                    if (verifiedStatus == false && activeStatus == false && globalStatus == false && billStatus != "Void")
                    {
                        // With nullable flags, a model lacking any of the three status properties
                        // yields null, and null == false is false, so such rows never show an edit
                        // link. A null BillStatus passes the != "Void" test. The edit route embeds
                        // PosId, the price type name, the store name and the Id as path segments.
                        RenderActionLink(builder, 60, "EditBtn-item.Id",
                            "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17  MnRt8 ToolTipButton PnRe HrTmSeo94",
                            "Edit Data", EventCallback.Factory.Create<MouseEventArgs>(this, () => Nav.NavigateTo($"/editretail/billing/{comp.Id}/{posid}/{pricetypeid}/{posstoreid}/{idValue}/{AppModuleId}?module={LayoutState.ActiveModule}")), "CT-EditFileLine FtWt800");
                    }
                }
                builder.CloseElement();
                builder.CloseElement();

                // Cells follow the same VisibleProps order as the header cells, so values line up
                // under their search inputs.
                foreach (PropertyInfo cellProp in VisibleProps)
                {
                    object cellValue = cellProp.GetValue(item);
                    // A DateTime? property with a value is boxed as a plain DateTime, so it
                    // matches the pattern and is formatted with the attribute's format. A null
                    // value stays null and renders as an empty cell.
                    var dateFormat = cellProp.GetCustomAttributes(typeof(ListFieldDateFormatAttribute), false).FirstOrDefault() as ListFieldDateFormatAttribute;
                    if (dateFormat != null && cellValue is DateTime dateValue)
                    {
                        cellValue = dateValue.ToString(dateFormat.Format);
                    }
                    builder.OpenElement(61, "td");
                    builder.AddAttribute(62, "class", "Pg10 Br1 CrBrTe90Lt");
                    builder.AddContent(63, cellValue);
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Produces one header cell: a title with the sort and filter icons, and below it a text
        /// input bound to SearchValues for this property. The region keeps sequence numbers 0–20
        /// local.
        /// </summary>
        private void RenderSearchHeader(RenderTreeBuilder builder, int sequence, PropertyInfo prop, string title, string inputId, string titleClass)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "th");
            builder.AddAttribute(1, "class", "Br1 CrBrTe90Lt Pg5 TtAnLt");
            builder.AddAttribute(2, "data-label", prop.Name);
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "Pg5 TtAnLt FtWt600 DyFx FxDnCn FxJyCtFxEd");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "DyFx FxJyCtSeBn Pg5 FxAnIsCr");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", titleClass);
            builder.OpenElement(9, "span");
            builder.AddAttribute(10, "class", "headerTitle");
            builder.AddContent(11, title);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(12, SortFilterIcons);
            builder.CloseElement();
            builder.OpenElement(13, "input");
            builder.AddAttribute(14, "class", "inputBox TtBx");
            builder.AddAttribute(15, "type", "text");
            builder.AddAttribute(16, "placeholder", title);
            builder.AddAttribute(17, "id", inputId);
            builder.AddAttribute(18, "autocomplete", "off");
            // The input shows the stored filter text. The onchange binder writes edits back into
            // SearchValues, which SearchTableWiseData reads when a search runs.
            builder.AddAttribute(19, "value", BindConverter.FormatValue(SearchValues[prop.Name]));
            builder.AddAttribute(20, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => SearchValues[prop.Name] = value, SearchValues[prop.Name]));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// The checkbox stores the row Id as both data-id and value, the row Name as its name, and
        /// the star state as the ClipStatus attribute. Selection exists only in these DOM
        /// attributes; the .NET side keeps no list of ticked rows.
        /// </summary>
        private void RenderRowCheckbox(RenderTreeBuilder builder, int sequence, string clipStatus, string idValue, string nameValue)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "class", "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp3 Mm:PgTp4 PgLtRt2 Mm:PgLtRt5 BxSwCrGy FtSe14 Mm:FtSe17 MnRt8 MnLt5 HrTmSeo94");
            builder.OpenElement(2, "input");
            builder.AddAttribute(3, "type", "checkbox");
            builder.AddAttribute(4, "ClipStatus", clipStatus);
            builder.AddAttribute(5, "data-id", idValue);
            builder.AddAttribute(6, "value", idValue);
            builder.AddAttribute(7, "name", nameValue);
            builder.AddAttribute(8, "class", "CTIndexCheckbox");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders one icon link with an id, classes, a tooltip and a click callback. hidden adds
        /// display:none so the show-more toggle can reveal the link later.
        /// </summary>
        private void RenderActionLink(RenderTreeBuilder builder, int sequence, string id, string cssClass, string tooltip, EventCallback<MouseEventArgs> onClick, string iconClass, bool hidden = false)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "a");
            builder.AddAttribute(1, "id", id);
            if (hidden)
            {
                builder.AddAttribute(2, "style", "display:none;");
            }
            builder.AddAttribute(3, "class", cssClass);
            builder.AddAttribute(4, "ot", Tooltip(tooltip));
            builder.AddAttribute(5, "onclick", onClick);
            builder.AddMarkupContent(6, "<i class=\"" + iconClass + "\"></i>");
            builder.CloseElement();
            builder.CloseRegion();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Resets the current search type to "AllList" and notifies the parent to reload unfiltered data.
        /// </summary>
        private async Task OnResetClicked()
        {
            // The null-conditional check lets the reset run even when Model or Paging1 is null. In
            // that case only the parent callback fires.
            if (Model?.Paging1 != null)
            {
                Model.Paging1.CurrentSearchType = "AllList";
            }

            // Skipped when the parent did not bind ResetSearch, so the chip then only changes the
            // local search type.
            if (ResetSearch.HasDelegate)
            {
                await ResetSearch.InvokeAsync();
            }
        }

        /// <summary>
        /// Shows the loader, builds a <see cref="CsPaging"/> object from the supplied values,
        /// and notifies the parent page to re-fetch the list.
        /// </summary>
        private async Task PaginationPageNo(string PaginationDvId, int NetRecord, string DataDvId, int PageSize, int PageNoSelected, string CurrentSearchFormId, string CurrentSearchType)
        {
            // The loader is shown before the parent is notified, and this method never hides it.
            // The page size and page number are stored in fields so that a later form submit
            // reuses them. Only those two values and the search type go into CsPaging.
            await JS.InvokeVoidAsync("ShowLoader");
            pagesize = PageSize;
            pagenoselect = PageNoSelected;
            Console.WriteLine("SearchType=" + CurrentSearchType);
            CsPaging model = new CsPaging()
            {
                PageRecordSize = PageSize,
                PageNumberSelected = PageNoSelected,
                CurrentSearchType = CurrentSearchType
            };
            await PaginationPgNo.InvokeAsync(model);
        }

        /// <summary>
        /// On first render: initialises the widgets for the Verified On and Activated On search inputs
        /// and selects the active app module in the left sidebar.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Runs only after the first render, so the date widgets are not set up again on later
            // renders.
            if (firstRender == false)
                return;

            // CT.CeCr is applied to the inputs with ids IxVerifiedOn and then IxActivatedOn. These
            // inputs exist only when TModel has visible VerifiedOn and ActivatedOn properties.
            await JS.InvokeVoidAsync("CT.CeCr", new
            {
                Id = new { Id = "IxVerifiedOn" },
                LinkButton = "CT-ArrowRightCircleSolid",
                LinkButtonPrevious = "CT-ArrowLeftCircleSolid",
                Dt = new { Ht = "70vw", Fix = "250px", Clt = "300px" },
                Gap = new { Da = 365, Ds = 1 },
                Class = "FxCr FtSe10 CrBe",
                Parent = new { Id = "RenderBody" }
            });
            await JS.InvokeVoidAsync("CT.CeCr", new
            {
                Id = new { Id = "IxActivatedOn" },
                LinkButton = "CT-ArrowRightCircleSolid",
                LinkButtonPrevious = "CT-ArrowLeftCircleSolid",
                Dt = new { Ht = "70vw", Fix = "250px", Clt = "300px" },
                Gap = new { Da = 365, Ds = 1 },
                Class = "FxCr FtSe10 CrBe",
                Parent = new { Id = "RenderBody" }
            });

            // Set the active module in the left sidebar nav to match this page's module.
            if (!string.IsNullOrEmpty(AppModuleId))
            {
                // Syncs the sidebar's active module with this page's AppModuleId. With an empty
                // AppModuleId the sidebar is left as it is.
                await LayoutState.SetModuleAsync(LayoutState.ActiveModule, AppModuleId);
            }

        }

        /// <summary>
        /// Opens the DetailPopUp2 element through the browser function CT.CePp with its class list,
        /// then hides the loader that the caller showed.
        /// </summary>
        private async Task ShowDetailPopup()
        {
            var dvDetail = new
            {
                Id = "DetailPopUp2",
                Type = 0,
                Class = new { Class = "ModalCT CrBdWe Pg10 BrRs20 Wh95vw Sl:Wh70vw Mm:Wh60vw Ht95vh PnRe BxSwCrGy Br1 CrBrTe PnRe MnLtAo MnRtAo MnTp20" }
            };

            await JS.InvokeVoidAsync("CT.CePp", dvDetail);

            await JS.InvokeVoidAsync("HideLoader");
        }

        /// <summary>
        /// Fetches the full detail record for the supplied <paramref name="Id"/> from the API
        /// and raises <see cref="LoadBillDetail"/> so the parent can show the detail panel.
        /// </summary>
        private async Task LoadDetail(string compId, string Id)
        {
            try
            {

                // The loader is hidden on every path below: success, an error status, or an
                // exception.
                await JS.InvokeVoidAsync("ShowLoader");

                // A GET to InvRetail/Details/{Id}/{compId} through a client chosen by
                // GetApiName(ClassName) with two extra flags. ResponseHeadersRead returns once the
                // headers arrive, and the body is then read as a stream.
                HttpResponseMessage response =
                    await (await ApiFactory.CreateClient(GetApiName(ClassName), false, true)).GetAsync("InvRetail/Details/" + Id + "/" + compId, HttpCompletionOption.ResponseHeadersRead);
                var stream = await response.Content.ReadAsStreamAsync();

                // On failure the body is parsed as a Response message; message values other than
                // the two checked below show nothing.
                if (response.IsSuccessStatusCode)
                {
                    // Properties are matched case-insensitively. DefaultIgnoreCondition affects
                    // only serialization, so it plays no part in this read.
                    var datas = await JsonSerializer.DeserializeAsync<CalteMex.Models.OtherClass.billing>(stream, new JsonSerializerOptions
                    {
                        DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                        PropertyNameCaseInsensitive = true
                    });

                    // The parent receives the deserialized billing record, which is null if the
                    // body is JSON null.
                    await LoadBillDetail.InvokeAsync(datas);

                    await JS.InvokeVoidAsync("HideLoader");
                }
                else
                {
                    // The loader is hidden before the error body is parsed, so a parse failure
                    // still leaves it hidden.
                    await JS.InvokeVoidAsync("HideLoader");
                    var responsemsg = await JsonSerializer.DeserializeAsync<Response>(stream, new JsonSerializerOptions
                    {
                        DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                        PropertyNameCaseInsensitive = true
                    });

                    if (responsemsg?.Message == "GlobalItem")
                    {
                        await JS.InvokeVoidAsync("ErrorMessage", "Sytem Entry, Can't be Changed !");
                    }

                    if (responsemsg?.Message == "NotFound")
                    {
                        await JS.InvokeVoidAsync("ErrorMessage", "Entry Could not be Found !");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a failed connection or an error body that is not JSON,
                // ends with the loader hidden and a generic error popup.
                await JS.InvokeVoidAsync("HideLoader");
                await JS.InvokeVoidAsync("PopUpError");
            }
        }

        /// <summary>
        /// Builds a TModel with only the filter fields populated from the
        /// column-header search inputs, then raises TableSearch so the parent
        /// can fetch filtered results from the API.
        /// </summary>
        private async Task SearchTableWiseData(int PageRecordSize, int PageNumberSelected, bool IsDeletedList)
        {
            // The loader is shown here, and this method does not hide it.
            await JS.InvokeVoidAsync("ShowLoader");

            // TModel needs a public parameterless constructor, so its property defaults act as the
            // starting filter.
            TModel searchModel = Activator.CreateInstance<TModel>();

            // The loop runs over all public properties of TModel, but only those with a
            // SearchValues entry take part. Render seeds entries only for visible columns.
            foreach (var prop in typeof(TModel).GetProperties())
            {
                if (SearchValues.ContainsKey(prop.Name))
                {
                    var value = SearchValues[prop.Name];
                    // A blank filter sets a nullable property to null and leaves a non-nullable
                    // one at its constructor default. For example, an empty int? filter becomes
                    // null, and an empty int filter stays 0.
                    if (string.IsNullOrWhiteSpace(value))
                    {
                        if (Nullable.GetUnderlyingType(prop.PropertyType) != null)
                        {
                            prop.SetValue(searchModel, null);
                        }
                        continue;
                    }


                    // The filter text is converted to the property's type, with nullable types
                    // unwrapped first, so int? is handled as int.
                    object convertedValue = null;

                    // Safely get the underlying type if nullable
                    var targetType = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;

                    // The try covers conversion and SetValue. On failure it shows the property
                    // name and the exception message, then moves on to the next property; the
                    // search is still raised afterwards.
                    try
                    {
                        // Handle common types explicitly (including nullables resolved to base types)
                        if (targetType == typeof(string))
                        {
                            // Text filters are passed through as typed, with no trimming.
                            convertedValue = value;
                        }
                        else if (targetType == typeof(int))
                        {
                            // Text that is not an integer becomes 0 instead of an error. For
                            // example, "42" gives 42 and "12a" gives 0.
                            convertedValue = int.TryParse(value, out int intVal) ? intVal : 0;
                        }
                        else if (targetType == typeof(decimal))
                        {
                            // Text that is not a decimal becomes 0m, the same way integers fall
                            // back to 0.
                            convertedValue = decimal.TryParse(value, out decimal decVal) ? decVal : 0m;
                        }
                        else if (targetType == typeof(DateTime))
                        {
                            // Text that is not a date becomes DateTime.MinValue.
                            convertedValue = DateTime.TryParse(value, out DateTime dateVal) ? dateVal : DateTime.MinValue;
                        }
                        else if (targetType == typeof(bool))
                        {
                            // "1" and "0" map to true and false. Otherwise bool.TryParse accepts
                            // true or false in any letter case, and anything else becomes false.
                            // Any other property type receives the raw string, and a type mismatch
                            // in SetValue then ends up in the catch.
                            if (value == "1") convertedValue = true;
                            else if (value == "0") convertedValue = false;
                            else convertedValue = bool.TryParse(value, out bool boolVal) ? boolVal : false;
                        }
                        else
                        {
                            // Fallback for other types
                            convertedValue = value;
                        }

                        // Assign converted value
                        prop.SetValue(searchModel, convertedValue);
                    }
                    catch (Exception ex)
                    {
                        // Error logging
                        await JS.InvokeVoidAsync("ErrorMessage", "Type conversion failed for " + prop.Name + ": " + ex.Message);
                    }
                }

            }

            // CompId is set from comp.Id after the loop, so it replaces any value typed into a
            // CompId column.
            PropertyInfo compIdPro = typeof(TModel).GetProperty("CompId");

            if (compIdPro != null)
            {
                compIdPro.SetValue(searchModel, comp.Id);

            }

            // The parent performs the actual fetch with the search model and the requested page,
            // page size and view flag.
            await TableSearch.InvokeAsync(new TableSearchArgs { Model = searchModel, PageNumberSelected = PageNumberSelected, PageRecordSize = PageRecordSize, IsDeletedList = IsDeletedList });
        }

        #endregion

        #region Select/bulk action methods

        /// <summary>
        /// Returns only the display columns suitable for the index table header/body.
        /// Skips columns explicitly hidden with
        /// <see cref="ListFieldIgnoreAttribute"/> or <see cref="ListFieldHiddenAttribute"/>.
        /// </summary>
        private PropertyInfo[] VisibleProps => typeof(TModel).GetProperties()
            .Where(p => p.GetCustomAttribute<ListFieldIgnoreAttribute>() == null
                     && p.GetCustomAttribute<ListFieldHiddenAttribute>() == null)
            .ToArray();

        /// <summary>
        /// Selects or deselects all rows in the index table.
        /// </summary>
        private void SelectAllRows(ChangeEventArgs e)
        {
            // Expects e.Value to be a boxed bool; the cast throws for null or any other type.
            bool selectAll = (bool)e.Value;

            foreach (var p in Model.Data1)
            {
                // If TModel has no writable IsSelected property, the loop changes nothing.
                PropertyInfo? prop = typeof(TModel).GetProperty("IsSelected");

                if (prop != null && prop.CanWrite)
                {
                    prop.SetValue(p, selectAll);
                }
            }
        }

        /// <summary>
        /// Collects the selected rows and navigates to the bulk editor,
        /// passing their Ids as a comma-separated query string.
        /// </summary>
        private async Task EditBulk()
        {

            // The ids come from the browser's ticked checkboxes. With nothing selected, the method
            // returns silently.
            List<string> selectedIds = await JS.InvokeAsync<List<string>>("getSelectedRows");

            if (selectedIds == null || selectedIds.Count == 0)
            {
                return;
            }

            var idList = string.Join(",", selectedIds);
            // The ids are joined with commas into the query string. For example, ids 7 and 9
            // become ?ids=7,9 on the bulk editor route.
            Nav.NavigateTo($"/editbulk/{ClassName}/{comp.Id}?ids={idList}");
        }

        /// <summary>
        /// Marks or unmarks entries as starred, either a single row or all selected rows,
        /// then refreshes the list and the user's starred entries.
        /// </summary>
        async Task StarUnstarAction(string type, string idValue, string name, string compId)
        {

            // Maps each id to its display name; the star endpoint receives this whole map.
            Dictionary<string, string> selectedIds = new Dictionary<string, string>();

            // A non-blank idValue means a single-row action, and the row name is used or an empty
            // string. A blank idValue reads the ticked rows as an id-to-name map from the browser.
            if (!string.IsNullOrWhiteSpace(idValue))
            {
                // No need to call JS; single row action
                selectedIds.Add(idValue, name ?? string.Empty);
            }

            else
            {
                // Bulk action via JS
                var jsResult = await JS.InvokeAsync<Dictionary<string, string>>("getStarUnstarSelectedRows");

                // Unlike the other bulk methods, an empty selection here shows the error popup
                // instead of returning silently.
                if (jsResult == null || jsResult.Count == 0)
                {
                    await JS.InvokeVoidAsync("PopUpError");
                    return;
                }
                Console.WriteLine(jsResult.Count);
                selectedIds = jsResult;
            }
            // The placeholder is always replaced below, because each branch assigns its own
            // endpoint.
            string? url = "No";

            StarUnstar? starUnstar = new StarUnstar();
            // CreatedBy is set from UserId whichever branch runs.
            starUnstar.CreatedBy = UserId;

            // Starring sends the id-to-name map, the base URI with its trailing slash trimmed, and
            // the class name to UserClip/MarkStar. Unstarring sends only the id list to
            // UserClip/UnMarkStar. Any type other than "star" counts as unstar.
            if (type == "star")
            {
                starUnstar.Id = selectedIds;
                starUnstar.Host = Nav.BaseUri.TrimEnd('/');
                starUnstar.ControllerName = ClassName;
                url = "UserClip/MarkStar";
            }
            else
            {
                starUnstar.UnStarId = selectedIds.Keys.ToList();
                url = "UserClip/UnMarkStar";
            }

            // Send the list to the API
            var client = await ApiFactory.CreateClient(GetApiName(ClassName));
            // This client is created without the extra flags that LoadDetail passes. The
            // StarUnstar object is posted as JSON.
            var response = await client.PostAsJsonAsync(url!, starUnstar);

            // On success the parent reloads the list, a success popup appears, and the user's
            // starred entries are reloaded for AuthContext.UserId, in that order.
            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();

                await JS.InvokeVoidAsync("PopUpSuccess");

                await ClippedDataState.LoadAsync(AuthContext.UserId);
            }
            else
            {
                await JS.InvokeVoidAsync("PopUpError");
            }


        }

        /// <summary>
        /// Sends the selected Ids to the active/inactive or verify/unverify or delete temp bin API endpoint.
        /// </summary>
        /// <param name="ActionType">active, inactive, verify, unverify or deletetemp</param>
        async Task VerifyUnverifyActiveInactiveBulk(string compId, string ActionType)
        {
            // The ids come from the browser. With nothing selected, the method returns without
            // calling the API.
            var selectedIds = await JS.InvokeAsync<List<string>>("getSelectedRows");

            if (selectedIds == null || selectedIds.Count == 0)
            {
                return;
            }

            // Joining with commas and splitting again returns the same items as long as no id
            // contains a comma. For example, ["4","5"] becomes "4,5" and then ["4","5"].
            var idList = string.Join(",", selectedIds);
            List<string> selectedIdList = idList.Split(',').ToList();

            // "active" and "inactive" select ActiveInactiveSelected, and "deletetemp" selects
            // DeleteSelectedTemp. Any other value, including "verify" and "unverify", keeps
            // VerifyUnverifySelected. ActionType is also sent in the query string.
            var actionname = "VerifyUnverifySelected";

            if (ActionType == "active" || ActionType == "inactive")
            {
                actionname = "ActiveInactiveSelected";
            }

            if (ActionType == "deletetemp")
            {
                actionname = "DeleteSelectedTemp";
            }

            var client = await ApiFactory.CreateClient(GetApiName(ClassName));
            // The id list is the JSON body, and compId and ActionType are query parameters.
            var response = await client.PostAsJsonAsync("InvRetail/" + actionname + "?compId=" + compId + "&ActionType=" + ActionType, selectedIdList);

            // Any error status shows the generic error popup; response messages are not inspected
            // here.
            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();

                await JS.InvokeVoidAsync("PopUpSuccess");
            }
            else
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }

        async Task DeleteTempBulk(string compId)
        {
            // Unlike DeleteBulk, this runs without a confirmation dialog.
            var selectedIds = await JS.InvokeAsync<List<string>>("getSelectedRows");

            if (selectedIds == null || selectedIds.Count == 0)
            {
                return;
            }

            var idList = string.Join(",", selectedIds);
            List<string> selectedIdList = idList.Split(',').ToList();

            var client = await ApiFactory.CreateClient(GetApiName(ClassName));
            var response = await client.PostAsJsonAsync("InvRetail/DeleteSelectedTemp?compId=" + compId, selectedIdList);
            // The body is read before the status check so that the failure branch can parse it.
            var stream = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();

                await JS.InvokeVoidAsync("PopUpSuccess");
            }
            else
            {

                // The base ReadFailureAsync parses the failure body. Its Message maps to a
                // specific error text, and any other message, or a null result, shows the generic
                // error popup.
                var datam = await ReadFailureAsync(stream);

                if (datam?.Message == "DeleteStop")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry, Can't be Del !");
                }
                else if (datam?.Message == "VerifedItem")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry, Can't be Del ! One of the Reason:- Entry is Active or Verified or System Entry!");
                }
                else if (datam?.Message == "NotFound")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry Could not be Found !");
                }
                else
                {
                    await JS.InvokeVoidAsync("PopUpError");
                }

            }
        }

        /// <summary>
        /// Downloads all records (no pagination) as a CSV file.
        /// Visible only to users with DataExtract / Owner / Administrator roles.
        /// </summary>
        public async Task AllDownloadCsv()
        {
            // The notice appears before the request starts, so it shows even if the download later
            // fails.
            await JS.InvokeVoidAsync("SuccessMessage", "CSV download started. Click the icon next to the Company Name to re-download within 24 hours.");
            CountryTime country = new CountryTime();
            // The timestamp uses CountryTime.GetTime for the base Country value, formatted as day,
            // month name and year separated by commas, then an underscore and the time with
            // hyphens.
            var CsvCreateDT = Convert.ToDateTime(country.GetTime(Country)).ToString(@"dd,MMM,yyyy_HH-mm-ss");

            // The request path carries the company id, two zeros and false. An error status shows
            // the generic popup and stops the export.
            HttpResponseMessage response = await (await ApiFactory.CreateClient(GetApiName(ClassName))).GetAsync($"InvRetail/Index/{comp.Id}/{0}/{0}/false");

            if (!response.IsSuccessStatusCode)
            {
                await JS.InvokeVoidAsync("PopUpError");
                return;
            }

            var result = await response.Content.ReadAsStreamAsync();
            // The generic result type is closed over the base ModelType at runtime, and the body
            // is deserialized into it as an object. ListDataResult is then read by reflection into
            // a dynamic, so the upload call binds at runtime.
            var pagedType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);
            var pagedResult = await JsonSerializer.DeserializeAsync(result, pagedType, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

            var listProp = pagedType.GetProperty("ListDataResult");
            dynamic listData = listProp.GetValue(pagedResult);

            // The file name joins the class name, the timestamp and the user name, then appends
            // the first five characters of a new GUID. Two exports in the same second therefore
            // still get different names.
            var fileName = ClassName + "_" + CsvCreateDT + "_" + UserName + Guid.NewGuid().ToString().Substring(0, 5) + ".csv";

            JaltaLia Ry = new JaltaLia(ApiFactory);
            string downloadlink = "";

            // Awaiting WhenAll on a single task is the same as awaiting the task itself, so
            // reading Result afterwards does not block.
            Task<string> TUploadAuthImages = Ry.GenericUploadAuthFiles(listData, fileName, UserId); // upload to api server 
            await Task.WhenAll(TUploadAuthImages);

            // Only the exact string "Done" counts as success. The download link is then built from
            // the API file path plus /Images/CsvFiles/ and the file name, the browser downloads
            // it, and CsvState is incremented.
            if (TUploadAuthImages.Result == "Done")
            {
                downloadlink = APIImageNFilePath.ImagePath() + "/Images/CsvFiles/" + fileName;

                await JS.InvokeVoidAsync("downloadFileFromUrl", downloadlink);

                CsvState.Increment();
            }
            else
            {
                // Any other upload result shows the CSV error message, and CsvState is left
                // unchanged.
                await JS.InvokeVoidAsync("ErrorMessage", "Error on Downloading Csv File!");
            }


        }

        /// <summary>
        /// Permanently deletes all selected rows from the Recycle Bin.
        /// Shows a confirmation dialog before proceeding.
        /// </summary>
        async Task DeleteBulk(string compId)
        {

            // Confirmation comes before the selection is read, so with nothing ticked the user
            // still confirms and the method then returns silently.
            var isConfirmed = await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To delete the selected entries!");

            if (isConfirmed == false)
            {
                return;
            }

            var selectedIds = await JS.InvokeAsync<List<string>>("getSelectedRows");

            if (selectedIds == null || selectedIds.Count == 0)
            {
                return;
            }

            var idList = string.Join(",", selectedIds);
            List<string> selectedIdList = idList.Split(',').ToList();

            var client = await ApiFactory.CreateClient(GetApiName(ClassName));
            // The ids are posted to InvRetail/DeleteSelected, with compId as a query parameter.
            var response = await client.PostAsJsonAsync("InvRetail/DeleteSelected?compId=" + compId, selectedIdList);
            var stream = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();

                await JS.InvokeVoidAsync("PopUpSuccess");
            }
            else
            {

                // The same message mapping as in DeleteTempBulk: DeleteStop, VerifedItem and
                // NotFound get their own texts, and anything else shows the generic popup.
                var datam = await ReadFailureAsync(stream);

                if (datam?.Message == "DeleteStop")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry, Can't be Del !");
                }
                else if (datam?.Message == "VerifedItem")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry, Can't be Del ! One of the Reason:- Entry is Active or Verified or System Entry!");
                }
                else if (datam?.Message == "NotFound")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry Could not be Found !");
                }
                else
                {
                    await JS.InvokeVoidAsync("PopUpError");
                }

            }
        }

        /// <summary>
        /// Restores all selected rows from the Recycle Bin back into the live list.
        /// Shows a confirmation dialog before proceeding.
        /// </summary>
        async Task RevertBulk(string compId)
        {

            // Same order as DeleteBulk: confirm first, then read the selection, then post.
            var isConfirmed = await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To Revert the selected entries!");

            if (isConfirmed == false)
            {
                return;
            }

            var selectedIds = await JS.InvokeAsync<List<string>>("getSelectedRows");

            if (selectedIds == null || selectedIds.Count == 0)
            {
                return;
            }

            var idList = string.Join(",", selectedIds);
            List<string> selectedIdList = idList.Split(',').ToList();

            var client = await ApiFactory.CreateClient(GetApiName(ClassName));
            var response = await client.PostAsJsonAsync("InvRetail/RevertSelected?compId=" + compId, selectedIdList);
            var stream = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();

                await JS.InvokeVoidAsync("PopUpSuccess");
            }
            else
            {

                // Only NotFound has its own text here; every other failure shows the generic
                // popup.
                var datam = await ReadFailureAsync(stream);

                if (datam?.Message == "NotFound")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry Could not be Found !");
                }
                else
                {
                    await JS.InvokeVoidAsync("PopUpError");
                }
            }
        }

        /// <summary>
        /// Deletes a single record by Id. Shows a confirmation dialog first.
        /// </summary>
        async Task DeleteSingle(string compId, string Id)
        {

            // Everything, including the confirmation, runs inside the try, so any exception ends
            // in the generic error popup.
            try
            {

                var isConfirmed = await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To Delete This Entry!");

                if (isConfirmed == false)
                {
                    return;
                }

                // Id and compId go into the path. If the row model had no Id property, idValue is
                // null and that segment is empty.
                HttpResponseMessage response = await (await ApiFactory.CreateClient(GetApiName(ClassName))).GetAsync($"InvRetail/DeleteSingle/{Id}/{compId}");

                var stream = await response.Content.ReadAsStreamAsync();

                if (response.IsSuccessStatusCode)
                {

                    await OnBtnInIndexData.InvokeAsync();

                    await JS.InvokeVoidAsync("PopUpSuccess");
                }
                else
                {

                    // Here DeleteStop and GlobalItem share one message, and a verified or
                    // activated entry gets its own text.
                    var datam = await JsonSerializer.DeserializeAsync<Response>(stream, new JsonSerializerOptions
                    {
                        DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                        PropertyNameCaseInsensitive = true
                    });

                    if (datam?.Message == "VerifedItem")
                    {
                        await JS.InvokeVoidAsync("ErrorMessage", "This Entry is Verified or Activated!");
                    }
                    else if (datam?.Message == "NotFound")
                    {
                        await JS.InvokeVoidAsync("ErrorMessage", "This Entry Can't be Founded!");
                    }
                    else if (datam?.Message == "DeleteStop" || datam?.Message == "GlobalItem")
                    {
                        await JS.InvokeVoidAsync("ErrorMessage", "Sytem Entry, Can't be Del !");
                    }
                    else
                    {
                        await JS.InvokeVoidAsync("PopUpError");
                    }

                }

            }
            catch (Exception ex)
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }

        /// <summary>
        /// Restores a single record by Id from the Recycle Bin. Shows a confirmation dialog first.
        /// </summary>
        async Task RevertSingle(string compId, string Id)
        {

            try
            {
                // The confirmation dialog, the GET call and the error parsing all run inside the
                // try, and only NotFound gets a specific message.
                var isConfirmed = await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To Revert This Entry!");

                if (isConfirmed == false)
                {
                    return;
                }

                HttpResponseMessage response = await (await ApiFactory.CreateClient(GetApiName(ClassName))).GetAsync($"InvRetail/RevertSingle/{Id}/{compId}");
                var stream = await response.Content.ReadAsStreamAsync();

                if (response.IsSuccessStatusCode)
                {

                    await OnBtnInIndexData.InvokeAsync();

                    await JS.InvokeVoidAsync("PopUpSuccess");
                }
                else
                {

                    var datam = await JsonSerializer.DeserializeAsync<Response>(stream, new JsonSerializerOptions
                    {
                        DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                        PropertyNameCaseInsensitive = true
                    });

                    if (datam?.Message == "NotFound")
                    {
                        await JS.InvokeVoidAsync("ErrorMessage", "This Entry Can't be Founded!");
                    }
                    else
                    {
                        await JS.InvokeVoidAsync("PopUpError");
                    }

                }

            }
            catch (Exception ex)
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }

        #endregion


        /// <summary>
        /// Read only by BuildRenderTree to decide between the GenericDetail component and the
        /// loading heading.
        /// </summary>
        private TModel DetailModel;
        /// <summary>
        /// Written during rendering of the DeletedOn and DeletedBy headers: "Deleted" in the
        /// recycle bin, "Reverted" otherwise.
        /// </summary>
        public string deleteORrevert;
        /// <summary>
        /// Set by PaginationPageNo and used when the table form is submitted; it starts at page 1.
        /// </summary>
        private int pagenoselect = 1;
        /// <summary>
        /// Set by PaginationPageNo and by rendering when an option matches PageRecordSize. Both
        /// table searches use it, and it starts at 25.
        /// </summary>
        private int pagesize = 25;

        /// <summary>
        /// Used in the index and edit routes and to sync the sidebar module; an empty value skips
        /// that sync.
        /// </summary>
        [Parameter]
        public string AppModuleId { get; set; } = string.Empty;

        /// <summary>
        /// Holds the text of each header search input, keyed by property name. Rendering seeds it,
        /// input changes update it, and SearchTableWiseData reads it.
        /// </summary>
        private Dictionary<string, string> SearchValues = new Dictionary<string, string>();

        // Helper to build paging model for Blazor
        private readonly BuildPagingModelForBlazorHelper _pagingHelper = new();

        // Service holding the user's starred entries; reloaded after a star/unstar action.
        [Inject] private CalteMex.Services.UserClippedDataService ClippedDataState { get; set; }

        // Service that increments whenever an all-CSV export completes.
        [Inject] private CalteMex.Services.UserCsvStateService CsvState { get; set; }



    }
}
