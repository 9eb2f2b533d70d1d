/*
 * Holds a cost-price record for an item in the point-of-sale API. It keeps references as name and
 * label strings, a lot number, cost figures before and after tax, purchase discounts and scheme,
 * and up to four tax slots numbered 11 to 14. Properties marked [NotMapped] are left out of
 * database mapping. The per-slot tax rates and amounts and the scheme amount therefore live only
 * on the object and must be filled by whatever computes them. The usual status, audit, business
 * and row-version columns close the class.
 */
#nullable disable
using PelmeNia.ModelValidation;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CalteMex.Models.ViewPos;

[ApiName("APIPos")]
[TableDisplayName("Item Cost Price")]
public class itemcostprice
{
    [Key]
    [StringLength(450)]
    [ListFieldHidden]
    public string ?Id { get; set; }

    [StringLength(450)]
    [ListFieldIgnore]
    public string Label { get; set; }


    /// <summary>
    /// The Fk_ properties are plain strings with no [ForeignKey] or length attribute, so nothing in
    /// this class links them to another table or limits their size.
    /// </summary>
    public string ?Fk_Item_Name { get; set; }


    public string ?Fk_Lr_Vendor_Name { get; set; }



    public string ?Fk_PO_Label { get; set; }



    public string ?Fk_ItemPriceType_Name { get; set; }
    public string ?LotNo { get; set; }
    public System.Nullable<bool> SamePurchaseSaleTax { get; set; }
    public System.Nullable<bool> CalCPBeforetax { get; set; }
    public System.Nullable<decimal> CPAfterTax { get; set; }
    public System.Nullable<decimal> CPBeforeTax { get; set; }
    public System.Nullable<decimal> CostPrice { get; set; }
    public System.Nullable<decimal> FormulaCostPrice { get; set; }
    public System.Nullable<decimal> FormulaCostPriceDate { get; set; }
    public System.Nullable<bool> HideCostPrice { get; set; }
    public System.Nullable<decimal> CashDiscountPurchase { get; set; }
    public System.Nullable<decimal> AmountDiscountPurchase { get; set; }
    public System.Nullable<decimal> SchemePurchase { get; set; }
    /// <summary>
    /// SchemePurchaseAmt is not mapped, while SchemePurchase is, so only the latter is stored and
    /// the amount must be set in code.
    /// </summary>
    [NotMapped]
    public System.Nullable<decimal> SchemePurchaseAmt { get; set; }
    [NotMapped]
    public System.Nullable<decimal> TaxRate11 { get; set; }
    [NotMapped]
    public System.Nullable<decimal> TaxRate12 { get; set; }
    [NotMapped]
    public System.Nullable<decimal> TaxRate13 { get; set; }
    [NotMapped]
    public System.Nullable<decimal> TaxRate14 { get; set; }
    public string Fk_ItemSize_Name { get; set; }

    public string Fk_ItemTax_Name11 { get; set; }

    public string Fk_ItemTax_Name12 { get; set; }

    public string Fk_ItemTax_Name13 { get; set; }
    public string Fk_ItemTax_Name14 { get; set; }


    /// <summary>
    /// Each tax slot spreads across four properties that share a suffix. Fk_ItemTax_NameNN and
    /// TaxOrderNN are mapped, and TaxRateNN and TaxAmountNN are [NotMapped]. For slot 12 these are
    /// Fk_ItemTax_Name12, TaxOrder12, TaxRate12 and TaxAmount12.
    /// </summary>
    public System.Nullable<int> TaxOrder11 { get; set; }
    public System.Nullable<int> TaxOrder12 { get; set; }
    public System.Nullable<int> TaxOrder13 { get; set; }
    public System.Nullable<int> TaxOrder14 { get; set; }

    /// <summary>
    /// The tax amounts are non-nullable decimals, so they read as 0, never null, until set.
    /// </summary>
    [NotMapped]
    public decimal TaxAmount11 { get; set; }
    [NotMapped]
    public decimal TaxAmount12 { get; set; }
    [NotMapped]
    public decimal TaxAmount13 { get; set; }
    [NotMapped]
    public decimal TaxAmount14 { get; set; }
    public System.Nullable<decimal> CashDiscountPurchaseAmt { get; set; }
    /// <summary>
    /// Besides Id, Label and DeletedBy, only Remarks has a length limit, and no property is
    /// [Required], so a record with every field empty passes DataAnnotations validation.
    /// </summary>
    [StringLength(450, ErrorMessage = "You can enter only 450 characters long!")]
    public string Remarks { get; set; }
    [DisplayName("Global_Status")]
    [FormIgnore]
    public System.Nullable<bool> GlobalStatus { get; set; } = false;
    [DisplayName("Select_Status")]
    [FormIgnore]
    [ListFieldIgnore]
    public System.Nullable<bool> SelectStatus { get; set; } = false;
    [DisplayName("Verified_Status")]
    [FormIgnore]
    public System.Nullable<bool> VerifiedStatus { get; set; } = false;
    [DisplayName("Verified_On")]
    [FormIgnore]
    [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
    public DateTime? VerifiedOn { get; set; }
    [DisplayName("Verified_By")]
    [FormIgnore]
    public string VerifiedBy { get; set; }
    [DisplayName("Active_Status")]
    [FormIgnore]
    public System.Nullable<bool> ActiveStatus { get; set; } = false;
    [DisplayName("Activated_On")]
    [FormIgnore]
    [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
    public DateTime? ActivatedOn { get; set; }
    [DisplayName("Activated_By")]
    [FormIgnore]
    public string ActivatedBy { get; set; }
    [FormIgnore]
    [ListFieldIgnore]
    public System.Nullable<bool> IsDeleted { get; set; } = false;
    [FormIgnore]
    public DateTime? DeletedOn { get; set; }
    [FormIgnore]
    [StringLength(450)]
    public string DeletedBy { get; set; }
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
    public string ModifiedBy { get; set; }
    [DisplayName("Modification_Frequency")]
    [FormIgnore]
    public int? ModificationFrequency { get; set; }
    [DisplayName("Business")]
    [FormHidden]
    public string CompId { get; set; }
    [FormHidden]
    [ListFieldIgnore]
    public string CompGroupId { get; set; }

    /// <summary>
    /// RowVersion is the concurrency token for this row and must be returned unchanged on update.
    /// </summary>
    [Timestamp]
    [FormIgnore]
    [ConcurrencyCheck]
    [ListFieldIgnore]
    public byte[] RowVersion { get; set; }



}
