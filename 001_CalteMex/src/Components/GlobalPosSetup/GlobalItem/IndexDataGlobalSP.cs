/*
 * Renders a paged table of TModel rows with a search input per column, page links, a page-size
 * list, CSV downloads and row and bulk actions, and IsDeletedList swaps the action set for the
 * deleted list. The parent supplies Model, with paging state in Paging1 and rows in Data1, and
 * reloads it when this component raises PaginationPgNo, TableSearch, ResetSearch or
 * OnBtnInIndexData. Header inputs write into SearchValues, which SearchTableWiseData reads back,
 * while pagesize and pagenoselect carry the last paging choice into a form submit. Bulk actions
 * take the checked row ids from the browser and post them to API routes named after TModel.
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
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.JSInterop;
using System.Diagnostics.Metrics;
using System.Net.Http.Json;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ObjectiveC;
using System.Text.Json;
namespace CalteMex.Components.GlobalPosSetup.GlobalItem
{
    public class IndexDataGlobalSP<TModel> : BasePage
    {
        /// <summary>
        /// Reloaded with the current user's id after a star or unstar request succeeds.
        /// </summary>
        [Inject] CalteMex.Services.UserClippedDataService ClippedDataState { get; set; }
        /// <summary>
        /// Incremented once for each whole-data CSV whose upload returned "Done".
        /// </summary>
        [Inject] CalteMex.Services.UserCsvStateService CsvState { get; set; }

        /// <summary>
        /// When true, the view is the deleted list. The all-data download, star, edit, verify and
        /// active buttons are left out, delete and revert actions take their place, and the flag is
        /// passed on into every search.
        /// </summary>
        [Parameter]
        public bool IsDeletedList { get; set; }

        /// <summary>
        /// Page number of the last paging request. A form submit searches with it, and it starts at
        /// 1 until paging happens.
        /// </summary>
        private int pagenoselect = 1;
        /// <summary>
        /// Page size a form submit searches with. It is set by PaginationPageNo and, during
        /// rendering, from the option that matches Paging1.PageRecordSize, so it follows the size
        /// the parent sent. It starts at 25.
        /// </summary>
        private int pagesize = 25;
        /// <summary>
        /// Stays null until a detail load succeeds. While it is null, the popup shows a loading
        /// heading instead of GenericDetail.
        /// </summary>
        private TModel DetailModel; // This holds the data for the child PopUp
        public string deleteORrevert;
        [Parameter] public GenericPagingViewModel1<TModel> Model { get; set; } = new GenericPagingViewModel1<TModel>();
        /// <summary>
        /// Raw text of each column's search input, keyed by property name. RenderTable adds an
        /// empty entry for every visible property before that header input reads it. The entries
        /// live as long as the component, so typed text survives re-renders and reaches
        /// SearchTableWiseData.
        /// </summary>
        private Dictionary<string, string> SearchValues = new();
        readonly CalteMex.Components.Base.BuildPagingModelForBlazorHelper _pagingHelper = new();
        /// <summary>
        /// Run-time name of TModel. It is the first path segment of every API call here, part of
        /// the edit-bulk route, and the start of the CSV file name.
        /// </summary>
        private string ClassName => typeof(TModel).Name;
        /// <summary>
        /// Forwarded to GenericDetail inside the detail popup.
        /// </summary>
        [Parameter]
        public EventCallback OnBtnInDetail { get; set; }
        /// <summary>
        /// Raised after a row or bulk action succeeds, so the parent can reload the list it passes
        /// in as Model.
        /// </summary>
        [Parameter]
        public EventCallback OnBtnInIndexData { get; set; }
        [Parameter] public EventCallback ResetSearch { get; set; }
        /// <summary>
        /// Receives the typed search model together with page, size and the deleted-list flag.
        /// Raising it is how a search reaches the parent.
        /// </summary>
        [Parameter]
        public EventCallback<TableSearchArgs> TableSearch { get; set; }
        /// <summary>
        /// Receives the new page size, page number and search type whenever a page link or the size
        /// list is used.
        /// </summary>
        [Parameter]
        public EventCallback<CsPaging> PaginationPgNo { get; set; }
        public object PagedResult { get; set; }
        /// <summary>
        /// Receives the row Id when a row's edit link is clicked.
        /// </summary>
        [Parameter] public EventCallback<string> LoadEditSPData { get; set; }

        /// <summary>
        /// Shared class lists for the toolbar and row links. The constants below append to
        /// LinkClass, so changing it restyles all of those links at once.
        /// </summary>
        private const string LinkClass = "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17";
        private const string ToolLinkClass = LinkClass + " ToolTipButton PnRe HrTmSeo94 MnRt8";
        private const string MoreLinkClass = "ShowMoreBtnDv " + ToolLinkClass;
        private const string RowLinkClass = LinkClass + " MnRt8 ToolTipButton PnRe HrTmSeo94";
        private const string PageBoxClass = "Br1 CrBrTe80Lt DyFx Pg0 MnRt3 BrRs5 TePgBn";
        private const string SearchTypeButtonClass = "BrRs21 PgTpBm3 PgLtRt5 FtSe16 FtWt400 Br2 CrBrTt CrBdTe80Lt CrBk BxSwFgCrGy MnRt5 DyIeFx WeSeNoWp HrTmSeo94";
        /// <summary>
        /// Inline style that renders the extra bulk buttons hidden. The ShowMoreBtn and HideMoreBtn
        /// links call the page script ShowIndexMoreBtns.
        /// </summary>
        private const string HiddenStyle = "display:none;";
        /// <summary>
        /// Static icon markup added to every header cell. No Blazor handler is attached to these
        /// icons.
        /// </summary>
        private const string SortFilterButtons = "<div><i class=\"sortButton CrurPr CT-FilterAlpha CrBdTe80Lt BrRs4 Pg3 FtSe15 BxSwCrGy HrTmSeo94 MnTpBm1 MnRt0 MnLt4\"></i> <i class=\"filterButton CrurPr CT-FilterDots CrBdTe80Lt BrRs4 Pg3 FtSe15 BxSwCrGy HrTmSeo94 MnTpBm1 MnRt0 MnLt4\"></i></div>";

        /// <summary>
        /// True when the user has any of the three roles. It gates the current-page CSV button and,
        /// outside the deleted list, the all-data CSV button.
        /// </summary>
        private bool CanExtractData =>
            AuthContext.IsInRole("DataExtract") || AuthContext.IsInRole("Owner") || AuthContext.IsInRole("Administrator");

        /// <summary>
        /// Builds the whole view in order: a summary bar (record count, export, current search
        /// type, page links, page-size list), the table wrapped in an EditForm, and the detail
        /// popup. Sequence numbers are fixed literals so Blazor's diff can match frames between
        /// renders. The helper methods number their own frames starting from 0.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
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
            builder.AddContent(17, paging.NetRecords);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Download all data
            if (!IsDeletedList && CanExtractData)
            {
                // The whole-data export is left out of the deleted list and is shown only to users
                // who pass CanExtractData.
                builder.OpenElement(18, "div");
                builder.AddAttribute(19, "class", "DyIeBk VwOyDp");
                builder.OpenElement(20, "div");
                builder.AddAttribute(21, "class", "LtSeNe DyFx Mn0 Pg0 CrurPr");
                builder.OpenElement(22, "div");
                builder.AddAttribute(23, "id", "AllDownloadExcelBtn");
                builder.AddAttribute(24, "class", "Br1 CrBrTe80Lt DyFx Pg0 BrRs5 TePgBn ToolTipButton PnRe");
                builder.AddAttribute(25, "ot", ToolTip("Download All Data in Csv"));
                // AllDownloadCsv runs as a Blazor handler. The current-page button further down
                // instead runs an inline script in the browser.
                builder.AddAttribute(26, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AllDownloadCsv));
                builder.AddMarkupContent(27, "<i class=\"CT-ExcelDownloadLine PgTpBm6 PgLtRt8 FtSe18\"></i>");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            // Current search type
            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "DyIeBk");
            // The three search-type tests compare the same value, so at most one of them matches,
            // but in the deleted list the Deleted Data button can appear beside it. Every button's
            // cross goes through OnResetClicked, which sets the type to AllList, so no search-type
            // button renders after a reset.
            if (IsDeletedList)
                RenderSearchTypeButton(builder, "Deleted Data", OpenIndexPage);
            if (paging.CurrentSearchType == "DateList")
                RenderSearchTypeButton(builder, "Date Search", OnResetClicked);
            if (paging.CurrentSearchType == "TableList")
                RenderSearchTypeButton(builder, "Table Search", OnResetClicked);
            if (paging.CurrentSearchType == "FilterList")
                RenderSearchTypeButton(builder, "Filter Search", OnResetClicked);
            builder.CloseElement();

            // Page links
            builder.AddMarkupContent(54, " ");
            builder.OpenElement(55, "div");
            builder.AddAttribute(56, "class", "FxGw1 DyFx FxJyCtFxEd");
            builder.OpenElement(57, "div");
            builder.AddAttribute(58, "class", "DyIeBk");
            builder.OpenElement(59, "div");
            builder.AddAttribute(60, "class", "LtSeNe DyFx Mn0 Pg0");
            // Whether the arrows appear is left to the paging model. They go to PageNumberSelected
            // minus one and plus one.
            if (paging.ShowPagePreviousLink)
                RenderPageLink(builder, PageBoxClass, "PgTp5 PgLtRt10 FtSe18 FtWt400", paging.PageNumberSelected - 1, "CT-ArrowLeftCircleSolid");
            // One numbered link per button, starting at PageStartNumber. With PageStartNumber 6,
            // PageSelectButtonCount 5 and PageNumberSelected 8, links 6 to 10 render, 8 gets the
            // extra TePgBnAe class, and the arrows lead to 7 and 9.
            for (int c = 0; c < paging.PageSelectButtonCount; c++)
            {
                int pageno = paging.PageStartNumber + c;
                string boxClass = pageno == paging.PageNumberSelected ? PageBoxClass + " TePgBnAe" : PageBoxClass;
                RenderPageLink(builder, boxClass, "PgTpBm3 PgLtRt10 FtSe18 FtWt400", pageno, null);
            }
            if (paging.ShowPageNextLink)
                RenderPageLink(builder, PageBoxClass, "PgTp5 PgLtRt10 FtSe18 FtWt400", paging.PageNumberSelected + 1, "CT-ArrowRightCircleSolid");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Current page download and page size
            builder.AddMarkupContent(85, " ");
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
                // Given as a string, not an EventCallback, so the browser runs DownloadCsv
                // directly. It receives CurrentControllerName plus "-Data" and the id IndexTable
                // of the table rendered in RenderTable, and it works on the rows now in the page.
                builder.AddAttribute(96, "onclick", "DownloadCsv('" + paging.CurrentControllerName + "-Data','IndexTable');");
                builder.AddMarkupContent(97, "<i class=\"CT-ExcelSolid PgTpBm6 PgLtRt8 FtSe18\"></i>");
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.AddMarkupContent(98, " ");
            builder.OpenElement(99, "div");
            builder.AddAttribute(100, "class", "DyIeBk");
            builder.OpenElement(101, "div");
            builder.AddAttribute(102, "class", "TxBxCnAeCr");
            builder.OpenElement(103, "select");
            builder.AddAttribute(104, "style", "width:max-content;");
            builder.AddAttribute(105, "type", "text");
            builder.AddAttribute(106, "class", "TxBxCnAe CrBrTe80Lt PgTpBm4 PgLtRt3");
            builder.AddAttribute(107, "value", BindConverter.FormatValue(paging.PageRecordSize));
            // Choosing a size writes it into Paging1 and reloads from page 1, because the current
            // page may not exist at the new size. For example, 260 records at 25 per page make 11
            // pages, but at 100 per page only 3, so page 10 would be past the end.
            builder.AddAttribute(108, "onchange", EventCallback.Factory.CreateBinder<int>(this, async size =>
            {
                Model.Paging1.PageRecordSize = size;
                await GoToPage(1);
            }, paging.PageRecordSize));
            // Tells Blazor that the binder above updates "value", so the diff keeps the select's
            // value in step with the user's choice.
            builder.SetUpdatesAttributeName("value");
            foreach (var size in paging.PageSizeSelectList)
            {
                builder.OpenElement(109, "option");
                // Side effect during render that keeps pagesize equal to the size the parent sent.
                // If no option matches PageRecordSize, pagesize keeps its earlier value.
                if (size == paging.PageRecordSize)
                {
                    pagesize = size;
                    builder.AddAttribute(110, "selected", "selected");
                }
                builder.AddAttribute(111, "value", size);
                builder.AddContent(112, size);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Data table
            builder.AddMarkupContent(116, " ");
            builder.OpenElement(117, "div");
            builder.AddAttribute(118, "class", "OwXAo OwYAo HtMx70vh");
            // The table sits inside an EditForm over Data1, and the form id TableSearchID is what
            // the Clear Document script targets.
            builder.OpenComponent<EditForm>(119);
            builder.AddComponentParameter(120, "Model", Model.Data1);
            // A valid submit searches with the remembered pagesize and pagenoselect. The Search
            // Entries link instead always asks for page 1.
            builder.AddComponentParameter(121, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => SearchTableWiseData(pagesize, pagenoselect, IsDeletedList)));
            builder.AddComponentParameter(122, "id", "TableSearchID");
            // The EditContext passed to the child content is ignored, and RenderTable itself is
            // returned as the fragment.
            builder.AddComponentParameter(123, "ChildContent", (RenderFragment<EditContext>)(context => RenderTable));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // Detail popup
            builder.AddMarkupContent(379, " ");
            builder.OpenElement(380, "div");
            builder.AddAttribute(381, "id", "DetailPopUp4");
            builder.AddAttribute(382, "class", "ModalCT DyNe");
            builder.AddAttribute(383, "style", "z-index:2000000000;");
            // The close cross calls CT.CePpById with DetailPopUp4, the same id that
            // ShowDetailPopup passes to CT.CePp when opening.
            builder.AddMarkupContent(384, "<span class=\"CloseBtn FtSe25 FtWt800 CrurPr PnAe CrBdWe CrBrBk BrRs50p BxSwCrGy HrCrBdTe AnCr HrTmRe360Se1o5\" style=\"right:10px; top:10px; height:30px;width:30px;\" onclick=\"CT.CePpById({ id: 'DetailPopUp4',});\"> &times;</span> ");
            builder.OpenElement(385, "div");
            builder.AddAttribute(386, "class", "PgTp15 PgBm20");
            builder.AddAttribute(387, "id", "DetailShowDv");
            // GenericDetail is only created once LoadDetail has stored a model. Until then the
            // popup body shows the loading heading.
            if (DetailModel != null)
            {
                builder.OpenComponent<GenericDetail<TModel>>(388);
                builder.AddComponentParameter(389, "DetailModel", DetailModel);
                builder.AddComponentParameter(390, "OnBtnInDetail", EventCallback.Factory.Create(this, OnBtnInDetail));
                builder.CloseComponent();
            }
            else
            {
                builder.AddMarkupContent(391, "<h3>Loading...</h3>");
            }
            builder.CloseElement();
            builder.AddMarkupContent(392, " <div class=\"DyFx FxJyCtFxEd PgTp20 PgBm20\"></div>");
            builder.CloseElement();
        }

        /// <summary>
        /// Renders the validators, a header row (one toolbar cell plus one search cell per visible
        /// property) and one body row per item in Model.Data1. Header and body both walk
        /// VisibleProps, so the body cells line up under the header cells. Every row reuses the
        /// same sequence numbers, so the diff matches rows by position.
        /// </summary>
        private void RenderTable(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(124);
            builder.CloseComponent();
            builder.AddMarkupContent(125, " ");
            builder.OpenComponent<ValidationSummary>(126);
            builder.CloseComponent();
            builder.AddMarkupContent(127, " ");
            builder.OpenElement(128, "table");
            builder.AddAttribute(129, "id", "IndexTable");
            builder.AddAttribute(130, "class", "Wh100p BrCeCe Br1 CrBrGy90Lt TeSd FtSe12 Mm:FtSe16");
            builder.OpenElement(131, "thead");
            builder.AddAttribute(132, "class", "CrBk Wh100p TeLtFd PnSy PnTp0 WeSeNoWp");
            builder.AddAttribute(133, "style", "z-index:999");
            builder.OpenElement(134, "tr");
            builder.AddAttribute(135, "class", "Br1 CrBrGy80Lt VlAnTp CrBdTe90Lt");

            // Toolbar column
            builder.OpenElement(136, "th");
            builder.AddAttribute(137, "class", "Br1 CrBrTe90Lt Pg5 TtAnLt");
            builder.AddAttribute(138, "style", "z-index:1000;");
            builder.AddAttribute(139, "data-label", "OuterHeading");
            builder.AddMarkupContent(140, "<span class=\"headerTitle DyNe\">\r\n                                OuterHeading\r\n                            </span>\r\n                            ");
            builder.OpenElement(141, "div");
            builder.AddAttribute(142, "class", "Pg5 TtAnLt FtWt600 DyFx FxDnCn FxJyCtFxEd");
            builder.OpenElement(143, "div");
            builder.AddAttribute(144, "class", "DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp");
            // Raw markup whose inline script receives the checkbox id and the table id IndexTable.
            // Blazor does not handle this click.
            builder.AddMarkupContent(145, "<span class=\"CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp3 Mm:PgTp4 PgLtRt2 Mm:PgLtRt5 BxSwCrGy FtSe14 Mm:FtSe17 HrTmSeo94 MnRt10\"><input type=\"checkbox\" id=\"SelectAllCheckbox\" onclick=\"StAllCheckBox('SelectAllCheckbox','IndexTable')\"></span>");
            // The normal list gets bulk edit and temporary bulk delete. The deleted list gets
            // permanent bulk delete and bulk revert. Reset appears in both.
            if (!IsDeletedList)
            {
                RenderActionLink(builder, "BulkEditBtn", LinkClass + " MnRt8 ToolTipButton PnRe HrTmSeo94 VwOyDp", "Edit Bulk Entries", EditBulk, "CT-EditFileLine");
                // Each lambda reads comp.Id when the link is clicked, not when it renders.
                RenderActionLink(builder, "BulkDeleteBtnTemp", ToolLinkClass, "Delete Bulk Entries", () => DeleteTempBulk(comp.Id), "CT-DeletePageSolid");
            }
            // These two bulk actions ask for confirmation before reading the selection.
            if (IsDeletedList)
            {
                RenderActionLink(builder, "BulkDeleteBtn", ToolLinkClass, "Delete Bulk Entries", () => DeleteBulk(comp.Id), "CT-DeletePageSolid");
                RenderActionLink(builder, "BulkRevertBtn", ToolLinkClass, "Revert Bulk Entries", () => RevertBulk(comp.Id), "CT-CommentLeftSolid");
            }
            RenderActionLink(builder, "RefreshIndexBtn", ToolLinkClass, "Reset", OpenIndexPage, "CT-RefreshArrowLine");
            builder.CloseElement();
            builder.AddMarkupContent(176, " ");
            builder.OpenElement(177, "div");
            builder.AddAttribute(178, "class", "DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp");
            // Static markup that calls FormReset with the EditForm's id in the browser. Blazor
            // does not handle this click.
            builder.AddMarkupContent(179, StaticLinkMarkup("ClearDocumentBtn", LinkClass + " ToolTipButton PnRe HrTmSeo94 MnRt12", "Clear Document", "FormReset('TableSearchID');", "CT-ClearDocument", false) + " ");
            // Toolbar search always starts at page 1 with the current pagesize, and passes
            // IsDeletedList along.
            RenderActionLink(builder, "SearchRightSolidBtn", ToolLinkClass, "Search Entries", () => SearchTableWiseData(pagesize, 1, IsDeletedList), "CT-SearchRightSolid");
            if (!IsDeletedList)
            {
                builder.AddMarkupContent(186, StaticLinkMarkup("ShowMoreBtn", ToolLinkClass, "Click to See More Options", "ShowIndexMoreBtns()", "CT-ArrowDownCircleSolid", false));
                // The active and inactive buttons start hidden and use the more-options class
                // list. Their lambdas pass the ActionType that VerifyUnverifyActiveInactiveBulk
                // maps to an API action.
                RenderActionLink(builder, "BulkActiveBtn", MoreLinkClass, "Active Bulk Entries", () => VerifyUnverifyActiveInactiveBulk(comp.Id, "active"), "CT-BulbOn", HiddenStyle);
                RenderActionLink(builder, "BulkInactiveBtn", MoreLinkClass, "Inactive Bulk Entries", () => VerifyUnverifyActiveInactiveBulk(comp.Id, "inactive"), "CT-BulbOff", HiddenStyle);
            }
            builder.CloseElement();
            if (!IsDeletedList)
            {
                // A hidden row holding verify, unverify, star and unstar. The bulk star buttons
                // pass an empty id, which sends StarUnstarAction into its bulk mode.
                builder.OpenElement(201, "div");
                builder.AddAttribute(202, "style", HiddenStyle);
                builder.AddAttribute(203, "class", "ShowMoreBtnOrDv DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp");
                RenderActionLink(builder, "BulkVerifyBtn", "ShowMoreBtnDv " + LinkClass + " ToolTipButton PnRe HrTmSeo94 MnRt12", "Verify Bulk Entries", () => VerifyUnverifyActiveInactiveBulk(comp.Id, "verify"), "CT-VerifySolid", HiddenStyle);
                builder.AddMarkupContent(211, " ");
                RenderActionLink(builder, "BulkUnverifyBtn", MoreLinkClass, "Unverify Bulk Entries", () => VerifyUnverifyActiveInactiveBulk(comp.Id, "unverify"), "CT-VerifyNotSolid", HiddenStyle);
                builder.AddMarkupContent(219, " ");
                RenderActionLink(builder, "BulkStartBtn", MoreLinkClass, "Star Mark Bulk Entries", () => StarUnstarAction("star", "", "", comp.Id), "CT-StarSolid", HiddenStyle);
                builder.AddMarkupContent(227, " ");
                RenderActionLink(builder, "BulkUnstartBtn", MoreLinkClass, "Unstar Mark Bulk Entries", () => StarUnstarAction("unstar", "", "", comp.Id), "CT-UnstarSolid", HiddenStyle);
                builder.CloseElement();
                // The hide link is built with hidden set to true and placed in a second hidden
                // row, so it starts out invisible like the extra buttons.
                builder.AddMarkupContent(235, "<div style=\"display:none;\" class=\"ShowMoreBtnOrDv DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp\">"
                    + StaticLinkMarkup("HideMoreBtn", MoreLinkClass, "Click to Hide More Options", "ShowIndexMoreBtns()", "CT-ArrowUpCircleSolid", true)
                    + "</div>");
            }
            builder.CloseElement();
            builder.CloseElement();

            // Search columns
            foreach (var prop in VisibleProps)
            {
                // This entry must exist before RenderHeaderCell reads SearchValues[name], or that
                // read throws KeyNotFoundException. Existing text is not overwritten.
                if (!SearchValues.ContainsKey(prop.Name))
                {
                    SearchValues[prop.Name] = "";
                }
                // The two deletion columns get their title from the list type. In the deleted
                // list, DeletedOn is titled "Deleted_On" with input id "IxDeletedOn". Otherwise
                // DeletedBy becomes "Reverted_By" with id "IxRevertedBy".
                if (prop.Name == "DeletedOn" || prop.Name == "DeletedBy")
                {
                    deleteORrevert = IsDeletedList ? "Deleted" : "Reverted";
                    string suffix = prop.Name == "DeletedOn" ? "On" : "By";
                    RenderHeaderCell(builder, prop.Name, deleteORrevert + "_" + suffix, "Ix" + deleteORrevert + suffix, "FxGw1");
                }
                else
                {
                    RenderHeaderCell(builder, prop.Name, GetDisplayName(prop), "Ix" + prop.Name, "FxGw1 MnRt3");
                }
            }
            builder.CloseElement();
            builder.CloseElement();

            // Rows
            builder.AddMarkupContent(305, " ");
            builder.OpenElement(306, "tbody");
            builder.AddAttribute(307, "class", "VrAnTp");
            builder.AddAttribute(308, "id", "CommonData");
            foreach (var row in Model.Data1)
            {
                // Lookups by fixed property names. A property that TModel lacks gives null, and
                // "as bool?" also gives null for a property that is not a bool.
                string idValue = typeof(TModel).GetProperty("Id")?.GetValue(row)?.ToString();
                string nameValue = typeof(TModel).GetProperty("Name")?.GetValue(row)?.ToString();
                bool? verifiedStatus = typeof(TModel).GetProperty("VerifiedStatus")?.GetValue(row) as bool?;
                bool? activeStatus = typeof(TModel).GetProperty("ActiveStatus")?.GetValue(row) as bool?;
                bool? globalStatus = typeof(TModel).GetProperty("GlobalStatus")?.GetValue(row) as bool?;
                bool? selectStatus = typeof(TModel).GetProperty("SelectStatus")?.GetValue(row) as bool?;

                builder.OpenElement(309, "tr");
                builder.AddAttribute(310, "class", "Wh100p");
                builder.OpenElement(311, "td");
                builder.AddAttribute(312, "class", "Pg10 Br1 CrBrTe90Lt");
                builder.OpenElement(313, "div");
                builder.AddAttribute(314, "class", "DyFx");
                // In the deleted list, every row's checkbox carries ClipStatus "Selected" and the
                // row gets delete and revert links instead of star and edit.
                if (IsDeletedList)
                {
                    RenderRowCheckbox(builder, idValue, nameValue, "Selected");
                    builder.AddMarkupContent(324, " ");
                    RenderActionLink(builder, "DeleteBtn-glitem.Id", RowLinkClass, "Delete Entry", () => DeleteSingle(comp.Id, idValue), "CT-DeletePageSolid");
                    builder.AddMarkupContent(331, " ");
                    RenderActionLink(builder, "RevertBtn-glitem.Id", RowLinkClass, "Revert Entry", () => RevertSingle(comp.Id, idValue), "CT-CommentLeftSolid");
                }
                else
                {
                    // A row with SelectStatus true shows the filled star, which unstars. Any other
                    // value, including null, shows the empty star, which stars.
                    if (selectStatus == true)
                    {
                        RenderRowCheckbox(builder, idValue, nameValue, "Selected");
                        RenderActionLink(builder, "UnstarMarkBtn-" + idValue, RowLinkClass, "Mark Unstar the Entry", () => StarUnstarAction("unstar", idValue, nameValue, comp.Id), "CT-StarSolid");
                    }
                    else
                    {
                        RenderRowCheckbox(builder, idValue, nameValue, "UnSelected");
                        RenderActionLink(builder, "StarMarkBtn-" + idValue, RowLinkClass, "Mark Star the Entry", () => StarUnstarAction("star", idValue, nameValue, comp.Id), "CT-UnstarSolid");
                    }
                    // Edit appears only when all three flags are exactly false. A missing flag is
                    // null and hides the link, and so does VerifiedStatus false with ActiveStatus
                    // true.
                    if (verifiedStatus == false && activeStatus == false && globalStatus == false)
                    {
                        RenderActionLink(builder, "EditBtn-glitem.Id", RowLinkClass, "Edit Data", () => OnEditSP(idValue), "CT-EditFileLine FtWt800");
                    }
                }
                builder.CloseElement();
                builder.CloseElement();

                foreach (var prop in VisibleProps)
                {
                    object value = prop.GetValue(row);
                    // A ListFieldDateFormat attribute applies only when the value is a DateTime. A
                    // null value or any other type is shown unformatted.
                    var dateFormat = prop.GetCustomAttributes(typeof(ListFieldDateFormatAttribute), false).FirstOrDefault() as ListFieldDateFormatAttribute;
                    if (dateFormat != null && value is DateTime date)
                    {
                        value = date.ToString(dateFormat.Format);
                    }
                    builder.OpenElement(376, "td");
                    builder.AddAttribute(377, "class", "Pg10 Br1 CrBrTe90Lt");
                    // The value is added as text content, so markup inside it is not interpreted.
                    builder.AddContent(378, value);
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Renders one header cell: the title, the sort and filter icons, and a text input two-way
        /// bound to SearchValues[name]. The caller must have added name to SearchValues first. The
        /// input id, for example IxVerifiedOn, is what OnAfterRenderAsync passes to the page
        /// script.
        /// </summary>
        private void RenderHeaderCell(RenderTreeBuilder builder, string name, string title, string inputId, string titleClass)
        {
            builder.OpenElement(0, "th");
            builder.AddAttribute(1, "class", "Br1 CrBrTe90Lt Pg5 TtAnLt");
            builder.AddAttribute(2, "data-label", name);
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
            builder.AddMarkupContent(12, " ");
            builder.AddMarkupContent(13, SortFilterButtons);
            builder.CloseElement();
            builder.AddMarkupContent(14, " ");
            builder.OpenElement(15, "input");
            builder.AddAttribute(16, "class", "inputBox TtBx");
            builder.AddAttribute(17, "type", "text");
            builder.AddAttribute(18, "placeholder", title);
            builder.AddAttribute(19, "id", inputId);
            builder.AddAttribute(20, "autocomplete", "off");
            builder.AddAttribute(21, "value", BindConverter.FormatValue(SearchValues[name]));
            // The change event writes the text into SearchValues and nothing else. No search runs
            // until the form submits or the search link is clicked.
            builder.AddAttribute(22, "onchange", EventCallback.Factory.CreateBinder(this, value => SearchValues[name] = value, SearchValues[name]));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Checkbox with the row id in both data-id and value and the row's Name in name. Blazor
        /// attaches no handler, and the bulk actions get their ids back from the browser.
        /// </summary>
        private void RenderRowCheckbox(RenderTreeBuilder builder, string idValue, string nameValue, string clipStatus)
        {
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
        }

        /// <summary>
        /// Anchor with an icon and a tooltip whose click runs onClick as an EventCallback, so
        /// Blazor re-renders once the returned task completes. A null style adds no style
        /// attribute.
        /// </summary>
        private void RenderActionLink(RenderTreeBuilder builder, string id, string cssClass, string tip, Func<Task> onClick, string icon, string style = null)
        {
            builder.OpenElement(0, "a");
            builder.AddAttribute(1, "id", id);
            builder.AddAttribute(2, "style", style);
            builder.AddAttribute(3, "class", cssClass);
            builder.AddAttribute(4, "ot", ToolTip(tip));
            builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            builder.AddMarkupContent(6, "<i class=\"" + icon + "\"></i>");
            builder.CloseElement();
        }

        /// <summary>
        /// The button id comes from the current search type, for example "DateList-BnID" for a date
        /// search.
        /// </summary>
        private void RenderSearchTypeButton(RenderTreeBuilder builder, string label, Func<Task> onClick)
        {
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "type", "button");
            builder.AddAttribute(2, "id", Model.Paging1.CurrentSearchType + "-BnID");
            builder.AddAttribute(3, "class", SearchTypeButtonClass);
            builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            builder.AddMarkupContent(5, label + " &nbsp;<i class=\"CT-CrossCircelSolid PgTp2\"></i>");
            builder.CloseElement();
        }

        /// <summary>
        /// Draws the page number when icon is null, and the arrow icon otherwise. The lambda
        /// captures this call's pageNo, so each link goes to its own page even when built in a
        /// loop.
        /// </summary>
        private void RenderPageLink(RenderTreeBuilder builder, string boxClass, string linkClass, int pageNo, string icon)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", boxClass);
            builder.OpenElement(2, "a");
            builder.AddAttribute(3, "class", linkClass);
            builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => GoToPage(pageNo)));
            if (icon != null)
                builder.AddMarkupContent(5, "<i class=\"" + icon + "\"></i>");
            else
                builder.AddContent(6, pageNo);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Builds the tooltip settings as JSON text with the tip inserted as given. For example,
        /// "Reset" gives {"Tt":"Reset", "Pn":"Auto", ...}.
        /// </summary>
        private static string ToolTip(string text) =>
            "{\"Tt\":\"" + text + "\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}";

        /// <summary>
        /// Builds a link as raw HTML. The ot attribute is quoted with single quotes because the
        /// tooltip JSON already contains double quotes.
        /// </summary>
        private static string StaticLinkMarkup(string id, string cssClass, string tip, string onClick, string icon, bool hidden) =>
            "<a id=\"" + id + "\"" + (hidden ? " style=\"display:none;\"" : "") + " class=\"" + cssClass + "\" ot='" + ToolTip(tip) + "' onclick=\"" + onClick + "\"><i class=\"" + icon + "\"></i></a>";

        /// <summary>
        /// Keeps the current size and search type and changes only the page number. For example,
        /// the next arrow on page 3 calls GoToPage(4).
        /// </summary>
        private Task GoToPage(int pageNo) =>
            PaginationPageNo(Model.Paging1.PaginationDvId, Model.Paging1.NetRecords, Model.Paging1.DataDvId, Model.Paging1.PageRecordSize, pageNo, Model.Paging1.CurrentSearchFormId, Model.Paging1.CurrentSearchType);

        /// <summary>
        /// Drops the deleted-list view, any search and the paging, and reloads the plain list of
        /// this item's prices in place, on the global item page that holds it.
        /// </summary>
        private Task OpenIndexPage() => OnResetClicked();

        /// <summary>
        /// Sets the type to AllList locally first, so the next render shows no search-type button,
        /// then lets the parent reset the search if it bound ResetSearch. A null Model or Paging1
        /// skips the first step.
        /// </summary>
        async Task OnResetClicked()
        {
            if (Model?.Paging1 != null)
            {
                Model.Paging1.CurrentSearchType = "AllList";
            }

            if (ResetSearch.HasDelegate)
                await ResetSearch.InvokeAsync();
        }

        /// <summary>
        /// Starts the loader and remembers the size and page for the next form submit. The parent
        /// then receives a CsPaging that carries only PageSize, PageNoSelected and
        /// CurrentSearchType.
        /// </summary>
        private async Task PaginationPageNo(string PaginationDvId, int NetRecord, string DataDvId, int PageSize, int PageNoSelected, string CurrentSearchFormId, string CurrentSearchType)
        {
            await JS.InvokeVoidAsync("ShowLoader");

            pagesize = PageSize;
            pagenoselect = PageNoSelected;

            Console.WriteLine("SearchType=" + CurrentSearchType);
            var pagingModel = new CsPaging
            {
                PageRecordSize = PageSize,
                PageNumberSelected = PageNoSelected,
                CurrentSearchType = CurrentSearchType
            };

            // The loader shown above is not hidden here.
            await PaginationPgNo.InvokeAsync(pagingModel);

        }
        /// <summary>
        /// Runs once, after the first render, when the header inputs are already in the page. It
        /// passes CT.CeCr the input ids IxVerifiedOn and IxActivatedOn, which RenderHeaderCell
        /// produces for VerifiedOn and ActivatedOn columns, with the same options for both. Later
        /// renders do not repeat these calls.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {

            if (!firstRender) return;
            

            await JS.InvokeVoidAsync("CT.CeCr", new
            {
                CbId = new { Id = "IxVerifiedOn" },
                Icon = "CT-ArrowRightCircleSolid",
                Icon2 = "CT-ArrowLeftCircleSolid",
                Wd = new { Wd = "70vw", Mn = "250px", Mx = "300px" },
                Ns = new { Ns = 365, As = 1 },
                Cl = "FxCr FtSe10 CrBe",
                Id2 = new { Id2 = "RenderBody" },
            });
            await JS.InvokeVoidAsync("CT.CeCr", new
            {
                CbId = new { Id = "IxActivatedOn" },
                Icon = "CT-ArrowRightCircleSolid",
                Icon2 = "CT-ArrowLeftCircleSolid",
                Wd = new { Wd = "70vw", Mn = "250px", Mx = "300px" },
                Ns = new { Ns = 365, As = 1 },
                Cl = "FxCr FtSe10 CrBe",
                Id2 = new { Id2 = "RenderBody" },
            });

        }

        /// <summary>
        /// Passes the row id to the parent and does no editing itself.
        /// </summary>
        private async Task OnEditSP(string Id)
        {
            await LoadEditSPData.InvokeAsync(Id);
        }
        /// <summary>
        /// Opens the popup with id DetailPopUp4, the div built at the end of BuildRenderTree, then
        /// hides the loader that LoadDetail started.
        /// </summary>
        private async Task ShowDetailPopup()
        {
            var popConfig = new
            {
                Id = "DetailPopUp4",
                Mode = 0,
                CrNm = new { CrNm = "ModalCT CrBdWe Pg10 BrRs20 Wh95vw Sl:Wh70vw Mm:Wh60vw Ht95vh PnRe BxSwCrGy Br1 CrBrTe PnRe MnLtAo MnRtAo MnTp20" }
            };
            await JS.InvokeVoidAsync("CT.CePp", popConfig);
            await JS.InvokeVoidAsync("HideLoader");
        }
        /// <summary>
        /// Fetches one record from "{ClassName}/Details/{Id}/{compId}". On success it stores it in
        /// DetailModel, re-renders and opens the popup. On failure it maps the API's message to an
        /// error. Any exception ends in PopUpError.
        /// </summary>
        private async Task LoadDetail(string compId, string Id)
        {
            try
            {
                await JS.InvokeVoidAsync("ShowLoader");
                var httpclient = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
                // The body is read as a stream and deserialised straight from it, in both the
                // success and the error branch.
                var response = await httpclient.GetAsync($"{ClassName}/Details/{Id}/{compId}", HttpCompletionOption.ResponseHeadersRead);
                using var responseContentstream = await response.Content.ReadAsStreamAsync();
                if (response.IsSuccessStatusCode)
                {
                    var options = new JsonSerializerOptions
                    {
                        DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                        PropertyNameCaseInsensitive = true
                    };


                    var data = await JsonSerializer.DeserializeAsync<TModel>(responseContentstream, options);

                    // The order matters: the model is stored, a render is queued, there is a 50 ms
                    // pause, and only then does the popup open, so GenericDetail has had a chance
                    // to render into DetailShowDv first.
                    DetailModel = data;
                    await InvokeAsync(StateHasChanged);
                    await Task.Delay(50);
                    await ShowDetailPopup();
                    StateHasChanged();
                }
                else
                {
                    var options = new JsonSerializerOptions
                    {
                        DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                        PropertyNameCaseInsensitive = true
                    };
                    // The error body is read as a Response. "GlobalItem" and "NotFound" get their
                    // own messages. Any other message hides the loader and shows nothing more.
                    var errormsg = await JsonSerializer.DeserializeAsync<PelmeNia.OtherMethods.Response>(responseContentstream, options);

                    await JS.InvokeVoidAsync("HideLoader");
                    if (errormsg?.Message == "GlobalItem")
                        await JS.InvokeVoidAsync("ErrorMessage", "Sytem Entry, Can't be Changed !");

                    if (errormsg?.Message == "NotFound")
                        await JS.InvokeVoidAsync("ErrorMessage", "Entry Could not be Found !");

                }
            }
            catch (Exception ex)
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }
        /// <summary>
        /// Turns the raw text in SearchValues into a new TModel, converting each text value to its
        /// property's type, stamps CompId with comp.Id and raises TableSearch with the page, size
        /// and deleted-list flag. Only properties that have a SearchValues entry are set, which
        /// means the visible ones RenderTable registered.
        /// </summary>
        private async Task SearchTableWiseData(int PageRecordSize, int PageNumberSelected, bool IsDeletedList)
        {
            await JS.InvokeVoidAsync("ShowLoader");

            // A fresh instance per search, so properties without input keep their defaults.
            var searchModel = Activator.CreateInstance<TModel>();

            foreach (var prop in typeof(TModel).GetProperties())
            {
                if (SearchValues.ContainsKey(prop.Name))
                {
                    string inputVal = SearchValues[prop.Name];

                    // Blank or whitespace input skips the property. A nullable property is set to
                    // null, and any other keeps the default it got from Activator, for example 0
                    // for int.
                    if (string.IsNullOrWhiteSpace(inputVal))
                    {
                        // Keep null for optional properties
                        if (Nullable.GetUnderlyingType(prop.PropertyType) != null)
                        {
                            prop.SetValue(searchModel, null);
                        }
                        continue;
                    }

                    object? convertedValue = null;
                    // Conversion goes by the underlying type, so int and int? parse alike. For
                    // bool, "1" gives true, "0" false, "True" true, and "yes" false.
                    var targetType = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;

                    try
                    {
                        if (targetType == typeof(string))
                        {
                            convertedValue = inputVal;
                        }
                        else if (targetType == typeof(int))
                        {
                            // Unparsable numbers fall back to zero instead of failing. "12" gives
                            // 12, while "abc" gives 0, and that 0 is sent as the search value.
                            convertedValue = int.TryParse(inputVal, out int res) ? res : 0;
                        }
                        else if (targetType == typeof(decimal))
                        {
                            convertedValue = decimal.TryParse(inputVal, out decimal res) ? res : 0m;
                        }
                        else if (targetType == typeof(DateTime))
                        {
                            // An unparsable date becomes DateTime.MinValue.
                            convertedValue = DateTime.TryParse(inputVal, out DateTime res) ? res : DateTime.MinValue;
                        }
                        else if (targetType == typeof(bool))
                        {
                            // 1. Check for hardcoded "1" or "0" first
                            if (inputVal == "1")
                                convertedValue = true;
                            else if (inputVal == "0")
                                convertedValue = false;
                            // 2. Fallback to standard parsing (checks for "True"/"False")
                            else
                                convertedValue = bool.TryParse(inputVal, out bool res) ? res : false;
                        }
                        else
                        {
                            // Other types, such as long or Guid, receive the raw string. SetValue
                            // then throws ArgumentException, which is caught below, and the loop
                            // goes on with the next property.
                            convertedValue = inputVal;
                        }

                        // Set the property
                        prop.SetValue(searchModel, convertedValue);
                    }
                    catch (Exception ex)
                    {
                        // A failed conversion is reported to the user, but the search still runs
                        // with the remaining properties.
                        await JS.InvokeVoidAsync("ErrorMessage", $"Type conversion failed for {prop.Name}: {ex.Message}");
                    }
                }
            }

            // CompId is always overwritten with comp.Id when TModel has it, whatever was typed
            // into its column.
            var compIdProp = typeof(TModel).GetProperty("CompId");
            if (compIdProp != null)
            {
                compIdProp.SetValue(searchModel, comp.Id);
            }

            // The search itself is left to the parent's TableSearch handler. This method only
            // builds the model and arguments.
            await TableSearch.InvokeAsync(new TableSearchArgs
            {
                Model = searchModel,
                PageNumberSelected = PageNumberSelected,
                PageRecordSize = PageRecordSize,
                IsDeletedList = IsDeletedList
            });
        }
        #region Visble Props
        /// <summary>
        /// Recomputed by reflection on each access. It excludes properties marked ListFieldIgnore
        /// or ListFieldHidden.
        /// </summary>
        private PropertyInfo[] VisibleProps =>
            typeof(TModel).GetProperties()
                .Where(p =>
                    p.GetCustomAttribute<ListFieldIgnoreAttribute>() == null &&
                    p.GetCustomAttribute<ListFieldHiddenAttribute>() == null)
                .ToArray();
        #endregion

        #region SelectAll CheckBox method
        /// <summary>
        /// Sets IsSelected on every row in Model.Data1 to the checkbox state when TModel has a
        /// writable IsSelected property. Otherwise the rows are left unchanged.
        /// </summary>
        private void SelectAllRows(ChangeEventArgs e)
        {
            bool isChecked = (bool)e.Value;
            foreach (var item in Model.Data1)
            {
                // Locate the property and set it 
                var propInfo = typeof(TModel).GetProperty("IsSelected");
                if (propInfo != null && propInfo.CanWrite)
                {
                    propInfo.SetValue(item, isChecked);
                }
            }

        }
        #endregion
        /// <summary>
        /// Navigates to the bulk-edit page with the checked ids joined by commas. For example,
        /// ["7","9"] gives "/editbulk/{ClassName}/{comp.Id}?ids=7,9". With nothing checked it
        /// returns silently.
        /// </summary>
        private async Task EditBulk()
        {

            var selectedRows = await JS.InvokeAsync<List<string>>("getSelectedRows");
            if (selectedRows == null || selectedRows.Count == 0) return;


            var idsString = string.Join(",", selectedRows);

            Nav.NavigateTo($"/editbulk/{ClassName}/{comp.Id}?ids={idsString}");
        }
        /// <summary>
        /// Works in two modes. A non-blank idValue stars or unstars that single row, with a null
        /// name stored as empty. A blank idValue takes id-to-name pairs of the checked rows from
        /// the browser. The compId argument is not read here.
        /// </summary>
        private async Task StarUnstarAction(string type, string idValue, string name, string compId)
        {
            Dictionary<string, string>? selectedRows = new Dictionary<string, string>();

            if (!string.IsNullOrWhiteSpace(idValue))
            {
                selectedRows.Add(idValue, name ?? string.Empty);
            }
            else
            {
                // Get selected checkbox values from JS
                selectedRows = await JS.InvokeAsync<Dictionary<string, string>>("getStarUnstarSelectedRows");
                // Unlike the other bulk actions, an empty selection here shows PopUpError instead
                // of returning silently.
                if (selectedRows == null || selectedRows.Count == 0)
                {
                    await JS.InvokeVoidAsync("PopUpError");
                    return;
                }
                Console.WriteLine(selectedRows.Count);
            }
            string url = "No";
            StarUnstar starUnstar = new StarUnstar();
            // CreatedBy is set for both star and unstar requests.
            starUnstar.CreatedBy = UserId;
            if (type == "star")
            {
                starUnstar.Id = selectedRows;
                // BaseUri with its trailing slash removed.
                starUnstar.Host = Nav.BaseUri.TrimEnd('/');
                starUnstar.ControllerName = ClassName;
                url = $"UserClip/MarkStar";

            }
            else
            {
                // Unstar sends only the ids, without names, host or controller name.
                starUnstar.UnStarId = selectedRows.Keys.ToList();
                url = $"UserClip/UnMarkStar";
            }

            // Posts to UserClip/MarkStar or UserClip/UnMarkStar on the API chosen for ClassName.
            var response = await (await ApiFactory.CreateClient(GetApiName(ClassName), false, true)).PostAsJsonAsync(url, starUnstar);

            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();
                await JS.InvokeVoidAsync("PopUpSuccess");
                // On success the list is reloaded first, then the success popup is shown, then the
                // user's clipped data is refreshed.
                await ClippedDataState.LoadAsync(AuthContext.UserId);
            }
            else
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }
        /// <summary>
        /// Sends the checked ids as a JSON list, with compId and ActionType in the query string, to
        /// an action chosen by type. "active" and "inactive" go to ActiveInactiveSelected,
        /// "deletetemp" goes to DeleteSelectedTemp, and anything else, such as "verify", goes to
        /// VerifyUnverifySelected.
        /// </summary>
        private async Task VerifyUnverifyActiveInactiveBulk(string compId, string ActionType)
        {

            var selectedRows = await JS.InvokeAsync<List<string>>("getSelectedRows");
            if (selectedRows == null || selectedRows.Count == 0) return;


            var idsString = string.Join(",", selectedRows);
            // Join then split gives back the same list for plain ids. For example, ["7","9"]
            // becomes "7,9" and then ["7","9"] again.
            var selectedIdList = idsString.Split(',').ToList();

            // Call bulk verify/unverify API
            var actionname = "VerifyUnverifySelected";
            if (ActionType == "active" || ActionType == "inactive")
                actionname = "ActiveInactiveSelected";
            if (ActionType == "deletetemp")
                actionname = "DeleteSelectedTemp";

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
        /// Temporary delete of the checked rows without a confirmation prompt. It returns silently
        /// when nothing is checked.
        /// </summary>
        private async Task DeleteTempBulk(string compId)
        {

            var selectedRows = await JS.InvokeAsync<List<string>>("getSelectedRows");
            if (selectedRows == null || selectedRows.Count == 0) return;


            var idsString = string.Join(",", selectedRows);
            var selectedIdList = idsString.Split(',').ToList();

            // Call API
            var response = await (await ApiFactory.CreateClient(GetApiName(ClassName), false, true)).PostAsJsonAsync($"{ClassName}/DeleteSelectedTemp?compId={compId}", selectedIdList);
            // The body is read before the status is checked, so the failure branch can parse it.
            using var stream = await response.Content.ReadAsStreamAsync();
            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();
                await JS.InvokeVoidAsync("PopUpSuccess");
            }
            else
            {

                var errormsg = await ReadFailureAsync(stream);
                // "DeleteStop", "VerifedItem" and "NotFound" each get their own message. A null
                // result or any other message shows PopUpError.
                if (errormsg?.Message == "DeleteStop")
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry, Can't be Del !");
                else if (errormsg?.Message == "VerifedItem")
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry, Can't be Del ! One of the Reason:- Entry is Active or Verified or System Entry!");
                else if (errormsg?.Message == "NotFound")
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry Could not be Found !");
                else
                {
                    await JS.InvokeVoidAsync("PopUpError");
                }
            }
        }
        /// <summary>
        /// Exports every record, not just the current page. It fetches the list, hands it to
        /// JaltaLia to write and upload as a CSV, and on "Done" makes the browser download the file
        /// from the image and file host.
        /// </summary>
        public async Task AllDownloadCsv()
        {
            // This notice is shown before the request, so it appears even when the export later
            // fails.
            await JS.InvokeVoidAsync("SuccessMessage", "CSV download started. Click the icon next to the Company Name to re-download within 24 hours.");
            CountryTime _CountryTime = new CountryTime();
            // The time GetTime returns for Country, formatted as day, comma, abbreviated month,
            // comma, year, then an underscore and the time with dashes.
            string CsvCreateDT = Convert.ToDateTime(_CountryTime.GetTime(Country)).ToString("dd,MMM,yyyy_HH-mm-ss");
            var httpclient = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            // Both numeric path segments are 0 and the last one is false. A failed status shows
            // PopUpError and stops.
            var response = await httpclient.GetAsync($"{ClassName}/Index/{comp.Id}/{0}/{0}/false");
            if (!response.IsSuccessStatusCode) { await JS.InvokeVoidAsync("PopUpError"); return; }
            var stream = await response.Content.ReadAsStreamAsync();

            var options = new System.Text.Json.JsonSerializerOptions { PropertyNameCaseInsensitive = true };
            // The paged-result type is built at run time from ModelType, because the element type
            // is not fixed in this code.
            var pagedType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);
            var pagedObj = await System.Text.Json.JsonSerializer.DeserializeAsync(stream, pagedType, options);
            // Read by reflection and declared dynamic, so the GenericUploadAuthFiles overload is
            // bound at run time against the list's actual type.
            dynamic dataProp = pagedType.GetProperty("ListDataResult").GetValue(pagedObj);

            // The file name is ClassName, the timestamp and UserName, followed directly by the
            // first five characters of a new Guid, which makes two exports in the same second
            // unlikely to share a name.
            string fileName = (ClassName + "_" + CsvCreateDT + "_" + UserName + $"{Guid.NewGuid().ToString().Substring(0, 5)}.csv");


            JaltaLia jaltaLia = new JaltaLia(ApiFactory);
            string downloadurl = "";
            Task<string> TUploadAuthImages = jaltaLia.GenericUploadAuthFiles(dataProp, fileName, UserId);

            // With a single task this just waits for the upload.
            await Task.WhenAll(TUploadAuthImages);

            // Only the exact result "Done" counts as success. The download URL joins ImagePath,
            // "/Images/CsvFiles/" and the file name.
            if (TUploadAuthImages.Result == "Done")
            {
                downloadurl = APIImageNFilePath.ImagePath() + "/Images/CsvFiles/" + fileName;
                await JS.InvokeVoidAsync("downloadFileFromUrl", downloadurl);
                CsvState.Increment();
            }
            else
            {
                await JS.InvokeVoidAsync("ErrorMessage", "Error on Downloading Csv File!");
            }
        }
        /// <summary>
        /// Permanent delete of the checked rows. Confirmation comes first, so with nothing checked
        /// the user still confirms and then nothing is sent.
        /// </summary>
        private async Task DeleteBulk(string compId)
        {
            // A false answer ends the method before any request is made.
            bool confirmed = await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To delete the selected entries!");

            if (!confirmed)
                return;


            var selectedRows = await JS.InvokeAsync<List<string>>("getSelectedRows");
            if (selectedRows == null || selectedRows.Count == 0) return;


            var idsString = string.Join(",", selectedRows);
            var selectedIdList = idsString.Split(',').ToList();

            // Call API
            var response = await (await ApiFactory.CreateClient(GetApiName(ClassName), false, true)).PostAsJsonAsync($"{ClassName}/DeleteSelected?compId={compId}", selectedIdList);

            using var stream = await response.Content.ReadAsStreamAsync();


            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();
                await JS.InvokeVoidAsync("PopUpSuccess");
            }
            else
            {
                var errormsg = await ReadFailureAsync(stream);
                if (errormsg?.Message == "DeleteStop")
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry, Can't be Del !");
                else if (errormsg?.Message == "VerifedItem")
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry, Can't be Del ! One of the Reason:- Entry is Active or Verified or System Entry!");
                else if (errormsg?.Message == "NotFound")
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry Could not be Found !");
                else
                {
                    await JS.InvokeVoidAsync("PopUpError");
                }
            }
        }
        /// <summary>
        /// Reverts the checked rows after confirmation, in the same order of steps as DeleteBulk.
        /// Among failure messages, only "NotFound" gets its own text.
        /// </summary>
        private async Task RevertBulk(string compId)
        {
            bool confirmed = await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To Revert the selected entries!");

            if (!confirmed)
                return;


            var selectedRows = await JS.InvokeAsync<List<string>>("getSelectedRows");
            // An empty selection after confirming returns without a message.
            if (selectedRows == null || selectedRows.Count == 0) return;


            var idsString = string.Join(",", selectedRows);
            var selectedIdList = idsString.Split(',').ToList();

            // Call API
            var response = await (await ApiFactory.CreateClient(GetApiName(ClassName), false, true)).PostAsJsonAsync($"{ClassName}/RevertSelected?compId={compId}", selectedIdList);

            using var stream = await response.Content.ReadAsStreamAsync();


            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();
                await JS.InvokeVoidAsync("PopUpSuccess");
            }
            else
            {
                var errormsg = await ReadFailureAsync(stream);
                if (errormsg?.Message == "NotFound")
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry Could not be Found !");
                else
                {
                    await JS.InvokeVoidAsync("PopUpError");
                }
            }
        }
        /// <summary>
        /// Deletes one row after confirmation through a GET to
        /// "{ClassName}/DeleteSingle/{Id}/{compId}". A failure body that is not JSON makes
        /// DeserializeAsync throw, and the catch below shows PopUpError.
        /// </summary>
        private async Task DeleteSingle(string compId, string Id)
        {
            try
            {
                bool confirmed = await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To Delete This Entry!");

                if (!confirmed)
                    return;

                var response = await (await ApiFactory.CreateClient(GetApiName(ClassName), false, true)).GetAsync($"{ClassName}/DeleteSingle/{Id}/{compId}");
                // Read before the status check so the failure branch can parse it.
                var stream = await response.Content.ReadAsStreamAsync();
                if (response.IsSuccessStatusCode)
                {
                    await OnBtnInIndexData.InvokeAsync();
                    await JS.InvokeVoidAsync("PopUpSuccess");
                    return;
                }
                else
                {
                    // "VerifedItem", "NotFound", and "DeleteStop" or "GlobalItem" each return
                    // after their message. A null result or any other message falls through to
                    // PopUpError.
                    var errormsg = await JsonSerializer.DeserializeAsync<PelmeNia.OtherMethods.Response>(stream,
                            new JsonSerializerOptions
                            {
                                DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                                PropertyNameCaseInsensitive = true
                            });
                    if (errormsg?.Message == "VerifedItem")
                    {
                        await JS.InvokeVoidAsync("ErrorMessage", "This Entry is Verified or Activated!");
                        return;
                    }
                    else if (errormsg?.Message == "NotFound")
                    {
                        await JS.InvokeVoidAsync("ErrorMessage", "This Entry Can't be Founded!");
                        return;
                    }
                    else if (errormsg?.Message == "DeleteStop" || errormsg?.Message == "GlobalItem")
                    {
                        await JS.InvokeVoidAsync("ErrorMessage", "Sytem Entry, Can't be Del !");
                        return;
                    }

                    await JS.InvokeVoidAsync("PopUpError");
                }
            }
            catch (Exception ex)
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }
        /// <summary>
        /// Reverts one row after confirmation through a GET to
        /// "{ClassName}/RevertSingle/{Id}/{compId}". It reports success through OnBtnInIndexData
        /// and PopUpSuccess like the other actions.
        /// </summary>
        private async Task RevertSingle(string compId, string Id)
        {
            try
            {
                bool confirmed = await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To Revert This Entry!");

                if (!confirmed)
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
                    var errormsg = await JsonSerializer.DeserializeAsync<PelmeNia.OtherMethods.Response>(stream,
                            new JsonSerializerOptions
                            {
                                DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                                PropertyNameCaseInsensitive = true
                            });

                    // Only "NotFound" gets its own message. Other failures, and exceptions caught
                    // below, show PopUpError.
                    if (errormsg?.Message == "NotFound")
                        await JS.InvokeVoidAsync("ErrorMessage", "This Entry Can't be Founded!");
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
    }
}
