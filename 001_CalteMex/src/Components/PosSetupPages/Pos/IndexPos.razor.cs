/*
 * Blazor page that lists the records of a model type chosen by name in the route. It lets the user
 * search those records by a date range or by a set of per-field filters, and it hosts a CSV upload
 * for the same type. OnParametersSetAsync resolves the model type by reflection and fills the
 * field dropdown. The first render shows a loading note; OnAfterRenderAsync then swaps in the
 * IndexHostPos child, captures a reference to it and asks it for the first page. Both searches
 * fill the shared csIndexSearch object, post it to an endpoint named after the class and hand the
 * typed paged result to the child, tagged so that page changes coming back from the child rerun
 * the same search. Reset, the deleted-records button and a finished upload all reload through the
 * captured child.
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
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;

namespace CalteMex.Components.PosSetupPages.Pos
{
    /// <summary>
    /// ClassName picks the model type. CompId must be non-blank, or OnParametersSetAsync throws
    /// before anything renders.
    /// </summary>
    [Route("/indexpos/{ClassName}/{CompId}")]
    public class IndexPos : BasePage
    {
        #region Fields / Services / Parameters

        /// <summary>
        /// Compared against the simple names of all loaded types. It is also used in the report and
        /// create navigation paths, in the API name lookup and in both search endpoint paths.
        /// </summary>
        [Parameter] public string ClassName { get; set; }

        /// <summary>
        /// Re-resolved on every parameters pass, so a route change to another class name switches
        /// the model type, the dropdown fields and the upload component together.
        /// </summary>
        public Type ModelType { get; set; }

        public object ModelInstance { get; set; }

        /// <summary>
        /// Stays null until the child has rendered, which only happens once _dataLoaded is true.
        /// Every reload path in this class checks it first and does nothing while it is null.
        /// </summary>
        private IndexHostPos _indexHost;
        /// <summary>
        /// Set once the initial load starts. It gates that one-time load and decides whether adding
        /// or removing a filter row reruns the calendar script.
        /// </summary>
        private bool _firstRenderCompleted;
        /// <summary>
        /// Stays false for the very first render so the page shows the loading note.
        /// OnAfterRenderAsync sets it true to bring in the child.
        /// </summary>
        private bool _dataLoaded;
        /// <summary>
        /// Passed to the child, to every reload and in every search body. Only LoadDeleted assigns
        /// it, and it only ever sets it to true.
        /// </summary>
        private bool IsDeletedList;

        /// <summary>
        /// Model of both EditForms and body of both search posts. Because one object is shared,
        /// values set by one search stay on it and travel with the other; for example, FromDate
        /// left by a date search is still set when a filter search posts. ResetSearchFromIndex
        /// replaces it.
        /// </summary>
        private CsIndexSearch csIndexSearch = new CsIndexSearch();

        /// <summary>
        /// Filled by LoadPropertyList. PropertyName becomes the option value and DisplayName the
        /// option text. Value is the type tag that AddSearchInput copies into each row's Type.
        /// </summary>
        public List<SearchDataDropDown> PropertyList { get; set; } = new List<SearchDataDropDown>();

        /// <summary>
        /// Null until a search succeeds. After that it holds whatever the paging helper built, and
        /// it is passed straight to the child as a parameter.
        /// </summary>
        public object PagedResult { get; set; }

        public SearchDataDropDown SelectedField { get; set; }

        /// <summary>
        /// Two-way bound to the field select. The leading "Select Field" option has an empty value,
        /// so choosing it leaves the name blank and AddSearchInput does nothing.
        /// </summary>
        public string SelectedFieldName { get; set; }

        private readonly BuildPagingModelForBlazorHelper _pagingHelper = new BuildPagingModelForBlazorHelper();

        /// <summary>
        /// Holds one entry per filter row the user added, and the same field may be added more than
        /// once. Rows keep display names in Name; ApplySearchFieldMapping maps copies of them,
        /// never these entries.
        /// </summary>
        private List<CsIndexSearch> SearchControls = new List<CsIndexSearch>();

        /// <summary>
        /// Current page and page size used by the initial load and by every reload. PaginationPgNo
        /// updates both, and ResetSearchFromIndex restores these defaults of 1 and 25.
        /// </summary>
        private int PgNo = 1;
        private int PgSize = 25;

        /// <summary>
        /// Class lists shared by several toolbar buttons, floating labels and half-width input
        /// boxes, so changing one string restyles all of them.
        /// </summary>
        private const string ToolbarButtonClass = "CrBdWe CrBrTe BrRs18 PgTpBm3 PgLtRt5 FtSe19 PgTpBm1 BxSwCrGy HrTmSeo94 MnRt3 ToolTipButton PnRe";
        private const string FloatingLabelClass = "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt";
        private const string HalfInputBoxClass = "FxWhFl48 TxBxCnAeCr DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv";

        #endregion

        #region Markup

        /// <summary>
        /// Builds the markup by hand. The sequence numbers are fixed literals, so inside loops the
        /// same number repeats for each item; this is what lets Blazor's diff match elements
        /// between renders. The page has four parts in order: a header with the toolbar, the data
        /// area, a search popup with date and field tabs, and a CSV upload popup.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Header with toolbar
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

            builder.OpenElement(9, "div");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "DyFx FxJyCtFxEd Wh100p PgTp10");

            builder.OpenElement(12, "button");
            builder.AddAttribute(13, "type", "button");
            builder.AddAttribute(14, "id", "DeletePBtn");
            builder.AddAttribute(15, "class", ToolbarButtonClass);
            builder.AddAttribute(16, "ot", "{\"Tt\":\"Contains the Data that you have Deleted\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            // Switches the list to deleted records through LoadDeleted.
            builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LoadDeleted));
            builder.AddMarkupContent(18, "<i class=\"CT-DeletePageSolid FtWt500\"></i>");
            builder.CloseElement();

            builder.OpenElement(20, "button");
            builder.AddAttribute(21, "type", "button");
            builder.AddAttribute(22, "id", "ReportBtn");
            builder.AddAttribute(23, "class", ToolbarButtonClass);
            builder.AddAttribute(24, "ot", "{\"Tt\":\"Report\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            // Builds the path /tablereport/{ClassName}/{comp.Id}, the same shape as this page's
            // own route.
            builder.AddAttribute(25, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Nav.NavigateTo("/tablereport/" + ClassName + "/" + comp.Id)));
            builder.AddMarkupContent(26, "<i class=\"CT-ReportChart FtWt500\"></i>");
            builder.CloseElement();

            builder.OpenElement(28, "button");
            builder.AddAttribute(29, "type", "button");
            builder.AddAttribute(30, "id", "CreateBtn");
            builder.AddAttribute(31, "class", ToolbarButtonClass);
            builder.AddAttribute(32, "ot", "{\"Tt\":\"Add Data\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            builder.AddAttribute(33, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Nav.NavigateTo("/createpos/" + ClassName + "/" + comp.Id)));
            builder.AddMarkupContent(34, "<i class=\"CT-AddFile\"></i>");
            builder.CloseElement();

            builder.OpenElement(36, "button");
            builder.AddAttribute(37, "type", "button");
            builder.AddAttribute(38, "id", "SerachDataBtn");
            builder.AddAttribute(39, "class", ToolbarButtonClass);
            builder.AddAttribute(40, "ot", "{\"Tt\":\"Search Data\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            // Opens the popup through DataSearchPopUp, which also initialises the calendar and the
            // tabs.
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
            // False only on the very first render, so the child is first created on the second
            // render that OnAfterRenderAsync triggers.
            if (_dataLoaded)
            {
                builder.OpenComponent<IndexHostPos>(49);
                builder.AddComponentParameter(50, "ModelType", ModelType);
                builder.AddComponentParameter(51, "ClassName", ClassName);
                builder.AddComponentParameter(52, "IsDeletedList", IsDeletedList);
                builder.AddComponentParameter(53, "PagedResult", PagedResult);
                // The paging model built by the searches carries a search-type tag. When the child
                // raises Pagination, PaginationPgNo uses that tag to rerun the matching search.
                builder.AddComponentParameter(54, "Pagination", EventCallback.Factory.Create<CsPaging>(this, PaginationPgNo));
                builder.AddComponentParameter(55, "ResetSearchFromIndex", EventCallback.Factory.Create(this, ResetSearchFromIndex));
                // Stores the rendered child so that OnAfterRenderAsync and the reload handlers can
                // call it.
                builder.AddComponentReferenceCapture(56, host => _indexHost = (IndexHostPos)host);
                builder.CloseComponent();
            }
            else
            {
                builder.AddMarkupContent(57, "<p>Loading data...</p>");
            }
            builder.CloseElement();
            builder.CloseElement();

            // Search popup
            builder.OpenElement(59, "div");
            builder.AddAttribute(60, "id", "DataSearchPopUpDv");
            // The popup is always present in the markup. DataSearchPopUp opens it, and the close
            // span and each successful search close it with CT.CePpById using this id.
            builder.AddAttribute(61, "class", "ModalCT DyNe");
            builder.AddMarkupContent(62, "<div class=\"BrBm2_Cr CrBrTe90Lt DyFx FxJyCtSeBn FxAnIsCr\"><h3 class=\"FtSe25\">Search Data</h3>"
                + "<span class=\"CloseBtn FtSe25 FtWt800 CrurPr PnAe CrBdWe CrBrTe BrRs50p BxSwCrTe HrCrBdTe AnCr HrTmRe360Se1o5\" style=\"right:10px; top:10px; height:30px;width:30px;\" onclick=\"CT.CePpById({ id: 'DataSearchPopUpDv',});\">&times;</span></div>");
            builder.OpenElement(63, "div");
            builder.AddAttribute(64, "class", "BrBm2_Cr CrBrTe90Lt PgTp10 PgBm20 OwAo HtMx70vh");
            builder.AddAttribute(65, "id", "SearchDataDv");
            builder.OpenElement(66, "div");
            builder.AddAttribute(67, "id", "TabSearchCr");
            // The two header divs are in the same order as TabSearchCt0 and TabSearchCt1.
            // DataSearchPopUp opens the tabs with Active set to 0, which is the date tab.
            builder.AddMarkupContent(68, "<div id=\"TabSearchLk\" class=\"BrTp1_Cr BrLt1_Cr BrRt1_Cr CrBrTe\"><div>Date Wise Search</div><div>Fields Wise Search</div></div>");
            builder.OpenElement(69, "div");
            builder.AddAttribute(70, "id", "TabSearchCt");

            // Tab 0: date wise search
            builder.OpenElement(71, "div");
            builder.AddAttribute(72, "id", "TabSearchCt0");
            builder.AddAttribute(73, "class", "Br1 CrBrTe BrRs5");
            builder.OpenElement(74, "div");
            builder.AddAttribute(75, "class", "Pg10");
            builder.OpenElement(76, "div");
            builder.AddAttribute(77, "class", "PgLt10 HtMn50vh DyFx FxDnCn");
            builder.AddMarkupContent(78, "<h3 class=\"MnTp7 MnBm14 Br2 BrRs4 CrBrWe90Lt TtAnCr Pg5 HrCrTe\"><i class=\"CT-SearchLeftSolid\"></i> Search According to Dates</h3>");
            builder.OpenElement(79, "div");
            builder.AddAttribute(80, "class", "FxWhFl100 PlFmCt1 MnRt10 HtMn40vh");
            builder.OpenElement(81, "div");
            builder.AddAttribute(82, "class", "Wh100p Pg14");
            builder.OpenComponent<EditForm>(83);
            builder.AddComponentParameter(84, "Model", csIndexSearch);
            // Passes the current PgSize field and page 1, so every new date search starts at the
            // first page.
            builder.AddComponentParameter(85, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => SearchDateWiseData(PgSize, 1)));
            builder.AddComponentParameter(86, "id", "DateSearchID");
            // The EditContext argument is not used; the inputs bind directly to csIndexSearch
            // fields.
            builder.AddAttribute(87, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
            {
                formBuilder.OpenComponent<DataAnnotationsValidator>(88);
                formBuilder.CloseComponent();
                formBuilder.OpenComponent<ValidationSummary>(90);
                formBuilder.CloseComponent();

                formBuilder.OpenElement(92, "div");
                formBuilder.AddAttribute(93, "class", "DyFx FxWp FxDnRw Wh100p");

                formBuilder.OpenElement(94, "div");
                formBuilder.AddAttribute(95, "class", "FxWhFl50 Pg5 MnTp7 DyFx FxDnCn");
                formBuilder.OpenElement(96, "div");
                formBuilder.AddAttribute(97, "class", "DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv");
                formBuilder.OpenElement(98, "input");
                formBuilder.AddAttribute(99, "class", "TxBxCnAe Br0 ReFs FtSe14");
                formBuilder.AddAttribute(100, "placeholder", "From Date");
                formBuilder.AddAttribute(101, "autocomplete", "off");
                formBuilder.AddAttribute(102, "id", "ShFromDate");
                // The user cannot type into this box, so its value must be filled from script.
                // SearchDateWiseData therefore reads it back from the DOM by id instead of relying
                // on the binding.
                formBuilder.AddAttribute(103, "readonly");
                formBuilder.AddAttribute(104, "data-val", "true");
                formBuilder.AddAttribute(105, "data-val-required", "The Date is required.");
                formBuilder.AddAttribute(106, "value", BindConverter.FormatValue(csIndexSearch.FromDate));
                // The binder turns the changed text into a DateTime?, and an empty box binds as
                // null. SetUpdatesAttributeName marks "value" as updated by this handler.
                formBuilder.AddAttribute(107, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime? value) => csIndexSearch.FromDate = value, csIndexSearch.FromDate));
                formBuilder.SetUpdatesAttributeName("value");
                formBuilder.CloseElement();
                formBuilder.AddMarkupContent(109, "<div class=\"PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr\" onclick=\"Empty('ShFromDate')\"><i class=\"CT-DeletePageSolid\"></i></div>");
                formBuilder.AddMarkupContent(110, "<label class=\"PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe10 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt\">From Date<span class=\"CrRd\"> *</span></label>");
                formBuilder.CloseElement();
                formBuilder.CloseElement();

                formBuilder.OpenElement(112, "div");
                formBuilder.AddAttribute(113, "class", "FxWhFl50 Pg5 MnTp7 DyFx FxDnCn");
                formBuilder.OpenElement(114, "div");
                formBuilder.AddAttribute(115, "class", "DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv");
                formBuilder.OpenElement(116, "input");
                formBuilder.AddAttribute(117, "class", "TxBxCnAe Br0 ReFs FtSe14");
                formBuilder.AddAttribute(118, "placeholder", "To Date");
                formBuilder.AddAttribute(119, "autocomplete", "off");
                formBuilder.AddAttribute(120, "id", "ShToDate");
                formBuilder.AddAttribute(121, "readonly");
                formBuilder.AddAttribute(122, "data-val", "true");
                formBuilder.AddAttribute(123, "data-val-required", "The Date is required.");
                formBuilder.AddAttribute(124, "value", BindConverter.FormatValue(csIndexSearch.ToDate));
                formBuilder.AddAttribute(125, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime? value) => csIndexSearch.ToDate = value, csIndexSearch.ToDate));
                formBuilder.SetUpdatesAttributeName("value");
                formBuilder.CloseElement();
                formBuilder.AddMarkupContent(127, "<div class=\"PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr\" onclick=\"Empty('ShToDate')\"><i class=\"CT-DeletePageSolid\"></i></div>");
                formBuilder.AddMarkupContent(128, "<label class=\"PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe10 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt\">To Date<span class=\"CrRd\"> *</span></label>");
                formBuilder.CloseElement();
                formBuilder.CloseElement();

                formBuilder.CloseElement();
                formBuilder.AddMarkupContent(130, "<div class=\"DyFx FxDnRw FxJyCtCr Wh100p\"><div><button type=\"submit\" class=\"Bn Pg5 Pg5 Br2 CrBrBe CrBdBe80Lt CrBe30Lt HrTmSeo94\">Search</button></div></div>");
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Tab 1: field wise search
            builder.OpenElement(132, "div");
            builder.AddAttribute(133, "id", "TabSearchCt1");
            builder.AddAttribute(134, "class", "Br1 CrBrTe BrRs5");
            builder.OpenElement(135, "div");
            builder.AddAttribute(136, "class", "Pg10");
            builder.OpenElement(137, "div");
            builder.AddAttribute(138, "class", "PgLt10 HtMn50vh DyFx FxDnCn");
            builder.AddMarkupContent(139, "<h3 class=\"MnTp7 MnBm14 Br2 BrRs4 CrBrWe90Lt TtAnCr Pg5 HrCrTe\"><i class=\"CT-SearchLeftSolid\"></i> Search According to Multiple Fields</h3>");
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

            builder.OpenElement(154, "select");
            builder.AddAttribute(155, "id", "SearchInputOpt");
            builder.AddAttribute(156, "class", "TxBxCnAe CrBrTe FtSe14");
            builder.AddAttribute(157, "value", BindConverter.FormatValue(SelectedFieldName));
            // Standard value/onchange binder pair for the select. It only stores the name; a row
            // is added when the Add button is pressed.
            builder.AddAttribute(158, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => SelectedFieldName = value, SelectedFieldName));
            builder.SetUpdatesAttributeName("value");
            builder.OpenElement(159, "option");
            builder.AddAttribute(160, "value");
            builder.AddContent(161, "Select Field");
            builder.CloseElement();
            // If the list is null or empty, only the placeholder option renders and no field can
            // be added.
            if (PropertyList != null && PropertyList.Any())
            {
                foreach (var property in PropertyList)
                {
                    builder.OpenElement(162, "option");
                    builder.AddAttribute(163, "value", property.PropertyName);
                    builder.AddContent(164, property.DisplayName);
                    builder.CloseElement();
                }
            }
            builder.CloseElement();

            builder.OpenElement(166, "div");
            builder.AddAttribute(167, "class", "DyFx FxJyCtCr FxAnIsCr Ht100p Wh70p MnLt5");
            builder.OpenElement(168, "button");
            builder.AddAttribute(169, "class", "Bn Pg5 Br2 CrBrGn CrBdGn80Lt CrBk");
            builder.AddAttribute(170, "type", "button");
            // AddSearchInput looks up the selected name in PropertyList and appends a row, which
            // then shows in the form below.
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
            // Like the date form, this always asks for page 1 with the current PgSize field.
            builder.AddComponentParameter(178, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => SearchFilterWiseData(PgSize, 1)));
            builder.AddComponentParameter(179, "id", "FilterSearchID");
            builder.AddAttribute(180, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
            {
                formBuilder.OpenComponent<DataAnnotationsValidator>(181);
                formBuilder.CloseComponent();
                formBuilder.OpenComponent<ValidationSummary>(183);
                formBuilder.CloseComponent();

                formBuilder.OpenElement(185, "input");
                formBuilder.AddAttribute(186, "type", "hidden");
                formBuilder.AddAttribute(187, "name", "CompId");
                // Only puts the id into the markup. The search posts csIndexSearch as JSON, and
                // SearchFilterWiseData sets its CompId separately.
                formBuilder.AddAttribute(188, "value", comp.Id);
                formBuilder.CloseElement();

                formBuilder.OpenElement(190, "div");
                formBuilder.AddAttribute(191, "class", "PgLtRt10 PgTpBm5 CrBrTe Br2 BrRs5");
                formBuilder.AddAttribute(192, "id", "SearchInputDiv");
                formBuilder.AddAttribute(193, "style", "overflow:auto;height:25vh;");
                // Shows a hint when there are no rows. The form can still be submitted, and it
                // then posts an empty filter list.
                if (SearchControls == null || !SearchControls.Any())
                {
                    formBuilder.AddMarkupContent(194, "<h3 class=\"TtAnCr\">Please select a field from above DropDown and Click on Add Button!</h3>");
                }
                else
                {
                    // Each foreach iteration has its own item variable, so every binder and remove
                    // lambda below changes only its own row.
                    foreach (var item in SearchControls)
                    {
                        formBuilder.OpenElement(195, "div");
                        formBuilder.AddAttribute(196, "class", "DyFx MnTp10 MnBm10 Pg5");
                        formBuilder.OpenElement(197, "div");
                        formBuilder.AddAttribute(198, "class", "FxGw1");

                        // Type must exactly equal "string", "int", "bool" or "DateTime". A row
                        // with any other tag renders only its remove button.
                        if (item.Type == "string")
                        {
                            formBuilder.OpenElement(199, "div");
                            formBuilder.AddAttribute(200, "class", "DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv");
                            formBuilder.OpenElement(201, "input");
                            formBuilder.AddAttribute(202, "class", "TxBxCnAe FtSe12 Br0 ReFs");
                            formBuilder.AddAttribute(203, "type", "text");
                            formBuilder.AddAttribute(204, "placeholder", item.Name);
                            formBuilder.AddAttribute(205, "value", BindConverter.FormatValue(item.TextSearch));
                            formBuilder.AddAttribute(206, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => item.TextSearch = value, item.TextSearch));
                            formBuilder.SetUpdatesAttributeName("value");
                            formBuilder.CloseElement();
                            formBuilder.OpenElement(208, "label");
                            formBuilder.AddAttribute(209, "class", FloatingLabelClass);
                            formBuilder.AddContent(210, item.Name);
                            formBuilder.CloseElement();
                            formBuilder.CloseElement();
                        }
                        else if (item.Type == "int")
                        {
                            formBuilder.OpenElement(211, "div");
                            formBuilder.AddAttribute(212, "class", "DyFx Gp25 FxWp");

                            formBuilder.OpenElement(213, "div");
                            formBuilder.AddAttribute(214, "class", HalfInputBoxClass);
                            formBuilder.OpenElement(215, "input");
                            formBuilder.AddAttribute(216, "class", "TxBxCnAe FtSe12 Br0 ReFs");
                            formBuilder.AddAttribute(217, "type", "text");
                            formBuilder.AddAttribute(218, "placeholder", "Start " + item.Name);
                            formBuilder.AddAttribute(219, "value", BindConverter.FormatValue(item.IntSearchFrom));
                            formBuilder.AddAttribute(220, "onchange", EventCallback.Factory.CreateBinder(this, (decimal? value) => item.IntSearchFrom = value, item.IntSearchFrom));
                            formBuilder.SetUpdatesAttributeName("value");
                            formBuilder.CloseElement();
                            formBuilder.OpenElement(222, "label");
                            formBuilder.AddAttribute(223, "class", FloatingLabelClass);
                            formBuilder.AddContent(224, "Start ");
                            formBuilder.AddContent(225, item.Name);
                            formBuilder.CloseElement();
                            formBuilder.CloseElement();

                            formBuilder.OpenElement(227, "div");
                            formBuilder.AddAttribute(228, "class", HalfInputBoxClass);
                            formBuilder.OpenElement(229, "input");
                            formBuilder.AddAttribute(230, "class", "TxBxCnAe FtSe12 Br0 ReFs");
                            formBuilder.AddAttribute(231, "type", "text");
                            formBuilder.AddAttribute(232, "placeholder", "End " + item.Name);
                            formBuilder.AddAttribute(233, "value", BindConverter.FormatValue(item.IntSearchTo));
                            formBuilder.AddAttribute(234, "onchange", EventCallback.Factory.CreateBinder(this, (decimal? value) => item.IntSearchTo = value, item.IntSearchTo));
                            formBuilder.SetUpdatesAttributeName("value");
                            formBuilder.CloseElement();
                            formBuilder.OpenElement(236, "label");
                            formBuilder.AddAttribute(237, "class", FloatingLabelClass);
                            formBuilder.AddContent(238, "End ");
                            formBuilder.AddContent(239, item.Name);
                            formBuilder.CloseElement();
                            formBuilder.CloseElement();

                            formBuilder.CloseElement();
                        }
                        else if (item.Type == "bool")
                        {
                            formBuilder.OpenElement(240, "div");
                            formBuilder.AddAttribute(241, "class", "DyFx Br1 CrBrTe BrRs4 PgTpBm7 PgLt12");
                            formBuilder.OpenElement(242, "input");
                            formBuilder.AddAttribute(243, "class", "Pg15");
                            formBuilder.AddAttribute(244, "type", "checkbox");
                            formBuilder.AddAttribute(245, "value", "true");
                            // BoolSearch starts null, which renders unchecked. Ticking and
                            // unticking the box stores true or false, so null still means the box
                            // was never touched.
                            formBuilder.AddAttribute(246, "checked", BindConverter.FormatValue(item.BoolSearch));
                            formBuilder.AddAttribute(247, "onchange", EventCallback.Factory.CreateBinder(this, (bool? value) => item.BoolSearch = value, item.BoolSearch));
                            formBuilder.SetUpdatesAttributeName("checked");
                            formBuilder.CloseElement();
                            formBuilder.OpenElement(249, "label");
                            formBuilder.AddAttribute(250, "class", "FxGw1");
                            formBuilder.AddContent(251, item.Name);
                            formBuilder.CloseElement();
                            formBuilder.CloseElement();
                        }
                        else if (item.Type == "DateTime")
                        {
                            formBuilder.OpenElement(252, "div");
                            formBuilder.AddAttribute(253, "class", "DyFx Gp25 FxWp AttributeBasedCalendar");
                            // The JSON in this attribute names the two inputs below by id. Those
                            // ids are built from the row's display name, so the "IDfrom_" and
                            // "IDto_" prefixes here must stay in step with the inputs.
                            formBuilder.AddAttribute(254, "ot", "{\"rangeInput\" : { \"startDateInput\": \"IDfrom_" + item.Name + "\", \"endDateInput\": \"IDto_" + item.Name + "\" }, \"CsNextIcon\" : \"CT-ArrowRightCircleSolid\", \"CsPrevIcon\" : \"CT-ArrowLeftCircleSolid\", \"Width\" : { \"Mobile\": \"70vw\", \"Tablet\": \"250px\", \"Desktop\": \"300px\" }, \"FixedCalendar\" : { \"ScrollDivId\": \"RenderBody\" } } ");

                            formBuilder.OpenElement(255, "div");
                            formBuilder.AddAttribute(256, "class", HalfInputBoxClass);
                            formBuilder.OpenElement(257, "input");
                            // Must match startDateInput in the ot attribute above.
                            formBuilder.AddAttribute(258, "id", "IDfrom_" + item.Name);
                            formBuilder.AddAttribute(259, "class", "TxBxCnAe FtSe12 BrNe ReFs StartInputCalendar PnRe");
                            formBuilder.AddAttribute(260, "type", "text");
                            formBuilder.AddAttribute(261, "autocomplete", "off");
                            formBuilder.AddAttribute(262, "readonly", "readonly");
                            formBuilder.AddAttribute(263, "placeholder", item.Name + " From");
                            formBuilder.AddAttribute(264, "value", BindConverter.FormatValue(item.DateSearchFrom));
                            formBuilder.AddAttribute(265, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime? value) => item.DateSearchFrom = value, item.DateSearchFrom));
                            formBuilder.SetUpdatesAttributeName("value");
                            formBuilder.CloseElement();
                            formBuilder.OpenElement(267, "label");
                            formBuilder.AddAttribute(268, "class", FloatingLabelClass);
                            formBuilder.AddContent(269, item.Name);
                            formBuilder.AddContent(270, " From");
                            formBuilder.CloseElement();
                            formBuilder.CloseElement();

                            formBuilder.OpenElement(272, "div");
                            formBuilder.AddAttribute(273, "class", HalfInputBoxClass);
                            formBuilder.OpenElement(274, "input");
                            // Must match endDateInput in the ot attribute above.
                            formBuilder.AddAttribute(275, "id", "IDto_" + item.Name);
                            formBuilder.AddAttribute(276, "class", "TxBxCnAe FtSe12 BrNe ReFs EndInputCalendar");
                            formBuilder.AddAttribute(277, "type", "text");
                            formBuilder.AddAttribute(278, "autocomplete", "off");
                            formBuilder.AddAttribute(279, "readonly", "readonly");
                            formBuilder.AddAttribute(280, "placeholder", item.Name + " To");
                            formBuilder.AddAttribute(281, "value", BindConverter.FormatValue(item.DateSearchTo));
                            formBuilder.AddAttribute(282, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime? value) => item.DateSearchTo = value, item.DateSearchTo));
                            formBuilder.SetUpdatesAttributeName("value");
                            formBuilder.CloseElement();
                            formBuilder.OpenElement(284, "label");
                            formBuilder.AddAttribute(285, "class", FloatingLabelClass);
                            formBuilder.AddContent(286, item.Name);
                            formBuilder.AddContent(287, " To");
                            formBuilder.CloseElement();
                            formBuilder.CloseElement();

                            formBuilder.CloseElement();
                        }

                        formBuilder.CloseElement();

                        formBuilder.OpenElement(289, "div");
                        formBuilder.AddAttribute(290, "class", "PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr");
                        // Removes this row through RemoveSearchInput, which also reruns the
                        // calendar script.
                        formBuilder.AddAttribute(291, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveSearchInput(item)));
                        formBuilder.AddMarkupContent(292, "<i class=\"CT-DeletePageSolid CrurPr\"></i>");
                        formBuilder.CloseElement();

                        formBuilder.CloseElement();
                    }
                }
                formBuilder.CloseElement();
                formBuilder.AddMarkupContent(294, "<div class=\"DyFx FxDnRw FxJyCtCr Wh100p MnTp10\"><div><button type=\"submit\" class=\"Bn Pg5 Br2 CrBrBe CrBdBe80Lt CrBe30Lt HrTmSeo94\">Search</button></div></div>");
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

            // Csv upload popup
            builder.OpenElement(296, "div");
            builder.AddAttribute(297, "id", "ExcelUploadPopUpDv");
            builder.AddAttribute(298, "class", "ModalCT DyNe");
            builder.AddMarkupContent(299, "<div class=\"BrBm2 CrBrTe90Lt DyFx FxJyCtSeBn FxAnIsCr\"><h3 class=\"FtSe25\">Upload Excel</h3>"
                + "<span class=\"CloseBtn FtSe25 FtWt800 CrurPr PnAe CrBdWe CrBrTe BrRs50p BxSwCrTe HrCrBdTe AnCr HrTmRe360Se1o5\" style=\"right:10px; top:10px; height:30px;width:30px;\" onclick=\"CT.CePpById({ id: 'ExcelUploadPopUpDv',});\">&times;</span></div>");
            builder.OpenElement(300, "div");
            builder.AddAttribute(301, "class", "BrBm2 CrBrTe90Lt PgTp10 PgBm20 OwAo HtMx70vh");
            builder.AddAttribute(302, "id", "UploadCsvView");
            // Renders UploadCsv closed over the model type. The only parameter given is
            // OnBtnInIndex, which is wired to OnBtnInIndexDataProxy so the list reloads after the
            // upload component raises it.
            builder.OpenComponent<DynamicComponent>(303);
            builder.AddComponentParameter(304, "Type", UploadCsvComponentType);
            builder.AddComponentParameter(305, "Parameters", (IDictionary<string, object>)new Dictionary<string, object>
            {
                ["OnBtnInIndex"] = EventCallback.Factory.Create(this, OnBtnInIndexDataProxy)
            });
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(307, "<div class=\"DyFx AnCr PgTp20 PgBm20\"><h3>Thank You!</h3></div>");
            builder.CloseElement();
        }

        #endregion

        #region Lifecycle

        /// <summary>
        /// Runs in two passes. After render 1, which shows only the loading note, it sets
        /// _dataLoaded and requests render 2; that render creates the child and captures
        /// _indexHost. After render 2 the child exists and the flag is still false, so it loads
        /// page PgNo of size PgSize once and runs the page scripts. Every later call skips both
        /// blocks.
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
                // Set before the first await, so any after-render that runs while the load is
                // still awaited skips the load.
                _firstRenderCompleted = true;

                await _indexHost.LoadIndexData(PgNo, PgSize, IsDeletedList);

                // These scripts run only after LoadIndexData has finished, so they see the
                // rendered table.
                await JS.InvokeVoidAsync("CT.ItCr");
                await JS.InvokeVoidAsync("CT.ItTlTp");
                await JS.InvokeVoidAsync("InitTable");
            }
        }

        /// <summary>
        /// Runs before the first render and again whenever route parameters change. The order
        /// matters: metadata refresh, the base step, the CompId check, type lookup, instance
        /// creation and then the dropdown fields.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            RefreshModelMetadata(ClassName);
            base.OnParametersSet();
            if (string.IsNullOrWhiteSpace(CompId))
                throw new InvalidOperationException("CompId is required in route.");

            // Find the model type dynamically
            ModelType = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => t.Name == ClassName);

            // Only the simple type name is compared and namespaces are ignored, so the first match
            // in assembly enumeration order wins. If nothing matches, this throws before the page
            // renders.
            if (ModelType == null)
                throw new Exception($"Model '{ClassName}' not found.");

            // Activator.CreateInstance needs a public parameterless constructor on the model type
            // and throws without one.
            ModelInstance = Activator.CreateInstance(ModelType);

            // Called after ModelType is set, because LoadPropertyList returns early when it is
            // null.
            LoadPropertyList();
        }

        #endregion

        #region DateWisePopUp
        /// <summary>
        /// PgSize here is the parameter, which hides the field of the same name; this method never
        /// updates the field. It posts the date range with the paging values to
        /// "{ClassName}/DateSearch" and turns the reply into PagedResult tagged "DateList". On
        /// success it closes the popup; on failure it leaves PagedResult as it was and keeps the
        /// popup open.
        /// </summary>
        public async Task SearchDateWiseData(int PgSize, int PgSelected)
        {

            await JS.InvokeVoidAsync("ShowLoader");
            // Reads the raw text of the two readonly inputs by id, because their values are set
            // outside the Blazor binding.
            string fromDateStr = await JS.InvokeAsync<string>("GetInputValueById", "ShFromDate");
            string toDateStr = await JS.InvokeAsync<string>("GetInputValueById", "ShToDate");

            // Blank or unparseable text becomes null rather than an error. DateTime.TryParse with
            // no format provider uses the current culture.
            if (!string.IsNullOrEmpty(fromDateStr) && DateTime.TryParse(fromDateStr, out var fromDate))
                csIndexSearch.FromDate = fromDate;
            else
                csIndexSearch.FromDate = null;

            if (!string.IsNullOrEmpty(toDateStr) && DateTime.TryParse(toDateStr, out var toDate))
                csIndexSearch.ToDate = toDate;
            else
                csIndexSearch.ToDate = null;
            // Company, paging and the deletion flag are copied into the shared body on every call,
            // so a page change sends the new page number together with the same dates.
            csIndexSearch.CompId = comp.Id;
            csIndexSearch.PageSize = PgSize;
            csIndexSearch.PageSelectedNum = PgSelected;
            csIndexSearch.IsDeletedList = IsDeletedList;
            // The API client is chosen by a name derived from the class name, and the path also
            // begins with the class name.
            var client = await ApiFactory.CreateClient(GetApiName(ClassName));

            var response = await client.PostAsJsonAsync($"{ClassName}/DateSearch", csIndexSearch);

            if (response.IsSuccessStatusCode)
            {
                var stream = await response.Content.ReadAsStreamAsync();

                // The date endpoint answers with a GenericPagedResult of the model type, built at
                // runtime because the model type is known only from the route.
                var listType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);
                // Case-insensitive matching lets camel-case JSON fill PascalCase properties. The
                // result is typed as GenericPagedResult of the model type but returned as an
                // object.
                var result = await JsonSerializer.DeserializeAsync(stream, listType, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                // The "DateList" tag comes back later in CsPaging.CurrentSearchType, and that is
                // how PaginationPgNo routes page changes to this method.
                PagedResult = await _pagingHelper.BuildPagingModelForBlazor(result, (PgSize, PgSelected), comp.Id, "DateList", ModelType);
                await JS.InvokeVoidAsync("HideLoader");
                // Re-renders so the child receives the new PagedResult before the scripts below
                // reinitialise the table.
                StateHasChanged();

                await JS.InvokeVoidAsync("CT.ItTlTp");
                await JS.InvokeVoidAsync("InitTable");
                await JS.InvokeVoidAsync("CT.CePpById", new { id = $"DataSearchPopUpDv", });
            }
            else
            {
                // On a non-success status this shows the error popup and neither updates
                // PagedResult nor closes the search popup.
                await JS.InvokeVoidAsync("PopUpError");
            }
            StateHasChanged();
        }

        #endregion

        #region SearchFilterPopUp

        [Inject] private SearchEventService SearchEvents { get; set; } = default!;

        #region Dynamic Filter Search
        /// <summary>
        /// Runs as a click handler, and the EventCallback re-renders after it returns, so the new
        /// row appears even before the first load has finished. Example: if the user selects an
        /// option whose entry has DisplayName "Price" and Value "int", the handler appends a row
        /// with Name "Price" and Type "int", which renders as two range boxes.
        /// </summary>
        private async void AddSearchInput()
        {
            if (string.IsNullOrWhiteSpace(SelectedFieldName))
                return;

            var selected = PropertyList.FirstOrDefault(x => x.PropertyName == SelectedFieldName);

            if (selected == null)
                return;

            SearchControls.Add(new CsIndexSearch
            {
                Name = selected.DisplayName,
                Type = selected.Value
            });

            // Re-render calendar ONLY after first render
            if (_firstRenderCompleted)
            {
                StateHasChanged();
                // Lets the re-render queued by StateHasChanged run before the calendar script
                // looks for the new inputs.
                await Task.Yield();
                await JS.InvokeVoidAsync("CT.ItCr");
            }
        }

        /// <summary>
        /// List.Remove drops the first entry equal to item. The calendar script is rerun only after
        /// the first load, matching AddSearchInput.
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
        /// Builds GetClassMember for the model type and calls its GetPropertyDisplayName by
        /// reflection on a fresh instance. The result becomes the dropdown fields.
        /// </summary>
        private void LoadPropertyList()
        {
            if (ModelType == null)
                return;

            var instance = Activator.CreateInstance(ModelType);

            var utilType = typeof(GetClassMember<>)
                            .MakeGenericType(ModelType);

            dynamic util = Activator.CreateInstance(utilType)!;

            object displayResult = utilType
                .GetMethod("GetPropertyDisplayName")
                .Invoke(util, new object[] { instance });

            // If the result is not a List<SearchDataDropDown>, the list is empty and only the
            // placeholder option renders.
            PropertyList = displayResult as List<SearchDataDropDown>
                         ?? new List<SearchDataDropDown>();
        }

        /// <summary>
        /// Returns copies of the filter rows ready to post. Each row's Name is looked up in the
        /// dictionary from GetPropertyName; because AddSearchInput stored display names, the keys
        /// are expected to be display names. A name with no key is kept unchanged. It returns an
        /// empty list, and so sends no filters, when ModelType is null or the result is not a
        /// Dictionary&lt;string, string&gt;.
        /// </summary>
        private List<CsIndexSearch> ApplySearchFieldMapping()
        {
            if (ModelType == null)
                return new List<CsIndexSearch>();

            var instance = Activator.CreateInstance(ModelType);

            var utilType = typeof(GetClassMember<>)
                            .MakeGenericType(ModelType);

            dynamic util = Activator.CreateInstance(utilType)!;

            object mappingResult = utilType
                .GetMethod("GetPropertyName")
                .Invoke(util, new object[] { instance });

            var fields = mappingResult as Dictionary<string, string>;

            if (fields == null)
                return new List<CsIndexSearch>();


            // Map display names to property names and move dates into temp values
            var mapped = SearchControls.Select(x => new CsIndexSearch
            {
                Name = fields.ContainsKey(x.Name) ? fields[x.Name] : x.Name,
                Type = x.Type,
                TextSearch = x.TextSearch,
                IntSearchTo = x.IntSearchTo,
                IntSearchFrom = x.IntSearchFrom,
                BoolSearch = x.BoolSearch,

                // leave actual null now
                DateSearchFrom = null,
                DateSearchTo = null,

                // COPY TEMP VALUES
                TempDateFrom = Convert.ToString(x.DateSearchFrom),
                TempDateTo = Convert.ToString(x.DateSearchTo)

            }).ToList();

            // Now safely parse
            foreach (var item in mapped)
            {
                // Each date is formatted to text in the copy above and parsed back here, both in
                // the current culture. A null date becomes an empty string, fails this check and
                // stays null.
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

                // Cleared so the posted rows carry only the parsed dates.
                item.TempDateFrom = null;
                item.TempDateTo = null;
            }



            // SearchControls itself is not changed, so the form keeps showing display names after
            // a search.
            return mapped;
        }

        #endregion

        /// <summary>
        /// The filter endpoint answers with a GenericPagedResult of the model type, as the date
        /// search does.
        /// </summary>
        public async Task SearchFilterWiseData(int PgSize, int PgSelected)
        {
            await JS.InvokeVoidAsync("ShowLoader");
            // The filter list is rebuilt from the current rows on every submit and every page
            // change.
            csIndexSearch.IndexSearchList = ApplySearchFieldMapping();
            csIndexSearch.CompId = comp.Id;
            csIndexSearch.PageSize = PgSize;
            csIndexSearch.PageSelectedNum = PgSelected;
            // Like the date search, this writes into the shared csIndexSearch, so any FromDate or
            // ToDate set by an earlier date search is sent as well.
            csIndexSearch.IsDeletedList = IsDeletedList;
            var client = await ApiFactory.CreateClient(GetApiName(ClassName));

            var response = await client.PostAsJsonAsync($"{ClassName}/FilterSearch", csIndexSearch);

            if (response.IsSuccessStatusCode)
            {
                var stream = await response.Content.ReadAsStreamAsync();


                var listType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);
                var result = await JsonSerializer.DeserializeAsync(stream, listType, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });


                // The "FilterList" tag routes later page changes back to this method through
                // PaginationPgNo.
                PagedResult = await _pagingHelper.BuildPagingModelForBlazor(result, (PgSize, PgSelected), comp.Id, "FilterList", ModelType);
                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();

                await JS.InvokeVoidAsync("CT.ItTlTp");
                await JS.InvokeVoidAsync("InitTable");
                await JS.InvokeVoidAsync("CT.CePpById", new { id = $"DataSearchPopUpDv", });
            }
            else
            {
                // On failure PagedResult and the popup are left as they were.
                await JS.InvokeVoidAsync("PopUpError");
            }
            StateHasChanged();
        }
        #endregion

        /// <summary>
        /// Opens the search popup with its own CSS class list. When LayoutState.Layout is set, it
        /// also initialises the calendar and the tab control with the date tab active; otherwise it
        /// skips both.
        /// </summary>
        private async Task DataSearchPopUp()
        {
            await JS.InvokeVoidAsync("ShowLoader");

            var popup = new
            {
                id = "DataSearchPopUpDv",
                zIndex = 0,
                cssClass = new
                {
                    Div = "ModalCT CrBdWe Pg10 BrRs20 Wh95vw Sl:Wh70vw Mm:Wh60vw Sl:Wh40vw HtMx95vh PnRe MnLtAo MnRtAo MnTp65"
                }
            };

            await JS.InvokeVoidAsync("CT.CePp", popup);

            await JS.InvokeVoidAsync("HideLoader");

            if (LayoutState.Layout != null)
            {
                // Initialises the calendar on every opening, not only the first one.
                await LayoutState.Layout.InitCalendar();

                var tabOptions = new Dictionary<string, object?>
                {
                    ["Id"] = "TabSearch",
                    ["Active"] = 0,
                    ["NavAlign"] = "Top",
                    ["NavWidthPercent"] = 28,
                    ["NavLinkHeightPx"] = 40
                };

                // The "TabSearch" id matches the prefix of the TabSearchLk and TabSearchCt
                // elements in the popup markup.
                await JS.InvokeVoidAsync("CT.TbCt", tabOptions);
            }
        }

        /// <summary>
        /// Stores the new page and size so later reloads use them, then reruns the search named by
        /// the tag. The search calls are not awaited, so this returns before they finish. A tag
        /// other than "DateList" or "FilterList" only updates PgNo and PgSize.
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
        /// Restores paging to 1 and 25, drops every search input and reloads the child.
        /// IsDeletedList is left as it is, so a reset while viewing deleted records reloads deleted
        /// records.
        /// </summary>
        private async Task ResetSearchFromIndex()
        {
            PgNo = 1;
            PgSize = 25;

            // Replacing the shared model drops dates and filter lists left by earlier searches and
            // gives both forms a fresh model.
            csIndexSearch = new CsIndexSearch();
            SearchControls.Clear();
            SelectedFieldName = string.Empty;

            if (_indexHost != null)
            {
                await _indexHost.ResetAndReload(PgNo, PgSize, IsDeletedList);
            }

            StateHasChanged();
        }

        #region Deleted Pos List Feature 
        /// <summary>
        /// Reloads the child with deleted records on the current page and size, without going back
        /// to page 1. Nothing does anything while the child is not yet captured.
        /// </summary>
        private async Task LoadDeleted()
        {
            if (_indexHost == null)
                return;

            // No other member of this class assigns this flag, so from here on searches, resets
            // and upload reloads also ask for deleted records.
            IsDeletedList = true;
            await _indexHost.ResetAndReload(PgNo, PgSize, true);
        }



        #endregion

        #region UploadCsv From Button in Index
        /// <summary>
        /// Gives UploadCsv closed over the model type. OnParametersSetAsync either sets ModelType
        /// or throws before any render, so the markup reads a non-null type.
        /// </summary>
        private Type? UploadCsvComponentType
        {
            get
            {
                if (ModelType == null)
                    return null;

                return typeof(UploadCsv<>)
                    .MakeGenericType(ModelType);
            }
        }

        /// <summary>
        /// Raised by the upload component as OnBtnInIndex. It reloads the child with the current
        /// page, size and deletion flag, and does nothing while the child is not yet captured.
        /// </summary>
        private async Task OnBtnInIndexDataProxy()
        {
            if (_indexHost == null)
                return;

            // Reload Index Data
            await _indexHost.ResetAndReload(
                PgNo,
                PgSize,
                IsDeletedList
            );
        }


        #endregion
    }
}
