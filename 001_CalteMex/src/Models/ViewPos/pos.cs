/*
 * Defines a stored point-of-sale record. Its properties are grouped into regions for details,
 * location, ledger, tax, hotel and scan-code fields, followed by the shared status, audit,
 * business and row-version fields. Several name properties are NotMapped, so they exist on the
 * object but have no column, and the Fk_ fields beside them are what get stored. Required covers
 * six inputs: name, email, phone, bill initial, address and financial start month.
 */
using PelmeNia.ModelValidation;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;

namespace CalteMex.Models.ViewPos;

[ApiName("APIPos")]
[TableDisplayName("Pos")]
public class pos
{
    [Key]
    [StringLength(450)]
    [FormHidden]
    [ListFieldHidden]
    public string Id { get; set; }

    [StringLength(450)]
    [FormIgnore]
    [ListFieldIgnore]
    public string Label { get; set; }

    #region POS Details
    /// <summary>
    /// Each Required here uses the same custom message, and with default settings it rejects empty
    /// or whitespace-only strings as well as null.
    /// </summary>
    [Required(ErrorMessage = "Oops! You missed this field!")]
    public string Name { get; set; }

    [Required(ErrorMessage = "Oops! You missed this field!")]
    [DisplayName("Email")]
    public string EmailAddress { get; set; }

    [Required(ErrorMessage = "Oops! You missed this field!")]
    public string Phone { get; set; }

    [Required(ErrorMessage = "Oops! You missed this field!")]
    [DisplayName("Pos_Bill_Initial")]
    public string InvInitial { get; set; }

    [DisplayName("GST_No")]
    public string GSTNo { get; set; }

    [DisplayName("Store")]
    public string Fk_Store_Name { get; set; }

    [DisplayName("Stock_Maintain")]
    public bool? StockStatusMaintain { get; set; }

    /// <summary>
    /// IsOffline is a plain bool, unlike the nullable flags around it, so it can never be null and
    /// reads false when no value is supplied.
    /// </summary>
    [DisplayName("Is_Offline_Pos")]
    public bool IsOffline { get; set; }

    [DisplayName("Pos_Type")]
    [FormDropdown("APIPos", "GlPosType/DropDown/", [nameof(CompId)])]
    public string Fk_GlPosType_Name { get; set; }

    /// <summary>
    /// The sub-type dropdown passes both CompId and Fk_GlPosType_Name, so it depends on the type
    /// chosen just above. Renaming either property updates the nameof references here.
    /// </summary>
    [DisplayName("Pos_Type_Sub")]
    [FormDropdown("APIPos", "GlPosTypeSub/DropDown/", [nameof(CompId), nameof(Fk_GlPosType_Name)])]
    public string Fk_GlPosTypeSub_Name { get; set; }
    #endregion POS Details


    #region Location

    [Required(ErrorMessage = "Oops! You missed this field!")]
    public string Address { get; set; }

    [DisplayName("Country")]
    public string Fk_Ln_Country_Country { get; set; }

    /// <summary>
    /// NotMapped keeps CountryName out of the table, so only Fk_Ln_Country_Country is stored. The
    /// same pairing holds for the state, city and ledger names below.
    /// </summary>
    [NotMapped]
    [ListFieldIgnore]
    [DisplayName("Country_Name")]
    public string? CountryName { get; set; }

    [DisplayName("State")]
    public string Fk_Ln_State_State { get; set; }

    [NotMapped]
    [ListFieldIgnore]
    [DisplayName("State_Name")]
    public string? StateName { get; set; }

    [DisplayName("City")]
    public string Fk_Ln_City_City { get; set; }

    [NotMapped]
    [ListFieldIgnore]
    [DisplayName("City_Name")]
    public string? CityName { get; set; }

    [ListFieldIgnore]
    public string? County { get; set; }

    [ListFieldIgnore]
    public string? Community { get; set; }

    [ListFieldIgnore]
    [DisplayName("Country_Wise_Search")]
    public bool? CountryWiseSearch { get; set; }

    [DisplayName("Pin_No")]
    public string PinNo { get; set; }
    #endregion Location

    #region Ledger Maintenance

    [DisplayName("Is_Ledger")]
    public bool? Ledger { get; set; }

    [DisplayName("New_Ledger")]
    public bool? NewLedger { get; set; }

    [DisplayName("Ledger")]
    public string Fk_Lr_Ledger_Name { get; set; }

    [NotMapped]
    [ListFieldIgnore]
    [DisplayName("Ledger_Name")]
    public string? LedgerName { get; set; }


    /// <summary>
    /// Because the property is int?, Required can flag a missing month; on a plain int the default
    /// 0 would always pass.
    /// </summary>
    [DisplayName("Financial_StartMonth")]
    [Required(ErrorMessage = "Oops! You missed this field!")]
    public int? FinancialYearStartMonth { get; set; }

    #endregion Ledger Maintenance

    #region Tax Details

    [DisplayName("License_No")]
    public string LicenseNo { get; set; }

    [DisplayName("Mfg_Lic_No")]
    public string MfgLicNo { get; set; }

    [DisplayName("LST_No")]
    public string LSTNo { get; set; }

    [DisplayName("Service_Tax_No")]
    public string ServiceTaxNo { get; set; }

    [DisplayName("Tin_No")]
    public string TinNo { get; set; }


    [DisplayName("Food_Lic_No")]
    public string FoodLicNo { get; set; }
    #endregion Tax Details

    #region Hotel

    [DisplayName("Hotel")]
    public string Fk_Hl_Hotel_Name { get; set; }

    [DisplayName("Room_Pos")]
    public bool? RoomPos { get; set; }

    #endregion Hotel

    #region Scan Code Url

    [DisplayName("Scan_Code_Url")]
    public string ScanCodeUrl { get; set; }

    #endregion Scan Code Url


    /// <summary>
    /// StringLength caps Remarks at 450 characters with its own message and sets no minimum, so an
    /// empty remark passes.
    /// </summary>
    [StringLength(450, ErrorMessage = "You can enter only 450 characters long!")]
    public string Remarks { get; set; }

    [DisplayName("Global_Status")]
    [FormIgnore]
    public bool? GlobalStatus { get; set; }

    [DisplayName("Select_Status")]
    [FormIgnore]
    [ListFieldIgnore]
    public bool? SelectStatus { get; set; }

    [DisplayName("Verified_Status")]
    [FormIgnore]
    public bool? VerifiedStatus { get; set; }

    [DisplayName("Verified_On")]
    [FormIgnore]
    [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
    public DateTime? VerifiedOn { get; set; }

    [DisplayName("Verified_By")]
    [FormIgnore]
    public string VerifiedBy { get; set; }

    [DisplayName("Active_Status")]
    [FormIgnore]
    public bool? ActiveStatus { get; set; }

    [DisplayName("Activated_On")]
    [FormIgnore]
    [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
    public DateTime? ActivatedOn { get; set; }

    [DisplayName("Activated_By")]
    [FormIgnore]
    public string ActivatedBy { get; set; }


    [FormIgnore]
    [ListFieldIgnore]
    public bool? IsDeleted { get; set; }

    [FormIgnore]
    public DateTime? DeletedOn { get; set; }

    [FormIgnore]
    [StringLength(450)]
    public string DeletedBy { get; set; }

    [DisplayName("Created_On")]
    [FormIgnore]
    [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
    public DateTime? CreatedOn { get; set; }

    [DisplayName("Created_By")]
    [FormIgnore]
    public string CreatedBy { get; set; }

    [DisplayName("Modified_On")]
    [FormIgnore]
    [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
    public DateTime? ModifiedOn { get; set; }

    [DisplayName("Modified_By")]
    [FormIgnore]
    public string ModifiedBy { get; set; }

    [DisplayName("Modification_Frequency")]
    [FormIgnore]
    public int? ModificationFrequency { get; set; }


    [DisplayName("Business")]
    [FormHidden]
    public string CompId { get; set; }

    /// <summary>
    /// CompName is NotMapped and has no form or list marker, so CompId is the only business value
    /// stored.
    /// </summary>
    [NotMapped]
    public string CompName { get; set; }

    [FormHidden]
    [ListFieldIgnore]
    public string CompGroupId { get; set; }



    [Timestamp]
    [ConcurrencyCheck]
    [FormIgnore]
    [ListFieldIgnore]
    public byte[] RowVersion { get; set; }

    /// <summary>
    /// Despite its Fk_ prefix, Fk_ItemPriceType_Name is NotMapped and ignored in lists, so it has
    /// no column.
    /// </summary>
    [NotMapped]
    [ListFieldIgnore]
    public string? Fk_ItemPriceType_Name { get; set; }
}
