/*
 * Renders a list page for one kind of stock transaction and runs its searches; the route's class
 * name and transaction type choose which kind. On every parameter set, reflection finds the model
 * type from ClassName, and the type's searchable properties fill the field dropdown. The first
 * render shows only a loading text. On the next render the IndexHostSkTn child appears, and once
 * its reference is captured it loads the first page; later reloads go through its ResetAndReload.
 * Date and field searches post the shared csIndexSearch to the type's API and turn the reply into
 * a paged result tagged "DateList" or "FilterList" for the host, whose page changes come back
 * through PaginationPgNo and rerun the matching search. Navigation events bring back the live,
 * unfiltered list, and the deleted-list flag goes along with every load and search.
 */
using CsvHelper.Configuration;
using CalteMex.Components.Base;
using PelmeNia.OtherMethods;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using System.Threading.Tasks;
using PelmeNia.Pagination;
using System.Linq.Expressions;
using System.Reflection;
using Microsoft.AspNetCore.Components.Web;
using CalteMex.Components.GenericPages;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Components.Routing;

namespace CalteMex.Components.InventoryPages.StoreStockTransaction
{
    /// <summary>
    /// Route values. ClassName is a type's simple name. CompId is not declared in this class, and
    /// OnParametersSetAsync requires it. TranTypeId and TranTypeName go into API queries, the
    /// heading and the create link.
    /// </summary>
    [Route("/indexstocktran/{ClassName}/{CompId}/{TranTypeId}/{TranTypeName}")]
    public class IndexStockTran : BasePage, IDisposable {

        /// <summary>
        /// Class lists shared by the toolbar buttons, the text and range inputs and their labels,
        /// so every copy stays the same.
        /// </summary>
        private const string ToolbarButtonClass = "CrBdWe CrBrTe BrRs18 PgTpBm3 PgLtRt5 FtSe19 PgTpBm1 BxSwCrGy HrTmSeo94 MnRt3 ToolTipButton PnRe";
        private const string InputBoxClass = "DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv";
        private const string RangeBoxClass = "FxWhFl48 TxBxCnAeCr DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv";
        private const string SearchLabelClass = "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt";
        private const string DateLabelClass = "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe10 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt";

        /// <summary>
        /// Compared with Type.Name across all loaded assemblies, so it carries no namespace. It
        /// also forms the API path, as in "{ClassName}/DateSearch", and the report and create
        /// links.
        /// </summary>
        [Parameter] public string ClassName { get; set; } = default!;
        /// <summary>
        /// Sent as a query value to both search endpoints and placed in the create link. It is also
        /// passed to the host on every ResetAndReload.
        /// </summary>
        [Parameter] public string TranTypeId { get; set; } = null!;
        [Parameter] public string TranTypeName { get; set; } = null!;

        /// <summary>
        /// Set in OnParametersSetAsync. At run time it closes GenericPagedResult&lt;&gt;,
        /// GetClassMember&lt;&gt; and UploadCsv&lt;&gt;, so the list, the searches and the upload
        /// all work on one model.
        /// </summary>
        public Type? ModelType { get; set; }
        public object? ModelInstance { get; set; }
        /// <summary>
        /// Filled by the two searches from the paging helper and passed to the host on each render.
        /// Reset and LoadDeleted set it back to null.
        /// </summary>
        public object? PagedResult { get; set; }   // type depends on model

        /// <summary>
        /// Request body for both searches. The date and field forms bind to it, and each search
        /// sets company, page, size and the deleted flag before posting. Reset replaces it with a
        /// new object instead of clearing its values.
        /// </summary>
        CsIndexSearch csIndexSearch = new CsIndexSearch();

        /// <summary>
        /// Current page and size, used for the first load and every host reload. PaginationPgNo
        /// overwrites them, and reset restores 1 and 25.
        /// </summary>
        private int PgNo = 1;
        private int PgSize = 25;

        private readonly BuildPagingModelForBlazorHelper _pagingHelper = new();
        public SearchDataDropDown? SelectedField { get; set; }
        /// List<SearchDataDropDown> is a Generic Class for Both Index Search and Report Search
        public List<SearchDataDropDown> PropertyList { get; set; } = new();
        /// <summary>
        /// One entry per field added from the dropdown, in the order added. Each entry holds the
        /// values its inputs bind to. The same field can be added more than once, and each copy is
        /// its own entry.
        /// </summary>
        private List<CsIndexSearch> SearchControls = new();
        /// <summary>
        /// Bound to the dropdown. It holds a PropertyName, or an empty value when "Select Field" is
        /// chosen.
        /// </summary>
        public string? SelectedFieldName { get; set; }

        /// <summary>
        /// Captured from the render tree once _dataLoaded lets the host render, and null until
        /// then. Every reload path returns early or skips while it is null.
        /// </summary>
        private IndexHostSkTn? _indexHost;
        /// <summary>
        /// Set once the host has loaded its first page. It keeps that load to a single run and
        /// holds back the script calls in AddSearchInput and RemoveSearchInput until then.
        /// </summary>
        private bool _firstRenderCompleted = false;
        /// <summary>
        /// False on the first render, so only the loading text appears. OnAfterRenderAsync sets it,
        /// and the next render creates the host.
        /// </summary>
        private bool _dataLoaded = false;
        /// <summary>
        /// Set by LoadDeleted; opening the list's address again sets it back. It is forwarded to the
        /// host and to every search request.
        /// </summary>
        private bool IsDeletedList = false;

        /// <summary>
        /// Closes UploadCsv&lt;&gt; over ModelType so the upload component is typed to the listed
        /// model. It returns null until the model type is known.
        /// </summary>
        private Type? UploadCsvComponentType
        {
            get
            {
                if (ModelType == null) return null;
                return typeof(UploadCsv<>).MakeGenericType(ModelType);
            }
        }

        [Inject]
        private SearchEventService SearchEvents { get; set; }

        /// <summary>
        /// Builds the whole page by hand: heading and toolbar, the data table area, the search
        /// popup with its date and field tabs, and the upload popup. Each call site has a fixed
        /// sequence number, as the render diff expects, and gaps between the numbers don't matter.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Title and toolbar
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "DyFx FxDnCn Mm:FxDnRw Wh100p PgLtRt10 Wh100p BrRs15");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "CrWe DyFx FxGw1 Wh100p FtSe18 Mm:Ftse30 FtWt600");
            builder.OpenElement(4, "h1");
            builder.AddAttribute(5, "class", "FxGw1 FtSe20 Mm:FtSe25 Le:FtSe32");
            // The heading is the route's TranTypeName followed by " Data", e.g. "Stock In" gives
            // "Stock In Data".
            builder.AddContent(6, TranTypeName);
            builder.AddContent(7, " Data");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(9, "div");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "DyFx FxJyCtFxEd Wh100p PgTp10");

            builder.OpenElement(12, "button");
            builder.AddAttribute(13, "type", "button");
            builder.AddAttribute(14, "id", "ReportBtn");
            builder.AddAttribute(15, "class", ToolbarButtonClass);
            builder.AddAttribute(16, "ot", "{\"Tt\":\"Report\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            // Opens the table report for this class and company. LayoutState.ActiveModule goes
            // along as the module query value.
            builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                Nav.NavigateTo($"/tablereport/{ClassName}/{comp.Id}?module={LayoutState.ActiveModule}", false, false)));
            builder.AddMarkupContent(18, "<i class=\"CT-ReportChart FtWt500\"></i>");
            builder.CloseElement();

            // The region restarts sequence numbering at 0 for the deleted-list button, so its
            // numbers can't clash with the outer ones around it.
            builder.OpenRegion(19);
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "type", "button");
            builder.AddAttribute(2, "id", "DeletePBtn");
            builder.AddAttribute(3, "class", ToolbarButtonClass);
            builder.AddAttribute(4, "ot", "{\"Tt\":\"Contains the Data that you have Deleted\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            // LoadDeleted reloads the host in place. No navigation takes place, so
            // OnLocationChanged doesn't clear the flag that LoadDeleted sets.
            builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LoadDeleted));
            builder.AddMarkupContent(6, "<i class=\"CT-DeletePageSolid FtWt500\"></i>");
            builder.CloseElement();
            builder.CloseRegion();

            builder.OpenElement(20, "button");
            builder.AddAttribute(21, "type", "button");
            builder.AddAttribute(22, "id", "CreateBtn");
            builder.AddAttribute(23, "class", ToolbarButtonClass);
            builder.AddAttribute(24, "ot", "{\"Tt\":\"Add Data\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            // The create link carries the same class, company and transaction type values, plus
            // the module query, so the create page opens for the same kind of transaction.
            builder.AddAttribute(25, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                Nav.NavigateTo($"/createstocktran/{ClassName}/{comp.Id}/{TranTypeId}/{TranTypeName}?module={LayoutState.ActiveModule}", false, false)));
            builder.AddMarkupContent(26, "<i class=\"CT-AddFile\"></i>");
            builder.CloseElement();

            builder.OpenElement(28, "button");
            builder.AddAttribute(29, "type", "button");
            builder.AddAttribute(30, "id", "SerachDataBtn");
            builder.AddAttribute(31, "class", ToolbarButtonClass);
            builder.AddAttribute(32, "ot", "{\"Tt\":\"Search Data\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            // DataSearchPopUp opens the popup and then sets up its calendar and tabs.
            builder.AddAttribute(33, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DataSearchPopUp));
            builder.AddMarkupContent(34, "<i class=\"CT-SearchSolid\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Data table
            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "CrBdWe91 Gp5 Pg8 BrRs20 MnBm10 PgRt5");
            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "FxWhFl100");
            builder.AddAttribute(40, "id", "TableData");
            // Stays false through the first render. The host is created on the following render,
            // and its reference capture then fills _indexHost.
            if (_dataLoaded)
            {
                builder.OpenComponent<IndexHostSkTn>(41);
                builder.AddComponentParameter(42, "ModelType", ModelType);
                builder.AddComponentParameter(43, "ClassName", ClassName);
                builder.AddComponentParameter(44, "IsDeletedList", IsDeletedList);
                // The host gets the latest PagedResult on every render; null means no search
                // result is held.
                builder.AddComponentParameter(45, "PagedResult", PagedResult);
                // The host reports page changes here with the search tag it was given, and
                // PaginationPgNo uses that tag to rerun the right search.
                builder.AddComponentParameter(46, "Pagination", EventCallback.Factory.Create<CsPaging>(this, PaginationPgNo));
                builder.AddComponentParameter(47, "ResetSearchFromIndex", EventCallback.Factory.Create(this, ResetSearchFromIndex));
                builder.AddComponentParameter(48, "TranTypeId", TranTypeId);
                // The capture runs after rendering, so _indexHost is usable only from
                // OnAfterRenderAsync onward.
                builder.AddComponentReferenceCapture(49, host => _indexHost = (IndexHostSkTn)host);
                builder.CloseComponent();
            }
            else
            {
                builder.AddMarkupContent(50, "<p>Loading data...</p>");
            }
            builder.CloseElement();
            builder.CloseElement();

            // Search popup
            builder.OpenElement(52, "div");
            builder.AddAttribute(53, "id", "DataSearchPopUpDv");
            builder.AddAttribute(54, "class", "ModalCT DyNe");
            // The × span calls CT.CePpById with this popup's id, the same call each search makes
            // after a successful reply.
            builder.AddMarkupContent(55, "<div class=\"BrBm2_Cr CrBrTe90Lt DyFx FxJyCtSeBn FxAnIsCr\"><h3 class=\"FtSe25\">Search Data</h3> <span class=\"CloseBtn FtSe25 FtWt800 CrurPr PnAe CrBdWe CrBrTe BrRs50p BxSwCrTe HrCrBdTe AnCr HrTmRe360Se1o5\" style=\"right:10px; top:10px; height:30px;width:30px;\" onclick=\"CT.CePpById({ id: 'DataSearchPopUpDv',});\">&times;</span></div>");
            builder.OpenElement(56, "div");
            builder.AddAttribute(57, "class", "BrBm2_Cr CrBrTe90Lt PgTp10 PgBm20 OwAo HtMx70vh");
            builder.AddAttribute(58, "id", "SearchDataDv");
            builder.OpenElement(59, "div");
            builder.AddAttribute(60, "id", "TabSearchCr");
            // The tab labels and content ids share the TabSearch prefix that DataSearchPopUp
            // passes to CT.TbCt. Content 0 is the date tab and content 1 the field tab, in the
            // order of these labels.
            builder.AddMarkupContent(61, "<div id=\"TabSearchLk\" class=\"BrTp1_Cr BrLt1_Cr BrRt1_Cr CrBrTe\"><div>Date Wise Search</div> <div>Fields Wise Search</div></div>");
            builder.OpenElement(62, "div");
            builder.AddAttribute(63, "id", "TabSearchCt");

            // Date tab
            builder.OpenElement(64, "div");
            builder.AddAttribute(65, "id", "TabSearchCt0");
            builder.AddAttribute(66, "class", "Br1 CrBrTe BrRs5");
            builder.OpenElement(67, "div");
            builder.AddAttribute(68, "class", "Pg10");
            builder.OpenElement(69, "div");
            builder.AddAttribute(70, "class", "PgLt10 HtMn50vh DyFx FxDnCn");
            builder.AddMarkupContent(71, "<h3 class=\"MnTp7 MnBm14 Br2 BrRs4 CrBrWe90Lt TtAnCr Pg5 HrCrTe\"><i class=\"CT-SearchLeftSolid\"></i> Search According to Dates</h3>");
            builder.OpenElement(72, "div");
            builder.AddAttribute(73, "class", "FxWhFl100 PlFmCt1 MnRt10 HtMn40vh");
            builder.OpenElement(74, "div");
            builder.AddAttribute(75, "class", "Wh100p Pg14");
            builder.OpenComponent<EditForm>(76);
            builder.AddComponentParameter(77, "Model", csIndexSearch);
            // A valid submit always searches from page 1 at the current page size; later pages
            // arrive through PaginationPgNo.
            builder.AddComponentParameter(78, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => SearchDateWiseData(PgSize, 1)));
            builder.AddComponentParameter(79, "id", "DateSearchID");
            // The form's context is ignored; the method group itself serves as the child content.
            builder.AddAttribute(80, "ChildContent", (RenderFragment<EditContext>)(context => BuildDateSearchForm));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Field tab
            builder.OpenElement(125, "div");
            builder.AddAttribute(126, "id", "TabSearchCt1");
            builder.AddAttribute(127, "class", "Br1 CrBrTe BrRs5");
            builder.OpenElement(128, "div");
            builder.AddAttribute(129, "class", "Pg10");
            builder.OpenElement(130, "div");
            builder.AddAttribute(131, "class", "PgLt10 HtMn50vh DyFx FxDnCn");
            builder.AddMarkupContent(132, "<h3 class=\"MnTp7 MnBm14 Br2 BrRs4 CrBrWe90Lt TtAnCr Pg5 HrCrTe\"><i class=\"CT-SearchLeftSolid\"></i> Search According to Multiple Fields</h3>");
            builder.OpenElement(133, "div");
            builder.AddAttribute(134, "class", "FxWhFl100 PlFmCt1 MnRt10 HtMn40vh");
            builder.OpenElement(135, "div");
            builder.AddAttribute(136, "class", "Wh100p");
            builder.OpenElement(137, "div");
            builder.AddAttribute(138, "class", "DyFx FxDnRw Wh100p");
            builder.OpenElement(139, "div");
            builder.AddAttribute(140, "class", "FxWhFl100 Pg5 MnBm7");
            builder.OpenElement(141, "div");
            builder.AddAttribute(142, "class", "TtBxFlStDiv");
            builder.OpenElement(143, "div");
            builder.AddAttribute(144, "class", "TtBxFlSt");
            builder.OpenElement(145, "div");
            builder.AddAttribute(146, "class", "TxBxCnAeCr DyFx FxAnIsCr Wh100p");

            builder.OpenElement(147, "select");
            builder.AddAttribute(148, "id", "SearchInputOpt");
            builder.AddAttribute(149, "class", "TxBxCnAe CrBrTe FtSe14");
            // Two-way binding on the select. The rendered value comes from SelectedFieldName, and
            // the change event writes the chosen option's value back.
            builder.AddAttribute(150, "value", BindConverter.FormatValue(SelectedFieldName, null));
            builder.AddAttribute(151, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => SelectedFieldName = value, SelectedFieldName, null));
            builder.SetUpdatesAttributeName("value");
            builder.OpenElement(152, "option");
            builder.AddAttribute(153, "value");
            builder.AddContent(154, "Select Field");
            builder.CloseElement();
            // Each option's value is the property name and its text the display name. Every
            // iteration reuses sequence numbers 155 to 157, as Blazor expects for repeated
            // content.
            if (PropertyList != null && PropertyList.Any())
            {
                foreach (var field in PropertyList)
                {
                    builder.OpenElement(155, "option");
                    builder.AddAttribute(156, "value", field.PropertyName);
                    builder.AddContent(157, field.DisplayName);
                    builder.CloseElement();
                }
            }
            builder.CloseElement();

            builder.OpenElement(159, "div");
            builder.AddAttribute(160, "class", "DyFx FxJyCtCr FxAnIsCr Ht100p Wh70p MnLt5");
            builder.OpenElement(161, "button");
            builder.AddAttribute(162, "class", "Bn Pg5 Br2 CrBrGn CrBdGn80Lt CrBk");
            builder.AddAttribute(163, "type", "button");
            // AddSearchInput reads SelectedFieldName, so a click does nothing until a field has
            // been picked.
            builder.AddAttribute(164, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddSearchInput));
            builder.AddContent(165, "Add");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(167, "div");
            builder.AddAttribute(168, "style", "height:35vh;");
            builder.OpenComponent<EditForm>(169);
            builder.AddComponentParameter(170, "Model", csIndexSearch);
            // The field search also starts from page 1 with the current page size.
            builder.AddComponentParameter(171, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => SearchFilterWiseData(PgSize, 1)));
            builder.AddComponentParameter(172, "id", "FilterSearchID");
            builder.AddAttribute(173, "ChildContent", (RenderFragment<EditContext>)(context => BuildFilterSearchForm));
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

            // Excel upload popup
            builder.OpenElement(289, "div");
            builder.AddAttribute(290, "id", "ExcelUploadPopUpDv");
            builder.AddAttribute(291, "class", "ModalCT DyNe");
            builder.AddMarkupContent(292, "<div class=\"BrBm2 CrBrTe90Lt DyFx FxJyCtSeBn FxAnIsCr\"><h3 class=\"FtSe25\">Upload Excel</h3> <span class=\"CloseBtn FtSe25 FtWt800 CrurPr PnAe CrBdWe CrBrTe BrRs50p BxSwCrTe HrCrBdTe AnCr HrTmRe360Se1o5\" style=\"right:10px; top:10px; height:30px;width:30px;\" onclick=\"CT.CePpById({ id: 'ExcelUploadPopUpDv',});\">&times;</span></div>");
            builder.OpenElement(293, "div");
            builder.AddAttribute(294, "class", "BrBm2 CrBrTe90Lt PgTp10 PgBm20 OwAo HtMx70vh");
            builder.AddAttribute(295, "id", "UploadCsvView");
            // DynamicComponent creates the closed UploadCsv<> type at run time, because the model
            // type is only known then.
            builder.OpenComponent<DynamicComponent>(296);
            builder.AddComponentParameter(297, "Type", UploadCsvComponentType);
            builder.AddComponentParameter(298, "Parameters", new Dictionary<string, object>
            {
                ["OnBtnInIndex"] = EventCallback.Factory.Create(this, OnBtnInIndexDataProxy)
            });
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(300, "<div class=\"DyFx AnCr PgTp20 PgBm20\"><h3>Thank You!</h3></div>");
            builder.CloseElement();
        }

        /// <summary>
        /// Date form: two readonly inputs bound to FromDate and ToDate, each with a clear icon and
        /// a required marker, then a submit button.
        /// </summary>
        private void BuildDateSearchForm(RenderTreeBuilder form)
        {
            form.OpenComponent<DataAnnotationsValidator>(81);
            form.CloseComponent();
            form.OpenComponent<ValidationSummary>(83);
            form.CloseComponent();

            form.OpenElement(85, "div");
            form.AddAttribute(86, "class", "DyFx FxWp FxDnRw Wh100p");

            form.OpenElement(87, "div");
            form.AddAttribute(88, "class", "FxWhFl50 Pg5 MnTp7 DyFx FxDnCn");
            form.OpenElement(89, "div");
            form.AddAttribute(90, "class", InputBoxClass);
            form.OpenElement(91, "input");
            form.AddAttribute(92, "class", "TxBxCnAe Br0 ReFs FtSe14");
            form.AddAttribute(93, "placeholder", "From Date");
            form.AddAttribute(94, "autocomplete", "off");
            form.AddAttribute(95, "id", "ShFromDate");
            // Readonly inputs can't be typed into, so SearchDateWiseData reads their current
            // values from the page instead of using the bound fields.
            form.AddAttribute(96, "readonly");
            form.AddAttribute(97, "data-val", "true");
            // The data-val attributes are only rendered markup; the EditForm's validator reads
            // annotations on csIndexSearch.
            form.AddAttribute(98, "data-val-required", "The Date is required.");
            form.AddAttribute(99, "value", BindConverter.FormatValue(csIndexSearch.FromDate, null));
            form.AddAttribute(100, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime? value) => csIndexSearch.FromDate = value, csIndexSearch.FromDate, null));
            form.SetUpdatesAttributeName("value");
            form.CloseElement();
            // The clear icon calls the page function Empty with the input's id. It runs in the
            // browser, outside the binding.
            form.AddMarkupContent(102, "<div class=\"PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr\" onclick=\"Empty('ShFromDate')\"><i class=\"CT-DeletePageSolid\"></i></div>");
            form.AddMarkupContent(103, "<label class=\"" + DateLabelClass + "\">From Date<span class=\"CrRd\"> *</span></label>");
            form.CloseElement();
            form.CloseElement();

            form.OpenElement(105, "div");
            form.AddAttribute(106, "class", "FxWhFl50 Pg5 MnTp7 DyFx FxDnCn");
            form.OpenElement(107, "div");
            form.AddAttribute(108, "class", InputBoxClass);
            form.OpenElement(109, "input");
            form.AddAttribute(110, "class", "TxBxCnAe Br0 ReFs FtSe14");
            form.AddAttribute(111, "placeholder", "To Date");
            form.AddAttribute(112, "autocomplete", "off");
            form.AddAttribute(113, "id", "ShToDate");
            form.AddAttribute(114, "readonly");
            form.AddAttribute(115, "data-val", "true");
            form.AddAttribute(116, "data-val-required", "The Date is required.");
            form.AddAttribute(117, "value", BindConverter.FormatValue(csIndexSearch.ToDate, null));
            form.AddAttribute(118, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime? value) => csIndexSearch.ToDate = value, csIndexSearch.ToDate, null));
            form.SetUpdatesAttributeName("value");
            form.CloseElement();
            form.AddMarkupContent(120, "<div class=\"PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr\" onclick=\"Empty('ShToDate')\"><i class=\"CT-DeletePageSolid\"></i></div>");
            form.AddMarkupContent(121, "<label class=\"" + DateLabelClass + "\">To Date<span class=\"CrRd\"> *</span></label>");
            form.CloseElement();
            form.CloseElement();
            form.CloseElement();

            form.AddMarkupContent(123, "<div class=\"DyFx FxDnRw FxJyCtCr Wh100p\"><div><button type=\"submit\" class=\"Bn Pg5 Pg5 Br2 CrBrBe CrBdBe80Lt CrBe30Lt HrTmSeo94\">Search</button></div></div>");
        }

        /// <summary>
        /// Field form: a hidden company id, then one row per SearchControls entry with a remove
        /// icon, then a submit button. With no entries, a prompt appears in place of the rows.
        /// </summary>
        private void BuildFilterSearchForm(RenderTreeBuilder form)
        {
            form.OpenComponent<DataAnnotationsValidator>(174);
            form.CloseComponent();
            form.OpenComponent<ValidationSummary>(176);
            form.CloseComponent();

            form.OpenElement(178, "input");
            form.AddAttribute(179, "type", "hidden");
            form.AddAttribute(180, "name", "CompId");
            form.AddAttribute(181, "value", comp.Id);
            form.CloseElement();

            form.OpenElement(183, "div");
            form.AddAttribute(184, "class", "PgLtRt10 PgTpBm5 CrBrTe Br2 BrRs5");
            form.AddAttribute(185, "id", "SearchInputDiv");
            form.AddAttribute(186, "style", "overflow:auto;height:25vh;");
            // A null or empty list shows the prompt text.
            if (SearchControls == null || !SearchControls.Any())
            {
                form.AddMarkupContent(187, "<h3 class=\"TtAnCr\">Please select a field from above DropDown and Click on Add Button!</h3>");
            }
            else
            {
                // Rows reuse sequence numbers on each iteration. Each row's remove lambda captures
                // its own item.
                foreach (var item in SearchControls)
                {
                    form.OpenElement(188, "div");
                    form.AddAttribute(189, "class", "DyFx MnTp10 MnBm10 Pg5");
                    form.OpenElement(190, "div");
                    form.AddAttribute(191, "class", "FxGw1");
                    BuildSearchInput(form, item);
                    form.CloseElement();

                    form.OpenElement(282, "div");
                    form.AddAttribute(283, "class", "PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr");
                    // RemoveSearchInput removes this exact object, so two rows for the same field
                    // are removed independently.
                    form.AddAttribute(284, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveSearchInput(item)));
                    form.AddMarkupContent(285, "<i class=\"CT-DeletePageSolid CrurPr\"></i>");
                    form.CloseElement();
                    form.CloseElement();
                }
            }
            form.CloseElement();

            form.AddMarkupContent(287, "<div class=\"DyFx FxDnRw FxJyCtCr Wh100p MnTp10\"><div><button type=\"submit\" class=\"Bn Pg5 Br2 CrBrBe CrBdBe80Lt CrBe30Lt HrTmSeo94\">Search</button></div></div>");
        }

        /// <summary>
        /// Chooses the inputs from the entry's Type tag: "string" gives one text box, "int" a
        /// start/end pair, "bool" a checkbox, and "DateTime" a from/to pair tied to the calendar.
        /// Any other tag renders nothing, leaving only the row's remove icon.
        /// </summary>
        private void BuildSearchInput(RenderTreeBuilder form, CsIndexSearch item)
        {
            if (item.Type == "string")
            {
                form.OpenElement(192, "div");
                form.AddAttribute(193, "class", InputBoxClass);
                form.OpenElement(194, "input");
                form.AddAttribute(195, "class", "TxBxCnAe FtSe12 Br0 ReFs");
                form.AddAttribute(196, "type", "text");
                form.AddAttribute(197, "placeholder", item.Name);
                form.AddAttribute(198, "value", BindConverter.FormatValue(item.TextSearch, null));
                // The value is written back to TextSearch on the change event, not on every
                // keystroke.
                form.AddAttribute(199, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => item.TextSearch = value, item.TextSearch, null));
                form.SetUpdatesAttributeName("value");
                form.CloseElement();
                form.OpenElement(201, "label");
                form.AddAttribute(202, "class", SearchLabelClass);
                form.AddContent(203, item.Name);
                form.CloseElement();
                form.CloseElement();
            }
            else if (item.Type == "int")
            {
                form.OpenElement(204, "div");
                form.AddAttribute(205, "class", "DyFx Gp25 FxWp");

                form.OpenElement(206, "div");
                form.AddAttribute(207, "class", RangeBoxClass);
                form.OpenElement(208, "input");
                form.AddAttribute(209, "class", "TxBxCnAe FtSe12 Br0 ReFs");
                form.AddAttribute(210, "type", "text");
                form.AddAttribute(211, "placeholder", "Start " + item.Name);
                form.AddAttribute(212, "value", BindConverter.FormatValue(item.IntSearchFrom, null));
                // Although the tag is "int", the binder converts into decimal?, so a value such as
                // 2.5 is accepted into IntSearchFrom.
                form.AddAttribute(213, "onchange", EventCallback.Factory.CreateBinder(this, (decimal? value) => item.IntSearchFrom = value, item.IntSearchFrom, null));
                form.SetUpdatesAttributeName("value");
                form.CloseElement();
                form.OpenElement(215, "label");
                form.AddAttribute(216, "class", SearchLabelClass);
                form.AddContent(217, "Start ");
                form.AddContent(218, item.Name);
                form.CloseElement();
                form.CloseElement();

                form.OpenElement(220, "div");
                form.AddAttribute(221, "class", RangeBoxClass);
                form.OpenElement(222, "input");
                form.AddAttribute(223, "class", "TxBxCnAe FtSe12 Br0 ReFs");
                form.AddAttribute(224, "type", "text");
                form.AddAttribute(225, "placeholder", "End " + item.Name);
                form.AddAttribute(226, "value", BindConverter.FormatValue(item.IntSearchTo, null));
                form.AddAttribute(227, "onchange", EventCallback.Factory.CreateBinder(this, (decimal? value) => item.IntSearchTo = value, item.IntSearchTo, null));
                form.SetUpdatesAttributeName("value");
                form.CloseElement();
                form.OpenElement(229, "label");
                form.AddAttribute(230, "class", SearchLabelClass);
                form.AddContent(231, "End ");
                form.AddContent(232, item.Name);
                form.CloseElement();
                form.CloseElement();
                form.CloseElement();
            }
            else if (item.Type == "bool")
            {
                form.OpenElement(233, "div");
                form.AddAttribute(234, "class", "DyFx Br1 CrBrTe BrRs4 PgTpBm7 PgLt12");
                form.OpenElement(235, "input");
                form.AddAttribute(236, "class", "Pg15");
                form.AddAttribute(237, "type", "checkbox");
                form.AddAttribute(238, "value", "true");
                // The cast picks the object overload. Blazor leaves the checked attribute off for
                // false or null, so an unset BoolSearch shows unchecked.
                form.AddAttribute(239, "checked", (object?)BindConverter.FormatValue(item.BoolSearch, null));
                form.AddAttribute(240, "onchange", EventCallback.Factory.CreateBinder(this, (bool? value) => item.BoolSearch = value, item.BoolSearch, null));
                form.SetUpdatesAttributeName("checked");
                form.CloseElement();
                form.OpenElement(242, "label");
                form.AddAttribute(243, "class", "FxGw1");
                form.AddContent(244, item.Name);
                form.CloseElement();
                form.CloseElement();
            }
            else if (item.Type == "DateTime")
            {
                form.OpenElement(245, "div");
                form.AddAttribute(246, "class", "DyFx Gp25 FxWp AttributeBasedCalendar");
                // The ot JSON names the ids given to the From and To inputs below ("IDfrom_" and
                // "IDto_" plus Name), so these strings and those ids must change together. Name
                // goes into them as it stands.
                form.AddAttribute(247, "ot", "{\"rangeInput\" : { \"startDateInput\": \"IDfrom_" + item.Name + "\", \"endDateInput\": \"IDto_" + item.Name + "\" }, \"CsNextIcon\" : \"CT-ArrowRightCircleSolid\", \"CsPrevIcon\" : \"CT-ArrowLeftCircleSolid\", \"Width\" : { \"Mobile\": \"70vw\", \"Tablet\": \"250px\", \"Desktop\": \"300px\" }, \"FixedCalendar\" : { \"ScrollDivId\": \"RenderBody\" } } ");

                form.OpenElement(248, "div");
                form.AddAttribute(249, "class", RangeBoxClass);
                form.OpenElement(250, "input");
                form.AddAttribute(251, "id", "IDfrom_" + item.Name);
                form.AddAttribute(252, "class", "TxBxCnAe FtSe12 BrNe ReFs StartInputCalendar PnRe");
                form.AddAttribute(253, "type", "text");
                form.AddAttribute(254, "autocomplete", "off");
                // Typing is blocked. The value reaches DateSearchFrom only through the change
                // event bound below.
                form.AddAttribute(255, "readonly", "readonly");
                form.AddAttribute(256, "placeholder", item.Name + " From");
                form.AddAttribute(257, "value", BindConverter.FormatValue(item.DateSearchFrom, null));
                form.AddAttribute(258, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime? value) => item.DateSearchFrom = value, item.DateSearchFrom, null));
                form.SetUpdatesAttributeName("value");
                form.CloseElement();
                form.OpenElement(260, "label");
                form.AddAttribute(261, "class", SearchLabelClass);
                form.AddContent(262, item.Name);
                form.AddContent(263, " From");
                form.CloseElement();
                form.CloseElement();

                form.OpenElement(265, "div");
                form.AddAttribute(266, "class", RangeBoxClass);
                form.OpenElement(267, "input");
                form.AddAttribute(268, "id", "IDto_" + item.Name);
                form.AddAttribute(269, "class", "TxBxCnAe FtSe12 BrNe ReFs EndInputCalendar");
                form.AddAttribute(270, "type", "text");
                form.AddAttribute(271, "autocomplete", "off");
                form.AddAttribute(272, "readonly", "readonly");
                form.AddAttribute(273, "placeholder", item.Name + " To");
                form.AddAttribute(274, "value", BindConverter.FormatValue(item.DateSearchTo, null));
                form.AddAttribute(275, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime? value) => item.DateSearchTo = value, item.DateSearchTo, null));
                form.SetUpdatesAttributeName("value");
                form.CloseElement();
                form.OpenElement(277, "label");
                form.AddAttribute(278, "class", SearchLabelClass);
                form.AddContent(279, item.Name);
                form.AddContent(280, " To");
                form.CloseElement();
                form.CloseElement();
                form.CloseElement();
            }
        }

        /// <summary>
        /// Two-phase start. The first render shows only the loading text. Setting _dataLoaded and
        /// calling StateHasChanged triggers a second render that creates the host and captures its
        /// reference. The after-render of that pass finds _indexHost set and loads once, e.g.
        /// LoadIndexData(1, 25, false) on a fresh page.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Mark data as loaded on first render
            if (firstRender)
            {
                _dataLoaded = true;
                StateHasChanged();
            }

            // Only proceed if data has been loaded and we haven't completed our special first render handling
            if (_dataLoaded &&_indexHost!=null && !_firstRenderCompleted)
            {
                _firstRenderCompleted = true;
                // Loads with the current page, size and deleted flag.
                await _indexHost.LoadIndexData(PgNo, PgSize, IsDeletedList);

                // The script calls come after the load, so they act on the table the host has just
                // produced.
                await JS.InvokeVoidAsync("CT.ItCr");
                await JS.InvokeVoidAsync("CT.ItTlTp"); // Initialize Tooltip
                await JS.InvokeVoidAsync("InitTable"); // Initialize Table
            }
        }

        /// <summary>
        /// Runs on every parameter change, including a route change to another type, so the model
        /// type and the dropdown fields are rebuilt each time.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            base.OnParametersSet();

            // A missing or blank CompId stops the page with an exception before any lookup.
            if (string.IsNullOrWhiteSpace(CompId))
                throw new InvalidOperationException("CompId is required in route.");

            // 🔹 Find model type dynamically
            ModelType = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => t.Name == ClassName);

            // The first type whose simple Name equals ClassName wins, scanning every loaded
            // assembly. Two same-named types in different namespaces resolve to whichever comes
            // first. No match throws.
            if (ModelType == null)
                throw new Exception($"Model '{ClassName}' not found.");

            // 🔹 Create instance dynamically
            ModelInstance = Activator.CreateInstance(ModelType);

            // LoadPropertyList creates its own instance. Activator.CreateInstance(Type) needs a
            // parameterless constructor, so the model must have one.
            LoadPropertyList();
        }

        /// <summary>
        /// The parameter PgSize hides the field of the same name. The size passed in is the one
        /// sent, and the field is not updated here. The steps are: read dates, fill the request,
        /// post it, deserialize the reply, then build the paged result.
        /// </summary>
        public async Task SearchDateWiseData(int PgSize, int PgSelected)
        {
            await JS.InvokeVoidAsync("ShowLoader");
            // Reads what the readonly inputs show on the page; the strings are parsed below.
            string fromDateStr = await JS.InvokeAsync<string>("GetInputValueById", "ShFromDate");
            string toDateStr = await JS.InvokeAsync<string>("GetInputValueById", "ShToDate");

            // 🔹 Parse dates
            if (DateTime.TryParse(fromDateStr, out var fromDate))
                csIndexSearch.FromDate = fromDate;
            else
                csIndexSearch.FromDate = null;

            // An empty or unparsable string becomes null instead of an error. Parsing uses the
            // current culture.
            if (DateTime.TryParse(toDateStr, out var toDate))
                csIndexSearch.ToDate = toDate;
            else
                csIndexSearch.ToDate = null;

            // Company, page, size and deleted flag are set on every call, so a page change resends
            // the same dates with the new page number.
            csIndexSearch.CompId = comp.Id;
            csIndexSearch.PageSize = PgSize;
            csIndexSearch.PageSelectedNum = PgSelected;
            csIndexSearch.IsDeletedList = IsDeletedList;

            // Send to API
            HttpClient client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            // For example, ClassName "StockIn" with TranTypeId "2" posts to
            // "StockIn/DateSearch?TranTypeId=2" on the client made for that class's API name.
            var response = await client.PostAsJsonAsync($"{ClassName}/DateSearch?TranTypeId={TranTypeId}", csIndexSearch);

            if (response.IsSuccessStatusCode)
            {
                var stream = await response.Content.ReadAsStreamAsync();

                // The date search response is a GenericPagedResult<Model>, like the filter search.
                var resultType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);

                // Deserialized as GenericPagedResult<ModelType> with case-insensitive names,
                // because the element type is only known at run time.
                var resultObj = await JsonSerializer.DeserializeAsync(
                    stream, resultType,
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true }
                );

                // The tag "DateList" is kept in the paging model, so the host's page events route
                // back to SearchDateWiseData.
                PagedResult = await _pagingHelper.BuildPagingModelForBlazor(
                    resultObj,
                    (PgSize, PgSelected),
                    comp.Id,
                    "DateList",
                    ModelType
                );
                // StateHasChanged here pushes the new result into the host before the table script
                // runs.
                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();

                await JS.InvokeVoidAsync("CT.ItTlTp"); // Initialize Tooltip
                await JS.InvokeVoidAsync("InitTable"); // Initialize Table
                // This is the same call the popup's × span makes.
                await JS.InvokeVoidAsync("CT.CePpById", new { id = "DataSearchPopUpDv" });

            }
            else
            {
                // A non-success status leaves PagedResult unchanged and calls PopUpError.
                await JS.InvokeVoidAsync("PopUpError");
            }

            StateHasChanged();
        }

        /// <summary>
        /// Adds one search row for the selected dropdown field. Type takes the dropdown item's
        /// Value, and it must match a tag BuildSearchInput knows for any inputs to appear.
        /// </summary>
        private async void AddSearchInput()
        {
            // An empty selection, as after choosing "Select Field", adds nothing.
            if (string.IsNullOrWhiteSpace(SelectedFieldName))
                return;

            // Find the property from dropdown list
            var property = PropertyList.FirstOrDefault(x => x.PropertyName == SelectedFieldName);
            // Looked up by PropertyName. The row stores the display name, and
            // ApplySearchFieldMapping later turns it back into the property name.
            if (property == null)
                return;

            // Add a new search input based on type
            SearchControls.Add(new CsIndexSearch
            {
                Name = property.DisplayName,
                Type = property.Value
            });

            // Before the host's first load, script setup is left to OnAfterRenderAsync.
            if (_firstRenderCompleted)
            {
                StateHasChanged();
                // Yielding lets the queued render run, so CT.ItCr sees the new row.
                await Task.Yield();
                await JS.InvokeVoidAsync("CT.ItCr");
            }
        }

        /// <summary>
        /// Fills the dropdown by calling GetClassMember&lt;ModelType&gt;.GetPropertyDisplayName
        /// through reflection with a fresh instance. Any result that isn't a
        /// List&lt;SearchDataDropDown&gt; gives an empty list, so only "Select Field" remains.
        /// </summary>
        private void LoadPropertyList()
        {
            if (ModelType == null)
                return;

            var instance = Activator.CreateInstance(ModelType);

            // Generic class type
            var genericType = typeof(GetClassMember<>).MakeGenericType(ModelType);
            var normalObj = Activator.CreateInstance(genericType);

            // The method is found by name among public methods and invoked on a new GetClassMember
            // instance.
            var propObj = genericType
                .GetMethod("GetPropertyDisplayName")
                .Invoke(normalObj, new object[] { instance });

            PropertyList = propObj as List<SearchDataDropDown> ?? new();
        }

        /// <summary>
        /// Builds copies of SearchControls for the request, leaving the rows on screen unchanged.
        /// Each Name goes from display name to property name through
        /// GetClassMember&lt;ModelType&gt;.GetPropertyName, and the values and dates are carried
        /// over.
        /// </summary>
        private List<CsIndexSearch> ApplySearchFieldMapping()
        {
            // 1. Get model type instance
            if (ModelType == null)
                return new List<CsIndexSearch>();

            var instance = Activator.CreateInstance(ModelType);

            // 2. Initialize GetClassMember<ModelType>
            var genericType = typeof(GetClassMember<>).MakeGenericType(ModelType);
            var normalObj = Activator.CreateInstance(genericType);

            // 3. Get dropdown ↔ actual mapping
            var propertyMapObj = genericType
                .GetMethod("GetPropertyName")
                .Invoke(normalObj, new object[] { instance });

            // The map runs from display name to property name. If the map holds "Item Name" mapped
            // to "ItemName", a row named "Item Name" is sent as "ItemName"; a name not in the map
            // is sent unchanged. A result that isn't a Dictionary<string, string> gives an empty
            // list, so no field filters are posted.
            if (propertyMapObj is not Dictionary<string, string> fields)
                return new List<CsIndexSearch>();

            // 4. Replace Name with actual property name
           List<CsIndexSearch> updatedSearchControls = SearchControls
                .Select(x => new CsIndexSearch
                {
                    Name = fields.ContainsKey(x.Name) ? fields[x.Name] : x.Name,
                    Type = x.Type,
                    TextSearch = x.TextSearch,
                    IntSearchTo = x.IntSearchTo,
                    IntSearchFrom = x.IntSearchFrom,
                    BoolSearch = x.BoolSearch,

                    DateSearchFrom = null,
                    DateSearchTo = null,
                    TempDateFrom = Convert.ToString(x.DateSearchFrom),     // NEW temp property
                    TempDateTo = Convert.ToString(x.DateSearchTo)         // NEW temp property
                }).ToList();
            // Dates pass through strings. Convert.ToString gives "" for null, which stays null,
            // while a set date is formatted and parsed back in the current culture. The temp
            // fields are blanked before the list is sent.
            foreach (var item in updatedSearchControls)
            {
                if (!string.IsNullOrWhiteSpace(item.TempDateFrom) && DateTime.TryParse(item.TempDateFrom, out var parsedFrom))
                {
                    item.DateSearchFrom = parsedFrom;
                }

                if (!string.IsNullOrWhiteSpace(item.TempDateTo) && DateTime.TryParse(item.TempDateTo, out var parsedTo))
                {
                    item.DateSearchTo = parsedTo;
                }

                // 3️⃣ Clear temp values
                item.TempDateFrom = null;
                item.TempDateTo = null;
            }

            return updatedSearchControls;
        }

        /// <summary>
        /// Same flow as the date search, but the body carries the mapped field rows. Here too the
        /// parameter PgSize hides the field.
        /// </summary>
        public async Task SearchFilterWiseData(int PgSize, int PgSelected)
        {
            await JS.InvokeVoidAsync("ShowLoader");

            // Match Names with Acutal Property Name
            csIndexSearch.IndexSearchList = ApplySearchFieldMapping();
            // csIndexSearch is the same object the date form binds to, so whatever FromDate and
            // ToDate it holds are posted too.
            csIndexSearch.CompId = comp.Id;
            csIndexSearch.PageSize = PgSize;
            csIndexSearch.PageSelectedNum = PgSelected;
            csIndexSearch.IsDeletedList = IsDeletedList;
            // Post to API
            var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            // For example, "StockIn" with TranTypeId "2" posts to
            // "StockIn/FilterSearch?TranTypeId=2".
            var response = await client.PostAsJsonAsync($"{ClassName}/FilterSearch?TranTypeId=" + TranTypeId, csIndexSearch);

            if (response.IsSuccessStatusCode)
            {
                var stream = await response.Content.ReadAsStreamAsync();

                // Get generic type based on ModelType
                var genericType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);

                // Deserialize using the dynamic type
                var resultObj = await JsonSerializer.DeserializeAsync(
                    stream,
                    genericType,
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true }
                );

                // The tag "FilterList" routes later page changes back here.
                PagedResult = await _pagingHelper.BuildPagingModelForBlazor(
                                    resultObj,
                                    (PgSize, PgSelected),
                                    comp.Id,
                                    "FilterList",
                                    ModelType
                                );
                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();

                await JS.InvokeVoidAsync("CT.ItTlTp"); // Initialize Tooltip
                await JS.InvokeVoidAsync("InitTable"); // Initialize Table
                await JS.InvokeVoidAsync("CT.CePpById", new { id = "DataSearchPopUpDv" });

            }
            else
            {
                // On a failed status the previous result stays in place.
                await JS.InvokeVoidAsync("PopUpError");
            }
            StateHasChanged();
        }

        /// <summary>
        /// Removes the row object by reference. If it is already gone, List.Remove returns false
        /// and changes nothing.
        /// </summary>
        private async void RemoveSearchInput(CsIndexSearch item)
        {
            SearchControls.Remove(item);

            if (_firstRenderCompleted)
            {
                // As in AddSearchInput, the script setup reruns only after the first load.
                await JS.InvokeVoidAsync("CT.ItCr");
            }
        }

        /// <summary>
        /// Opens the popup through CT.CePp with its id, option and class list. When a layout is
        /// present, it then sets up the calendar and the tabs.
        /// </summary>
        private async Task DataSearchPopUp()
        {
            await JS.InvokeVoidAsync("ShowLoader");

            var s = new
            {
                id = "DataSearchPopUpDv",
                option = 0,
                classnames = new { classname = "ModalCT CrBdWe Pg10 BrRs20 Wh95vw Sl:Wh70vw Mm:Wh60vw Sl:Wh40vw HtMx95vh PnRe MnLtAo MnRtAo MnTp65" }
            };
            await JS.InvokeVoidAsync("CT.CePp", s);
            await JS.InvokeVoidAsync("HideLoader");

            // Without a layout the popup still opens, but the calendar and tab setup are skipped.
            if (this.LayoutState.Layout != null)
            {
                await this.LayoutState.Layout.InitCalendar();

                // "TabSearch" is the prefix of the popup's TabSearchCr, TabSearchLk and
                // TabSearchCt ids. Active 0 opens the first tab, the date search.
                var Props = new Dictionary<string, object>
                {
                    { "Id", "TabSearch" },
                    { "Active", 0 },
                    { "NavAlign", "Top" },
                    { "NavWidthPercent", 28 },
                    { "NavLinkHeightPx", 40 }
                };
                await JS.InvokeVoidAsync("CT.TbCt", Props);
            }
        }

        /// <summary>
        /// Records the host's chosen page and size, then reruns the search named by
        /// CurrentSearchType with them. For example, page 3 of a "FilterList" at size 50 posts
        /// FilterSearch with PageSelectedNum 3 and PageSize 50. Any other type value only updates
        /// PgNo and PgSize.
        /// </summary>
        private async Task PaginationPgNo(CsPaging csPaging)
        {
            PgNo = csPaging.PageNumberSelected;
            PgSize = csPaging.PageRecordSize;


            switch (csPaging.CurrentSearchType)
            {
                case "DateList":
                    // "DateList" and "FilterList" must match the tags the two searches pass to
                    // BuildPagingModelForBlazor.
                    SearchDateWiseData(csPaging.PageRecordSize, csPaging.PageNumberSelected);
                    break;
                case "FilterList":
                    SearchFilterWiseData(csPaging.PageRecordSize, csPaging.PageNumberSelected);
                    break;
            }
        }

        /// <summary>
        /// Restores page 1 and size 25, clears the search state and reloads the host. IsDeletedList
        /// stays as it is; OnLocationChanged clears it before calling here.
        /// </summary>
        private async System.Threading.Tasks.Task ResetSearchFromIndex()
        {
            PgNo = 1;
            PgSize = 25;
            // The search result is dropped too, or the next render would hand it back to the host.
            PagedResult = null;
            // A new object, so both EditForms get a fresh Model and earlier dates and filters are
            // gone.
            csIndexSearch = new CsIndexSearch();
            SearchControls.Clear();
            SelectedFieldName = string.Empty;

            if (_indexHost != null)
            {
                // The host reloads from page 1 at size 25 with the current flag and transaction
                // type.
                await _indexHost.ResetAndReload(PgNo,PgSize, IsDeletedList, TranTypeId);
            }
            StateHasChanged();
        }

        /// <summary>
        /// Shows the deleted entries of this type from the current page and size.
        /// </summary>
        private async Task LoadDeleted()
        {
            // Nothing happens before the host exists.
            if (_indexHost == null)
                return;
            // Keeps the current page and size; a later reset goes back to page 1.
            IsDeletedList = true;
            PagedResult = null;
            await _indexHost.ResetAndReload(PgNo, PgSize, IsDeletedList, TranTypeId);
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            // Unhooked in Dispose.
            Nav.LocationChanged += OnLocationChanged;
        }

        /// <summary>
        /// Opening a stock transaction list again (Reset, the Deleted Data tag, the menu's link of
        /// this or another type) brings back the live list of the type in the address, from page 1
        /// without a search. The router has set the new route values by then.
        /// </summary>
        private void OnLocationChanged(object sender, LocationChangedEventArgs e)
        {
            // Events that arrive before the host exists or after disposal are ignored; the first
            // load belongs to OnAfterRenderAsync.
            if (IsDisposed || _indexHost == null)
                return;
            // InvokeAsync runs the reset on the component's dispatcher, because the navigation
            // event can be raised outside it.
            InvokeAsync(async () =>
            {
                // Clearing the flag first makes the reset reload the live list.
                IsDeletedList = false;
                await ResetSearchFromIndex();
            });
        }

        public new void Dispose()
        {
            // Unhooking before the base cleanup stops later navigations from reaching a disposed
            // page.
            Nav.LocationChanged -= OnLocationChanged;
            base.Dispose();
        }

        /// <summary>
        /// Handed to the upload component. It reloads the host with the current page, size, deleted
        /// flag and transaction type.
        /// </summary>
        private async Task OnBtnInIndexDataProxy()
        {
            if (_indexHost == null) return;
            await _indexHost.ResetAndReload(PgNo,PgSize, IsDeletedList, TranTypeId);
        }
    }
}
