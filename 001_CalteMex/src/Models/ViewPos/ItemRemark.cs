/*
 * Defines the stored shape of an item remark record: a key, a required name, free-text remarks,
 * and nullable status and audit fields. The data annotations drive both validation and Entity
 * Framework mapping. The PelmeNia attributes tag how each property is treated in forms and lists.
 * RowVersion carries a concurrency token, so updates to a stale copy of a row are refused rather
 * than silently overwriting newer data.
 */
using PelmeNia.ModelValidation;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.CodeAnalysis;

namespace CalteMex.Models.ViewPos
{
    [ApiName("APIPos")]
    [TableDisplayName("Item Remark")]
    public class itemremark
    {

        /// <summary>
        /// The primary key is a nullable, length-limited string. Key generation is not done here,
        /// so a new instance has a null Id until something assigns one.
        /// </summary>
        [Key]
        [StringLength(Globals.defaultStringLength)]
        [FormHidden]
        [ListFieldHidden]
        public string? Id { get; set; }

        [StringLength(Globals.defaultStringLength)]
        [FormIgnore]
        [ListFieldIgnore]
        public string? Label { get; set; }


        /// <summary>
        /// The property is non-nullable but has no initializer. RequiredAttribute rejects null and,
        /// by default, empty or whitespace-only text, so validation fails until a real name is set.
        /// </summary>
        [StringLength(Globals.defaultNameLength, ErrorMessage = Globals.nameLengthValidationErrorMessage)]
        [Required(ErrorMessage = Globals.requiredErrorMessage)]
        public string Name { get; set; }

        [StringLength(Globals.defaultStringLength, ErrorMessage = Globals.defaultstringLengthValidationErrorMessage)]
        public string? Remarks { get; set; }


        [DisplayName(Globals.strGlobalStatus)]
        [FormIgnore]
        public bool? GlobalStatus { get; set; }
        [DisplayName(Globals.strSelectStatus)]
        [FormIgnore]
        [ListFieldIgnore]
        public bool? SelectStatus { get; set; }

        [DisplayName(Globals.strVerifiedStatus)]
        [FormIgnore]
        public bool? VerifiedStatus { get; set; }
        [DisplayName(Globals.strVerifiedOn)]
        [FormIgnore]
        [ListFieldDateFormat(Globals.dateTimeFormatWeb)]
        public DateTime? VerifiedOn { get; set; }
        [DisplayName(Globals.strVerifiedBy)]
        [FormIgnore]
        public string? VerifiedBy { get; set; }

        [DisplayName(Globals.strActiveStatus)]
        [FormIgnore]
        public bool? ActiveStatus { get; set; }
        [DisplayName(Globals.strActivatedOn)]
        [FormIgnore]
        [ListFieldDateFormat(Globals.dateTimeFormatWeb)]
        public DateTime? ActivatedOn { get; set; }
        [DisplayName(Globals.strActivatedBy)]
        [FormIgnore]
        public string? ActivatedBy { get; set; }

        /// <summary>
        /// The three deletion fields are independent nullable values, and nothing in this class
        /// keeps them consistent with one another.
        /// </summary>
        [FormIgnore]
        [ListFieldIgnore]
        public bool? IsDeleted { get; set; }
        [FormIgnore]
        public DateTime? DeletedOn { get; set; }
        [FormIgnore]
        [StringLength(Globals.defaultStringLength)]
        public string? DeletedBy { get; set; }

        [DisplayName(Globals.strCreatedOn)]
        [FormIgnore]
        [ListFieldDateFormat(Globals.dateTimeFormatWeb)]
        public DateTime? CreatedOn { get; set; }
        [DisplayName(Globals.strCreatedBy)]
        [FormIgnore]
        public string? CreatedBy { get; set; }
        [DisplayName(Globals.strModifiedOn)]
        [FormIgnore]
        [ListFieldDateFormat(Globals.dateTimeFormatWeb)]
        public DateTime? ModifiedOn { get; set; }
        [DisplayName(Globals.strModifiedBy)]
        [FormIgnore]
        public string? ModifiedBy { get; set; }
        [DisplayName(Globals.strModificationFrequency)]
        [FormIgnore]
        public int? ModificationFrequency { get; set; }

        [DisplayName(Globals.companyId)]
        [FormHidden]
        public string? CompId { get; set; }


        [FormHidden]
        [ListFieldIgnore]
        public string? CompGroupId { get; set; }

        /// <summary>
        /// Entity Framework treats this as a database-generated row version. An update includes the
        /// value that was read, and if the row has changed since then, the update affects no rows
        /// and Entity Framework throws DbUpdateConcurrencyException.
        /// </summary>
        [Timestamp]
        [ConcurrencyCheck]
        [FormIgnore]
        [ListFieldIgnore]
        public byte[]? RowVersion { get; set; }



    }
}
