/*
 * Describes one location inside a store, under the "APIPos" API name, linked to its store by the
 * Fk_Store_Name field and carrying the same status, audit, tenancy, concurrency and sync block as
 * the store model. It has no methods; its rules come only from DataAnnotations and
 * PelmeNia.ModelValidation attributes. Fk_Store_Name is the only property with a FormDropdown
 * marker, whose arguments point back at the store data.
 */
using PelmeNia.ModelValidation;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CalteMex.Models.ViewPos
{
    [ApiName("APIPos")]
    [TableDisplayName("Store Location")]
    public class storelocation
    {
        /// <summary>
        /// The key is capped at 450 characters; null would still pass StringLength validation,
        /// since that check only rejects strings that are too long.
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
        /// The first argument matches this class's own ApiName value, and the array names CompId, a
        /// property of this same class, so the dropdown argument depends on CompId keeping that
        /// exact name.
        /// </summary>
        [DisplayName("Store")]
        [FormDropdown("APIPos", "Store/AllDropDown/", new[] { "CompId" })]
        public string Fk_Store_Name { get; set; }

        /// <summary>
        /// Name has no StringLength, so no length limit applies to it here, unlike Label and
        /// Remarks.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// A Remarks of 451 characters fails validation with the custom message given; 450 or
        /// fewer, or null, passes.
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

        [DisplayName("Business")]
        [FormHidden]
        public string? CompId { get; set; }

        [FormHidden]
        [ListFieldIgnore]
        public string? CompGroupId { get; set; }

        /// <summary>
        /// Timestamp and ConcurrencyCheck both mark RowVersion as the concurrency token; it is
        /// nullable, so a location not yet stored holds null.
        /// </summary>
        [Timestamp]
        [ConcurrencyCheck]
        [FormIgnore]
        [ListFieldIgnore]
        public byte[]? RowVersion { get; set; }

        [FormIgnore]
        public bool? IsSynced { get; set; }

        [FormIgnore]
        public DateTime? LastSyncedOn { get; set; }
    }
}
