/*
 * Holds one item type record: a required name, optional remarks, and the shared status,
 * verification, activation, deletion, creation, modification, business and row-version fields. It
 * has no methods or links to other models, so it is the plainest of these ViewPos classes. Its
 * attributes set the validation limits, labels and key.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using PelmeNia.ModelValidation;

namespace CalteMex.Models.ViewPos
{
    [ApiName("APIPos")]
    [TableDisplayName("Item Type")]
    public class itemtype
    {
        /// <summary>
        /// Id is nullable even though it is the key, so a record can exist in memory before an Id
        /// is assigned; values longer than 450 characters fail validation.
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
        /// Required fails on null or whitespace-only text; StringLength passes null and fails only
        /// above 450 characters.
        /// </summary>
        [StringLength(450, ErrorMessage = "You can enter only 50 characters long!")]
        [Required(ErrorMessage = "Oops! You missed this field!")]
        public string? Name { get; set; }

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
        /// In this pattern MMM is the abbreviated month name, which follows the formatting culture,
        /// and hh with tt gives a 12-hour clock with an AM/PM marker.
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



        /// <summary>
        /// IsDeleted, DeletedOn and DeletedBy are all nullable, so null and false stay distinct for
        /// any code that reads them.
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


        [DisplayName("Business")]
        [FormHidden]
        public string? CompId { get; set; }

        [FormHidden]
        [ListFieldIgnore]
        public string? CompGroupId { get; set; }

        /// <summary>
        /// Timestamp with ConcurrencyCheck marks RowVersion as the row-version concurrency token
        /// that detects conflicting updates.
        /// </summary>
        [FormIgnore]
        [ListFieldIgnore]
        [ConcurrencyCheck]
        [Timestamp]
        public byte[]? RowVersion { get; set; }

    }
}
