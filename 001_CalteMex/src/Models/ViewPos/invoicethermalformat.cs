/*
 * Holds the settings for one invoice thermal-print layout as plain properties, with no methods.
 * Text fields carry the content, and paired Show flags, which default to true, choose which
 * sections appear. Most flags have a nullable size property that defaults to 16. Audit and status
 * fields, owner ids (CompId, CompGroupId, PosId) and a RowVersion complete the record. Attributes
 * from DataAnnotations and PelmeNia.ModelValidation set lengths, labels and how each property is
 * treated in forms and lists.
 */
using PelmeNia.ModelValidation;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace CalteMex.Models.ViewPos
{
    /// <summary>
    /// The name "APIPos" is the same string passed as the first argument of FormDropdown on PosId.
    /// </summary>
    [ApiName("APIPos")]
    [TableDisplayName("Thermal Format")]
    public class invoicethermalformat
    {
        /// <summary>
        /// Key makes Id the primary key. It is a non-nullable string with no initializer, so a new
        /// instance holds null until Id is assigned.
        /// </summary>
        [Key]
        [StringLength(450)]
        [ListFieldHidden]
        public string Id { get; set; }
        [StringLength(450)]
        [ListFieldIgnore]
        public string? Label { get; set; }
        /// <summary>
        /// LogoImageName is the stored logo reference and is limited to 450 characters.
        /// </summary>
        [StringLength(450)]
        public string? LogoImageName { get; set; }
        /// <summary>
        /// NotMapped keeps LogoImage out of the table mapping, so any value set here is lost on
        /// save and reload.
        /// </summary>
        [NotMapped]
        public string? LogoImage { get; set; }
        [StringLength(50)]
        public string? Name { get; set; }
        [StringLength(200)]
        [DisplayName("Header_Text")]
        public string? HeaderText { get; set; }
        /// <summary>
        /// ShowLogo has no DisplayName and no size property, unlike most other Show flags.
        /// </summary>
        public bool ShowLogo { get; set; } = true;
        [DisplayName("Show_Header")]
        public bool ShowHeader { get; set; } = true;
        /// <summary>
        /// Size values are nullable and carry no Range attribute, so validation on this type
        /// accepts null, zero or negative values. A new instance starts at 16.
        /// </summary>
        [DisplayName("Header_Font_Size")]
        public int? HeaderFtSe { get; set; } = 16;
        [StringLength(200)]
        [DisplayName("Footer_Text")]
        public string? FooterText { get; set; }
        [DisplayName("Show_Footer")]
        public bool ShowFooter { get; set; } = true;
        [DisplayName("Footer_Font_Size")]
        public int? FooterFtSe { get; set; } = 16;
        [StringLength(500)]
        [DisplayName("Address_Text")]
        public string? AddressText { get; set; }
        [DisplayName("Show_Address")]
        public bool ShowAddress { get; set; } = true;
        [DisplayName("Address_Font_Size")]
        public int? AddressFtSe { get; set; } = 16;
        [StringLength(50)]
        [DisplayName("Email_Text")]
        public string? EmailText { get; set; }
        [DisplayName("Show_Email")]
        public bool ShowEmail { get; set; } = true;
        [DisplayName("Email_Font_Size")]
        public int? EmailFtSe { get; set; } = 16;
        /// <summary>
        /// StringLength(15) makes validation reject any phone text longer than 15 characters.
        /// </summary>
        [StringLength(15)]
        [DisplayName("Phone_Text")]
        public string? PhoneText { get; set; }
        [DisplayName("Show_Phone")]
        public bool ShowPhone { get; set; } = true;
        [DisplayName("Phone_Font_Size")]
        public int? PhoneFtSe { get; set; } = 16;
        [StringLength(100)]
        [DisplayName("GST_Text")]
        public string? GSTText { get; set; }
        [DisplayName("Show_GST")]
        public bool ShowGST { get; set; } = true;
        [DisplayName("GST_Font_Size")]
        public int? GSTFtSe { get; set; } = 16;
        [DisplayName("Show_Billed_To")]
        public bool ShowBilledTo { get; set; } = true;
        [DisplayName("Billed_To_Font_Size")]
        public int? BilledToFtSe { get; set; } = 16;
        [DisplayName("Show_Table")]
        public bool ShowTable { get; set; } = true;
        [DisplayName("Table_Font_Size")]
        public int? TableFtSe { get; set; } = 16;
        [DisplayName("Show_Folio_No")]
        public bool ShowFolioNo { get; set; } = true;
        [DisplayName("Folio_No_Font_Size")]
        public int? FolioNoFtSe { get; set; } = 16;
        [DisplayName("Show_Inv_No")]
        public bool ShowInvNo { get; set; } = true;
        [DisplayName("Inv_No_Font_Size")]
        public int? InvNoFtSe { get; set; } = 16;
        [DisplayName("Show_Bill_No")]
        public bool ShowBillNo { get; set; } = true;
        [DisplayName("Bill_No_Font_Size")]
        public int? BillNoFtSe { get; set; } = 16;
        [DisplayName("Show_Bill_Status")]
        public bool ShowBillStatus { get; set; } = true;
        [DisplayName("Bill_Status_Font_Size")]
        public int? BillStatusFtSe { get; set; } = 16;
        [DisplayName("Show_DateTime")]
        public bool ShowDateTime { get; set; } = true;
        [DisplayName("DateTime_Font_Size")]
        public int? DateTimeFtSe { get; set; } = 16;
        [DisplayName("Show_Sales_By")]
        public bool ShowSalesBy { get; set; } = true;
        [DisplayName("Sales_By_Font_Size")]
        public int? SalesByFtSe { get; set; } = 16;
        /// <summary>
        /// These two sizes are set apart from TableFtSe, and both default to 16.
        /// </summary>
        [DisplayName("Item_Table_Head_Font_Show")]
        public int? ItemTableHeadFtSe { get; set; } = 16;
        [DisplayName("Item_Table_Data_Font_Show")]
        public int? ItemTableDataFtSe { get; set; } = 16;
        [DisplayName("Tag_Line_Text")]
        public string? TagLineText { get; set; }
        [DisplayName("Tag_Line_Font_Size")]
        public int? TagLineFtSe { get; set; } = 16;
        [DisplayName("Show_Tag_Line")]
        public bool ShowTagLine { get; set; } = true;
        [DisplayName("Show_Line_Items")]
        public bool ShowLineItems { get; set; } = true;
        [DisplayName("Line_Items_Font_Size")]
        public int? LineItemsFtSe { get; set; } = 16;
        [DisplayName("Show_Total_Amt")]
        public bool ShowTotalAmt { get; set; } = true;
        [DisplayName("Total_Amt_Font_Size")]
        public int? TotalAmtFtSe { get; set; } = 16;
        [DisplayName("Show_Token")]
        public bool ShowToken { get; set; } = true;
        [DisplayName("Token_Font_Size")]
        public int? TokenFtSe { get; set; } = 16;
        [StringLength(100)]
        [DisplayName("Additional_Footer_Text")]
        public string? AdditionalFooterText { get; set; }
        /// <summary>
        /// The label key "Other_Footer" does not follow the property name, so searching by label
        /// will not find ShowAdditionalFooter.
        /// </summary>
        [DisplayName("Other_Footer")]
        public bool ShowAdditionalFooter { get; set; } = true;
        [DisplayName("Additional_Footer_Font_Size")]
        public int? AdditionalFooterFtSe { get; set; } = 16;
        [DisplayName("Show_Guest_Sign")]
        public bool ShowGuestSign { get; set; } = true;
        [DisplayName("Guest_Sign_Font_Size")]
        public int? GuestSignFtSe { get; set; } = 16;
        [DisplayName("Show_TaxBreakUp")]
        public bool ShowTaxBreakUp { get; set; } = true;
        /// <summary>
        /// TaxBreakUpFtSe has no DisplayName, so any code that reads labels from DisplayName gets
        /// nothing here.
        /// </summary>
        public int? TaxBreakUpFtSe { get; set; } = 16;
        /// <summary>
        /// ShowBillGiveReceiveSummary has no size property to go with it.
        /// </summary>
        [DisplayName("Show_Bill_Give_Receive_Summary")]
        public bool ShowBillGiveReceiveSummary { get; set; } = true;
        [StringLength(200)]
        public string? Discription { get; set; }
        /// <summary>
        /// Going over 450 characters makes validation report the custom message instead of the
        /// default one.
        /// </summary>
        [StringLength(450, ErrorMessage = "You can enter only 450 characters long!")]
        public string? Remarks { get; set; }
        /// <summary>
        /// Status flags are nullable bools, so each has three states: null (never set), true and
        /// false. FormIgnore puts them outside form input.
        /// </summary>
        [DisplayName("Global_Status")]
        [FormIgnore]
        public bool? GlobalStatus { get; set; }
        [DisplayName("Select_Status")]
        [FormIgnore, ListFieldIgnore]
        public bool? SelectStatus { get; set; }

        [DisplayName("Verified_Status")]
        [FormIgnore]
        public bool? VerifiedStatus { get; set; }
        /// <summary>
        /// In "dd-MMM-yyyy hh:mm tt", "hh" gives a 12-hour clock and "tt" adds the AM/PM marker, so
        /// a morning and an evening time show the same hour digits.
        /// </summary>
        [DisplayName("Verified_On")]
        [FormIgnore]
        [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
        public DateTime? VerifiedOn { get; set; }
        [DisplayName("Verified_By")]
        [FormIgnore]
        public string? VerifiedBy { get; set; }
        [DisplayName("Active_Status")]
        [FormIgnore]
        public bool? ActiveStatus { get; set; }
        [DisplayName("Activated_On")]
        [FormIgnore]
        [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
        public DateTime? ActivatedOn { get; set; }
        [DisplayName("Activated_By")]
        [FormIgnore]
        public string? ActivatedBy { get; set; }
        /// <summary>
        /// Deletion is recorded inside the row through IsDeleted, DeletedOn and DeletedBy, so a
        /// flagged record still exists as data.
        /// </summary>
        [FormIgnore, ListFieldIgnore]
        public bool? IsDeleted { get; set; }
        [FormIgnore]
        public DateTime? DeletedOn { get; set; }
        [FormIgnore]
        [StringLength(450)]
        public string? DeletedBy { get; set; }
        [DisplayName("Created_On")]
        [FormIgnore]
        [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
        public DateTime? CreatedOn { get; set; }
        [DisplayName("Created_By")]
        [FormIgnore]
        public string? CreatedBy { get; set; }
        [DisplayName("Modified_On")]
        [FormIgnore]
        [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
        public DateTime? ModifiedOn { get; set; }
        [DisplayName("Modified_By")]
        [FormIgnore]
        public string? ModifiedBy { get; set; }
        /// <summary>
        /// ModificationFrequency is a nullable int with no default, so it stays null until code
        /// sets it.
        /// </summary>
        [DisplayName("Modification_Frequency")]
        [FormIgnore]
        public int? ModificationFrequency { get; set; }
        /// <summary>
        /// CompId is labelled "Business" and hidden in forms. Its property name is the third
        /// argument of the PosId dropdown below.
        /// </summary>
        [DisplayName("Business")]
        [FormHidden]
        public string? CompId { get; set; }
        [FormHidden, ListFieldIgnore]
        public string? CompGroupId { get; set; }
        /// <summary>
        /// PosId is the only non-key string that is non-nullable, and like Id it starts as null.
        /// Its dropdown arguments are the "APIPos" name, the path "Pos/DropDown/" and the CompId
        /// property name.
        /// </summary>
        [DisplayName("Pos")]
        [FormDropdown("APIPos", "Pos/DropDown/", "CompId")]
        [StringLength(450)]
        public string PosId { get; set; }
        /// <summary>
        /// When Entity Framework maps this class, Timestamp makes RowVersion a store-generated
        /// version that is checked on update. A save made with an out-of-date value fails instead
        /// of overwriting a newer row.
        /// </summary>
        [Timestamp, ConcurrencyCheck, FormIgnore]
        [ListFieldIgnore]
        public byte[]? RowVersion { get; set; }
    }
}
