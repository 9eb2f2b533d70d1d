/*
 * Renders one customer bill as a printable A4-style invoice inside a Blazor component whose render
 * tree is built by hand from the billing model passed in as a parameter. BuildRenderTree reads the
 * model's format settings, bill info and item list. It emits, in order, a print button for
 * completed bills, the shop header, the customer and invoice details, the item table with its
 * totals, and then further sections, most of them switched on by format flags. Item rows and group
 * headings come from two helpers that each open their own render region, and the tax entries
 * inside a row come from a third helper. A serial-number field is shared: BuildRenderTree resets
 * it and the item-row helper advances it, so rows are numbered in the order they are emitted on
 * each render. The print button passes the invoice container's id to a page script function.
 */
using CalteMex.Models;
using CalteMex.Models.OtherClass;
using CalteMex.Models.ViewPos;
using CalteMex.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace CalteMex.Components.POSBillingPages.BillingCommonPages
{
    /// <summary>
    /// Builds its markup in BuildRenderTree instead of a .razor template, so every element,
    /// attribute and sequence number below is written out by hand. What it shows comes from Model,
    /// apart from fixed labels and the serial counter.
    /// </summary>
    public class PBillA4Format : Base.BasePage
    {
        public string ClassName = "billing";
        [Parameter]
        public billing Model { get; set; }
        bool ShowDetail;

        /// <summary>
        /// Hands printing to the page's JavaScript by calling the global function printDiv with the
        /// id PrintInv. That is the id given to the invoice container below, so renaming either
        /// side breaks printing. The button that calls this is rendered before that container, not
        /// inside it.
        /// </summary>
        async Task PrintBill()
        {
            await JS.InvokeVoidAsync("printDiv", "PrintInv");
        }
        /// <summary>
        /// Serial number for the next item row. BuildRenderTree sets it to 0 before any row is
        /// drawn, and RenderItemRow turns 0 into 1, prints it and then increments it. Rows
        /// therefore read 1, 2, 3 in emission order across all groups, and group headings use no
        /// number. Without the reset, a re-render would go on counting from the last value of the
        /// previous render.
        /// </summary>
        int srno = 0;

        /// <summary>
        /// CSS written into the invoice container itself, so the rules are part of that element's
        /// own markup. The var(--...) values take effect only where those custom properties are
        /// defined on the page. The page-break rules stop a single table row from being split
        /// across printed pages and repeat any thead or tfoot on each page.
        /// </summary>
        private const string PrintStyles = """
            <style>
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
            </style>
            """;

        /// <summary>
        /// Runs on every render. The sequence numbers passed to the builder stand for source
        /// positions, and Blazor's diff uses them to match frames between renders. A new call
        /// should get its own number, in ascending order through the source. Numbers inside a loop
        /// repeat on each pass because they still mark one position.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            srno = 0;
            // These three locals are the only model parts read directly here. An empty item list
            // still renders every section, with no item rows and a grand total of 0.
            var format = Model.CsBillFormat;
            var info = Model.TblBillCustomerInfo;
            var items = Model.TblBillCustomerItemlist;

            // Emits a div hidden with display:none. Its text is in the markup but is not
            // displayed, and it sits outside both containers opened next.
            builder.AddMarkupContent(0, "<div style=\"display:none\">responseformUT SuccessPop</div>\r\n");
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "SwBx1Dv-Vn1 Pg7");
            builder.AddAttribute(3, "id", "BlPtCsRe");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "TtAnRt MnBm10");
            // The print button exists only when BillStatus equals Completed exactly. String == is
            // ordinal and case-sensitive, so a status of completed or Void gives no button.
            if (info.BillStatus == "Completed")
            {
                builder.OpenElement(6, "button");
                builder.AddAttribute(7, "id", "PrintBtn");
                builder.AddAttribute(8, "class", "BnRd17 CrBdTeBn HrCrTe FtSz18");
                builder.AddAttribute(9, "type", "button");
                // Creating the callback with this as receiver makes Blazor re-render this
                // component after PrintBill's task finishes.
                builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, PrintBill));
                builder.AddMarkupContent(11, "<i class=\"CT-PrintDocLine\"></i>");
                builder.CloseElement();
            }
            builder.CloseElement();

            // Invoice container. Its id is the one PrintBill passes to printDiv, and every section
            // from here to the end of the method is nested inside it, starting with the style
            // block.
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "id", "PrintInv");
            builder.AddAttribute(15, "class", "BrTp3_Cr Br1_Cr BrRs10 CrBrTe CrBdTeBody Pg12");
            builder.AddMarkupContent(16, PrintStyles);

            // Shop header
            builder.OpenElement(17, "table");
            builder.AddAttribute(18, "cellspacing", "0");
            builder.AddAttribute(19, "cellpadding", "0");
            builder.AddAttribute(20, "style", "text-align:center;width:100%; border-style:solid; border-width:thin; border-color:black;");
            // Each header line is a one-cell row added only when its flag is exactly true.
            // Comparing with == true also works for nullable flags, where null counts as off. The
            // size value is pasted straight after font-size:, so it must carry its own unit, such
            // as 12px, or the browser ignores it.
            if (format.ShowTaxInvoice == true)
            {
                builder.OpenElement(21, "tr");
                builder.OpenElement(22, "th");
                builder.AddAttribute(23, "id", "BTaxInvoice");
                builder.AddAttribute(24, "style", "text-decoration:underline;font-size:" + format.TaxInvoiceFtSe);
                builder.AddContent(25, "TAX INVOICE");
                builder.CloseElement();
                builder.CloseElement();
            }
            if (format.ShowHeader == true)
            {
                builder.OpenElement(26, "tr");
                builder.OpenElement(27, "th");
                builder.AddAttribute(28, "id", "BHeader");
                builder.AddAttribute(29, "style", "font-size:" + format.HeaderFtSe + ";");
                builder.AddContent(30, format.HeaderText);
                builder.CloseElement();
                builder.CloseElement();
            }
            if (format.ShowTagLine == true)
            {
                builder.OpenElement(31, "tr");
                builder.OpenElement(32, "th");
                builder.AddAttribute(33, "id", "BTagLine");
                builder.AddAttribute(34, "style", "font-size:" + format.TagLineFtSe + ";");
                builder.AddContent(35, format.TagLineText);
                builder.CloseElement();
                builder.CloseElement();
            }
            if (format.ShowAddress == true)
            {
                builder.OpenElement(36, "tr");
                builder.OpenElement(37, "th");
                builder.AddAttribute(38, "id", "BAddress");
                builder.AddAttribute(39, "style", "font-size:" + format.AddressFtSe + ";");
                builder.AddContent(40, format.AddressText);
                builder.CloseElement();
                builder.CloseElement();
            }
            if (format.ShowEmail == true)
            {
                builder.OpenElement(41, "tr");
                builder.OpenElement(42, "th");
                builder.AddAttribute(43, "id", "BEmail");
                builder.AddAttribute(44, "style", "font-size:" + format.EmailFtSe + ";");
                builder.AddContent(45, "Email: ");
                builder.OpenElement(46, "span");
                builder.AddAttribute(47, "id", "BEmailText");
                builder.AddContent(48, format.EmailText);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            if (format.ShowPhone == true)
            {
                builder.OpenElement(49, "tr");
                builder.OpenElement(50, "th");
                builder.AddAttribute(51, "id", "BPhone");
                builder.AddAttribute(52, "style", "font-size:" + format.PhoneFtSe + ";");
                builder.AddContent(53, "Phone No : ");
                builder.OpenElement(54, "span");
                builder.AddAttribute(55, "id", "BPhoneText");
                builder.AddContent(56, format.PhoneText);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            // The GSTIN/PAN row is emitted whatever the flags; with both off it is an empty header
            // cell. Both spans share the one cell, so when both show they sit side by side. The
            // PAN label starts with non-breaking spaces so that the gap survives HTML's whitespace
            // collapsing.
            builder.OpenElement(57, "tr");
            builder.OpenElement(58, "th");
            if (format.ShowGST == true)
            {
                builder.OpenElement(59, "span");
                builder.AddAttribute(60, "id", "BGST");
                builder.AddAttribute(61, "style", "font-size:" + format.GSTFtSe + ";");
                builder.AddContent(62, "GSTIN : ");
                builder.OpenElement(63, "span");
                builder.AddAttribute(64, "id", "BGstText");
                builder.AddContent(65, format.GSTText);
                builder.CloseElement();
                builder.CloseElement();
            }
            if (format.ShowPan == true)
            {
                builder.OpenElement(66, "span");
                builder.AddAttribute(67, "id", "BPan");
                builder.AddAttribute(68, "style", "font-size:" + format.PanFtSe + ";");
                builder.AddContent(69, "\u00A0 \u00A0 PAN: ");
                builder.OpenElement(70, "span");
                builder.AddAttribute(71, "id", "BPanText");
                builder.AddContent(72, format.Pan);
                builder.CloseElement();
                builder.CloseElement();
            }
            // Closes the shared header cell, its row and then the shop header table, in that
            // order.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Customer and invoice details
            string billedToStyle = "font-size:" + format.BilledToFtSe + ";";
            string billedToLabelStyle = "padding-left:3px;font-size:" + format.BilledToFtSe + ";";
            string deliveredToStyle = "font-size:" + format.DeliveredToFtSe + ";";
            string deliveredToLabelStyle = "font-size:" + format.DeliveredToFtSe + ";padding-left:3px;";
            string invoiceStyle = "font-size:" + format.InvoiceSectionFtSe + ";";
            string invoiceLabelStyle = "font-size:" + format.InvoiceSectionFtSe + ";padding-left:3px;border-left-style:solid;border-width:thin; border-color:black;";

            // Customer and invoice block: a four-column table whose rows pair a customer label and
            // value on the left with an invoice label and value on the right. The invoice cells
            // are always emitted and only their contents depend on the flags. Turning a field off
            // therefore leaves the column and its left border in place instead of shifting later
            // cells.
            builder.OpenElement(74, "table");
            builder.AddAttribute(75, "cellspacing", "0");
            builder.AddAttribute(76, "cellpadding", "0");
            builder.AddAttribute(77, "style", "width:100%; border-left-style:solid;border-right-style:solid;border-bottom-style:solid; border-width:thin; border-color:black;");

            builder.OpenElement(78, "tr");
            builder.OpenElement(79, "th");
            builder.AddAttribute(80, "class", "BBilledToFtSe");
            builder.AddAttribute(81, "style", "min-width:25%;font-size:" + format.BilledToFtSe + "; padding-left:3px;text-align:left;");
            builder.AddContent(82, "Billed To:");
            builder.CloseElement();
            builder.AddMarkupContent(83, "<td></td>");
            builder.OpenElement(84, "td");
            builder.AddAttribute(85, "class", "BInvoiceFtSe");
            builder.AddAttribute(86, "style", "font-size:" + format.InvoiceSectionFtSe + "; padding-left:3px; border-left-style:solid;border-width:thin; border-color:black;");
            // Inv.No and its value follow ShowInvNo. The value printed is FormattedInv, not
            // BillNo; BillNo has its own row further down under ShowBillNo.
            if (format.ShowInvNo == true)
            {
                builder.AddMarkupContent(87, "<span class=\"BInvNo\">Inv.No</span>");
            }
            builder.CloseElement();
            builder.OpenElement(89, "td");
            builder.AddAttribute(90, "class", "BInvoiceFtSe");
            builder.AddAttribute(91, "style", invoiceStyle);
            if (format.ShowInvNo == true)
            {
                builder.OpenElement(92, "span");
                builder.AddAttribute(93, "class", "BInvNo");
                builder.AddContent(94, ": ");
                builder.AddContent(95, info.FormattedInv);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(97, "tr");
            builder.OpenElement(98, "td");
            builder.AddAttribute(99, "class", "BBilledToFtSe");
            builder.AddAttribute(100, "style", "font-size:" + format.BilledToFtSe + ";padding-left:3px;");
            builder.AddContent(101, info.CustomerName);
            builder.CloseElement();
            builder.AddMarkupContent(102, "<td></td>");
            builder.OpenElement(103, "td");
            builder.AddAttribute(104, "class", "BInvoiceFtSe");
            builder.AddAttribute(105, "style", invoiceLabelStyle);
            if (format.ShowDateTime == true)
            {
                builder.AddMarkupContent(106, "<span class=\"BDateTime\">Date</span>");
            }
            builder.CloseElement();
            builder.OpenElement(108, "td");
            builder.AddAttribute(109, "class", "BInvoiceFtSe");
            if (format.ShowDateTime == true)
            {
                builder.OpenElement(110, "span");
                builder.AddAttribute(111, "class", "BDateTime");
                builder.AddAttribute(112, "style", invoiceStyle);
                builder.AddContent(113, ": ");
                // CreatedOn goes to AddContent with no formatting applied here, so it appears in
                // whatever form the value renders by default.
                builder.AddContent(114, info.CreatedOn);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(116, "tr");
            builder.OpenElement(117, "td");
            builder.AddAttribute(118, "class", "BBilledToFtSe");
            builder.AddAttribute(119, "style", billedToLabelStyle);
            builder.AddMarkupContent(120, "Address <span>:</span>");
            builder.CloseElement();
            builder.OpenElement(123, "td");
            builder.OpenElement(124, "span");
            builder.AddAttribute(125, "class", "BBilledToFtSe");
            builder.AddAttribute(126, "style", billedToStyle);
            builder.AddContent(127, info.CustomerAddress);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(129, "td");
            builder.AddAttribute(130, "class", "BInvoiceFtSe");
            builder.AddAttribute(131, "style", "padding-left:3px;border-left-style:solid;border-width:thin; border-color:black;");
            // Place of Supply shows the format's StateText, a fixed setting of the bill format,
            // not a field of the customer or the bill.
            if (format.ShowState == true)
            {
                builder.OpenElement(132, "span");
                builder.AddAttribute(133, "class", "BState");
                builder.AddAttribute(134, "style", invoiceStyle);
                builder.AddContent(135, "Place of Supply");
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.OpenElement(137, "td");
            builder.AddAttribute(138, "class", "BInvoiceFtSe");
            if (format.ShowState == true)
            {
                builder.OpenElement(139, "span");
                builder.AddAttribute(140, "class", "BState");
                builder.AddAttribute(141, "style", invoiceStyle);
                builder.AddContent(142, ": ");
                builder.OpenElement(143, "span");
                builder.AddAttribute(144, "id", "BStateText");
                builder.AddContent(145, format.StateText);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(147, "tr");
            builder.OpenElement(148, "td");
            builder.AddAttribute(149, "class", "BBilledToFtSe");
            builder.AddAttribute(150, "style", billedToLabelStyle);
            builder.AddMarkupContent(151, "GSTIN  <span>:</span>");
            builder.CloseElement();
            builder.OpenElement(154, "td");
            builder.AddAttribute(155, "class", "BBilledToFtSe");
            builder.AddAttribute(156, "style", billedToStyle);
            builder.OpenElement(157, "span");
            builder.AddContent(158, info.CustomerGstNo);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(160, "td");
            builder.AddAttribute(161, "class", "BInvoiceFtSe");
            builder.AddAttribute(162, "style", invoiceLabelStyle);
            if (format.ShowBillNo == true)
            {
                builder.AddMarkupContent(163, "<span class=\"BBillNo\">Bill No</span>");
            }
            builder.CloseElement();
            builder.OpenElement(165, "td");
            builder.AddAttribute(166, "class", "BInvoiceFtSe");
            builder.AddAttribute(167, "style", invoiceStyle);
            if (format.ShowBillNo == true)
            {
                builder.OpenElement(168, "span");
                builder.AddAttribute(169, "class", "BBillNo");
                builder.AddContent(170, ": ");
                builder.AddContent(171, info.BillNo);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(173, "tr");
            builder.OpenElement(174, "td");
            builder.AddAttribute(175, "class", "BBilledToFtSe");
            builder.AddAttribute(176, "style", billedToLabelStyle);
            builder.AddMarkupContent(177, "Phone  <span>:</span>");
            builder.CloseElement();
            builder.OpenElement(180, "td");
            builder.AddAttribute(181, "class", "BBilledToFtSe");
            builder.AddAttribute(182, "style", billedToStyle);
            builder.OpenElement(183, "span");
            builder.AddContent(184, info.CustomerPhoneNo);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(186, "td");
            builder.AddAttribute(187, "class", "BInvoiceFtSe");
            builder.AddAttribute(188, "style", invoiceLabelStyle);
            if (format.ShowBillStatus == true)
            {
                builder.AddMarkupContent(189, "<span class=\"BBillStatus\">Bill Status</span>");
            }
            builder.CloseElement();
            builder.OpenElement(191, "td");
            builder.AddAttribute(192, "class", "BInvoiceFtSe");
            builder.AddAttribute(193, "style", invoiceStyle);
            if (format.ShowBillStatus == true)
            {
                builder.OpenElement(194, "span");
                builder.AddAttribute(195, "class", "BBillStatus");
                builder.AddAttribute(196, "id", "BillTypeinPrint");
                // The colon is wrapped in line breaks that HTML collapses to spaces, so it shows
                // as a spaced colon before the status.
                builder.AddMarkupContent(197, "\r\n                            :\r\n");
                // Maps the stored status and type to the printed wording. Void with type Paid
                // prints Paid Void. Completed prints Paid, with (Credit) added when the type is
                // Credit, so Completed with Credit reads Paid (Credit). Any other pair prints the
                // raw status, so Void with type Credit prints just Void. Every comparison is exact
                // and case-sensitive.
                if (info.BillStatus == "Void" && info.BillType == "Paid")
                {
                    builder.AddMarkupContent(198, "<span>Paid Void</span>");
                }
                else if (info.BillStatus == "Completed")
                {
                    builder.OpenElement(199, "span");
                    builder.AddContent(200, "Paid ");
                    if (info.BillType == "Credit")
                    {
                        builder.AddMarkupContent(201, "<span>(Credit)</span>");
                    }
                    builder.CloseElement();
                }
                else
                {
                    builder.AddContent(202, info.BillStatus);
                }
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            // The Ship To rows repeat the same customer name, address, GSTIN and phone as the
            // Billed To rows; only the font size, taken from DeliveredToFtSe, differs. This row
            // draws a top border across the left half to separate the two blocks.
            builder.OpenElement(204, "tr");
            builder.OpenElement(205, "th");
            builder.AddAttribute(206, "class", "BDeliveredToFtSe");
            builder.AddAttribute(207, "style", "font-size:" + format.DeliveredToFtSe + "; padding-left:3px;border-top-style:solid;border-width:thin; border-color:black;text-align:left;");
            builder.AddContent(208, "Ship To:");
            builder.CloseElement();
            builder.AddMarkupContent(209, "<td style=\"padding-left:3px;border-top-style:solid;border-width:thin; border-color:black;text-align:left;\"></td>");
            builder.OpenElement(210, "td");
            builder.AddAttribute(211, "class", "BInvoiceFtSe");
            builder.AddAttribute(212, "style", invoiceLabelStyle);
            if (format.ShowFolioNo == true)
            {
                builder.AddMarkupContent(213, "<span class=\"BFolioNo\">Folio No</span>");
            }
            builder.CloseElement();
            builder.OpenElement(215, "td");
            builder.AddAttribute(216, "class", "BInvoiceFtSe");
            builder.AddAttribute(217, "style", invoiceStyle);
            if (format.ShowFolioNo == true)
            {
                builder.OpenElement(218, "span");
                builder.AddAttribute(219, "class", "BFolioNo");
                builder.AddContent(220, ": ");
                builder.AddContent(221, info.FolioName);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(223, "tr");
            builder.OpenElement(224, "td");
            builder.AddAttribute(225, "class", "BDeliveredToFtSe");
            builder.AddAttribute(226, "style", deliveredToLabelStyle);
            builder.AddContent(227, info.CustomerName);
            builder.CloseElement();
            builder.AddMarkupContent(228, "<td></td>");
            builder.OpenElement(229, "td");
            builder.AddAttribute(230, "class", "BInvoiceFtSe");
            builder.AddAttribute(231, "style", invoiceLabelStyle);
            if (format.ShowSalesBy == true)
            {
                builder.AddMarkupContent(232, "<span class=\"BSalesBy\">Sales By</span>");
            }
            builder.CloseElement();
            builder.OpenElement(234, "td");
            builder.AddAttribute(235, "class", "BInvoiceFtSe");
            builder.AddAttribute(236, "style", invoiceStyle);
            if (format.ShowSalesBy == true)
            {
                builder.OpenElement(237, "span");
                builder.AddAttribute(238, "class", "BSalesBy");
                builder.AddContent(239, ": ");
                builder.AddContent(240, info.SalesPerson);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(242, "tr");
            builder.OpenElement(243, "td");
            builder.AddAttribute(244, "class", "BDeliveredToFtSe");
            builder.AddAttribute(245, "style", deliveredToLabelStyle);
            builder.AddMarkupContent(246, "Address  <span>:</span>");
            builder.CloseElement();
            builder.OpenElement(249, "td");
            builder.AddAttribute(250, "class", "BDeliveredToFtSe");
            builder.AddAttribute(251, "style", deliveredToStyle);
            builder.OpenElement(252, "span");
            builder.AddContent(253, info.CustomerAddress);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(255, "td");
            builder.AddAttribute(256, "class", "BInvoiceFtSe");
            builder.AddAttribute(257, "style", invoiceLabelStyle);
            // The table number shows whenever TableName is not null, with no format flag involved.
            // An empty string still prints the label and a bare colon. Both cells reuse the
            // BSalesBy class.
            if (info.TableName != null)
            {
                builder.AddMarkupContent(258, "<span class=\"BSalesBy\">Tabel No</span>");
            }
            builder.CloseElement();
            builder.OpenElement(260, "td");
            builder.AddAttribute(261, "class", "BInvoiceFtSe");
            builder.AddAttribute(262, "style", invoiceStyle);
            if (info.TableName != null)
            {
                builder.OpenElement(263, "span");
                builder.AddAttribute(264, "class", "BSalesBy");
                builder.AddContent(265, ": ");
                builder.AddContent(266, info.TableName);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(268, "tr");
            builder.OpenElement(269, "td");
            builder.AddAttribute(270, "class", "BDeliveredToFtSe");
            builder.AddAttribute(271, "style", deliveredToLabelStyle);
            builder.AddMarkupContent(272, "GSTIN <span>:</span>");
            builder.CloseElement();
            builder.OpenElement(275, "td");
            builder.AddAttribute(276, "class", "BDeliveredToFtSe");
            builder.AddAttribute(277, "style", deliveredToStyle);
            builder.OpenElement(278, "span");
            builder.AddContent(279, info.CustomerGstNo);
            builder.CloseElement();
            builder.CloseElement();
            // The last two rows have no invoice field. Their right side is one bordered empty cell
            // instead of two, so each of these rows has three cells, not four.
            builder.AddMarkupContent(280, "<td style=\"padding-left:3px;border-left-style:solid;border-width:thin; border-color:black;\"></td>");
            builder.CloseElement();

            builder.OpenElement(282, "tr");
            builder.OpenElement(283, "td");
            builder.AddAttribute(284, "class", "BDeliveredToFtSe");
            builder.AddAttribute(285, "style", deliveredToLabelStyle);
            builder.AddMarkupContent(286, "Phone  <span>:</span>");
            builder.CloseElement();
            builder.OpenElement(289, "td");
            builder.AddAttribute(290, "class", "BDeliveredToFtSe");
            builder.AddAttribute(291, "style", deliveredToStyle);
            builder.OpenElement(292, "span");
            builder.AddContent(293, info.CustomerPhoneNo);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(294, "<td style=\"padding-left:3px;border-left-style:solid;border-width:thin; border-color:black;\"></td>");
            builder.CloseElement();
            builder.CloseElement();

            // Item table
            builder.OpenElement(296, "table");
            builder.AddAttribute(297, "cellspacing", "0");
            builder.AddAttribute(298, "cellpadding", "0");
            builder.AddAttribute(299, "style", "width:100%; border-left-style:solid;border-right-style:solid;border-bottom-style:solid; border-width:thin; border-color:black;");
            builder.OpenElement(300, "tr");
            builder.AddAttribute(301, "align", "center");
            // headStyle is also reused for the give/receive summary headings further down.
            string headStyle = "font-size:" + format.ItemTableHeadFtSe + ";border-right-style:solid;border-bottom-style:solid; border-width:thin; border-color:black;";
            // The loop reuses sequence numbers 302 to 305 for every heading. That is allowed
            // because they mark one repeated source position, and Blazor diffs the loop output by
            // order.
            foreach (var heading in new[] { "SrNo", "Description of Goods", "HSN/SAC", "Qty", "Unit", "Price", "Disc.", "Tax", "Total Tax" })
            {
                builder.OpenElement(302, "th");
                builder.AddAttribute(303, "class", "BItemTableHeadFtSe");
                builder.AddAttribute(304, "style", headStyle);
                builder.AddContent(305, heading);
                builder.CloseElement();
            }
            builder.OpenElement(347, "th");
            builder.AddAttribute(348, "class", "BItemTableHeadFtSe");
            builder.AddAttribute(349, "style", "font-size:" + format.ItemTableHeadFtSe + ";border-bottom-style:solid; border-width:thin; border-color:black;");
            builder.AddContent(350, "Total");
            builder.CloseElement();
            builder.CloseElement();

            // When each flag is either true or false, exactly one of the four blocks below runs.
            // If a flag is nullable and null, none of them matches: no item rows are drawn, but
            // the total rows still are. Category mode gives every entry in ItemCategoryList a
            // heading, even one with no items. Items are matched by comparing Fk_ItemCategory_Name
            // with the category's Id.
            if (format.ShowCtgInBill == true && format.ShowSubCtgInBill == false)
            {
                foreach (var itemctg in info.ItemCategoryList)
                {
                    // Each call site passes its own sequence number and the helper opens a region
                    // with it, so numbering inside the helper restarts at 0 without clashing with
                    // the numbers here. One leading dot marks a category heading; sub-category
                    // headings use two.
                    RenderGroupRow(builder, 351, "." + itemctg.Name);
                    foreach (var item in items.Where(x => x.Fk_ItemCategory_Name == itemctg.Id))
                    {
                        // Rows under a named category pass false, so their Price cell shows
                        // SPBeforeTax unrounded. Every other call site in this method passes true.
                        // An item whose category value is set but missing from the list is not
                        // printed anywhere in this mode.
                        RenderItemRow(builder, 357, item, false);
                    }
                }
                // The No Ctg heading is drawn only if at least one item has no category, and the
                // loop after it lists exactly those items.
                if (items.Any(x => x.Fk_ItemCategory_Name == null))
                {
                    RenderGroupRow(builder, 435, ".No Ctg");
                }
                foreach (var item in items.Where(x => x.Fk_ItemCategory_Name == null))
                {
                    RenderItemRow(builder, 440, item, true);
                }
            }

            // Sub-category mode mirrors category mode. Every entry in ItemSubCategoryList gets a
            // heading, items are matched on Fk_ItemCategorySub_Name, and items with no
            // sub-category go under ..No Sub-Ctg. Each item's category plays no part here.
            if (format.ShowCtgInBill == false && format.ShowSubCtgInBill == true)
            {
                foreach (var itemsubctg in info.ItemSubCategoryList)
                {
                    RenderGroupRow(builder, 518, ".." + itemsubctg.Name);
                    foreach (var item in items.Where(x => x.Fk_ItemCategorySub_Name == itemsubctg.Id))
                    {
                        RenderItemRow(builder, 524, item, true);
                    }
                }
                if (items.Any(x => x.Fk_ItemCategorySub_Name == null))
                {
                    RenderGroupRow(builder, 602, "..No Sub-Ctg");
                }
                foreach (var item in items.Where(x => x.Fk_ItemCategorySub_Name == null))
                {
                    RenderItemRow(builder, 607, item, true);
                }
            }

            // Nested mode goes through the categories in list order. Inside each one it takes the
            // sub-categories whose own Fk_ItemCategory_Name equals that category's Id.
            if (format.ShowCtgInBill == true && format.ShowSubCtgInBill == true)
            {
                foreach (var itemctg in info.ItemCategoryList)
                {
                    RenderGroupRow(builder, 685, "." + itemctg.Name);
                    foreach (var itemsub in info.ItemSubCategoryList.Where(x => x.Fk_ItemCategory_Name == itemctg.Id))
                    {
                        // A sub-category heading is written only when at least one item belongs to
                        // it, unlike category headings, which always appear. Item rows are matched
                        // on the sub-category alone. An item is therefore listed under the parent
                        // of its sub-category even if the item's own category value differs or is
                        // null.
                        if (items.Where(x => x.Fk_ItemCategorySub_Name == itemsub.Id).FirstOrDefault() != null)
                        {
                            RenderGroupRow(builder, 691, ".." + itemsub.Name);
                            foreach (var item in items.Where(x => x.Fk_ItemCategorySub_Name == itemsub.Id))
                            {
                                RenderItemRow(builder, 697, item, true);
                            }
                        }
                    }
                    // Items of this category that have no sub-category come last within it, under
                    // their own ..No Sub-Ctg heading.
                    if (items.Any(x => x.Fk_ItemCategory_Name == itemctg.Id && x.Fk_ItemCategorySub_Name == null))
                    {
                        RenderGroupRow(builder, 775, "..No Sub-Ctg");
                    }
                    foreach (var item in items.Where(x => x.Fk_ItemCategory_Name == itemctg.Id && x.Fk_ItemCategorySub_Name == null))
                    {
                        RenderItemRow(builder, 780, item, true);
                    }
                }
                // The closing heading appears when any item lacks a category, but only items
                // lacking both category and sub-category are listed under it. An item with no
                // category but with a sub-category was already listed under that sub-category's
                // parent, if that parent is in the list.
                if (items.Any(x => x.Fk_ItemCategory_Name == null))
                {
                    RenderGroupRow(builder, 858, ".No Ctg and Sub-Ctg");
                }
                foreach (var item in items.Where(x => x.Fk_ItemCategory_Name == null && x.Fk_ItemCategorySub_Name == null))
                {
                    RenderItemRow(builder, 863, item, true);
                }
            }

            // Flat mode: every item in list order, with no headings and with rounded prices.
            if (format.ShowCtgInBill == false && format.ShowSubCtgInBill == false)
            {
                foreach (var item in items)
                {
                    RenderItemRow(builder, 941, item, true);
                }
            }

            // The grand total adds the unrounded row values and keeps two decimals, while each
            // row's Total cell is rounded to a whole number. For two rows of 10.40 each, the rows
            // read 10 and 10 but the grand total reads 20.80.
            builder.OpenElement(1019, "tr");
            builder.AddAttribute(1020, "align", "center");
            builder.AddAttribute(1021, "id", "BTotalAmtFtSe");
            builder.OpenElement(1022, "th");
            builder.AddAttribute(1023, "class", "BTotalAmtFtSe");
            builder.AddAttribute(1024, "colspan", "9");
            builder.AddAttribute(1025, "style", "font-size:" + format.TotalAmtFtSe + ";border-right-style:solid; border-width:thin; border-color:black;");
            builder.AddContent(1026, "GrandTotal");
            builder.CloseElement();
            builder.OpenElement(1028, "th");
            builder.AddAttribute(1029, "class", "BTotalAmtFtSe");
            builder.AddAttribute(1030, "style", "font-size:" + format.TotalAmtFtSe + "; border-width:thin; border-color:black;");
            // The rupee sign is written as markup before the amount span. AddContent then renders
            // the decimal itself with its default formatting.
            builder.AddMarkupContent(1031, "\r\n                    ₹");
            builder.OpenElement(1032, "span");
            builder.AddAttribute(1033, "id", "BlAtNr");
            // Sum over nullable values skips nulls and returns 0 for an empty list; the total is
            // shown to the paisa, as on the bill tab and the thermal bill.
            builder.AddContent(1034, Math.Round(Convert.ToDecimal(items.Sum(x => x.SPAfterTaxNetQty)), 2));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // The InWords label and the words themselves take two full-width rows of the same
            // table, each spanning all ten columns.
            builder.OpenElement(1036, "tr");
            builder.AddAttribute(1037, "style", "text-align:left");
            builder.OpenElement(1038, "th");
            builder.AddAttribute(1039, "class", "BTotalAmtInWordsFtSe");
            builder.AddAttribute(1040, "colspan", "10");
            builder.AddAttribute(1041, "style", "font-size:" + format.TotalAmtInWordsFtSe + ";padding-left:3px;border-top-style:solid; border-width:thin; border-color:black;");
            builder.AddContent(1042, "InWords:");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(1044, "tr");
            builder.AddAttribute(1045, "style", "text-align:left");
            builder.OpenElement(1046, "th");
            builder.AddAttribute(1047, "class", "BTotalAmtInWordsFtSe");
            builder.AddAttribute(1048, "colspan", "10");
            builder.AddAttribute(1049, "style", "font-size:" + format.TotalAmtInWordsFtSe + ";padding-left:3px;");
            builder.AddMarkupContent(1050, "\r\n                    INR ");
            builder.OpenElement(1051, "span");
            builder.AddAttribute(1052, "id", "BlAtWd");
            // The words of the same figure as above.
            builder.AddContent(1053, NumberToWordsHelper.ConvertAmountToWords(Math.Round(Convert.ToDecimal(items.Sum(x => x.SPAfterTaxNetQty)), 2)));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Tax summary, shown only when the flag is true and TaxList is not null; an empty list
            // still draws the box with just the word Sale. Every entry runs on in the one cell:
            // @rate%=price, then the first tax name and amount, and then a second name and amount
            // when TaxName22 is set.
            if (format.ShowTaxBreakUp == true && info.TaxList != null)
            {
                builder.OpenElement(1054, "div");
                builder.AddAttribute(1055, "id", "BTaxBreakUp");
                builder.AddAttribute(1056, "style", "font-size:" + format.TaxBreakUpFtSe);
                builder.OpenElement(1057, "table");
                builder.AddAttribute(1058, "cellspacing", "0");
                builder.AddAttribute(1059, "cellpadding", "0");
                builder.AddAttribute(1060, "style", "width: 100%; border-left-style: solid; border-right-style: solid; border-width: thin; border-color: black;");
                builder.OpenElement(1061, "tr");
                builder.OpenElement(1062, "td");
                builder.AddMarkupContent(1063, "\r\n                            Sale\r\n");
                // Amounts here are rounded to whole rupees with Math.Round's default banker's
                // rounding, while the rate prints as given. For rate 18, price 1000.40 and two
                // parts of 90.50 each, the entry reads @18%=1000 followed by each name with =90,
                // because 90.50 rounds to the even 90.
                foreach (var tax in info.TaxList)
                {
                    builder.AddMarkupContent(1064, "<span>@</span>");
                    builder.AddContent(1065, tax.TaxRate21);
                    builder.AddMarkupContent(1066, "<span>%=</span>");
                    builder.AddContent(1067, Math.Round(Convert.ToDecimal(tax.ItemTotalPrice)));
                    builder.AddMarkupContent(1068, " <span></span>");
                    builder.AddContent(1069, tax.TaxName21);
                    builder.AddMarkupContent(1070, "<span>=</span>");
                    builder.AddContent(1071, Math.Round(Convert.ToDecimal(tax.TaxAmount21)));
                    builder.AddMarkupContent(1072, " <span></span>");
                    // The second part is tested by its name being non-null, not by its amount, so
                    // a named part with a zero amount still prints as =0.
                    if (tax.TaxName22 != null)
                    {
                        builder.AddContent(1073, tax.TaxName22);
                        builder.AddMarkupContent(1074, "<span>=</span>");
                        builder.AddContent(1075, Math.Round(Convert.ToDecimal(tax.TaxAmount22)));
                        builder.AddMarkupContent(1076, "<span></span>");
                    }
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            // Bank detail is its own bordered table: a fixed label cell spanning two columns
            // followed by the configured text spanning ten. Only the cells carry a top border, and
            // the table has no bottom border of its own.
            if (format.ShowBankDetail == true)
            {
                builder.OpenElement(1077, "table");
                builder.AddAttribute(1078, "id", "BBankDetail");
                builder.AddAttribute(1079, "cellspacing", "0");
                builder.AddAttribute(1080, "cellpadding", "0");
                builder.AddAttribute(1081, "style", "font-size:" + format.BankDetailFtSe + "; width:100%; border-left-style:solid;border-right-style:solid; border-width:thin; border-color:black;");
                builder.OpenElement(1082, "tr");
                builder.AddMarkupContent(1083, "<th colspan=\"2\" style=\"padding-left:3px;text-align:left;border-top-style:solid; border-width:thin; border-color:black;\">\r\n                        Bank Detail:\r\n                    </th>\r\n\r\n                    ");
                builder.OpenElement(1084, "th");
                builder.AddAttribute(1085, "id", "BBankDetailText");
                builder.AddAttribute(1086, "colspan", "10");
                builder.AddAttribute(1087, "style", "text-align:left;border-top-style:solid; border-width:thin; border-color:black;");
                builder.AddContent(1088, format.BankDetailText);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            if (format.ShowTermsCondition == true)
            {
                builder.OpenElement(1089, "table");
                builder.AddAttribute(1090, "id", "BTermsCondition");
                builder.AddAttribute(1091, "cellspacing", "0");
                builder.AddAttribute(1092, "cellpadding", "0");
                builder.AddAttribute(1093, "style", "width:100%;border-style:solid; border-width:thin; border-color:black;");
                builder.OpenElement(1094, "tr");
                builder.OpenElement(1095, "th");
                builder.AddAttribute(1096, "id", "BTermConditionFtSe");
                builder.AddAttribute(1097, "style", "font-size:" + format.TermConditionFtSe + ";text-align:left; padding-left:3px; border-width:thin; border-color:black;");
                // The entity is in raw markup, so the browser decodes it and the heading reads
                // Terms & Condition:.
                builder.AddMarkupContent(1098, "\r\n                        Terms &amp; Condition:\r\n                    ");
                builder.CloseElement();
                builder.CloseElement();
                // All seven configured terms are always rendered as rows. A term whose text is
                // empty or null renders no text, which leaves a blank line in its slot.
                var terms = new[]
                {
                    format.TermCondition1Text,
                    format.TermCondition2Text,
                    format.TermCondition3Text,
                    format.TermCondition4Text,
                    format.TermCondition5Text,
                    format.TermCondition6Text,
                    format.TermCondition7Text
                };
                for (int n = 0; n < terms.Length; n++)
                {
                    builder.OpenElement(1100, "tr");
                    builder.OpenElement(1101, "td");
                    builder.AddAttribute(1102, "class", "BTermConditionTextFtSe");
                    // The id is built from the one-based slot: n = 0 gives BTermCondition1Text and
                    // n = 6 gives BTermCondition7Text, matching TermCondition1Text to
                    // TermCondition7Text.
                    builder.AddAttribute(1103, "id", "BTermCondition" + (n + 1) + "Text");
                    builder.AddAttribute(1104, "style", "font-size:" + format.TermConditionTextFtSe + ";padding-left:3px;");
                    builder.AddContent(1105, terms[n]);
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
            }

            // Give/receive summary: one row per item whose IsAddBillItemToGiveReceive is true,
            // with GetValueOrDefault treating null as false. The header row is drawn even when no
            // item qualifies.
            if (format.ShowBillGiveReceiveSummary == true)
            {
                builder.OpenElement(1148, "table");
                builder.AddAttribute(1149, "cellspacing", "0");
                builder.AddAttribute(1150, "cellpadding", "0");
                builder.AddAttribute(1151, "style", "width:100%; border-left-style:solid;border-right-style:solid;border-bottom-style:solid; border-width:thin; border-color:black;");
                builder.OpenElement(1152, "tr");
                builder.AddAttribute(1153, "align", "center");
                foreach (var heading in new[] { "Item", "Existing", "Supplied", "Returned", "Balance" })
                {
                    builder.OpenElement(1154, "th");
                    builder.AddAttribute(1155, "style", headStyle);
                    builder.AddContent(1156, heading);
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.OpenElement(1174, "tbody");
                string summaryCellStyle = "font-size:" + format.ItemTableDataFtSe + ";border-right-style:solid; border-width:thin; border-color:black;";
                foreach (var item in items.Where(x => x.IsAddBillItemToGiveReceive.GetValueOrDefault()))
                {
                    builder.OpenElement(1175, "tr");
                    builder.AddAttribute(1176, "align", "center");
                    // Balance is opening plus supplied minus returned, with each null taken as 0,
                    // so opening 5, supplied 3 and returned 2 give 6. The other cells show the raw
                    // values, so a null quantity gives an empty cell while the balance is still a
                    // number.
                    foreach (var value in new object[] { item.ItemName, item.ReceiveGiveOpeningQty, item.ItemQty, item.ReceivedQty, (item.ReceiveGiveOpeningQty ?? 0) + (item.ItemQty ?? 0) - (item.ReceivedQty ?? 0) })
                    {
                        builder.OpenElement(1177, "td");
                        builder.AddAttribute(1178, "style", summaryCellStyle);
                        // The F format gives fixed-point output with the current culture's default
                        // number of decimals, two in most cultures, so 6 prints as 6.00. ItemName
                        // is a string, which ignores the format, and a null argument formats as
                        // empty text.
                        builder.AddContent(1179, string.Format("{0:F}", value));
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
            }

            // The signature table is always emitted; with both flags off it is an empty bordered
            // box. Each signature is a 40px-high row, with the receiver's label on the left and
            // the authorised one on the right.
            builder.OpenElement(1196, "table");
            builder.AddAttribute(1197, "cellspacing", "0");
            builder.AddAttribute(1198, "cellpadding", "0");
            builder.AddAttribute(1199, "style", "width:100%;border-style:solid; border-width:thin; border-color:black; ");
            if (format.ShowReceiverSign == true)
            {
                builder.OpenElement(1200, "tr");
                builder.AddAttribute(1201, "id", "BReceiverSign");
                builder.OpenElement(1202, "th");
                builder.AddAttribute(1203, "id", "BReceiverSignFtSe");
                builder.AddAttribute(1204, "style", "font-size:" + format.ReceiverSignFtSe + ";height:40px;text-align:left;border-bottom-style:solid; border-width:thin; border-color:black;");
                builder.AddContent(1205, "ReceiverSign");
                builder.CloseElement();
                builder.CloseElement();
            }
            if (format.ShowAuthorisedSign == true)
            {
                builder.OpenElement(1206, "tr");
                builder.AddAttribute(1207, "id", "BAuthorisedSign");
                builder.OpenElement(1208, "th");
                builder.AddAttribute(1209, "id", "BAuthorisedSignFtSe");
                builder.AddAttribute(1210, "style", "font-size:" + format.AuthorisedSignFtSe + ";height:40px;text-align:right;border-width:thin; border-color:black;");
                builder.AddContent(1211, "AuthorisedSign");
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();

            // The footer text is fixed; only its visibility and font size come from the format.
            if (format.ShowFooter == true)
            {
                builder.OpenElement(1212, "div");
                builder.AddAttribute(1213, "style", "padding-top:10px; text-align:center;");
                builder.OpenElement(1214, "h4");
                builder.AddAttribute(1215, "id", "BFooter");
                builder.AddAttribute(1216, "style", "font-size:" + format.FooterFtSe + ";");
                builder.AddContent(1217, "This is computer generated invoice");
                builder.CloseElement();
                builder.CloseElement();
            }
            // These close PrintInv and then the outer container opened at the top. Every
            // OpenElement in this method needs its matching CloseElement, or the frames that
            // follow nest inside the wrong element.
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Writes one heading row that spans all ten item columns. OpenRegion gives the row its own
        /// sequence-number space, so the fixed numbers 0 to 4 inside cannot collide with the
        /// caller's, and the caller's sequence argument marks which call site produced the region.
        /// It reads the font size from Model.CsBillFormat itself.
        /// </summary>
        private void RenderGroupRow(RenderTreeBuilder builder, int sequence, string title)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "tr");
            builder.OpenElement(1, "th");
            builder.AddAttribute(2, "colspan", "10");
            builder.AddAttribute(3, "style", "font-size:" + Model.CsBillFormat.ItemTableDataFtSe + ";border-bottom-style:solid; border-width:thin; border-color:black;");
            builder.AddContent(4, title);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Writes one ten-cell item row in its own region, with the columns in the same order as
        /// the headings. roundPrice decides only whether the Price cell is rounded to a whole
        /// number; the discount, tax and total cells are always rounded. It also advances the
        /// shared serial counter and writes 0 into any null tax amount on the item.
        /// </summary>
        private void RenderItemRow(RenderTreeBuilder builder, int sequence, billcustomeritem item, bool roundPrice)
        {
            var format = Model.CsBillFormat;
            string cellStyle = "font-size:" + format.ItemTableDataFtSe + ";border-bottom-style:solid;border-right-style:solid; border-width:thin; border-color:black;";

            builder.OpenRegion(sequence);
            builder.OpenElement(0, "tr");
            builder.AddAttribute(1, "align", "center");

            builder.OpenElement(2, "td");
            builder.AddAttribute(3, "class", "BItemTableDataFtSe");
            builder.AddAttribute(4, "style", cellStyle);
            // Turns the reset value 0 into 1 so that the first row is numbered 1. By every later
            // row, srno is already at least 2.
            if (srno == 0)
            {
                srno = 1;
            }
            builder.AddContent(5, srno);
            builder.CloseElement();

            builder.OpenElement(6, "td");
            builder.AddAttribute(7, "class", "BItemTableDataFtSe");
            builder.AddAttribute(8, "style", cellStyle);
            builder.AddContent(9, item.ItemName);
            builder.CloseElement();

            // HSN prints as it is, and SAC is added after a slash only when it is not null. An
            // item with both reads HSN/SAC, and one with only SAC reads /SAC.
            builder.OpenElement(10, "td");
            builder.AddAttribute(11, "class", "BItemTableDataFtSe");
            builder.AddAttribute(12, "style", cellStyle);
            builder.AddContent(13, item.HSN);
            if (item.SAC != null)
            {
                builder.AddMarkupContent(14, "<span>/</span>");
                builder.AddContent(15, item.SAC);
            }
            builder.CloseElement();

            builder.OpenElement(16, "td");
            builder.AddAttribute(17, "class", "BItemTableDataFtSe");
            builder.AddAttribute(18, "style", cellStyle);
            builder.AddContent(19, item.ItemQty);
            builder.CloseElement();

            builder.OpenElement(20, "td");
            builder.AddAttribute(21, "class", "BItemTableDataFtSe");
            builder.AddAttribute(22, "style", cellStyle);
            builder.AddContent(23, item.ItemUnit);
            builder.CloseElement();

            builder.OpenElement(24, "td");
            builder.AddAttribute(25, "class", "BItemTableDataFtSe");
            builder.AddAttribute(26, "style", cellStyle);
            if (roundPrice)
            {
                // Math.Round with no digits rounds to a whole number using banker's rounding, so
                // 12.5 shows as 12 and 13.5 as 14. A null price, where the field allows one,
                // becomes 0 through Convert.ToDecimal.
                builder.AddContent(27, Math.Round(Convert.ToDecimal(item.SPBeforeTax)));
            }
            else
            {
                builder.AddContent(28, item.SPBeforeTax);
            }
            builder.CloseElement();

            builder.OpenElement(29, "td");
            builder.AddAttribute(30, "class", "BItemTableDataFtSe");
            builder.AddAttribute(31, "style", cellStyle);
            // The per-unit discount (all five parts, as on the bill tab) is rounded first, then
            // multiplied by quantity and rounded again. For 2.5 × 4 this gives 2 × 4 = 8, not 10.
            decimal discount = Math.Round(Convert.ToDecimal(item.DiscSPAmountPerQty + item.DiscSPCashAmtPerQty + item.DiscSPTradeAmtPerQty + item.DiscItemAmt + item.DiscBillAmt));
            // ItemQty is nullable, so a null quantity makes the product null, and
            // Convert.ToDecimal turns that into 0. In that case the total discount shows 0.
            decimal totalDiscount = Math.Round(Convert.ToDecimal(discount * item.ItemQty));
            // ShowItemTotalDis chooses between the whole-line figure and the per-unit figure. The
            // same flag also switches the tax column below.
            builder.AddContent(32, format.ShowItemTotalDis ? totalDiscount : discount);
            builder.CloseElement();

            builder.OpenElement(33, "td");
            builder.AddAttribute(34, "class", "BItemTableDataFtSe");
            builder.AddAttribute(35, "style", cellStyle);
            // Each call passes a distinct sequence, which RenderTax uses as the number of its
            // region, so the four regions stay distinct even when some are skipped.
            RenderTax(builder, 36, false, item.TaxRate21, item.TaxName21, item.TaxAmount21);
            RenderTax(builder, 37, true, item.TaxRate22, item.TaxName22, item.TaxAmount22);
            RenderTax(builder, 38, true, item.TaxRate23, item.TaxName23, item.TaxAmount23);
            RenderTax(builder, 39, true, item.TaxRate24, item.TaxName24, item.TaxAmount24);
            builder.CloseElement();

            builder.OpenElement(40, "td");
            builder.AddAttribute(41, "class", "BItemTableDataFtSe");
            builder.AddAttribute(42, "style", cellStyle);
            // Nulls are replaced before summing because lifted addition on nullable values gives
            // null if any part is null, and Convert.ToDecimal would then turn the whole sum into
            // 0. These assignments write into the item itself, so the model keeps the zeros after
            // rendering.
            item.TaxAmount21 ??= 0;
            item.TaxAmount22 ??= 0;
            item.TaxAmount23 ??= 0;
            item.TaxAmount24 ??= 0;
            // The four amounts are treated as per-unit values, because the line total multiplies
            // their rounded sum by quantity. Amounts of 4.5 and 4.5 give 9, and with quantity 3
            // the total is 27.
            decimal itemTax = Math.Round(Convert.ToDecimal(item.TaxAmount21 + item.TaxAmount22 + item.TaxAmount23 + item.TaxAmount24));
            decimal totalTax = Math.Round(Convert.ToDecimal(itemTax * item.ItemQty));
            // A per-unit tax of zero leaves the cell empty instead of printing 0. That includes a
            // sum that rounds to 0, such as 0.4, because the test uses the rounded sum in both
            // display modes.
            if (itemTax != 0)
            {
                builder.AddContent(43, format.ShowItemTotalDis ? totalTax : itemTax);
            }
            builder.CloseElement();

            builder.OpenElement(44, "td");
            builder.AddAttribute(45, "class", "BItemTableDataFtSe");
            builder.AddAttribute(46, "style", "font-size:" + format.ItemTableDataFtSe + ";border-bottom-style:solid;border-width:thin; border-color:black;");
            // The row total is rounded to a whole number, unlike the grand total, which keeps two
            // decimals.
            builder.AddContent(47, Math.Round(Convert.ToDecimal(item.SPAfterTaxNetQty)));
            builder.CloseElement();

            builder.CloseElement();
            builder.OpenElement(48, "span");
            // Advancing the counter after the row is written means the next row, in whatever
            // group, gets the next number.
            srno++;
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Appends one tax entry to the current Tax cell in the form rate%|name|₹amount, with the
        /// amount rounded to a whole number and the rate and name printed as given. With rate 9,
        /// name X and amount 44.5, it writes 9%|X|₹44. It is static and reads nothing from the
        /// component.
        /// </summary>
        private static void RenderTax(RenderTreeBuilder builder, int sequence, bool lineBreak, object rate, string name, decimal? amount)
        {
            // A zero amount skips the whole tax entry, including its line break. An entry after a
            // skipped one still starts with a break because lineBreak is fixed by position. A null
            // amount is skipped the same way.
            if (amount == null || amount == 0)
            {
                return;
            }
            // Opening the region only after the early return means a skipped entry emits no frames
            // at all.
            builder.OpenRegion(sequence);
            if (lineBreak)
            {
                builder.AddMarkupContent(0, "<br>");
            }
            builder.AddContent(1, rate);
            builder.AddMarkupContent(2, "<span>%|</span>");
            builder.AddContent(3, name);
            builder.AddMarkupContent(4, "<span>|₹</span>");
            builder.AddContent(5, Math.Round(Convert.ToDecimal(amount)));
            builder.CloseRegion();
        }
    }
}
