/*
 * Holds one global item tax record: a required name, an overall tax percent and two named tax
 * parts with their own percents, tied to a POS type and a sub-type picked from dropdown sources on
 * APIPos. Standard data annotations give the key, the 450-character limits, the required check,
 * the display labels and a row version used as a concurrency token. The PelmeNia attributes tag
 * each property for form and list handling. The sub-type dropdown takes the type property as a
 * parameter, so the type has to be chosen before sub-types can be listed for it.
 */
using PelmeNia.ModelValidation;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace CalteMex.Models.ViewPos
{
    [ApiName("APIPos")]
    [TableDisplayName("GLobal Item Tax")]
    public class glitemtax
    {
        /// <summary>
        /// Primary key, a string capped at 450 characters; Key does not imply Required, so these
        /// annotations alone do not force a value here.
        /// </summary>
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

        /// <summary>
        /// The string array names two properties of this class, CompId and Fk_GlPosType_Name, as
        /// parameters for the sub-type source, so the sub-type list depends on the type selected
        /// above. They are plain strings, so renaming either property would not be caught by the
        /// compiler.
        /// </summary>
        [DisplayName("Pos_Type_Sub")]
        [FormDropdown("APIPos", "GlPosTypeSub/DropDown/", new string[] { "CompId", "Fk_GlPosType_Name" })]
        public string? Fk_GlPosTypeSub_Name { get; set; }

        /// <summary>
        /// Required rejects null, empty and whitespace-only text; StringLength allows at most 450
        /// characters and passes null on its own, which is why the two are paired.
        /// </summary>
        [StringLength(450, ErrorMessage = "You can enter only 50 characters long!")]
        [Required(ErrorMessage = "Oops! You missed this field!")]
        public string? Name { get; set; }

        /// <summary>
        /// No Range attribute guards any of the percent fields, so null, negative values and values
        /// above 100 all pass these annotations.
        /// </summary>
        [DisplayName("Tax_Percent")]
        public decimal? TaxPercent { get; set; }

        [DisplayName("Apply_Gst_Break_Status")]
        public bool ApplyGstBreakStatus { get; set; }

        [DisplayName("Is_IGST_Applicable")]
        public bool IsIGSTApplicable { get; set; }

        [DisplayName("Tax_Name_1")]
        public string? Tax1 { get; set; }

        [DisplayName("Tax_%_1")]
        public decimal? Tax1Percentage { get; set; }

        [DisplayName("Tax_Name_2")]
        public string? Tax2 { get; set; }

        [DisplayName("Tax_%_2")]
        public decimal? Tax2Percentage { get; set; }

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
        /// update has to carry the value that was read, and a client should send it back unchanged.
        /// </summary>
        [Timestamp]
        [ConcurrencyCheck]
        [FormIgnore]
        [ListFieldIgnore]
        public byte[]? RowVersion { get; set; }

        #endregion
    }
}
