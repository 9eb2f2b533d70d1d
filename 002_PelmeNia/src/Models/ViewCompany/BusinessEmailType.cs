/*
 * Defines the record for an email type that belongs to one business. Name and Remarks are the only
 * fields without FormIgnore or FormHidden. Around them sit status, verification, activation,
 * soft-delete, audit and ownership columns. Key, StringLength, Timestamp and ConcurrencyCheck are
 * standard data annotations used for validation and Entity Framework mapping. ApiName,
 * TableDisplayName and the Form and ListField attributes come from PelmeNia.ModelValidation.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using PelmeNia.ModelValidation;

namespace PelmeNia.Models.ViewCompany
{
    [ApiName("APIComp")]
    [TableDisplayName("Email Type")]
    public class BusinessEmailType
    {
        /// <summary>
        /// Primary key. StringLength(450) means a 451-character id fails validation, while one of
        /// 450 passes.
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
        /// Name has no Required or StringLength attribute, so null, empty or very long values all
        /// pass model validation.
        /// </summary>
        public string? Name { get; set; }


        /// <summary>
        /// StringLength skips null, so an absent Remarks is valid, while 451 characters fail with
        /// this message.
        /// </summary>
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
        /// The list format uses a 12-hour clock with an AM/PM designator, so a 14:05 value shows as
        /// 02:05 PM.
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
        /// The soft-delete flag is a nullable bool, so null is a third state apart from true and
        /// false.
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

        [DisplayName("Modification_Frequency")]
        [FormIgnore]
        public int? ModificationFrequency { get; set; }

        /// <summary>
        /// CompId and CompGroupId hold the owning business and its group.
        /// </summary>
        [DisplayName("Business")]
        [FormHidden]
        public string? CompId { get; set; }

        [FormHidden]
        [ListFieldIgnore]
        public string? CompGroupId { get; set; }

        /// <summary>
        /// With Timestamp and ConcurrencyCheck, Entity Framework adds the loaded RowVersion to the
        /// WHERE clause of updates and deletes. If another save changed the row first, no row
        /// matches and the save throws a concurrency exception instead of overwriting.
        /// </summary>
        [Timestamp]
        [ConcurrencyCheck]
        [FormIgnore]
        [ListFieldIgnore]
        public byte[]? RowVersion { get; set; }
    }

}
