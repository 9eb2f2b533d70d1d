/*
 * Renders a generic, reflection-driven index page for any model type TModel. The top strip holds
 * the record count, CSV export buttons, active-search indicators, page buttons and a page-size
 * selector. Below it is a table whose columns are TModel's public properties not marked with
 * ListFieldIgnore or ListFieldHidden, each column with its own search box. Paging, searching and
 * resetting are not done here: they are handed to the parent through PaginationPgNo, TableSearch
 * and ResetSearch. Row and bulk actions call the API built by ApiFactory, and the mutating ones
 * invoke OnBtnInIndexData on success so the parent can reload. Bulk actions read the ticked row
 * ids from the browser through JS calls, because the row checkboxes carry no Blazor binding.
 */
using CalteMex.Components.Base;
using CalteMex.Components.GenericPages;
using CalteMex.Components.SearchData;
using CalteMex.Services;
using PelmeNia.APIDataTransfer;
using PelmeNia.ImagesMethods;
using PelmeNia.ModelValidation;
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
using System.Text.Json.Serialization;

namespace CalteMex.Components.PosSetupPages.InvoiceThermalFormat;

/// <summary>
/// TModel needs a public parameterless constructor because each table search starts from new
/// TModel() and fills only the searched properties. IsDeletedList switches between the live list
/// and the deleted list, and that choice changes which header, row and bulk buttons are rendered.
/// </summary>
public class PIndexDataThermalFormat<TModel> : BasePage
	where TModel : class,new()
{

	[Parameter] public bool IsDeletedList { get; set; }

	private string ClassName => typeof(TModel).Name;

	[Inject] private UserClippedDataService ClippedDataState { get; set; }
	[Inject] private UserCsvStateService CsvState { get; set; }

	private int pagenoselect = 1;
	private int pagesize = 25;
	[Parameter] public EventCallback OnBtnInDetail { get; set; }
	[Parameter] public EventCallback OnBtnInIndexData { get; set; }
	[Parameter] public EventCallback ResetSearch { get; set; }
	[Parameter] public EventCallback<TableSearchArgs> TableSearch { get; set; }
	[Parameter] public EventCallback<CsPaging> PaginationPgNo { get; set; }


	[Parameter]
	public GenericPagingViewModel1<TModel> Model { get; set; } = new GenericPagingViewModel1<TModel>();
	TModel DetailModel;
	public object PagedResult { get; set; }

	private Dictionary<string, string> SearchValues = new Dictionary<string, string>();
	private readonly BuildPagingModelForBlazorHelper _pagingHelper = new BuildPagingModelForBlazorHelper();

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// Builds the JSON text that page script reads from each button's "ot" attribute. The text
		// is placed verbatim between double quotes, so it must not contain a double quote or a
		// backslash. Every caller here passes a plain literal.
		static string Tooltip(string text) =>
			"{\"Tt\":\"" + text + "\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}";

		// Keeps every current Paging1 setting and changes only the page number. When the selected
		// page is 3, for example, the previous arrow calls GoToPage(2) and the next arrow calls
		// GoToPage(4).
		Task GoToPage(int pageNo) => PaginationPageNo(Model.Paging1.PaginationDvId, Model.Paging1.NetRecords, Model.Paging1.DataDvId, Model.Paging1.PageRecordSize, pageNo, Model.Paging1.CurrentSearchFormId, Model.Paging1.CurrentSearchType);

		// The class strings are shared by several builders below so that matching buttons get
		// identical markup.
		const string searchButtonClass = "BrRs21 PgTpBm3 PgLtRt5 FtSe16 FtWt400 Br2 CrBrTt CrBdTe80Lt CrBk BxSwFgCrGy MnRt5 DyIeFx WeSeNoWp HrTmSeo94";
		const string actionButtonClass = "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17";
		const string rowCheckboxClass = "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp3 Mm:PgTp4 PgLtRt2 Mm:PgLtRt5 BxSwCrGy FtSe14 Mm:FtSe17 MnRt8 MnLt5 HrTmSeo94";
		// The same sort and filter icon markup is emitted into every column header.
		const string sortFilterIcons = "<div><i class=\"sortButton CrurPr CT-FilterAlpha CrBdTe80Lt BrRs4 Pg3 FtSe15 BxSwCrGy HrTmSeo94 MnTpBm1 MnRt0 MnLt4\"></i> <i class=\"filterButton CrurPr CT-FilterDots CrBdTe80Lt BrRs4 Pg3 FtSe15 BxSwCrGy HrTmSeo94 MnTpBm1 MnRt0 MnLt4\"></i></div>";

		// Any one of the three roles enables both CSV buttons. The all-data export is also hidden
		// on the deleted list by the check further down.
		bool canExtractData = AuthContext.IsInRole("DataExtract") || AuthContext.IsInRole("Owner") || AuthContext.IsInRole("Administrator");

		// Render-tree sequence numbers are fixed literals that rise in source order. Blocks inside
		// loops reuse the same numbers on every iteration, which the diffing expects. Never
		// compute these numbers; when inserting a node, pick an unused literal between its
		// neighbours.
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "CrBdWe Wh100p BrTp3 Br1 CrBrTe PgLtRt10 PgTpBm10 BrRs10");
		builder.OpenElement(2, "div");
		builder.AddAttribute(3, "id", "CommonPg");
		builder.AddAttribute(4, "class", "MnBm3 Wh100p OwXAo Pg10 Mm:Pg0 Le:Pg0");
		builder.OpenElement(5, "div");
		builder.AddAttribute(6, "class", "DyFx Wh100p Gp5");

		// Record count
		builder.OpenElement(7, "div");
		builder.AddAttribute(8, "class", "DyIeBk");
		builder.OpenElement(9, "div");
		builder.AddAttribute(10, "class", "LtSeNe DyFx Mn0 Pg0");
		builder.OpenElement(11, "div");
		builder.AddAttribute(12, "class", "Br1 CrBrTe80Lt DyFx Pg0 BrRs5 TePgBn");
		builder.OpenElement(13, "a");
		builder.AddAttribute(14, "class", "PgTpBm3 PgLtRt5 FtSe18 FtWt400");
		builder.AddAttribute(15, "href", "#");
		builder.AddMarkupContent(16, "<i class=\"CT-DataBaseTwoLineSolid\"></i>&nbsp;");
		// NetRecords is the total record count reported by the paging model, not the number of
		// rows on this page.
		builder.AddContent(17, Model.Paging1.NetRecords);
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();

		// Download all data as CSV
		if (!IsDeletedList && canExtractData)
		{
			builder.OpenElement(18, "div");
			builder.AddAttribute(19, "class", "DyIeBk VwOyDp");
			builder.OpenElement(20, "div");
			builder.AddAttribute(21, "class", "LtSeNe DyFx Mn0 Pg0 CrurPr");
			builder.OpenElement(22, "div");
			builder.AddAttribute(23, "id", "AllDownloadExcelBtn");
			builder.AddAttribute(24, "class", "Br1 CrBrTe80Lt DyFx Pg0 BrRs5 TePgBn ToolTipButton PnRe");
			builder.AddAttribute(25, "ot", Tooltip("Download All Data in Csv"));
			// The whole-data export runs on the server side through AllDownloadCsv. The per-page
			// export further down instead reads the rendered table in the browser.
			builder.AddAttribute(26, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AllDownloadCsv));
			builder.AddMarkupContent(27, "<i class=\"CT-ExcelDownloadLine PgTpBm6 PgLtRt8 FtSe18\"></i>");
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
		}

		// Active search / list indicators
		builder.OpenElement(28, "div");
		builder.AddAttribute(29, "class", "DyIeBk");
		// On the deleted list this button goes back to the live list by loading the plain index
		// route afresh (the same route alone would keep this page and its deleted-list flag).
		if (IsDeletedList)
		{
			builder.OpenElement(30, "button");
			builder.AddAttribute(31, "type", "button");
			// The id is built from the current search type, so it changes from mode to mode.
			builder.AddAttribute(32, "id", Model.Paging1.CurrentSearchType + "-BnID");
			builder.AddAttribute(33, "class", searchButtonClass);
			builder.AddAttribute(34, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Nav.NavigateTo($"/indexthermalformat/{ClassName}/{comp.Id}?module={LayoutState.ActiveModule}", forceLoad: true)));
			builder.AddMarkupContent(35, "Deleted Data &nbsp;<i class=\"CT-CrossCircelSolid PgTp2\"></i>");
			builder.CloseElement();
		}
		// At most one of these three indicators renders, because CurrentSearchType holds a single
		// value. Each one clears the search through OnResetClicked, and that method sets
		// "AllList", a value none of them matches.
		if (Model.Paging1.CurrentSearchType == "DateList")
		{
			builder.OpenElement(36, "button");
			builder.AddAttribute(37, "type", "button");
			builder.AddAttribute(38, "id", Model.Paging1.CurrentSearchType + "-BnID");
			builder.AddAttribute(39, "class", searchButtonClass);
			builder.AddAttribute(40, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnResetClicked));
			builder.AddMarkupContent(41, "Date Search &nbsp;<i class=\"CT-CrossCircelSolid PgTp2\"></i>");
			builder.CloseElement();
		}
		if (Model.Paging1.CurrentSearchType == "TableList")
		{
			builder.OpenElement(42, "button");
			builder.AddAttribute(43, "type", "button");
			builder.AddAttribute(44, "id", Model.Paging1.CurrentSearchType + "-BnID");
			builder.AddAttribute(45, "class", searchButtonClass);
			builder.AddAttribute(46, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnResetClicked));
			builder.AddMarkupContent(47, "Table Search &nbsp;<i class=\"CT-CrossCircelSolid PgTp2\"></i>");
			builder.CloseElement();
		}
		if (Model.Paging1.CurrentSearchType == "FilterList")
		{
			builder.OpenElement(48, "button");
			builder.AddAttribute(49, "type", "button");
			builder.AddAttribute(50, "id", Model.Paging1.CurrentSearchType + "-BnID");
			builder.AddAttribute(51, "class", searchButtonClass);
			builder.AddAttribute(52, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnResetClicked));
			builder.AddMarkupContent(53, "Filter Search &nbsp;<i class=\"CT-CrossCircelSolid PgTp2\"></i>");
			builder.CloseElement();
		}
		builder.CloseElement();

		// Page buttons
		builder.OpenElement(55, "div");
		builder.AddAttribute(56, "class", "FxGw1 DyFx FxJyCtFxEd");
		builder.OpenElement(57, "div");
		builder.AddAttribute(58, "class", "DyIeBk");
		builder.OpenElement(59, "div");
		builder.AddAttribute(60, "class", "LtSeNe DyFx Mn0 Pg0");
		if (Model.Paging1.ShowPagePreviousLink)
		{
			// The target page is computed into a local at render time so the click lambda uses
			// that value later.
			int previousPage = Model.Paging1.PageNumberSelected - 1;
			builder.OpenElement(61, "div");
			builder.AddAttribute(62, "class", "Br1 CrBrTe80Lt DyFx Pg0 MnRt3 BrRs5 TePgBn");
			builder.OpenElement(63, "a");
			builder.AddAttribute(64, "class", "PgTp5 PgLtRt10 FtSe18 FtWt400");
			builder.AddAttribute(65, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => GoToPage(previousPage)));
			builder.AddMarkupContent(66, "<i class=\"CT-ArrowLeftCircleSolid\"></i>");
			builder.CloseElement();
			builder.CloseElement();
		}
		// The loop draws PageSelectButtonCount buttons starting at PageStartNumber. A start of 6
		// with a count of 5 gives the buttons 6, 7, 8, 9 and 10.
		for (int c = 0; c < Model.Paging1.PageSelectButtonCount; c++)
		{
			// pageno is declared inside the loop body so each button's lambda captures its own
			// copy. Capturing the loop variable c would give every button the value c holds after
			// the loop ends.
			int pageno = Model.Paging1.PageStartNumber + c;
			// Only the button whose number equals PageNumberSelected gets the extra active-page
			// class.
			string pageClass = pageno == Model.Paging1.PageNumberSelected
				? "Br1 CrBrTe80Lt DyFx Pg0 MnRt3 BrRs5 TePgBn TePgBnAe"
				: "Br1 CrBrTe80Lt DyFx Pg0 MnRt3 BrRs5 TePgBn";
			builder.OpenElement(67, "div");
			builder.AddAttribute(68, "class", pageClass);
			builder.OpenElement(69, "a");
			builder.AddAttribute(70, "class", "PgTpBm3 PgLtRt10 FtSe18 FtWt400");
			builder.AddAttribute(71, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => GoToPage(pageno)));
			builder.AddContent(72, pageno);
			builder.CloseElement();
			builder.CloseElement();
		}
		if (Model.Paging1.ShowPageNextLink)
		{
			int nextPage = Model.Paging1.PageNumberSelected + 1;
			builder.OpenElement(79, "div");
			builder.AddAttribute(80, "class", "Br1 CrBrTe80Lt DyFx Pg0 MnRt3 BrRs5 TePgBn");
			builder.OpenElement(81, "a");
			builder.AddAttribute(82, "class", "PgTp5 PgLtRt10 FtSe18 FtWt400");
			builder.AddAttribute(83, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => GoToPage(nextPage)));
			builder.AddMarkupContent(84, "<i class=\"CT-ArrowRightCircleSolid\"></i>");
			builder.CloseElement();
			builder.CloseElement();
		}
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();

		// Current page CSV and page size
		builder.OpenElement(86, "div");
		builder.AddAttribute(87, "class", "FxGw1 DyFx FxJyCtFxEd");
		builder.OpenElement(88, "div");
		builder.AddAttribute(89, "class", "DyIeBk MnRt3 VwOyDp");
		if (canExtractData)
		{
			builder.OpenElement(90, "div");
			builder.AddAttribute(91, "class", "LtSeNe DyFx Mn0 Pg0 CrurPr");
			builder.OpenElement(92, "div");
			builder.AddAttribute(93, "id", "DownloadExcel");
			builder.AddAttribute(94, "class", "Br1 CrBrTe80Lt DyFx Pg0 BrRs5 TePgBn ToolTipButton PnRe");
			builder.AddAttribute(95, "ot", Tooltip("Download Current Page Csv"));
			// A plain string handler that runs in the browser, not a Blazor callback. It exports
			// only the rows currently rendered in the IndexTable element, and the file name comes
			// from CurrentControllerName plus "-Data".
			builder.AddAttribute(96, "onclick", "DownloadCsv('" + Model.Paging1.CurrentControllerName + "-Data','IndexTable');");
			builder.AddMarkupContent(97, "<i class=\"CT-ExcelSolid PgTpBm6 PgLtRt8 FtSe18\"></i>");
			builder.CloseElement();
			builder.CloseElement();
		}
		builder.CloseElement();
		builder.OpenElement(99, "div");
		builder.AddAttribute(100, "class", "DyIeBk");
		builder.OpenElement(101, "div");
		builder.AddAttribute(102, "class", "TxBxCnAeCr");
		builder.OpenElement(103, "select");
		builder.AddAttribute(104, "style", "width:max-content;");
		builder.AddAttribute(105, "type", "text");
		builder.AddAttribute(106, "class", "TxBxCnAe CrBrTe80Lt PgTpBm4 PgLtRt3");
		// The select shows PageRecordSize. The binder below parses the chosen option's text back
		// into an int.
		builder.AddAttribute(107, "value", BindConverter.FormatValue(Model.Paging1.PageRecordSize));
		// A size change stores the new size and then jumps to page 1, because the old page may not
		// exist at the new size. For example, 95 records viewed on page 4 at size 25 fit on only 2
		// pages at size 50.
		builder.AddAttribute(108, "onchange", EventCallback.Factory.CreateBinder<int>(this, async newSize =>
		{
			Model.Paging1.PageRecordSize = newSize;
			await GoToPage(1);
		}, Model.Paging1.PageRecordSize));
		// Marks "value" as the attribute the binder keeps in sync, so the renderer does not
		// overwrite what the user just picked.
		builder.SetUpdatesAttributeName("value");
		// Rendering also copies the matching size into the pagesize field, and the table search
		// and form submit read that field. If PageRecordSize is not in PageSizeSelectList, no
		// option is marked selected and pagesize keeps its earlier value.
		foreach (int size in Model.Paging1.PageSizeSelectList)
		{
			builder.OpenElement(109, "option");
			if (Model.Paging1.PageRecordSize == size)
			{
				pagesize = size;
				builder.AddAttribute(110, "selected", "selected");
			}
			builder.AddAttribute(111, "value", size);
			builder.AddContent(112, size);
			builder.CloseElement();
		}
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();

		// Data table
		builder.OpenElement(117, "div");
		builder.AddAttribute(118, "class", "OwXAo OwYAo HtMx70vh");
		// The form wraps the whole table. A valid submit searches at the remembered pagesize and
		// pagenoselect. The form id TableSearchID is what the clear button passes to FormReset.
		builder.OpenComponent<EditForm>(119);
		// Data1, the row list, is the form's model. Search text is kept in SearchValues, not in
		// this model.
		builder.AddComponentParameter(120, "Model", Model.Data1);
		builder.AddComponentParameter(121, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => SearchTableWiseData(pagesize, pagenoselect, IsDeletedList)));
		builder.AddComponentParameter(122, "id", "TableSearchID");
		// The table markup is built inside the form's child content with a separate builder,
		// tableBuilder. Its sequence numbers are independent of the outer builder's.
		builder.AddAttribute(123, "ChildContent", (RenderFragment<EditContext>)(context => tableBuilder =>
		{
			tableBuilder.OpenComponent<DataAnnotationsValidator>(124);
			tableBuilder.CloseComponent();
			tableBuilder.OpenComponent<ValidationSummary>(126);
			tableBuilder.CloseComponent();

			tableBuilder.OpenElement(128, "table");
			// The id IndexTable is also referenced by the per-page CSV export and by the
			// select-all checkbox script. Keep the three in step if it changes.
			tableBuilder.AddAttribute(129, "id", "IndexTable");
			tableBuilder.AddAttribute(130, "class", "Wh100p BrCeCe Br1 CrBrGy90Lt TeSd FtSe12 Mm:FtSe16");
			tableBuilder.OpenElement(131, "thead");
			tableBuilder.AddAttribute(132, "class", "CrBk Wh100p TeLtFd PnSy PnTp0 WeSeNoWp");
			tableBuilder.AddAttribute(133, "style", "z-index:999");
			tableBuilder.OpenElement(134, "tr");
			tableBuilder.AddAttribute(135, "class", "Br1 CrBrGy80Lt VlAnTp CrBdTe90Lt");

			// Action header cell
			tableBuilder.OpenElement(136, "th");
			tableBuilder.AddAttribute(137, "class", "Br1 CrBrTe90Lt Pg5 TtAnLt");
			tableBuilder.AddAttribute(138, "style", "z-index:1000;");
			tableBuilder.AddAttribute(139, "data-label", "OuterHeading");
			tableBuilder.AddMarkupContent(140, "<span class=\"headerTitle DyNe\">\r\n                                OuterHeading\r\n                            </span>");
			tableBuilder.OpenElement(141, "div");
			tableBuilder.AddAttribute(142, "class", "Pg5 TtAnLt FtWt600 DyFx FxDnCn FxJyCtFxEd");
			tableBuilder.OpenElement(143, "div");
			tableBuilder.AddAttribute(144, "class", "DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp");
			// The select-all box is handled by StAllCheckBox in the page script over IndexTable.
			// Row selection therefore lives only in the DOM, and the bulk actions fetch it back
			// with getSelectedRows.
			tableBuilder.AddMarkupContent(145, "<span class=\"CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp3 Mm:PgTp4 PgLtRt2 Mm:PgLtRt5 BxSwCrGy FtSe14 Mm:FtSe17 HrTmSeo94 MnRt10\"><input type=\"checkbox\" id=\"SelectAllCheckbox\" onclick=\"StAllCheckBox('SelectAllCheckbox','IndexTable')\"></span>");
			// The live list offers bulk edit and a bulk delete that posts to DeleteSelectedTemp.
			// The deleted list, handled in the next block, offers DeleteSelected and
			// RevertSelected instead.
			if (!IsDeletedList)
			{
				tableBuilder.OpenElement(146, "a");
				tableBuilder.AddAttribute(147, "id", "BulkEditBtn");
				tableBuilder.AddAttribute(148, "class", actionButtonClass + " MnRt8 ToolTipButton PnRe HrTmSeo94 VwOyDp");
				tableBuilder.AddAttribute(149, "ot", Tooltip("Edit Bulk Entries"));
				tableBuilder.AddAttribute(150, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EditBulk));
				tableBuilder.AddMarkupContent(151, "<i class=\"CT-EditFileLine\"></i>");
				tableBuilder.CloseElement();

				tableBuilder.OpenElement(152, "a");
				tableBuilder.AddAttribute(153, "id", "BulkDeleteBtnTemp");
				tableBuilder.AddAttribute(154, "class", actionButtonClass + " ToolTipButton PnRe HrTmSeo94 MnRt8 ");
				tableBuilder.AddAttribute(155, "ot", Tooltip("Delete Bulk Entries"));
				// No row id is passed, so DeleteTempBulk works on the ids currently ticked in the
				// browser.
				tableBuilder.AddAttribute(156, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteTempBulk(comp.Id)));
				tableBuilder.AddMarkupContent(157, "<i class=\"CT-DeletePageSolid\"></i>");
				tableBuilder.CloseElement();
			}
			if (IsDeletedList)
			{
				tableBuilder.OpenElement(158, "a");
				tableBuilder.AddAttribute(159, "id", "BulkDeleteBtn");
				tableBuilder.AddAttribute(160, "class", actionButtonClass + " ToolTipButton PnRe HrTmSeo94 MnRt8 ");
				tableBuilder.AddAttribute(161, "ot", Tooltip("Delete Bulk Entries"));
				// Unlike the live-list delete, this path and the revert below ask for confirmation
				// before reading the selection.
				tableBuilder.AddAttribute(162, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteBulk(comp.Id)));
				tableBuilder.AddMarkupContent(163, "<i class=\"CT-DeletePageSolid\"></i>");
				tableBuilder.CloseElement();

				tableBuilder.OpenElement(164, "a");
				tableBuilder.AddAttribute(165, "id", "BulkRevertBtn");
				tableBuilder.AddAttribute(166, "class", actionButtonClass + " ToolTipButton PnRe HrTmSeo94 MnRt8 ");
				tableBuilder.AddAttribute(167, "ot", Tooltip("Revert Bulk Entries"));
				tableBuilder.AddAttribute(168, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RevertBulk(comp.Id)));
				tableBuilder.AddMarkupContent(169, "<i class=\"CT-CommentLeftSolid\"></i>");
				tableBuilder.CloseElement();
			}
			tableBuilder.OpenElement(170, "a");
			tableBuilder.AddAttribute(171, "id", "RefreshIndexBtn");
			tableBuilder.AddAttribute(172, "class", actionButtonClass + " ToolTipButton PnRe HrTmSeo94 MnRt8 ");
			tableBuilder.AddAttribute(173, "ot", Tooltip("Reset"));
			// Reloads the live-list route with forceLoad, which bypasses client-side routing. The
			// component is rebuilt, so typed search text, paging and any deleted-list mode are all
			// dropped.
			tableBuilder.AddAttribute(174, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Nav.NavigateTo($"/indexthermalformat/{ClassName}/{comp.Id}?module={LayoutState.ActiveModule}", forceLoad: true)));
			tableBuilder.AddMarkupContent(175, "<i class=\"CT-RefreshArrowLine\"></i>");
			tableBuilder.CloseElement();
			tableBuilder.CloseElement();

			tableBuilder.OpenElement(177, "div");
			tableBuilder.AddAttribute(178, "class", "DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp");
			// Raw markup with a browser-side onclick. The tooltip JSON is wrapped in single quotes
			// here because the JSON itself uses double quotes.
			tableBuilder.AddMarkupContent(179, "<a id=\"ClearDocumentBtn\" class=\"" + actionButtonClass + " ToolTipButton PnRe HrTmSeo94 MnRt12 \" ot='" + Tooltip("Clear Document") + "' onclick=\"FormReset('TableSearchID');\"><i class=\"CT-ClearDocument\"></i></a>");
			tableBuilder.OpenElement(180, "a");
			tableBuilder.AddAttribute(181, "id", "SearchRightSolidBtn");
			tableBuilder.AddAttribute(182, "class", actionButtonClass + " ToolTipButton PnRe HrTmSeo94 MnRt8");
			tableBuilder.AddAttribute(183, "ot", Tooltip("Search Entries"));
			// The search icon always starts at page 1. A form submit instead searches at the page
			// last reached through paging.
			tableBuilder.AddAttribute(184, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SearchTableWiseData(pagesize, 1, IsDeletedList)));
			tableBuilder.AddMarkupContent(185, "<i class=\"CT-SearchRightSolid\"></i>");
			tableBuilder.CloseElement();
			if (!IsDeletedList)
			{
				// The buttons that follow start with display:none and carry the ShowMoreBtnDv or
				// ShowMoreBtnOrDv classes. The Show More and Hide More links both call
				// ShowIndexMoreBtns in the page script to reveal or hide them.
				tableBuilder.AddMarkupContent(186, "<a id=\"ShowMoreBtn\" class=\"" + actionButtonClass + " ToolTipButton PnRe HrTmSeo94 MnRt8\" ot='" + Tooltip("Click to See More Options") + "' onclick=\"ShowIndexMoreBtns()\"><i class=\"CT-ArrowDownCircleSolid\"></i></a>");

				tableBuilder.OpenElement(187, "a");
				tableBuilder.AddAttribute(188, "id", "BulkActiveBtn");
				tableBuilder.AddAttribute(189, "style", "display:none;");
				tableBuilder.AddAttribute(190, "class", "ShowMoreBtnDv " + actionButtonClass + " ToolTipButton PnRe HrTmSeo94 MnRt8 ");
				tableBuilder.AddAttribute(191, "ot", Tooltip("Active Bulk Entries"));
				// Active and inactive share one handler. The ActionType string selects the
				// ActiveInactiveSelected endpoint and also travels to the server in the query
				// string.
				tableBuilder.AddAttribute(192, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => VerifyUnverifyActiveInactiveBulk(comp.Id, "active")));
				tableBuilder.AddMarkupContent(193, "<i class=\"CT-BulbOn\"></i>");
				tableBuilder.CloseElement();

				tableBuilder.OpenElement(194, "a");
				tableBuilder.AddAttribute(195, "id", "BulkInactiveBtn");
				tableBuilder.AddAttribute(196, "style", "display:none;");
				tableBuilder.AddAttribute(197, "class", "ShowMoreBtnDv " + actionButtonClass + " ToolTipButton PnRe HrTmSeo94 MnRt8");
				tableBuilder.AddAttribute(198, "ot", Tooltip("Inactive Bulk Entries"));
				tableBuilder.AddAttribute(199, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => VerifyUnverifyActiveInactiveBulk(comp.Id, "inactive")));
				tableBuilder.AddMarkupContent(200, "<i class=\"CT-BulbOff\"></i>");
				tableBuilder.CloseElement();
			}
			tableBuilder.CloseElement();

			if (!IsDeletedList)
			{
				tableBuilder.OpenElement(201, "div");
				tableBuilder.AddAttribute(202, "style", "display:none;");
				tableBuilder.AddAttribute(203, "class", "ShowMoreBtnOrDv DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp");

				tableBuilder.OpenElement(204, "a");
				tableBuilder.AddAttribute(205, "id", "BulkVerifyBtn");
				tableBuilder.AddAttribute(206, "style", "display:none;");
				tableBuilder.AddAttribute(207, "class", "ShowMoreBtnDv " + actionButtonClass + " ToolTipButton PnRe HrTmSeo94 MnRt12");
				tableBuilder.AddAttribute(208, "ot", Tooltip("Verify Bulk Entries"));
				// "verify" and "unverify" fall through to the default VerifyUnverifySelected
				// endpoint in VerifyUnverifyActiveInactiveBulk.
				tableBuilder.AddAttribute(209, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => VerifyUnverifyActiveInactiveBulk(comp.Id, "verify")));
				tableBuilder.AddMarkupContent(210, "<i class=\"CT-VerifySolid\"></i>");
				tableBuilder.CloseElement();

				tableBuilder.OpenElement(212, "a");
				tableBuilder.AddAttribute(213, "id", "BulkUnverifyBtn");
				tableBuilder.AddAttribute(214, "style", "display:none;");
				tableBuilder.AddAttribute(215, "class", "ShowMoreBtnDv " + actionButtonClass + " ToolTipButton PnRe HrTmSeo94 MnRt8");
				tableBuilder.AddAttribute(216, "ot", Tooltip("Unverify Bulk Entries"));
				tableBuilder.AddAttribute(217, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => VerifyUnverifyActiveInactiveBulk(comp.Id, "unverify")));
				tableBuilder.AddMarkupContent(218, "<i class=\"CT-VerifyNotSolid\"></i>");
				tableBuilder.CloseElement();

				tableBuilder.OpenElement(220, "a");
				tableBuilder.AddAttribute(221, "id", "BulkStartBtn");
				tableBuilder.AddAttribute(222, "style", "display:none;");
				tableBuilder.AddAttribute(223, "class", "ShowMoreBtnDv " + actionButtonClass + " ToolTipButton PnRe HrTmSeo94 MnRt8");
				tableBuilder.AddAttribute(224, "ot", Tooltip("Star Mark Bulk Entries"));
				// An empty id makes StarUnstarAction fetch the ticked rows with their names from
				// the browser instead of acting on a single row.
				tableBuilder.AddAttribute(225, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => StarUnstarAction("star", "", "", comp.Id)));
				tableBuilder.AddMarkupContent(226, "<i class=\"CT-StarSolid\"></i>");
				tableBuilder.CloseElement();

				tableBuilder.OpenElement(228, "a");
				tableBuilder.AddAttribute(229, "id", "BulkUnstartBtn");
				tableBuilder.AddAttribute(230, "style", "display:none;");
				tableBuilder.AddAttribute(231, "class", "ShowMoreBtnDv " + actionButtonClass + " ToolTipButton PnRe HrTmSeo94 MnRt8");
				tableBuilder.AddAttribute(232, "ot", Tooltip("Unstar Mark Bulk Entries"));
				tableBuilder.AddAttribute(233, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => StarUnstarAction("unstar", "", "", comp.Id)));
				tableBuilder.AddMarkupContent(234, "<i class=\"CT-UnstarSolid\"></i>");
				tableBuilder.CloseElement();
				tableBuilder.CloseElement();

				tableBuilder.AddMarkupContent(235, "<div style=\"display:none;\" class=\"ShowMoreBtnOrDv DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp\"><a id=\"HideMoreBtn\" style=\"display:none;\" class=\"ShowMoreBtnDv " + actionButtonClass + " ToolTipButton PnRe HrTmSeo94 MnRt8\" ot='" + Tooltip("Click to Hide More Options") + "' onclick=\"ShowIndexMoreBtns()\"><i class=\"CT-ArrowUpCircleSolid\"></i></a></div>");
			}
			tableBuilder.CloseElement();
			tableBuilder.CloseElement();

			// Column header cells with search inputs
			foreach (var prop in VisibleProps)
			{
				// Every visible property gets an entry before its input is bound, so the indexer
				// reads below cannot throw. Entries persist across renders, which keeps typed text
				// after re-renders and page changes.
				if (!SearchValues.ContainsKey(prop.Name))
				{
					SearchValues[prop.Name] = "";
				}

				string headerText;
				string inputId;
				string titleClass = "FxGw1 MnRt3";
				// The two deletion columns are relabelled by mode. On the deleted list DeletedOn
				// shows "Deleted_On" with input id IxDeletedOn; on the live list it shows
				// "Reverted_On" with IxRevertedOn. The label is also stored in the public
				// deleteORrevert field.
				if (prop.Name == "DeletedOn" || prop.Name == "DeletedBy")
				{
					deleteORrevert = IsDeletedList ? "Deleted" : "Reverted";
					string suffix = prop.Name == "DeletedOn" ? "On" : "By";
					headerText = deleteORrevert + "_" + suffix;
					inputId = "Ix" + deleteORrevert + suffix;
					titleClass = "FxGw1";
				}
				else
				{
					// Other columns take their header from GetDisplayName and their input id from
					// "Ix" plus the property name. This is how the inputs IxVerifiedOn and
					// IxActivatedOn come to exist for OnAfterRenderAsync.
					headerText = GetDisplayName(prop);
					inputId = "Ix" + prop.Name;
				}

				tableBuilder.OpenElement(236, "th");
				tableBuilder.AddAttribute(237, "class", "Br1 CrBrTe90Lt Pg5 TtAnLt");
				tableBuilder.AddAttribute(238, "data-label", prop.Name);
				tableBuilder.OpenElement(239, "div");
				tableBuilder.AddAttribute(240, "class", "Pg5 TtAnLt FtWt600 DyFx FxDnCn FxJyCtFxEd");
				tableBuilder.OpenElement(241, "div");
				tableBuilder.AddAttribute(242, "class", "DyFx FxJyCtSeBn Pg5 FxAnIsCr");
				tableBuilder.OpenElement(243, "div");
				tableBuilder.AddAttribute(244, "class", titleClass);
				tableBuilder.OpenElement(245, "span");
				tableBuilder.AddAttribute(246, "class", "headerTitle");
				tableBuilder.AddContent(247, headerText);
				tableBuilder.CloseElement();
				tableBuilder.CloseElement();
				tableBuilder.AddMarkupContent(249, sortFilterIcons);
				tableBuilder.CloseElement();
				tableBuilder.OpenElement(251, "input");
				tableBuilder.AddAttribute(252, "class", "inputBox TtBx");
				tableBuilder.AddAttribute(253, "type", "text");
				tableBuilder.AddAttribute(254, "placeholder", headerText);
				tableBuilder.AddAttribute(255, "id", inputId);
				tableBuilder.AddAttribute(256, "autocomplete", "off");
				tableBuilder.AddAttribute(257, "value", BindConverter.FormatValue(SearchValues[prop.Name]));
				// prop is the foreach variable, which C# scopes per iteration, so each input's
				// binder writes its own key. The value is stored on change, not on every
				// keystroke.
				tableBuilder.AddAttribute(258, "onchange", EventCallback.Factory.CreateBinder(this, (string newValue) => { SearchValues[prop.Name] = newValue; }, SearchValues[prop.Name]));
				tableBuilder.SetUpdatesAttributeName("value");
				tableBuilder.CloseElement();
				tableBuilder.CloseElement();
				tableBuilder.CloseElement();
			}
			tableBuilder.CloseElement();
			tableBuilder.CloseElement();

			// Data rows
			tableBuilder.OpenElement(306, "tbody");
			tableBuilder.AddAttribute(307, "class", "VrAnTp");
			tableBuilder.AddAttribute(308, "id", "CommonData");
			// Row fields are read by reflection on each row. A property TModel lacks yields null
			// rather than an error, so Id and Name become null and the status flags become null.
			foreach (var item in Model.Data1)
			{
				string idValue = typeof(TModel).GetProperty("Id")?.GetValue(item)?.ToString();
				string nameValue = typeof(TModel).GetProperty("Name")?.GetValue(item)?.ToString();
				// The "as bool?" cast turns a missing property, or one that is not bool, into
				// null. A null flag never equals false, so such rows never get the edit button.
				bool? verifiedStatus = typeof(TModel).GetProperty("VerifiedStatus")?.GetValue(item) as bool?;
				bool? activeStatus = typeof(TModel).GetProperty("ActiveStatus")?.GetValue(item) as bool?;
				bool? globalStatus = typeof(TModel).GetProperty("GlobalStatus")?.GetValue(item) as bool?;
				bool? selectStatus = typeof(TModel).GetProperty("SelectStatus")?.GetValue(item) as bool?;

				tableBuilder.OpenElement(309, "tr");
				tableBuilder.AddAttribute(310, "class", "Wh100p");
				tableBuilder.OpenElement(311, "td");
				tableBuilder.AddAttribute(312, "class", "Pg10 Br1 CrBrTe90Lt");
				if (IsDeletedList)
				{
					tableBuilder.OpenElement(313, "div");
					tableBuilder.AddAttribute(314, "class", "DyFx");
					tableBuilder.OpenElement(315, "span");
					tableBuilder.AddAttribute(316, "class", rowCheckboxClass);
					tableBuilder.OpenElement(317, "input");
					tableBuilder.AddAttribute(318, "type", "checkbox");
					// On the deleted list every checkbox reports ClipStatus "Selected". On the
					// live list it follows SelectStatus, as the else branch shows.
					tableBuilder.AddAttribute(319, "ClipStatus", "Selected");
					tableBuilder.AddAttribute(320, "data-id", idValue);
					tableBuilder.AddAttribute(321, "value", idValue);
					tableBuilder.AddAttribute(322, "name", nameValue);
					tableBuilder.AddAttribute(323, "class", "CTIndexCheckbox");
					tableBuilder.CloseElement();
					tableBuilder.CloseElement();

					tableBuilder.OpenElement(325, "a");
					tableBuilder.AddAttribute(326, "id", "DeleteBtn-item.Id");
					tableBuilder.AddAttribute(327, "class", actionButtonClass + " MnRt8 ToolTipButton PnRe HrTmSeo94");
					tableBuilder.AddAttribute(328, "ot", Tooltip("Delete Entry"));
					// idValue is declared inside the row loop, so each row's delete and revert
					// buttons act on that row's own id.
					tableBuilder.AddAttribute(329, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteSingle(comp.Id, idValue)));
					tableBuilder.AddMarkupContent(330, "<i class=\"CT-DeletePageSolid\"></i>");
					tableBuilder.CloseElement();

					tableBuilder.OpenElement(332, "a");
					tableBuilder.AddAttribute(333, "id", "RevertBtn-item.Id");
					tableBuilder.AddAttribute(334, "class", actionButtonClass + " MnRt8 ToolTipButton PnRe HrTmSeo94");
					tableBuilder.AddAttribute(335, "ot", Tooltip("Revert Entry"));
					tableBuilder.AddAttribute(336, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RevertSingle(comp.Id, idValue)));
					tableBuilder.AddMarkupContent(337, "<i class=\"CT-CommentLeftSolid\"></i>");
					tableBuilder.CloseElement();
					tableBuilder.CloseElement();
				}
				else
				{
					// A SelectStatus of true counts as starred. The button then offers the
					// opposite action, so a starred row sends "unstar" and any other row,
					// including one whose status is null, sends "star".
					bool isStarred = selectStatus == true;
					string starAction = isStarred ? "unstar" : "star";

					tableBuilder.OpenElement(338, "div");
					tableBuilder.AddAttribute(339, "class", "DyFx");
					tableBuilder.OpenElement(340, "span");
					tableBuilder.AddAttribute(341, "class", rowCheckboxClass);
					tableBuilder.OpenElement(342, "input");
					tableBuilder.AddAttribute(343, "type", "checkbox");
					tableBuilder.AddAttribute(344, "ClipStatus", isStarred ? "Selected" : "UnSelected");
					tableBuilder.AddAttribute(345, "data-id", idValue);
					tableBuilder.AddAttribute(346, "value", idValue);
					tableBuilder.AddAttribute(347, "name", nameValue);
					tableBuilder.AddAttribute(348, "class", "CTIndexCheckbox");
					tableBuilder.CloseElement();
					tableBuilder.CloseElement();
					tableBuilder.OpenElement(349, "a");
					// The button id changes with the star state. Row 42, for example, gets
					// StarMarkBtn-42 when unstarred and UnstarMarkBtn-42 when starred.
					tableBuilder.AddAttribute(350, "id", (isStarred ? "UnstarMarkBtn-" : "StarMarkBtn-") + idValue);
					tableBuilder.AddAttribute(351, "class", actionButtonClass + "  MnRt8 ToolTipButton PnRe HrTmSeo94");
					tableBuilder.AddAttribute(352, "ot", Tooltip(isStarred ? "Mark Unstar the Entry" : "Mark Star the Entry"));
					tableBuilder.AddAttribute(353, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => StarUnstarAction(starAction, idValue, nameValue, comp.Id)));
					tableBuilder.AddMarkupContent(354, isStarred ? "<i class=\"CT-StarSolid\"></i>" : "<i class=\"CT-UnstarSolid\"></i>");
					tableBuilder.CloseElement();

					tableBuilder.OpenElement(370, "a");
					tableBuilder.AddAttribute(371, "id", "DetailBtn-item.Id");
					tableBuilder.AddAttribute(372, "class", actionButtonClass + " MnRt8 ToolTipButton PnRe HrTmSeo94");
					tableBuilder.AddAttribute(373, "ot", Tooltip("Data Detail"));
					// LoadDetail fetches the row and opens the detail popup further down. It does
					// not navigate away from the list.
					tableBuilder.AddAttribute(374, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => LoadDetail(comp.Id, idValue)));
					tableBuilder.AddMarkupContent(375, "<i class=\"CT-DetailLine FtWt800\"></i>");
					tableBuilder.CloseElement();

					// Only unverified, inactive, non-system entries can be edited
					if (verifiedStatus == false && activeStatus == false && globalStatus == false)
					{
						// All three flags must be exactly false. A model without any one of these
						// properties shows no edit button on any row.
						tableBuilder.OpenElement(376, "a");
						tableBuilder.AddAttribute(377, "id", "EditBtn-item.Id");
						tableBuilder.AddAttribute(378, "class", actionButtonClass + "  MnRt8 ToolTipButton PnRe HrTmSeo94");
						tableBuilder.AddAttribute(379, "ot", Tooltip("Edit Data"));
						// The edit route keeps the class name, comp.Id, the row id and the active
						// module. It is a normal client-side navigation without a forced reload.
						tableBuilder.AddAttribute(380, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Nav.NavigateTo($"/editthermalformat/{ClassName}/{comp.Id}/{idValue}?module={LayoutState.ActiveModule}")));
						tableBuilder.AddMarkupContent(381, "<i class=\"CT-EditFileLine FtWt800\"></i>");
						tableBuilder.CloseElement();
					}
					tableBuilder.CloseElement();
				}
				tableBuilder.CloseElement();

				// Cells iterate the same VisibleProps query as the headers, so the columns line up
				// as long as both enumerations return the same order.
				foreach (var prop in VisibleProps)
				{
					object cellValue = prop.GetValue(item);
					var dateFormat = prop.GetCustomAttributes(typeof(ListFieldDateFormatAttribute), false).FirstOrDefault() as ListFieldDateFormatAttribute;
					// Only DateTime values on properties carrying ListFieldDateFormat are
					// formatted with that attribute's Format. A boxed DateTime? that has a value
					// also matches; a null value renders an empty cell.
					if (dateFormat != null && cellValue is DateTime dateValue)
					{
						cellValue = dateValue.ToString(dateFormat.Format);
					}
					tableBuilder.OpenElement(382, "td");
					tableBuilder.AddAttribute(383, "class", "Pg10 Br1 CrBrTe90Lt");
					// Other values render through AddContent, which writes their text form.
					tableBuilder.AddContent(384, cellValue);
					tableBuilder.CloseElement();
				}
				tableBuilder.CloseElement();
			}
			tableBuilder.CloseElement();
			tableBuilder.CloseElement();
		}));
		builder.CloseComponent();
		builder.CloseElement();
		builder.CloseElement();

		// Detail popup
		builder.OpenElement(386, "div");
		builder.AddAttribute(387, "id", "DetailPopUp2");
		builder.AddAttribute(388, "class", "ModalCT DyNe");
		builder.AddAttribute(389, "style", "z-index:2000000000;");
		// The close button calls CT.CePpById with the popup id in the browser. Keep "DetailPopUp2"
		// identical here and in ShowDetailPopup.
		builder.AddMarkupContent(390, "<span class=\"CloseBtn FtSe25 FtWt800 CrurPr PnAe CrBdWe CrBrBk BrRs50p BxSwCrGy HrCrBdTe AnCr HrTmRe360Se1o5\" style=\"right:10px; top:10px; height:30px;width:30px;\" onclick=\"CT.CePpById({ id: 'DetailPopUp2',});\"> &times;</span>");
		builder.OpenElement(391, "div");
		builder.AddAttribute(392, "class", "PgTp15 PgBm20");
		builder.AddAttribute(393, "id", "DetailShowDv");
		// DetailModel stays null until LoadDetail succeeds, so the popup shows the loading text
		// until then. The parent's OnBtnInDetail is passed straight through to GenericDetail.
		if (DetailModel != null)
		{
			builder.OpenComponent<GenericDetail<TModel>>(394);
			builder.AddComponentParameter(395, "DetailModel", DetailModel);
			builder.AddComponentParameter(396, "OnBtnInDetail", EventCallback.Factory.Create(this, OnBtnInDetail));
			builder.CloseComponent();
		}
		else
		{
			builder.AddMarkupContent(397, "<h3>Loading...</h3>");
		}
		builder.CloseElement();
		builder.AddMarkupContent(398, "<div class=\"DyFx FxJyCtFxEd PgTp20 PgBm20\"></div>");
		builder.CloseElement();
	}

	private async Task OnResetClicked()
	{
		// Notify parent if needed
		if (Model?.Paging1 != null)
		{
			// Setting "AllList" locally removes the search indicator buttons on the next render,
			// even when no parent handler is attached.
			Model.Paging1.CurrentSearchType = "AllList";
		}
		if (ResetSearch.HasDelegate)
		{
			// The parent is notified only when a ResetSearch handler is bound; reloading the
			// unfiltered data is its job.
			await ResetSearch.InvokeAsync();
		}
	}

	private async Task PaginationPageNo(string PaginationDvId, int NetRecord, string DataDvId, int PageSize, int PageNoSelected, string CurrentSearchFormId, string CurrentSearchType)
	{
		// The loader is shown here but not hidden in this method.
		await JS.InvokeVoidAsync("ShowLoader");

		// Remembering the size and page lets a later form submit search at the same page the user
		// is on.
		pagesize = PageSize; pagenoselect = PageNoSelected;
		Console.WriteLine("SearchType=" + CurrentSearchType);

		// Only the size, page number and search type reach the parent. The parent re-runs
		// whichever search type is active at the requested page.
		CsPaging pageclick = new CsPaging
		{
			PageRecordSize = PageSize,
			PageNumberSelected = PageNoSelected,
			CurrentSearchType = CurrentSearchType

		};

		await PaginationPgNo.InvokeAsync(pageclick);
	}

	protected override async Task OnAfterRenderAsync(bool firstRender)
	{
		// The setup runs once, after the first render, when the inputs IxVerifiedOn and
		// IxActivatedOn already exist in the DOM. They exist only if TModel has visible VerifiedOn
		// and ActivatedOn properties. Later renders skip it.
		if (!firstRender)
		{
			return;
		}

		// Anonymous objects are serialized to JSON for the page script, so their member names are
		// the keys that script receives. Renaming a member changes what CT.CeCr gets.
		await JS.InvokeVoidAsync("CT.CeCr", new
		{
			Id = "IxVerifiedOn",
			FtIcNm = "CT-ArrowRightCircleSolid",
			SlIcNm = "CT-ArrowLeftCircleSolid",
			CHiSePx = new
			{
				Ht = "70vw",
				SlMxWh = "250px",
				MdMxWh = "300px",
			},
			CDySe = new
			{
				PrFr = 365,
				SnFr = 1,
			},
			ClassName = "FxCr FtSe10 CrBe",
			Position = new
			{
				Rel = "RenderBody",

			}
		});

		await JS.InvokeVoidAsync("CT.CeCr", new
		{
			Id = "IxActivatedOn",
			FtIcNm = "CT-ArrowRightCircleSolid",
			SlIcNm = "CT-ArrowLeftCircleSolid",
			CHiSePx = new
			{
				Ht = "70vw",
				SlMxWh = "250px",
				MdMxWh = "300px",
			},
			CDySe = new
			{
				PrFr = 365,
				SnFr = 1,
			},
			ClassName = "FxCr FtSe10 CrBe",
			Position = new
			{
				Rel = "RenderBody",

			}
		});
	}


	public string deleteORrevert;
	private async Task ShowDetailPopup()
	{
		// Options for opening the detail popup. Id must match the popup element rendered in
		// BuildRenderTree.
		var obj = new
		{
			Id = "DetailPopUp2" ,	PrFr = 0,
			ClassName = new
			{
				Rel = "ModalCT CrBdWe Pg10 BrRs20 Wh95vw Sl:Wh70vw Mm:Wh60vw Ht95vh PnRe BxSwCrGy Br1 CrBrTe PnRe MnLtAo MnRtAo MnTp20"
			},
		};

		// The popup opens first, and only then is the loader that LoadDetail showed hidden.
		await JS.InvokeVoidAsync("CT.CePp", obj);
		await JS.InvokeVoidAsync("HideLoader");
	}
	private async Task LoadDetail(string compId, string Id)
	{
		try
		{
			// The loader stays visible through the request. On success it is hidden by
			// ShowDetailPopup.
			await JS.InvokeVoidAsync("ShowLoader");

			// API Client create करें
			var httpClient = await ApiFactory.CreateClient(GetApiName(ClassName));

			// HTTP GET request, streaming mode में
			var response = await httpClient.GetAsync($"{ClassName}/Details/{Id}/{compId}",
				HttpCompletionOption.ResponseHeadersRead);

			// Response Stream को pick करें
			var stream = await response.Content.ReadAsStreamAsync();

			// On success the body is read directly as TModel, with case-insensitive property
			// matching.
			if (response.IsSuccessStatusCode)
			{
				// Direct stream से deserialize करें

				TModel? mymodel = await JsonSerializer.DeserializeAsync<TModel>(
					stream,
					new System.Text.Json.JsonSerializerOptions
					{
						DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
						PropertyNameCaseInsensitive = true
					});
				// ✅ set करो
				DetailModel = mymodel;
				// ✅ तुरंत StateHasChanged
				await InvokeAsync(StateHasChanged);
				// StateHasChanged has just queued a render. The short delay lets that render put
				// GenericDetail into the popup before the popup opens.
				await Task.Delay(50);
				await ShowDetailPopup();
				StateHasChanged();
				return;
			}

			// On failure the same stream is read as a Response, and its Message selects the error
			// text shown below.
			Response? responsemsg = await JsonSerializer.DeserializeAsync<Response>(
				  stream,
				  new System.Text.Json.JsonSerializerOptions
				  {
					  DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
					  PropertyNameCaseInsensitive = true
				  });
			// Unknown messages show a generic error, and the loader is hidden on these paths.
			await JS.InvokeVoidAsync("HideLoader");
			// The message keys "GlobalItem" and "NotFound" must match the server's exact text.
			if (responsemsg?.Message == "GlobalItem")
			{
				await JS.InvokeVoidAsync("ErrorMessage", "Sytem Entry, Can't be Changed !");
			}
			else if (responsemsg?.Message == "NotFound")
			{
				await JS.InvokeVoidAsync("ErrorMessage", "Entry Could not be Found !");
			}
			else
			{
				await JS.InvokeVoidAsync("PopUpError");
			}
		}
		catch (Exception ex)
		{
			// Any exception, including a body that is not valid JSON, ends in the generic error
			// popup.
			await JS.InvokeVoidAsync("PopUpError");
		}
	}
	private async Task SearchTableWiseData(int PageRecordSize, int PageNumberSelected, bool IsDeletedList)
	{
		// The loader is not hidden in this method. The parent that handles TableSearch takes over
		// from here.
		await JS.InvokeVoidAsync("ShowLoader");
		// 1. Model Instantiate करो
		TModel searchModel = new TModel();

		// 2. SearchValues से values model में डालो
		foreach (var prop in typeof(TModel).GetProperties())
		{
			// Only properties that have a SearchValues entry are filled, which means the visible
			// columns after one render. Ignored or hidden properties keep the values new TModel()
			// gave them.
			if (SearchValues.ContainsKey(prop.Name))
			{
				var stringValue = SearchValues[prop.Name];

				// ✅ Skip if stringValue is empty (avoid breaking nullable types)
				if (string.IsNullOrWhiteSpace(stringValue))
				{
					// ✅ Agar nullable property hai to null assign karo
					if (Nullable.GetUnderlyingType(prop.PropertyType) != null)
						prop.SetValue(searchModel, null);

					// A blank box leaves a non-nullable property at its default, such as 0, false
					// or null, and sets a nullable one to null.
					continue;
				}

				// Conversion targets the underlying type, so int? is handled like int.
				object? convertedValue = null;
				Type? targetType = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;

				try
				{
					// Input that cannot be parsed falls back instead of failing. "12a" in an int
					// column becomes 0, a bad decimal becomes 0, a bad date becomes
					// DateTime.MinValue, and a bool accepts "1", "0", "true" or "false", with
					// anything else becoming false.
					if (targetType == typeof(string))
						convertedValue = stringValue;
					else if (targetType == typeof(int))
						convertedValue = int.TryParse(stringValue, out int intVal) ? intVal : 0;
					else if (targetType == typeof(decimal))
						convertedValue = decimal.TryParse(stringValue, out decimal decVal) ? decVal : 0;
					else if (targetType == typeof(DateTime))
						convertedValue = DateTime.TryParse(stringValue, out DateTime dateVal) ? dateVal : DateTime.MinValue;
					else if (targetType == typeof(bool))
					{
						if (stringValue == "1")
							convertedValue = true;
						else if (stringValue == "0")
							convertedValue = false;
						else
							convertedValue = bool.TryParse(stringValue, out bool boolVal) ? boolVal : false;
					}
					else
						convertedValue = stringValue; // fallback

					// Any other property type receives the raw string. If the type cannot hold a
					// string, such as long, SetValue throws; the catch below reports it and the
					// loop moves on, leaving that property at its default.
					prop.SetValue(searchModel, convertedValue);
				}
				catch (Exception ex)
				{
					await JS.InvokeVoidAsync("ErrorMessage", $"Type conversion failed for {prop.Name}: {ex.Message}");
				}
			}

		}

		// CompId is filled from comp.Id whenever TModel has such a property, so every search
		// carries it without a column for it.
		var compIdProp = typeof(TModel).GetProperty("CompId");
		if (compIdProp != null)
		{
			compIdProp.SetValue(searchModel, comp.Id);
		}

		// The parent receives the filled model plus paging and list mode, and runs the actual
		// query.
		await TableSearch.InvokeAsync(new TableSearchArgs
		{
			Model = searchModel,
			PageNumberSelected = PageNumberSelected,
			PageRecordSize = PageRecordSize,
			IsDeletedList = IsDeletedList,
		});
	}

	private PropertyInfo[] VisibleProps =>
	typeof(TModel).GetProperties()
	.Where(p => p.GetCustomAttribute<ListFieldIgnoreAttribute>() == null &&
				p.GetCustomAttribute<ListFieldHiddenAttribute>() == null)
	.ToArray();


	private void SelectAllRows(ChangeEventArgs e)
	{
		bool isChecked = (bool)e.Value;

		foreach (var item in Model.Data1)
		{
			// reflection se IsSelected ko set karo
			var prop = typeof(TModel).GetProperty("IsSelected");
			if (prop != null && prop.CanWrite)
			{
				prop.SetValue(item, isChecked);
			}
		}
	}
	private async Task EditBulk()
	{
		// Ids come from the ticked checkboxes in the browser. With none ticked the method returns
		// silently.
		var selectedIds = await JS.InvokeAsync<List<string>>("getSelectedRows");

		if (selectedIds == null || selectedIds.Count == 0) return;

		// The ids are sent as one comma-separated query value; ["7","9"] becomes ids=7,9.
		string ids = string.Join(",", selectedIds);
		Nav.NavigateTo($"/editbulk/{ClassName}/{comp.Id}?ids={ids}");
	}
	private async Task StarUnstarAction(string type, string idValue, string name, string compId)
	{
		// Maps each row id to its row name. The star request sends both, the unstar request only
		// the ids.
		var ids = new Dictionary<string, string>();

		// ✅ Single row if an id is given, otherwise all selected rows
		if (!string.IsNullOrWhiteSpace(idValue))
		{
			// A single row is starred or unstarred from its own button, with a null name turned
			// into an empty string.
			ids.Add(idValue, name ?? string.Empty);
		}
		else
		{
			// Bulk mode asks the browser for the ticked rows with their names. An empty selection
			// shows an error popup, unlike the silent return in the other bulk actions.
			var selected = await JS.InvokeAsync<Dictionary<string, string>>("getStarUnstarSelectedRows");
			if (selected == null || selected.Count == 0)
			{
				await JS.InvokeVoidAsync("PopUpError");
				return;
			}
			Console.WriteLine(selected.Count);
			ids = selected;
		}

		var url = "No";
		StarUnstar selectedIdList = new StarUnstar();
		selectedIdList.CreatedBy = UserId;
		// Only "star" sends the id-to-name map, the site base address without a trailing slash and
		// ClassName. Any other type value unstars and sends the id list alone. CreatedBy is set in
		// both cases.
		if (type == "star")
		{
			selectedIdList.Id = ids;
			selectedIdList.Host = Nav.BaseUri.TrimEnd('/');
			selectedIdList.ControllerName = ClassName;
			url = "UserClip/MarkStar";
		}
		else
		{
			selectedIdList.UnStarId = ids.Keys.ToList();
			url = "UserClip/UnMarkStar";
		}

		// The UserClip routes are posted to the API client chosen for ClassName.
		var APIclient = await ApiFactory.CreateClient(GetApiName(ClassName)); // जो API पर भेजना है
		var response = await APIclient.PostAsJsonAsync(url, selectedIdList);

		if (response.IsSuccessStatusCode)
		{
			// After success the parent reloads the list, then the user's clipped-data state is
			// reloaded for AuthContext.UserId.
			await OnBtnInIndexData.InvokeAsync();
			await JS.InvokeVoidAsync("PopUpSuccess");
			await ClippedDataState.LoadAsync(AuthContext.UserId);
		}
		else
		{
			await JS.InvokeVoidAsync("PopUpError");
		}
	}
	private async Task VerifyUnverifyActiveInactiveBulk(string compId, string ActionType)
	{
		// The selection comes from the browser as in the other bulk actions, and nothing happens
		// when it is empty.
		var selectedIds = await JS.InvokeAsync<List<string>>("getSelectedRows");

		if (selectedIds == null || selectedIds.Count == 0) return;

		string ids = string.Join(",", selectedIds);
		List<string> selectedIdList = ids.Split(',').ToList();
		// The endpoint is chosen by ActionType. "active" or "inactive" goes to
		// ActiveInactiveSelected, "deletetemp" to DeleteSelectedTemp, and anything else, such as
		// "verify" or "unverify", to VerifyUnverifySelected.
		var actionname = "VerifyUnverifySelected";
		if (ActionType == "active" || ActionType == "inactive")
			actionname = "ActiveInactiveSelected";
		if (ActionType == "deletetemp")
			actionname = "DeleteSelectedTemp";
		// ActionType is sent along in the query so the server knows the direction of the change.
		// The id list goes as the JSON body.
		var response = await (await ApiFactory.CreateClient(GetApiName(ClassName)))
	   .PostAsJsonAsync($"{ClassName}/{actionname}?compId={compId}&ActionType={ActionType}", selectedIdList);
		// Failures here show the generic error without reading the response body.
		if (response.IsSuccessStatusCode)
		{
			await OnBtnInIndexData.InvokeAsync();
			await JS.InvokeVoidAsync("PopUpSuccess");
		}
		else
		{
			await JS.InvokeVoidAsync("PopUpError");
		}
	}
	private async Task DeleteTempBulk(string compId)
	{
		// The live-list delete runs without a confirmation dialog, unlike DeleteBulk and
		// DeleteSingle.
		var selectedIds = await JS.InvokeAsync<List<string>>("getSelectedRows");

		if (selectedIds == null || selectedIds.Count == 0) return;

		string ids = string.Join(",", selectedIds);
		List<string> selectedIdList = ids.Split(',').ToList();
		var response = await (await ApiFactory.CreateClient(GetApiName(ClassName)))
		   .PostAsJsonAsync($"{ClassName}/DeleteSelectedTemp?compId={compId}", selectedIdList);

		// The body stream is read before the status check so the failure branch can still parse
		// it.
		var stream = await response.Content.ReadAsStreamAsync();
		if (response.IsSuccessStatusCode)
		{
			await OnBtnInIndexData.InvokeAsync();
			await JS.InvokeVoidAsync("PopUpSuccess");
		}
		else
		{
			// ReadFailureAsync reads that body, and its Message picks the error shown.
			// "DeleteStop", "VerifedItem" and "NotFound" must match the server's exact text.
			var responsemsg = await ReadFailureAsync(stream);
			// Error हुआ तो error डालो

			if (responsemsg?.Message == "DeleteStop")
			{
				await JS.InvokeVoidAsync("ErrorMessage", "Entry, Can't be Del !");
			}
			else if (responsemsg?.Message == "VerifedItem")
			{
				await JS.InvokeVoidAsync("ErrorMessage", "Entry, Can't be Del ! One of the Reason:- Entry is Active or Verified or System Entry!");
			}
			else if (responsemsg?.Message == "NotFound")
			{
				await JS.InvokeVoidAsync("ErrorMessage", "Entry Could not be Found !");
			}
			else
			{
				await JS.InvokeVoidAsync("PopUpError");
			}
		}
	}
	public async Task AllDownloadCsv()
	{
		// The notice appears before the request is sent, so it also shows when the export later
		// fails.
		await JS.InvokeVoidAsync("SuccessMessage", "CSV download started. Click the icon next to the Company Name to re-download within 24 hours.");
		CountryTime countrytime = new CountryTime();
		// The creation time comes from CountryTime for Country and becomes part of the file name,
		// in day,month-abbreviation,year_hour-minute-second form. Commas and hyphens keep colons
		// and slashes out of the name.
		var CsvCreateDT = Convert.ToDateTime(countrytime.GetTime(Country)).ToString("dd,MMM,yyyy_HH-mm-ss");
		// This request uses the Index route with comp.Id and the fixed values shown. Its result is
		// the full data set exported, not the current page.
		var response = await (await ApiFactory.CreateClient(GetApiName(ClassName)))
		.GetAsync($"{ClassName}/Index/{comp.Id}/0/0/false");

		if (!response.IsSuccessStatusCode)
		{
			await JS.InvokeVoidAsync("PopUpError");
			return;
		}

		var stream = await response.Content.ReadAsStreamAsync();

		// The paged result type is built at runtime from ModelType, because JsonSerializer needs a
		// concrete type to read into.
		var pagedType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);
		var paged = await JsonSerializer.DeserializeAsync(stream, pagedType, new System.Text.Json.JsonSerializerOptions
		{
			PropertyNameCaseInsensitive = true
		});

		// ListDataResult is read by reflection and passed as dynamic, so the upload call binds to
		// it at runtime.
		dynamic listData = pagedType.GetProperty("ListDataResult")!.GetValue(paged);

		// File name तय करो
		var fileName = ClassName + "_" + CsvCreateDT + "_" + UserName + Guid.NewGuid().ToString().Substring(0, 5) + ".csv";

		// Upload करो authorized path पर
		JaltaLia jaltalia = new JaltaLia(ApiFactory);

		var localPath = "";
		// The upload returns a status string, and only "Done" counts as success.
		Task<string> TUploadAuthImages = jaltalia.GenericUploadAuthFiles(listData, fileName, UserId);

		// WhenAll on the single task just waits for it, so reading Result afterwards does not
		// block.
		await Task.WhenAll(TUploadAuthImages);
		if (TUploadAuthImages.Result == "Done")
		{
			// JS call for download
			localPath = APIImageNFilePath.ImagePath() + "/Images/CsvFiles/" + fileName;

			// The browser downloads the file from APIImageNFilePath.ImagePath(), the CsvFiles
			// folder and the same fileName that was passed to the upload.
			await JS.InvokeVoidAsync("downloadFileFromUrl", localPath);
			// 🔄 Notify layout counter that a cached export file was created
			CsvState.Increment();
		}
		else
		{
			// Any upload result other than "Done" shows this error and skips the counter update.
			await JS.InvokeVoidAsync("ErrorMessage", "Error on Downloading Csv File!");
		}
	}
	private async Task DeleteBulk(string compId)
	{
		// Confirmation comes before the selection is read, so confirming with nothing ticked does
		// nothing.
		bool confirm = await JS.InvokeAsync<bool>("ShowConfirmationPopUp","Are you sure?", "To delete the selected entries!");
		if (!confirm) return;
		var selectedIds = await JS.InvokeAsync<List<string>>("getSelectedRows");

		if (selectedIds == null || selectedIds.Count == 0) return;

		string ids = string.Join(",", selectedIds);
		List<string> selectedIdList = ids.Split(',').ToList();
		// The permanent delete posts the id list as JSON to DeleteSelected, with compId in the
		// query.
		var response = await (await ApiFactory.CreateClient(GetApiName(ClassName)))
		   .PostAsJsonAsync($"{ClassName}/DeleteSelected?compId={compId}", selectedIdList);

		// The body is read before the status check so the failure branch can parse the server's
		// message.
		var stream = await response.Content.ReadAsStreamAsync();
		if (response.IsSuccessStatusCode)
		{
			await OnBtnInIndexData.InvokeAsync();
			await JS.InvokeVoidAsync("PopUpSuccess");
		}
		else
		{
			// The same three messages as the live-list delete are mapped here; anything else gets
			// the generic error.
			var responsemsg = await ReadFailureAsync(stream);
			// Error हुआ तो error डालो

			if (responsemsg?.Message == "DeleteStop")
			{
				await JS.InvokeVoidAsync("ErrorMessage", "Entry, Can't be Del !");
			}
			else if (responsemsg?.Message == "VerifedItem")
			{
				await JS.InvokeVoidAsync("ErrorMessage", "Entry, Can't be Del ! One of the Reason:- Entry is Active or Verified or System Entry!");
			}
			else if (responsemsg?.Message == "NotFound")
			{
				await JS.InvokeVoidAsync("ErrorMessage", "Entry Could not be Found !");
			}
			else
			{
				await JS.InvokeVoidAsync("PopUpError");
			}
		}
	}
	private async Task RevertBulk(string compId)
	{
		// Reverting asks for confirmation before reading the selection, just like the permanent
		// delete.
		bool confirm = await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To Revert the selected entries!");
		if (!confirm) return;
		var selectedIds = await JS.InvokeAsync<List<string>>("getSelectedRows");

		if (selectedIds == null || selectedIds.Count == 0) return;

		string ids = string.Join(",", selectedIds);
		List<string> selectedIdList = ids.Split(',').ToList();
		// The reverted ids are posted to RevertSelected with compId in the query.
		var response = await (await ApiFactory.CreateClient(GetApiName(ClassName)))
		   .PostAsJsonAsync($"{ClassName}/RevertSelected?compId={compId}", selectedIdList);

		var stream = await response.Content.ReadAsStreamAsync();
		if (response.IsSuccessStatusCode)
		{
			await OnBtnInIndexData.InvokeAsync();
			await JS.InvokeVoidAsync("PopUpSuccess");
		}
		else
		{
			// Only "NotFound" has its own text on revert; every other failure shows the generic
			// error.
			var responsemsg = await ReadFailureAsync(stream);
			// Error हुआ तो error डालो
			if (responsemsg?.Message == "NotFound")
			{
				await JS.InvokeVoidAsync("ErrorMessage", "Entry Could not be Found !");
			}
			else
			{
				await JS.InvokeVoidAsync("PopUpError");
			}
		}
	}
	private async Task DeleteSingle(string compId, string Id)
	{
		try
		{
			// Single-row delete confirms first, then calls a GET endpoint with the row id and
			// comp.Id in the path.
			bool confirm = await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To Delete This Entry!");
			if (!confirm) return;
			var response = await (await ApiFactory.CreateClient(GetApiName(ClassName)))
				.GetAsync($"{ClassName}/DeleteSingle/{Id}/{compId}");

			var stream = await response.Content.ReadAsStreamAsync();

			// Success reloads the list through the parent and returns early, so the error handling
			// below runs only on failure.
			if (response.IsSuccessStatusCode)
			{
				await OnBtnInIndexData.InvokeAsync();
				await JS.InvokeVoidAsync("PopUpSuccess");
				return;
			}
			// Failure bodies are read as Response. Each matched message returns early, and
			// anything unmatched falls through to the generic popup.
			Response? responsemsg = await JsonSerializer.DeserializeAsync<Response>(
				  stream,
				  new System.Text.Json.JsonSerializerOptions
				  {
					  DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
					  PropertyNameCaseInsensitive = true
				  });
			if (responsemsg?.Message == "VerifedItem")
			{
				await JS.InvokeVoidAsync("ErrorMessage", "This Entry is Verified or Activated!");
				return;
			}
			if (responsemsg?.Message == "NotFound")
			{
				await JS.InvokeVoidAsync("ErrorMessage", "This Entry Can't be Founded!");
				return;
			}
			// "DeleteStop" and "GlobalItem" lead to the same system-entry message.
			if (responsemsg?.Message == "DeleteStop" || responsemsg?.Message == "GlobalItem")
			{
				await JS.InvokeVoidAsync("ErrorMessage", "Sytem Entry, Can't be Del !");
				return;
			}

			await JS.InvokeVoidAsync("PopUpError");
		}
		catch (Exception ex)
		{
			// Any exception, including a failure body that is not valid JSON, ends in the generic
			// error popup.
			await JS.InvokeVoidAsync("PopUpError");
		}
	}
	private async Task RevertSingle(string compId, string Id)
	{
		try
		{
			// Single-row revert confirms first, then calls a GET endpoint with the row id and
			// comp.Id in the path.
			bool confirm = await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To Revert This Entry!");
			if (!confirm) return;
			var response = await (await ApiFactory.CreateClient(GetApiName(ClassName)))
				.GetAsync($"{ClassName}/RevertSingle/{Id}/{compId}");

			var stream = await response.Content.ReadAsStreamAsync();

			// Success reloads the list through the parent and returns before the failure handling.
			if (response.IsSuccessStatusCode)
			{
				await OnBtnInIndexData.InvokeAsync();
				await JS.InvokeVoidAsync("PopUpSuccess");
				return;
			}
			Response? responsemsg = await JsonSerializer.DeserializeAsync<Response>(
				  stream,
				  new System.Text.Json.JsonSerializerOptions
				  {
					  DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
					  PropertyNameCaseInsensitive = true
				  });
			// Only "NotFound" has its own text; any other failure body shows the generic error.
			if (responsemsg?.Message == "NotFound")
			{
				await JS.InvokeVoidAsync("ErrorMessage", "This Entry Can't be Founded!");
				return;
			}

			await JS.InvokeVoidAsync("PopUpError");
		}
		catch (Exception ex)
		{
			// Any exception during the revert also ends in the generic error popup.
			await JS.InvokeVoidAsync("PopUpError");
		}
	}


}
