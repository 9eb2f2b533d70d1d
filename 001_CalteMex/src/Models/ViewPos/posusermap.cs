/*
 * Defines a mapping record that ties a POS to a user, and it holds data only. The POS name comes
 * from a dropdown. The user is entered through an autocomplete on UserName, which names
 * Fk_An_AspNetUsers_FullName and CompId as related properties. The attributes keep CompId hidden
 * and leave RowVersion and the audit fields out of the form.
 */
using PelmeNia.ModelValidation;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CalteMex.Models.ViewPos
{
    [ApiName("APIPos")]
    [TableDisplayName("Map Pos User")]
    public class posusermap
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

        [DisplayName("Pos")]
        [FormDropdown("APIPos", "Pos/DropDown/", nameof(CompId))]
        public string? Fk_Pos_Name { get; set; }

        /// <summary>
        /// Fk_An_AspNetUsers_FullName has no length limit and no form attribute here; the
        /// autocomplete on UserName refers to it through nameof.
        /// </summary>
        [DisplayName("User_Name")]
        public string? Fk_An_AspNetUsers_FullName { get; set; }

        /// <summary>
        /// UserName has no NotMapped even though the Schema namespace is imported, so mapping does
        /// not exclude it the way it excludes LedgerName and WalletName in the other mapping types.
        /// </summary>
        [ListFieldIgnore]
        [FormAutoComplete("APIAuthor", "Account/EmployeeAoCe", nameof(Fk_An_AspNetUsers_FullName), 2, "GenericAutoCompleteUI", "OnUserAutoCompleteSelected", nameof(CompId))]
        public string? UserName { get; set; }

        /// <summary>
        /// StringLength limits Remarks to 450 characters and supplies the message for longer input;
        /// a null Remarks passes, because StringLength does not reject null.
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

        /// <summary>
        /// CompId is hidden in the form, yet both the dropdown and the autocomplete name it through
        /// nameof, so those attributes depend on it keeping this name.
        /// </summary>
        [DisplayName("Business")]
        [FormHidden]
        public string? CompId { get; set; }

        [FormHidden]
        [ListFieldIgnore]
        public string? CompGroupId { get; set; }

        /// <summary>
        /// Timestamp and ConcurrencyCheck mark RowVersion as the concurrency token, so saving with
        /// an outdated RowVersion is rejected instead of silently overwriting another change.
        /// </summary>
        [Timestamp]
        [ConcurrencyCheck]
        [FormIgnore]
        [ListFieldIgnore]
        public Byte[]? RowVersion { get; set; }

    }
}
