/*
 * Renders a routed Blazor page that lists records of a model type chosen at run time by the
 * ClassName route segment, with a toolbar, a data table hosted by MIndexHostA4Format, a two-tab
 * search popup and a CSV upload popup. OnParametersSetAsync resolves ModelType by reflection and
 * fills the field drop-down. The first render only shows a loading message; the second, forced
 * from OnAfterRenderAsync, creates the host, and the captured host reference then loads the first
 * page. Date-wise and field-wise searches fill the shared csIndexSearch, post it to the API for
 * that class, and turn the JSON reply into PagedResult, which the next render hands to the host.
 * Paging events from the host come back through PaginationPgNo, which re-runs whichever search
 * produced the page, while reset, deleted-list and upload events reload the data through the host
 * reference.
 */
using CalteMex.Components.Base;
using CalteMex.Components.GenericPages;
using PelmeNia;
using PelmeNia.OtherMethods;
using PelmeNia.Pagination;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json;

namespace CalteMex.Components.PosSetupPages.InvoiveA4Format
{
    /// <summary>
    /// The first segment fills ClassName and the second fills CompId, which OnParametersSetAsync
    /// requires to be non-blank before it does any other work.
    /// </summary>
    [Route("/indexa4format/{ClassName}/{CompId}")]
    public class HIndexA4Format : BasePage
    {
        #region Parameters
        /// <summary>
        /// Route value used in four ways: as the simple CLR type name searched for in loaded
        /// assemblies, as the input to GetApiName, as the first part of every search endpoint path
        /// and navigation link, and as the render key of the host component.
        /// </summary>
        [Parameter] public string ClassName { get; set; }
        /// <summary>
        /// Null until OnParametersSetAsync resolves it. Every reflection helper and generic
        /// construction below depends on it: UploadCsv, GetClassMember and GenericPagedResult are
        /// all closed over this type.
        /// </summary>
        public Type ModelType { get; set; }
        /// <summary>
        /// Set to a fresh instance of ModelType each time the class name changes.
        /// </summary>
        public object ModelInstance { get; set; }
        /// <summary>
        /// Holds whatever BuildPagingModelForBlazor returns, typed as object because its generic
        /// argument is only known at run time. It stays null until a search succeeds, and it is
        /// passed to the host on every render.
        /// </summary>
        public object PagedResult { get; set; }
        /// <summary>
        /// Options for the field drop-down, rebuilt by LoadPropertyList. Each entry's PropertyName
        /// is the option value, DisplayName is the visible text, and Value is the type name that
        /// AddSearchInput copies into a row.
        /// </summary>
        public List<SearchDataDropDown> PropertyList { get; set; } = new();
        public SearchDataDropDown SelectedField { get; set; }
        /// <summary>
        /// Bound to the field select. It holds the PropertyName of the chosen option, or an empty
        /// string for the placeholder option, in which case AddSearchInput does nothing.
        /// </summary>
        public string SelectedFieldName { get; set; }
        /// <summary>
        /// Filled by the reference capture on the first render that includes the host and null
        /// before that. Every reload path checks it first.
        /// </summary>
        private MIndexHostA4Format _indexHost;
        /// <summary>
        /// Becomes true once the initial index load has been started. It also gates the CT.ItCr
        /// calls made when search rows are added or removed.
        /// </summary>
        private bool _firstRenderCompleted = false;
        /// <summary>
        /// False during the very first render, so that render shows the loading text instead of the
        /// host; after that it stays true.
        /// </summary>
        private bool _dataLoaded = false;
        /// <summary>
        /// False by default and set to true only by LoadDeleted. It is sent with every search,
        /// every reload and the host parameters, so paging and searching stay within the deleted
        /// list once it has been opened.
        /// </summary>
        private bool IsDeletedList;
        /// <summary>
        /// Last ClassName for which metadata was built. It starts null, so the first parameter set
        /// always rebuilds.
        /// </summary>
        private string _previousClassName;
        /// <summary>
        /// One entry per row in the field-wise search. Each CsIndexSearch is used as per-row state:
        /// Name holds the display name, Type holds the type name, and the search fields are bound
        /// to the row's inputs.
        /// </summary>
        private List<CsIndexSearch> SearchControls = new();
        /// <summary>
        /// Shared model for both search forms and the request body for both searches.
        /// ResetSearchFromIndex replaces it with a new instance rather than clearing its fields.
        /// </summary>
        private CsIndexSearch csIndexSearch = new CsIndexSearch();
        private readonly BuildPagingModelForBlazorHelper _pagingHelper = new();
        /// <summary>
        /// Current page number and page size. They start at 1 and 25, are updated from paging
        /// events, are reset to these same values by ResetSearchFromIndex, and are reused by
        /// LoadDeleted and the upload proxy.
        /// </summary>
        private int PgNo = 1;
        private int PgSize = 25;

        [Inject] 
        private SearchEventService SearchEvents { get; set; }

        /// <summary>
        /// Builds the closed generic UploadCsv&lt;ModelType&gt; so the upload popup can host a
        /// component whose type argument is only known at run time.
        /// </summary>
        private Type UploadCsvComponentType
        {
            get
            {
                if (ModelType == null)
                    return null; // DynamicComponent will just not render
                // For example, if ModelType were a type named Item, this returns the type
                // UploadCsv<Item>.
                return typeof(UploadCsv<>).MakeGenericType(ModelType);
            }
        }

        /// <summary>
        /// Drives the two-render start-up. The first render draws the loading text because
        /// _dataLoaded is false. This call then sets it to true and asks for a second render, which
        /// creates the host and fills _indexHost through the reference capture. Component
        /// references are assigned before OnAfterRenderAsync runs, so the call after that render
        /// sees a non-null host.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                _dataLoaded = true;
                // Trigger a re-render to create the MIndexHost component reference
                StateHasChanged();
                return;
            }

            // This runs once, after the render that captured the host. It loads the index with
            // the current PgNo, PgSize and IsDeletedList, then runs the JS table setup.
            if (_dataLoaded && _indexHost != null && !_firstRenderCompleted)
            {
                // Set before the awaits, so a render that happens while LoadIndexData is still
                // pending cannot enter this block a second time.
                _firstRenderCompleted = true; // Track first actual render with data
                await _indexHost.LoadIndexData(PgNo, PgSize, IsDeletedList);

                // These three script calls run in this order and only after LoadIndexData has
                // finished.
                await JS.InvokeVoidAsync("CT.ItCr");
                await JS.InvokeVoidAsync("CT.ItTlTp");
                await JS.InvokeVoidAsync("InitTable");
            }
        }
        #endregion

        #region Markup

        /// <summary>
        /// Builds four blocks in order: the header toolbar, the table container, the search popup
        /// and the CSV upload popup. The sequence numbers are fixed constants that the Blazor diff
        /// uses to match frames between renders, so each one must stay unique within its builder
        /// and unchanged from render to render.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Page header and toolbar
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "DyFx FxDnCn Mm:FxDnRw Wh100p PgLtRt10 Wh100p BrRs15");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "CrWe DyFx FxGw1 Wh100p FtSe18 Mm:Ftse30 FtWt600");
            builder.OpenElement(4, "h1");
            builder.AddAttribute(5, "class", "FxGw1 FtSe20 Mm:FtSe25 Le:FtSe32");
            // TableDisplayName is followed by the literal " Data" to form the heading.
            builder.AddContent(6, TableDisplayName);
            builder.AddContent(7, " Data");
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(9, "div");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "DyFx FxJyCtFxEd Wh100p PgTp10");

            builder.OpenElement(12, "button");
            builder.AddAttribute(13, "type", "button");
            builder.AddAttribute(14, "id", "DeletePBtn");
            builder.AddAttribute(15, "class", "CrBdWe CrBrTe BrRs18 PgTpBm3 PgLtRt5 FtSe19 PgTpBm1 BxSwCrGy HrTmSeo94 MnRt3 ToolTipButton PnRe");
            builder.AddAttribute(16, "ot", "{\"Tt\":\"Contains the Data that you have Deleted\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            // Opening the deleted list goes through the host reference, so before the host exists
            // the click has no effect.
            builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LoadDeleted));
            builder.AddMarkupContent(18, "<i class=\"CT-DeletePageSolid FtWt500\"></i>");
            builder.CloseElement();

            builder.OpenElement(20, "button");
            builder.AddAttribute(21, "type", "button");
            builder.AddAttribute(22, "id", "ReportBtn");
            builder.AddAttribute(23, "class", "CrBdWe CrBrTe BrRs18 PgTpBm3 PgLtRt5 FtSe19 PgTpBm1 BxSwCrGy HrTmSeo94 MnRt3 ToolTipButton PnRe");
            builder.AddAttribute(24, "ot", "{\"Tt\":\"Report\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            // Report and create navigation both carry the class name, comp.Id and the active
            // module as a query value, so the target page opens with the same model and company
            // context.
            builder.AddAttribute(25, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
                () => Nav.NavigateTo($"/tablereport/{ClassName}/{comp.Id}?module={LayoutState.ActiveModule}")));
            builder.AddMarkupContent(26, "<i class=\"CT-ReportChart FtWt500\"></i>");
            builder.CloseElement();

            // This button is static markup with a plain DOM onclick, so the popup is opened by
            // script without any call into this component.
            builder.AddMarkupContent(28, "<button type=\"button\" id=\"ExcelUploadBtn\" class=\"VwOyDp CrBdWe CrBrTe BrRs18 PgTpBm3 PgLtRt5 FtSe19 PgTpBm1 BxSwCrGy HrTmSeo94 MnRt3 ToolTipButton PnRe\" ot='{\"Tt\":\"Upload Excel\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}' onclick=\"ShowExcelUploadPopUpDv();\"><i class=\"CT-ExcelUploadLine FtWt500\"></i></button>");

            builder.OpenElement(29, "button");
            builder.AddAttribute(30, "type", "button");
            builder.AddAttribute(31, "id", "CreateBtn");
            builder.AddAttribute(32, "class", "CrBdWe CrBrTe BrRs18 PgTpBm3 PgLtRt5 FtSe19 PgTpBm1 BxSwCrGy HrTmSeo94 MnRt3 ToolTipButton PnRe");
            builder.AddAttribute(33, "ot", "{\"Tt\":\"Add Data\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            builder.AddAttribute(34, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
                () => Nav.NavigateTo($"/createa4format/{ClassName}/{comp.Id}?module={LayoutState.ActiveModule}")));
            builder.AddMarkupContent(35, "<i class=\"CT-AddFile\"></i>");
            builder.CloseElement();

            builder.OpenElement(37, "button");
            builder.AddAttribute(38, "type", "button");
            builder.AddAttribute(39, "id", "SerachDataBtn");
            builder.AddAttribute(40, "class", "CrBdWe CrBrTe BrRs18 PgTpBm3 PgLtRt5 FtSe19 PgTpBm1 BxSwCrGy HrTmSeo94 MnRt3 ToolTipButton PnRe");
            builder.AddAttribute(41, "ot", "{\"Tt\":\"Search Data\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            // Opening the search popup goes through DataSearchPopUp, which also initialises the
            // calendars and tabs inside it.
            builder.AddAttribute(42, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DataSearchPopUp));
            builder.AddMarkupContent(43, "<i class=\"CT-SearchSolid\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Table data
            builder.OpenElement(45, "div");
            builder.AddAttribute(46, "class", "CrBdWe91 Gp5 Pg8 BrRs20 MnBm10 PgRt5");
            builder.OpenElement(47, "div");
            builder.AddAttribute(48, "class", "FxWhFl100");
            builder.AddAttribute(49, "id", "TableData");
            // False only on the first render, so the loading paragraph appears exactly once. From
            // then on the host is rendered with the current state.
            if (_dataLoaded)
            {
                builder.OpenComponent<MIndexHostA4Format>(50);
                builder.AddComponentParameter(51, "ModelType", ModelType);
                builder.AddComponentParameter(52, "ClassName", ClassName);
                builder.AddComponentParameter(53, "IsDeletedList", IsDeletedList);
                // PagedResult changes after each successful search. Passing it again on re-render
                // is how search results reach the table.
                builder.AddComponentParameter(54, "PagedResult", PagedResult);
                // The host raises this with a CsPaging. PaginationPgNo uses its CurrentSearchType
                // to decide which search to repeat.
                builder.AddComponentParameter(55, "Pagination", EventCallback.Factory.Create<CsPaging>(this, PaginationPgNo));
                builder.AddComponentParameter(56, "ResetSearchFromIndex", EventCallback.Factory.Create(this, ResetSearchFromIndex));
                // Keying the host by ClassName makes Blazor discard the old host instance and
                // create a new one when the route switches to a different class, instead of
                // reusing it with the new parameters.
                builder.SetKey(ClassName);
                // The capture runs each time a host instance is created, so _indexHost always
                // points at the host for the current key.
                builder.AddComponentReferenceCapture(57, value => _indexHost = (MIndexHostA4Format)value);
                builder.CloseComponent();
            }
            else
            {
                builder.AddMarkupContent(58, "<p>Loading data...</p>");
            }
            builder.CloseElement();
            builder.CloseElement();

            // Search popup
            builder.OpenElement(60, "div");
            builder.AddAttribute(61, "id", "DataSearchPopUpDv");
            builder.AddAttribute(62, "class", "ModalCT DyNe");
            builder.AddMarkupContent(63, "<div class=\"BrBm2_Cr CrBrTe90Lt DyFx FxJyCtSeBn FxAnIsCr\"><h3 class=\"FtSe25\">Search Data</h3>\r\n        <span class=\"CloseBtn FtSe25 FtWt800 CrurPr PnAe CrBdWe CrBrTe BrRs50p BxSwCrTe HrCrBdTe AnCr HrTmRe360Se1o5\" style=\"right:10px; top:10px; height:30px;width:30px;\" onclick=\"CT.CePpById({ id: 'DataSearchPopUpDv',});\">&times;</span></div>");
            builder.OpenElement(64, "div");
            builder.AddAttribute(65, "class", "BrBm2_Cr CrBrTe90Lt PgTp10 PgBm20 OwAo HtMx70vh");
            builder.AddAttribute(66, "id", "SearchDataDv");
            builder.OpenElement(67, "div");
            builder.AddAttribute(68, "id", "TabSearchCr");
            builder.AddMarkupContent(69, "<div id=\"TabSearchLk\" class=\"BrTp1_Cr BrLt1_Cr BrRt1_Cr CrBrTe\"><div>Date Wise Search</div>\r\n                <div>Fields Wise Search</div></div>");
            builder.OpenElement(70, "div");
            builder.AddAttribute(71, "id", "TabSearchCt");

            // Date wise search tab
            builder.OpenElement(72, "div");
            builder.AddAttribute(73, "id", "TabSearchCt0");
            builder.AddAttribute(74, "class", "Br1 CrBrTe BrRs5");
            builder.OpenElement(75, "div");
            builder.AddAttribute(76, "class", "Pg10");
            builder.OpenElement(77, "div");
            builder.AddAttribute(78, "class", "PgLt10 HtMn50vh DyFx FxDnCn");
            builder.AddMarkupContent(79, "<h3 class=\"MnTp7 MnBm14 Br2 BrRs4 CrBrWe90Lt TtAnCr Pg5 HrCrTe\"><i class=\"CT-SearchLeftSolid\"></i>\r\n                                Search According to Dates\r\n                            </h3>");
            builder.OpenElement(80, "div");
            builder.AddAttribute(81, "class", "FxWhFl100 PlFmCt1 MnRt10 HtMn40vh");
            builder.OpenElement(82, "div");
            builder.AddAttribute(83, "class", "Wh100p Pg14");
            builder.OpenComponent<EditForm>(84);
            builder.AddComponentParameter(85, "Model", csIndexSearch);
            // A valid submit always searches from page 1 with the current PgSize field value.
            builder.AddComponentParameter(86, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => SearchDateWiseData(PgSize, 1)));
            builder.AddComponentParameter(87, "id", "DateSearchID");
            // The form body is a RenderFragment of EditContext, so it is rebuilt with its own
            // builder whenever the form re-renders. Its inputs read and write csIndexSearch
            // directly rather than through the context.
            builder.AddAttribute(88, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
            {
                formBuilder.OpenComponent<DataAnnotationsValidator>(89);
                formBuilder.CloseComponent();
                formBuilder.OpenComponent<ValidationSummary>(91);
                formBuilder.CloseComponent();

                formBuilder.OpenElement(93, "div");
                formBuilder.AddAttribute(94, "class", "DyFx FxWp FxDnRw Wh100p");

                formBuilder.OpenElement(95, "div");
                formBuilder.AddAttribute(96, "class", "FxWhFl50 Pg5 MnTp7 DyFx FxDnCn");
                formBuilder.OpenElement(97, "div");
                formBuilder.AddAttribute(98, "class", "DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv");
                formBuilder.OpenElement(99, "input");
                formBuilder.AddAttribute(100, "class", "TxBxCnAe Br0 ReFs FtSe14");
                formBuilder.AddAttribute(101, "placeholder", "From Date");
                formBuilder.AddAttribute(102, "autocomplete", "off");
                formBuilder.AddAttribute(103, "id", "ShFromDate");
                // The date inputs are read-only, so their text is set outside typing.
                // SearchDateWiseData reads the text back through script instead of trusting only
                // the bound values.
                formBuilder.AddAttribute(104, "readonly");
                formBuilder.AddAttribute(105, "data-val", "true");
                formBuilder.AddAttribute(106, "data-val-required", "The Date is required.");
                formBuilder.AddAttribute(107, "value", BindConverter.FormatValue(csIndexSearch.FromDate));
                // The binder converts the input text to DateTime? and stores it in FromDate. Text
                // that cannot be converted is not stored.
                formBuilder.AddAttribute(108, "onchange", EventCallback.Factory.CreateBinder(this,
                    (DateTime? value) => csIndexSearch.FromDate = value, csIndexSearch.FromDate));
                formBuilder.SetUpdatesAttributeName("value");
                formBuilder.CloseElement();
                formBuilder.AddMarkupContent(110, "<div class=\"PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr\" onclick=\"Empty('ShFromDate')\"><i class=\"CT-DeletePageSolid\"></i></div>");
                formBuilder.AddMarkupContent(111, "<label class=\"PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe10 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt\">From Date<span class=\"CrRd\"> *</span></label>");
                formBuilder.CloseElement();
                formBuilder.CloseElement();

                formBuilder.OpenElement(113, "div");
                formBuilder.AddAttribute(114, "class", "FxWhFl50 Pg5 MnTp7 DyFx FxDnCn");
                formBuilder.OpenElement(115, "div");
                formBuilder.AddAttribute(116, "class", "DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv");
                formBuilder.OpenElement(117, "input");
                formBuilder.AddAttribute(118, "class", "TxBxCnAe Br0 ReFs FtSe14");
                formBuilder.AddAttribute(119, "placeholder", "To Date");
                formBuilder.AddAttribute(120, "autocomplete", "off");
                formBuilder.AddAttribute(121, "id", "ShToDate");
                formBuilder.AddAttribute(122, "readonly");
                formBuilder.AddAttribute(123, "data-val", "true");
                formBuilder.AddAttribute(124, "data-val-required", "The Date is required.");
                formBuilder.AddAttribute(125, "value", BindConverter.FormatValue(csIndexSearch.ToDate));
                // Same binding pattern as the From Date input, writing to ToDate.
                formBuilder.AddAttribute(126, "onchange", EventCallback.Factory.CreateBinder(this,
                    (DateTime? value) => csIndexSearch.ToDate = value, csIndexSearch.ToDate));
                formBuilder.SetUpdatesAttributeName("value");
                formBuilder.CloseElement();
                formBuilder.AddMarkupContent(128, "<div class=\"PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr\" onclick=\"Empty('ShToDate')\"><i class=\"CT-DeletePageSolid\"></i></div>");
                formBuilder.AddMarkupContent(129, "<label class=\"PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe10 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt\">To Date<span class=\"CrRd\"> *</span></label>");
                formBuilder.CloseElement();
                formBuilder.CloseElement();
                formBuilder.CloseElement();

                // Submitting runs DataAnnotationsValidator over csIndexSearch first.
                // SearchDateWiseData is only called when that validation passes.
                formBuilder.AddMarkupContent(131, "<div class=\"DyFx FxDnRw FxJyCtCr Wh100p\"><div><button type=\"submit\" class=\"Bn Pg5 Pg5 Br2 CrBrBe CrBdBe80Lt CrBe30Lt HrTmSeo94\">Search</button></div></div>");
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Field wise search tab
            builder.OpenElement(133, "div");
            builder.AddAttribute(134, "id", "TabSearchCt1");
            builder.AddAttribute(135, "class", "Br1 CrBrTe BrRs5");
            builder.OpenElement(136, "div");
            builder.AddAttribute(137, "class", "Pg10");
            builder.OpenElement(138, "div");
            builder.AddAttribute(139, "class", "PgLt10 HtMn50vh DyFx FxDnCn");
            builder.AddMarkupContent(140, "<h3 class=\"MnTp7 MnBm14 Br2 BrRs4 CrBrWe90Lt TtAnCr Pg5 HrCrTe\"><i class=\"CT-SearchLeftSolid\"></i>\r\n                                Search According to Multiple Fields\r\n                            </h3>");
            builder.OpenElement(141, "div");
            builder.AddAttribute(142, "class", "FxWhFl100 PlFmCt1 MnRt10 HtMn40vh");
            builder.OpenElement(143, "div");
            builder.AddAttribute(144, "class", "Wh100p");
            builder.OpenElement(145, "div");
            builder.AddAttribute(146, "class", "DyFx FxDnRw Wh100p");
            builder.OpenElement(147, "div");
            builder.AddAttribute(148, "class", "FxWhFl100 Pg5 MnBm7");
            builder.OpenElement(149, "div");
            builder.AddAttribute(150, "class", "TtBxFlStDiv");
            builder.OpenElement(151, "div");
            builder.AddAttribute(152, "class", "TtBxFlSt");
            builder.OpenElement(153, "div");
            builder.AddAttribute(154, "class", "TxBxCnAeCr DyFx FxAnIsCr Wh100p");
            builder.OpenElement(155, "select");
            builder.AddAttribute(156, "id", "SearchInputOpt");
            builder.AddAttribute(157, "class", "TxBxCnAe CrBrTe FtSe14");
            // Two-way binding to SelectedFieldName. The first option has an empty value, so
            // choosing it clears the selection.
            builder.AddAttribute(158, "value", BindConverter.FormatValue(SelectedFieldName));
            builder.AddAttribute(159, "onchange", EventCallback.Factory.CreateBinder(this,
                (string value) => SelectedFieldName = value, SelectedFieldName));
            builder.SetUpdatesAttributeName("value");
            builder.OpenElement(160, "option");
            builder.AddAttribute(161, "value");
            builder.AddContent(162, "Select Field");
            builder.CloseElement();
            // The placeholder option is always present. Field options come from PropertyList in
            // list order and reuse the same sequence numbers on every iteration.
            if (PropertyList != null && PropertyList.Any())
            {
                foreach (var property in PropertyList)
                {
                    builder.OpenElement(163, "option");
                    builder.AddAttribute(164, "value", property.PropertyName);
                    builder.AddContent(165, property.DisplayName);
                    builder.CloseElement();
                }
            }
            builder.CloseElement();
            builder.OpenElement(167, "div");
            builder.AddAttribute(168, "class", "DyFx FxJyCtCr FxAnIsCr Ht100p Wh70p MnLt5");
            builder.OpenElement(169, "button");
            builder.AddAttribute(170, "class", "Bn Pg5 Br2 CrBrGn CrBdGn80Lt CrBk");
            builder.AddAttribute(171, "type", "button");
            // Adding a row is a two-step action: pick a field in the select, then click Add. The
            // row's input type follows the field's type name.
            builder.AddAttribute(172, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddSearchInput));
            builder.AddContent(173, "Add");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(175, "div");
            builder.AddAttribute(176, "style", "height:35vh;");
            builder.OpenComponent<EditForm>(177);
            builder.AddComponentParameter(178, "Model", csIndexSearch);
            // Like the date form, a valid submit starts at page 1 with the current PgSize. Both
            // forms share csIndexSearch as their model.
            builder.AddComponentParameter(179, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => SearchFilterWiseData(PgSize, 1)));
            builder.AddComponentParameter(180, "id", "FilterSearchID");
            builder.AddAttribute(181, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
            {
                formBuilder.OpenComponent<DataAnnotationsValidator>(182);
                formBuilder.CloseComponent();
                formBuilder.OpenComponent<ValidationSummary>(184);
                formBuilder.CloseComponent();

                formBuilder.OpenElement(186, "input");
                formBuilder.AddAttribute(187, "type", "hidden");
                formBuilder.AddAttribute(188, "name", "CompId");
                // Carries comp.Id as a form value. The search request itself gets the id from
                // comp.Id in SearchFilterWiseData.
                formBuilder.AddAttribute(189, "value", comp.Id);
                formBuilder.CloseElement();

                formBuilder.OpenElement(191, "div");
                formBuilder.AddAttribute(192, "class", "PgLtRt10 PgTpBm5 CrBrTe Br2 BrRs5");
                formBuilder.AddAttribute(193, "id", "SearchInputDiv");
                formBuilder.AddAttribute(194, "style", "overflow:auto;height:25vh;");
                // With no rows added, only a prompt is shown. A submit in that state sends an
                // empty IndexSearchList.
                if (SearchControls == null || !SearchControls.Any())
                {
                    formBuilder.AddMarkupContent(195, "<h3 class=\"TtAnCr\">\r\n                                                        Please select a field from above DropDown and Click on Add Button!\r\n                                                    </h3>");
                }
                else
                {
                    foreach (var item in SearchControls)
                    {
                        formBuilder.OpenElement(196, "div");
                        formBuilder.AddAttribute(197, "class", "DyFx MnTp10 MnBm10 Pg5");
                        formBuilder.OpenElement(198, "div");
                        formBuilder.AddAttribute(199, "class", "FxGw1");
                        // Row markup is chosen by exact, case-sensitive match on Type against
                        // "string", "int", "bool" and "DateTime". A row with any other type name
                        // renders only its remove icon.
                        if (item.Type == "string")
                        {
                            formBuilder.OpenElement(200, "div");
                            formBuilder.AddAttribute(201, "class", "DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv");
                            formBuilder.OpenElement(202, "input");
                            formBuilder.AddAttribute(203, "class", "TxBxCnAe FtSe12 Br0 ReFs");
                            formBuilder.AddAttribute(204, "type", "text");
                            formBuilder.AddAttribute(205, "placeholder", item.Name);
                            formBuilder.AddAttribute(206, "value", BindConverter.FormatValue(item.TextSearch));
                            formBuilder.AddAttribute(207, "onchange", EventCallback.Factory.CreateBinder(this,
                                (string value) => item.TextSearch = value, item.TextSearch));
                            formBuilder.SetUpdatesAttributeName("value");
                            formBuilder.CloseElement();
                            formBuilder.OpenElement(209, "label");
                            formBuilder.AddAttribute(210, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                            formBuilder.AddContent(211, item.Name);
                            formBuilder.CloseElement();
                            formBuilder.CloseElement();
                        }
                        else if (item.Type == "int")
                        {
                            formBuilder.OpenElement(212, "div");
                            formBuilder.AddAttribute(213, "class", "DyFx Gp25 FxWp");

                            formBuilder.OpenElement(214, "div");
                            formBuilder.AddAttribute(215, "class", "FxWhFl48 TxBxCnAeCr DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv");
                            formBuilder.OpenElement(216, "input");
                            formBuilder.AddAttribute(217, "class", "TxBxCnAe FtSe12 Br0 ReFs");
                            formBuilder.AddAttribute(218, "type", "text");
                            formBuilder.AddAttribute(219, "placeholder", "Start " + item.Name);
                            formBuilder.AddAttribute(220, "value", BindConverter.FormatValue(item.IntSearchFrom));
                            // Despite the "int" type name, both bounds bind as decimal? values.
                            // Each bound can be left empty on its own.
                            formBuilder.AddAttribute(221, "onchange", EventCallback.Factory.CreateBinder(this,
                                (decimal? value) => item.IntSearchFrom = value, item.IntSearchFrom));
                            formBuilder.SetUpdatesAttributeName("value");
                            formBuilder.CloseElement();
                            formBuilder.OpenElement(223, "label");
                            formBuilder.AddAttribute(224, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                            formBuilder.AddContent(225, "Start ");
                            formBuilder.AddContent(226, item.Name);
                            formBuilder.CloseElement();
                            formBuilder.CloseElement();

                            formBuilder.OpenElement(228, "div");
                            formBuilder.AddAttribute(229, "class", "FxWhFl48 TxBxCnAeCr DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv");
                            formBuilder.OpenElement(230, "input");
                            formBuilder.AddAttribute(231, "class", "TxBxCnAe FtSe12 Br0 ReFs");
                            formBuilder.AddAttribute(232, "type", "text");
                            formBuilder.AddAttribute(233, "placeholder", "End " + item.Name);
                            formBuilder.AddAttribute(234, "value", BindConverter.FormatValue(item.IntSearchTo));
                            formBuilder.AddAttribute(235, "onchange", EventCallback.Factory.CreateBinder(this,
                                (decimal? value) => item.IntSearchTo = value, item.IntSearchTo));
                            formBuilder.SetUpdatesAttributeName("value");
                            formBuilder.CloseElement();
                            formBuilder.OpenElement(237, "label");
                            formBuilder.AddAttribute(238, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                            formBuilder.AddContent(239, "End ");
                            formBuilder.AddContent(240, item.Name);
                            formBuilder.CloseElement();
                            formBuilder.CloseElement();
                            formBuilder.CloseElement();
                        }
                        else if (item.Type == "bool")
                        {
                            formBuilder.OpenElement(241, "div");
                            formBuilder.AddAttribute(242, "class", "DyFx Br1 CrBrTe BrRs4 PgTpBm7 PgLt12");
                            formBuilder.OpenElement(243, "input");
                            formBuilder.AddAttribute(244, "class", "Pg15");
                            formBuilder.AddAttribute(245, "type", "checkbox");
                            formBuilder.AddAttribute(246, "value", "true");
                            // BoolSearch is nullable. An untouched row sends null, while checking
                            // and then unchecking the box sends false.
                            formBuilder.AddAttribute(247, "checked", (object)BindConverter.FormatValue(item.BoolSearch));
                            formBuilder.AddAttribute(248, "onchange", EventCallback.Factory.CreateBinder(this,
                                (bool? value) => item.BoolSearch = value, item.BoolSearch));
                            formBuilder.SetUpdatesAttributeName("checked");
                            formBuilder.CloseElement();
                            formBuilder.OpenElement(250, "label");
                            formBuilder.AddAttribute(251, "class", "FxGw1");
                            formBuilder.AddContent(252, item.Name);
                            formBuilder.CloseElement();
                            formBuilder.CloseElement();
                        }
                        else if (item.Type == "DateTime")
                        {
                            formBuilder.OpenElement(253, "div");
                            formBuilder.AddAttribute(254, "class", "DyFx Gp25 FxWp AttributeBasedCalendar");
                            // The ot JSON names the two input ids built from item.Name below, so
                            // the range calendar pairs them. Adding the same field twice produces
                            // two rows whose inputs share these ids.
                            formBuilder.AddAttribute(255, "ot", "{\"rangeInput\" : { \"startDateInput\": \"IDfrom_" + item.Name + "\", \"endDateInput\": \"IDto_" + item.Name + "\" }, \"CsNextIcon\" : \"CT-ArrowRightCircleSolid\", \"CsPrevIcon\" : \"CT-ArrowLeftCircleSolid\", \"Width\" : { \"Mobile\": \"70vw\", \"Tablet\": \"250px\", \"Desktop\": \"300px\" }, \"FixedCalendar\" : { \"ScrollDivId\": \"RenderBody\" } } ");

                            formBuilder.OpenElement(256, "div");
                            formBuilder.AddAttribute(257, "class", "FxWhFl48 TxBxCnAeCr DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv");
                            formBuilder.OpenElement(258, "input");
                            formBuilder.AddAttribute(259, "id", "IDfrom_" + item.Name);
                            formBuilder.AddAttribute(260, "class", "TxBxCnAe FtSe12 BrNe ReFs StartInputCalendar PnRe");
                            formBuilder.AddAttribute(261, "type", "text");
                            formBuilder.AddAttribute(262, "autocomplete", "off");
                            formBuilder.AddAttribute(263, "readonly", "readonly");
                            formBuilder.AddAttribute(264, "placeholder", item.Name + " From");
                            formBuilder.AddAttribute(265, "value", BindConverter.FormatValue(item.DateSearchFrom));
                            formBuilder.AddAttribute(266, "onchange", EventCallback.Factory.CreateBinder(this,
                                (DateTime? value) => item.DateSearchFrom = value, item.DateSearchFrom));
                            formBuilder.SetUpdatesAttributeName("value");
                            formBuilder.CloseElement();
                            formBuilder.OpenElement(268, "label");
                            formBuilder.AddAttribute(269, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                            formBuilder.AddContent(270, item.Name);
                            formBuilder.AddContent(271, " From");
                            formBuilder.CloseElement();
                            formBuilder.CloseElement();

                            formBuilder.OpenElement(273, "div");
                            formBuilder.AddAttribute(274, "class", "FxWhFl48 TxBxCnAeCr DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv");
                            formBuilder.OpenElement(275, "input");
                            formBuilder.AddAttribute(276, "id", "IDto_" + item.Name);
                            formBuilder.AddAttribute(277, "class", "TxBxCnAe FtSe12 BrNe ReFs EndInputCalendar");
                            formBuilder.AddAttribute(278, "type", "text");
                            formBuilder.AddAttribute(279, "autocomplete", "off");
                            formBuilder.AddAttribute(280, "readonly", "readonly");
                            formBuilder.AddAttribute(281, "placeholder", item.Name + " To");
                            formBuilder.AddAttribute(282, "value", BindConverter.FormatValue(item.DateSearchTo));
                            formBuilder.AddAttribute(283, "onchange", EventCallback.Factory.CreateBinder(this,
                                (DateTime? value) => item.DateSearchTo = value, item.DateSearchTo));
                            formBuilder.SetUpdatesAttributeName("value");
                            formBuilder.CloseElement();
                            formBuilder.OpenElement(285, "label");
                            formBuilder.AddAttribute(286, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                            formBuilder.AddContent(287, item.Name);
                            formBuilder.AddContent(288, " To");
                            formBuilder.CloseElement();
                            formBuilder.CloseElement();
                            formBuilder.CloseElement();
                        }
                        formBuilder.CloseElement();

                        formBuilder.OpenElement(290, "div");
                        formBuilder.AddAttribute(291, "class", "PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr");
                        // The lambda captures the current foreach variable. Each remove icon
                        // therefore removes its own row, not the last one.
                        formBuilder.AddAttribute(292, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveSearchInput(item)));
                        formBuilder.AddMarkupContent(293, "<i class=\"CT-DeletePageSolid CrurPr\"></i>");
                        formBuilder.CloseElement();
                        formBuilder.CloseElement();
                    }
                }
                formBuilder.CloseElement();

                formBuilder.AddMarkupContent(295, "<div class=\"DyFx FxDnRw FxJyCtCr Wh100p MnTp10\"><div><button type=\"submit\" class=\"Bn Pg5 Br2 CrBrBe CrBdBe80Lt CrBe30Lt HrTmSeo94\">Search</button></div></div>");
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // CSV upload popup
            builder.OpenElement(297, "div");
            builder.AddAttribute(298, "id", "ExcelUploadPopUpDv");
            builder.AddAttribute(299, "class", "ModalCT DyNe");
            builder.AddMarkupContent(300, "<div class=\"BrBm2 CrBrTe90Lt DyFx FxJyCtSeBn FxAnIsCr\"><h3 class=\"FtSe25\">Upload Excel</h3>\r\n        <span class=\"CloseBtn FtSe25 FtWt800 CrurPr PnAe CrBdWe CrBrTe BrRs50p BxSwCrTe HrCrBdTe AnCr HrTmRe360Se1o5\" style=\"right:10px; top:10px; height:30px;width:30px;\" onclick=\"CT.CePpById({ id: 'ExcelUploadPopUpDv',});\">&times;</span></div>");
            builder.OpenElement(301, "div");
            builder.AddAttribute(302, "class", "BrBm2 CrBrTe90Lt PgTp10 PgBm20 OwAo HtMx70vh");
            builder.AddAttribute(303, "id", "UploadCsvView");
            // DynamicComponent creates UploadCsv<ModelType> from the computed type and passes the
            // parameters from the dictionary below by name.
            builder.OpenComponent<DynamicComponent>(304);
            builder.AddComponentParameter(305, "Type", UploadCsvComponentType);
            builder.AddComponentParameter(306, "Parameters", (IDictionary<string, object>)new Dictionary<string, object>
            {
                // The upload component raises OnBtnInIndex through this callback, which reloads
                // the current page via OnBtnInIndexDataProxy.
                ["OnBtnInIndex"] = EventCallback.Factory.Create(this, OnBtnInIndexDataProxy)
            });
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(308, "<div class=\"DyFx AnCr PgTp20 PgBm20\"><h3>Thank You!</h3></div>");
            builder.CloseElement();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs on every parameter change. It validates CompId, and only when ClassName differs
        /// from the last one seen does it resolve ModelType and rebuild the instance and property
        /// list. For example, navigating to a new CompId with the same ClassName skips the
        /// reflection scan, while switching to another class name repeats it.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            // Called with the class name on every parameter set, before the CompId check.
            InitializeModelMetadata(ClassName);
            base.OnParametersSet();

            // Validate required parameters from route
            if (string.IsNullOrWhiteSpace(CompId))
            {
                // Thrown before any type lookup, so a blank CompId stops the page from loading.
                throw new InvalidOperationException("CompId is required in route.");
            }

            // Only recompute model metadata when the requested ClassName actually changes
            if (_previousClassName != ClassName)
            {
                _previousClassName = ClassName;

                // Called only inside the changed-name branch, after _previousClassName has been
                // updated.
                RefreshModelMetadata(ClassName);

                // Derive the concrete CLR type for the requested class name
                ModelType = AppDomain.CurrentDomain
                    .GetAssemblies()
                    .SelectMany(a => a.GetTypes())
                    .FirstOrDefault(t => t.Name == ClassName);

                // An unknown class name ends parameter setting with an exception, so ModelType is
                // never left null past this point on that path.
                if (ModelType == null)
                    throw new Exception($"Model '{ClassName}' not found.");

                // Create instance to rebuild display label / property list
                ModelInstance = Activator.CreateInstance(ModelType);
                // Fills PropertyList for the field select from the newly resolved type.
                LoadPropertyList();
            }
        }

        #region Search Methods
        /// <summary>
        /// Search Data Wise Data and Display in Table
        /// </summary>
        /// <param name="PgSize">Page Size</param>
        /// <param name="PgSelected">Page Selected</param>
        /// <returns></returns>
        public async Task SearchDateWiseData(int PgSize, int PgSelected)
        {
            // ShowLoader is paired with HideLoader only on the success path below.
            await JS.InvokeVoidAsync("ShowLoader");

            string getFromDate = await JS.InvokeAsync<string>("GetInputValueById", "ShFromDate");
            string getToDate = await JS.InvokeAsync<string>("GetInputValueById", "ShToDate");

            // TryParse uses the current culture. Empty or unreadable text yields null instead of
            // an exception, so an empty From Date box is sent as FromDate null.
            if (DateTime.TryParse(getFromDate, out DateTime parsedFromDate)) csIndexSearch.FromDate = parsedFromDate;
            else csIndexSearch.FromDate = null;
            
            if (DateTime.TryParse(getToDate, out DateTime parsedToDate)) csIndexSearch.ToDate = parsedToDate;
            else csIndexSearch.ToDate = null;

            // Company, paging and deleted-list state are written onto the shared model just before
            // posting, so each request reflects the values at the time of the call.
            csIndexSearch.CompId = comp.Id;
            csIndexSearch.PageSize = PgSize;
            csIndexSearch.PageSelectedNum = PgSelected;
            csIndexSearch.IsDeletedList = IsDeletedList;

            // The client is chosen per class through GetApiName, and the path is relative to that
            // client. For example, a ClassName of Item would be posted to Item/DateSearch.
            var c = await ApiFactory.CreateClient(GetApiName(ClassName));
            var response = await c.PostAsJsonAsync($"{ClassName}/DateSearch", csIndexSearch);
            // A non-success status only shows PopUpError and leaves PagedResult as it was, so the
            // table keeps its previous page.
            if (response.IsSuccessStatusCode)
            {
                var contentStream = await response.Content.ReadAsStreamAsync();

                // Dynamically build the PagedResult type from ModelType
                var pagedResultType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);

                // Deserialize into PagedResult<ModelType>
                var pagedResult = await JsonSerializer.DeserializeAsync(
                    contentStream,
                    pagedResultType,
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                // The tuple carries page size first and selected page second. The "DateList" tag
                // comes back later in CsPaging.CurrentSearchType, which is how PaginationPgNo
                // knows to repeat this search.
                PagedResult = await _pagingHelper.BuildPagingModelForBlazor(
                    pagedResult,
                    (PgSize, PgSelected),
                    comp.Id,
                    "DateList",
                    ModelType
                );

                await JS.InvokeVoidAsync("HideLoader");
                // The render is requested before the table scripts run, so they act on the new
                // rows. The popup is closed last.
                StateHasChanged();
                await JS.InvokeVoidAsync("CT.ItTlTp");
                await JS.InvokeVoidAsync("InitTable");
                await JS.InvokeVoidAsync("CT.CePpById", new
                {
                    id = "DataSearchPopUpDv",
                });
            }
            else
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
            StateHasChanged();
        }

        /// <summary>
        /// An async void handler: the first two guards make a click with no selection, or a name
        /// not found in PropertyList, do nothing. A found field becomes a new row that stores the
        /// display name and the type name taken from the option's Value.
        /// </summary>
        private async void AddSearchInput()
        {
            if (string.IsNullOrWhiteSpace(SelectedFieldName))
                return;

            var prop = PropertyList.FirstOrDefault(x => x.PropertyName == SelectedFieldName);
            if (prop == null)
                return;

            // Name stores DisplayName, not PropertyName. ApplySearchFieldMapping later maps it
            // back through the GetPropertyName dictionary before the request is sent.
            SearchControls.Add(new CsIndexSearch { Name = prop.DisplayName, Type = prop.Value });

            // Rebind DateField controls whenever the layout changes.
            // Only do this after the initial load completes to avoid interfering with the initial calendar setup.
            if (_firstRenderCompleted)
            {
                // The render is requested and the method yields so that the new row's inputs can
                // be rendered before CT.ItCr is invoked.
                StateHasChanged();
                await Task.Yield();
                await JS.InvokeVoidAsync("CT.ItCr");
            }
        }
        /// <summary>
        /// Invokes GetClassMember&lt;ModelType&gt;.GetPropertyDisplayName on a fresh instance by
        /// reflection. If the method is missing, returns null, or returns something other than
        /// List&lt;SearchDataDropDown&gt;, PropertyList becomes an empty list, so the select shows
        /// only its placeholder.
        /// </summary>
        private void LoadPropertyList()
        {
            if (ModelType == null) return;
            var modelInstance = Activator.CreateInstance(ModelType);
            var helperType = typeof(GetClassMember<>).MakeGenericType(ModelType);
            var helperInstance = Activator.CreateInstance(helperType);
            var methodInfo = helperType.GetMethod("GetPropertyDisplayName");
            var result = methodInfo?.Invoke(helperInstance, new object[] { modelInstance });
            PropertyList = result as List<SearchDataDropDown> ?? new List<SearchDataDropDown>();
        }

        /// <summary>
        /// Builds a new list from SearchControls for the request without modifying the rows
        /// themselves. Each row's Name is looked up in the dictionary from
        /// GetClassMember&lt;ModelType&gt;.GetPropertyName; on a hit the dictionary value replaces
        /// it, and on a miss the name is kept. Other search values are copied as they are.
        /// </summary>
        private List<CsIndexSearch> ApplySearchFieldMapping()
        {
            // Returns property methods for the current ModelType
            if (ModelType == null)
                return new List<CsIndexSearch>();

            //  invoke GetPropertyName() on the correct GetClassMember<T>
            var modelInstance = Activator.CreateInstance(ModelType);
            // Same reflection pattern as LoadPropertyList. A missing method or a result that is
            // not a string-to-string dictionary returns an empty list, so no row filters are sent.
            var helperType = typeof(GetClassMember<>).MakeGenericType(ModelType);
            var helperInstance = Activator.CreateInstance(helperType);
            var methodInfo = helperType.GetMethod("GetPropertyName");
            var result = methodInfo?.Invoke(helperInstance, new object[] { modelInstance });

            // Cast result safely
            var fields = result as Dictionary<string, string>;
            if (fields == null)
                return new List<CsIndexSearch>();

            // Map Name->PropertyName, then parse temp dates -> DateSearchFrom/To
            var mapped = SearchControls.Select(x => new CsIndexSearch
            {
                Name = fields.ContainsKey(x.Name) ? fields[x.Name] : x.Name,
                Type = x.Type,
                TextSearch = x.TextSearch,
                IntSearchTo = x.IntSearchTo,
                IntSearchFrom = x.IntSearchFrom,
                BoolSearch = x.BoolSearch,
                // Leave actual date fields null and move raw text into temp fields
                DateSearchFrom = null,
                DateSearchTo = null,
                TempDateFrom = Convert.ToString(x.DateSearchFrom),
                TempDateTo = Convert.ToString(x.DateSearchTo)
            }).ToList();

            // Robust parse: only set typed DateSearchFrom/To when temp parsing succeeds
            foreach (var item in mapped)
            {
                // For example, a row whose DateSearchFrom was never set stays null here, while a
                // set value is parsed back to the same date and time, and a string that fails to
                // parse leaves the field null instead of throwing.
                if (!string.IsNullOrWhiteSpace(item.TempDateFrom)
                    && DateTime.TryParse(item.TempDateFrom, out DateTime parsedFrom))
                {
                    item.DateSearchFrom = parsedFrom;
                }

                if (!string.IsNullOrWhiteSpace(item.TempDateTo)
                    && DateTime.TryParse(item.TempDateTo, out DateTime parsedTo))
                {
                    item.DateSearchTo = parsedTo;
                }

                // Clear temp strings
                item.TempDateFrom = null;
                // The temporary strings are cleared after parsing, so only the typed date fields
                // are left in the request.
                item.TempDateTo = null;
            }



            // Rows keep their SearchControls order, and duplicate rows are passed through
            // unchanged.
            return mapped;
        }

        
        /// <summary>
        /// Search Filter Data and Display in table
        /// </summary>
        /// <param name="PgSize">Page Size</param>
        /// <param name="PgSelected">Page Selected</param>
        /// <returns></returns>
        public async Task SearchFilterWiseData(int PgSize, int PgSelected)
        {
            await JS.InvokeVoidAsync("ShowLoader");

            // Mapping runs at submit time, so rows added or edited after the last search are
            // included.
            csIndexSearch.IndexSearchList = ApplySearchFieldMapping();
            csIndexSearch.CompId = comp.Id;
            csIndexSearch.PageSize = PgSize;
            csIndexSearch.PageSelectedNum = PgSelected;
            csIndexSearch.IsDeletedList = IsDeletedList;

            var c = await ApiFactory.CreateClient(GetApiName(ClassName));
            var response = await c.PostAsJsonAsync($"{ClassName}/FilterSearch", csIndexSearch);
            if (response.IsSuccessStatusCode)
            {
                var contentStream = await response.Content.ReadAsStreamAsync();

                // Dynamically build the PagedResult type from ModelType
                var pagedResultType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);

                // Deserialize into PagedResult<ModelType>
                var pagedResult = await JsonSerializer.DeserializeAsync(
                    contentStream,
                    pagedResultType,
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                // "FilterList" is the tag that makes PaginationPgNo repeat this filter search when
                // the page changes.
                PagedResult = await _pagingHelper.BuildPagingModelForBlazor(
                    pagedResult,
                    (PgSize, PgSelected),
                    comp.Id,
                    "FilterList",
                    ModelType
                );

                await JS.InvokeVoidAsync("HideLoader");
                // As in the date search, the render comes before the table scripts, and the popup
                // closes last.
                StateHasChanged();
                await JS.InvokeVoidAsync("CT.ItTlTp");
                await JS.InvokeVoidAsync("InitTable");
                await JS.InvokeVoidAsync("CT.CePpById", new
                {
                    id = "DataSearchPopUpDv",
                });
            }
            else
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
            StateHasChanged();
        }

        /// <summary>
        /// The row is removed before the first await, so the re-render that follows the click no
        /// longer shows it. The script call comes afterwards and only after the initial load.
        /// </summary>
        private async void RemoveSearchInput(CsIndexSearch item)
        {
            SearchControls.Remove(item);

            // Rebind DateField controls whenever the layout changes.
            // Only do this after the initial load completes to avoid interfering with the initial calendar setup.
            if (_firstRenderCompleted)
            {
                await JS.InvokeVoidAsync("CT.ItCr");
            }
        }

        #endregion

        /// <summary>
        /// Opens the search popup through CT.CePp with an id and CSS settings, then hides the
        /// loader. Calendars and tabs are initialised only when LayoutState.Layout is set;
        /// otherwise the popup opens without them.
        /// </summary>
        private async Task DataSearchPopUp()
        {
            await JS.InvokeVoidAsync("ShowLoader");

            // The anonymous object is serialized to JSON for the script call. Its id must match
            // the popup div rendered in BuildRenderTree.
            var jsClass = new
            {
                id = "DataSearchPopUpDv",
                Spd = 0,
                CsAdd = new
                {
                    CsMainDiv = "ModalCT CrBdWe Pg10 BrRs20 Wh95vw Sl:Wh70vw Mm:Wh60vw Sl:Wh40vw HtMx95vh PnRe MnLtAo MnRtAo MnTp65"
                }
            };

            await JS.InvokeVoidAsync("CT.CePp", jsClass);
            await JS.InvokeVoidAsync("HideLoader");
            // Reinitialize calendars in the search popup
            if (LayoutState.Layout != null)
            {
                await LayoutState.Layout.InitCalendar();
                
                // Initialize search popup tabs
                var tabOptions = new Dictionary<string, object>
                {
                    { "Id", "TabSearch" },
                    { "Active", 0 },
                    { "NavAlign", "Top" },
                    { "NavWidthPercent", 28 },
                    { "NavLinkHeightPx", 40 }
                };
                await JS.InvokeVoidAsync("CT.TbCt", tabOptions);
            }
        }

        /// <summary>
        /// Stores the new page and size in the fields first, so later reloads such as LoadDeleted
        /// reuse them. It then repeats the search named by CurrentSearchType. For example, page 3
        /// with size 50 of a "FilterList" result calls SearchFilterWiseData(50, 3). Any other tag
        /// only updates the fields here.
        /// </summary>
        private async Task PaginationPgNo(CsPaging csPaging)
        {
            PgNo = csPaging.PageNumberSelected;
            PgSize = csPaging.PageRecordSize;
            switch (csPaging.CurrentSearchType)
            {
                case "DateList":
                    await SearchDateWiseData(csPaging.PageRecordSize, csPaging.PageNumberSelected);
                    break;
                case "FilterList":
                    await SearchFilterWiseData(csPaging.PageRecordSize, csPaging.PageNumberSelected);
                    break;
            }
        }

        /// <summary>
        /// Restores page 1, size 25, a new empty search model, no filter rows and no selected
        /// field, then reloads through the host. IsDeletedList is left as it is, so a reset while
        /// viewing deleted records reloads the deleted list.
        /// </summary>
        private async Task ResetSearchFromIndex()
        {
            PgNo = 1;
            PgSize = 25;
            // Assigning a new instance gives both EditForms a new Model on the next render, which
            // also drops any earlier FromDate and ToDate.
            csIndexSearch = new CsIndexSearch();
            SearchControls.Clear();
            SelectedFieldName = string.Empty;

            if (_indexHost != null)
            {
                await _indexHost.ResetAndReload(PgNo, PgSize, IsDeletedList);
            }

            StateHasChanged();
        }

        /// <summary>
        /// Does nothing until the host reference exists. Otherwise it switches to the deleted list
        /// and reloads with the current page and size, and the next render also passes the new
        /// IsDeletedList to the host.
        /// </summary>
        private async Task LoadDeleted()
        {
            if (_indexHost == null)
                return;

            IsDeletedList = true;
            await _indexHost.ResetAndReload(PgNo, PgSize, IsDeletedList);
        }

        /// <summary>
        /// Reload target for the upload component's OnBtnInIndex callback. It keeps the current
        /// page, size and deleted-list state and does nothing before the host exists.
        /// </summary>
        private async Task OnBtnInIndexDataProxy()
        {
            if (_indexHost == null)
                return;

            await _indexHost.ResetAndReload(PgNo, PgSize, IsDeletedList);
        }
        #endregion
    }
}
