/*
 * Plain data class for one menu record. It holds a required name, a description, an image name and
 * remarks, then the same status, audit, deletion and row-version fields as the other view models
 * in this namespace. It has no methods. Validation and Entity Framework mapping come from the
 * standard annotations, and list and form handling from the PelmeNia attributes.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using PelmeNia.ModelValidation;

namespace CalteMex.Models.ViewPos;
[ApiName("APIPos")]
[TableDisplayName("Menu")]
public class menu
{
    [ListFieldHidden]
    [FormHidden]
    [Key]
    [StringLength(450)]
    public string? Id { get; set; }

    [ListFieldIgnore]
    [FormIgnore]
    [StringLength(450)]

    public string? Label { get; set; }
    /// <summary>
    /// Required rejects null, empty and whitespace-only names; the nullable type only lets the
    /// object exist unset before validation runs.
    /// </summary>
    [Required]
    public string? Name { get; set; }
    /// <summary>
    /// No length attribute here, unlike Remarks below, so validation puts no cap on it.
    /// </summary>
    public string? Description { get; set; }
    [DisplayName("Image_Name")]
    public string? ImageName { get; set; }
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
    /// <summary>
    /// The list format gives a two-digit day, abbreviated month name, four-digit year and a 12-hour
    /// time followed by the AM or PM designator.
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
    /// Nullable flag: null is distinct from false, so code that filters on it has to choose how
    /// null counts.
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
    /// Database-generated concurrency token. An update carrying an older value affects no row and
    /// Entity Framework raises a concurrency exception, so the value that was read must travel back
    /// with the edit.
    /// </summary>
    [Timestamp]
    [ConcurrencyCheck]
    [FormIgnore]
    [ListFieldIgnore]
    public byte[]? RowVersion { get; set; }

}
