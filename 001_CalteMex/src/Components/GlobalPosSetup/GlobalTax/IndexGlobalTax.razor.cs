/*
 * Shows a paged, searchable list for a model type picked at runtime from the route's class name
 * and company id. OnParametersSetAsync finds the type by reflection and fills the field dropdown
 * before the first render. After that render, OnAfterRenderAsync sets a flag and re-renders so
 * that the IndexHostGlobalTax child is mounted and its reference captured, then asks it once to
 * load the first page. The date and field searches post the shared csIndexSearch object, turn the
 * reply into a GenericPagedResult of the model type, wrap it in a paging model and hand it to the
 * child through PagedResult. The child reports page changes and resets back through callbacks,
 * which re-run the last search type or clear the filters.
 */
using Microsoft.AspNetCore.Components;
using System;
using System.Net.Http;
using System.Net.Http.Json;
using PelmeNia.OtherMethods;
using PelmeNia.Pagination;
using System.Text.Json;
using CalteMex.Components.GenericPages;
using CalteMex.Components.Base;
using System.Reflection;
using Microsoft.AspNetCore.Components.Forms;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace CalteMex.Components.GlobalPosSetup.GlobalTax
{

    /// <summary>
    /// Both route values are required. ClassName binds to the property below, and CompId is checked
    /// for blank values on every parameter set.
    /// </summary>
    [Route("/indexglobaltax/{ClassName}/{CompId}")]
    public class IndexGlobalTax : BasePage
    {
        /// <summary>
        /// The simple type name is used three ways: to find ModelType, to build the API paths such
        /// as "{ClassName}/DateSearch", and to build the report and create URLs.
        /// </summary>
        [Parameter]
        public string ClassName { get; set; }
        /// <summary>
        /// Null until OnParametersSetAsync resolves it. Every runtime generic type here is closed
        /// over it: GenericPagedResult, GetClassMember and UploadCsv.
        /// </summary>
        public Type ModelType { get; set; }
        /// <summary>
        /// Replaced by a new instance of ModelType on each parameter set.
        /// </summary>
        public object ModelInstance { get; set; }
        /// <summary>
        /// One object serves as the model of both search EditForms and as the body of both search
        /// requests. Each search writes the company id and paging values into it before posting.
        /// ResetSearchFromIndex swaps in a new instance, which gives both forms a new model.
        /// </summary>
        private CsIndexSearch csIndexSearch = new CsIndexSearch();
        private readonly BuildPagingModelForBlazorHelper _pagingHelper = new BuildPagingModelForBlazorHelper();
        /// <summary>
        /// Captured through AddComponentReferenceCapture. It stays null until a render runs with
        /// _dataLoaded true, so every use checks for null or runs after that render.
        /// </summary>
        private IndexHostGlobalTax _indexHost;
        /// <summary>
        /// Becomes true once, just before the first LoadIndexData call. It keeps that call from
        /// repeating on later renders and gates the JS re-init in AddSearchInput and
        /// RemoveSearchInput.
        /// </summary>
        private bool _firstRenderCompleted = false;
        /// <summary>
        /// False during the first render, so the table area shows only the loading text.
        /// OnAfterRenderAsync flips it to mount the child.
        /// </summary>
        private bool _dataLoaded = false;
        /// <summary>
        /// PgNo and PgSize are updated by PaginationPgNo and put back to 1 and 25 by
        /// ResetSearchFromIndex. The initial load and the upload reload read them.
        /// </summary>
        private int PgNo = 1; // Automatic first page
        private int PgSize = 25; // Default page size
        /// <summary>
        /// Typed as object because its real type depends on ModelType. It stays null until a search
        /// succeeds and is passed to the child on every render.
        /// </summary>
        public object PagedResult { get; set; }
        public SearchDataDropDown SelectedField { get; set; }
        /// <summary>
        /// Filled by LoadPropertyList. PropertyName becomes the option value and DisplayName the
        /// option text. Value holds the type tag ("string", "int", "bool", "DateTime") that becomes
        /// CsIndexSearch.Type for an added row.
        /// </summary>
        public List<SearchDataDropDown> PropertyList { get; set; } = new List<SearchDataDropDown>();
        public string SelectedFieldName { get; set; }
        /// <summary>
        /// Holds one entry per field row added in the filter tab, in the order added.
        /// AddSearchInput does no duplicate check, so picking the same field twice gives two rows.
        /// </summary>
        private List<CsIndexSearch> SearchControls = new List<CsIndexSearch>();
        /// <summary>
        /// Not reassigned anywhere in this class, so the child and both searches always receive
        /// false.
        /// </summary>
        private bool IsDeletedList = false;

        /// <summary>
        /// The three toolbar buttons share this class string.
        /// </summary>
        private const string ToolButtonClass = "CrBdWe CrBrTe BrRs18 PgTpBm3 PgLtRt5 FtSe19 PgTpBm1 BxSwCrGy HrTmSeo94 MnRt3 ToolTipButton PnRe";
        /// <summary>
        /// Used on the floating labels of the text, number and date filter inputs.
        /// </summary>
        private const string FloatingLabelClass = "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt";
        /// <summary>
        /// Wraps each single input of the number-range and date-range filter rows.
        /// </summary>
        private const string InputFrameClass = "FxWhFl48 TxBxCnAeCr DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv";

        /// <summary>
        /// Builds the whole page by hand: header and toolbar, the table area, the hidden search
        /// popup and the hidden upload popup. Sequence numbers are fixed per call site, and loops
        /// such as the option list reuse the same numbers for every item, which the diff relies on.
        /// Any new element needs its own unused number. Every OpenElement or OpenComponent must be
        /// matched by a close in the same order, or later siblings nest wrongly.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Page header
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

            builder.OpenElement(8, "div");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "DyFx FxJyCtFxEd Wh100p PgTp10");

            builder.OpenElement(11, "button");
            builder.AddAttribute(12, "type", "button");
            builder.AddAttribute(13, "id", "ReportBtn");
            builder.AddAttribute(14, "class", ToolButtonClass);
            // The "ot" attribute holds a JSON options string for the client script. Here it
            // carries the button's tooltip text and colours.
            builder.AddAttribute(15, "ot", "{\"Tt\":\"Report\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            // Goes to the report page for the same class and company and keeps the active module
            // in the query string.
            builder.AddAttribute(16, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                Nav.NavigateTo($"/tablereport/{ClassName}/{comp.Id}?module={LayoutState.ActiveModule}")));
            builder.AddMarkupContent(17, "<i class=\"CT-ReportChart FtWt500\"></i>");
            builder.CloseElement();

            builder.OpenElement(18, "button");
            builder.AddAttribute(19, "type", "button");
            builder.AddAttribute(20, "id", "CreateBtn");
            builder.AddAttribute(21, "class", ToolButtonClass);
            builder.AddAttribute(22, "ot", "{\"Tt\":\"Add Data\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            // Goes to the create page, using the same class, company and module values as the
            // report link.
            builder.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                Nav.NavigateTo($"/createglobaltax/{ClassName}/{comp.Id}?module={LayoutState.ActiveModule}")));
            builder.AddMarkupContent(24, "<i class=\"CT-AddFile\"></i>");
            builder.CloseElement();

            builder.OpenElement(25, "button");
            builder.AddAttribute(26, "type", "button");
            builder.AddAttribute(27, "id", "SerachDataBtn");
            builder.AddAttribute(28, "class", ToolButtonClass);
            builder.AddAttribute(29, "ot", "{\"Tt\":\"Search Data\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            // Opens the search popup through DataSearchPopUp. The popup markup below is always in
            // the DOM and is only shown and hidden by script.
            builder.AddAttribute(30, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DataSearchPopUp));
            builder.AddMarkupContent(31, "<i class=\"CT-SearchSolid\"></i>");
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Data table
            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "CrBdWe91 Gp5 Pg8 BrRs20 MnBm10 PgRt5");
            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "FxWhFl100");
            builder.AddAttribute(36, "id", "TableData");
            // On the first render this is false and only the loading text appears. The second
            // render, triggered from OnAfterRenderAsync, mounts the child and captures its
            // reference.
            if (_dataLoaded)
            {
                builder.OpenComponent<IndexHostGlobalTax>(37);
                builder.AddComponentParameter(38, "ModelType", ModelType);
                builder.AddComponentParameter(39, "ClassName", ClassName);
                builder.AddComponentParameter(40, "IsDeletedList", IsDeletedList);
                builder.AddComponentParameter(41, "PagedResult", PagedResult);
                // The child's page changes come back here so the last search can run again with
                // the new page number and size.
                builder.AddComponentParameter(42, "Pagination", EventCallback.Factory.Create<CsPaging>(this, PaginationPgNo));
                // Lets the child ask this page to clear its search state and reload the unfiltered
                // list.
                builder.AddComponentParameter(43, "ResetSearchFromIndex", EventCallback.Factory.Create(this, ResetSearchFromIndex));
                builder.AddComponentReferenceCapture(44, value => _indexHost = (IndexHostGlobalTax)value);
                builder.CloseComponent();
            }
            else
            {
                // Appears only during the very first render, because _dataLoaded is never set back
                // to false.
                builder.AddMarkupContent(45, "<p>Loading data...</p>");
            }
            builder.CloseElement();
            builder.CloseElement();

            // Search popup
            builder.OpenElement(46, "div");
            builder.AddAttribute(47, "id", "DataSearchPopUpDv");
            // Starts hidden through its class. CT.CePp in DataSearchPopUp shows it, and
            // CT.CePpById hides it again after a successful search.
            builder.AddAttribute(48, "class", "ModalCT DyNe");
            // The close button uses an inline DOM onclick, not a Blazor event, so closing the
            // popup does not re-render the component.
            builder.AddMarkupContent(49, "<div class=\"BrBm2_Cr CrBrTe90Lt DyFx FxJyCtSeBn FxAnIsCr\"><h3 class=\"FtSe25\">Search Data</h3>\r\n        <span class=\"CloseBtn FtSe25 FtWt800 CrurPr PnAe CrBdWe CrBrTe BrRs50p BxSwCrTe HrCrBdTe AnCr HrTmRe360Se1o5\" style=\"right:10px; top:10px; height:30px;width:30px;\" onclick=\"CT.CePpById({ id: 'DataSearchPopUpDv',});\">&times;</span></div>");
            builder.OpenElement(50, "div");
            builder.AddAttribute(51, "class", "BrBm2_Cr CrBrTe90Lt PgTp10 PgBm20 OwAo HtMx70vh");
            builder.AddAttribute(52, "id", "SearchDataDv");
            builder.OpenElement(53, "div");
            builder.AddAttribute(54, "id", "TabSearchCr");
            // Markup for the two tab titles. DataSearchPopUp passes Id "TabSearch" to CT.TbCt
            // after the popup opens.
            builder.AddMarkupContent(55, "<div id=\"TabSearchLk\" class=\"BrTp1_Cr BrLt1_Cr BrRt1_Cr CrBrTe\"><div>Date Wise Search</div>\r\n                <div>Fields Wise Search</div></div>");
            builder.OpenElement(56, "div");
            builder.AddAttribute(57, "id", "TabSearchCt");

            // Date wise search tab
            builder.OpenElement(58, "div");
            builder.AddAttribute(59, "id", "TabSearchCt0");
            builder.AddAttribute(60, "class", "Br1 CrBrTe BrRs5");
            builder.OpenElement(61, "div");
            builder.AddAttribute(62, "class", "Pg10");
            builder.OpenElement(63, "div");
            builder.AddAttribute(64, "class", "PgLt10 HtMn50vh DyFx FxDnCn");
            builder.AddMarkupContent(65, "<h3 class=\"MnTp7 MnBm14 Br2 BrRs4 CrBrWe90Lt TtAnCr Pg5 HrCrTe\"><i class=\"CT-SearchLeftSolid\"></i>\r\n                                Search According to Dates\r\n                            </h3>");
            builder.OpenElement(66, "div");
            builder.AddAttribute(67, "class", "FxWhFl100 PlFmCt1 MnRt10 HtMn40vh");
            builder.OpenElement(68, "div");
            builder.AddAttribute(69, "class", "Wh100p Pg14");
            // Submitting this form starts a date search with the current page size and page 1, so
            // a new search never continues from a later page.
            builder.OpenComponent<EditForm>(70);
            builder.AddComponentParameter(71, "Model", csIndexSearch);
            builder.AddComponentParameter(72, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => SearchDateWiseData(PgSize, 1)));
            builder.AddComponentParameter(73, "id", "DateSearchID");
            // The EditContext argument is not used. The inner lambda builds the form body as a
            // RenderFragment.
            builder.AddAttribute(74, "ChildContent", (RenderFragment<EditContext>)(context => dateForm =>
            {
                // Validates csIndexSearch against its own annotations. OnValidSubmit only fires
                // when that check passes.
                dateForm.OpenComponent<DataAnnotationsValidator>(75);
                dateForm.CloseComponent();
                dateForm.OpenComponent<ValidationSummary>(76);
                dateForm.CloseComponent();

                dateForm.OpenElement(77, "div");
                dateForm.AddAttribute(78, "class", "DyFx FxWp FxDnRw Wh100p");

                dateForm.OpenElement(79, "div");
                dateForm.AddAttribute(80, "class", "FxWhFl50 Pg5 MnTp7 DyFx FxDnCn");
                dateForm.OpenElement(81, "div");
                dateForm.AddAttribute(82, "class", "DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv");
                dateForm.OpenElement(83, "input");
                dateForm.AddAttribute(84, "class", "TxBxCnAe Br0 ReFs FtSe14");
                dateForm.AddAttribute(85, "placeholder", "From Date");
                dateForm.AddAttribute(86, "autocomplete", "off");
                dateForm.AddAttribute(87, "id", "ShFromDate");
                // The input is read-only in the browser, so the value shown comes from script.
                // SearchDateWiseData reads it straight from the DOM and overwrites FromDate with
                // what it parses.
                dateForm.AddAttribute(88, "readonly");
                // These data-val attributes are emitted as plain HTML. The Blazor validator checks
                // the model, not these attributes.
                dateForm.AddAttribute(89, "data-val", "true");
                dateForm.AddAttribute(90, "data-val-required", "The Date is required.");
                dateForm.AddAttribute(91, "value", BindConverter.FormatValue(csIndexSearch.FromDate));
                dateForm.AddAttribute(92, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime? value) => csIndexSearch.FromDate = value, csIndexSearch.FromDate));
                dateForm.SetUpdatesAttributeName("value");
                dateForm.CloseElement();
                // An inline script call that empties the From Date input in the DOM. It does not
                // go through the Blazor binder.
                dateForm.AddMarkupContent(93, "<div class=\"PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr\" onclick=\"Empty('ShFromDate')\"><i class=\"CT-DeletePageSolid\"></i></div>");
                dateForm.AddMarkupContent(94, "<label class=\"PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe10 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt\">From Date<span class=\"CrRd\"> *</span></label>");
                dateForm.CloseElement();
                dateForm.CloseElement();

                dateForm.OpenElement(95, "div");
                dateForm.AddAttribute(96, "class", "FxWhFl50 Pg5 MnTp7 DyFx FxDnCn");
                dateForm.OpenElement(97, "div");
                dateForm.AddAttribute(98, "class", "DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv");
                dateForm.OpenElement(99, "input");
                dateForm.AddAttribute(100, "class", "TxBxCnAe Br0 ReFs FtSe14");
                dateForm.AddAttribute(101, "placeholder", "To Date");
                dateForm.AddAttribute(102, "autocomplete", "off");
                // Its id must stay "ShToDate", because SearchDateWiseData looks the value up by
                // this id.
                dateForm.AddAttribute(103, "id", "ShToDate");
                dateForm.AddAttribute(104, "readonly");
                dateForm.AddAttribute(105, "data-val", "true");
                dateForm.AddAttribute(106, "data-val-required", "The Date is required.");
                dateForm.AddAttribute(107, "value", BindConverter.FormatValue(csIndexSearch.ToDate));
                dateForm.AddAttribute(108, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime? value) => csIndexSearch.ToDate = value, csIndexSearch.ToDate));
                dateForm.SetUpdatesAttributeName("value");
                dateForm.CloseElement();
                dateForm.AddMarkupContent(109, "<div class=\"PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr\" onclick=\"Empty('ShToDate')\"><i class=\"CT-DeletePageSolid\"></i></div>");
                dateForm.AddMarkupContent(110, "<label class=\"PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe10 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt\">To Date<span class=\"CrRd\"> *</span></label>");
                dateForm.CloseElement();
                dateForm.CloseElement();

                dateForm.CloseElement();

                // A plain submit button inside the EditForm, so clicking it runs validation and
                // then OnValidSubmit.
                dateForm.AddMarkupContent(111, "<div class=\"DyFx FxDnRw FxJyCtCr Wh100p\"><div><button type=\"submit\" class=\"Bn Pg5 Pg5 Br2 CrBrBe CrBdBe80Lt CrBe30Lt HrTmSeo94\">Search</button></div></div>");
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Field wise search tab
            builder.OpenElement(112, "div");
            builder.AddAttribute(113, "id", "TabSearchCt1");
            builder.AddAttribute(114, "class", "Br1 CrBrTe BrRs5");
            builder.OpenElement(115, "div");
            builder.AddAttribute(116, "class", "Pg10");
            builder.OpenElement(117, "div");
            builder.AddAttribute(118, "class", "PgLt10 HtMn50vh DyFx FxDnCn");
            builder.AddMarkupContent(119, "<h3 class=\"MnTp7 MnBm14 Br2 BrRs4 CrBrWe90Lt TtAnCr Pg5 HrCrTe\"><i class=\"CT-SearchLeftSolid\"></i>\r\n                                Search According to Multiple Fields\r\n                            </h3>");
            builder.OpenElement(120, "div");
            builder.AddAttribute(121, "class", "FxWhFl100 PlFmCt1 MnRt10 HtMn40vh");
            builder.OpenElement(122, "div");
            builder.AddAttribute(123, "class", "Wh100p");

            builder.OpenElement(124, "div");
            builder.AddAttribute(125, "class", "DyFx FxDnRw Wh100p");
            builder.OpenElement(126, "div");
            builder.AddAttribute(127, "class", "FxWhFl100 Pg5 MnBm7");
            builder.OpenElement(128, "div");
            builder.AddAttribute(129, "class", "TtBxFlStDiv");
            builder.OpenElement(130, "div");
            builder.AddAttribute(131, "class", "TtBxFlSt");
            builder.OpenElement(132, "div");
            builder.AddAttribute(133, "class", "TxBxCnAeCr DyFx FxAnIsCr Wh100p");
            builder.OpenElement(134, "select");
            builder.AddAttribute(135, "id", "SearchInputOpt");
            builder.AddAttribute(136, "class", "TxBxCnAe CrBrTe FtSe14");
            // Bound to SelectedFieldName. The option with an empty value yields an empty string,
            // which AddSearchInput treats as no choice.
            builder.AddAttribute(137, "value", BindConverter.FormatValue(SelectedFieldName));
            builder.AddAttribute(138, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => SelectedFieldName = value, SelectedFieldName));
            builder.SetUpdatesAttributeName("value");
            builder.OpenElement(139, "option");
            // A value attribute with no text gives this placeholder option an empty value.
            builder.AddAttribute(140, "value");
            builder.AddContent(141, "Select Field");
            builder.CloseElement();
            // Guards against an empty or null list. In that case only the placeholder option is
            // offered.
            if (PropertyList != null && PropertyList.Any())
            {
                foreach (var property in PropertyList)
                {
                    builder.OpenElement(142, "option");
                    builder.AddAttribute(143, "value", property.PropertyName);
                    builder.AddContent(144, property.DisplayName);
                    builder.CloseElement();
                }
            }
            builder.CloseElement();
            builder.OpenElement(145, "div");
            builder.AddAttribute(146, "class", "DyFx FxJyCtCr FxAnIsCr Ht100p Wh70p MnLt5");
            builder.OpenElement(147, "button");
            builder.AddAttribute(148, "class", "Bn Pg5 Br2 CrBrGn CrBdGn80Lt CrBk");
            builder.AddAttribute(149, "type", "button");
            // Adds a filter row for the selected field through AddSearchInput.
            builder.AddAttribute(150, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddSearchInput));
            builder.AddContent(151, "Add");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(152, "div");
            builder.AddAttribute(153, "style", "height:35vh;");
            builder.OpenComponent<EditForm>(154);
            builder.AddComponentParameter(155, "Model", csIndexSearch);
            // Starts a field search with the current page size and page 1.
            builder.AddComponentParameter(156, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => SearchFilterWiseData(PgSize, 1)));
            builder.AddComponentParameter(157, "id", "FilterSearchID");
            builder.AddAttribute(158, "ChildContent", (RenderFragment<EditContext>)(context => filterForm =>
            {
                filterForm.OpenComponent<DataAnnotationsValidator>(159);
                filterForm.CloseComponent();
                filterForm.OpenComponent<ValidationSummary>(160);
                filterForm.CloseComponent();
                // SearchFilterWiseData does not read this hidden field. It sets CompId from
                // comp.Id itself.
                filterForm.OpenElement(161, "input");
                filterForm.AddAttribute(162, "type", "hidden");
                filterForm.AddAttribute(163, "name", "CompId");
                filterForm.AddAttribute(164, "value", comp.Id);
                filterForm.CloseElement();

                filterForm.OpenElement(165, "div");
                filterForm.AddAttribute(166, "class", "PgLtRt10 PgTpBm5 CrBrTe Br2 BrRs5");
                filterForm.AddAttribute(167, "id", "SearchInputDiv");
                filterForm.AddAttribute(168, "style", "overflow:auto;height:25vh;");
                // With no rows added, a prompt is shown instead of inputs. A submit then posts an
                // empty IndexSearchList.
                if (SearchControls == null || !SearchControls.Any())
                {
                    filterForm.AddMarkupContent(169, "<h3 class=\"TtAnCr\">\r\n                                                        Please select a field from above DropDown and Click on Add Button!\r\n                                                    </h3>");
                }
                else
                {
                    // The row's Type string selects the editor. A Type other than "string", "int",
                    // "bool" or "DateTime" renders an empty cell with only the remove icon.
                    foreach (var item in SearchControls)
                    {
                        filterForm.OpenElement(170, "div");
                        filterForm.AddAttribute(171, "class", "DyFx MnTp10 MnBm10 Pg5");
                        filterForm.OpenElement(172, "div");
                        filterForm.AddAttribute(173, "class", "FxGw1");

                        if (item.Type == "string")
                        {
                            filterForm.OpenElement(174, "div");
                            filterForm.AddAttribute(175, "class", "DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv");
                            filterForm.OpenElement(176, "input");
                            filterForm.AddAttribute(177, "class", "TxBxCnAe FtSe12 Br0 ReFs");
                            filterForm.AddAttribute(178, "type", "text");
                            filterForm.AddAttribute(179, "placeholder", item.Name);
                            filterForm.AddAttribute(180, "value", BindConverter.FormatValue(item.TextSearch));
                            // Each binder closes over this iteration's item, so typing in a row
                            // updates only that row's CsIndexSearch.
                            filterForm.AddAttribute(181, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => item.TextSearch = value, item.TextSearch));
                            filterForm.SetUpdatesAttributeName("value");
                            filterForm.CloseElement();
                            filterForm.OpenElement(182, "label");
                            filterForm.AddAttribute(183, "class", FloatingLabelClass);
                            filterForm.AddContent(184, item.Name);
                            filterForm.CloseElement();
                            filterForm.CloseElement();
                        }
                        else if (item.Type == "int")
                        {
                            filterForm.OpenElement(185, "div");
                            filterForm.AddAttribute(186, "class", "DyFx Gp25 FxWp");

                            filterForm.OpenElement(187, "div");
                            filterForm.AddAttribute(188, "class", InputFrameClass);
                            filterForm.OpenElement(189, "input");
                            filterForm.AddAttribute(190, "class", "TxBxCnAe FtSe12 Br0 ReFs");
                            filterForm.AddAttribute(191, "type", "text");
                            filterForm.AddAttribute(192, "placeholder", "Start " + item.Name);
                            filterForm.AddAttribute(193, "value", BindConverter.FormatValue(item.IntSearchFrom));
                            filterForm.AddAttribute(194, "onchange", EventCallback.Factory.CreateBinder(this, (decimal? value) => item.IntSearchFrom = value, item.IntSearchFrom));
                            filterForm.SetUpdatesAttributeName("value");
                            filterForm.CloseElement();
                            filterForm.OpenElement(195, "label");
                            filterForm.AddAttribute(196, "class", FloatingLabelClass);
                            filterForm.AddContent(197, "Start ");
                            filterForm.AddContent(198, item.Name);
                            filterForm.CloseElement();
                            filterForm.CloseElement();

                            filterForm.OpenElement(199, "div");
                            filterForm.AddAttribute(200, "class", InputFrameClass);
                            filterForm.OpenElement(201, "input");
                            filterForm.AddAttribute(202, "class", "TxBxCnAe FtSe12 Br0 ReFs");
                            filterForm.AddAttribute(203, "type", "text");
                            filterForm.AddAttribute(204, "placeholder", "End " + item.Name);
                            filterForm.AddAttribute(205, "value", BindConverter.FormatValue(item.IntSearchTo));
                            filterForm.AddAttribute(206, "onchange", EventCallback.Factory.CreateBinder(this, (decimal? value) => item.IntSearchTo = value, item.IntSearchTo));
                            filterForm.SetUpdatesAttributeName("value");
                            filterForm.CloseElement();
                            filterForm.OpenElement(207, "label");
                            filterForm.AddAttribute(208, "class", FloatingLabelClass);
                            filterForm.AddContent(209, "End ");
                            filterForm.AddContent(210, item.Name);
                            filterForm.CloseElement();
                            filterForm.CloseElement();

                            filterForm.CloseElement();
                        }
                        else if (item.Type == "bool")
                        {
                            filterForm.OpenElement(211, "div");
                            filterForm.AddAttribute(212, "class", "DyFx Br1 CrBrTe BrRs4 PgTpBm7 PgLt12");
                            filterForm.OpenElement(213, "input");
                            filterForm.AddAttribute(214, "class", "Pg15");
                            filterForm.AddAttribute(215, "type", "checkbox");
                            filterForm.AddAttribute(216, "value", "true");
                            filterForm.AddAttribute(217, "checked", BindConverter.FormatValue(item.BoolSearch));
                            filterForm.AddAttribute(218, "onchange", EventCallback.Factory.CreateBinder(this, (bool? value) => item.BoolSearch = value, item.BoolSearch));
                            filterForm.SetUpdatesAttributeName("checked");
                            filterForm.CloseElement();
                            filterForm.OpenElement(219, "label");
                            filterForm.AddAttribute(220, "class", "FxGw1");
                            filterForm.AddContent(221, item.Name);
                            filterForm.CloseElement();
                            filterForm.CloseElement();
                        }
                        else if (item.Type == "DateTime")
                        {
                            filterForm.OpenElement(222, "div");
                            filterForm.AddAttribute(223, "class", "DyFx Gp25 FxWp AttributeBasedCalendar");
                            filterForm.AddAttribute(224, "ot", "{\"rangeInput\" : { \"startDateInput\": \"IDfrom_" + item.Name + "\", \"endDateInput\": \"IDto_" + item.Name + "\" }, \"CsNextIcon\" : \"CT-ArrowRightCircleSolid\", \"CsPrevIcon\" : \"CT-ArrowLeftCircleSolid\", \"Width\" : { \"Mobile\": \"70vw\", \"Tablet\": \"250px\", \"Desktop\": \"300px\" }, \"FixedCalendar\" : { \"ScrollDivId\": \"RenderBody\" } } ");

                            filterForm.OpenElement(225, "div");
                            filterForm.AddAttribute(226, "class", InputFrameClass);
                            filterForm.OpenElement(227, "input");
                            filterForm.AddAttribute(228, "id", "IDfrom_" + item.Name);
                            filterForm.AddAttribute(229, "class", "TxBxCnAe FtSe12 BrNe ReFs StartInputCalendar PnRe");
                            filterForm.AddAttribute(230, "type", "text");
                            filterForm.AddAttribute(231, "autocomplete", "off");
                            filterForm.AddAttribute(232, "readonly", "readonly");
                            filterForm.AddAttribute(233, "placeholder", item.Name + " From");
                            // Reads are formatted through BindConverter. ApplySearchFieldMapping
                            // later turns the bound DateTime into a string and parses it back
                            // before posting.
                            filterForm.AddAttribute(234, "value", BindConverter.FormatValue(item.DateSearchFrom));
                            filterForm.AddAttribute(235, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime? value) => item.DateSearchFrom = value, item.DateSearchFrom));
                            filterForm.SetUpdatesAttributeName("value");
                            filterForm.CloseElement();
                            filterForm.OpenElement(236, "label");
                            filterForm.AddAttribute(237, "class", FloatingLabelClass);
                            filterForm.AddContent(238, item.Name);
                            filterForm.AddContent(239, " From");
                            filterForm.CloseElement();
                            filterForm.CloseElement();

                            filterForm.OpenElement(240, "div");
                            filterForm.AddAttribute(241, "class", InputFrameClass);
                            filterForm.OpenElement(242, "input");
                            filterForm.AddAttribute(243, "id", "IDto_" + item.Name);
                            filterForm.AddAttribute(244, "class", "TxBxCnAe FtSe12 BrNe ReFs EndInputCalendar");
                            filterForm.AddAttribute(245, "type", "text");
                            filterForm.AddAttribute(246, "autocomplete", "off");
                            filterForm.AddAttribute(247, "readonly", "readonly");
                            filterForm.AddAttribute(248, "placeholder", item.Name + " To");
                            filterForm.AddAttribute(249, "value", BindConverter.FormatValue(item.DateSearchTo));
                            filterForm.AddAttribute(250, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime? value) => item.DateSearchTo = value, item.DateSearchTo));
                            filterForm.SetUpdatesAttributeName("value");
                            filterForm.CloseElement();
                            filterForm.OpenElement(251, "label");
                            filterForm.AddAttribute(252, "class", FloatingLabelClass);
                            filterForm.AddContent(253, item.Name);
                            filterForm.AddContent(254, " To");
                            filterForm.CloseElement();
                            filterForm.CloseElement();

                            filterForm.CloseElement();
                        }

                        filterForm.CloseElement();

                        filterForm.OpenElement(255, "div");
                        filterForm.AddAttribute(256, "class", "PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr");
                        // Passes this row's own object, so RemoveSearchInput removes exactly this
                        // instance even when two rows show the same field.
                        filterForm.AddAttribute(257, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveSearchInput(item)));
                        filterForm.AddMarkupContent(258, "<i class=\"CT-DeletePageSolid CrurPr\"></i>");
                        filterForm.CloseElement();

                        filterForm.CloseElement();
                    }
                }
                filterForm.CloseElement();

                // Submitting runs the validator on csIndexSearch first. The row values ride along
                // in SearchControls and are copied into the request by ApplySearchFieldMapping.
                filterForm.AddMarkupContent(259, "<div class=\"DyFx FxDnRw FxJyCtCr Wh100p MnTp10\"><div><button type=\"submit\" class=\"Bn Pg5 Br2 CrBrBe CrBdBe80Lt CrBe30Lt HrTmSeo94\">Search</button></div></div>");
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

            // Upload popup
            builder.OpenElement(260, "div");
            // The upload popup starts hidden and closes through the same inline CT.CePpById
            // pattern as the search popup.
            builder.AddAttribute(261, "id", "ExcelUploadPopUpDv");
            builder.AddAttribute(262, "class", "ModalCT DyNe");
            builder.AddMarkupContent(263, "<div class=\"BrBm2 CrBrTe90Lt DyFx FxJyCtSeBn FxAnIsCr\"><h3 class=\"FtSe25\">Upload Excel</h3>\r\n        <span class=\"CloseBtn FtSe25 FtWt800 CrurPr PnAe CrBdWe CrBrTe BrRs50p BxSwCrTe HrCrBdTe AnCr HrTmRe360Se1o5\" style=\"right:10px; top:10px; height:30px;width:30px;\" onclick=\"CT.CePpById({ id: 'ExcelUploadPopUpDv',});\">&times;</span></div>");
            builder.OpenElement(264, "div");
            builder.AddAttribute(265, "class", "BrBm2 CrBrTe90Lt PgTp10 PgBm20 OwAo HtMx70vh");
            builder.AddAttribute(266, "id", "UploadCsvView");
            // Renders UploadCsv closed over ModelType. OnParametersSetAsync has no await, so it
            // finishes before the first render and has either set ModelType or thrown by the time
            // this runs.
            builder.OpenComponent<DynamicComponent>(267);
            builder.AddComponentParameter(268, "Type", UploadCsvComponentType);
            // A new dictionary is built on every render. The upload component's OnBtnInIndex
            // callback ends in OnBtnInIndexDataProxy, which reloads the child list.
            builder.AddComponentParameter(269, "Parameters", new Dictionary<string, object>
            {
                ["OnBtnInIndex"] = EventCallback.Factory.Create(this, OnBtnInIndexDataProxy)
            });
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(270, "<div class=\"DyFx AnCr PgTp20 PgBm20\"><h3>Thank You!</h3></div>");
            builder.CloseElement();
        }

        /// <summary>
        /// Trace: the first render leaves the table empty. This method then sets _dataLoaded and
        /// re-renders, which mounts the child and fills _indexHost. The next call, with firstRender
        /// false, passes the check below and loads page PgNo of size PgSize once.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // First render: mark data as ready
            if (firstRender)
            {
                _dataLoaded = true;      // Mark as ready
                // Without this call the child would not mount until some unrelated event caused a
                // render.
                StateHasChanged();       // Force update
            }

            // NOW safe to call anything on _indexHost because it is rendered for real
            if (_dataLoaded && _indexHost != null && !_firstRenderCompleted)
            {
                // Set before the awaits, so a render that happens while LoadIndexData is running
                // cannot start a second load.
                _firstRenderCompleted = true;

                // Call LoadIndexData here so the child is guaranteed to exist
                await _indexHost.LoadIndexData(PgNo, PgSize, IsDeletedList);

                // Runs after the first data load so the client scripts work on the rendered rows.
                // The three calls are awaited in turn.
                await JS.InvokeVoidAsync("CT.ItCr"); await JS.InvokeVoidAsync("CT.ItTlTp"); await JS.InvokeVoidAsync("InitTable");
            }
        }

        /// <summary>
        /// Runs on each parameter change, including navigation to another ClassName. It re-resolves
        /// ModelType, creates a new ModelInstance and rebuilds PropertyList each time. It has no
        /// await, so it completes synchronously.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            RefreshModelMetadata(ClassName);
            base.OnParametersSet();
            if (string.IsNullOrWhiteSpace(CompId))
            {
                // A blank CompId stops the page here, before any type lookup.
                throw new InvalidOperationException("CompId is required in route.");
            }

            // Automatically resolve the model type by class name
            ModelType = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()).FirstOrDefault(t =>
                t.Name == ClassName);

            if (ModelType == null)
                throw new Exception($"Model '{ClassName}' not found.");

            // Needs a public parameterless constructor on the model type. Otherwise Activator
            // throws MissingMethodException.
            ModelInstance = Activator.CreateInstance(ModelType);

            // Must run after ModelType is set, because LoadPropertyList returns early with the old
            // list when ModelType is null.
            LoadPropertyList();
        }

        /// <summary>
        /// The PgSize parameter hides the field of the same name, so the size sent is whatever the
        /// caller passed. That is the field's value from the form, or the child's chosen size from
        /// PaginationPgNo.
        /// </summary>
        public async Task SearchDateWiseData(int PgSize, int PgSelected)
        {

            await JS.InvokeVoidAsync("ShowLoader");
            // Reads both date inputs from the DOM through script, because their values are set on
            // the client rather than through the Blazor binding.
            string fromDateStr = await JS.InvokeAsync<string>("GetInputValueById", "ShFromDate");
            string toDateStr = await JS.InvokeAsync<string>("GetInputValueById", "ShToDate");

            // TryParse uses the current culture. An empty or unparsable string, for example "",
            // leaves FromDate null rather than keeping the old value.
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

            // Each call overwrites the company, paging and list flag on the shared object. The
            // body therefore always matches this request's page, for example PageSize 25 and
            // PageSelectedNum 1 for a fresh search.
            csIndexSearch.CompId = comp.Id;
            csIndexSearch.PageSize = PgSize;
            csIndexSearch.PageSelectedNum = PgSelected;
            csIndexSearch.IsDeletedList = IsDeletedList;

            // Gets a client for the API that GetApiName picks for this class.
            HttpClient _client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            // Posts the whole csIndexSearch as JSON. For a class named TaxRate the relative path
            // is "TaxRate/DateSearch".
            HttpResponseMessage response = await _client.PostAsJsonAsync($"{ClassName}/DateSearch", csIndexSearch);

            if (response.IsSuccessStatusCode)
            {
                var stream = await response.Content.ReadAsStreamAsync();

                // Create GenericPagedResult<ModelType>, the shape of every list reply
                var resultType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);
                // Case-insensitive matching lets camel-case JSON names fill the Pascal-case
                // properties.
                var indexResult = await JsonSerializer.DeserializeAsync(stream, resultType, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                // The "DateList" tag goes into the paging model. It is the string PaginationPgNo
                // switches on to re-run a date search for another page.
                PagedResult = await _pagingHelper.BuildPagingModelForBlazor(indexResult, (PgSize, PgSelected), comp.Id, "DateList", ModelType);

                // The loader is hidden and the component re-rendered before the table script runs,
                // so the script sees the new rows. The popup is then closed.
                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();

                await JS.InvokeVoidAsync("CT.ItTlTp"); await JS.InvokeVoidAsync("InitTable");
                await JS.InvokeVoidAsync("CT.CePpById", new { id = "DataSearchPopUpDv" });
            }
            else
            {
                // A failed status shows the error popup. PagedResult keeps its previous value.
                await JS.InvokeVoidAsync("PopUpError");
            }

            StateHasChanged(); // Force UI update
        }

        /// <summary>
        /// Trace: if SelectedFieldName is "Rate" and PropertyList has PropertyName "Rate" with
        /// DisplayName "Tax Rate" and Value "int", a row named "Tax Rate" with type "int" is added.
        /// An empty selection, or a name not in the list, adds nothing.
        /// </summary>
        private async void AddSearchInput()
        {
            if (string.IsNullOrWhiteSpace(SelectedFieldName)) // Ensure a field is selected
                return;

            var selectedProperty = PropertyList.FirstOrDefault(x => x.PropertyName == SelectedFieldName);
            if (selectedProperty is null)
                return;

            // The row stores the display name, not the property name. ApplySearchFieldMapping
            // translates it before the request is sent.
            SearchControls.Add(new CsIndexSearch
            {
                Name = selectedProperty.DisplayName,
                Type = selectedProperty.Value
            });

            // Before the first load completes, the client script is not run. The EventCallback
            // that invoked this method still re-renders.
            if (_firstRenderCompleted)
            {
                StateHasChanged();
                // Yield lets the render containing the new row reach the DOM before CT.ItCr runs
                // over it.
                await Task.Yield();
                await JS.InvokeVoidAsync("CT.ItCr");
            }
        }
        /// <summary>
        /// Fills PropertyList by calling GetClassMember&lt;ModelType&gt;.GetPropertyDisplayName on
        /// a new model instance through reflection. If that method does not exist, GetMethod
        /// returns null and the Invoke call throws.
        /// </summary>
        private void LoadPropertyList()
        {
            if (ModelType == null)
                return;

            // 1. Create an instance of the model type
            var modelInstance = Activator.CreateInstance(ModelType);

            // 2. Build the generic GetClassMember<T> type
            var genericClassMemberType = typeof(GetClassMember<>).MakeGenericType(ModelType);

            // 3. Create an instance of GetClassMember<T>
            var classMemberInstance = Activator.CreateInstance(genericClassMemberType);

            // 4. Invoke GetPropertyDisplayName(modelInstance)
            var method = genericClassMemberType.GetMethod("GetPropertyDisplayName");

            // The model instance is passed as the only argument.
            var result = method.Invoke(classMemberInstance, new object[] { modelInstance });

            // 5. Convert to List<SearchDataDropDown>
            PropertyList = result as List<SearchDataDropDown> ?? new();
        }




        /// <summary>
        /// Builds the request copy of SearchControls. Each row's display name is turned into the
        /// name from GetClassMember's GetPropertyName dictionary, and date values are normalised.
        /// SearchControls itself is left unchanged, so the rows on screen keep their display names.
        /// </summary>
        private List<CsIndexSearch> ApplySearchFieldMapping()
        {
            if (ModelType == null)
                return new List<CsIndexSearch>();

            // Reflection section
            var modelInstance = Activator.CreateInstance(ModelType);
            var genericClassMemberType = typeof(GetClassMember<>).MakeGenericType(ModelType);
            var classMemberInstance = Activator.CreateInstance(genericClassMemberType);

            var methodInfo = genericClassMemberType.GetMethod("GetPropertyName");
            var rawResult = methodInfo.Invoke(classMemberInstance, new object[] { modelInstance });

            var dictionary = rawResult as Dictionary<string, string>;
            // If GetPropertyName does not return a string-to-string dictionary, no filters are
            // sent at all.
            if (dictionary is null)
                return new List<CsIndexSearch>();

            // Convert all properties (String -> displayName, DateTime -> convert)
            var convertedList = SearchControls.Select(x => new CsIndexSearch
            {
                Name = dictionary.ContainsKey(x.Name) ? dictionary[x.Name] : x.Name,
                Type = x.Type,
                TextSearch = x.TextSearch,
                IntSearchTo = x.IntSearchTo,
                IntSearchFrom = x.IntSearchFrom,
                BoolSearch = x.BoolSearch,
                DateSearchFrom = null, // normalized later
                DateSearchTo = null,
                TempDateFrom = Convert.ToString(x.DateSearchFrom),
                TempDateTo = Convert.ToString(x.DateSearchTo)
            }).ToList();

            // Post-process DateTime fields → convert back to DateTime
            foreach (var item in convertedList)
            {
                // Convert DateSearchFrom
                if (!string.IsNullOrWhiteSpace(item.TempDateFrom) &&
                    DateTime.TryParse(item.TempDateFrom, out var dtFrom))
                {
                    // Parsing the default text drops any fraction of a second, so for example
                    // 10:15:30.500 comes back as 10:15:30.
                    item.DateSearchFrom = dtFrom;
                }

                // Convert DateSearchTo
                if (!string.IsNullOrWhiteSpace(item.TempDateTo) &&
                    DateTime.TryParse(item.TempDateTo, out var dtTo))
                {
                    item.DateSearchTo = dtTo;
                }

                // Cleanup back to null
                item.TempDateFrom = null;
                item.TempDateTo = null;
            }

            return convertedList;
        }

        /// <summary>
        /// Same flow as SearchDateWiseData, but the filters come from the added rows and the reply
        /// is tagged "FilterList". FromDate and ToDate are not cleared here, so values left by an
        /// earlier date search are posted too.
        /// </summary>
        public async Task SearchFilterWiseData(int PgSize, int PgSelected)
        {

            await JS.InvokeVoidAsync("ShowLoader");

            // Rebuilt on every call from the current rows, so removed rows and edited values take
            // effect at once.
            csIndexSearch.IndexSearchList = ApplySearchFieldMapping();

            csIndexSearch.CompId = comp.Id;
            csIndexSearch.PageSize = PgSize;
            csIndexSearch.PageSelectedNum = PgSelected;
            csIndexSearch.IsDeletedList = IsDeletedList;

            HttpClient _client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            // For a class named TaxRate the relative path is "TaxRate/FilterSearch".
            HttpResponseMessage response = await _client.PostAsJsonAsync($"{ClassName}/FilterSearch", csIndexSearch);

            if (response.IsSuccessStatusCode)
            {
                var stream = await response.Content.ReadAsStreamAsync();

                // Create GenericPagedResult<ModelType>
                var tupleType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);

                var indexResult = await JsonSerializer.DeserializeAsync(stream, tupleType, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                // The "FilterList" tag makes PaginationPgNo route page changes back to this
                // method.
                PagedResult = await _pagingHelper.BuildPagingModelForBlazor(indexResult, (PgSize, PgSelected), comp.Id, "FilterList", ModelType);
                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();
                // The same order as the date search: render the new rows, run the table scripts,
                // then close the popup.
                await JS.InvokeVoidAsync("CT.ItTlTp"); await JS.InvokeVoidAsync("InitTable");
                await JS.InvokeVoidAsync("CT.CePpById", new { id = "DataSearchPopUpDv" });
            }
            else
            {
                await JS.InvokeVoidAsync("PopUpError");
            }

            StateHasChanged(); // Force UI update
        }


        /// <summary>
        /// Removes by reference, so only the clicked row goes even if two rows show the same field.
        /// The EventCallback that invokes this method re-renders after it returns at its first
        /// await.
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
        /// Shows the popup with the given size classes, then sets up the calendar and tabs. The
        /// setup only happens when a layout is present, so without one the popup opens without
        /// them.
        /// </summary>
        private async Task DataSearchPopUp()
        {
            await JS.InvokeVoidAsync("ShowLoader");

            var config = new { id = "DataSearchPopUpDv", popup = 0, divclass = "ModalCT CrBdWe Pg10 BrRs20 Wh95vw Sl:Wh70vw Mm:Wh60vw Sl:Wh40vw HtMx95vh PnRe MnLtAo MnRtAo MnTp65" };
            await JS.InvokeVoidAsync("CT.CePp", config);
            await JS.InvokeVoidAsync("HideLoader");

            if (this.LayoutState.Layout is not null)
            {
                // Runs after the popup is shown so the calendar script can find the date inputs
                // inside it.
                await this.LayoutState.Layout.InitCalendar(); // init calendar after render 
                var options = new
                {
                    Id = "TabSearch",
                    Active = 0,
                    NavAlign = "Top",
                    NavWidthPercent = 28,
                    NavLinkHeightPx = 40
                };

                await JS.InvokeVoidAsync("CT.TbCt", options);
            }
        }

        /// <summary>
        /// Stores the child's chosen page and size, then re-runs the search named by
        /// CurrentSearchType. Any other value only updates PgNo and PgSize. The search calls are
        /// started but not awaited, so this returns before the request finishes.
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
        /// Clears local search state and asks the child to reload from page 1 with 25 rows.
        /// PagedResult is not cleared here.
        /// </summary>
        private async Task ResetSearchFromIndex()
        {
            // Reset paging + search filters locally
            PgNo = 1;
            PgSize = 25;
            // A new instance drops the old date range and filter list, and both EditForms bind to
            // it on the next render.
            csIndexSearch = new CsIndexSearch();
            SearchControls.Clear();
            SelectedFieldName = string.Empty;

            // Reload index ONCE
            if (_indexHost != null)
            {
                // Skipped before the child has mounted. The final StateHasChanged still re-renders
                // the cleared filter inputs.
                await _indexHost.ResetAndReload(PgNo, PgSize, IsDeletedList);
            }

            StateHasChanged();
        }

        /// <summary>
        /// Called after an upload. It reloads the child at the current page and size rather than
        /// resetting them, and does nothing before the child has mounted.
        /// </summary>
        private async Task OnBtnInIndexDataProxy()
        {
            if (_indexHost == null) return;
            await _indexHost.ResetAndReload(PgNo, PgSize, IsDeletedList);
        }

        /// <summary>
        /// Computed on each read. It returns null while ModelType is unset, otherwise UploadCsv
        /// closed over ModelType.
        /// </summary>
        private Type UploadCsvComponentType
        {
            get
            {
                if (ModelType == null) return null;
                // Build UploadCsv<ModelType> at runtime (generic closed type)
                return typeof(UploadCsv<>).MakeGenericType(ModelType);
            }
        }

        [Inject] private SearchEventService SearchEvents { get; set; }
    }
}
