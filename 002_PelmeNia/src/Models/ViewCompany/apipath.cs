/*
 * Model for a named path record tagged with the "APISale" alias. Data annotations supply the key,
 * required checks, length limits and the concurrency token. The Form and List attributes decide
 * which properties a form or list shows, hides or drops. Most audit and status fields are ignored
 * on forms but still listed. DisplayName values such as "Global_Status" are the labels that
 * GetClassMember reads by reflection.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using PelmeNia.ModelValidation;

namespace PelmeNia.Models.ViewCompany
{
    /// <summary>
    /// The class-level alias used to pick the API for this model.
    /// </summary>
    [ApiName("APISale")]
    public class apipath 
    {
        /// <summary>
        /// Primary key. It is marked hidden, not ignored, on both the form and the list.
        /// </summary>
        [Key]
        [StringLength(450)]
        [FormHidden] // Use these when needed on a case-by-case basis.
        [ListFieldHidden] // Use these when needed on a case-by-case basis.
        public string? Id { get; set; }

        /// <summary>
        /// Declared non-nullable, but it has no Required check and is ignored on both the form and
        /// the list.
        /// </summary>
        [StringLength(450)]
        [FormIgnore]
        [ListFieldIgnore] // Use these when needed on a case-by-case basis.
        public string Label { get; set; }

        /// <summary>
        /// Required. StringLength caps it at 450 characters.
        /// </summary>
        [StringLength(450, ErrorMessage = "You can enter only 50 characters long!")]
        [Required(ErrorMessage = "Oops! You missed this field!")]
        public string? Name { get; set; }
        /// <summary>
        /// Required in the same way as Name, with the same 450-character cap.
        /// </summary>
        [StringLength(450, ErrorMessage = "You can enter only 50 characters long!")]
        [Required(ErrorMessage = "Oops! You missed this field!")]
        public string? Path { get; set; }

        /// <summary>
        /// Not on the form or the list, and it has no length limit.
        /// </summary>
        [FormIgnore]
        [ListFieldIgnore] // Use these when needed on a case-by-case basis.
        public string? MobilePath { get; set; }

        [StringLength(450, ErrorMessage = "You can enter only 450 characters long!")]
        public string? Remarks { get; set; }

        /// <summary>
        /// The underscore label is what GetPropertyDisplayName and GetPropertyName return in place
        /// of the property name.
        /// </summary>
        [DisplayName("Global_Status")]
        [FormIgnore]
        public bool? GlobalStatus { get; set; }

        [DisplayName("Select_Status")]
        [FormIgnore]
        [ListFieldIgnore] // Use these when needed on a case-by-case basis.
        public bool? SelectStatus { get; set; }

        [DisplayName("Verified_Status")]
        [FormIgnore]
        public bool? VerifiedStatus { get; set; }

        /// <summary>
        /// Sets the same pattern as the attribute's default, so dropping the argument would not
        /// change the output.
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
        /// The deletion flag is ignored everywhere, while DeletedOn and DeletedBy stay visible in
        /// lists.
        /// </summary>
        [FormIgnore]
        [ListFieldIgnore] // Use these when needed on a case-by-case basis.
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
        public string? CreatedBy { get; set; }

        [DisplayName("Modified_On")]
        [FormIgnore]
        [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
        public DateTime? ModifiedOn { get; set; }

        [DisplayName("Modified_By")]
        [FormIgnore]
        public string? ModifiedBy { get; set; }

        /// <summary>
        /// A nullable counter. It is excluded from forms and also skipped by both GetClassMember
        /// methods.
        /// </summary>
        [DisplayName("Modification_Frequency")]
        [FormIgnore]
        public int? ModificationFrequency { get; set; }
        /// <summary>
        /// Labelled "Business". It is hidden on the form but shown in lists.
        /// </summary>
        [DisplayName("Business")]
        [FormHidden]
        public string? CompId { get; set; }

        /// <summary>
        /// Hidden on the form and dropped from the list. GetPropertyDisplayName also skips it, but
        /// GetPropertyName does not.
        /// </summary>
        [FormHidden]
        [ListFieldIgnore] // Use these when needed on a case-by-case basis.
        public string? CompGroupId { get; set; }

        // For concurrency checking
        [Timestamp]
        [ConcurrencyCheck]
        [FormIgnore]
        [ListFieldIgnore] // Use these when needed on a case-by-case basis.
        public byte[] RowVersion { get; set; }
    }
}
