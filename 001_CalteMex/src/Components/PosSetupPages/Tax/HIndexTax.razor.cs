/*
 * Serves a routed Blazor page that lists the records of a model type chosen by name in the route,
 * with buttons for a report, a new record and a search pop-up, plus an upload pop-up. When
 * parameters are set, the type is found by reflection over the loaded assemblies, and its
 * searchable properties fill the field dropdown. After the first render the page flips _dataLoaded
 * so the MIndexHostTax child renders; the captured child then loads its first page and the JS
 * helpers run. A date search or a field search posts csIndexSearch to the API and turns the reply
 * into a paging model stored in PagedResult, which is passed back to the host on each render. The
 * host's paging and reset callbacks re-run the last search type or clear all search state and
 * reload.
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
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;

namespace CalteMex.Components.PosSetupPages.Tax
{
    /// <summary>
    /// ClassName selects the model type by its simple name; CompId is not declared in this class
    /// but is checked in OnParametersSetAsync, which throws when it is blank.
    /// </summary>
    [Route("/indextax/{ClassName}/{CompId}")]
    public class HIndexTax : BasePage
    {
        /// <summary>
        /// Class strings shared by the helper builders, so every tool button, floating label and
        /// range box gets identical markup.
        /// </summary>
        private const string ToolButtonCss = "CrBdWe CrBrTe BrRs18 PgTpBm3 PgLtRt5 FtSe19 PgTpBm1 BxSwCrGy HrTmSeo94 MnRt3 ToolTipButton PnRe";
        private const string FloatLabelCss = "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt";
        private const string RangeBoxCss = "FxWhFl48 TxBxCnAeCr DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv";

        /// <summary>
        /// Filled by the component reference capture in BuildRenderTree; stays null until the host
        /// has actually rendered, which first happens on the render after _dataLoaded turns true.
        /// </summary>
        private MIndexHostTax _indexHost;
        /// <summary>
        /// Guards the one-time LoadIndexData and JS initialisation in OnAfterRenderAsync, and also
        /// gates the CT.ItCr calls made when search controls are added or removed.
        /// </summary>
        private bool _firstRenderCompleted = false;
        /// <summary>
        /// False during the very first render, so only the loading placeholder appears;
        /// OnAfterRenderAsync sets it and forces a second render that creates the host.
        /// </summary>
        private bool _dataLoaded = false;
        /// <summary>
        /// Only read in this class, so it stays false; it is passed to the host and copied into
        /// every search request.
        /// </summary>
        private bool IsDeletedList = false;
        [Parameter] public string ClassName { get; set; }

        public Type ModelType { get; set; }
        public object ModelInstance { get; set; }

        /// <summary>
        /// Null until a search succeeds; afterwards it holds the model built by
        /// BuildPagingModelForBlazor and is handed to the host as a parameter on each render.
        /// </summary>
        public object PagedResult { get; set; }

        [Inject] private SearchEventService SearchEvents { get; set; }


        /// <summary>
        /// One request object shared by both EditForms as their model and by both search methods,
        /// which overwrite its paging fields before posting; ResetSearchFromIndex replaces it with
        /// a fresh instance.
        /// </summary>
        private CsIndexSearch csIndexSearch = new();
        private readonly BuildPagingModelForBlazorHelper _pagingHelper = new();
        /// <summary>
        /// Page number and size start at 1 and 25, are updated by PaginationPgNo and restored to
        /// these values by ResetSearchFromIndex.
        /// </summary>
        private int PgNo = 1;
        private int PgSize = 25;
        /// <summary>
        /// Filled by LoadPropertyList; PropertyName becomes the option value, DisplayName the
        /// option text, and Value is copied as the control type when a field is added.
        /// </summary>
        public List<SearchDataDropDown> PropertyList { get; set; } = new();

        public SearchDataDropDown SelectedField { get; set; }
        /// <summary>
        /// Bound to the field select; the placeholder option has an empty value, which
        /// AddSearchInput treats as nothing chosen.
        /// </summary>
        public string SelectedFieldName { get; set; }
        /// <summary>
        /// One entry per added field, holding the display name and type string; AddSearchControl
        /// binds its inputs straight into these entries, and ApplySearchFieldMapping copies them
        /// into the request.
        /// </summary>
        private List<CsIndexSearch> SearchControls = new();

        /// <summary>
        /// Hand-built render tree with fixed sequence numbers per call site, so the diff can match
        /// frames between renders; helpers open a region so their own numbering can restart at zero
        /// without clashing with the caller's.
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
            // The heading is TableDisplayName followed by " Data", so a display name of "Tax"
            // shows "Tax Data".
            builder.AddContent(6, TableDisplayName);
            builder.AddContent(7, " Data");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(8, "div");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "DyFx FxJyCtFxEd Wh100p PgTp10");
            // Both navigation buttons build the route from ClassName and comp.Id and keep the
            // active module as a query value; ClassName "Tax" with comp.Id 7 gives
            // "/tablereport/Tax/7?module=" followed by the module.
            AddToolButton(builder, 11, "ReportBtn", "Report",
                EventCallback.Factory.Create<MouseEventArgs>(this, () => Nav.NavigateTo($"/tablereport/{ClassName}/{comp.Id}?module={LayoutState.ActiveModule}")),
                "CT-ReportChart FtWt500");
            AddToolButton(builder, 12, "CreateBtn", "Add Data",
                EventCallback.Factory.Create<MouseEventArgs>(this, () => Nav.NavigateTo($"/createtax/{ClassName}/{comp.Id}?module={LayoutState.ActiveModule}")),
                "CT-AddFile");
            // Opens the search pop-up and sets up its tabs through DataSearchPopUp.
            AddToolButton(builder, 13, "SerachDataBtn", "Search Data",
                EventCallback.Factory.Create<MouseEventArgs>(this, DataSearchPopUp),
                "CT-SearchSolid");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Table
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "CrBdWe91 Gp5 Pg8 BrRs20 MnBm10 PgRt5");
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "FxWhFl100");
            builder.AddAttribute(24, "id", "TableData");
            // On the first render this is false, so MIndexHostTax is created only from the second
            // render on, after OnAfterRenderAsync has flipped the flag.
            if (_dataLoaded)
            {
                builder.OpenComponent<MIndexHostTax>(25);
                builder.AddComponentParameter(26, "ModelType", ModelType);
                builder.AddComponentParameter(27, "ClassName", ClassName);
                builder.AddComponentParameter(28, "IsDeletedList", IsDeletedList);
                builder.AddComponentParameter(29, "PagedResult", PagedResult);
                // The host reports page changes through PaginationPgNo and asks for a full reset
                // through ResetSearchFromIndex.
                builder.AddComponentParameter(30, "Pagination", EventCallback.Factory.Create<CsPaging>(this, PaginationPgNo));
                builder.AddComponentParameter(31, "ResetSearchFromIndex", EventCallback.Factory.Create(this, ResetSearchFromIndex));
                // The captured reference is what OnAfterRenderAsync, ResetSearchFromIndex and
                // OnBtnInIndexDataProxy call into; it exists only after this render has completed.
                builder.AddComponentReferenceCapture(32, value => _indexHost = (MIndexHostTax)value);
                builder.CloseComponent();
            }
            else
            {
                builder.AddMarkupContent(33, "<p>Loading data...</p>");
            }
            builder.CloseElement();
            builder.CloseElement();

            // Search pop-up
            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "id", "DataSearchPopUpDv");
            builder.AddAttribute(42, "class", "ModalCT DyNe");
            builder.AddMarkupContent(43, PopUpHeaderMarkup("DataSearchPopUpDv", "Search Data", "BrBm2_Cr"));
            builder.OpenElement(44, "div");
            builder.AddAttribute(45, "class", "BrBm2_Cr CrBrTe90Lt PgTp10 PgBm20 OwAo HtMx70vh");
            builder.AddAttribute(46, "id", "SearchDataDv");
            builder.OpenElement(47, "div");
            builder.AddAttribute(48, "id", "TabSearchCr");
            // The two header entries line up in order with the TabSearchCt0 and TabSearchCt1
            // panels below; DataSearchPopUp passes the id TabSearch with Active 0 to CT.TbCt.
            builder.AddMarkupContent(49, "<div id=\"TabSearchLk\" class=\"BrTp1_Cr BrLt1_Cr BrRt1_Cr CrBrTe\"><div>Date Wise Search</div><div>Fields Wise Search</div></div>");
            builder.OpenElement(50, "div");
            builder.AddAttribute(51, "id", "TabSearchCt");

            // Date wise search tab
            builder.OpenElement(52, "div");
            builder.AddAttribute(53, "id", "TabSearchCt0");
            builder.AddAttribute(54, "class", "Br1 CrBrTe BrRs5");
            builder.OpenElement(55, "div");
            builder.AddAttribute(56, "class", "Pg10");
            builder.OpenElement(57, "div");
            builder.AddAttribute(58, "class", "PgLt10 HtMn50vh DyFx FxDnCn");
            builder.AddMarkupContent(59, "<h3 class=\"MnTp7 MnBm14 Br2 BrRs4 CrBrWe90Lt TtAnCr Pg5 HrCrTe\"><i class=\"CT-SearchLeftSolid\"></i> Search According to Dates</h3>");
            builder.OpenElement(60, "div");
            builder.AddAttribute(61, "class", "FxWhFl100 PlFmCt1 MnRt10 HtMn40vh");
            builder.OpenElement(62, "div");
            builder.AddAttribute(63, "class", "Wh100p Pg14");
            builder.OpenComponent<EditForm>(64);
            // Both forms use the same csIndexSearch model, so DataAnnotationsValidator checks the
            // same object whichever form is submitted.
            builder.AddComponentParameter(65, "Model", csIndexSearch);
            // A submitted date search always starts at page 1 with the current page size.
            builder.AddComponentParameter(66, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => SearchDateWiseData(PgSize, 1)));
            builder.AddComponentParameter(67, "id", "DateSearchID");
            // The child content builder has its own sequence numbering, so it restarts at zero
            // here.
            builder.AddComponentParameter(68, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                form.OpenComponent<DataAnnotationsValidator>(0);
                form.CloseComponent();
                form.OpenComponent<ValidationSummary>(1);
                form.CloseComponent();
                form.OpenElement(2, "div");
                form.AddAttribute(3, "class", "DyFx FxWp FxDnRw Wh100p");
                // The date inputs are readonly, so their values are set on the page by script
                // rather than by typing; SearchDateWiseData reads them back by id instead of
                // relying only on these bindings.
                AddRequiredDateInput(form, 4, "ShFromDate", "From Date", csIndexSearch.FromDate, value => csIndexSearch.FromDate = value);
                AddRequiredDateInput(form, 5, "ShToDate", "To Date", csIndexSearch.ToDate, value => csIndexSearch.ToDate = value);
                form.CloseElement();
                form.AddMarkupContent(6, "<div class=\"DyFx FxDnRw FxJyCtCr Wh100p\"><div><button type=\"submit\" class=\"Bn Pg5 Pg5 Br2 CrBrBe CrBdBe80Lt CrBe30Lt HrTmSeo94\">Search</button></div></div>");
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Field wise search tab
            builder.OpenElement(70, "div");
            builder.AddAttribute(71, "id", "TabSearchCt1");
            builder.AddAttribute(72, "class", "Br1 CrBrTe BrRs5");
            builder.OpenElement(73, "div");
            builder.AddAttribute(74, "class", "Pg10");
            builder.OpenElement(75, "div");
            builder.AddAttribute(76, "class", "PgLt10 HtMn50vh DyFx FxDnCn");
            builder.AddMarkupContent(77, "<h3 class=\"MnTp7 MnBm14 Br2 BrRs4 CrBrWe90Lt TtAnCr Pg5 HrCrTe\"><i class=\"CT-SearchLeftSolid\"></i> Search According to Multiple Fields</h3>");
            builder.OpenElement(78, "div");
            builder.AddAttribute(79, "class", "FxWhFl100 PlFmCt1 MnRt10 HtMn40vh");
            builder.OpenElement(80, "div");
            builder.AddAttribute(81, "class", "Wh100p");
            builder.OpenElement(82, "div");
            builder.AddAttribute(83, "class", "DyFx FxDnRw Wh100p");
            builder.OpenElement(84, "div");
            builder.AddAttribute(85, "class", "FxWhFl100 Pg5 MnBm7");
            builder.OpenElement(86, "div");
            builder.AddAttribute(87, "class", "TtBxFlStDiv");
            builder.OpenElement(88, "div");
            builder.AddAttribute(89, "class", "TtBxFlSt");
            builder.OpenElement(90, "div");
            builder.AddAttribute(91, "class", "TxBxCnAeCr DyFx FxAnIsCr Wh100p");
            builder.OpenElement(92, "select");
            builder.AddAttribute(93, "id", "SearchInputOpt");
            builder.AddAttribute(94, "class", "TxBxCnAe CrBrTe FtSe14");
            // Two-way binding by hand: the value is formatted for the DOM, the change binder
            // writes SelectedFieldName, and SetUpdatesAttributeName keeps the value attribute in
            // step with what the user picked.
            builder.AddAttribute(95, "value", BindConverter.FormatValue(SelectedFieldName));
            builder.AddAttribute(96, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => SelectedFieldName = value, SelectedFieldName));
            builder.SetUpdatesAttributeName("value");
            builder.OpenElement(97, "option");
            // Empty value, so choosing this option leaves SelectedFieldName empty and the Add
            // button does nothing.
            builder.AddAttribute(98, "value");
            builder.AddContent(99, "Select Field");
            builder.CloseElement();
            if (PropertyList != null && PropertyList.Any())
            {
                foreach (var field in PropertyList)
                {
                    builder.OpenElement(100, "option");
                    builder.AddAttribute(101, "value", field.PropertyName);
                    builder.AddContent(102, field.DisplayName);
                    builder.CloseElement();
                }
            }
            builder.CloseElement();
            builder.OpenElement(103, "div");
            builder.AddAttribute(104, "class", "DyFx FxJyCtCr FxAnIsCr Ht100p Wh70p MnLt5");
            builder.OpenElement(105, "button");
            builder.AddAttribute(106, "class", "Bn Pg5 Br2 CrBrGn CrBdGn80Lt CrBk");
            builder.AddAttribute(107, "type", "button");
            // A plain button outside any form; it only appends a control through AddSearchInput
            // and submits nothing.
            builder.AddAttribute(108, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddSearchInput));
            builder.AddContent(109, "Add");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(110, "div");
            builder.AddAttribute(111, "style", "height:35vh;");
            builder.OpenComponent<EditForm>(112);
            builder.AddComponentParameter(113, "Model", csIndexSearch);
            // A submitted field search also restarts at page 1 with the current page size.
            builder.AddComponentParameter(114, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => SearchFilterWiseData(PgSize, 1)));
            builder.AddComponentParameter(115, "id", "FilterSearchID");
            builder.AddComponentParameter(116, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                form.OpenComponent<DataAnnotationsValidator>(0);
                form.CloseComponent();
                form.OpenComponent<ValidationSummary>(1);
                form.CloseComponent();
                // Carries comp.Id in the markup; the request itself takes CompId from
                // csIndexSearch, which SearchFilterWiseData sets.
                form.OpenElement(2, "input");
                form.AddAttribute(3, "type", "hidden");
                form.AddAttribute(4, "name", "CompId");
                form.AddAttribute(5, "value", comp.Id);
                form.CloseElement();
                form.OpenElement(6, "div");
                form.AddAttribute(7, "class", "PgLtRt10 PgTpBm5 CrBrTe Br2 BrRs5");
                form.AddAttribute(8, "id", "SearchInputDiv");
                form.AddAttribute(9, "style", "overflow:auto;height:25vh;");
                // With no fields added yet, a hint is shown in place of inputs; submitting then
                // posts an empty filter list.
                if (SearchControls == null || !SearchControls.Any())
                {
                    form.AddMarkupContent(10, "<h3 class=\"TtAnCr\">Please select a field from above DropDown and Click on Add Button!</h3>");
                }
                else
                {
                    foreach (var item in SearchControls)
                    {
                        // Every control shares sequence 11, and each one is kept apart by the
                        // region that AddSearchControl opens.
                        AddSearchControl(form, 11, item);
                    }
                }
                form.CloseElement();
                form.AddMarkupContent(12, "<div class=\"DyFx FxDnRw FxJyCtCr Wh100p MnTp10\"><div><button type=\"submit\" class=\"Bn Pg5 Br2 CrBrBe CrBdBe80Lt CrBe30Lt HrTmSeo94\">Search</button></div></div>");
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

            // Upload pop-up
            builder.OpenElement(120, "div");
            builder.AddAttribute(121, "id", "ExcelUploadPopUpDv");
            builder.AddAttribute(122, "class", "ModalCT DyNe");
            builder.AddMarkupContent(123, PopUpHeaderMarkup("ExcelUploadPopUpDv", "Upload Excel", "BrBm2"));
            builder.OpenElement(124, "div");
            builder.AddAttribute(125, "class", "BrBm2 CrBrTe90Lt PgTp10 PgBm20 OwAo HtMx70vh");
            builder.AddAttribute(126, "id", "UploadCsvView");
            // Renders UploadCsv closed over ModelType; the OnBtnInIndex parameter lets that
            // component make the host reload through OnBtnInIndexDataProxy.
            builder.OpenComponent<DynamicComponent>(127);
            builder.AddComponentParameter(128, "Type", UploadCsvComponentType);
            builder.AddComponentParameter(129, "Parameters", new Dictionary<string, object>
            {
                ["OnBtnInIndex"] = EventCallback.Factory.Create(this, OnBtnInIndexDataProxy)
            });
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(130, "<div class=\"DyFx AnCr PgTp20 PgBm20\"><h3>Thank You!</h3></div>");
            builder.CloseElement();
        }

        /// <summary>
        /// The × span calls CT.CePpById with the given pop-up id; doubled braces in the
        /// interpolated string become literal braces, so "ExcelUploadPopUpDv" yields
        /// onclick="CT.CePpById({ id: 'ExcelUploadPopUpDv',});". Title and id are inserted without
        /// encoding, and every call passes fixed text.
        /// </summary>
        private static string PopUpHeaderMarkup(string popUpId, string title, string borderCss) =>
            $"<div class=\"{borderCss} CrBrTe90Lt DyFx FxJyCtSeBn FxAnIsCr\"><h3 class=\"FtSe25\">{title}</h3>" +
            "<span class=\"CloseBtn FtSe25 FtWt800 CrurPr PnAe CrBdWe CrBrTe BrRs50p BxSwCrTe HrCrBdTe AnCr HrTmRe360Se1o5\" style=\"right:10px; top:10px; height:30px;width:30px;\" " +
            $"onclick=\"CT.CePpById({{ id: '{popUpId}',}});\">&times;</span></div>";

        /// <summary>
        /// Emits one icon button inside a region; the ot attribute is a JSON string built by
        /// concatenation, so the tooltip "Report" becomes {"Tt":"Report", ...} with the text
        /// inserted unescaped.
        /// </summary>
        private static void AddToolButton(RenderTreeBuilder builder, int sequence, string buttonId, string toolTip, EventCallback<MouseEventArgs> onClick, string iconCss)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "type", "button");
            builder.AddAttribute(2, "id", buttonId);
            builder.AddAttribute(3, "class", ToolButtonCss);
            builder.AddAttribute(4, "ot", "{\"Tt\":\"" + toolTip + "\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            builder.AddAttribute(5, "onclick", onClick);
            builder.AddMarkupContent(6, $"<i class=\"{iconCss}\"></i>");
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Builds a readonly, required date box bound through setValue; the inline delete icon
        /// calls the page function Empty with the input id, and the label adds a red asterisk after
        /// the caption.
        /// </summary>
        private void AddRequiredDateInput(RenderTreeBuilder builder, int sequence, string inputId, string caption, DateTime? value, Action<DateTime?> setValue)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "FxWhFl50 Pg5 MnTp7 DyFx FxDnCn");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv");
            builder.OpenElement(4, "input");
            builder.AddAttribute(5, "class", "TxBxCnAe Br0 ReFs FtSe14");
            builder.AddAttribute(6, "placeholder", caption);
            builder.AddAttribute(7, "autocomplete", "off");
            builder.AddAttribute(8, "id", inputId);
            builder.AddAttribute(9, "readonly");
            builder.AddAttribute(10, "data-val", "true");
            builder.AddAttribute(11, "data-val-required", "The Date is required.");
            builder.AddAttribute(12, "value", BindConverter.FormatValue(value));
            builder.AddAttribute(13, "onchange", EventCallback.Factory.CreateBinder(this, setValue, value));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.AddMarkupContent(14, $"<div class=\"PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr\" onclick=\"Empty('{inputId}')\"><i class=\"CT-DeletePageSolid\"></i></div>");
            builder.AddMarkupContent(15, $"<label class=\"PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe10 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt\">{caption}<span class=\"CrRd\"> *</span></label>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Chooses the input layout by an exact match on item.Type: "string", "int", "bool" or
        /// "DateTime"; any other type renders only the delete icon. The lambdas capture item, so
        /// every edit is written into that entry of SearchControls.
        /// </summary>
        private void AddSearchControl(RenderTreeBuilder builder, int sequence, CsIndexSearch item)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "DyFx MnTp10 MnBm10 Pg5");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "FxGw1");

            if (item.Type == "string")
            {
                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv");
                builder.OpenElement(6, "input");
                builder.AddAttribute(7, "class", "TxBxCnAe FtSe12 Br0 ReFs");
                builder.AddAttribute(8, "type", "text");
                builder.AddAttribute(9, "placeholder", item.Name);
                builder.AddAttribute(10, "value", BindConverter.FormatValue(item.TextSearch));
                builder.AddAttribute(11, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => item.TextSearch = value, item.TextSearch));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
                builder.OpenElement(12, "label");
                builder.AddAttribute(13, "class", FloatLabelCss);
                builder.AddContent(14, item.Name);
                builder.CloseElement();
                builder.CloseElement();
            }
            else if (item.Type == "int")
            {
                builder.OpenElement(20, "div");
                builder.AddAttribute(21, "class", "DyFx Gp25 FxWp");
                // Numeric fields get a from and a to box whose text is parsed to decimal? by the
                // binder; "Start " and "End " are put in front of the display name for the
                // captions.
                AddNumberRangeInput(builder, 22, "Start " + item.Name, item.IntSearchFrom, value => item.IntSearchFrom = value);
                AddNumberRangeInput(builder, 23, "End " + item.Name, item.IntSearchTo, value => item.IntSearchTo = value);
                builder.CloseElement();
            }
            else if (item.Type == "bool")
            {
                builder.OpenElement(30, "div");
                builder.AddAttribute(31, "class", "DyFx Br1 CrBrTe BrRs4 PgTpBm7 PgLt12");
                builder.OpenElement(32, "input");
                builder.AddAttribute(33, "class", "Pg15");
                builder.AddAttribute(34, "type", "checkbox");
                builder.AddAttribute(35, "value", "true");
                // The checkbox binds to a nullable bool through the checked attribute, so an entry
                // that was never touched keeps BoolSearch null rather than false.
                builder.AddAttribute(36, "checked", BindConverter.FormatValue(item.BoolSearch));
                builder.AddAttribute(37, "onchange", EventCallback.Factory.CreateBinder(this, (bool? value) => item.BoolSearch = value, item.BoolSearch));
                builder.SetUpdatesAttributeName("checked");
                builder.CloseElement();
                builder.OpenElement(38, "label");
                builder.AddAttribute(39, "class", "FxGw1");
                builder.AddContent(40, item.Name);
                builder.CloseElement();
                builder.CloseElement();
            }
            else if (item.Type == "DateTime")
            {
                // The options name the two inputs by id, and those ids must match the ones passed
                // to AddCalendarInput below; for the name "Rate" they are IDfrom_Rate and
                // IDto_Rate.
                var calendarOptions = "{\"rangeInput\" : { \"startDateInput\": \"IDfrom_" + item.Name + "\", \"endDateInput\": \"IDto_" + item.Name + "\" }, \"CsNextIcon\" : \"CT-ArrowRightCircleSolid\", \"CsPrevIcon\" : \"CT-ArrowLeftCircleSolid\", \"Width\" : { \"Mobile\": \"70vw\", \"Tablet\": \"250px\", \"Desktop\": \"300px\" }, \"FixedCalendar\" : { \"ScrollDivId\": \"RenderBody\" } } ";

                builder.OpenElement(50, "div");
                builder.AddAttribute(51, "class", "DyFx Gp25 FxWp AttributeBasedCalendar");
                builder.AddAttribute(52, "ot", calendarOptions);
                AddCalendarInput(builder, 53, "IDfrom_" + item.Name, "TxBxCnAe FtSe12 BrNe ReFs StartInputCalendar PnRe",
                    item.Name + " From", item.DateSearchFrom, value => item.DateSearchFrom = value);
                AddCalendarInput(builder, 54, "IDto_" + item.Name, "TxBxCnAe FtSe12 BrNe ReFs EndInputCalendar",
                    item.Name + " To", item.DateSearchTo, value => item.DateSearchTo = value);
                builder.CloseElement();
            }

            // Closes the growing column; the delete icon follows so it stays at the end of every
            // row, whatever the type.
            builder.CloseElement();
            builder.OpenElement(60, "div");
            builder.AddAttribute(61, "class", "PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr");
            // Removal passes the captured entry itself, so RemoveSearchInput takes out this row
            // and not one chosen by name.
            builder.AddAttribute(62, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveSearchInput(item)));
            builder.AddMarkupContent(63, "<i class=\"CT-DeletePageSolid CrurPr\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Builds a text box with a floating label for one end of a numeric range; the binder
        /// converts the typed text to decimal? and hands it to setValue.
        /// </summary>
        private void AddNumberRangeInput(RenderTreeBuilder builder, int sequence, string caption, decimal? value, Action<decimal?> setValue)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", RangeBoxCss);
            builder.OpenElement(2, "input");
            builder.AddAttribute(3, "class", "TxBxCnAe FtSe12 Br0 ReFs");
            builder.AddAttribute(4, "type", "text");
            builder.AddAttribute(5, "placeholder", caption);
            builder.AddAttribute(6, "value", BindConverter.FormatValue(value));
            builder.AddAttribute(7, "onchange", EventCallback.Factory.CreateBinder(this, setValue, value));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.OpenElement(8, "label");
            builder.AddAttribute(9, "class", FloatLabelCss);
            builder.AddContent(10, caption);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Builds one readonly calendar box; inputId must equal the id listed in the calendar
        /// options of the enclosing div, and inputCss carries the start or end marker class.
        /// </summary>
        private void AddCalendarInput(RenderTreeBuilder builder, int sequence, string inputId, string inputCss, string caption, DateTime? value, Action<DateTime?> setValue)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", RangeBoxCss);
            builder.OpenElement(2, "input");
            builder.AddAttribute(3, "id", inputId);
            builder.AddAttribute(4, "class", inputCss);
            builder.AddAttribute(5, "type", "text");
            builder.AddAttribute(6, "autocomplete", "off");
            builder.AddAttribute(7, "readonly", "readonly");
            builder.AddAttribute(8, "placeholder", caption);
            builder.AddAttribute(9, "value", BindConverter.FormatValue(value));
            builder.AddAttribute(10, "onchange", EventCallback.Factory.CreateBinder(this, setValue, value));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.OpenElement(11, "label");
            builder.AddAttribute(12, "class", FloatLabelCss);
            builder.AddContent(13, caption);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// The first pass only flips _dataLoaded and asks for another render; the next pass finds
        /// the captured host, loads its first page once, then runs the JS setup on the rendered
        /// table.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                _dataLoaded = true;
                // Changing a field inside OnAfterRenderAsync does not re-render on its own, so
                // without this the host would never be created.
                StateHasChanged();
            }

            if (_dataLoaded && _indexHost != null && !_firstRenderCompleted)
            {
                // Set before the first await so any after-render pass that happens during the
                // awaits skips this block instead of loading twice.
                _firstRenderCompleted = true;

                // The data load comes before InitTable so the script finds the loaded rows in the
                // page.
                await _indexHost.LoadIndexData(PgNo, PgSize, IsDeletedList);

                // Now safe to run JS initialization
                await JS.InvokeVoidAsync("CT.ItCr");
                await JS.InvokeVoidAsync("CT.ItTlTp");
                await JS.InvokeVoidAsync("InitTable");
            }
        }


        /// <summary>
        /// Runs on each parameter change, so a new ClassName in the route resolves the type and
        /// rebuilds the field list again; RefreshModelMetadata is called with the new name first.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            RefreshModelMetadata(ClassName);
            base.OnParametersSet();

            if (string.IsNullOrWhiteSpace(CompId))
                throw new InvalidOperationException("CompId is required in route.");

            // Only reflection-based init: find the type and create instance locally
            ModelType = AppDomain.CurrentDomain.GetAssemblies()
                                .SelectMany(a => a.GetTypes())
                                .FirstOrDefault(t => t.Name == ClassName);

            if (ModelType == null)
                throw new Exception($"Model '{ClassName}' not found.");

            // Activator.CreateInstance needs a public parameterless constructor and throws without
            // one.
            ModelInstance = Activator.CreateInstance(ModelType);
            // Must run after ModelType is set, because LoadPropertyList returns early when it is
            // null.
            LoadPropertyList();
        }
        /// <summary>
        /// Parameters shadow the fields: pagination passes the new size and page, a form submit
        /// passes the current PgSize and 1. On success PagedResult is replaced and the page
        /// re-renders; on failure PagedResult keeps its previous value and only PopUpError is
        /// shown.
        /// </summary>
        public async Task SearchDateWiseData(int PgSize, int PgSelected)
        {
            await JS.InvokeVoidAsync("ShowLoader");
            // The readonly inputs are read from the page by id; DateTime.TryParse uses the current
            // culture, and an empty or unparseable value sets the bound date to null.
            string fromDateStr = await JS.InvokeAsync<string>("GetInputValueById", "ShFromDate");
            string toDateStr = await JS.InvokeAsync<string>("GetInputValueById", "ShToDate");

            if (DateTime.TryParse(fromDateStr, out DateTime fromDate))
                csIndexSearch.FromDate = fromDate;
            else
                csIndexSearch.FromDate = null;

            if (DateTime.TryParse(toDateStr, out DateTime toDate))
                csIndexSearch.ToDate = toDate;
            else
                csIndexSearch.ToDate = null;
            csIndexSearch.CompId = comp.Id;
            csIndexSearch.PageSize = PgSize;
            csIndexSearch.PageSelectedNum = PgSelected;
            csIndexSearch.IsDeletedList = IsDeletedList;


            // The API client is chosen by GetApiName for this ClassName; the route is ClassName
            // followed by /DateSearch, so "Tax" posts to "Tax/DateSearch".
            var apiClient = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            var response = await apiClient.PostAsJsonAsync($"{ClassName}/DateSearch", csIndexSearch);

            if (response.IsSuccessStatusCode)
            {

                var contentStream = await response.Content.ReadAsStreamAsync();

                // The reply is read as GenericPagedResult closed over the runtime model type, with
                // property names matched case-insensitively.
                var resultType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);

                var deserializedObj = await JsonSerializer.DeserializeAsync(
                     contentStream,
                     resultType,
                     new JsonSerializerOptions
                     {
                         PropertyNameCaseInsensitive = true
                     });


                // The "DateList" tag comes back as CsPaging.CurrentSearchType, which lets
                // PaginationPgNo repeat a date search when the user changes page.
                PagedResult = await _pagingHelper.BuildPagingModelForBlazor(
                    deserializedObj,
                    (PgSize, PgSelected),
                    comp.Id,
                    "DateList",
                    ModelType
                );

                await JS.InvokeVoidAsync("HideLoader");
                // Queues a render so the host receives the new PagedResult before the tooltip,
                // table and pop-up calls run.
                StateHasChanged();
                await JS.InvokeVoidAsync("CT.ItTlTp");
                await JS.InvokeVoidAsync("InitTable");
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
        /// Looks up the chosen field by PropertyName and appends a control with its display name
        /// and type string; the same field can be added more than once. For a field shown as "Tax
        /// Rate" with Value "int", the entry gets Name "Tax Rate" and Type "int" and renders two
        /// range boxes.
        /// </summary>
        private async void AddSearchInput()
        {
            if (string.IsNullOrWhiteSpace(SelectedFieldName)) return;
            var selected = PropertyList.FirstOrDefault(x => x.PropertyName == SelectedFieldName);

            if (selected is null) return;
            SearchControls.Add(new CsIndexSearch
            {
                Name = selected.DisplayName,
                Type = selected.Value,
            });

            if (_firstRenderCompleted)
            {
                StateHasChanged();
                // Yields so the queued render can put the new inputs on the page before CT.ItCr is
                // called.
                await Task.Yield();
                await JS.InvokeVoidAsync("CT.ItCr");
            }
        }

        /// <summary>
        /// Builds GetClassMember closed over ModelType by reflection and calls
        /// GetPropertyDisplayName with a fresh instance; a result that is not a list of
        /// SearchDataDropDown leaves an empty list, and the dropdown then shows only "Select
        /// Field".
        /// </summary>
        private void LoadPropertyList()
        {

            if (ModelType == null) return;

            var instance = Activator.CreateInstance(ModelType);

            var helperType = typeof(GetClassMember<>).MakeGenericType(ModelType);
            var helper = Activator.CreateInstance(helperType);

            var result = helperType.GetMethod("GetPropertyDisplayName").Invoke(helper, new object[] { instance });

            PropertyList = result as List<SearchDataDropDown> ?? new List<SearchDataDropDown>();
        }
        /// <summary>
        /// Makes request copies of SearchControls without changing the originals. Names are
        /// translated through the dictionary from GetPropertyName, looked up with the display name
        /// the control holds; a missing key keeps the display name, so {"Tax Rate":"TaxRate"} sends
        /// "TaxRate". If the helper returns no dictionary, the result is an empty list.
        /// </summary>
        private List<CsIndexSearch> ApplySearchFieldMapping()
        {
            if (ModelType == null) return new List<CsIndexSearch>();

            // Instantiate the model and helper
            var instance = Activator.CreateInstance(ModelType);
            var helperType = typeof(GetClassMember<>).MakeGenericType(ModelType);
            var helper = Activator.CreateInstance(helperType);

            // Call GetPropertyName() dynamically
            var nameResult = helperType.GetMethod("GetPropertyName").Invoke(helper, new object[] { instance });
            if (nameResult is not Dictionary<string, string> fields) return new List<CsIndexSearch>();

            // Map the SearchControls
            var mapped = SearchControls.Select(x => new CsIndexSearch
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

            foreach (var item in mapped)
            {
                if (!string.IsNullOrWhiteSpace(item.TempDateFrom)
                    && DateTime.TryParse(item.TempDateFrom, out var fromDate))
                {
                    item.DateSearchFrom = fromDate;
                }

                if (!string.IsNullOrWhiteSpace(item.TempDateTo)
                    && DateTime.TryParse(item.TempDateTo, out var toDate))
                {
                    item.DateSearchTo = toDate;
                }

                // The temporary strings are cleared before returning, so they reach the request as
                // null.
                item.TempDateFrom = null;
                item.TempDateTo = null;
            }


            return mapped;
        }

        /// <summary>
        /// Works like SearchDateWiseData but sends the mapped field filters to
        /// ClassName/FilterSearch and tags the result "FilterList". FromDate and ToDate are left as
        /// they are, so values from an earlier date search are posted with the filters.
        /// </summary>
        public async Task SearchFilterWiseData(int PgSize, int PgSelected)
        {
            await JS.InvokeVoidAsync("ShowLoader");

            csIndexSearch.IndexSearchList = ApplySearchFieldMapping();
            csIndexSearch.CompId = comp.Id;
            csIndexSearch.PageSize = PgSize;
            csIndexSearch.PageSelectedNum = PgSelected;
            csIndexSearch.IsDeletedList = IsDeletedList;

            var apiClient = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            var response = await apiClient.PostAsJsonAsync($"{ClassName}/FilterSearch", csIndexSearch);

            if (response.IsSuccessStatusCode)
            {
                var contentStream = await response.Content.ReadAsStreamAsync();

                var resultType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);

                var deserialized = await JsonSerializer.DeserializeAsync(
                    contentStream,
                    resultType,
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                PagedResult = await _pagingHelper.BuildPagingModelForBlazor(
                    deserialized,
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
                await JS.InvokeVoidAsync("HideLoader");
                await JS.InvokeVoidAsync("PopUpError");
            }

            StateHasChanged();
        }
        /// <summary>
        /// Removes the entry with List.Remove, which takes out the first item equal to the captured
        /// one; the re-render comes from the EventCallback created with this component as receiver,
        /// and CT.ItCr then runs once the page has been set up.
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
        /// Opens the search pop-up through CT.CePp with the id, an animation value of 0 and a class
        /// string, wrapped in ShowLoader and HideLoader.
        /// </summary>
        private async Task DataSearchPopUp()
        {
            await JS.InvokeVoidAsync("ShowLoader");
            var a = new
            {
                id = "DataSearchPopUpDv",
                animation = 0,
                style = new { cls = "ModalCT CrBdWe Pg10 BrRs20 Wh95vw Sl:Wh70vw Mm:Wh60vw Sl:Wh40vw HtMx95vh PnRe MnLtAo MnRtAo MnTp65" }
            };
            await JS.InvokeVoidAsync("CT.CePp", a);
            await JS.InvokeVoidAsync("HideLoader");

            // Calendar and tab setup run only when the layout is set; the tab values are passed to
            // CT.TbCt as they are.
            if (this.LayoutState.Layout != null)
            {
                await this.LayoutState.Layout.InitCalendar();
                var arg = new Dictionary<string, object>
                {
                    { "Id", "TabSearch" },
                    { "Active", 0 },
                    { "NavAlign", "Top" },
                    {"NavWidthPercent",28 },
                    {"NavLinkHeightPx", 40 }
                };
                await JS.InvokeVoidAsync("CT.TbCt", arg);
            }
        }
        /// <summary>
        /// Stores the host's chosen page and size, then repeats whichever search produced the
        /// current result. For PageNumberSelected 3, PageRecordSize 50 and CurrentSearchType
        /// "FilterList" it sets PgNo 3 and PgSize 50 and calls SearchFilterWiseData(50, 3). Any
        /// other type only updates PgNo and PgSize.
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

                default:
                    break;
            }
        }

        /// <summary>
        /// Restores the defaults of page 1 and size 25 and empties every piece of search state,
        /// including the field selection, which goes back to "Select Field"; the host then reloads
        /// its unfiltered first page.
        /// </summary>
        private async Task ResetSearchFromIndex()
        {
            PgNo = 1;
            PgSize = 25;
            // The search result is dropped too, or the next render would hand it back to the host.
            PagedResult = null;
            // A new instance gives both EditForms a new model on the next render, which clears
            // their old validation state together with the entered dates.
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
        /// Called by the upload component; it reloads the host with the current PgNo and PgSize,
        /// unlike ResetSearchFromIndex, and leaves PagedResult and the search state untouched.
        /// </summary>
        private async Task OnBtnInIndexDataProxy()
        {
            if (_indexHost != null) await _indexHost.ResetAndReload(PgNo, PgSize, IsDeletedList);
        }

        /// <summary>
        /// Closes UploadCsv over ModelType for the DynamicComponent; it is worked out again on each
        /// render and is null only while ModelType is null.
        /// </summary>
        private Type UploadCsvComponentType
        {
            get
            {
                if (ModelType == null) return null;
                return typeof(UploadCsv<>).MakeGenericType(ModelType);
            }
        }
    }
}
