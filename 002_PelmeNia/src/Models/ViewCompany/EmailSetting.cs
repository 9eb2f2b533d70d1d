/*
 * Holds the settings for sending email, namely sender name, account, password, host, port and SSL
 * and credential switches, together with the same status, deletion and audit columns as
 * EmailContent. None of the connection fields is Required and none has a length limit, so a record
 * with all of them left null still passes validation.
 */
using System;
using PelmeNia;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using PelmeNia.ModelValidation;

namespace PelmeNia.Models.ViewCompany
{
    [ApiName("APIComp")]
    [TableDisplayName("Email Setting")]
    public class EmailSetting
    {
        [Key]
        [StringLength(450)]
        [FormHidden]
        [ListFieldHidden]
        public string Id { get; set; }
        [StringLength(450)]
        [FormIgnore]
        [ListFieldIgnore]
        public string Label { get; set; }

        public string? SenderName { get; set; }
        public string? EmailId { get; set; }
        /// <summary>
        /// DataType.Password is only a rendering hint, such as a password input; it adds no
        /// validation and does not change how the value is stored.
        /// </summary>
        [System.ComponentModel.DataAnnotations.DataType(System.ComponentModel.DataAnnotations.DataType.Password)]
        public string? Password { get; set; }
        public string? Host { get; set; }
        /// <summary>
        /// Port is nullable, so an unset port stays null rather than 0, while EnableSsl and
        /// DefaultCredentials are plain bools that are false when not supplied.
        /// </summary>
        public int? Port { get; set; }
        public bool EnableSsl { get; set; }
        public bool DefaultCredentials { get; set; }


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
        /// As in EmailContent, hh with tt gives a 12-hour time with AM or PM.
        /// </summary>
        [DisplayName("Verified_On")]
        [FormIgnore]
        [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
        public DateTime? VerifiedOn { get; set; }
        [DisplayName("Verified_By")]
        [FormIgnore]
        public string? VerifiedBy { get; set; }
        [DisplayName("Active_Status")]
        [FormIgnore]
        public bool? ActiveStatus { get; set; }
        [DisplayName("Activated_On")]
        [FormIgnore]
        [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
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
        public string CreatedBy { get; set; }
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
        public string CompGroupId { get; set; }
        /// <summary>
        /// With Timestamp and ConcurrencyCheck, an update carrying an outdated RowVersion fails
        /// with a concurrency error, so a save based on an older copy does not overwrite a newer
        /// one.
        /// </summary>
        [Timestamp]
        [ConcurrencyCheck]
        [FormIgnore]
        [ListFieldIgnore]
        public byte[] RowVersion { get; set; }
    }
}
