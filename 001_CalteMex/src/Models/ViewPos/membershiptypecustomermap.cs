/*
 * Plain data class for one customer-to-membership-type mapping. It holds a string key, name-valued
 * foreign-key fields for customer, membership type and item price type, a nullable credit limit
 * and remarks, followed by status, audit, deletion and row-version fields. It has no methods. The
 * standard data annotations drive validation and Entity Framework mapping, while the PelmeNia
 * attributes mark how each property is handled in lists and forms. Two NotMapped properties sit
 * beside the stored fields and exist only on the object.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using PelmeNia.ModelValidation;

namespace CalteMex.Models.ViewPos;

[ApiName("APIPos")]
[TableDisplayName("Membership Type Customer Map")]
public class membershiptypecustomermap
{
    /// <summary>
    /// Primary key by the Key attribute; StringLength makes validation reject more than 450
    /// characters, while a null value passes that check.
    /// </summary>
    [ListFieldHidden]
    [FormHidden]
    [Key]
    [StringLength(450)]
    public string? Id { get; set; }

    [ListFieldIgnore]
    [FormIgnore]
    [StringLength(450)]

    public string? Label { get; set; }
    public string? Fk_Lr_Customer_Name { get; set; }
    /// <summary>
    /// NotMapped keeps this out of the table, so whatever is set here is gone after a save and
    /// reload.
    /// </summary>
    [ListFieldIgnore]
    [NotMapped]
    public string? SearchCustomer { get; set; }
    public string? Fk_MembershipType_Name { get; set; }
    [ListFieldIgnore]
    [NotMapped]
    public string? MembershipType { get; set; }
    public string? Fk_ItemPriceType_Name { get; set; }
    /// <summary>
    /// Nullable with no range attribute, so null, zero and negative limits all pass validation.
    /// </summary>
    public decimal? CreditLimit { get; set; }
    /// <summary>
    /// A value of 451 or more characters fails validation with this message; null passes.
    /// </summary>
    [StringLength(450, ErrorMessage = "You can enter only 450 characters long!")]
    public string? Remarks { get; set; }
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
    /// Nullable flag, so null is a third state distinct from false, and any filter on it must
    /// decide how null is treated.
    /// </summary>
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
    public string CreatedBy { get; set; }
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
    public string? CompId { get; set; }
    [FormHidden]
    [ListFieldIgnore]
    public string? CompGroupId { get; set; }
    /// <summary>
    /// Timestamp together with ConcurrencyCheck makes this the concurrency token. The database sets
    /// it, and an update carrying a stale value matches no row, so Entity Framework throws instead
    /// of overwriting. The value read must be kept and sent back with the change.
    /// </summary>
    [Timestamp]
    [ConcurrencyCheck]
    [FormIgnore]
    [ListFieldIgnore]
    public byte[]? RowVersion { get; set; }
}
