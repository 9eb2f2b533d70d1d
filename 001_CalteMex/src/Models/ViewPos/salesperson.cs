/*
 * Defines a sales-person record that links a POS to a user. The POS is held in PosId rather than
 * the Fk_Pos_Name used by the mapping types. It is the only type here with Required fields, so
 * validation fails unless both the stored user name and the autocomplete entry are present. The
 * user is entered through an unmapped UserName autocomplete, which names
 * Fk_An_AspNetUsers_FullName and CompId through nameof.
 */
using PelmeNia.ModelValidation;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CalteMex.Models.ViewPos
{
    [ApiName("APIPos")]
    [TableDisplayName("Sales Person")]
    public class salesperson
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
        /// PosId holds the POS dropdown value; the mapping types use Fk_Pos_Name for the same
        /// dropdown, so code that treats these types alike cannot assume one property name.
        /// </summary>
        [DisplayName("Pos")]
        [FormDropdown("APIPos", "Pos/DropDown/", nameof(CompId))]
        public string? PosId { get; set; }

        /// <summary>
        /// Required rejects null, empty and whitespace-only strings by default, so a record without
        /// a user name fails validation; the property is non-nullable but has no initializer, so it
        /// is null on a new instance until it is set.
        /// </summary>
        [StringLength(450, ErrorMessage = "You can enter only 50 characters long!")]
        [Required(ErrorMessage = "Oops! You missed this field!")]
        [DisplayName("User_Name")]
        public string Fk_An_AspNetUsers_FullName { get; set; }

        /// <summary>
        /// UserName is NotMapped yet Required, so it must be filled for validation to pass even
        /// though it is not part of the stored schema.
        /// </summary>
        [NotMapped]
        [ListFieldIgnore]
        [Required(ErrorMessage = "Oops! You missed this field!")]
        [FormAutoComplete("APIAuthor", "Account/EmployeeAoCe", nameof(Fk_An_AspNetUsers_FullName), 2, "GenericAutoCompleteUI", "OnUserAutoCompleteSelected", nameof(CompId))]
        public string? UserName { get; set; }


        /// <summary>
        /// A null Remarks passes StringLength, which only rejects values longer than 450
        /// characters.
        /// </summary>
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
        /// Timestamp with ConcurrencyCheck makes RowVersion the optimistic-concurrency token, so
        /// saving a sales person loaded before another update is refused rather than overwriting
        /// that update.
        /// </summary>
        [Timestamp]
        [ConcurrencyCheck]
        [FormIgnore]
        [ListFieldIgnore]
        public Byte[]? RowVersion { get; set; }
    }
}
