/*
 * Describes a business-user entry as a validated record and, through the custom Form* and
 * ListField* attributes, as a form and a list. Required rules sit on Fk_AspNetUsers_FullName and
 * EmployeeName. Remarks and DeletedBy are capped at 450 characters. Each status, audit and
 * deletion field carries FormIgnore. CompCheckbox is kept out of database mapping and starts as an
 * empty list.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using PelmeNia.ModelValidation;

namespace PelmeNia.ViewAuth;

[ApiName("APIAuthor")]
[TableDisplayName("Business Users")]
public class MapCompanyUser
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

    [DisplayName("Business")]
    [FormDropdown("APIComp", "MyBusiness/DDBusinessUser/", new string[]{ "CompGroupId" })]
    public string Fk_Cy_Company_Name { get; set; }

    [FormIgnore]
    [ListFieldIgnore]
    public string CompanyName { get; set; }

    /// <summary>
    /// Required fails on null, empty or whitespace-only text, so both Employee and User must be
    /// filled in.
    /// </summary>
    [DisplayName("Employee")]
    [Required(ErrorMessage = "This field is Reqiured!")]
    public string Fk_AspNetUsers_FullName { get; set; }

    [DisplayName("User")]
    [Required(ErrorMessage = "This field is Reqiured!")]
    public string EmployeeName { get; set; }

    [FormHidden]
    [ListFieldIgnore]
    public string CompGroupId { get; set; }

    /// <summary>
    /// StringLength without a minimum lets null and empty values through; 451 characters or more
    /// fail with this message.
    /// </summary>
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
    /// In dd-MMM-yyyy hh:mm tt, hh is a 12-hour clock, so tt adds the AM/PM designator, and MMM
    /// gives the abbreviated month name.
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
    /// Shares the display name Business with Fk_Cy_Company_Name.
    /// </summary>
    [DisplayName("Business")]
    [FormHidden]
    public string CompId { get; set; }

    [Timestamp]
    [ConcurrencyCheck]
    [FormIgnore]
    [ListFieldIgnore]
    public byte[] RowVersion { get; set; }

    /// <summary>
    /// NotMapped keeps this list out of database mapping, and the initializer gives a new object an
    /// empty list rather than null.
    /// </summary>
    [NotMapped]
    public List<UserRoleCheckbox> CompCheckbox { get; set; } = new();
}
