/*
 * Describes one item held in a store, under the "APIPos" API name, with store, item and location
 * names, lot, stock limits, quantity, rate and the shared status, audit, sync and tenancy fields.
 * Apart from the class-level attributes it uses only DataAnnotations, Key, StringLength, Timestamp
 * and ConcurrencyCheck, and no PelmeNia markers sit on its properties. Every property but Id is
 * nullable.
 */
using PelmeNia.ModelValidation;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CalteMex.Models.ViewPos
{
    [ApiName("APIPos")]
    [TableDisplayName("Store Item")]
    public class storeitem {
 		/// <summary>
 		/// Unlike the string keys of the other models here, this Id carries no StringLength cap.
 		/// </summary>
 		[Key]
		public string Id { get; set; }
		public string? Label { get; set; }
		public string? Fk_Store_Name { get; set; }
		public string? Fk_Item_Name { get; set; }
		public string? Fk_StoreLocation_Name { get; set; }
		public string? ItemName { get; set; }
		public string? LocationDescription { get; set; }
		public string? LotNo { get; set; }
		/// <summary>
		/// All four figures are nullable decimals, so an unknown limit, quantity or rate is null
		/// rather than zero; nothing in this class checks that MinStock stays below MaxStock.
		/// </summary>
		public decimal? MinStock { get; set; }
		public decimal? MaxStock { get; set; }
		public decimal? StoreItemQuantity { get; set; }
		public decimal? CurrentRate { get; set; }
		/// <summary>
		/// No code in this class ties MinStatus or MaxStatus to the stock figures above; they are
		/// set independently.
		/// </summary>
		public bool? MinStatus { get; set; }
		public bool? MaxStatus { get; set; }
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
		[StringLength(450)]
		public string? PosId { get; set; }
		[StringLength(450)]
		public string? CompId { get; set; }
		public string? CompGroupId { get; set; }
		[Timestamp]
		[ConcurrencyCheck]
		public byte[]? RowVersion { get; set; }
	}
}
