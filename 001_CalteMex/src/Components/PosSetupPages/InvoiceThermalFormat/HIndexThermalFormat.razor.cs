/*
 * Renders a generic index page for whichever model class is named in the route: a toolbar, a child
 * host that shows the paged rows, a search pop-up with a date-range tab and a field-by-field
 * filter tab, and an Excel upload pop-up. When parameters are set, the class name is resolved by
 * reflection to ModelType, and that type's display-name list fills the field dropdown. The child
 * host is held back on the first render and is asked once, on a later render, to load its first
 * page. Both searches post the shared csIndexSearch object to the model's API and hand the built
 * paging model to the child through PagedResult. Pagination, reset, deleted-list and upload events
 * from the children come back into this page's handlers.
 */
using CalteMex.Components.Base;
using CalteMex.Components.GenericPages;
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

namespace CalteMex.Components.PosSetupPages.InvoiceThermalFormat
{
    /// <summary>
    /// ClassName picks the model type by its simple name, and CompId must be non-blank or
    /// OnParametersSetAsync throws.
    /// </summary>
    [Route("/indexthermalformat/{ClassName}/{CompId}")]
    public class HIndexThermalFormat : BasePage
    {
        /// <summary>
        /// Holds the child host instance captured during render. It stays null until the child has
        /// rendered once, so every handler that uses it checks for null first.
        /// </summary>
        private MIndexHostThermalFormat _indexHost;
        [Parameter] public string ClassName { get; set; }
        

        /// <summary>
        /// Set once the child host has been asked for its first page, so OnAfterRenderAsync loads
        /// data a single time. AddSearchInput and RemoveSearchInput also use it to decide whether
        /// the calendar script is ready to re-initialise.
        /// </summary>
        private bool _firstRenderCompleted = false;
        private bool _dataLoaded = false; // Don't render child until ready

        /// <summary>
        /// Passed to the child host, to both searches and to every reload. Only LoadDeleted sets
        /// it, to true, and nothing in this class sets it back to false.
        /// </summary>
        private bool IsDeletedList = false;

        #region Page Layout

        /// <summary>
        /// These class strings are shared by the toolbar buttons, the filter input boxes and the
        /// floating labels, so one edit restyles all of them.
        /// </summary>
        private const string ToolbarButtonClass = "CrBdWe CrBrTe BrRs18 PgTpBm3 PgLtRt5 FtSe19 PgTpBm1 BxSwCrGy HrTmSeo94 MnRt3 ToolTipButton PnRe";
        private const string FieldBoxClass = "FxWhFl48 TxBxCnAeCr DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv";
        private const string FieldLabelClass = "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt";

        /// <summary>
        /// Builds the JSON string that goes into a button's "ot" attribute for the tooltip script.
        /// The text is concatenated into the JSON as it is, so it must not contain a double quote
        /// or a backslash.
        /// </summary>
        private static string ToolTip(string text)
        {
            return "{\"Tt\":\"" + text + "\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}";
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Title and toolbar
            builder.OpenElement(0, "div");
            // The sequence numbers passed to the builder are fixed constants that Blazor uses to
            // diff renders. Keep each one unique at its place in the code rather than computing
            // it.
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
            builder.AddAttribute(16, "ot", ToolTip("Contains the Data that you have Deleted"));
            // Switches the child host to the deleted-records list. See LoadDeleted.
            builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LoadDeleted));
            builder.AddMarkupContent(18, "<i class=\"CT-DeletePageSolid FtWt500\"></i>");
            builder.CloseElement();

            builder.OpenElement(20, "button");
            builder.AddAttribute(21, "type", "button");
            builder.AddAttribute(22, "id", "ReportBtn");
            builder.AddAttribute(23, "class", ToolbarButtonClass);
            builder.AddAttribute(24, "ot", ToolTip("Report"));
            // Navigates to the report page for the same class and company and carries the active
            // module in the query string.
            builder.AddAttribute(25, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
                () => Nav.NavigateTo($"/tablereport/{ClassName}/{comp.Id}?module={LayoutState.ActiveModule}", false, false)));
            builder.AddMarkupContent(26, "<i class=\"CT-ReportChart FtWt500\"></i>");
            builder.CloseElement();

            // Written as raw markup because its click handler is a JavaScript function, not a
            // Blazor callback. The tooltip JSON uses double quotes, so the attribute is wrapped in
            // single quotes.
            builder.AddMarkupContent(28, "<button type=\"button\" id=\"ExcelUploadBtn\" class=\"VwOyDp " + ToolbarButtonClass + "\" ot='" + ToolTip("Upload Excel") + "' onclick=\"ShowExcelUploadPopUpDv();\"><i class=\"CT-ExcelUploadLine FtWt500\"></i></button>");

            builder.OpenElement(29, "button");
            builder.AddAttribute(30, "type", "button");
            builder.AddAttribute(31, "id", "CreateBtn");
            builder.AddAttribute(32, "class", ToolbarButtonClass);
            builder.AddAttribute(33, "ot", ToolTip("Add Data"));
            builder.AddAttribute(34, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
                () => Nav.NavigateTo($"/createthermalformat/{ClassName}/{comp.Id}?module={LayoutState.ActiveModule}", false, false)));
            builder.AddMarkupContent(35, "<i class=\"CT-AddFile\"></i>");
            builder.CloseElement();

            builder.OpenElement(37, "button");
            builder.AddAttribute(38, "type", "button");
            builder.AddAttribute(39, "id", "SerachDataBtn");
            builder.AddAttribute(40, "class", ToolbarButtonClass);
            builder.AddAttribute(41, "ot", ToolTip("Search Data"));
            // Opens the search pop-up through DataSearchPopUp, which also sets up the calendar and
            // the tab control.
            builder.AddAttribute(42, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DataSearchPopUp));
            builder.AddMarkupContent(43, "<i class=\"CT-SearchSolid\"></i>");
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Data table
            builder.OpenElement(45, "div");
            builder.AddAttribute(46, "class", "CrBdWe91 Gp5 Pg8 BrRs20 MnBm10 PgRt5");
            builder.OpenElement(47, "div");
            builder.AddAttribute(48, "class", "FxWhFl100");
            builder.AddAttribute(49, "id", "TableData");
            // Stays false on the first render, so only the loading text appears.
            // OnAfterRenderAsync then flips it and re-renders, and that render creates the child
            // host.
            if (_dataLoaded)
            {
                builder.OpenComponent<MIndexHostThermalFormat>(50);
                builder.AddComponentParameter(51, "ModelType", ModelType);
                builder.AddComponentParameter(52, "ClassName", ClassName);
                builder.AddComponentParameter(53, "IsDeletedList", IsDeletedList);
                builder.AddComponentParameter(54, "PagedResult", PagedResult);
                // The child reports page changes here. PaginationPgNo reruns whichever search
                // produced the current page.
                builder.AddComponentParameter(55, "Pagination", EventCallback.Factory.Create<CsPaging>(this, PaginationPgNo));
                // The child raises this to drop every search and reload the plain list. See
                // ResetSearchFromIndex.
                builder.AddComponentParameter(56, "ResetSearchFromIndex", EventCallback.Factory.Create(this, ResetSearchFromIndex));
                // Keying by ClassName makes Blazor dispose the child and create a new one when the
                // route switches to another model, instead of reusing the old instance. The
                // reference capture then points _indexHost at the new one.
                builder.SetKey(ClassName);
                builder.AddComponentReferenceCapture(57, component => _indexHost = (MIndexHostThermalFormat)component);
                builder.CloseComponent();
            }
            else
            {
                // Shown only on the render before _dataLoaded becomes true.
                builder.AddMarkupContent(58, "<p>Loading data...</p>");
            }
            builder.CloseElement();
            builder.CloseElement();

            // Search pop-up
            builder.OpenElement(60, "div");
            builder.AddAttribute(61, "id", "DataSearchPopUpDv");
            // Starts hidden. DataSearchPopUp shows it, and the close span or a successful search
            // hides it again through CT.CePpById.
            builder.AddAttribute(62, "class", "ModalCT DyNe");
            builder.AddMarkupContent(63, "<div class=\"BrBm2_Cr CrBrTe90Lt DyFx FxJyCtSeBn FxAnIsCr\"><h3 class=\"FtSe25\">Search Data</h3><span class=\"CloseBtn FtSe25 FtWt800 CrurPr PnAe CrBdWe CrBrTe BrRs50p BxSwCrTe HrCrBdTe AnCr HrTmRe360Se1o5\" style=\"right:10px; top:10px; height:30px;width:30px;\" onclick=\"CT.CePpById({ id: 'DataSearchPopUpDv',});\">&times;</span></div>");
            builder.OpenElement(64, "div");
            builder.AddAttribute(65, "class", "BrBm2_Cr CrBrTe90Lt PgTp10 PgBm20 OwAo HtMx70vh");
            builder.AddAttribute(66, "id", "SearchDataDv");
            builder.OpenElement(67, "div");
            builder.AddAttribute(68, "id", "TabSearchCr");
            builder.AddMarkupContent(69, "<div id=\"TabSearchLk\" class=\"BrTp1_Cr BrLt1_Cr BrRt1_Cr CrBrTe\"><div>Date Wise Search</div><div>Fields Wise Search</div></div>");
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
            builder.AddMarkupContent(79, "<h3 class=\"MnTp7 MnBm14 Br2 BrRs4 CrBrWe90Lt TtAnCr Pg5 HrCrTe\"><i class=\"CT-SearchLeftSolid\"></i> Search According to Dates </h3>");
            builder.OpenElement(80, "div");
            builder.AddAttribute(81, "class", "FxWhFl100 PlFmCt1 MnRt10 HtMn40vh");
            builder.OpenElement(82, "div");
            builder.AddAttribute(83, "class", "Wh100p Pg14");
            builder.OpenComponent<EditForm>(84);
            builder.AddComponentParameter(85, "Model", csIndexSearch);
            // Every new date search starts at page 1 with the current page size. Later pages come
            // back through PaginationPgNo.
            builder.AddComponentParameter(86, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => SearchDateWiseData(PgSize, 1)));
            builder.AddComponentParameter(87, "id", "DateSearchID");
            // The form content is a RenderFragment of EditContext. The builder here is a separate
            // "form" builder, so its sequence numbers form their own run.
            builder.AddComponentParameter(88, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                form.OpenComponent<DataAnnotationsValidator>(89);
                form.CloseComponent();
                form.OpenComponent<ValidationSummary>(91);
                form.CloseComponent();

                form.OpenElement(93, "div");
                form.AddAttribute(94, "class", "DyFx FxWp FxDnRw Wh100p");

                form.OpenElement(95, "div");
                form.AddAttribute(96, "class", "FxWhFl50 Pg5 MnTp7 DyFx FxDnCn");
                form.OpenElement(97, "div");
                form.AddAttribute(98, "class", "DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv");
                form.OpenElement(99, "input");
                form.AddAttribute(100, "class", "TxBxCnAe Br0 ReFs FtSe14");
                form.AddAttribute(101, "placeholder", "From Date");
                form.AddAttribute(102, "autocomplete", "off");
                form.AddAttribute(103, "id", "ShFromDate");
                // The date inputs are readonly, so the user cannot type into them.
                // SearchDateWiseData reads their current DOM values through GetInputValueById
                // rather than relying only on the bound FromDate and ToDate.
                form.AddAttribute(104, "readonly");
                form.AddAttribute(105, "data-val", "true");
                form.AddAttribute(106, "data-val-required", "The Date is required.");
                form.AddAttribute(107, "value", BindConverter.FormatValue(csIndexSearch.FromDate));
                // This binder and SetUpdatesAttributeName together make a two-way binding of the
                // input's value to csIndexSearch.FromDate, with the text converted to a nullable
                // DateTime.
                form.AddAttribute(108, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime? value) => csIndexSearch.FromDate = value, csIndexSearch.FromDate));
                form.SetUpdatesAttributeName("value");
                form.CloseElement();
                // Calls the page script Empty on the input's id to clear that date field.
                form.AddMarkupContent(110, "<div class=\"PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr\" onclick=\"Empty('ShFromDate')\"><i class=\"CT-DeletePageSolid\"></i></div>");
                form.AddMarkupContent(111, "<label class=\"PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe10 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt\">From Date<span class=\"CrRd\"> *</span></label>");
                form.CloseElement();
                form.CloseElement();

                form.OpenElement(113, "div");
                form.AddAttribute(114, "class", "FxWhFl50 Pg5 MnTp7 DyFx FxDnCn");
                form.OpenElement(115, "div");
                form.AddAttribute(116, "class", "DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv");
                form.OpenElement(117, "input");
                form.AddAttribute(118, "class", "TxBxCnAe Br0 ReFs FtSe14");
                form.AddAttribute(119, "placeholder", "To Date");
                form.AddAttribute(120, "autocomplete", "off");
                form.AddAttribute(121, "id", "ShToDate");
                form.AddAttribute(122, "readonly");
                form.AddAttribute(123, "data-val", "true");
                form.AddAttribute(124, "data-val-required", "The Date is required.");
                form.AddAttribute(125, "value", BindConverter.FormatValue(csIndexSearch.ToDate));
                form.AddAttribute(126, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime? value) => csIndexSearch.ToDate = value, csIndexSearch.ToDate));
                form.SetUpdatesAttributeName("value");
                form.CloseElement();
                form.AddMarkupContent(128, "<div class=\"PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr\" onclick=\"Empty('ShToDate')\"><i class=\"CT-DeletePageSolid\"></i></div>");
                form.AddMarkupContent(129, "<label class=\"PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe10 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt\">To Date<span class=\"CrRd\"> *</span></label>");
                form.CloseElement();
                form.CloseElement();

                form.CloseElement();
                form.AddMarkupContent(131, "<div class=\"DyFx FxDnRw FxJyCtCr Wh100p\"><div><button type=\"submit\" class=\"Bn Pg5 Pg5 Br2 CrBrBe CrBdBe80Lt CrBe30Lt HrTmSeo94\">Search</button></div></div>");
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
            builder.AddMarkupContent(140, "<h3 class=\"MnTp7 MnBm14 Br2 BrRs4 CrBrWe90Lt TtAnCr Pg5 HrCrTe\"><i class=\"CT-SearchLeftSolid\"></i> Search According to Multiple Fields </h3>");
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
            // The dropdown is bound to SelectedFieldName. The first option carries no field name,
            // and AddSearchInput ignores a blank selection.
            builder.AddAttribute(158, "value", BindConverter.FormatValue(SelectedFieldName));
            builder.AddAttribute(159, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => SelectedFieldName = value, SelectedFieldName));
            builder.SetUpdatesAttributeName("value");
            builder.OpenElement(160, "option");
            builder.AddAttribute(161, "value");
            builder.AddContent(162, "Select Field");
            builder.CloseElement();
            // Each option's value is the property name and its text is the display name. The loop
            // reuses sequence numbers 163 to 165, which is how Blazor expects repeated content to
            // be emitted.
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
            // Adds a filter row for the field selected in the dropdown.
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
            // A filter search also starts at page 1. The rows in SearchControls are mapped to API
            // names inside SearchFilterWiseData.
            builder.AddComponentParameter(179, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => SearchFilterWiseData(PgSize, 1)));
            builder.AddComponentParameter(180, "id", "FilterSearchID");
            builder.AddComponentParameter(181, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                form.OpenComponent<DataAnnotationsValidator>(182);
                form.CloseComponent();
                form.OpenComponent<ValidationSummary>(184);
                form.CloseComponent();
                form.OpenElement(186, "input");
                form.AddAttribute(187, "type", "hidden");
                form.AddAttribute(188, "name", "CompId");
                // Carries the company id as a hidden form value next to the filter rows.
                form.AddAttribute(189, "value", comp.Id);
                form.CloseElement();

                form.OpenElement(191, "div");
                form.AddAttribute(192, "class", "PgLtRt10 PgTpBm5 CrBrTe Br2 BrRs5");
                form.AddAttribute(193, "id", "SearchInputDiv");
                form.AddAttribute(194, "style", "overflow:auto;height:25vh;");
                // When no filter rows have been added yet, only a hint is shown and the Search
                // button submits an empty filter list.
                if (SearchControls == null || !SearchControls.Any())
                {
                    form.AddMarkupContent(195, "<h3 class=\"TtAnCr\">Please select a field from above DropDown and Click on Add Button!</h3>");
                }
                else
                {
                    foreach (var item in SearchControls)
                    {
                        form.OpenElement(196, "div");
                        form.AddAttribute(197, "class", "DyFx MnTp10 MnBm10 Pg5");
                        form.OpenElement(198, "div");
                        form.AddAttribute(199, "class", "FxGw1");

                        // The Type string comes from SearchDataDropDown.Value when the row is
                        // added. It selects "string", "int", "bool" or "DateTime" inputs, and any
                        // other value renders only the remove button.
                        if (item.Type == "string")
                        {
                            form.OpenElement(200, "div");
                            form.AddAttribute(201, "class", "DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv");
                            form.OpenElement(202, "input");
                            form.AddAttribute(203, "class", "TxBxCnAe FtSe12 Br0 ReFs");
                            form.AddAttribute(204, "type", "text");
                            form.AddAttribute(205, "placeholder", item.Name);
                            form.AddAttribute(206, "value", BindConverter.FormatValue(item.TextSearch));
                            form.AddAttribute(207, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => item.TextSearch = value, item.TextSearch));
                            form.SetUpdatesAttributeName("value");
                            form.CloseElement();
                            form.OpenElement(209, "label");
                            form.AddAttribute(210, "class", FieldLabelClass);
                            form.AddContent(211, item.Name);
                            form.CloseElement();
                            form.CloseElement();
                        }
                        else if (item.Type == "int")
                        {
                            form.OpenElement(212, "div");
                            form.AddAttribute(213, "class", "DyFx Gp25 FxWp");

                            form.OpenElement(214, "div");
                            form.AddAttribute(215, "class", FieldBoxClass);
                            form.OpenElement(216, "input");
                            form.AddAttribute(217, "class", "TxBxCnAe FtSe12 Br0 ReFs");
                            form.AddAttribute(218, "type", "text");
                            form.AddAttribute(219, "placeholder", "Start " + item.Name);
                            form.AddAttribute(220, "value", BindConverter.FormatValue(item.IntSearchFrom));
                            // Numeric ranges are bound as nullable decimals, so a blank box leaves
                            // that end of the range null.
                            form.AddAttribute(221, "onchange", EventCallback.Factory.CreateBinder(this, (decimal? value) => item.IntSearchFrom = value, item.IntSearchFrom));
                            form.SetUpdatesAttributeName("value");
                            form.CloseElement();
                            form.OpenElement(223, "label");
                            form.AddAttribute(224, "class", FieldLabelClass);
                            form.AddContent(225, "Start ");
                            form.AddContent(226, item.Name);
                            form.CloseElement();
                            form.CloseElement();

                            form.OpenElement(228, "div");
                            form.AddAttribute(229, "class", FieldBoxClass);
                            form.OpenElement(230, "input");
                            form.AddAttribute(231, "class", "TxBxCnAe FtSe12 Br0 ReFs");
                            form.AddAttribute(232, "type", "text");
                            form.AddAttribute(233, "placeholder", "End " + item.Name);
                            form.AddAttribute(234, "value", BindConverter.FormatValue(item.IntSearchTo));
                            form.AddAttribute(235, "onchange", EventCallback.Factory.CreateBinder(this, (decimal? value) => item.IntSearchTo = value, item.IntSearchTo));
                            form.SetUpdatesAttributeName("value");
                            form.CloseElement();
                            form.OpenElement(237, "label");
                            form.AddAttribute(238, "class", FieldLabelClass);
                            form.AddContent(239, "End ");
                            form.AddContent(240, item.Name);
                            form.CloseElement();
                            form.CloseElement();

                            form.CloseElement();
                        }
                        else if (item.Type == "bool")
                        {
                            form.OpenElement(241, "div");
                            form.AddAttribute(242, "class", "DyFx Br1 CrBrTe BrRs4 PgTpBm7 PgLt12");
                            form.OpenElement(243, "input");
                            form.AddAttribute(244, "class", "Pg15");
                            form.AddAttribute(245, "type", "checkbox");
                            form.AddAttribute(246, "value", "true");
                            // The checkbox state is bound to a nullable bool. Until the user
                            // toggles it, BoolSearch stays null.
                            form.AddAttribute(247, "checked", (object)BindConverter.FormatValue(item.BoolSearch));
                            form.AddAttribute(248, "onchange", EventCallback.Factory.CreateBinder(this, (bool? value) => item.BoolSearch = value, item.BoolSearch));
                            form.SetUpdatesAttributeName("checked");
                            form.CloseElement();
                            form.OpenElement(250, "label");
                            form.AddAttribute(251, "class", "FxGw1");
                            form.AddContent(252, item.Name);
                            form.CloseElement();
                            form.CloseElement();
                        }
                        else if (item.Type == "DateTime")
                        {
                            form.OpenElement(253, "div");
                            form.AddAttribute(254, "class", "DyFx Gp25 FxWp AttributeBasedCalendar");
                            // The calendar script reads this JSON to pair the two inputs by id:
                            // for a field named "Amount Date" it links IDfrom_Amount Date with
                            // IDto_Amount Date. The ids are built from item.Name, so two rows for
                            // the same field produce the same ids.
                            form.AddAttribute(255, "ot", "{\"rangeInput\" : { \"startDateInput\": \"IDfrom_" + item.Name + "\", \"endDateInput\": \"IDto_" + item.Name + "\" }, \"CsNextIcon\" : \"CT-ArrowRightCircleSolid\", \"CsPrevIcon\" : \"CT-ArrowLeftCircleSolid\", \"Width\" : { \"Mobile\": \"70vw\", \"Tablet\": \"250px\", \"Desktop\": \"300px\" }, \"FixedCalendar\" : { \"ScrollDivId\": \"RenderBody\" } } ");

                            form.OpenElement(256, "div");
                            form.AddAttribute(257, "class", FieldBoxClass);
                            form.OpenElement(258, "input");
                            // Must match the startDateInput id in the "ot" JSON above. The end
                            // input below must match endDateInput.
                            form.AddAttribute(259, "id", "IDfrom_" + item.Name);
                            form.AddAttribute(260, "class", "TxBxCnAe FtSe12 BrNe ReFs StartInputCalendar PnRe");
                            form.AddAttribute(261, "type", "text");
                            form.AddAttribute(262, "autocomplete", "off");
                            form.AddAttribute(263, "readonly", "readonly");
                            form.AddAttribute(264, "placeholder", item.Name + " From");
                            form.AddAttribute(265, "value", BindConverter.FormatValue(item.DateSearchFrom));
                            form.AddAttribute(266, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime? value) => item.DateSearchFrom = value, item.DateSearchFrom));
                            form.SetUpdatesAttributeName("value");
                            form.CloseElement();
                            form.OpenElement(268, "label");
                            form.AddAttribute(269, "class", FieldLabelClass);
                            form.AddContent(270, item.Name);
                            form.AddContent(271, " From");
                            form.CloseElement();
                            form.CloseElement();

                            form.OpenElement(273, "div");
                            form.AddAttribute(274, "class", FieldBoxClass);
                            form.OpenElement(275, "input");
                            form.AddAttribute(276, "id", "IDto_" + item.Name);
                            form.AddAttribute(277, "class", "TxBxCnAe FtSe12 BrNe ReFs EndInputCalendar");
                            form.AddAttribute(278, "type", "text");
                            form.AddAttribute(279, "autocomplete", "off");
                            form.AddAttribute(280, "readonly", "readonly");
                            form.AddAttribute(281, "placeholder", item.Name + " To");
                            form.AddAttribute(282, "value", BindConverter.FormatValue(item.DateSearchTo));
                            form.AddAttribute(283, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime? value) => item.DateSearchTo = value, item.DateSearchTo));
                            form.SetUpdatesAttributeName("value");
                            form.CloseElement();
                            form.OpenElement(285, "label");
                            form.AddAttribute(286, "class", FieldLabelClass);
                            form.AddContent(287, item.Name);
                            form.AddContent(288, " To");
                            form.CloseElement();
                            form.CloseElement();

                            form.CloseElement();
                        }

                        form.CloseElement();

                        form.OpenElement(290, "div");
                        form.AddAttribute(291, "class", "PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr");
                        // Each row's remove button captures its own item. RemoveSearchInput
                        // deletes that exact object from SearchControls by reference.
                        form.AddAttribute(292, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveSearchInput(item)));
                        form.AddMarkupContent(293, "<i class=\"CT-DeletePageSolid CrurPr\"></i>");
                        form.CloseElement();
                        form.CloseElement();
                    }
                }
                form.CloseElement();
                form.AddMarkupContent(295, "<div class=\"DyFx FxDnRw FxJyCtCr Wh100p MnTp10\"><div><button type=\"submit\" class=\"Bn Pg5 Br2 CrBrBe CrBdBe80Lt CrBe30Lt HrTmSeo94\">Search</button></div></div>");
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

            // Excel upload pop-up
            builder.OpenElement(297, "div");
            builder.AddAttribute(298, "id", "ExcelUploadPopUpDv");
            builder.AddAttribute(299, "class", "ModalCT DyNe");
            builder.AddMarkupContent(300, "<div class=\"BrBm2 CrBrTe90Lt DyFx FxJyCtSeBn FxAnIsCr\"><h3 class=\"FtSe25\">Upload Excel</h3><span class=\"CloseBtn FtSe25 FtWt800 CrurPr PnAe CrBdWe CrBrTe BrRs50p BxSwCrTe HrCrBdTe AnCr HrTmRe360Se1o5\" style=\"right:10px; top:10px; height:30px;width:30px;\" onclick=\"CT.CePpById({ id: 'ExcelUploadPopUpDv',});\">&times;</span></div>");
            builder.OpenElement(301, "div");
            builder.AddAttribute(302, "class", "BrBm2 CrBrTe90Lt PgTp10 PgBm20 OwAo HtMx70vh");
            builder.AddAttribute(303, "id", "UploadCsvView");
            // Renders UploadCsv closed over ModelType, chosen at run time through
            // UploadCsvComponentType. Its OnBtnInIndex callback reloads the child host.
            builder.OpenComponent<DynamicComponent>(304);
            builder.AddComponentParameter(305, "Type", UploadCsvComponentType);
            builder.AddComponentParameter(306, "Parameters", new Dictionary<string, object>
            {
                ["OnBtnInIndex"] = EventCallback.Factory.Create(this, OnBtnInIndexDataProxy)
            });
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(308, "<div class=\"DyFx AnCr PgTp20 PgBm20\"><h3>Thank You!</h3></div>");
            builder.CloseElement();
        }

        #endregion Page Layout

        /// <summary>
        /// Uses two render passes. The first pass only lets the child host be created, and a later
        /// pass runs once the child reference exists and loads its first page.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Returning right after StateHasChanged makes Blazor render again. In that render the
            // child host is built and _indexHost gets captured.
            if (firstRender)
            {
                _dataLoaded = true;
                StateHasChanged();
                return;
            }

            // All three conditions are needed. On a render where the child has not yet been
            // captured, nothing happens, and once the load has run, later renders skip it.
            if (_dataLoaded && _indexHost != null && !_firstRenderCompleted)
            {
                
                // Set before the await, so a render that happens during LoadIndexData does not
                // start a second load.
                _firstRenderCompleted = true;

                await _indexHost.LoadIndexData(PgNo, PgSize, IsDeletedList);

                // The three JavaScript setups run after the data load, so they can act on the rows
                // the child has just rendered.
                await JS.InvokeVoidAsync("CT.ItCr");
                await JS.InvokeVoidAsync("CT.ItTlTp");
                await JS.InvokeVoidAsync("InitTable");
            }
        }


        #region Data Rendering Part Of Page

        /// <summary>
        /// Resolved from ClassName in OnParametersSetAsync. It drives the property list, the
        /// deserialized result type, the child's ModelType parameter and the upload component type.
        /// </summary>
        public Type ModelType { get; set; }
        public object ModelInstance { get; set; }
        /// <summary>
        /// Holds the paging model built by _pagingHelper after a search and is passed to the child
        /// host. Its type is only known at run time, so it is kept as object.
        /// </summary>
        public object PagedResult { get; set; }

        private string _previousClassName = null;
        /// <summary>
        /// Runs on every parameter change, but only does the reflection work when ClassName differs
        /// from the last value. Reusing the page for the same class keeps ModelType and
        /// PropertyList as they are.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            InitializeModelMetadata(ClassName);
            base.OnParametersSet();

            if (string.IsNullOrWhiteSpace(CompId))
            {
                // A missing company id in the route stops the page before any model lookup.
                throw new InvalidOperationException("CompId is required in route.");
            }

            if (_previousClassName != ClassName)
            {
                _previousClassName = ClassName;

                RefreshModelMetadata(ClassName);

                // Scans every type in every loaded assembly and takes the first whose simple Name
                // equals ClassName, ignoring the namespace. For the route
                // /indexthermalformat/Foo/7, the first type named Foo is used, wherever it is
                // declared.
                ModelType = AppDomain.CurrentDomain.GetAssemblies()
                                    .SelectMany(a => a.GetTypes())
                                    .FirstOrDefault(t => t.Name == ClassName);

                if (ModelType == null)
                {
                    throw new Exception($"Model '{ClassName}' not found.");
                }

                // Needs a public parameterless constructor. Activator.CreateInstance throws
                // otherwise.
                ModelInstance = Activator.CreateInstance(ModelType);
                LoadPropertyList();
            }
        }

        #endregion Data Rendering Part Of Page

        #region Data Search And Filtering Start

        /// <summary>
        /// PgNo and PgSize start at 1 and 25. ResetSearchFromIndex restores these values, and
        /// PaginationPgNo overwrites them with whatever the child reports.
        /// </summary>
        private readonly BuildPagingModelForBlazorHelper _pagingHelper = new BuildPagingModelForBlazorHelper();
        private int PgNo = 1;
        private int PgSize = 25;

        /// <summary>
        /// Filled by LoadPropertyList. It feeds the field dropdown and is looked up by PropertyName
        /// when a filter row is added.
        /// </summary>
        public List<SearchDataDropDown> PropertyList { get; set; } = new List<SearchDataDropDown>();


        /// <summary>
        /// Shared model for both search forms and the body of both search requests.
        /// ResetSearchFromIndex replaces it with a new instance, which also clears the dates.
        /// </summary>
        CsIndexSearch csIndexSearch = new();

        /// <summary>
        /// Reads both dates from the DOM, fills the shared search object with the company, paging
        /// and deleted-list flag, and posts it to the class's DateSearch endpoint. The paged result
        /// is tagged "DateList", so later page changes route back here.
        /// </summary>
        public async Task SearchDateWiseData(int PgSize, int PgSelected)
        {
            await JS.InvokeVoidAsync("ShowLoader");
            string fromDateStr = await JS.InvokeAsync<string>("GetInputValueById", "ShFromDate");
            string toDateStr = await JS.InvokeAsync<string>("GetInputValueById", "ShToDate");


            // Text that does not parse as a date, including an empty box, clears the filter end to
            // null instead of keeping an older value.
            if (DateTime.TryParse(fromDateStr, out var parsedFrom))
            {
                csIndexSearch.FromDate = parsedFrom;
            }
            else
            {
                csIndexSearch.FromDate = null;
            }

            if (DateTime.TryParse(toDateStr, out var parsedTo))
            {
                csIndexSearch.ToDate = parsedTo;
            }
            else
            {
                csIndexSearch.ToDate = null;
            }

            csIndexSearch.CompId = comp.Id;
            csIndexSearch.PageSize = PgSize;
            csIndexSearch.PageSelectedNum = PgSelected;
            csIndexSearch.IsDeletedList = IsDeletedList;

            // The API client is chosen by GetApiName for this class, and the endpoint path is the
            // class name followed by the search name.
            var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            var SearchData = await client.PostAsJsonAsync(ClassName + "/DateSearch", csIndexSearch);

            if (SearchData.IsSuccessStatusCode)
            {
                var stream = await SearchData.Content.ReadAsStreamAsync();
                // The response is read as GenericPagedResult of ModelType, built at run time
                // because the model is only known from the route.
                var genericType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);
                var deserialized = await JsonSerializer.DeserializeAsync(stream, genericType, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                // The tuple passes the page size and the selected page. The "DateList" tag is the
                // value PaginationPgNo switches on.
                PagedResult = await _pagingHelper.BuildPagingModelForBlazor(deserialized, (PgSize, PgSelected), comp.Id, "DateList", ModelType);
                await JS.InvokeVoidAsync("HideLoader");
                // Asks Blazor to re-render the child with the new PagedResult before the tooltip
                // and table scripts run again.
                StateHasChanged();
                await JS.InvokeVoidAsync("CT.ItTlTp");
                await JS.InvokeVoidAsync("InitTable");
                // Makes the same call as the pop-up's close span, so a successful search dismisses
                // the search pop-up.
                await JS.InvokeVoidAsync("CT.CePpById", new { id = "DataSearchPopUpDv" });
            }
            else
            {
                await JS.InvokeVoidAsync("PopUpError");
            }

            StateHasChanged();
        }

        /// <summary>
        /// Adds one filter row for the selected field, keeping the display name as Name and the
        /// type string as Type. Picking the same field again adds another row.
        /// </summary>
        private async void AddSearchInput()
        {
            if (string.IsNullOrWhiteSpace(SelectedFieldName)) return;

            var field = PropertyList.FirstOrDefault(x => x.PropertyName == SelectedFieldName);
            if (field == null) return;

            // Name holds the display name here. ApplySearchFieldMapping swaps it for the API field
            // name only when a search is sent.
            SearchControls.Add(new CsIndexSearch { Name = field.DisplayName, Type = field.Value });

            if (_firstRenderCompleted)
            {
                // Forces the new row to render. Task.Yield gives the render a chance to happen
                // before CT.ItCr re-initialises the calendar script on the new inputs.
                StateHasChanged();
                await Task.Yield();
                await JS.InvokeVoidAsync("CT.ItCr");
            }
        }

        /// <summary>
        /// Uses reflection to call GetClassMember of ModelType's GetPropertyDisplayName on a fresh
        /// model instance, producing the dropdown entries.
        /// </summary>
        private void LoadPropertyList()
        {
            if (ModelType == null)
                return;

            // Create an instance of the ModelType
            object classModelInstance = Activator.CreateInstance(ModelType);

            // Create a generic type: GetClassMember<ModelType>
            var genericGetClassMems = typeof(GetClassMember<>).MakeGenericType(ModelType);

            // Create an instance of GetClassMember<ModelType>
            var getClassMemsInstance = Activator.CreateInstance(genericGetClassMems);

            // Call GetPropertyDisplayName passing the ModelType instance
            var result = genericGetClassMems.GetMethod("GetPropertyDisplayName")
                                            .Invoke(getClassMemsInstance, new[] { classModelInstance });


            // If the call returns something other than a list of SearchDataDropDown, the dropdown
            // is left empty instead of null.
            PropertyList = result as List<SearchDataDropDown> ?? new List<SearchDataDropDown>();
        }

        public SearchDataDropDown SelectedField { get; set; }
        public string SelectedFieldName { get; set; }
        /// <summary>
        /// Rows of the field-wise filter form in the order they were added. Their Name values are
        /// display names, which is what the labels show.
        /// </summary>
        List<CsIndexSearch> SearchControls = new List<CsIndexSearch>();

        /// <summary>
        /// Builds the filter list actually sent to the API from copies of SearchControls, so the
        /// rows on screen keep their display names and entered values.
        /// </summary>
        private List<CsIndexSearch> ApplySearchFieldMapping()
        {
            if (ModelType == null)
                return new List<CsIndexSearch>();

            var classModelInstance = Activator.CreateInstance(ModelType);

            var fetchType = typeof(GetClassMember<>).MakeGenericType(ModelType);
            var fetchInstance = Activator.CreateInstance(fetchType);

            // GetPropertyName is expected to return a map from display name to property name,
            // because the lookup below is keyed by the row's display Name.
            var propertyNameMap = fetchType
                .GetMethod("GetPropertyName")
                .Invoke(fetchInstance, new[] { classModelInstance });

            var fields = propertyNameMap as Dictionary<string, string>;
            // If the map is not a string dictionary, the search goes out with no field filters at
            // all.
            if (fields == null)
                return new List<CsIndexSearch>();

            // Clone CsIndexSearch data and replace names BUT KEEP Value
            var mappedSearchControls = SearchControls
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

                    TempDateFrom = Convert.ToString(x.DateSearchFrom),
                    TempDateTo = Convert.ToString(x.DateSearchTo),
                })
                .ToList();

            // Parse temp date strings -> real DateTime for the API
            foreach (var item in mappedSearchControls)
            {
                // The dates are copied as text and parsed back. A null date gives an empty string
                // and stays null, and a text value that does not parse also leaves the date null.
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

                // optional: cleanup
                item.TempDateFrom = null;
                // With both temporary strings cleared, only the real DateSearchFrom and
                // DateSearchTo values travel in the request.
                item.TempDateTo = null;
            }

            return mappedSearchControls;
        }


        /// <summary>
        /// Works like SearchDateWiseData but sends the mapped filter rows to the FilterSearch
        /// endpoint, and it tags the result "FilterList" for pagination.
        /// </summary>
        public async Task SearchFilterWiseData(int PgSize, int PgSelected)
        {
            await JS.InvokeVoidAsync("ShowLoader");
            // The list is rebuilt from SearchControls on every submit and on every page change, so
            // the rows on screen always decide the filter.
            csIndexSearch.IndexSearchList = ApplySearchFieldMapping();
            csIndexSearch.CompId = comp.Id;
            csIndexSearch.PageSize = PgSize;
            csIndexSearch.PageSelectedNum = PgSelected;
            csIndexSearch.IsDeletedList = IsDeletedList;

            var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            var SearchData = await client.PostAsJsonAsync(ClassName + "/FilterSearch", csIndexSearch);

            if (SearchData.IsSuccessStatusCode)
            {
                var stream = await SearchData.Content.ReadAsStreamAsync();
                var genericType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);
                var deserialized = await JsonSerializer.DeserializeAsync(stream, genericType, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                PagedResult = await _pagingHelper.BuildPagingModelForBlazor(deserialized, (PgSize, PgSelected), comp.Id, "FilterList", ModelType);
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
        /// Removes the row by reference. The Blazor event that calls it re-renders the form once
        /// the synchronous part of this method returns.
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
        /// Opens the search pop-up with its layout classes, then sets up the calendar and the tab
        /// control when the layout is available.
        /// </summary>
        private async Task DataSearchPopUp()
        {
            await JS.InvokeVoidAsync("ShowLoader");

            var pop = new
            {
                id = "DataSearchPopUpDv",
                time = 0,
                findClasses = new { classes = "ModalCT CrBdWe Pg10 BrRs20 Wh95vw Sl:Wh70vw Mm:Wh60vw Sl:Wh40vw HtMx95vh PnRe MnLtAo MnRtAo MnTp65" }
            };
            await JS.InvokeVoidAsync("CT.CePp", pop);


            await JS.InvokeVoidAsync("HideLoader");
            if (LayoutState.Layout != null)
            {
                // This step and the tab set-up run only when LayoutState has a layout instance.
                await LayoutState.Layout.InitCalendar();

                // The "TabSearch" Id is the prefix of the TabSearchLk and
                // TabSearchCt0/TabSearchCt1 ids rendered above. Active 0 selects the first tab
                // listed in TabSearchLk, the date-wise one.
                var settings = new Dictionary<string, object>
                {
                    { "Id", "TabSearch" },
                    { "Active", 0 },
                    { "NavAlign", "Top" },
                    { "NavWidthPercent", 28 },
                    { "NavLinkHeightPx", 40 },
                };

                await JS.InvokeVoidAsync("CT.TbCt", settings);
            }
        }

        /// <summary>
        /// Stores the new page number and size, then reruns the search that produced the current
        /// list, chosen by the tag passed to the paging helper. For any other search type, only the
        /// stored values change.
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

        #region OnBtnIndex ResetSearchFromIndex

        /// <summary>
        /// Returns to page 1 with 25 rows, replaces the search model, clears the filter rows and
        /// the dropdown choice, then has the child reload. IsDeletedList is left unchanged, so a
        /// deleted-records view stays on deleted records.
        /// </summary>
        private async Task ResetSearchFromIndex()
        {
            PgNo = 1;
            PgSize = 25;
            csIndexSearch = new();
            SearchControls.Clear();
            SelectedFieldName = string.Empty;

            if(_indexHost != null)
            {
                await _indexHost.ResetAndReload(PgNo, PgSize, IsDeletedList);
            }

            StateHasChanged();
        }

        /// <summary>
        /// Switches this page and the child to the deleted-records list at the current page and
        /// size. The flag also carries into later searches and reloads.
        /// </summary>
        private async Task LoadDeleted()
        {
            if (_indexHost == null) return;

            IsDeletedList = true;

            await _indexHost.ResetAndReload(PgNo, PgSize, true);
        }


        #endregion OnBtnIndex ResetSearchFromIndex

        #endregion Data Search And Filtering End

        #region upload csv generic component start


        [Inject]
        private SearchEventService SearchEvents { get; set; }

        /// <summary>
        /// Returns null until ModelType is resolved. Once it is, it returns UploadCsv closed over
        /// the model type for the DynamicComponent.
        /// </summary>
        private Type UploadCsvComponentType
        {
            get
            {
                if (ModelType == null) return null;
                return typeof(UploadCsv<>).MakeGenericType(ModelType);
            }
        }

        /// <summary>
        /// Called by the upload component after it finishes, to reload the child at the current
        /// page, size and deleted-list state.
        /// </summary>
        private async Task OnBtnInIndexDataProxy()
        {
            if (_indexHost == null) return;
            await _indexHost.ResetAndReload(PgNo, PgSize, IsDeletedList);
        }

        #endregion upload csv generic component end

    }
}
