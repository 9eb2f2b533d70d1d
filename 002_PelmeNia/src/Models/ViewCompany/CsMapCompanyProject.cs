/*
 * Holds a company-to-project mapping row plus unmapped display data. Apps nests further rows of
 * the same type, so one instance can carry a project together with its apps as a tree.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PelmeNia.Models.ViewCompany
{
    public class CsMapCompanyProject
    {
        /// <summary>
        /// There is no Key attribute, so Entity Framework's naming convention takes Id as the
        /// primary key.
        /// </summary>
        public string Id { get; set; }
        public string? Label { get; set; }
        public string? Fk_Project_Name { get; set; }
        public string? ProjectName { get; set; }
        public string? Remarks { get; set; }
        public bool? GlobalStatus { get; set; }
        public bool? SelectStatus { get; set; }
        public bool? VerifiedStatus { get; set; }
        public DateTime? VerifiedOn { get; set; }
        public string? VerifiedBy { get; set; }
        public bool? ActiveStatus { get; set; }
        public DateTime? ActivatedOn { get; set; }
        public string? ActivatedBy { get; set; }
        public DateTime? CreatedOn { get; set; }
        public string? CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string? ModifiedBy { get; set; }
        public int? ModificationFrequency { get; set; }
        public string? CompId { get; set; }
        public string? CompGroupId { get; set; }
        /// <summary>
        /// On its own, Timestamp still makes RowVersion a database-generated concurrency token in
        /// Entity Framework Core.
        /// </summary>
        [Timestamp]
        public byte[]? RowVersion { get; set; }
        [NotMapped]
        public bool DeveloperCompany { get; set; }
        [NotMapped]
        public string? LogoUrl { get; set; }
        /// <summary>
        /// ParentCompany is an unmapped string here, not the bool stored on CsCompany.
        /// </summary>
        [NotMapped]
        public string? ParentCompany { get; set; }
        /// <summary>
        /// Apps starts as an empty list, so callers can add to it or loop over it without a null
        /// check.
        /// </summary>
        [NotMapped]
        public List<CsMapCompanyProject> Apps { get; set; } = new();
    }

}
