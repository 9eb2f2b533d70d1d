/*
 * Describes a mapping between a role group and a role. Both names are required, and each is chosen
 * through a FormDropdown whose third argument names CompId, a property this class also declares.
 * Remarks and DeletedBy are capped at 450 characters. Each status, audit and deletion field
 * carries FormIgnore. RowVersion is marked as both a timestamp and a concurrency check.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using PelmeNia.ModelValidation;

namespace PelmeNia.ViewAuth;

[ApiName("APIAuthor")]
[TableDisplayName("Map Role Group")]
public class MapRoleGroup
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

    /// <summary>
    /// Required rejects null, empty or whitespace-only names, so a mapping needs both a role group
    /// and a role.
    /// </summary>
    [DisplayName("Role_Group")]
    [Required(ErrorMessage = "This field is Reqiured!")]
    [FormDropdown("APIAuthor", "RoleGroup/DropDown/", new string[]{ "CompId" })]
    public string Fk_RoleGroup_Name { get; set; }

    /// <summary>
    /// Has the same Required rule and the same CompId argument as the role-group dropdown, but
    /// points at the Roles path.
    /// </summary>
    [DisplayName("Role")]
    [Required(ErrorMessage = "This field is Reqiured!")]
    [FormDropdown("APIAuthor", "Roles/DropDown/", new string[]{ "CompId" })]
    public string Fk_AspNetRoles_Name { get; set; }

    [StringLength(450, ErrorMessage = "You can enter only 450 characters long!")]
    public string Remarks { get; set; }

    //==================== Auto Details Up To ViewAuthorization ==========================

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
    /// dd-MMM-yyyy hh:mm tt gives a two-digit day, a short month name and a four-digit year, then a
    /// 12-hour time with its AM/PM designator.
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

    /// <summary>
    /// Both CompId and CompGroupId are FormHidden, but only CompGroupId also carries
    /// ListFieldIgnore.
    /// </summary>
    [DisplayName("Business")]
    [FormHidden]
    public string CompId { get; set; }

    [FormHidden]
    [ListFieldIgnore]
    public string CompGroupId { get; set; }

    /// <summary>
    /// Together, Timestamp and ConcurrencyCheck mark RowVersion as the token compared to detect
    /// concurrent updates of one mapping.
    /// </summary>
    [Timestamp]
    [ConcurrencyCheck]
    [FormIgnore]
    [ListFieldIgnore]
    public byte[] RowVersion { get; set; }
}
