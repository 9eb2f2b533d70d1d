/*
 * Renders a paged, searchable index table for any model type and runs per-row and bulk actions on
 * it, calling a web API over HTTP and calling browser scripts through JS interop. The parent page
 * owns loading: paging, searching, resetting and edit requests go up through event callbacks, and
 * after a data-changing action succeeds the parent is told through OnBtnInIndexData. Columns come
 * from the model's public properties by reflection. The search text typed under each column header
 * is kept in one dictionary, which SearchTableWiseData turns back into a typed model. Rows are
 * chosen in the browser, so bulk actions first ask a script for the selected ids, and one set of
 * markup serves both the normal list and the deleted list, switched by IsDeletedList.
 */
using CalteMex.Components.Base;
using CalteMex.Components.GenericPages;
using CalteMex.Components.SearchData;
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
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace CalteMex.Components.GlobalPosSetup.GlobalItem
{
    /// <summary>
    /// Generic over the row type TModel. The type's name, through ClassName, is both the controller
    /// segment in every request URL and the argument to GetApiName when an HTTP client is created.
    /// </summary>
    public class IndexDataGlobalCP<TModel> : BasePage
    {
        /// <summary>
        /// Paging state (Paging1) and the current page of rows (Data1), supplied by the parent. It
        /// starts as a new instance rather than null, so a render before the parent sets it still
        /// has an object to read.
        /// </summary>
        [Parameter]
        public GenericPagingViewModel1<TModel> Model { get; set; } = new();
        /// <summary>
        /// Switches between the normal list and the deleted list. It decides which toolbar and row
        /// buttons render, withholds the download-all button, relabels the DeletedOn and DeletedBy
        /// columns, and is passed on with every table search.
        /// </summary>
        [Parameter]
        public bool IsDeletedList { get; set; } = false;
        /// <summary>
        /// Reloaded after a successful star or unstar so the user's clipped data follows the
        /// change.
        /// </summary>
        [Inject]
        private UserClippedDataService ClippedDataState { get; set; } = default!;
        /// <summary>
        /// Incremented once for each download-all CSV whose upload reports "Done".
        /// </summary>
        [Inject]
        private UserCsvStateService CsvState { get; set; } = default!;
        /// <summary>
        /// Simple type name without namespace; a TModel named Item gives "Item" and request paths
        /// such as Item/Details/{Id}/{compId}.
        /// </summary>
        private string ClassName => typeof(TModel).Name;
        /// <summary>
        /// Forwarded unchanged to the GenericDetail component inside the detail popup.
        /// </summary>
        [Parameter]
        public EventCallback OnBtnInDetail { get; set; }
        /// <summary>
        /// Raised after each successful star or unstar, bulk status change, delete or revert call,
        /// so the parent can reload the list. It carries no data.
        /// </summary>
        [Parameter]
        public EventCallback OnBtnInIndexData { get; set; }
        /// <summary>
        /// Invoked by OnResetClicked after the local search type has been set back to AllList.
        /// </summary>
        [Parameter]
        public EventCallback ResetSearch { get; set; }
        /// <summary>
        /// Receives the model built from the header search boxes together with page number, page
        /// size and the deleted-list flag. The parent performs the actual query.
        /// </summary>
        [Parameter]
        public EventCallback<TableSearchArgs> TableSearch { get; set; }
        /// <summary>
        /// Receives the requested page number, page size and current search type from
        /// PaginationPageNo.
        /// </summary>
        [Parameter]
        public EventCallback<CsPaging> PaginationPgNo { get; set; }
        public object? PagedResult { get; set; }
        /// <summary>
        /// Receives the row Id when a row's edit button is clicked.
        /// </summary>
        [Parameter]
        public EventCallback<string> LoadEditCPData { get; set; }
        /// <summary>
        /// Last page number requested through PaginationPageNo. The form-submit search reuses it,
        /// while the search button always asks for page 1.
        /// </summary>
        private int pagenoselect = 1;
        /// <summary>
        /// Page size used by searches. PaginationPageNo updates it, and so does rendering, which
        /// copies the select option that matches Paging1.PageRecordSize. If no option matches, it
        /// keeps its previous value, which starts at 25.
        /// </summary>
        private int pagesize = 25;
        /// <summary>
        /// Row shown in the detail popup. It stays null until LoadDetail succeeds, and while it is
        /// null the popup shows a loading heading.
        /// </summary>
        private TModel? DetailModel;
        /// <summary>
        /// Prefix for the DeletedOn and DeletedBy column labels, written during rendering:
        /// "Deleted" on the deleted list and "Reverted" otherwise.
        /// </summary>
        public string? deleteORrevert;
        /// <summary>
        /// Search text keyed by property name, with one entry per visible column. RenderIndexTable
        /// seeds missing keys with an empty string before the header inputs read them, and entries
        /// persist across re-renders, so typed text is kept.
        /// </summary>
        private Dictionary<string, string> SearchValues = new();
        private readonly BuildPagingModelForBlazorHelper _pagingHelper = new();

        /// <summary>
        /// Shared CSS class lists for the search-type badges, the row checkbox wrapper and the sort
        /// and filter icons in each column header.
        /// </summary>
        private const string SearchBadgeClass = "BrRs21 PgTpBm3 PgLtRt5 FtSe16 FtWt400 Br2 CrBrTt CrBdTe80Lt CrBk BxSwFgCrGy MnRt5 DyIeFx WeSeNoWp HrTmSeo94";
        private const string RowCheckboxSpanClass = "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp3 Mm:PgTp4 PgLtRt2 Mm:PgLtRt5 BxSwCrGy FtSe14 Mm:FtSe17 MnRt8 MnLt5 HrTmSeo94";
        private const string SortFilterButtons = "<div><i class=\"sortButton CrurPr CT-FilterAlpha CrBdTe80Lt BrRs4 Pg3 FtSe15 BxSwCrGy HrTmSeo94 MnTpBm1 MnRt0 MnLt4\"></i>\r\n<i class=\"filterButton CrurPr CT-FilterDots CrBdTe80Lt BrRs4 Pg3 FtSe15 BxSwCrGy HrTmSeo94 MnTpBm1 MnRt0 MnLt4\"></i></div>";

        /// <summary>
        /// Builds the settings string put in an element's ot attribute for the tooltip script. Only
        /// the Tt text varies between callers. It is inserted between quotes without escaping, so a
        /// label must not contain a double quote.
        /// </summary>
        private static string ToolTip(string text) =>
            "{\"Tt\":\"" + text + "\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}";

        /// <summary>
        /// True when the user has any one of the DataExtract, Owner or Administrator roles. It
        /// gates both CSV buttons, and the download-all button is also withheld on the deleted
        /// list.
        /// </summary>
        private bool CanExtractData =>
            AuthContext.IsInRole("DataExtract") || AuthContext.IsInRole("Owner") || AuthContext.IsInRole("Administrator");

        /// <summary>
        /// Returns to the plain list of this item's prices in place, on the global item page that
        /// holds it. It serves both the "Deleted Data" badge and the Reset button.
        /// </summary>
        private Task GoToIndex() => OnResetClicked();

        /// <summary>
        /// Requests another page while keeping the current page size and search type, so a date,
        /// table or filter search stays applied while paging. Only the page number changes.
        /// </summary>
        private Task GoToPage(int pageNo)
        {
            return PaginationPageNo(Model.Paging1.PaginationDvId, Model.Paging1.NetRecords, Model.Paging1.DataDvId, Model.Paging1.PageRecordSize, pageNo, Model.Paging1.CurrentSearchFormId, Model.Paging1.CurrentSearchType);
        }

        /// <summary>
        /// Builds the markup by hand: a toolbar row with the record count, CSV buttons, search
        /// badges, pagination and page-size select; then the table inside an EditForm; then the
        /// detail popup. Sequence numbers are fixed literals per code position, which Blazor's
        /// diffing relies on. Elements repeated in loops share a number, and the helper methods
        /// wrap their output in regions so their own numbering restarts at 0.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Read once for rendering. The handlers built below read Model.Paging1 again when they
            // run, so a click sees the values current at that moment.
            var paging = Model.Paging1;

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
            // Total matching records from the paging model, shown beside the database icon.
            builder.AddContent(17, paging.NetRecords);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Download all data as csv
            if (!IsDeletedList && CanExtractData)
            {
                builder.OpenElement(18, "div");
                builder.AddAttribute(19, "class", "DyIeBk VwOyDp");
                builder.OpenElement(20, "div");
                builder.AddAttribute(21, "class", "LtSeNe DyFx Mn0 Pg0 CrurPr");
                builder.OpenElement(22, "div");
                builder.AddAttribute(23, "id", "AllDownloadExcelBtn");
                builder.AddAttribute(24, "class", "Br1 CrBrTe80Lt DyFx Pg0 BrRs5 TePgBn ToolTipButton PnRe");
                builder.AddAttribute(25, "ot", ToolTip("Download All Data in Csv"));
                builder.AddAttribute(26, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AllDownloadCsv));
                builder.AddMarkupContent(27, "<i class=\"CT-ExcelDownloadLine PgTpBm6 PgLtRt8 FtSe18\"></i>");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            // Current search type badges
            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "DyIeBk");
            // At most one of the three search-type badges appears, because they all test the same
            // CurrentSearchType value; the deleted-list badge can appear alongside it. Clicking
            // any badge resets the search through OnResetClicked.
            if (IsDeletedList)
            {
                RenderSearchTypeBadge(builder, 30, "Deleted Data", EventCallback.Factory.Create<MouseEventArgs>(this, GoToIndex));
            }
            if (paging.CurrentSearchType == "DateList")
            {
                RenderSearchTypeBadge(builder, 31, "Date Search", EventCallback.Factory.Create<MouseEventArgs>(this, OnResetClicked));
            }
            if (paging.CurrentSearchType == "TableList")
            {
                RenderSearchTypeBadge(builder, 32, "Table Search", EventCallback.Factory.Create<MouseEventArgs>(this, OnResetClicked));
            }
            if (paging.CurrentSearchType == "FilterList")
            {
                RenderSearchTypeBadge(builder, 33, "Filter Search", EventCallback.Factory.Create<MouseEventArgs>(this, OnResetClicked));
            }
            builder.CloseElement();

            // Pagination
            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "FxGw1 DyFx FxJyCtFxEd");
            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "DyIeBk");
            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "LtSeNe DyFx Mn0 Pg0");
            // Previous and next links step one page from PageNumberSelected. The paging model
            // decides whether each one shows.
            if (paging.ShowPagePreviousLink)
            {
                int previousPage = paging.PageNumberSelected - 1;
                RenderPageButton(builder, 40, "Br1 CrBrTe80Lt DyFx Pg0 MnRt3 BrRs5 TePgBn", "PgTp5 PgLtRt10 FtSe18 FtWt400", previousPage, "<i class=\"CT-ArrowLeftCircleSolid\"></i>");
            }
            // Numbered buttons run from PageStartNumber for PageSelectButtonCount pages. With
            // start 6, count 5 and page 8 selected, buttons 6 to 10 render and button 8 gets the
            // extra TePgBnAe class.
            for (int c = 0; c < paging.PageSelectButtonCount; c++)
            {
                int pageno = paging.PageStartNumber + c;
                var divClass = pageno == paging.PageNumberSelected
                    ? "Br1 CrBrTe80Lt DyFx Pg0 MnRt3 BrRs5 TePgBn TePgBnAe"
                    : "Br1 CrBrTe80Lt DyFx Pg0 MnRt3 BrRs5 TePgBn";
                RenderPageButton(builder, 41, divClass, "PgTpBm3 PgLtRt10 FtSe18 FtWt400", pageno, null);
            }
            if (paging.ShowPageNextLink)
            {
                int nextPage = paging.PageNumberSelected + 1;
                RenderPageButton(builder, 42, "Br1 CrBrTe80Lt DyFx Pg0 MnRt3 BrRs5 TePgBn", "PgTp5 PgLtRt10 FtSe18 FtWt400", nextPage, "<i class=\"CT-ArrowRightCircleSolid\"></i>");
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Current page csv and page size
            builder.OpenElement(43, "div");
            builder.AddAttribute(44, "class", "FxGw1 DyFx FxJyCtFxEd");
            builder.OpenElement(45, "div");
            builder.AddAttribute(46, "class", "DyIeBk MnRt3 VwOyDp");
            if (CanExtractData)
            {
                builder.OpenElement(47, "div");
                builder.AddAttribute(48, "class", "LtSeNe DyFx Mn0 Pg0 CrurPr");
                builder.OpenElement(49, "div");
                builder.AddAttribute(50, "id", "DownloadExcel");
                builder.AddAttribute(51, "class", "Br1 CrBrTe80Lt DyFx Pg0 BrRs5 TePgBn ToolTipButton PnRe");
                builder.AddAttribute(52, "ot", ToolTip("Download Current Page Csv"));
                // Plain string onclick, so the browser runs DownloadCsv directly against the
                // rendered table with id IndexTable, naming the file from CurrentControllerName
                // plus "-Data". No component code runs for this button.
                builder.AddAttribute(53, "onclick", "DownloadCsv('" + paging.CurrentControllerName + "-Data','IndexTable');");
                builder.AddMarkupContent(54, "<i class=\"CT-ExcelSolid PgTpBm6 PgLtRt8 FtSe18\"></i>");
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenElement(55, "div");
            builder.AddAttribute(56, "class", "DyIeBk");
            builder.OpenElement(57, "div");
            builder.AddAttribute(58, "class", "TxBxCnAeCr");
            builder.OpenElement(59, "select");
            builder.AddAttribute(60, "style", "width:max-content;");
            builder.AddAttribute(61, "type", "text");
            builder.AddAttribute(62, "class", "TxBxCnAe CrBrTe80Lt PgTpBm4 PgLtRt3");
            // The select is bound by hand. Its value is formatted from PageRecordSize, and the
            // change binder parses the chosen option to an int, stores it and reloads from page 1,
            // so paging restarts at the first page of the new size.
            builder.AddAttribute(63, "value", BindConverter.FormatValue(paging.PageRecordSize));
            builder.AddAttribute(64, "onchange", EventCallback.Factory.CreateBinder(this, async (int __value) =>
            {
                Model.Paging1.PageRecordSize = __value;
                await GoToPage(1);
            }, paging.PageRecordSize));
            // Tells the renderer that the change event updates the value attribute, keeping its
            // diff in step with what the browser shows.
            builder.SetUpdatesAttributeName("value");
            for (int f = 0; f < paging.PageSizeSelectList.Count(); f++)
            {
                var size = paging.PageSizeSelectList.ElementAt(f);
                builder.OpenElement(65, "option");
                // Rendering has a side effect here: the pagesize field follows the selected
                // option, and the search buttons then use that value.
                if (paging.PageRecordSize == size)
                {
                    pagesize = size;
                    builder.AddAttribute(66, "selected", "selected");
                }
                builder.AddAttribute(67, "value", size);
                builder.AddContent(68, size);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();

            // Data table
            builder.OpenElement(69, "div");
            builder.AddAttribute(70, "class", "OwXAo OwYAo HtMx70vh");
            // Data1 is the form's model. A valid submit runs a table search at the stored page
            // size and page number, not at page 1.
            builder.OpenComponent<EditForm>(71);
            builder.AddComponentParameter(72, "Model", (object)Model.Data1);
            builder.AddComponentParameter(73, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => SearchTableWiseData(pagesize, pagenoselect, IsDeletedList)));
            builder.AddComponentParameter(74, "id", "TableSearchID");
            // The table is rendered as the form's child content, so the header search inputs sit
            // inside the form with id TableSearchID; the Clear Document button resets the form by
            // that id.
            builder.AddAttribute(75, "ChildContent", (RenderFragment<EditContext>)(context => tableBuilder => RenderIndexTable(tableBuilder)));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // Detail popup
            builder.OpenElement(76, "div");
            builder.AddAttribute(77, "id", "DetailPopUp3");
            builder.AddAttribute(78, "class", "ModalCT DyNe");
            builder.AddAttribute(79, "style", "z-index:2000000000;");
            builder.AddMarkupContent(80, "<span class=\"CloseBtn FtSe25 FtWt800 CrurPr PnAe CrBdWe CrBrBk BrRs50p BxSwCrGy HrCrBdTe AnCr HrTmRe360Se1o5\" style=\"right:10px; top:10px; height:30px;width:30px;\" onclick=\"CT.CePpById({ id: 'DetailPopUp3',});\"> &times;</span>");
            builder.OpenElement(81, "div");
            builder.AddAttribute(82, "class", "PgTp15 PgBm20");
            builder.AddAttribute(83, "id", "DetailShowDv");
            // The popup container is opened by ShowDetailPopup through a script after LoadDetail
            // fills DetailModel. Its close button calls CT.CePpById directly in the browser.
            if (DetailModel != null)
            {
                builder.OpenComponent<GenericDetail<TModel>>(84);
                builder.AddComponentParameter(85, "DetailModel", DetailModel);
                builder.AddComponentParameter(86, "OnBtnInDetail", EventCallback.Factory.Create(this, OnBtnInDetail));
                builder.CloseComponent();
            }
            else
            {
                // Shown whenever no detail has loaded, including every render before the first
                // successful LoadDetail.
                builder.AddMarkupContent(87, "<h3>Loading...</h3>");
            }
            builder.CloseElement();
            builder.AddMarkupContent(88, "<div class=\"DyFx FxJyCtFxEd PgTp20 PgBm20\"></div>");
            builder.CloseElement();
        }

        /// <summary>
        /// Renders one removable search badge. Its id comes from the current search type plus
        /// "-BnID", for example "DateList-BnID", not from the label.
        /// </summary>
        private void RenderSearchTypeBadge(RenderTreeBuilder builder, int sequence, string label, EventCallback<MouseEventArgs> onClick)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "type", "button");
            builder.AddAttribute(2, "id", Model.Paging1.CurrentSearchType + "-BnID");
            builder.AddAttribute(3, "class", SearchBadgeClass);
            builder.AddAttribute(4, "onclick", onClick);
            builder.AddMarkupContent(5, label + " &nbsp;<i class=\"CT-CrossCircelSolid PgTp2\"></i>");
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders one pagination button. When iconMarkup is given it replaces the page number as
        /// the link content, which is how the previous and next arrows are drawn. The click closure
        /// captures pageNo, so each button requests its own page.
        /// </summary>
        private void RenderPageButton(RenderTreeBuilder builder, int sequence, string divClass, string linkClass, int pageNo, string? iconMarkup)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", divClass);
            builder.OpenElement(2, "a");
            builder.AddAttribute(3, "class", linkClass);
            builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => GoToPage(pageNo)));
            if (iconMarkup != null)
            {
                builder.AddMarkupContent(5, iconMarkup);
            }
            else
            {
                builder.AddContent(6, pageNo);
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders an icon link with a tooltip and a click handler. Passing hidden adds an inline
        /// display:none; this is used for the buttons grouped behind the "Click to See More
        /// Options" toggle.
        /// </summary>
        private void RenderToolButton(RenderTreeBuilder builder, int sequence, string id, string cssClass, string toolTip, EventCallback<MouseEventArgs> onClick, string iconClass, bool hidden = false)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "a");
            builder.AddAttribute(1, "id", id);
            if (hidden)
            {
                builder.AddAttribute(2, "style", "display:none;");
            }
            builder.AddAttribute(3, "class", cssClass);
            builder.AddAttribute(4, "ot", ToolTip(toolTip));
            builder.AddAttribute(5, "onclick", onClick);
            builder.AddMarkupContent(6, "<i class=\"" + iconClass + "\"></i>");
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Row checkbox carrying the row Id in data-id and value and the row Name in name.
        /// ClipStatus is "Selected" or "UnSelected". The component never reads the checkbox back;
        /// it learns the selection by calling the getSelectedRows and getStarUnstarSelectedRows
        /// scripts.
        /// </summary>
        private void RenderRowCheckbox(RenderTreeBuilder builder, int sequence, string clipStatus, string? idValue, string? nameValue)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "class", RowCheckboxSpanClass);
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
        /// Renders one column header: title, sort and filter icons, and a text box whose value
        /// lives in SearchValues under the property name. Typing only updates the dictionary;
        /// nothing is searched until the search button or a form submit runs SearchTableWiseData.
        /// The caller must seed SearchValues[prop.Name] first, or the indexer read throws
        /// KeyNotFoundException.
        /// </summary>
        private void RenderHeaderCell(RenderTreeBuilder builder, int sequence, PropertyInfo prop, string title, string inputId, string titleDivClass)
        {
            var name = prop.Name;
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "th");
            builder.AddAttribute(1, "class", "Br1 CrBrTe90Lt Pg5 TtAnLt");
            builder.AddAttribute(2, "data-label", name);
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "Pg5 TtAnLt FtWt600 DyFx FxDnCn FxJyCtFxEd");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "DyFx FxJyCtSeBn Pg5 FxAnIsCr");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", titleDivClass);
            builder.OpenElement(9, "span");
            builder.AddAttribute(10, "class", "headerTitle");
            builder.AddContent(11, title);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(12, SortFilterButtons);
            builder.CloseElement();
            builder.OpenElement(13, "input");
            builder.AddAttribute(14, "class", "inputBox TtBx");
            builder.AddAttribute(15, "type", "text");
            builder.AddAttribute(16, "placeholder", title);
            builder.AddAttribute(17, "id", inputId);
            builder.AddAttribute(18, "autocomplete", "off");
            builder.AddAttribute(19, "value", BindConverter.FormatValue(SearchValues[name]));
            // A null from the binder is stored as an empty string, which SearchTableWiseData
            // treats as no filter for that column.
            builder.AddAttribute(20, "onchange", EventCallback.Factory.CreateBinder(this, (string? __value) =>
            {
                SearchValues[name] = __value ?? string.Empty;
            }, SearchValues[name]));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        private void RenderIndexTable(RenderTreeBuilder builder)
        {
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

            // Action heading
            builder.OpenElement(10, "th");
            builder.AddAttribute(11, "class", "Br1 CrBrTe90Lt Pg5 TtAnLt");
            builder.AddAttribute(12, "style", "z-index:1000;");
            builder.AddAttribute(13, "data-label", "OuterHeading");
            builder.AddMarkupContent(14, "<span class=\"headerTitle DyNe\">\r\n OuterHeading\r\n</span>");
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "Pg5 TtAnLt FtWt600 DyFx FxDnCn FxJyCtFxEd");

            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp");
            // The select-all checkbox is plain markup, handled entirely by the StAllCheckBox
            // script on IndexTable.
            builder.AddMarkupContent(19, "<span class=\"CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp3 Mm:PgTp4 PgLtRt2 Mm:PgLtRt5 BxSwCrGy FtSe14 Mm:FtSe17 HrTmSeo94 MnRt10\"><input type=\"checkbox\" id=\"SelectAllCheckbox\" onclick=\"StAllCheckBox('SelectAllCheckbox','IndexTable')\"></span>");
            // The normal-list toolbar has bulk edit and bulk delete through the DeleteSelectedTemp
            // endpoint. The deleted list instead gets bulk delete through DeleteSelected and bulk
            // revert.
            if (!IsDeletedList)
            {
                RenderToolButton(builder, 20, "BulkEditBtn", "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 MnRt8 ToolTipButton PnRe HrTmSeo94 VwOyDp", "Edit Bulk Entries",
                    EventCallback.Factory.Create<MouseEventArgs>(this, EditBulk), "CT-EditFileLine");
                RenderToolButton(builder, 21, "BulkDeleteBtnTemp", "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8 ", "Delete Bulk Entries",
                    EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteTempBulk(comp.Id)), "CT-DeletePageSolid");
            }
            if (IsDeletedList)
            {
                RenderToolButton(builder, 22, "BulkDeleteBtn", "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8 ", "Delete Bulk Entries",
                    EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteBulk(comp.Id)), "CT-DeletePageSolid");
                RenderToolButton(builder, 23, "BulkRevertBtn", "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8 ", "Revert Bulk Entries",
                    EventCallback.Factory.Create<MouseEventArgs>(this, () => RevertBulk(comp.Id)), "CT-CommentLeftSolid");
            }
            // Reset is shown on both lists and returns to the full list through GoToIndex.
            RenderToolButton(builder, 24, "RefreshIndexBtn", "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8 ", "Reset",
                EventCallback.Factory.Create<MouseEventArgs>(this, GoToIndex), "CT-RefreshArrowLine");
            builder.CloseElement();

            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp");
            builder.AddMarkupContent(27, "<a id=\"ClearDocumentBtn\" class=\"CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt12 \" ot='" + ToolTip("Clear Document") + "' onclick=\"FormReset('TableSearchID');\"><i class=\"CT-ClearDocument\"></i></a>");
            // The search button always asks for page 1 at the current page size, unlike the form
            // submit, which keeps the stored page number.
            RenderToolButton(builder, 28, "SearchRightSolidBtn", "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8", "Search Entries",
                EventCallback.Factory.Create<MouseEventArgs>(this, () => SearchTableWiseData(pagesize, 1, IsDeletedList)), "CT-SearchRightSolid");
            if (!IsDeletedList)
            {
                builder.AddMarkupContent(29, "<a id=\"ShowMoreBtn\" class=\"CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8\" ot='" + ToolTip("Click to See More Options") + "' onclick=\"ShowIndexMoreBtns()\"><i class=\"CT-ArrowDownCircleSolid\"></i></a>");
                // All four bulk status buttons share one handler keyed by an action word. Active
                // and inactive go to one endpoint; verify and unverify go to another.
                RenderToolButton(builder, 30, "BulkActiveBtn", "ShowMoreBtnDv CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8 ", "Active Bulk Entries",
                    EventCallback.Factory.Create<MouseEventArgs>(this, () => VerifyUnverifyActiveInactiveBulk(comp.Id, "active")), "CT-BulbOn", hidden: true);
                RenderToolButton(builder, 31, "BulkInactiveBtn", "ShowMoreBtnDv CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8", "Inactive Bulk Entries",
                    EventCallback.Factory.Create<MouseEventArgs>(this, () => VerifyUnverifyActiveInactiveBulk(comp.Id, "inactive")), "CT-BulbOff", hidden: true);
            }
            builder.CloseElement();

            if (!IsDeletedList)
            {
                builder.OpenElement(32, "div");
                builder.AddAttribute(33, "style", "display:none;");
                builder.AddAttribute(34, "class", "ShowMoreBtnOrDv DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp");
                RenderToolButton(builder, 35, "BulkVerifyBtn", "ShowMoreBtnDv CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt12", "Verify Bulk Entries",
                    EventCallback.Factory.Create<MouseEventArgs>(this, () => VerifyUnverifyActiveInactiveBulk(comp.Id, "verify")), "CT-VerifySolid", hidden: true);
                RenderToolButton(builder, 36, "BulkUnverifyBtn", "ShowMoreBtnDv CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8", "Unverify Bulk Entries",
                    EventCallback.Factory.Create<MouseEventArgs>(this, () => VerifyUnverifyActiveInactiveBulk(comp.Id, "unverify")), "CT-VerifyNotSolid", hidden: true);
                // Bulk star and unstar pass an empty id and name, which makes StarUnstarAction
                // collect the selected rows from the browser instead.
                RenderToolButton(builder, 37, "BulkStartBtn", "ShowMoreBtnDv CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8", "Star Mark Bulk Entries",
                    EventCallback.Factory.Create<MouseEventArgs>(this, () => StarUnstarAction("star", "", "", comp.Id)), "CT-StarSolid", hidden: true);
                RenderToolButton(builder, 38, "BulkUnstartBtn", "ShowMoreBtnDv CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8", "Unstar Mark Bulk Entries",
                    EventCallback.Factory.Create<MouseEventArgs>(this, () => StarUnstarAction("unstar", "", "", comp.Id)), "CT-UnstarSolid", hidden: true);
                builder.CloseElement();
                builder.AddMarkupContent(39, "<div style=\"display:none;\" class=\"ShowMoreBtnOrDv DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp\"><a id=\"HideMoreBtn\" style=\"display:none;\" class=\"ShowMoreBtnDv CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8\" ot='" + ToolTip("Click to Hide More Options") + "' onclick=\"ShowIndexMoreBtns()\"><i class=\"CT-ArrowUpCircleSolid\"></i></a></div>");
            }
            builder.CloseElement();
            builder.CloseElement();

            // Column headings with search boxes
            foreach (var prop in VisibleProps)
            {
                // Seeding must happen before RenderHeaderCell reads the dictionary. Text already
                // typed for a column is kept.
                if (!SearchValues.ContainsKey(prop.Name))
                {
                    SearchValues[prop.Name] = "";
                }
                // DeletedOn and DeletedBy are relabelled by list. On the deleted list, DeletedBy
                // shows "Deleted_By" with input id "IxDeletedBy"; on the normal list it shows
                // "Reverted_By" with id "IxRevertedBy".
                if (prop.Name == "DeletedOn" || prop.Name == "DeletedBy")
                {
                    deleteORrevert = IsDeletedList ? "Deleted" : "Reverted";
                    var suffix = prop.Name == "DeletedOn" ? "On" : "By";
                    RenderHeaderCell(builder, 40, prop, deleteORrevert + "_" + suffix, "Ix" + deleteORrevert + suffix, "FxGw1");
                }
                else
                {
                    // Other columns use the display name and an input id of "Ix" plus the property
                    // name. For example, VerifiedOn gets "IxVerifiedOn", one of the two ids that
                    // OnAfterRenderAsync passes to CT.CeCr.
                    RenderHeaderCell(builder, 41, prop, GetDisplayName(prop), "Ix" + prop.Name, "FxGw1 MnRt3");
                }
            }
            builder.CloseElement();
            builder.CloseElement();

            // Rows
            builder.OpenElement(42, "tbody");
            builder.AddAttribute(43, "class", "VrAnTp");
            builder.AddAttribute(44, "id", "CommonData");
            foreach (var item in Model.Data1)
            {
                // Row fields are read by property name through reflection. A missing property
                // yields null, and the as bool? casts also give null when the property is not a
                // bool.
                string? idValue = typeof(TModel).GetProperty("Id")?.GetValue(item)?.ToString();
                string? nameValue = typeof(TModel).GetProperty("Name")?.GetValue(item)?.ToString();
                bool? verifiedStatus = typeof(TModel).GetProperty("VerifiedStatus")?.GetValue(item) as bool?;
                bool? activeStatus = typeof(TModel).GetProperty("ActiveStatus")?.GetValue(item) as bool?;
                bool? globalStatus = typeof(TModel).GetProperty("GlobalStatus")?.GetValue(item) as bool?;
                bool? selectStatus = typeof(TModel).GetProperty("SelectStatus")?.GetValue(item) as bool?;

                builder.OpenElement(45, "tr");
                builder.AddAttribute(46, "class", "Wh100p");
                builder.OpenElement(47, "td");
                builder.AddAttribute(48, "class", "Pg10 Br1 CrBrTe90Lt");
                builder.OpenElement(49, "div");
                builder.AddAttribute(50, "class", "DyFx");
                // Deleted rows always get a "Selected" checkbox plus single delete and revert
                // buttons. Normal rows get star or unstar according to SelectStatus, and edit only
                // when allowed.
                if (IsDeletedList)
                {
                    RenderRowCheckbox(builder, 51, "Selected", idValue, nameValue);
                    RenderToolButton(builder, 52, "DeleteBtn-glitem.Id", "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 MnRt8 ToolTipButton PnRe HrTmSeo94", "Delete Entry",
                        EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteSingle(comp.Id, idValue!)), "CT-DeletePageSolid");
                    RenderToolButton(builder, 53, "RevertBtn-glitem.Id", "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 MnRt8 ToolTipButton PnRe HrTmSeo94", "Revert Entry",
                        EventCallback.Factory.Create<MouseEventArgs>(this, () => RevertSingle(comp.Id, idValue!)), "CT-CommentLeftSolid");
                }
                else
                {
                    // When SelectStatus is true, the checkbox is marked Selected and the button
                    // offered is unstar. False or null offers star instead.
                    if (selectStatus.GetValueOrDefault())
                    {
                        RenderRowCheckbox(builder, 54, "Selected", idValue, nameValue);
                        RenderToolButton(builder, 55, "UnstarMarkBtn-" + idValue, "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17  MnRt8 ToolTipButton PnRe HrTmSeo94", "Mark Unstar the Entry",
                            EventCallback.Factory.Create<MouseEventArgs>(this, () => StarUnstarAction("unstar", idValue!, nameValue!, comp.Id)), "CT-StarSolid");
                    }
                    else
                    {
                        RenderRowCheckbox(builder, 56, "UnSelected", idValue, nameValue);
                        RenderToolButton(builder, 57, "StarMarkBtn-" + idValue, "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17  MnRt8 ToolTipButton PnRe HrTmSeo94", "Mark Star the Entry",
                            EventCallback.Factory.Create<MouseEventArgs>(this, () => StarUnstarAction("star", idValue!, nameValue!, comp.Id)), "CT-UnstarSolid");
                    }
                    // Edit appears only when all three statuses are exactly false; a null, as from
                    // a missing property, hides it. For example, VerifiedStatus false,
                    // ActiveStatus true and GlobalStatus false gives no edit button.
                    if (verifiedStatus == false && activeStatus == false && globalStatus == false)
                    {
                        RenderToolButton(builder, 58, "EditBtn-glitem.Id", "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17  MnRt8 ToolTipButton PnRe HrTmSeo94", "Edit Data",
                            EventCallback.Factory.Create<MouseEventArgs>(this, () => OnEditCP(idValue!)), "CT-EditFileLine FtWt800");
                    }
                }
                builder.CloseElement();
                builder.CloseElement();

                // Cells walk the same VisibleProps list as the headers, so each column lines up
                // with its search box.
                foreach (var prop in VisibleProps)
                {
                    object? value = prop.GetValue(item);
                    var dateFormat = prop.GetCustomAttributes(typeof(ListFieldDateFormatAttribute), false).FirstOrDefault() as ListFieldDateFormatAttribute;
                    // A DateTime? that has a value boxes as DateTime, so nullable dates are
                    // formatted too. A null, or a date without the attribute, goes to AddContent
                    // unchanged and renders in its default string form.
                    if (dateFormat != null && value is DateTime date)
                    {
                        value = date.ToString(dateFormat.Format);
                    }
                    builder.OpenElement(59, "td");
                    builder.AddAttribute(60, "class", "Pg10 Br1 CrBrTe90Lt");
                    builder.AddContent(61, value);
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Clears the search locally first, so the badges disappear on the next render, and then
        /// lets the parent reload. With no ResetSearch handler, only the local search type changes.
        /// </summary>
        private async Task OnResetClicked()
        {
            if (Model?.Paging1 != null)
            {
                Model.Paging1.CurrentSearchType = "AllList";
            }

            if (ResetSearch.HasDelegate)
            {
                await ResetSearch.InvokeAsync();
            }
        }
        /// <summary>
        /// Only PageSize, PageNoSelected and CurrentSearchType reach the parent. Page size and
        /// number are also kept in fields for later searches. This method shows the loader but does
        /// not hide it.
        /// </summary>
        private async Task PaginationPageNo(string PaginationDvId, int NetRecord, string DataDvId, int PageSize, int PageNoSelected, string CurrentSearchFormId, string CurrentSearchType)
        {
            await JS.InvokeVoidAsync("ShowLoader");
            pagesize = PageSize;
            pagenoselect = PageNoSelected;
            Console.WriteLine("SearchType=" + CurrentSearchType);
            var csPaging = new CsPaging
            {
                PageRecordSize = PageSize,
                PageNumberSelected = PageNoSelected,
                CurrentSearchType = CurrentSearchType
            };
            await PaginationPgNo.InvokeAsync(csPaging);
        }
        /// <summary>
        /// Runs once, after the first render, so the header inputs it names are already in the
        /// page. Those inputs exist only when TModel has visible VerifiedOn and ActivatedOn
        /// properties.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (!firstRender)
                return;

            // Both calls send the same options object except for the input id.
            await JS.InvokeVoidAsync("CT.CeCr", new
            {
                Id_DtPr = "IxVerifiedOn",
                Ic_Next_Month = "CT-ArrowRightCircleSolid",
                Ic_Pe_Month = "CT-ArrowLeftCircleSolid",
                Wh_StMe_Po_OuCr = new { Wh = "70vw", St = "250px", Po = "300px" },
                NuMms_CaYr = new { NuMms = 365, CaYr = 1 },
                ClDvInPe = "FxCr FtSe10 CrBe",
                VwRoIdTe = new { DvId = "RenderBody" }
            });

            await JS.InvokeVoidAsync("CT.CeCr", new
            {
                Id_DtPr = "IxActivatedOn",
                Ic_Next_Month = "CT-ArrowRightCircleSolid",
                Ic_Pe_Month = "CT-ArrowLeftCircleSolid",
                Wh_StMe_Po_OuCr = new { Wh = "70vw", St = "250px", Po = "300px" },
                NuMms_CaYr = new { NuMms = 365, CaYr = 1 },
                ClDvInPe = "FxCr FtSe10 CrBe",
                VwRoIdTe = new { DvId = "RenderBody" }
            });
        }
        /// <summary>
        /// Hands the row Id to the parent; loading the edit data happens there.
        /// </summary>
        private async Task OnEditCP(string Id)
        {
            await LoadEditCPData.InvokeAsync(Id);
        }
        /// <summary>
        /// Opens the DetailPopUp3 container through the CT.CePp script with fixed options, then
        /// hides the loader that LoadDetail showed.
        /// </summary>
        private async Task ShowDetailPopup()
        {
            var popUpArgs = new
            {
                DvId = "DetailPopUp3",
                MdNo = 0,
                Cl = "ModalCT CrBdWe Pg10 BrRs20 Wh95vw Sl:Wh70vw Mm:Wh60vw Ht95vh PnRe BxSwCrGy Br1 CrBrTe PnRe MnLtAo MnRtAo MnTp20"
            };

            await JS.InvokeVoidAsync("CT.CePp", popUpArgs);
            await JS.InvokeVoidAsync("HideLoader");
        }
        /// <summary>
        /// Fetches one row and shows it in the popup. It turns on the loader, sends GET
        /// {ClassName}/Details/{Id}/{compId}, and on success deserializes the body
        /// case-insensitively into TModel. ResponseHeadersRead returns before the body is buffered,
        /// so the body is read straight from the stream.
        /// </summary>
        private async Task LoadDetail(string compId, string Id)
        {
            try
            {
                await JS.InvokeVoidAsync("ShowLoader");
                var httpClient = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
                var response = await httpClient.GetAsync($"{ClassName}/Details/{Id}/{compId}", HttpCompletionOption.ResponseHeadersRead);
                var stream = await response.Content.ReadAsStreamAsync();
                if (response.IsSuccessStatusCode)
                {
                    var data = await JsonSerializer.DeserializeAsync<TModel>(stream, new JsonSerializerOptions
                    {
                        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                        PropertyNameCaseInsensitive = true
                    });
                    // Setting DetailModel and re-rendering swaps the Loading heading for the
                    // GenericDetail component. The 50 ms wait sits between that re-render and the
                    // popup script call.
                    DetailModel = data;
                    await InvokeAsync(StateHasChanged);
                    await Task.Delay(50);
                    await ShowDetailPopup();
                    StateHasChanged();
                }
                else
                {
                    // A failure carries a Response with a Message code. GlobalItem and NotFound
                    // get their own texts; any other code only hides the loader.
                    var responsemsg = await JsonSerializer.DeserializeAsync<Response>(stream, new JsonSerializerOptions
                    {
                        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                        PropertyNameCaseInsensitive = true
                    });
                    await JS.InvokeVoidAsync("HideLoader");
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
            catch (Exception)
            {
                // Any exception, including network or JSON errors, ends in the generic error
                // popup.
                await JS.InvokeVoidAsync("PopUpError");
            }
        }
        /// <summary>
        /// Turns the header search text into a TModel instance by reflection and hands it to the
        /// parent. TModel needs a public parameterless constructor for Activator.CreateInstance.
        /// Only properties with a SearchValues entry are touched, which are the visible columns
        /// seeded during rendering; all other properties keep their constructed defaults.
        /// </summary>
        private async Task SearchTableWiseData(int PageRecordSize, int PageNumberSelected, bool IsDeletedList)
        {
            await JS.InvokeVoidAsync("ShowLoader");
            var searchModel = Activator.CreateInstance<TModel>(); // Create new instance of TModel

            foreach (var prop in typeof(TModel).GetProperties())
            {
                if (SearchValues.ContainsKey(prop.Name))
                {
                    string? stringValue = SearchValues[prop.Name];
                    // Blank text means no filter: nullable properties are set to null, and
                    // non-nullable ones keep whatever the constructor gave them.
                    if (string.IsNullOrWhiteSpace(stringValue))
                    {
                        if (Nullable.GetUnderlyingType(prop.PropertyType) != null)
                        {
                            prop.SetValue(searchModel, null); // nullable type
                        }
                        continue;
                    }

                    try
                    {
                        object? convertedValue = null;

                        // Get underlying type for nullable types
                        var targetType = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;

                        // Unparsable numbers and dates fall back to the type's default rather than
                        // failing. For example, "12x" for an int? property becomes 0, and a bad
                        // date becomes DateTime.MinValue.
                        if (targetType == typeof(string))
                        {
                            convertedValue = stringValue;
                        }
                        else if (targetType == typeof(int))
                        {
                            convertedValue = int.TryParse(stringValue, out var intVal) ? intVal : default;
                        }
                        else if (targetType == typeof(decimal))
                        {
                            convertedValue = decimal.TryParse(stringValue, out var decVal) ? decVal : default;
                        }
                        else if (targetType == typeof(DateTime))
                        {
                            convertedValue = DateTime.TryParse(stringValue, out var dtVal) ? dtVal : default;
                        }
                        else if (targetType == typeof(bool))
                        {
                            // Booleans accept "1" and "0" as well as true and false in any letter
                            // case; anything else becomes false.
                            if (stringValue == "1")
                                convertedValue = true;
                            else if (stringValue == "0")
                                convertedValue = false;
                            else
                                convertedValue = bool.TryParse(stringValue, out var boolVal) ? boolVal : default;
                        }
                        else
                        {
                            // Other types receive the raw string. If the property cannot hold a
                            // string, SetValue throws and the catch below reports it; that
                            // property is left unset and the loop moves on.
                            convertedValue = stringValue;
                        }

                        prop.SetValue(searchModel, convertedValue);
                    }
                    catch (Exception ex)
                    {
                        await JS.InvokeVoidAsync("ErrorMessage", $"Type conversion failed for {prop.Name}: {ex.Message}");
                    }
                }
            }
            // ✅ Add CompId if present
            var compIdProp = typeof(TModel).GetProperty("CompId");
            // When the model has a CompId property it is always set from comp.Id, so every search
            // carries that value.
            if (compIdProp != null)
            {
                compIdProp.SetValue(searchModel, comp.Id);
            }
            // The parent receives the model with the page, size and deleted-list flag, as
            // TableSearchArgs.
            await TableSearch.InvokeAsync(new TableSearchArgs { Model = searchModel ,PageNumberSelected = PageNumberSelected , PageRecordSize = PageRecordSize , IsDeletedList = IsDeletedList});
        }
        /// <summary>
        /// Recomputed by reflection on every access. Properties marked ListFieldIgnore or
        /// ListFieldHidden get neither a header nor a cell.
        /// </summary>
        private System.Reflection.PropertyInfo[] VisibleProps => typeof(TModel).GetProperties()
        .Where(p => p.GetCustomAttribute<ListFieldIgnoreAttribute>() == null && p.GetCustomAttribute<ListFieldHiddenAttribute>() == null)
        .ToArray();
        /// <summary>
        /// Copies the checkbox state onto the IsSelected property of every row when TModel has a
        /// writable one. e.Value must be a bool, or the cast throws.
        /// </summary>
        private void SelectAllRows(ChangeEventArgs e)
        {
            bool isChecked = (bool)e.Value;
            foreach (var item in Model.Data1)
            {
                var prop = typeof(TModel).GetProperty("IsSelected");
                if (prop != null && prop.CanWrite)
                {
                    prop.SetValue(item, isChecked);
                }
            }
        }
        /// <summary>
        /// Collects the selected ids from the browser and opens the bulk edit page; with no
        /// selection nothing happens. For example, ids ["7","9"] give
        /// /editbulk/{ClassName}/{comp.Id}?ids=7,9.
        /// </summary>
        private async Task EditBulk()
        {
            var selectedIdList = await JS.InvokeAsync<List<string>>("getSelectedRows");
            if (selectedIdList == null || selectedIdList.Count == 0)
                return;
            var idsCommaSeparated = string.Join(",", selectedIdList);
            Nav.NavigateTo($"/editbulk/{ClassName}/{comp.Id}?ids={idsCommaSeparated}", false);
        }
        /// <summary>
        /// Stars or unstars rows through the UserClip endpoints. With idValue set, only that row is
        /// sent. With it empty, as from the bulk buttons, the id-to-name map of selected rows comes
        /// from the getStarUnstarSelectedRows script, and an empty selection shows an error and
        /// stops.
        /// </summary>
        private async Task StarUnstarAction(string type, string idValue, string name,string compId)
        {
            var idNames = new Dictionary<string, string>();

            if (!string.IsNullOrWhiteSpace(idValue))
            {
                idNames.Add(idValue, name ?? string.Empty);
            }
            else
            {
                var selectedRows = await JS.InvokeAsync<Dictionary<string, string>>("getStarUnstarSelectedRows");
                if (selectedRows == null || selectedRows.Count == 0)
                {
                    await JS.InvokeVoidAsync("PopUpError");
                    return;
                }
                Console.WriteLine(selectedRows.Count);
                idNames = selectedRows;
            }
            var url = "No";
            var starUnstar = new StarUnstar
            {
                CreatedBy = UserId
            };
            // Star sends the id-to-name map, the base URI with its trailing slash removed, and the
            // controller name to MarkStar. Unstar sends only the ids to UnMarkStar.
            if (type == "star")
            {
                starUnstar.Id = idNames;
                starUnstar.Host = Nav.BaseUri.TrimEnd('/');
                starUnstar.ControllerName = ClassName;
                url = $"UserClip/MarkStar";
            }
            else
            {
                starUnstar.UnStarId = idNames.Keys.ToList();
                url = $"UserClip/UnMarkStar";
            }

            // The client comes from ApiFactory for this model's API name, as in every request this
            // component makes.
            var response = await (await ApiFactory.CreateClient(GetApiName(ClassName), false, true)).PostAsJsonAsync(url, starUnstar);

            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();
                await JS.InvokeVoidAsync("PopUpSuccess");
                // After a successful change, the parent reloads first and then the user's
                // clipped-data state is refreshed.
                await ClippedDataState.LoadAsync(AuthContext.UserId);
            }
            else
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }
        /// <summary>
        /// Posts the selected ids to a bulk status endpoint chosen from ActionType: active and
        /// inactive go to ActiveInactiveSelected, deletetemp goes to DeleteSelectedTemp, and any
        /// other word, including verify and unverify, goes to VerifyUnverifySelected. ActionType
        /// also travels in the query string.
        /// </summary>
        private async Task VerifyUnverifyActiveInactiveBulk(string compId, string ActionType)
        {
            var selectedIdList = await JS.InvokeAsync<List<string>>("getSelectedRows");
            if (selectedIdList == null || selectedIdList.Count == 0)
                return;
            var idsCommaSeparated = string.Join(",", selectedIdList);
            // The join and split give back the same list unless an id itself contains a comma. For
            // example, ["3","8"] becomes "3,8" and then ["3","8"] again, but an id "3,8" would
            // come back as two entries.
            var selectedIdListTemp = idsCommaSeparated.Split(',').ToList();

            var actionname = "VerifyUnverifySelected";
            if (ActionType == "active" || ActionType == "inactive")
            {
                actionname = "ActiveInactiveSelected";
            }
            if (ActionType == "deletetemp")
            {
                actionname = "DeleteSelectedTemp";
            }
            var response = await (await ApiFactory.CreateClient(GetApiName(ClassName), false, true)).PostAsJsonAsync($"{ClassName}/{actionname}?compId={compId}&ActionType={ActionType}", selectedIdListTemp);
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
        /// <summary>
        /// Bulk delete from the normal list, posted to DeleteSelectedTemp without a confirmation
        /// prompt. Failure codes DeleteStop, VerifedItem and NotFound get specific messages;
        /// anything else shows the generic error.
        /// </summary>
        private async Task DeleteTempBulk(string compId)
        {
            var selectedIdList = await JS.InvokeAsync<List<string>>("getSelectedRows");
            if (selectedIdList == null || selectedIdList.Count == 0)
                return;
            var idsCommaSeparated = string.Join(",", selectedIdList);
            var selectedIdListTemp = idsCommaSeparated.Split(',').ToList();
            var response = await (await ApiFactory.CreateClient(GetApiName(ClassName), false, true)).PostAsJsonAsync($"{ClassName}/DeleteSelectedTemp?compId={compId}", selectedIdListTemp);
            // The body is read before the status check, so the failure branch can parse the same
            // stream.
            var stream = await response.Content.ReadAsStreamAsync();
            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();
                await JS.InvokeVoidAsync("PopUpSuccess");
            }
            else
            {
                // ReadFailureAsync parses the failure body, and its Message is matched against
                // exact codes below.
                var responsemsg = await ReadFailureAsync(stream);
                if (responsemsg?.Message == "DeleteStop")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry, Can't be Del !");
                }
                else if (responsemsg?.Message == "VerifedItem")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry, Can't be Del ! One of the Reason:- Entry is Active or Verified or System Entry!");
                }
                else if (responsemsg?.Message == "NotFound")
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
        /// Public, unlike the other actions. It tells the user the download started, fetches
        /// {ClassName}/Index/{comp.Id}/0/0/false, uploads the list as a CSV through JaltaLia, and
        /// then asks the browser to download the stored file.
        /// </summary>
        public async Task AllDownloadCsv()
        {
            await JS.InvokeVoidAsync("SuccessMessage", "CSV download started. Click the icon next to the Company Name to re-download within 24 hours.");
            var cT = new CountryTime();
            // Time from CountryTime for Country, formatted as dd,MMM,yyyy_HH-mm-ss for use in the
            // file name.
            var CsvCreateDT = Convert.ToDateTime(cT.GetTime(Country)).ToString("dd,MMM,yyyy_HH-mm-ss");
            // A failed status stops here with the generic error, after the start message has
            // already been shown.
            var response = await (await ApiFactory.CreateClient(GetApiName(ClassName), false, true)).GetAsync($"{ClassName}/Index/{comp.Id}/{0}/{0}/false");
            if (!response.IsSuccessStatusCode)
            {
                await JS.InvokeVoidAsync("PopUpError");
                return;
            }

            var stream = await response.Content.ReadAsStreamAsync();
            // The response type is built at runtime as GenericPagedResult of ModelType, and
            // ListDataResult is read back by reflection as dynamic, so the upload call below is
            // bound at run time.
            var pagedType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);

            // Deserialize full response
            var pagedResponse = await JsonSerializer.DeserializeAsync(stream, pagedType, new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true
            });
            dynamic data = pagedType.GetProperty("ListDataResult")!.GetValue(pagedResponse);
            // The file name is the class name, timestamp, user name and the first five characters
            // of a new Guid, so two downloads in the same second almost always get different
            // names.
            var fileName = ClassName + "_" + CsvCreateDT + "_" + UserName + Guid.NewGuid().ToString().Substring(0, 5) + ".csv";

            var jaltaLia = new JaltaLia(ApiFactory);

            string fullPath = "";

            // WhenAll on a single task is the same as awaiting it. Success is signalled only by
            // the string "Done".
            Task<string> TUploadAuthImages = jaltaLia.GenericUploadAuthFiles(data, fileName, UserId);
            await Task.WhenAll(TUploadAuthImages);
            if (TUploadAuthImages.Result == "Done")
            {
                fullPath = APIImageNFilePath.ImagePath() + "/Images/CsvFiles/" + fileName;
                await JS.InvokeVoidAsync("downloadFileFromUrl", fullPath);//Always Download Auth Data only.
                // The counter moves only after the browser has been asked to download the file.
                CsvState.Increment();
            }
            else
            {
                await JS.InvokeVoidAsync("ErrorMessage", "Error on Downloading Csv File!");
            }
        }
        /// <summary>
        /// Permanent bulk delete from the deleted list. Confirmation comes first; declining or
        /// selecting nothing returns without a request. Otherwise the selected ids are posted to
        /// DeleteSelected, and failure codes map as in DeleteTempBulk.
        /// </summary>
        private async Task DeleteBulk(string compId)
        {
            if (!await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To delete the selected entries!"))
                return;

            var selectedIdList = await JS.InvokeAsync<List<string>>("getSelectedRows");
            if (selectedIdList == null || selectedIdList.Count == 0)
                return;
            var idsCommaSeparated = string.Join(",", selectedIdList);
            var selectedIdListTemp = idsCommaSeparated.Split(',').ToList();
            var response = await (await ApiFactory.CreateClient(GetApiName(ClassName), false, true)).PostAsJsonAsync($"{ClassName}/DeleteSelected?compId={compId}", selectedIdListTemp);
            var stream = await response.Content.ReadAsStreamAsync();
            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();
                await JS.InvokeVoidAsync("PopUpSuccess");
            }
            else
            {
                var responsemsg = await ReadFailureAsync(stream);
                if (responsemsg?.Message == "DeleteStop")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry, Can't be Del !");
                }
                else if (responsemsg?.Message == "VerifedItem")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry, Can't be Del ! One of the Reason:- Entry is Active or Verified or System Entry!");
                }
                else if (responsemsg?.Message == "NotFound")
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
        /// Bulk revert from the deleted list. It follows the same flow as DeleteBulk but posts to
        /// RevertSelected, and only NotFound has its own message.
        /// </summary>
        private async Task RevertBulk(string compId)
        {
            if (!await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To Revert the selected entries!"))
                return;

            var selectedIdList = await JS.InvokeAsync<List<string>>("getSelectedRows");
            if (selectedIdList == null || selectedIdList.Count == 0)
                return;
            var idsCommaSeparated = string.Join(",", selectedIdList);
            var selectedIdListTemp = idsCommaSeparated.Split(',').ToList();
            var response = await (await ApiFactory.CreateClient(GetApiName(ClassName), false, true)).PostAsJsonAsync($"{ClassName}/RevertSelected?compId={compId}", selectedIdListTemp);
            var stream = await response.Content.ReadAsStreamAsync();
            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();
                await JS.InvokeVoidAsync("PopUpSuccess");
            }
            else
            {
                var responsemsg = await ReadFailureAsync(stream);
                if (responsemsg?.Message == "NotFound")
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
        /// Deletes one row of the deleted list by GET to {ClassName}/DeleteSingle/{Id}/{compId}
        /// after confirmation. Unlike the bulk paths, it also maps GlobalItem, treated like
        /// DeleteStop, and wraps everything, the confirmation call included, in a catch that shows
        /// the generic error.
        /// </summary>
        private async Task DeleteSingle(string compId, string Id)
        {
            try
            {

                if (!await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To Delete This Entry!"))
                    return;
                var response = await (await ApiFactory.CreateClient(GetApiName(ClassName), false, true)).GetAsync($"{ClassName}/DeleteSingle/{Id}/{compId}");
                var stream = await response.Content.ReadAsStreamAsync();
                if (response.IsSuccessStatusCode)
                {
                    await OnBtnInIndexData.InvokeAsync();
                    await JS.InvokeVoidAsync("PopUpSuccess");
                }
                else
                {
                    var responsemsg = await JsonSerializer.DeserializeAsync<Response>(stream, new JsonSerializerOptions
                    {
                        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                        PropertyNameCaseInsensitive = true
                    });
                    // Single-row codes get their own wording, different from the bulk messages for
                    // the same codes.
                    if (responsemsg?.Message == "VerifedItem")
                    {
                        await JS.InvokeVoidAsync("ErrorMessage", "This Entry is Verified or Activated!");
                    }
                    else if (responsemsg?.Message == "NotFound")
                    {
                        await JS.InvokeVoidAsync("ErrorMessage", "This Entry Can't be Founded!");
                    }
                    else if (responsemsg?.Message == "DeleteStop" || responsemsg?.Message == "GlobalItem")
                    {
                        await JS.InvokeVoidAsync("ErrorMessage", "Sytem Entry, Can't be Del !");
                    }
                    else
                    {
                        await JS.InvokeVoidAsync("PopUpError");
                    }
                }
            }
            catch (Exception)
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }
        /// <summary>
        /// Reverts one row by GET to {ClassName}/RevertSingle/{Id}/{compId}. It uses the same
        /// confirmation and exception handling as DeleteSingle, but only NotFound is mapped to its
        /// own message.
        /// </summary>
        private async Task RevertSingle(string compId, string Id)
        {
            try
            {
                if (!await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To Revert This Entry!"))
                    return;
                var response = await (await ApiFactory.CreateClient(GetApiName(ClassName), false, true)).GetAsync($"{ClassName}/RevertSingle/{Id}/{compId}");
                var stream = await response.Content.ReadAsStreamAsync();
                if (response.IsSuccessStatusCode)
                {
                    await OnBtnInIndexData.InvokeAsync();
                    await JS.InvokeVoidAsync("PopUpSuccess");
                }
                else
                {
                    var responsemsg = await JsonSerializer.DeserializeAsync<Response>(stream, new JsonSerializerOptions
                    {
                        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                        PropertyNameCaseInsensitive = true
                    });
                    if (responsemsg?.Message == "NotFound")
                    {
                        await JS.InvokeVoidAsync("ErrorMessage", "This Entry Can't be Founded!");
                    }
                    else
                    {
                        await JS.InvokeVoidAsync("PopUpError");
                    }
                }
            }
            catch (Exception)
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }
    }
}
