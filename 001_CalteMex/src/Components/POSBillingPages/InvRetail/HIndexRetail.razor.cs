/*
 * Renders an index page for the model type named in the route, with a searchable, paged list, a
 * deleted-records view, an Excel upload popup and a popup that shows one bill as it prints.
 * OnParametersSetAsync finds the model type by reflection and builds the field dropdown. The first
 * render only sets _dataLoaded, so the PIndexHostRetail child appears on the second render. Once
 * its reference is captured, OnAfterRenderAsync has it load the first page. Date-wise and
 * field-wise searches post the shared csIndexSearch object to the InvRetail endpoints and replace
 * PagedResult with a paging model. That model is tagged so PaginationPgNo can repeat the same
 * search. PgNo, PgSize and IsDeletedList are shared by the host reloads, searches, paging and
 * reset.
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
using System.Text.Json;

namespace CalteMex.Components.POSBillingPages.InvRetail
{
    [Route("/indexretail/{ClassName}/{CompId}/{AppModuleId}")]
    public class HIndexRetail : BasePage
    {
        [Parameter]
        public string? AppModuleId { get; set; }
        [Parameter]
        public string? ClassName { get; set; }

        /// <summary>
        /// Resolved from ClassName in OnParametersSetAsync. Its generic arguments shape the
        /// deserialized search results, the field lists and the upload component.
        /// </summary>
        public Type? ModelType { get; set; }
        public object? ModelInstance { get; set; }
        /// <summary>
        /// Built by the paging helper after a date or field search and passed to the host. It stays
        /// null until the first successful search.
        /// </summary>
        public object? PagedResult { get; set; }
        /// <summary>
        /// Entries for the "Select Field" dropdown, rebuilt by LoadPropertyList whenever ClassName
        /// changes. Each entry's Value is the type name that decides which inputs a search row
        /// shows.
        /// </summary>
        public List<SearchDataDropDown> PropertyList { get; set; } = new();

        /// <summary>
        /// One object serves as the model of both EditForms and as the body of both search posts.
        /// Values set by one search, such as FromDate/ToDate or IndexSearchList, stay on it for the
        /// other until ResetSearchFromIndex replaces it.
        /// </summary>
        CsIndexSearch csIndexSearch = new();

        /// <summary>
        /// Captured when the host renders, and null before that. OnAfterRenderAsync, LoadDeleted,
        /// OnBtnInIndexDataProxy and ResetSearchFromIndex all need it to reload the list.
        /// </summary>
        private PIndexHostRetail? _indexHost;
        /// <summary>
        /// False on the first render, which shows only a loading placeholder. OnAfterRenderAsync
        /// sets it, and the next render creates the host.
        /// </summary>
        private bool _dataLoaded;
        /// <summary>
        /// Sent with every search and host reload. Only LoadDeleted sets it to true, and nothing in
        /// this component sets it back.
        /// </summary>
        private bool IsDeletedList;
        /// <summary>
        /// Starts null, so the first OnParametersSetAsync always resolves the type. Later calls
        /// repeat the reflection only when the route's ClassName changes.
        /// </summary>
        private string? _previousClassName;
        /// <summary>
        /// One CsIndexSearch per field added in the field-wise tab. Name holds the display name and
        /// Type holds the field's type name, and each row binds its own criteria values.
        /// </summary>
        private List<CsIndexSearch> SearchControls = new();

        readonly BuildPagingModelForBlazorHelper _pagingHelper = new();
        public SearchDataDropDown? SelectedField { get; set; }
        public string? SelectedFieldName { get; set; }

        /// <summary>
        /// Current page and page size for host reloads. PaginationPgNo updates them, and
        /// ResetSearchFromIndex restores these starting values of 1 and 25.
        /// </summary>
        int PgNo = 1;
        int PgSize = 25;

        /// <summary>
        /// Set once the host's first data load has been started. AddSearchInput and
        /// RemoveSearchInput wait for it before re-running the calendar script.
        /// </summary>
        bool _firstRenderCompleted;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            const string toolButtonClass = "CrBdWe CrBrTe BrRs18 PgTpBm3 PgLtRt5 FtSe19 PgTpBm1 BxSwCrGy HrTmSeo94 MnRt3 ToolTipButton PnRe";
            const string fieldLabelClass = "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt";
            const string rangeBoxClass = "FxWhFl48 TxBxCnAeCr DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv";
            const string closeButtonClass = "CloseBtn FtSe25 FtWt800 CrurPr PnAe CrBdWe CrBrTe BrRs50p BxSwCrTe HrCrBdTe AnCr HrTmRe360Se1o5";

            // Each button uses seven render-tree sequence numbers, from seq to seq+6. Call sites
            // therefore step by 8 (12, 20, 28, 36) so no two positions share a number.
            void AddToolButton(int seq, string id, string tooltip, EventCallback<MouseEventArgs> onClick, string icon)
            {
                builder.OpenElement(seq, "button");
                builder.AddAttribute(seq + 1, "type", "button");
                builder.AddAttribute(seq + 2, "id", id);
                builder.AddAttribute(seq + 3, "class", toolButtonClass);
                // The tooltip text is spliced into a JSON string carried in the custom "ot"
                // attribute.
                builder.AddAttribute(seq + 4, "ot", "{\"Tt\":\"" + tooltip + "\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
                builder.AddAttribute(seq + 5, "onclick", onClick);
                builder.AddMarkupContent(seq + 6, $"<i class=\"{icon}\"></i>");
                builder.CloseElement();
            }

            // Uses sequence numbers seq to seq+15, so the two calls at 95 and 113 are 18 apart.
            // The input is readonly, so its value is meant to be set by a page script. The bound
            // onchange is one path into csIndexSearch; SearchDateWiseData also reads the value
            // back from the DOM.
            void AddRequiredDateInput(RenderTreeBuilder b, int seq, string inputId, string caption, DateTime? value, Action<DateTime?> setter)
            {
                b.OpenElement(seq, "div");
                b.AddAttribute(seq + 1, "class", "FxWhFl50 Pg5 MnTp7 DyFx FxDnCn");
                b.OpenElement(seq + 2, "div");
                b.AddAttribute(seq + 3, "class", "DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv");
                b.OpenElement(seq + 4, "input");
                b.AddAttribute(seq + 5, "class", "TxBxCnAe Br0 ReFs FtSe14");
                b.AddAttribute(seq + 6, "placeholder", caption);
                b.AddAttribute(seq + 7, "autocomplete", "off");
                b.AddAttribute(seq + 8, "id", inputId);
                b.AddAttribute(seq + 9, "readonly");
                b.AddAttribute(seq + 10, "data-val", "true");
                b.AddAttribute(seq + 11, "data-val-required", "The Date is required.");
                b.AddAttribute(seq + 12, "value", BindConverter.FormatValue(value));
                // CreateBinder parses the changed text into a DateTime? and passes it to setter.
                // SetUpdatesAttributeName tells the renderer that the browser changes "value", so
                // diffing does not reset what the user picked.
                b.AddAttribute(seq + 13, "onchange", EventCallback.Factory.CreateBinder(this, setter, value));
                b.SetUpdatesAttributeName("value");
                b.CloseElement();
                // The clear icon uses a plain HTML onclick that calls the page script Empty with
                // the input's id. It runs in the browser, not as a Blazor event.
                b.AddMarkupContent(seq + 14, $"<div class=\"PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr\" onclick=\"Empty('{inputId}')\"><i class=\"CT-DeletePageSolid\"></i></div>");
                b.AddMarkupContent(seq + 15, $"<label class=\"PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe10 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt\">{caption}<span class=\"CrRd\"> *</span></label>");
                b.CloseElement();
                b.CloseElement();
            }

            // Title and tool buttons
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
            AddToolButton(12, "DeletePBtn", "Contains the Data that you have Deleted",
                EventCallback.Factory.Create<MouseEventArgs>(this, LoadDeleted), "CT-DeletePageSolid FtWt500");
            // The report page gets the same class, company and module ids, plus the active module
            // as a query value.
            AddToolButton(20, "ReportBtn", "Report",
                EventCallback.Factory.Create<MouseEventArgs>(this, () => Nav.NavigateTo($"/tablereport/{ClassName}/{comp.Id}/{AppModuleId}?module={LayoutState.ActiveModule}")),
                "CT-ReportChart FtWt500");
            AddToolButton(28, "CreateBtn", "Add Data",
                // A new bill needs a POS, which the billing home offers.
                EventCallback.Factory.Create<MouseEventArgs>(this, () => Nav.NavigateTo($"/billinghome/{comp.Id}/{AppModuleId}?module={LayoutState.ActiveModule}")),
                "CT-AddFile");
            // Opens the search popup and sets up its calendars and tabs, as done in
            // DataSearchPopUp.
            AddToolButton(36, "SerachDataBtn", "Search Data",
                EventCallback.Factory.Create<MouseEventArgs>(this, DataSearchPopUp), "CT-SearchSolid");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Data table
            builder.OpenElement(44, "div");
            builder.AddAttribute(45, "class", "CrBdWe91 Gp5 Pg8 BrRs20 MnBm10 PgRt5");
            builder.OpenElement(46, "div");
            builder.AddAttribute(47, "class", "FxWhFl100");
            builder.AddAttribute(48, "id", "TableData");
            // Gates the host on _dataLoaded, which OnAfterRenderAsync sets after the first render.
            // This delays creating the host until the page has rendered once.
            if (_dataLoaded)
            {
                builder.OpenComponent<PIndexHostRetail>(49);
                builder.AddComponentParameter(50, "ModelType", ModelType);
                builder.AddComponentParameter(51, "ClassName", ClassName);
                builder.AddComponentParameter(52, "IsDeletedList", IsDeletedList);
                builder.AddComponentParameter(53, "PagedResult", PagedResult);
                // The host reports page changes here. PaginationPgNo uses the CurrentSearchType
                // tag to repeat the search that produced the current result.
                builder.AddComponentParameter(54, "Pagination", EventCallback.Factory.Create<CsPaging>(this, PaginationPgNo));
                builder.AddComponentParameter(55, "ResetSearchFromIndex", EventCallback.Factory.Create(this, ResetSearchFromIndex));
                builder.AddComponentParameter(56, "AppModuleId", AppModuleId);
                // The host hands over a fetched bill, which ShowBillDetail shows in the bill
                // popup.
                builder.AddComponentParameter(59, "LoadBillDetail1", EventCallback.Factory.Create<CalteMex.Models.OtherClass.billing>(this, ShowBillDetail));
                // The reference is assigned during rendering. Later lifecycle steps use it, and it
                // stays null while the placeholder is shown.
                builder.AddComponentReferenceCapture(57, reference => _indexHost = (PIndexHostRetail)reference);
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
            // Closing is done in the browser by the CT.CePpById script with this popup's id.
            builder.AddMarkupContent(63, "<div class=\"BrBm2_Cr CrBrTe90Lt DyFx FxJyCtSeBn FxAnIsCr\"><h3 class=\"FtSe25\">Search Data</h3>"
                + $"<span class=\"{closeButtonClass}\" style=\"right:10px; top:10px; height:30px;width:30px;\" onclick=\"CT.CePpById({{ id: 'DataSearchPopUpDv',}});\">&times;</span></div>");
            builder.OpenElement(64, "div");
            builder.AddAttribute(65, "class", "BrBm2_Cr CrBrTe90Lt PgTp10 PgBm20 OwAo HtMx70vh");
            builder.AddAttribute(66, "id", "SearchDataDv");
            builder.OpenElement(67, "div");
            builder.AddAttribute(68, "id", "TabSearchCr");
            // The tab links and contents all use ids that start with "TabSearch", the id
            // DataSearchPopUp passes to the tab script. The first tab is the date-wise one.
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
            builder.AddMarkupContent(79, "<h3 class=\"MnTp7 MnBm14 Br2 BrRs4 CrBrWe90Lt TtAnCr Pg5 HrCrTe\"><i class=\"CT-SearchLeftSolid\"></i> Search According to Dates</h3>");
            builder.OpenElement(80, "div");
            builder.AddAttribute(81, "class", "FxWhFl100 PlFmCt1 MnRt10 HtMn40vh");
            builder.OpenElement(82, "div");
            builder.AddAttribute(83, "class", "Wh100p Pg14");
            builder.OpenComponent<EditForm>(84);
            builder.AddComponentParameter(85, "Model", csIndexSearch);
            // The submit always asks for page 1 at the current PgSize. Later pages come through
            // PaginationPgNo with the "DateList" tag.
            builder.AddComponentParameter(86, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => SearchDateWiseData(PgSize, 1)));
            builder.AddComponentParameter(87, "id", "DateSearchID");
            // The child content is a RenderFragment<EditContext>, so the form rebuilds this markup
            // on each of its renders.
            builder.AddAttribute(88, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                // Validation comes from the annotations on CsIndexSearch. OnValidSubmit fires only
                // when they pass.
                form.OpenComponent<DataAnnotationsValidator>(89);
                form.CloseComponent();
                form.OpenComponent<ValidationSummary>(91);
                form.CloseComponent();
                form.OpenElement(93, "div");
                form.AddAttribute(94, "class", "DyFx FxWp FxDnRw Wh100p");
                AddRequiredDateInput(form, 95, "ShFromDate", "From Date", csIndexSearch.FromDate, value => csIndexSearch.FromDate = value);
                AddRequiredDateInput(form, 113, "ShToDate", "To Date", csIndexSearch.ToDate, value => csIndexSearch.ToDate = value);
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
            builder.AddMarkupContent(140, "<h3 class=\"MnTp7 MnBm14 Br2 BrRs4 CrBrWe90Lt TtAnCr Pg5 HrCrTe\"><i class=\"CT-SearchLeftSolid\"></i> Search According to Multiple Fields</h3>");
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
            // The selected PropertyName is kept in SelectedFieldName. Nothing is added until the
            // Add button runs AddSearchInput.
            builder.AddAttribute(158, "value", BindConverter.FormatValue(SelectedFieldName));
            builder.AddAttribute(159, "onchange", EventCallback.Factory.CreateBinder(this, (string? value) => SelectedFieldName = value, SelectedFieldName));
            builder.SetUpdatesAttributeName("value");
            builder.OpenElement(160, "option");
            // The placeholder option carries no field name. AddSearchInput ignores a selection
            // that is blank or matches no PropertyName.
            builder.AddAttribute(161, "value");
            builder.AddContent(162, "Select Field");
            builder.CloseElement();
            if (PropertyList != null && PropertyList.Any())
            {
                foreach (var field in PropertyList)
                {
                    builder.OpenElement(163, "option");
                    // The option value is the property name, used to look the entry up again, and
                    // the text is the display name.
                    builder.AddAttribute(164, "value", field.PropertyName);
                    builder.AddContent(165, field.DisplayName);
                    builder.CloseElement();
                }
            }
            builder.CloseElement();
            builder.OpenElement(167, "div");
            builder.AddAttribute(168, "class", "DyFx FxJyCtCr FxAnIsCr Ht100p Wh70p MnLt5");
            builder.OpenElement(169, "button");
            builder.AddAttribute(170, "class", "Bn Pg5 Br2 CrBrGn CrBdGn80Lt CrBk");
            builder.AddAttribute(171, "type", "button");
            // The Add button is type="button", so it does not submit the surrounding form.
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
            // As with the date form, submit starts at page 1. Paging later repeats this search
            // through the "FilterList" tag.
            builder.AddComponentParameter(179, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => SearchFilterWiseData(PgSize, 1)));
            builder.AddComponentParameter(180, "id", "FilterSearchID");
            builder.AddAttribute(181, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                form.OpenComponent<DataAnnotationsValidator>(182);
                form.CloseComponent();
                form.OpenComponent<ValidationSummary>(184);
                form.CloseComponent();
                // The hidden CompId input is only markup. SearchFilterWiseData sets CompId on the
                // posted object itself.
                form.OpenElement(186, "input");
                form.AddAttribute(187, "type", "hidden");
                form.AddAttribute(188, "name", "CompId");
                form.AddAttribute(189, "value", comp.Id);
                form.CloseElement();
                form.OpenElement(191, "div");
                form.AddAttribute(192, "class", "PgLtRt10 PgTpBm5 CrBrTe Br2 BrRs5");
                form.AddAttribute(193, "id", "SearchInputDiv");
                form.AddAttribute(194, "style", "overflow:auto;height:25vh;");
                // With no rows added, a prompt is shown instead of inputs. A submit then posts an
                // empty IndexSearchList.
                if (SearchControls == null || !SearchControls.Any())
                {
                    form.AddMarkupContent(195, "<h3 class=\"TtAnCr\">Please select a field from above DropDown and Click on Add Button!</h3>");
                }
                else
                {
                    // Each row's binders capture that row's object, so edits go straight into the
                    // CsIndexSearch instance stored in SearchControls.
                    foreach (var item in SearchControls)
                    {
                        form.OpenElement(196, "div");
                        form.AddAttribute(197, "class", "DyFx MnTp10 MnBm10 Pg5");
                        form.OpenElement(198, "div");
                        form.AddAttribute(199, "class", "FxGw1");
                        // The row's inputs depend on Type, copied from the dropdown entry's Value.
                        // A type other than string, int, bool or DateTime gets no inputs, only the
                        // delete icon.
                        if (item.Type == "string")
                        {
                            form.OpenElement(200, "div");
                            form.AddAttribute(201, "class", "DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv");
                            form.OpenElement(202, "input");
                            form.AddAttribute(203, "class", "TxBxCnAe FtSe12 Br0 ReFs");
                            form.AddAttribute(204, "type", "text");
                            form.AddAttribute(205, "placeholder", item.Name);
                            form.AddAttribute(206, "value", BindConverter.FormatValue(item.TextSearch));
                            form.AddAttribute(207, "onchange", EventCallback.Factory.CreateBinder(this, (string? value) => item.TextSearch = value, item.TextSearch));
                            form.SetUpdatesAttributeName("value");
                            form.CloseElement();
                            form.OpenElement(209, "label");
                            form.AddAttribute(210, "class", fieldLabelClass);
                            form.AddContent(211, item.Name);
                            form.CloseElement();
                            form.CloseElement();
                        }
                        else if (item.Type == "int")
                        {
                            form.OpenElement(212, "div");
                            form.AddAttribute(213, "class", "DyFx Gp25 FxWp");
                            form.OpenElement(214, "div");
                            form.AddAttribute(215, "class", rangeBoxClass);
                            form.OpenElement(216, "input");
                            form.AddAttribute(217, "class", "TxBxCnAe FtSe12 Br0 ReFs");
                            form.AddAttribute(218, "type", "text");
                            form.AddAttribute(219, "placeholder", "Start " + item.Name);
                            form.AddAttribute(220, "value", BindConverter.FormatValue(item.IntSearchFrom));
                            // Both ends of the "int" range bind as decimal?, so a fractional entry
                            // is kept as entered.
                            form.AddAttribute(221, "onchange", EventCallback.Factory.CreateBinder(this, (decimal? value) => item.IntSearchFrom = value, item.IntSearchFrom));
                            form.SetUpdatesAttributeName("value");
                            form.CloseElement();
                            form.OpenElement(223, "label");
                            form.AddAttribute(224, "class", fieldLabelClass);
                            form.AddContent(225, "Start ");
                            form.AddContent(226, item.Name);
                            form.CloseElement();
                            form.CloseElement();
                            form.OpenElement(228, "div");
                            form.AddAttribute(229, "class", rangeBoxClass);
                            form.OpenElement(230, "input");
                            form.AddAttribute(231, "class", "TxBxCnAe FtSe12 Br0 ReFs");
                            form.AddAttribute(232, "type", "text");
                            form.AddAttribute(233, "placeholder", "End " + item.Name);
                            form.AddAttribute(234, "value", BindConverter.FormatValue(item.IntSearchTo));
                            form.AddAttribute(235, "onchange", EventCallback.Factory.CreateBinder(this, (decimal? value) => item.IntSearchTo = value, item.IntSearchTo));
                            form.SetUpdatesAttributeName("value");
                            form.CloseElement();
                            form.OpenElement(237, "label");
                            form.AddAttribute(238, "class", fieldLabelClass);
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
                            // A null BoolSearch formats to null and the box renders unchecked.
                            // Ticking or unticking writes true or false back through the binder.
                            form.AddAttribute(247, "checked", (object?)BindConverter.FormatValue(item.BoolSearch));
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
                            // The JSON names the two inputs below by id, "IDfrom_" and "IDto_"
                            // followed by the row's Name, so the calendar script can pair them as
                            // one range.
                            form.AddAttribute(255, "ot", "{\"rangeInput\" : { \"startDateInput\": \"IDfrom_" + item.Name + "\", \"endDateInput\": \"IDto_" + item.Name
                                + "\" }, \"CsNextIcon\" : \"CT-ArrowRightCircleSolid\", \"CsPrevIcon\" : \"CT-ArrowLeftCircleSolid\", \"Width\" : { \"Mobile\": \"70vw\", \"Tablet\": \"250px\", \"Desktop\": \"300px\" }, \"FixedCalendar\" : { \"ScrollDivId\": \"RenderBody\" } } ");
                            form.OpenElement(256, "div");
                            form.AddAttribute(257, "class", rangeBoxClass);
                            form.OpenElement(258, "input");
                            form.AddAttribute(259, "id", "IDfrom_" + item.Name);
                            form.AddAttribute(260, "class", "TxBxCnAe FtSe12 BrNe ReFs StartInputCalendar PnRe");
                            form.AddAttribute(261, "type", "text");
                            form.AddAttribute(262, "autocomplete", "off");
                            // These date inputs are readonly, so a value comes only from the
                            // calendar script. ApplySearchFieldMapping sends them after a string
                            // round trip.
                            form.AddAttribute(263, "readonly", "readonly");
                            form.AddAttribute(264, "placeholder", item.Name + " From");
                            form.AddAttribute(265, "value", BindConverter.FormatValue(item.DateSearchFrom));
                            form.AddAttribute(266, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime? value) => item.DateSearchFrom = value, item.DateSearchFrom));
                            form.SetUpdatesAttributeName("value");
                            form.CloseElement();
                            form.OpenElement(268, "label");
                            form.AddAttribute(269, "class", fieldLabelClass);
                            form.AddContent(270, item.Name);
                            form.AddContent(271, " From");
                            form.CloseElement();
                            form.CloseElement();
                            form.OpenElement(273, "div");
                            form.AddAttribute(274, "class", rangeBoxClass);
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
                            form.AddAttribute(286, "class", fieldLabelClass);
                            form.AddContent(287, item.Name);
                            form.AddContent(288, " To");
                            form.CloseElement();
                            form.CloseElement();
                            form.CloseElement();
                        }
                        form.CloseElement();
                        form.OpenElement(290, "div");
                        form.AddAttribute(291, "class", "PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr");
                        // The delete icon removes this exact row object from SearchControls.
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

            // Upload popup
            builder.OpenElement(297, "div");
            builder.AddAttribute(298, "id", "ExcelUploadPopUpDv");
            builder.AddAttribute(299, "class", "ModalCT DyNe");
            builder.AddMarkupContent(300, "<div class=\"BrBm2 CrBrTe90Lt DyFx FxJyCtSeBn FxAnIsCr\"><h3 class=\"FtSe25\">Upload Excel</h3>"
                + $"<span class=\"{closeButtonClass}\" style=\"right:10px; top:10px; height:30px;width:30px;\" onclick=\"CT.CePpById({{ id: 'ExcelUploadPopUpDv',}});\">&times;</span></div>");
            builder.OpenElement(301, "div");
            builder.AddAttribute(302, "class", "BrBm2 CrBrTe90Lt PgTp10 PgBm20 OwAo HtMx70vh");
            builder.AddAttribute(303, "id", "UploadCsvView");
            builder.OpenComponent<DynamicComponent>(304);
            // The upload component is UploadCsv closed over ModelType. It gets one parameter,
            // whose name must match the component's OnBtnInIndex parameter.
            builder.AddComponentParameter(305, "Type", UploadCsvComponentType);
            builder.AddComponentParameter(306, "Parameters", new Dictionary<string, object>
            {
                ["OnBtnInIndex"] = EventCallback.Factory.Create(this, OnBtnInIndexDataProxy)
            });
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(308, "<div class=\"DyFx AnCr PgTp20 PgBm20\"><h3>Thank You!</h3></div>");
            builder.CloseElement();

            // Bill detail popup: the bill as it prints
            builder.OpenElement(309, "div");
            builder.AddAttribute(310, "id", "BillDetailPopUpDv");
            builder.AddAttribute(311, "class", "ModalCT DyNe");
            builder.AddMarkupContent(312, $"<span class=\"{closeButtonClass}\" style=\"right:10px; top:10px; height:30px;width:30px;\" onclick=\"CT.CePpById({{ id: 'BillDetailPopUpDv',}});\">&times;</span>");
            // A Remarks value of "A4Format" selects the A4 layout, and any other existing format
            // selects the thin layout. With no bill or no CsBillFormat, the popup shows only its
            // close button.
            if (_billDetail?.CsBillFormat?.Remarks == "A4Format")
            {
                builder.OpenComponent<BillingCommonPages.PBillA4Format>(313);
                builder.AddComponentParameter(314, "Model", _billDetail);
                builder.CloseComponent();
            }
            else if (_billDetail?.CsBillFormat != null)
            {
                builder.OpenComponent<BillingCommonPages.PBillThinFormat>(315);
                builder.AddComponentParameter(316, "Model", _billDetail);
                builder.CloseComponent();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// The bill shown in the detail popup. It is null until the host first passes one to
        /// ShowBillDetail.
        /// </summary>
        private CalteMex.Models.OtherClass.billing _billDetail;

        /// <summary>
        /// The list's Detail button fetched this bill; it shows in a popup as it prints.
        /// </summary>
        private async Task ShowBillDetail(CalteMex.Models.OtherClass.billing bill)
        {
            // The bill is stored and a render is requested before the popup opens, so the print
            // layout chosen in BuildRenderTree matches this bill.
            _billDetail = bill;
            StateHasChanged();
            await JS.InvokeVoidAsync("CT.CePp", new { id = "BillDetailPopUpDv", option = 0, classnames = new { classname = "ModalCT CrBdWe Pg10 BrRs20 Wh95vw Sl:Wh70vw Mm:Wh60vw HtMx95vh PnRe MnLtAo MnRtAo MnTp20" } });
        }

        /// <summary>
        /// The first call only turns on _dataLoaded and syncs the module, and returns early. The
        /// second render then creates the host, whose reference the next call sees.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                _dataLoaded = true;

                // Sync active module state
                if (!string.IsNullOrEmpty(AppModuleId))
                {
                    // The layout state receives the route's AppModuleId together with its current
                    // ActiveModule.
                    await LayoutState.SetModuleAsync(LayoutState.ActiveModule, AppModuleId);
                }

                // Needed because setting _dataLoaded inside OnAfterRenderAsync does not by itself
                // cause a new render.
                StateHasChanged();
                return;
            }

            // This block runs once, after the first later render in which the host reference
            // exists, so a search result is not reloaded over by the plain list. Data loading and
            // the script set-up for tooltips, calendars and the table therefore happen only after
            // the host is in the DOM.
            if (_dataLoaded && _indexHost is not null && !_firstRenderCompleted)
            {
                _firstRenderCompleted = true;
                // The host loads the first page with the current PgNo, PgSize and IsDeletedList.
                // The scripts after it set up calendars, tooltips and the table on the rendered
                // rows.
                await _indexHost.LoadIndexData(PgNo, PgSize, IsDeletedList);
                await JS.InvokeVoidAsync("CT.ItCr");
                await JS.InvokeVoidAsync("CT.ItTlTp");
                await JS.InvokeVoidAsync("InitTable");
            }
        }

        protected override async Task OnParametersSetAsync()
        {
            InitializeModelMetadata(ClassName);
            // Call the base method
            base.OnParametersSet();  // Important to call base method!

            // A missing or blank CompId stops the page with an exception before any type lookup or
            // data call.
            if (string.IsNullOrWhiteSpace(CompId))
                throw new InvalidOperationException("CompId is required in route.");

            // Your custom behavior
            if (_previousClassName != ClassName)
            {
                _previousClassName = ClassName;
                RefreshModelMetadata(ClassName);
                // Takes the first type, in any loaded assembly, whose simple name equals
                // ClassName. Namespaces are ignored, so among same-named types the first one
                // enumerated wins.
                ModelType = AppDomain.CurrentDomain
                            .GetAssemblies()
                            .SelectMany(a => a.GetTypes())
                            .FirstOrDefault(t => t.Name == ClassName);
                if (ModelType == null)
                    throw new Exception($"Model '{ClassName}' not found.");

                // Activator.CreateInstance needs a public parameterless constructor on the model.
                // Without one it throws instead of building the page.
                ModelInstance = Activator.CreateInstance(ModelType);

                // Rebuilds the dropdown for the new type. Rows added for an earlier class stay in
                // SearchControls.
                LoadPropertyList();
            };
        }

        /// <summary>
        /// The two dates are read straight from the DOM inputs and not taken from the binders. Text
        /// that is empty or does not parse as a DateTime becomes null before the post. On success,
        /// the result replaces PagedResult and the popup closes.
        /// </summary>
        public async Task SearchDateWiseData(int PgSize, int PgSelected)
        {
            await JS.InvokeVoidAsync("ShowLoader");
            var fromDateStr = await JS.InvokeAsync<string>("GetInputValueById", "ShFromDate");
            var toDateStr = await JS.InvokeAsync<string>("GetInputValueById", "ShToDate");

            if (DateTime.TryParse(fromDateStr, out var fromDate))
                csIndexSearch.FromDate = fromDate;
            else
                csIndexSearch.FromDate = null;

            if (DateTime.TryParse(toDateStr, out var toDateObj))
                csIndexSearch.ToDate = toDateObj;
            else
                csIndexSearch.ToDate = null;

            // Set paging properties on csIndexSearch model
            csIndexSearch.CompId = comp.Id;
            // Paging values and the deleted flag travel in the same body, so the server returns
            // only the requested page of the chosen list.
            csIndexSearch.PageSize = PgSize;
            csIndexSearch.PageSelectedNum = PgSelected;
            csIndexSearch.IsDeletedList = IsDeletedList;

            // Send csIndexSearch object as body
            var Client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            var response = await Client.PostAsJsonAsync("InvRetail/DateSearch", csIndexSearch);

            if (response.IsSuccessStatusCode)
            {
                var stream = await response.Content.ReadAsStreamAsync();

                // The body is read as GenericPagedResult of ModelType. Case-insensitive names let
                // camelCase JSON fill PascalCase properties.
                var pagedData = await JsonSerializer.DeserializeAsync(stream, typeof(GenericPagedResult<>).MakeGenericType(ModelType!)!, new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true
                });

                // The "DateList" tag is stored in the paging model and comes back as
                // CsPaging.CurrentSearchType. That is how PaginationPgNo knows to call this method
                // again.
                PagedResult = await _pagingHelper.BuildPagingModelForBlazor(
                    pagedData!,
                 (PgSize, PgSelected),
                 comp!.Id!,
                 "DateList",
                 ModelType
                 );
                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();
                // After the rows render, the tooltip and table scripts run again so they cover the
                // new rows. The search popup is then closed.
                await JS.InvokeVoidAsync("CT.ItTlTp");
                await JS.InvokeVoidAsync("InitTable");
                await JS.InvokeVoidAsync("CT.CePpById", new { id = "DataSearchPopUpDv" });
            }
            else
            {
                // On a non-success status, PagedResult keeps its previous value and the popup
                // stays open behind the error.
                await JS.InvokeVoidAsync("PopUpError");
            }
            StateHasChanged();
        }

        /// <summary>
        /// The selection is matched by PropertyName, and a blank or unknown value adds nothing.
        /// Choosing the same field twice adds two separate rows.
        /// </summary>
        private async void AddSearchInput()
        {
            if (string.IsNullOrWhiteSpace(SelectedFieldName)) return;

            var selected = PropertyList.FirstOrDefault(x => x.PropertyName == SelectedFieldName);
            if (selected == null) return;
            // The row keeps the display name for labels and ids. ApplySearchFieldMapping later
            // maps it back to a property name.
            SearchControls.Add(new CsIndexSearch
            {
                Name = selected.DisplayName,
                Type = selected.Value
            });
            if (_firstRenderCompleted)
            {
                StateHasChanged();
                // Yielding after StateHasChanged gives the renderer a chance to put the new row's
                // inputs in the DOM before CT.ItCr sets up calendars on them.
                await Task.Yield();
                await JS.InvokeVoidAsync("CT.ItCr");
            }

            return;
        }

        /// <summary>
        /// Calls GetClassMember&lt;ModelType&gt;.GetPropertyDisplayName by reflection, because
        /// ModelType is only known at run time. A result that is not a
        /// List&lt;SearchDataDropDown&gt; leaves an empty dropdown.
        /// </summary>
        private void LoadPropertyList()
        {
            if (ModelType == null) return;

            var instance = Activator.CreateInstance(ModelType);

            // Build GetClassMember<T> at runtime
            var genericHelperType = typeof(GetClassMember<>).MakeGenericType(ModelType);
            var helperInstance = Activator.CreateInstance(genericHelperType);

            // Invoke GetPropertyDisplayName via reflection
            var method = genericHelperType.GetMethod("GetPropertyDisplayName");
            var result = method!.Invoke(helperInstance, new[] { instance });
            PropertyList = result as List<SearchDataDropDown> ?? new List<SearchDataDropDown>();
        }

    /// <summary>
    /// Builds the list that is posted, as copies of SearchControls, so the rows shown on screen
    /// keep their display names. Each Name is looked up in the dictionary from GetPropertyName and
    /// kept unchanged when there is no key. A result that is not a Dictionary&lt;string, string&gt;
    /// sends no criteria at all.
    /// </summary>
    private List<CsIndexSearch> ApplySearchFieldMapping()
        {
            if (ModelType == null)
                return new List<CsIndexSearch>();

            var instance = Activator.CreateInstance(ModelType);
            var genericHelperType = typeof(GetClassMember<>).MakeGenericType(ModelType);
            var helperInstance = Activator.CreateInstance(genericHelperType);

            var method = genericHelperType.GetMethod("GetPropertyName");
            var result = method!.Invoke(helperInstance, new[] { instance });

            if (result is not Dictionary<string, string> fields)
                return new List<CsIndexSearch>();

            // Dates are not copied directly. Each one becomes a string in TempDateFrom/TempDateTo
            // and is parsed back by the loop below.
            var csList = SearchControls.Select(x => new CsIndexSearch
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

            // Post-process after LINQ to allow TryParse
            foreach (var cs in csList)
            {
                // Convert.ToString of a null DateTime? gives an empty string, so an unset date
                // skips parsing and stays null. A string that fails to parse also leaves null.
                if (!string.IsNullOrWhiteSpace(cs.TempDateFrom))
                {
                    if (DateTime.TryParse(cs.TempDateFrom, out var parsedFrom))
                        cs.DateSearchFrom = parsedFrom;
                }
                if (!string.IsNullOrWhiteSpace(cs.TempDateTo))
                {
                    if (DateTime.TryParse(cs.TempDateTo, out var parsedTo))
                        cs.DateSearchTo = parsedTo;
                }
                // The temporary strings are cleared so they are not posted next to the parsed
                // dates.
                cs.TempDateFrom = null;
                cs.TempDateTo = null;
            }

            return csList;
        }


        /// <summary>
        /// Mirrors SearchDateWiseData, but sends the mapped field rows and posts to
        /// InvRetail/FilterSearch. The paging model is tagged "FilterList" so paging repeats this
        /// search.
        /// </summary>
        public async Task SearchFilterWiseData(int PgSize, int PgSelected)
        {
            await JS.InvokeVoidAsync("ShowLoader");
            // Assign mapped search controls to csIndexSearch.IndexSearchList
            csIndexSearch.IndexSearchList = ApplySearchFieldMapping();
            csIndexSearch.CompId = comp.Id;
            csIndexSearch.PageSize = PgSize;
            csIndexSearch.PageSelectedNum = PgSelected;
            csIndexSearch.IsDeletedList = IsDeletedList;
            // Post csIndexSearch object to API
            var PostClient = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            var response = await PostClient.PostAsJsonAsync("InvRetail/FilterSearch", csIndexSearch);


            if (response.IsSuccessStatusCode)
            {
                var stream = await response.Content.ReadAsStreamAsync();
                var pagedData = await JsonSerializer.DeserializeAsync(stream, typeof(GenericPagedResult<>).MakeGenericType(ModelType!)!, new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true
                });

                // Uses the same paging helper as the date search. Only the "FilterList" tag
                // differs, and PaginationPgNo switches on it.
                PagedResult = await _pagingHelper.BuildPagingModelForBlazor(
                    pagedData!,
                 (PgSize, PgSelected),
                 comp!.Id!,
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
        /// Removes the row by reference, so only the clicked instance goes even when the same field
        /// was added twice. The calendar script runs again only after the first data load has been
        /// started.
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
        /// Opens the popup with a fixed set of classes. The loader is hidden before the calendar
        /// and tab set-up, which run only when LayoutState.Layout exists.
        /// </summary>
        private async Task DataSearchPopUp()
        {
            await JS.InvokeVoidAsync("ShowLoader");
            var listc = new
            {
                id = "DataSearchPopUpDv",
                option = 0,
                classnames = new { classname = "ModalCT CrBdWe Pg10 BrRs20 Wh95vw Sl:Wh70vw Mm:Wh60vw Sl:Wh40vw HtMx95vh PnRe MnLtAo MnRtAo MnTp65" }
            };
            await JS.InvokeVoidAsync("CT.CePp", listc);
            await JS.InvokeVoidAsync("HideLoader");
            if (LayoutState.Layout != null)
            {
                await LayoutState.Layout.InitCalendar();
                // The tab script is pointed at the "TabSearch" ids with the first tab, date-wise,
                // active. The nav sits on top with fixed width and link height.
                var listd = new Dictionary<string, object?>
                {
                    ["Id"] = "TabSearch",
                    ["Active"] = 0,
                    ["NavAlign"] = "Top",
                    ["NavWidthPercent"] = 28,
                    ["NavLinkHeightPx"] = 40
                };
                await JS.InvokeVoidAsync("CT.TbCt", listd);
            }
        }

        // Action for pagination
        private async Task PaginationPgNo(CsPaging csPaging)
        {
            // The chosen page and size are stored first, so a later host reload or reset starts
            // from them.
            PgNo = csPaging.PageNumberSelected;
            PgSize = csPaging.PageRecordSize;

            // Only the two search tags repeat a search here; any other CurrentSearchType value
            // does nothing in this method. For example, page 3 of a field search arrives as
            // ("FilterList", size 25, page 3) and calls SearchFilterWiseData(25, 3).
            switch (csPaging.CurrentSearchType)
            {
                case "DateList":
                    SearchDateWiseData(csPaging.PageRecordSize!, csPaging.PageNumberSelected!);
                    break;
                case "FilterList":
                    SearchFilterWiseData(csPaging.PageRecordSize!, csPaging.PageNumberSelected!);
                    break;
            }
        }
        /// <summary>
        /// Brings paging back to page 1 with 25 rows and drops all search criteria. Assigning a new
        /// csIndexSearch gives both EditForms a new model. IsDeletedList is kept, so a reset in the
        /// deleted view stays in that view.
        /// </summary>
        private async Task ResetSearchFromIndex()
        {
            PgNo = 1;
            PgSize = 25;

            csIndexSearch = new CsIndexSearch();
            SearchControls.Clear();
            SelectedFieldName = string.Empty; // clears dropdown

            if (_indexHost is not null)
            {
                // The host reloads the plain list with the reset paging and the current deleted
                // flag.
                await _indexHost.ResetAndReload(PgNo, PgSize, IsDeletedList);
            }
            StateHasChanged();
        }
        /// <summary>
        /// Does nothing before the host exists. Otherwise it switches to the deleted records at the
        /// current page and size.
        /// </summary>
        private async Task LoadDeleted()
        {
            if (_indexHost is null) return;
            IsDeletedList = true;
            await _indexHost.ResetAndReload(PgNo, PgSize, IsDeletedList);
        }
        /// <summary>
        /// Handler passed to the upload component. It reloads the host's list at the current page
        /// so newly uploaded rows show up.
        /// </summary>
        private async Task OnBtnInIndexDataProxy()
        {
            if (_indexHost is null) return;
            await _indexHost.ResetAndReload(PgNo, PgSize, IsDeletedList);
        }

        /// <summary>
        /// Returns UploadCsv closed over ModelType, or null while no model type has been resolved.
        /// </summary>
        private Type UploadCsvComponentType
        {
            get
            {
                if (ModelType is null) return null!;
                return typeof(UploadCsv<>).MakeGenericType(ModelType);
            }
        }
        [Inject] private SearchEventService SearchEvents { get; set; } = default!;
    }
}
