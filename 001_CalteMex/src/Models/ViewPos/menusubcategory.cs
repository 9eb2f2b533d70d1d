/*
 * Defines a stored sub-category record that holds a user-entered Name under a menu and a menu
 * category, both picked from dropdowns. It also carries remarks and the same status, audit,
 * business and row-version fields as the other models here. Name is the only property marked
 * Required, so it is the one input whose absence fails validation.
 */
using PelmeNia.ModelValidation;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;

namespace CalteMex.Models.ViewPos;

[ApiName("APIPos")]
[TableDisplayName("Menu Sub-Category")]
public class menusubcategory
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

    [DisplayName("Menu")]
    [FormDropdown("APIPos", "Menu/DropDown/", [nameof(CompId)])]
    public string Fk_Menu_Name { get; set; }

    /// <summary>
    /// This dropdown passes both CompId and Fk_Menu_Name in its third argument, while the menu
    /// dropdown above passes only CompId. It therefore depends on the menu field set just before
    /// it, and renaming either property updates these nameof references.
    /// </summary>
    [DisplayName("Menu_Category")]
    [FormDropdown("APIPos", "MenuCategory/DropDownMenu/", [nameof(CompId), nameof(Fk_Menu_Name)])]
    public string Fk_MenuCategory_Name { get; set; }

    /// <summary>
    /// Required with default settings rejects null, empty and whitespace-only strings. Unlike
    /// Remarks, Name has no length limit.
    /// </summary>
    [DisplayName("Menu_Sub_Category")]
    [Required]
    public string Name { get; set; }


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

    /// <summary>
    /// DeletedOn has no ListFieldDateFormat, unlike the other date fields, and no ListFieldIgnore,
    /// unlike IsDeleted.
    /// </summary>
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
    /// RowVersion is the optimistic-concurrency token, so a save that carries an outdated value
    /// does not match the stored row.
    /// </summary>
    [Timestamp]
    [ConcurrencyCheck]
    [FormIgnore]
    [ListFieldIgnore]
    public byte[] RowVersion { get; set; }
}
