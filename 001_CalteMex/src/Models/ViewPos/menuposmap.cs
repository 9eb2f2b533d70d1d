/*
 * Defines one stored record that pairs a choice from a Pos dropdown with a choice from a Menu
 * dropdown, plus remarks, status and audit fields, business identifiers and a row version. The
 * PelmeNia attributes mark how each property is treated on forms and lists, and the standard
 * annotations set the key, length limits and concurrency token. The two dropdowns and Remarks are
 * the only properties with no form-ignore or form-hidden marker.
 */
using PelmeNia.ModelValidation;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;

namespace CalteMex.Models.ViewPos;

[ApiName("APIPos")]
[TableDisplayName("Pos Menu")]
public class menuposmap
{
    /// <summary>
    /// Id is the key, a string of at most 450 characters, and is marked hidden on both form and
    /// list rather than ignored.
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
    /// Both dropdowns pass nameof(CompId) as their third argument, so renaming CompId updates these
    /// references at compile time instead of leaving a stale string.
    /// </summary>
    [DisplayName("Pos_Name")]
    [FormDropdown("APIPos", "Pos/DropDown/", [nameof(CompId)])]
    public string Fk_Pos_Name { get; set; }

    [DisplayName("Menu_Name")]
    [FormDropdown("APIPos", "Menu/DropDown/", [nameof(CompId)])]
    public string Fk_Menu_Name { get; set; }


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
    /// The pattern dd-MMM-yyyy hh:mm tt gives an abbreviated month name and a 12-hour clock with an
    /// AM/PM designator; ActivatedOn, CreatedOn and ModifiedOn use it too, but DeletedOn has no
    /// list format.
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
    /// Timestamp together with ConcurrencyCheck makes RowVersion the optimistic-concurrency token,
    /// so an update built from a stale copy of this value no longer matches the stored row.
    /// </summary>
    [Timestamp]
    [ConcurrencyCheck]
    [FormIgnore]
    [ListFieldIgnore]
    public byte[] RowVersion { get; set; }
}
