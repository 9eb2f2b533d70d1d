/*
 * Data model for a role group, combining standard data annotations for key, length and concurrency
 * with attributes from PelmeNia.ModelValidation that tag each property for form and list handling.
 * Most status and audit fields carry FormIgnore, while Id and the company fields carry FormHidden.
 */
using PelmeNia.ModelValidation;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace PelmeNia.ViewAuth
{
    [ApiName("APIAuthor")]
    [TableDisplayName("Role Group")]
    public class RoleGroup
    {
        /// <summary>
        /// Primary key capped at 450 characters; non-nullable yet with no initializer.
        /// </summary>
        [Key, StringLength(450)]
        [FormHidden]
        [ListFieldHidden]
        public string Id { get; set; }

        [StringLength(450)]
        [FormIgnore]
        [ListFieldIgnore]
        public string? Label { get; set; }
        /// <summary>
        /// No length or Required attribute, so validation accepts null or any length.
        /// </summary>
        public string? Name { get; set; }
        [StringLength(450, ErrorMessage = "You can enter only 450 characters long!")]
        public string? Remarks { get; set; }

        /// <summary>
        /// DisplayName values are underscore-joined keys such as Global_Status, not spaced labels.
        /// </summary>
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
        /// The list date pattern uses a three-letter month and a 12-hour clock with an AM/PM
        /// designator.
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
        /// Hidden from both form and list, while DeletedOn and DeletedBy carry no ListFieldIgnore.
        /// </summary>
        [FormIgnore]
        [ListFieldIgnore]
        public bool? IsDeleted { get; set; }
        [FormIgnore]
        public DateTime? DeletedOn { get; set; }
        [FormIgnore, StringLength(450)]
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

        [DisplayName("Modification_Frequency")]
        [FormIgnore]
        public int? ModificationFrequency { get; set; }


        [DisplayName("Business")]
        [FormHidden]
        public string? CompId { get; set; }

        [FormHidden]
        [ListFieldIgnore]
        public string CompGroupId { get; set; }

        /// <summary>
        /// Timestamp marks a database-generated row version. With ConcurrencyCheck, EF Core
        /// compares it on update and throws DbUpdateConcurrencyException when the row changed since
        /// it was read.
        /// </summary>
        [Timestamp]
        [ConcurrencyCheck, FormIgnore, ListFieldIgnore]
        public byte[]? RowVersion { get; set; }


    }


}
