/*
 * Models an item size record with a required name, optional item code and description, and a link
 * by name to an item-size-for category. It shares the nullable status, audit and company fields
 * used by the other models here. Data annotations set the key, the validation rules and a
 * database-generated row version used to detect concurrent edits.
 */
using PelmeNia.ModelValidation;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.CodeAnalysis;

namespace CalteMex.Models.ViewPos
{

    [ApiName("APIPos")]
    [TableDisplayName("Item Size")]
    public class itemsize
    {

        /// <summary>
        /// The key is a nullable string capped at the default length. It is null on a new instance
        /// until something assigns it.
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
        /// RequiredAttribute rejects null, empty and whitespace-only names. The length cap comes
        /// from the shared name-length constant.
        /// </summary>
        [StringLength(Globals.defaultNameLength, ErrorMessage = Globals.nameLengthValidationErrorMessage)]
        [Required(ErrorMessage = Globals.requiredErrorMessage)]
        public string Name { get; set; }

        /// <summary>
        /// ItemCode and Description carry no StringLength, so validation accepts text of any length
        /// for them.
        /// </summary>
        public string? ItemCode { get; set; }

        public string? Description { get; set; }

        /// <summary>
        /// This is a plain string with no ForeignKey or validation attribute. Nothing in this class
        /// checks it against the itemsizefor records.
        /// </summary>
        public string? Fk_ItemSizeFor_Name { get; set; }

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
        /// The nullable flags allow three states: true, false and unset (null). Filters that test
        /// for false will skip rows where the flag is null.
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
        /// Entity Framework compares this value on update and throws DbUpdateConcurrencyException
        /// when the stored row has changed since it was read.
        /// </summary>
        [Timestamp]
        [ConcurrencyCheck]
        [FormIgnore]
        [ListFieldIgnore]
        public byte[]? RowVersion { get; set; }



    }
}
