/*
 * Describes one price-list record as a view model: an Id, a required Name, pricing flags, an
 * optional decimal, remarks, status and audit fields, two company ids and a row version. Standard
 * DataAnnotations set the validation rules, while attributes from PelmeNia.ModelValidation tag
 * each property; the class itself holds no logic.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using PelmeNia.ModelValidation;

namespace WebAppPos.Models.ViewModel;

[ApiName("APIPos")]
[TableDisplayName("Item Price List")]
public class itempricetype
{
    /// <summary>
    /// [Key] marks Id as the identifier. StringLength(450) caps its length without a custom
    /// message, so the default validation text applies.
    /// </summary>
    [Key]
    [StringLength(450)]
    [FormHidden]
    [ListFieldHidden]
    public string Id { get; set; }

    [StringLength(450)]
    [FormIgnore]
    [ListFieldIgnore]
    public string Label { get; set; }

    /// <summary>
    /// [Required] leaves AllowEmptyStrings false, so it rejects null, empty and whitespace-only
    /// names. More than 450 characters fails with the message given.
    /// </summary>
    [Required]
    [StringLength(450, ErrorMessage = "You can enter only 450 characters long!")]
    public string Name { get; set; }

    /// <summary>
    /// Non-nullable flags default to false, unlike the bool? status fields below, where null is a
    /// distinct third state.
    /// </summary>
    public bool DefaultList { get; set; }

    public bool FixedPriceBased { get; set; }

    public bool CPMarginBased { get; set; }

    public bool IsApplyLoyaltyPoint { get; set; }

    public bool IsMembershipPriceType { get; set; }

    /// <summary>
    /// Nullable, so a missing value stays null instead of becoming 0.
    /// </summary>
    public decimal? MarginAgeOnCP { get; set; }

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

    /// <summary>
    /// The pattern pairs hh with tt for a 12-hour clock, so 14:07 formats as 02:07 PM; dropping tt
    /// would make morning and afternoon times look alike.
    /// </summary>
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

    [FormHidden]
    [ListFieldIgnore]
    public string CompGroupId { get; set; }

    /// <summary>
    /// [Timestamp] and [ConcurrencyCheck] mark RowVersion as a concurrency token for data layers
    /// that honour them, such as Entity Framework Core. An update whose stored value no longer
    /// matches then fails instead of overwriting.
    /// </summary>
    [Timestamp]
    [ConcurrencyCheck]
    [FormIgnore]
    [ListFieldIgnore]
    public byte[] RowVersion { get; set; }
}
