/*
 * Models an item category record for the point-of-sale API, laid out like the brand model: key,
 * required Name, Remarks, then status, audit, business and row-version columns. No code runs here.
 * DataAnnotations attributes drive length and required validation, and PelmeNia.ModelValidation
 * markers tag properties for forms and lists. Name and Remarks are declared without ?, which makes
 * no difference under disabled nullable annotations, where ? on other strings carries no meaning
 * either.
 */
#nullable disable
using PelmeNia.ModelValidation;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CalteMex.Models.ViewPos;

[ApiName("APIPos")]
[TableDisplayName("Item Category")]
public class itemcategory
{
    [Key]
    [StringLength(450)]
    [FormHidden]
    [ListFieldHidden]
    public string ?Id { get; set; }

    [StringLength(450)]
    [FormIgnore]
    [ListFieldIgnore]
    public string Label { get; set; }

    /// <summary>
    /// [Required] rejects null, empty and whitespace-only strings, while StringLength lets null
    /// through and fails only past 450 characters. Name therefore needs at least one non-space
    /// character and at most 450.
    /// </summary>
    [StringLength(450, ErrorMessage = "You can enter only 50 characters long!")]
    [Required(ErrorMessage = "Oops! You missed this field!")]

    public string Name { get; set; }
    [StringLength(450, ErrorMessage = "You can enter only 450 characters long!")]
    public string Remarks { get; set; }
    [DisplayName("Global_Status")]
    [FormIgnore]
    public bool ?GlobalStatus { get; set; } = false;
    [DisplayName("Select_Status")]
    [FormIgnore]
    [ListFieldIgnore]
    public bool ?SelectStatus { get; set; } = false;
    [DisplayName("Verified_Status")]
    [FormIgnore]
    public bool ?VerifiedStatus { get; set; } = false;
    /// <summary>
    /// The list date pattern gives a two-digit day, an abbreviated month name, a four-digit year
    /// and a 12-hour time with an AM/PM designator.
    /// </summary>
    [DisplayName("Verified_On")]
    [FormIgnore]
    [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
    public DateTime ?VerifiedOn { get; set; }
    [DisplayName("Verified_By")]
    [FormIgnore]
    public string ?VerifiedBy { get; set; }
    [DisplayName("Active_Status")]
    [FormIgnore]
    public bool ?ActiveStatus { get; set; } = false;
    [DisplayName("Activated_On")]
    [FormIgnore]
    [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
    public DateTime ?ActivatedOn { get; set; }
    [DisplayName("Activated_By")]
    [FormIgnore]
    public string ?ActivatedBy { get; set; }
    /// <summary>
    /// Deletion is recorded as columns on the row itself, next to the other audit pairs, and only
    /// DeletedBy among the three has a length limit.
    /// </summary>
    [FormIgnore]
    [ListFieldIgnore]
    public bool ?IsDeleted { get; set; } = false;
    [FormIgnore]
    public DateTime ?DeletedOn { get; set; }
    [FormIgnore]
    [StringLength(450)]
    public string ?DeletedBy { get; set; }
    [DisplayName("Created_On")]
    [FormIgnore]
    [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
    public DateTime ?CreatedOn { get; set; }
    [DisplayName("Created_By")]
    [FormIgnore]
    public string ?CreatedBy { get; set; }
    [DisplayName("Modified_On")]
    [FormIgnore]
    [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
    public DateTime ?ModifiedOn { get; set; }
    [DisplayName("Modified_By")]
    [FormIgnore]
    public string ?ModifiedBy { get; set; }
    [DisplayName("Modification_Frequency")]
    [FormIgnore]
    public int ?ModificationFrequency { get; set; }
    [DisplayName("Business")]
    [FormHidden]
    public string ?CompId { get; set; }
    [FormHidden]
    [ListFieldIgnore]
    public string ?CompGroupId { get; set; }

    /// <summary>
    /// RowVersion serves as the optimistic-concurrency token, so an update sent with a stale value
    /// does not match the stored row.
    /// </summary>
    [Timestamp]
    [FormIgnore]
    [ConcurrencyCheck]
    [ListFieldIgnore]
    public byte[] ?RowVersion { get; set; }



}
