/*
 * Builds the index table's markup by hand with RenderTreeBuilder. The layout is a top bar with
 * record count, export buttons, active-search badge, pager and page-size picker, then a scrollable
 * table inside an EditForm, then a hidden detail popup. Clicks are wired through Click to the
 * action methods of the other half of the class, and the pager and page-size controls reach
 * PaginationPageNo through GoToPage. The header row holds one text input per visible property,
 * bound two-way to SearchValues. Submitting the form or pressing the search button runs
 * SearchTableWiseData. Render helpers take a starting sequence number and add fixed offsets, so
 * callers space their base numbers to keep them from overlapping.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using CalteMex.Components.Base;
using CalteMex.Components.GenericPages;
using PelmeNia.ModelValidation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace CalteMex.Components.GlobalPosSetup.GlobalTax
{
    public partial class IndexDataGlobalTax<TModel> : BasePage
    {
        /// <summary>
        /// Set while rendering the DeletedOn and DeletedBy headers: "Deleted" in the deleted list,
        /// "Reverted" otherwise.
        /// </summary>
        public string deleteORrevert ;

        /// <summary>
        /// Class lists reused by the generated buttons, so each button kind keeps one consistent
        /// look.
        /// </summary>
        private const string SearchTypeButtonClass =
            "BrRs21 PgTpBm3 PgLtRt5 FtSe16 FtWt400 Br2 CrBrTt CrBdTe80Lt CrBk BxSwFgCrGy MnRt5 DyIeFx WeSeNoWp HrTmSeo94";

        private const string BulkButtonClass =
            "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8";

        private const string RowButtonClass =
            "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 MnRt8 ToolTipButton PnRe HrTmSeo94";

        private const string RowWideButtonClass =
            "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17  MnRt8 ToolTipButton PnRe HrTmSeo94";

        /// <summary>
        /// Sort and filter icon markup placed beside every column title. No Blazor handler is
        /// attached to these icons here.
        /// </summary>
        private const string SortFilterMarkup =
            "<div><i class=\"sortButton CrurPr CT-FilterAlpha CrBdTe80Lt BrRs4 Pg3 FtSe15 BxSwCrGy HrTmSeo94 MnTpBm1 MnRt0 MnLt4\"></i>\r\n"
            + "                                                    <i class=\"filterButton CrurPr CT-FilterDots CrBdTe80Lt BrRs4 Pg3 FtSe15 BxSwCrGy HrTmSeo94 MnTpBm1 MnRt0 MnLt4\"></i></div>";

        /// <summary>
        /// Builds the JSON string carried in the ot attribute of tooltip buttons. The text is
        /// placed into the Tt field as given, so callers pass plain labels.
        /// </summary>
        private static string Tooltip(string text) =>
            "{\"Tt\":\"" + text + "\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}";

        /// <summary>
        /// Export buttons are offered only to users in the DataExtract, Owner or Administrator
        /// role.
        /// </summary>
        private bool CanExtractData =>
            AuthContext.IsInRole("DataExtract")
            || AuthContext.IsInRole("Owner")
            || AuthContext.IsInRole("Administrator");

        /// <summary>
        /// Unfiltered list URL for the current model and company, keeping the active module. Both
        /// the Deleted Data badge and the reset button navigate here.
        /// </summary>
        private string IndexUrl =>
            $"/indexglobaltax/{ClassName}/{comp.Id}?module={LayoutState.ActiveModule}";

        /// <summary>
        /// Wraps a handler as a click callback with this component as receiver, so the component
        /// re-renders after the handler finishes. The overload below does the same for synchronous
        /// handlers such as navigation.
        /// </summary>
        private EventCallback<MouseEventArgs> Click(Func<Task> handler) =>
            EventCallback.Factory.Create<MouseEventArgs>(this, handler);

        private EventCallback<MouseEventArgs> Click(Action handler) =>
            EventCallback.Factory.Create<MouseEventArgs>(this, handler);

        /// <summary>
        /// Moves to another page while keeping every other pager value from Paging1. For example,
        /// GoToPage(4) re-sends the current page size and search type with page 4.
        /// </summary>
        private Task GoToPage(int pageNumber) =>
            PaginationPageNo(
                Model.Paging1.PaginationDvId,
                Model.Paging1.NetRecords,
                Model.Paging1.DataDvId,
                Model.Paging1.PageRecordSize,
                pageNumber,
                Model.Paging1.CurrentSearchFormId,
                Model.Paging1.CurrentSearchType
            );

        /// <summary>
        /// Stores the new size first so GoToPage sends it, then restarts at page 1. The old page
        /// may not exist at the new size: page 4 of 100 records at 25 rows has no counterpart at 50
        /// rows.
        /// </summary>
        private async Task OnPageSizeChanged(int size)
        {
            Model.Paging1.PageRecordSize = size;
            await GoToPage(1);
        }

        /// <summary>
        /// Sequence numbers are literals so that Blazor's diffing sees the same number at the same
        /// position on every render. The export-all button appears only outside the deleted list
        /// and only for users allowed to extract data. Page tools and the table follow the search
        /// badges and pager.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "CrBdWe Wh100p BrTp3 Br1 CrBrTe PgLtRt10 PgTpBm10 BrRs10");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "id", "CommonPg");
            builder.AddAttribute(4, "class", "MnBm3 Wh100p OwXAo Pg10 Mm:Pg0 Le:Pg0");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "DyFx Wh100p Gp5");

            RenderRecordCount(builder);

            if (!IsDeletedList && CanExtractData)
            {
                RenderAllDownloadButton(builder);
            }

            RenderSearchTypeButtons(builder);
            builder.AddMarkupContent(54, "\r\n\r\n            ");
            RenderPager(builder);
            builder.AddMarkupContent(85, "\r\n\r\n\r\n            ");
            RenderPageTools(builder);

            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(116, "\r\n\r\n    ");

            builder.OpenElement(117, "div");
            builder.AddAttribute(118, "class", "OwXAo OwYAo HtMx70vh");
            // The form's model is the row list, so the DataAnnotationsValidator inside it
            // validates Data1. A valid submit reruns the table search with the stored page size
            // and page number.
            builder.OpenComponent<EditForm>(119);
            builder.AddComponentParameter(120, nameof(EditForm.Model), Model.Data1);
            builder.AddComponentParameter(
                121,
                nameof(EditForm.OnValidSubmit),
                EventCallback.Factory.Create<EditContext>(
                    this,
                    () => SearchTableWiseData(pagesize, pagenoselect, IsDeletedList)
                )
            );
            // The id passes through to the form element, so the Clear Document button's
            // FormReset('TableSearchID') call can find the form.
            builder.AddComponentParameter(122, "id", "TableSearchID");
            // The child content ignores the EditContext and renders the whole table, with its
            // search headers and rows, inside the form.
            builder.AddComponentParameter(
                123,
                nameof(EditForm.ChildContent),
                (RenderFragment<EditContext>)(context => tableBuilder => RenderSearchTable(tableBuilder))
            );
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(385, "\r\n\r\n\r\n");
            // The popup container is always rendered, hidden, so ShowDetailPopup always has an
            // element with id DetailPopUp2 to open.
            RenderDetailPopup(builder);
        }

        /// <summary>
        /// Shows the total record count from Paging1.NetRecords next to a database icon.
        /// </summary>
        private void RenderRecordCount(RenderTreeBuilder builder)
        {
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
            builder.AddContent(17, Model.Paging1.NetRecords);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// The export-all button calls AllDownloadCsv, which fetches every record rather than only
        /// the current page.
        /// </summary>
        private void RenderAllDownloadButton(RenderTreeBuilder builder)
        {
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "DyIeBk VwOyDp");
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "LtSeNe DyFx Mn0 Pg0 CrurPr");
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "id", "AllDownloadExcelBtn");
            builder.AddAttribute(24, "class", "Br1 CrBrTe80Lt DyFx Pg0 BrRs5 TePgBn ToolTipButton PnRe");
            builder.AddAttribute(25, "ot", Tooltip("Download All Data in Csv"));
            builder.AddAttribute(26, "onclick", Click(AllDownloadCsv));
            builder.AddMarkupContent(27, "<i class=\"CT-ExcelDownloadLine PgTpBm6 PgLtRt8 FtSe18\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// In the deleted list a Deleted Data badge leads back to the normal list. A badge for the
        /// active search type resets that search when clicked, and under AllList no search badge
        /// appears. Badge sequence bases sit six apart because RenderSearchTypeButton uses offsets
        /// 0 to 5.
        /// </summary>
        private void RenderSearchTypeButtons(RenderTreeBuilder builder)
        {
            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "DyIeBk");

            if (IsDeletedList)
            {
                RenderSearchTypeButton(builder, 30, "Deleted Data", Click(() => Nav.NavigateTo(IndexUrl)));
            }

            if (Model.Paging1.CurrentSearchType == "DateList")
            {
                RenderSearchTypeButton(builder, 36, "Date Search", Click(OnResetClicked));
            }

            if (Model.Paging1.CurrentSearchType == "TableList")
            {
                RenderSearchTypeButton(builder, 42, "Table Search", Click(OnResetClicked));
            }

            if (Model.Paging1.CurrentSearchType == "FilterList")
            {
                RenderSearchTypeButton(builder, 48, "Filter Search", Click(OnResetClicked));
            }

            builder.CloseElement();
        }

        private void RenderSearchTypeButton(
            RenderTreeBuilder builder,
            int sequence,
            string label,
            EventCallback<MouseEventArgs> onClick
        )
        {
            builder.OpenElement(sequence, "button");
            builder.AddAttribute(sequence + 1, "type", "button");
            // The id is taken from the current search type, for example TableList-BnID, and the
            // Deleted Data badge gets the same id.
            builder.AddAttribute(sequence + 2, "id", Model.Paging1.CurrentSearchType + "-BnID");
            builder.AddAttribute(sequence + 3, "class", SearchTypeButtonClass);
            builder.AddAttribute(sequence + 4, "onclick", onClick);
            builder.AddMarkupContent(sequence + 5, label + " &nbsp;<i class=\"CT-CrossCircelSolid PgTp2\"></i>");
            builder.CloseElement();
        }

        /// <summary>
        /// Draws optional previous and next arrows and PageSelectButtonCount numbered buttons
        /// starting at PageStartNumber. Every value comes from Paging1; this method computes none
        /// of them. Example: start 6, count 5 and selected 8 give buttons 6 to 10 with 8 marked by
        /// the extra class, previous going to 7 and next to 9.
        /// </summary>
        private void RenderPager(RenderTreeBuilder builder)
        {
            var paging = Model.Paging1;

            builder.OpenElement(55, "div");
            builder.AddAttribute(56, "class", "FxGw1 DyFx FxJyCtFxEd");
            builder.OpenElement(57, "div");
            builder.AddAttribute(58, "class", "DyIeBk");
            builder.OpenElement(59, "div");
            builder.AddAttribute(60, "class", "LtSeNe DyFx Mn0 Pg0");

            if (paging.ShowPagePreviousLink)
            {
                // Copied to a local so the click uses the page number from this render.
                int previousPage = paging.PageNumberSelected - 1;
                builder.OpenElement(61, "div");
                builder.AddAttribute(62, "class", "Br1 CrBrTe80Lt DyFx Pg0 MnRt3 BrRs5 TePgBn");
                builder.OpenElement(63, "a");
                builder.AddAttribute(64, "class", "PgTp5 PgLtRt10 FtSe18 FtWt400");
                builder.AddAttribute(65, "onclick", Click(() => GoToPage(previousPage)));
                builder.AddMarkupContent(66, "<i class=\"CT-ArrowLeftCircleSolid\"></i>");
                builder.CloseElement();
                builder.CloseElement();
            }

            for (int c = 0; c < paging.PageSelectButtonCount; c++)
            {
                // A fresh local per iteration gives each button's closure its own page number.
                // Capturing c directly would make every button use the loop's final value, because
                // a for-loop variable is shared by all iterations.
                int pageno = paging.PageStartNumber + c;
                bool isCurrent = pageno == paging.PageNumberSelected;

                builder.OpenElement(67, "div");
                builder.AddAttribute(
                    68,
                    "class",
                    isCurrent
                        ? "Br1 CrBrTe80Lt DyFx Pg0 MnRt3 BrRs5 TePgBn TePgBnAe"
                        : "Br1 CrBrTe80Lt DyFx Pg0 MnRt3 BrRs5 TePgBn"
                );
                builder.OpenElement(69, "a");
                builder.AddAttribute(70, "class", "PgTpBm3 PgLtRt10 FtSe18 FtWt400");
                builder.AddAttribute(71, "onclick", Click(() => GoToPage(pageno)));
                builder.AddContent(72, pageno);
                builder.CloseElement();
                builder.CloseElement();
            }

            if (paging.ShowPageNextLink)
            {
                int nextPage = paging.PageNumberSelected + 1;
                builder.OpenElement(79, "div");
                builder.AddAttribute(80, "class", "Br1 CrBrTe80Lt DyFx Pg0 MnRt3 BrRs5 TePgBn");
                builder.OpenElement(81, "a");
                builder.AddAttribute(82, "class", "PgTp5 PgLtRt10 FtSe18 FtWt400");
                builder.AddAttribute(83, "onclick", Click(() => GoToPage(nextPage)));
                builder.AddMarkupContent(84, "<i class=\"CT-ArrowRightCircleSolid\"></i>");
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// The current-page export runs in the page script. DownloadCsv receives
        /// CurrentControllerName plus "-Data" (Tax gives "Tax-Data") and the IndexTable element id.
        /// Next comes the page-size picker.
        /// </summary>
        private void RenderPageTools(RenderTreeBuilder builder)
        {
            builder.OpenElement(86, "div");
            builder.AddAttribute(87, "class", "FxGw1 DyFx FxJyCtFxEd");
            builder.OpenElement(88, "div");
            builder.AddAttribute(89, "class", "DyIeBk MnRt3 VwOyDp");

            if (CanExtractData)
            {
                builder.OpenElement(90, "div");
                builder.AddAttribute(91, "class", "LtSeNe DyFx Mn0 Pg0 CrurPr");
                builder.OpenElement(92, "div");
                builder.AddAttribute(93, "id", "DownloadExcel");
                builder.AddAttribute(94, "class", "Br1 CrBrTe80Lt DyFx Pg0 BrRs5 TePgBn ToolTipButton PnRe");
                builder.AddAttribute(95, "ot", Tooltip("Download Current Page Csv"));
                builder.AddAttribute(
                    96,
                    "onclick",
                    "DownloadCsv('" + Model.Paging1.CurrentControllerName + "-Data','IndexTable');"
                );
                builder.AddMarkupContent(97, "<i class=\"CT-ExcelSolid PgTpBm6 PgLtRt8 FtSe18\"></i>");
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.AddMarkupContent(98, "\r\n\r\n                ");

            builder.OpenElement(99, "div");
            builder.AddAttribute(100, "class", "DyIeBk");
            builder.OpenElement(101, "div");
            builder.AddAttribute(102, "class", "TxBxCnAeCr");
            builder.OpenElement(103, "select");
            builder.AddAttribute(104, "style", "width:max-content;");
            builder.AddAttribute(105, "type", "text");
            builder.AddAttribute(106, "class", "TxBxCnAe CrBrTe80Lt PgTpBm4 PgLtRt3");
            // Two-way binding built by hand. The value shows PageRecordSize, the int binder calls
            // OnPageSizeChanged when the selection changes, and SetUpdatesAttributeName tells the
            // renderer that the browser edits value.
            builder.AddAttribute(107, "value", BindConverter.FormatValue(Model.Paging1.PageRecordSize));
            builder.AddAttribute(
                108,
                "onchange",
                EventCallback.Factory.CreateBinder<int>(this, OnPageSizeChanged, Model.Paging1.PageRecordSize)
            );
            builder.SetUpdatesAttributeName("value");

            // Options come from PageSizeSelectList. The option equal to PageRecordSize is marked
            // selected and copied into pagesize, so the search button uses the size on display.
            foreach (var size in Model.Paging1.PageSizeSelectList)
            {
                if (Model.Paging1.PageRecordSize == size)
                {
                    pagesize = size;
                    builder.OpenElement(109, "option");
                    builder.AddAttribute(110, "selected", "selected");
                    builder.AddAttribute(111, "value", size);
                    builder.AddContent(112, size);
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(113, "option");
                    builder.AddAttribute(114, "value", size);
                    builder.AddContent(115, size);
                    builder.CloseElement();
                }
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Renders an icon link with id, class, tooltip and click handler, using sequence through
        /// sequence+6. Callers therefore space their bases at least seven apart, as 146, 153, 160,
        /// 167 and 174. When hidden is true the link starts with display:none.
        /// </summary>
        private void RenderIconButton(
            RenderTreeBuilder builder,
            int sequence,
            string id,
            string cssClass,
            string tooltip,
            EventCallback<MouseEventArgs> onClick,
            string icon,
            bool hidden = false
        )
        {
            builder.OpenElement(sequence, "a");
            builder.AddAttribute(sequence + 1, "id", id);
            if (hidden)
            {
                builder.AddAttribute(sequence + 2, "style", "display:none;");
            }
            builder.AddAttribute(sequence + 3, "class", cssClass);
            builder.AddAttribute(sequence + 4, "ot", Tooltip(tooltip));
            builder.AddAttribute(sequence + 5, "onclick", onClick);
            builder.AddMarkupContent(sequence + 6, "<i class=\"" + icon + "\"></i>");
            builder.CloseElement();
        }

        /// <summary>
        /// Renders the validators, a header row with one search input per visible property, and one
        /// body row for each entry in Data1.
        /// </summary>
        private void RenderSearchTable(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(124);
            builder.CloseComponent();
            builder.AddMarkupContent(125, "\r\n            ");
            builder.OpenComponent<ValidationSummary>(126);
            builder.CloseComponent();
            builder.AddMarkupContent(127, "\r\n            ");

            builder.OpenElement(128, "table");
            builder.AddAttribute(129, "id", "IndexTable");
            builder.AddAttribute(130, "class", "Wh100p BrCeCe Br1 CrBrGy90Lt TeSd FtSe12 Mm:FtSe16");
            builder.OpenElement(131, "thead");
            builder.AddAttribute(132, "class", "CrBk Wh100p TeLtFd PnSy PnTp0 WeSeNoWp");
            builder.AddAttribute(133, "style", "z-index:999");
            builder.OpenElement(134, "tr");
            builder.AddAttribute(135, "class", "Br1 CrBrGy80Lt VlAnTp CrBdTe90Lt");

            RenderActionHeader(builder);

            foreach (var prop in VisibleProps)
            {
                // Seeds an empty entry so RenderSearchHeader can read SearchValues[prop.Name]
                // without a missing-key exception. Text already typed is kept.
                if (!SearchValues.ContainsKey(prop.Name))
                {
                    SearchValues[prop.Name] = "";
                }

                // DeletedOn and DeletedBy take their title and input id from the list mode. In the
                // deleted list DeletedOn becomes Deleted_On with id IxDeletedOn; otherwise it
                // becomes Reverted_On with id IxRevertedOn. Other properties use their display
                // name and the id Ix plus the property name.
                if (prop.Name == "DeletedOn" || prop.Name == "DeletedBy")
                {
                    deleteORrevert = IsDeletedList ? "Deleted" : "Reverted";
                    var suffix = prop.Name == "DeletedOn" ? "On" : "By";
                    RenderSearchHeader(
                        builder,
                        prop,
                        deleteORrevert + "_" + suffix,
                        "Ix" + deleteORrevert + suffix,
                        "FxGw1"
                    );
                }
                else
                {
                    RenderSearchHeader(builder, prop, GetDisplayName(prop), "Ix" + prop.Name, "FxGw1 MnRt3");
                }
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(305, "\r\n                ");

            builder.OpenElement(306, "tbody");
            builder.AddAttribute(307, "class", "VrAnTp");
            builder.AddAttribute(308, "id", "CommonData");
            foreach (var item in Model.Data1)
            {
                RenderRow(builder, item);
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// First header cell: a select-all checkbox handled by the page script's StAllCheckBox,
        /// then buttons that depend on the list mode. The normal list gets bulk edit, temporary
        /// delete, reset, clear, search and a more-options toggle, plus hidden active, inactive,
        /// verify, unverify, star and unstar buttons. The deleted list gets permanent delete,
        /// revert, reset, clear and search.
        /// </summary>
        private void RenderActionHeader(RenderTreeBuilder builder)
        {
            builder.OpenElement(136, "th");
            builder.AddAttribute(137, "class", "Br1 CrBrTe90Lt Pg5 TtAnLt");
            builder.AddAttribute(138, "style", "z-index:1000;");
            builder.AddAttribute(139, "data-label", "OuterHeading");
            builder.AddMarkupContent(
                140,
                "<span class=\"headerTitle DyNe\">\r\n                                OuterHeading\r\n                            </span>\r\n                            "
            );
            builder.OpenElement(141, "div");
            builder.AddAttribute(142, "class", "Pg5 TtAnLt FtWt600 DyFx FxDnCn FxJyCtFxEd");

            builder.OpenElement(143, "div");
            builder.AddAttribute(144, "class", "DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp");
            builder.AddMarkupContent(
                145,
                "<span class=\"CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp3 Mm:PgTp4 PgLtRt2 Mm:PgLtRt5 BxSwCrGy FtSe14 Mm:FtSe17 HrTmSeo94 MnRt10\"><input type=\"checkbox\" id=\"SelectAllCheckbox\" onclick=\"StAllCheckBox('SelectAllCheckbox','IndexTable')\"></span>"
            );

            if (!IsDeletedList)
            {
                RenderIconButton(
                    builder,
                    146,
                    "BulkEditBtn",
                    "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 MnRt8 ToolTipButton PnRe HrTmSeo94 VwOyDp",
                    "Edit Bulk Entries",
                    Click(EditBulk),
                    "CT-EditFileLine"
                );
                RenderIconButton(
                    builder,
                    153,
                    "BulkDeleteBtnTemp",
                    BulkButtonClass + " ",
                    "Delete Bulk Entries",
                    Click(() => DeleteTempBulk(comp.Id)),
                    "CT-DeletePageSolid"
                );
            }

            if (IsDeletedList)
            {
                RenderIconButton(
                    builder,
                    160,
                    "BulkDeleteBtn",
                    BulkButtonClass + " ",
                    "Delete Bulk Entries",
                    Click(() => DeleteBulk(comp.Id)),
                    "CT-DeletePageSolid"
                );
                RenderIconButton(
                    builder,
                    167,
                    "BulkRevertBtn",
                    BulkButtonClass + " ",
                    "Revert Bulk Entries",
                    Click(() => RevertBulk(comp.Id)),
                    "CT-CommentLeftSolid"
                );
            }

            RenderIconButton(
                builder,
                174,
                "RefreshIndexBtn",
                BulkButtonClass + " ",
                "Reset",
                Click(() => Nav.NavigateTo(IndexUrl)),
                "CT-RefreshArrowLine"
            );
            builder.CloseElement();

            builder.AddMarkupContent(176, "\r\n\r\n                                ");
            builder.OpenElement(177, "div");
            builder.AddAttribute(178, "class", "DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp");
            builder.AddMarkupContent(
                179,
                "<a id=\"ClearDocumentBtn\" class=\"CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt12 \" ot='{\"Tt\":\"Clear Document\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}' onclick=\"FormReset('TableSearchID');\"><i class=\"CT-ClearDocument\"></i></a>\r\n\r\n                                    "
            );
            RenderIconButton(
                builder,
                180,
                "SearchRightSolidBtn",
                BulkButtonClass,
                "Search Entries",
                Click(() => SearchTableWiseData(pagesize, 1, IsDeletedList)),
                "CT-SearchRightSolid"
            );

            // The extra buttons start out with display:none. ShowMoreBtn and HideMoreBtn both call
            // ShowIndexMoreBtns in the page script.
            if (!IsDeletedList)
            {
                builder.AddMarkupContent(
                    187,
                    "<a id=\"ShowMoreBtn\" class=\"CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8\" ot='{\"Tt\":\"Click to See More Options\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}' onclick=\"ShowIndexMoreBtns()\"><i class=\"CT-ArrowDownCircleSolid\"></i></a>"
                );
                RenderIconButton(
                    builder,
                    188,
                    "BulkActiveBtn",
                    "ShowMoreBtnDv " + BulkButtonClass + " ",
                    "Active Bulk Entries",
                    Click(() => VerifyUnverifyActiveInactiveBulk(comp.Id, "active")),
                    "CT-BulbOn",
                    hidden: true
                );
                RenderIconButton(
                    builder,
                    195,
                    "BulkInactiveBtn",
                    "ShowMoreBtnDv " + BulkButtonClass,
                    "Inactive Bulk Entries",
                    Click(() => VerifyUnverifyActiveInactiveBulk(comp.Id, "inactive")),
                    "CT-BulbOff",
                    hidden: true
                );
            }
            builder.CloseElement();

            if (!IsDeletedList)
            {
                builder.OpenElement(202, "div");
                builder.AddAttribute(203, "style", "display:none;");
                builder.AddAttribute(204, "class", "ShowMoreBtnOrDv DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp");
                RenderIconButton(
                    builder,
                    205,
                    "BulkVerifyBtn",
                    "ShowMoreBtnDv CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt12",
                    "Verify Bulk Entries",
                    Click(() => VerifyUnverifyActiveInactiveBulk(comp.Id, "verify")),
                    "CT-VerifySolid",
                    hidden: true
                );
                builder.AddMarkupContent(212, "\r\n\r\n                                        ");
                RenderIconButton(
                    builder,
                    213,
                    "BulkUnverifyBtn",
                    "ShowMoreBtnDv " + BulkButtonClass,
                    "Unverify Bulk Entries",
                    Click(() => VerifyUnverifyActiveInactiveBulk(comp.Id, "unverify")),
                    "CT-VerifyNotSolid",
                    hidden: true
                );
                builder.AddMarkupContent(220, "\r\n\r\n                                        ");
                RenderIconButton(
                    builder,
                    221,
                    "BulkStartBtn",
                    "ShowMoreBtnDv " + BulkButtonClass,
                    "Star Mark Bulk Entries",
                    Click(() => StarUnstarAction("star", "", "", comp.Id)),
                    "CT-StarSolid",
                    hidden: true
                );
                builder.AddMarkupContent(228, "\r\n\r\n                                        ");
                RenderIconButton(
                    builder,
                    229,
                    "BulkUnstartBtn",
                    "ShowMoreBtnDv " + BulkButtonClass,
                    "Unstar Mark Bulk Entries",
                    Click(() => StarUnstarAction("unstar", "", "", comp.Id)),
                    "CT-UnstarSolid",
                    hidden: true
                );
                builder.CloseElement();
                builder.AddMarkupContent(
                    236,
                    "<div style=\"display:none;\" class=\"ShowMoreBtnOrDv DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp\"><a id=\"HideMoreBtn\" style=\"display:none;\" class=\"ShowMoreBtnDv CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8\" ot='{\"Tt\":\"Click to Hide More Options\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}' onclick=\"ShowIndexMoreBtns()\"><i class=\"CT-ArrowUpCircleSolid\"></i></a></div>"
                );
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// One heading cell: a title, the sort and filter icons, and a text input whose value is
        /// bound to SearchValues[prop.Name]. Each change writes the new text back there for the
        /// next search.
        /// </summary>
        private void RenderSearchHeader(
            RenderTreeBuilder builder,
            PropertyInfo prop,
            string title,
            string inputId,
            string titleClass
        )
        {
            builder.OpenElement(282, "th");
            builder.AddAttribute(283, "class", "Br1 CrBrTe90Lt Pg5 TtAnLt");
            builder.AddAttribute(284, "data-label", prop.Name);
            builder.OpenElement(285, "div");
            builder.AddAttribute(286, "class", "Pg5 TtAnLt FtWt600 DyFx FxDnCn FxJyCtFxEd");
            builder.OpenElement(287, "div");
            builder.AddAttribute(288, "class", "DyFx FxJyCtSeBn Pg5 FxAnIsCr");
            builder.OpenElement(289, "div");
            builder.AddAttribute(290, "class", titleClass);
            builder.OpenElement(291, "span");
            builder.AddAttribute(292, "class", "headerTitle");
            builder.AddContent(293, title);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(294, "\r\n                                                ");
            builder.AddMarkupContent(295, SortFilterMarkup);
            builder.CloseElement();
            builder.AddMarkupContent(296, "\r\n                                            ");
            builder.OpenElement(297, "input");
            builder.AddAttribute(298, "class", "inputBox TtBx");
            builder.AddAttribute(299, "type", "text");
            builder.AddAttribute(300, "placeholder", title);
            builder.AddAttribute(301, "id", inputId);
            builder.AddAttribute(302, "autocomplete", "off");
            builder.AddAttribute(303, "value", BindConverter.FormatValue(SearchValues[prop.Name]));
            // The lambda captures this call's prop parameter, so each input updates its own key.
            builder.AddAttribute(
                304,
                "onchange",
                EventCallback.Factory.CreateBinder<string>(
                    this,
                    value => SearchValues[prop.Name] = value,
                    SearchValues[prop.Name]
                )
            );
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Checkbox carrying the row id (as value and data-id), the row name, and the star state in
        /// ClipStatus: Selected for starred rows, UnSelected otherwise.
        /// </summary>
        private static void RenderRowCheckbox(
            RenderTreeBuilder builder,
            string clipStatus,
            string idValue,
            string nameValue
        )
        {
            builder.OpenElement(315, "span");
            builder.AddAttribute(
                316,
                "class",
                "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp3 Mm:PgTp4 PgLtRt2 Mm:PgLtRt5 BxSwCrGy FtSe14 Mm:FtSe17 MnRt8 MnLt5 HrTmSeo94"
            );
            builder.OpenElement(317, "input");
            builder.AddAttribute(318, "type", "checkbox");
            builder.AddAttribute(319, "ClipStatus", clipStatus);
            builder.AddAttribute(320, "data-id", idValue);
            builder.AddAttribute(321, "value", idValue);
            builder.AddAttribute(322, "name", nameValue);
            builder.AddAttribute(323, "class", "CTIndexCheckbox");
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Reads Id, Name and the status flags by reflection; a missing property or a non-bool
        /// value gives null. Deleted-list rows get a checkbox plus delete and revert. Normal rows
        /// get a star toggle based on SelectStatus and a detail button. The edit button appears
        /// only when VerifiedStatus, ActiveStatus and GlobalStatus are all exactly false, so a null
        /// status hides it.
        /// </summary>
        private void RenderRow(RenderTreeBuilder builder, TModel item)
        {
            string idValue = typeof(TModel).GetProperty("Id")?.GetValue(item)?.ToString();
            string nameValue = typeof(TModel).GetProperty("Name")?.GetValue(item)?.ToString();
            bool? verifiedStatus = typeof(TModel).GetProperty("VerifiedStatus")?.GetValue(item) as bool?;
            bool? activeStatus = typeof(TModel).GetProperty("ActiveStatus")?.GetValue(item) as bool?;
            bool? globalStatus = typeof(TModel).GetProperty("GlobalStatus")?.GetValue(item) as bool?;
            bool? selectStatus = typeof(TModel).GetProperty("SelectStatus")?.GetValue(item) as bool?;

            builder.OpenElement(309, "tr");
            builder.AddAttribute(310, "class", "Wh100p");
            builder.OpenElement(311, "td");
            builder.AddAttribute(312, "class", "Pg10 Br1 CrBrTe90Lt");
            builder.OpenElement(313, "div");
            builder.AddAttribute(314, "class", "DyFx");

            if (IsDeletedList)
            {
                RenderRowCheckbox(builder, "Selected", idValue, nameValue);
                builder.AddMarkupContent(324, "\r\n\r\n                                        ");
                RenderIconButton(
                    builder,
                    325,
                    "DeleteBtn-item.Id",
                    RowButtonClass,
                    "Delete Entry",
                    Click(() => DeleteSingle(comp.Id, idValue)),
                    "CT-DeletePageSolid"
                );
                builder.AddMarkupContent(332, "\r\n\r\n                                        ");
                RenderIconButton(
                    builder,
                    333,
                    "RevertBtn-item.Id",
                    RowButtonClass,
                    "Revert Entry",
                    Click(() => RevertSingle(comp.Id, idValue)),
                    "CT-CommentLeftSolid"
                );
            }
            else
            {
                // A starred row (SelectStatus true) shows the filled star and unstars on click.
                // Any other value, including null, shows the star action.
                if (selectStatus == true)
                {
                    RenderRowCheckbox(builder, "Selected", idValue, nameValue);
                    RenderIconButton(
                        builder,
                        349,
                        "UnstarMarkBtn-" + idValue,
                        RowWideButtonClass,
                        "Mark Unstar the Entry",
                        Click(() => StarUnstarAction("unstar", idValue, nameValue, comp.Id)),
                        "CT-StarSolid"
                    );
                }
                else
                {
                    RenderRowCheckbox(builder, "UnSelected", idValue, nameValue);
                    RenderIconButton(
                        builder,
                        356,
                        "StarMarkBtn-" + idValue,
                        RowWideButtonClass,
                        "Mark Star the Entry",
                        Click(() => StarUnstarAction("star", idValue, nameValue, comp.Id)),
                        "CT-UnstarSolid"
                    );
                }

                RenderIconButton(
                    builder,
                    370,
                    "DetailBtn-item.Id",
                    RowButtonClass,
                    "Data Detail",
                    Click(() => LoadDetail(comp.Id, idValue)),
                    "CT-DetailLine FtWt800"
                );

                if (verifiedStatus == false && activeStatus == false && globalStatus == false)
                {
                    RenderIconButton(
                        builder,
                        377,
                        "EditBtn-item.Id",
                        RowWideButtonClass,
                        "Edit Data",
                        Click(() => Nav.NavigateTo($"/editglobaltax/{ClassName}/{comp.Id}/{idValue}?module={LayoutState.ActiveModule}")),
                        "CT-EditFileLine FtWt800"
                    );
                }
            }

            builder.CloseElement();
            builder.CloseElement();

            // One cell per property, in VisibleProps order. A DateTime value on a property with
            // ListFieldDateFormat is formatted with that pattern, for example dd-MM-yyyy; a
            // nullable DateTime that holds a value counts too. Other values are written as they
            // are, and null leaves the cell empty.
            foreach (var prop in VisibleProps)
            {
                object value = prop.GetValue(item);
                var dateFormat = prop.GetCustomAttributes(typeof(ListFieldDateFormatAttribute), false)
                    .FirstOrDefault() as ListFieldDateFormatAttribute;
                if (dateFormat != null && value is DateTime dateValue)
                {
                    value = dateValue.ToString(dateFormat.Format);
                }

                builder.OpenElement(384, "td");
                builder.AddAttribute(385, "class", "Pg10 Br1 CrBrTe90Lt");
                builder.AddContent(386, value);
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Hidden modal container whose contents follow DetailModel. Once LoadDetail sets the
        /// model, the next render replaces the loading text with GenericDetail. The close button
        /// calls the page script with the same id.
        /// </summary>
        private void RenderDetailPopup(RenderTreeBuilder builder)
        {
            builder.OpenElement(390, "div");
            builder.AddAttribute(391, "id", "DetailPopUp2");
            builder.AddAttribute(392, "class", "ModalCT DyNe");
            builder.AddAttribute(393, "style", "z-index:2000000000;");
            builder.AddMarkupContent(
                394,
                "<span class=\"CloseBtn FtSe25 FtWt800 CrurPr PnAe CrBdWe CrBrBk BrRs50p BxSwCrGy HrCrBdTe AnCr HrTmRe360Se1o5\" style=\"right:10px; top:10px; height:30px;width:30px;\" onclick=\"CT.CePpById({ id: 'DetailPopUp2',});\"> &times;</span>\r\n    \r\n    "
            );
            builder.OpenElement(395, "div");
            builder.AddAttribute(396, "class", "PgTp15 PgBm20");
            builder.AddAttribute(397, "id", "DetailShowDv");

            if (DetailModel != null)
            {
                builder.OpenComponent<GenericDetail<TModel>>(398);
                builder.AddComponentParameter(399, "DetailModel", DetailModel);
                // Re-wraps the parent's OnBtnInDetail callback with this component as receiver
                // before passing it to GenericDetail.
                builder.AddComponentParameter(400, "OnBtnInDetail", EventCallback.Factory.Create(this, OnBtnInDetail));
                builder.CloseComponent();
            }
            else
            {
                builder.AddMarkupContent(401, "<h3>Loading...</h3>");
            }

            builder.CloseElement();
            builder.AddMarkupContent(402, "\r\n\r\n    \r\n    <div class=\"DyFx FxJyCtFxEd PgTp20 PgBm20\"></div>");
            builder.CloseElement();
        }
    }
}
