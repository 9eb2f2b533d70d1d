/*
 * Describes one item sub-category record as plain nullable properties with no methods, so every
 * rule it keeps is carried by attributes. The DataAnnotations attributes set length and required
 * checks, display labels, the key and a row-version token. The record points to its parent
 * category through the Fk_ItemCategory_Name dropdown field, not a navigation property.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using PelmeNia.ModelValidation;

namespace CalteMex.Models.ViewPos
{
    [ApiName("APIPos")]
    [TableDisplayName("Item Sub-Catgegory")]
    public class itemsubcategory
    {
        /// <summary>
        /// Id is the key but nullable, so a new record can be built before it has one; StringLength
        /// caps it at 450 characters.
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

        [DisplayName("Item Category")]
        [FormDropdown("APIPos", "ItemCategory/DropDown/", "CompId")]
        public string? Fk_ItemCategory_Name { get; set; }



        /// <summary>
        /// Required rejects null and whitespace-only text, while StringLength lets null through and
        /// rejects anything past 450 characters, so 450 characters pass and 451 fail.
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
        /// The pattern pairs hh with tt, a 12-hour hour plus an AM/PM marker, so dropping tt would
        /// make morning and evening times look alike.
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
        /// Timestamp with ConcurrencyCheck marks RowVersion as a row-version concurrency token, so
        /// a data layer that honours it rejects an update carrying a stale value.
        /// </summary>
        [FormIgnore]
        [ListFieldIgnore]
        [ConcurrencyCheck]
        [Timestamp]
        public byte[]? RowVersion { get; set; }

    }
}
