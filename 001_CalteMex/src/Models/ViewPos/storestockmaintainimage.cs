/*
 * Describes one image attached to a store stock transaction, under the "APIPos" API name, with the
 * transaction's Id, its type name, an image name and URL, and the shared status, audit, sync and
 * tenancy fields. It has no methods; only DataAnnotations attributes sit on its properties. All
 * properties except Id are nullable.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using PelmeNia.ModelValidation;

namespace CalteMex.Models.ViewPos
{
    [ApiName("APIPos")]
    [TableDisplayName("Store Stock Maintain Image")]
    public class storestockmaintainimage {

 		[Key]
		[StringLength(450)]
		public string Id { get; set; }
		[StringLength(450)]
		public string? Label { get; set; }
		/// <summary>
		/// Unlike the other Fk_ fields in these models, this one holds an Id rather than a name,
		/// capped at 450 characters like the key.
		/// </summary>
		[StringLength(450)]
		public string? Fk_StoreStockTran_Id { get; set; }
		[StringLength(450)]
		public string? Fk_StoreStockTranType_Name { get; set; }
		[StringLength(450)]
		public string? Name { get; set; }
		/// <summary>
		/// ImageUrl has no StringLength, so a URL of any length passes validation here.
		/// </summary>
		public string? ImageUrl { get; set; }
		[StringLength(450)]
		public string? Remarks { get; set; }
		public bool? GlobalStatus { get; set; }
		public bool? SelectStatus { get; set; }
		public bool? VerifiedStatus { get; set; }
		public DateTime? VerifiedOn { get; set; }
		[StringLength(450)]
		public string? VerifiedBy { get; set; }
		public bool? ActiveStatus { get; set; }
		public DateTime? ActivatedOn { get; set; }
		[StringLength(450)]
		public string? ActivatedBy { get; set; }
		public bool? IsSynced { get; set; }
		public DateTime? LastSyncedOn { get; set; }
		public bool? IsDeleted { get; set; }
		public DateTime? DeletedOn { get; set; }
		[StringLength(450)]
		public string? DeletedBy { get; set; }
		public DateTime? CreatedOn { get; set; }
		[StringLength(450)]
		public string? CreatedBy { get; set; }
		public DateTime? ModifiedOn { get; set; }
		[StringLength(450)]
		public string? ModifiedBy { get; set; }
		public int? ModificationFrequency { get; set; }
		[ForeignKey("TblPos")]
		[StringLength(450)]
		public string? PosId { get; set; }
		[StringLength(450)]
		public string? CompId { get; set; }
		public string? CompGroupId { get; set; }
		/// <summary>
		/// Timestamp with ConcurrencyCheck marks RowVersion as the row-version concurrency token; a
		/// null value means none has been assigned.
		/// </summary>
		[Timestamp]
		[ConcurrencyCheck]
		public byte[]? RowVersion { get; set; }
	}
}
