/*
 * Records one business's link to a project and to a project app, with the shared status, audit and
 * concurrency columns. Each foreign-key value is kept next to a display name. Unlike the other
 * company models, it uses only standard annotations and none from PelmeNia.ModelValidation.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PelmeNia.Models.ViewCompany
{
    public class CsMapCompanyProjectApp
    {
        public string Id { get; set; }
        public string? Label { get; set; }

        /// <summary>
        /// Fk_Project_Name and Fk_ProjectApp_Name hold the key values. ProjectName and
        /// ProjectAppName below hold the matching display text.
        /// </summary>
        [DisplayName("Project")]
        [ForeignKey("TblProject")]
        public string? Fk_Project_Name { get; set; }

        [ForeignKey("TblProjectApp")]
        [DisplayName("Project_App")]
        public string? Fk_ProjectApp_Name { get; set; }
        public string? ProjectName { get; set; }
        public string? ProjectAppName { get; set; }

        /// <summary>
        /// Remarks longer than 450 characters fails validation, and null passes.
        /// </summary>
        [StringLength(450, ErrorMessage = "You can enter only 450 characters long!")]
        public string? Remarks { get; set; }

        /// <summary>
        /// The status flags are nullable, so a new mapping leaves them null until they are set.
        /// </summary>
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

        /// <summary>
        /// CompId carries the label Business and holds the owning business. CompGroupId holds its
        /// group.
        /// </summary>
        [DisplayName("Business")]
        public string? CompId { get; set; }
        public string? CompGroupId { get; set; }

        /// <summary>
        /// Timestamp makes RowVersion a database-generated concurrency token, so a stale update
        /// throws instead of overwriting.
        /// </summary>
        [Timestamp]
        public byte[]? RowVersion { get; set; }

        /// <summary>
        /// ProjectApp holds several values in one array, unlike the single Fk_ProjectApp_Name key.
        /// It has no initializer, so it is null until assigned.
        /// </summary>
        public string[] ProjectApp { get; set; }
    }
}
