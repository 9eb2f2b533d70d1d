/*
 * Holds one POS sub-type record that sits under a POS type picked from the APIPos type dropdown
 * source: a required name, optional remarks and the shared status, audit, business and row version
 * properties. Annotations set the key, the length limits, the required check, the labels and a
 * concurrency token, and the PelmeNia attributes tag each property for form and list handling. Its
 * type dropdown takes only CompId, so the type list depends on no other field of the form.
 */
using PelmeNia.ModelValidation;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace CalteMex.Models.ViewPos
{
    [ApiName("APIPos")]
    [TableDisplayName("Pos Type Sub")]
    public class glpostypesub
    {
        [Key]
        [StringLength(450)]
        [FormHidden]
        [ListFieldHidden]
        public string? Id { get; set; }

        [StringLength(450)]
        [FormIgnore]
        [ListFieldIgnore]
        public string? Label { get; set; }


        /// <summary>
        /// The array names only CompId, so the type choices depend on the business alone; the entry
        /// is a plain string and must match the CompId property name exactly.
        /// </summary>
        [DisplayName("Pos_Type")]
        [FormDropdown("APIPos", "GlPosType/DropDown/", new string[] { "CompId" })]
        public string? Fk_GlPosType_Name { get; set; }

        /// <summary>
        /// A null, empty or blank name fails Required, and a name longer than 450 characters fails
        /// StringLength.
        /// </summary>
        [StringLength(450, ErrorMessage = "You can enter only 50 characters long!")]
        [Required(ErrorMessage = "Oops! You missed this field!")]
        public string? Name { get; set; }

        /// <summary>
        /// Remarks is optional: null passes, and only text above 450 characters fails.
        /// </summary>
        [StringLength(450, ErrorMessage = "You can enter only 450 characters long!")]
        public string? Remarks { get; set; }

        #region Auto_Fill_Fields

        [FormIgnore]
        [DisplayName("Global_Status")]
        public bool? GlobalStatus { get; set; }

        [DisplayName("Select_Status")]
        [FormIgnore]
        [ListFieldIgnore]
        public bool? SelectStatus { get; set; }

        [FormIgnore]
        [DisplayName("Verified_Status")]
        public bool? VerifiedStatus { get; set; }

        [FormIgnore]
        [DisplayName("Verified_On")]
        [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
        public DateTime? VerifiedOn { get; set; }

        [FormIgnore]
        [DisplayName("Verified_By")]
        public string? VerifiedBy { get; set; }

        [FormIgnore]
        [DisplayName("Active_Status")]
        public bool? ActiveStatus { get; set; }

        [FormIgnore]
        [DisplayName("Activated_On")]
        [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
        public DateTime? ActivatedOn { get; set; }

        [FormIgnore]
        [DisplayName("Activated_By")]
        public string? ActivatedBy { get; set; }

        [FormIgnore]
        [ListFieldIgnore]
        public bool? IsDeleted { get; set; }

        [FormIgnore]
        public DateTime? DeletedOn { get; set; }

        [FormIgnore]
        [StringLength(450)]
        public string? DeletedBy { get; set; }

        /// <summary>
        /// The list format gives a two-digit day, a short month name, a four-digit year and a
        /// 12-hour clock with an AM or PM designator, so 14:07 shows as 02:07 PM.
        /// </summary>
        [FormIgnore]
        [DisplayName("Created_On")]
        [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
        public DateTime? CreatedOn { get; set; }

        [FormIgnore]
        [DisplayName("Created_By")]
        public string? CreatedBy { get; set; }

        [FormIgnore]
        [DisplayName("Modified_On")]
        [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
        public DateTime? ModifiedOn { get; set; }

        [FormIgnore]
        [DisplayName("Modified_By")]
        public string? ModifiedBy { get; set; }

        [FormIgnore]
        [DisplayName("Modification_Frequency")]
        public int? ModificationFrequency { get; set; }

        [FormHidden]
        [DisplayName("Business")]
        public string? CompId { get; set; }

        [FormHidden]
        [ListFieldIgnore]
        public string? CompGroupId { get; set; }

        /// <summary>
        /// Timestamp and ConcurrencyCheck mark this byte array as a concurrency token that must
        /// round-trip unchanged.
        /// </summary>
        [Timestamp]
        [ConcurrencyCheck]
        [FormIgnore]
        [ListFieldIgnore]
        public byte[]? RowVersion { get; set; }

        #endregion
    }
}
