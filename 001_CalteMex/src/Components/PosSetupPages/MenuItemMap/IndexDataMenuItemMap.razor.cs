/*
 * Renders a generic, reflection-driven list page for TModel records as a hand-built Blazor render
 * tree. The page has a header bar (record count, active-search badge, pager, page-size selector,
 * CSV buttons), a searchable table inside an EditForm, and a hidden detail popup. Columns come
 * from TModel's public properties that lack ListFieldIgnore and ListFieldHidden; each column
 * heading holds a text input whose value goes into SearchValues, and SearchTableWiseData turns
 * those strings into a new TModel that it hands to the parent through TableSearch. Paging, reset
 * and refresh all go outward through EventCallbacks, so the parent loads the data and passes a new
 * Model back in. Row and bulk actions read the checked ids from page script, send them to
 * endpoints under ClassName, and then raise OnBtnInIndexData so the list reloads.
 */
using CalteMex.Components.Base;
using CalteMex.Components.GenericPages;
using CalteMex.Components.SearchData;
using PelmeNia.ImagesMethods;
using PelmeNia.ModelValidation;
using PelmeNia.OtherMethods;
using PelmeNia.Pagination;
using CalteMex.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using PelmeNia.APIDataTransfer;
using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CalteMex.Components.PosSetupPages.MenuItemMap
{
    /// <summary>
    /// Members used below but not declared here (comp, JS, Nav, ApiFactory, AuthContext,
    /// LayoutState, GetApiName, ReadFailureAsync, UserId, UserName, Country, ModelType) come from
    /// BasePage or its bases. TModel needs a public parameterless constructor in practice, because
    /// SearchTableWiseData creates it with Activator.CreateInstance&lt;TModel&gt;, which throws
    /// when there is none.
    /// </summary>
    public class IndexDataMenuItemMap<TModel> : BasePage
    {
        /// <summary>
        /// True renders the deleted-records view. The all-data CSV button is hidden, and the
        /// toolbar offers permanent delete and revert instead of bulk edit, temporary delete, star
        /// and verify. Rows get delete and revert links, and the DeletedOn and DeletedBy headings
        /// read "Deleted_…" instead of "Reverted_…".
        /// </summary>
        [Parameter]
        public bool IsDeletedList { get; set; } = false;
        /// <summary>
        /// The runtime type name is used as the controller segment of every API URL and as a route
        /// segment for index, edit and bulk-edit navigation. For example, a type named MenuItemMap
        /// loads details from "MenuItemMap/Details/{id}/{compId}".
        /// </summary>
        private string ClassName => typeof(TModel).Name;
        /// <summary>
        /// Page number last sent through PaginationPageNo. Submitting the EditForm searches on this
        /// page, whereas the search link always restarts at page 1.
        /// </summary>
        private int pagenoselect = 1;
        /// <summary>
        /// Starts at 25 and is overwritten in two places: by PaginationPageNo, and during rendering
        /// by the dropdown option that matches Paging1.PageRecordSize. The search link and the form
        /// submit both send it as the page size.
        /// </summary>
        private int pagesize = 25;

        /// <summary>
        /// Parent-supplied page of results: Paging1 holds the pager state and Data1 the rows.
        /// Rendering reads Model.Paging1 without a null check, so the parent has to supply it.
        /// </summary>
        [Parameter]
        public GenericPagingViewModel1<TModel> Model { get; set; } = new();
        /// <summary>
        /// Passed on to the GenericDetail component inside the popup; this component does not
        /// invoke it itself.
        /// </summary>
        [Parameter] public EventCallback OnBtnInDetail { get; set; }
        /// <summary>
        /// Raised after every successful star, verify, activate, delete or revert so that the
        /// parent reloads the list.
        /// </summary>
        [Parameter] public EventCallback OnBtnInIndexData { get; set; }
        /// <summary>
        /// Raised by OnResetClicked after the search type has been set back to "AllList".
        /// </summary>
        [Parameter] public EventCallback ResetSearch { get; set; }

        /// <summary>
        /// Receives the search model built from the column inputs, together with the page number,
        /// the page size and the deleted-view flag.
        /// </summary>
        [Parameter]
        public EventCallback<TableSearchArgs> TableSearch { get; set; }
        /// <summary>
        /// Receives a CsPaging that carries only the page number, the page size and the current
        /// search type.
        /// </summary>
        [Parameter]
        public EventCallback<CsPaging> PaginationPgNo { get; set; }
        public object? PagedResult { get; set; }

        /// <summary>
        /// Set to "Deleted" or "Reverted" while the headers render. It is prefixed to both the
        /// heading text and the input id of the DeletedOn and DeletedBy columns.
        /// </summary>
        public string deleteORrevert = "";
        /// <summary>
        /// Maps a property name to the raw text typed into that column's header input. Entries are
        /// created as "" the first time a column renders, and the keys persist across renders, so
        /// typed filters survive re-renders and page changes.
        /// </summary>
        private Dictionary<string, string> SearchValues = new Dictionary<string, string>();

        // Layout
        private const string ToolLinkBaseClass = "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94";
        /// <summary>
        /// Used by most action links. BulkVerifyBtn instead uses ToolLinkBaseClass with a different
        /// extra class.
        /// </summary>
        private const string ToolbarLinkClass = ToolLinkBaseClass + " MnRt8";
        private const string SearchTypeButtonClass = "BrRs21 PgTpBm3 PgLtRt5 FtSe16 FtWt400 Br2 CrBrTt CrBdTe80Lt CrBk BxSwFgCrGy MnRt5 DyIeFx WeSeNoWp HrTmSeo94";
        private const string CheckboxSpanClass = "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp3 Mm:PgTp4 PgLtRt2 Mm:PgLtRt5 BxSwCrGy FtSe14 Mm:FtSe17 MnRt8 MnLt5 HrTmSeo94";
        private const string PageButtonClass = "Br1 CrBrTe80Lt DyFx Pg0 MnRt3 BrRs5 TePgBn";
        /// <summary>
        /// Sort and filter icons appended to every column heading. They carry no Blazor event
        /// handlers; only their sortButton and filterButton classes identify them.
        /// </summary>
        private const string SortFilterIcons = "<div><i class=\"sortButton CrurPr CT-FilterAlpha CrBdTe80Lt BrRs4 Pg3 FtSe15 BxSwCrGy HrTmSeo94 MnTpBm1 MnRt0 MnLt4\"></i>\r\n                                                <i class=\"filterButton CrurPr CT-FilterDots CrBdTe80Lt BrRs4 Pg3 FtSe15 BxSwCrGy HrTmSeo94 MnTpBm1 MnRt0 MnLt4\"></i></div>";

        /// <summary>
        /// Builds the JSON string placed in each link's "ot" attribute. The text is spliced in
        /// as-is, so labels must not contain double quotes or backslashes. All callers here pass
        /// fixed labels.
        /// </summary>
        private static string ToolTip(string text) =>
            "{\"Tt\":\"" + text + "\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}";

        /// <summary>
        /// Both overloads wrap a handler as an EventCallback&lt;MouseEventArgs&gt; with this
        /// component as receiver, so Blazor re-renders this component once the handler completes.
        /// </summary>
        private EventCallback<MouseEventArgs> Click(Func<Task> action) => EventCallback.Factory.Create<MouseEventArgs>(this, action);
        private EventCallback<MouseEventArgs> Click(Action action) => EventCallback.Factory.Create<MouseEventArgs>(this, action);

        /// <summary>
        /// Gates both CSV buttons. The user needs any one of the three roles.
        /// </summary>
        private bool CanExtractData() =>
            AuthContext.IsInRole("DataExtract") || AuthContext.IsInRole("Owner") || AuthContext.IsInRole("Administrator");

        /// <summary>
        /// Reloads this type's list route for comp.Id and the active module. Both the "Deleted
        /// Data" badge and the Reset link use it, so either one returns to the normal list.
        /// </summary>
        private void NavigateToIndex() =>
            Nav.NavigateTo($"/{IndexPage}/{ClassName}/{comp.Id}?module={LayoutState.ActiveModule}");

        /// <summary>
        /// Route names of the list and edit pages; a list of another kind with the same grid names
        /// its own pages here.
        /// </summary>
        protected virtual string IndexPage => "indexmenuitemmap";
        /// <summary>
        /// The row Edit link appends the company and record ids, for example
        /// "/editmenuitemmap/{ClassName}/{comp.Id}/{id}?module=…".
        /// </summary>
        protected virtual string EditPage => "editmenuitemmap";

        /// <summary>
        /// All pager links and page-size changes go through here. Every argument except the page
        /// number comes from Model.Paging1, so the current search type and form carry over to the
        /// new page.
        /// </summary>
        private Task GoToPage(int pageNo) =>
            PaginationPageNo(Model.Paging1.PaginationDvId, Model.Paging1.NetRecords, Model.Paging1.DataDvId, Model.Paging1.PageRecordSize, pageNo, Model.Paging1.CurrentSearchFormId, Model.Paging1.CurrentSearchType);

        private Task OnPageSizeChanged(int value)
        {
            // Stored first because GoToPage reads PageRecordSize back from Paging1.
            Model.Paging1.PageRecordSize = value;
            // Jumps to page 1 because the old page may not exist at the new size. For example, 90
            // records at 25 per page have 4 pages, but at 50 per page only 2.
            return GoToPage(1);
        }

        /// <summary>
        /// Replaces Razor markup with explicit frames. Each helper uses its own fixed range of
        /// sequence numbers (100s, 200s, 300s…) so the diffing can match frames across renders;
        /// reusing a number inside a loop is normal. The order of the output is the header bar,
        /// then the table wrapped in an EditForm, then the popup.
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
            BuildRecordCount(builder);
            BuildSearchTypeButtons(builder);
            builder.AddMarkupContent(7, "\r\n\r\n            ");
            BuildPager(builder);
            builder.AddMarkupContent(8, "\r\n\r\n\r\n            ");
            BuildPageSizeAndExport(builder);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(9, "\r\n\r\n    ");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "OwXAo OwYAo HtMx70vh");
            builder.OpenComponent<EditForm>(12);
            // The form model is the row collection Model.Data1, not a single TModel, so the
            // DataAnnotationsValidator inside validates that collection object.
            builder.AddComponentParameter(13, "Model", (object)Model.Data1);
            // Submitting the form, for example by pressing Enter in a header input, searches with
            // the stored pagesize and pagenoselect.
            builder.AddComponentParameter(14, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => SearchTableWiseData(pagesize, pagenoselect, IsDeletedList)));
            builder.AddComponentParameter(15, "id", "TableSearchID");
            // The EditContext passed in is not used; the child content always renders
            // BuildSearchTable.
            builder.AddComponentParameter(16, "ChildContent", (RenderFragment<EditContext>)(context => new RenderFragment(BuildSearchTable)));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(17, "\r\n\r\n\r\n");
            // The popup is rendered after the bordered container and outside it, and it starts
            // hidden.
            BuildDetailPopup(builder);
        }

        /// <summary>
        /// Shows Paging1.NetRecords in a link-styled box whose href is "#". The all-data CSV button
        /// follows only outside the deleted view and only for users who pass CanExtractData.
        /// </summary>
        private void BuildRecordCount(RenderTreeBuilder builder)
        {
            builder.OpenElement(100, "div");
            builder.AddAttribute(101, "class", "DyIeBk");
            builder.OpenElement(102, "div");
            builder.AddAttribute(103, "class", "LtSeNe DyFx Mn0 Pg0");
            builder.OpenElement(104, "div");
            builder.AddAttribute(105, "class", "Br1 CrBrTe80Lt DyFx Pg0 BrRs5 TePgBn");
            builder.OpenElement(106, "a");
            builder.AddAttribute(107, "class", "PgTpBm3 PgLtRt5 FtSe18 FtWt400");
            builder.AddAttribute(108, "href", "#");
            builder.AddMarkupContent(109, "<i class=\"CT-DataBaseTwoLineSolid\"></i>&nbsp;");
            builder.AddContent(110, Model.Paging1.NetRecords);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            if (!IsDeletedList && CanExtractData())
            {
                builder.OpenElement(111, "div");
                builder.AddAttribute(112, "class", "DyIeBk VwOyDp");
                builder.OpenElement(113, "div");
                builder.AddAttribute(114, "class", "LtSeNe DyFx Mn0 Pg0 CrurPr");
                builder.OpenElement(115, "div");
                builder.AddAttribute(116, "id", "AllDownloadExcelBtn");
                builder.AddAttribute(117, "class", "Br1 CrBrTe80Lt DyFx Pg0 BrRs5 TePgBn ToolTipButton PnRe");
                builder.AddAttribute(118, "ot", ToolTip("Download All Data in Csv"));
                // Unlike the current-page button, this one is a .NET handler that fetches every
                // record from the API.
                builder.AddAttribute(119, "onclick", Click(AllDownloadCsv));
                builder.AddMarkupContent(120, "<i class=\"CT-ExcelDownloadLine PgTpBm6 PgLtRt8 FtSe18\"></i>");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Renders at most two badges: one for the deleted view, and one when CurrentSearchType is
        /// "DateList", "TableList" or "FilterList". Any other value, including "AllList" after a
        /// reset, shows no search badge. Clicking a search badge clears the search through
        /// OnResetClicked; the deleted badge navigates back to the list.
        /// </summary>
        private void BuildSearchTypeButtons(RenderTreeBuilder builder)
        {
            builder.OpenElement(200, "div");
            builder.AddAttribute(201, "class", "DyIeBk");
            if (IsDeletedList)
                AddSearchTypeButton(builder, "Deleted Data", Click(NavigateToIndex));
            if (Model.Paging1.CurrentSearchType == "DateList")
                AddSearchTypeButton(builder, "Date Search", Click(OnResetClicked));
            if (Model.Paging1.CurrentSearchType == "TableList")
                AddSearchTypeButton(builder, "Table Search", Click(OnResetClicked));
            if (Model.Paging1.CurrentSearchType == "FilterList")
                AddSearchTypeButton(builder, "Filter Search", Click(OnResetClicked));
            builder.CloseElement();
        }

        /// <summary>
        /// The element id is built from CurrentSearchType, for example "TableList-BnID". The label
        /// is followed by a cross icon.
        /// </summary>
        private void AddSearchTypeButton(RenderTreeBuilder builder, string label, EventCallback<MouseEventArgs> onClick)
        {
            builder.OpenElement(210, "button");
            builder.AddAttribute(211, "type", "button");
            builder.AddAttribute(212, "id", Model.Paging1.CurrentSearchType + "-BnID");
            builder.AddAttribute(213, "class", SearchTypeButtonClass);
            builder.AddAttribute(214, "onclick", onClick);
            builder.AddMarkupContent(215, label + " &nbsp;<i class=\"CT-CrossCircelSolid PgTp2\"></i>");
            builder.CloseElement();
        }

        /// <summary>
        /// Renders a previous link, then PageSelectButtonCount numbered links starting at
        /// PageStartNumber, then a next link. All the numbers and flags come from Paging1
        /// unchecked. Example: start 6, count 5 and selected 7 give links 6 to 10 with 7
        /// highlighted; previous goes to 6 and next to 8.
        /// </summary>
        private void BuildPager(RenderTreeBuilder builder)
        {
            var paging = Model.Paging1;
            builder.OpenElement(300, "div");
            builder.AddAttribute(301, "class", "FxGw1 DyFx FxJyCtFxEd");
            builder.OpenElement(302, "div");
            builder.AddAttribute(303, "class", "DyIeBk");
            builder.OpenElement(304, "div");
            builder.AddAttribute(305, "class", "LtSeNe DyFx Mn0 Pg0");
            if (paging.ShowPagePreviousLink)
            {
                AddPageLink(builder, paging.PageNumberSelected - 1, "PgTp5 PgLtRt10 FtSe18 FtWt400", false, "<i class=\"CT-ArrowLeftCircleSolid\"></i>");
            }
            for (int c = 0; c < paging.PageSelectButtonCount; c++)
            {
                // pageno is a new local on each pass, so each link's click lambda keeps its own
                // page number rather than the loop's final value.
                int pageno = paging.PageStartNumber + c;
                AddPageLink(builder, pageno, "PgTpBm3 PgLtRt10 FtSe18 FtWt400", pageno == paging.PageNumberSelected, null);
            }
            if (paging.ShowPageNextLink)
            {
                AddPageLink(builder, paging.PageNumberSelected + 1, "PgTp5 PgLtRt10 FtSe18 FtWt400", false, "<i class=\"CT-ArrowRightCircleSolid\"></i>");
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// The arrow links pass icon markup, which replaces the page number text. The selected page
        /// gets one extra class on its wrapper.
        /// </summary>
        private void AddPageLink(RenderTreeBuilder builder, int pageNo, string linkClass, bool isSelected, string? iconMarkup)
        {
            builder.OpenElement(310, "div");
            builder.AddAttribute(311, "class", isSelected ? PageButtonClass + " TePgBnAe" : PageButtonClass);
            builder.OpenElement(312, "a");
            builder.AddAttribute(313, "class", linkClass);
            // pageNo is captured per call, so each link navigates to the page it shows.
            builder.AddAttribute(314, "onclick", Click(() => GoToPage(pageNo)));
            if (iconMarkup != null)
                builder.AddMarkupContent(315, iconMarkup);
            else
                builder.AddContent(316, pageNo);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Renders the current-page CSV button and the page-size dropdown.
        /// </summary>
        private void BuildPageSizeAndExport(RenderTreeBuilder builder)
        {
            var paging = Model.Paging1;
            builder.OpenElement(400, "div");
            builder.AddAttribute(401, "class", "FxGw1 DyFx FxJyCtFxEd");
            builder.OpenElement(402, "div");
            builder.AddAttribute(403, "class", "DyIeBk MnRt3 VwOyDp");
            if (CanExtractData())
            {
                builder.OpenElement(404, "div");
                builder.AddAttribute(405, "class", "LtSeNe DyFx Mn0 Pg0 CrurPr");
                builder.OpenElement(406, "div");
                builder.AddAttribute(407, "id", "DownloadExcel");
                builder.AddAttribute(408, "class", "Br1 CrBrTe80Lt DyFx Pg0 BrRs5 TePgBn ToolTipButton PnRe");
                builder.AddAttribute(409, "ot", ToolTip("Download Current Page Csv"));
                // A string onclick is rendered as a plain HTML attribute, so clicking runs the
                // browser function DownloadCsv with "{CurrentControllerName}-Data" and the table
                // id "IndexTable", not a .NET handler.
                builder.AddAttribute(410, "onclick", "DownloadCsv('" + paging.CurrentControllerName + "-Data','IndexTable');");
                builder.AddMarkupContent(411, "<i class=\"CT-ExcelSolid PgTpBm6 PgLtRt8 FtSe18\"></i>");
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.AddMarkupContent(412, "\r\n\r\n                ");
            builder.OpenElement(413, "div");
            builder.AddAttribute(414, "class", "DyIeBk");
            builder.OpenElement(415, "div");
            builder.AddAttribute(416, "class", "TxBxCnAeCr");
            builder.OpenElement(417, "select");
            builder.AddAttribute(418, "style", "width:max-content;");
            builder.AddAttribute(419, "type", "text");
            builder.AddAttribute(420, "class", "TxBxCnAe CrBrTe80Lt PgTpBm4 PgLtRt3");
            // The value, the binder and SetUpdatesAttributeName together form the two-way binding
            // that Razor's @bind generates. The binder converts the chosen string to int and calls
            // OnPageSizeChanged.
            builder.AddAttribute(421, "value", BindConverter.FormatValue(paging.PageRecordSize));
            builder.AddAttribute(422, "onchange", EventCallback.Factory.CreateBinder(this, new Func<int, Task>(OnPageSizeChanged), paging.PageRecordSize));
            builder.SetUpdatesAttributeName("value");
            foreach (int size in paging.PageSizeSelectList)
            {
                builder.OpenElement(423, "option");
                // Side effect during render: pagesize follows the option that matches
                // PageRecordSize. With options 10, 25 and 50 and PageRecordSize 50, pagesize
                // becomes 50. If no option matches, pagesize keeps its old value.
                if (paging.PageRecordSize == size)
                {
                    pagesize = size;
                    builder.AddAttribute(424, "selected", "selected");
                }
                builder.AddAttribute(425, "value", size);
                builder.AddContent(426, size);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// The header row is the toolbar cell followed by one column per VisibleProps entry, and
        /// the body has one row per Model.Data1 item. Columns follow reflection's GetProperties
        /// order, which .NET does not guarantee to be declaration order.
        /// </summary>
        private void BuildSearchTable(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(500);
            builder.CloseComponent();
            builder.AddMarkupContent(501, "\r\n            ");
            builder.OpenComponent<ValidationSummary>(502);
            builder.CloseComponent();
            builder.AddMarkupContent(503, "\r\n            ");
            builder.OpenElement(504, "table");
            builder.AddAttribute(505, "id", "IndexTable");
            builder.AddAttribute(506, "class", "Wh100p BrCeCe Br1 CrBrGy90Lt TeSd FtSe12 Mm:FtSe16");
            builder.OpenElement(507, "thead");
            builder.AddAttribute(508, "class", "CrBk Wh100p TeLtFd PnSy PnTp0 WeSeNoWp");
            builder.AddAttribute(509, "style", "z-index:999");
            builder.OpenElement(510, "tr");
            builder.AddAttribute(511, "class", "Br1 CrBrGy80Lt VlAnTp CrBdTe90Lt");
            BuildToolbarHeader(builder);
            foreach (var prop in VisibleProps)
            {
                // Seeds an empty entry before AddColumnHeader reads SearchValues[prop.Name];
                // without it the indexer would throw KeyNotFoundException on the first render.
                if (!SearchValues.ContainsKey(prop.Name))
                {
                    SearchValues[prop.Name] = "";
                }
                // In the deleted view this column is headed "Deleted_On" with input id
                // "IxDeletedOn"; in the normal view it is "Reverted_On" with "IxRevertedOn".
                // DeletedBy follows the same pattern.
                if (prop.Name == "DeletedOn")
                {
                    deleteORrevert = IsDeletedList ? "Deleted" : "Reverted";
                    AddColumnHeader(builder, prop.Name, deleteORrevert + "_On", "Ix" + deleteORrevert + "On", "FxGw1");
                }
                else if (prop.Name == "DeletedBy")
                {
                    deleteORrevert = IsDeletedList ? "Deleted" : "Reverted";
                    AddColumnHeader(builder, prop.Name, deleteORrevert + "_By", "Ix" + deleteORrevert + "By", "FxGw1");
                }
                else
                {
                    // Other columns take their heading from GetDisplayName and their input id from
                    // "Ix" plus the property name, for example "IxVerifiedOn", which
                    // OnAfterRenderAsync targets.
                    AddColumnHeader(builder, prop.Name, GetDisplayName(prop), "Ix" + prop.Name, "FxGw1 MnRt3");
                }
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(512, "\r\n                ");
            builder.OpenElement(513, "tbody");
            builder.AddAttribute(514, "class", "VrAnTp");
            builder.AddAttribute(515, "id", "CommonData");
            // Each row is rendered through reflection, so TModel needs no particular interface.
            foreach (TModel item in Model.Data1)
            {
                BuildDataRow(builder, item);
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Renders the first header cell, which holds the select-all checkbox and the action links.
        /// The select-all checkbox runs the inline script StAllCheckBox on the table; it does not
        /// use SelectAllRows. Links that only make sense for live records are omitted in the
        /// deleted view. A second row of links starts hidden, and ShowMoreBtn toggles it through
        /// ShowIndexMoreBtns.
        /// </summary>
        private void BuildToolbarHeader(RenderTreeBuilder builder)
        {
            builder.OpenElement(520, "th");
            builder.AddAttribute(521, "class", "Br1 CrBrTe90Lt Pg5 TtAnLt");
            builder.AddAttribute(522, "style", "z-index:1000;");
            builder.AddAttribute(523, "data-label", "OuterHeading");
            builder.AddMarkupContent(524, "<span class=\"headerTitle DyNe\">\r\n                                OuterHeading\r\n                            </span>\r\n                            ");
            builder.OpenElement(525, "div");
            builder.AddAttribute(526, "class", "Pg5 TtAnLt FtWt600 DyFx FxDnCn FxJyCtFxEd");
            builder.OpenElement(527, "div");
            builder.AddAttribute(528, "class", "DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp");
            builder.AddMarkupContent(529, "<span class=\"CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp3 Mm:PgTp4 PgLtRt2 Mm:PgLtRt5 BxSwCrGy FtSe14 Mm:FtSe17 HrTmSeo94 MnRt10\"><input type=\"checkbox\" id=\"SelectAllCheckbox\" onclick=\"StAllCheckBox('SelectAllCheckbox','IndexTable')\"></span>");
            if (!IsDeletedList)
            {
                AddActionLink(builder, "BulkEditBtn", ToolbarLinkClass + " VwOyDp", "Edit Bulk Entries", "CT-EditFileLine", Click(EditBulk));
                // comp.Id is read when the link is clicked, not when the row is rendered.
                AddActionLink(builder, "BulkDeleteBtnTemp", ToolbarLinkClass, "Delete Bulk Entries", "CT-DeletePageSolid", Click(() => DeleteTempBulk(comp.Id)));
            }
            else
            {
                AddActionLink(builder, "BulkDeleteBtn", ToolbarLinkClass, "Delete Bulk Entries", "CT-DeletePageSolid", Click(() => DeleteBulk(comp.Id)));
                AddActionLink(builder, "BulkRevertBtn", ToolbarLinkClass, "Revert Bulk Entries", "CT-CommentLeftSolid", Click(() => RevertBulk(comp.Id)));
            }
            // Reset is offered in both views and reloads the list route.
            AddActionLink(builder, "RefreshIndexBtn", ToolbarLinkClass, "Reset", "CT-RefreshArrowLine", Click(NavigateToIndex));
            builder.CloseElement();
            builder.AddMarkupContent(530, "\r\n\r\n                                ");
            builder.OpenElement(531, "div");
            builder.AddAttribute(532, "class", "DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp");
            // Static markup that calls FormReset on the form id TableSearchID. It has no .NET
            // handler, so it does not itself change SearchValues.
            builder.AddMarkupContent(533, "<a id=\"ClearDocumentBtn\" class=\"CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt12 \" ot='{\"Tt\":\"Clear Document\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}' onclick=\"FormReset('TableSearchID');\"><i class=\"CT-ClearDocument\"></i></a>\r\n\r\n                                    ");
            // Always searches from page 1 with the current pagesize, unlike a form submit, which
            // keeps pagenoselect.
            AddActionLink(builder, "SearchRightSolidBtn", ToolbarLinkClass, "Search Entries", "CT-SearchRightSolid", Click(() => SearchTableWiseData(pagesize, 1, IsDeletedList)));
            if (!IsDeletedList)
            {
                builder.AddMarkupContent(534, "<a id=\"ShowMoreBtn\" class=\"CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8\" ot='{\"Tt\":\"Click to See More Options\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}' onclick=\"ShowIndexMoreBtns()\"><i class=\"CT-ArrowDownCircleSolid\"></i></a>");
                // Rendered with display:none and the ShowMoreBtnDv class, like the links in the
                // hidden row below.
                AddActionLink(builder, "BulkActiveBtn", "ShowMoreBtnDv " + ToolbarLinkClass, "Active Bulk Entries", "CT-BulbOn", Click(() => VerifyUnverifyActiveInactiveBulk(comp.Id, "active")), true);
                AddActionLink(builder, "BulkInactiveBtn", "ShowMoreBtnDv " + ToolbarLinkClass, "Inactive Bulk Entries", "CT-BulbOff", Click(() => VerifyUnverifyActiveInactiveBulk(comp.Id, "inactive")), true);
            }
            builder.CloseElement();
            if (!IsDeletedList)
            {
                builder.OpenElement(535, "div");
                builder.AddAttribute(536, "style", "display:none;");
                builder.AddAttribute(537, "class", "ShowMoreBtnOrDv DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp");
                AddActionLink(builder, "BulkVerifyBtn", "ShowMoreBtnDv " + ToolLinkBaseClass + " MnRt12", "Verify Bulk Entries", "CT-VerifySolid", Click(() => VerifyUnverifyActiveInactiveBulk(comp.Id, "verify")), true);
                builder.AddMarkupContent(538, "\r\n\r\n                                        ");
                AddActionLink(builder, "BulkUnverifyBtn", "ShowMoreBtnDv " + ToolbarLinkClass, "Unverify Bulk Entries", "CT-VerifyNotSolid", Click(() => VerifyUnverifyActiveInactiveBulk(comp.Id, "unverify")), true);
                builder.AddMarkupContent(539, "\r\n\r\n                                        ");
                // The empty id and name make StarUnstarAction fetch the checked rows from the page
                // instead of acting on one row.
                AddActionLink(builder, "BulkStartBtn", "ShowMoreBtnDv " + ToolbarLinkClass, "Star Mark Bulk Entries", "CT-StarSolid", Click(() => StarUnstarAction("star", "", "", comp.Id)), true);
                builder.AddMarkupContent(540, "\r\n\r\n                                        ");
                AddActionLink(builder, "BulkUnstartBtn", "ShowMoreBtnDv " + ToolbarLinkClass, "Unstar Mark Bulk Entries", "CT-UnstarSolid", Click(() => StarUnstarAction("unstar", "", "", comp.Id)), true);
                builder.CloseElement();
                builder.AddMarkupContent(541, "<div style=\"display:none;\" class=\"ShowMoreBtnOrDv DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp\"><a id=\"HideMoreBtn\" style=\"display:none;\" class=\"ShowMoreBtnDv CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8\" ot='{\"Tt\":\"Click to Hide More Options\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}' onclick=\"ShowIndexMoreBtns()\"><i class=\"CT-ArrowUpCircleSolid\"></i></a></div>");
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Renders the heading title, the sort and filter icons, and a text input. The title
        /// doubles as the input placeholder, and the input is bound to SearchValues[propName].
        /// </summary>
        private void AddColumnHeader(RenderTreeBuilder builder, string propName, string title, string inputId, string titleClass)
        {
            builder.OpenElement(550, "th");
            builder.AddAttribute(551, "class", "Br1 CrBrTe90Lt Pg5 TtAnLt");
            builder.AddAttribute(552, "data-label", propName);
            builder.OpenElement(553, "div");
            builder.AddAttribute(554, "class", "Pg5 TtAnLt FtWt600 DyFx FxDnCn FxJyCtFxEd");
            builder.OpenElement(555, "div");
            builder.AddAttribute(556, "class", "DyFx FxJyCtSeBn Pg5 FxAnIsCr");
            builder.OpenElement(557, "div");
            builder.AddAttribute(558, "class", titleClass);
            builder.OpenElement(559, "span");
            builder.AddAttribute(560, "class", "headerTitle");
            builder.AddContent(561, title);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(562, "\r\n                                            ");
            builder.AddMarkupContent(563, SortFilterIcons);
            builder.CloseElement();
            builder.AddMarkupContent(564, "\r\n                                        ");
            builder.OpenElement(565, "input");
            builder.AddAttribute(566, "class", "inputBox TtBx");
            builder.AddAttribute(567, "type", "text");
            builder.AddAttribute(568, "placeholder", title);
            builder.AddAttribute(569, "id", inputId);
            builder.AddAttribute(570, "autocomplete", "off");
            builder.AddAttribute(571, "value", BindConverter.FormatValue(SearchValues[propName]));
            // The binder runs on the change event, which fires when the input loses focus or Enter
            // is pressed, not on every keystroke. It stores the raw string under the captured
            // propName.
            builder.AddAttribute(572, "onchange", EventCallback.Factory.CreateBinder(this, new Action<string>(value => SearchValues[propName] = value), SearchValues[propName]));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Reads Id, Name, VerifiedStatus, ActiveStatus, GlobalStatus and SelectStatus by name
        /// through reflection. A missing property yields null. The row has an action cell first,
        /// then one cell per visible property.
        /// </summary>
        private void BuildDataRow(RenderTreeBuilder builder, TModel item)
        {
            string? idValue = typeof(TModel).GetProperty("Id")?.GetValue(item)?.ToString();
            string? nameValue = typeof(TModel).GetProperty("Name")?.GetValue(item)?.ToString();
            // Casting with "as bool?" yields the value for a boxed bool and null for any other
            // type or a null value.
            bool? verifiedStatus = typeof(TModel).GetProperty("VerifiedStatus")?.GetValue(item) as bool?;
            bool? activeStatus = typeof(TModel).GetProperty("ActiveStatus")?.GetValue(item) as bool?;
            bool? globalStatus = typeof(TModel).GetProperty("GlobalStatus")?.GetValue(item) as bool?;
            bool? selectStatus = typeof(TModel).GetProperty("SelectStatus")?.GetValue(item) as bool?;

            builder.OpenElement(600, "tr");
            builder.AddAttribute(601, "class", "Wh100p");
            builder.OpenElement(602, "td");
            builder.AddAttribute(603, "class", "Pg10 Br1 CrBrTe90Lt");
            builder.OpenElement(604, "div");
            builder.AddAttribute(605, "class", "DyFx");
            // In the deleted view every checkbox gets ClipStatus "Selected", and each row offers
            // permanent delete and revert.
            if (IsDeletedList)
            {
                AddRowCheckbox(builder, "Selected", idValue, nameValue);
                builder.AddMarkupContent(606, "\r\n\r\n                                        ");
                AddActionLink(builder, "DeleteBtn-item.Id", ToolbarLinkClass, "Delete Entry", "CT-DeletePageSolid", Click(() => DeleteSingle(comp.Id, idValue!)));
                builder.AddMarkupContent(607, "\r\n\r\n                                        ");
                AddActionLink(builder, "RevertBtn-item.Id", ToolbarLinkClass, "Revert Entry", "CT-CommentLeftSolid", Click(() => RevertSingle(comp.Id, idValue!)));
            }
            else
            {
                // GetValueOrDefault treats a missing or null SelectStatus as false. True means the
                // row is starred: its checkbox gets "Selected" and it shows an unstar link.
                // Otherwise the checkbox gets "UnSelected" and the row shows a star link.
                if (selectStatus.GetValueOrDefault())
                {
                    AddRowCheckbox(builder, "Selected", idValue, nameValue);
                    AddActionLink(builder, "UnstarMarkBtn-" + idValue, ToolbarLinkClass, "Mark Unstar the Entry", "CT-StarSolid", Click(() => StarUnstarAction("unstar", idValue!, nameValue!, comp.Id)));
                }
                else
                {
                    AddRowCheckbox(builder, "UnSelected", idValue, nameValue);
                    AddActionLink(builder, "StarMarkBtn-" + idValue, ToolbarLinkClass, "Mark Star the Entry", "CT-UnstarSolid", Click(() => StarUnstarAction("star", idValue!, nameValue!, comp.Id)));
                }
                AddActionLink(builder, "DetailBtn-item.Id", ToolbarLinkClass, "Data Detail", "CT-DetailLine FtWt800", Click(() => LoadDetail(comp.Id, idValue!)));
                // Edit appears only when all three statuses are explicitly false. If any of them
                // is true or null (missing), there is no Edit link; for example, false, false and
                // null shows none.
                if (verifiedStatus == false && activeStatus == false && globalStatus == false)
                {
                    AddActionLink(builder, "EditBtn-item.Id", ToolbarLinkClass, "Edit Data", "CT-EditFileLine FtWt800",
                        Click(() => Nav.NavigateTo($"/{EditPage}/{ClassName}/{comp.Id}/{idValue}?module={LayoutState.ActiveModule}")));
                }
            }
            builder.CloseElement();
            builder.CloseElement();

            foreach (var prop in VisibleProps)
            {
                object? value = prop.GetValue(item);
                var dateFormat = prop.GetCustomAttributes(typeof(ListFieldDateFormatAttribute), false).FirstOrDefault() as ListFieldDateFormatAttribute;
                // Boxing a non-null DateTime? produces a DateTime, so nullable date properties are
                // formatted too. Values without ListFieldDateFormat, or that are not dates, are
                // rendered through AddContent, which uses ToString, and null renders empty.
                if (dateFormat != null && value is DateTime date)
                {
                    value = date.ToString(dateFormat.Format);
                }
                builder.OpenElement(610, "td");
                builder.AddAttribute(611, "class", "Pg10 Br1 CrBrTe90Lt");
                builder.AddContent(612, value);
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// The id goes into both data-id and value, and Name into name. The .NET side keeps no
        /// checked state, so the bulk actions ask the page script for the selection.
        /// </summary>
        private void AddRowCheckbox(RenderTreeBuilder builder, string clipStatus, string? idValue, string? nameValue)
        {
            builder.OpenElement(620, "span");
            builder.AddAttribute(621, "class", CheckboxSpanClass);
            builder.OpenElement(622, "input");
            builder.AddAttribute(623, "type", "checkbox");
            builder.AddAttribute(624, "ClipStatus", clipStatus);
            builder.AddAttribute(625, "data-id", idValue);
            builder.AddAttribute(626, "value", idValue);
            builder.AddAttribute(627, "name", nameValue);
            builder.AddAttribute(628, "class", "CTIndexCheckbox");
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// hidden adds display:none. Such links carry ShowMoreBtnDv and appear only after
        /// ShowIndexMoreBtns runs.
        /// </summary>
        private void AddActionLink(RenderTreeBuilder builder, string id, string cssClass, string toolTip, string iconClass, EventCallback<MouseEventArgs> onClick, bool hidden = false)
        {
            builder.OpenElement(640, "a");
            builder.AddAttribute(641, "id", id);
            if (hidden)
            {
                builder.AddAttribute(642, "style", "display:none;");
            }
            builder.AddAttribute(643, "class", cssClass);
            builder.AddAttribute(644, "ot", ToolTip(toolTip));
            builder.AddAttribute(645, "onclick", onClick);
            builder.AddMarkupContent(646, "<i class=\"" + iconClass + "\"></i>");
            builder.CloseElement();
        }

        /// <summary>
        /// Builds the popup container DetailPopUp2. Its close button calls CT.CePpById. The body
        /// shows GenericDetail once DetailModel is set and "Loading..." until then. DetailModel is
        /// assigned only by a successful LoadDetail, so the last loaded record stays until the next
        /// one replaces it.
        /// </summary>
        private void BuildDetailPopup(RenderTreeBuilder builder)
        {
            builder.OpenElement(900, "div");
            builder.AddAttribute(901, "id", "DetailPopUp2");
            builder.AddAttribute(902, "class", "ModalCT DyNe");
            builder.AddAttribute(903, "style", "z-index:2000000000;");
            builder.AddMarkupContent(904, "<span class=\"CloseBtn FtSe25 FtWt800 CrurPr PnAe CrBdWe CrBrBk BrRs50p BxSwCrGy HrCrBdTe AnCr HrTmRe360Se1o5\" style=\"right:10px; top:10px; height:30px;width:30px;\" onclick=\"CT.CePpById({ id: 'DetailPopUp2',});\"> &times;</span>\r\n    \r\n    ");
            builder.OpenElement(905, "div");
            builder.AddAttribute(906, "class", "PgTp15 PgBm20");
            builder.AddAttribute(907, "id", "DetailShowDv");
            if (DetailModel != null)
            {
                builder.OpenComponent<GenericDetail<TModel>>(908);
                builder.AddComponentParameter(909, "DetailModel", DetailModel);
                // Re-wraps the parent's callback with this component as receiver before passing it
                // down.
                builder.AddComponentParameter(910, "OnBtnInDetail", EventCallback.Factory.Create(this, OnBtnInDetail));
                builder.CloseComponent();
            }
            else
            {
                builder.AddMarkupContent(911, "<h3>Loading...</h3>");
            }
            builder.CloseElement();
            builder.AddMarkupContent(912, "\r\n\r\n    \r\n    <div class=\"DyFx FxJyCtFxEd PgTp20 PgBm20\"></div>");
            builder.CloseElement();
        }

        /// <summary>
        /// The search type is reset locally first, so the badge disappears on the next render even
        /// when no ResetSearch handler is bound.
        /// </summary>
        private async Task OnResetClicked()
        {
            if (Model?.Paging1 is not null)
            {
                Model.Paging1.CurrentSearchType = "AllList";
            }

            if (ResetSearch.HasDelegate)
            {
                await ResetSearch.InvokeAsync();
            }
        }

        /// <summary>
        /// Remembers the size and page for later form submits, then sends the parent a CsPaging
        /// with the page number, size and search type. ShowLoader is called here with no HideLoader
        /// in this method.
        /// </summary>
        private async Task PaginationPageNo(string PaginationDvId, int NetRecord, string DataDvId,
        int PageSize, int PageNoSelected, string CurrentSearchFormId, string CurrentSearchType)
        {
            await JS.InvokeVoidAsync("ShowLoader");
            // Build new model or event-parameter
            pagesize = PageSize;
            pagenoselect = PageNoSelected;

            Console.WriteLine("SearchType=" + CurrentSearchType + "");

            var newTempModel = new CsPaging { PageNumberSelected = PageNoSelected, PageRecordSize = PageSize, CurrentSearchType = CurrentSearchType };

            await PaginationPgNo.InvokeAsync(newTempModel);
        }

        /// <summary>
        /// Runs on the first render only. It attaches CT.CeCr with identical options to the inputs
        /// IxVerifiedOn and IxActivatedOn. Those ids exist only when TModel has visible VerifiedOn
        /// and ActivatedOn properties, and columns that appear in later renders are not set up.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (!firstRender) return;

            await JS.InvokeVoidAsync("CT.CeCr",
                new
                {
                    InputId = new { Id = "IxVerifiedOn" },
                    RightArrowClass = "CT-ArrowRightCircleSolid",
                    LeftArrowClass = "CT-ArrowLeftCircleSolid",
                    popWidth = new
                    {
                        desktop = "70vw",
                        tablet = "250px",
                        phone = "300px"
                    },
                    data = new
                    {
                        days = 365,
                        limit = 1
                    },
                    CssClass = "FxCr FtSe10 CrBe",
                    AppendId = new { Id = "RenderBody" }

                });
            await JS.InvokeVoidAsync("CT.CeCr",
                new
                {
                    InputId = new { Id = "IxActivatedOn" },
                    RightArrowClass = "CT-ArrowRightCircleSolid",
                    LeftArrowClass = "CT-ArrowLeftCircleSolid",
                    popWidth = new
                    {
                        desktop = "70vw",
                        tablet = "250px",
                        phone = "300px"
                    },
                    data = new
                    {
                        days = 365,
                        limit = 1
                    },
                    CssClass = "FxCr FtSe10 CrBe",
                    AppendId = new { Id = "RenderBody" }

                });
        }

        /// <summary>
        /// Opens DetailPopUp2 through CT.CePp with placementMode 0 and the popup classes, then
        /// hides the loader that LoadDetail showed.
        /// </summary>
        private async Task ShowDetailPopup()
        {
            var popup = new
            {
                id = "DetailPopUp2",
                placementMode = 0,   // ( 0 mean near to element click) input/ button ID or Class Name
                elementClassStyle = new { cssClass = "ModalCT CrBdWe Pg10 BrRs20 Wh95vw Sl:Wh70vw Mm:Wh60vw Ht95vh PnRe BxSwCrGy Br1 CrBrTe PnRe MnLtAo MnRtAo MnTp20" },
            };
            await JS.InvokeVoidAsync("CT.CePp", popup);

            await JS.InvokeVoidAsync("HideLoader");
        }

        private TModel? DetailModel;

        /// <summary>
        /// Sends GET {ClassName}/Details/{Id}/{compId}. The body is read before the status check
        /// because both branches deserialize it. On success the model is deserialized
        /// case-insensitively, the component re-renders so the popup contains GenericDetail, and
        /// then the popup opens. On failure only "GlobalItem" and "NotFound" show a message; any
        /// other message shows nothing beyond hiding the loader. Exceptions from the network, the
        /// JSON or the JS calls hide the loader and show PopUpError.
        /// </summary>
        private async Task LoadDetail(string compId, string Id)
        {
            try
            {
                await JS.InvokeVoidAsync("ShowLoader");
                HttpResponseMessage response = await (await ApiFactory.CreateClient(GetApiName(ClassName), false, true)).GetAsync($"{ClassName}/Details/{Id}/{compId}", HttpCompletionOption.ResponseHeadersRead);
                Stream stream = await response.Content.ReadAsStreamAsync();
                if (response.IsSuccessStatusCode)
                {
                    TModel? model1 = await JsonSerializer.DeserializeAsync<TModel>(stream, new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull, PropertyNameCaseInsensitive = true });
                    DetailModel = model1;  // only when trigger
                    await InvokeAsync(StateHasChanged);
                    // Gives the render queued just above time to reach the DOM before CT.CePp
                    // opens the popup.
                    await Task.Delay(50);
                    await ShowDetailPopup();
                    StateHasChanged();
                }
                else
                {
                    await JS.InvokeVoidAsync("HideLoader");
                    Response? responsemsg = await JsonSerializer.DeserializeAsync<Response?>(stream, new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull, PropertyNameCaseInsensitive = true });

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
            catch (Exception)
            {
                await JS.InvokeVoidAsync("HideLoader");
                await JS.InvokeVoidAsync("PopUpError");
            }
        }

        /// <summary>
        /// Builds a fresh TModel from SearchValues, covering only properties that have an entry.
        /// Parse failures fall back to 0, 0m, DateTime.MinValue or false rather than raising an
        /// error. Example: Name "Tea", decimal Price "abc" and bool IsVeg "1" give Name "Tea",
        /// Price 0 and IsVeg true. The parameter IsDeletedList hides the component property of the
        /// same name inside this method.
        /// </summary>
        private async Task SearchTableWiseData(int PageRecordSize, int PageNumberSelected, bool IsDeletedList)
        {
            await JS.InvokeVoidAsync("ShowLoader");

            // Construct search model
            TModel searchModel = Activator.CreateInstance<TModel>();

            foreach (var prop in typeof(TModel).GetProperties())
            {
                if (SearchValues.ContainsKey(prop.Name))
                {
                    var rawValue = SearchValues[prop.Name];

                    // skip empty but set to null safely
                    if (string.IsNullOrWhiteSpace(rawValue))
                    {
                        // Only Nullable<T> value types count here. String properties, including
                        // string?, are skipped and keep whatever the constructor set.
                        if (Nullable.GetUnderlyingType(prop.PropertyType) != null)
                            prop.SetValue(searchModel, null); // ✅ assign null only if property is nullable
                        continue;
                    }

                    object? convertedValue = null;
                    var targetType = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;

                    try
                    {
                        if (targetType == typeof(string))
                        {
                            convertedValue = rawValue;
                        }
                        else if (targetType == typeof(int))
                        {
                            // Text that does not parse still sends a value: "abc" in an int column
                            // becomes 0.
                            convertedValue = int.TryParse(rawValue, out var intVal) ? intVal : 0;
                        }
                        else if (targetType == typeof(decimal))
                        {
                            convertedValue = decimal.TryParse(rawValue, out var decVal) ? decVal : 0m;
                        }
                        else if (targetType == typeof(DateTime))
                        {
                            convertedValue = DateTime.TryParse(rawValue, out var dt) ? dt : DateTime.MinValue;
                        }
                        // ✅ Smart bool handling
                        else if (targetType == typeof(bool))
                        {
                            // "1" and "0" are checked first, then bool.TryParse, which accepts
                            // "true" or "false" in any case. Anything else, such as "Yes", becomes
                            // false.
                            if (rawValue == "1")
                                convertedValue = true;
                            else if (rawValue == "0")
                                convertedValue = false;
                            else
                                convertedValue = bool.TryParse(rawValue, out var boolVal) ? boolVal : false;
                        }
                        else
                        {
                            // Enums, longs, Guids and other types receive the raw string. SetValue
                            // then throws ArgumentException for a non-string target, which the
                            // catch below reports before the loop moves on to the next property.
                            convertedValue = rawValue; // fallback
                        }

                        prop.SetValue(searchModel, convertedValue);
                    }
                    catch (Exception ex)
                    {
                        // One message is shown per property that fails; the other properties are
                        // still set and the search is still sent.
                        await JS.InvokeVoidAsync("ErrorMessage", $"Type conversion failed for {prop.Name}: {ex.Message}");
                    }
                }
            }
            // injecting compId
            var compIdProp = typeof(TModel).GetProperty("CompId");
            // Applied after the user's values, so a CompId typed into a column is replaced by
            // comp.Id.
            if (compIdProp != null)
            {
                compIdProp.SetValue(searchModel, comp.Id);
            }

            // Send model back to parent
            if (TableSearch.HasDelegate)
            {
                await TableSearch.InvokeAsync(new TableSearchArgs
                {
                    Model = searchModel,
                    PageNumberSelected = PageNumberSelected,
                    PageRecordSize = PageRecordSize,
                    IsDeletedList = IsDeletedList,
                });
            }
        }

        /// <summary>
        /// Recomputed through reflection on every access, once per header pass and once per row.
        /// Properties marked ListFieldIgnore or ListFieldHidden are left out of both the columns
        /// and the cells.
        /// </summary>
        private PropertyInfo[] VisibleProps => typeof(TModel)
        .GetProperties()
        .Where(p => p.GetCustomAttribute<ListFieldIgnoreAttribute>() == null &&
                    p.GetCustomAttribute<ListFieldHiddenAttribute>() == null)
        .ToArray();

        /// <summary>
        /// Sets a writable IsSelected property on every row of Model.Data1 to the checkbox state.
        /// Rows without such a property are left unchanged. e.Value must be a bool, because the
        /// cast throws otherwise.
        /// </summary>
        private void SelectAllRows(ChangeEventArgs e)
        {
            bool isChecked = (bool)e.Value!;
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
        /// Navigates to bulk edit with the ids joined unencoded; for example, ["12","15"] gives
        /// "?ids=12,15". With nothing selected it does nothing.
        /// </summary>
        private async Task EditBulk()
        {
            var selectedIds = await JS.InvokeAsync<List<string>>("getSelectedRows");

            if (selectedIds == null || selectedIds.Count == 0)
                return;

            string joinedIds = string.Join(",", selectedIds);
            // inside the component
            Nav.NavigateTo($"/editbulk/{ClassName}/{comp.Id}?ids={joinedIds}");
        }

        /// <summary>
        /// A non-empty idValue acts on that single row. Otherwise the page supplies an id-to-name
        /// map of the checked rows, and an empty selection shows PopUpError. On success the parent
        /// reloads, a success popup shows, and ClippedDataState reloads for the current user.
        /// </summary>
        private async Task StarUnstarAction(string type, string idValue, string name, string compId)
        {
            Dictionary<string, string> idDict = new Dictionary<string, string>();
            if (!string.IsNullOrWhiteSpace(idValue))
            {
                // A null name is stored as an empty string, so the dictionary never holds null
                // values.
                idDict.Add(idValue, name ?? string.Empty);
            }
            else
            {
                var selectedIds = await JS.InvokeAsync<Dictionary<string, string>>("getStarUnstarSelectedRows");

                if (selectedIds == null || selectedIds.Count == 0)
                {
                    await JS.InvokeVoidAsync("PopUpError");
                    return;
                }
                Console.WriteLine(selectedIds.Count);
                idDict = selectedIds;
            }

            // Always replaced below: "star" goes to MarkStar, and any other type value is treated
            // as unstar.
            string url = "No";
            // Star/Unstar
            var starUnstar = new StarUnstar();
            starUnstar.CreatedBy = UserId;
            if (type == "star")
            {
                // Starring sends the id-to-name map along with the base URI (trailing slash
                // removed) and ClassName. Unstarring sends only the id list.
                starUnstar.Id = idDict;
                starUnstar.Host = Nav.BaseUri.TrimEnd('/');
                starUnstar.ControllerName = ClassName;
                url = "UserClip/MarkStar";
            }
            else
            {
                // to unclip
                starUnstar.UnStarId = idDict.Keys.ToList();
                url = "UserClip/UnMarkStar";
            }
            // The UserClip routes use the client for this model's API name.
            HttpResponseMessage response = await (await ApiFactory.CreateClient(GetApiName(ClassName), false, true))
            .PostAsJsonAsync(url, starUnstar);

            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();  // refresh parent
                await JS.InvokeVoidAsync("PopUpSuccess");

                await ClippedDataState.LoadAsync(AuthContext.UserId);  // single source of truth
            }
            else
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }

        // Verify/Unverify or Active/Inactive
        private async Task VerifyUnverifyActiveInactiveBulk(string compId, string ActionType)
        {
            var selectedIds = await JS.InvokeAsync<List<string>>("getSelectedRows");

            if (selectedIds == null || selectedIds.Count == 0)
                return;

            string joinedIds = string.Join(",", selectedIds);

            // Joining and then splitting on ',' yields the same items, except that an id
            // containing a comma would come out as several items.
            List<string>? selectedIdList = joinedIds.Split(',').ToList();

            string actionname = "VerifyUnverifySelected";
            if (ActionType == "active" || ActionType == "inactive")
                actionname = "ActiveInactiveSelected";
            if (ActionType == "deletetemp")
                actionname = "DeleteSelectedTemp";

            HttpResponseMessage response = await (await ApiFactory.CreateClient(GetApiName(ClassName), false, true))
            .PostAsJsonAsync($"{ClassName}/{actionname}?compId={compId}&ActionType={ActionType}", selectedIdList);
            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();  // refresh parent
                await JS.InvokeVoidAsync("PopUpSuccess");
            }
            else
            {
                // Every failure status shows the same generic popup; the response body is not
                // read.
                await JS.InvokeVoidAsync("PopUpError");
            }
        }

        // Temporary Delete
        private async Task DeleteTempBulk(string compId)
        {
            var selectedIds = await JS.InvokeAsync<List<string>>("getSelectedRows");

            if (selectedIds == null || selectedIds.Count == 0)
                return;

            string joinedIds = string.Join(",", selectedIds);

            List<string>? selectedIdList = joinedIds.Split(',').ToList();

            HttpResponseMessage response = await (await ApiFactory.CreateClient(GetApiName(ClassName), false, true))
            .PostAsJsonAsync(ClassName + "/DeleteSelectedTemp?compId=" + compId, selectedIdList);
            Stream stream = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();  // refresh parent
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

        // Download CSV - Excel
        [Inject]
        private UserClippedDataService ClippedDataState { get; set; } = default!;
        /// <summary>
        /// CsvState is incremented after each successful all-data download. ClippedDataState above
        /// is reloaded after a star or unstar succeeds.
        /// </summary>
        [Inject]
        private UserCsvStateService CsvState { get; set; } = default!;
        /// <summary>
        /// Fetches every record, uploads them as a CSV through JaltaLia, and then triggers a
        /// browser download of the stored file. The start message is shown before the request is
        /// made, so it appears even when the download later fails.
        /// </summary>
        public async Task AllDownloadCsv()
        {
            await JS.InvokeVoidAsync("SuccessMessage", "CSV download started. Click the icon next to the Company Name to re-download within 24 hours.");

            var countryTime = new CountryTime();
            // The timestamp uses the country's time from CountryTime and a format with no slashes
            // or colons, so it can sit inside the file name.
            var CsvCreateDT = Convert.ToDateTime(countryTime.GetTime(Country)).ToString("dd,MMM,yyyy_HH-mm-ss");

            HttpResponseMessage response = await (await ApiFactory.CreateClient(GetApiName(ClassName), false, true))
            .GetAsync($"{ClassName}/Index/{comp.Id}/0/0/false");

            if (!response.IsSuccessStatusCode)
            {
                await JS.InvokeVoidAsync("PopUpError");
                return;
            }
            var stream = await response.Content.ReadAsStreamAsync();
            // ModelType is a Type value, so the paged result type GenericPagedResult<ModelType> is
            // built at runtime and deserialized without a compile-time generic argument.
            var pagedType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);
            var pagedResult = await JsonSerializer.DeserializeAsync(stream, pagedType, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            // The "!" operators mean a missing ListDataResult property or a null result throws
            // here. dynamic defers the choice of GenericUploadAuthFiles overload to runtime, based
            // on the list's actual type.
            dynamic dataResult = pagedType.GetProperty("ListDataResult")!.GetValue(pagedResult)!;

            // File name pattern: ClassName_timestamp_ followed by UserName and the first five
            // characters of a new Guid, for example "MenuItemMap_<timestamp>_u1ab12c.csv". The
            // Guid part keeps repeated exports by the same user from colliding.
            string fileName = ClassName + "_" + CsvCreateDT + "_" + UserName + Guid.NewGuid().ToString().Substring(0, 5) + ".csv";
            var imageFileService = new JaltaLia(ApiFactory);
            string DownloadFilePath = "";

            Task<string> TUploadAuthImages = imageFileService.GenericUploadAuthFiles(dataResult, fileName, UserId);

            await Task.WhenAll(TUploadAuthImages);

            // The task has already completed at this point, so Result returns without blocking.
            var uploadResult = TUploadAuthImages.Result;
            if (uploadResult == "Done")
            {
                // Only the exact result "Done" counts as success; the download URL is built from
                // the image path base plus the CsvFiles folder and the file name.
                DownloadFilePath = APIImageNFilePath.ImagePath() + "/Images/CsvFiles/" + fileName;
                await JS.InvokeVoidAsync("downloadFileFromUrl", DownloadFilePath);
                CsvState.Increment();
            }
            else
            {
                await JS.InvokeVoidAsync("ErrorMessage", "Error on Downloading Csv File!");
            }
        }

        // Permanent Bulk Delete
        private async Task DeleteBulk(string compId)
        {
            bool confirmed = await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To delete the selected entries!");
            if (!confirmed) return;

            var selectedIds = await JS.InvokeAsync<List<string>>("getSelectedRows");

            if (selectedIds == null || selectedIds.Count == 0)
                return;

            string joinedIds = string.Join(",", selectedIds);

            List<string>? selectedIdList = joinedIds.Split(',').ToList();

            HttpResponseMessage response = await (await ApiFactory.CreateClient(GetApiName(ClassName), false, true))
            .PostAsJsonAsync(ClassName + "/DeleteSelected?compId=" + compId, selectedIdList);
            Stream stream = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();  // refresh parent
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

        // Revert Bulk
        private async Task RevertBulk(string compId)
        {
            bool confirmed = await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To Revert the selected entries!");
            if (!confirmed) return;

            var selectedIds = await JS.InvokeAsync<List<string>>("getSelectedRows");

            if (selectedIds == null || selectedIds.Count == 0)
                return;

            string joinedIds = string.Join(",", selectedIds);

            List<string>? selectedIdList = joinedIds.Split(',').ToList();

            HttpResponseMessage response = await (await ApiFactory.CreateClient(GetApiName(ClassName), false, true))
            .PostAsJsonAsync(ClassName + "/RevertSelected?compId=" + compId, selectedIdList);
            Stream stream = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();  // refresh parent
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
        /// Asks for confirmation, then sends GET {ClassName}/DeleteSingle/{Id}/{compId}. A failure
        /// body is deserialized directly rather than through ReadFailureAsync, so a non-JSON error
        /// body throws and ends in the catch, which shows PopUpError. "DeleteStop" and "GlobalItem"
        /// share one message. Declining the confirmation returns without a request.
        /// </summary>
        private async Task DeleteSingle(string compId, string Id)
        {
            try
            {
                bool confirmed = await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To Delete This Entry!");
                if (!confirmed) return;

                HttpResponseMessage response = await (await ApiFactory.CreateClient(GetApiName(ClassName), false, true)).GetAsync($"{ClassName}/DeleteSingle/{Id}/{compId}");
                Stream stream = await response.Content.ReadAsStreamAsync();

                if (response.IsSuccessStatusCode)
                {
                    await OnBtnInIndexData.InvokeAsync();
                    await JS.InvokeVoidAsync("PopUpSuccess");
                    return;
                }
                else
                {
                    // Any message not matched below, or a body that deserializes to null, falls
                    // through to PopUpError.
                    var errorResponse = await JsonSerializer.DeserializeAsync<Response>(stream,
                        new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull, PropertyNameCaseInsensitive = true });

                    if (errorResponse?.Message == "VerifedItem")
                    {
                        await JS.InvokeVoidAsync("ErrorMessage", "This Entry is Verified or Activated!");
                        return;
                    }
                    else if (errorResponse?.Message == "NotFound")
                    {
                        await JS.InvokeVoidAsync("ErrorMessage", "This Entry Can't be Founded!");
                        return;
                    }
                    else if (errorResponse?.Message == "DeleteStop" || errorResponse?.Message == "GlobalItem")
                    {
                        await JS.InvokeVoidAsync("ErrorMessage", "Sytem Entry, Can't be Del !");
                        return;
                    }

                    await JS.InvokeVoidAsync("PopUpError");
                }
            }
            catch (Exception)
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }
        // Revert Single
        private async Task RevertSingle(string compId, string Id)
        {
            try
            {
                bool confirmed = await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To Revert This Entry!");
                if (!confirmed) return;

                HttpResponseMessage response = await (await ApiFactory.CreateClient(GetApiName(ClassName), false, true)).GetAsync($"{ClassName}/RevertSingle/{Id}/{compId}");
                Stream stream = await response.Content.ReadAsStreamAsync();

                if (response.IsSuccessStatusCode)
                {
                    await OnBtnInIndexData.InvokeAsync();
                    await JS.InvokeVoidAsync("PopUpSuccess");
                    return;
                }
                else
                {
                    var errorResponse = await JsonSerializer.DeserializeAsync<Response>(stream,
                        new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull, PropertyNameCaseInsensitive = true });

                    if (errorResponse?.Message == "NotFound")
                    {
                        await JS.InvokeVoidAsync("ErrorMessage", "This Entry Can't be Founded!");
                        return;
                    }

                    await JS.InvokeVoidAsync("PopUpError");
                }
            }
            catch (Exception)
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }
    }
}
