/*
 * Builds the index page markup by hand with RenderTreeBuilder. First comes a toolbar with the
 * record count, CSV buttons, search badges, page links and a page-size select, then the data table
 * inside an EditForm, then the hidden detail popup. Headers and cells both come from VisibleProps.
 * Each header carries a text input bound to SearchValues, so submitting the form or pressing the
 * search button runs SearchTableWiseData. Buttons reach the actions in the other partial through
 * the Click helpers, and row ids go into checkbox attributes for the JavaScript selection
 * functions.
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
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.IO;
using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json;

namespace CalteMex.Components.PosSetupPages.Pos;

public partial class IndexDataPos<TModel> : BasePage
{
    private const string SearchBadgeCss = "BrRs21 PgTpBm3 PgLtRt5 FtSe16 FtWt400 Br2 CrBrTt CrBdTe80Lt CrBk BxSwFgCrGy MnRt5 DyIeFx WeSeNoWp HrTmSeo94";
    private const string PageBoxCss = "Br1 CrBrTe80Lt DyFx Pg0 MnRt3 BrRs5 TePgBn";
    private const string HeaderBtnCss = "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8";
    private const string RowBtnCss = "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 MnRt8 ToolTipButton PnRe HrTmSeo94";
    /// <summary>
    /// Static markup added to every header cell; no C# handler is attached to these icons.
    /// </summary>
    private const string SortFilterButtons =
        "<div><i class=\"sortButton CrurPr CT-FilterAlpha CrBdTe80Lt BrRs4 Pg3 FtSe15 BxSwCrGy HrTmSeo94 MnTpBm1 MnRt0 MnLt4\"></i>\r\n" +
        "<i class=\"filterButton CrurPr CT-FilterDots CrBdTe80Lt BrRs4 Pg3 FtSe15 BxSwCrGy HrTmSeo94 MnTpBm1 MnRt0 MnLt4\"></i></div>";

    /// <summary>
    /// Any one of the DataExtract, Owner or Administrator roles enables both CSV downloads.
    /// </summary>
    private bool CanExtractData =>
        AuthContext.IsInRole("DataExtract") || AuthContext.IsInRole("Owner") || AuthContext.IsInRole("Administrator");

    /// <summary>
    /// Builds the JSON placed in each ot attribute, where only the first value varies.
    /// ToolTip("Reset") starts with {"Tt":"Reset", and the rest of the text is fixed.
    /// </summary>
    private static string ToolTip(string text) =>
        "{\"Tt\":\"" + text + "\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}";

    /// <summary>
    /// Wraps async and sync handlers as click callbacks whose receiver is this component, so Blazor
    /// re-renders the component after each handler completes.
    /// </summary>
    private EventCallback<MouseEventArgs> Click(Func<Task> handler) =>
        EventCallback.Factory.Create<MouseEventArgs>(this, handler);

    private EventCallback<MouseEventArgs> Click(Action handler) =>
        EventCallback.Factory.Create<MouseEventArgs>(this, handler);

    /// <summary>
    /// Loads the plain index afresh; the same route alone would keep the page and its deleted-list
    /// flag.
    /// </summary>
    private void NavigateToIndex() =>
        Nav.NavigateTo($"/indexpos/{ClassName}/{comp.Id}?module={LayoutState.ActiveModule}", forceLoad: true);

    /// <summary>
    /// Requests pageNo with the current paging values. Used by the page links, and with page 1 by
    /// the page-size select.
    /// </summary>
    private Task GoToPage(int pageNo) =>
        PaginationPageNo(Model.Paging1.PaginationDvId, Model.Paging1.NetRecords, Model.Paging1.DataDvId, Model.Paging1.PageRecordSize, pageNo, Model.Paging1.CurrentSearchFormId, Model.Paging1.CurrentSearchType);

    /// <summary>
    /// Sequence numbers are fixed literals tied to source position, and conditional blocks keep
    /// their numbers whether or not they render, so the diff can match elements across renders.
    /// Repeated pieces are emitted by helpers inside OpenRegion, which restarts numbering at 0
    /// within each region.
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
        // NetRecords from Paging1 is shown as is, beside the database icon.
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
            builder.AddAttribute(26, "onclick", Click(AllDownloadCsv));
            builder.AddMarkupContent(27, "<i class=\"CT-ExcelDownloadLine PgTpBm6 PgLtRt8 FtSe18\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        // Current search badges
        builder.OpenElement(28, "div");
        builder.AddAttribute(29, "class", "DyIeBk");
        // The deleted-list badge leaves that view by reloading the index. Each search-type badge
        // resets the search through OnResetClicked. The type checks are mutually exclusive, so at
        // most two badges show.
        if (IsDeletedList)
            RenderSearchBadge(builder, 30, "Deleted Data", Click(NavigateToIndex));
        if (Model.Paging1.CurrentSearchType == "DateList")
            RenderSearchBadge(builder, 36, "Date Search", Click(OnResetClicked));
        if (Model.Paging1.CurrentSearchType == "TableList")
            RenderSearchBadge(builder, 42, "Table Search", Click(OnResetClicked));
        if (Model.Paging1.CurrentSearchType == "FilterList")
            RenderSearchBadge(builder, 48, "Filter Search", Click(OnResetClicked));
        builder.CloseElement();

        // Page buttons
        builder.OpenElement(55, "div");
        builder.AddAttribute(56, "class", "FxGw1 DyFx FxJyCtFxEd");
        builder.OpenElement(57, "div");
        builder.AddAttribute(58, "class", "DyIeBk");
        builder.OpenElement(59, "div");
        builder.AddAttribute(60, "class", "LtSeNe DyFx Mn0 Pg0");
        // Previous and next point one page away from PageNumberSelected. The numbered links run
        // from PageStartNumber for PageSelectButtonCount pages: a start of 6 and a count of 5 give
        // links 6 to 10. The selected page's box gets the extra TePgBnAe class.
        if (Model.Paging1.ShowPagePreviousLink)
        {
            RenderPageLink(builder, 61, Model.Paging1.PageNumberSelected - 1, PageBoxCss, "PgTp5 PgLtRt10 FtSe18 FtWt400", "<i class=\"CT-ArrowLeftCircleSolid\"></i>");
        }
        for (int c = 0; c < Model.Paging1.PageSelectButtonCount; c++)
        {
            int pageNo = Model.Paging1.PageStartNumber + c;
            string boxCss = pageNo == Model.Paging1.PageNumberSelected ? PageBoxCss + " TePgBnAe" : PageBoxCss;
            RenderPageLink(builder, 67, pageNo, boxCss, "PgTpBm3 PgLtRt10 FtSe18 FtWt400", null);
        }
        if (Model.Paging1.ShowPageNextLink)
        {
            RenderPageLink(builder, 79, Model.Paging1.PageNumberSelected + 1, PageBoxCss, "PgTp5 PgLtRt10 FtSe18 FtWt400", "<i class=\"CT-ArrowRightCircleSolid\"></i>");
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Current page download and page size
        builder.OpenElement(86, "div");
        builder.AddAttribute(87, "class", "FxGw1 DyFx FxJyCtFxEd");
        builder.OpenElement(88, "div");
        builder.AddAttribute(89, "class", "DyIeBk MnRt3 VwOyDp");
        if (CanExtractData)
        {
            builder.OpenElement(90, "div");
            builder.AddAttribute(91, "class", "LtSeNe DyFx Mn0 Pg0 CrurPr");
            builder.OpenElement(92, "div");
            builder.AddAttribute(93, "id", "DownloadExcel");
            builder.AddAttribute(94, "class", "Br1 CrBrTe80Lt DyFx Pg0 BrRs5 TePgBn ToolTipButton PnRe");
            builder.AddAttribute(95, "ot", ToolTip("Download Current Page Csv"));
            // The current-page export happens entirely in the browser. The onclick is a JavaScript
            // string naming the IndexTable element and a file prefix built from
            // CurrentControllerName plus -Data.
            builder.AddAttribute(96, "onclick", "DownloadCsv('" + Model.Paging1.CurrentControllerName + "-Data','IndexTable');");
            builder.AddMarkupContent(97, "<i class=\"CT-ExcelSolid PgTpBm6 PgLtRt8 FtSe18\"></i>");
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.OpenElement(99, "div");
        builder.AddAttribute(100, "class", "DyIeBk");
        builder.OpenElement(101, "div");
        builder.AddAttribute(102, "class", "TxBxCnAeCr");
        builder.OpenElement(103, "select");
        builder.AddAttribute(104, "style", "width:max-content;");
        builder.AddAttribute(105, "type", "text");
        builder.AddAttribute(106, "class", "TxBxCnAe CrBrTe80Lt PgTpBm4 PgLtRt3");
        builder.AddAttribute(107, "value", BindConverter.FormatValue(Model.Paging1.PageRecordSize));
        // A size change writes the new size into Paging1 and jumps to page 1 instead of keeping
        // the old page number.
        builder.AddAttribute(108, "onchange", EventCallback.Factory.CreateBinder(this, async (int value) =>
        {
            Model.Paging1.PageRecordSize = value;
            await GoToPage(1);
        }, Model.Paging1.PageRecordSize));
        builder.SetUpdatesAttributeName("value");
        // Each render copies the matching size into pagesize, so a later form submit uses the size
        // on screen. If no list entry matches, pagesize keeps its earlier value.
        foreach (var size in Model.Paging1.PageSizeSelectList)
        {
            if (Model.Paging1.PageRecordSize == size)
            {
                pagesize = size;
                builder.OpenElement(109, "option");
                builder.AddAttribute(110, "selected", "selected");
                builder.AddAttribute(111, "value", size);
                builder.AddContent(112, size);
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(113, "option");
                builder.AddAttribute(114, "value", size);
                builder.AddContent(115, size);
                builder.CloseElement();
            }
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Index table
        builder.OpenElement(117, "div");
        builder.AddAttribute(118, "class", "OwXAo OwYAo HtMx70vh");
        // Submitting this form, whose id is TableSearchID, runs SearchTableWiseData with the
        // stored pagesize and pagenoselect. The form's model is the current row list, so the
        // validators inside check that list object.
        builder.OpenComponent<EditForm>(119);
        builder.AddComponentParameter(120, "Model", Model.Data1);
        builder.AddComponentParameter(121, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => SearchTableWiseData(pagesize, pagenoselect, IsDeletedList)));
        builder.AddComponentParameter(122, "id", "TableSearchID");
        // The child content ignores the EditContext and renders RenderIndexTable.
        builder.AddAttribute(123, "ChildContent", (RenderFragment<EditContext>)(context => RenderIndexTable));
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();

        // Detail popup
        builder.OpenElement(386, "div");
        builder.AddAttribute(387, "id", "DetailPopUp2");
        builder.AddAttribute(388, "class", "ModalCT DyNe");
        builder.AddAttribute(389, "style", "z-index:2000000000;");
        builder.AddMarkupContent(390, "<span class=\"CloseBtn FtSe25 FtWt800 CrurPr PnAe CrBdWe CrBrBk BrRs50p BxSwCrGy HrCrBdTe AnCr HrTmRe360Se1o5\" style=\"right:10px; top:10px; height:30px;width:30px;\" onclick=\"CT.CePpById({ id: 'DetailPopUp2',});\"> &times;</span>");
        builder.OpenElement(391, "div");
        builder.AddAttribute(392, "class", "PgTp15 PgBm20");
        builder.AddAttribute(393, "id", "DetailShowDv");
        // The popup body shows Loading... until LoadDetail stores a record. Closing the popup is
        // JavaScript only and leaves DetailModel set, so the last record remains until the next
        // load.
        if (DetailModel != null)
        {
            builder.OpenComponent<GenericDetail<TModel>>(394);
            builder.AddComponentParameter(395, "DetailModel", DetailModel);
            // Re-wraps the parent's callback with this component as the receiver.
            builder.AddComponentParameter(396, "OnBtnInDetail", EventCallback.Factory.Create(this, OnBtnInDetail));
            builder.CloseComponent();
        }
        else
        {
            builder.AddMarkupContent(397, "<h3>Loading...</h3>");
        }
        builder.CloseElement();
        builder.AddMarkupContent(398, "<div class=\"DyFx FxJyCtFxEd PgTp20 PgBm20\"></div>");
        builder.CloseElement();
    }

    /// <summary>
    /// The header row holds an action cell (select-all checkbox and bulk buttons that differ
    /// between normal and deleted lists), then one searchable header per visible property. The body
    /// holds one row per Data1 item, with action buttons and one cell per visible property.
    /// </summary>
    private void RenderIndexTable(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DataAnnotationsValidator>(124);
        builder.CloseComponent();
        builder.OpenComponent<ValidationSummary>(126);
        builder.CloseComponent();

        builder.OpenElement(128, "table");
        builder.AddAttribute(129, "id", "IndexTable");
        builder.AddAttribute(130, "class", "Wh100p BrCeCe Br1 CrBrGy90Lt TeSd FtSe12 Mm:FtSe16");

        builder.OpenElement(131, "thead");
        builder.AddAttribute(132, "class", "CrBk Wh100p TeLtFd PnSy PnTp0 WeSeNoWp");
        builder.AddAttribute(133, "style", "z-index:999");
        builder.OpenElement(134, "tr");
        builder.AddAttribute(135, "class", "Br1 CrBrGy80Lt VlAnTp CrBdTe90Lt");

        // Action column heading
        builder.OpenElement(136, "th");
        builder.AddAttribute(137, "class", "Br1 CrBrTe90Lt Pg5 TtAnLt");
        builder.AddAttribute(138, "style", "z-index:1000;");
        builder.AddAttribute(139, "data-label", "OuterHeading");
        builder.AddMarkupContent(140, "<span class=\"headerTitle DyNe\">\r\n                                OuterHeading\r\n                            </span>");
        builder.OpenElement(141, "div");
        builder.AddAttribute(142, "class", "Pg5 TtAnLt FtWt600 DyFx FxDnCn FxJyCtFxEd");

        builder.OpenElement(143, "div");
        builder.AddAttribute(144, "class", "DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp");
        // The select-all checkbox is handled by JavaScript only; component state does not track
        // selection, which is why the bulk actions ask the browser for selected rows.
        builder.AddMarkupContent(145, "<span class=\"CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp3 Mm:PgTp4 PgLtRt2 Mm:PgLtRt5 BxSwCrGy FtSe14 Mm:FtSe17 HrTmSeo94 MnRt10\"><input type=\"checkbox\" id=\"SelectAllCheckbox\" onclick=\"StAllCheckBox('SelectAllCheckbox','IndexTable')\"></span>");
        if (!IsDeletedList)
        {
            RenderIconLink(builder, 146, "BulkEditBtn", HeaderBtnCss + " VwOyDp", "Edit Bulk Entries", Click(EditBulk), "CT-EditFileLine");
            // The normal list deletes through DeleteTempBulk and DeleteSelectedTemp. The deleted
            // list uses DeleteBulk and RevertBulk below.
            RenderIconLink(builder, 152, "BulkDeleteBtnTemp", HeaderBtnCss, "Delete Bulk Entries", Click(() => DeleteTempBulk(comp.Id)), "CT-DeletePageSolid");
        }
        if (IsDeletedList)
        {
            RenderIconLink(builder, 158, "BulkDeleteBtn", HeaderBtnCss, "Delete Bulk Entries", Click(() => DeleteBulk(comp.Id)), "CT-DeletePageSolid");
            RenderIconLink(builder, 164, "BulkRevertBtn", HeaderBtnCss, "Revert Bulk Entries", Click(() => RevertBulk(comp.Id)), "CT-CommentLeftSolid");
        }
        // Reset forces a full reload of the plain index, which rebuilds the component, so
        // SearchValues starts empty again.
        RenderIconLink(builder, 170, "RefreshIndexBtn", HeaderBtnCss, "Reset", Click(NavigateToIndex), "CT-RefreshArrowLine");
        builder.CloseElement();

        builder.OpenElement(177, "div");
        builder.AddAttribute(178, "class", "DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp");
        // Clear Document calls the FormReset script on the form; this button touches no C# state.
        builder.AddMarkupContent(179, "<a id=\"ClearDocumentBtn\" class=\"CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt12 \" ot='" + ToolTip("Clear Document") + "' onclick=\"FormReset('TableSearchID');\"><i class=\"CT-ClearDocument\"></i></a>");
        // The search button always asks for page 1, while a form submit keeps the stored page
        // number.
        RenderIconLink(builder, 180, "SearchRightSolidBtn", HeaderBtnCss, "Search Entries", Click(() => SearchTableWiseData(pagesize, 1, IsDeletedList)), "CT-SearchRightSolid");
        if (!IsDeletedList)
        {
            // The links below render with display:none and the ShowMoreBtnDv class. Showing them
            // is left to the ShowIndexMoreBtns script.
            builder.AddMarkupContent(186, "<a id=\"ShowMoreBtn\" class=\"" + HeaderBtnCss + "\" ot='" + ToolTip("Click to See More Options") + "' onclick=\"ShowIndexMoreBtns()\"><i class=\"CT-ArrowDownCircleSolid\"></i></a>");
            RenderIconLink(builder, 187, "BulkActiveBtn", "ShowMoreBtnDv " + HeaderBtnCss, "Active Bulk Entries", Click(() => VerifyUnverifyActiveInactiveBulk(comp.Id, "active")), "CT-BulbOn", hidden: true);
            RenderIconLink(builder, 194, "BulkInactiveBtn", "ShowMoreBtnDv " + HeaderBtnCss, "Inactive Bulk Entries", Click(() => VerifyUnverifyActiveInactiveBulk(comp.Id, "inactive")), "CT-BulbOff", hidden: true);
        }
        builder.CloseElement();

        if (!IsDeletedList)
        {
            builder.OpenElement(201, "div");
            builder.AddAttribute(202, "style", "display:none;");
            builder.AddAttribute(203, "class", "ShowMoreBtnOrDv DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp");
            RenderIconLink(builder, 204, "BulkVerifyBtn", "ShowMoreBtnDv CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt12", "Verify Bulk Entries", Click(() => VerifyUnverifyActiveInactiveBulk(comp.Id, "verify")), "CT-VerifySolid", hidden: true);
            RenderIconLink(builder, 212, "BulkUnverifyBtn", "ShowMoreBtnDv " + HeaderBtnCss, "Unverify Bulk Entries", Click(() => VerifyUnverifyActiveInactiveBulk(comp.Id, "unverify")), "CT-VerifyNotSolid", hidden: true);
            RenderIconLink(builder, 220, "BulkStartBtn", "ShowMoreBtnDv " + HeaderBtnCss, "Star Mark Bulk Entries", Click(() => StarUnstarAction("star", "", "", comp.Id)), "CT-StarSolid", hidden: true);
            RenderIconLink(builder, 228, "BulkUnstartBtn", "ShowMoreBtnDv " + HeaderBtnCss, "Unstar Mark Bulk Entries", Click(() => StarUnstarAction("unstar", "", "", comp.Id)), "CT-UnstarSolid", hidden: true);
            builder.CloseElement();

            builder.AddMarkupContent(235, "<div style=\"display:none;\" class=\"ShowMoreBtnOrDv DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp\"><a id=\"HideMoreBtn\" style=\"display:none;\" class=\"ShowMoreBtnDv " + HeaderBtnCss + "\" ot='" + ToolTip("Click to Hide More Options") + "' onclick=\"ShowIndexMoreBtns()\"><i class=\"CT-ArrowUpCircleSolid\"></i></a></div>");
        }
        builder.CloseElement();
        builder.CloseElement();

        // Search columns
        foreach (var prop in VisibleProps)
        {
            // Every visible property gets an empty SearchValues entry before its header renders,
            // because RenderHeaderCell indexes SearchValues[prop.Name] directly and a missing key
            // would throw.
            if (!SearchValues.ContainsKey(prop.Name))
            {
                SearchValues[prop.Name] = "";
            }

            // On the deleted list this column is titled Deleted_On with input id IxDeletedOn.
            // Otherwise it is titled Reverted_On with input id IxRevertedOn. DeletedBy follows the
            // same pattern.
            if (prop.Name == "DeletedOn")
            {
                deleteORrevert = IsDeletedList ? "Deleted" : "Reverted";
                RenderHeaderCell(builder, 236, prop, deleteORrevert + "_On", "Ix" + deleteORrevert + "On", "FxGw1");
            }
            else if (prop.Name == "DeletedBy")
            {
                deleteORrevert = IsDeletedList ? "Deleted" : "Reverted";
                RenderHeaderCell(builder, 259, prop, deleteORrevert + "_By", "Ix" + deleteORrevert + "By", "FxGw1");
            }
            else
            {
                // Other columns take their title from GetDisplayName and get the input id Ix plus
                // the property name, for example IxName.
                RenderHeaderCell(builder, 282, prop, GetDisplayName(prop), "Ix" + prop.Name, "FxGw1 MnRt3");
            }
        }
        builder.CloseElement();
        builder.CloseElement();

        // Data rows
        builder.OpenElement(306, "tbody");
        builder.AddAttribute(307, "class", "VrAnTp");
        builder.AddAttribute(308, "id", "CommonData");
        // Row values are read by property name through reflection. A missing property, or a status
        // that is not a bool, yields null. The edit check needs each status to equal false, so a
        // null status hides the edit button.
        foreach (TModel item in Model.Data1)
        {
            string? idValue = typeof(TModel).GetProperty("Id")?.GetValue(item)?.ToString();
            string? nameValue = typeof(TModel).GetProperty("Name")?.GetValue(item)?.ToString();
            bool? verifiedStatus = typeof(TModel).GetProperty("VerifiedStatus")?.GetValue(item) as bool?;
            bool? activeStatus = typeof(TModel).GetProperty("ActiveStatus")?.GetValue(item) as bool?;
            bool? globalStatus = typeof(TModel).GetProperty("GlobalStatus")?.GetValue(item) as bool?;
            bool? selectStatus = typeof(TModel).GetProperty("SelectStatus")?.GetValue(item) as bool?;

            builder.OpenElement(309, "tr");
            builder.AddAttribute(310, "class", "Wh100p");
            builder.OpenElement(311, "td");
            builder.AddAttribute(312, "class", "Pg10 Br1 CrBrTe90Lt");
            builder.OpenElement(313, "div");
            builder.AddAttribute(314, "class", "DyFx");
            // Deleted rows get delete and revert buttons. Normal rows get star or unstar according
            // to SelectStatus, a detail button, and an edit button only when the row is not
            // verified, not active and not global.
            if (IsDeletedList)
            {
                RenderRowCheckbox(builder, 315, "Selected", idValue, nameValue);
                // idValue is a fresh local in each iteration, so each row's lambda keeps its own
                // id.
                RenderIconLink(builder, 325, "DeleteBtn-item.Id", RowBtnCss, "Delete Entry", Click(() => DeleteSingle(comp.Id, idValue)), "CT-DeletePageSolid");
                RenderIconLink(builder, 332, "RevertBtn-item.Id", RowBtnCss, "Revert Entry", Click(() => RevertSingle(comp.Id, idValue)), "CT-CommentLeftSolid");
            }
            else
            {
                // ClipStatus follows SelectStatus: Selected when true, UnSelected otherwise.
                // Deleted rows always get Selected.
                if (selectStatus == true)
                {
                    RenderRowCheckbox(builder, 340, "Selected", idValue, nameValue);
                    RenderIconLink(builder, 349, "UnstarMarkBtn-" + idValue, RowBtnCss, "Mark Unstar the Entry", Click(() => StarUnstarAction("unstar", idValue, nameValue, comp.Id)), "CT-StarSolid");
                }
                else
                {
                    RenderRowCheckbox(builder, 355, "UnSelected", idValue, nameValue);
                    RenderIconLink(builder, 364, "StarMarkBtn-" + idValue, RowBtnCss, "Mark Star the Entry", Click(() => StarUnstarAction("star", idValue, nameValue, comp.Id)), "CT-UnstarSolid");
                }

                RenderIconLink(builder, 370, "DetailBtn-item.Id", RowBtnCss, "Data Detail", Click(() => LoadDetail(comp.Id, idValue)), "CT-DetailLine FtWt800");

                if (verifiedStatus == false && activeStatus == false && globalStatus == false)
                {
                    // Edit opens the editpos route with the row id and the active module in the
                    // query.
                    RenderIconLink(builder, 376, "EditBtn-item.Id", RowBtnCss, "Edit Data",
                        Click(() => Nav.NavigateTo($"/editpos/{ClassName}/{comp.Id}/{idValue}?module={LayoutState.ActiveModule}")),
                        "CT-EditFileLine FtWt800");
                }
            }
            builder.CloseElement();
            builder.CloseElement();

            // Cells follow VisibleProps in the same order as the headers. A DateTime with
            // ListFieldDateFormat is formatted with its pattern. Other values go to AddContent as
            // they are, and null renders empty.
            foreach (var prop in VisibleProps)
            {
                object? value = prop.GetValue(item);
                var dateFormat = prop.GetCustomAttributes(typeof(ListFieldDateFormatAttribute), false).FirstOrDefault() as ListFieldDateFormatAttribute;
                if (dateFormat != null && value is DateTime date)
                {
                    value = date.ToString(dateFormat.Format);
                }

                builder.OpenElement(382, "td");
                builder.AddAttribute(383, "class", "Pg10 Br1 CrBrTe90Lt");
                builder.AddContent(384, value);
                builder.CloseElement();
            }
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Emits one removable badge in its own region. The id is the current search type plus -BnID,
    /// for example TableList-BnID.
    /// </summary>
    private void RenderSearchBadge(RenderTreeBuilder builder, int sequence, string label, EventCallback<MouseEventArgs> onClick)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "type", "button");
        builder.AddAttribute(2, "id", Model.Paging1.CurrentSearchType + "-BnID");
        builder.AddAttribute(3, "class", SearchBadgeCss);
        builder.AddAttribute(4, "onclick", onClick);
        builder.AddMarkupContent(5, label + " &nbsp;<i class=\"CT-CrossCircelSolid PgTp2\"></i>");
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Shows iconMarkup when one is given, otherwise the page number. pageNo is captured per call,
    /// so each link requests its own page.
    /// </summary>
    private void RenderPageLink(RenderTreeBuilder builder, int sequence, int pageNo, string boxCss, string linkCss, string? iconMarkup)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", boxCss);
        builder.OpenElement(2, "a");
        builder.AddAttribute(3, "class", linkCss);
        builder.AddAttribute(4, "onclick", Click(() => GoToPage(pageNo)));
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
    /// Shared anchor for every action button: tooltip JSON in ot, optional display:none for the
    /// more-options group, and an icon built from iconClass.
    /// </summary>
    private void RenderIconLink(RenderTreeBuilder builder, int sequence, string id, string cssClass, string toolTip, EventCallback<MouseEventArgs> onClick, string iconClass, bool hidden = false)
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
    /// Writes the row id into both data-id and value, and the row name into name, under the
    /// CTIndexCheckbox class. Row selection exists only in these DOM attributes.
    /// </summary>
    private static void RenderRowCheckbox(RenderTreeBuilder builder, int sequence, string clipStatus, string? idValue, string? nameValue)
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
    /// Emits a header with its title, the sort and filter icons, and a text input bound to
    /// SearchValues[prop.Name]. The value is stored on change rather than on each keystroke.
    /// SetUpdatesAttributeName lets Blazor track the value the browser edits. Each lambda captures
    /// its own prop, so every input writes its own key.
    /// </summary>
    private void RenderHeaderCell(RenderTreeBuilder builder, int sequence, PropertyInfo prop, string title, string inputId, string titleCss)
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
        builder.AddAttribute(8, "class", titleCss);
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
        // Blank or null text stored here is skipped by SearchTableWiseData, which leaves that
        // property at its default.
        builder.AddAttribute(19, "value", BindConverter.FormatValue(SearchValues[prop.Name]));
        builder.AddAttribute(20, "onchange", EventCallback.Factory.CreateBinder(this, (string? value) => SearchValues[prop.Name] = value!, SearchValues[prop.Name]));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }
}
