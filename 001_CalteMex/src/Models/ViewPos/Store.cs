/*
 * Describes one store as a flat property bag under the "APIPos" API name: identity, name, several
 * Fk_ name fields, and a block of status, audit, tenancy, concurrency and sync fields. The class
 * has no methods, so every rule it carries comes from attributes: DataAnnotations supply the key,
 * length limits and row-version markers, and PelmeNia.ModelValidation supplies markers such as
 * FormIgnore, FormHidden and ListFieldIgnore. Most status and audit properties are nullable, so an
 * unset value stays distinct from false or a real time.
 */
using PelmeNia.ModelValidation;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.CodeAnalysis;

namespace CalteMex.Models.ViewPos
{
    [ApiName("APIPos")]
    [TableDisplayName("Store")]
    public class store
    {
        /// <summary>
        /// Id is the only [Key] property; under DataAnnotations validation the 450 cap fails only a
        /// longer string, while null passes StringLength.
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
        /// Name and Fk_POBusiness_Name carry no attributes, so they have no length cap and, unlike
        /// the Fk_ fields below, no FormIgnore or ListFieldIgnore marker.
        /// </summary>
        public string Name { get; set; }

        public string Fk_POBusiness_Name { get; set; }

        [FormIgnore]
        [ListFieldIgnore]
        public string Fk_An_AspNetUsers_FullName { get; set; }

        [FormIgnore]
        [ListFieldIgnore]
        public string Fk_Hl_RoomNo_Name { get; set; }

        [FormIgnore]
        [ListFieldIgnore]
        public string Fk_Hl_Hotel_Name { get; set; }

        [FormIgnore]
        [ListFieldIgnore]
        public bool? RoomStore { get; set; }

        /// <summary>
        /// ErrorMessage replaces the default StringLength text, so a 451-character Remarks fails
        /// with this message while a null Remarks passes.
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
        /// Timestamp together with ConcurrencyCheck are the DataAnnotations markers for a
        /// row-version concurrency token; being nullable, a new store can carry none.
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
