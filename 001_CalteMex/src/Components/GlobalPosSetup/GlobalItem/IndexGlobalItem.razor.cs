/*
 * Renders a data page for a model type chosen by name from the route. The page has a toolbar, a
 * table host, a search popup with date-wise and field-wise tabs, and an Excel upload popup.
 * OnParametersSetAsync resolves ClassName to a Type by reflection and fills the filter dropdown.
 * The table host is only created on the second render; once it exists, OnAfterRenderAsync loads
 * the first page through it and starts the page's JS helpers. Searches post csIndexSearch to the
 * model's API, deserialize a GenericPagedResult of the model type and pass the paging model down
 * as PagedResult. Page changes come back through PaginationPgNo, which reruns the search that
 * produced the page, and PgNo, PgSize, IsDeletedList, csIndexSearch and SearchControls are shared
 * state that a change of ClassName puts back to defaults.
 */
namespace CalteMex.Components.GlobalPosSetup.GlobalItem
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Http.Json;
    using System.Reflection;
    using System.Text.Json;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.JSInterop;
    using CalteMex.Components.Base;
    using CalteMex.Components.GenericPages;
    using PelmeNia.OtherMethods;
    using PelmeNia.Pagination;

    /// <summary>
    /// ClassName picks the model by its simple type name. The CompId segment must not be blank,
    /// because OnParametersSetAsync throws for a blank one.
    /// </summary>
    [Route("/indexglitem/{ClassName}/{CompId}")]
    public class IndexGlobalItem : BasePage
    {
        private const string ToolbarButtonClass = "CrBdWe CrBrTe BrRs18 PgTpBm3 PgLtRt5 FtSe19 PgTpBm1 BxSwCrGy HrTmSeo94 MnRt3 ToolTipButton PnRe";
        private const string FloatingLabelClass = "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt";
        private const string RangeInputBoxClass = "FxWhFl48 TxBxCnAeCr DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv";

        [Inject]
        private SearchEventService SearchEvents { get; set; }

        [Parameter] public string ClassName { get; set; }
        /// <summary>
        /// Resolved from ClassName by reflection. It decides the result type of both searches, the
        /// fields in the dropdown and the generic argument of the upload component.
        /// </summary>
        public Type ModelType { get; set; }
        public object ModelInstance { get; set; }
        /// <summary>
        /// Typed as object because its shape depends on ModelType. It is null after a class change
        /// until a search fills it, and it goes to the host unchanged as a parameter.
        /// </summary>
        public object PagedResult { get; set; }
        public SearchDataDropDown SelectedField { get; set; }
        public string SelectedFieldName { get; set; }

        /// <summary>
        /// Model of both search forms and the request body of both searches. Each search writes
        /// paging, CompId and IsDeletedList into it before posting, and a class change or reset
        /// replaces it with a new instance.
        /// </summary>
        private CsIndexSearch csIndexSearch = new CsIndexSearch();
        private readonly BuildPagingModelForBlazorHelper _pagingHelper = new();
        /// <summary>
        /// Assigned by the reference capture during render, so it is null until the host has
        /// rendered once. Every method that drives the host checks it first.
        /// </summary>
        private IndexHostGlobalItem _indexHost;
        /// <summary>
        /// Becomes true once the first page load has started. It stops OnAfterRenderAsync from
        /// loading again and gates the CT.ItCr calls in AddSearchInput and RemoveSearchInput.
        /// </summary>
        private bool _firstRenderCompleted = false;
        /// <summary>
        /// False only for the first render, so that render shows the loading text and the host is
        /// created on the next one.
        /// </summary>
        private bool _dataLoaded = false;

        /// <summary>
        /// Current page and page size. PaginationPgNo updates them and every reload through the
        /// host uses them; a class change or ResetSearchFromIndex puts them back to 1 and 25.
        /// </summary>
        private int PgNo = 1;
        private int PgSize = 25;
        /// <summary>
        /// Set by LoadDeleted and sent with every later reload and search. Only a change of
        /// ClassName sets it back to false; ResetSearchFromIndex passes it through as it is.
        /// </summary>
        private bool IsDeletedList = false;

        /// <summary>
        /// Last ClassName seen, so the reset and reflection work in OnParametersSetAsync runs only
        /// when the route's class changes, not on every parameter update.
        /// </summary>
        private string _previousClassName;

        /// <summary>
        /// Fields offered in the filter dropdown. Each item's PropertyName is the option value,
        /// DisplayName is its text, and Value is the type word that RenderSearchInput switches on.
        /// </summary>
        public List<SearchDataDropDown> PropertyList { get; set; } = new List<SearchDataDropDown>();
        /// <summary>
        /// One entry per filter row the user added. Its inputs bind straight to the entry, and
        /// ApplySearchFieldMapping copies the entries into the request at search time.
        /// </summary>
        private List<CsIndexSearch> SearchControls = new List<CsIndexSearch>();

        /// <summary>
        /// Builds the header, toolbar, table area and both popups by hand. Sequence numbers must
        /// stay fixed for each call site, and the helper methods continue this method's numbering.
        /// For example, the toolbar takes 12 to 43, so the next number here is 44, and any new node
        /// needs a number not used elsewhere in the tree.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "DyFx FxDnCn Mm:FxDnRw Wh100p PgLtRt10 Wh100p BrRs15");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "CrWe DyFx FxGw1 Wh100p FtSe18 Mm:Ftse30 FtWt600");
            builder.OpenElement(4, "h1");
            builder.AddAttribute(5, "class", "FxGw1 FtSe20 Mm:FtSe25 Le:FtSe32");
            builder.AddContent(6, TableDisplayName);
            builder.AddContent(7, " Data");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(8, "\r\n\r\n    ");
            builder.OpenElement(9, "div");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "DyFx FxJyCtFxEd Wh100p PgTp10");
            // Writes straight into this builder, so the toolbar buttons become children of the div
            // opened just above.
            RenderToolbarButtons(builder);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(44, "\r\n\r\n");

            builder.OpenElement(45, "div");
            builder.AddAttribute(46, "class", "CrBdWe91 Gp5 Pg8 BrRs20 MnBm10 PgRt5");
            builder.OpenElement(47, "div");
            builder.AddAttribute(48, "class", "FxWhFl100");
            builder.AddAttribute(49, "id", "TableData");
            // False on the first render, so only the loading text appears. OnAfterRenderAsync then
            // sets the flag and asks for a second render, which creates the host.
            if (_dataLoaded)
            {
                builder.OpenComponent<IndexHostGlobalItem>(50);
                builder.AddComponentParameter(51, "ModelType", ModelType);
                builder.AddComponentParameter(52, "ClassName", ClassName);
                // IsDeletedList and PagedResult flow down as parameters, so a new search result
                // reaches the host on the next render of this page.
                builder.AddComponentParameter(53, "IsDeletedList", IsDeletedList);
                builder.AddComponentParameter(54, "PagedResult", PagedResult);
                // The host reports page changes through this callback, and PaginationPgNo reruns
                // the matching search for the new page.
                builder.AddComponentParameter(55, "Pagination", EventCallback.Factory.Create<CsPaging>(this, PaginationPgNo));
                builder.AddComponentParameter(56, "ResetSearchFromIndex", EventCallback.Factory.Create(this, ResetSearchFromIndex));
                // Keying on ClassName makes Blazor dispose the host and build a new one when the
                // class changes, instead of reusing the instance and its state for another model.
                builder.SetKey(ClassName);
                // The capture runs after the host is built, so _indexHost can be used only from
                // OnAfterRenderAsync or from later event handlers, not earlier in the same render.
                builder.AddComponentReferenceCapture(57, value => _indexHost = (IndexHostGlobalItem)value);
                builder.CloseComponent();
            }
            else
            {
                builder.AddMarkupContent(58, "<p>Loading data...</p>");
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(59, "\r\n\r\n");

            // Both popups are in the tree on every render. The page scripts open and close them by
            // element id, DataSearchPopUpDv and ExcelUploadPopUpDv.
            RenderSearchPopUp(builder);
            builder.AddMarkupContent(296, "\r\n\r\n");

            RenderUploadPopUp(builder);
        }

        /// <summary>
        /// Adds the five toolbar buttons. Four use Blazor handlers; the Excel button is plain
        /// markup whose onclick calls a page script directly, so clicking it does not go through
        /// this component.
        /// </summary>
        private void RenderToolbarButtons(RenderTreeBuilder builder)
        {
            builder.OpenElement(12, "button");
            builder.AddAttribute(13, "type", "button");
            builder.AddAttribute(14, "id", "DeletePBtn");
            builder.AddAttribute(15, "class", ToolbarButtonClass);
            // The ot attribute holds a JSON object as text. Any edit must keep the inner quotes
            // escaped so the text stays valid JSON.
            builder.AddAttribute(16, "ot", "{\"Tt\":\"Contains the Data that you have Deleted\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            // Because this page is passed as the receiver, Blazor rerenders the page after
            // LoadDeleted completes.
            builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LoadDeleted));
            builder.AddMarkupContent(18, "<i class=\"CT-DeletePageSolid FtWt500\"></i>");
            builder.CloseElement();
            builder.AddMarkupContent(19, "\r\n\r\n            ");

            builder.OpenElement(20, "button");
            builder.AddAttribute(21, "type", "button");
            builder.AddAttribute(22, "id", "ReportBtn");
            builder.AddAttribute(23, "class", ToolbarButtonClass);
            builder.AddAttribute(24, "ot", "{\"Tt\":\"Report\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            // Report and Create leave the page and carry ClassName, comp.Id and the active module
            // in the URL.
            builder.AddAttribute(25, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
                () => Nav.NavigateTo($"/tablereport/{ClassName}/{comp.Id}?module={LayoutState.ActiveModule}")));
            builder.AddMarkupContent(26, "<i class=\"CT-ReportChart FtWt500\"></i>");
            builder.CloseElement();
            builder.AddMarkupContent(27, "\r\n\r\n            ");

            // Static markup, so this button has no Blazor event. Its inline handler opens the
            // upload popup that RenderUploadPopUp keeps in the tree.
            builder.AddMarkupContent(28, "<button type=\"button\" id=\"ExcelUploadBtn\" class=\"VwOyDp CrBdWe CrBrTe BrRs18 PgTpBm3 PgLtRt5 FtSe19 PgTpBm1 BxSwCrGy HrTmSeo94 MnRt3 ToolTipButton PnRe\" ot='{\"Tt\":\"Upload Excel\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}' onclick=\"ShowExcelUploadPopUpDv();\"><i class=\"CT-ExcelUploadLine FtWt500\"></i></button>\r\n\r\n            ");

            builder.OpenElement(29, "button");
            builder.AddAttribute(30, "type", "button");
            builder.AddAttribute(31, "id", "CreateBtn");
            builder.AddAttribute(32, "class", ToolbarButtonClass);
            builder.AddAttribute(33, "ot", "{\"Tt\":\"Add Data\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            builder.AddAttribute(34, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
                () => Nav.NavigateTo($"/createglitem/{ClassName}/{comp.Id}?module={LayoutState.ActiveModule}")));
            builder.AddMarkupContent(35, "<i class=\"CT-AddFile\"></i>");
            builder.CloseElement();
            builder.AddMarkupContent(36, "\r\n\r\n            ");

            builder.OpenElement(37, "button");
            builder.AddAttribute(38, "type", "button");
            builder.AddAttribute(39, "id", "SerachDataBtn");
            builder.AddAttribute(40, "class", ToolbarButtonClass);
            builder.AddAttribute(41, "ot", "{\"Tt\":\"Search Data\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            // Opens the search popup and sets up its calendar and tabs through JS; see
            // DataSearchPopUp.
            builder.AddAttribute(42, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DataSearchPopUp));
            builder.AddMarkupContent(43, "<i class=\"CT-SearchSolid\"></i>");
            builder.CloseElement();
        }

        /// <summary>
        /// Builds the search popup: a tab strip whose two link divs line up with the content divs
        /// TabSearchCt0 and TabSearchCt1, then the date form, then the field picker with the filter
        /// form. Both forms share csIndexSearch as their model.
        /// </summary>
        private void RenderSearchPopUp(RenderTreeBuilder builder)
        {
            builder.OpenElement(60, "div");
            builder.AddAttribute(61, "id", "DataSearchPopUpDv");
            builder.AddAttribute(62, "class", "ModalCT DyNe");
            // The close icon calls CT.CePpById in the browser only. Both search methods call the
            // same function with the same id after a successful search.
            builder.AddMarkupContent(63, "<div class=\"BrBm2_Cr CrBrTe90Lt DyFx FxJyCtSeBn FxAnIsCr\"><h3 class=\"FtSe25\">Search Data</h3>\r\n        <span class=\"CloseBtn FtSe25 FtWt800 CrurPr PnAe CrBdWe CrBrTe BrRs50p BxSwCrTe HrCrBdTe AnCr HrTmRe360Se1o5\" style=\"right:10px; top:10px; height:30px;width:30px;\" onclick=\"CT.CePpById({ id: 'DataSearchPopUpDv',});\">&times;</span></div>\r\n\r\n    \r\n    ");
            builder.OpenElement(64, "div");
            builder.AddAttribute(65, "class", "BrBm2_Cr CrBrTe90Lt PgTp10 PgBm20 OwAo HtMx70vh");
            builder.AddAttribute(66, "id", "SearchDataDv");
            builder.OpenElement(67, "div");
            builder.AddAttribute(68, "id", "TabSearchCr");
            // The order of these two link divs matches the content divs below, so index 0 is the
            // date tab and index 1 the field tab.
            builder.AddMarkupContent(69, "<div id=\"TabSearchLk\" class=\"BrTp1_Cr BrLt1_Cr BrRt1_Cr CrBrTe\"><div>Date Wise Search</div>\r\n                <div>Fields Wise Search</div></div>\r\n            ");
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
            builder.AddMarkupContent(79, "<h3 class=\"MnTp7 MnBm14 Br2 BrRs4 CrBrWe90Lt TtAnCr Pg5 HrCrTe\"><i class=\"CT-SearchLeftSolid\"></i>\r\n                                Search According to Dates\r\n                            </h3>\r\n                            ");
            builder.OpenElement(80, "div");
            builder.AddAttribute(81, "class", "FxWhFl100 PlFmCt1 MnRt10 HtMn40vh");
            builder.OpenElement(82, "div");
            builder.AddAttribute(83, "class", "Wh100p Pg14");
            builder.OpenComponent<EditForm>(84);
            builder.AddComponentParameter(85, "Model", csIndexSearch);
            // OnValidSubmit fires only when the validators pass. It always asks for page 1 with
            // the stored PgSize, whatever page the table was on.
            builder.AddComponentParameter(86, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => SearchDateWiseData(PgSize, 1)));
            builder.AddComponentParameter(87, "id", "DateSearchID");
            // The EditContext argument is ignored; the fragment just runs RenderDateSearchFields
            // inside the form.
            RenderFragment<EditContext> dateSearchContent = context => RenderDateSearchFields;
            builder.AddAttribute(88, "ChildContent", dateSearchContent);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(132, "\r\n\r\n                ");

            // Fields wise search tab
            builder.OpenElement(133, "div");
            builder.AddAttribute(134, "id", "TabSearchCt1");
            builder.AddAttribute(135, "class", "Br1 CrBrTe BrRs5");
            builder.OpenElement(136, "div");
            builder.AddAttribute(137, "class", "Pg10");
            builder.OpenElement(138, "div");
            builder.AddAttribute(139, "class", "PgLt10 HtMn50vh DyFx FxDnCn");
            builder.AddMarkupContent(140, "<h3 class=\"MnTp7 MnBm14 Br2 BrRs4 CrBrWe90Lt TtAnCr Pg5 HrCrTe\"><i class=\"CT-SearchLeftSolid\"></i>\r\n                                Search According to Multiple Fields\r\n                            </h3>\r\n\r\n                            ");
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
            // Two-way binding on the dropdown. The value attribute shows SelectedFieldName,
            // onchange writes the chosen option back, and SetUpdatesAttributeName keeps the DOM
            // value in step after the change.
            builder.AddAttribute(158, "value", BindConverter.FormatValue(SelectedFieldName));
            builder.AddAttribute(159, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => SelectedFieldName = value, SelectedFieldName));
            builder.SetUpdatesAttributeName("value");
            builder.OpenElement(160, "option");
            // This first option has an empty value, so choosing it leaves SelectedFieldName blank
            // and AddSearchInput does nothing.
            builder.AddAttribute(161, "value");
            builder.AddContent(162, "Select Field");
            builder.CloseElement();
            // When PropertyList is null or empty, the dropdown offers only the placeholder option.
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
            builder.AddMarkupContent(166, "\r\n                                                        ");
            builder.OpenElement(167, "div");
            builder.AddAttribute(168, "class", "DyFx FxJyCtCr FxAnIsCr Ht100p Wh70p MnLt5");
            builder.OpenElement(169, "button");
            builder.AddAttribute(170, "class", "Bn Pg5 Br2 CrBrGn CrBdGn80Lt CrBk");
            builder.AddAttribute(171, "type", "button");
            // Add only changes SearchControls; the new row appears when the page rerenders after
            // the click.
            builder.AddAttribute(172, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddSearchInput));
            builder.AddContent(173, "Add");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(174, "\r\n                                    ");
            builder.OpenElement(175, "div");
            builder.AddAttribute(176, "style", "height:35vh;");
            builder.OpenComponent<EditForm>(177);
            builder.AddComponentParameter(178, "Model", csIndexSearch);
            // Uses the same form model as the date form and submits the filter rows held in
            // SearchControls, always for page 1.
            builder.AddComponentParameter(179, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => SearchFilterWiseData(PgSize, 1)));
            builder.AddComponentParameter(180, "id", "FilterSearchID");
            RenderFragment<EditContext> filterSearchContent = context => RenderFilterSearchFields;
            builder.AddAttribute(181, "ChildContent", filterSearchContent);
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
        }

        /// <summary>
        /// Builds the two date inputs and the submit button of the date form. The inputs are
        /// readonly and bound to csIndexSearch.FromDate and ToDate. SearchDateWiseData still reads
        /// their text back through JS and overwrites both bindings before posting.
        /// </summary>
        private void RenderDateSearchFields(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(89);
            builder.CloseComponent();
            builder.AddMarkupContent(90, "\r\n                                        ");
            builder.OpenComponent<ValidationSummary>(91);
            builder.CloseComponent();
            builder.AddMarkupContent(92, "\r\n\r\n                                        ");
            builder.OpenElement(93, "div");
            builder.AddAttribute(94, "class", "DyFx FxWp FxDnRw Wh100p");

            builder.OpenElement(95, "div");
            builder.AddAttribute(96, "class", "FxWhFl50 Pg5 MnTp7 DyFx FxDnCn");
            builder.OpenElement(97, "div");
            builder.AddAttribute(98, "class", "DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv");
            builder.OpenElement(99, "input");
            builder.AddAttribute(100, "class", "TxBxCnAe Br0 ReFs FtSe14");
            builder.AddAttribute(101, "placeholder", "From Date");
            builder.AddAttribute(102, "autocomplete", "off");
            builder.AddAttribute(103, "id", "ShFromDate");
            builder.AddAttribute(104, "readonly");
            // The data-val attributes are plain markup for client scripts. Blazor validation runs
            // only through DataAnnotationsValidator on the model.
            builder.AddAttribute(105, "data-val", "true");
            builder.AddAttribute(106, "data-val-required", "The Date is required.");
            builder.AddAttribute(107, "value", BindConverter.FormatValue(csIndexSearch.FromDate));
            builder.AddAttribute(108, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime? value) => csIndexSearch.FromDate = value, csIndexSearch.FromDate));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.AddMarkupContent(109, "\r\n\r\n                                                    ");
            // Empty is a page script called inline. It changes the input in the browser only, and
            // SearchDateWiseData sees the result when it next reads the value by id.
            builder.AddMarkupContent(110, "<div class=\"PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr\" onclick=\"Empty('ShFromDate')\"><i class=\"CT-DeletePageSolid\"></i></div>\r\n\r\n                                                    ");
            builder.AddMarkupContent(111, "<label class=\"PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe10 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt\">From Date<span class=\"CrRd\"> *</span></label>");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(112, "\r\n\r\n                                            ");

            builder.OpenElement(113, "div");
            builder.AddAttribute(114, "class", "FxWhFl50 Pg5 MnTp7 DyFx FxDnCn");
            builder.OpenElement(115, "div");
            builder.AddAttribute(116, "class", "DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv");
            builder.OpenElement(117, "input");
            builder.AddAttribute(118, "class", "TxBxCnAe Br0 ReFs FtSe14");
            builder.AddAttribute(119, "placeholder", "To Date");
            builder.AddAttribute(120, "autocomplete", "off");
            builder.AddAttribute(121, "id", "ShToDate");
            builder.AddAttribute(122, "readonly");
            builder.AddAttribute(123, "data-val", "true");
            builder.AddAttribute(124, "data-val-required", "The Date is required.");
            builder.AddAttribute(125, "value", BindConverter.FormatValue(csIndexSearch.ToDate));
            builder.AddAttribute(126, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime? value) => csIndexSearch.ToDate = value, csIndexSearch.ToDate));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.AddMarkupContent(127, "\r\n\r\n                                                    ");
            builder.AddMarkupContent(128, "<div class=\"PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr\" onclick=\"Empty('ShToDate')\"><i class=\"CT-DeletePageSolid\"></i></div>\r\n\r\n                                                    ");
            builder.AddMarkupContent(129, "<label class=\"PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe10 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt\">To Date<span class=\"CrRd\"> *</span></label>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(130, "\r\n\r\n                                        ");
            builder.AddMarkupContent(131, "<div class=\"DyFx FxDnRw FxJyCtCr Wh100p\"><div><button type=\"submit\" class=\"Bn Pg5 Pg5 Br2 CrBrBe CrBdBe80Lt CrBe30Lt HrTmSeo94\">Search</button></div></div>");
        }

        /// <summary>
        /// Renders one row per SearchControls entry, each with its type-specific inputs and a
        /// delete icon, or a hint when the list is empty. Rows in the loop reuse the same sequence
        /// numbers, which Blazor accepts because each pass is the same source position.
        /// </summary>
        private void RenderFilterSearchFields(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(182);
            builder.CloseComponent();
            builder.AddMarkupContent(183, "\r\n                                            ");
            builder.OpenComponent<ValidationSummary>(184);
            builder.CloseComponent();
            builder.AddMarkupContent(185, "\r\n                                            ");
            builder.OpenElement(186, "input");
            builder.AddAttribute(187, "type", "hidden");
            builder.AddAttribute(188, "name", "CompId");
            // The same comp.Id is also written into csIndexSearch.CompId before each search.
            builder.AddAttribute(189, "value", comp.Id);
            builder.CloseElement();
            builder.AddMarkupContent(190, "\r\n                                            ");
            builder.OpenElement(191, "div");
            builder.AddAttribute(192, "class", "PgLtRt10 PgTpBm5 CrBrTe Br2 BrRs5");
            builder.AddAttribute(193, "id", "SearchInputDiv");
            builder.AddAttribute(194, "style", "overflow:auto;height:25vh;");
            // Shown until the first row is added, and again once every row has been removed.
            if (SearchControls == null || !SearchControls.Any())
            {
                builder.AddMarkupContent(195, "<h3 class=\"TtAnCr\">\r\n                                                        Please select a field from above DropDown and Click on Add Button!\r\n                                                    </h3>");
            }
            else
            {
                foreach (var glitem in SearchControls)
                {
                    builder.OpenElement(196, "div");
                    builder.AddAttribute(197, "class", "DyFx MnTp10 MnBm10 Pg5");
                    builder.OpenElement(198, "div");
                    builder.AddAttribute(199, "class", "FxGw1");
                    RenderSearchInput(builder, glitem);
                    builder.CloseElement();
                    builder.AddMarkupContent(289, "\r\n\r\n                                                            ");
                    builder.OpenElement(290, "div");
                    builder.AddAttribute(291, "class", "PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr");
                    // The lambda captures this row's object, so the icon removes exactly that
                    // entry even after other rows are added or removed.
                    builder.AddAttribute(292, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveSearchInput(glitem)));
                    builder.AddMarkupContent(293, "<i class=\"CT-DeletePageSolid CrurPr\"></i>");
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }
            builder.CloseElement();
            builder.AddMarkupContent(294, "\r\n                                            ");
            builder.AddMarkupContent(295, "<div class=\"DyFx FxDnRw FxJyCtCr Wh100p MnTp10\"><div><button type=\"submit\" class=\"Bn Pg5 Br2 CrBrBe CrBdBe80Lt CrBe30Lt HrTmSeo94\">Search</button></div></div>");
        }

        /// <summary>
        /// Chooses the input by the row's Type word: 'string' gets one text box and 'int' a
        /// start/end pair bound to decimal? values. 'bool' gets a checkbox and 'DateTime' a from/to
        /// pair wired to a range calendar. Any other Type renders no input, so its row shows only
        /// the delete icon. Each input binds straight to the row object, so edits reach
        /// SearchControls before any submit.
        /// </summary>
        private void RenderSearchInput(RenderTreeBuilder builder, CsIndexSearch glitem)
        {
            if (glitem.Type == "string")
            {
                builder.OpenElement(200, "div");
                builder.AddAttribute(201, "class", "DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv");
                builder.OpenElement(202, "input");
                builder.AddAttribute(203, "class", "TxBxCnAe FtSe12 Br0 ReFs");
                builder.AddAttribute(204, "type", "text");
                builder.AddAttribute(205, "placeholder", glitem.Name);
                builder.AddAttribute(206, "value", BindConverter.FormatValue(glitem.TextSearch));
                builder.AddAttribute(207, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => glitem.TextSearch = value, glitem.TextSearch));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
                builder.AddMarkupContent(208, "\r\n                                                                        ");
                builder.OpenElement(209, "label");
                builder.AddAttribute(210, "class", FloatingLabelClass);
                builder.AddContent(211, glitem.Name);
                builder.CloseElement();
                builder.CloseElement();
            }
            else if (glitem.Type == "int")
            {
                builder.OpenElement(212, "div");
                builder.AddAttribute(213, "class", "DyFx Gp25 FxWp");

                builder.OpenElement(214, "div");
                builder.AddAttribute(215, "class", RangeInputBoxClass);
                builder.OpenElement(216, "input");
                builder.AddAttribute(217, "class", "TxBxCnAe FtSe12 Br0 ReFs");
                builder.AddAttribute(218, "type", "text");
                builder.AddAttribute(219, "placeholder", "Start " + glitem.Name);
                builder.AddAttribute(220, "value", BindConverter.FormatValue(glitem.IntSearchFrom));
                // Bound as decimal?, so decimal text is accepted even though the row's type word
                // is 'int'.
                builder.AddAttribute(221, "onchange", EventCallback.Factory.CreateBinder(this, (decimal? value) => glitem.IntSearchFrom = value, glitem.IntSearchFrom));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
                builder.AddMarkupContent(222, "\r\n\r\n                                                                            ");
                builder.OpenElement(223, "label");
                builder.AddAttribute(224, "class", FloatingLabelClass);
                builder.AddContent(225, "Start ");
                builder.AddContent(226, glitem.Name);
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(227, "\r\n                                                                        ");

                builder.OpenElement(228, "div");
                builder.AddAttribute(229, "class", RangeInputBoxClass);
                builder.OpenElement(230, "input");
                builder.AddAttribute(231, "class", "TxBxCnAe FtSe12 Br0 ReFs");
                builder.AddAttribute(232, "type", "text");
                builder.AddAttribute(233, "placeholder", "End " + glitem.Name);
                builder.AddAttribute(234, "value", BindConverter.FormatValue(glitem.IntSearchTo));
                builder.AddAttribute(235, "onchange", EventCallback.Factory.CreateBinder(this, (decimal? value) => glitem.IntSearchTo = value, glitem.IntSearchTo));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
                builder.AddMarkupContent(236, "\r\n\r\n                                                                            ");
                builder.OpenElement(237, "label");
                builder.AddAttribute(238, "class", FloatingLabelClass);
                builder.AddContent(239, "End ");
                builder.AddContent(240, glitem.Name);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            else if (glitem.Type == "bool")
            {
                builder.OpenElement(241, "div");
                builder.AddAttribute(242, "class", "DyFx Br1 CrBrTe BrRs4 PgTpBm7 PgLt12");
                builder.OpenElement(243, "input");
                builder.AddAttribute(244, "class", "Pg15");
                builder.AddAttribute(245, "type", "checkbox");
                builder.AddAttribute(246, "value", "true");
                // The checked state shows BoolSearch, and the binder writes true or false on each
                // change. Once clicked, the row therefore sends a definite value rather than the
                // starting one.
                builder.AddAttribute(247, "checked", BindConverter.FormatValue(glitem.BoolSearch));
                builder.AddAttribute(248, "onchange", EventCallback.Factory.CreateBinder(this, (bool? value) => glitem.BoolSearch = value, glitem.BoolSearch));
                builder.SetUpdatesAttributeName("checked");
                builder.CloseElement();
                builder.AddMarkupContent(249, "\r\n                                                                        ");
                builder.OpenElement(250, "label");
                builder.AddAttribute(251, "class", "FxGw1");
                builder.AddContent(252, glitem.Name);
                builder.CloseElement();
                builder.CloseElement();
            }
            else if (glitem.Type == "DateTime")
            {
                builder.OpenElement(253, "div");
                builder.AddAttribute(254, "class", "DyFx Gp25 FxWp AttributeBasedCalendar");
                // The ot JSON names the two input ids below. Both are built from glitem.Name in
                // the same way, so the JSON and the ids must change together.
                builder.AddAttribute(255, "ot", "{\"rangeInput\" : { \"startDateInput\": \"IDfrom_" + glitem.Name + "\", \"endDateInput\": \"IDto_" + glitem.Name + "\" }, \"CsNextIcon\" : \"CT-ArrowRightCircleSolid\", \"CsPrevIcon\" : \"CT-ArrowLeftCircleSolid\", \"Width\" : { \"Mobile\": \"70vw\", \"Tablet\": \"250px\", \"Desktop\": \"300px\" }, \"FixedCalendar\" : { \"ScrollDivId\": \"RenderBody\" } } ");

                builder.OpenElement(256, "div");
                builder.AddAttribute(257, "class", RangeInputBoxClass);
                builder.OpenElement(258, "input");
                builder.AddAttribute(259, "id", "IDfrom_" + glitem.Name);
                builder.AddAttribute(260, "class", "TxBxCnAe FtSe12 BrNe ReFs StartInputCalendar PnRe");
                builder.AddAttribute(261, "type", "text");
                builder.AddAttribute(262, "autocomplete", "off");
                // Because the input is readonly, typed text cannot reach the binding; only a
                // change event on the input updates DateSearchFrom.
                builder.AddAttribute(263, "readonly", "readonly");
                builder.AddAttribute(264, "placeholder", glitem.Name + " From");
                builder.AddAttribute(265, "value", BindConverter.FormatValue(glitem.DateSearchFrom));
                builder.AddAttribute(266, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime? value) => glitem.DateSearchFrom = value, glitem.DateSearchFrom));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
                builder.AddMarkupContent(267, "\r\n                                                                            ");
                builder.OpenElement(268, "label");
                builder.AddAttribute(269, "class", FloatingLabelClass);
                builder.AddContent(270, glitem.Name);
                builder.AddContent(271, " From");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(272, "\r\n                                                                        ");

                builder.OpenElement(273, "div");
                builder.AddAttribute(274, "class", RangeInputBoxClass);
                builder.OpenElement(275, "input");
                builder.AddAttribute(276, "id", "IDto_" + glitem.Name);
                builder.AddAttribute(277, "class", "TxBxCnAe FtSe12 BrNe ReFs EndInputCalendar");
                builder.AddAttribute(278, "type", "text");
                builder.AddAttribute(279, "autocomplete", "off");
                builder.AddAttribute(280, "readonly", "readonly");
                builder.AddAttribute(281, "placeholder", glitem.Name + " To");
                builder.AddAttribute(282, "value", BindConverter.FormatValue(glitem.DateSearchTo));
                builder.AddAttribute(283, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime? value) => glitem.DateSearchTo = value, glitem.DateSearchTo));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
                builder.AddMarkupContent(284, "\r\n                                                                            ");
                builder.OpenElement(285, "label");
                builder.AddAttribute(286, "class", FloatingLabelClass);
                builder.AddContent(287, glitem.Name);
                builder.AddContent(288, " To");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Builds the upload popup around an UploadCsv component made for the current model type
        /// through DynamicComponent. The child gets an OnBtnInIndex callback that reloads the table
        /// with the current page, size and deleted flag.
        /// </summary>
        private void RenderUploadPopUp(RenderTreeBuilder builder)
        {
            builder.OpenElement(297, "div");
            builder.AddAttribute(298, "id", "ExcelUploadPopUpDv");
            builder.AddAttribute(299, "class", "ModalCT DyNe");
            builder.AddMarkupContent(300, "<div class=\"BrBm2 CrBrTe90Lt DyFx FxJyCtSeBn FxAnIsCr\"><h3 class=\"FtSe25\">Upload Excel</h3>\r\n        <span class=\"CloseBtn FtSe25 FtWt800 CrurPr PnAe CrBdWe CrBrTe BrRs50p BxSwCrTe HrCrBdTe AnCr HrTmRe360Se1o5\" style=\"right:10px; top:10px; height:30px;width:30px;\" onclick=\"CT.CePpById({ id: 'ExcelUploadPopUpDv',});\">&times;</span></div>\r\n\r\n    \r\n    ");
            builder.OpenElement(301, "div");
            builder.AddAttribute(302, "class", "BrBm2 CrBrTe90Lt PgTp10 PgBm20 OwAo HtMx70vh");
            builder.AddAttribute(303, "id", "UploadCsvView");
            builder.OpenComponent<DynamicComponent>(304);
            // UploadCsvComponentType is worked out from ModelType on every render, so a class
            // change swaps in an UploadCsv of the new model.
            builder.AddComponentParameter(305, "Type", UploadCsvComponentType);
            builder.AddComponentParameter(306, "Parameters", new Dictionary<string, object>
            {
                ["OnBtnInIndex"] = EventCallback.Factory.Create(this, OnBtnInIndexDataProxy)
            });
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(307, "\r\n\r\n    \r\n    ");
            builder.AddMarkupContent(308, "<div class=\"DyFx AnCr PgTp20 PgBm20\"><h3>Thank You!</h3></div>");
            builder.CloseElement();
        }

        /// <summary>
        /// Runs a two-step start. The first render only sets _dataLoaded and asks for a rerender.
        /// The next render that has created the host triggers the one-time load through it, then
        /// CT.ItCr, CT.ItTlTp and InitTable in that order.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                _dataLoaded = true;
                StateHasChanged();
                // After the first render there is no host yet, so _indexHost is still null and the
                // load must wait for the next pass.
                return;
            }

            // Runs once, on the first render that finds the host; later renders keep the page or
            // search result shown.
            if (_dataLoaded && _indexHost != null && !_firstRenderCompleted)
            {
                // Set before the awaits so a render during the load does not start it again, and
                // AddSearchInput and RemoveSearchInput only call CT.ItCr once the page's JS has
                // been set up.
                _firstRenderCompleted = true;

                // The host does the fetch with the stored page, size and deleted flag. This page's
                // PagedResult stays null until a search fills it.
                await _indexHost.LoadIndexData(PgNo, PgSize, IsDeletedList);

                await JS.InvokeVoidAsync("CT.ItCr");
                await JS.InvokeVoidAsync("CT.ItTlTp");
                await JS.InvokeVoidAsync("InitTable");
            }
        }


        /// <summary>
        /// Runs before each render caused by new parameters. The body has no await, so it finishes
        /// before the first render and ModelType and PropertyList are ready when BuildRenderTree
        /// first runs. It throws on a blank CompId or an unknown ClassName.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            InitializeModelMetadata(ClassName);

            base.OnParametersSet();

            // Checked after InitializeModelMetadata and the base call, so those still run for a
            // route that then fails here.
            if (string.IsNullOrWhiteSpace(CompId))
                throw new InvalidOperationException("CompId is required in route.");

            if (_previousClassName != ClassName)
            {
                _previousClassName = ClassName;
                // Rows, paging and search of the model shown before do not fit the new one.
                PagedResult = null;
                IsDeletedList = false;
                PgNo = 1;
                PgSize = 25;
                csIndexSearch = new CsIndexSearch();
                SearchControls.Clear();
                SelectedFieldName = string.Empty;

                RefreshModelMetadata(ClassName);

                // Scans every loaded assembly and takes the first type whose simple name equals
                // ClassName, ignoring namespace. If two types share the name, assembly order
                // decides which one is used.
                ModelType = AppDomain.CurrentDomain
                    .GetAssemblies()
                    .SelectMany(a => a.GetTypes())
                    .FirstOrDefault(t => t.Name == ClassName);

                if (ModelType == null)
                    throw new Exception($"Model '{ClassName}' not found.");

                // Activator.CreateInstance needs a public parameterless constructor and throws
                // without one. LoadPropertyList and ApplySearchFieldMapping depend on the same
                // rule.
                ModelInstance = Activator.CreateInstance(ModelType);

                // Uses the ModelType just resolved to refill the dropdown for the new class.
                LoadPropertyList();
            }
        }

        /// <summary>
        /// Posts a date-range search to the model's DateSearch endpoint and replaces PagedResult
        /// with the page it returns. PgSize here is the parameter and hides the field, so only
        /// PaginationPgNo changes the stored page size. On success it hides the loader, rerenders,
        /// reruns the table scripts and closes the popup. On a failed status it shows the error
        /// popup and leaves PagedResult as it was.
        /// </summary>
        public async Task SearchDateWiseData(int PgSize, int PgSelected)
        {
            await JS.InvokeVoidAsync("ShowLoader");

            // Reads the readonly inputs by id on every call, so paging through a date result uses
            // whatever the boxes hold at that moment.
            string fromDateStr = await JS.InvokeAsync<string>("GetInputValueById", "ShFromDate");
            string toDateStr = await JS.InvokeAsync<string>("GetInputValueById", "ShToDate");

            // Text that DateTime.TryParse rejects, including an empty box, becomes null, so a
            // cleared box clears that side of the range.
            if (DateTime.TryParse(fromDateStr, out DateTime fromDate)) csIndexSearch.FromDate = fromDate;
            else csIndexSearch.FromDate = null;

            if (DateTime.TryParse(toDateStr, out DateTime toDate)) csIndexSearch.ToDate = toDate;
            else csIndexSearch.ToDate = null;

            csIndexSearch.CompId = comp.Id;
            csIndexSearch.PageSize = PgSize;
            csIndexSearch.PageSelectedNum = PgSelected;
            csIndexSearch.IsDeletedList = IsDeletedList;

            var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            var response = await client.PostAsJsonAsync($"{ClassName}/DateSearch", csIndexSearch);

            if (response.IsSuccessStatusCode)
            {
                var jsonStream = await response.Content.ReadAsStreamAsync();

                // The result is deserialized into GenericPagedResult of the runtime model type,
                // built with MakeGenericType because the type is known only from the route.
                // Property names match case-insensitively.
                var genericResultType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);

                var resultObj = await JsonSerializer.DeserializeAsync(
                    jsonStream,
                    genericResultType,
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                // PaginationPgNo switches on this same 'DateList' string to send page changes back
                // here. (PgSize, PgSelected) is passed as a tuple, for example (25, 1) for a fresh
                // search.
                PagedResult = await _pagingHelper.BuildPagingModelForBlazor(
                    resultObj,
                    (PgSize, PgSelected),
                    comp.Id,
                    "DateList",
                    ModelType
                );

                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();
                await JS.InvokeVoidAsync("CT.ItTlTp");
                await JS.InvokeVoidAsync("InitTable");

                // The popup closes only after a successful search; after an error it stays open
                // with the user's input.
                await JS.InvokeVoidAsync("CT.CePpById", new { id = "DataSearchPopUpDv" });
            }
            else
            {
                await JS.InvokeVoidAsync("PopUpError");
            }

            StateHasChanged();
        }

        /// <summary>
        /// Adds a filter row for the field chosen in the dropdown, storing its DisplayName as Name
        /// and its Value as Type. A blank choice or a name not in PropertyList adds nothing.
        /// Choosing the same field twice adds a second row.
        /// </summary>
        private async void AddSearchInput()
        {
            if (string.IsNullOrWhiteSpace(SelectedFieldName))
                return;

            var selectedProperty = PropertyList.FirstOrDefault(x => x.PropertyName == SelectedFieldName);
            if (selectedProperty == null)
                return;

            SearchControls.Add(new CsIndexSearch
            {
                Name = selectedProperty.DisplayName,
                Type = selectedProperty.Value
            });

            // Before the first load, CT.ItCr is left to OnAfterRenderAsync. After it, the row is
            // rendered first and the task yields so the queued render can run before CT.ItCr goes
            // over the new inputs.
            if (_firstRenderCompleted)
            {
                StateHasChanged();
                await Task.Yield();
                await JS.InvokeVoidAsync("CT.ItCr");
            }
        }
  
        /// <summary>
        /// Fills PropertyList by calling GetPropertyDisplayName on a GetClassMember helper closed
        /// over ModelType, passing a new model instance. Reflection is needed because the type is
        /// known only at run time.
        /// </summary>
        private void LoadPropertyList()
        {
            if (ModelType == null)
                return;

            var modelInstance = Activator.CreateInstance(ModelType);

            var genericHelperType = typeof(GetClassMember<>)
                .MakeGenericType(ModelType);

            var helperInstance = Activator.CreateInstance(genericHelperType);

            var getDisplayMethod = genericHelperType
                .GetMethod("GetPropertyDisplayName");

            var result = getDisplayMethod.Invoke(helperInstance, new object[] { modelInstance });

            // If the helper returns anything other than a List<SearchDataDropDown>, the list is
            // empty and the dropdown shows only its placeholder.
            PropertyList = result as List<SearchDataDropDown>
                           ?? new List<SearchDataDropDown>();
        }

        /// <summary>
        /// Copies SearchControls into the list sent with a filter search. Each row's Name, a
        /// display name set by AddSearchInput, is looked up in the dictionary that GetClassMember's
        /// GetPropertyName returns and replaced by the mapped value. A name with no entry is sent
        /// unchanged. With no ModelType, or no dictionary from the helper, the list is empty and
        /// the search carries no filters.
        /// </summary>
        private List<CsIndexSearch> ApplySearchFieldMapping()
        {
            if (ModelType == null)
                return new();

            var modelInstance = Activator.CreateInstance(ModelType);

            var genericHelperType = typeof(GetClassMember<>)
                .MakeGenericType(ModelType);

            var helperInstance = Activator.CreateInstance(genericHelperType);

            var getPropertyMethod = genericHelperType
                .GetMethod("GetPropertyName");

            var result = getPropertyMethod.Invoke(helperInstance, new object[] { modelInstance });
            if (result is not Dictionary<string, string> fields)
                return new();

            // A new object per row leaves the rows bound to the inputs untouched by the mapping.
            var mappedList = SearchControls.Select(x => new CsIndexSearch
            {
                Name = fields.ContainsKey(x.Name) ? fields[x.Name] : x.Name,
                Type = x.Type,
                TextSearch = x.TextSearch,
                IntSearchTo = x.IntSearchTo,
                IntSearchFrom = x.IntSearchFrom,
                BoolSearch = x.BoolSearch,
                DateSearchFrom = null, 
                DateSearchTo = null,
                TempDateFrom = Convert.ToString(x.DateSearchFrom), 
                TempDateTo = Convert.ToString(x.DateSearchTo)
            }).ToList();

            foreach (var item in mappedList)
            {
                if (!string.IsNullOrWhiteSpace(item.TempDateFrom) &&
                    DateTime.TryParse(item.TempDateFrom, out DateTime fromDate))
                {
                    item.DateSearchFrom = fromDate;
                }

                if (!string.IsNullOrWhiteSpace(item.TempDateTo) &&
                    DateTime.TryParse(item.TempDateTo, out DateTime toDate))
                {
                    item.DateSearchTo = toDate;
                }

                // The text copies are cleared so that only DateSearchFrom and DateSearchTo carry
                // dates in the request.
                item.TempDateFrom = null;
                item.TempDateTo = null;
            }

            return mappedList;
        }

        /// <summary>
        /// Same flow as SearchDateWiseData, but it posts the mapped filter rows to the FilterSearch
        /// endpoint and tags the result 'FilterList'. FromDate and ToDate are not touched here, so
        /// any set by an earlier date search go along in the body.
        /// </summary>
        public async Task SearchFilterWiseData(int PgSize, int PgSelected)
        {
            await JS.InvokeVoidAsync("ShowLoader");

            // Rebuilt from SearchControls on every call, so a page change applies the rows as they
            // stand at that moment, including edits made after the first search.
            csIndexSearch.IndexSearchList = ApplySearchFieldMapping();
            csIndexSearch.CompId = comp.Id;
            csIndexSearch.PageSize = PgSize;
            csIndexSearch.PageSelectedNum = PgSelected;
            csIndexSearch.IsDeletedList = IsDeletedList;

            var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            var response = await client.PostAsJsonAsync($"{ClassName}/FilterSearch", csIndexSearch);

            if (response.IsSuccessStatusCode)
            {
                var jsonStream = await response.Content.ReadAsStreamAsync();

                var genericResultType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);

                var resultObj = await JsonSerializer.DeserializeAsync(
                    jsonStream,
                    genericResultType,
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                PagedResult = await _pagingHelper.BuildPagingModelForBlazor(
                    resultObj,
                    (PgSize, PgSelected),
                    comp.Id,
                    "FilterList",
                    ModelType
                );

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

        /// <summary>
        /// Removes the clicked row by reference. The click callback has this page as its receiver,
        /// so the list change is rerendered.
        /// </summary>
        private async void RemoveSearchInput(CsIndexSearch glitem)
        {
            SearchControls.Remove(glitem);

            // CT.ItCr runs again after the list changes, but only once the first load has
            // happened.
            if (_firstRenderCompleted)
            {
                await JS.InvokeVoidAsync("CT.ItCr");
            }
        }

        /// <summary>
        /// Shows the loader, opens the search popup through CT.CePp with mode 0 and the given CSS
        /// class, then hides the loader. When the layout is available it also sets up the calendars
        /// and the tab control; without a layout the popup opens with neither set up.
        /// </summary>
        private async Task DataSearchPopUp()
        {
            await JS.InvokeVoidAsync("ShowLoader");
            var cepp = new
            {
                id = "DataSearchPopUpDv",
                mode = 0,
                options = new
                {
                    cssClass = "ModalCT CrBdWe Pg10 BrRs20 Wh95vw Sl:Wh70vw Mm:Wh60vw Sl:Wh40vw HtMx95vh PnRe MnLtAo MnRtAo MnTp65"
                }
            };
            await JS.InvokeVoidAsync("CT.CePp", cepp);
            await JS.InvokeVoidAsync("HideLoader");

            if (this.LayoutState.Layout != null) {
                await this.LayoutState.Layout.InitCalendar();
                // The Id 'TabSearch' is the prefix shared by the TabSearchLk and TabSearchCt
                // elements in RenderSearchPopUp, and Active 0 opens the date tab.
                var tbCt = new Dictionary<string, object> {
                    { "Id", "TabSearch" },
                    { "Active", 0 },
                    { "NavAlign", "Top" },
                    { "NavWidthPercent", 28 },
                    { "NavLinkHeightPx", 40 }
                };
                await JS.InvokeVoidAsync("CT.TbCt", tbCt);
            }
        }

        /// <summary>
        /// Stores the new page number and size in the fields so later reloads through the host use
        /// them, then reruns the search named by CurrentSearchType. For example, page 3 of size 50
        /// for 'FilterList' sets PgNo 3 and PgSize 50 and posts a filter search for page 3.
        /// </summary>
        private async Task PaginationPgNo(CsPaging csPaging)
        {
            PgNo = csPaging.PageNumberSelected;
            PgSize = csPaging.PageRecordSize;

            // Any CurrentSearchType other than these two strings only updates the fields here.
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

        /// <summary>
        /// The host calls this to drop the search. Paging goes back to page 1 of 25, the shared
        /// search model is replaced, the filter rows are cleared, and the host reloads its
        /// unfiltered list.
        /// </summary>
        private async Task ResetSearchFromIndex()
        {
            PgNo = 1;
            PgSize = 25;
            csIndexSearch = new();
            SearchControls.Clear();
            SelectedFieldName = string.Empty;

            // IsDeletedList passes through unchanged, so a deleted-items view stays deleted after
            // a reset.
            if (_indexHost != null)
                await _indexHost.ResetAndReload(PgNo, PgSize, IsDeletedList);

            StateHasChanged();
        }

        /// <summary>
        /// Switches to the deleted list; it does nothing before the host exists.
        /// </summary>
        private async Task LoadDeleted()
        {
            if (_indexHost == null)
                return;

            // The current page and size are kept, so page 3 stays page 3 in the deleted list. The
            // flag then stays set for later searches and reloads.
            IsDeletedList = true;
            await _indexHost.ResetAndReload(PgNo, PgSize, true);
        }

        /// <summary>
        /// Handed to the upload component; when the component reports back, the table reloads with
        /// the current page, size and deleted flag.
        /// </summary>
        private async Task OnBtnInIndexDataProxy()
        {
            if (_indexHost == null)
                return;

            await _indexHost.ResetAndReload(PgNo, PgSize, IsDeletedList);
        }

        /// <summary>
        /// Closes UploadCsv over the current model type, and is null while no model type is set.
        /// </summary>
        private Type UploadCsvComponentType =>
            ModelType != null
                ? typeof(UploadCsv<>).MakeGenericType(ModelType)
                : null;

    }
}
