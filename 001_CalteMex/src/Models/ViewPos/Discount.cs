/*
 * Defines a discount record under the same API name as billsetting, holding a required name, an
 * optional date window, amount and percentage values, and a set of discount-kind flags. It repeats
 * billsetting's audit, status, ownership and RowVersion fields, while its PosId is given a
 * dropdown keyed on CompId. LifeTimeDis, FlatAmtDis and GlobalDiscount start true on a new
 * instance, while SlabAmtDis and FreeItemDis start false.
 */
using PelmeNia.ModelValidation;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace CalteMex.Models.ViewPos
{
    [ApiName("APIPos")]
    [TableDisplayName("Dicount")]
    public class discount
    {
        [Key]
        [StringLength(450)]
        [FormHidden]
        [ListFieldHidden]
        public string Id { get; set; }
        [StringLength(450)]
        [FormIgnore]
        [ListFieldIgnore]
        public string? Label { get; set; }
        /// <summary>
        /// Name is nullable in type but carries Required, so validation rejects null, empty or
        /// whitespace-only input with the given message, and length is capped at 200.
        /// </summary>
        [StringLength(200, ErrorMessage = "You can enter only 200 characters long!")]
        [Required(ErrorMessage = "Oops! You missed this field!")]
        public string? Name { get; set; }

        /// <summary>
        /// Both dates are nullable, and nothing here checks that FromDate falls before ToDate.
        /// </summary>
        [DisplayName("From_Date")]
        public DateTime? FromDate { get; set; }
        [DisplayName("To_Date")]
        public DateTime? ToDate { get; set; }
        public bool SlabAmtDis { get; set; }
        public bool FreeItemDis { get; set; }
        /// <summary>
        /// DisAmount and DisPercentage are decimal here, while billsetting stores its charges and
        /// percentages as double; no attribute stops both from being set at once.
        /// </summary>
        [DisplayName("Amount")]
        public decimal? DisAmount { get; set; }
        [DisplayName("Percentage")]
        public decimal? DisPercentage { get; set; }
        /// <summary>
        /// LifeTimeDis and FlatAmtDis default to true, so a new discount starts with both flags set
        /// even before any dates or amounts are given.
        /// </summary>
        public bool LifeTimeDis { get; set; } = true;
        public bool FlatAmtDis { get; set; } = true;

        [StringLength(450, ErrorMessage = "You can enter only 450 characters long!")]
        public string? Remarks { get; set; }
        [DisplayName("Global_Status")]
        [FormIgnore()]
        public bool? GlobalStatus { get; set; }
        [DisplayName("Select_Status")]
        [FormIgnore()]
        [ListFieldIgnore()]
        public bool? SelectStatus { get; set; }
        [DisplayName("Verified_Status")]
        [FormIgnore()]
        public bool? VerifiedStatus { get; set; }
        [DisplayName("Verified_On")]
        [FormIgnore()]
        [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
        public DateTime? VerifiedOn { get; set; }
        [DisplayName("Verified_By")]
        [FormIgnore()]
        public string? VerifiedBy { get; set; }
        [DisplayName("Active_Status")]
        [FormIgnore()]
        public bool? ActiveStatus { get; set; }
        [DisplayName("Activated_On")]
        [FormIgnore()]
        [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
        public DateTime? ActivatedOn { get; set; }
        [DisplayName("Activated_By")]
        [FormIgnore()]
        public string? ActivatedBy { get; set; }
        [FormIgnore()]
        [ListFieldIgnore()]
        public bool? IsDeleted { get; set; }
        [FormIgnore()]
        public DateTime? DeletedOn { get; set; }
        [FormIgnore()]
        [StringLength(450)]
        public string? DeletedBy { get; set; }
        [DisplayName("Created_On")]
        [FormIgnore()]
        [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
        public DateTime? CreatedOn { get; set; }
        [DisplayName("Created_By")]
        [FormIgnore()]
        public string? CreatedBy { get; set; }
        [DisplayName("Modified_On")]
        [FormIgnore()]
        [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
        public DateTime? ModifiedOn { get; set; }
        [DisplayName("Modified_By")]
        [FormIgnore()]
        public string? ModifiedBy { get; set; }
        [DisplayName("Modification_Frequency")]
        [FormIgnore()]
        public int? ModificationFrequency { get; set; }
        /// <summary>
        /// This dropdown's argument list names only CompId, while billsetting's format dropdowns
        /// name both CompId and PosId.
        /// </summary>
        [DisplayName("Pos")]
        [FormDropdown("APIPos", "Pos/DropDown/", ["CompId"])]
        public string? PosId { get; set; }
        [DisplayName("Business")]
        [FormHidden]
        public string? CompId { get; set; }

        /// <summary>
        /// GlobalDiscount defaults to true and is independent of PosId; nothing in this class
        /// clears it when a PosId is chosen.
        /// </summary>
        public bool GlobalDiscount { get; set; } = true;
        //for api validation
        [FormHidden]
        [ListFieldIgnore]
        public string? CompGroupId { get; set; }
        /// <summary>
        /// As in billsetting, this row-version value must travel with the record back to the save
        /// for the concurrency check to compare it.
        /// </summary>
        [ConcurrencyCheck]
        [Timestamp]
        [FormIgnore]
        [ListFieldIgnore]
        public byte[]? RowVersion { get; set; }
    }
}
