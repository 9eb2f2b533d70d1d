/*
 * Renders a generic paged index table for any model type through reflection: a toolbar with record
 * count, CSV downloads, active-search chips, a pager and a page-size selector, then a table whose
 * header cells hold search inputs and whose rows carry per-entry action links, plus a hidden
 * detail popup. Paging and searching are handed to the parent through PaginationPgNo, TableSearch
 * and ResetSearch, while star, verify, activate, delete and revert calls post straight to an API
 * client and then invoke OnBtnInIndexData so the parent reloads. Typed search text lives in
 * SearchValues between renders and is converted into a TModel on submit. The fields pagesize and
 * pagenoselect are shared by rendering, paging and searching. Row selection for bulk actions is
 * read back from browser-side JS functions, not from component state.
 */
using CalteMex.Components.Base;
using CalteMex.Components.GenericPages;
using CalteMex.Components.SearchData;
using CalteMex.Services;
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
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using PelmeNia.APIDataTransfer;

namespace CalteMex.Components.PosSetupPages.MemberTypeCustomerMap;

/// <summary>
/// Columns are the public properties of TModel minus those marked ListFieldIgnore or
/// ListFieldHidden; searching calls Activator.CreateInstance&lt;TModel&gt;(), so TModel needs a
/// public parameterless constructor at run time or the search throws.
/// </summary>
public class PIndexDataMrCrMap<TModel> : BasePage
{
    [Parameter]
    public GenericPagingViewModel1<TModel> Model { get; set; } = new GenericPagingViewModel1<TModel>();

    [Parameter]
    public bool IsDeletedList { get; set; }
    /// <summary>
    /// Used as the API controller segment in every request URL and as a route segment in navigation
    /// URLs.
    /// </summary>
    private string ClassName => typeof(TModel).Name;

    [Parameter] public EventCallback OnBtnInDetail { get; set; }
    /// <summary>
    /// Raised after every successful mutation so the parent can refetch the current page.
    /// </summary>
    [Parameter] public EventCallback OnBtnInIndexData { get; set; }
    /// <summary>
    /// Raised by OnResetClicked after the local search type has been set back to "AllList".
    /// </summary>
    [Parameter] public EventCallback ResetSearch { get; set; }
    [Parameter]
    public EventCallback<TableSearchArgs> TableSearch { get; set; }
    [Parameter]
    public EventCallback<CsPaging> PaginationPgNo { get; set; }

    public object PagedResult { get; set; }

    /// <summary>
    /// Keyed by property name; RenderSearchTable adds an empty entry for each visible column before
    /// RenderHeaderCell indexes it, so the indexer there never misses, and typed values survive
    /// re-renders because the dictionary is kept on the instance.
    /// </summary>
    private Dictionary<string, string> SearchValues = new Dictionary<string, string>();
    private readonly BuildPagingModelForBlazorHelper _pagingHelper = new BuildPagingModelForBlazorHelper();

    private const string ChipButtonClass = "BrRs21 PgTpBm3 PgLtRt5 FtSe16 FtWt400 Br2 CrBrTt CrBdTe80Lt CrBk BxSwFgCrGy MnRt5 DyIeFx WeSeNoWp HrTmSeo94";
    private const string PageButtonClass = "Br1 CrBrTe80Lt DyFx Pg0 MnRt3 BrRs5 TePgBn";
    private const string ActionBaseClass = "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17";
    private const string RowCheckboxSpanClass = "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp3 Mm:PgTp4 PgLtRt2 Mm:PgLtRt5 BxSwCrGy FtSe14 Mm:FtSe17 MnRt8 MnLt5 HrTmSeo94";
    /// <summary>
    /// Same markup is injected into every column header; the sortButton and filterButton classes
    /// are the hooks for browser-side behaviour.
    /// </summary>
    private const string SortFilterButtons = "<div><i class=\"sortButton CrurPr CT-FilterAlpha CrBdTe80Lt BrRs4 Pg3 FtSe15 BxSwCrGy HrTmSeo94 MnTpBm1 MnRt0 MnLt4\"></i> <i class=\"filterButton CrurPr CT-FilterDots CrBdTe80Lt BrRs4 Pg3 FtSe15 BxSwCrGy HrTmSeo94 MnTpBm1 MnRt0 MnLt4\"></i></div>";

    /// <summary>
    /// True when the user holds any one of the three roles; gates both the full-data and the
    /// current-page CSV buttons.
    /// </summary>
    private bool CanExtractData => AuthContext.IsInRole("DataExtract") || AuthContext.IsInRole("Owner") || AuthContext.IsInRole("Administrator");

    /// <summary>
    /// Builds the JSON placed in the "ot" attribute by splicing the text in unchanged, for example
    /// ToolTip("Reset") gives {"Tt":"Reset", ...} with the fixed position, colour and animation
    /// keys that follow.
    /// </summary>
    private static string ToolTip(string text) =>
        "{\"Tt\":\"" + text + "\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}";

    /// <summary>
    /// Sequence numbers are fixed literals per call site so the diffing stays stable; conditional
    /// blocks use distinct numbers, and each helper wraps its output in a region so its inner
    /// numbering can restart at 0 while loops reuse one outer number.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Read once per render; every pager, chip and select value below comes from this same
        // object.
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
        // Shows the total record count reported by the paging data, not the number of rows on the
        // current page.
        builder.AddContent(17, paging.NetRecords);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Download of all data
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
            // Runs the server-side export in AllDownloadCsv instead of reading the rendered table.
            builder.AddAttribute(26, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AllDownloadCsv));
            builder.AddMarkupContent(27, "<i class=\"CT-ExcelDownloadLine PgTpBm6 PgLtRt8 FtSe18\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        // Active search chips
        builder.OpenElement(28, "div");
        builder.AddAttribute(29, "class", "DyIeBk");
        // At most one of the three search-type chips can appear because each compares
        // CurrentSearchType for equality; the deleted chip can appear alongside one of them.
        if (IsDeletedList)
        {
            // Clicking the deleted chip leaves the deleted view by navigating back to the normal
            // index route.
            RenderSearchChip(builder, 30, "Deleted Data", EventCallback.Factory.Create<MouseEventArgs>(this, GoToIndex));
        }
        if (paging.CurrentSearchType == "DateList")
        {
            // Search chips clear the search through OnResetClicked rather than navigating.
            RenderSearchChip(builder, 31, "Date Search", EventCallback.Factory.Create<MouseEventArgs>(this, OnResetClicked));
        }
        if (paging.CurrentSearchType == "TableList")
        {
            RenderSearchChip(builder, 32, "Table Search", EventCallback.Factory.Create<MouseEventArgs>(this, OnResetClicked));
        }
        if (paging.CurrentSearchType == "FilterList")
        {
            RenderSearchChip(builder, 33, "Filter Search", EventCallback.Factory.Create<MouseEventArgs>(this, OnResetClicked));
        }
        builder.CloseElement();

        // Pager
        builder.OpenElement(40, "div");
        builder.AddAttribute(41, "class", "FxGw1 DyFx FxJyCtFxEd");
        builder.OpenElement(42, "div");
        builder.AddAttribute(43, "class", "DyIeBk");
        builder.OpenElement(44, "div");
        builder.AddAttribute(45, "class", "LtSeNe DyFx Mn0 Pg0");
        // Example: PageStartNumber 6, PageSelectButtonCount 5 and PageNumberSelected 7 give a
        // previous arrow to page 6, buttons 6 to 10 with 7 highlighted, and a next arrow to page 8
        // when the paging flags allow the arrows.
        if (paging.ShowPagePreviousLink)
        {
            RenderPageLink(builder, 46, false, "PgTp5 PgLtRt10 FtSe18 FtWt400", paging.PageNumberSelected - 1, "CT-ArrowLeftCircleSolid");
        }
        for (int offset = 0; offset < paging.PageSelectButtonCount; offset++)
        {
            // pageNo is declared inside the loop, so each page button's click closure keeps its
            // own page number.
            int pageNo = paging.PageStartNumber + offset;
            // All buttons share sequence 47; the region opened inside RenderPageLink keeps their
            // children distinct for the diff.
            RenderPageLink(builder, 47, pageNo == paging.PageNumberSelected, "PgTpBm3 PgLtRt10 FtSe18 FtWt400", pageNo, null);
        }
        if (paging.ShowPageNextLink)
        {
            RenderPageLink(builder, 48, false, "PgTp5 PgLtRt10 FtSe18 FtWt400", paging.PageNumberSelected + 1, "CT-ArrowRightCircleSolid");
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Current page download and page size
        builder.OpenElement(50, "div");
        builder.AddAttribute(51, "class", "FxGw1 DyFx FxJyCtFxEd");
        builder.OpenElement(52, "div");
        builder.AddAttribute(53, "class", "DyIeBk MnRt3 VwOyDp");
        if (CanExtractData)
        {
            builder.OpenElement(54, "div");
            builder.AddAttribute(55, "class", "LtSeNe DyFx Mn0 Pg0 CrurPr");
            builder.OpenElement(56, "div");
            builder.AddAttribute(57, "id", "DownloadExcel");
            builder.AddAttribute(58, "class", "Br1 CrBrTe80Lt DyFx Pg0 BrRs5 TePgBn ToolTipButton PnRe");
            builder.AddAttribute(59, "ot", ToolTip("Download Current Page Csv"));
            // Plain string handler run in the browser: it exports the rendered IndexTable as it
            // stands, named after the controller with a "-Data" suffix, without any API call.
            builder.AddAttribute(60, "onclick", "DownloadCsv('" + paging.CurrentControllerName + "-Data','IndexTable');");
            builder.AddMarkupContent(61, "<i class=\"CT-ExcelSolid PgTpBm6 PgLtRt8 FtSe18\"></i>");
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.OpenElement(62, "div");
        builder.AddAttribute(63, "class", "DyIeBk");
        builder.OpenElement(64, "div");
        builder.AddAttribute(65, "class", "TxBxCnAeCr");
        builder.OpenElement(66, "select");
        builder.AddAttribute(67, "style", "width:max-content;");
        builder.AddAttribute(68, "type", "text");
        builder.AddAttribute(69, "class", "TxBxCnAe CrBrTe80Lt PgTpBm4 PgLtRt3");
        builder.AddAttribute(70, "value", BindConverter.FormatValue(paging.PageRecordSize));
        // Bound as an int, so a new selection goes to OnPageSizeChanged, which stores the size and
        // reloads page 1.
        builder.AddAttribute(71, "onchange", EventCallback.Factory.CreateBinder<int>(this, OnPageSizeChanged, paging.PageRecordSize));
        builder.SetUpdatesAttributeName("value");
        foreach (var size in paging.PageSizeSelectList)
        {
            builder.OpenElement(72, "option");
            // Besides marking the matching option, this copies the size into pagesize so the
            // search buttons reuse it; if no option equals PageRecordSize, pagesize keeps its
            // previous value, starting at 25.
            if (paging.PageRecordSize == size)
            {
                pagesize = size;
                builder.AddAttribute(73, "selected", "selected");
            }
            builder.AddAttribute(74, "value", size);
            builder.AddContent(75, size);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();

        // Table inside the search form
        builder.OpenElement(80, "div");
        builder.AddAttribute(81, "class", "OwXAo OwYAo HtMx70vh");
        builder.OpenComponent<EditForm>(82);
        builder.AddAttribute(83, "Model", (object)Model.Data1);
        // The lambda reads pagesize and pagenoselect when the form is submitted, not when it is
        // rendered, so pressing Enter in a search input searches on the last page requested by the
        // pager.
        builder.AddAttribute(84, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => SearchTableWiseData(pagesize, pagenoselect, IsDeletedList)));
        builder.AddAttribute(85, "id", "TableSearchID");
        // The EditContext passed in is ignored; the child content is always the full table from
        // RenderSearchTable.
        builder.AddAttribute(86, "ChildContent", (RenderFragment<EditContext>)(context => RenderSearchTable));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        // Detail popup
        builder.OpenElement(90, "div");
        builder.AddAttribute(91, "id", "DetailPopUp2");
        builder.AddAttribute(92, "class", "ModalCT DyNe");
        builder.AddAttribute(93, "style", "z-index:2000000000;");
        builder.AddMarkupContent(94, "<span class=\"CloseBtn FtSe25 FtWt800 CrurPr PnAe CrBdWe CrBrBk BrRs50p BxSwCrGy HrCrBdTe AnCr HrTmRe360Se1o5\" style=\"right:10px; top:10px; height:30px;width:30px;\" onclick=\"CT.CePpById({ id: 'DetailPopUp2',});\"> &times;</span>");
        builder.OpenElement(95, "div");
        builder.AddAttribute(96, "class", "PgTp15 PgBm20");
        builder.AddAttribute(97, "id", "DetailShowDv");
        // DetailModel stays null until the first successful detail load, so the popup body shows a
        // loading heading until then and afterwards holds the most recently loaded entry.
        if (DetailModel != null)
        {
            builder.OpenComponent<GenericDetail<TModel>>(98);
            builder.AddAttribute(99, "DetailModel", DetailModel);
            // Buttons inside the detail view raise this component's OnBtnInDetail to the parent.
            builder.AddAttribute(100, "OnBtnInDetail", EventCallback.Factory.Create(this, OnBtnInDetail));
            builder.CloseComponent();
        }
        else
        {
            builder.AddMarkupContent(101, "<h3>Loading...</h3>");
        }
        builder.CloseElement();
        builder.AddMarkupContent(102, "<div class=\"DyFx FxJyCtFxEd PgTp20 PgBm20\"></div>");
        builder.CloseElement();
    }

    /// <summary>
    /// Renders the validators, the toolbar header cell, one search header cell per visible
    /// property, then one row per item in Model.Data1 with its action cell followed by the property
    /// values in the same VisibleProps order.
    /// </summary>
    private void RenderSearchTable(RenderTreeBuilder builder)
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
        // Select-all is handled entirely in the browser by StAllCheckBox on the IndexTable
        // element; the bulk actions then read the checked rows back through getSelectedRows.
        builder.AddMarkupContent(19, "<span class=\"CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp3 Mm:PgTp4 PgLtRt2 Mm:PgLtRt5 BxSwCrGy FtSe14 Mm:FtSe17 HrTmSeo94 MnRt10\"><input type=\"checkbox\" id=\"SelectAllCheckbox\" onclick=\"StAllCheckBox('SelectAllCheckbox','IndexTable')\"></span>");
        if (!IsDeletedList)
        {
            // In the normal list the bulk delete is the temporary one (DeleteTempBulk), while the
            // deleted list below offers permanent delete and revert.
            RenderActionLink(builder, 20, "BulkEditBtn", null, ActionBaseClass + " MnRt8 ToolTipButton PnRe HrTmSeo94 VwOyDp", "Edit Bulk Entries",
                EventCallback.Factory.Create<MouseEventArgs>(this, EditBulk), "CT-EditFileLine");
            RenderActionLink(builder, 21, "BulkDeleteBtnTemp", null, ActionBaseClass + " ToolTipButton PnRe HrTmSeo94 MnRt8 ", "Delete Bulk Entries",
                EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteTempBulk(comp.Id)), "CT-DeletePageSolid");
        }
        if (IsDeletedList)
        {
            RenderActionLink(builder, 22, "BulkDeleteBtn", null, ActionBaseClass + " ToolTipButton PnRe HrTmSeo94 MnRt8 ", "Delete Bulk Entries",
                EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteBulk(comp.Id)), "CT-DeletePageSolid");
            RenderActionLink(builder, 23, "BulkRevertBtn", null, ActionBaseClass + " ToolTipButton PnRe HrTmSeo94 MnRt8 ", "Revert Bulk Entries",
                EventCallback.Factory.Create<MouseEventArgs>(this, () => RevertBulk(comp.Id)), "CT-CommentLeftSolid");
        }
        // Reset reloads the index route for this class and company, which drops the deleted view
        // and any search.
        RenderActionLink(builder, 24, "RefreshIndexBtn", null, ActionBaseClass + " ToolTipButton PnRe HrTmSeo94 MnRt8 ", "Reset",
            EventCallback.Factory.Create<MouseEventArgs>(this, GoToIndex), "CT-RefreshArrowLine");
        builder.CloseElement();

        builder.OpenElement(25, "div");
        builder.AddAttribute(26, "class", "DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp");
        // Clears the inputs of form TableSearchID in the browser only; SearchValues changes only
        // when an input raises onchange.
        builder.AddMarkupContent(27, "<a id=\"ClearDocumentBtn\" class=\"CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt12 \" ot='{\"Tt\":\"Clear Document\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}' onclick=\"FormReset('TableSearchID');\"><i class=\"CT-ClearDocument\"></i></a>");
        // Unlike submitting the form, this button always asks for page 1 with the current page
        // size.
        RenderActionLink(builder, 28, "SearchRightSolidBtn", null, ActionBaseClass + " ToolTipButton PnRe HrTmSeo94 MnRt8", "Search Entries",
            EventCallback.Factory.Create<MouseEventArgs>(this, () => SearchTableWiseData(pagesize, 1, IsDeletedList)), "CT-SearchRightSolid");
        if (!IsDeletedList)
        {
            // Toggles the hidden ShowMoreBtnDv links and ShowMoreBtnOrDv rows in the browser; they
            // are rendered with display:none so the layout is fixed by the server and only
            // visibility changes.
            builder.AddMarkupContent(29, "<a id=\"ShowMoreBtn\" class=\"CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8\" ot='{\"Tt\":\"Click to See More Options\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}' onclick=\"ShowIndexMoreBtns()\"><i class=\"CT-ArrowDownCircleSolid\"></i></a>");
            RenderActionLink(builder, 30, "BulkActiveBtn", "display:none;", "ShowMoreBtnDv " + ActionBaseClass + " ToolTipButton PnRe HrTmSeo94 MnRt8 ", "Active Bulk Entries",
                EventCallback.Factory.Create<MouseEventArgs>(this, () => VerifyUnverifyActiveInactiveBulk(comp.Id, "active")), "CT-BulbOn");
            RenderActionLink(builder, 31, "BulkInactiveBtn", "display:none;", "ShowMoreBtnDv " + ActionBaseClass + " ToolTipButton PnRe HrTmSeo94 MnRt8", "Inactive Bulk Entries",
                EventCallback.Factory.Create<MouseEventArgs>(this, () => VerifyUnverifyActiveInactiveBulk(comp.Id, "inactive")), "CT-BulbOff");
        }
        builder.CloseElement();

        if (!IsDeletedList)
        {
            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "style", "display:none;");
            builder.AddAttribute(34, "class", "ShowMoreBtnOrDv DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp");
            RenderActionLink(builder, 35, "BulkVerifyBtn", "display:none;", "ShowMoreBtnDv " + ActionBaseClass + " ToolTipButton PnRe HrTmSeo94 MnRt12", "Verify Bulk Entries",
                EventCallback.Factory.Create<MouseEventArgs>(this, () => VerifyUnverifyActiveInactiveBulk(comp.Id, "verify")), "CT-VerifySolid");
            RenderActionLink(builder, 36, "BulkUnverifyBtn", "display:none;", "ShowMoreBtnDv " + ActionBaseClass + " ToolTipButton PnRe HrTmSeo94 MnRt8", "Unverify Bulk Entries",
                EventCallback.Factory.Create<MouseEventArgs>(this, () => VerifyUnverifyActiveInactiveBulk(comp.Id, "unverify")), "CT-VerifyNotSolid");
            // An empty id and name make StarUnstarAction read the checked rows from the browser
            // instead of acting on one entry.
            RenderActionLink(builder, 37, "BulkStartBtn", "display:none;", "ShowMoreBtnDv " + ActionBaseClass + " ToolTipButton PnRe HrTmSeo94 MnRt8", "Star Mark Bulk Entries",
                EventCallback.Factory.Create<MouseEventArgs>(this, () => StarUnstarAction("star", "", "", comp.Id)), "CT-StarSolid");
            RenderActionLink(builder, 38, "BulkUnstartBtn", "display:none;", "ShowMoreBtnDv " + ActionBaseClass + " ToolTipButton PnRe HrTmSeo94 MnRt8", "Unstar Mark Bulk Entries",
                EventCallback.Factory.Create<MouseEventArgs>(this, () => StarUnstarAction("unstar", "", "", comp.Id)), "CT-UnstarSolid");
            builder.CloseElement();
            builder.AddMarkupContent(39, "<div style=\"display:none;\" class=\"ShowMoreBtnOrDv DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp\"><a id=\"HideMoreBtn\" style=\"display:none;\" class=\"ShowMoreBtnDv CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8\" ot='{\"Tt\":\"Click to Hide More Options\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}' onclick=\"ShowIndexMoreBtns()\"><i class=\"CT-ArrowUpCircleSolid\"></i></a></div>");
        }
        builder.CloseElement();
        builder.CloseElement();

        // Column header cells with search inputs
        foreach (var prop in VisibleProps)
        {
            // Creates the entry before RenderHeaderCell reads SearchValues[prop.Name]; existing
            // text is left untouched.
            if (!SearchValues.ContainsKey(prop.Name))
            {
                SearchValues[prop.Name] = "";
            }

            // DeletedOn and DeletedBy are retitled by list, e.g. in the deleted list the title is
            // "Deleted_On" with input id "IxDeletedOn", otherwise "Reverted_On" with
            // "IxRevertedOn"; the shared deleteORrevert field holds whichever word was last used.
            if (prop.Name == "DeletedOn")
            {
                deleteORrevert = IsDeletedList ? "Deleted" : "Reverted";
                RenderHeaderCell(builder, 40, prop, deleteORrevert + "_On", "Ix" + deleteORrevert + "On", "FxGw1");
            }
            else if (prop.Name == "DeletedBy")
            {
                deleteORrevert = IsDeletedList ? "Deleted" : "Reverted";
                RenderHeaderCell(builder, 41, prop, deleteORrevert + "_By", "Ix" + deleteORrevert + "By", "FxGw1");
            }
            else
            {
                // Other columns get their display name and an input id of "Ix" plus the property
                // name, so a property VerifiedOn yields "IxVerifiedOn", the id OnAfterRenderAsync
                // attaches to.
                RenderHeaderCell(builder, 42, prop, GetDisplayName(prop), "Ix" + prop.Name, "FxGw1 MnRt3");
            }
        }
        builder.CloseElement();
        builder.CloseElement();

        // Data rows
        builder.OpenElement(50, "tbody");
        builder.AddAttribute(51, "class", "VrAnTp");
        builder.AddAttribute(52, "id", "CommonData");
        foreach (var item in Model.Data1)
        {
            // Each lookup returns null when TModel lacks the property, and the bool? casts also
            // give null when the property is not a bool, so rows render even for models without
            // these members.
            string idValue = typeof(TModel).GetProperty("Id")?.GetValue(item)?.ToString();
            string nameValue = typeof(TModel).GetProperty("Name")?.GetValue(item)?.ToString();
            bool? verifiedStatus = typeof(TModel).GetProperty("VerifiedStatus")?.GetValue(item) as bool?;
            bool? activeStatus = typeof(TModel).GetProperty("ActiveStatus")?.GetValue(item) as bool?;
            bool? globalStatus = typeof(TModel).GetProperty("GlobalStatus")?.GetValue(item) as bool?;
            bool? selectStatus = typeof(TModel).GetProperty("SelectStatus")?.GetValue(item) as bool?;

            builder.OpenElement(53, "tr");
            builder.AddAttribute(54, "class", "Wh100p");
            builder.OpenElement(55, "td");
            builder.AddAttribute(56, "class", "Pg10 Br1 CrBrTe90Lt");
            builder.OpenElement(57, "div");
            builder.AddAttribute(58, "class", "DyFx");
            // Deleted rows offer only selection, permanent delete and revert for the single entry.
            if (IsDeletedList)
            {
                RenderRowCheckbox(builder, 59, "Selected", idValue, nameValue);
                RenderActionLink(builder, 60, "DeleteBtn-item.Id", null, ActionBaseClass + " MnRt8 ToolTipButton PnRe HrTmSeo94", "Delete Entry",
                    EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteSingle(comp.Id, idValue)), "CT-DeletePageSolid");
                RenderActionLink(builder, 61, "RevertBtn-item.Id", null, ActionBaseClass + " MnRt8 ToolTipButton PnRe HrTmSeo94", "Revert Entry",
                    EventCallback.Factory.Create<MouseEventArgs>(this, () => RevertSingle(comp.Id, idValue)), "CT-CommentLeftSolid");
            }
            else
            {
                // SelectStatus true marks the row as starred: its checkbox is tagged "Selected"
                // and it offers unstar; a false or missing value tags it "UnSelected" and offers
                // star.
                if (selectStatus.GetValueOrDefault())
                {
                    RenderRowCheckbox(builder, 62, "Selected", idValue, nameValue);
                    RenderActionLink(builder, 63, "UnstarMarkBtn-" + idValue, null, ActionBaseClass + "  MnRt8 ToolTipButton PnRe HrTmSeo94", "Mark Unstar the Entry",
                        EventCallback.Factory.Create<MouseEventArgs>(this, () => StarUnstarAction("unstar", idValue, nameValue, comp.Id)), "CT-StarSolid");
                }
                else
                {
                    RenderRowCheckbox(builder, 64, "UnSelected", idValue, nameValue);
                    RenderActionLink(builder, 65, "StarMarkBtn-" + idValue, null, ActionBaseClass + "  MnRt8 ToolTipButton PnRe HrTmSeo94", "Mark Star the Entry",
                        EventCallback.Factory.Create<MouseEventArgs>(this, () => StarUnstarAction("star", idValue, nameValue, comp.Id)), "CT-UnstarSolid");
                }
                RenderActionLink(builder, 66, "DetailBtn-item.Id", null, ActionBaseClass + " MnRt8 ToolTipButton PnRe HrTmSeo94", "Data Detail",
                    EventCallback.Factory.Create<MouseEventArgs>(this, () => LoadDetail(comp.Id, idValue)), "CT-DetailLine FtWt800");

                // Edit appears only when all three flags are exactly false; a null from a missing
                // property counts as not false, so e.g. VerifiedStatus false with ActiveStatus
                // true, or no GlobalStatus property at all, hides the edit link.
                if (verifiedStatus == false && activeStatus == false && globalStatus == false)
                {
                    RenderActionLink(builder, 67, "EditBtn-item.Id", null, ActionBaseClass + "  MnRt8 ToolTipButton PnRe HrTmSeo94", "Edit Data",
                        EventCallback.Factory.Create<MouseEventArgs>(this, () => Nav.NavigateTo($"/editmembercustmermap/{ClassName}/{comp.Id}/{idValue}?module={LayoutState.ActiveModule}", false, false)),
                        "CT-EditFileLine FtWt800");
                }
            }
            builder.CloseElement();
            builder.CloseElement();

            foreach (var prop in VisibleProps)
            {
                // A ListFieldDateFormat attribute formats only DateTime values; a nullable
                // DateTime with a value boxes as DateTime and matches, while null renders as an
                // empty cell and other types use their default text.
                object value = prop.GetValue(item);
                var dateFormat = prop.GetCustomAttributes(typeof(ListFieldDateFormatAttribute), false).FirstOrDefault() as ListFieldDateFormatAttribute;
                if (dateFormat != null && value is DateTime date)
                {
                    value = date.ToString(dateFormat.Format);
                }
                builder.OpenElement(68, "td");
                builder.AddAttribute(69, "class", "Pg10 Br1 CrBrTe90Lt");
                builder.AddContent(70, value);
                builder.CloseElement();
            }
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Chip ids are built from the current search type, e.g. "DateList-BnID", so the deleted chip
    /// shares its id prefix with whatever search is active.
    /// </summary>
    private void RenderSearchChip(RenderTreeBuilder builder, int sequence, string label, EventCallback<MouseEventArgs> onClick)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "type", "button");
        builder.AddAttribute(2, "id", Model.Paging1.CurrentSearchType + "-BnID");
        builder.AddAttribute(3, "class", ChipButtonClass);
        builder.AddAttribute(4, "onclick", onClick);
        builder.AddMarkupContent(5, label + " &nbsp;<i class=\"CT-CrossCircelSolid PgTp2\"></i>");
        builder.CloseElement();
        builder.CloseRegion();
    }

    private void RenderPageLink(RenderTreeBuilder builder, int sequence, bool isCurrent, string linkClass, int pageNo, string iconClass)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        // The current page gets the extra active class; arrow links pass isCurrent false and show
        // an icon instead of the page number.
        builder.AddAttribute(1, "class", isCurrent ? PageButtonClass + " TePgBnAe" : PageButtonClass);
        builder.OpenElement(2, "a");
        builder.AddAttribute(3, "class", linkClass);
        builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => GoToPage(pageNo)));
        if (iconClass != null)
        {
            builder.AddMarkupContent(5, "<i class=\"" + iconClass + "\"></i>");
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
    /// Static and stateless; the style attribute is written only when one is given, which the "more
    /// options" links use to start hidden.
    /// </summary>
    private static void RenderActionLink(RenderTreeBuilder builder, int sequence, string id, string style, string cssClass, string toolTip, EventCallback<MouseEventArgs> onClick, string iconClass)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "a");
        builder.AddAttribute(1, "id", id);
        if (style != null)
        {
            builder.AddAttribute(2, "style", style);
        }
        builder.AddAttribute(3, "class", cssClass);
        builder.AddAttribute(4, "ot", ToolTip(toolTip));
        builder.AddAttribute(5, "onclick", onClick);
        builder.AddMarkupContent(6, "<i class=\"" + iconClass + "\"></i>");
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Value and data-id both carry the row id and name carries the row's Name value, so browser
    /// code reading the checked boxes can recover both; a null id or name leaves the attribute
    /// empty.
    /// </summary>
    private static void RenderRowCheckbox(RenderTreeBuilder builder, int sequence, string clipStatus, string idValue, string nameValue)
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
    /// The input is two-way bound to SearchValues[prop.Name]: its value comes from the dictionary
    /// and onchange writes the typed string back, which SearchTableWiseData later converts by the
    /// property's type.
    /// </summary>
    private void RenderHeaderCell(RenderTreeBuilder builder, int sequence, PropertyInfo prop, string title, string inputId, string titleClass)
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
        builder.AddMarkupContent(12, SortFilterButtons);
        builder.CloseElement();
        builder.OpenElement(13, "input");
        builder.AddAttribute(14, "class", "inputBox TtBx");
        builder.AddAttribute(15, "type", "text");
        builder.AddAttribute(16, "placeholder", title);
        builder.AddAttribute(17, "id", inputId);
        builder.AddAttribute(18, "autocomplete", "off");
        builder.AddAttribute(19, "value", BindConverter.FormatValue(SearchValues[prop.Name]));
        builder.AddAttribute(20, "onchange", EventCallback.Factory.CreateBinder(this, value => { SearchValues[prop.Name] = value; }, SearchValues[prop.Name]));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Navigates inside the app without a forced reload and keeps the active module in the query
    /// string.
    /// </summary>
    private void GoToIndex()
    {
        Nav.NavigateTo($"/indexcustomer/{ClassName}/{comp.Id}?module={LayoutState.ActiveModule}", false, false);
    }

    /// <summary>
    /// Passes every paging field along, though PaginationPageNo only uses page size, page number
    /// and search type.
    /// </summary>
    private Task GoToPage(int pageNo)
    {
        var paging = Model.Paging1;
        return PaginationPageNo(paging.PaginationDvId, paging.NetRecords, paging.DataDvId, paging.PageRecordSize, pageNo, paging.CurrentSearchFormId, paging.CurrentSearchType);
    }

    /// <summary>
    /// Stores the new size before reloading so the request carries it, e.g. switching from 25 to 50
    /// while on page 4 requests page 1 of 50.
    /// </summary>
    private Task OnPageSizeChanged(int value)
    {
        Model.Paging1.PageRecordSize = value;
        return GoToPage(1);
    }

    private async Task OnResetClicked()
    {
        // Setting "AllList" here hides the search chips on the next render even if no parent
        // handles ResetSearch.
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
    /// pagenoselect is updated on every pager request and used by the form submit; pagesize is
    /// updated both by the pager and by rendering the selected page-size option.
    /// </summary>
    int pagenoselect = 1;
    int pagesize = 25;

    /// <summary>
    /// Shows the loader and stores size and page into the shared fields before raising
    /// PaginationPgNo; the loader is not hidden in this method.
    /// </summary>
    private async Task PaginationPageNo(string PaginationDvId, int NetRecord, string DataDvId, int PageSize, int PageNoSelected, string CurrentSearchFormId, string CurrentSearchType)
    {
        await JS.InvokeVoidAsync("ShowLoader");
        //PaginationDvId - Not Needed
        //NetRecord - Not Needed
        //DataDvId - Not Needed
        //PageSize - Needed
        //PageNoSelected - Needed
        //CurrentSearchFormId - Not Needed

        pagesize = PageSize;
        pagenoselect = PageNoSelected;

        Console.WriteLine("SearchType=" + CurrentSearchType);

        // Only these three values travel to the parent; the search form and container ids are not
        // included.
        var searchDescriptor = new CsPaging
        {
            PageRecordSize = PageSize,
            PageNumberSelected = PageNoSelected,
            CurrentSearchType = CurrentSearchType,
        };
        await PaginationPgNo.InvokeAsync(searchDescriptor);
    }



    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Runs once; inputs whose ids appear only after a later render do not get this setup.
        if (!firstRender)
            return;

        // Attaches the same JS widget setup to the verified-on and activated-on search inputs by
        // id, with identical icon, size and layout options.
        await JS.InvokeVoidAsync("CT.CeCr", new
        {
            Ca = new { Id = "IxVerifiedOn" },
            ctic = "CT-ArrowRightCircleSolid",
            ctbc = "CT-ArrowLeftCircleSolid",
            Zl = new { Wh = "70vw", Ht = "250px", MxHt = "300px" },
            Il = new { Dy = 365, Wk = 1 },
            Fx = "FxCr FtSe10 CrBe",
            El = new { Bd = "RenderBody" }
        });
        await JS.InvokeVoidAsync("CT.CeCr", new
        {
            Ca = new { Id = "IxActivatedOn" },
            ctic = "CT-ArrowRightCircleSolid",
            ctbc = "CT-ArrowLeftCircleSolid",
            Zl = new { Wh = "70vw", Ht = "250px", MxHt = "300px" },
            Il = new { Dy = 365, Wk = 1 },
            Fx = "FxCr FtSe10 CrBe",
            El = new { Bd = "RenderBody" }
        });

    }

    /// <summary>
    /// Opens the detail popup by id with its modal classes, then hides the loader that LoadDetail
    /// showed.
    /// </summary>
    private async Task ShowDetailPopup()
    {
        var popupData = new
        {
            id = "DetailPopUp2",
            Zi = 0,
            Cs = new { cn = "ModalCT CrBdWe Pg10 BrRs20 Wh95vw Sl:Wh70vw Mm:Wh60vw Ht95vh PnRe BxSwCrGy Br1 CrBrTe PnRe MnLtAo MnRtAo MnTp20" }
        };
        await JS.InvokeVoidAsync("CT.CePp", popupData);
        await JS.InvokeVoidAsync("HideLoader");
    }

    /// <summary>
    /// Read by BuildRenderTree to choose between the detail component and the loading text.
    /// </summary>
    private TModel DetailModel;
    /// <summary>
    /// Written during rendering of the DeletedOn and DeletedBy headers and holds "Deleted" or
    /// "Reverted" afterwards.
    /// </summary>
    public string deleteORrevert;

    /// <summary>
    /// Fetches one entry by id and company, stores it in DetailModel, re-renders so the popup
    /// content exists, then opens the popup; on failure it hides the loader and maps "GlobalItem"
    /// and "NotFound" messages, other failure messages showing nothing, and any exception shows the
    /// generic error popup.
    /// </summary>
    private async Task LoadDetail(string compId, string Id)
    {
        try
        {
            await JS.InvokeVoidAsync("ShowLoader");
            var client = await ApiFactory.CreateClient(GetApiName(ClassName));
            var response = await client.GetAsync($"{ClassName}/Details/{Id}/{compId}", HttpCompletionOption.ResponseHeadersRead);
            var content = await response.Content.ReadAsStreamAsync();
            if (response.IsSuccessStatusCode)
            {
                // Case-insensitive matching lets the API's property casing differ from TModel's.
                var paged = await JsonSerializer.DeserializeAsync<TModel>(content, new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull, PropertyNameCaseInsensitive = true });
                DetailModel = paged;
                await InvokeAsync(StateHasChanged);
                // The short pause after the render request gives the detail markup time to reach
                // the page before the popup is opened.
                await Task.Delay(50);
                await ShowDetailPopup();
                StateHasChanged();
            }
            else
            {
                await JS.InvokeVoidAsync("HideLoader");
                // The failure body is expected to be a Response whose Message carries a short
                // code.
                var responsemsg = await JsonSerializer.DeserializeAsync<Response>(content, new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull, PropertyNameCaseInsensitive = true });
                if (responsemsg?.Message == "GlobalItem")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", "Sytem Entry, Can't be Changed !");
                }
                else if (responsemsg?.Message == "NotFound")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry Could not be Found !");
                }
            }
        }
        catch (Exception ex)
        {
            await JS.InvokeVoidAsync("PopUpError");
        }
    }

    /// <summary>
    /// Builds a fresh TModel from SearchValues: blank input leaves a property at its default, or
    /// sets null on nullable types, while text is converted by type; e.g. "12" for an int gives 12,
    /// "abc" gives 0, "1" for a bool gives true, and an unparsable date gives DateTime.MinValue.
    /// </summary>
    private async Task SearchTableWiseData(int PageRecordSize, int PageNumberSelected, bool IsDeletedList)
    {
        await JS.InvokeVoidAsync("ShowLoader");

        var searchModel = Activator.CreateInstance<TModel>(); // Create instance of TModel

        // Only properties that have a SearchValues entry are touched, which in practice are the
        // visible columns added during rendering.
        foreach (var prop in typeof(TModel).GetProperties())
        {
            if (SearchValues.TryGetValue(prop.Name, out var input))
            {
                if (string.IsNullOrWhiteSpace(input))
                {
                    // Handle nullable types
                    if (Nullable.GetUnderlyingType(prop.PropertyType) != null)
                    {
                        prop.SetValue(searchModel, null); // Set null for nullable types
                    }
                    continue;
                }

                object convertedValue = null;
                var targetType = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;

                try
                {
                    if (targetType == typeof(string))
                    {
                        convertedValue = input;
                    }
                    else if (targetType == typeof(int))
                    {
                        convertedValue = int.TryParse(input, out var i) ? i : 0;
                    }
                    else if (targetType == typeof(decimal))
                    {
                        convertedValue = decimal.TryParse(input, out var d) ? d : 0;
                    }
                    else if (targetType == typeof(DateTime))
                    {
                        convertedValue = DateTime.TryParse(input, out var date) ? date : DateTime.MinValue;
                    }
                    else if (targetType == typeof(bool))
                    {
                        // Handle checkbox values like "1", "0", "true"
                        if (input == "1") convertedValue = true;
                        else if (input == "0") convertedValue = false;
                        else convertedValue = bool.TryParse(input, out var b) ? b : false;
                    }
                    else
                    {
                        // Fallback for custom types or enums
                        convertedValue = input;
                    }

                    prop.SetValue(searchModel, convertedValue);
                }
                catch (Exception ex)
                {
                    await JS.InvokeVoidAsync("ErrorMessage", $"Type conversion failed for {prop.Name}: {ex.Message}");
                }
            }
        }

        // Additionally, populate CompId here
        var compIdProp = typeof(TModel).GetProperty("CompId");
        // CompId is always forced to the current company id, whatever was typed into a CompId
        // column.
        if (compIdProp != null)
        {
            compIdProp.SetValue(searchModel, comp.Id);
        }

        // The parameter IsDeletedList, not the component property, is sent, so callers decide
        // which list is searched.
        await TableSearch.InvokeAsync(new TableSearchArgs
        {
            Model = searchModel,
            PageNumberSelected = PageNumberSelected,
            PageRecordSize = PageRecordSize,
            IsDeletedList = IsDeletedList
        });
    }


    /// <summary>
    /// Re-evaluated by reflection on every access, so each header loop and each row's cell loop
    /// reads the property list again.
    /// </summary>
    private PropertyInfo[] VisibleProps => typeof(TModel).GetProperties().Where(p =>
            p.GetCustomAttribute<ListFieldIgnoreAttribute>() == null && p.GetCustomAttribute<ListFieldHiddenAttribute>() == null).ToArray();

    /// <summary>
    /// Sets a writable IsSelected property on every row to the checkbox state; models without that
    /// property are left unchanged.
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
    /// Reads checked row ids from the browser and opens the bulk edit page with them comma-joined,
    /// e.g. ids 5 and 9 give ?ids=5,9; with no selection nothing happens.
    /// </summary>
    private async Task EditBulk()
    {
        var selected = await JS.InvokeAsync<List<string>>("getSelectedRows");
        if (selected == null || selected.Count == 0)
            return;

        // If you need them as a comma-separated string
        var selectedString = string.Join(",", selected);
        Nav.NavigateTo($"/editbulk/{ClassName}/{comp.Id}?ids={selectedString}", false, false);
    }

    /// <summary>
    /// With an idValue it acts on that one entry; otherwise it takes an id-to-name map of checked
    /// rows from the browser and shows an error when none are checked.
    /// </summary>
    private async Task StarUnstarAction(string type, string idValue, string name, string compId)
    {
        // Build the dictionary
        Dictionary<string, string> targetDic = new Dictionary<string, string>();
        
        if(!string.IsNullOrWhiteSpace(idValue))
        {
            targetDic.Add(idValue, name ?? string.Empty);
        }
        else
        {
            var selectedRows = await JS.InvokeAsync<Dictionary<string, string>>("getStarUnstarSelectedRows");

            if (selectedRows == null || selectedRows.Count == 0)
            {
                await JS.InvokeVoidAsync("PopUpError");
                return;
            }
            else
            {
                Console.WriteLine(selectedRows.Count);
                targetDic = selectedRows;
            }
        }
       
        string APIurl = "No";
        var starUnstar = new StarUnstar();
        starUnstar.CreatedBy = UserId;
        // Starring sends the id-to-name map with the app base URI and controller name, while
        // unstarring sends only the ids.
        if (type == "star")
        {
            starUnstar.Id = targetDic;
            starUnstar.Host = Nav.BaseUri.TrimEnd('/');
            starUnstar.ControllerName = ClassName;
            APIurl = "UserClip/MarkStar";
        }
        else
        {
            starUnstar.UnStarId = targetDic.Keys.ToList();
            APIurl = "UserClip/UnMarkStar";
        }
        var client = await ApiFactory.CreateClient(GetApiName(ClassName));
        var response = await client.PostAsJsonAsync($"{APIurl}", starUnstar);
        // On success the parent reloads, a success popup shows, and the user's clipped-data state
        // is refreshed so other views see the change.
        if (response.IsSuccessStatusCode)
        {
            // call refresh on the parent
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
    /// Maps the action to an endpoint: "verify" or "unverify" use VerifyUnverifySelected, "active"
    /// or "inactive" use ActiveInactiveSelected, "deletetemp" uses DeleteSelectedTemp; the action
    /// type also goes in the query string.
    /// </summary>
    private async Task VerifyUnverifyActiveInactiveBulk(string compId,string ActionType)
    {
        var selected = await JS.InvokeAsync<List<string>>("getSelectedRows");
        if (selected == null || selected.Count == 0)
            return;

        // If you need them as a comma-separated string
        var selectedString = string.Join(",", selected);
        // Joining then splitting returns the same ids, e.g. ["4","7"] becomes "4,7" and back to
        // ["4","7"]; an id that itself contains a comma would be split into two.
        var selectedIdList = selectedString.Split(',').ToList();

        var actionname = "VerifyUnverifySelected";
        if(ActionType == "active" || ActionType == "inactive")
        {
            actionname = "ActiveInactiveSelected";
        }
        if (ActionType == "deletetemp")
        {
            actionname = "DeleteSelectedTemp";
        }

        var client = await ApiFactory.CreateClient(GetApiName(ClassName));

        // Send the IDs to the controller as JSON
        var response = await client.PostAsJsonAsync($"{ClassName}/{actionname}?compId={compId}&ActionType={ActionType}", selectedIdList);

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
    /// Temporary bulk delete of the checked rows, sent without a confirmation prompt, unlike
    /// DeleteBulk and RevertBulk.
    /// </summary>
    private async Task DeleteTempBulk(string compId)
    {
        var selected = await JS.InvokeAsync<List<string>>("getSelectedRows");
        if (selected == null || selected.Count == 0)
            return;

        // If you need them as a comma-separated string
        var selectedString = string.Join(",", selected);
        var selectedIdList = selectedString.Split(',').ToList();

        var client = await ApiFactory.CreateClient(GetApiName(ClassName));

        // Send the IDs to the controller as JSON
        var response = await client.PostAsJsonAsync(ClassName + "/DeleteSelectedTemp?compId="+compId, selectedIdList);

        // The body is read before the status check so the failure branch can decode its message
        // code.
        var content = await response.Content.ReadAsStreamAsync();
        if (response.IsSuccessStatusCode)
        {
            await OnBtnInIndexData.InvokeAsync();
            await JS.InvokeVoidAsync("PopUpSuccess");
        }
        else
        {
            // "DeleteStop", "VerifedItem" and "NotFound" get specific messages; any other or
            // unreadable failure shows the generic error popup.
            var responsemsg = await ReadFailureAsync(content);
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
    /// Exports every record rather than the current page: fetches the full index from the API,
    /// uploads it as a CSV file through the uploader, and on a "Done" result starts a browser
    /// download from the file path and increments the CSV counter; any other result shows an error.
    /// </summary>
    public async Task AllDownloadCsv()
    {
        await JS.InvokeVoidAsync("SuccessMessage", "CSV download started. Click the icon next to the Company Name to re-download within 24 hours.");

        // Create a country time object
        var setTime = new CountryTime();

        // Get the current date and time from the country
        string CsvCreateDT = Convert.ToDateTime(setTime.GetTime(Country)).ToString("dd,MMM,yyyy_HH-mm-ss");

        var client = await ApiFactory.CreateClient(GetApiName(ClassName));
        var response = await client.GetAsync($"{ClassName}/Index/{comp.Id}/{0}/{0}/false");
        if (!response.IsSuccessStatusCode)
        {
            await JS.InvokeVoidAsync("PopUpError");
            return;
        }
        var content = await response.Content.ReadAsStreamAsync();
        // The paged result type is built at run time from ModelType, and ListDataResult is read
        // back as object by reflection.
        var pagedType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);

        var paged = await JsonSerializer.DeserializeAsync(content, pagedType, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

        var prop = pagedType.GetProperty("ListDataResult");
        var valObj = prop.GetValue(paged);      // list data, typed as object

        // Name is class, timestamp and user name followed by the first 5 characters of a new GUID,
        // so repeated exports by one user at the same second still differ.
        var fileName = ClassName + "_" + CsvCreateDT + "_" + UserName+ Guid.NewGuid().ToString().Substring(0, 5) + ".csv";
        var ryimageupload = new JaltaLia(ApiFactory);
        // The dynamic cast makes the upload overload be chosen at run time from the list's actual
        // type.
        Task<string> TUploadAuthImages = ryimageupload.GenericUploadAuthFiles((dynamic)valObj, fileName, UserId);

        await Task.WhenAll(TUploadAuthImages);

        var thumbDPDetailImageName = "";
        if (TUploadAuthImages.Result == "Done")
        {
            thumbDPDetailImageName = "" + APIImageNFilePath.ImagePath() + "/Images/CsvFiles/" + fileName;
            await JS.InvokeVoidAsync("downloadFileFromUrl", thumbDPDetailImageName);
            // increment count on this Company
            CsvState.Increment();
        }
        else
        {
            await JS.InvokeVoidAsync("ErrorMessage", "Error on Downloading Csv File!");
        }
    }

    /// <summary>
    /// Permanent bulk delete: asks for confirmation before reading the checked rows, and does
    /// nothing if declined or if none are checked.
    /// </summary>
    private async Task DeleteBulk(string compId)
    {
        var c = await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To delete the selected entries!");
        if (!c)
            return;

        var selected = await JS.InvokeAsync<List<string>>("getSelectedRows");
        if (selected == null || selected.Count == 0)
            return;

        // If you need them as a comma-separated string
        var selectedString = string.Join(",", selected);
        var selectedIdList = selectedString.Split(',').ToList();

        var client = await ApiFactory.CreateClient(GetApiName(ClassName));

        // Send the IDs to the controller as JSON
        var response = await client.PostAsJsonAsync(ClassName + "/DeleteSelected?compId=" + compId, selectedIdList);

        var content = await response.Content.ReadAsStreamAsync();
        if (response.IsSuccessStatusCode)
        {
            await OnBtnInIndexData.InvokeAsync();
            await JS.InvokeVoidAsync("PopUpSuccess");
        }
        else
        {
            var responsemsg = await ReadFailureAsync(content);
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
    /// Bulk revert follows the same confirm, collect and post sequence; only "NotFound" has its own
    /// message.
    /// </summary>
    private async Task RevertBulk(string compId)
    {
        var c = await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To Revert the selected entries!");
        if (!c)
            return;

        var selected = await JS.InvokeAsync<List<string>>("getSelectedRows");
        if (selected == null || selected.Count == 0)
            return;

        // If you need them as a comma-separated string
        var selectedString = string.Join(",", selected);
        var selectedIdList = selectedString.Split(',').ToList();

        var client = await ApiFactory.CreateClient(GetApiName(ClassName));

        // Send the IDs to the controller as JSON
        var response = await client.PostAsJsonAsync(ClassName + "/RevertSelected?compId=" + compId, selectedIdList);

        var content = await response.Content.ReadAsStreamAsync();
        if (response.IsSuccessStatusCode)
        {
            await OnBtnInIndexData.InvokeAsync();
            await JS.InvokeVoidAsync("PopUpSuccess");
        }
        else
        {
            var responsemsg = await ReadFailureAsync(content);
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
    /// Permanent delete of one entry after confirmation; "DeleteStop" and "GlobalItem" share one
    /// message, and exceptions show the generic error popup.
    /// </summary>
    private async Task DeleteSingle(string compId, string Id)
    {
        try
        {
            var c = await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To Delete This Entry!");
            if (!c)
                return;


            var client = await ApiFactory.CreateClient(GetApiName(ClassName));
            var response = await client.GetAsync($"{ClassName}/DeleteSingle/{Id}/{compId}");
            var content = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();
                await JS.InvokeVoidAsync("PopUpSuccess");
            }
            else
            {
                var responsemsg = await JsonSerializer.DeserializeAsync<Response>(content, new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull, PropertyNameCaseInsensitive = true });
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
        catch (Exception ex)
        {
            await JS.InvokeVoidAsync("PopUpError");
        }
    }

    /// <summary>
    /// Reverts one deleted entry after confirmation; failures other than "NotFound" and any
    /// exception show the generic error popup.
    /// </summary>
    private async Task RevertSingle(string compId, string Id)
    {
        try
        {
            var c = await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To Revert This Entry!");
            if (!c)
                return;

            var client = await ApiFactory.CreateClient(GetApiName(ClassName));
            var response = await client.GetAsync($"{ClassName}/RevertSingle/{Id}/{compId}");
            var content = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();
                await JS.InvokeVoidAsync("PopUpSuccess");
            }
            else
            {
                var responsemsg = await JsonSerializer.DeserializeAsync<Response>(content, new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull, PropertyNameCaseInsensitive = true });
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
        catch (Exception ex)
        {
            await JS.InvokeVoidAsync("PopUpError");
        }
    }

    /// <summary>
    /// ClippedDataState is reloaded after star changes and CsvState is incremented after a
    /// successful full export.
    /// </summary>
    [Inject] private UserClippedDataService ClippedDataState { get; set; }
    [Inject] private UserCsvStateService CsvState { get; set; }
}
