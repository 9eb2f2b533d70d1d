/*
 * Holds one item tax record: a name, an overall rate, two GST flags and two named component rates.
 * It also carries the same status, audit, business and row-version fields as the other ViewPos
 * models. It has no methods, so nothing here computes one rate from another or checks that they
 * agree. The attributes only set length, required, display and key rules.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using PelmeNia.ModelValidation;

namespace CalteMex.Models.ViewPos
{
    [ApiName("APIPos")]
    [TableDisplayName("Item Tax")]
    public class itemtax
    {
        [Key]
        [FormHidden]
        [ListFieldHidden]
        [StringLength(450)]
        public string? Id { get; set; }

        [StringLength(450)]
        [FormIgnore]
        [ListFieldIgnore]
        public string? Label { get; set; }

        /// <summary>
        /// Name is the only Required field here; null or whitespace-only input fails, and text over
        /// 450 characters fails the length check.
        /// </summary>
        [StringLength(450, ErrorMessage = "You can enter only 50 characters long!")]
        [Required(ErrorMessage = "Oops! You missed this field!")]
        public string? Name { get; set; }



        /// <summary>
        /// TaxPercent and both component percentages are nullable decimals with no Range attribute,
        /// so null, zero and negative values all pass model validation.
        /// </summary>
        [DisplayName("Tax_Percent")]
        public decimal? TaxPercent { get; set; }

        /// <summary>
        /// Both flags are plain bool rather than bool?, so an unset value reads as false and the
        /// model cannot tell "not chosen" apart from "no".
        /// </summary>
        [DisplayName("Apply_Gst_Break_Status")]
        public bool ApplyGstBreakStatus { get; set; }

        [DisplayName("Is_IGST_Applicable")]
        public bool IsIGSTApplicable { get; set; }

        /// <summary>
        /// Tax1 and Tax2 have no StringLength, so unlike Name and Remarks their length is not
        /// limited by validation.
        /// </summary>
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



        /// <summary>
        /// The status fields are bool?, giving three states: null, true and false.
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
        [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
        [FormIgnore]
        public DateTime? VerifiedOn { get; set; }

        [DisplayName("Verified_By")]
        [FormIgnore]
        public string? VerifiedBy { get; set; }



        [DisplayName("Active_Status")]
        [FormIgnore]
        public bool? ActiveStatus { get; set; }

        [DisplayName("Activated_On")]
        [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
        [FormIgnore]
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
        /// Timestamp and ConcurrencyCheck make RowVersion the row-version concurrency token. An
        /// update whose value no longer matches the stored one is refused where the data layer
        /// honours these attributes.
        /// </summary>
        [FormIgnore]
        [ListFieldIgnore]
        [ConcurrencyCheck]
        [Timestamp]
        public byte[]? RowVersion { get; set; }

    }
}
