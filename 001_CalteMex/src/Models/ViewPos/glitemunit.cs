/*
 * Holds one global item unit record: a required name with an optional symbol and remarks, attached
 * to a POS type and a sub-type from APIPos dropdown sources, together with status, audit, business
 * and row version properties. Data annotations define the key, the length limits, the required
 * check, the labels and a concurrency token. The PelmeNia attributes tag the properties for form
 * and list handling. Because the sub-type source takes the type as a parameter, the type is picked
 * before the sub-type.
 */
using PelmeNia.ModelValidation;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace CalteMex.Models.ViewPos
{
    [ApiName("APIPos")]
    [TableDisplayName("Global Item Unit")]
    public class glitemunit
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


        [DisplayName("Pos_Type")]
        [FormDropdown("APIPos", "GlPosType/DropDown/", new string[] { "CompId" })]
        public string? Fk_GlPosType_Name { get; set; }

        [DisplayName("Pos_Type_Sub")]
        [FormDropdown("APIPos", "GlPosTypeSub/DropDown/", new string[] { "CompId", "Fk_GlPosType_Name" })]
        public string? Fk_GlPosTypeSub_Name { get; set; }

        /// <summary>
        /// A name of 451 characters fails StringLength, while a null, empty or blank name fails
        /// Required.
        /// </summary>
        [StringLength(450, ErrorMessage = "You can enter only 50 characters long!")]
        [Required(ErrorMessage = "Oops! You missed this field!")]
        public string? Name { get; set; }

        /// <summary>
        /// Symbol has no annotations at all, so a value of any length, null or empty passes
        /// validation, and its display name falls back to the property name.
        /// </summary>
        public string? Symbol { get; set; }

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

        /// <summary>
        /// IsDeleted, DeletedOn and DeletedBy are plain nullable values here; only DeletedBy
        /// carries a length limit, of 450 characters.
        /// </summary>
        [FormIgnore]
        [ListFieldIgnore]
        public bool? IsDeleted { get; set; }

        [FormIgnore]
        public DateTime? DeletedOn { get; set; }

        [FormIgnore]
        [StringLength(450)]
        public string? DeletedBy { get; set; }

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
        /// Timestamp and ConcurrencyCheck both mark this byte array as a concurrency token, so an
        /// update has to carry the value that was read and clients should send it back unchanged.
        /// </summary>
        [Timestamp]
        [ConcurrencyCheck]
        [FormIgnore]
        [ListFieldIgnore]
        public byte[]? RowVersion { get; set; }

        #endregion
    }
}
