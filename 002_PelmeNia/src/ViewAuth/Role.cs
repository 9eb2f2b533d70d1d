/*
 * Describes a role record for the custom form and list attributes. Name is the only property with
 * neither a Form* nor a ListField* attribute, and the only one marked Required. Every other
 * property carries FormIgnore or FormHidden together with ListFieldIgnore or ListFieldHidden.
 * NormalizedName and ConcurrencyStamp are plain strings with no validation rule.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using PelmeNia.ModelValidation;

namespace PelmeNia.ViewAuth;

[ApiName("APIAuthor")]
[TableDisplayName("Roles")]
public class Role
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
    /// Required leaves AllowEmptyStrings off, so it rejects null, empty and whitespace-only names
    /// with the message Fill This!.
    /// </summary>
    [Required(ErrorMessage = "Fill This!")]
    public string Name { get; set; }

    [FormIgnore]
    [ListFieldIgnore]
    public string NormalizedName { get; set; }//Not Required

    /// <summary>
    /// Among this class's annotations, only RowVersion carries ConcurrencyCheck; ConcurrencyStamp
    /// has none.
    /// </summary>
    [FormIgnore]
    [ListFieldIgnore]
    public string ConcurrencyStamp { get; set; }//Not Required


    /// <summary>
    /// Remarks and DeletedBy are the strings capped at 450 characters, and null passes the cap.
    /// </summary>
    [StringLength(450, ErrorMessage = "You can enter only 450 characters long!")]
    [ListFieldIgnore]
    [FormIgnore]
    public string Remarks { get; set; }


    //==================== Auto Details Up To ViewAuthorization ===================

    [DisplayName("Global_Status")]
    [FormIgnore]
    [ListFieldIgnore]
    public bool? GlobalStatus { get; set; }

    [DisplayName("Select_Status")]
    [FormIgnore]
    [ListFieldIgnore]
    public bool? SelectStatus { get; set; }

    [DisplayName("Verified_Status")]
    [FormIgnore]
    [ListFieldIgnore]
    public bool? VerifiedStatus { get; set; }

    [DisplayName("Verified_On")]
    [FormIgnore]
    [ListFieldIgnore]
    [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
    public DateTime? VerifiedOn { get; set; }

    [DisplayName("Verified_By")]
    [FormIgnore]
    [ListFieldIgnore]
    public string VerifiedBy { get; set; }

    [DisplayName("Active_Status")]
    [FormIgnore]
    [ListFieldIgnore]
    public bool? ActiveStatus { get; set; }

    [DisplayName("Activated_On")]
    [FormIgnore]
    [ListFieldIgnore]
    [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
    public DateTime? ActivatedOn { get; set; }

    [DisplayName("Activated_By")]
    [FormIgnore]
    [ListFieldIgnore]
    public string ActivatedBy { get; set; }

    /// <summary>
    /// IsDeleted, DeletedOn and DeletedBy have no DisplayName, unlike the other audit fields.
    /// </summary>
    [FormIgnore]
    [ListFieldIgnore]
    public bool? IsDeleted { get; set; }

    [FormIgnore]
    [ListFieldIgnore]
    public DateTime? DeletedOn { get; set; }

    [FormIgnore]
    [StringLength(450)]
    [ListFieldIgnore]
    public string DeletedBy { get; set; }

    [DisplayName("Created_On")]
    [FormIgnore]
    [ListFieldIgnore]
    [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
    public DateTime? CreatedOn { get; set; }

    [DisplayName("Created_By")]
    [FormIgnore]
    [ListFieldIgnore]
    public string CreatedBy { get; set; }

    [DisplayName("Modified_On")]
    [FormIgnore]
    [ListFieldIgnore]
    [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
    public DateTime? ModifiedOn { get; set; }

    [DisplayName("Modified_By")]
    [FormIgnore]
    [ListFieldIgnore]
    public string ModifiedBy { get; set; }

    [DisplayName("Modification_Frequency")]
    [FormIgnore]
    [ListFieldIgnore]
    public int? ModificationFrequency { get; set; }

    [DisplayName("Business")]
    [FormHidden]
    [ListFieldIgnore]
    public string CompId { get; set; }

    /// <summary>
    /// Together, Timestamp and ConcurrencyCheck mark RowVersion as the token compared to detect
    /// concurrent updates of one role.
    /// </summary>
    [Timestamp]
    [ConcurrencyCheck]
    [FormIgnore]
    [ListFieldIgnore]
    public byte[] RowVersion { get; set; }
}
