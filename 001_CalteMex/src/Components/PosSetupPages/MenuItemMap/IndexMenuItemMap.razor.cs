/*
 * Renders a routed Blazor list page for a model type looked up by name at runtime, building all of
 * its markup by hand in BuildRenderTree. OnParametersSetAsync finds the type from ClassName and
 * fills the field dropdown through reflection. After the first render, a child
 * IndexHostMenuItemMap is created and captured by reference, and it loads and shows the rows. A
 * date-range search and a per-field filter search both post the shared csIndexSearch object to the
 * API and store the returned page in PagedResult, which is handed to the child. Paging events come
 * back tagged with the kind of search and are routed to the matching search again. Reset, the
 * deleted-list button, the upload callback and same-route navigation all reload through the
 * child's ResetAndReload.
 */
using CalteMex.Components.Base;
using CalteMex.Components.GenericPages;
using PelmeNia.OtherMethods;
using PelmeNia.Pagination;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;

namespace CalteMex.Components.PosSetupPages.MenuItemMap
{
    /// <summary>
    /// ClassName binds to the parameter below. CompId is read in OnParametersSetAsync, which throws
    /// when it is blank.
    /// </summary>
    [Route("/indexmenuitemmap/{ClassName}/{CompId}")]
    public class IndexMenuItemMap : BasePage, IDisposable
    {
        /// <summary>
        /// Used three ways: as the simple type name searched across loaded assemblies, as the API
        /// route prefix for DateSearch and FilterSearch, and as a path segment in the report and
        /// create links.
        /// </summary>
        [Parameter] public string ClassName { get; set; } = default!;
        /// <summary>
        /// Resolved again on every parameter set. It is null only before the first
        /// OnParametersSetAsync, which is why LoadPropertyList, ApplySearchFieldMapping and
        /// UploadCsvComponentType check it.
        /// </summary>
        public Type ModelType { get; set; }
        /// <summary>
        /// Created with Activator.CreateInstance, so the model type needs a public parameterless
        /// constructor or OnParametersSetAsync throws.
        /// </summary>
        public object ModelInstance { get; set; }
        /// <summary>
        /// Typed as object because its real type, the paging model for
        /// GenericPagedResult&lt;ModelType&gt;, is only known at runtime. It stays null until a
        /// date or filter search succeeds. The first list is loaded by the child itself through
        /// LoadIndexData.
        /// </summary>
        public object PagedResult { get; set; }
        /// <summary>
        /// Only set once the child component exists, which is from the second render on. Every
        /// method that calls into the child returns early or skips while this is null.
        /// </summary>
        private IndexHostMenuItemMap? _indexHost;
        /// <summary>
        /// Makes the initial LoadIndexData run exactly once. After it is set, adding or removing a
        /// search control also reruns the CT.ItCr script.
        /// </summary>
        private bool _firstRenderCompleted = false;
        /// <summary>
        /// False during the first render, so only the loading text is drawn. OnAfterRenderAsync
        /// sets it and forces the render that creates the child.
        /// </summary>
        private bool _dataLoaded = false;
        /// <summary>
        /// Current page number and page size. ResetSearchFromIndex puts them back to 1 and 25, and
        /// PaginationPgNo overwrites them from pager events.
        /// </summary>
        private int PgNo = 1;
        private int PgSize = 25;
        /// <summary>
        /// Chooses deleted rows instead of live rows for every load and search. LoadDeleted sets
        /// it, and navigating to this route again clears it.
        /// </summary>
        private bool IsDeletedList= false;
        private readonly BuildPagingModelForBlazorHelper _pagingHelper = new BuildPagingModelForBlazorHelper();

        [Inject]
        private SearchEventService SearchEvents { get; set; }

        /// <summary>
        /// These class strings are shared by the toolbar buttons and by the search field boxes and
        /// labels, so all of them look the same.
        /// </summary>
        private const string ToolbarButtonClass = "CrBdWe CrBrTe BrRs18 PgTpBm3 PgLtRt5 FtSe19 PgTpBm1 BxSwCrGy HrTmSeo94 MnRt3 ToolTipButton PnRe";
        private const string DateLabelClass = "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe10 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt";
        private const string FieldLabelClass = "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt";
        private const string HalfFieldBoxClass = "FxWhFl48 TxBxCnAeCr DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv";
        private const string FieldBoxClass = "DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv";

        /// <summary>
        /// The text is pasted into the JSON without escaping, so callers pass plain words with no
        /// quotes or backslashes. For example, ToolTip("Report") produces {"Tt":"Report",
        /// "Pn":"Auto", ...}, which is used as the button's "ot" attribute.
        /// </summary>
        private static string ToolTip(string text)
            => "{\"Tt\":\"" + text + "\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}";

        /// <summary>
        /// The sequence numbers are fixed constants, as Blazor's diffing requires. Each source
        /// position keeps its own number, and new markup needs new unused numbers rather than a
        /// renumbering. The tree has four parts: the title and toolbar, the table host, the search
        /// pop-up with two tabs, and the CSV upload pop-up.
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
            // With the suffix on the next line, a TableDisplayName of "Menu Item" shows the
            // heading "Menu Item Data".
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
            builder.AddAttribute(15, "class", ToolbarButtonClass);
            builder.AddAttribute(16, "ot", ToolTip("Contains the Data that you have Deleted"));
            // Switches the child to deleted rows. It keeps the current page number and size.
            builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LoadDeleted));
            builder.AddMarkupContent(18, "<i class=\"CT-DeletePageSolid FtWt500\"></i>");
            builder.CloseElement();

            builder.OpenElement(20, "button");
            builder.AddAttribute(21, "type", "button");
            builder.AddAttribute(22, "id", "ReportBtn");
            builder.AddAttribute(23, "class", ToolbarButtonClass);
            builder.AddAttribute(24, "ot", ToolTip("Report"));
            // The link is built from ClassName and comp.Id. For example, ClassName "Foo" and Id 7
            // give "/tablereport/Foo/7".
            builder.AddAttribute(25, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Nav.NavigateTo("/tablereport/" + ClassName + "/" + comp.Id, false, false)));
            builder.AddMarkupContent(26, "<i class=\"CT-ReportChart FtWt500\"></i>");
            builder.CloseElement();

            builder.OpenElement(28, "button");
            builder.AddAttribute(29, "type", "button");
            builder.AddAttribute(30, "id", "CreateBtn");
            builder.AddAttribute(31, "class", ToolbarButtonClass);
            builder.AddAttribute(32, "ot", ToolTip("Add Data"));
            builder.AddAttribute(33, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Nav.NavigateTo("/createmenuitemmap/" + ClassName + "/" + comp.Id, false, false)));
            builder.AddMarkupContent(34, "<i class=\"CT-AddFile\"></i>");
            builder.CloseElement();

            builder.OpenElement(36, "button");
            builder.AddAttribute(37, "type", "button");
            builder.AddAttribute(38, "id", "SerachDataBtn");
            builder.AddAttribute(39, "class", ToolbarButtonClass);
            builder.AddAttribute(40, "ot", ToolTip("Search Data"));
            // Opens the search pop-up and sets up its calendar and tabs through script.
            builder.AddAttribute(41, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DataSearchPopUp));
            builder.AddMarkupContent(42, "<i class=\"CT-SearchSolid\"></i>");
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Data table
            builder.OpenElement(44, "div");
            builder.AddAttribute(45, "class", "CrBdWe91 Gp5 Pg8 BrRs20 MnBm10 PgRt5");
            builder.OpenElement(46, "div");
            builder.AddAttribute(47, "class", "FxWhFl100");
            builder.AddAttribute(48, "id", "TableData");
            // The child is only created on the second render, after OnAfterRenderAsync has flipped
            // _dataLoaded. The reference capture below then lets that same method call
            // LoadIndexData on it.
            if (_dataLoaded)
            {
                builder.OpenComponent<IndexHostMenuItemMap>(49);
                builder.AddComponentParameter(50, "ModelType", ModelType);
                builder.AddComponentParameter(51, "ClassName", ClassName);
                builder.AddComponentParameter(52, "IsDeletedList", IsDeletedList);
                builder.AddComponentParameter(53, "PagedResult", PagedResult);
                // The pager reports page changes through this callback, and the child can ask the
                // page to reset through the next one.
                builder.AddComponentParameter(54, "Pagination", EventCallback.Factory.Create<CsPaging>(this, PaginationPgNo));
                builder.AddComponentParameter(55, "ResetSearchFromIndex", EventCallback.Factory.Create(this, ResetSearchFromIndex));
                // Runs whenever Blazor creates the child instance, and keeps _indexHost pointing
                // at it.
                builder.AddComponentReferenceCapture(56, value => _indexHost = (IndexHostMenuItemMap)value);
                builder.CloseComponent();
            }
            else
            {
                builder.AddMarkupContent(57, "<p>Loading data...</p>");
            }
            builder.CloseElement();
            builder.CloseElement();

            // Search pop-up
            builder.OpenElement(59, "div");
            builder.AddAttribute(60, "id", "DataSearchPopUpDv");
            // Shown by CT.CePp in DataSearchPopUp. It is closed by CT.CePpById, called from the
            // close span and after a successful search.
            builder.AddAttribute(61, "class", "ModalCT DyNe");
            builder.AddMarkupContent(62, "<div class=\"BrBm2_Cr CrBrTe90Lt DyFx FxJyCtSeBn FxAnIsCr\"><h3 class=\"FtSe25\">Search Data</h3> <span class=\"CloseBtn FtSe25 FtWt800 CrurPr PnAe CrBdWe CrBrTe BrRs50p BxSwCrTe HrCrBdTe AnCr HrTmRe360Se1o5\" style=\"right:10px; top:10px; height:30px;width:30px;\" onclick=\"CT.CePpById({ id: 'DataSearchPopUpDv',});\">&times;</span></div>");
            builder.OpenElement(63, "div");
            builder.AddAttribute(64, "class", "BrBm2_Cr CrBrTe90Lt PgTp10 PgBm20 OwAo HtMx70vh");
            builder.AddAttribute(65, "id", "SearchDataDv");
            builder.OpenElement(66, "div");
            builder.AddAttribute(67, "id", "TabSearchCr");
            // Header ids and the content ids TabSearchCt0 and TabSearchCt1 share the "TabSearch"
            // prefix that DataSearchPopUp passes to CT.TbCt. The header order matches the content
            // order.
            builder.AddMarkupContent(68, "<div id=\"TabSearchLk\" class=\"BrTp1_Cr BrLt1_Cr BrRt1_Cr CrBrTe\"><div>Date Wise Search</div> <div>Fields Wise Search</div></div>");
            builder.OpenElement(69, "div");
            builder.AddAttribute(70, "id", "TabSearchCt");

            // Tab: date wise search
            builder.OpenElement(71, "div");
            builder.AddAttribute(72, "id", "TabSearchCt0");
            builder.AddAttribute(73, "class", "Br1 CrBrTe BrRs5");
            builder.OpenElement(74, "div");
            builder.AddAttribute(75, "class", "Pg10");
            builder.OpenElement(76, "div");
            builder.AddAttribute(77, "class", "PgLt10 HtMn50vh DyFx FxDnCn");
            builder.AddMarkupContent(78, "<h3 class=\"MnTp7 MnBm14 Br2 BrRs4 CrBrWe90Lt TtAnCr Pg5 HrCrTe\"><i class=\"CT-SearchLeftSolid\"></i> Search According to Dates </h3>");
            builder.OpenElement(79, "div");
            builder.AddAttribute(80, "class", "FxWhFl100 PlFmCt1 MnRt10 HtMn40vh");
            builder.OpenElement(81, "div");
            builder.AddAttribute(82, "class", "Wh100p Pg14");
            // Bound to csIndexSearch. ResetSearchFromIndex replaces that object, so the form gets
            // a new model after a reset. A valid submit searches page 1 at the current page size.
            builder.OpenComponent<EditForm>(83);
            builder.AddComponentParameter(84, "Model", csIndexSearch);
            builder.AddComponentParameter(85, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => SearchDateWiseData(PgSize, 1)));
            builder.AddComponentParameter(86, "id", "DateSearchID");
            builder.AddAttribute(87, "ChildContent", (RenderFragment<EditContext>)(context => inner =>
            {
                // Checks the data annotations on csIndexSearch. The summary below lists any
                // failures, and OnValidSubmit is skipped while any remain.
                inner.OpenComponent<DataAnnotationsValidator>(88);
                inner.CloseComponent();
                inner.OpenComponent<ValidationSummary>(90);
                inner.CloseComponent();

                inner.OpenElement(92, "div");
                inner.AddAttribute(93, "class", "DyFx FxWp FxDnRw Wh100p");

                inner.OpenElement(94, "div");
                inner.AddAttribute(95, "class", "FxWhFl50 Pg5 MnTp7 DyFx FxDnCn");
                inner.OpenElement(96, "div");
                inner.AddAttribute(97, "class", FieldBoxClass);
                inner.OpenElement(98, "input");
                inner.AddAttribute(99, "class", "TxBxCnAe Br0 ReFs FtSe14");
                inner.AddAttribute(100, "placeholder", "From Date");
                inner.AddAttribute(101, "autocomplete", "off");
                inner.AddAttribute(102, "id", "ShFromDate");
                // The box is readonly. SearchDateWiseData therefore reads its text through
                // GetInputValueById rather than relying only on the bound FromDate.
                inner.AddAttribute(103, "readonly");
                inner.AddAttribute(104, "data-val", "true");
                inner.AddAttribute(105, "data-val-required", "The Date is required.");
                inner.AddAttribute(106, "value", BindConverter.FormatValue(csIndexSearch.FromDate));
                // The binder converts the changed text to DateTime? and writes it into
                // csIndexSearch.FromDate.
                inner.AddAttribute(107, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime? value) => csIndexSearch.FromDate = value, csIndexSearch.FromDate));
                inner.SetUpdatesAttributeName("value");
                inner.CloseElement();
                // The Empty script clears the box. SearchDateWiseData later reads that empty text,
                // and it becomes a null FromDate.
                inner.AddMarkupContent(109, "<div class=\"PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr\" onclick=\"Empty('ShFromDate')\"><i class=\"CT-DeletePageSolid\"></i></div>");
                inner.AddMarkupContent(110, "<label class=\"" + DateLabelClass + "\">From Date<span class=\"CrRd\"> *</span></label>");
                inner.CloseElement();
                inner.CloseElement();

                inner.OpenElement(112, "div");
                inner.AddAttribute(113, "class", "FxWhFl50 Pg5 MnTp7 DyFx FxDnCn");
                inner.OpenElement(114, "div");
                inner.AddAttribute(115, "class", FieldBoxClass);
                inner.OpenElement(116, "input");
                inner.AddAttribute(117, "class", "TxBxCnAe Br0 ReFs FtSe14");
                inner.AddAttribute(118, "placeholder", "To Date");
                inner.AddAttribute(119, "autocomplete", "off");
                inner.AddAttribute(120, "id", "ShToDate");
                inner.AddAttribute(121, "readonly");
                inner.AddAttribute(122, "data-val", "true");
                inner.AddAttribute(123, "data-val-required", "The Date is required.");
                inner.AddAttribute(124, "value", BindConverter.FormatValue(csIndexSearch.ToDate));
                // Same binding as the From box, but written into ToDate.
                inner.AddAttribute(125, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime? value) => csIndexSearch.ToDate = value, csIndexSearch.ToDate));
                inner.SetUpdatesAttributeName("value");
                inner.CloseElement();
                inner.AddMarkupContent(127, "<div class=\"PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr\" onclick=\"Empty('ShToDate')\"><i class=\"CT-DeletePageSolid\"></i></div>");
                inner.AddMarkupContent(128, "<label class=\"" + DateLabelClass + "\">To Date<span class=\"CrRd\"> *</span></label>");
                inner.CloseElement();
                inner.CloseElement();

                inner.CloseElement();
                // The submit button makes the EditForm run validation and then, when valid,
                // SearchDateWiseData.
                inner.AddMarkupContent(130, "<div class=\"DyFx FxDnRw FxJyCtCr Wh100p\"><div><button type=\"submit\" class=\"Bn Pg5 Pg5 Br2 CrBrBe CrBdBe80Lt CrBe30Lt HrTmSeo94\">Search</button></div></div>");
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Tab: fields wise search
            builder.OpenElement(132, "div");
            builder.AddAttribute(133, "id", "TabSearchCt1");
            builder.AddAttribute(134, "class", "Br1 CrBrTe BrRs5");
            builder.OpenElement(135, "div");
            builder.AddAttribute(136, "class", "Pg10");
            builder.OpenElement(137, "div");
            builder.AddAttribute(138, "class", "PgLt10 HtMn50vh DyFx FxDnCn");
            builder.AddMarkupContent(139, "<h3 class=\"MnTp7 MnBm14 Br2 BrRs4 CrBrWe90Lt TtAnCr Pg5 HrCrTe\"><i class=\"CT-SearchLeftSolid\"></i> Search According to Multiple Fields </h3>");
            builder.OpenElement(140, "div");
            builder.AddAttribute(141, "class", "FxWhFl100 PlFmCt1 MnRt10 HtMn40vh");
            builder.OpenElement(142, "div");
            builder.AddAttribute(143, "class", "Wh100p");
            builder.OpenElement(144, "div");
            builder.AddAttribute(145, "class", "DyFx FxDnRw Wh100p");
            builder.OpenElement(146, "div");
            builder.AddAttribute(147, "class", "FxWhFl100 Pg5 MnBm7");
            builder.OpenElement(148, "div");
            builder.AddAttribute(149, "class", "TtBxFlStDiv");
            builder.OpenElement(150, "div");
            builder.AddAttribute(151, "class", "TtBxFlSt");
            builder.OpenElement(152, "div");
            builder.AddAttribute(153, "class", "TxBxCnAeCr DyFx FxAnIsCr Wh100p");

            // Bound to SelectedFieldName. Each option's value is a PropertyName from PropertyList,
            // and its text is the DisplayName.
            builder.OpenElement(154, "select");
            builder.AddAttribute(155, "id", "SearchInputOpt");
            builder.AddAttribute(156, "class", "TxBxCnAe CrBrTe FtSe14");
            builder.AddAttribute(157, "value", BindConverter.FormatValue(SelectedFieldName));
            builder.AddAttribute(158, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => SelectedFieldName = value, SelectedFieldName));
            builder.SetUpdatesAttributeName("value");
            builder.OpenElement(159, "option");
            builder.AddAttribute(160, "value");
            // A placeholder choice. AddSearchInput ignores a blank SelectedFieldName.
            builder.AddContent(161, "Select Field");
            builder.CloseElement();
            // PropertyList is filled by LoadPropertyList during OnParametersSetAsync, so it is
            // ready before the first render.
            if (PropertyList != null && PropertyList.Any())
            {
                foreach (var field in PropertyList)
                {
                    builder.OpenElement(162, "option");
                    builder.AddAttribute(163, "value", field.PropertyName);
                    builder.AddContent(164, field.DisplayName);
                    builder.CloseElement();
                }
            }
            builder.CloseElement();

            builder.OpenElement(166, "div");
            builder.AddAttribute(167, "class", "DyFx FxJyCtCr FxAnIsCr Ht100p Wh70p MnLt5");
            builder.OpenElement(168, "button");
            builder.AddAttribute(169, "class", "Bn Pg5 Br2 CrBrGn CrBdGn80Lt CrBk");
            builder.AddAttribute(170, "type", "button");
            // Adds one control for the selected field to SearchControls.
            builder.AddAttribute(171, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddSearchInput));
            builder.AddContent(172, "Add");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(174, "div");
            builder.AddAttribute(175, "style", "height:35vh;");
            builder.OpenComponent<EditForm>(176);
            builder.AddComponentParameter(177, "Model", csIndexSearch);
            // Like the date form, this shares csIndexSearch and always searches from page 1 at the
            // current PgSize.
            builder.AddComponentParameter(178, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => SearchFilterWiseData(PgSize, 1)));
            builder.AddComponentParameter(179, "id", "FilterSearchID");
            builder.AddAttribute(180, "ChildContent", (RenderFragment<EditContext>)(context => inner =>
            {
                inner.OpenComponent<DataAnnotationsValidator>(181);
                inner.CloseComponent();
                inner.OpenComponent<ValidationSummary>(183);
                inner.CloseComponent();
                inner.OpenElement(185, "input");
                inner.AddAttribute(186, "type", "hidden");
                inner.AddAttribute(187, "name", "CompId");
                inner.AddAttribute(188, "value", comp.Id);
                inner.CloseElement();

                inner.OpenElement(190, "div");
                inner.AddAttribute(191, "class", "PgLtRt10 PgTpBm5 CrBrTe Br2 BrRs5");
                inner.AddAttribute(192, "id", "SearchInputDiv");
                inner.AddAttribute(193, "style", "overflow:auto;height:25vh;");
                // A hint is shown until at least one field has been added.
                if (SearchControls == null || !SearchControls.Any())
                {
                    inner.AddMarkupContent(194, "<h3 class=\"TtAnCr\"> Please select a field from above DropDown and Click on Add Button! </h3>");
                }
                else
                {
                    // One row per entry in SearchControls, in the order they were added. The same
                    // field can appear more than once.
                    foreach (var item in SearchControls)
                    {
                        inner.OpenElement(195, "div");
                        inner.AddAttribute(196, "class", "DyFx MnTp10 MnBm10 Pg5");
                        inner.OpenElement(197, "div");
                        inner.AddAttribute(198, "class", "FxGw1");
                        // Uses sequence numbers 199 to 286, which fit between this row's 198 and
                        // the 289 of the remove icon.
                        RenderSearchControl(inner, item);
                        inner.CloseElement();

                        inner.OpenElement(289, "div");
                        inner.AddAttribute(290, "class", "PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr");
                        // Each foreach iteration has its own item variable, so every icon removes
                        // the control it was rendered beside.
                        inner.AddAttribute(291, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveSearchInput(item)));
                        inner.AddMarkupContent(292, "<i class=\"CT-DeletePageSolid CrurPr\"></i>");
                        inner.CloseElement();
                        inner.CloseElement();
                    }
                }
                inner.CloseElement();
                inner.AddMarkupContent(294, "<div class=\"DyFx FxDnRw FxJyCtCr Wh100p MnTp10\"><div><button type=\"submit\" class=\"Bn Pg5 Br2 CrBrBe CrBdBe80Lt CrBe30Lt HrTmSeo94\">Search</button></div></div>");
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

            // CSV upload pop-up
            builder.OpenElement(296, "div");
            builder.AddAttribute(297, "id", "ExcelUploadPopUpDv");
            builder.AddAttribute(298, "class", "ModalCT DyNe");
            builder.AddMarkupContent(299, "<div class=\"BrBm2 CrBrTe90Lt DyFx FxJyCtSeBn FxAnIsCr\"><h3 class=\"FtSe25\">Upload Excel</h3> <span class=\"CloseBtn FtSe25 FtWt800 CrurPr PnAe CrBdWe CrBrTe BrRs50p BxSwCrTe HrCrBdTe AnCr HrTmRe360Se1o5\" style=\"right:10px; top:10px; height:30px;width:30px;\" onclick=\"CT.CePpById({ id: 'ExcelUploadPopUpDv',});\">&times;</span></div>");
            builder.OpenElement(300, "div");
            builder.AddAttribute(301, "class", "BrBm2 CrBrTe90Lt PgTp10 PgBm20 OwAo HtMx70vh");
            builder.AddAttribute(302, "id", "UploadCsvView");
            builder.OpenComponent<DynamicComponent>(303);
            // UploadCsv<ModelType>. OnParametersSetAsync contains no await, so it finishes before
            // the first render and ModelType is already set here.
            builder.AddComponentParameter(304, "Type", UploadCsvComponentType);
            // A new parameter dictionary is built on each render. OnBtnInIndex lets the upload
            // component ask this page to reload the child.
            builder.AddComponentParameter(305, "Parameters", new Dictionary<string, object>
            {
                ["OnBtnInIndex"] = EventCallback.Factory.Create(this, OnBtnInIndexDataProxy)
            });
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(307, "<div class=\"DyFx AnCr PgTp20 PgBm20\"><h3>Thank You!</h3></div>");
            builder.CloseElement();
        }

        /// <summary>
        /// Chooses markup by item.Type, which comes from the dropdown entry's Value. Exactly four
        /// names are handled: "string", "int", "bool" and "DateTime". Any other type draws nothing,
        /// so its row shows only the remove icon.
        /// </summary>
        private void RenderSearchControl(RenderTreeBuilder inner, CsIndexSearch item)
        {
            // A single text box bound to TextSearch, labelled with the field's display name.
            if (item.Type == "string")
            {
                inner.OpenElement(199, "div");
                inner.AddAttribute(200, "class", FieldBoxClass);
                inner.OpenElement(201, "input");
                inner.AddAttribute(202, "class", "TxBxCnAe FtSe12 Br0 ReFs");
                inner.AddAttribute(203, "type", "text");
                inner.AddAttribute(204, "placeholder", item.Name);
                inner.AddAttribute(205, "value", BindConverter.FormatValue(item.TextSearch));
                inner.AddAttribute(206, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => item.TextSearch = value, item.TextSearch));
                inner.SetUpdatesAttributeName("value");
                inner.CloseElement();
                inner.OpenElement(208, "label");
                inner.AddAttribute(209, "class", FieldLabelClass);
                inner.AddContent(210, item.Name);
                inner.CloseElement();
                inner.CloseElement();
            }
            else if (item.Type == "int")
            {
                inner.OpenElement(211, "div");
                inner.AddAttribute(212, "class", "DyFx Gp25 FxWp");

                inner.OpenElement(213, "div");
                inner.AddAttribute(214, "class", HalfFieldBoxClass);
                inner.OpenElement(215, "input");
                inner.AddAttribute(216, "class", "TxBxCnAe FtSe12 Br0 ReFs");
                inner.AddAttribute(217, "type", "text");
                // For a Name of "Price", the placeholders read "Start Price" and "End Price".
                inner.AddAttribute(218, "placeholder", "Start " + item.Name);
                inner.AddAttribute(219, "value", BindConverter.FormatValue(item.IntSearchFrom));
                inner.AddAttribute(220, "onchange", EventCallback.Factory.CreateBinder(this, (decimal? value) => item.IntSearchFrom = value, item.IntSearchFrom));
                inner.SetUpdatesAttributeName("value");
                inner.CloseElement();
                inner.OpenElement(222, "label");
                inner.AddAttribute(223, "class", FieldLabelClass);
                inner.AddContent(224, "Start " + item.Name);
                inner.CloseElement();
                inner.CloseElement();

                inner.OpenElement(227, "div");
                inner.AddAttribute(228, "class", HalfFieldBoxClass);
                inner.OpenElement(229, "input");
                inner.AddAttribute(230, "class", "TxBxCnAe FtSe12 Br0 ReFs");
                inner.AddAttribute(231, "type", "text");
                inner.AddAttribute(232, "placeholder", "End " + item.Name);
                inner.AddAttribute(233, "value", BindConverter.FormatValue(item.IntSearchTo));
                inner.AddAttribute(234, "onchange", EventCallback.Factory.CreateBinder(this, (decimal? value) => item.IntSearchTo = value, item.IntSearchTo));
                inner.SetUpdatesAttributeName("value");
                inner.CloseElement();
                inner.OpenElement(236, "label");
                inner.AddAttribute(237, "class", FieldLabelClass);
                inner.AddContent(238, "End " + item.Name);
                inner.CloseElement();
                inner.CloseElement();

                inner.CloseElement();
            }
            else if (item.Type == "bool")
            {
                inner.OpenElement(240, "div");
                inner.AddAttribute(241, "class", "DyFx Br1 CrBrTe BrRs4 PgTpBm7 PgLt12");
                inner.OpenElement(242, "input");
                inner.AddAttribute(243, "class", "Pg15");
                inner.AddAttribute(244, "type", "checkbox");
                inner.AddAttribute(245, "value", "true");
                inner.AddAttribute(246, "checked", BindConverter.FormatValue(item.BoolSearch));
                inner.AddAttribute(247, "onchange", EventCallback.Factory.CreateBinder(this, (bool? value) => item.BoolSearch = value, item.BoolSearch));
                inner.SetUpdatesAttributeName("checked");
                inner.CloseElement();
                inner.OpenElement(249, "label");
                inner.AddAttribute(250, "class", "FxGw1");
                inner.AddContent(251, item.Name);
                inner.CloseElement();
                inner.CloseElement();
            }
            else if (item.Type == "DateTime")
            {
                // item.Name is pasted into this JSON without escaping.
                var calendarOptions = "{\"rangeInput\" : { \"startDateInput\": \"IDfrom_" + item.Name + "\", \"endDateInput\": \"IDto_" + item.Name + "\" }, \"CsNextIcon\" : \"CT-ArrowRightCircleSolid\", \"CsPrevIcon\" : \"CT-ArrowLeftCircleSolid\", \"Width\" : { \"Mobile\": \"70vw\", \"Tablet\": \"250px\", \"Desktop\": \"300px\" }, \"FixedCalendar\" : { \"ScrollDivId\": \"RenderBody\" } } ";

                inner.OpenElement(252, "div");
                inner.AddAttribute(253, "class", "DyFx Gp25 FxWp AttributeBasedCalendar");
                inner.AddAttribute(254, "ot", calendarOptions);

                inner.OpenElement(255, "div");
                inner.AddAttribute(256, "class", HalfFieldBoxClass);
                inner.OpenElement(257, "input");
                inner.AddAttribute(258, "id", "IDfrom_" + item.Name);
                inner.AddAttribute(259, "class", "TxBxCnAe FtSe12 BrNe ReFs StartInputCalendar PnRe");
                inner.AddAttribute(260, "type", "text");
                inner.AddAttribute(261, "autocomplete", "off");
                inner.AddAttribute(262, "readonly", "readonly");
                inner.AddAttribute(263, "placeholder", item.Name + " From");
                inner.AddAttribute(264, "value", BindConverter.FormatValue(item.DateSearchFrom));
                // The bound DateTime? value is later turned into text and parsed back by
                // ApplySearchFieldMapping before it is posted.
                inner.AddAttribute(265, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime? value) => item.DateSearchFrom = value, item.DateSearchFrom));
                inner.SetUpdatesAttributeName("value");
                inner.CloseElement();
                inner.OpenElement(267, "label");
                inner.AddAttribute(268, "class", FieldLabelClass);
                inner.AddContent(269, item.Name + " From");
                inner.CloseElement();
                inner.CloseElement();

                inner.OpenElement(272, "div");
                inner.AddAttribute(273, "class", HalfFieldBoxClass);
                inner.OpenElement(274, "input");
                inner.AddAttribute(275, "id", "IDto_" + item.Name);
                inner.AddAttribute(276, "class", "TxBxCnAe FtSe12 BrNe ReFs EndInputCalendar");
                inner.AddAttribute(277, "type", "text");
                inner.AddAttribute(278, "autocomplete", "off");
                inner.AddAttribute(279, "readonly", "readonly");
                inner.AddAttribute(280, "placeholder", item.Name + " To");
                inner.AddAttribute(281, "value", BindConverter.FormatValue(item.DateSearchTo));
                inner.AddAttribute(282, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime? value) => item.DateSearchTo = value, item.DateSearchTo));
                inner.SetUpdatesAttributeName("value");
                inner.CloseElement();
                inner.OpenElement(284, "label");
                inner.AddAttribute(285, "class", FieldLabelClass);
                inner.AddContent(286, item.Name + " To");
                inner.CloseElement();
                inner.CloseElement();

                inner.CloseElement();
            }
        }

        /// <summary>
        /// This subscription must be paired with the unsubscribe in Dispose, or the handler would
        /// keep the disposed page alive and keep running it.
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
            // Acts only while the page is alive and the child exists, and only for base-relative
            // paths starting with "indexmenuitemmap/" in any letter case. For example,
            // "indexmenuitemmap/Foo/3" matches and "createmenuitemmap/Foo/3" does not. InvokeAsync
            // runs the work on the renderer's context. IsDeletedList is cleared first so the reset
            // reloads live rows.
            if (!IsDisposed && _indexHost != null && Nav.ToBaseRelativePath(e.Location).StartsWith("indexmenuitemmap/", StringComparison.OrdinalIgnoreCase))
                InvokeAsync(() => { IsDeletedList = false; return ResetSearchFromIndex(); });
        }

        /// <summary>
        /// Because the class lists IDisposable itself, the interface call reaches this method even
        /// though it hides the base one. It unsubscribes before disposing the base.
        /// </summary>
        public new void Dispose()
        {
            Nav.LocationChanged -= OnLocationChanged;
            base.Dispose();
        }

        /// <summary>
        /// Trace: on the first render _dataLoaded becomes true and StateHasChanged draws the child.
        /// On that render's after-render call, _indexHost is set and _firstRenderCompleted is
        /// false, so the first page loads once. Later calls skip both blocks.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                _dataLoaded = true;
                StateHasChanged();
            }

            if (_dataLoaded && _indexHost != null && !_firstRenderCompleted)
            {
                _firstRenderCompleted = true;
                // The first call uses page 1, size 25 and live rows, unless those fields changed
                // before the child appeared.
                await _indexHost.LoadIndexData(this.PgNo, this.PgSize, this.IsDeletedList);
                await JS.InvokeVoidAsync("CT.ItCr"); //this Prepares the Search Event dropdown after getting all rendered data
                await JS.InvokeVoidAsync("CT.ItTlTp"); //this Prepares the Tool Tip dropdown after getting all rendered data
                await JS.InvokeVoidAsync("InitTable");
            }
        }

        /// <summary>
        /// Runs on every parameter change, including a new ClassName reached through the same
        /// route. RefreshModelMetadata runs before the CompId check, so it runs even when that
        /// check throws.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            RefreshModelMetadata(this.ClassName);
            base.OnParametersSet();

            if (string.IsNullOrWhiteSpace(CompId))
            {
                throw new InvalidOperationException("CompId is required in route.");
            }
            // Only the simple type name is compared. Namespaces are ignored, and if two loaded
            // types share the name, the first one found wins.
            ModelType = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => t.Name == ClassName);

            if (ModelType == null)
            {
                throw new Exception($"Model '{ClassName}' not found.");
            }
            ModelInstance = Activator.CreateInstance(ModelType);

            LoadPropertyList();
        }
        /// <summary>
        /// Reads the two date boxes, fills the shared csIndexSearch and posts it to
        /// "{ClassName}/DateSearch". The reply is deserialized as
        /// GenericPagedResult&lt;ModelType&gt;, ignoring property name case, and turned into the
        /// paging model tagged "DateList". The pager returns that tag, so page clicks come back
        /// here through PaginationPgNo. For example, PgSize 25 and PgSelected 3 send PageSize 25
        /// and PageSelectedNum 3.
        /// </summary>
        public async Task SearchDateWiseData(int PgSize, int PgSelected)
        {
            await JS.InvokeVoidAsync("ShowLoader");
            // The values are read from the page because the inputs are readonly. DateTime.TryParse
            // uses the current culture, and empty or unparsable text becomes null.
            string fromDateStr = await JS.InvokeAsync<string>("GetInputValueById", "ShFromDate");
            string toDateStr = await JS.InvokeAsync<string>("GetInputValueById", "ShToDate");

            if (DateTime.TryParse(fromDateStr, out DateTime parsedFrom))
                csIndexSearch.FromDate = parsedFrom;
            else
                csIndexSearch.FromDate = null;
            if (DateTime.TryParse(toDateStr, out DateTime parsedTo))
                csIndexSearch.ToDate = parsedTo;
            else
                csIndexSearch.ToDate = null;
            // Both searches use this same object. Whatever the other search last set on it, such
            // as IndexSearchList, is posted too until ResetSearchFromIndex replaces it.
            csIndexSearch.CompId = comp.Id;
            csIndexSearch.PageSize = PgSize;
            csIndexSearch.PageSelectedNum = PgSelected;
            csIndexSearch.IsDeletedList = IsDeletedList;

            // The API client is chosen by the name GetApiName derives from ClassName.
            var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            var response = await client.PostAsJsonAsync($"{ClassName}/DateSearch", csIndexSearch);

            if (response.IsSuccessStatusCode)
            {

                var stream = await response.Content.ReadAsStreamAsync();

                var pagedResultType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);
                var rawResult = await JsonSerializer.DeserializeAsync(stream, pagedResultType, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                // The (PgSize, PgSelected) tuple and the "DateList" tag are stored with the paging
                // model so that later page changes repeat this search.
                this.PagedResult = await _pagingHelper.BuildPagingModelForBlazor(rawResult, (PgSize, PgSelected), comp.Id, "DateList", ModelType);
                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();
                await JS.InvokeVoidAsync("CT.ItTlTp"); //this Prepares the Tool Tip dropdown after getting all rendered data
                await JS.InvokeVoidAsync("InitTable");
                // The pop-up only closes on success. On failure it stays open with the user's
                // input still in place.
                await JS.InvokeVoidAsync("CT.CePpById", new { id = "DataSearchPopUpDv", });
            }
            else
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
            // Runs on both branches, so the page also re-renders after an error reply.
            StateHasChanged();
        }

        // ---------------------- Search according to many Fields ------------------
        public List<SearchDataDropDown> PropertyList { get; set; } = new();
        /// <summary>
        /// Each entry holds the display name as Name, the type name as Type, and the bounds the
        /// user typed.
        /// </summary>
        private List<CsIndexSearch> SearchControls = new();   // store each dynamic control
        public SearchDataDropDown SelectedField { get; set; }
        /// <summary>
        /// Holds the PropertyName of the option chosen in the field dropdown.
        /// </summary>
        public string SelectedFieldName { get; set; }
        /// <summary>
        /// Looks up the chosen PropertyName in PropertyList and adds a control with its DisplayName
        /// and its Value as the type. A blank or unknown selection adds nothing. Once the first
        /// load has finished, Task.Yield gives the queued render a chance to place the new inputs
        /// before CT.ItCr runs.
        /// </summary>
        private async void AddSearchInput()
        {
            if (string.IsNullOrWhiteSpace(SelectedFieldName))
                return;

            var prop = PropertyList.FirstOrDefault(x => x.PropertyName == SelectedFieldName);
            if (prop == null)
                return;

            SearchControls.Add(new CsIndexSearch
            {
                Name = prop.DisplayName,
                Type = prop.Value,
            });

            if (_firstRenderCompleted)
            {
                StateHasChanged();
                await Task.Yield();
                await JS.InvokeVoidAsync("CT.ItCr");
            }
        }

        /// <summary>
        /// Builds GetClassMember&lt;ModelType&gt; through reflection and calls its
        /// GetPropertyDisplayName on a fresh model instance. A result that is not a
        /// List&lt;SearchDataDropDown&gt; leaves an empty dropdown.
        /// </summary>
        private void LoadPropertyList()
        {
            if (ModelType == null) return;

            var modelInstance = Activator.CreateInstance(ModelType);
            var getClassMemberType = typeof(GetClassMember<>).MakeGenericType(ModelType);
            dynamic memberHelper = Activator.CreateInstance(getClassMemberType);

            dynamic propertyNameList = getClassMemberType
                .GetMethod("GetPropertyDisplayName")
                .Invoke(memberHelper, new[] { modelInstance });
            PropertyList = propertyNameList as List<SearchDataDropDown> ?? new List<SearchDataDropDown>();
        }

        /// <summary>
        /// Copies each control into a new object, so the posted list never changes the objects the
        /// form is bound to. Name is swapped through the dictionary GetPropertyName returns, looked
        /// up by display name. For example, if the dictionary maps "Item Name" to "ItemName", the
        /// copy posts "ItemName". Names the dictionary lacks are kept as they are.
        /// </summary>
        private List<CsIndexSearch> ApplySearchFieldMapping()
        {
            if (ModelType == null) return new List<CsIndexSearch>();

            var modelInstance = Activator.CreateInstance(ModelType);
            var getClassMemberType = typeof(GetClassMember<>).MakeGenericType(ModelType);
            dynamic memberHelper = Activator.CreateInstance(getClassMemberType);

            dynamic propertyNameList = getClassMemberType
                .GetMethod("GetPropertyName")
                .Invoke(memberHelper, new object[] { modelInstance });

            var fields = propertyNameList as Dictionary<string, string>;
            // Without a dictionary, the filter search posts an empty condition list.
            if (fields == null) return new List<CsIndexSearch>();

            // Dates go out as text in the current culture and are parsed back below. A null date
            // converts to empty text and stays null. The default text has no fractional seconds,
            // so only whole seconds survive.
            var mappedList = SearchControls.Select(x => new CsIndexSearch
            {
                Name = fields.ContainsKey(x.Name) ? fields[x.Name] : x.Name,
                Type = x.Type,
                TextSearch = x.TextSearch,
                IntSearchTo = x.IntSearchTo,
                IntSearchFrom = x.IntSearchFrom,
                BoolSearch = x.BoolSearch,
                DateSearchFrom = null, // Will parse from TempDateFrom
                DateSearchTo = null,   // Will parse from TempDateTo
                TempDateFrom = Convert.ToString(x.DateSearchFrom),
                TempDateTo = Convert.ToString(x.DateSearchTo)
            }).ToList();

            // Parse string dates into DateTime? for each entry
            foreach (var item in mappedList)
            {
                if (!string.IsNullOrWhiteSpace(item.TempDateFrom) && DateTime.TryParse(item.TempDateFrom, out DateTime parsedFrom))
                    item.DateSearchFrom = parsedFrom;
                if (!string.IsNullOrWhiteSpace(item.TempDateTo) && DateTime.TryParse(item.TempDateTo, out DateTime parsedTo))
                    item.DateSearchTo = parsedTo;

                // Cleanup temporary fields if not needed later
                item.TempDateFrom = null;
                item.TempDateTo = null;
            }

            return mappedList;
        }

        /// <summary>
        /// Follows the same flow as SearchDateWiseData, but posts to "{ClassName}/FilterSearch"
        /// with the mapped controls in IndexSearchList and tags the result "FilterList". FromDate
        /// and ToDate are not touched, so any earlier date values are posted as well.
        /// </summary>
        public async Task SearchFilterWiseData(int PgSize, int PgSelected)
        {
            await JS.InvokeVoidAsync("ShowLoader");
            csIndexSearch.IndexSearchList = ApplySearchFieldMapping();
            csIndexSearch.CompId = comp.Id;
            csIndexSearch.PageSize = PgSize;
            csIndexSearch.PageSelectedNum = PgSelected;
            csIndexSearch.IsDeletedList = IsDeletedList;

            var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            var response = await client.PostAsJsonAsync($"{ClassName}/FilterSearch", csIndexSearch);

            if (response.IsSuccessStatusCode)
            {
                var stream = await response.Content.ReadAsStreamAsync();

                // Dynamically create the correct type:
                var pagedResultType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);

                // Deserialize into the correct object:
                var pagedResult = await JsonSerializer.DeserializeAsync(stream, pagedResultType, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                // The "FilterList" tag routes later page changes back to this method through
                // PaginationPgNo.
                this.PagedResult = await _pagingHelper.BuildPagingModelForBlazor(pagedResult, (PgSize, PgSelected), comp.Id, "FilterList", ModelType);
                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();
                await JS.InvokeVoidAsync("CT.ItTlTp"); //this Prepares the Tool Tip dropdown after getting all rendered data
                await JS.InvokeVoidAsync("InitTable");
                await JS.InvokeVoidAsync("CT.CePpById", new { id = "DataSearchPopUpDv", });
            }
            else
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
            StateHasChanged();
        }

        /// <summary>
        /// Removes the first entry equal to the given item, which the icon passes as the instance
        /// it was drawn for. Blazor re-renders after the click callback returns. CT.ItCr is rerun
        /// only once the first load has finished.
        /// </summary>
        private async void RemoveSearchInput(CsIndexSearch item)
        {
            SearchControls.Remove(item);
            if (_firstRenderCompleted)
            {
                await JS.InvokeVoidAsync("CT.ItCr");
            }
        }
       
        // --------------------- Search according to many Fields End---------
        CsIndexSearch csIndexSearch = new CsIndexSearch();

        /// <summary>
        /// Opens the pop-up with the given options object. The calendar and tab setup run only when
        /// LayoutState.Layout is set. Active 0 selects the first tab, which is the date search.
        /// </summary>
        private async Task DataSearchPopUp()
        {
            await JS.InvokeVoidAsync("ShowLoader");
            var IDNEW = new { id = "DataSearchPopUpDv", PnZI = 0, Cs = new { Md = "ModalCT CrBdWe Pg10 BrRs20 Wh95vw Sl:Wh70vw Mm:Wh60vw Sl:Wh40vw HtMx95vh PnRe MnLtAo MnRtAo MnTp65" } };
            await JS.InvokeVoidAsync("CT.CePp", IDNEW);
            await JS.InvokeVoidAsync("HideLoader");
            if (LayoutState.Layout != null)
            {
                await LayoutState.Layout.InitCalendar();
                var TabCt = new
                {
                    Id = "TabSearch",
                    Active = 0,
                    NavAlign = "Top",
                    NavWidthPercent = 28,
                    NavLinkHeightPx = 40
                };

                await JS.InvokeVoidAsync("CT.TbCt", TabCt);
            }
        }

        /// <summary>
        /// Saves the new page number and size, then repeats the search named by the tag. For
        /// example, page 2, size 50 and "FilterList" call SearchFilterWiseData(50, 2). Any other
        /// tag only updates the two fields here.
        /// </summary>
        private async Task PaginationPgNo(PelmeNia.Pagination.CsPaging csPaging)
        {
            this.PgNo = csPaging.PageNumberSelected;
            this.PgSize = csPaging.PageRecordSize;
            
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
        /// Returns to page 1 with size 25, a fresh search model and no field controls, then asks
        /// the child to reload. IsDeletedList is left unchanged, so a reset while viewing deleted
        /// rows stays on deleted rows. OnLocationChanged clears the flag before calling this.
        /// </summary>
        private async Task ResetSearchFromIndex()
        {
            this.PgNo = 1;
            this.PgSize = 25;
            this.csIndexSearch = new PelmeNia.OtherMethods.CsIndexSearch(); // reset filter
            SearchControls.Clear();
            SelectedFieldName = string.Empty;

            if (_indexHost != null)
            {
                await _indexHost.ResetAndReload(this.PgNo, this.PgSize, this.IsDeletedList);
            }

            StateHasChanged();
        }
        /// <summary>
        /// Once the flag is set, every later search and reload also asks for deleted rows, until
        /// navigation to this route clears it.
        /// </summary>
        private async Task LoadDeleted()
        {
            if (_indexHost == null) return;

            this.IsDeletedList = true;
            await _indexHost.ResetAndReload(this.PgNo, this.PgSize, true);
        }

        /// <summary>
        /// Called by the upload component. It reloads the child at the current page and size, with
        /// the current live or deleted setting.
        /// </summary>
        private async Task OnBtnInIndexDataProxy()
        {
            if (_indexHost == null) return;
            await _indexHost.ResetAndReload(this.PgNo, this.PgSize, this.IsDeletedList);
        }

        /// <summary>
        /// Recomputed on each render. It is null while ModelType is unresolved, and otherwise
        /// UploadCsv closed over the model type.
        /// </summary>
        private Type UploadCsvComponentType
            => ModelType == null
                ? null
                : typeof(UploadCsv<>).MakeGenericType(ModelType);
    }
}
