/*
 * Models an item-size-for category: a record holding just a required name and optional remarks,
 * plus the same status, audit, company and row-version fields as the other models here. Validation
 * comes from data annotations on Name and Remarks. The Timestamp and ConcurrencyCheck pair on
 * RowVersion makes Entity Framework reject updates based on a stale read.
 */
using PelmeNia.ModelValidation;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.CodeAnalysis;

namespace CalteMex.Models.ViewPos
{
    [ApiName("APIPos")]
    [TableDisplayName("Item Size For")]
    public class itemsizefor
    {

        /// <summary>
        /// The string key can be null on a new object. Entity Framework needs it set, or generated
        /// by configuration elsewhere, before an insert succeeds.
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
        /// Name must be non-empty and within the shared name-length limit. Otherwise validation
        /// reports the error messages taken from Globals.
        /// </summary>
        [StringLength(Globals.defaultNameLength, ErrorMessage = Globals.nameLengthValidationErrorMessage)]
        [Required(ErrorMessage = Globals.requiredErrorMessage)]
        public string Name { get; set; }

        /// <summary>
        /// Remarks is optional. When present, it is limited to the default string length.
        /// </summary>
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

        /// <summary>
        /// The company and company-group identifiers are plain nullable strings with no validation
        /// rules here.
        /// </summary>
        [DisplayName(Globals.companyId)]
        [FormHidden]
        public string? CompId { get; set; }


        [FormHidden]
        [ListFieldIgnore]
        public string? CompGroupId { get; set; }

        /// <summary>
        /// The database generates this version value, and an update that carries an outdated copy
        /// fails with DbUpdateConcurrencyException.
        /// </summary>
        [Timestamp]
        [ConcurrencyCheck]
        [FormIgnore]
        [ListFieldIgnore]
        public byte[]? RowVersion { get; set; }



    }
}
