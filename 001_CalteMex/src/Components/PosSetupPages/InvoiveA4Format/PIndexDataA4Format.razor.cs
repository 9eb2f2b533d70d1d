/*
 * Renders a reflection-driven index grid for any model type TModel. It shows a toolbar with the
 * record count, CSV downloads, active-search chips, page links and a page-size picker, then a
 * table whose columns and per-column search inputs come from TModel's public properties, then a
 * popup for one record's details. The component does not load the grid's rows itself: paging and
 * page-size changes go to the parent as a CsPaging through PaginationPgNo, and searches go as
 * TableSearchArgs through TableSearch. Row and bulk actions call the API and then raise
 * OnBtnInIndexData so the parent can reload. Search text lives in SearchValues, which rendering
 * seeds and the header inputs update, while the pagesize and pagenoselect fields carry the last
 * paging state into form submission.
 */
using Microsoft.AspNetCore.Components;
using System.Text.Json;
using CalteMex.Services;
using Microsoft.AspNetCore.Authorization;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json.Serialization;
using PelmeNia.ModelValidation;
using CalteMex.Components.SearchData;
using PelmeNia.Pagination;
using CalteMex.Components.Base;
using PelmeNia.ImagesMethods;
using PelmeNia.APIDataTransfer;
using CalteMex.Components.GenericPages;
using PelmeNia.OtherMethods;

namespace CalteMex.Components.PosSetupPages.InvoiveA4Format
{
    /// <summary>
    /// TModel is both the row type of Model.Data1 and, through reflection, the source of column
    /// names, row ids, status flags and the search object. SearchTableWiseData builds that object
    /// with Activator.CreateInstance&lt;TModel&gt;, so a type without a public parameterless
    /// constructor makes searching throw MissingMethodException.
    /// </summary>
    public class PIndexDataA4Format<TModel> : BasePage
    {
        /// <summary>
        /// Class lists shared by the search chips, the header and row action links and the row
        /// checkbox wrappers. The header and row button lists hold the same classes in a different
        /// order. SortFilterMarkup is added as-is to every search header cell, and its two icons
        /// carry no Blazor handler.
        /// </summary>
        private const string SearchChipClass = "BrRs21 PgTpBm3 PgLtRt5 FtSe16 FtWt400 Br2 CrBrTt CrBdTe80Lt CrBk BxSwFgCrGy MnRt5 DyIeFx WeSeNoWp HrTmSeo94";
        private const string HeadBtnClass = "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8";
        private const string RowBtnClass = "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 MnRt8 ToolTipButton PnRe HrTmSeo94";
        private const string CheckboxSpanClass = "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp3 Mm:PgTp4 PgLtRt2 Mm:PgLtRt5 BxSwCrGy FtSe14 Mm:FtSe17 MnRt8 MnLt5 HrTmSeo94";
        private const string SortFilterMarkup = "<div><i class=\"sortButton CrurPr CT-FilterAlpha CrBdTe80Lt BrRs4 Pg3 FtSe15 BxSwCrGy HrTmSeo94 MnTpBm1 MnRt0 MnLt4\"></i>\r\n<i class=\"filterButton CrurPr CT-FilterDots CrBdTe80Lt BrRs4 Pg3 FtSe15 BxSwCrGy HrTmSeo94 MnTpBm1 MnRt0 MnLt4\"></i></div>";

        /// <summary>
        /// Reloaded for the current user after a star or unstar succeeds, so anything reading this
        /// service sees the new clip state; CsvState below is incremented once an all-data CSV
        /// download has started.
        /// </summary>
        [Inject]
        private UserClippedDataService ClippedDataState { get; set; }
        [Inject]
        private UserCsvStateService CsvState { get; set; }
        /// <summary>
        /// When true the grid lists removed rows. Row and bulk actions switch to delete and revert,
        /// the Deleted Data chip appears, the all-data download is hidden, and the DeletedOn and
        /// DeletedBy columns are labelled Deleted instead of Reverted.
        /// </summary>
        [Parameter]
        public bool IsDeletedList { get; set; }
        /// <summary>
        /// The model type's short name, used as the API controller segment and in page routes; for
        /// a type named Item, the detail call becomes Item/Details/{Id}/{compId}.
        /// </summary>
        private string ClassName => typeof(TModel).Name;
        /// <summary>
        /// Forwarded unchanged to the GenericDetail component shown inside the detail popup.
        /// </summary>
        [Parameter]
        public EventCallback OnBtnInDetail { get; set; }

        /// <summary>
        /// Raised after every successful single or bulk action (star, verify, active, delete,
        /// revert) so the parent can reload the current page.
        /// </summary>
        [Parameter]
        public EventCallback OnBtnInIndexData { get; set; }
        /// <summary>
        /// Paging1 drives the toolbar, the pager and the page-size picker; Data1 supplies the table
        /// rows and also serves as the EditForm model.
        /// </summary>
        [Parameter]
        public GenericPagingViewModel1<TModel> Model { get; set; } = new();
        /// <summary>
        /// Invoked by OnResetClicked only after it has switched the search type to AllList, and
        /// only when a handler is bound.
        /// </summary>
        [Parameter]
        public EventCallback ResetSearch { get; set; }

        /// <summary>
        /// Receives the typed search object built by SearchTableWiseData together with page number,
        /// page size and list mode; PaginationPgNo below receives a CsPaging with page size, page
        /// number and search type.
        /// </summary>
        [Parameter]
        public EventCallback<TableSearchArgs> TableSearch { get; set; }
        [Parameter]
        public EventCallback<CsPaging> PaginationPgNo { get; set; }
        public object PagedResult { get; set; }

        /// <summary>
        /// Record shown in the detail popup; null until LoadDetail first succeeds, and while null
        /// the popup body shows Loading.... It keeps the last loaded record, so opening another row
        /// replaces it only once that row's request succeeds.
        /// </summary>
        private TModel DetailModel;
        /// <summary>
        /// Set during each render of the header, to Deleted or Reverted, and used to label the
        /// DeletedOn and DeletedBy columns and to name their search inputs.
        /// </summary>
        public string deleteORrevert;

        /// <summary>
        /// True for users in any of the DataExtract, Owner or Administrator roles. It gates both
        /// CSV download buttons; the all-data button also requires IsDeletedList to be false.
        /// </summary>
        private bool CanExtractData =>
            AuthContext.IsInRole("DataExtract") || AuthContext.IsInRole("Owner") || AuthContext.IsInRole("Administrator");

        /// <summary>
        /// Builds the payload stored in each button's ot attribute: a JSON object with the given
        /// text under Tt plus fixed Pn, Cr, CrBd, An and Fixed entries. The text is concatenated as
        /// it is, and every caller here passes a fixed label.
        /// </summary>
        private static string ToolTip(string text) =>
            "{\"Tt\":\"" + text + "\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}";

        /// <summary>
        /// Builds the page by hand in three parts: the toolbar, the table inside an EditForm, then
        /// the detail popup. Sequence numbers are literals that rise within this method, and each
        /// helper wraps its output in OpenRegion so it can restart its own numbering at 0 without
        /// clashing. When editing, keep every number unique in its scope and unchanged between
        /// renders, since Blazor's diff matches old and new nodes by these numbers.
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
            // Total record count across all pages, taken from Paging1.NetRecords; the anchor
            // around it has no click handler.
            builder.AddContent(17, Model.Paging1.NetRecords);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Download all data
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
                // AllDownloadCsv runs in the component through a Blazor callback, unlike the
                // current-page button further down, whose onclick is a plain script string.
                builder.AddAttribute(26, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AllDownloadCsv));
                builder.AddMarkupContent(27, "<i class=\"CT-ExcelDownloadLine PgTpBm6 PgLtRt8 FtSe18\"></i>");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            // Active search chips
            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "DyIeBk");
            if (IsDeletedList)
            {
                // The Deleted Data chip reloads the plain index, while the three search chips
                // reset the search instead. CurrentSearchType holds a single value, so at most one
                // search chip shows, possibly next to the Deleted Data chip.
                RenderSearchChip(builder, 30, "Deleted Data", EventCallback.Factory.Create<MouseEventArgs>(this, NavigateToIndex));
            }
            if (Model.Paging1.CurrentSearchType == "DateList")
            {
                RenderSearchChip(builder, 31, "Date Search", EventCallback.Factory.Create<MouseEventArgs>(this, OnResetClicked));
            }
            if (Model.Paging1.CurrentSearchType == "TableList")
            {
                RenderSearchChip(builder, 32, "Table Search", EventCallback.Factory.Create<MouseEventArgs>(this, OnResetClicked));
            }
            if (Model.Paging1.CurrentSearchType == "FilterList")
            {
                RenderSearchChip(builder, 33, "Filter Search", EventCallback.Factory.Create<MouseEventArgs>(this, OnResetClicked));
            }
            builder.CloseElement();

            // Page links
            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "FxGw1 DyFx FxJyCtFxEd");
            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "DyIeBk");
            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "LtSeNe DyFx Mn0 Pg0");
            // Previous and next go to the selected page minus or plus one, and the numbered links
            // run from PageStartNumber for PageSelectButtonCount pages. With start 6, count 5 and
            // page 8 selected, links 6 to 10 render and only link 8 gets the active class.
            if (Model.Paging1.ShowPagePreviousLink)
            {
                RenderPageLink(builder, 40, Model.Paging1.PageNumberSelected - 1, "PgTp5 PgLtRt10 FtSe18 FtWt400", false, "<i class=\"CT-ArrowLeftCircleSolid\"></i>");
            }
            for (int index = 0; index < Model.Paging1.PageSelectButtonCount; index++)
            {
                // pageno is declared inside the loop body, so each link's click lambda captures
                // its own page number and not the shared loop counter.
                int pageno = Model.Paging1.PageStartNumber + index;
                RenderPageLink(builder, 41, pageno, "PgTpBm3 PgLtRt10 FtSe18 FtWt400", pageno == Model.Paging1.PageNumberSelected, null);
            }
            if (Model.Paging1.ShowPageNextLink)
            {
                RenderPageLink(builder, 42, Model.Paging1.PageNumberSelected + 1, "PgTp5 PgLtRt10 FtSe18 FtWt400", false, "<i class=\"CT-ArrowRightCircleSolid\"></i>");
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Current page download and page size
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
                // A string onclick becomes a DOM handler, so DownloadCsv runs in the browser
                // without a round trip, given the label CurrentControllerName plus -Data and the
                // table id IndexTable.
                builder.AddAttribute(53, "onclick", "DownloadCsv('" + Model.Paging1.CurrentControllerName + "-Data','IndexTable');");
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
            builder.AddAttribute(63, "value", BindConverter.FormatValue(Model.Paging1.PageRecordSize));
            // CreateBinder parses the chosen option to int and calls OnPageSizeChanged;
            // SetUpdatesAttributeName marks value as the attribute the change event updates, so
            // the select keeps showing the bound size after re-renders.
            builder.AddAttribute(64, "onchange", EventCallback.Factory.CreateBinder<int>(this, OnPageSizeChanged, Model.Paging1.PageRecordSize));
            builder.SetUpdatesAttributeName("value");
            // Marks the option equal to PageRecordSize as selected and, as a side effect of
            // rendering, copies it into pagesize, which the form submit and the search button pass
            // on. If no option matches, pagesize keeps its previous value, which starts at 25.
            foreach (var size in Model.Paging1.PageSizeSelectList)
            {
                builder.OpenElement(65, "option");
                if (size == Model.Paging1.PageRecordSize)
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
            // The EditForm wraps the whole table, so the header search inputs, the validator and
            // the summary share one EditContext over Data1. Its id goes through to the form
            // element as TableSearchID, which the Clear Document button resets by that id. A valid
            // submit searches at the current pagesize and pagenoselect, while the search button
            // always starts at page 1.
            builder.OpenComponent<EditForm>(71);
            builder.AddComponentParameter(72, "Model", (object)Model.Data1);
            builder.AddComponentParameter(73, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => SearchTableWiseData(pagesize, pagenoselect, IsDeletedList)));
            builder.AddComponentParameter(74, "id", "TableSearchID");
            // The EditContext argument is ignored; the form's child content is just
            // RenderIndexTable.
            builder.AddComponentParameter(75, "ChildContent", (RenderFragment<EditContext>)(context => new RenderFragment(RenderIndexTable)));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // Detail popup
            builder.OpenElement(76, "div");
            builder.AddAttribute(77, "id", "DetailPopUp2");
            builder.AddAttribute(78, "class", "ModalCT DyNe");
            builder.AddAttribute(79, "style", "z-index:2000000000;");
            builder.AddMarkupContent(80, "<span class=\"CloseBtn FtSe25 FtWt800 CrurPr PnAe CrBdWe CrBrBk BrRs50p BxSwCrGy HrCrBdTe AnCr HrTmRe360Se1o5\" style=\"right:10px; top:10px; height:30px;width:30px;\" onclick=\"CT.CePpById({ id: 'DetailPopUp2',});\"> &times;</span>");
            builder.OpenElement(81, "div");
            builder.AddAttribute(82, "class", "PgTp15 PgBm20");
            builder.AddAttribute(83, "id", "DetailShowDv");
            // GenericDetail is created only once a record is loaded. The DetailPopUp2 div is
            // opened by script in ShowDetailPopup and closed by the span's CT.CePpById call on the
            // same id. Closing leaves DetailModel set.
            if (DetailModel != null)
            {
                builder.OpenComponent<GenericDetail<TModel>>(84);
                builder.AddComponentParameter(85, "DetailModel", DetailModel);
                builder.AddComponentParameter(86, "OnBtnInDetail", EventCallback.Factory.Create(this, OnBtnInDetail));
                builder.CloseComponent();
            }
            else
            {
                builder.AddMarkupContent(87, "<h3>Loading...</h3>");
            }
            builder.CloseElement();
            builder.AddMarkupContent(88, "<div class=\"DyFx FxJyCtFxEd PgTp20 PgBm20\"></div>");
            builder.CloseElement();
        }

        /// <summary>
        /// Renders the validator, the summary and the table: one header row whose first cell holds
        /// the toolbar, then a search cell per visible property, then one body row per item in
        /// Data1. The toolbar cell's z-index of 1000 sits above the header row's 999.
        /// </summary>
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

            // Toolbar header cell
            builder.OpenElement(10, "th");
            builder.AddAttribute(11, "class", "Br1 CrBrTe90Lt Pg5 TtAnLt");
            builder.AddAttribute(12, "style", "z-index:1000;");
            builder.AddAttribute(13, "data-label", "OuterHeading");
            builder.AddMarkupContent(14, "<span class=\"headerTitle DyNe\">OuterHeading</span>");
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "Pg5 TtAnLt FtWt600 DyFx FxDnCn FxJyCtFxEd");
            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp");
            // The select-all checkbox is driven by the StAllCheckBox script over IndexTable, not
            // by SelectAllRows, so checked state is not held in component fields; bulk actions get
            // their ids by calling getSelectedRows.
            builder.AddMarkupContent(19, "<span class=\"CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp3 Mm:PgTp4 PgLtRt2 Mm:PgLtRt5 BxSwCrGy FtSe14 Mm:FtSe17 HrTmSeo94 MnRt10\"><input type=\"checkbox\" id=\"SelectAllCheckbox\" onclick=\"StAllCheckBox('SelectAllCheckbox','IndexTable')\"></span>");
            // Outside the deleted list the bulk actions are edit and temporary delete; inside it
            // they are delete and revert through DeleteSelected and RevertSelected. Every handler
            // receives comp.Id as its company id.
            if (!IsDeletedList)
            {
                RenderActionLink(builder, 20, "BulkEditBtn", "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 MnRt8 ToolTipButton PnRe HrTmSeo94 VwOyDp", "Edit Bulk Entries", EventCallback.Factory.Create<MouseEventArgs>(this, EditBulk), "CT-EditFileLine");
                RenderActionLink(builder, 21, "BulkDeleteBtnTemp", HeadBtnClass, "Delete Bulk Entries", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteTempBulk(comp.Id)), "CT-DeletePageSolid");
            }
            if (IsDeletedList)
            {
                RenderActionLink(builder, 22, "BulkDeleteBtn", HeadBtnClass, "Delete Bulk Entries", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteBulk(comp.Id)), "CT-DeletePageSolid");
                RenderActionLink(builder, 23, "BulkRevertBtn", HeadBtnClass, "Revert Bulk Entries", EventCallback.Factory.Create<MouseEventArgs>(this, () => RevertBulk(comp.Id)), "CT-CommentLeftSolid");
            }
            RenderActionLink(builder, 24, "RefreshIndexBtn", HeadBtnClass, "Reset", EventCallback.Factory.Create<MouseEventArgs>(this, NavigateToIndex), "CT-RefreshArrowLine");
            builder.CloseElement();

            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp");
            // Clear Document calls FormReset on the form id in the browser and has no Blazor
            // handler.
            builder.AddMarkupContent(27, "<a id=\"ClearDocumentBtn\" class=\"CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt12\" ot='" + ToolTip("Clear Document") + "' onclick=\"FormReset('TableSearchID');\"><i class=\"CT-ClearDocument\"></i></a>");
            // Searching always starts from page 1 at the current pagesize, because new filters may
            // give fewer pages than the page now shown.
            RenderActionLink(builder, 28, "SearchRightSolidBtn", HeadBtnClass, "Search Entries", EventCallback.Factory.Create<MouseEventArgs>(this, () => SearchTableWiseData(pagesize, 1, IsDeletedList)), "CT-SearchRightSolid");
            if (!IsDeletedList)
            {
                // Show More toggles elements through ShowIndexMoreBtns. The active and inactive
                // links that follow start with display:none and change only through that script.
                builder.AddMarkupContent(29, "<a id=\"ShowMoreBtn\" class=\"" + HeadBtnClass + "\" ot='" + ToolTip("Click to See More Options") + "' onclick=\"ShowIndexMoreBtns()\"><i class=\"CT-ArrowDownCircleSolid\"></i></a>");
                RenderActionLink(builder, 30, "BulkActiveBtn", "ShowMoreBtnDv " + HeadBtnClass, "Active Bulk Entries", EventCallback.Factory.Create<MouseEventArgs>(this, () => VerifyUnverifyActiveInactiveBulk(comp.Id, "active")), "CT-BulbOn", true);
                RenderActionLink(builder, 31, "BulkInactiveBtn", "ShowMoreBtnDv " + HeadBtnClass, "Inactive Bulk Entries", EventCallback.Factory.Create<MouseEventArgs>(this, () => VerifyUnverifyActiveInactiveBulk(comp.Id, "inactive")), "CT-BulbOff", true);
            }
            builder.CloseElement();

            // Second and third toolbar rows, both starting with display:none: verify, unverify,
            // star and unstar for the checked rows, plus a Hide More link. Star and unstar pass an
            // empty id and name, so StarUnstarAction collects the checked rows itself.
            if (!IsDeletedList)
            {
                builder.OpenElement(32, "div");
                builder.AddAttribute(33, "style", "display:none;");
                builder.AddAttribute(34, "class", "ShowMoreBtnOrDv DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp");
                RenderActionLink(builder, 35, "BulkVerifyBtn", "ShowMoreBtnDv CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt12", "Verify Bulk Entries", EventCallback.Factory.Create<MouseEventArgs>(this, () => VerifyUnverifyActiveInactiveBulk(comp.Id, "verify")), "CT-VerifySolid", true);
                RenderActionLink(builder, 36, "BulkUnverifyBtn", "ShowMoreBtnDv " + HeadBtnClass, "Unverify Bulk Entries", EventCallback.Factory.Create<MouseEventArgs>(this, () => VerifyUnverifyActiveInactiveBulk(comp.Id, "unverify")), "CT-VerifyNotSolid", true);
                RenderActionLink(builder, 37, "BulkStartBtn", "ShowMoreBtnDv " + HeadBtnClass, "Star Mark Bulk Entries", EventCallback.Factory.Create<MouseEventArgs>(this, () => StarUnstarAction("star", "", "", comp.Id)), "CT-StarSolid", true);
                RenderActionLink(builder, 38, "BulkUnstartBtn", "ShowMoreBtnDv " + HeadBtnClass, "Unstar Mark Bulk Entries", EventCallback.Factory.Create<MouseEventArgs>(this, () => StarUnstarAction("unstar", "", "", comp.Id)), "CT-UnstarSolid", true);
                builder.CloseElement();
                builder.AddMarkupContent(39, "<div style=\"display:none;\" class=\"ShowMoreBtnOrDv DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp\"><a id=\"HideMoreBtn\" style=\"display:none;\" class=\"ShowMoreBtnDv " + HeadBtnClass + "\" ot='" + ToolTip("Click to Hide More Options") + "' onclick=\"ShowIndexMoreBtns()\"><i class=\"CT-ArrowUpCircleSolid\"></i></a></div>");
            }
            builder.CloseElement();
            builder.CloseElement();

            // Search header cells
            foreach (var prop in VisibleProps)
            {
                // Seeds an empty entry for each visible property before RenderHeaderCell reads
                // SearchValues[propName]; without it the indexer would throw KeyNotFoundException
                // on the first render. Existing entries are left alone, so typed search text
                // survives re-renders.
                if (!SearchValues.ContainsKey(prop.Name))
                {
                    SearchValues[prop.Name] = "";
                }
                // DeletedOn and DeletedBy take their labels from the list mode: in the deleted
                // list DeletedOn shows Deleted_On with input id IxDeletedOn, otherwise Reverted_On
                // with IxRevertedOn. Other columns use GetDisplayName and Ix plus the property
                // name, which gives the IxVerifiedOn and IxActivatedOn ids that OnAfterRenderAsync
                // looks for.
                if (prop.Name == "DeletedOn" || prop.Name == "DeletedBy")
                {
                    deleteORrevert = IsDeletedList ? "Deleted" : "Reverted";
                    var suffix = prop.Name == "DeletedOn" ? "On" : "By";
                    RenderHeaderCell(builder, 40, prop.Name, deleteORrevert + "_" + suffix, "Ix" + deleteORrevert + suffix, "FxGw1");
                }
                else
                {
                    RenderHeaderCell(builder, 41, prop.Name, GetDisplayName(prop), "Ix" + prop.Name, "FxGw1 MnRt3");
                }
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(42, "tbody");
            builder.AddAttribute(43, "class", "VrAnTp");
            builder.AddAttribute(44, "id", "CommonData");
            // All rows share sequence 45; the region inside RenderRow keeps each row's inner
            // numbering separate.
            foreach (TModel item in Model.Data1)
            {
                RenderRow(builder, 45, item);
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Reads optional properties by reflection. A missing property or a value that is not a
        /// bool gives null, for example a model without Name leaves nameValue null. The first cell
        /// holds the checkbox and actions, then one cell follows per property in VisibleProps
        /// order, matching the header cells.
        /// </summary>
        private void RenderRow(RenderTreeBuilder builder, int sequence, TModel item)
        {
            string idValue = typeof(TModel).GetProperty("Id")?.GetValue(item)?.ToString();
            string nameValue = typeof(TModel).GetProperty("Name")?.GetValue(item)?.ToString();
            bool? verified = typeof(TModel).GetProperty("VerifiedStatus")?.GetValue(item) as bool?;
            bool? active = typeof(TModel).GetProperty("ActiveStatus")?.GetValue(item) as bool?;
            bool? global = typeof(TModel).GetProperty("GlobalStatus")?.GetValue(item) as bool?;
            bool? selected = typeof(TModel).GetProperty("SelectStatus")?.GetValue(item) as bool?;

            builder.OpenRegion(sequence);
            builder.OpenElement(0, "tr");
            builder.AddAttribute(1, "class", "Wh100p");
            builder.OpenElement(2, "td");
            builder.AddAttribute(3, "class", "Pg10 Br1 CrBrTe90Lt");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "DyFx");
            // Rows in the deleted list get the Selected clip status and only the delete and revert
            // actions, whatever SelectStatus holds.
            if (IsDeletedList)
            {
                RenderRowCheckbox(builder, 6, "Selected", idValue, nameValue);
                RenderActionLink(builder, 7, "DeleteBtn-" + idValue, RowBtnClass, "Delete Entry", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteSingle(comp.Id, idValue)), "CT-DeletePageSolid");
                RenderActionLink(builder, 8, "RevertBtn-" + idValue, RowBtnClass, "Revert Entry", EventCallback.Factory.Create<MouseEventArgs>(this, () => RevertSingle(comp.Id, idValue)), "CT-CommentLeftSolid");
            }
            else
            {
                // SelectStatus picks both the clip status and the star toggle. True shows the
                // filled star, whose click unstars; false or missing shows the outline star, whose
                // click stars.
                if (selected.GetValueOrDefault())
                {
                    RenderRowCheckbox(builder, 9, "Selected", idValue, nameValue);
                    RenderActionLink(builder, 10, "UnstarMarkBtn-" + idValue, RowBtnClass, "Mark Unstar the Entry", EventCallback.Factory.Create<MouseEventArgs>(this, () => StarUnstarAction("unstar", idValue, nameValue, comp.Id)), "CT-StarSolid");
                }
                else
                {
                    RenderRowCheckbox(builder, 11, "UnSelected", idValue, nameValue);
                    RenderActionLink(builder, 12, "StarMarkBtn-" + idValue, RowBtnClass, "Mark Star the Entry", EventCallback.Factory.Create<MouseEventArgs>(this, () => StarUnstarAction("star", idValue, nameValue, comp.Id)), "CT-UnstarSolid");
                }
                RenderActionLink(builder, 13, "DetailBtn-" + idValue, RowBtnClass, "Data Detail", EventCallback.Factory.Create<MouseEventArgs>(this, () => LoadDetail(comp.Id, idValue)), "CT-DetailLine FtWt800");
                // Edit shows only when all three flags are exactly false. A missing property
                // yields null, and null == false is false, so a model lacking any of these flags
                // never gets an edit link; VerifiedStatus false with ActiveStatus true also hides
                // it. The route carries the active module as a query value.
                if (verified == false && active == false && global == false)
                {
                    RenderActionLink(builder, 14, "EditBtn-" + idValue, RowBtnClass, "Edit Data", EventCallback.Factory.Create<MouseEventArgs>(this, () => Nav.NavigateTo($"/edita4format/{ClassName}/{comp.Id}/{idValue}?module={LayoutState.ActiveModule}")), "CT-EditFileLine FtWt800");
                }
            }
            builder.CloseElement();
            builder.CloseElement();

            // DateTime values are formatted with the ListFieldDateFormat pattern when the property
            // has one. Other values, including a DateTime without the attribute, go to AddContent,
            // which renders a null value as empty text.
            foreach (var prop in VisibleProps)
            {
                object value = prop.GetValue(item);
                var dateFormat = prop.GetCustomAttributes(typeof(ListFieldDateFormatAttribute), false).FirstOrDefault() as ListFieldDateFormatAttribute;
                if (dateFormat != null && value is DateTime date)
                {
                    value = date.ToString(dateFormat.Format);
                }
                builder.OpenElement(15, "td");
                builder.AddAttribute(16, "class", "Pg10 Br1 CrBrTe90Lt");
                builder.AddContent(17, value);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders one column heading with the sort and filter icons and a text input bound to
        /// SearchValues[propName]. The binder fires on change, not per keystroke, so
        /// SearchTableWiseData sees text only after the input loses focus or Enter is pressed.
        /// </summary>
        private void RenderHeaderCell(RenderTreeBuilder builder, int sequence, string propName, string title, string inputId, string titleClass)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "th");
            builder.AddAttribute(1, "class", "Br1 CrBrTe90Lt Pg5 TtAnLt");
            builder.AddAttribute(2, "data-label", propName);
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
            builder.AddMarkupContent(12, SortFilterMarkup);
            builder.CloseElement();
            builder.OpenElement(13, "input");
            builder.AddAttribute(14, "class", "inputBox TtBx");
            builder.AddAttribute(15, "type", "text");
            builder.AddAttribute(16, "placeholder", title);
            builder.AddAttribute(17, "id", inputId);
            builder.AddAttribute(18, "autocomplete", "off");
            builder.AddAttribute(19, "value", BindConverter.FormatValue(SearchValues[propName]));
            // The binder lambda captures propName, so each input writes only its own dictionary
            // entry, and the value attribute reads that entry back on every render.
            builder.AddAttribute(20, "onchange", EventCallback.Factory.CreateBinder(this, new Action<string>(value => SearchValues[propName] = value), SearchValues[propName]));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders a row checkbox with the row id in both value and data-id, the row's Name in
        /// name, and a ClipStatus of Selected or UnSelected. No Blazor handler is attached, so
        /// selection stays in the DOM.
        /// </summary>
        private void RenderRowCheckbox(RenderTreeBuilder builder, int sequence, string clipStatus, string idValue, string nameValue)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "class", CheckboxSpanClass);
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
        /// Renders an icon link with an id, a tooltip payload and a Blazor click callback; hidden
        /// adds display:none. The region lets each caller reuse one outer sequence per call site.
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
            builder.AddAttribute(4, "ot", ToolTip(tooltip));
            builder.AddAttribute(5, "onclick", onClick);
            builder.AddMarkupContent(6, "<i class=\"" + iconClass + "\"></i>");
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders a removable chip whose id comes from the current search type, for example
        /// DateList-BnID; clicking runs the supplied callback.
        /// </summary>
        private void RenderSearchChip(RenderTreeBuilder builder, int sequence, string label, EventCallback<MouseEventArgs> onClick)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "type", "button");
            builder.AddAttribute(2, "id", Model.Paging1.CurrentSearchType + "-BnID");
            builder.AddAttribute(3, "class", SearchChipClass);
            builder.AddAttribute(4, "onclick", onClick);
            builder.AddMarkupContent(5, label + " &nbsp;<i class=\"CT-CrossCircelSolid PgTp2\"></i>");
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders one pager cell. iconMarkup replaces the page number text for the previous and
        /// next links, and isActive adds TePgBnAe to mark the current page. Clicking calls GoToPage
        /// with the captured number.
        /// </summary>
        private void RenderPageLink(RenderTreeBuilder builder, int sequence, int pageNo, string linkClass, bool isActive, string iconMarkup)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", isActive ? "Br1 CrBrTe80Lt DyFx Pg0 MnRt3 BrRs5 TePgBn TePgBnAe" : "Br1 CrBrTe80Lt DyFx Pg0 MnRt3 BrRs5 TePgBn");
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
        /// Loads the plain (non-deleted) index for this model and company afresh, which drops every
        /// search and paging state; the same route alone would keep the page and its deleted-list flag.
        /// </summary>
        private void NavigateToIndex()
        {
            Nav.NavigateTo($"/indexa4format/{ClassName}/{comp.Id}?module={LayoutState.ActiveModule}", forceLoad: true);
        }

        /// <summary>
        /// Forwards the current Paging1 settings with only the page number changed, so page size
        /// and search type stay as they are and paging continues within the active search.
        /// </summary>
        private Task GoToPage(int pageNo)
        {
            return PaginationPageNo(Model.Paging1.PaginationDvId, Model.Paging1.NetRecords, Model.Paging1.DataDvId, Model.Paging1.PageRecordSize, pageNo, Model.Paging1.CurrentSearchFormId, Model.Paging1.CurrentSearchType);
        }

        /// <summary>
        /// Stores the new size first so GoToPage sends it, then returns to page 1, because the old
        /// page may no longer exist: 100 records at 25 per page reach page 4, but at 50 per page
        /// there are only 2 pages.
        /// </summary>
        private Task OnPageSizeChanged(int value)
        {
            Model.Paging1.PageRecordSize = value;
            return GoToPage(1);
        }

        async Task OnResetClicked()
        {
            // Clear local search state
            if (Model?.Paging1 != null)
            {
               
                // Setting AllList hides the search chips on the next render even when no
                // ResetSearch handler is bound.
                Model.Paging1.CurrentSearchType = "AllList";
                
            }
            if (ResetSearch.HasDelegate)
                await ResetSearch.InvokeAsync();
        }
    

        
        /// <summary>
        /// The last page number and size sent to the parent, reused by the EditForm submit.
        /// pagesize is also refreshed while the size picker renders. They start at page 1 and 25
        /// rows until paging or rendering sets them.
        /// </summary>
        private int pagenoselect = 1;
        private int pagesize = 25;

        /// <summary>
        /// Shows the loader, records the page state in pagenoselect and pagesize, and sends a
        /// CsPaging with page size, page and search type to PaginationPgNo. This method does not
        /// hide the loader.
        /// </summary>
        async Task PaginationPageNo(string PaginationDvId, int NetRecord, string DataDvId, int PageSize, int PageNoSelected, string CurrentSearchFormId, string CurrentSearchType)
        {
            await JS.InvokeVoidAsync("ShowLoader");
            pagesize = PageSize;
            pagenoselect = PageNoSelected;
            Console.WriteLine("SearchType=" + CurrentSearchType);
            var PagingItems = new CsPaging
            {
                PageRecordSize = PageSize,
                PageNumberSelected = PageNoSelected,
                CurrentSearchType = CurrentSearchType,
            };
            await PaginationPgNo.InvokeAsync(PagingItems);
        }
        /// <summary>
        /// Runs once, after the first render, when the header inputs are in the DOM, and passes
        /// CT.CeCr identical options for the IxVerifiedOn and IxActivatedOn inputs. Those ids exist
        /// only when TModel has visible VerifiedOn and ActivatedOn properties, and inputs that
        /// appear in later renders get no such call.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (!firstRender) return;
            await JS.InvokeVoidAsync("CT.CeCr", new
            {
                id = new { Id = "IxVerifiedOn" },
                crclsed = "CT-ArrowRightCircleSolid",
                crclopen = "CT-ArrowLeftCircleSolid",
                space = new { Space = "70vw", LPr = "250px", PPr = "300px" },
                css = new { DayNum = 365, DayStep = 1 },
                cssclass = "FxCr FtSe10 CrBe",
                attach = new
                {
                    SlSh = "RenderBody",
                }
            });
            await JS.InvokeVoidAsync("CT.CeCr", new
            {
                id = new { Id = "IxActivatedOn" },
                crclsed = "CT-ArrowRightCircleSolid",
                crclopen = "CT-ArrowLeftCircleSolid",
                space = new { Space = "70vw", LPr = "250px", PPr = "300px" },
                css = new { DayNum = 365, DayStep = 1 },
                cssclass = "FxCr FtSe10 CrBe",
                attach = new
                {
                    SlSh = "RenderBody",
                }
            });

        }
        /// <summary>
        /// Opens DetailPopUp2, the div rendered in BuildRenderTree, through CT.CePp with its layout
        /// classes, then hides the loader that LoadDetail showed.
        /// </summary>
        async Task ShowDetailPopup()
        {
            var js = new
            {
                id = "DetailPopUp2",
                popInt = 0,
                css = new
                {
                    cssclass = "ModalCT CrBdWe Pg10 BrRs20 Wh95vw Sl:Wh70vw Mm:Wh60vw Ht95vh PnRe BxSwCrGy Br1 CrBrTe PnRe MnLtAo MnRtAo MnTp20"
                }
            };
            await JS.InvokeVoidAsync("CT.CePp", js);
            await JS.InvokeVoidAsync("HideLoader");
        }
        /// <summary>
        /// Shows the loader, fetches {ClassName}/Details/{Id}/{compId}, and on success deserializes
        /// the body case-insensitively into DetailModel. It re-renders so GenericDetail replaces
        /// Loading..., waits briefly, and only then opens the popup, so the popup shows the new
        /// record. Any thrown exception, such as a network error or malformed JSON, ends in
        /// PopUpError.
        /// </summary>
        private async Task LoadDetail(string compId, string Id)
        {
            try
            {

                await JS.InvokeVoidAsync("ShowLoader");
                var response = await (await ApiFactory.CreateClient(GetApiName(ClassName), false, true)).GetAsync($"{ClassName}/Details/{Id}/{compId}", HttpCompletionOption.ResponseHeadersRead);
                var stream = await response.Content.ReadAsStreamAsync();
                if (response.IsSuccessStatusCode)
                {
                    var deserializedModel = await JsonSerializer.DeserializeAsync<TModel>(stream, new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull, PropertyNameCaseInsensitive = true });
                    DetailModel = deserializedModel;
                    await InvokeAsync(StateHasChanged);
                    // Delay to ensure elements are fully updated
                    await Task.Delay(50);
                    await ShowDetailPopup();
                    StateHasChanged();
                }
                else
                {
                    // The failure body is read as a Response; a body that is not JSON makes
                    // DeserializeAsync throw, and control goes to the catch.
                    var responsemsg = await JsonSerializer.DeserializeAsync<PelmeNia.OtherMethods.Response>(stream, new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull, PropertyNameCaseInsensitive = true });
                    // Messages other than GlobalItem and NotFound show a generic error, and the
                    // loader is then hidden.
                    if (responsemsg?.Message == "GlobalItem")
                    {
                        await JS.InvokeVoidAsync("ErrorMessage", "Sytem Entry, Can't be Changed !");
                    }
                    else if (responsemsg?.Message == "NotFound")
                    {
                        await JS.InvokeVoidAsync("ErrorMessage", "Entry Could not be Found !");
                    }
                    else
                    {
                        await JS.InvokeVoidAsync("PopUpError");
                    }
                    await JS.InvokeVoidAsync("HideLoader");
                }
            }
            catch (Exception)
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }
        // Dynamic binding for search fields
        private Dictionary<string, string> SearchValues = new();
        /// <summary>
        /// Shows the loader, builds a fresh TModel from SearchValues, and hands it to TableSearch
        /// with the page, size and list mode. Only properties that have a SearchValues key, meaning
        /// the visible columns seeded during rendering, are set; all others keep their constructor
        /// defaults.
        /// </summary>
        private async Task SearchTableWiseData(int PageRecordSize, int PageNumberSelected, bool IsDeletedList)
        {
            await JS.InvokeVoidAsync("ShowLoader");
            // Create new instance of the model
            TModel searchModel = Activator.CreateInstance<TModel>();

            // Populate search properties from SearchValues
            var properties = typeof(TModel).GetProperties();
            foreach (var prop in properties)
            {
                if (SearchValues.ContainsKey(prop.Name))
                {
                    var rawValue = SearchValues[prop.Name];
                    // Blank text leaves the property unset: a nullable property is set to null
                    // explicitly, and a non-nullable one keeps its default, so an empty int column
                    // stays 0.
                    if (string.IsNullOrWhiteSpace(rawValue))
                    {
                        if (Nullable.GetUnderlyingType(prop.PropertyType) != null)
                        {
                            prop.SetValue(searchModel, null);
                        }
                        continue;
                    }

                    object convertedValue = null;
                    // Nullable wrappers are stripped so int? converts like int. Text that fails to
                    // parse falls back instead of failing: "abc" gives 0 for an int, 0m for a
                    // decimal and DateTime.MinValue for a DateTime. For bool, "1" and "0" map to
                    // true and false, and other text goes through bool.TryParse or becomes false.
                    // Parsing uses the current culture.
                    var targetType = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;

                    try
                    {
                        if (targetType == typeof(string))
                        {
                            convertedValue = rawValue;
                        }
                        else if (targetType == typeof(int))
                        {
                            convertedValue = int.TryParse(rawValue, out var i) ? i : 0;
                        }
                        else if (targetType == typeof(decimal))
                        {
                            convertedValue = decimal.TryParse(rawValue, out var dec) ? dec : 0m;
                        }
                        else if (targetType == typeof(DateTime))
                        {
                            convertedValue = DateTime.TryParse(rawValue, out var date) ? date : DateTime.MinValue;
                        }
                        else if (targetType == typeof(bool))
                        {
                            // Simple and correct bool conversion
                            if (rawValue == "1")
                                convertedValue = true;
                            else if (rawValue == "0")
                                convertedValue = false;
                            else
                                convertedValue = bool.TryParse(rawValue, out var b) ? b : false;
                        }
                        else
                        {
                            // Any other type receives the raw string. For a non-string property
                            // such as long or an enum, SetValue then throws ArgumentException, the
                            // catch reports it with the property name, and the loop moves on.
                            convertedValue = rawValue;
                        }

                        prop.SetValue(searchModel, convertedValue);
                    }
                    catch (Exception ex)
                    {
                        await JS.InvokeVoidAsync("ErrorMessage", $"Type conversion failed for {prop.Name}: {ex.Message}");
                        continue;
                    }
                }
            }

            // Set CompId (don't trust tampered input)
            var compIdProperty = typeof(TModel).GetProperty("CompId");
            // When TModel has CompId it is overwritten with comp.Id after the loop, so text typed
            // into a CompId column never reaches the search.
            if (compIdProperty != null)
            {
                compIdProperty.SetValue(searchModel, comp.Id);
            }
            await TableSearch.InvokeAsync(new TableSearchArgs
            {
                Model = searchModel,
                PageNumberSelected = PageNumberSelected,
                PageRecordSize = PageRecordSize,
                IsDeletedList = IsDeletedList
            });
        }
        private readonly BuildPagingModelForBlazorHelper _pagingHelper = new();

        

        /// <summary>
        /// Public properties without ListFieldIgnore or ListFieldHidden, recomputed by reflection
        /// on every access. Header cells, row cells and the search seeding all iterate this list,
        /// so columns line up as long as reflection returns the same order each time.
        /// </summary>
        private PropertyInfo[] VisibleProps =>
       typeof(TModel)
           .GetProperties()
           .Where(p =>
               p.GetCustomAttribute<ListFieldIgnoreAttribute>() == null &&
               
               p.GetCustomAttribute<ListFieldHiddenAttribute>() == null
           )
           .ToArray();
          
        
        /// <summary>
        /// Sets IsSelected on every loaded item when TModel has a writable property of that name.
        /// e.Value must hold a bool, or the cast throws InvalidCastException.
        /// </summary>
        private void SelectAllRows(ChangeEventArgs e)
        {
            var isChecked = (bool)e.Value;

            foreach (var item in Model.Data1)
            {
                var prop = typeof(TModel).GetProperty("IsSelected");
                if (prop != null && prop.CanWrite)
                    prop.SetValue(item, isChecked);
            }
        }
        /// <summary>
        /// Asks the browser for the checked row ids and opens the bulk edit page with them as a
        /// comma-joined ids query, for example ids=4,9,12. With nothing checked it returns without
        /// a message.
        /// </summary>
        private async Task EditBulk()
        {
            var selectedRows = await JS.InvokeAsync<List<string>>("getSelectedRows");
            if (selectedRows == null || selectedRows.Count == 0)
                return;

            // Convert list to comma-separated string
            string idsForQuery = string.Join(",", selectedRows);

            // Navigate with query parameter
            Nav.NavigateTo($"/editbulk/{ClassName}/{comp.Id}?ids={idsForQuery}");
        }
        /// <summary>
        /// A non-blank idValue acts on that one row, keyed by id with its name. Otherwise the
        /// checked rows come from getStarUnstarSelectedRows as an id-to-name map, and an empty or
        /// null map shows PopUpError. Starring posts the map with the base URI and controller name
        /// to UserClip/MarkStar; unstarring posts only the ids to UserClip/UnMarkStar.
        /// </summary>
        private async Task StarUnstarAction(string type, string idValue, string name, string compId)
        {
            Dictionary<string, string> id = new Dictionary<string, string>();
            if (!string.IsNullOrWhiteSpace(idValue))
            {
                id.Add(idValue, name ?? string.Empty);
            }
            else
            {
                var SelectedRows = await JS.InvokeAsync<Dictionary<string, string>>("getStarUnstarSelectedRows");
                if (SelectedRows == null || SelectedRows.Count == 0)
                {
                    await JS.InvokeVoidAsync("PopUpError");
                    return;
                }

                Console.WriteLine(SelectedRows.Count);
                id = SelectedRows;
            }
            string url = "No";
            var item = new StarUnstar();
            item.CreatedBy = UserId;
            if (type == "star")
            {
                item.Id = id;
                item.Host = Nav.BaseUri.TrimEnd('/');
                item.ControllerName = ClassName;
                url = "UserClip/MarkStar";
            }
            else
            {
                item.UnStarId = id.Keys.ToList();
                url = "UserClip/UnMarkStar";
            }
            var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            var response = await client.PostAsJsonAsync(url, item);
            // On success the parent reloads first, then the current user's clipped data is
            // reloaded.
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
        /// Maps ActionType to an API action: active and inactive call ActiveInactiveSelected,
        /// deletetemp calls DeleteSelectedTemp, and anything else, such as verify or unverify,
        /// calls VerifyUnverifySelected. ActionType also goes in the query string next to compId.
        /// With nothing checked it returns silently.
        /// </summary>
        private async Task VerifyUnverifyActiveInactiveBulk(string compId, string ActionType)
        {
            var selectedRows = await JS.InvokeAsync<List<string>>("getSelectedRows");
            if (selectedRows == null || selectedRows.Count == 0)
                return;

            // Convert list to comma-separated string
            string idsForQuery = string.Join(",", selectedRows);
            // Joining and splitting on commas yields a new list of the same ids, for example
            // ["4","9"] becomes "4,9" and then ["4","9"] again, and that list is posted as the
            // JSON body.
            List<string> selectedIdList = idsForQuery.Split(',').ToList();
            string actionname = "VerifyUnverifySelected";
            if (ActionType == "active" || ActionType == "inactive")
            {
                actionname = "ActiveInactiveSelected";
            }
            if (ActionType == "deletetemp")
            {
                actionname = "DeleteSelectedTemp";
            }
            // Call API
            var response = await (await ApiFactory.CreateClient(GetApiName(ClassName), false, true)).PostAsJsonAsync($"{ClassName}/{actionname}?compId={compId}&ActionType={ActionType}", selectedIdList);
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
        /// Posts the checked ids to {ClassName}/DeleteSelectedTemp without a confirmation prompt,
        /// unlike DeleteBulk. On failure, the Message from ReadFailureAsync picks the text:
        /// DeleteStop, VerifedItem and NotFound have their own, and anything else shows PopUpError.
        /// </summary>
        private async Task DeleteTempBulk(string compId)
        {

            var selectedRows = await JS.InvokeAsync<List<string>>("getSelectedRows");
            if (selectedRows == null || selectedRows.Count == 0)
                return;

            // Convert list to comma-separated string
            string idsForQuery = string.Join(",", selectedRows);
            List<string> selectedIdList = idsForQuery.Split(',').ToList();
            // Call API
            var response = await (await ApiFactory.CreateClient(GetApiName(ClassName), false, true)).PostAsJsonAsync(ClassName + "/DeleteSelectedTemp?compId=" + compId, selectedIdList);
            // The body stream is taken before the status check because only the failure branch
            // reads it.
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
        /// Exports every record, not just the page shown. It requests
        /// {ClassName}/Index/{comp.Id}/0/0/false, deserializes into GenericPagedResult of
        /// ModelType, uploads ListDataResult as a CSV, then has the browser download it from the
        /// CsvFiles folder and increments CsvState. The notice appears before any request, so it
        /// shows even when the export later fails.
        /// </summary>
        public async Task AllDownloadCsv()
        {
            await JS.InvokeVoidAsync("SuccessMessage", "CSV download started. Click the icon next to the Company Name to re-download within 24 hours.");
          

            var Zone = new CountryTime();
            // The timestamp uses the pattern dd,MMM,yyyy_HH-mm-ss on the time returned for
            // Country, so the file name has commas, underscores and hyphens but no colons or
            // slashes.
            var CsvCreateDT = Convert.ToDateTime(Zone.GetTime(Country)).ToString("dd,MMM,yyyy_HH-mm-ss");
            // --- Fetch all paged rows from API ---
            var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            var response = await client.GetAsync($"{ClassName}/Index/{comp.Id}/{0}/{0}/false");
            if (!response.IsSuccessStatusCode)
            {
                await JS.InvokeVoidAsync("PopUpError");
                return;
            }
            var stream = await response.Content.ReadAsStreamAsync();
            var pagedType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);
            var pagedResult = await System.Text.Json.JsonSerializer.DeserializeAsync(
                stream,
                pagedType,
                new System.Text.Json.JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            // data is dynamic so the list can be passed to GenericUploadAuthFiles whatever
            // ModelType is. The file name joins ClassName, the timestamp, UserName and five GUID
            // characters, so repeated exports by one user within the same second still get
            // distinct names.
            dynamic data = pagedType.GetProperty("ListDataResult")!.GetValue(pagedResult);
            // --- Upload CSV to server ---
            string fileName = ClassName + "_" + CsvCreateDT + "_" + UserName+Guid.NewGuid().ToString().Substring(0,5)+ ".csv";
            var TransferData = new JaltaLia(ApiFactory);
            Task<string> TUploadAuthImages = TransferData.GenericUploadAuthFiles(data, fileName, UserId);
            // Awaiting WhenAll on the single task completes the upload, so reading Result
            // afterwards does not block. Only the exact string Done counts as success.
            await Task.WhenAll(TUploadAuthImages);
            // --- Download from server ---
            string FilePath = string.Empty;
            if (TUploadAuthImages.Result == "Done")
            {
                FilePath = APIImageNFilePath.ImagePath()+ "/Images/CsvFiles/" + fileName;
                await JS.InvokeVoidAsync("downloadFileFromUrl", FilePath);
                // Call to Signal
                CsvState.Increment();
            }
            else
            {
                await JS.InvokeVoidAsync("ErrorMessage", "Error on Downloading Csv File!");
            }

        }
        /// <summary>
        /// Asks for confirmation before reading the selection, so confirming with nothing checked
        /// returns silently. Posts the ids to {ClassName}/DeleteSelected and maps DeleteStop,
        /// VerifedItem and NotFound to their own messages, with PopUpError for anything else.
        /// </summary>
        private async Task DeleteBulk(string compId)
        {

            var confirmed = await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To delete the selected entries!");
            if (!confirmed)
            {

                return;
            }
            var selectedRows = await JS.InvokeAsync<List<string>>("getSelectedRows");
            if (selectedRows == null || selectedRows.Count == 0)
                return;

            // Convert list to comma-separated string
            string idsForQuery = string.Join(",", selectedRows);
            List<string> selectedIdList = idsForQuery.Split(',').ToList();
            // Call API
            var response = await (await ApiFactory.CreateClient(GetApiName(ClassName), false, true)).PostAsJsonAsync(ClassName + "/DeleteSelected?compId=" + compId, selectedIdList);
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
        /// Follows the same confirm, select and post flow as DeleteBulk, against
        /// {ClassName}/RevertSelected; only NotFound gets its own message.
        /// </summary>
        private async Task RevertBulk(string compId)
        {
            var confirmed = await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To Revert the selected entries!");
            if (!confirmed)
            {
                return;
            }
            var selectedRows = await JS.InvokeAsync<List<string>>("getSelectedRows");
            if (selectedRows == null || selectedRows.Count == 0)
                return;

            // Convert list to comma-separated string
            string idsForQuery = string.Join(",", selectedRows);
            List<string> selectedIdList = idsForQuery.Split(',').ToList();
            // Call API
            var response = await (await ApiFactory.CreateClient(GetApiName(ClassName), false, true)).PostAsJsonAsync(ClassName + "/RevertSelected?compId=" + compId, selectedIdList);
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
        /// Confirms, then sends a GET to {ClassName}/DeleteSingle/{Id}/{compId}. The failure texts
        /// differ from the bulk ones: DeleteStop and GlobalItem share the system-entry message. An
        /// exception from the request or from reading a body that is not JSON ends in PopUpError.
        /// </summary>
        private async Task DeleteSingle(string compId, string Id)
        {
            try
            {
                var confirmed = await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To Delete This Entry!");
                if (!confirmed)
                {
                    return;
                }

                var response = await (await ApiFactory.CreateClient(GetApiName(ClassName), false, true)).GetAsync($"{ClassName}/DeleteSingle/{Id}/{compId}");
                var stream = await response.Content.ReadAsStreamAsync();
                if (response.IsSuccessStatusCode)
                {
                    // Call the callback to refresh the data in the parent component
                    await OnBtnInIndexData.InvokeAsync();

                    // Optionally, show a success message
                    await JS.InvokeVoidAsync("PopUpSuccess");
                }
                else
                {
                    var responsemsg = await JsonSerializer.DeserializeAsync<PelmeNia.OtherMethods.Response>(stream, new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull, PropertyNameCaseInsensitive = true });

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
        /// Confirms, then sends a GET to {ClassName}/RevertSingle/{Id}/{compId}. Success reloads
        /// through OnBtnInIndexData, NotFound has its own text, and other failures or exceptions
        /// show PopUpError.
        /// </summary>
        private async Task RevertSingle(string compId, string Id)
        {
            try
            {
                var confirmed = await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To Revert This Entry!");
                if (!confirmed)
                {
                    return;
                }

                var response = await (await ApiFactory.CreateClient(GetApiName(ClassName), false, true)).GetAsync($"{ClassName}/RevertSingle/{Id}/{compId}");
                var stream = await response.Content.ReadAsStreamAsync();
                if (response.IsSuccessStatusCode)
                {
                    // Call the callback to refresh the data in the parent component
                    await OnBtnInIndexData.InvokeAsync();

                    // Optionally, show a success message
                    await JS.InvokeVoidAsync("PopUpSuccess");
                }
                else
                {
                    var responsemsg = await JsonSerializer.DeserializeAsync<PelmeNia.OtherMethods.Response>(stream, new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull, PropertyNameCaseInsensitive = true });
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
