/*
 * Shows the records of a model type named in the route, with the table held by an
 * IndexHostMuSubCtg child and a popup for date-range and per-field searches. When the route's
 * class name changes, the type is found by scanning loaded assemblies, and it drives the
 * searchable-field dropdown and the generic CSV upload component. The first render only shows a
 * placeholder. After it, the child loads page PgNo of size PgSize and the page scripts run.
 * Searches post csIndexSearch to the API and hand the paged result to the child, and its page
 * clicks come back through PaginationPgNo.
 */
using CalteMex.Components.Base;
using CalteMex.Components.GenericPages;
using PelmeNia.OtherMethods;
using System.Linq.Expressions;
using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.JSInterop;
using PelmeNia.Pagination;

namespace CalteMex.Components.PosSetupPages.MenuSubCategory
{
    [Route("/indexmusubctg/{ClassName}/{CompId}")]
    public partial class IndexMuSubCtg : BasePage, IDisposable
    {
        /// <summary>
        /// The single object both search EditForms bind to, and also the request body.
        /// SearchDateWiseData and SearchFilterWiseData fill CompId, PageSize, PageSelectedNum and
        /// IsDeletedList just before posting it. ResetSearchFromIndex swaps in a new instance,
        /// which is how the bound From and To dates get cleared.
        /// </summary>
        private CsIndexSearch csIndexSearch = new CsIndexSearch();

        /// <summary>
        /// Route value naming the model type. It is also the API path prefix for searches, the
        /// SetKey of the table child, and a segment of every navigation URL the toolbar builds.
        /// </summary>
        [Parameter]
        public string ClassName { get; set; } = null!;

        /// <summary>
        /// Current page number and page size, starting at 1 and 25. PaginationPgNo overwrites them
        /// from the child's paging event, and ResetSearchFromIndex puts them back to 1 and 25. The
        /// first load, LoadDeleted and the upload proxy all read them.
        /// </summary>
        private int PgNo = 1;
        private int PgSize = 25;

        [Inject]
        private SearchEventService SearchEvents { get; set; } = null!;
        /// <summary>
        /// Turns a deserialized GenericPagedResult into the object passed to the child as
        /// PagedResult. The search-type tag it receives ("DateList" or "FilterList") comes back
        /// later in CsPaging.CurrentSearchType.
        /// </summary>
        private readonly BuildPagingModelForBlazorHelper _pagingHelper = new();

        /// <summary>
        /// Set by the reference capture in BuildRenderTree, so it stays null until the child has
        /// rendered, and that needs _dataLoaded to be true. Every reload path checks it for null
        /// before use.
        /// </summary>
        private IndexHostMuSubCtg? _indexHost;
        /// <summary>
        /// Makes the initial load and script setup in OnAfterRenderAsync run once. AddSearchInput
        /// and RemoveSearchInput also check it, so they call page scripts only after that setup has
        /// happened.
        /// </summary>
        private bool _firstRenderCompleted = false;
        /// <summary>
        /// False during the first render so that only the "Loading data..." text is emitted.
        /// OnAfterRenderAsync sets it true and re-renders, which creates the table child.
        /// </summary>
        private bool _dataLoaded = false;
        /// <summary>
        /// Chooses between the live list (false) and the deleted list (true). It is passed to the
        /// child and copied into every search request, so searching and paging stay in the list
        /// currently shown. Only LoadDeleted sets it true, and only OnLocationChanged sets it back
        /// to false.
        /// </summary>
        private bool IsDeletedList;

        /// <summary>
        /// Closes the open generic UploadCsv&lt;&gt; over the resolved model type, so a model type
        /// X gives UploadCsv&lt;X&gt; for the DynamicComponent in the upload popup.
        /// OnParametersSetAsync either sets ModelType or throws before the first render, so the
        /// null branch applies only while no type has been resolved.
        /// </summary>
        private Type UploadCsvComponentType =>
            ModelType != null
                ? typeof(UploadCsv<>).MakeGenericType(ModelType)
                : null!;

        /// <summary>
        /// Builds the header, the toolbar, the table area, the search popup and the upload popup.
        /// Each sequence number is tied to its position in this method so that the diff can match
        /// frames between renders. The numbers inside a loop repeat for each iteration, and the
        /// loop's frames are told apart by position.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "DyFx FxDnCn Mm:FxDnRw Wh100p PgLtRt10 Wh100p BrRs15");
            __builder.OpenElement(2, "div");
            __builder.AddAttribute(3, "class", "CrWe DyFx FxGw1 Wh100p FtSe18 Mm:Ftse30 FtWt600");
            __builder.OpenElement(4, "h1");
            __builder.AddAttribute(5, "class", "FxGw1 FtSe20 Mm:FtSe25 Le:FtSe32");
            // TableDisplayName comes from the base page, so a display name N gives the heading "N
            // Data".
            __builder.AddContent(6, TableDisplayName);
            __builder.AddContent(7, " Data");
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(8, "\r\n\r\n    ");
            __builder.OpenElement(9, "div");
            __builder.OpenElement(10, "div");
            __builder.AddAttribute(11, "class", "DyFx FxJyCtFxEd Wh100p PgTp10");
            __builder.OpenElement(12, "button");
            __builder.AddAttribute(13, "type", "button");
            __builder.AddAttribute(14, "id", "DeletePBtn");
            __builder.AddAttribute(15, "class", "CrBdWe CrBrTe BrRs18 PgTpBm3 PgLtRt5 FtSe19 PgTpBm1 BxSwCrGy HrTmSeo94 MnRt3 ToolTipButton PnRe");
            // The ot attribute is only a JSON string in the markup for client script to read;
            // Blazor does not interpret it.
            __builder.AddAttribute(16, "ot", "{\"Tt\":\"Contains the Data that you have Deleted\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            // Switches the child to the deleted list through LoadDeleted.
            __builder.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(17, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new System.Func<System.Threading.Tasks.Task>(this.LoadDeleted)));
            __builder.AddMarkupContent(18, "<i class=\"CT-DeletePageSolid FtWt500\"></i>");
            __builder.CloseElement();
            __builder.AddMarkupContent(19, "\r\n\r\n            ");
            __builder.OpenElement(20, "button");
            __builder.AddAttribute(21, "type", "button");
            __builder.AddAttribute(22, "id", "ReportBtn");
            __builder.AddAttribute(23, "class", "CrBdWe CrBrTe BrRs18 PgTpBm3 PgLtRt5 FtSe19 PgTpBm1 BxSwCrGy HrTmSeo94 MnRt3 ToolTipButton PnRe");
            __builder.AddAttribute(24, "ot", "{\"Tt\":\"Report\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            // The two false arguments are forceLoad and replace. The move stays inside the Blazor
            // router and adds a history entry. The active module from LayoutState is carried in
            // the query string.
            __builder.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(25, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this,
                () => { Nav.NavigateTo($"/tablereport/{ClassName}/{comp.Id}?module={LayoutState.ActiveModule}", false, false); }));
            __builder.AddMarkupContent(26, "<i class=\"CT-ReportChart FtWt500\"></i>");
            __builder.CloseElement();
            __builder.AddMarkupContent(27, "\r\n\r\n            ");
            // Written as raw markup, so Blazor attaches no handler and the click runs only the
            // page script ShowExcelUploadPopUpDv. That script is expected to open the
            // ExcelUploadPopUpDv block that holds the UploadCsv component.
            __builder.AddMarkupContent(28, "<button type=\"button\" id=\"ExcelUploadBtn\" class=\"VwOyDp CrBdWe CrBrTe BrRs18 PgTpBm3 PgLtRt5 FtSe19 PgTpBm1 BxSwCrGy HrTmSeo94 MnRt3 ToolTipButton PnRe\" ot='{\"Tt\":\"Upload Excel\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}' onclick=\"ShowExcelUploadPopUpDv();\"><i class=\"CT-ExcelUploadLine FtWt500\"></i></button>\r\n\r\n            ");
            __builder.OpenElement(29, "button");
            __builder.AddAttribute(30, "type", "button");
            __builder.AddAttribute(31, "id", "CreateBulkBtn");
            __builder.AddAttribute(32, "class", "VwOyDp CrBdWe CrBrTe BrRs18 PgTpBm3 PgLtRt5 FtSe19 PgTpBm1 BxSwCrGy HrTmSeo94 MnRt3 ToolTipButton PnRe");
            __builder.AddAttribute(33, "ot", "{\"Tt\":\"Add Bulk Data\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            // Goes to the bulk-create page for the same class name and company id, keeping the
            // active module in the query string.
            __builder.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(34, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this,
                () => { Nav.NavigateTo($"/createbulk/{ClassName}/{comp.Id}?module={LayoutState.ActiveModule}", false, false); }));
            __builder.AddMarkupContent(35, "<i class=\"CT-AddBulkDataSolid FtWt500\"></i>");
            __builder.CloseElement();
            __builder.AddMarkupContent(36, "\r\n\r\n            ");
            __builder.OpenElement(37, "button");
            __builder.AddAttribute(38, "type", "button");
            __builder.AddAttribute(39, "id", "CreateBtn");
            __builder.AddAttribute(40, "class", "CrBdWe CrBrTe BrRs18 PgTpBm3 PgLtRt5 FtSe19 PgTpBm1 BxSwCrGy HrTmSeo94 MnRt3 ToolTipButton PnRe");
            __builder.AddAttribute(41, "ot", "{\"Tt\":\"Add Data\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            // Goes to the single-record create page for this class name and company id.
            __builder.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(42, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this,
                () => { Nav.NavigateTo($"/createmusubctg/{ClassName}/{comp.Id}?module={LayoutState.ActiveModule}", false, false); }));
            __builder.AddMarkupContent(43, "<i class=\"CT-AddFile\"></i>");
            __builder.CloseElement();
            __builder.AddMarkupContent(44, "\r\n\r\n            ");
            __builder.OpenElement(45, "button");
            __builder.AddAttribute(46, "type", "button");
            __builder.AddAttribute(47, "id", "SerachDataBtn");
            __builder.AddAttribute(48, "class", "CrBdWe CrBrTe BrRs18 PgTpBm3 PgLtRt5 FtSe19 PgTpBm1 BxSwCrGy HrTmSeo94 MnRt3 ToolTipButton PnRe");
            __builder.AddAttribute(49, "ot", "{\"Tt\":\"Search Data\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            // Opens the search popup through DataSearchPopUp, which also sets up the calendar and
            // tab scripts it needs.
            __builder.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(50, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new System.Func<System.Threading.Tasks.Task>(this.DataSearchPopUp)));
            __builder.AddMarkupContent(51, "<i class=\"CT-SearchSolid\"></i>");
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(52, "\r\n\r\n");
            __builder.OpenElement(53, "div");
            __builder.AddAttribute(54, "class", "CrBdWe91 Gp5 Pg8 BrRs20 MnBm10 PgRt5");
            __builder.OpenElement(55, "div");
            __builder.AddAttribute(56, "class", "FxWhFl100");
            __builder.AddAttribute(57, "id", "TableData");
            // The first render takes the else branch. After OnAfterRenderAsync sets _dataLoaded,
            // the next render creates the child, and only then is _indexHost captured.
            if (_dataLoaded)
            {
                __builder.OpenComponent<IndexHostMuSubCtg>(58);
                __builder.AddComponentParameter(59, "ModelType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Type>(ModelType));
                __builder.AddComponentParameter(60, "ClassName", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(ClassName));
                __builder.AddComponentParameter(61, "IsDeletedList", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(IsDeletedList));
                // PagedResult stays null until a date or field search succeeds. The child receives
                // it as a plain object.
                __builder.AddComponentParameter(62, "PagedResult", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Object>(PagedResult));
                // The child raises a CsPaging when the user changes page or page size.
                // PaginationPgNo records the values and reruns the named search.
                __builder.AddComponentParameter(63, "Pagination", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<PelmeNia.Pagination.CsPaging>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<PelmeNia.Pagination.CsPaging>(this, PaginationPgNo)));
                // Lets the child ask this page to clear every search input and reload from page 1.
                __builder.AddComponentParameter(64, "ResetSearchFromIndex", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, ResetSearchFromIndex)));
                // Keying on ClassName means that when the route moves to another class, Blazor
                // throws away the old child and builds a new one instead of reusing it with new
                // parameters. The reference capture below then stores the new instance.
                __builder.SetKey(ClassName);
                // Runs each time the child is created, so _indexHost always points at the live
                // instance once rendering has finished.
                __builder.AddComponentReferenceCapture(65, (__value) => {
                    _indexHost = (IndexHostMuSubCtg)__value;
                });
                __builder.CloseComponent();
            }
            else
            {
                __builder.AddMarkupContent(66, "<p>Loading data...</p>");
            }
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(67, "\r\n\r\n");
            __builder.OpenElement(68, "div");
            __builder.AddAttribute(69, "id", "DataSearchPopUpDv");
            // The search popup markup is always rendered. DataSearchPopUp opens it with CT.CePp,
            // and CT.CePpById closes it, both from the close span and after a successful search.
            __builder.AddAttribute(70, "class", "ModalCT DyNe");
            __builder.AddMarkupContent(71, "<div class=\"BrBm2_Cr CrBrTe90Lt DyFx FxJyCtSeBn FxAnIsCr\"><h3 class=\"FtSe25\">Search Data</h3>\r\n        <span class=\"CloseBtn FtSe25 FtWt800 CrurPr PnAe CrBdWe CrBrTe BrRs50p BxSwCrTe HrCrBdTe AnCr HrTmRe360Se1o5\" style=\"right:10px; top:10px; height:30px;width:30px;\" onclick=\"CT.CePpById({ id: 'DataSearchPopUpDv',});\">&times;</span></div>\r\n\r\n    \r\n    ");
            __builder.OpenElement(72, "div");
            __builder.AddAttribute(73, "class", "BrBm2_Cr CrBrTe90Lt PgTp10 PgBm20 OwAo HtMx70vh");
            __builder.AddAttribute(74, "id", "SearchDataDv");
            __builder.OpenElement(75, "div");
            __builder.AddAttribute(76, "id", "TabSearchCr");
            // Two plain header divs for the date tab and the field tab. DataSearchPopUp passes Id
            // "TabSearch" to CT.TbCt to wire them to the TabSearchCt content divs.
            __builder.AddMarkupContent(77, "<div id=\"TabSearchLk\" class=\"BrTp1_Cr BrLt1_Cr BrRt1_Cr CrBrTe\"><div>Date Wise Search</div>\r\n                <div>Fields Wise Search</div></div>\r\n            ");
            __builder.OpenElement(78, "div");
            __builder.AddAttribute(79, "id", "TabSearchCt");
            __builder.OpenElement(80, "div");
            __builder.AddAttribute(81, "id", "TabSearchCt0");
            __builder.AddAttribute(82, "class", "Br1 CrBrTe BrRs5");
            __builder.OpenElement(83, "div");
            __builder.AddAttribute(84, "class", "Pg10");
            __builder.OpenElement(85, "div");
            __builder.AddAttribute(86, "class", "PgLt10 HtMn50vh DyFx FxDnCn");
            __builder.AddMarkupContent(87, "<h3 class=\"MnTp7 MnBm14 Br2 BrRs4 CrBrWe90Lt TtAnCr Pg5 HrCrTe\"><i class=\"CT-SearchLeftSolid\"></i>\r\n                                Search According to Dates\r\n                            </h3>\r\n                            ");
            __builder.OpenElement(88, "div");
            __builder.AddAttribute(89, "class", "FxWhFl100 PlFmCt1 MnRt10 HtMn40vh");
            __builder.OpenElement(90, "div");
            __builder.AddAttribute(91, "class", "Wh100p Pg14");
            // Date search form. A valid submit always starts at page 1 with the current page size,
            // because it calls SearchDateWiseData(PgSize, 1).
            __builder.OpenComponent<Microsoft.AspNetCore.Components.Forms.EditForm>(92);
            __builder.AddComponentParameter(93, "Model", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Object>(csIndexSearch));
            __builder.AddComponentParameter(94, "OnValidSubmit", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Forms.EditContext>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Forms.EditContext>(this, () => SearchDateWiseData(PgSize, 1))));
            __builder.AddComponentParameter(95, "id", "DateSearchID");
            __builder.AddAttribute(96, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)((context) => (__builder2) => {
                __builder2.OpenComponent<Microsoft.AspNetCore.Components.Forms.DataAnnotationsValidator>(97);
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(98, "\r\n                                        ");
                __builder2.OpenComponent<Microsoft.AspNetCore.Components.Forms.ValidationSummary>(99);
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(100, "\r\n\r\n                                        ");
                __builder2.OpenElement(101, "div");
                __builder2.AddAttribute(102, "class", "DyFx FxWp FxDnRw Wh100p");
                __builder2.OpenElement(103, "div");
                __builder2.AddAttribute(104, "class", "FxWhFl50 Pg5 MnTp7 DyFx FxDnCn");
                __builder2.OpenElement(105, "div");
                __builder2.AddAttribute(106, "class", "DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv");
                // The input is readonly, so its text comes from script rather than from typing.
                // SearchDateWiseData therefore reads it back by id through GetInputValueById
                // instead of relying on the onchange binding below.
                __builder2.OpenElement(107, "input");
                __builder2.AddAttribute(108, "class", "TxBxCnAe Br0 ReFs FtSe14");
                __builder2.AddAttribute(109, "placeholder", "From Date");
                __builder2.AddAttribute(110, "autocomplete", "off");
                __builder2.AddAttribute(111, "id", "ShFromDate");
                __builder2.AddAttribute(112, "readonly");
                __builder2.AddAttribute(113, "data-val", "true");
                __builder2.AddAttribute(114, "data-val-required", "The Date is required.");
                __builder2.AddAttribute(115, "value", BindConverter.FormatValue(csIndexSearch.FromDate));
                // The binding converts the text to DateTime?, and an empty value becomes null.
                __builder2.AddAttribute(116, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder<System.Nullable<System.DateTime>>(this, __value => csIndexSearch.FromDate = __value, csIndexSearch.FromDate));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(117, "\r\n\r\n                                                    ");
                // The clear icon calls the page script Empty with this input's id. It does not
                // touch csIndexSearch, but the next search rereads the input by id anyway.
                __builder2.AddMarkupContent(118, "<div class=\"PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr\" onclick=\"Empty('ShFromDate')\"><i class=\"CT-DeletePageSolid\"></i></div>\r\n\r\n                                                    ");
                __builder2.AddMarkupContent(119, "<label class=\"PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe10 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt\">From Date<span class=\"CrRd\"> *</span></label>");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(120, "\r\n\r\n                                            ");
                __builder2.OpenElement(121, "div");
                __builder2.AddAttribute(122, "class", "FxWhFl50 Pg5 MnTp7 DyFx FxDnCn");
                __builder2.OpenElement(123, "div");
                __builder2.AddAttribute(124, "class", "DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv");
                __builder2.OpenElement(125, "input");
                __builder2.AddAttribute(126, "class", "TxBxCnAe Br0 ReFs FtSe14");
                __builder2.AddAttribute(127, "placeholder", "To Date");
                __builder2.AddAttribute(128, "autocomplete", "off");
                __builder2.AddAttribute(129, "id", "ShToDate");
                __builder2.AddAttribute(130, "readonly");
                __builder2.AddAttribute(131, "data-val", "true");
                __builder2.AddAttribute(132, "data-val-required", "The Date is required.");
                __builder2.AddAttribute(133, "value", BindConverter.FormatValue(csIndexSearch.ToDate));
                __builder2.AddAttribute(134, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder<System.Nullable<System.DateTime>>(this, __value => csIndexSearch.ToDate = __value, csIndexSearch.ToDate));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(135, "\r\n\r\n                                                    ");
                __builder2.AddMarkupContent(136, "<div class=\"PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr\" onclick=\"Empty('ShToDate')\"><i class=\"CT-DeletePageSolid\"></i></div>\r\n\r\n                                                    ");
                __builder2.AddMarkupContent(137, "<label class=\"PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe10 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt\">To Date<span class=\"CrRd\"> *</span></label>");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(138, "\r\n\r\n                                        ");
                __builder2.AddMarkupContent(139, "<div class=\"DyFx FxDnRw FxJyCtCr Wh100p\"><div><button type=\"submit\" class=\"Bn Pg5 Pg5 Br2 CrBrBe CrBdBe80Lt CrBe30Lt HrTmSeo94\">Search</button></div></div>");
            })
            );
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(140, "\r\n\r\n                ");
            __builder.OpenElement(141, "div");
            __builder.AddAttribute(142, "id", "TabSearchCt1");
            __builder.AddAttribute(143, "class", "Br1 CrBrTe BrRs5");
            __builder.OpenElement(144, "div");
            __builder.AddAttribute(145, "class", "Pg10");
            __builder.OpenElement(146, "div");
            __builder.AddAttribute(147, "class", "PgLt10 HtMn50vh DyFx FxDnCn");
            __builder.AddMarkupContent(148, "<h3 class=\"MnTp7 MnBm14 Br2 BrRs4 CrBrWe90Lt TtAnCr Pg5 HrCrTe\"><i class=\"CT-SearchLeftSolid\"></i>\r\n                                Search According to Multiple Fields\r\n                            </h3>\r\n\r\n                            ");
            __builder.OpenElement(149, "div");
            __builder.AddAttribute(150, "class", "FxWhFl100 PlFmCt1 MnRt10 HtMn40vh");
            __builder.OpenElement(151, "div");
            __builder.AddAttribute(152, "class", "Wh100p");
            __builder.OpenElement(153, "div");
            __builder.AddAttribute(154, "class", "DyFx FxDnRw Wh100p");
            __builder.OpenElement(155, "div");
            __builder.AddAttribute(156, "class", "FxWhFl100 Pg5 MnBm7");
            __builder.OpenElement(157, "div");
            __builder.AddAttribute(158, "class", "TtBxFlStDiv");
            __builder.OpenElement(159, "div");
            __builder.AddAttribute(160, "class", "TtBxFlSt");
            __builder.OpenElement(161, "div");
            __builder.AddAttribute(162, "class", "TxBxCnAeCr DyFx FxAnIsCr Wh100p");
            // Bound to SelectedFieldName. The option values are property names and the visible
            // text is the display name, so the value AddSearchInput receives is a property name.
            __builder.OpenElement(163, "select");
            __builder.AddAttribute(164, "id", "SearchInputOpt");
            __builder.AddAttribute(165, "class", "TxBxCnAe CrBrTe FtSe14");
            __builder.AddAttribute(166, "value", BindConverter.FormatValue(SelectedFieldName));
            __builder.AddAttribute(167, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder<string>(this, __value => SelectedFieldName = __value, SelectedFieldName));
            __builder.SetUpdatesAttributeName("value");
            __builder.OpenElement(168, "option");
            // The leading option has an empty value, so choosing it sets SelectedFieldName to
            // empty and AddSearchInput returns without adding anything.
            __builder.AddAttribute(169, "value");
            __builder.AddContent(170, "Select Field");
            __builder.CloseElement();
            // PropertyList comes from LoadPropertyList. If the reflection call returned no list,
            // it is empty and only "Select Field" is offered.
            if (PropertyList?.Any() == true)
            {
                foreach (var item in PropertyList)
                {
                    __builder.OpenElement(171, "option");
                    __builder.AddAttribute(172, "value", item.PropertyName);
                    __builder.AddContent(173, item.DisplayName);
                    __builder.CloseElement();
                }
            }
            __builder.CloseElement();
            __builder.AddMarkupContent(174, "\r\n                                                        ");
            __builder.OpenElement(175, "div");
            __builder.AddAttribute(176, "class", "DyFx FxJyCtCr FxAnIsCr Ht100p Wh70p MnLt5");
            __builder.OpenElement(177, "button");
            __builder.AddAttribute(178, "class", "Bn Pg5 Br2 CrBrGn CrBdGn80Lt CrBk");
            __builder.AddAttribute(179, "type", "button");
            // Appends a control for the chosen field through AddSearchInput. The button is type
            // button, so it does not submit the surrounding markup.
            __builder.AddAttribute(180, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, AddSearchInput));
            __builder.AddContent(181, "Add");
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(182, "\r\n                                    ");
            __builder.OpenElement(183, "div");
            __builder.AddAttribute(184, "style", "height:35vh;");
            // Field search form, also bound to csIndexSearch. A valid submit calls
            // SearchFilterWiseData(PgSize, 1), so a new filter search always starts at page 1.
            __builder.OpenComponent<Microsoft.AspNetCore.Components.Forms.EditForm>(185);
            __builder.AddComponentParameter(186, "Model", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Object>(csIndexSearch));
            __builder.AddComponentParameter(187, "OnValidSubmit", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Forms.EditContext>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Forms.EditContext>(this, () => SearchFilterWiseData(PgSize, 1))));
            __builder.AddComponentParameter(188, "id", "FilterSearchID");
            __builder.AddAttribute(189, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)((context) => (__builder2) => {
                __builder2.OpenComponent<Microsoft.AspNetCore.Components.Forms.DataAnnotationsValidator>(190);
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(191, "\r\n                                            ");
                __builder2.OpenComponent<Microsoft.AspNetCore.Components.Forms.ValidationSummary>(192);
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(193, "\r\n                                            ");
                // Writes comp.Id into the markup only. The search request gets CompId from code in
                // SearchFilterWiseData, not from this input.
                __builder2.OpenElement(194, "input");
                __builder2.AddAttribute(195, "type", "hidden");
                __builder2.AddAttribute(196, "name", "CompId");
                __builder2.AddAttribute(197, "value", comp.Id);
                __builder2.CloseElement();
                __builder2.AddMarkupContent(198, "\r\n                                            ");
                __builder2.OpenElement(199, "div");
                __builder2.AddAttribute(200, "class", "PgLtRt10 PgTpBm5 CrBrTe Br2 BrRs5");
                __builder2.AddAttribute(201, "id", "SearchInputDiv");
                __builder2.AddAttribute(202, "style", "overflow:auto;height:25vh;");
                // With no controls added yet, only the instruction text is shown inside the scroll
                // area.
                if (SearchControls == null || !SearchControls.Any())
                {
                    __builder2.AddMarkupContent(203, "<h3 class=\"TtAnCr\">\r\n                                                        Please select a field from above DropDown and Click on Add Button!\r\n                                                    </h3>");
                }
                else
                {
                    // Each entry is drawn by its Type string: "string" gives one text box, "int"
                    // gives a start and end box, "bool" gives a checkbox, and "DateTime" gives a
                    // from and to pair. Any other Type shows only the delete icon. Inputs bind
                    // straight into the entry, so the values live in SearchControls.
                    foreach (var item in SearchControls)
                    {
                        __builder2.OpenElement(204, "div");
                        __builder2.AddAttribute(205, "class", "DyFx MnTp10 MnBm10 Pg5");
                        __builder2.OpenElement(206, "div");
                        __builder2.AddAttribute(207, "class", "FxGw1");
                        if (item.Type == "string")
                        {
                            __builder2.OpenElement(208, "div");
                            __builder2.AddAttribute(209, "class", "DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv");
                            __builder2.OpenElement(210, "input");
                            __builder2.AddAttribute(211, "class", "TxBxCnAe FtSe12 Br0 ReFs");
                            __builder2.AddAttribute(212, "type", "text");
                            __builder2.AddAttribute(213, "placeholder", item.Name);
                            __builder2.AddAttribute(214, "value", BindConverter.FormatValue(item.TextSearch));
                            __builder2.AddAttribute(215, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder<string>(this, __value => item.TextSearch = __value, item.TextSearch));
                            __builder2.SetUpdatesAttributeName("value");
                            __builder2.CloseElement();
                            __builder2.AddMarkupContent(216, "\r\n                                                                        ");
                            __builder2.OpenElement(217, "label");
                            __builder2.AddAttribute(218, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                            __builder2.AddContent(219, item.Name);
                            __builder2.CloseElement();
                            __builder2.CloseElement();
                        }
                        else if (item.Type == "int")
                        {
                            __builder2.OpenElement(220, "div");
                            __builder2.AddAttribute(221, "class", "DyFx Gp25 FxWp");
                            __builder2.OpenElement(222, "div");
                            __builder2.AddAttribute(223, "class", "FxWhFl48 TxBxCnAeCr DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv");
                            __builder2.OpenElement(224, "input");
                            __builder2.AddAttribute(225, "class", "TxBxCnAe FtSe12 Br0 ReFs");
                            __builder2.AddAttribute(226, "type", "text");
                            __builder2.AddAttribute(227, "placeholder", "Start " + item.Name);
                            __builder2.AddAttribute(228, "value", BindConverter.FormatValue(item.IntSearchFrom));
                            // Bound as decimal? even though the type tag is "int", so fractional
                            // text parses and empty text becomes null. A null means that end of
                            // the range was left blank.
                            __builder2.AddAttribute(229, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder<System.Nullable<decimal>>(this, __value => item.IntSearchFrom = __value, item.IntSearchFrom));
                            __builder2.SetUpdatesAttributeName("value");
                            __builder2.CloseElement();
                            __builder2.AddMarkupContent(230, "\r\n\r\n                                                                            ");
                            __builder2.OpenElement(231, "label");
                            __builder2.AddAttribute(232, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                            __builder2.AddContent(233, "Start ");
                            __builder2.AddContent(234, item.Name);
                            __builder2.CloseElement();
                            __builder2.CloseElement();
                            __builder2.AddMarkupContent(235, "\r\n                                                                        ");
                            __builder2.OpenElement(236, "div");
                            __builder2.AddAttribute(237, "class", "FxWhFl48 TxBxCnAeCr DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv");
                            __builder2.OpenElement(238, "input");
                            __builder2.AddAttribute(239, "class", "TxBxCnAe FtSe12 Br0 ReFs");
                            __builder2.AddAttribute(240, "type", "text");
                            __builder2.AddAttribute(241, "placeholder", "End " + item.Name);
                            __builder2.AddAttribute(242, "value", BindConverter.FormatValue(item.IntSearchTo));
                            __builder2.AddAttribute(243, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder<System.Nullable<decimal>>(this, __value => item.IntSearchTo = __value, item.IntSearchTo));
                            __builder2.SetUpdatesAttributeName("value");
                            __builder2.CloseElement();
                            __builder2.AddMarkupContent(244, "\r\n\r\n                                                                            ");
                            __builder2.OpenElement(245, "label");
                            __builder2.AddAttribute(246, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                            __builder2.AddContent(247, "End ");
                            __builder2.AddContent(248, item.Name);
                            __builder2.CloseElement();
                            __builder2.CloseElement();
                            __builder2.CloseElement();
                        }
                        else if (item.Type == "bool")
                        {
                            __builder2.OpenElement(249, "div");
                            __builder2.AddAttribute(250, "class", "DyFx Br1 CrBrTe BrRs4 PgTpBm7 PgLt12");
                            __builder2.OpenElement(251, "input");
                            __builder2.AddAttribute(252, "class", "Pg15");
                            __builder2.AddAttribute(253, "type", "checkbox");
                            __builder2.AddAttribute(254, "value", "true");
                            __builder2.AddAttribute(255, "checked", BindConverter.FormatValue(item.BoolSearch));
                            // BoolSearch starts as null and becomes true or false only once the
                            // box is toggled, so an untouched checkbox sends null and a box that
                            // was checked then cleared sends false.
                            __builder2.AddAttribute(256, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder<bool?>(this, __value => item.BoolSearch = __value, item.BoolSearch));
                            __builder2.SetUpdatesAttributeName("checked");
                            __builder2.CloseElement();
                            __builder2.AddMarkupContent(257, "\r\n                                                                        ");
                            __builder2.OpenElement(258, "label");
                            __builder2.AddAttribute(259, "class", "FxGw1");
                            __builder2.AddContent(260, item.Name);
                            __builder2.CloseElement();
                            __builder2.CloseElement();
                        }
                        else if (item.Type == "DateTime")
                        {
                            __builder2.OpenElement(261, "div");
                            __builder2.AddAttribute(262, "class", "DyFx Gp25 FxWp AttributeBasedCalendar");
                            // The JSON names the two input ids built from item.Name, IDfrom_ plus
                            // the name and IDto_ plus the name. Client calendar script pairs the
                            // inputs by these ids, so they must match the ids set on the inputs
                            // below.
                            __builder2.AddAttribute(263, "ot", "{\"rangeInput\" : { \"startDateInput\": \"IDfrom_" + item.Name + "\", \"endDateInput\": \"IDto_" + item.Name + "\" }, \"CsNextIcon\" : \"CT-ArrowRightCircleSolid\", \"CsPrevIcon\" : \"CT-ArrowLeftCircleSolid\", \"Width\" : { \"Mobile\": \"70vw\", \"Tablet\": \"250px\", \"Desktop\": \"300px\" }, \"FixedCalendar\" : { \"ScrollDivId\": \"RenderBody\" } } ");
                            __builder2.OpenElement(264, "div");
                            __builder2.AddAttribute(265, "class", "FxWhFl48 TxBxCnAeCr DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv");
                            __builder2.OpenElement(266, "input");
                            __builder2.AddAttribute(267, "id", "IDfrom_" + item.Name);
                            __builder2.AddAttribute(268, "class", "TxBxCnAe FtSe12 BrNe ReFs StartInputCalendar PnRe");
                            __builder2.AddAttribute(269, "type", "text");
                            __builder2.AddAttribute(270, "autocomplete", "off");
                            __builder2.AddAttribute(271, "readonly", "readonly");
                            __builder2.AddAttribute(272, "placeholder", item.Name + " From");
                            // Filled by the client calendar, since the input is readonly. The
                            // onchange binding stores the parsed DateTime? on the entry, and empty
                            // text becomes null.
                            __builder2.AddAttribute(273, "value", BindConverter.FormatValue(item.DateSearchFrom));
                            __builder2.AddAttribute(274, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder<System.Nullable<System.DateTime>>(this, __value => item.DateSearchFrom = __value, item.DateSearchFrom));
                            __builder2.SetUpdatesAttributeName("value");
                            __builder2.CloseElement();
                            __builder2.AddMarkupContent(275, "\r\n                                                                            ");
                            __builder2.OpenElement(276, "label");
                            __builder2.AddAttribute(277, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                            __builder2.AddContent(278, item.Name);
                            __builder2.AddContent(279, " From");
                            __builder2.CloseElement();
                            __builder2.CloseElement();
                            __builder2.AddMarkupContent(280, "\r\n                                                                        ");
                            __builder2.OpenElement(281, "div");
                            __builder2.AddAttribute(282, "class", "FxWhFl48 TxBxCnAeCr DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv");
                            __builder2.OpenElement(283, "input");
                            __builder2.AddAttribute(284, "id", "IDto_" + item.Name);
                            __builder2.AddAttribute(285, "class", "TxBxCnAe FtSe12 BrNe ReFs EndInputCalendar");
                            __builder2.AddAttribute(286, "type", "text");
                            __builder2.AddAttribute(287, "autocomplete", "off");
                            __builder2.AddAttribute(288, "readonly", "readonly");
                            __builder2.AddAttribute(289, "placeholder", item.Name + " To");
                            __builder2.AddAttribute(290, "value", BindConverter.FormatValue(item.DateSearchTo));
                            __builder2.AddAttribute(291, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder<System.Nullable<System.DateTime>>(this, __value => item.DateSearchTo = __value, item.DateSearchTo));
                            __builder2.SetUpdatesAttributeName("value");
                            __builder2.CloseElement();
                            __builder2.AddMarkupContent(292, "\r\n                                                                            ");
                            __builder2.OpenElement(293, "label");
                            __builder2.AddAttribute(294, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                            __builder2.AddContent(295, item.Name);
                            __builder2.AddContent(296, " To");
                            __builder2.CloseElement();
                            __builder2.CloseElement();
                            __builder2.CloseElement();
                        }
                        __builder2.CloseElement();
                        __builder2.AddMarkupContent(297, "\r\n\r\n                                                            ");
                        __builder2.OpenElement(298, "div");
                        __builder2.AddAttribute(299, "class", "PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr");
                        // The lambda captures this iteration's entry, so the click removes exactly
                        // that object from SearchControls.
                        __builder2.AddAttribute(300, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => RemoveSearchInput(item)));
                        __builder2.AddMarkupContent(301, "<i class=\"CT-DeletePageSolid CrurPr\"></i>");
                        __builder2.CloseElement();
                        __builder2.CloseElement();
                    }
                }
                __builder2.CloseElement();
                __builder2.AddMarkupContent(302, "\r\n                                            ");
                __builder2.AddMarkupContent(303, "<div class=\"DyFx FxDnRw FxJyCtCr Wh100p MnTp10\"><div><button type=\"submit\" class=\"Bn Pg5 Br2 CrBrBe CrBdBe80Lt CrBe30Lt HrTmSeo94\">Search</button></div></div>");
            })
            );
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(304, "\r\n\r\n");
            __builder.OpenElement(305, "div");
            __builder.AddAttribute(306, "id", "ExcelUploadPopUpDv");
            __builder.AddAttribute(307, "class", "ModalCT DyNe");
            __builder.AddMarkupContent(308, "<div class=\"BrBm2 CrBrTe90Lt DyFx FxJyCtSeBn FxAnIsCr\"><h3 class=\"FtSe25\">Upload Excel</h3>\r\n        <span class=\"CloseBtn FtSe25 FtWt800 CrurPr PnAe CrBdWe CrBrTe BrRs50p BxSwCrTe HrCrBdTe AnCr HrTmRe360Se1o5\" style=\"right:10px; top:10px; height:30px;width:30px;\" onclick=\"CT.CePpById({ id: 'ExcelUploadPopUpDv',});\">&times;</span></div>\r\n\r\n    \r\n    ");
            __builder.OpenElement(309, "div");
            __builder.AddAttribute(310, "class", "BrBm2 CrBrTe90Lt PgTp10 PgBm20 OwAo HtMx70vh");
            __builder.AddAttribute(311, "id", "UploadCsvView");
            // Renders UploadCsv closed over the model type. Its OnBtnInIndex callback goes to
            // OnBtnInIndexDataProxy, which makes the child reload the current page.
            __builder.OpenComponent<Microsoft.AspNetCore.Components.DynamicComponent>(312);
            __builder.AddComponentParameter(313, "Type", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Type>(UploadCsvComponentType));
            __builder.AddComponentParameter(314, "Parameters", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IDictionary<System.String, System.Object>>(
                new Dictionary<string, object?>
                {
                    ["OnBtnInIndex"] = Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, OnBtnInIndexDataProxy)
                }));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.AddMarkupContent(315, "\r\n\r\n    \r\n    ");
            __builder.AddMarkupContent(316, "<div class=\"DyFx AnCr PgTp20 PgBm20\"><h3>Thank You!</h3></div>");
            __builder.CloseElement();
        }

        /// <summary>
        /// Resolved from ClassName in OnParametersSetAsync. It is used to build the closed generic
        /// types for reflection, deserialization and upload.
        /// </summary>
        public Type ModelType { get; set; }=null!;
        public object ModelInstance { get; set; } = null!;
        /// <summary>
        /// Each item's PropertyName feeds the option value, DisplayName the option text, and Value
        /// becomes the Type of a search control.
        /// </summary>
        public List<SearchDataDropDown> PropertyList { get; set; } = new List<SearchDataDropDown>();
        public object PagedResult { get; set; } = null!;

        public SearchDataDropDown SelectedField { get; set; } = null!;
        /// <summary>
        /// Holds the selected option's PropertyName. An empty value means no field is chosen.
        /// </summary>
        public string SelectedFieldName { get; set; } = "";
        /// <summary>
        /// Entries hold the display name in Name. ApplySearchFieldMapping maps them to property
        /// names on copies before sending, so these bound entries keep their labels.
        /// </summary>
        private List<CsIndexSearch> SearchControls = new List<CsIndexSearch>(); //this for auto porpulate search feild garbage bin and +


        protected override void OnInitialized()
        {
            // The LocationChanged subscription made here is removed in Dispose. Without that, the
            // navigation manager would keep calling into a disposed page.
            base.OnInitialized();
            Nav.LocationChanged += OnLocationChanged;
        }

        /// <summary>
        /// A link to this same list (Reset, the Deleted Data tag, the menu) keeps this page and
        /// only changes the address, so it brings back the live list from page 1 here.
        /// </summary>
        private void OnLocationChanged(object sender, LocationChangedEventArgs e)
        {
            // Does nothing after disposal or before the child exists. The path test ignores case
            // and checks only the prefix, so a move to /indexmusubctg/X/5 qualifies. InvokeAsync
            // runs the reset on the component's dispatcher, because the event can arrive from
            // outside it. The deleted flag is cleared first so the reset reloads the live list.
            if (!IsDisposed && _indexHost != null && Nav.ToBaseRelativePath(e.Location).StartsWith("indexmusubctg/", StringComparison.OrdinalIgnoreCase))
                InvokeAsync(() => { IsDeletedList = false; return ResetSearchFromIndex(); });
        }

        /// <summary>
        /// Declared with new, and because the class lists IDisposable again, disposing through the
        /// interface lands here. It unhooks the navigation handler and then runs the base Dispose.
        /// </summary>
        public new void Dispose()
        {
            Nav.LocationChanged -= OnLocationChanged;
            base.Dispose();
        }

        /// <summary>
        /// Loading takes two phases. The first render only enables the child, and a later render,
        /// once the child reference exists, performs the one-time load.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // The child is not in the tree yet, so the flag is set and StateHasChanged forces
                // another render that creates it.
                _dataLoaded = true;
                StateHasChanged();
                return;
            }

            // After actual DOM elements are present
            if (_dataLoaded && _indexHost is not null && !_firstRenderCompleted)
            {
                // The flag is set before any await, so a render triggered while the load is
                // running does not start a second load.
                _firstRenderCompleted=true; 
                await _indexHost.LoadIndexData(PgNo, PgSize, IsDeletedList);               // load data or tabel then call js onces
                // The three script calls run only after LoadIndexData has completed, so they see
                // the table the child has rendered.
                await JS.InvokeVoidAsync("CT.ItCr");
                await JS.InvokeVoidAsync("CT.ItTlTp");
                await JS.InvokeVoidAsync("InitTable");
            }
        }

        private string? _previousClassName;
        protected override async Task OnParametersSetAsync()
        {

            // InitializeModelMetadata runs on every parameter set, while RefreshModelMetadata
            // below runs only when the class name changes.
            InitializeModelMetadata(ClassName);
            base.OnParametersSet();
            // A missing or blank CompId stops the page with an exception before any lookup or
            // request is made.
            if (string.IsNullOrWhiteSpace(CompId))
            {
                throw new InvalidOperationException("CompId is required in route.");
            }

            // _previousClassName starts null, so the first call always goes through. Later calls
            // with the same ClassName skip the assembly scan and the property reload.
            if (_previousClassName!=ClassName)
            {
                _previousClassName= ClassName;
                //Fill entity properites
                RefreshModelMetadata(ClassName);
                // Matches on the simple type name across every loaded assembly and takes the first
                // hit. Two types with the same name in different namespaces resolve to whichever
                // is enumerated first, and no match throws just below.
                ModelType = AppDomain.CurrentDomain
                          .GetAssemblies()
                          .SelectMany(a => a.GetTypes())
                          .FirstOrDefault(t => t.Name == ClassName);
                if (ModelType == null)
                {
                    throw new Exception($"Model '{ClassName}' not found.");
                }
                // Activator.CreateInstance(Type) needs a public parameterless constructor,
                // otherwise it throws MissingMethodException.
                ModelInstance = Activator.CreateInstance(ModelType);
                // Refills the dropdown source for the newly resolved type. It runs after ModelType
                // is set because LoadPropertyList returns early while ModelType is null.
                LoadPropertyList();
            }
        }
        public async Task SearchDateWiseData(int PgSize, int PgSelected)
        {
            // ShowLoader is paired with HideLoader in the success branch below.
            await JS.InvokeVoidAsync("ShowLoader");
            // Reads both date inputs by id because they are readonly and script-filled.
            var fromDateStr = await JS.InvokeAsync<string>("GetInputValueById", "ShFromDate");
            var toDateStr = await JS.InvokeAsync<string>("GetInputValueById", "ShToDate");

            // Parses with the current culture. An empty or unparseable value fails TryParse and
            // leaves FromDate null, and the same rule applies to ToDate below.
            if (DateTime.TryParse(fromDateStr, out var fromDate))
            {
                csIndexSearch.FromDate = fromDate;
            }
            else
            {
                csIndexSearch.FromDate = null;
            }

            if (DateTime.TryParse(toDateStr, out var toDate))
            {
                csIndexSearch.ToDate = toDate;
            }
            else
            {
                csIndexSearch.ToDate = null;
            }

            // Filled on every call so the request carries the company, the page asked for and the
            // list in view. For example, paging to page 3 of 50 sends PageSize 50 and
            // PageSelectedNum 3.
            csIndexSearch.CompId = comp.Id;
            csIndexSearch.PageSize = PgSize;
            csIndexSearch.PageSelectedNum = PgSelected;
            csIndexSearch.IsDeletedList = IsDeletedList;

            // The client is chosen by the API name that GetApiName gives for the class, and the
            // post goes to the relative path ClassName plus "/DateSearch".
            var Client = await ApiFactory.CreateClient(GetApiName(ClassName));
            var response = await Client.PostAsJsonAsync(ClassName + "/DateSearch", csIndexSearch);
            if (response.IsSuccessStatusCode)
            {
                var Stream = await response.Content.ReadAsStreamAsync();
                // The response is deserialized into GenericPagedResult closed over the runtime
                // model type, with property names matched regardless of case.
                var pagedType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);
                var result = await JsonSerializer.DeserializeAsync(Stream, pagedType, new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true
                });
                // The "DateList" tag is stored in the paging model and comes back in
                // CsPaging.CurrentSearchType, so page clicks on these results rerun the date
                // search.
                PagedResult = await _pagingHelper.BuildPagingModelForBlazor(
                    result,
                    (PgSize,PgSelected),
                     comp.Id,
                     "DateList",
                     ModelType);
                await JS.InvokeVoidAsync("HideLoader");
                // Re-renders so the child receives the new PagedResult before the table and
                // tooltip scripts run, and then the popup is closed.
                StateHasChanged();
                await JS.InvokeVoidAsync("CT.ItTlTp");
                await JS.InvokeVoidAsync("InitTable");
                await JS.InvokeVoidAsync("CT.CePpById", new { id = "DataSearchPopUpDv" });
            }
            else
            {
                // A failed status shows PopUpError and leaves PagedResult as it was, so the child
                // keeps the rows it already had.
                await JS.InvokeVoidAsync("PopUpError");
            }
            StateHasChanged();
        }

        private async void AddSearchInput()
        {
            // Returns early when no field is chosen or the chosen name is not in PropertyList. A
            // field can be added more than once, and each add creates a separate control and
            // request entry.
            if (string.IsNullOrWhiteSpace(SelectedFieldName)) return;

            var selectedField = PropertyList.FirstOrDefault(x => x.PropertyName == SelectedFieldName);
            if (selectedField == null) return;

            // Name takes the display name shown on the labels, and Type takes the item's Value,
            // which picks the input layout in the render loop.
            SearchControls.Add(new CsIndexSearch
            {
                Name = selectedField.DisplayName,
                Type = selectedField.Value
            });


            if (_firstRenderCompleted)
            {
                // Task.Yield lets the render that adds the new inputs happen before CT.ItCr runs
                // on them.
                StateHasChanged();
                await Task.Yield();
                await JS.InvokeVoidAsync("CT.ItCr");
            }
        }

        private void LoadPropertyList()
        {
            if (ModelType == null) return;

            // Works through reflection because the model type is known only at run time. It closes
            // GetClassMember<> over ModelType and calls GetPropertyDisplayName on a fresh model
            // instance.
            var modelInstance = Activator.CreateInstance(ModelType);

            var getClassMemberType = typeof(GetClassMember<>).MakeGenericType(ModelType);
            var getMemberInstance = Activator.CreateInstance(getClassMemberType);
            var method = getClassMemberType.GetMethod("GetPropertyDisplayName");
            var result = method.Invoke(getMemberInstance, [modelInstance]);

            // If the reflection call returns anything other than a List<SearchDataDropDown>, the
            // dropdown becomes empty rather than null.
            PropertyList = result as List<SearchDataDropDown> ?? new();
        }

        private List<CsIndexSearch> ApplySearchFieldMapping()
        {
            if (ModelType == null)
                return new List<CsIndexSearch>();
            // Calls GetPropertyName through the same reflection pattern as LoadPropertyList. A
            // result that is not a string dictionary sends no field conditions at all.
            var modelInstance = Activator.CreateInstance(ModelType);
            var getClassMemberType = typeof(GetClassMember<>).MakeGenericType(ModelType);
            var getMemberInstance = Activator.CreateInstance(getClassMemberType);
            var method = getClassMemberType.GetMethod("GetPropertyName");

            var result = method.Invoke(getMemberInstance, [modelInstance]);
            if (result is not Dictionary<string, string> fields)
                return new List<CsIndexSearch>();

            // Builds copies, so the bound controls in SearchControls keep their display names. If
            // the dictionary maps "Sub Name" to "SubName", an entry named "Sub Name" is sent as
            // "SubName". A name with no key is sent unchanged.
            var SearchControls2 = SearchControls.Select(x => new CsIndexSearch
            {
                Name = fields.ContainsKey(x.Name) ? fields[x.Name] : x.Name,
                Type = x.Type,
                TextSearch = x.TextSearch,
                IntSearchTo = x.IntSearchTo,
                IntSearchFrom = x.IntSearchFrom,
                BoolSearch = x.BoolSearch,
                DateSearchFrom = null, // ← will override below
                DateSearchTo = null, // ← will override below
                TempDateFrom = Convert.ToString(x.DateSearchFrom),
                TempDateTo = Convert.ToString(x.DateSearchTo)
            }).ToList();

            // Convert date strings back to DateTime?
            foreach (var item in SearchControls2)
            {
                // The dates are turned into strings with Convert.ToString and parsed back with the
                // current culture. A null date converts to an empty string, fails the whitespace
                // test and stays null.
                if (!string.IsNullOrWhiteSpace(item.TempDateFrom) && DateTime.TryParse(item.TempDateFrom, out var fromDate))
                    item.DateSearchFrom = fromDate;

                if (!string.IsNullOrWhiteSpace(item.TempDateTo) && DateTime.TryParse(item.TempDateTo, out var toDate))
                    item.DateSearchTo = toDate;

                // The temporary strings are cleared so that only the DateTime fields go out in the
                // request.
                item.TempDateFrom = null;
                item.TempDateTo = null;
            }

            return SearchControls2;
        }
        public async Task SearchFilterWiseData(int PgSize, int PgSelected)
        {
            await JS.InvokeVoidAsync("ShowLoader");
            // The mapped copies become the request's IndexSearchList, so an empty SearchControls
            // sends an empty list.
            csIndexSearch.IndexSearchList = ApplySearchFieldMapping();
            csIndexSearch.CompId = comp.Id;
            csIndexSearch.PageSize = PgSize;
            csIndexSearch.PageSelectedNum = PgSelected;
            csIndexSearch.IsDeletedList = IsDeletedList;

            var Client = await ApiFactory.CreateClient(GetApiName(ClassName));
            // Posts to ClassName plus "/FilterSearch" with the same client selection and
            // deserialization as the date search.
            var response = await Client.PostAsJsonAsync(ClassName + "/FilterSearch", csIndexSearch);
            if (response.IsSuccessStatusCode)
            {
                var Stream = await response.Content.ReadAsStreamAsync();
                var pagedType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);
                var result = await JsonSerializer.DeserializeAsync(Stream, pagedType, new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true
                });
                // The "FilterList" tag makes PaginationPgNo rerun the field search when the child
                // pages through these results.
                PagedResult = await _pagingHelper.BuildPagingModelForBlazor(
                    result,
                    (PgSize, PgSelected),
                     comp.Id,
                     "FilterList",
                     ModelType);
                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();
                await JS.InvokeVoidAsync("CT.ItTlTp");
                await JS.InvokeVoidAsync("InitTable");
                await JS.InvokeVoidAsync("CT.CePpById", new { id = "DataSearchPopUpDv" });
            }
            else
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
            StateHasChanged();
        }
        private async void RemoveSearchInput(CsIndexSearch item)
        {
            // Removes by reference, so only the clicked entry goes even when two entries share a
            // field. The click callback re-renders the page after this handler returns.
            SearchControls.Remove(item);
            if (_firstRenderCompleted)
            {
                await JS.InvokeVoidAsync("CT.ItCr");
            }
        }
        private async Task DataSearchPopUp()
        {
            await JS.InvokeVoidAsync("ShowLoader");

            // The popup id, mode 0 and a CSS string are passed to CT.CePp, which opens the
            // DataSearchPopUpDv block rendered above.
            var hg = new { id = "DataSearchPopUpDv", mode = 0, attr = new { css = "ModalCT CrBdWe Pg10 BrRs20 Wh95vw Sl:Wh70vw Mm:Wh60vw Sl:Wh40vw HtMx95vh PnRe MnLtAo MnRtAo MnTp65" } };
            await JS.InvokeVoidAsync("CT.CePp", hg);

            await JS.InvokeVoidAsync("HideLoader");

            // Calendar and tab setup run only when LayoutState has a layout. Without one the popup
            // opens, but CT.TbCt is never called for the search tabs.
            if (LayoutState.Layout != null)
            {
                await LayoutState.Layout.InitCalendar();
                // These settings reach CT.TbCt as a JSON object, and the "TabSearch" id matches
                // the TabSearchLk and TabSearchCt blocks in the popup.
                var tabItem = new Dictionary<string, object>
                {
                    ["Id"] = "TabSearch",
                    ["Active"] = 0,
                    ["NavAlign"] = "Top",
                    ["NavWidthPercent"] = 28,
                    ["NavLinkHeightPx"] = 40
                };
                await JS.InvokeVoidAsync("CT.TbCt", tabItem);
            }
        }

        private async Task PaginationPgNo(CsPaging csPaging)
        {
            // The new page and size are kept so that later reloads, such as LoadDeleted or an
            // upload, ask for the same page.
            PgNo = csPaging.PageNumberSelected;
            PgSize = csPaging.PageRecordSize;
            // Only "DateList" and "FilterList" rerun a search here. Any other CurrentSearchType
            // only updates PgNo and PgSize.
            switch (csPaging.CurrentSearchType)
            {
                case "DateList":
                    SearchDateWiseData(csPaging.PageRecordSize, csPaging.PageNumberSelected);
                    break;
                case "FilterList":
                    SearchFilterWiseData(csPaging.PageRecordSize, csPaging.PageNumberSelected);
                    break;
            }
        }
        private async Task ResetSearchFromIndex()
        {
            // Returns the paging, the date model, the field controls and the dropdown to their
            // starting state, then reloads the child. IsDeletedList is left alone, so a reset in
            // the deleted view stays there.
            PgNo = 1;
            PgSize = 25;
            csIndexSearch = new CsIndexSearch();
            SearchControls.Clear();
            SelectedFieldName = string.Empty;
            if (_indexHost is not null)
            {
                await _indexHost.ResetAndReload(PgNo, PgSize,IsDeletedList);
            }
            // Re-renders so the popup shows the cleared dates, the empty control list and the
            // "Select Field" option.
            StateHasChanged();
        }
        private async Task LoadDeleted()
        {
            if (_indexHost == null)
            {
                return;
            }
            // Keeps the current PgNo and PgSize, so switching from page 3 of the live list asks
            // for page 3 of the deleted list. It does nothing if the child has not been created
            // yet.
            IsDeletedList = true;
            await _indexHost.ResetAndReload(PgNo, PgSize,true);
        }

        private async Task OnBtnInIndexDataProxy()
        {
            if (_indexHost == null)
            {
                return;
            }
            // Raised by the upload component. It reloads the page and list currently shown, and
            // does nothing before the child exists.
            await _indexHost.ResetAndReload(PgNo, PgSize,IsDeletedList);
        }
    }
}
