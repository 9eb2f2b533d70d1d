/*
 * Renders a generic index table for any TModel, built by reflection, with a record count, CSV
 * exports, paging, a page-size choice, per-column filter boxes, row and bulk actions and a detail
 * popup. BuildRenderTree draws the frame and hands the table to BuildSearchTable, which builds
 * headers from VisibleProps and one row per item in Model.Data1. Filter text is kept in
 * SearchValues, turned into a TModel by SearchTableWiseData and raised through TableSearch; page
 * moves are raised through PaginationPgNo, and the component renders whatever Model it is given
 * rather than loading the list itself. Row and bulk actions call the API directly, get checked ids
 * from page script and raise OnBtnInIndexData on success. The pagesize and pagenoselect fields
 * carry the last paging choice between renders and searches.
 */
using CalteMex.Components.Base;
using Microsoft.AspNetCore.Components.Forms;
using CalteMex.Components.SearchData;
using PelmeNia.Pagination;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Rendering;
using PelmeNia.OtherMethods;
using PelmeNia.ImagesMethods;
using PelmeNia.APIDataTransfer;
using Microsoft.JSInterop;
using System.Reflection;
using PelmeNia.ModelValidation;
using CalteMex.Components.GenericPages;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Linq.Expressions;

namespace CalteMex.Components.PosSetupPages.Item
{
    /// <summary>
    /// Generic over the row type: columns, row ids, status flags and the API controller name all
    /// come from reflection on TModel, its property names and its list-field attributes.
    /// </summary>
    public class IndexDataSP<TModel> : BasePage
    {
        //Searching Pagination Variables
        int pagenoselect = 1;
        /// <summary>
        /// pagesize and pagenoselect hold the page size and page number last used. PaginationPageNo
        /// sets both, and the page-size option loop also copies the selected size into pagesize.
        /// The form's submit handler reuses both values, while the Search button always starts at
        /// page 1.
        /// </summary>
        int pagesize = 25;

        /// <summary>
        /// Carries the parent's paging state (Paging1) and current rows (Data1). It defaults to a
        /// new instance so Model is not null before the parent assigns one.
        /// </summary>
        [Parameter]
        public GenericPagingViewModel1<TModel> Model { get; set; } = new GenericPagingViewModel1<TModel>();

        // ✅ Track filter text values for search properties
        private Dictionary<string, string> SearchValues = new Dictionary<string, string>();

        private readonly BuildPagingModelForBlazorHelper _pagingHelper =
            new BuildPagingModelForBlazorHelper();

        //Header caption prefix for the DeletedOn / DeletedBy columns
        public string deleteORrevert;

        /// <summary>
        /// Sort and filter icons added as raw markup to every header cell; because they are markup,
        /// they carry no Blazor event handlers.
        /// </summary>
        private const string SortFilterButtons =
            "<div><i class=\"sortButton CrurPr CT-FilterAlpha CrBdTe80Lt BrRs4 Pg3 FtSe15 BxSwCrGy HrTmSeo94 MnTpBm1 MnRt0 MnLt4\"></i> " +
            "<i class=\"filterButton CrurPr CT-FilterDots CrBdTe80Lt BrRs4 Pg3 FtSe15 BxSwCrGy HrTmSeo94 MnTpBm1 MnRt0 MnLt4\"></i></div>";

        /// <summary>
        /// CSS classes shared by every search-type chip built in AddSearchTypeButton.
        /// </summary>
        private const string SearchTypeButtonClass = "BrRs21 PgTpBm3 PgLtRt5 FtSe16 FtWt400 Br2 CrBrTt CrBdTe80Lt CrBk BxSwFgCrGy MnRt5 DyIeFx WeSeNoWp HrTmSeo94";

        //Normal Parameter EventCallback

        [Parameter]
        public bool IsDeletedList { get; set; }

        /// <summary>
        /// Runtime name of TModel. It is the controller segment in every request URL, the argument
        /// to GetApiName when a client is created, the CSV file-name prefix and part of the
        /// bulk-edit route. For a TModel named Item, bulk delete posts to "Item/DeleteSelected".
        /// </summary>
        private string ClassName
        {
            get
            {
                return typeof(TModel).Name;
            }
        }

        /// <summary>
        /// Passed straight through to GenericDetail in the detail popup; this component does not
        /// invoke it itself.
        /// </summary>
        [Parameter] public EventCallback OnBtnInDetail { get; set; }

        /// <summary>
        /// Raised with no arguments after every successful star, unstar, verify, activate, delete
        /// and revert call.
        /// </summary>
        [Parameter] public EventCallback OnBtnInIndexData { get; set; }

        /// <summary>
        /// Raised by OnResetClicked after the search type is set to "AllList"; skipped when no
        /// handler is bound.
        /// </summary>
        [Parameter] public EventCallback ResetSearch { get; set; }
        /// <summary>
        /// Receives the filter model built from the column boxes, together with the page number,
        /// page size and deleted-list flag.
        /// </summary>
        [Parameter] public EventCallback<TableSearchArgs> TableSearch { get; set; }

        /// <summary>
        /// Receives a CsPaging with the page size, page number and search type whenever the user
        /// changes page or page size.
        /// </summary>
        [Parameter] public EventCallback<CsPaging> PaginationPgNo { get; set; }

        public object PagedResult { get; set; } // This could be a strongly-typed property

        //Other Parameter & Event

        //Used for Edit Single Page.
        [Parameter]
        public EventCallback<string> LoadEditSPData { get; set; }

        //Page layout
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Export buttons appear only for users in one of these three roles. The current-page
            // export needs only this check, while the all-data export also requires the live
            // (non-deleted) list.
            bool canExtract = AuthContext.IsInRole("DataExtract") || AuthContext.IsInRole("Owner") || AuthContext.IsInRole("Administrator");

            // Sequence numbers are literal constants, so each frame keeps the same number on every
            // render; Blazor's diff uses them to match old and new frames. Each helper method
            // numbers its own frames from 0.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "CrBdWe Wh100p BrTp3 Br1 CrBrTe PgLtRt10 PgTpBm10 BrRs10");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "id", "CommonPg");
            builder.AddAttribute(4, "class", "MnBm3 Wh100p OwXAo Pg10 Mm:Pg0 Le:Pg0");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "DyFx Wh100p Gp5");

            //Total record count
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
            // NetRecords from Paging1 is shown as the total-count badge.
            builder.AddContent(17, Model.Paging1.NetRecords);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            //Download all data
            if (!IsDeletedList && canExtract)
            {
                // Whole-data CSV export. The click runs AllDownloadCsv, which fetches the full
                // list from the API instead of using the rows on screen.
                builder.OpenElement(18, "div");
                builder.AddAttribute(19, "class", "DyIeBk VwOyDp");
                builder.OpenElement(20, "div");
                builder.AddAttribute(21, "class", "LtSeNe DyFx Mn0 Pg0 CrurPr");
                builder.OpenElement(22, "div");
                builder.AddAttribute(23, "id", "AllDownloadExcelBtn");
                builder.AddAttribute(24, "class", "Br1 CrBrTe80Lt DyFx Pg0 BrRs5 TePgBn ToolTipButton PnRe");
                // ot carries the tooltip settings string built by ToolTip.
                builder.AddAttribute(25, "ot", ToolTip("Download All Data in Csv"));
                builder.AddAttribute(26, "onclick", Click(AllDownloadCsv));
                builder.AddMarkupContent(27, "<i class=\"CT-ExcelDownloadLine PgTpBm6 PgLtRt8 FtSe18\"></i>");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            //Current search type
            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "DyIeBk");
            // Chip row. A deleted list always gets a "Deleted Data" chip, and a chip is added when
            // the search type is DateList, TableList or FilterList; "AllList" or any other value
            // adds none. Every chip's click ends in OnResetClicked, either directly or through
            // ReloadIndex.
            if (IsDeletedList)
            {
                AddSearchTypeButton(builder, "Deleted Data", Click(ReloadIndex));
            }
            if (Model.Paging1.CurrentSearchType == "DateList")
            {
                AddSearchTypeButton(builder, "Date Search", Click(OnResetClicked));
            }
            if (Model.Paging1.CurrentSearchType == "TableList")
            {
                AddSearchTypeButton(builder, "Table Search", Click(OnResetClicked));
            }
            if (Model.Paging1.CurrentSearchType == "FilterList")
            {
                AddSearchTypeButton(builder, "Filter Search", Click(OnResetClicked));
            }
            builder.CloseElement();

            //Page buttons
            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "FxGw1 DyFx FxJyCtFxEd");
            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "DyIeBk");
            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "LtSeNe DyFx Mn0 Pg0");
            // Paging strip with a previous arrow, numbered buttons and a next arrow; every link is
            // built by AddPageLink and routes through GoToPage.
            if (Model.Paging1.ShowPagePreviousLink)
            {
                AddPageLink(builder, "Br1 CrBrTe80Lt DyFx Pg0 MnRt3 BrRs5 TePgBn", "PgTp5 PgLtRt10 FtSe18 FtWt400", Model.Paging1.PageNumberSelected - 1, "CT-ArrowLeftCircleSolid");
            }
            // Numbered buttons start at PageStartNumber and run for PageSelectButtonCount. With a
            // start of 4 and a count of 5 the buttons read 4 to 8, and if page 6 is selected its
            // box gets the extra TePgBnAe class.
            for (int c = 0; c < Model.Paging1.PageSelectButtonCount; c++)
            {
                // Page number for this button, compared with PageNumberSelected to choose the
                // highlighted box class.
                int pageNo = Model.Paging1.PageStartNumber + c;
                string boxClass = pageNo == Model.Paging1.PageNumberSelected
                    ? "Br1 CrBrTe80Lt DyFx Pg0 MnRt3 BrRs5 TePgBn TePgBnAe"
                    : "Br1 CrBrTe80Lt DyFx Pg0 MnRt3 BrRs5 TePgBn";
                AddPageLink(builder, boxClass, "PgTpBm3 PgLtRt10 FtSe18 FtWt400", pageNo, null);
            }
            // The next arrow targets PageNumberSelected + 1. ShowPageNextLink decides whether it
            // appears; this code does not check the last page itself.
            if (Model.Paging1.ShowPageNextLink)
            {
                AddPageLink(builder, "Br1 CrBrTe80Lt DyFx Pg0 MnRt3 BrRs5 TePgBn", "PgTp5 PgLtRt10 FtSe18 FtWt400", Model.Paging1.PageNumberSelected + 1, "CT-ArrowRightCircleSolid");
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            //Current page download and page size
            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "FxGw1 DyFx FxJyCtFxEd");
            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "DyIeBk MnRt3 VwOyDp");
            // The current-page export depends only on the role check, so it also appears on the
            // deleted list.
            if (canExtract)
            {
                builder.OpenElement(40, "div");
                builder.AddAttribute(41, "class", "LtSeNe DyFx Mn0 Pg0 CrurPr");
                builder.OpenElement(42, "div");
                builder.AddAttribute(43, "id", "DownloadExcel");
                builder.AddAttribute(44, "class", "Br1 CrBrTe80Lt DyFx Pg0 BrRs5 TePgBn ToolTipButton PnRe");
                builder.AddAttribute(45, "ot", ToolTip("Download Current Page Csv"));
                // A plain HTML onclick string, so page script runs it directly rather than a
                // Blazor handler. The file is named after CurrentControllerName plus "-Data", and
                // the data is read from the table with id IndexTable, the id that BuildSearchTable
                // gives the rendered table.
                builder.AddAttribute(46, "onclick", "DownloadCsv('" + Model.Paging1.CurrentControllerName + "-Data','IndexTable');");
                builder.AddMarkupContent(47, "<i class=\"CT-ExcelSolid PgTpBm6 PgLtRt8 FtSe18\"></i>");
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenElement(48, "div");
            builder.AddAttribute(49, "class", "DyIeBk");
            builder.OpenElement(50, "div");
            builder.AddAttribute(51, "class", "TxBxCnAeCr");
            builder.OpenElement(52, "select");
            builder.AddAttribute(53, "style", "width:max-content;");
            builder.AddAttribute(54, "type", "text");
            builder.AddAttribute(55, "class", "TxBxCnAe CrBrTe80Lt PgTpBm4 PgLtRt3");
            // Two-way binding is wired by hand. value shows PageRecordSize, and onchange parses
            // the chosen option as an int, stores it in Paging1 and jumps to page 1 through
            // GoToPage, which then sends the new size. Changing 25 to 50 while on page 3 therefore
            // requests page 1 with 50 rows.
            builder.AddAttribute(56, "value", BindConverter.FormatValue(Model.Paging1.PageRecordSize));
            builder.AddAttribute(57, "onchange", EventCallback.Factory.CreateBinder(this, async (int value) =>
            {
                Model.Paging1.PageRecordSize = value;
                await GoToPage(1);
            }, Model.Paging1.PageRecordSize));
            // Tells Blazor that the onchange binder updates "value", so the diff keeps the
            // select's shown value in step with the bound field.
            builder.SetUpdatesAttributeName("value");
            // Options come from PageSizeSelectList. The option equal to PageRecordSize is marked
            // selected and also copied into pagesize, so searches started later use the size the
            // parent currently reports even when it was not changed through PaginationPageNo.
            for (int f = 0; f < Model.Paging1.PageSizeSelectList.Count(); f++)
            {
                int size = Model.Paging1.PageSizeSelectList.ElementAt(f);
                builder.OpenElement(58, "option");
                if (Model.Paging1.PageRecordSize == size)
                {
                    pagesize = size;
                    builder.AddAttribute(59, "selected", "selected");
                }
                builder.AddAttribute(60, "value", size);
                builder.AddContent(61, size);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            //Data table with search row
            builder.OpenElement(62, "div");
            builder.AddAttribute(63, "class", "OwXAo OwYAo HtMx70vh");
            // The table sits inside an EditForm over Data1, so its column inputs belong to one
            // form. A valid submit searches with the stored pagesize and pagenoselect and so keeps
            // the current page, while the Search button always asks for page 1.
            builder.OpenComponent<EditForm>(64);
            builder.AddComponentParameter(65, "Model", Model.Data1);
            builder.AddComponentParameter(66, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => SearchTableWiseData(pagesize, pagenoselect, IsDeletedList)));
            // The EditForm passes this id through as an extra attribute on the form element; the
            // Clear Document link calls FormReset with the same id.
            builder.AddComponentParameter(67, "id", "TableSearchID");
            // The child content ignores the EditContext and returns BuildSearchTable as the
            // RenderFragment, so the whole table is rebuilt whenever the form renders.
            builder.AddComponentParameter(68, "ChildContent", (RenderFragment<EditContext>)(context => BuildSearchTable));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            //Detail popup
            builder.OpenElement(69, "div");
            // Detail popup shell, rendered with DyNe and opened and closed by page script. Its
            // close button calls CT.CePpById with this same id.
            builder.AddAttribute(70, "id", "DetailPopUp4");
            builder.AddAttribute(71, "class", "ModalCT DyNe");
            builder.AddAttribute(72, "style", "z-index:2000000000;");
            builder.AddMarkupContent(73, "<span class=\"CloseBtn FtSe25 FtWt800 CrurPr PnAe CrBdWe CrBrBk BrRs50p BxSwCrGy HrCrBdTe AnCr HrTmRe360Se1o5\" style=\"right:10px; top:10px; height:30px;width:30px;\" onclick=\"CT.CePpById({ id: 'DetailPopUp4',});\"> &times;</span>");
            builder.OpenElement(74, "div");
            builder.AddAttribute(75, "class", "PgTp15 PgBm20");
            builder.AddAttribute(76, "id", "DetailShowDv");
            // GenericDetail is rendered only once DetailModel holds a record; until then the popup
            // shows "Loading...".
            if (DetailModel != null)
            {
                builder.OpenComponent<GenericDetail<TModel>>(77);
                builder.AddComponentParameter(78, "DetailModel", DetailModel);
                builder.AddComponentParameter(79, "OnBtnInDetail", OnBtnInDetail);
                builder.CloseComponent();
            }
            else
            {
                builder.AddMarkupContent(80, "<h3>Loading...</h3>");
            }
            builder.CloseElement();
            builder.AddMarkupContent(81, "<div class=\"DyFx FxJyCtFxEd PgTp20 PgBm20\"></div>");
            builder.CloseElement();
        }

        /// <summary>
        /// Builds the validators, the header row and one body row per item. The headers and the
        /// cells both iterate VisibleProps, so each header lines up with its cell.
        /// </summary>
        private void BuildSearchTable(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();
            builder.OpenComponent<ValidationSummary>(1);
            builder.CloseComponent();

            builder.OpenElement(2, "table");
            // IndexTable is the id that the current-page CSV export and the select-all checkbox
            // script both pass to page script.
            builder.AddAttribute(3, "id", "IndexTable");
            builder.AddAttribute(4, "class", "Wh100p BrCeCe Br1 CrBrGy90Lt TeSd FtSe12 Mm:FtSe16");
            builder.OpenElement(5, "thead");
            builder.AddAttribute(6, "class", "CrBk Wh100p TeLtFd PnSy PnTp0 WeSeNoWp");
            builder.AddAttribute(7, "style", "z-index:999");
            builder.OpenElement(8, "tr");
            builder.AddAttribute(9, "class", "Br1 CrBrGy80Lt VlAnTp CrBdTe90Lt");

            AddToolbarHeader(builder);

            foreach (var prop in VisibleProps)
            {
                // Creates an empty entry for each visible column before its header is built.
                // AddHeaderCell reads SearchValues[prop.Name] with the indexer, which throws
                // KeyNotFoundException for a missing key. Existing entries are kept, so typed
                // filters survive re-renders.
                if (!SearchValues.ContainsKey(prop.Name))
                {
                    SearchValues[prop.Name] = "";
                }

                // DeletedOn and DeletedBy are relabelled by list type. On the deleted list they
                // read "Deleted_On" and "Deleted_By" with input ids IxDeletedOn and IxDeletedBy;
                // otherwise they read "Reverted_On" and "Reverted_By" with IxRevertedOn and
                // IxRevertedBy. Their SearchValues keys stay the property names, and
                // deleteORrevert is overwritten on every render.
                if (prop.Name == "DeletedOn" || prop.Name == "DeletedBy")
                {
                    deleteORrevert = IsDeletedList ? "Deleted" : "Reverted";
                    string suffix = prop.Name == "DeletedOn" ? "On" : "By";
                    AddHeaderCell(builder, prop, deleteORrevert + "_" + suffix, "FxGw1", "Ix" + deleteORrevert + suffix);
                }
                else
                {
                    // Other columns use GetDisplayName for the caption and "Ix" plus the property
                    // name for the input id, so a VerifiedOn column gets IxVerifiedOn, the id that
                    // OnAfterRenderAsync targets.
                    AddHeaderCell(builder, prop, GetDisplayName(prop), "FxGw1 MnRt3", "Ix" + prop.Name);
                }
            }

            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(10, "tbody");
            builder.AddAttribute(11, "class", "VrAnTp");
            builder.AddAttribute(12, "id", "CommonData");
            // One row per item in Data1; an empty list leaves the tbody empty.
            foreach (var item in Model.Data1)
            {
                AddDataRow(builder, item);
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Builds the first header cell, which holds the select-all checkbox and the bulk and
        /// search buttons; which buttons appear depends on IsDeletedList.
        /// </summary>
        private void AddToolbarHeader(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "th");
            builder.AddAttribute(1, "class", "Br1 CrBrTe90Lt Pg5 TtAnLt");
            builder.AddAttribute(2, "style", "z-index:1000;");
            builder.AddAttribute(3, "data-label", "OuterHeading");
            builder.AddMarkupContent(4, "<span class=\"headerTitle DyNe\">\r\n                                OuterHeading\r\n                            </span>");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "Pg5 TtAnLt FtWt600 DyFx FxDnCn FxJyCtFxEd");

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp");
            // The select-all checkbox is raw markup wired to the page script StAllCheckBox with
            // the table id, not to a Blazor handler.
            builder.AddMarkupContent(9, "<span class=\"CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp3 Mm:PgTp4 PgLtRt2 Mm:PgLtRt5 BxSwCrGy FtSe14 Mm:FtSe17 HrTmSeo94 MnRt10\"><input type=\"checkbox\" id=\"SelectAllCheckbox\" onclick=\"StAllCheckBox('SelectAllCheckbox','IndexTable')\"></span>");
            // The live list gets bulk edit and DeleteTempBulk. The deleted list gets DeleteBulk
            // and RevertBulk instead, and both ask for confirmation before they read the checked
            // rows.
            if (!IsDeletedList)
            {
                AddIconLink(builder, "BulkEditBtn", null, "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 MnRt8 ToolTipButton PnRe HrTmSeo94 VwOyDp", "Edit Bulk Entries", Click(EditBulk), "CT-EditFileLine");
                AddIconLink(builder, "BulkDeleteBtnTemp", null, "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8 ", "Delete Bulk Entries", Click(() => DeleteTempBulk(comp.Id)), "CT-DeletePageSolid");
            }
            else
            {
                AddIconLink(builder, "BulkDeleteBtn", null, "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8 ", "Delete Bulk Entries", Click(() => DeleteBulk(comp.Id)), "CT-DeletePageSolid");
                AddIconLink(builder, "BulkRevertBtn", null, "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8 ", "Revert Bulk Entries", Click(() => RevertBulk(comp.Id)), "CT-CommentLeftSolid");
            }
            // Reset appears on both lists; ReloadIndex ends in OnResetClicked.
            AddIconLink(builder, "RefreshIndexBtn", null, "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8 ", "Reset", Click(ReloadIndex), "CT-RefreshArrowLine");
            builder.CloseElement();

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp");
            // Clear Document calls the page script FormReset on the form id. In this component,
            // SearchValues changes only through the inputs' onchange binders.
            builder.AddMarkupContent(12, "<a id=\"ClearDocumentBtn\" class=\"CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt12 \" ot='{\"Tt\":\"Clear Document\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}' onclick=\"FormReset('TableSearchID');\"><i class=\"CT-ClearDocument\"></i></a>");
            // Search always asks for page 1 with the current pagesize and list type.
            AddIconLink(builder, "SearchRightSolidBtn", null, "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8", "Search Entries", Click(() => SearchTableWiseData(pagesize, 1, IsDeletedList)), "CT-SearchRightSolid");
            if (!IsDeletedList)
            {
                // ShowMoreBtn calls ShowIndexMoreBtns. The extra bulk buttons below carry the
                // ShowMoreBtnDv or ShowMoreBtnOrDv classes and start with display:none.
                builder.AddMarkupContent(13, "<a id=\"ShowMoreBtn\" class=\"CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8\" ot='{\"Tt\":\"Click to See More Options\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}' onclick=\"ShowIndexMoreBtns()\"><i class=\"CT-ArrowDownCircleSolid\"></i></a>");
                // Active and inactive post through VerifyUnverifyActiveInactiveBulk. The
                // lower-case action word also chooses the API action there.
                AddIconLink(builder, "BulkActiveBtn", "display:none;", "ShowMoreBtnDv CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8 ", "Active Bulk Entries", Click(() => VerifyUnverifyActiveInactiveBulk(comp.Id, "active")), "CT-BulbOn");
                AddIconLink(builder, "BulkInactiveBtn", "display:none;", "ShowMoreBtnDv CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8", "Inactive Bulk Entries", Click(() => VerifyUnverifyActiveInactiveBulk(comp.Id, "inactive")), "CT-BulbOff");
            }
            builder.CloseElement();

            if (!IsDeletedList)
            {
                builder.OpenElement(14, "div");
                builder.AddAttribute(15, "style", "display:none;");
                builder.AddAttribute(16, "class", "ShowMoreBtnOrDv DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp");
                AddIconLink(builder, "BulkVerifyBtn", "display:none;", "ShowMoreBtnDv CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt12", "Verify Bulk Entries", Click(() => VerifyUnverifyActiveInactiveBulk(comp.Id, "verify")), "CT-VerifySolid");
                AddIconLink(builder, "BulkUnverifyBtn", "display:none;", "ShowMoreBtnDv CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8", "Unverify Bulk Entries", Click(() => VerifyUnverifyActiveInactiveBulk(comp.Id, "unverify")), "CT-VerifyNotSolid");
                // Bulk star and unstar pass an empty id, so StarUnstarAction takes the ids from
                // the checked rows instead.
                AddIconLink(builder, "BulkStartBtn", "display:none;", "ShowMoreBtnDv CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8", "Star Mark Bulk Entries", Click(() => StarUnstarAction("star", "", "", comp.Id)), "CT-StarSolid");
                AddIconLink(builder, "BulkUnstartBtn", "display:none;", "ShowMoreBtnDv CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8", "Unstar Mark Bulk Entries", Click(() => StarUnstarAction("unstar", "", "", comp.Id)), "CT-UnstarSolid");
                builder.CloseElement();
                builder.AddMarkupContent(17, "<div style=\"display:none;\" class=\"ShowMoreBtnOrDv DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp\"><a id=\"HideMoreBtn\" style=\"display:none;\" class=\"ShowMoreBtnDv CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8\" ot='{\"Tt\":\"Click to Hide More Options\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}' onclick=\"ShowIndexMoreBtns()\"><i class=\"CT-ArrowUpCircleSolid\"></i></a></div>");
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Builds one column header: the caption, the sort and filter icons, and a text filter
        /// whose value is bound to SearchValues under the property name.
        /// </summary>
        private void AddHeaderCell(RenderTreeBuilder builder, PropertyInfo prop, string title, string titleClass, string inputId)
        {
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
            // The value shows the stored filter, and onchange writes the new text back, so
            // SearchValues updates when the input's change event fires rather than on each
            // keystroke. prop is this call's parameter, so each box writes its own key.
            builder.AddAttribute(19, "value", BindConverter.FormatValue(SearchValues[prop.Name]));
            builder.AddAttribute(20, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => SearchValues[prop.Name] = value, SearchValues[prop.Name]));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Builds one row: an action cell whose buttons depend on the list type and on status flags
        /// read by reflection, then one cell per visible property.
        /// </summary>
        private void AddDataRow(RenderTreeBuilder builder, TModel item)
        {
            // Optional properties are read by name. If TModel lacks one, or a flag's value is not
            // a bool, the result is null. Id and Name become strings for the checkbox attributes
            // and the click handlers.
            string idValue = typeof(TModel).GetProperty("Id")?.GetValue(item)?.ToString();
            string nameValue = typeof(TModel).GetProperty("Name")?.GetValue(item)?.ToString();
            var verifiedStatus = typeof(TModel).GetProperty("VerifiedStatus")?.GetValue(item) as bool?;
            var activeStatus = typeof(TModel).GetProperty("ActiveStatus")?.GetValue(item) as bool?;
            var globalStatus = typeof(TModel).GetProperty("GlobalStatus")?.GetValue(item) as bool?;
            var selectStatus = typeof(TModel).GetProperty("SelectStatus")?.GetValue(item) as bool?;

            builder.OpenElement(0, "tr");
            builder.AddAttribute(1, "class", "Wh100p");
            builder.OpenElement(2, "td");
            builder.AddAttribute(3, "class", "Pg10 Br1 CrBrTe90Lt");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "DyFx");

            // Deleted-list rows get a checkbox with ClipStatus "Selected" plus single delete and
            // revert buttons, each of which confirms first.
            if (IsDeletedList)
            {
                AddRowCheckbox(builder, "Selected", idValue, nameValue);
                AddIconLink(builder, "DeleteBtn-item.Id", null, "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 MnRt8 ToolTipButton PnRe HrTmSeo94", "Delete Entry", Click(() => DeleteSingle(comp.Id, idValue)), "CT-DeletePageSolid");
                AddIconLink(builder, "RevertBtn-item.Id", null, "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 MnRt8 ToolTipButton PnRe HrTmSeo94", "Revert Entry", Click(() => RevertSingle(comp.Id, idValue)), "CT-CommentLeftSolid");
            }
            else
            {
                // On the live list, a starred item (SelectStatus true) gets ClipStatus "Selected"
                // and an unstar button. Anything else, including a null or missing SelectStatus,
                // gets "UnSelected" and a star button.
                if (selectStatus.GetValueOrDefault())
                {
                    AddRowCheckbox(builder, "Selected", idValue, nameValue);
                    AddIconLink(builder, "UnstarMarkBtn-" + idValue, null, "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17  MnRt8 ToolTipButton PnRe HrTmSeo94", "Mark Unstar the Entry", Click(() => StarUnstarAction("unstar", idValue, nameValue, comp.Id)), "CT-StarSolid");
                }
                else
                {
                    AddRowCheckbox(builder, "UnSelected", idValue, nameValue);
                    AddIconLink(builder, "StarMarkBtn-" + idValue, null, "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17  MnRt8 ToolTipButton PnRe HrTmSeo94", "Mark Star the Entry", Click(() => StarUnstarAction("star", idValue, nameValue, comp.Id)), "CT-UnstarSolid");
                }

                //Only unverified, inactive and non-system entries can be edited
                if (verifiedStatus == false && activeStatus == false && globalStatus == false)
                {
                    // Comparing a bool? with false holds only for an actual false, so an item
                    // missing any of the three flags, or holding null in one, never shows this
                    // button. The click passes the row id to the parent through LoadEditSPData.
                    AddIconLink(builder, "EditBtn-item.Id", null, "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17  MnRt8 ToolTipButton PnRe HrTmSeo94", "Edit Data", Click(() => OnEditSP(idValue)), "CT-EditFileLine FtWt800");
                }
            }

            builder.CloseElement();
            builder.CloseElement();

            foreach (var prop in VisibleProps)
            {
                // Each cell shows the raw property value. A DateTime with a ListFieldDateFormat
                // attribute is formatted with that attribute's Format. A DateTime? holding a value
                // boxes to DateTime and is formatted too, while null renders an empty cell.
                object value = prop.GetValue(item);
                var dateFormat = prop.GetCustomAttributes(typeof(ListFieldDateFormatAttribute), false).FirstOrDefault() as ListFieldDateFormatAttribute;
                if (dateFormat != null && value is DateTime date)
                {
                    value = date.ToString(dateFormat.Format);
                }

                builder.OpenElement(6, "td");
                builder.AddAttribute(7, "class", "Pg10 Br1 CrBrTe90Lt");
                builder.AddContent(8, value);
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// ClipStatus marks a row as starred ("Selected") or not ("UnSelected"). The id goes into
        /// both data-id and value, and the item name into name.
        /// </summary>
        private void AddRowCheckbox(RenderTreeBuilder builder, string clipStatus, string idValue, string nameValue)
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
        /// Shared anchor builder. style is written only when given, which is how the extra bulk
        /// buttons start hidden; the icon is added as raw markup.
        /// </summary>
        private void AddIconLink(RenderTreeBuilder builder, string id, string style, string cssClass, string toolTip, EventCallback<MouseEventArgs> onClick, string iconClass)
        {
            builder.OpenElement(0, "a");
            builder.AddAttribute(1, "id", id);
            if (style != null)
            {
                builder.AddAttribute(2, "style", style);
            }
            builder.AddAttribute(3, "class", cssClass);
            builder.AddAttribute(4, "ot", ToolTip(toolTip));
            builder.AddAttribute(5, "onclick", onClick);
            builder.AddMarkupContent(6, $"<i class=\"{iconClass}\"></i>");
            builder.CloseElement();
        }

        /// <summary>
        /// Search-type chip whose id is the current search type plus "-BnID", for example
        /// "TableList-BnID".
        /// </summary>
        private void AddSearchTypeButton(RenderTreeBuilder builder, string text, EventCallback<MouseEventArgs> onClick)
        {
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "type", "button");
            builder.AddAttribute(2, "id", Model.Paging1.CurrentSearchType + "-BnID");
            builder.AddAttribute(3, "class", SearchTypeButtonClass);
            builder.AddAttribute(4, "onclick", onClick);
            builder.AddMarkupContent(5, text + " &nbsp;<i class=\"CT-CrossCircelSolid PgTp2\"></i>");
            builder.CloseElement();
        }

        /// <summary>
        /// Page link that shows an icon when iconClass is given (the previous and next arrows) and
        /// otherwise the page number as text; the click calls GoToPage(pageNo).
        /// </summary>
        private void AddPageLink(RenderTreeBuilder builder, string boxClass, string linkClass, int pageNo, string iconClass)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", boxClass);
            builder.OpenElement(2, "a");
            builder.AddAttribute(3, "class", linkClass);
            builder.AddAttribute(4, "onclick", Click(() => GoToPage(pageNo)));
            if (iconClass != null)
            {
                builder.AddMarkupContent(5, $"<i class=\"{iconClass}\"></i>");
            }
            else
            {
                builder.AddContent(6, pageNo);
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Builds the tooltip settings string for the ot attribute by splicing text into the Tt
        /// field. The other fields are fixed and match the literal tooltips in the raw-markup
        /// buttons.
        /// </summary>
        private static string ToolTip(string text)
        {
            return "{\"Tt\":\"" + text + "\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}";
        }

        /// <summary>
        /// Both overloads wrap a handler in an EventCallback whose receiver is this component, so
        /// Blazor re-renders the component once the handler, or its returned task, finishes.
        /// </summary>
        private EventCallback<MouseEventArgs> Click(Func<Task> handler)
        {
            return EventCallback.Factory.Create<MouseEventArgs>(this, handler);
        }

        private EventCallback<MouseEventArgs> Click(Action handler)
        {
            return EventCallback.Factory.Create<MouseEventArgs>(this, handler);
        }

        /// <summary>
        /// Resends the current paging state with only the page number changed. The page size is
        /// read from Paging1 at click time, so a size that was just changed is used.
        /// </summary>
        private Task GoToPage(int pageNo)
        {
            return PaginationPageNo(Model.Paging1.PaginationDvId, Model.Paging1.NetRecords, Model.Paging1.DataDvId, Model.Paging1.PageRecordSize, pageNo, Model.Paging1.CurrentSearchFormId, Model.Paging1.CurrentSearchType);
        }

        private Task ReloadIndex()
        {
            // Reset reloads this item's price list from page 1 without a search.
            return OnResetClicked();
        }

        /// <summary>
        /// Sets the search type to "AllList" before notifying the parent, so the next render shows
        /// no search chip even when no ResetSearch handler is bound. A null Model or Paging1 skips
        /// that step.
        /// </summary>
        private async Task OnResetClicked()
        {
            if (Model?.Paging1 != null)
            {
                Model.Paging1.CurrentSearchType = "AllList";
            }

            if (ResetSearch.HasDelegate)
                await ResetSearch.InvokeAsync();
        }

        /// <summary>
        /// Shows the loader, stores the page size and page number for later form submits, and
        /// raises PaginationPgNo with a CsPaging that carries only the size, page number and search
        /// type.
        /// </summary>
        private async Task PaginationPageNo(string PaginationDvId, int NetRecord, string DataDvId, int PageSize, int PageNoSelected, string CurrentSearchFormId, string CurrentSearchType)
        {
            await JS.InvokeVoidAsync("ShowLoader");

            pagesize = PageSize;
            pagenoselect = PageNoSelected;
            Console.WriteLine("SearchType=" + CurrentSearchType);
            var request = new CsPaging
            {
                PageRecordSize = PageSize,
                PageNumberSelected = PageNoSelected,
                CurrentSearchType = CurrentSearchType
            };

            await PaginationPgNo.InvokeAsync(request);
        }

        ////For Drop down date Search only
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Runs once after the first render and attaches the page script's CT.CeCr calendar to
            // the IxVerifiedOn and IxActivatedOn filter inputs, the ids AddHeaderCell gives the
            // VerifiedOn and ActivatedOn columns. It has to wait for the first render because
            // those inputs are not in the DOM before then.
            if (!firstRender) return;

            await JS.InvokeVoidAsync("CT.CeCr", new
            {
                selector = new { inputId = "IxVerifiedOn" },
                left = "CT-ArrowRightCircleSolid",
                right = "CT-ArrowLeftCircleSolid",
                wedith = new { w = "70vw", ww1 = "250px", ww2 = "300px" },
                content = new { cww1 = 365, cww2 = 1 },
                InputClass = "FxCr FtSe10 CrBe",
                calendarid = new { id = "RenderBody" }
            });

            await JS.InvokeVoidAsync("CT.CeCr", new
            {
                selector = new { inputId = "IxActivatedOn" },
                left = "CT-ArrowRightCircleSolid",
                right = "CT-ArrowLeftCircleSolid",
                wedith = new { w = "70vw", ww1 = "250px", ww2 = "300px" },
                content = new { cww1 = 365, cww2 = 1 },
                InputClass = "FxCr FtSe10 CrBe",
                calendarid = new { id = "RenderBody" }
            });
        }

        private async Task OnEditSP(string Id)
        {
            await LoadEditSPData.InvokeAsync(Id); // trigger the parent to load data
        }

        // //Made for Details Page load
        private TModel DetailModel;

        private async Task ShowDetailPopup()
        {
            //Pass this ID=DetailPopUp to Show This in Detail Popup.
            var DetailPopUpDv = new
            {
                id = "DetailPopUp4",
                primaryId = 0,
                cssClasses = new { classes = "ModalCT CrBdWe Pg10 BrRs20 Wh95vw Sl:Wh70vw Mm:Wh60vw Ht95vh PnRe BxSwCrGy Br1 CrBrTe PnRe MnLtAo MnRtAo MnTp20" },
            };

            await JS.InvokeVoidAsync("CT.CePp", DetailPopUpDv);
            await JS.InvokeVoidAsync("HideLoader");
        }
        private async Task LoadDetail(string compId, string Id)
        {
            try
            {
                await JS.InvokeVoidAsync("ShowLoader");
                var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);//Token=True, DefaultTimeout=true
                var response = await client.GetAsync($"{ClassName}/Details/{Id}/{compId}", HttpCompletionOption.ResponseHeadersRead);
                var stream = await response.Content.ReadAsStreamAsync();

                if (response.IsSuccessStatusCode)
                {
                    var data = await JsonSerializer.DeserializeAsync<TModel>(
                    stream,
                    new JsonSerializerOptions
                    {
                        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                        PropertyNameCaseInsensitive = true
                    });

                    DetailModel = data;
                    await InvokeAsync(StateHasChanged);
                                        await Task.Delay(50);
                    await ShowDetailPopup();
                    StateHasChanged();
                }
                else
                {
                    var errorData = await JsonSerializer.DeserializeAsync<Response>(
                        stream,
                        new JsonSerializerOptions
                        {
                            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                            PropertyNameCaseInsensitive = true
                        });

                    await JS.InvokeVoidAsync("HideLoader");
                    if (errorData?.Message == "GlobalItem")
                    {
                        await JS.InvokeVoidAsync("ErrorMessage", "Sytem Entry, Can't be Changed !");
                    }
                    if (errorData?.Message == "NotFound")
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
        /// Builds a TModel from the filter boxes and raises TableSearch. Conversion depends on the
        /// property type, and bad text for a number, date or bool falls back to a default value
        /// instead of failing.
        /// </summary>
        private async Task SearchTableWiseData(int PageRecordSize, int PageNumberSelected, bool IsDeletedList)
        {
            await JS.InvokeVoidAsync("ShowLoader");

            // Activator.CreateInstance needs a public parameterless constructor on TModel;
            // properties without a filter keep whatever that constructor sets.
            var searchModel = Activator.CreateInstance<TModel>();

            // Map textbox values into properties on searchModel
            foreach (var prop in typeof(TModel).GetProperties())
            {
                // Only properties with a SearchValues entry are touched. Entries are created for
                // the visible columns during render, so ignored and hidden properties keep their
                // constructed values.
                if (SearchValues.ContainsKey(prop.Name))
                {
                    string rawValue = SearchValues[prop.Name];

                    // A blank box means no filter: nullable properties are set to null explicitly,
                    // and other properties keep their constructed value.
                    if (string.IsNullOrWhiteSpace(rawValue))
                    {
                        if (Nullable.GetUnderlyingType(prop.PropertyType) != null)
                        {
                            prop.SetValue(searchModel, null); // Explicitly set nullable props to null
                        }
                        continue;
                    }

                    object convertedValue = null;

                    // Nullable<T> is unwrapped, so int? and int take the same branch, and SetValue
                    // then stores the result in the nullable property.
                    var targetType = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;

                    try
                    {
                        if (targetType == typeof(string))
                        {
                            convertedValue = rawValue;
                        }
                        else if (targetType == typeof(int))
                        {
                            // Unparsable text becomes a default rather than an error: "abc" gives
                            // 0 for an int, 0m for a decimal and DateTime.MinValue for a DateTime.
                            convertedValue = int.TryParse(rawValue, out var intVal) ? intVal : 0;
                        }
                        else if (targetType == typeof(decimal))
                        {
                            convertedValue = decimal.TryParse(rawValue, out var decimalVal) ? decimalVal : 0m;
                        }
                        else if (targetType == typeof(DateTime))
                        {
                            convertedValue = DateTime.TryParse(rawValue, out var dateVal) ? dateVal : DateTime.MinValue;
                        }
                        else if (targetType == typeof(bool))
                        {
                            // Booleans accept "1" and "0" as well as "true" and "false" in any
                            // letter case; any other text, such as "yes", gives false.
                            if (rawValue == "1") convertedValue = true;
                            else if (rawValue == "0") convertedValue = false;
                            else convertedValue = bool.TryParse(rawValue, out var boolVal) ? boolVal : false;
                        }
                        else
                        {
                            // Any other type receives the raw string. SetValue throws when the
                            // property cannot take a string, and the catch then reports the
                            // property name and message and moves on to the next property.
                            convertedValue = rawValue;
                        }

                        prop.SetValue(searchModel, convertedValue);
                    }
                    catch (Exception ex)
                    {
                        await JS.InvokeVoidAsync("ErrorMessage", $"Type conversion failed for {prop.Name}: {ex.Message}");
                    }
                }
            }

            // Set CompId if exists
            var compIdProp = typeof(TModel).GetProperty("CompId");
            // When TModel has a CompId property it is set to comp.Id, whatever the boxes contain.
            if (compIdProp != null)
            {
                compIdProp.SetValue(searchModel, comp.Id);
            }

            // The caller chooses the page: the stored page number on form submit, or 1 from the
            // Search button.
            await TableSearch.InvokeAsync(new TableSearchArgs
            {
                Model = searchModel,
                PageNumberSelected = PageNumberSelected,
                PageRecordSize = PageRecordSize,
                IsDeletedList = IsDeletedList
            });
        }

        /// <summary>
        /// Columns to display: every property returned by GetProperties that has neither
        /// ListFieldIgnore nor ListFieldHidden. The array is rebuilt by reflection on each access.
        /// </summary>
        private PropertyInfo[] VisibleProps => typeof(TModel)
        .GetProperties()
        .Where(p =>
            p.GetCustomAttribute<ListFieldIgnoreAttribute>() == null &&
            p.GetCustomAttribute<ListFieldHiddenAttribute>() == null
        )
        .ToArray();

        private void SelectAllRows(ChangeEventArgs e)
        {
            bool isChecked = (bool)e.Value;

            foreach (var row in Model.Data1)
            {
                var prop = typeof(TModel).GetProperty("IsSelected");
                if (prop != null && prop.CanWrite)
                {
                    prop.SetValue(row, isChecked);
                }
            }
        }

        /// <summary>
        /// Reads the checked row ids from page script and does nothing when there are none.
        /// Otherwise it navigates to the bulk-edit route; for example, ids "12" and "15" give
        /// /editbulk/{ClassName}/{comp.Id}?ids=12,15.
        /// </summary>
        private async Task EditBulk()
        {
            var selectedRowIds = await JS.InvokeAsync<List<string>>("getSelectedRows");

            if (selectedRowIds is null || selectedRowIds.Count == 0)
            {
                return;
            }
            // Optional: convert IDs to string
            string idsCsv = string.Join(",", selectedRowIds);

            // Navigate to the EditBulk page with query string
            Nav.NavigateTo($"/editbulk/{ClassName}/{comp.Id}?ids={idsCsv}");
        }

        /// <summary>
        /// A non-blank idValue stars or unstars just that row, with a null name stored as empty. A
        /// blank idValue instead takes an id-to-name map of the checked rows from page script, and
        /// shows the error popup when none are checked.
        /// </summary>
        private async Task StarUnstarAction(string type, string idValue, string name, string compId)
        {
            var idsMarkUnMark = new Dictionary<string, string>();

            if (!string.IsNullOrWhiteSpace(idValue))
            {
                idsMarkUnMark.Add(idValue, name ?? string.Empty);
            }
            else
            {
                var selectedRowNameNIds = await JS.InvokeAsync<Dictionary<string, string>>("getStarUnstarSelectedRows");

                if (selectedRowNameNIds is null || selectedRowNameNIds.Count == 0)
                {
                    await JS.InvokeVoidAsync("PopUpError");
                    return;
                }
                Console.WriteLine(selectedRowNameNIds.Count);
                idsMarkUnMark = selectedRowNameNIds;
            }

            var url = "No";

            var starUnstarArgs = new StarUnstar();
            starUnstarArgs.CreatedBy = UserId;

            // Star sends the id-to-name map, the base URI without its trailing slash and ClassName
            // to UserClip/MarkStar. Unstar sends only the ids, as a list, to UserClip/UnMarkStar.
            // Both send CreatedBy.
            if (type == "star")
            {
                starUnstarArgs.Id = idsMarkUnMark;
                starUnstarArgs.Host = Nav.BaseUri.TrimEnd('/');
                starUnstarArgs.ControllerName = ClassName;
                url = "UserClip/MarkStar";
            }
            else
            {
                starUnstarArgs.UnStarId = idsMarkUnMark.Keys.ToList();
                url = "UserClip/UnMarkStar";
            }

            var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);//Token=True, DefaultTimeout=true
            var response = await client.PostAsJsonAsync(url, starUnstarArgs);

            // On success the parent is notified, a success popup shows and the clipped-data state
            // is reloaded for the current user. Any non-success status shows the generic error
            // popup.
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
        /// Posts the checked ids as a JSON list and also sends ActionType in the query string.
        /// "verify" and "unverify" use VerifyUnverifySelected, and "active" and "inactive" use
        /// ActiveInactiveSelected. When no rows are checked it returns without a message.
        /// </summary>
        private async Task VerifyUnverifyActiveInactiveBulk(string compId, string ActionType)
        {
            var selectedRowIds = await JS.InvokeAsync<List<string>>("getSelectedRows");

            if (selectedRowIds is null || selectedRowIds.Count == 0)
            {
                return;
            }

            // Optional: convert IDs to string
            string idsCsv = string.Join(",", selectedRowIds);

            // Joining and splitting returns the same list for ids that contain no commas, for
            // example ["3","7"] becomes "3,7" and then ["3","7"] again.
            List<string> selectedIdList = idsCsv.Split(',').ToList();

            var actionname = "VerifyUnverifySelected";

            if (ActionType == "active" || ActionType == "inactive")
            {
                actionname = "ActiveInactiveSelected";
            }

            if (ActionType == "deletetemp")
            {
                actionname = "DeleteSelectedTemp";
            }

            var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);//Token=True, DefaultTimeout=true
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
        /// Bulk delete on the live list posts the checked ids to DeleteSelectedTemp with no
        /// confirmation step. When none are checked it returns without a message.
        /// </summary>
        private async Task DeleteTempBulk(string compId)
        {
            var selectedRowIds = await JS.InvokeAsync<List<string>>("getSelectedRows");

            if (selectedRowIds is null || selectedRowIds.Count == 0)
            {
                return;
            }

            // Optional: convert IDs to string
            string idsCsv = string.Join(",", selectedRowIds);

            List<string> selectedIdList = idsCsv.Split(',').ToList();

            var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);

            var response = await client.PostAsJsonAsync(ClassName + "/DeleteSelectedTemp?compId=" + compId, selectedIdList);
            // The body stream is read before the status check so the failure branch can parse the
            // error message from it.
            var stream = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();

                await JS.InvokeVoidAsync("PopUpSuccess");
            }
            else
            {
                // The Message from ReadFailureAsync picks the text. DeleteStop, VerifedItem and
                // NotFound each have their own message, and anything else, including a null
                // result, falls back to the generic error popup.
                var errorData = await ReadFailureAsync(stream);

                if (errorData?.Message == "DeleteStop")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", $"Entry, Can't be Del !");
                }
                else if (errorData?.Message == "VerifedItem")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", $"Entry, Can't be Del ! One of the Reason:- Entry is Active or Verified or System Entry!");
                }
                else
                if (errorData?.Message == "NotFound")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry Could not be Found !");
                }
                else
                {
                    await JS.InvokeVoidAsync("PopUpError");
                }
            }
        }

        //Inject User Clipped Data
        [Inject]
        private CalteMex.Services.UserClippedDataService ClippedDataState { get; set; }

        //Inject User Csv Creation
        [Inject]
        private CalteMex.Services.UserCsvStateService CsvState { get; set; }

        /// <summary>
        /// Exports the whole list as CSV. It fetches the list from the API, uploads it as a file
        /// named after the class, a timestamp and the user, and starts a browser download from the
        /// file URL when the upload returns "Done". The first message is shown before any request
        /// is made, so it also appears when the fetch fails.
        /// </summary>
        public async Task AllDownloadCsv()
        {
            await JS.InvokeVoidAsync("SuccessMessage", "CSV download started. Click the icon next to the Company Name to re-download within 24 hours.");

            var ct = new CountryTime();
            // The time returned for Country is formatted as day, month abbreviation and year, then
            // hours-minutes-seconds, so the file name contains no colons or slashes.
            string CsvCreateDT = Convert.ToDateTime(ct.GetTime(Country)).ToString("dd,MMM,yyyy_HH-mm-ss");

            var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);

            var response = await client.GetAsync($"{ClassName}/Index/{comp.Id}/{0}/{0}/false");

            // A failing status shows the error popup and returns before any upload.
            if (!response.IsSuccessStatusCode)
            {
                await JS.InvokeVoidAsync("PopUpError");
                return;
            }

            var stream = await response.Content.ReadAsStreamAsync();

            // Use reflection to create a generic GenericPagedResult<TModel>
            var pagedType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);

            // ModelType is a runtime Type, so the paged-result type is built with MakeGenericType
            // and read with the non-generic Deserialize overload. ListDataResult is then read by
            // reflection and kept as dynamic for the upload call.
            var pagedObj = await System.Text.Json.JsonSerializer.DeserializeAsync(
                stream,
                pagedType,
                new JsonSerializerOptions { PropertyNameCaseInsensitive = true }
            );

            dynamic listData = pagedType.GetProperty("ListDataResult").GetValue(pagedObj);

            // The name joins ClassName, an underscore, the timestamp, an underscore, UserName, and
            // the first five characters of a new GUID so that repeated exports get distinct names.
            var fileName = ClassName + "_" + CsvCreateDT + "_" + UserName + Guid.NewGuid().ToString().Substring(0, 5) + ".csv";

            var q = new JaltaLia(ApiFactory);//this is created to call the uploader

            var filePath = "";

            // Upload the CSV file to the server
            Task<string> TUploadAuthImages = q.GenericUploadAuthFiles(listData, fileName, UserId);

            // Waits for the single upload, and only the exact result "Done" counts as success. The
            // download URL is then the image base path plus "/Images/CsvFiles/" and the file name,
            // and CsvState is incremented; any other result shows an error message.
            await Task.WhenAll(TUploadAuthImages);
            if (TUploadAuthImages.Result == "Done")
            {
                filePath = APIImageNFilePath.ImagePath() + "/Images/CsvFiles/" + fileName;
                await JS.InvokeVoidAsync("downloadFileFromUrl", filePath);

                CsvState.Increment();
            }
            else
            {

                await JS.InvokeVoidAsync("ErrorMessage", "Error on Downloading Csv File!");
            }
        }

        /// <summary>
        /// Bulk delete on the deleted list asks for confirmation before reading the checked ids,
        /// and returns quietly on cancel or when none are checked. The ids are posted to
        /// DeleteSelected, and failures map to the same messages as in DeleteTempBulk.
        /// </summary>
        private async Task DeleteBulk(string compId)
        {

            var Takendesc = await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To delete the selected entries!");
            if (!Takendesc)
            {
                return;
            }

            var selectedRowIds = await JS.InvokeAsync<List<string>>("getSelectedRows");

            if (selectedRowIds is null || selectedRowIds.Count == 0)
            {
                return;
            }

            // Optional: convert IDs to string
            string idsCsv = string.Join(",", selectedRowIds);

            List<string> selectedIdList = idsCsv.Split(',').ToList();

            var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);

            var response = await client.PostAsJsonAsync(ClassName + "/DeleteSelected?compId=" + compId, selectedIdList);
            var stream = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();

                await JS.InvokeVoidAsync("PopUpSuccess");
            }
            else
            {
                var errorData = await ReadFailureAsync(stream);

                if (errorData?.Message == "DeleteStop")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", $"Entry, Can't be Del !");
                }
                else if (errorData?.Message == "VerifedItem")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", $"Entry, Can't be Del ! One of the Reason:- Entry is Active or Verified or System Entry!");
                }
                else
                if (errorData?.Message == "NotFound")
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
        /// Bulk revert follows the same flow as DeleteBulk but posts to RevertSelected; only
        /// NotFound gets its own message.
        /// </summary>
        private async Task RevertBulk(string compId)
        {
            var Takendesc = await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To Revert the selected entries!");
            if (!Takendesc)
            {
                return;
            }

            var selectedRowIds = await JS.InvokeAsync<List<string>>("getSelectedRows");

            if (selectedRowIds is null || selectedRowIds.Count == 0)
            {
                return;
            }

            // Optional: convert IDs to string
            string idsCsv = string.Join(",", selectedRowIds);

            List<string> selectedIdList = idsCsv.Split(',').ToList();

            var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);

            var response = await client.PostAsJsonAsync(ClassName + "/RevertSelected?compId=" + compId, selectedIdList);
            var stream = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();

                await JS.InvokeVoidAsync("PopUpSuccess");
            }
            else
            {
                var errorData = await ReadFailureAsync(stream);

                if (errorData?.Message == "NotFound")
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
        /// Single delete from a deleted-list row: confirm, then send a GET to
        /// DeleteSingle/{Id}/{compId}. Errors are mapped from the body's Message, with DeleteStop
        /// and GlobalItem sharing the system-entry text. Any exception, including a body that is
        /// not valid JSON, shows the generic popup.
        /// </summary>
        private async Task DeleteSingle(string compId, string Id)
        {
            try
            {
                var Takendesc = await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To Delete This Entry!");
                if (!Takendesc)
                {
                    return;
                }

                var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);

                var response = await client.GetAsync($"{ClassName}/DeleteSingle/{Id}/{compId}");
                var stream = await response.Content.ReadAsStreamAsync();

                if (response.IsSuccessStatusCode)
                {
                    await OnBtnInIndexData.InvokeAsync();

                    await JS.InvokeVoidAsync("PopUpSuccess");
                }
                else
                {
                    var errorData = await JsonSerializer.DeserializeAsync<Response>(
                    stream,
                    new JsonSerializerOptions
                    {
                        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                        PropertyNameCaseInsensitive = true
                    });

                    if (errorData?.Message == "VerifedItem")
                    {
                        await JS.InvokeVoidAsync("ErrorMessage", "This Entry is Verified or Activated!");
                    }
                    else if (errorData?.Message == "NotFound")
                    {
                        await JS.InvokeVoidAsync("ErrorMessage", "This Entry Can't be Founded!");
                    }
                    else if (errorData?.Message == "DeleteStop" || errorData?.Message == "GlobalItem")
                    {
                        await JS.InvokeVoidAsync("ErrorMessage", $"Sytem Entry, Can't be Del !");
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
        /// Single revert uses the same confirmation, request shape and exception handling as
        /// DeleteSingle but calls RevertSingle; only NotFound gets its own message.
        /// </summary>
        private async Task RevertSingle(string compId, string Id)
        {
            try
            {
                var Takendesc = await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To Revert This Entry!");
                if (!Takendesc)
                {
                    return;
                }

                var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);

                var response = await client.GetAsync($"{ClassName}/RevertSingle/{Id}/{compId}");
                var stream = await response.Content.ReadAsStreamAsync();

                if (response.IsSuccessStatusCode)
                {
                    await OnBtnInIndexData.InvokeAsync();

                    await JS.InvokeVoidAsync("PopUpSuccess");
                }
                else
                {
                    var errorData = await JsonSerializer.DeserializeAsync<Response>(
                    stream,
                    new JsonSerializerOptions
                    {
                        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                        PropertyNameCaseInsensitive = true
                    });

                    if (errorData?.Message == "NotFound")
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

    }


}
