/*
 * Plain data class for one menu category. It holds the name of its menu, a required category name,
 * a display count and remarks, plus the shared status, audit, deletion and row-version fields.
 * Fk_Menu_Name is the only property here with a FormDropdown attribute, pointing at the Menu
 * dropdown route of the APIPos service with CompId as its extra argument. There are no methods;
 * the standard annotations handle validation and Entity Framework mapping.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using PelmeNia.ModelValidation;

namespace CalteMex.Models.ViewPos;
[ApiName("APIPos")]
[TableDisplayName("Menu Category")]
public class menucategory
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
    /// The attribute receives the API name, the route and the string "CompId" as plain literals, so
    /// renaming CompId or moving the route is not caught by the compiler.
    /// </summary>
    [DisplayName("Menu")]
    [FormDropdown("APIPos", "Menu/DropDown/", "CompId")]

    public string? Fk_Menu_Name { get; set; }
    /// <summary>
    /// Required rejects null, empty and whitespace-only values; DisplayName only changes the label
    /// key shown for the field.
    /// </summary>
    [Required]
    [DisplayName("Menu_Category")]
    public string? Name { get; set; }
    /// <summary>
    /// Nullable int with no range check, so null, zero and negative counts all pass validation.
    /// </summary>
    [DisplayName("Display_Count")]
    public int? DisplayCount { get; set; }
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
    /// A null value here is a separate state from false, so queries on this flag must handle null
    /// explicitly.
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
    /// Concurrency token set by the database; an update sent with a stale value makes Entity
    /// Framework throw rather than overwrite the newer row.
    /// </summary>
    [Timestamp]
    [ConcurrencyCheck]
    [FormIgnore]
    [ListFieldIgnore]
    public byte[]? RowVersion { get; set; }

}
