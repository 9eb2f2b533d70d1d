/*
 * Models one line item of a customer bill as an entity: the stored columns come from its
 * properties, and the NotMapped properties hold values only in memory. The data annotations shape
 * the mapped table: Key picks the identifier, StringLength limits column size and validation,
 * NotMapped keeps a property out of the table, and Timestamp with ConcurrencyCheck adds optimistic
 * concurrency. Tax data is spread over four parallel slots numbered 21 to 24, and most discount
 * fields come in Age and Amt pairs. No logic runs here; callers set and read every value.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using PelmeNia.ModelValidation;

namespace CalteMex.Models.ViewPos
{
    [ApiName("APIPos"), TableDisplayName("BIll Customer Item")]
    public class billcustomeritem
    {
        /// <summary>
        /// Id is the primary key. Although it is typed string?, EF Core will not track an entity
        /// whose key is null, so a row needs a value here before it can be added.
        /// </summary>
        [Key]
        public string? Id { get;set; }
        /// <summary>
        /// Every "= default!" initializer leaves the property null, or false for the plain bool
        /// properties. The ! only silences the nullable warning, so no property here starts with a
        /// usable value.
        /// </summary>
        public string? Label { get; set; } = default!;

        public string? Fk_Item_Name { get; set; } = default!;
        public string? Fk_PosFoNr_FoNr { get; set; } = default!;
        public string? Fk_BillCustomerInfo_Id { get; set; } = default!;
        public string? Fk_ItemPriceType_Name { get; set; } = default!;
        public string? BillNo { get; set; } = default!;
        public int? Priorty { get; set; } = default!;
        public string? HSN { get; set; } = default!;
        public string? SAC { get; set; } = default!;
        public string? ItemCode { get; set; } = default!;
        public string? ItemName { get; set; } = default!;
        public decimal? SPBeforeTax { get; set; } = default!;
        public decimal? ItemTotalBeforeTax { get; set; } = default!;
        public string? ItemUnit { get; set; } = default!;
        public decimal? ItemQty { get; set; } = default!;
        public decimal? ItemQtyFree { get; set; } = default!;
        public decimal? ItemWeight { get; set; } = default!;
        public decimal? ReceivedQty { get; set; } = default!;
        public decimal? ReceivedWeight { get; set; } = default!;
        public decimal? ReceiveGiveOpeningQty { get; set; } = default!;
        public decimal? ReceiveGiveOpeningWeight { get; set; } = default!;
        /// <summary>
        /// The DisplayName label is shown by components that honor DisplayNameAttribute in place of
        /// the property name. CustomPriceAT is a double while the other prices are decimal, so any
        /// arithmetic that mixes them needs an explicit cast.
        /// </summary>
        [DisplayName("SP_After_Dis/Tax(optional)")]
        public double? CustomPriceAT { get; set; } = default!;
        public string? LotNo { get; set; } = default!;
        public string? LotExpiryDate { get; set; } = default!;
        /// <summary>
        /// The tax fields form four slots, 21 to 24. A shared suffix ties together one slot's link
        /// name, display name, order, rate, amount and total amount, so a change to one slot's
        /// shape has to be repeated for all four.
        /// </summary>
        public string? Fk_ItemTax_Name21 { get; set; } = default!;
        public string? Fk_ItemTax_Name22 { get; set; } = default!;
        public string? Fk_ItemTax_Name23 { get; set; } = default!;
        public string? Fk_ItemTax_Name24 { get; set; } = default!;
        public string? TaxName21 { get; set; } = default!;
        public string? TaxName22 { get; set; } = default!;
        public string? TaxName23 { get; set; } = default!;
        public string? TaxName24 { get; set; } = default!;
        public int? TaxOrder21 { get; set; } = default!;
        public int? TaxOrder22 { get; set; } = default!;
        public int? TaxOrder23 { get; set; } = default!;
        public int? TaxOrder24 { get; set; } = default!;
        public decimal? TaxRate21 { get; set; } = default!;
        public decimal? TaxRate22 { get; set; } = default!;
        public decimal? TaxRate23 { get; set; } = default!;
        public decimal? TaxRate24 { get; set; } = default!;
        public decimal? TaxAmount21 { get; set; } = default!;
        public decimal? TaxAmount22 { get; set; } = default!;
        public decimal? TaxAmount23 { get; set; } = default!;
        public decimal? TaxAmount24 { get; set; } = default!;
        public decimal? TotalTaxAmount21 { get; set; } = default!;
        public decimal? TotalTaxAmount22 { get; set; } = default!;
        public decimal? TotalTaxAmount23 { get; set; } = default!;
        public decimal? TotalTaxAmount24 { get; set; } = default!;
        /// <summary>
        /// Each NotMapped bool flag in this block is never stored, so after a row is loaded it
        /// reads false whatever it was when the row was saved. The discount values beside these
        /// flags are stored.
        /// </summary>
        [NotMapped] public bool SellingAmountDiscountStatus { get; set; } = default!;
        public decimal? DiscSPAmountPerQty { get; set; } = default!;
        [NotMapped] public bool SellingTradeDiscountStatus { get; set; } = default!;
        public decimal? DiscSPTradeAgePerQty { get; set; } = default!;
        public decimal? DiscSPTradeAmtPerQty { get; set; } = default!;
        public decimal? DiscItemAge { get; set; } = default!;
        public decimal? DiscItemAmt { get; set; } = default!;
        [NotMapped] public bool SPCashDiscStatus { get; set; } = default!;
        public decimal? DiscSPCashAgePerQty { get; set; } = default!;
        public decimal? DiscSPCashAmtPerQty { get; set; } = default!;
        public decimal? DiscBillAmt { get; set; } = default!;
        public decimal? DiscBillAge { get; set; } = default!;
        /// <summary>
        /// TotalItemDiscountAmount is not stored and comes back null on load, so code that needs it
        /// has to work it out again from the stored discount fields.
        /// </summary>
        [NotMapped] public decimal? TotalItemDiscountAmount { get; set; } = default!;
        public decimal? DeliveryCharge { get; set; } = default!;
        public decimal? NetItemPrice { get; set; } = default!;
        public decimal? MRP { get; set; } = default!;
        public decimal? SPAfterTaxNetQty { get; set; } = default!;
        public string? Fk_Competitor_Name { get; set; } = default!;
        public decimal? SPCompetitorLowestAfterTax { get; set; } = default!;
        public string? Salt { get; set; } = default!;
        public string? Sugar { get; set; } = default!;
        public string? Spice { get; set; } = default!;
        public bool? TakeAway { get; set; } = default!;
        public decimal? CPAfterTax { get; set; } = default!;
        public decimal? ItemTotalBeforeDisc { get; set; } = default!;
        public string? Fk_ItemCategory_Name { get; set; } = default!;
        public string? Fk_ItemCategorySub_Name { get; set; } = default!;
        public bool? Returnable { get; set; } = default!;
        public bool? IsAddBillItemToGiveReceive { get; set; } = default!;
        public bool? IsAddBillItemGiveWeightActive { get; set; } = default!;
        public bool? IsAddBillItemReceiveWeightActive { get; set; } = default!;
        public int? ReturnInDays { get; set; } = default!;
        public bool? Replacable { get; set; } = default!;
        public int? ReplaceInDays { get; set; } = default!;
        public bool? RefundOnPickup { get; set; } = default!;
        public bool? RefundOnItemArrival { get; set; } = default!;
        public bool? StockStatusMaintain { get; set; } = default!;
        /// <summary>
        /// StringLength(450) limits these text columns to 450 characters in the mapped schema and
        /// also fails DataAnnotations validation for longer input. Remarks has no initializer,
        /// unlike its neighbours, but it still starts null.
        /// </summary>
        [StringLength(450)]
        public string? Remarks { get; set; }
        public bool? GlobalStatus { get; set; } = default!;
        public bool? SelectStatus { get; set; } = default!;
        public bool? VerifiedStatus { get; set; } = default!;
        public DateTime? VerifiedOn { get; set; } = default!;
        [StringLength(450)]
        public string? VerifiedBy { get; set; } = default!;
        public bool? ActiveStatus { get; set; } = default!;
        public DateTime? ActivatedOn { get; set; } = default!;
        [StringLength(450)]
        public string? ActivatedBy { get; set; } = default!;
        public bool? IsSynced { get; set; } = default!;
        public DateTime? LastSyncedOn { get; set; } = default!;
        /// <summary>
        /// IsDeleted marks a deletion only as a column value, so a row flagged as deleted still
        /// exists in the table and is still returned unless a query filters it out.
        /// </summary>
        public bool? IsDeleted { get; set; } = default!;
        public DateTime? DeletedOn { get; set; } = default!;
        [StringLength(450)]
        public string? DeletedBy { get; set; } = default!;
        public DateTime? CreatedOn { get; set; } = default!;
        [StringLength(450)]
        public string? CreatedBy { get; set; } = default!;
        public DateTime? ModifiedOn { get; set; } = default!;
        [StringLength(450)]
        public string? ModifiedBy { get; set; } = default!;
        public int? ModificationFrequency { get; set; } = default!;
        [ForeignKey("TblPos")]
        [StringLength(450)]
        public string? PosId { get; set; } = default!;
        [StringLength(450)]
        public string? CompId { get; set; }
        /// <summary>
        /// CompGroupId has no StringLength, so unlike CompId its column gets the provider's default
        /// string type with no length limit.
        /// </summary>
        public string? CompGroupId { get; set; }

        /// <summary>
        /// RowVersion is a concurrency token. EF Core puts the value read with the row into the
        /// WHERE clause of each update or delete, and throws DbUpdateConcurrencyException when no
        /// row matches, so a stale copy cannot overwrite a newer change. The database, not the
        /// caller, produces the value.
        /// </summary>
        [Timestamp]
        [ConcurrencyCheck]
        public byte[]? RowVersion { get; set; }
        /// <summary>
        /// From here down the properties are NotMapped and carry bill, POS and customer context
        /// alongside the item. After a load they stay null until calling code fills them.
        /// </summary>
        [NotMapped] public string? StockType { get; set; }
        [NotMapped] public decimal? CP { get; set; }
        [NotMapped] public string? PosName { get; set; }
        [NotMapped] public string? PosAddress { get; set; }
        [NotMapped] public string? FolioNo { get; set; }
        [NotMapped] public bool? CalculateOnSPBfrTax { get; set; }
        [NotMapped] public bool? TaxSystemOrder { get; set; }
        [NotMapped] public string? BillType { get; set; }
        [NotMapped] public string? Fk_Lr_Customer_Name { get; set; } = default!;
        [NotMapped] public string? CustomerName { get; set; }
        [NotMapped] public string? BillStatus { get; set; }
        [NotMapped] public decimal? BillAmount { get; set; }
        [NotMapped] public string? RoomNo { get; set; }

    }
}
