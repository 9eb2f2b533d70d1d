/*
 * Defines a business group record. A required Name and an optional Remarks are the only
 * user-entered fields, surrounded by status, verification, activation, soft-delete, audit and
 * ownership columns. Key, StringLength, Required, Timestamp and ConcurrencyCheck supply standard
 * validation and Entity Framework mapping. The class-level ApiName and TableDisplayName and the
 * per-property Form and ListField attributes come from PelmeNia.ModelValidation.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using PelmeNia.ModelValidation;

namespace PelmeNia.Models.ViewCompany
{
    [ApiName("APIComp")]
    [TableDisplayName("Business Group")]
    public class companygroup
    {
        /// <summary>
        /// Primary key, limited to 450 characters and marked FormHidden and ListFieldHidden.
        /// </summary>
        [Key]
        [StringLength(450)]
        [FormHidden]
        [ListFieldHidden]
        public string Id { get; set; }

        [StringLength(450)]
        [FormIgnore]
        [ListFieldIgnore]
        public string? Label { get; set; }

        /// <summary>
        /// Name must be non-blank because Required rejects null, empty and whitespace. StringLength
        /// admits up to 450 characters, so a 451-character name fails.
        /// </summary>
        [StringLength(450, ErrorMessage = "You can enter only 50 characters long!")]
        [Required(ErrorMessage = "Oops! You missed this field!")]
        public string Name { get; set; }



        [StringLength(450, ErrorMessage = "You can enter only 450 characters long!")]
        public string? Remarks { get; set; }

        /// <summary>
        /// The status flags are nullable, so a new group leaves them null until they are set.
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

        /// <summary>
        /// The list format is a 12-hour clock with AM/PM, so a 14:05 value shows as 02:05 PM.
        /// </summary>
        [DisplayName("Activated_On")]
        [FormIgnore]
        [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
        public DateTime? ActivatedOn { get; set; }

        [DisplayName("Activated_By")]
        [FormIgnore]
        public string? ActivatedBy { get; set; }

        /// <summary>
        /// Soft-delete state is kept as a nullable flag together with DeletedOn and DeletedBy, and
        /// DeletedBy is limited to 450 characters.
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
        public string? CreatedBy { get; set; }

        [DisplayName("Modified_On")]
        [FormIgnore]
        [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
        public DateTime? ModifiedOn { get; set; }

        [DisplayName("Modified_By")]
        [FormIgnore]
        public string? ModifiedBy { get; set; }

        /// <summary>
        /// ModificationFrequency is a nullable int, so it starts as null rather than zero.
        /// </summary>
        [DisplayName("Modification_Frequency")]
        [FormIgnore]
        public int? ModificationFrequency { get; set; }

        /// <summary>
        /// CompId is the only ownership column here; unlike BusinessEmailType, this class has no
        /// CompGroupId.
        /// </summary>
        [DisplayName("Business")]
        [FormHidden]
        public string? CompId { get; set; }

        /// <summary>
        /// Timestamp with ConcurrencyCheck puts the loaded RowVersion into the WHERE clause of
        /// updates. A row changed in the meantime matches nothing, and the save throws a
        /// concurrency exception.
        /// </summary>
        [Timestamp]
        [ConcurrencyCheck]
        [FormIgnore]
        [ListFieldIgnore]
        public byte[]? RowVersion { get; set; }
    }
}
