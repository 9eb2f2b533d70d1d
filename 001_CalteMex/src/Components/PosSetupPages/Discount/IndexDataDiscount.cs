/*
 * Renders a paged, searchable index table for any model type, with row and bulk actions that call
 * a web API and then ask the parent to reload. Columns come from the model's public properties by
 * reflection, skipping those marked with the list ignore or hidden attributes. Each column header
 * carries a filter box whose text is kept in SearchValues. The parent owns the data: it supplies
 * Model and receives search, paging and reset requests through callbacks, while this component
 * only remembers the last page size and page number. IsDeletedList switches the view between the
 * live list and the deleted list, which changes the buttons and row actions shown.
 */
using CalteMex.Components.Base;
using CalteMex.Components.GenericPages;
using CalteMex.Components.SearchData;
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
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using CalteMex.Services;


namespace CalteMex.Components.PosSetupPages.Discount
{
    /// <summary>
    /// Generic over TModel with no constraint. Row data is read by property name through
    /// reflection, so a model without Id, Name or the status properties still renders, but those
    /// values come out null.
    /// </summary>
    public class IndexDataDiscount<TModel> : BasePage
    {
           
        /// <summary>
        /// Record shown in the detail popup. Only a successful LoadDetail sets it, and nothing
        /// clears it. After a failed load the popup therefore keeps the previous record, and the
        /// loading text appears only until the first success.
        /// </summary>
        private TModel DetailModel;
        /// <summary>
        /// Label prefix for the DeletedOn and DeletedBy header cells. It is rewritten on every
        /// table render: "Deleted" on the deleted list, "Reverted" on the live list.
        /// </summary>
        public string deleteORrevert;

        /// <summary>
        /// LoadAsync is called on it with the signed-in user's id after a successful star or unstar
        /// request.
        /// </summary>
        [Inject]
        private UserClippedDataService ClippedDataState { get; set; }

        /// <summary>
        /// Incremented once for each all-data CSV upload that reports Done.
        /// </summary>
        [Inject]
        private UserCsvStateService CsvState { get; set; }

        /// <summary>
        /// True renders the deleted-records view. It shows delete and revert buttons per row and in
        /// bulk, and hides the star, detail, edit, verify, active and all-data download buttons.
        /// The flag is also sent to TableSearch with every search.
        /// </summary>
        [Parameter]
        public bool IsDeletedList { get; set; }

        /// <summary>
        /// Never invoked here. It is handed to the GenericDetail popup as that component's own
        /// OnBtnInDetail parameter.
        /// </summary>
        [Parameter]
        public EventCallback OnBtnInDetail { get; set; }

        /// <summary>
        /// Raised after every successful star, unstar, verify, active, delete or revert request so
        /// the parent can reload the list. Failures never raise it.
        /// </summary>
        [Parameter]
        public EventCallback OnBtnInIndexData { get; set; }

        /// <summary>
        /// Raised by OnResetClicked after the search type is set to AllList, but only when the
        /// parent wired a handler.
        /// </summary>
        [Parameter]
        public EventCallback ResetSearch { get; set; }

        /// <summary>
        /// Receives the search model built by SearchTableWiseData, together with the page number,
        /// page size and deleted flag.
        /// </summary>
        [Parameter]
        public EventCallback<TableSearchArgs> TableSearch { get; set; }

        /// <summary>
        /// Receives the page size, page number and search type chosen in the pager or in the
        /// page-size select.
        /// </summary>
        [Parameter]
        public EventCallback<CsPaging> PaginationPgNo { get; set; }

        /// <summary>
        /// Defaults to an empty instance, so the first render has an object before the parent
        /// assigns one. Paging1 drives the pager and toolbar, and Data1 supplies both the rows and
        /// the EditForm model.
        /// </summary>
        [Parameter]
        public GenericPagingViewModel1<TModel> Model { get; set; } = new GenericPagingViewModel1<TModel>();

        public object PagedResult { get; set; }

        /// <summary>
        /// Page number and page size reused by the EditForm submit. PaginationPageNo updates both.
        /// Each render also copies the selected page size into pagesize when it matches an entry in
        /// the size list.
        /// </summary>
        private int pagenoselect = 1;
        private int pagesize = 25;
        /// <summary>
        /// Filter text typed into the header boxes, keyed by property name. BuildTable adds an
        /// empty entry for each visible property before binding its input. Because the dictionary
        /// is never cleared, typed text survives re-renders and paging.
        /// </summary>
        private Dictionary<string, string> SearchValues = new Dictionary<string, string>();

        /// <summary>
        /// Type name of TModel. It is used as the route segment of the page URLs and as the
        /// controller segment of every API path. For a model named Foo, for example, the detail
        /// request goes to Foo/Details/{Id}/{compId}.
        /// </summary>
        private string ClassName => typeof(TModel).Name;

        /// <summary>
        /// Recomputed by reflection on every access. The header loop and each row's cell loop both
        /// enumerate this same filter. Each row therefore has one cell per visible property plus
        /// its leading action cell, matching the header's leading toolbar cell.
        /// </summary>
        private PropertyInfo[] VisibleProps =>
            typeof(TModel).GetProperties()
                .Where(p => p.GetCustomAttribute<ListFieldIgnoreAttribute>() == null && p.GetCustomAttribute<ListFieldHiddenAttribute>() == null)
                .ToArray();

        /// <summary>
        /// Sequence numbers are fixed literals so the renderer can match frames across renders, and
        /// branches and loop bodies reuse the same numbers on each pass. The tree holds a toolbar
        /// (record count, downloads, search-type chip, pager and page-size select), the EditForm
        /// wrapping the table, and the hidden detail popup.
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
            // Total record count, taken from the parent's paging data.
            builder.AddContent(17, Model.Paging1.NetRecords);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // The all-data download is offered only on the live list, and only to users in the
            // DataExtract, Owner or Administrator role.
            if (!IsDeletedList)
            {
                if (AuthContext.IsInRole("DataExtract") || AuthContext.IsInRole("Owner") || AuthContext.IsInRole("Administrator"))
                {
                    builder.OpenElement(18, "div");
                    builder.AddAttribute(19, "class", "DyIeBk VwOyDp");
                    builder.OpenElement(20, "div");
                    builder.AddAttribute(21, "class", "LtSeNe DyFx Mn0 Pg0 CrurPr");
                    builder.OpenElement(22, "div");
                    builder.AddAttribute(23, "id", "AllDownloadExcelBtn");
                    builder.AddAttribute(24, "class", "Br1 CrBrTe80Lt DyFx Pg0 BrRs5 TePgBn ToolTipButton PnRe");
                    // The ot attribute carries tooltip settings as a JSON string for the browser
                    // side; the C# code never reads it.
                    builder.AddAttribute(25, "ot", "{\"Tt\":\"Download All Data in Csv\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
                    // Handled in C#. AllDownloadCsv fetches the full list from the API instead of
                    // reading the rows on screen.
                    builder.AddAttribute(26, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AllDownloadCsv));
                    builder.AddMarkupContent(27, "<i class=\"CT-ExcelDownloadLine PgTpBm6 PgLtRt8 FtSe18\"></i>");
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }

            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "DyIeBk");
            // Deleted-list chip. Clicking it navigates to the index route for this model and
            // company, the same URL the refresh button uses.
            if (IsDeletedList)
            {
                builder.OpenElement(30, "button");
                builder.AddAttribute(31, "type", "button");
                builder.AddAttribute(32, "id", Model.Paging1.CurrentSearchType + "-BnID");
                builder.AddAttribute(33, "class", "BrRs21 PgTpBm3 PgLtRt5 FtSe16 FtWt400 Br2 CrBrTt CrBdTe80Lt CrBk BxSwFgCrGy MnRt5 DyIeFx WeSeNoWp HrTmSeo94");
                builder.AddAttribute(34, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Nav.NavigateTo($"/indexdiscount/{ClassName}/{comp.Id}?module={LayoutState.ActiveModule}")));
                builder.AddMarkupContent(35, "Deleted Data &nbsp;<i class=\"CT-CrossCircelSolid PgTp2\"></i>");
                builder.CloseElement();
            }
            // At most one chip appears, chosen by the current search type. DateList, TableList and
            // FilterList each show a labelled chip whose click resets the search. Any other value,
            // such as AllList after a reset, shows none.
            if (Model.Paging1.CurrentSearchType == "DateList")
            {
                builder.OpenElement(36, "button");
                builder.AddAttribute(37, "type", "button");
                builder.AddAttribute(38, "id", Model.Paging1.CurrentSearchType + "-BnID");
                builder.AddAttribute(39, "class", "BrRs21 PgTpBm3 PgLtRt5 FtSe16 FtWt400 Br2 CrBrTt CrBdTe80Lt CrBk BxSwFgCrGy MnRt5 DyIeFx WeSeNoWp HrTmSeo94");
                builder.AddAttribute(40, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnResetClicked));
                builder.AddMarkupContent(41, "Date Search &nbsp;<i class=\"CT-CrossCircelSolid PgTp2\"></i>");
                builder.CloseElement();
            }
            if (Model.Paging1.CurrentSearchType == "TableList")
            {
                builder.OpenElement(42, "button");
                builder.AddAttribute(43, "type", "button");
                builder.AddAttribute(44, "id", Model.Paging1.CurrentSearchType + "-BnID");
                builder.AddAttribute(45, "class", "BrRs21 PgTpBm3 PgLtRt5 FtSe16 FtWt400 Br2 CrBrTt CrBdTe80Lt CrBk BxSwFgCrGy MnRt5 DyIeFx WeSeNoWp HrTmSeo94");
                builder.AddAttribute(46, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnResetClicked));
                builder.AddMarkupContent(47, "Table Search &nbsp;<i class=\"CT-CrossCircelSolid PgTp2\"></i>");
                builder.CloseElement();
            }
            if (Model.Paging1.CurrentSearchType == "FilterList")
            {
                builder.OpenElement(48, "button");
                builder.AddAttribute(49, "type", "button");
                builder.AddAttribute(50, "id", Model.Paging1.CurrentSearchType + "-BnID");
                builder.AddAttribute(51, "class", "BrRs21 PgTpBm3 PgLtRt5 FtSe16 FtWt400 Br2 CrBrTt CrBdTe80Lt CrBk BxSwFgCrGy MnRt5 DyIeFx WeSeNoWp HrTmSeo94");
                builder.AddAttribute(52, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnResetClicked));
                builder.AddMarkupContent(53, "Filter Search &nbsp;<i class=\"CT-CrossCircelSolid PgTp2\"></i>");
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.AddMarkupContent(54, "\r\n\r\n            ");

            builder.OpenElement(55, "div");
            builder.AddAttribute(56, "class", "FxGw1 DyFx FxJyCtFxEd");
            builder.OpenElement(57, "div");
            builder.AddAttribute(58, "class", "DyIeBk");
            builder.OpenElement(59, "div");
            builder.AddAttribute(60, "class", "LtSeNe DyFx Mn0 Pg0");
            // The previous arrow requests the selected page minus one. Whether the arrow appears
            // is decided by the parent's paging data, not here.
            if (Model.Paging1.ShowPagePreviousLink)
            {
                int previousPage = Model.Paging1.PageNumberSelected - 1;
                builder.OpenElement(61, "div");
                builder.AddAttribute(62, "class", "Br1 CrBrTe80Lt DyFx Pg0 MnRt3 BrRs5 TePgBn");
                builder.OpenElement(63, "a");
                builder.AddAttribute(64, "class", "PgTp5 PgLtRt10 FtSe18 FtWt400");
                builder.AddAttribute(65, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => PaginationPageNo(Model.Paging1.PaginationDvId, Model.Paging1.NetRecords, Model.Paging1.DataDvId, Model.Paging1.PageRecordSize, previousPage, Model.Paging1.CurrentSearchFormId, Model.Paging1.CurrentSearchType)));
                builder.AddMarkupContent(66, "<i class=\"CT-ArrowLeftCircleSolid\"></i>");
                builder.CloseElement();
                builder.CloseElement();
            }
            // Renders PageSelectButtonCount numbered buttons starting at PageStartNumber. With
            // start 6, count 5 and page 8 selected, buttons 6 to 10 appear and button 8 gets the
            // extra TePgBnAe class.
            for (int c = 0; c < Model.Paging1.PageSelectButtonCount; c++)
            {
                // pageNo is declared inside the loop so each click lambda captures its own copy.
                // Capturing c would give every button the loop's final value, start plus count.
                int pageNo = Model.Paging1.PageStartNumber + c;
                // Both branches wire the same click and differ only by the active class.
                if (pageNo == Model.Paging1.PageNumberSelected)
                {
                    builder.OpenElement(67, "div");
                    builder.AddAttribute(68, "class", "Br1 CrBrTe80Lt DyFx Pg0 MnRt3 BrRs5 TePgBn TePgBnAe");
                    builder.OpenElement(69, "a");
                    builder.AddAttribute(70, "class", "PgTpBm3 PgLtRt10 FtSe18 FtWt400");
                    builder.AddAttribute(71, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => PaginationPageNo(Model.Paging1.PaginationDvId, Model.Paging1.NetRecords, Model.Paging1.DataDvId, Model.Paging1.PageRecordSize, pageNo, Model.Paging1.CurrentSearchFormId, Model.Paging1.CurrentSearchType)));
                    builder.AddContent(72, pageNo);
                    builder.CloseElement();
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(73, "div");
                    builder.AddAttribute(74, "class", "Br1 CrBrTe80Lt DyFx Pg0 MnRt3 BrRs5 TePgBn");
                    builder.OpenElement(75, "a");
                    builder.AddAttribute(76, "class", "PgTpBm3 PgLtRt10 FtSe18 FtWt400");
                    builder.AddAttribute(77, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => PaginationPageNo(Model.Paging1.PaginationDvId, Model.Paging1.NetRecords, Model.Paging1.DataDvId, Model.Paging1.PageRecordSize, pageNo, Model.Paging1.CurrentSearchFormId, Model.Paging1.CurrentSearchType)));
                    builder.AddContent(78, pageNo);
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }
            // The next arrow requests the selected page plus one.
            if (Model.Paging1.ShowPageNextLink)
            {
                int nextPage = Model.Paging1.PageNumberSelected + 1;
                builder.OpenElement(79, "div");
                builder.AddAttribute(80, "class", "Br1 CrBrTe80Lt DyFx Pg0 MnRt3 BrRs5 TePgBn");
                builder.OpenElement(81, "a");
                builder.AddAttribute(82, "class", "PgTp5 PgLtRt10 FtSe18 FtWt400");
                builder.AddAttribute(83, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => PaginationPageNo(Model.Paging1.PaginationDvId, Model.Paging1.NetRecords, Model.Paging1.DataDvId, Model.Paging1.PageRecordSize, nextPage, Model.Paging1.CurrentSearchFormId, Model.Paging1.CurrentSearchType)));
                builder.AddMarkupContent(84, "<i class=\"CT-ArrowRightCircleSolid\"></i>");
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(85, "\r\n\r\n\r\n            ");

            builder.OpenElement(86, "div");
            builder.AddAttribute(87, "class", "FxGw1 DyFx FxJyCtFxEd");
            builder.OpenElement(88, "div");
            builder.AddAttribute(89, "class", "DyIeBk MnRt3 VwOyDp");
            // The current-page download appears on both lists, for the same three roles as the
            // all-data download.
            if (AuthContext.IsInRole("DataExtract") || AuthContext.IsInRole("Owner") || AuthContext.IsInRole("Administrator"))
            {
                builder.OpenElement(90, "div");
                builder.AddAttribute(91, "class", "LtSeNe DyFx Mn0 Pg0 CrurPr");
                builder.OpenElement(92, "div");
                builder.AddAttribute(93, "id", "DownloadExcel");
                builder.AddAttribute(94, "class", "Br1 CrBrTe80Lt DyFx Pg0 BrRs5 TePgBn ToolTipButton PnRe");
                builder.AddAttribute(95, "ot", "{\"Tt\":\"Download Current Page Csv\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
                // A plain string onclick, so the browser runs it without a C# round trip. It
                // passes the controller name with a -Data suffix and the IndexTable id.
                builder.AddAttribute(96, "onclick", "DownloadCsv('" + Model.Paging1.CurrentControllerName + "-Data','IndexTable');");
                builder.AddMarkupContent(97, "<i class=\"CT-ExcelSolid PgTpBm6 PgLtRt8 FtSe18\"></i>");
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.AddMarkupContent(98, "\r\n\r\n                ");
            builder.OpenElement(99, "div");
            builder.AddAttribute(100, "class", "DyIeBk");
            builder.OpenElement(101, "div");
            builder.AddAttribute(102, "class", "TxBxCnAeCr");
            builder.OpenElement(103, "select");
            builder.AddAttribute(104, "style", "width:max-content;");
            builder.AddAttribute(105, "type", "text");
            builder.AddAttribute(106, "class", "TxBxCnAe CrBrTe80Lt PgTpBm4 PgLtRt3");
            // Shows the current page size. The binder below converts the chosen option back to
            // int.
            builder.AddAttribute(107, "value", BindConverter.FormatValue(Model.Paging1.PageRecordSize));
            // Changing the size stores it on the paging model and always requests page 1, so the
            // list restarts from the first page at the new size.
            builder.AddAttribute(108, "onchange", EventCallback.Factory.CreateBinder(this, async (int value) =>
            {
                Model.Paging1.PageRecordSize = value;
                await PaginationPageNo(Model.Paging1.PaginationDvId, Model.Paging1.NetRecords, Model.Paging1.DataDvId, Model.Paging1.PageRecordSize, 1, Model.Paging1.CurrentSearchFormId, Model.Paging1.CurrentSearchType);
            }, Model.Paging1.PageRecordSize));
            // Marks value as the attribute this binder updates, which keeps the rendered value in
            // step with the browser's selection.
            builder.SetUpdatesAttributeName("value");
            // This loop has a side effect during render: the option that matches PageRecordSize
            // also becomes pagesize for later form submits. With options 10, 25 and 50 and a size
            // of 50, pagesize becomes 50 and that option is marked selected. If no option matches,
            // pagesize keeps its old value and no option is marked.
            for (int f = 0; f < Model.Paging1.PageSizeSelectList.Count(); f++)
            {
                if (Model.Paging1.PageRecordSize == Model.Paging1.PageSizeSelectList.ElementAt(f))
                {
                    pagesize = Model.Paging1.PageSizeSelectList.ElementAt(f);
                    builder.OpenElement(109, "option");
                    builder.AddAttribute(110, "selected", "selected");
                    builder.AddAttribute(111, "value", Model.Paging1.PageSizeSelectList.ElementAt(f));
                    builder.AddContent(112, Model.Paging1.PageSizeSelectList.ElementAt(f));
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(113, "option");
                    builder.AddAttribute(114, "value", Model.Paging1.PageSizeSelectList.ElementAt(f));
                    builder.AddContent(115, Model.Paging1.PageSizeSelectList.ElementAt(f));
                    builder.CloseElement();
                }
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(116, "\r\n\r\n    ");

            builder.OpenElement(117, "div");
            builder.AddAttribute(118, "class", "OwXAo OwYAo HtMx70vh");
            // The table sits inside an EditForm bound to the row list. A valid submit of the
            // TableSearchID form searches with the stored page size and page number, whereas the
            // search button always restarts at page 1.
            builder.OpenComponent<EditForm>(119);
            builder.AddComponentParameter(120, "Model", (object)Model.Data1);
            builder.AddComponentParameter(121, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => SearchTableWiseData(pagesize, pagenoselect, IsDeletedList)));
            builder.AddComponentParameter(122, "id", "TableSearchID");
            // The child content ignores the EditContext and delegates to BuildTable.
            builder.AddAttribute(123, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder => BuildTable(formBuilder)));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            // BuildTable uses sequence numbers 124 to 384, so the outer tree resumes here at 385.
            builder.AddMarkupContent(385, "\r\n\r\n\r\n");

            // The detail popup starts hidden (DyNe) and is opened by ShowDetailPopup after
            // LoadDetail has fetched a record. Its close span calls CT.CePpById directly in the
            // browser.
            builder.OpenElement(386, "div");
            builder.AddAttribute(387, "id", "DetailPopUp2");
            builder.AddAttribute(388, "class", "ModalCT DyNe");
            builder.AddAttribute(389, "style", "z-index:2000000000;");
            builder.AddMarkupContent(390, "<span class=\"CloseBtn FtSe25 FtWt800 CrurPr PnAe CrBdWe CrBrBk BrRs50p BxSwCrGy HrCrBdTe AnCr HrTmRe360Se1o5\" style=\"right:10px; top:10px; height:30px;width:30px;\" onclick=\"CT.CePpById({ id: 'DetailPopUp2',});\"> &times;</span>\r\n    \r\n    ");
            builder.OpenElement(391, "div");
            builder.AddAttribute(392, "class", "PgTp15 PgBm20");
            builder.AddAttribute(393, "id", "DetailShowDv");
            // Before the first successful detail load this shows a loading text. After that it
            // shows the last loaded record and forwards OnBtnInDetail to the detail component.
            if (DetailModel != null)
            {
                builder.OpenComponent<GenericDetail<TModel>>(394);
                builder.AddComponentParameter(395, "DetailModel", DetailModel);
                builder.AddComponentParameter(396, "OnBtnInDetail", EventCallback.Factory.Create(this, OnBtnInDetail));
                builder.CloseComponent();
            }
            else
            {
                builder.AddMarkupContent(397, "<h3>Loading...</h3>");
            }
            builder.CloseElement();
            builder.AddMarkupContent(398, "\r\n\r\n    \r\n    <div class=\"DyFx FxJyCtFxEd PgTp20 PgBm20\"></div>");
            builder.CloseElement();
        }

        /// <summary>
        /// Renders the header row, made of a toolbar cell plus one filter column per visible
        /// property, and one body row per item in Model.Data1. The header loop seeds SearchValues
        /// for each column in the same pass that binds its input.
        /// </summary>
        private void BuildTable(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(124);
            builder.CloseComponent();
            builder.AddMarkupContent(125, "\r\n            ");
            builder.OpenComponent<ValidationSummary>(126);
            builder.CloseComponent();
            builder.AddMarkupContent(127, "\r\n            ");
            builder.OpenElement(128, "table");
            builder.AddAttribute(129, "id", "IndexTable");
            builder.AddAttribute(130, "class", "Wh100p BrCeCe Br1 CrBrGy90Lt TeSd FtSe12 Mm:FtSe16");
            builder.OpenElement(131, "thead");
            builder.AddAttribute(132, "class", "CrBk Wh100p TeLtFd PnSy PnTp0 WeSeNoWp");
            builder.AddAttribute(133, "style", "z-index:999");
            builder.OpenElement(134, "tr");
            builder.AddAttribute(135, "class", "Br1 CrBrGy80Lt VlAnTp CrBdTe90Lt");
            builder.OpenElement(136, "th");
            builder.AddAttribute(137, "class", "Br1 CrBrTe90Lt Pg5 TtAnLt");
            builder.AddAttribute(138, "style", "z-index:1000;");
            builder.AddAttribute(139, "data-label", "OuterHeading");
            builder.AddMarkupContent(140, "<span class=\"headerTitle DyNe\">\r\n                                OuterHeading\r\n                            </span>\r\n                            ");
            builder.OpenElement(141, "div");
            builder.AddAttribute(142, "class", "Pg5 TtAnLt FtWt600 DyFx FxDnCn FxJyCtFxEd");
            builder.OpenElement(143, "div");
            builder.AddAttribute(144, "class", "DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp");
            // The select-all checkbox is plain markup handled by StAllCheckBox in the browser. The
            // C# side keeps no selection state, so every bulk action asks the browser for the
            // selected ids.
            builder.AddMarkupContent(145, "<span class=\"CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp3 Mm:PgTp4 PgLtRt2 Mm:PgLtRt5 BxSwCrGy FtSe14 Mm:FtSe17 HrTmSeo94 MnRt10\"><input type=\"checkbox\" id=\"SelectAllCheckbox\" onclick=\"StAllCheckBox('SelectAllCheckbox','IndexTable')\"></span>");
            // Live-list toolbar: bulk edit and bulk temporary delete.
            if (!IsDeletedList)
            {
                builder.OpenElement(146, "a");
                builder.AddAttribute(147, "id", "BulkEditBtn");
                builder.AddAttribute(148, "class", "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 MnRt8 ToolTipButton PnRe HrTmSeo94 VwOyDp");
                builder.AddAttribute(149, "ot", "{\"Tt\":\"Edit Bulk Entries\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
                builder.AddAttribute(150, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EditBulk));
                builder.AddMarkupContent(151, "<i class=\"CT-EditFileLine\"></i>");
                builder.CloseElement();
                builder.OpenElement(152, "a");
                builder.AddAttribute(153, "id", "BulkDeleteBtnTemp");
                builder.AddAttribute(154, "class", "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8 ");
                builder.AddAttribute(155, "ot", "{\"Tt\":\"Delete Bulk Entries\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
                // DeleteTempBulk posts straight away without a confirmation prompt, unlike
                // DeleteBulk on the deleted list.
                builder.AddAttribute(156, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteTempBulk(comp.Id)));
                builder.AddMarkupContent(157, "<i class=\"CT-DeletePageSolid\"></i>");
                builder.CloseElement();
            }
            // Deleted-list toolbar: bulk delete and bulk revert. Both ask for confirmation before
            // reading the selection.
            if (IsDeletedList)
            {
                builder.OpenElement(158, "a");
                builder.AddAttribute(159, "id", "BulkDeleteBtn");
                builder.AddAttribute(160, "class", "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8 ");
                builder.AddAttribute(161, "ot", "{\"Tt\":\"Delete Bulk Entries\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
                builder.AddAttribute(162, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteBulk(comp.Id)));
                builder.AddMarkupContent(163, "<i class=\"CT-DeletePageSolid\"></i>");
                builder.CloseElement();
                builder.OpenElement(164, "a");
                builder.AddAttribute(165, "id", "BulkRevertBtn");
                builder.AddAttribute(166, "class", "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8 ");
                builder.AddAttribute(167, "ot", "{\"Tt\":\"Revert Bulk Entries\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
                builder.AddAttribute(168, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RevertBulk(comp.Id)));
                builder.AddMarkupContent(169, "<i class=\"CT-CommentLeftSolid\"></i>");
                builder.CloseElement();
            }
            builder.OpenElement(170, "a");
            builder.AddAttribute(171, "id", "RefreshIndexBtn");
            builder.AddAttribute(172, "class", "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8 ");
            builder.AddAttribute(173, "ot", "{\"Tt\":\"Reset\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            // Refresh navigates to the index route again rather than raising ResetSearch.
            builder.AddAttribute(174, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Nav.NavigateTo($"/indexdiscount/{ClassName}/{comp.Id}?module={LayoutState.ActiveModule}")));
            builder.AddMarkupContent(175, "<i class=\"CT-RefreshArrowLine\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(176, "\r\n\r\n                                ");

            builder.OpenElement(177, "div");
            builder.AddAttribute(178, "class", "DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp");
            // FormReset runs only in the browser and does not touch SearchValues. The stored text
            // stays until an input's change event writes a new value.
            builder.AddMarkupContent(179, "<a id=\"ClearDocumentBtn\" class=\"CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt12 \" ot='{\"Tt\":\"Clear Document\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}' onclick=\"FormReset('TableSearchID');\"><i class=\"CT-ClearDocument\"></i></a>\r\n\r\n                                    ");
            builder.OpenElement(180, "a");
            builder.AddAttribute(181, "id", "SearchRightSolidBtn");
            builder.AddAttribute(182, "class", "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8");
            builder.AddAttribute(183, "ot", "{\"Tt\":\"Search Entries\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            // The search button always requests page 1 with the current page size.
            builder.AddAttribute(184, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SearchTableWiseData(pagesize, 1, IsDeletedList)));
            builder.AddMarkupContent(185, "<i class=\"CT-SearchRightSolid\"></i>");
            builder.CloseElement();
            if (!IsDeletedList)
            {
                // ShowMoreBtn and HideMoreBtn call ShowIndexMoreBtns in the browser. The extra
                // buttons start with display:none and are never shown or hidden from C#.
                builder.AddMarkupContent(186, "<a id=\"ShowMoreBtn\" class=\"CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8\" ot='{\"Tt\":\"Click to See More Options\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}' onclick=\"ShowIndexMoreBtns()\"><i class=\"CT-ArrowDownCircleSolid\"></i></a>");
                builder.OpenElement(187, "a");
                builder.AddAttribute(188, "id", "BulkActiveBtn");
                builder.AddAttribute(189, "style", "display:none;");
                builder.AddAttribute(190, "class", "ShowMoreBtnDv CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8 ");
                builder.AddAttribute(191, "ot", "{\"Tt\":\"Active Bulk Entries\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
                // Active and inactive share VerifyUnverifyActiveInactiveBulk with verify and
                // unverify; the action string picks the endpoint and the direction.
                builder.AddAttribute(192, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => VerifyUnverifyActiveInactiveBulk(comp.Id, "active")));
                builder.AddMarkupContent(193, "<i class=\"CT-BulbOn\"></i>");
                builder.CloseElement();
                builder.OpenElement(194, "a");
                builder.AddAttribute(195, "id", "BulkInactiveBtn");
                builder.AddAttribute(196, "style", "display:none;");
                builder.AddAttribute(197, "class", "ShowMoreBtnDv CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8");
                builder.AddAttribute(198, "ot", "{\"Tt\":\"Inactive Bulk Entries\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
                builder.AddAttribute(199, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => VerifyUnverifyActiveInactiveBulk(comp.Id, "inactive")));
                builder.AddMarkupContent(200, "<i class=\"CT-BulbOff\"></i>");
                builder.CloseElement();
            }
            builder.CloseElement();

            if (!IsDeletedList)
            {
                builder.OpenElement(201, "div");
                builder.AddAttribute(202, "style", "display:none;");
                builder.AddAttribute(203, "class", "ShowMoreBtnOrDv DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp");
                builder.OpenElement(204, "a");
                builder.AddAttribute(205, "id", "BulkVerifyBtn");
                builder.AddAttribute(206, "style", "display:none;");
                builder.AddAttribute(207, "class", "ShowMoreBtnDv CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt12");
                builder.AddAttribute(208, "ot", "{\"Tt\":\"Verify Bulk Entries\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
                builder.AddAttribute(209, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => VerifyUnverifyActiveInactiveBulk(comp.Id, "verify")));
                builder.AddMarkupContent(210, "<i class=\"CT-VerifySolid\"></i>");
                builder.CloseElement();
                builder.AddMarkupContent(211, "\r\n\r\n                                        ");
                builder.OpenElement(212, "a");
                builder.AddAttribute(213, "id", "BulkUnverifyBtn");
                builder.AddAttribute(214, "style", "display:none;");
                builder.AddAttribute(215, "class", "ShowMoreBtnDv CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8");
                builder.AddAttribute(216, "ot", "{\"Tt\":\"Unverify Bulk Entries\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
                builder.AddAttribute(217, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => VerifyUnverifyActiveInactiveBulk(comp.Id, "unverify")));
                builder.AddMarkupContent(218, "<i class=\"CT-VerifyNotSolid\"></i>");
                builder.CloseElement();
                builder.AddMarkupContent(219, "\r\n\r\n                                        ");
                builder.OpenElement(220, "a");
                builder.AddAttribute(221, "id", "BulkStartBtn");
                builder.AddAttribute(222, "style", "display:none;");
                builder.AddAttribute(223, "class", "ShowMoreBtnDv CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8");
                builder.AddAttribute(224, "ot", "{\"Tt\":\"Star Mark Bulk Entries\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
                // An empty id and name make StarUnstarAction take the selection from the browser
                // instead of acting on a single row.
                builder.AddAttribute(225, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => StarUnstarAction("star", "", "", comp.Id)));
                builder.AddMarkupContent(226, "<i class=\"CT-StarSolid\"></i>");
                builder.CloseElement();
                builder.AddMarkupContent(227, "\r\n\r\n                                        ");
                builder.OpenElement(228, "a");
                builder.AddAttribute(229, "id", "BulkUnstartBtn");
                builder.AddAttribute(230, "style", "display:none;");
                builder.AddAttribute(231, "class", "ShowMoreBtnDv CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8");
                builder.AddAttribute(232, "ot", "{\"Tt\":\"Unstar Mark Bulk Entries\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
                builder.AddAttribute(233, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => StarUnstarAction("unstar", "", "", comp.Id)));
                builder.AddMarkupContent(234, "<i class=\"CT-UnstarSolid\"></i>");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(235, "<div style=\"display:none;\" class=\"ShowMoreBtnOrDv DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp\"><a id=\"HideMoreBtn\" style=\"display:none;\" class=\"ShowMoreBtnDv CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8\" ot='{\"Tt\":\"Click to Hide More Options\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}' onclick=\"ShowIndexMoreBtns()\"><i class=\"CT-ArrowUpCircleSolid\"></i></a></div>");
            }
            builder.CloseElement();
            builder.CloseElement();

            // Each visible property gets a header cell with a filter input. DeletedOn and
            // DeletedBy take their labels from deleteORrevert instead of the display name. On the
            // deleted list the header reads Deleted_On and the input id is IxDeletedOn; on the
            // live list they are Reverted_On and IxRevertedOn. Their search text is still stored
            // under the property name.
            foreach (PropertyInfo prop in VisibleProps)
            {
                // Seeds an empty entry so the binding below can index the dictionary without a
                // missing-key exception.
                if (!SearchValues.ContainsKey(prop.Name))
                {
                    SearchValues[prop.Name] = "";
                }
                if (prop.Name == "DeletedOn")
                {
                    if (!IsDeletedList)
                    {
                        deleteORrevert = "Reverted";
                    }
                    else
                    {
                        deleteORrevert = "Deleted";
                    }
                    builder.OpenElement(236, "th");
                    builder.AddAttribute(237, "class", "Br1 CrBrTe90Lt Pg5 TtAnLt");
                    builder.AddAttribute(238, "data-label", prop.Name);
                    builder.OpenElement(239, "div");
                    builder.AddAttribute(240, "class", "Pg5 TtAnLt FtWt600 DyFx FxDnCn FxJyCtFxEd");
                    builder.OpenElement(241, "div");
                    builder.AddAttribute(242, "class", "DyFx FxJyCtSeBn Pg5 FxAnIsCr");
                    builder.OpenElement(243, "div");
                    builder.AddAttribute(244, "class", "FxGw1");
                    builder.OpenElement(245, "span");
                    builder.AddAttribute(246, "class", "headerTitle");
                    builder.AddContent(247, deleteORrevert + "_On");
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(248, "\r\n                                            ");
                    builder.AddMarkupContent(249, "<div><i class=\"sortButton CrurPr CT-FilterAlpha CrBdTe80Lt BrRs4 Pg3 FtSe15 BxSwCrGy HrTmSeo94 MnTpBm1 MnRt0 MnLt4\"></i>\r\n                                                <i class=\"filterButton CrurPr CT-FilterDots CrBdTe80Lt BrRs4 Pg3 FtSe15 BxSwCrGy HrTmSeo94 MnTpBm1 MnRt0 MnLt4\"></i></div>");
                    builder.CloseElement();
                    builder.AddMarkupContent(250, "\r\n                                        ");
                    builder.OpenElement(251, "input");
                    builder.AddAttribute(252, "class", "inputBox TtBx");
                    builder.AddAttribute(253, "type", "text");
                    builder.AddAttribute(254, "placeholder", deleteORrevert + "_On");
                    builder.AddAttribute(255, "id", "Ix" + deleteORrevert + "On");
                    builder.AddAttribute(256, "autocomplete", "off");
                    builder.AddAttribute(257, "value", BindConverter.FormatValue(SearchValues[prop.Name]));
                    // The lambda captures the foreach variable, which C# makes fresh for each
                    // iteration, so each input writes only to its own property's key.
                    builder.AddAttribute(258, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => SearchValues[prop.Name] = value, SearchValues[prop.Name]));
                    builder.SetUpdatesAttributeName("value");
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }
                else if (prop.Name == "DeletedBy")
                {
                    if (!IsDeletedList)
                    {
                        deleteORrevert = "Reverted";
                    }
                    else
                    {
                        deleteORrevert = "Deleted";
                    }
                    builder.OpenElement(259, "th");
                    builder.AddAttribute(260, "class", "Br1 CrBrTe90Lt Pg5 TtAnLt");
                    builder.AddAttribute(261, "data-label", prop.Name);
                    builder.OpenElement(262, "div");
                    builder.AddAttribute(263, "class", "Pg5 TtAnLt FtWt600 DyFx FxDnCn FxJyCtFxEd");
                    builder.OpenElement(264, "div");
                    builder.AddAttribute(265, "class", "DyFx FxJyCtSeBn Pg5 FxAnIsCr");
                    builder.OpenElement(266, "div");
                    builder.AddAttribute(267, "class", "FxGw1");
                    builder.OpenElement(268, "span");
                    builder.AddAttribute(269, "class", "headerTitle");
                    builder.AddContent(270, deleteORrevert + "_By");
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(271, "\r\n                                            ");
                    builder.AddMarkupContent(272, "<div><i class=\"sortButton CrurPr CT-FilterAlpha CrBdTe80Lt BrRs4 Pg3 FtSe15 BxSwCrGy HrTmSeo94 MnTpBm1 MnRt0 MnLt4\"></i>\r\n                                                <i class=\"filterButton CrurPr CT-FilterDots CrBdTe80Lt BrRs4 Pg3 FtSe15 BxSwCrGy HrTmSeo94 MnTpBm1 MnRt0 MnLt4\"></i></div>");
                    builder.CloseElement();
                    builder.AddMarkupContent(273, "\r\n                                        ");
                    builder.OpenElement(274, "input");
                    builder.AddAttribute(275, "class", "inputBox TtBx");
                    builder.AddAttribute(276, "type", "text");
                    builder.AddAttribute(277, "placeholder", deleteORrevert + "_By");
                    builder.AddAttribute(278, "id", "Ix" + deleteORrevert + "By");
                    builder.AddAttribute(279, "autocomplete", "off");
                    builder.AddAttribute(280, "value", BindConverter.FormatValue(SearchValues[prop.Name]));
                    builder.AddAttribute(281, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => SearchValues[prop.Name] = value, SearchValues[prop.Name]));
                    builder.SetUpdatesAttributeName("value");
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(282, "th");
                    builder.AddAttribute(283, "class", "Br1 CrBrTe90Lt Pg5 TtAnLt");
                    builder.AddAttribute(284, "data-label", prop.Name);
                    builder.OpenElement(285, "div");
                    builder.AddAttribute(286, "class", "Pg5 TtAnLt FtWt600 DyFx FxDnCn FxJyCtFxEd");
                    builder.OpenElement(287, "div");
                    builder.AddAttribute(288, "class", "DyFx FxJyCtSeBn Pg5 FxAnIsCr");
                    builder.OpenElement(289, "div");
                    builder.AddAttribute(290, "class", "FxGw1 MnRt3");
                    builder.OpenElement(291, "span");
                    builder.AddAttribute(292, "class", "headerTitle");
                    // Other columns use GetDisplayName for both the header text and the
                    // placeholder, and "Ix" plus the property name as the input id.
                    // OnAfterRenderAsync looks up IxVerifiedOn and IxActivatedOn by exactly this
                    // pattern.
                    builder.AddContent(293, GetDisplayName(prop));
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(294, "\r\n                                            ");
                    builder.AddMarkupContent(295, "<div><i class=\"sortButton CrurPr CT-FilterAlpha CrBdTe80Lt BrRs4 Pg3 FtSe15 BxSwCrGy HrTmSeo94 MnTpBm1 MnRt0 MnLt4\"></i>\r\n                                                <i class=\"filterButton CrurPr CT-FilterDots CrBdTe80Lt BrRs4 Pg3 FtSe15 BxSwCrGy HrTmSeo94 MnTpBm1 MnRt0 MnLt4\"></i></div>");
                    builder.CloseElement();
                    builder.AddMarkupContent(296, "\r\n                                        ");
                    builder.OpenElement(297, "input");
                    builder.AddAttribute(298, "class", "inputBox TtBx");
                    builder.AddAttribute(299, "type", "text");
                    builder.AddAttribute(300, "placeholder", GetDisplayName(prop));
                    builder.AddAttribute(301, "id", "Ix" + prop.Name);
                    builder.AddAttribute(302, "autocomplete", "off");
                    builder.AddAttribute(303, "value", BindConverter.FormatValue(SearchValues[prop.Name]));
                    builder.AddAttribute(304, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => SearchValues[prop.Name] = value, SearchValues[prop.Name]));
                    builder.SetUpdatesAttributeName("value");
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(305, "\r\n                ");

            builder.OpenElement(306, "tbody");
            builder.AddAttribute(307, "class", "VrAnTp");
            builder.AddAttribute(308, "id", "CommonData");
            // One body row per item. The first cell holds the row actions, and the remaining cells
            // follow VisibleProps.
            foreach (TModel item in Model.Data1)
            {
                // Values are read by property name through reflection. A missing property gives
                // null, and the "as bool?" cast also turns a property of another type into null.
                string idValue = typeof(TModel).GetProperty("Id")?.GetValue(item)?.ToString();
                string nameValue = typeof(TModel).GetProperty("Name")?.GetValue(item)?.ToString();
                bool? verifiedStatus = typeof(TModel).GetProperty("VerifiedStatus")?.GetValue(item) as bool?;
                bool? activeStatus = typeof(TModel).GetProperty("ActiveStatus")?.GetValue(item) as bool?;
                bool? globalStatus = typeof(TModel).GetProperty("GlobalStatus")?.GetValue(item) as bool?;
                bool? selectStatus = typeof(TModel).GetProperty("SelectStatus")?.GetValue(item) as bool?;

                builder.OpenElement(309, "tr");
                builder.AddAttribute(310, "class", "Wh100p");
                builder.OpenElement(311, "td");
                builder.AddAttribute(312, "class", "Pg10 Br1 CrBrTe90Lt");
                // Deleted rows get a checkbox always marked ClipStatus Selected, plus single
                // delete and revert buttons. Both buttons confirm before calling the API.
                if (IsDeletedList)
                {
                    builder.OpenElement(313, "div");
                    builder.AddAttribute(314, "class", "DyFx");
                    builder.OpenElement(315, "span");
                    builder.AddAttribute(316, "class", "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp3 Mm:PgTp4 PgLtRt2 Mm:PgLtRt5 BxSwCrGy FtSe14 Mm:FtSe17 MnRt8 MnLt5 HrTmSeo94");
                    builder.OpenElement(317, "input");
                    builder.AddAttribute(318, "type", "checkbox");
                    // The row id and name go onto the checkbox as data-id, value and name. The C#
                    // bulk handlers receive ids only through the JS calls getSelectedRows and
                    // getStarUnstarSelectedRows.
                    builder.AddAttribute(319, "ClipStatus", "Selected");
                    builder.AddAttribute(320, "data-id", idValue);
                    builder.AddAttribute(321, "value", idValue);
                    builder.AddAttribute(322, "name", nameValue);
                    builder.AddAttribute(323, "class", "CTIndexCheckbox");
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(324, "\r\n\r\n                                        ");
                    builder.OpenElement(325, "a");
                    builder.AddAttribute(326, "id", "DeleteBtn-item.Id");
                    builder.AddAttribute(327, "class", "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 MnRt8 ToolTipButton PnRe HrTmSeo94");
                    builder.AddAttribute(328, "ot", "{\"Tt\":\"Delete Entry\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
                    builder.AddAttribute(329, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteSingle(comp.Id, idValue)));
                    builder.AddMarkupContent(330, "<i class=\"CT-DeletePageSolid\"></i>");
                    builder.CloseElement();
                    builder.AddMarkupContent(331, "\r\n\r\n                                        ");
                    builder.OpenElement(332, "a");
                    builder.AddAttribute(333, "id", "RevertBtn-item.Id");
                    builder.AddAttribute(334, "class", "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 MnRt8 ToolTipButton PnRe HrTmSeo94");
                    builder.AddAttribute(335, "ot", "{\"Tt\":\"Revert Entry\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
                    builder.AddAttribute(336, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RevertSingle(comp.Id, idValue)));
                    builder.AddMarkupContent(337, "<i class=\"CT-CommentLeftSolid\"></i>");
                    builder.CloseElement();
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(338, "div");
                    builder.AddAttribute(339, "class", "DyFx");
                    // SelectStatus decides the star state. True shows a filled star whose click
                    // unstars this row. False or null shows the other icon, whose click stars the
                    // row. The checkbox's ClipStatus follows the same split.
                    if (selectStatus.GetValueOrDefault())
                    {
                        builder.OpenElement(340, "span");
                        builder.AddAttribute(341, "class", "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp3 Mm:PgTp4 PgLtRt2 Mm:PgLtRt5 BxSwCrGy FtSe14 Mm:FtSe17 MnRt8 MnLt5 HrTmSeo94");
                        builder.OpenElement(342, "input");
                        builder.AddAttribute(343, "type", "checkbox");
                        builder.AddAttribute(344, "ClipStatus", "Selected");
                        builder.AddAttribute(345, "data-id", idValue);
                        builder.AddAttribute(346, "value", idValue);
                        builder.AddAttribute(347, "name", nameValue);
                        builder.AddAttribute(348, "class", "CTIndexCheckbox");
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.OpenElement(349, "a");
                        builder.AddAttribute(350, "id", "UnstarMarkBtn-" + idValue);
                        builder.AddAttribute(351, "class", "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17  MnRt8 ToolTipButton PnRe HrTmSeo94");
                        builder.AddAttribute(352, "ot", "{\"Tt\":\"Mark Unstar the Entry\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
                        builder.AddAttribute(353, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => StarUnstarAction("unstar", idValue, nameValue, comp.Id)));
                        builder.AddMarkupContent(354, "<i class=\"CT-StarSolid\"></i>");
                        builder.CloseElement();
                    }
                    else
                    {
                        builder.OpenElement(355, "span");
                        builder.AddAttribute(356, "class", "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp3 Mm:PgTp4 PgLtRt2 Mm:PgLtRt5 BxSwCrGy FtSe14 Mm:FtSe17 MnRt8 MnLt5 HrTmSeo94");
                        builder.OpenElement(357, "input");
                        builder.AddAttribute(358, "type", "checkbox");
                        builder.AddAttribute(359, "ClipStatus", "UnSelected");
                        builder.AddAttribute(360, "data-id", idValue);
                        builder.AddAttribute(361, "value", idValue);
                        builder.AddAttribute(362, "name", nameValue);
                        builder.AddAttribute(363, "class", "CTIndexCheckbox");
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.OpenElement(364, "a");
                        builder.AddAttribute(365, "id", "StarMarkBtn-" + idValue);
                        builder.AddAttribute(366, "class", "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17  MnRt8 ToolTipButton PnRe HrTmSeo94");
                        builder.AddAttribute(367, "ot", "{\"Tt\":\"Mark Star the Entry\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
                        builder.AddAttribute(368, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => StarUnstarAction("star", idValue, nameValue, comp.Id)));
                        builder.AddMarkupContent(369, "<i class=\"CT-UnstarSolid\"></i>");
                        builder.CloseElement();
                    }
                    builder.OpenElement(370, "a");
                    builder.AddAttribute(371, "id", "DetailBtn-item.Id");
                    builder.AddAttribute(372, "class", "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 MnRt8 ToolTipButton PnRe HrTmSeo94");
                    builder.AddAttribute(373, "ot", "{\"Tt\":\"Data Detail\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
                    // Details are fetched from the API on each click; nothing is preloaded with
                    // the list.
                    builder.AddAttribute(374, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => LoadDetail(comp.Id, idValue)));
                    builder.AddMarkupContent(375, "<i class=\"CT-DetailLine FtWt800\"></i>");
                    builder.CloseElement();
                    // Edit appears only when the verified, active and global statuses are all
                    // exactly false. A null from a missing or non-bool property hides the button,
                    // so a model lacking any of these three properties never offers row edit.
                    if (verifiedStatus == false && activeStatus == false && globalStatus == false)
                    {
                        builder.OpenElement(376, "a");
                        builder.AddAttribute(377, "id", "EditBtn-item.Id");
                        builder.AddAttribute(378, "class", "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17  MnRt8 ToolTipButton PnRe HrTmSeo94");
                        builder.AddAttribute(379, "ot", "{\"Tt\":\"Edit Data\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
                        // Edit navigates to the edit route with the model name, company id and row
                        // id, and keeps the active module in the query.
                        builder.AddAttribute(380, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Nav.NavigateTo($"/editdiscount/{ClassName}/{comp.Id}/{idValue}?module={LayoutState.ActiveModule}")));
                        builder.AddMarkupContent(381, "<i class=\"CT-EditFileLine FtWt800\"></i>");
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                }
                builder.CloseElement();

                foreach (PropertyInfo prop in VisibleProps)
                {
                    // Cells show raw values unless the property carries a ListFieldDateFormat
                    // attribute and the value is a DateTime. A nullable date that holds a value
                    // boxes to DateTime and gets formatted; a null stays null and renders an empty
                    // cell.
                    object cellValue = prop.GetValue(item);
                    ListFieldDateFormatAttribute dateFormat = prop.GetCustomAttributes(typeof(ListFieldDateFormatAttribute), false).FirstOrDefault() as ListFieldDateFormatAttribute;
                    if (dateFormat != null && cellValue is DateTime dateValue)
                    {
                        cellValue = dateValue.ToString(dateFormat.Format);
                    }
                    builder.OpenElement(382, "td");
                    builder.AddAttribute(383, "class", "Pg10 Br1 CrBrTe90Lt");
                    builder.AddContent(384, cellValue);
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Sets the search type to AllList locally first, so the next render drops the search chip
        /// even before the parent reloads. It then raises ResetSearch only if a handler is wired.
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
        /// Remembers the requested page size and number for later form submits. It then sends only
        /// the size, number and search type to the parent in a CsPaging. ShowLoader runs before the
        /// parent is called.
        /// </summary>
        private async Task PaginationPageNo(string PaginationDvId, int NetRecord, string DataDvId, int PageSize, int PageNoSelected, string CurrentSearchFormId, string CurrentSearchType)
        {
            await JS.InvokeVoidAsync("ShowLoader");
            pagesize = PageSize;
            pagenoselect = PageNoSelected;
            Console.WriteLine("SearchType=" + CurrentSearchType);
            CsPaging paging = new CsPaging
            {
                PageRecordSize = PageSize,
                PageNumberSelected = PageNoSelected,
                CurrentSearchType = CurrentSearchType
            };
            await PaginationPgNo.InvokeAsync(paging);
        }

        /// <summary>
        /// Runs only after the first render, when the header inputs exist in the DOM. It passes
        /// CT.CeCr a configuration naming the IxVerifiedOn and IxActivatedOn inputs, with a 365-day
        /// range and step 1. Those ids exist only if TModel has visible VerifiedOn and ActivatedOn
        /// properties.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (!firstRender)
            {
                return;
            }
            await JS.InvokeVoidAsync("CT.CeCr", new
            {
                Input = new { Id = "IxVerifiedOn" },
                NextIcon = "CT-ArrowRightCircleSolid",
                PrevIcon = "CT-ArrowLeftCircleSolid",
                Size = new { Width = "70vw", MinWidth = "250px", Height = "300px" },
                Range = new { Days = 365, Step = 1 },
                Class = "FxCr FtSe10 CrBe",
                Container = new { Id = "RenderBody" }
            });
            await JS.InvokeVoidAsync("CT.CeCr", new
            {
                Input = new { Id = "IxActivatedOn" },
                NextIcon = "CT-ArrowRightCircleSolid",
                PrevIcon = "CT-ArrowLeftCircleSolid",
                Size = new { Width = "70vw", MinWidth = "250px", Height = "300px" },
                Range = new { Days = 365, Step = 1 },
                Class = "FxCr FtSe10 CrBe",
                Container = new { Id = "RenderBody" }
            });
        }

        /// <summary>
        /// Opens DetailPopUp2 through CT.CePp with its style classes and no delay, then hides the
        /// loader that LoadDetail showed.
        /// </summary>
        private async Task ShowDetailPopup()
        {
            var popup = new
            {
                Id = "DetailPopUp2",
                Delay = 0,
                Style = new { Class = "ModalCT CrBdWe Pg10 BrRs20 Wh95vw Sl:Wh70vw Mm:Wh60vw Ht95vh PnRe BxSwCrGy Br1 CrBrTe PnRe MnLtAo MnRtAo MnTp20" }
            };
            await JS.InvokeVoidAsync("CT.CePp", popup);
            await JS.InvokeVoidAsync("HideLoader");
        }

        /// <summary>
        /// Fetches one record by id and company, renders it into the hidden popup, then opens the
        /// popup. On a known failure message it shows an error text. Any exception shows the
        /// generic error popup. A failure status hides the loader shown here; an exception does not
        /// hide it in this method.
        /// </summary>
        private async Task LoadDetail(string compId, string Id)
        {
            try
            {
                // ResponseHeadersRead returns as soon as the headers arrive. The body is then read
                // as a stream in both branches: as TModel on success and as a Response message on
                // failure.
                await JS.InvokeVoidAsync("ShowLoader");
                HttpClient client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
                HttpResponseMessage response = await client.GetAsync($"{ClassName}/Details/{Id}/{compId}", HttpCompletionOption.ResponseHeadersRead);
                Stream stream = await response.Content.ReadAsStreamAsync();
                if (response.IsSuccessStatusCode)
                {
                    DetailModel = await JsonSerializer.DeserializeAsync<TModel>(stream, new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull, PropertyNameCaseInsensitive = true });
                    // The component re-renders first so the popup markup holds the new record. The
                    // 50 ms pause lets that render be applied before the popup opens; opening
                    // first could show the previous record or the loading text.
                    await InvokeAsync(StateHasChanged);
                    await Task.Delay(50);
                    await ShowDetailPopup();
                    StateHasChanged();
                    return;
                }
                // Only GlobalItem and NotFound produce a message. Any other failure just hides the
                // loader.
                Response responsemsg = await JsonSerializer.DeserializeAsync<Response>(stream, new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull, PropertyNameCaseInsensitive = true });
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
            catch (Exception)
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }

        /// <summary>
        /// Builds a fresh TModel from the typed search strings and passes it to the parent with
        /// paging and list mode. Blank fields are skipped: nullable properties are set to null, bools
        /// to false (no filter, where the model starts true), and others keep the default from the
        /// constructor.
        /// </summary>
        private async Task SearchTableWiseData(int PageRecordSize, int PageNumberSelected, bool IsDeletedList)
        {
            // A fresh instance means that properties without a search key, or non-nullable
            // non-bool properties with blank text, keep whatever the parameterless constructor
            // set. Activator.CreateInstance throws if TModel has no such constructor.
            await JS.InvokeVoidAsync("ShowLoader");
            TModel searchModel = Activator.CreateInstance<TModel>();
            // Only keys in SearchValues count, and those exist only for properties rendered as
            // columns. Ignored and hidden properties are therefore never filtered.
            foreach (PropertyInfo prop in typeof(TModel).GetProperties())
            {
                if (!SearchValues.ContainsKey(prop.Name))
                {
                    continue;
                }
                string text = SearchValues[prop.Name];
                if (string.IsNullOrWhiteSpace(text))
                {
                    if (Nullable.GetUnderlyingType(prop.PropertyType) != null)
                    {
                        prop.SetValue(searchModel, null);
                    }
                    else if (prop.PropertyType == typeof(bool))
                    {
                        prop.SetValue(searchModel, false);
                    }
                    continue;
                }
                // Bad text never makes a conversion throw. An unparsable int or decimal becomes 0,
                // and an unparsable date becomes DateTime.MinValue. For bool, "1" is true and "0"
                // is false, and other text follows bool.TryParse, so "True" is true and "yes" is
                // false.
                Type targetType = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;
                try
                {
                    object value;
                    if (targetType == typeof(string))
                    {
                        value = text;
                    }
                    else if (targetType == typeof(int))
                    {
                        value = int.TryParse(text, out int intValue) ? intValue : 0;
                    }
                    else if (targetType == typeof(decimal))
                    {
                        value = decimal.TryParse(text, out decimal decimalValue) ? decimalValue : 0m;
                    }
                    else if (targetType == typeof(DateTime))
                    {
                        value = DateTime.TryParse(text, out DateTime dateValue) ? dateValue : DateTime.MinValue;
                    }
                    else if (targetType == typeof(bool))
                    {
                        if (text == "1")
                        {
                            value = true;
                        }
                        else if (text == "0")
                        {
                            value = false;
                        }
                        else
                        {
                            value = bool.TryParse(text, out bool boolValue) && boolValue;
                        }
                    }
                    else
                    {
                        // Other types get the raw string. For a property such as long or Guid,
                        // SetValue then throws an ArgumentException, which is caught. The user
                        // sees the conversion error, that property keeps its default, and the loop
                        // moves on.
                        value = text;
                    }
                    prop.SetValue(searchModel, value);
                }
                catch (Exception ex)
                {
                    await JS.InvokeVoidAsync("ErrorMessage", "Type conversion failed for " + prop.Name + ": " + ex.Message);
                }
            }
            // If the model has CompId, it is always overwritten with the current company id,
            // whatever was typed in that column.
            PropertyInfo compIdProp = typeof(TModel).GetProperty("CompId");
            if (compIdProp != null)
            {
                compIdProp.SetValue(searchModel, comp.Id);
            }
            // The parent receives the page number and size the caller passed in, not the stored
            // fields.
            await TableSearch.InvokeAsync(new TableSearchArgs
            {
                Model = searchModel,
                PageNumberSelected = PageNumberSelected,
                PageRecordSize = PageRecordSize,
                IsDeletedList = IsDeletedList
            });
        }

        /// <summary>
        /// Reads the selected ids from the browser and navigates to the bulk edit route with them
        /// comma-joined, so ids a and b give ids=a,b. An empty or null selection does nothing.
        /// </summary>
        private async Task EditBulk()
        {
            List<string> selectedRows = await JS.InvokeAsync<List<string>>("getSelectedRows");
            if (selectedRows == null || selectedRows.Count == 0)
            {
                return;
            }
            string ids = string.Join(",", selectedRows);
            Nav.NavigateTo($"/editbulk/{ClassName}/{comp.Id}?ids={ids}");
        }

        /// <summary>
        /// With a row id, it sends just that id and name. With a blank id, it asks the browser for
        /// an id-to-name map of the selection and shows the error popup if the map is empty.
        /// Starring posts the full map with host and controller name to UserClip/MarkStar;
        /// unstarring posts only the ids to UserClip/UnMarkStar.
        /// </summary>
        private async Task StarUnstarAction(string type, string idValue, string name, string compId)
        {
            // Keyed by id, so the single-row path always holds exactly one entry, with a null name
            // stored as an empty string.
            Dictionary<string, string> selected = new Dictionary<string, string>();
            if (!string.IsNullOrWhiteSpace(idValue))
            {
                selected.Add(idValue, name ?? string.Empty);
            }
            else
            {
                Dictionary<string, string> selectedRows = await JS.InvokeAsync<Dictionary<string, string>>("getStarUnstarSelectedRows");
                if (selectedRows == null || selectedRows.Count == 0)
                {
                    await JS.InvokeVoidAsync("PopUpError");
                    return;
                }
                Console.WriteLine(selectedRows.Count);
                selected = selectedRows;
            }
            string url = "No";
            StarUnstar starUnstar = new StarUnstar();
            starUnstar.CreatedBy = UserId;
            if (type == "star")
            {
                starUnstar.Id = selected;
                // Base URI without its trailing slash.
                starUnstar.Host = Nav.BaseUri.TrimEnd('/');
                starUnstar.ControllerName = ClassName;
                url = "UserClip/MarkStar";
            }
            else
            {
                starUnstar.UnStarId = selected.Keys.ToList();
                url = "UserClip/UnMarkStar";
            }
            HttpClient client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            HttpResponseMessage response = await client.PostAsJsonAsync(url, starUnstar);
            // On success the parent reloads, a success popup appears, and clipped data is reloaded
            // for the signed-in user. Failure shows only the generic error popup.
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
        /// Posts the browser's selected ids to an endpoint picked from ActionType. Active and
        /// inactive go to ActiveInactiveSelected, deletetemp goes to DeleteSelectedTemp, and
        /// anything else, such as verify or unverify, goes to VerifyUnverifySelected. ActionType is
        /// repeated in the query so one endpoint serves both directions.
        /// </summary>
        private async Task VerifyUnverifyActiveInactiveBulk(string compId, string ActionType)
        {
            List<string> selectedRows = await JS.InvokeAsync<List<string>>("getSelectedRows");
            if (selectedRows == null || selectedRows.Count == 0)
            {
                return;
            }
            // The join and split round-trip the list: ids a and b become "a,b" and then the list
            // a, b again.
            string ids = string.Join(",", selectedRows);
            List<string> selectedIdList = ids.Split(',').ToList();
            string actionname = "VerifyUnverifySelected";
            if (ActionType == "active" || ActionType == "inactive")
            {
                actionname = "ActiveInactiveSelected";
            }
            if (ActionType == "deletetemp")
            {
                actionname = "DeleteSelectedTemp";
            }
            HttpClient client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            HttpResponseMessage response = await client.PostAsJsonAsync($"{ClassName}/{actionname}?compId={compId}&ActionType={ActionType}", selectedIdList);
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
        /// Posts the selected ids to DeleteSelectedTemp without asking for confirmation. On
        /// failure, ReadFailureAsync supplies the message. DeleteStop, VerifedItem and NotFound
        /// each map to a specific error text; any other message, or none, gives the generic error
        /// popup.
        /// </summary>
        private async Task DeleteTempBulk(string compId)
        {
            List<string> selectedRows = await JS.InvokeAsync<List<string>>("getSelectedRows");
            if (selectedRows == null || selectedRows.Count == 0)
            {
                return;
            }
            string ids = string.Join(",", selectedRows);
            List<string> selectedIdList = ids.Split(',').ToList();
            HttpClient client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            HttpResponseMessage response = await client.PostAsJsonAsync(ClassName + "/DeleteSelectedTemp?compId=" + compId, selectedIdList);
            // The body is taken as a stream before the status check so the failure branch can
            // parse it.
            Stream stream = await response.Content.ReadAsStreamAsync();
            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();
                await JS.InvokeVoidAsync("PopUpSuccess");
            }
            else
            {
                var result = await ReadFailureAsync(stream);
                if (result?.Message == "DeleteStop")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry, Can't be Del !");
                }
                else if (result?.Message == "VerifedItem")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry, Can't be Del ! One of the Reason:- Entry is Active or Verified or System Entry!");
                }
                else if (result?.Message == "NotFound")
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
        /// Fetches the full list from the Index endpoint, uploads it as a CSV through JaltaLia, and
        /// on Done starts a browser download from the stored file path. The started message appears
        /// before anything is fetched, so it shows even when the request then fails.
        /// </summary>
        public async Task AllDownloadCsv()
        {
            await JS.InvokeVoidAsync("SuccessMessage", "CSV download started. Click the icon next to the Company Name to re-download within 24 hours.");
            CountryTime countryTime = new CountryTime();
            // The timestamp for the file name uses the time for Country. It is formatted as day,
            // short month and year separated by commas, then hours, minutes and seconds separated
            // by hyphens, so the name holds no slashes or colons.
            string CsvCreateDT = Convert.ToDateTime(countryTime.GetTime(Country)).ToString("dd,MMM,yyyy_HH-mm-ss");
            HttpClient client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            HttpResponseMessage response = await client.GetAsync($"{ClassName}/Index/{comp.Id}/0/0/false");
            if (!response.IsSuccessStatusCode)
            {
                await JS.InvokeVoidAsync("PopUpError");
                return;
            }
            Stream stream = await response.Content.ReadAsStreamAsync();
            // The element type is known only at run time through ModelType. GenericPagedResult<>
            // is therefore closed over it by reflection and deserialized without a generic
            // argument.
            Type pagedType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);
            object pagedResult = await JsonSerializer.DeserializeAsync(stream, pagedType, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            // ListDataResult is read by reflection and kept dynamic, so the upload call binds to
            // it at run time.
            dynamic listData = pagedType.GetProperty("ListDataResult").GetValue(pagedResult);
            // The file name joins the class name, timestamp and user name, followed by the first
            // five characters of a new GUID as a short random suffix.
            string fileName = ClassName + "_" + CsvCreateDT + "_" + UserName + Guid.NewGuid().ToString().Substring(0, 5) + ".csv";
            JaltaLia fileUploader = new JaltaLia(ApiFactory);
            string fileUrl = "";
            Task<string> TUploadAuthImages = fileUploader.GenericUploadAuthFiles(listData, fileName, UserId);
            // WhenAll over a single task simply awaits the upload, so reading Result afterwards
            // does not block.
            await Task.WhenAll(TUploadAuthImages);
            if (TUploadAuthImages.Result == "Done")
            {
                // The download URL is the image path root plus the CsvFiles folder and the same
                // file name used for the upload.
                fileUrl = APIImageNFilePath.ImagePath() + "/Images/CsvFiles/" + fileName;
                await JS.InvokeVoidAsync("downloadFileFromUrl", fileUrl);
                CsvState.Increment();
            }
            else
            {
                await JS.InvokeVoidAsync("ErrorMessage", "Error on Downloading Csv File!");
            }
        }

        /// <summary>
        /// Asks for confirmation first and reads the selection second, so confirming with nothing
        /// selected does nothing. It posts to DeleteSelected and maps failure messages the same way
        /// DeleteTempBulk does.
        /// </summary>
        private async Task DeleteBulk(string compId)
        {
            if (!await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To delete the selected entries!"))
            {
                return;
            }
            List<string> selectedRows = await JS.InvokeAsync<List<string>>("getSelectedRows");
            if (selectedRows == null || selectedRows.Count == 0)
            {
                return;
            }
            string ids = string.Join(",", selectedRows);
            List<string> selectedIdList = ids.Split(',').ToList();
            HttpClient client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            HttpResponseMessage response = await client.PostAsJsonAsync(ClassName + "/DeleteSelected?compId=" + compId, selectedIdList);
            Stream stream = await response.Content.ReadAsStreamAsync();
            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();
                await JS.InvokeVoidAsync("PopUpSuccess");
            }
            else
            {
                var result = await ReadFailureAsync(stream);
                if (result?.Message == "DeleteStop")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry, Can't be Del !");
                }
                else if (result?.Message == "VerifedItem")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry, Can't be Del ! One of the Reason:- Entry is Active or Verified or System Entry!");
                }
                else if (result?.Message == "NotFound")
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
        /// Same flow as DeleteBulk, against RevertSelected.
        /// </summary>
        private async Task RevertBulk(string compId)
        {
            if (!await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To Revert the selected entries!"))
            {
                return;
            }
            List<string> selectedRows = await JS.InvokeAsync<List<string>>("getSelectedRows");
            if (selectedRows == null || selectedRows.Count == 0)
            {
                return;
            }
            string ids = string.Join(",", selectedRows);
            List<string> selectedIdList = ids.Split(',').ToList();
            HttpClient client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            HttpResponseMessage response = await client.PostAsJsonAsync(ClassName + "/RevertSelected?compId=" + compId, selectedIdList);
            Stream stream = await response.Content.ReadAsStreamAsync();
            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();
                await JS.InvokeVoidAsync("PopUpSuccess");
                return;
            }
            // Only NotFound gets a specific text here; every other failure gives the generic error
            // popup.
            var result = await ReadFailureAsync(stream);
            if (result?.Message == "NotFound")
            {
                await JS.InvokeVoidAsync("ErrorMessage", "Entry Could not be Found !");
            }
            else
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }

        /// <summary>
        /// Confirms, then deletes one row with a GET carrying the id and company id. VerifedItem
        /// and NotFound have their own texts, while DeleteStop and GlobalItem share one. Anything
        /// else, including any exception, shows the generic error popup.
        /// </summary>
        private async Task DeleteSingle(string compId, string Id)
        {
            try
            {
                if (!await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To Delete This Entry!"))
                {
                    return;
                }
                HttpClient client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
                HttpResponseMessage response = await client.GetAsync($"{ClassName}/DeleteSingle/{Id}/{compId}");
                Stream stream = await response.Content.ReadAsStreamAsync();
                if (response.IsSuccessStatusCode)
                {
                    await OnBtnInIndexData.InvokeAsync();
                    await JS.InvokeVoidAsync("PopUpSuccess");
                    return;
                }
                // Unlike the bulk handlers, this one deserializes the failure body directly rather
                // than through ReadFailureAsync.
                Response result = await JsonSerializer.DeserializeAsync<Response>(stream, new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull, PropertyNameCaseInsensitive = true });
                if (result?.Message == "VerifedItem")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", "This Entry is Verified or Activated!");
                }
                else if (result?.Message == "NotFound")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", "This Entry Can't be Founded!");
                }
                else if (result?.Message == "DeleteStop" || result?.Message == "GlobalItem")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", "Sytem Entry, Can't be Del !");
                }
                else
                {
                    await JS.InvokeVoidAsync("PopUpError");
                }
            }
            catch (Exception)
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }

        /// <summary>
        /// Mirror of DeleteSingle against RevertSingle. Only NotFound gets a specific text, and
        /// every other failure or exception shows the generic error popup.
        /// </summary>
        private async Task RevertSingle(string compId, string Id)
        {
            try
            {
                if (!await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To Revert This Entry!"))
                {
                    return;
                }
                HttpClient client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
                HttpResponseMessage response = await client.GetAsync($"{ClassName}/RevertSingle/{Id}/{compId}");
                Stream stream = await response.Content.ReadAsStreamAsync();
                if (response.IsSuccessStatusCode)
                {
                    await OnBtnInIndexData.InvokeAsync();
                    await JS.InvokeVoidAsync("PopUpSuccess");
                    return;
                }
                Response result = await JsonSerializer.DeserializeAsync<Response>(stream, new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull, PropertyNameCaseInsensitive = true });
                if (result?.Message == "NotFound")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", "This Entry Can't be Founded!");
                }
                else
                {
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
