/*
 * A settings record for one A4 invoice layout, grouping printed text such as header, address, tax
 * numbers, terms and bank details with a show flag and a font size for each invoice section.
 * System.ComponentModel.DataAnnotations attributes set the key, the length limits and the
 * concurrency token, and the PelmeNia.ModelValidation attributes mark how each property is treated
 * in forms and lists. Below the layout settings sit nullable status and audit fields, the CompId
 * and CompGroupId links, and PosId, which ties a format to a Pos record.
 */
using PelmeNia.ModelValidation;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace CalteMex.Models.ViewPos
{
    /// <summary>
    /// The string "APIPos" here is the same one passed first to FormDropdown on PosId, so renaming
    /// it in one place leaves the two out of step.
    /// </summary>
    [ApiName("APIPos")]
    [TableDisplayName("A4 Format")]
    public class invoicea4format
    {
        /// <summary>
        /// Id is the primary key. Its 450-character limit is shared with Label, LogoName, Remarks,
        /// DeletedBy and PosId.
        /// </summary>
        [Key, StringLength(450)]
        [ListFieldHidden]
        public string? Id { get; set; }

        [StringLength(450)]
        [ListFieldIgnore]
        public string? Label { get; set; }

        [StringLength(50)]
        public string? Name { get; set; }

        /// <summary>
        /// Each StringLength is a maximum checked during DataAnnotations validation, so a
        /// 201-character HeaderText fails while 200 passes. A null value is not checked against the
        /// length.
        /// </summary>
        [StringLength(200), DisplayName("Header_Text")]
        public string? HeaderText { get; set; }

        [StringLength(450), DisplayName("Logo")]
        public string? LogoName { get; set; }

        /// <summary>
        /// The logo sizes have no initializer, so they start as null, unlike the font sizes further
        /// down, which start at 16.
        /// </summary>
        [DisplayName("Logo_Width")]
        public int? LogoWidth { get; set; }

        [DisplayName("Logo_Height")]
        public int? LogoHeight { get; set; }

        [StringLength(100), DisplayName("Tag_Line_Text")]
        public string? TagLineText { get; set; }

        [StringLength(200), DisplayName("Footer_Text")]
        public string? FooterText { get; set; }

        [StringLength(500), DisplayName("Address_Text")]
        public string? AddressText { get; set; }

        [StringLength(50), DisplayName("Email_Text")]
        public string? EmailText { get; set; }

        [StringLength(15), DisplayName("Phone_Text")]
        public string? PhoneText { get; set; }

        [StringLength(100), DisplayName("GST_Text")]
        public string? GSTText { get; set; }

        [StringLength(50), DisplayName("FAX_Text")]
        public string? FaxText { get; set; }

        /// <summary>
        /// This property is named Pan, without the Text suffix its siblings use, but its
        /// DisplayName still follows the "_Text" pattern.
        /// </summary>
        [StringLength(200), DisplayName("PAN_Text")]
        public string? Pan { get; set; }

        [StringLength(100), DisplayName("State_Text")]
        public string? StateText { get; set; }

        /// <summary>
        /// Despite the Show prefix, this is a 500-character string rather than a bool like the
        /// other Show flags. Its font size is TotalAmtInWordsFtSe.
        /// </summary>
        [StringLength(500), DisplayName("Show_TotalAmt_InWords")]
        public string? ShowTotalAmtInWords { get; set; }

        /// <summary>
        /// There are exactly seven fixed term slots, each up to 500 characters. ShowTermsCondition
        /// is the only visibility flag in the class for this group.
        /// </summary>
        [StringLength(500), DisplayName("Term_Condition_1")]
        public string? TermCondition1Text { get; set; }

        [StringLength(500), DisplayName("Term_Condition_2")]
        public string? TermCondition2Text { get; set; }

        [StringLength(500), DisplayName("Term_Condition_3")]
        public string? TermCondition3Text { get; set; }

        [StringLength(500), DisplayName("Term_Condition_4")]
        public string? TermCondition4Text { get; set; }

        [StringLength(500), DisplayName("Term_Condition_5")]
        public string? TermCondition5Text { get; set; }

        [StringLength(500), DisplayName("Term_Condition_6")]
        public string? TermCondition6Text { get; set; }

        [StringLength(500), DisplayName("Term_Condition_7")]
        public string? TermCondition7Text { get; set; }

        [StringLength(200), DisplayName("Bank_Detail")]
        public string? BankDetailText { get; set; }

        [StringLength(50), DisplayName("UPI")]
        public string? UPIPayText { get; set; }

        [StringLength(200), DisplayName("UPI_Scan_Code")]
        public string? UPIPayScanCode { get; set; }

        /// <summary>
        /// From here on, most sections come as a pair: a non-nullable bool defaulting to true and a
        /// nullable int font size defaulting to 16. A freshly constructed instance therefore shows
        /// every section at size 16. The initializers run only at construction, so a binder or
        /// deserializer that sets null afterwards leaves a font size null.
        /// </summary>
        [DisplayName("Show_Header")]
        public bool ShowHeader { get; set; } = true;

        [DisplayName("Header_FontSize")]
        public int? HeaderFtSe { get; set; } = 16;

        [DisplayName("Show_Logo")]
        public bool ShowLogo { get; set; } = true;

        [DisplayName("Tag_Line_FontSize")]
        public int? TagLineFtSe { get; set; } = 16;

        [DisplayName("Show_Tag_Line")]
        public bool ShowTagLine { get; set; } = true;

        [DisplayName("ShowFooter")]
        public bool ShowFooter { get; set; } = true;

        [DisplayName("Footer_FontSize")]
        public int? FooterFtSe { get; set; } = 16;

        [DisplayName("Shoe_Address")]
        public bool ShowAddress { get; set; } = true;

        [DisplayName("Address_Font_Size")]
        public int? AddressFtSe { get; set; } = 16;

        [DisplayName("Show_Email")]
        public bool ShowEmail { get; set; } = true;

        [DisplayName("Email_FontSize")]
        public int? EmailFtSe { get; set; } = 16;

        [DisplayName("Show_Phone")]
        public bool ShowPhone { get; set; } = true;

        [DisplayName("Phone_Font_Size")]
        public int? PhoneFtSe { get; set; } = 16;

        [DisplayName("Show_GST")]
        public bool ShowGST { get; set; } = true;

        [DisplayName("GST_Font_Size")]
        public int? GSTFtSe { get; set; } = 16;

        [DisplayName("Show_FAX")]
        public bool ShowFax { get; set; } = true;

        [DisplayName("FAX_FontSize")]
        public int? FaxFtSe { get; set; } = 16;

        [DisplayName("Show_Tax_Invoice")]
        public bool ShowTaxInvoice { get; set; } = true;

        [DisplayName("Tax_Invoice_FontSize")]
        public int? TaxInvoiceFtSe { get; set; } = 16;

        [DisplayName("Show_Inv_No")]
        public bool ShowInvNo { get; set; } = true;

        [DisplayName("Inv_No_FontSize")]
        public int? InvNoFtSe { get; set; } = 16;

        [DisplayName("Show_DateTime")]
        public bool ShowDateTime { get; set; } = true;

        [DisplayName("DateTime_FontSize")]
        public int? DateTimeFtSe { get; set; } = 16;

        /// <summary>
        /// Unlike the other pairs, the PAN font size comes before its Show flag. The two still
        /// belong together.
        /// </summary>
        [DisplayName("PAN_FontSize")]
        public int? PanFtSe { get; set; } = 16;

        [DisplayName("Show_PAN")]
        public bool ShowPan { get; set; } = true;

        [DisplayName("Show_State")]
        public bool ShowState { get; set; } = true;

        [DisplayName("State_FontSize")]
        public int? StateFtSe { get; set; } = 16;

        [DisplayName("Show_BilledTo")]
        public bool ShowBilledTo { get; set; } = true;

        [DisplayName("BilledTo_FontSize")]
        public int? BilledToFtSe { get; set; } = 16;

        /// <summary>
        /// The GST, phone and address flags for BilledTo, and the same three for DeliveredTo, have
        /// no font-size property of their own. Only BilledToFtSe and DeliveredToFtSe exist for
        /// those blocks.
        /// </summary>
        [DisplayName("Show_BilledTo_GST")]
        public bool ShowBilledToGSTNo { get; set; } = true;

        [DisplayName("Show_BilledTo_Phone")]
        public bool ShowBilledToPhone { get; set; } = true;

        [DisplayName("Show_BilledTo_Address")]
        public bool ShowBilledToAddress { get; set; } = true;

        [DisplayName("Show_DeliveredTo")]
        public bool ShowDeliveredTo { get; set; } = true;

        [DisplayName("DeliveredTo_FontSize")]
        public int? DeliveredToFtSe { get; set; } = 16;

        [DisplayName("Show_DeliveredTo_GST")]
        public bool ShowDeliveredToGSTNo { get; set; } = true;

        [DisplayName("Show_DeliveredTo_Phone")]
        public bool ShowDeliveredToPhone { get; set; } = true;

        [DisplayName("Show_DeliveredTo_Address")]
        public bool ShowDeliveredToAddress { get; set; } = true;

        /// <summary>
        /// The item table has separate head and data font sizes but no show flag in this class.
        /// </summary>
        [DisplayName("Item_TableHead_FontSize")]
        public int? ItemTableHeadFtSe { get; set; } = 16;

        [DisplayName("Item_TableData_FontSize")]
        public int? ItemTableDataFtSe { get; set; } = 16;

        [DisplayName("Show_TotalAmt")]
        public bool ShowTotalAmt { get; set; } = true;

        [DisplayName("TotalAmt_FontSize")]
        public int? TotalAmtFtSe { get; set; } = 16;

        [DisplayName("Show_SalesBy")]
        public bool ShowSalesBy { get; set; } = true;

        [DisplayName("Sale_By_FontSize")]
        public int? SalesByFtSe { get; set; } = 16;

        [DisplayName("Show_Bill_Status")]
        public bool ShowBillStatus { get; set; } = true;

        [DisplayName("Bill_Status_FontSize")]
        public int? BillStatusFtSe { get; set; } = 16;

        [DisplayName("Show_TaxBreakUp")]
        public bool ShowTaxBreakUp { get; set; } = true;

        [DisplayName("Tax_BreakUp_FontSize")]
        public int? TaxBreakUpFtSe { get; set; } = 16;

        [DisplayName("Show_Folio_No")]
        public bool ShowFolioNo { get; set; } = true;

        [DisplayName("Folio_No_FontSize")]
        public int? FolioNoFtSe { get; set; } = 16;

        [DisplayName("Show_Bill_No")]
        public bool ShowBillNo { get; set; } = true;

        [DisplayName("Bill_No_FontSize")]
        public int? BillNoFtSe { get; set; } = 16;

        [DisplayName("Total_Amt_InWords_FontSize")]
        public int? TotalAmtInWordsFtSe { get; set; } = 16;

        [DisplayName("Show_Term_Condition")]
        public bool ShowTermsCondition { get; set; } = true;

        /// <summary>
        /// This flag has no matching font-size property.
        /// </summary>
        [DisplayName("Show_Bill_Give_Receive_Summary")]
        public bool ShowBillGiveReceiveSummary { get; set; } = true;

        /// <summary>
        /// The terms use two sizes: this one for the heading, and TermConditionTextFtSe for the
        /// seven term texts.
        /// </summary>
        [DisplayName("Term_Condition_Heading_FontSize")]
        public int? TermConditionFtSe { get; set; } = 16;

        [DisplayName("Term_Condition_FontSize")]
        public int? TermConditionTextFtSe { get; set; } = 16;

        [DisplayName("Show_Bank_Detail")]
        public bool ShowBankDetail { get; set; } = true;

        [DisplayName("Bank_Detail_FontSize")]
        public int? BankDetailFtSe { get; set; } = 16;

        [DisplayName("Show_UPI")]
        public bool ShowUPIPay { get; set; } = true;

        [DisplayName("UPI_FontSize")]
        public int? UPIPayFtSe { get; set; } = 16;

        [DisplayName("Show_ReceiverSign")]
        public bool ShowReceiverSign { get; set; } = true;

        [DisplayName("ReceiverSign_FontSize")]
        public int? ReceiverSignFtSe { get; set; } = 16;

        [DisplayName("Show_AuthorisedSign")]
        public bool ShowAuthorisedSign { get; set; } = true;

        [DisplayName("Authorised_Sign_FontSize")]
        public int? AuthorisedSignFtSe { get; set; } = 16;

        /// <summary>
        /// This is the only font size without a DisplayName attribute, so System.ComponentModel
        /// consumers see the plain property name for it. It defaults to 16 like the others.
        /// </summary>
        public int? InvoiceSectionFtSe { get; set; } = 16;

        /// <summary>
        /// Remarks is the only property with a custom ErrorMessage. Text longer than 450 characters
        /// reports that message instead of the default one.
        /// </summary>
        [StringLength(450, ErrorMessage = "You can enter only 450 characters long!")]
        public string? Remarks { get; set; }

        /// <summary>
        /// Every property in this status and audit block is marked FormIgnore. They are nullable
        /// bools, so each can be true, false or unset.
        /// </summary>
        [DisplayName("Global_Status")]
        [FormIgnore]
        public bool? GlobalStatus { get; set; }

        [DisplayName("Select_Status"), FormIgnore, ListFieldIgnore]
        public bool? SelectStatus { get; set; }

        [DisplayName("Verified_Status"), FormIgnore]
        public bool? VerifiedStatus { get; set; }

        /// <summary>
        /// This uses .NET custom date format specifiers: the day, a three-letter month
        /// abbreviation, a four-digit year, then 12-hour time with an AM/PM designator. The same
        /// pattern is repeated on ActivatedOn, CreatedOn and ModifiedOn.
        /// </summary>
        [DisplayName("Verified_On"), FormIgnore]
        [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
        public DateTime? VerifiedOn { get; set; }

        [DisplayName("Verified_By"), FormIgnore]
        public string? VerifiedBy { get; set; }

        [DisplayName("Active_Status"), FormIgnore]
        public bool? ActiveStatus { get; set; }

        [DisplayName("Activated_On"), FormIgnore]
        [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
        public DateTime? ActivatedOn { get; set; }

        [DisplayName("Activated_By"), FormIgnore]
        public string? ActivatedBy { get; set; }

        /// <summary>
        /// IsDeleted is excluded from both the form and the list. DeletedOn and DeletedBy carry
        /// only FormIgnore.
        /// </summary>
        [FormIgnore, ListFieldIgnore]
        public bool? IsDeleted { get; set; }

        [FormIgnore]
        public DateTime? DeletedOn { get; set; }

        [StringLength(450), FormIgnore]
        public string? DeletedBy { get; set; }

        [DisplayName("Created_On"), FormIgnore]
        [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
        public DateTime? CreatedOn { get; set; }

        [DisplayName("Created_By"), FormIgnore]
        public string? CreatedBy { get; set; }

        [DisplayName("Modified_On"), FormIgnore]
        [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
        public DateTime? ModifiedOn { get; set; }

        [DisplayName("Modified_By"), FormIgnore]
        public string? ModifiedBy { get; set; }

        /// <summary>
        /// This is a nullable counter. Nothing in this class increments it.
        /// </summary>
        [DisplayName("Modification_Frequency"), FormIgnore]
        public int? ModificationFrequency { get; set; }

        /// <summary>
        /// CompId is marked FormHidden rather than FormIgnore, and its name is the one listed in
        /// PosId's FormDropdown parameter array.
        /// </summary>
        [DisplayName("Business"), FormHidden]
        public string? CompId { get; set; }

        /// <summary>
        /// CompGroupId is hidden in the form and ignored in the list, and it has no length limit.
        /// </summary>
        [FormHidden, ListFieldIgnore]
        public string? CompGroupId { get; set; }

        /// <summary>
        /// The FormDropdown arguments are the API name, the relative path "Pos/DropDown/" and a C#
        /// collection expression naming CompId. Renaming CompId without updating this array breaks
        /// the link between them.
        /// </summary>
        [StringLength(450), DisplayName("Pos")]
        [FormDropdown("APIPos", "Pos/DropDown/", ["CompId"])]
        public string? PosId { get; set; }

        /// <summary>
        /// Under Entity Framework Core, Timestamp makes this a store-generated row version that is
        /// sent as the original value on update. A mismatch raises DbUpdateConcurrencyException, so
        /// callers must send back the byte array unchanged from their last read.
        /// </summary>
        [Timestamp, ConcurrencyCheck, FormIgnore, ListFieldIgnore]
        public byte[]? RowVersion { get; set; }

    }
}
