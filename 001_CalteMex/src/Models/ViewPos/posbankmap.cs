/*
 * Defines a stored record that maps a Pos, picked from a dropdown, to a bank, picked through an
 * autocomplete against the ledger API. The autocomplete sits on the unstored BankName property and
 * is tied by nameof to Fk_Lr_Bank_Name, which is the stored field. Status, audit, business and
 * row-version fields follow the same layout as the other models here.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel;

using PelmeNia.ModelValidation;

namespace CalteMex.Models.ViewPos;

[ApiName("APIPos")]
[TableDisplayName("Map Pos Bank")]
public class posbankmap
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

    [DisplayName("Pos")]
    [FormDropdown("APIPos", "Pos/DropDown/", [nameof(CompId)])]
    public string Fk_Pos_Name { get; set; }


    /// <summary>
    /// Fk_Lr_Bank_Name has no attributes, so it has no display name, length limit or form marker of
    /// its own. The autocomplete attribute on BankName refers to it.
    /// </summary>
    public string Fk_Lr_Bank_Name { get; set; }

    /// <summary>
    /// BankName is NotMapped, so only Fk_Lr_Bank_Name reaches the table. This attribute passes
    /// APILedger instead of the APIPos used elsewhere in the record, along with nameof references
    /// to Fk_Lr_Bank_Name and CompId.
    /// </summary>
    [NotMapped]
    [DisplayName("Bank Name")]
    [FormAutoComplete("APILedger", "Bank/BankAoCe", nameof(Fk_Lr_Bank_Name), 2, "GenericAutoCompleteUI", "OnBankAutoCompleteSelected", [nameof(CompId)])]
    public string BankName { get; set; }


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

    /// <summary>
    /// VerifiedBy and the other audit strings, plus CompGroupId and RowVersion, are declared
    /// nullable. Fk_Pos_Name, Fk_Lr_Bank_Name and CompId stay non-nullable, which marks which
    /// values may be absent when nullable reference checks are on.
    /// </summary>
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


    [FormIgnore]
    [ListFieldIgnore]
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

    [DisplayName("Modification_Frequency")]
    [FormIgnore]
    public int? ModificationFrequency { get; set; }


    [DisplayName("Business")]
    [FormHidden]
    public string CompId { get; set; }

    [FormHidden]
    [ListFieldIgnore]
    public string? CompGroupId { get; set; }


    [Timestamp]
    [ConcurrencyCheck]
    [FormIgnore]
    [ListFieldIgnore]
    public byte[]? RowVersion { get; set; }
}
