/*
 * Holds one item unit record: a required name, an optional symbol and remarks, and the shared
 * status, audit, business and row-version fields. It has no methods, so the only rules are the
 * attribute limits on each property. Apart from the added Symbol, its layout matches the item type
 * model.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using PelmeNia.ModelValidation;

namespace CalteMex.Models.ViewPos
{
    [ApiName("APIPos")]
    [TableDisplayName("Item Unit")]
    public class itemunit
    {
        /// <summary>
        /// Id is the key, capped at 450 characters and nullable until a value is assigned.
        /// </summary>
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
        /// Required rejects null or whitespace-only names, and a name of 451 or more characters
        /// fails the length check.
        /// </summary>
        [StringLength(450, ErrorMessage = "You can enter only 50 characters long!")]
        [Required(ErrorMessage = "Oops! You missed this field!")]
        public string? Name { get; set; }



        /// <summary>
        /// Symbol has no attributes, so it is optional, has no length limit and uses the property
        /// name as its label.
        /// </summary>
        public string? Symbol { get; set; }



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
        /// The pattern uses hh with tt, a 12-hour clock with an AM/PM marker, and MMM for the
        /// abbreviated month name.
        /// </summary>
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

        /// <summary>
        /// ModificationFrequency is a nullable int, so null is distinct from a count of zero.
        /// </summary>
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
        /// Timestamp with ConcurrencyCheck makes RowVersion a row-version concurrency token, so a
        /// data layer that honours it refuses updates carrying a stale value.
        /// </summary>
        [FormIgnore]
        [ListFieldIgnore]
        [ConcurrencyCheck]
        [Timestamp]
        public byte[]? RowVersion { get; set; }

    }
}
