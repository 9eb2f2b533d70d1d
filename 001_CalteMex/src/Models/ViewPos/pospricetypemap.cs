/*
 * Defines a mapping record that ties a POS to an item price type, and it holds data only. Both
 * foreign names are chosen through FormDropdown lookups that receive nameof(CompId). DefaultList
 * is the only property here that cannot be null. The DataAnnotations.Schema namespace is not
 * imported and no property is marked NotMapped, so, unlike the ledger and wallet mappings, it has
 * no unmapped property.
 */
using PelmeNia.ModelValidation;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace CalteMex.Models.ViewPos
{
    [ApiName("APIPos")]
    [TableDisplayName("Pos Price Type Map")]
    public class pospricetypemap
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
        /// Both dropdowns pass nameof(CompId) instead of a literal string, so renaming CompId keeps
        /// these attribute arguments in step at compile time.
        /// </summary>
        [DisplayName("Pos")]
        [FormDropdown("APIPos", "Pos/DropDown/", nameof(CompId))]
        public string? Fk_Pos_Name { get; set; }

        [DisplayName("Item_Price_Type")]
        [FormDropdown("APIPos", "ItemPriceType/DropDown/", nameof(CompId))]
        public string? Fk_ItemPriceType_Name { get; set; }

        /// <summary>
        /// DefaultList is a plain bool, so it is false on a new instance and can never be null,
        /// unlike the nullable status flags below.
        /// </summary>
        public bool DefaultList { get; set; }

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
        [FormIgnore]
        [ListFieldDateFormat]
        public DateTime? VerifiedOn { get; set; }

        [DisplayName("Verified_By")]
        [FormIgnore]
        public string? VerifiedBy { get; set; }

        [DisplayName("Active_Status")]
        [FormIgnore]
        public bool? ActiveStatus { get; set; }

        [DisplayName("Activated_On")]
        [FormIgnore]
        [ListFieldDateFormat]
        public DateTime? ActivatedOn { get; set; }

        [DisplayName("Activated_By")]
        [FormIgnore]
        public string? ActivatedBy { get; set; }

        /// <summary>
        /// IsDeleted, DeletedOn and DeletedBy are all nullable, so a record whose IsDeleted is null
        /// must be handled as well as true and false.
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
        [ListFieldDateFormat]
        public DateTime? CreatedOn { get; set; }

        [DisplayName("Created_By")]
        [FormIgnore]
        public string? CreatedBy { get; set; }

        [DisplayName("Modified_On")]
        [FormIgnore]
        [ListFieldDateFormat]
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
        /// Timestamp together with ConcurrencyCheck makes RowVersion the optimistic-concurrency
        /// token, so an update that carries a stale RowVersion is refused by a data layer that
        /// honours these attributes.
        /// </summary>
        [Timestamp]
        [ConcurrencyCheck]
        [FormIgnore]
        [ListFieldIgnore]
        public Byte[]? RowVersion { get; set; }
    }
}
