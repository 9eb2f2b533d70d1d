/*
 * Holds one membership type record: a required item price type chosen from a dropdown, a required
 * name, minimum association and deposit values, a description and remarks. It also carries the
 * shared status, audit, business and row-version fields. There are no methods, so the attributes
 * are the only rules.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using PelmeNia.ModelValidation;

namespace CalteMex.Models.ViewPos
{
    [ApiName("APIPos")]
    [TableDisplayName("Member Ship Type")]
    public class membershiptype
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
        /// This is the only model here whose dropdown field is Required, so a membership type with
        /// no price type fails validation. The third dropdown argument names the CompId property as
        /// a string.
        /// </summary>
        [Required(ErrorMessage = "Oops! You missed this field!")]
        [DisplayName("Item PriceType")]
        [FormDropdown("APIPos", "ItemPriceType/DropDown/", "CompId")]
        public string? Fk_ItemPriceType_Name { get; set; }



        /// <summary>
        /// Name is Required but has no StringLength, so unlike the other ViewPos models its length
        /// is not limited by validation.
        /// </summary>
        [Required(ErrorMessage = "Oops! You missed this field!")]
        public string? Name { get; set; }



        /// <summary>
        /// Both minimums are nullable decimals with no Range attribute, so fractional, zero and
        /// negative values, or none, all pass validation.
        /// </summary>
        public decimal? MinAssociationYear { get; set; }

        public decimal? MinAmountDeposit { get; set; }



        /// <summary>
        /// Description has no length or required attribute, so it may be null or any length, while
        /// Remarks is capped at 450 characters.
        /// </summary>
        public string? Description { get; set; }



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
        /// Timestamp and ConcurrencyCheck mark RowVersion as the row-version concurrency token for
        /// detecting conflicting updates.
        /// </summary>
        [FormIgnore]
        [ListFieldIgnore]
        [ConcurrencyCheck]
        [Timestamp]
        public byte[]? RowVersion { get; set; }

    }
}
