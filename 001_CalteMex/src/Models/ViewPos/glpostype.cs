/*
 * Holds one POS type record: a required name and optional remarks, plus the shared status, audit,
 * business and row version properties. Unlike the item and sub-type models here, which all take a
 * type value, it carries no dropdown and no link property of its own. Data annotations set the
 * key, the 450-character limits, the required check, the labels and a concurrency token. The
 * PelmeNia attributes tag the properties for form and list handling.
 */
using PelmeNia.ModelValidation;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace CalteMex.Models.ViewPos
{
    [ApiName("APIPos")]
    [TableDisplayName("Pos Type")]
    public class glpostype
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
        /// Required fails on null, empty or whitespace-only names, and StringLength fails only
        /// above 450 characters.
        /// </summary>
        [StringLength(450, ErrorMessage = "You can enter only 50 characters long!")]
        [Required(ErrorMessage = "Oops! You missed this field!")]
        public string? Name { get; set; }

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
        /// Unlike the other status flags, IsDeleted and DeletedOn have no DisplayName, so their
        /// display names fall back to the property names.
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

        /// <summary>
        /// CompId is the only parameter the type dropdown sources in the other models pass under
        /// this name.
        /// </summary>
        [FormHidden]
        [DisplayName("Business")]
        public string? CompId { get; set; }

        [FormHidden]
        [ListFieldIgnore]
        public string? CompGroupId { get; set; }

        /// <summary>
        /// Timestamp and ConcurrencyCheck mark this byte array as a concurrency token, so the value
        /// read with the record must come back unchanged on update.
        /// </summary>
        [Timestamp]
        [ConcurrencyCheck]
        [FormIgnore]
        [ListFieldIgnore]
        public byte[]? RowVersion { get; set; }

        #endregion
    }
}
