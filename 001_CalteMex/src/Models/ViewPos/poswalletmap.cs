/*
 * Defines a mapping record that ties a POS to a wallet, and it holds data only. The POS is picked
 * from a dropdown and the wallet through an autocomplete on the unmapped WalletName. That
 * autocomplete names Fk_Lr_Wallet_Name and CompId as related properties and points at the
 * APILedger source rather than APIPos. The remaining properties are status, audit, tenancy and
 * concurrency fields, which the attributes hide or leave out of the form.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using PelmeNia.ModelValidation;

namespace CalteMex.Models.ViewPos
{
    [ApiName("APIPos")]
    [TableDisplayName("Map Pos Wallet")]
    public class poswalletmap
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
        /// Fk_Lr_Wallet_Name has no attributes, but WalletName's autocomplete refers to it through
        /// nameof, so a rename stays consistent at compile time.
        /// </summary>
        public string? Fk_Lr_Wallet_Name { get; set; }

        /// <summary>
        /// NotMapped excludes WalletName from the stored schema, so its value exists only on the
        /// object; the mapped property paired with it is Fk_Lr_Wallet_Name.
        /// </summary>
        [NotMapped]
        [DisplayName("Wallet Name")]
        [FormAutoComplete("APILedger", "Wallet/WalletAoCe", nameof(Fk_Lr_Wallet_Name), 2, "GenericAutoCompleteUI", "OnWalletAutoCompleteSelected", nameof(CompId))]
        public string? WalletName { get; set; }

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
        /// The delete fields are nullable, so IsDeleted being null is a separate state from false
        /// that readers must handle.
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

        /// <summary>
        /// CompId is hidden in the form, but the dropdown and the autocomplete both refer to it by
        /// nameof, so those attributes depend on the property keeping this name.
        /// </summary>
        [DisplayName("Business")]
        [FormHidden]
        public string? CompId { get; set; }

        [FormHidden]
        [ListFieldIgnore]
        public string? CompGroupId { get; set; }

        /// <summary>
        /// Timestamp marks RowVersion as a row version and ConcurrencyCheck makes it a concurrency
        /// token, so an update built from an older copy of the record is rejected by a data layer
        /// that honours these attributes.
        /// </summary>
        [Timestamp]
        [ConcurrencyCheck]
        [FormIgnore]
        [ListFieldIgnore]
        public Byte[]? RowVersion { get; set; }
    }
}
