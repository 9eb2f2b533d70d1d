/*
 * Describes an item selling-price row. It flattens related item details (pack, unit, size, brand,
 * price type) into name strings alongside price, discount and loyalty fields. It also holds four
 * numbered tax slots, 21 to 24. Properties marked NotMapped, such as the tax rates and amounts and
 * the bill and item discount figures, are ignored by Entity Framework. They exist only on the
 * in-memory object and are lost on save and reload. RowVersion serves as the optimistic
 * concurrency token, as in the other models here.
 */
using PelmeNia.ModelValidation;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.CodeAnalysis;

namespace CalteMex.Models.ViewPos
{
    [ApiName("APIPos")]
    [TableDisplayName("Item Selling Price")]
    public class itemsellingprice
    {
        /// <summary>
        /// Unlike the key in the other models, this Id carries no FormHidden attribute.
        /// </summary>
        [Key]
        [StringLength(Globals.defaultStringLength)]
        [ListFieldHidden]
        public string? Id { get; set; }

        [StringLength(Globals.defaultStringLength)]
        [ListFieldIgnore]
        public string? Label { get; set; }



        /// <summary>
        /// Here Name is optional and has no length rule, whereas the other models require it and
        /// cap its length.
        /// </summary>
        public string? Name { get; set; }

        public string? ItemCode { get; set; }
        public bool? IsLotCode { get; set; }
        public string? Fk_Item_Name { get; set; }
        public string? Fk_ItemPriceType_Name { get; set; }
        public string? Fk_ItemPack_Name { get; set; }
        public string? Fk_ItemUnit_Name { get; set; }
        public string? Fk_ItemSize_Name { get; set; }
        public string? Fk_ItemBrand_Name { get; set; }
        public decimal? UnitQty { get; set; }
        public bool? SamePurchaseSaleTax { get; set; }
        public bool? CalSPBeforeTax { get; set; }
        public decimal? SRPAfterTax { get; set; }
        public decimal? SRPBeforeTax { get; set; }
        public bool? IsSPBracketActive { get; set; }
        public string? SPBracket { get; set; }
        public decimal? MRP { get; set; }
        public decimal? SPCashDisc { get; set; }
        public decimal? SellingAmountDiscount { get; set; }
        public decimal? SellingTradeDiscount { get; set; }
        public string? LoyaltyPointsEarn { get; set; }
        public string? LoyaltyPointsRedeem { get; set; }

        /// <summary>
        /// Each tax slot is spread across properties that share one suffix: a name, an order, an
        /// unmapped rate and an unmapped amount. Suffix 21 pairs Fk_ItemTax_Name21 with TaxOrder21,
        /// TaxRate21 and TaxAmount21. Keep the suffixes aligned when reading or adding a slot.
        /// </summary>
        [ForeignKey("TblItemTax")]
        public string? Fk_ItemTax_Name21 { get; set; }
        [ForeignKey("TblItemTax1")]
        public string? Fk_ItemTax_Name22 { get; set; }
        [ForeignKey("TblItemTax2")]
        public string? Fk_ItemTax_Name23 { get; set; }
        [ForeignKey("TblItemTax3")]
        public string? Fk_ItemTax_Name24 { get; set; }

        /// <summary>
        /// The tax orders are stored nullable integers. Null means no order was recorded for that
        /// slot.
        /// </summary>
        public int? TaxOrder21 { get; set; }
        public int? TaxOrder22 { get; set; }
        public int? TaxOrder23 { get; set; }
        public int? TaxOrder24 { get; set; }
        /// <summary>
        /// The rates are not persisted, so after loading from the database they stay null until
        /// code assigns them.
        /// </summary>
        [NotMapped]
        public decimal? TaxRate21 { get; set; }
        [NotMapped]
        public decimal? TaxRate22 { get; set; }
        [NotMapped]
        public decimal? TaxRate23 { get; set; }
        [NotMapped]
        public decimal? TaxRate24 { get; set; }

        /// <summary>
        /// Unlike the discount amounts further down, this one is a mapped column and survives a
        /// save.
        /// </summary>
        public decimal? SPCashDiscAmt { get; set; }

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

        [DisplayName(Globals.companyId)]
        [FormHidden]
        public string? CompId { get; set; }


        [FormHidden]
        [ListFieldIgnore]
        public string? CompGroupId { get; set; }

        /// <summary>
        /// This is the concurrency token. A client must send back the value it read, or its update
        /// is rejected as conflicting.
        /// </summary>
        [Timestamp]
        [ConcurrencyCheck]
        [FormIgnore]
        [ListFieldIgnore]
        public byte[]? RowVersion { get; set; }


        /// <summary>
        /// This block of unmapped values holds per-bill working figures. None of them reaches the
        /// database, so anything computed into them must be recomputed after a reload.
        /// </summary>
        [NotMapped]
        public decimal? BillingItemDiscountAmt { get; set; }

        [NotMapped]
        public decimal? ItemDiscountPer { get; set; }

        [NotMapped]
        public decimal? BillDiscountPer { get; set; }

        [NotMapped]
        public decimal? ItemDiscountAmt { get; set; }

        [NotMapped]
        public decimal? ItemQty { get; set; }
        [NotMapped]
        public decimal? SellingTradeDiscountAmt { get; set; }

        [NotMapped]
        public decimal? BillDiscountAmt { get; set; }

        /// <summary>
        /// The tax amounts are non-nullable decimals, so they default to 0 rather than null. Sums
        /// over them need no null checks, but an amount that was never set looks the same as a
        /// genuine zero.
        /// </summary>
        [NotMapped]
        public decimal TaxAmount21 { get; set; }
        [NotMapped]
        public decimal TaxAmount22 { get; set; }
        [NotMapped]
        public decimal TaxAmount23 { get; set; }
        [NotMapped]
        public decimal TaxAmount24 { get; set; }
    }
}
