/*
 * Defines a mapping record that ties a POS to a ledger; the class holds data only, and its rules
 * live in attributes. The standard DataAnnotations attributes set the key, string limits, one
 * unmapped field and a row-version concurrency token. The PelmeNia.ModelValidation attributes
 * attach form and list metadata that other code reads by reflection. Several of them name CompId
 * through nameof, so the POS dropdown and the ledger autocomplete both refer to that property.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using PelmeNia.ModelValidation;

namespace CalteMex.Models.ViewPos
{
    [ApiName("APIPos")]
    [TableDisplayName("Map Pos Ledger")]
    public class posledgermap
    {
        /// <summary>
        /// Id is the key but is nullable, so an instance can exist with no key set; StringLength
        /// caps it at 450 characters when validation runs.
        /// </summary>
        [Key]
        [StringLength(450)]
        [FormHidden]
        [ListFieldHidden]
        public string? Id { get; set; }

        [StringLength(450)]
        [FormIgnore]
        [ListFieldIgnore]
        public string? Label { get; set; }

        [FormIgnore]
        public string? Fk_Hl_Hotel_Name { get; set; }

        [DisplayName("Pos")]
        [FormDropdown("APIPos", "Pos/DropDown/", nameof(CompId))]
        public string? Fk_Pos_Name { get; set; }

        /// <summary>
        /// Fk_Lr_Ledger_Name has no attributes of its own, but the autocomplete on LedgerName
        /// refers to it through nameof, so renaming it updates that reference at compile time.
        /// </summary>
        public string? Fk_Lr_Ledger_Name { get; set; }

        /// <summary>
        /// NotMapped keeps LedgerName out of the stored schema, so its value lives only on the
        /// object; the mapped property the autocomplete names is Fk_Lr_Ledger_Name.
        /// </summary>
        [NotMapped]
        [DisplayName("Ledger Name")]
        [FormAutoComplete("APILedger", "Ledger/LedgerAoCe", nameof(Fk_Lr_Ledger_Name), 2, "GenericAutoCompleteUI", "OnLedgerAutoCompleteSelected", nameof(CompId))]
        public string? LedgerName { get; set; }

        [StringLength(450, ErrorMessage = "You can enter only 450 characters long!")]
        public string? Remarks { get; set; }

        /// <summary>
        /// Each status flag is a nullable bool, so readers must handle null as well as true and
        /// false.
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
        /// Timestamp marks RowVersion as a row-version column and ConcurrencyCheck makes it a
        /// concurrency token, so a data layer that honours these attributes rejects an update whose
        /// RowVersion no longer matches the stored value instead of overwriting it.
        /// </summary>
        [Timestamp]
        [ConcurrencyCheck]
        [FormIgnore]
        [ListFieldIgnore]
        public Byte[]? RowVersion { get; set; }
    }
}
