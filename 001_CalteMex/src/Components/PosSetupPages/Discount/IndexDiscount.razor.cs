/*
 * Renders a list page for the model type named in the route, with a toolbar, a child
 * IndexHostDiscount grid, a two-tab search popup and a CSV upload popup. When parameters are set,
 * the component resolves ModelType from ClassName by reflection. On the first render it sets
 * _dataLoaded so that a later render creates the grid, and the captured grid reference then drives
 * the initial load in OnAfterRenderAsync. Date-wise and field-wise searches both fill the shared
 * csIndexSearch, post it to ClassName/DateSearch or ClassName/FilterSearch, deserialize the reply
 * into GenericPagedResult of ModelType and hand the built PagedResult to the grid. Paging from the
 * grid comes back through PaginationPgNo, which re-runs the search its tag names, while reset,
 * upload and same-route navigation reload the grid through _indexHost.
 */
using CalteMex.Components.Base;
using CalteMex.Components.GenericPages;
using PelmeNia.OtherMethods;
using PelmeNia.Pagination;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.JSInterop;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.AspNetCore.Components.Routing;

namespace CalteMex.Components.PosSetupPages.Discount
{
    /// <summary>
    /// The route supplies ClassName, the simple type name looked up in OnParametersSetAsync, and
    /// CompId, which must be non-blank or parameter setup throws.
    /// </summary>
    [Route("/indexdiscount/{ClassName}/{CompId}")]
    public class IndexDiscount : CalteMex.Components.Base.BasePage, IDisposable
    {
        /// <summary>
        /// Set only by the reference capture when the grid renders, so it stays null until
        /// _dataLoaded has let a render create IndexHostDiscount; every method in this class that
        /// uses it checks for null first.
        /// </summary>
        private IndexHostDiscount? _indexHost;
        /// <summary>
        /// Set just before the initial LoadIndexData call so the load runs once even though
        /// OnAfterRenderAsync fires after every render; AddSearchInput and RemoveSearchInput also
        /// wait for it before calling script.
        /// </summary>
        private bool _firstRenderCompleted = false;
        /// <summary>
        /// False for the very first render, which shows "Loading data..." instead of the grid;
        /// OnAfterRenderAsync sets it on that first pass and nothing here clears it again.
        /// </summary>
        private bool _dataLoaded = false;
        /// <summary>
        /// Passed to the grid and copied into every search request and reload; in this class it is
        /// only ever set back to false, when OnLocationChanged resets the list.
        /// </summary>
        private bool IsDeletedList = false;

        [Parameter]
        public string ClassName { get; set; }

        /// <summary>
        /// Resolved from ClassName in OnParametersSetAsync and used to close the generic types for
        /// deserializing, field lookup and the upload component, and passed to the paging helper
        /// and the grid.
        /// </summary>
        public Type ModelType { get; set; }
        public object ModelInstance { get; set; }
        /// <summary>
        /// Holds whatever BuildPagingModelForBlazor returned for the last successful search and is
        /// handed to the grid as its PagedResult parameter; it stays null until a search succeeds.
        /// </summary>
        public object PagedResult { get; set; }

        /// <summary>
        /// One search object is shared by both forms and both search methods. Dates set by a date
        /// search stay on it during a field search, and the field list stays on it during a date
        /// search, until ResetSearchFromIndex replaces it with a fresh one.
        /// </summary>
        CsIndexSearch csIndexSearch = new CsIndexSearch();
        BuildPagingModelForBlazorHelper _pagingHelper = new BuildPagingModelForBlazorHelper();

        /// <summary>
        /// Current page and page size. Form searches use PgSize with page 1, PaginationPgNo updates
        /// both, and ResetSearchFromIndex puts them back to these starting values of 1 and 25.
        /// </summary>
        int PgNo = 1;
        int PgSize = 25;

        /// <summary>
        /// The rows chosen in the field-wise tab, each holding a display name, a type string and
        /// the user's bound values; ApplySearchFieldMapping builds copies of them for the request
        /// and leaves these rows untouched.
        /// </summary>
        private List<CsIndexSearch> SearchControls = new List<CsIndexSearch>();

        /// <summary>
        /// Hand-built render tree. Sequence numbers are fixed per source position so the diff can
        /// match elements, and those inside foreach loops repeat on each pass, as usual for loops
        /// in Blazor.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Shared CSS class strings for the three toolbar buttons, the floating labels and the
            // range input boxes, held as constants so every use below gets the same text.
            const string toolButtonCss = "CrBdWe CrBrTe BrRs18 PgTpBm3 PgLtRt5 FtSe19 PgTpBm1 BxSwCrGy HrTmSeo94 MnRt3 ToolTipButton PnRe";
            const string floatLabelCss = "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt";
            const string inputBoxCss = "FxWhFl48 TxBxCnAeCr DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv";

            // Page header with the toolbar
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "DyFx FxDnCn Mm:FxDnRw Wh100p PgLtRt10 Wh100p BrRs15");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "CrWe DyFx FxGw1 Wh100p FtSe18 Mm:Ftse30 FtWt600");
            builder.OpenElement(4, "h1");
            builder.AddAttribute(5, "class", "FxGw1 FtSe20 Mm:FtSe25 Le:FtSe32");
            // The heading reads TableDisplayName followed by " Data".
            builder.AddContent(6, TableDisplayName);
            builder.AddContent(7, " Data");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(8, "\r\n\r\n    ");
            builder.OpenElement(9, "div");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "DyFx FxJyCtFxEd Wh100p PgTp10");

            builder.OpenElement(12, "button");
            builder.AddAttribute(13, "type", "button");
            builder.AddAttribute(14, "id", "ReportBtn");
            builder.AddAttribute(15, "class", toolButtonCss);
            // The ot attribute carries JSON options in the markup for the page script; Blazor
            // itself does not read it.
            builder.AddAttribute(16, "ot", "{\"Tt\":\"Report\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            // Leaves this page for the report view with the same ClassName, with the company
            // segment taken from comp.Id.
            builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Nav.NavigateTo("/tablereport/" + ClassName + "/" + comp.Id, false, false)));
            builder.AddMarkupContent(18, "<i class=\"CT-ReportChart FtWt500\"></i>");
            builder.CloseElement();
            builder.AddMarkupContent(19, "\r\n\r\n            ");

            builder.OpenElement(20, "button");
            builder.AddAttribute(21, "type", "button");
            builder.AddAttribute(22, "id", "CreateBtn");
            builder.AddAttribute(23, "class", toolButtonCss);
            builder.AddAttribute(24, "ot", "{\"Tt\":\"Add Data\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            // Opens the create page for this model, using the same ClassName and comp.Id path
            // segments as the report link.
            builder.AddAttribute(25, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Nav.NavigateTo("/creatediscount/" + ClassName + "/" + comp.Id, false, false)));
            builder.AddMarkupContent(26, "<i class=\"CT-AddFile\"></i>");
            builder.CloseElement();
            builder.AddMarkupContent(27, "\r\n\r\n            ");

            builder.OpenElement(28, "button");
            builder.AddAttribute(29, "type", "button");
            builder.AddAttribute(30, "id", "SerachDataBtn");
            builder.AddAttribute(31, "class", toolButtonCss);
            builder.AddAttribute(32, "ot", "{\"Tt\":\"Search Data\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            // Unlike the other two buttons, this one stays on the page and opens the search popup
            // through DataSearchPopUp.
            builder.AddAttribute(33, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DataSearchPopUp));
            builder.AddMarkupContent(34, "<i class=\"CT-SearchSolid\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(35, "\r\n\r\n");

            // Table data
            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "CrBdWe91 Gp5 Pg8 BrRs20 MnBm10 PgRt5");
            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "FxWhFl100");
            builder.AddAttribute(40, "id", "TableData");
            // On the first render _dataLoaded is false, so only the loading text appears; the grid
            // appears from the next render on, after OnAfterRenderAsync has set the flag.
            if (_dataLoaded)
            {
                builder.OpenComponent<IndexHostDiscount>(41);
                builder.AddComponentParameter(42, "ModelType", ModelType);
                builder.AddComponentParameter(43, "ClassName", ClassName);
                builder.AddComponentParameter(44, "IsDeletedList", IsDeletedList);
                builder.AddComponentParameter(45, "PagedResult", PagedResult);
                // The grid reports page changes back through PaginationPgNo, which re-runs the
                // search its CsPaging tag names, and asks for a full reset through
                // ResetSearchFromIndex.
                builder.AddComponentParameter(46, "Pagination", EventCallback.Factory.Create<CsPaging>(this, PaginationPgNo));
                builder.AddComponentParameter(47, "ResetSearchFromIndex", EventCallback.Factory.Create(this, ResetSearchFromIndex));
                // Capturing the instance lets OnAfterRenderAsync, the reset path, the navigation
                // handler and the upload callback call LoadIndexData and ResetAndReload on the
                // grid.
                builder.AddComponentReferenceCapture(48, value => _indexHost = (IndexHostDiscount)value);
                builder.CloseComponent();
            }
            else
            {
                builder.AddMarkupContent(49, "<p>Loading data...</p>");
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(50, "\r\n\r\n");

            // Search popup
            builder.OpenElement(51, "div");
            builder.AddAttribute(52, "id", "DataSearchPopUpDv");
            builder.AddAttribute(53, "class", "ModalCT DyNe");
            // The close span uses a plain HTML onclick that calls the page script directly, so
            // closing the popup raises no Blazor event and causes no re-render.
            builder.AddMarkupContent(54, "<div class=\"BrBm2_Cr CrBrTe90Lt DyFx FxJyCtSeBn FxAnIsCr\"><h3 class=\"FtSe25\">Search Data</h3>\r\n        <span class=\"CloseBtn FtSe25 FtWt800 CrurPr PnAe CrBdWe CrBrTe BrRs50p BxSwCrTe HrCrBdTe AnCr HrTmRe360Se1o5\" style=\"right:10px; top:10px; height:30px;width:30px;\" onclick=\"CT.CePpById({ id: 'DataSearchPopUpDv',});\">&times;</span></div>\r\n\r\n    \r\n    ");
            builder.OpenElement(55, "div");
            builder.AddAttribute(56, "class", "BrBm2_Cr CrBrTe90Lt PgTp10 PgBm20 OwAo HtMx70vh");
            builder.AddAttribute(57, "id", "SearchDataDv");
            builder.OpenElement(58, "div");
            builder.AddAttribute(59, "id", "TabSearchCr");
            builder.AddMarkupContent(60, "<div id=\"TabSearchLk\" class=\"BrTp1_Cr BrLt1_Cr BrRt1_Cr CrBrTe\"><div>Date Wise Search</div>\r\n                <div>Fields Wise Search</div></div>\r\n            ");
            builder.OpenElement(61, "div");
            builder.AddAttribute(62, "id", "TabSearchCt");

            // Date wise search tab
            builder.OpenElement(63, "div");
            builder.AddAttribute(64, "id", "TabSearchCt0");
            builder.AddAttribute(65, "class", "Br1 CrBrTe BrRs5");
            builder.OpenElement(66, "div");
            builder.AddAttribute(67, "class", "Pg10");
            builder.OpenElement(68, "div");
            builder.AddAttribute(69, "class", "PgLt10 HtMn50vh DyFx FxDnCn");
            builder.AddMarkupContent(70, "<h3 class=\"MnTp7 MnBm14 Br2 BrRs4 CrBrWe90Lt TtAnCr Pg5 HrCrTe\"><i class=\"CT-SearchLeftSolid\"></i>\r\n                                Search According to Dates\r\n                            </h3>\r\n                            ");
            builder.OpenElement(71, "div");
            builder.AddAttribute(72, "class", "FxWhFl100 PlFmCt1 MnRt10 HtMn40vh");
            builder.OpenElement(73, "div");
            builder.AddAttribute(74, "class", "Wh100p Pg14");
            builder.OpenComponent<EditForm>(75);
            builder.AddComponentParameter(76, "Model", csIndexSearch);
            // Runs only when the form's validation passes, and always starts at page 1 with the
            // current PgSize.
            builder.AddComponentParameter(77, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => SearchDateWiseData(PgSize, 1)));
            builder.AddComponentParameter(78, "id", "DateSearchID");
            builder.AddAttribute(79, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
            {
                formBuilder.OpenComponent<DataAnnotationsValidator>(80);
                formBuilder.CloseComponent();
                formBuilder.AddMarkupContent(81, "\r\n                                        ");
                formBuilder.OpenComponent<ValidationSummary>(82);
                formBuilder.CloseComponent();
                formBuilder.AddMarkupContent(83, "\r\n\r\n                                        ");
                formBuilder.OpenElement(84, "div");
                formBuilder.AddAttribute(85, "class", "DyFx FxWp FxDnRw Wh100p");

                formBuilder.OpenElement(86, "div");
                formBuilder.AddAttribute(87, "class", "FxWhFl50 Pg5 MnTp7 DyFx FxDnCn");
                formBuilder.OpenElement(88, "div");
                formBuilder.AddAttribute(89, "class", "DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv");
                formBuilder.OpenElement(90, "input");
                formBuilder.AddAttribute(91, "class", "TxBxCnAe Br0 ReFs FtSe14");
                formBuilder.AddAttribute(92, "placeholder", "From Date");
                formBuilder.AddAttribute(93, "autocomplete", "off");
                formBuilder.AddAttribute(94, "id", "ShFromDate");
                // The box is readonly, so the user cannot type into it; SearchDateWiseData reads
                // its current text back from the DOM by the id ShFromDate instead of depending
                // only on the onchange binding.
                formBuilder.AddAttribute(95, "readonly");
                formBuilder.AddAttribute(96, "data-val", "true");
                formBuilder.AddAttribute(97, "data-val-required", "The Date is required.");
                formBuilder.AddAttribute(98, "value", BindConverter.FormatValue(csIndexSearch.FromDate));
                formBuilder.AddAttribute(99, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime? value) => csIndexSearch.FromDate = value, csIndexSearch.FromDate));
                formBuilder.SetUpdatesAttributeName("value");
                formBuilder.CloseElement();
                formBuilder.AddMarkupContent(100, "\r\n\r\n                                                    ");
                // The clear icon calls the page script's Empty with the input id, a plain DOM
                // handler outside Blazor; a later search reads the emptied box and stores null for
                // that date.
                formBuilder.AddMarkupContent(101, "<div class=\"PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr\" onclick=\"Empty('ShFromDate')\"><i class=\"CT-DeletePageSolid\"></i></div>\r\n\r\n                                                    ");
                formBuilder.AddMarkupContent(102, "<label class=\"PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe10 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt\">From Date<span class=\"CrRd\"> *</span></label>");
                formBuilder.CloseElement();
                formBuilder.CloseElement();
                formBuilder.AddMarkupContent(103, "\r\n\r\n                                            ");

                formBuilder.OpenElement(104, "div");
                formBuilder.AddAttribute(105, "class", "FxWhFl50 Pg5 MnTp7 DyFx FxDnCn");
                formBuilder.OpenElement(106, "div");
                formBuilder.AddAttribute(107, "class", "DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv");
                formBuilder.OpenElement(108, "input");
                formBuilder.AddAttribute(109, "class", "TxBxCnAe Br0 ReFs FtSe14");
                formBuilder.AddAttribute(110, "placeholder", "To Date");
                formBuilder.AddAttribute(111, "autocomplete", "off");
                formBuilder.AddAttribute(112, "id", "ShToDate");
                formBuilder.AddAttribute(113, "readonly");
                formBuilder.AddAttribute(114, "data-val", "true");
                formBuilder.AddAttribute(115, "data-val-required", "The Date is required.");
                formBuilder.AddAttribute(116, "value", BindConverter.FormatValue(csIndexSearch.ToDate));
                formBuilder.AddAttribute(117, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime? value) => csIndexSearch.ToDate = value, csIndexSearch.ToDate));
                formBuilder.SetUpdatesAttributeName("value");
                formBuilder.CloseElement();
                formBuilder.AddMarkupContent(118, "\r\n\r\n                                                    ");
                formBuilder.AddMarkupContent(119, "<div class=\"PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr\" onclick=\"Empty('ShToDate')\"><i class=\"CT-DeletePageSolid\"></i></div>\r\n\r\n                                                    ");
                formBuilder.AddMarkupContent(120, "<label class=\"PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe10 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt\">To Date<span class=\"CrRd\"> *</span></label>");
                formBuilder.CloseElement();
                formBuilder.CloseElement();
                formBuilder.CloseElement();
                formBuilder.AddMarkupContent(121, "\r\n\r\n                                        ");
                formBuilder.AddMarkupContent(122, "<div class=\"DyFx FxDnRw FxJyCtCr Wh100p\"><div><button type=\"submit\" class=\"Bn Pg5 Pg5 Br2 CrBrBe CrBdBe80Lt CrBe30Lt HrTmSeo94\">Search</button></div></div>");
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(123, "\r\n\r\n                ");

            // Field wise search tab
            builder.OpenElement(124, "div");
            builder.AddAttribute(125, "id", "TabSearchCt1");
            builder.AddAttribute(126, "class", "Br1 CrBrTe BrRs5");
            builder.OpenElement(127, "div");
            builder.AddAttribute(128, "class", "Pg10");
            builder.OpenElement(129, "div");
            builder.AddAttribute(130, "class", "PgLt10 HtMn50vh DyFx FxDnCn");
            builder.AddMarkupContent(131, "<h3 class=\"MnTp7 MnBm14 Br2 BrRs4 CrBrWe90Lt TtAnCr Pg5 HrCrTe\"><i class=\"CT-SearchLeftSolid\"></i>\r\n                                Search According to Multiple Fields\r\n                            </h3>\r\n\r\n                            ");
            builder.OpenElement(132, "div");
            builder.AddAttribute(133, "class", "FxWhFl100 PlFmCt1 MnRt10 HtMn40vh");
            builder.OpenElement(134, "div");
            builder.AddAttribute(135, "class", "Wh100p");
            builder.OpenElement(136, "div");
            builder.AddAttribute(137, "class", "DyFx FxDnRw Wh100p");
            builder.OpenElement(138, "div");
            builder.AddAttribute(139, "class", "FxWhFl100 Pg5 MnBm7");
            builder.OpenElement(140, "div");
            builder.AddAttribute(141, "class", "TtBxFlStDiv");
            builder.OpenElement(142, "div");
            builder.AddAttribute(143, "class", "TtBxFlSt");
            builder.OpenElement(144, "div");
            builder.AddAttribute(145, "class", "TxBxCnAeCr DyFx FxAnIsCr Wh100p");
            builder.OpenElement(146, "select");
            builder.AddAttribute(147, "id", "SearchInputOpt");
            builder.AddAttribute(148, "class", "TxBxCnAe CrBrTe FtSe14");
            // The dropdown is bound to SelectedFieldName, whose option values are PropertyName
            // strings; AddSearchInput looks the chosen name up in PropertyList when Add is
            // pressed.
            builder.AddAttribute(149, "value", BindConverter.FormatValue(SelectedFieldName));
            builder.AddAttribute(150, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => SelectedFieldName = value, SelectedFieldName));
            builder.SetUpdatesAttributeName("value");
            builder.OpenElement(151, "option");
            builder.AddAttribute(152, "value");
            builder.AddContent(153, "Select Field");
            builder.CloseElement();
            // Options come from PropertyList, filled by LoadPropertyList; an empty list leaves
            // only the Select Field entry.
            if (PropertyList != null && PropertyList.Any())
            {
                foreach (var field in PropertyList)
                {
                    builder.OpenElement(154, "option");
                    builder.AddAttribute(155, "value", field.PropertyName);
                    builder.AddContent(156, field.DisplayName);
                    builder.CloseElement();
                }
            }
            builder.CloseElement();
            builder.AddMarkupContent(157, "\r\n                                                        ");
            builder.OpenElement(158, "div");
            builder.AddAttribute(159, "class", "DyFx FxJyCtCr FxAnIsCr Ht100p Wh70p MnLt5");
            builder.OpenElement(160, "button");
            builder.AddAttribute(161, "class", "Bn Pg5 Br2 CrBrGn CrBdGn80Lt CrBk");
            builder.AddAttribute(162, "type", "button");
            builder.AddAttribute(163, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddSearchInput));
            builder.AddContent(164, "Add");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(165, "\r\n                                    ");
            builder.OpenElement(166, "div");
            builder.AddAttribute(167, "style", "height:35vh;");
            builder.OpenComponent<EditForm>(168);
            builder.AddComponentParameter(169, "Model", csIndexSearch);
            // Field searches also start at page 1 with the current PgSize, and only after the
            // form's validation passes.
            builder.AddComponentParameter(170, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => SearchFilterWiseData(PgSize, 1)));
            builder.AddComponentParameter(171, "id", "FilterSearchID");
            builder.AddAttribute(172, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
            {
                formBuilder.OpenComponent<DataAnnotationsValidator>(173);
                formBuilder.CloseComponent();
                formBuilder.AddMarkupContent(174, "\r\n                                            ");
                formBuilder.OpenComponent<ValidationSummary>(175);
                formBuilder.CloseComponent();
                formBuilder.AddMarkupContent(176, "\r\n                                            ");
                formBuilder.OpenElement(177, "input");
                formBuilder.AddAttribute(178, "type", "hidden");
                formBuilder.AddAttribute(179, "name", "CompId");
                // The hidden input only places comp.Id in the markup; SearchFilterWiseData sets
                // CompId on the request from comp.Id itself.
                formBuilder.AddAttribute(180, "value", comp.Id);
                formBuilder.CloseElement();
                formBuilder.AddMarkupContent(181, "\r\n                                            ");
                formBuilder.OpenElement(182, "div");
                formBuilder.AddAttribute(183, "class", "PgLtRt10 PgTpBm5 CrBrTe Br2 BrRs5");
                formBuilder.AddAttribute(184, "id", "SearchInputDiv");
                formBuilder.AddAttribute(185, "style", "overflow:auto;height:25vh;");
                // With no rows added, the box shows an instruction instead of inputs. The Search
                // button below is still rendered, and pressing it sends an empty field list.
                if (SearchControls == null || !SearchControls.Any())
                {
                    formBuilder.AddMarkupContent(186, "<h3 class=\"TtAnCr\">\r\n                                                        Please select a field from above DropDown and Click on Add Button!\r\n                                                    </h3>");
                }
                else
                {
                    foreach (var item in SearchControls)
                    {
                        formBuilder.OpenElement(187, "div");
                        formBuilder.AddAttribute(188, "class", "DyFx MnTp10 MnBm10 Pg5");
                        formBuilder.OpenElement(189, "div");
                        formBuilder.AddAttribute(190, "class", "FxGw1");
                        // The Type string, copied from SearchDataDropDown.Value when the row was
                        // added, picks the input: a text box for "string", a from/to pair for
                        // "int", a checkbox for "bool" and a date range for "DateTime". Any other
                        // value renders no input at all, only the remove icon beside it.
                        if (item.Type == "string")
                        {
                            formBuilder.OpenElement(191, "div");
                            formBuilder.AddAttribute(192, "class", "DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv");
                            formBuilder.OpenElement(193, "input");
                            formBuilder.AddAttribute(194, "class", "TxBxCnAe FtSe12 Br0 ReFs");
                            formBuilder.AddAttribute(195, "type", "text");
                            formBuilder.AddAttribute(196, "placeholder", item.Name);
                            formBuilder.AddAttribute(197, "value", BindConverter.FormatValue(item.TextSearch));
                            // The lambda captures this row's own item, so each row's text is
                            // written to its own CsIndexSearch rather than to a shared field.
                            formBuilder.AddAttribute(198, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => item.TextSearch = value, item.TextSearch));
                            formBuilder.SetUpdatesAttributeName("value");
                            formBuilder.CloseElement();
                            formBuilder.AddMarkupContent(199, "\r\n                                                                        ");
                            formBuilder.OpenElement(200, "label");
                            formBuilder.AddAttribute(201, "class", floatLabelCss);
                            formBuilder.AddContent(202, item.Name);
                            formBuilder.CloseElement();
                            formBuilder.CloseElement();
                        }
                        else if (item.Type == "int")
                        {
                            formBuilder.OpenElement(203, "div");
                            formBuilder.AddAttribute(204, "class", "DyFx Gp25 FxWp");
                            formBuilder.OpenElement(205, "div");
                            formBuilder.AddAttribute(206, "class", inputBoxCss);
                            formBuilder.OpenElement(207, "input");
                            formBuilder.AddAttribute(208, "class", "TxBxCnAe FtSe12 Br0 ReFs");
                            formBuilder.AddAttribute(209, "type", "text");
                            formBuilder.AddAttribute(210, "placeholder", "Start " + item.Name);
                            formBuilder.AddAttribute(211, "value", BindConverter.FormatValue(item.IntSearchFrom));
                            // Although the type string is "int", the bounds bind as decimal?, so
                            // an empty box clears the bound to null and a fractional entry such as
                            // 1.5 is accepted by the binding.
                            formBuilder.AddAttribute(212, "onchange", EventCallback.Factory.CreateBinder(this, (decimal? value) => item.IntSearchFrom = value, item.IntSearchFrom));
                            formBuilder.SetUpdatesAttributeName("value");
                            formBuilder.CloseElement();
                            formBuilder.AddMarkupContent(213, "\r\n\r\n                                                                            ");
                            formBuilder.OpenElement(214, "label");
                            formBuilder.AddAttribute(215, "class", floatLabelCss);
                            formBuilder.AddContent(216, "Start ");
                            formBuilder.AddContent(217, item.Name);
                            formBuilder.CloseElement();
                            formBuilder.CloseElement();
                            formBuilder.AddMarkupContent(218, "\r\n                                                                        ");
                            formBuilder.OpenElement(219, "div");
                            formBuilder.AddAttribute(220, "class", inputBoxCss);
                            formBuilder.OpenElement(221, "input");
                            formBuilder.AddAttribute(222, "class", "TxBxCnAe FtSe12 Br0 ReFs");
                            formBuilder.AddAttribute(223, "type", "text");
                            formBuilder.AddAttribute(224, "placeholder", "End " + item.Name);
                            formBuilder.AddAttribute(225, "value", BindConverter.FormatValue(item.IntSearchTo));
                            formBuilder.AddAttribute(226, "onchange", EventCallback.Factory.CreateBinder(this, (decimal? value) => item.IntSearchTo = value, item.IntSearchTo));
                            formBuilder.SetUpdatesAttributeName("value");
                            formBuilder.CloseElement();
                            formBuilder.AddMarkupContent(227, "\r\n\r\n                                                                            ");
                            formBuilder.OpenElement(228, "label");
                            formBuilder.AddAttribute(229, "class", floatLabelCss);
                            formBuilder.AddContent(230, "End ");
                            formBuilder.AddContent(231, item.Name);
                            formBuilder.CloseElement();
                            formBuilder.CloseElement();
                            formBuilder.CloseElement();
                        }
                        else if (item.Type == "bool")
                        {
                            formBuilder.OpenElement(232, "div");
                            formBuilder.AddAttribute(233, "class", "DyFx Br1 CrBrTe BrRs4 PgTpBm7 PgLt12");
                            formBuilder.OpenElement(234, "input");
                            formBuilder.AddAttribute(235, "class", "Pg15");
                            formBuilder.AddAttribute(236, "type", "checkbox");
                            formBuilder.AddAttribute(237, "value", "true");
                            // The checkbox binds a nullable bool, which stays null until the user
                            // first toggles it and afterwards holds true or false.
                            formBuilder.AddAttribute(238, "checked", (object)BindConverter.FormatValue(item.BoolSearch));
                            formBuilder.AddAttribute(239, "onchange", EventCallback.Factory.CreateBinder(this, (bool? value) => item.BoolSearch = value, item.BoolSearch));
                            formBuilder.SetUpdatesAttributeName("checked");
                            formBuilder.CloseElement();
                            formBuilder.AddMarkupContent(240, "\r\n                                                                        ");
                            formBuilder.OpenElement(241, "label");
                            formBuilder.AddAttribute(242, "class", "FxGw1");
                            formBuilder.AddContent(243, item.Name);
                            formBuilder.CloseElement();
                            formBuilder.CloseElement();
                        }
                        else if (item.Type == "DateTime")
                        {
                            formBuilder.OpenElement(244, "div");
                            formBuilder.AddAttribute(245, "class", "DyFx Gp25 FxWp AttributeBasedCalendar");
                            // The ot JSON links the two inputs as a range by their ids, which are
                            // "IDfrom_" and "IDto_" followed by the row's display name, so the ids
                            // depend on that name.
                            formBuilder.AddAttribute(246, "ot", "{\"rangeInput\" : { \"startDateInput\": \"IDfrom_" + item.Name + "\", \"endDateInput\": \"IDto_" + item.Name + "\" }, \"CsNextIcon\" : \"CT-ArrowRightCircleSolid\", \"CsPrevIcon\" : \"CT-ArrowLeftCircleSolid\", \"Width\" : { \"Mobile\": \"70vw\", \"Tablet\": \"250px\", \"Desktop\": \"300px\" }, \"FixedCalendar\" : { \"ScrollDivId\": \"RenderBody\" } } ");
                            formBuilder.OpenElement(247, "div");
                            formBuilder.AddAttribute(248, "class", inputBoxCss);
                            formBuilder.OpenElement(249, "input");
                            formBuilder.AddAttribute(250, "id", "IDfrom_" + item.Name);
                            formBuilder.AddAttribute(251, "class", "TxBxCnAe FtSe12 BrNe ReFs StartInputCalendar PnRe");
                            formBuilder.AddAttribute(252, "type", "text");
                            formBuilder.AddAttribute(253, "autocomplete", "off");
                            // Readonly like the header date boxes, so the user cannot type a date;
                            // the value reaches item.DateSearchFrom only through the onchange
                            // binding below.
                            formBuilder.AddAttribute(254, "readonly", "readonly");
                            formBuilder.AddAttribute(255, "placeholder", item.Name + " From");
                            formBuilder.AddAttribute(256, "value", BindConverter.FormatValue(item.DateSearchFrom));
                            formBuilder.AddAttribute(257, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime? value) => item.DateSearchFrom = value, item.DateSearchFrom));
                            formBuilder.SetUpdatesAttributeName("value");
                            formBuilder.CloseElement();
                            formBuilder.AddMarkupContent(258, "\r\n                                                                            ");
                            formBuilder.OpenElement(259, "label");
                            formBuilder.AddAttribute(260, "class", floatLabelCss);
                            formBuilder.AddContent(261, item.Name);
                            formBuilder.AddContent(262, " From");
                            formBuilder.CloseElement();
                            formBuilder.CloseElement();
                            formBuilder.AddMarkupContent(263, "\r\n                                                                        ");
                            formBuilder.OpenElement(264, "div");
                            formBuilder.AddAttribute(265, "class", inputBoxCss);
                            formBuilder.OpenElement(266, "input");
                            formBuilder.AddAttribute(267, "id", "IDto_" + item.Name);
                            formBuilder.AddAttribute(268, "class", "TxBxCnAe FtSe12 BrNe ReFs EndInputCalendar");
                            formBuilder.AddAttribute(269, "type", "text");
                            formBuilder.AddAttribute(270, "autocomplete", "off");
                            formBuilder.AddAttribute(271, "readonly", "readonly");
                            formBuilder.AddAttribute(272, "placeholder", item.Name + " To");
                            formBuilder.AddAttribute(273, "value", BindConverter.FormatValue(item.DateSearchTo));
                            formBuilder.AddAttribute(274, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime? value) => item.DateSearchTo = value, item.DateSearchTo));
                            formBuilder.SetUpdatesAttributeName("value");
                            formBuilder.CloseElement();
                            formBuilder.AddMarkupContent(275, "\r\n                                                                            ");
                            formBuilder.OpenElement(276, "label");
                            formBuilder.AddAttribute(277, "class", floatLabelCss);
                            formBuilder.AddContent(278, item.Name);
                            formBuilder.AddContent(279, " To");
                            formBuilder.CloseElement();
                            formBuilder.CloseElement();
                            formBuilder.CloseElement();
                        }
                        formBuilder.CloseElement();
                        formBuilder.AddMarkupContent(280, "\r\n\r\n                                                            ");
                        formBuilder.OpenElement(281, "div");
                        formBuilder.AddAttribute(282, "class", "PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr");
                        // Removal passes this exact row object, so RemoveSearchInput drops only
                        // the clicked row even when the same field was added twice.
                        formBuilder.AddAttribute(283, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveSearchInput(item)));
                        formBuilder.AddMarkupContent(284, "<i class=\"CT-DeletePageSolid CrurPr\"></i>");
                        formBuilder.CloseElement();
                        formBuilder.CloseElement();
                    }
                }
                formBuilder.CloseElement();
                formBuilder.AddMarkupContent(285, "\r\n                                            ");
                formBuilder.AddMarkupContent(286, "<div class=\"DyFx FxDnRw FxJyCtCr Wh100p MnTp10\"><div><button type=\"submit\" class=\"Bn Pg5 Br2 CrBrBe CrBdBe80Lt CrBe30Lt HrTmSeo94\">Search</button></div></div>");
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
            builder.AddMarkupContent(287, "\r\n\r\n");

            // CSV upload popup
            builder.OpenElement(288, "div");
            builder.AddAttribute(289, "id", "ExcelUploadPopUpDv");
            builder.AddAttribute(290, "class", "ModalCT DyNe");
            builder.AddMarkupContent(291, "<div class=\"BrBm2 CrBrTe90Lt DyFx FxJyCtSeBn FxAnIsCr\"><h3 class=\"FtSe25\">Upload Excel</h3>\r\n        <span class=\"CloseBtn FtSe25 FtWt800 CrurPr PnAe CrBdWe CrBrTe BrRs50p BxSwCrTe HrCrBdTe AnCr HrTmRe360Se1o5\" style=\"right:10px; top:10px; height:30px;width:30px;\" onclick=\"CT.CePpById({ id: 'ExcelUploadPopUpDv',});\">&times;</span></div>\r\n\r\n    \r\n    ");
            builder.OpenElement(292, "div");
            builder.AddAttribute(293, "class", "BrBm2 CrBrTe90Lt PgTp10 PgBm20 OwAo HtMx70vh");
            builder.AddAttribute(294, "id", "UploadCsvView");
            // DynamicComponent renders the closed generic UploadCsv for ModelType, so one upload
            // component serves whatever model the route named.
            builder.OpenComponent<DynamicComponent>(295);
            builder.AddComponentParameter(296, "Type", UploadCsvComponentType);
            // The upload component's OnBtnInIndex callback goes to OnBtnInIndexDataProxy, which
            // reloads the grid at the current page and size.
            builder.AddComponentParameter(297, "Parameters", new Dictionary<string, object>
            {
                ["OnBtnInIndex"] = EventCallback.Factory.Create(this, OnBtnInIndexDataProxy)
            });
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(298, "\r\n\r\n    \r\n    ");
            builder.AddMarkupContent(299, "<div class=\"DyFx AnCr PgTp20 PgBm20\"><h3>Thank You!</h3></div>");
            builder.CloseElement();
        }

        /// <summary>
        /// The subscription made here is removed in Dispose, so the navigation handler lives only
        /// as long as this component.
        /// </summary>
        protected override void OnInitialized()
        {
            base.OnInitialized();
            Nav.LocationChanged += OnLocationChanged;
        }

        /// <summary>
        /// A link to this same list (Reset, the Deleted Data tag, the menu) keeps this page and
        /// only changes the address, so it brings back the live list from page 1 here.
        /// </summary>
        private void OnLocationChanged(object sender, LocationChangedEventArgs e)
        {
            // The path check is case-insensitive, so an address whose base-relative form starts
            // with "IndexDiscount/" also matches. It limits the reset to this page's own route and
            // skips it before the grid exists or after disposal. InvokeAsync runs the reset on the
            // component's dispatcher, and its task is not awaited here.
            if (!IsDisposed && _indexHost != null && Nav.ToBaseRelativePath(e.Location).StartsWith("indexdiscount/", StringComparison.OrdinalIgnoreCase))
                InvokeAsync(() => { IsDeletedList = false; return ResetSearchFromIndex(); });
        }

        /// <summary>
        /// Because the class declaration lists IDisposable again, a call through IDisposable
        /// reaches this public Dispose rather than the base one it hides. It removes the
        /// LocationChanged handler and then runs the base cleanup.
        /// </summary>
        public new void Dispose()
        {
            Nav.LocationChanged -= OnLocationChanged;
            base.Dispose();
        }

        /// <summary>
        /// Loading is split over two passes. The first render only sets _dataLoaded and asks for
        /// another render, and the grid's reference exists only once a later render has created it.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                _dataLoaded = true;     // <-- mark data available
                StateHasChanged();      // renders IndexHost
            }

            // Only access _indexHost after it exists
            if (_dataLoaded && _indexHost != null && !_firstRenderCompleted)
            {
                // Setting the flag before the first await means renders triggered during the load
                // cannot start a second load. The three script initializers run only after
                // LoadIndexData has completed.
                _firstRenderCompleted = true;
                // Loads page PgNo of size PgSize, which are 1 and 25 unless paging has already
                // changed them, for the live or deleted list according to IsDeletedList.
                await _indexHost.LoadIndexData(PgNo, PgSize, IsDeletedList);
                await JS.InvokeVoidAsync("CT.ItCr");
                await JS.InvokeVoidAsync("CT.ItTlTp");
                await JS.InvokeVoidAsync("InitTable");
            }
        }

        protected override async Task OnParametersSetAsync()
        {
            // Runs on every parameter set, including navigation to this route with a different
            // ClassName while the component is kept, so the type, instance and field list below
            // are rebuilt each time.
            RefreshModelMetadata(ClassName);
            base.OnParametersSet();
            // A blank or whitespace CompId stops the page with an exception before any type
            // lookup.
            if (string.IsNullOrWhiteSpace(CompId))
            {
                throw new InvalidOperationException("CompId is required in route.");
            }
            
            // Scans every type of every loaded assembly and takes the first whose simple Name
            // equals ClassName, ignoring namespace, so types with that name in two namespaces
            // resolve to whichever is enumerated first.
            ModelType = AppDomain.CurrentDomain.GetAssemblies()
            .SelectMany(a => a.GetTypes())
            .FirstOrDefault(t => t.Name == ClassName);

            if (ModelType == null)
            {
                // An unknown name throws, so code after this point and the render can rely on
                // ModelType being non-null.
                throw new Exception($"Model '{ClassName}' not found.");
            }

            // Activator.CreateInstance needs a public parameterless constructor on the model type
            // and throws otherwise.
            ModelInstance = Activator.CreateInstance(ModelType);

            // Fills PropertyList for the field dropdown from the type just resolved.
            LoadPropertyList();
        }

        /// <summary>
        /// The parameter PgSize hides the field of the same name, so the request uses the size
        /// passed in. From the form that is the field itself, and from PaginationPgNo it is the
        /// value just stored there.
        /// </summary>
        public async Task SearchDateWiseData(int PgSize, int PgSelected)
        {
            await JS.InvokeVoidAsync("ShowLoader");
            // Both dates are read from the DOM by id through GetInputValueById rather than taken
            // from the bound csIndexSearch values.
            string fromDateStr = await JS.InvokeAsync<string>("GetInputValueById", "ShFromDate");
            string toDateStr = await JS.InvokeAsync<string>("GetInputValueById", "ShToDate");

            // Empty or unparseable text, such as "" from a cleared box, fails TryParse and sends
            // null for that end of the range; parsing follows the current culture.
            if (DateTime.TryParse(fromDateStr, out DateTime parsedFrom))
            {
                csIndexSearch.FromDate = parsedFrom;
            }
            else
            {
                csIndexSearch.FromDate = null;
            }

            if (DateTime.TryParse(toDateStr, out DateTime parsedTo))
            {
                csIndexSearch.ToDate = parsedTo;
            }
            else
            {
                csIndexSearch.ToDate = null;
            }

            // Company, size, page and list kind are copied in on every call, so page 3 at 25 rows
            // sends PageSize 25 and PageSelectedNum 3.
            csIndexSearch.CompId = comp.Id;
            csIndexSearch.PageSize = PgSize;
            csIndexSearch.PageSelectedNum = PgSelected;
            csIndexSearch.IsDeletedList = IsDeletedList;

            // The client is created by the name GetApiName(ClassName) returns, and the endpoint
            // path is ClassName + "/DateSearch" relative to it.
            var client = await ApiFactory.CreateClient(GetApiName(ClassName));            
            HttpResponseMessage response;
            try
            {
                response = await client.PostAsJsonAsync(ClassName + "/DateSearch", csIndexSearch);
            }
            catch
            {
                // A transport failure hides the loader before rethrowing so the spinner does not
                // stay on screen; a non-success status is handled below without throwing.
                await JS.InvokeVoidAsync("HideLoader");
                throw;
            }

            if (response.IsSuccessStatusCode)
            {
                // Step 1: Read the JSON into a Stream
                var jsonStream = await response.Content.ReadAsStreamAsync();

                // Step 2: Deserialize based on ModelType (runtime type)
                // In Blazor WASM, runtime type must be created via reflection:
                Type wrapperType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);

                // Property names are matched case-insensitively, so camelCase JSON binds to
                // PascalCase properties; the result is typed only as object, which is why the
                // paging helper also receives ModelType.
                var serializer = await System.Text.Json.JsonSerializer.DeserializeAsync(jsonStream, wrapperType, new JsonSerializerOptions
                                                                                {
                                                                                    PropertyNameCaseInsensitive = true
                                                                                });

                // Step 3: Build paging model
                PagedResult = await _pagingHelper.BuildPagingModelForBlazor(
                    serializer,
                    (PgSize, PgSelected),
                    comp.Id,
                    "DateList",
                    ModelType
                );
                // The result is tagged "DateList", the case PaginationPgNo matches so that a page
                // change re-runs this date search. After StateHasChanged passes the result to the
                // grid, the table script is initialized again.
                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();
                await JS.InvokeVoidAsync("CT.ItTlTp");
                await JS.InvokeVoidAsync("InitTable");
                // The popup is closed only on success; on failure it stays open and PopUpError is
                // shown instead.
                await JS.InvokeVoidAsync("CT.CePpById", new { id = "DataSearchPopUpDv" });
            }
            else
            {
                await JS.InvokeVoidAsync("HideLoader");
                await JS.InvokeVoidAsync("PopUpError");
            }

            // This final StateHasChanged runs on both outcomes, including the error path.
            StateHasChanged();
        }

        /// <summary>
        /// Dropdown entries, each with a PropertyName used as the option value, a DisplayName used
        /// as its text and a Value used as the row's type string. LoadPropertyList replaces the
        /// list, and nothing here sets it to null.
        /// </summary>
        public List<SearchDataDropDown> PropertyList { get; set; } = new();

        public SearchDataDropDown SelectedField { get; set; }        
        /// <summary>
        /// Holds the PropertyName of the option chosen in the dropdown; ResetSearchFromIndex clears
        /// it to an empty string.
        /// </summary>
        public string SelectedFieldName { get; set; }

        /// <summary>
        /// Adds one row for the chosen field. A blank choice or a name missing from PropertyList
        /// does nothing, and nothing here prevents the same field being added twice.
        /// </summary>
        private async void AddSearchInput()
        {
            if (string.IsNullOrWhiteSpace(SelectedFieldName))
            {
                return;
            }

            var selectedField = PropertyList
                .FirstOrDefault(x => x.PropertyName == SelectedFieldName);

            if (selectedField == null)
            {
                return;
            }

            // The row stores the DisplayName, not the PropertyName; ApplySearchFieldMapping maps
            // it through GetPropertyName when the search is sent.
            SearchControls.Add(new CsIndexSearch
            {
                Name = selectedField.DisplayName,
                Type = selectedField.Value
            });

            // Before the initial load, script setup is skipped. After it, the yield lets the
            // render queued by StateHasChanged run first, so CT.ItCr is called once the new inputs
            // can be in the DOM.
            if (_firstRenderCompleted)
            {
                StateHasChanged();
                await Task.Yield();
                await JS.InvokeVoidAsync("CT.ItCr");
            }
        }

        /// <summary>
        /// Creates a GetClassMember helper closed over ModelType and calls its
        /// GetPropertyDisplayName through reflection on a fresh instance of the model. A null
        /// ModelType returns early and leaves the list as it was.
        /// </summary>
        private void LoadPropertyList()
        {
            if (ModelType == null)
            {
                return;
            }

            var instance = Activator.CreateInstance(ModelType);

            var helperType = typeof(GetClassMember<>).MakeGenericType(ModelType);
            var helper = Activator.CreateInstance(helperType);

            var method = helperType.GetMethod("GetPropertyDisplayName");

            var result = method.Invoke(helper, new object[] { instance });

            // Any result that is not a List<SearchDataDropDown> becomes an empty list, and the
            // dropdown then shows only its placeholder.
            PropertyList = result as List<SearchDataDropDown> ?? new();
        }
        /// <summary>
        /// Builds the list sent as IndexSearchList. Each row is copied with Name replaced by the
        /// value stored under it in the dictionary from GetPropertyName, or kept as it is when the
        /// dictionary has no such key. SearchControls itself is not changed, so the form keeps
        /// showing display names.
        /// </summary>
        private List<CsIndexSearch> ApplySearchFieldMapping()
        {            
                if (ModelType == null)
                    return new List<CsIndexSearch>();

                var instance = Activator.CreateInstance(ModelType);
                var helperType = typeof(GetClassMember<>).MakeGenericType(ModelType);
                var helper = Activator.CreateInstance(helperType);
                var method = helperType.GetMethod("GetPropertyName");
                var description = method.Invoke(helper, new object[] { instance });

            // When the reflected result is not a Dictionary<string, string>, an empty list is
            // returned, and the request then carries no field conditions.
            if (!(description is Dictionary<string, string> fields))
                    return new List<CsIndexSearch>();

            // Dates make a string round trip. Convert.ToString of a null DateTime? gives an empty
            // string, which the loop below skips. A set value is formatted with the current
            // culture and parsed back, and since the default format stops at seconds, any
            // fractional seconds are lost.
            var updatedList = SearchControls
                .Select(x => new CsIndexSearch
                    {
                        // Replace Name with mapped property name
                        Name = fields.ContainsKey(x.Name) ? fields[x.Name] : x.Name,

                        // Copy all your existing properties
                        Type = x.Type,
                        TextSearch = x.TextSearch,                        
                        IntSearchTo = x.IntSearchTo,
                        IntSearchFrom = x.IntSearchFrom,
                        BoolSearch = x.BoolSearch,
                        DateSearchFrom = null,            // will re-parse below
                        DateSearchTo = null,              // will re-parse below
                        TempDateFrom = Convert.ToString(x.DateSearchFrom),
                        TempDateTo = Convert.ToString(x.DateSearchTo)
                })
                .ToList();

                foreach (var item in updatedList)
                {
                    if (!string.IsNullOrWhiteSpace(item.TempDateFrom) &&
                        DateTime.TryParse(item.TempDateFrom, out var fromDate))
                    {
                        item.DateSearchFrom = fromDate;
                    }

                    if (!string.IsNullOrWhiteSpace(item.TempDateTo) &&
                        DateTime.TryParse(item.TempDateTo, out var toDate))
                    {
                        item.DateSearchTo = toDate;
                    }

                    // The temporary strings are cleared, so they go out as null and only the
                    // parsed DateTime fields carry the range.
                    item.TempDateFrom = null;
                    item.TempDateTo = null;
                }

                return updatedList;

        }

        /// <summary>
        /// Follows the same flow as SearchDateWiseData, but the conditions come from the field rows
        /// and the request goes to ClassName + "/FilterSearch"; its PgSize parameter also hides the
        /// field.
        /// </summary>
        public async Task SearchFilterWiseData(int PgSize, int PgSelected)
        {
            await JS.InvokeVoidAsync("ShowLoader");
            // Rebuilt from SearchControls on every call, page changes included, so each page
            // request uses the rows and values present at that moment.
            csIndexSearch.IndexSearchList = ApplySearchFieldMapping();
            csIndexSearch.CompId = comp.Id;
            csIndexSearch.PageSize = PgSize;
            csIndexSearch.PageSelectedNum = PgSelected;
            csIndexSearch.IsDeletedList = IsDeletedList;

            var client = await ApiFactory.CreateClient(GetApiName(ClassName));
            HttpResponseMessage response;
            try
            {
                response = await client.PostAsJsonAsync(ClassName + "/FilterSearch", csIndexSearch);
            }
            catch
            {
                await JS.InvokeVoidAsync("HideLoader");
                throw;
            }

            if (response.IsSuccessStatusCode)
            {
                var jsonStream = await response.Content.ReadAsStreamAsync();
                // Step 1: Read JSON
                Type wrapperType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);

                var serializer = await System.Text.Json.JsonSerializer.DeserializeAsync(
                    jsonStream,
                    wrapperType,
                    new JsonSerializerOptions
                    {
                        PropertyNameCaseInsensitive = true
                    }
                );

                // Step 3: Build paging model
                PagedResult = await _pagingHelper.BuildPagingModelForBlazor(
                    serializer,
                    (PgSize, PgSelected),
                    comp.Id,
                    "FilterList",
                    ModelType
                );
                // Tagging the result "FilterList" is what makes PaginationPgNo send later page
                // changes back to this method.
                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();
                await JS.InvokeVoidAsync("CT.ItTlTp");
                await JS.InvokeVoidAsync("InitTable");
                // As with the date search, the popup closes only when the request succeeded.
                await JS.InvokeVoidAsync("CT.CePpById", new { id = "DataSearchPopUpDv" });
            }
            else
            {
                await JS.InvokeVoidAsync("HideLoader");
                await JS.InvokeVoidAsync("PopUpError");
            }

            StateHasChanged();
        }  
        
        /// <summary>
        /// Removes the row by reference, so with several rows for the same field only the clicked
        /// one is removed. Script setup is skipped before the initial load.
        /// </summary>
        private async void RemoveSearchInput(CsIndexSearch item)
        {
            SearchControls.Remove(item);
            if (_firstRenderCompleted)
            {
                await JS.InvokeVoidAsync("CT.ItCr");
            }
        }

        /// <summary>
        /// Opens the popup through CT.CePp with mode 0 and its CSS, and hides the loader once that
        /// call returns. Calendar and tab setup happen only when LayoutState.Layout is set.
        /// </summary>
        private async Task DataSearchPopUp()
        {
            await JS.InvokeVoidAsync("ShowLoader");
            var popUp = new { id = "DataSearchPopUpDv", mode = 0, attr = new { css = "ModalCT CrBdWe Pg10 BrRs20 Wh95vw Sl:Wh70vw Mm:Wh60vw Sl:Wh40vw HtMx95vh PnRe MnLtAo MnRtAo MnTp65" } };
            await JS.InvokeVoidAsync("CT.CePp", popUp);
            await JS.InvokeVoidAsync("HideLoader");
            if (LayoutState.Layout != null)
            {
                await LayoutState.Layout.InitCalendar();
                // The Id TabSearch is the prefix of the popup's TabSearchLk and TabSearchCt
                // elements, which hold the date-wise and field-wise tabs.
                var tab = new Dictionary<string, object>
                {
                    { "Id", "TabSearch" },
                    { "Active", 0 },
                    { "NavAlign", "Top" },
                    { "NavWidthPercent", 28 },
                    { "NavLinkHeightPx", 40 },
                };
                await JS.InvokeVoidAsync("CT.TbCt", tab);
            }
        }
        /// <summary>
        /// Stores the chosen page and size first, so the upload reload and later form searches see
        /// them. It then re-runs the search named by CurrentSearchType: "FilterList" with page 2 at
        /// 50 rows calls SearchFilterWiseData(50, 2). The search task is not awaited, and any other
        /// tag only updates PgNo and PgSize.
        /// </summary>
        private async Task PaginationPgNo(CsPaging csPaging)
        {
            PgNo = csPaging.PageNumberSelected;
            PgSize = csPaging.PageRecordSize;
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
        /// Returns paging, the search object, the field rows and the dropdown choice to their
        /// starting state, then reloads the grid at page 1 with 25 rows. IsDeletedList is left
        /// unchanged here; OnLocationChanged sets it to false before calling.
        /// </summary>
        private async Task ResetSearchFromIndex()
        {                        
            PgNo = 1;
            PgSize = 25;
            // A new object replaces the shared one, so the date form's EditForm receives a
            // different Model, and both searches start without earlier dates or field conditions.
            csIndexSearch = new CsIndexSearch();
            SearchControls.Clear();
            SelectedFieldName = string.Empty;
            // Reload index
            if (_indexHost != null)
            {
                await _indexHost.ResetAndReload(PgNo, PgSize, IsDeletedList);
            }

            StateHasChanged();
        }

        /// <summary>
        /// Unlike ResetSearchFromIndex, this keeps PgNo, PgSize and the search state, reloading the
        /// grid where it was; before the grid exists it does nothing.
        /// </summary>
        private async Task OnBtnInIndexDataProxy()
        {
            if (_indexHost == null)
                return;

            await _indexHost.ResetAndReload(PgNo, PgSize, IsDeletedList);
        }

        /// <summary>
        /// Null only while ModelType is unset; otherwise it is UploadCsv closed over ModelType,
        /// which the DynamicComponent above renders.
        /// </summary>
        private Type? UploadCsvComponentType
        {
            get
            {
                if (ModelType == null)
                    return null;

                return typeof(Components.GenericPages.UploadCsv<>)
                        .MakeGenericType(ModelType);
            }
        }
        [Inject]
        private SearchEventService SearchEvents { get; set; }
    }
}
