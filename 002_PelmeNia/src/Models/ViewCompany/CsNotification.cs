/*
 * Models a notification linked to a project app, with its text, notification and reminder dates,
 * show, importance and read flags, and a redirect target. It also has the shared status, audit and
 * concurrency columns. ProjectName and ProjectIcon are unmapped, so they are filled for display
 * only and never stored.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PelmeNia.Models.ViewCompany
{
    public class CsNotification
    {
        public string Id { get; set; }
        public string? Label { get; set; }
        /// <summary>
        /// Both attributes share one bracket: Name must be non-blank and at most 200 characters, so
        /// 201 characters fail.
        /// </summary>
        [StringLength(200, ErrorMessage = "You can enter only 450 characters long!"), Required(ErrorMessage = "This field is Reqiured!")]
        public string Name { get; set; }

        /// <summary>
        /// The key's display label is ProjectName, the same text as the unmapped property below.
        /// </summary>
        [DisplayName("ProjectName")]
        public string? Fk_ProjectApp_Name { get; set; }
        /// <summary>
        /// NotMapped keeps ProjectName and ProjectIcon out of the table. They stay null unless the
        /// code that loads the notification fills them.
        /// </summary>
        [NotMapped]
        public string? ProjectName { get; set; }
        [NotMapped]
        public string? ProjectIcon { get; set; }
        public string? Fk_An_AspNetUsers_FullName { get; set; }
        public string? Description { get; set; }
        public DateTime? NotificationDate { get; set; }
        /// <summary>
        /// ShowStatus, Important and ReadStatus are nullable, so an unset flag is null rather than
        /// false, and readers must decide how to treat null.
        /// </summary>
        public bool? ShowStatus { get; set; }
        public bool? Important { get; set; }
        public string? NotificationType { get; set; }
        public bool? ReadStatus { get; set; }
        /// <summary>
        /// ReminderDate is nullable, so a notification with no reminder leaves it null.
        /// </summary>
        public DateTime? ReminderDate { get; set; }
        public string? RedirectURL { get; set; }
        /// <summary>
        /// A Remarks value over 450 characters fails validation, and null passes.
        /// </summary>
        [StringLength(450, ErrorMessage = "You can enter only 450 characters long!")]
        public string? Remarks { get; set; }

        [DisplayName("Global_Status")]
        public bool? GlobalStatus { get; set; }

        [DisplayName("Select_Status")]
        public bool? SelectStatus { get; set; }

        [DisplayName("Verified_Status")]
        public bool? VerifiedStatus { get; set; }

        [DisplayName("Verified_On")]
        public DateTime? VerifiedOn { get; set; }

        [DisplayName("Verified_By")]
        public string? VerifiedBy { get; set; }

        [DisplayName("Active_Status")]
        public bool? ActiveStatus { get; set; }

        [DisplayName("Activated_On")]
        public DateTime? ActivatedOn { get; set; }

        [DisplayName("Activated_By")]
        public string? ActivatedBy { get; set; }

        [DisplayName("Created_On")]
        public DateTime? CreatedOn { get; set; }

        [DisplayName("Created_By")]
        public string? CreatedBy { get; set; }

        [DisplayName("Modified_On")]
        public DateTime? ModifiedOn { get; set; }

        [DisplayName("Modified_By")]
        public string? ModifiedBy { get; set; }

        [DisplayName("Modification_Frequency")]
        public int? ModificationFrequency { get; set; }

        [DisplayName("Business")]
        public string? CompId { get; set; }
        public string? CompGroupId { get; set; }

        /// <summary>
        /// RowVersion is the concurrency token, so two saves of the same notification cannot
        /// silently overwrite each other.
        /// </summary>
        [Timestamp]
        public byte[]? RowVersion { get; set; }
    }
}
