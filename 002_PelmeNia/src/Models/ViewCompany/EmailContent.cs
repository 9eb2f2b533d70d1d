/*
 * Describes an email text record with a subject and up to three body parts, plus status, deletion
 * and audit columns. Properties combine standard data annotations for keys, lengths and validation
 * with attributes from PelmeNia.ModelValidation such as FormIgnore, FormHidden and
 * ListFieldIgnore. Only EmailSubject and EmailBodyP1 are Required, so the second and third body
 * parts may be null.
 */
using System;
using PelmeNia;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using PelmeNia.ModelValidation;

namespace PelmeNia.Models.ViewCompany
{
    [ApiName("APIComp")]
    [TableDisplayName("Email Content")]
    public class EmailContent
    {
        /// <summary>
        /// Key makes Id the primary key, and StringLength(450) bounds it; Entity Framework Core
        /// also applies that bound as the column's maximum length when it maps the type.
        /// </summary>
        [Key]
        [StringLength(450)]
        [FormHidden]
        [ListFieldHidden]
        public string Id { get; set; }
        [StringLength(450)]
        [FormIgnore]
        [ListFieldIgnore]
        public string Label { get; set; }
      
        /// <summary>
        /// The third FormDropdown argument, CompId, matches the name of this class's own CompId
        /// property.
        /// </summary>
        [FormDropdown("APIComp", "BusinessEmailType/DropDown/", "CompId")]
        [DisplayName("Email_Type")]
        public string Fk_EmailType_Type { get; set; }
        /// <summary>
        /// The subject allows up to 500 characters, more than the 450 for Remarks; a null subject
        /// fails Required, since StringLength alone accepts null.
        /// </summary>
        [DisplayName("Subject")]
        [StringLength(500, ErrorMessage = "You can enter only 500 characters long!")]
        [Required(ErrorMessage = "This field is Reqiured!")]
        public string EmailSubject { get; set; }
        [Required(ErrorMessage = "This field is Reqiured!")]
        [DisplayName("Body_1")]
        public string EmailBodyP1 { get; set; }
        [DisplayName("Body_2")]
        public string EmailBodyP2 { get; set; }
        [DisplayName("Body_3")]
        public string EmailBodyP3 { get; set; }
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
        /// Read as a .NET custom format, hh gives a 12-hour hour and tt adds AM or PM, so a time of
        /// 14:05 would appear as 02:05 PM.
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
        /// <summary>
        /// IsDeleted, DeletedOn and DeletedBy record deletion details on the row itself; DeletedBy
        /// is bounded to 450 characters like Id.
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
        /// Timestamp already makes RowVersion a concurrency token and ConcurrencyCheck states the
        /// same, so an update based on an older RowVersion fails with a concurrency error instead
        /// of overwriting newer data.
        /// </summary>
        [Timestamp]
        [ConcurrencyCheck]
        [FormIgnore]
        [ListFieldIgnore]
        public byte[] RowVersion { get; set; }
    }
}
