/*
 * Renders a narrow printable bill for one billing record by building the Blazor render tree by
 * hand: a print button, a shop header, customer and bill details, an item table that can be
 * grouped by category and sub-category, totals, footers and an optional give-and-receive summary.
 * BuildRenderTree reads the format flags, the customer info and the item list from the Model
 * parameter and decides which parts to emit. The helpers HeaderLine, InfoCell, GroupRow, ItemRows
 * and NoteTable each wrap their output in a render-tree region, so their inner sequence numbers
 * start at 0 and do not clash with the caller's numbers. The print button calls PrintBill, which
 * passes the id of the bill container to the JavaScript function printDiv.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalteMex.Components.Base;
using CalteMex.Models.OtherClass;
using CalteMex.Models.ViewPos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace CalteMex.Components.POSBillingPages.BillingCommonPages
{
    /// <summary>
    /// Inherits BasePage, which supplies the JS member that PrintBill calls, since JS is not
    /// declared in this class.
    /// </summary>
    public class PBillThinFormat: BasePage
    {
        private bool ShowDetail;
        
        /// <summary>
        /// Supplies everything the bill shows: CsBillFormat for the show flags and font sizes,
        /// TblBillCustomerInfo for the header data, and TblBillCustomerItemlist for the lines. All
        /// three must be non-null before rendering, because BuildRenderTree dereferences them
        /// without checks.
        /// </summary>
        [Parameter]
        public billing Model { get; set; }

        public string ClassName = "billing";

        /// <summary>
        /// Style suffixes that are appended after a font-size value. Item cells get bottom and
        /// right borders. The last, Total, column gets no right border, because the item table's
        /// own outer border already closes the row. Group header rows get only a bottom border.
        /// </summary>
        private const string ItemCellBorder = ";border-bottom-style:solid; border-right-style:solid; border-width:thin; border-color:black;";
        private const string LastItemCellBorder = ";border-bottom-style:solid;border-width:thin; border-color:black;";
        private const string GroupCellBorder = ";border-bottom-style:solid; border-width:thin; border-color:black;";

        /// <summary>
        /// Stylesheet emitted as markup inside the PrintInv container, so the styles sit in the
        /// same element whose id PrintBill passes to printDiv. Its page-break rules keep a table
        /// row from splitting across printed pages and repeat thead and tfoot on each page. The CSS
        /// custom properties it reads must be defined on the page for those colours and paddings to
        /// take effect.
        /// </summary>
        private const string PrintStyles = @"<style>
            .TtAnCr {
                width: 100%;
                text-align: center;
            }

            .Wh100p {
                width: 100%;
            }

            .OwAo {
                overflow: auto;
            }

            .TeStrip td, .Te td {
                padding: var(--Pl6);
            }

            .TeStrip tr:nth-child(odd) {
                background-color: var(--CrTeTe-aOdRwBd);
            }

            .TeStrip tr:nth-child(even) {
                background-color: var(--CrTeTe-aEnRwBd);
            }

            .TeStrip th, .Te th {
                padding: var(--Pl7);
                background-color: var(--CrTeTe-aThRwBd);
                color: var(--CrTeTt);
            }

            .TeStrip :not(:first-child) tr:hover, .Te :not(:first-child) tr:hover {
                background-color: var(--CrTeTe-aThRwBd);
                color: var(--CrTeTt);
            }

            .TeStrip thead > tr > td, .Te thead > tr > td {
                padding: 0 !important;
            }

            .TeStrip thead {
                background-color: rgb(245 242 242 / 0.95);
            }

            .TeBr td, .TeBr th, .TeBr tr {
                border: 1px solid var(--CrTeTe-aThRwBd);
            }

            .TeFxCl1 thead th:nth-child(1), .TeFxCl1 thead td:nth-child(1),
            .TeFxCl1 tbody td:nth-child(1) {
                position: sticky;
                left: 0;
                width: 150px;
                min-width: 150px;
            }

            .TeFxHd {
                position: -webkit-sticky; /* for Safari */
                position: sticky;
                top: 0;
                z-index: 100000;
            }

            table {
                page-break-inside: auto
            }

            tr {
                page-break-inside: avoid;
                page-break-after: auto
            }

            thead {
                display: table-header-group
            }

            tfoot {
                display: table-footer-group
            }

            .MnTp18 {
                margin-top: var(--Pl18) !important;
            }

            .FxRw {
                display: -webkit-box;
                display: -webkit-flex;
                display: flex;
                flex-direction: row;
                flex-wrap: wrap;
                width: 100%;
            }

            .FxGw1 {
                flex-grow: 1;
            }

            .Fx10 {
                flex: 0 0 10%;
                max-width: 10%;
            }

            .Fx80 {
                flex: 0 0 80%;
                max-width: 80%;
            }
        </style>
        ";

        /// <summary>
        /// Reprint banner added near the end of every bill, hidden and with an empty text span.
        /// Nothing in this class sets its text or its display, so it stays invisible unless script
        /// changes RePrintSection and RePrintSectionText by id.
        /// </summary>
        private const string ReprintSection = "<table cellspacing=\"0\" cellpadding=\"0\" style=\"width:100%;display:none;\" id=\"RePrintSection\"><tr><th style=\"padding-top:10px; text-align:center;\" id=\"BAdditionalFooter\"><span id=\"RePrintSectionText\" style=\"font-size:18px;\"></span></th></tr></table>";

        /// <summary>
        /// Emits the whole bill in one pass. Sequence numbers are fixed literals per call site,
        /// which Blazor's diff relies on. Inside loops the same number repeats for each element,
        /// and each helper call gets its own outer number because the helper opens a region. Open
        /// and close calls must stay balanced: the three closes at the end finish the inner div,
        /// PrintInv and the outer container.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            var format = Model.CsBillFormat;
            var info = Model.TblBillCustomerInfo;
            var items = Model.TblBillCustomerItemlist;
            // Colspan for category and sub-category header rows. It is 8 when the Free Qty column
            // is on and 7 otherwise, so group rows widen along with the item table.
            string groupColspan = format.ShowFreeItem ? "8" : "7";

            builder.AddMarkupContent(0, "<div style=\"display:none\">responseformUT SuccessPop</div>\r\n");
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "SwBx1Dv-Vn1 Pg7");
            builder.AddAttribute(3, "id", "BlPtCsRe");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "TtAnRt MnBm10");
            // Printing is offered only for bills whose status string is exactly "Completed". Bills
            // with any other status render without the button, but the bill body below is still
            // rendered.
            if (info.BillStatus == "Completed")
            {
                builder.OpenElement(6, "button");
                builder.AddAttribute(7, "id", "PrintBtn");
                builder.AddAttribute(8, "class", "BnRd17 CrBdTeBn HrCrTe FtSz18");
                builder.AddAttribute(9, "type", "button");
                // Creating the callback with this as receiver makes the component re-render after
                // PrintBill's task completes, as with any Blazor event handler.
                builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, PrintBill));
                builder.AddMarkupContent(11, "<i class=\"CT-PrintDocLine\"></i>");
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "id", "PrintInv");
            builder.AddAttribute(14, "class", "BrTp3_Cr Br1_Cr BrRs10 CrBrTe CrBdTeBody Pg12");
            builder.AddMarkupContent(15, PrintStyles);
            builder.OpenElement(16, "div");

            // Shop header: logo and details
            builder.OpenElement(17, "div");
            // The header is a flex row made of a 10% column for the logo and an 80% column for the
            // shop text, using the Fx10 and Fx80 classes from the embedded stylesheet.
            builder.AddAttribute(18, "class", "FxRw");
            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "Fx10");
            builder.OpenElement(21, "table");
            builder.AddAttribute(22, "cellspacing", "0");
            builder.AddAttribute(23, "cellpadding", "0");
            builder.AddAttribute(24, "style", "text-align:center;width:100%;");
            if (format.ShowLogo == true)
            {
                builder.OpenElement(25, "tr");
                builder.OpenElement(26, "th");
                builder.AddAttribute(27, "class", "TtAnLt");
                builder.AddAttribute(28, "id", "LogoDv");
                // The check is on LogoImageName, but the image source comes from LogoImageNameUrl.
                // When the name is null, the logo row still renders, with an empty cell.
                if (format.LogoImageName != null)
                {
                    builder.OpenElement(29, "img");
                    builder.AddAttribute(30, "src", format.LogoImageNameUrl);
                    builder.AddAttribute(31, "width", "50px");
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "Fx80");
            builder.OpenElement(34, "table");
            builder.AddAttribute(35, "cellspacing", "0");
            builder.AddAttribute(36, "cellpadding", "0");
            builder.AddAttribute(37, "style", "text-align:center;width:100%;");
            // Each enabled header line becomes its own table row through HeaderLine, and the order
            // of these checks is the printed order. Email, phone and GST pass a label and a span
            // id so the value sits in its own span. Header, tagline and address print the text
            // alone.
            if (format.ShowHeader == true)
                HeaderLine(builder, 38, "th", "BHeader", format.HeaderFtSe, null, null, format.HeaderText);
            if (format.ShowTagLine == true)
                HeaderLine(builder, 39, "td", "BTagLine", format.TagLineFtSe, null, null, format.TagLineText);
            if (format.ShowAddress == true)
                HeaderLine(builder, 40, "td", "BAddress", format.AddressFtSe, null, null, format.AddressText);
            if (format.ShowEmail == true)
                HeaderLine(builder, 41, "td", "BEmail", format.EmailFtSe, "Email: ", "BEmailText", format.EmailText);
            if (format.ShowPhone == true)
                HeaderLine(builder, 42, "td", "BPhone", format.PhoneFtSe, "Phone No : ", "BPhoneText", format.PhoneText);
            if (format.ShowGST == true)
                HeaderLine(builder, 43, "td", "BGST", format.GSTFtSe, "GSTIN: ", "BGstText", format.GSTText);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(44, "\r\n\r\n            <div style=\"font-weight:bold; padding-left:10px\"></div>\r\n\r\n            ");

            // Customer and bill details
            builder.OpenElement(45, "table");
            builder.AddAttribute(46, "cellspacing", "0");
            builder.AddAttribute(47, "cellpadding", "0");
            builder.AddAttribute(48, "style", "width:100%;");

            // Customer name and table name share one row, aligned left and right. If neither
            // applies, the row is still emitted, empty.
            builder.OpenElement(49, "tr");
            // The row appears when either the customer link or the name is set, but the text shown
            // is always CustomerName. A bill with only the link therefore prints "Billed To: "
            // with no name.
            if (info.Fk_Lr_Customer_Name != null || info.CustomerName != null)
                InfoCell(builder, 50, "BBilledTo", "left", format.BilledToFtSe, "Billed To: ", info.CustomerName);
            if (info.TableName != null)
                InfoCell(builder, 51, "BTable", "right", format.TableFtSe, "Table: ", info.TableName);
            builder.CloseElement();

            if (info.CustomerGstNo != null)
            {
                builder.OpenElement(52, "tr");
                InfoCell(builder, 53, "BBilledTo", "left", format.BilledToFtSe, "Cust GST: ", info.CustomerGstNo);
                builder.CloseElement();
            }

            if (format.ShowInvNo == true)
            {
                builder.OpenElement(54, "tr");
                InfoCell(builder, 55, "BInvNo", "left", format.InvNoFtSe, "Inv.No: ", info.FormattedInv);
                builder.CloseElement();
            }

            builder.OpenElement(56, "tr");
            if (format.ShowFolioNo == true)
                InfoCell(builder, 57, "BFolioNo", "left", format.FolioNoFtSe, "Folio No: ", info.FolioName);
            if (format.ShowBillNo == true)
                InfoCell(builder, 58, "BBillNo", "right", format.BillNoFtSe, "Bill No: ", info.BillNo);
            builder.CloseElement();

            builder.OpenElement(59, "tr");
            // Status text rules, checked in order. Void with BillType Paid prints "Paid Void".
            // Completed prints "Paid" and adds "(Credit)" when BillType is Credit, so Completed
            // plus Credit reads "Paid (Credit)". Any other status, including Void on a bill that
            // is not Paid, prints the raw BillStatus string.
            if (format.ShowBillStatus == true)
            {
                builder.OpenElement(60, "td");
                builder.AddAttribute(61, "id", "BBillStatus");
                builder.AddAttribute(62, "style", "text-align:left;");
                builder.OpenElement(63, "span");
                builder.AddAttribute(64, "id", "BBillStatusFtSe");
                builder.AddAttribute(65, "style", "font-size:" + format.BillStatusFtSe);
                builder.AddMarkupContent(66, "\r\n                                Bill Status:\r\n                                ");
                builder.OpenElement(67, "span");
                builder.AddAttribute(68, "id", "BillTypeinPrint");
                if (info.BillStatus == "Void" && info.BillType == "Paid")
                {
                    builder.AddMarkupContent(69, "<span>Paid Void</span>");
                }
                else if (info.BillStatus == "Completed")
                {
                    builder.OpenElement(70, "span");
                    builder.AddContent(71, "Paid ");
                    if (info.BillType == "Credit")
                    {
                        builder.AddMarkupContent(72, "<span>(Credit)</span>");
                    }
                    builder.CloseElement();
                }
                else
                {
                    builder.AddContent(73, info.BillStatus);
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            if (format.ShowSalesBy == true)
                InfoCell(builder, 74, "BSalesBy", "right", format.SalesByFtSe, "Sales By: ", info.SalesPerson);
            builder.CloseElement();

            builder.OpenElement(75, "tr");
            if (format.ShowDateTime == true)
                InfoCell(builder, 76, "BDateTime", "left", format.DateTimeFtSe, "Date: ", string.Format("{0:dd/MMM/yyyy hh:mm tt}", info.CreatedOn));
            builder.CloseElement();
            builder.CloseElement();

            // Item table
            builder.OpenElement(77, "table");
            builder.AddAttribute(78, "cellspacing", "0");
            builder.AddAttribute(79, "cellpadding", "0");
            builder.AddAttribute(80, "style", "width:100%; border-style:solid; border-width:thin; border-color:black;");
            builder.OpenElement(81, "tr");
            builder.AddAttribute(82, "align", "center");
            // The heading list drives the header row. Free Qty is inserted after Qty only when
            // ShowFreeItem is set, matching the extra cell that ItemRows adds under the same flag.
            var headings = new List<string> { "Name", "Qty" };
            if (format.ShowFreeItem)
                headings.Add("Free Qty");
            headings.AddRange(new[] { "Rate", "Dis", "Tax", "Total" });
            foreach (string heading in headings)
            {
                // Only the Total heading drops the right border, like the last cell in each item
                // row.
                string border = heading == "Total"
                    ? "; border-bottom-style:solid; border-width:thin; border-color:black;"
                    : "; border-right-style:solid;border-bottom-style:solid; border-width:thin; border-color:black;";
                builder.OpenElement(83, "th");
                builder.AddAttribute(84, "class", "BItemTableHeadFtSe");
                builder.AddAttribute(85, "style", "font-size:" + format.ItemTableHeadFtSe + border);
                builder.AddContent(86, heading);
                builder.CloseElement();
            }
            builder.CloseElement();

            // Exactly one of the four grouping blocks below runs, chosen by the two flags. In
            // category mode, each category in ItemCategoryList gets a header row prefixed with one
            // dot, even if no item matches it, followed by the items whose Fk_ItemCategory_Name
            // equals that category's Id. Items with no category come last under ".No Ctg". An item
            // whose category id is not in the list is not printed in this mode.
            if (format.ShowCtgInBill == true && format.ShowSubCtgInBill == false)
            {
                foreach (var category in info.ItemCategoryList)
                {
                    GroupRow(builder, 87, groupColspan, "." + category.Name);
                    ItemRows(builder, 88, items.Where(x => x.Fk_ItemCategory_Name == category.Id));
                }
                if (items.Any(x => x.Fk_ItemCategory_Name == null))
                    GroupRow(builder, 89, groupColspan, ".No Ctg");
                // This call runs even when the heading above was skipped. With no uncategorised
                // items the query is empty, and ItemRows adds nothing inside its region.
                ItemRows(builder, 90, items.Where(x => x.Fk_ItemCategory_Name == null));
            }

            // Sub-category mode mirrors category mode, using two dots and Fk_ItemCategorySub_Name.
            // It ends with a "..No Sub-Ctg" group for items without a sub-category.
            if (format.ShowCtgInBill == false && format.ShowSubCtgInBill == true)
            {
                foreach (var subCategory in info.ItemSubCategoryList)
                {
                    GroupRow(builder, 91, groupColspan, ".." + subCategory.Name);
                    ItemRows(builder, 92, items.Where(x => x.Fk_ItemCategorySub_Name == subCategory.Id));
                }
                if (items.Any(x => x.Fk_ItemCategorySub_Name == null))
                    GroupRow(builder, 93, groupColspan, "..No Sub-Ctg");
                ItemRows(builder, 94, items.Where(x => x.Fk_ItemCategorySub_Name == null));
            }

            // Nested mode. Under each category header, only that category's sub-categories are
            // visited, and a sub-category header is printed only if some item carries its id.
            // Items of that category without a sub-category follow under "..No Sub-Ctg".
            if (format.ShowCtgInBill == true && format.ShowSubCtgInBill == true)
            {
                foreach (var category in info.ItemCategoryList)
                {
                    GroupRow(builder, 95, groupColspan, "." + category.Name);
                    foreach (var subCategory in info.ItemSubCategoryList.Where(x => x.Fk_ItemCategory_Name == category.Id))
                    {
                        // The match is on the sub-category id alone. An item is listed under a
                        // sub-category without any check that its own category is the one being
                        // printed.
                        if (items.FirstOrDefault(x => x.Fk_ItemCategorySub_Name == subCategory.Id) != null)
                        {
                            GroupRow(builder, 96, groupColspan, ".." + subCategory.Name);
                            ItemRows(builder, 97, items.Where(x => x.Fk_ItemCategorySub_Name == subCategory.Id));
                        }
                    }
                    if (items.Any(x => x.Fk_ItemCategory_Name == category.Id && x.Fk_ItemCategorySub_Name == null))
                        GroupRow(builder, 98, groupColspan, "..No Sub-Ctg");
                    ItemRows(builder, 99, items.Where(x => x.Fk_ItemCategory_Name == category.Id && x.Fk_ItemCategorySub_Name == null));
                }
                // The header check here looks only at a missing category. The rows below list only
                // items lacking both a category and a sub-category, so an item with no category
                // but with a sub-category raises this header without being listed.
                if (items.Any(x => x.Fk_ItemCategory_Name == null))
                    GroupRow(builder, 100, groupColspan, ".No Ctg and Sub-Ctg");
                ItemRows(builder, 101, items.Where(x => x.Fk_ItemCategory_Name == null && x.Fk_ItemCategorySub_Name == null));
            }

            // With both flags off, the items print in list order with no group rows.
            if (format.ShowCtgInBill == false && format.ShowSubCtgInBill == false)
            {
                ItemRows(builder, 102, items);
            }
            builder.CloseElement();

            // Totals
            builder.OpenElement(103, "table");
            builder.AddAttribute(104, "cellspacing", "0");
            builder.AddAttribute(105, "cellpadding", "0");
            builder.AddAttribute(106, "style", "width:100%;");
            builder.OpenElement(107, "tr");
            if (format.ShowLineItems == true)
            {
                builder.OpenElement(108, "td");
                builder.AddAttribute(109, "id", "BLineItems");
                builder.AddAttribute(110, "style", "text-align:left;");
                builder.OpenElement(111, "span");
                builder.AddAttribute(112, "id", "BLineItemsFtSe");
                builder.AddAttribute(113, "style", "font-size:" + format.LineItemsFtSe);
                builder.AddContent(114, "Line Items: ");
                // Counts distinct Fk_Item_Name values, not rows: lines for items A, A and B give
                // 2.
                builder.AddContent(115, items.DistinctBy(x => x.Fk_Item_Name).ToList().Count());
                builder.CloseElement();
                builder.CloseElement();
            }
            if (format.ShowTotalAmt == true)
            {
                builder.OpenElement(116, "td");
                builder.AddAttribute(117, "id", "BTotalAmt");
                builder.AddAttribute(118, "style", "text-align:right;");
                builder.OpenElement(119, "span");
                builder.AddAttribute(120, "id", "BTotalAmtFtSe");
                builder.AddAttribute(121, "style", "font-size:" + format.TotalAmtFtSe);
                // Sums SPAfterTaxNetQty over every item line regardless of grouping, then rounds
                // to two places. Math.Round's default rule rounds a midpoint to the even digit, so
                // 10.125 becomes 10.12 and 10.135 becomes 10.14.
                builder.AddContent(122, "Total Amt: Rs.  ");
                // The line totals after discounts and taxes, as on the bill tab and the A4 bill.
                builder.AddContent(123, Math.Round(Convert.ToDecimal(items.Sum(x => x.SPAfterTaxNetQty)), 2));
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            // The tax break-up block is fixed markup holding only the word "Sale" in a bordered
            // row. No tax values are computed for it.
            if (format.ShowTaxBreakUp == true)
            {
                builder.OpenElement(124, "div");
                builder.AddAttribute(125, "id", "BTaxBreakUp");
                builder.AddAttribute(126, "style", "font-size:" + format.TaxBreakUpFtSe);
                builder.AddMarkupContent(127, "<table cellspacing=\"0\" cellpadding=\"0\" style=\"width:100%; border-top-style:solid; border-bottom-style:solid; border-width:thin; border-color:black;\"><tr><td>\r\n                                Sale\r\n</td></tr></table>");
                builder.CloseElement();
            }
            // Token, footer and additional footer each become a one-row table through NoteTable.
            // The token text is a fixed literal, not a value from the bill.
            if (format.ShowToken == true)
                NoteTable(builder, 128, "center", "BToken", "BTokenFtSe", format.TokenFtSe, "Token No. 199");
            if (format.ShowFooter == true)
                NoteTable(builder, 129, "center", "BFooter", "BFooterText", format.FooterFtSe, format.FooterText);
            if (format.ShowAdditionalFooter == true)
                NoteTable(builder, 130, "center", "BAdditionalFooter", "BAdditionalFooterText", format.AdditionalFooterFtSe, format.AdditionalFooterText);

            builder.AddMarkupContent(131, ReprintSection);

            // The give-and-receive summary lists only items whose IsAddBillItemToGiveReceive is
            // true. A null flag counts as false.
            if (format.ShowBillGiveReceiveSummary == true)
            {
                builder.OpenElement(133, "table");
                builder.AddAttribute(134, "cellspacing", "0");
                builder.AddAttribute(135, "cellpadding", "0");
                builder.AddAttribute(136, "style", "width:100%; border-left-style:solid;border-right-style:solid;border-bottom-style:solid; border-width:thin; border-color:black;");
                builder.OpenElement(137, "tr");
                builder.AddAttribute(138, "align", "center");
                foreach (string heading in new[] { "Item", "Existing", "Supplied", "Returned", "Balance" })
                {
                    builder.OpenElement(139, "th");
                    builder.AddAttribute(140, "style", "font-size:" + format.ItemTableHeadFtSe + ";border-right-style:solid;border-bottom-style:solid; border-width:thin; border-color:black;");
                    builder.AddContent(141, heading);
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.OpenElement(142, "tbody");
                string summaryCellStyle = "font-size:" + format.ItemTableDataFtSe + ";border-right-style:solid; border-width:thin; border-color:black;";
                foreach (var item in items.Where(x => x.IsAddBillItemToGiveReceive.GetValueOrDefault()))
                {
                    builder.OpenElement(143, "tr");
                    builder.AddAttribute(144, "align", "center");
                    // Balance is opening plus supplied minus returned, with any null quantity
                    // taken as 0: opening 5, supplied 3 and returned 2 give 6. The three raw
                    // quantities are passed as they are, so a null prints as an empty cell.
                    var values = new object[] { item.ItemName, item.ReceiveGiveOpeningQty, item.ItemQty, item.ReceivedQty, (item.ReceiveGiveOpeningQty ?? 0) + (item.ItemQty ?? 0) - (item.ReceivedQty ?? 0) };
                    foreach (object value in values)
                    {
                        builder.OpenElement(145, "td");
                        builder.AddAttribute(146, "style", summaryCellStyle);
                        // The F format prints numbers in fixed point with the culture's default
                        // number of decimal digits, so a balance of 6 shows as 6.00 under a
                        // culture that uses two. The item name is a string and passes through
                        // unchanged.
                        builder.AddContent(147, string.Format("{0:F}", value));
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
            }

            // The guest signature line is fixed text, aligned right, unlike the centred footers.
            if (format.ShowGuestSign == true)
                NoteTable(builder, 148, "right", "BGuestSign", "BGuestSignFtSe", format.GuestSignFtSe, "Guest Sign.");

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Writes one centred table row whose single cell is a th or a td, as the cell argument
        /// says. With no label, the text is the cell's only content. With a label, the label comes
        /// first and the text goes into a span carrying spanId, so the value can be found by id
        /// apart from the label. fontSize is concatenated as given, so a null yields an empty
        /// font-size value.
        /// </summary>
        private static void HeaderLine(RenderTreeBuilder builder, int sequence, string cell, string id, object fontSize, string label, string spanId, string text)
        {
            // The region gives this helper its own sequence numbering from 0. Calls made under
            // different outer numbers can therefore reuse the same inner numbers without confusing
            // the diff.
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "tr");
            builder.OpenElement(1, cell);
            builder.AddAttribute(2, "class", "TtAnCr");
            builder.AddAttribute(3, "id", id);
            builder.AddAttribute(4, "style", "font-size:" + fontSize + ";");
            if (label == null)
            {
                builder.AddContent(5, text);
            }
            else
            {
                builder.AddContent(6, label);
                builder.OpenElement(7, "span");
                builder.AddAttribute(8, "id", spanId);
                builder.AddContent(9, text);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Writes one td aligned to the given side. It holds a span whose id is the cell id with
        /// FtSe appended, so BBillNo becomes BBillNoFtSe, containing the label followed by the
        /// value. A null value leaves just the label.
        /// </summary>
        private static void InfoCell(RenderTreeBuilder builder, int sequence, string id, string align, object fontSize, string label, string value)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "td");
            builder.AddAttribute(1, "id", id);
            builder.AddAttribute(2, "style", "text-align:" + align + ";");
            builder.OpenElement(3, "span");
            builder.AddAttribute(4, "id", id + "FtSe");
            builder.AddAttribute(5, "style", "font-size:" + fontSize);
            builder.AddContent(6, label);
            builder.AddContent(7, value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Writes a header row spanning colspan columns in the item-table data font size. It is an
        /// instance method because it reads that font size from Model instead of taking it as an
        /// argument.
        /// </summary>
        private void GroupRow(RenderTreeBuilder builder, int sequence, string colspan, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "tr");
            builder.OpenElement(1, "th");
            builder.AddAttribute(2, "colspan", colspan);
            builder.AddAttribute(3, "style", "font-size:" + Model.CsBillFormat.ItemTableDataFtSe + GroupCellBorder);
            builder.AddContent(4, text);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Writes one row per item in the order given, all inside a single region, so every loop
        /// pass reuses the same inner sequence numbers. Callers pass deferred Where queries over
        /// the item list, which are evaluated here when enumerated. The cell styles are built once
        /// before the loop because they depend only on the format.
        /// </summary>
        private void ItemRows(RenderTreeBuilder builder, int sequence, IEnumerable<billcustomeritem> items)
        {
            var format = Model.CsBillFormat;
            string cellStyle = "font-size:" + format.ItemTableDataFtSe + ItemCellBorder;
            string lastCellStyle = "font-size:" + format.ItemTableDataFtSe + LastItemCellBorder;

            builder.OpenRegion(sequence);
            foreach (var item in items)
            {
                builder.OpenElement(0, "tr");
                builder.AddAttribute(1, "align", "center");

                builder.OpenElement(2, "td");
                builder.AddAttribute(3, "class", "BItemTableDataFtSe");
                builder.AddAttribute(4, "style", cellStyle);
                builder.AddContent(5, item.ItemName);
                builder.CloseElement();

                builder.OpenElement(6, "td");
                builder.AddAttribute(7, "class", "BItemTableDataFtSe");
                builder.AddAttribute(8, "style", cellStyle);
                builder.AddContent(9, item.ItemQty);
                builder.CloseElement();

                // The Free Qty cell is added under the same flag that adds its heading, which
                // keeps the columns aligned.
                if (format.ShowFreeItem)
                {
                    builder.OpenElement(10, "td");
                    builder.AddAttribute(11, "class", "BItemTableDataFtSe");
                    builder.AddAttribute(12, "style", cellStyle);
                    builder.AddContent(13, item.ItemQtyFree);
                    builder.CloseElement();
                }

                builder.OpenElement(14, "td");
                builder.AddAttribute(15, "class", "BItemTableDataFtSe");
                builder.AddAttribute(16, "style", cellStyle);
                // Rate shows SPBeforeTax as stored, without the rounding applied to the discount
                // and tax cells.
                builder.AddContent(17, item.SPBeforeTax);
                builder.CloseElement();

                builder.OpenElement(18, "td");
                builder.AddAttribute(19, "class", "BItemTableDataFtSe");
                builder.AddAttribute(20, "style", cellStyle);
                // Discount is the sum of the three per-quantity discounts plus the item and bill
                // discounts, rounded to two places.
                decimal discount = Math.Round(Convert.ToDecimal(item.DiscSPAmountPerQty + item.DiscSPCashAmtPerQty + item.DiscSPTradeAmtPerQty + item.DiscItemAmt + item.DiscBillAmt), 2);
                builder.AddContent(21, discount);
                builder.CloseElement();

                builder.OpenElement(22, "td");
                builder.AddAttribute(23, "class", "BItemTableDataFtSe");
                builder.AddAttribute(24, "style", cellStyle);
                // Null tax parts are set to 0 before summing, so one missing part does not make
                // the whole sum null. These assignments write back onto the item objects in the
                // model, so the zeros remain after rendering.
                item.TaxAmount21 ??= 0;
                item.TaxAmount22 ??= 0;
                item.TaxAmount23 ??= 0;
                item.TaxAmount24 ??= 0;
                decimal tax = Math.Round(Convert.ToDecimal(item.TaxAmount21 + item.TaxAmount22 + item.TaxAmount23 + item.TaxAmount24), 2);
                // A tax that rounds to zero leaves the cell empty instead of printing 0. For
                // example, parts totalling 0.004 round to 0.00 and show nothing.
                if (tax != decimal.Zero)
                {
                    builder.AddContent(25, tax);
                }
                builder.CloseElement();

                builder.OpenElement(26, "td");
                builder.AddAttribute(27, "class", "BItemTableDataFtSe");
                // Total is the row's last cell, so it uses the style without a right border. The
                // value printed is SPAfterTaxNetQty as stored, the same field the Total Amt line
                // sums before rounding.
                builder.AddAttribute(28, "style", lastCellStyle);
                builder.AddContent(29, item.SPAfterTaxNetQty);
                builder.CloseElement();

                builder.CloseElement();
            }
            builder.CloseRegion();
        }

        /// <summary>
        /// Writes a full-width one-row table with a padded th aligned as requested, holding the
        /// text in a span with its own id and font size. It is used for the token, the footers and
        /// the guest signature.
        /// </summary>
        private static void NoteTable(RenderTreeBuilder builder, int sequence, string align, string id, string spanId, object fontSize, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "table");
            builder.AddAttribute(1, "cellspacing", "0");
            builder.AddAttribute(2, "cellpadding", "0");
            builder.AddAttribute(3, "style", "width:100%;");
            builder.OpenElement(4, "tr");
            builder.OpenElement(5, "th");
            builder.AddAttribute(6, "style", "padding-top:10px; text-align:" + align + ";");
            builder.AddAttribute(7, "id", id);
            builder.OpenElement(8, "span");
            builder.AddAttribute(9, "id", spanId);
            builder.AddAttribute(10, "style", "font-size:" + fontSize);
            builder.AddContent(11, text);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Calls the page's JavaScript function printDiv with the id PrintInv, the container
        /// holding the stylesheet and the bill body, and completes when that call returns. An error
        /// thrown by the script surfaces as an exception from this task.
        /// </summary>
        private async Task PrintBill()
        {
            await JS.InvokeVoidAsync("printDiv", "PrintInv");
        }

    }
}
