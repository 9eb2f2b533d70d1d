/*
 * Describes one item record as a flat set of properties: mapped columns for identity, naming,
 * classification, sales and return flags, forty-eight custom-field slots and status and audit
 * data, followed by a large block of [NotMapped] cost, selling-price, discount and tax values. EF
 * Core takes keys, lengths, mapping and the concurrency token from the DataAnnotations attributes.
 * Custom markers such as FormIgnore, ListFieldIgnore and FormDropdown are not read anywhere in the
 * class. No property here computes, validates or links pricing or tax values; each holds what a
 * caller sets. The one piece of logic is RowVersionBase64, which converts the RowVersion token to
 * and from Base64 text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CalteMex.Models.OtherClass;
using PelmeNia.ModelValidation;

namespace CalteMex.Models.ViewPos
{
    /// <summary>
    /// The "APIPos" string here is the same one passed as the first argument of every FormDropdown
    /// in the class.
    /// </summary>
    [ApiName("APIPos")]
    [TableDisplayName("Global Item")]
    public class glitem
    {
        /// <summary>
        /// [Key] makes this string the primary key. StringLength(450) limits it for validation and,
        /// under EF Core conventions, sets the column's maximum length too, so any Id assigned must
        /// fit within 450 characters.
        /// </summary>
        [Key]
        [StringLength(450)]
        [ListFieldHidden]
        public string Id { get; set; }
        [StringLength(450)]
        [ListFieldIgnore]
        public string Label { get; set; }

        [DisplayName("Item_Name")]
        [StringLength(450)]
        public string Name { get; set; }

        [StringLength(450)]
        [DisplayName("Item_Code")]
        public string ItemCode { get; set; }

        public decimal? MRP { get; set; }

        /// <summary>
        /// ItemGroupId has no length attribute, unlike Fk_ItemGroup_Name below. The class does not
        /// keep the two in step, so setting one leaves the other as it was.
        /// </summary>
        public string ItemGroupId { get; set; }

        /// <summary>
        /// This and the other flags are bool?, so each has three states. Null, the default for a
        /// new instance, is distinct from false, and code testing a flag must choose how null
        /// counts, for example with == true.
        /// </summary>
        [DisplayName("Self_Manufactured")]
        public bool? SelfManufactured { get; set; }

        [DisplayName("Min_Order_Free_Delivery")]
        public bool? MinOrderFreeDelivery { get; set; }

        [DisplayName("Menu_Status")]
        public bool? MenuStatus { get; set; }

        [DisplayName("Preparation_Time")]
        public int? PreparationTime { get; set; }

        [DisplayName("Is_Live_Cooking")]
        public bool? LiveCooking { get; set; }
        public string SKU { get; set; }

        [DisplayName("Bar_Code")]
        [StringLength(450)]
        public string BarCode { get; set; }

        [DisplayName("Item_Label")]
        [StringLength(450)]
        public string ItemLabel { get; set; }

        [DisplayName("Item_Group_Name")]
        [StringLength(450)]
        public string Fk_ItemGroup_Name { get; set; }

        /// <summary>
        /// FormDropdown gets the API name, a route fragment and nameof(CompId). nameof yields the
        /// text "CompId" at compile time, so renaming that property keeps these arguments matching
        /// it.
        /// </summary>
        [StringLength(450)]
        [DisplayName("Item_Brand")]
        [FormDropdown("APIPos", "GlItemBrand/DropDown/", nameof(CompId))]
        public string Fk_GlItemBrand_Name { get; set; }

        [DisplayName("Item_Type")]
        [StringLength(450)]
        [FormDropdown("APIPos", "GlItemType/DropDown/", nameof(CompId))]
        public string Fk_GlItemType_Name { get; set; }

        [DisplayName("Item_Size")]
        [StringLength(450)]
        public string Fk_GlItemSize_Name { get; set; }

        [DisplayName("Item_Size_For")]
        [StringLength(450)]
        public string Fk_GlItemSizeFor_Name { get; set; }

        [DisplayName("Unit_Type")]
        [StringLength(450)]
        [FormDropdown("APIPos", "GlItemUnit/DropDown/", nameof(CompId))]
        public string Fk_GlItemUnit_Name { get; set; }

        [DisplayName("Unit_Qty")]
        public decimal? UnitQty { get; set; }
        [DisplayName("Unit_Weight")]
        public decimal? UnitWeight { get; set; }

        [DisplayName("Packing")]
        [StringLength(450)]
        [FormDropdown("APIPos", "GlItemPack/DropDown/", nameof(CompId))]
        public string Fk_GlItemPack_Name { get; set; }

        [StringLength(450)]
        [DisplayName("Item_Category")]
        [FormDropdown("APIPos", "GlItemCategory/DropDown/", nameof(CompId))]
        public string Fk_ItemCategory_Name { get; set; }

        /// <summary>
        /// This dropdown also names Fk_ItemCategory_Name, tying it to the category field above. The
        /// same pattern ties Fk_MenuCategory_Name to Fk_Menu_Name and Fk_MenuSubCategory_Name to
        /// Fk_MenuCategory_Name below.
        /// </summary>
        [StringLength(450)]
        [DisplayName("Item_Sub_Category")]
        [FormDropdown("APIPos", "ItemSubCategory/DropDown/", nameof(CompId), nameof(Fk_ItemCategory_Name))]
        public string Fk_ItemCategorySub_Name { get; set; }

        /// <summary>
        /// Unlike the two category fields above it, this third level has no FormDropdown.
        /// </summary>
        [StringLength(450)]
        [DisplayName("Item_Sub_Sub_Category")]
        public string Fk_ItemCategorySubSub_Name { get; set; }

        [DisplayName("Menu")]
        [StringLength(450)]
        [FormDropdown("APIPos", "Menu/DropDown/", nameof(CompId))]
        public string Fk_Menu_Name { get; set; }

        [DisplayName("Menu_Categorty")]
        [StringLength(450)]
        [FormDropdown("APIPos", "MenuCategory/DropDownMenu/", nameof(CompId), nameof(Fk_Menu_Name))]
        public string Fk_MenuCategory_Name { get; set; }

        [DisplayName("Menu_Sub_Categorty")]
        [StringLength(450)]
        [FormDropdown("APIPos", "MenuSubCategory/DropDownMenuCtg/", nameof(CompId), nameof(Fk_MenuCategory_Name))]
        public string Fk_MenuSubCategory_Name { get; set; }

        [DisplayName("Store")]
        [StringLength(450)]
        public string Fk_Store_Name { get; set; }

        [DisplayName("Item_Color")]
        [StringLength(450)]
        public string Fk_GlItemColor_Name { get; set; }

        /// <summary>
        /// These six strings carry no StringLength, so no length limit is declared for them. The
        /// loyalty point values are held as text, and any arithmetic on them needs parsing first.
        /// </summary>
        public string LoyaltyPointsEarn { get; set; }
        public string LoyaltyPointsRedeem { get; set; }
        public string Material { get; set; }
        public string Article { get; set; }
        public string HSN { get; set; }
        public string SAC { get; set; }

        [DisplayName("Stock_Maintain")]
        public bool? StockStatusMaintain { get; set; }

        [DisplayName("Material_Used")]
        public bool? StatusAddMaterialUsed { get; set; }

		[DisplayName("Global_Billing")]
		public bool? GlobalShow { get; set; }

        [StringLength(450)]
        public string Composition { get; set; }

        public string Description { get; set; }

        public decimal? Ranking { get; set; }

        [DisplayName("Retail_Billing")]
        public bool? StatusRetailActive { get; set; }

        [DisplayName("Online_Billing")]
        public bool? StatusOnlineActive { get; set; }

        [DisplayName("Distribut_Billing")]
        public bool? StatusDistributeActive { get; set; }

        /// <summary>
        /// HideCostPrice is stored, while ShowCostPrice just below is [NotMapped]. Neither is
        /// derived from the other, so a caller that sets one must set the other itself.
        /// </summary>
        [DisplayName("Hide_CP")]
        public bool? HideCostPrice { get; set; }

        [NotMapped]
        public bool? ShowCostPrice { get; set; }

        [DisplayName("For_Sale_Item")]
        public bool? IsForSale { get; set; }

        [DisplayName("Raw_Material_Item")]
        public bool? IsRawMaterial { get; set; }

        [DisplayName("Recipe_Wise_Item")]
        public bool? IsRecipeItem { get; set; }

        [DisplayName("BOM_Wise_Item")]
        public bool? IsBOMItem { get; set; }

        /// <summary>
        /// The return and replace flags are independent of their day counts. ReturnInDays and
        /// ReplaceInDays are plain int? values; nothing clears them when the flag is false or null,
        /// or rejects zero or negative days.
        /// </summary>
        public bool? Returnable { get; set; }

        [DisplayName("Return_In_Days")]
        public int? ReturnInDays { get; set; }

        public bool? Replacable { get; set; }

        [DisplayName("Replace_In_Days")]
        public int? ReplaceInDays { get; set; }

        [DisplayName("Refund_On_Pickup")]
        public bool? RefundOnPickup { get; set; }

        [DisplayName("Refund_On_Item_Arrival")]
        public bool? RefundOnItemArrival { get; set; }

        [DisplayName("Add_Bill_Item_To_Give/Receive")]
        public bool? IsAddBillItemToGiveReceive { get; set; }

        [DisplayName("Add_Bill_Item_Give_Weight_Active")]
        public bool? IsAddBillItemGiveWeightActive { get; set; }

        [DisplayName("Add_Bill_Item_Receive_Weight_Active")]
        public bool? IsAddBillItemReceiveWeightActive { get; set; }

        /// <summary>
        /// Custom fields come in exactly twelve slots each of numeric, bit, text and date-time, all
        /// mapped as columns. The class gives no slot a fixed meaning, so every reader and writer
        /// must agree on which slot holds what.
        /// </summary>
        public decimal? CFNumeric1 { get; set; }
        public decimal? CFNumeric2 { get; set; }
        public decimal? CFNumeric3 { get; set; }
        public decimal? CFNumeric4 { get; set; }
        public decimal? CFNumeric5 { get; set; }
        public decimal? CFNumeric6 { get; set; }
        public decimal? CFNumeric7 { get; set; }
        public decimal? CFNumeric8 { get; set; }
        public decimal? CFNumeric9 { get; set; }
        public decimal? CFNumeric10 { get; set; }
        public decimal? CFNumeric11 { get; set; }
        public decimal? CFNumeric12 { get; set; }
        public bool? CFBit1 { get; set; }
        public bool? CFBit2 { get; set; }
        public bool? CFBit3 { get; set; }
        public bool? CFBit4 { get; set; }
        public bool? CFBit5 { get; set; }
        public bool? CFBit6 { get; set; }
        public bool? CFBit7 { get; set; }
        public bool? CFBit8 { get; set; }
        public bool? CFBit9 { get; set; }
        public bool? CFBit10 { get; set; }
        public bool? CFBit11 { get; set; }
        public bool? CFBit12 { get; set; }
        /// <summary>
        /// The twelve CFText slots declare no StringLength, unlike most of the named strings in the
        /// class.
        /// </summary>
        public string CFText1 { get; set; }
        public string CFText2 { get; set; }
        public string CFText3 { get; set; }
        public string CFText4 { get; set; }
        public string CFText5 { get; set; }
        public string CFText6 { get; set; }
        public string CFText7 { get; set; }
        public string CFText8 { get; set; }
        public string CFText9 { get; set; }
        public string CFText10 { get; set; }
        public string CFText11 { get; set; }
        public string CFText12 { get; set; }
        public DateTime? CFDateTime1 { get; set; }
        public DateTime? CFDateTime2 { get; set; }
        public DateTime? CFDateTime3 { get; set; }
        public DateTime? CFDateTime4 { get; set; }
        public DateTime? CFDateTime5 { get; set; }
        public DateTime? CFDateTime6 { get; set; }
        public DateTime? CFDateTime7 { get; set; }
        public DateTime? CFDateTime8 { get; set; }
        public DateTime? CFDateTime9 { get; set; }
        public DateTime? CFDateTime10 { get; set; }
        public DateTime? CFDateTime11 { get; set; }
        public DateTime? CFDateTime12 { get; set; }

        /// <summary>
        /// Remarks is the only property that supplies its own ErrorMessage. The other StringLength
        /// checks fall back to the attribute's default message.
        /// </summary>
        [StringLength(450, ErrorMessage = "You can enter only 450 characters long!")]
        public string Remarks { get; set; }

        /// <summary>
        /// Each property from here through RowVersion carries FormIgnore or FormHidden. Nothing in
        /// this class sets the status, verification or audit values; they stay null until assigned.
        /// </summary>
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
        /// hh is a 12-hour clock and tt adds the AM/PM designator, so a time of 14:07 is listed as
        /// 02:07 PM. MMM gives the current culture's abbreviated month name.
        /// </summary>
        [DisplayName("Verified_On")]
        [FormIgnore]
        [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
        public DateTime? VerifiedOn { get; set; }

        [DisplayName("Verified_By")]
        [FormIgnore]
        public string VerifiedBy { get; set; }

        [DisplayName("Active_Status")]
        [FormIgnore]
        public bool? ActiveStatus { get; set; }

        [DisplayName("Activated_On")]
        [FormIgnore]
        [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
        public DateTime? ActivatedOn { get; set; }

        [DisplayName("Activated_By")]
        [FormIgnore]
        public string ActivatedBy { get; set; }

        /// <summary>
        /// Deletion is held in three plain columns. Nothing here filters out rows whose IsDeleted
        /// is true, so queries over this class must do that themselves.
        /// </summary>
        [FormIgnore]
        [ListFieldIgnore]
        public bool? IsDeleted { get; set; }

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

        /// <summary>
        /// A plain nullable count; no code here increments it when the row changes.
        /// </summary>
        [DisplayName("Modification_Frequency")]
        [FormIgnore]
        public int? ModificationFrequency { get; set; }

        /// <summary>
        /// CompId is the one property named by every FormDropdown in the class. CompGroupId below
        /// is not named by any of them.
        /// </summary>
        [DisplayName("Business")]
        [FormHidden]
        public string CompId { get; set; }

        [FormHidden]
        [ListFieldIgnore]
        public string CompGroupId { get; set; }

        /// <summary>
        /// [Timestamp] on a byte[] makes EF Core treat RowVersion as a database-generated row
        /// version and a concurrency token. Its original value is compared on update and delete,
        /// and a mismatch throws DbUpdateConcurrencyException instead of overwriting the other
        /// change.
        /// </summary>
        [Timestamp]
        [ConcurrencyCheck]
        [FormIgnore]
        [ListFieldIgnore]
        public byte[] RowVersion { get; set; }

        /// <summary>
        /// Every property from here on is [NotMapped]. EF Core leaves them out of the model, so
        /// they are never read from or written to the item's table, and on a loaded item they keep
        /// their initial values.
        /// </summary>
        [NotMapped]
        public string CostPriceI { get; set; }

        /// <summary>
        /// Because this property is [NotMapped], its Timestamp and ConcurrencyCheck attributes do
        /// not reach EF Core's model. Only RowVersion takes part in the concurrency check on this
        /// row.
        /// </summary>
        [NotMapped]
        [Timestamp]
        [ConcurrencyCheck]
        public byte[] CostPriceRv { get; set; }

        [NotMapped]
        public string SellingPriceI { get; set; }

        [NotMapped]
        [Timestamp]
        [ConcurrencyCheck]
        public byte[] SellingPriceRv { get; set; }

        /// <summary>
        /// SamePurchaseSaleTax and CalSPBeforeTax start as null, whereas CalCPBeforetax further
        /// down starts as true.
        /// </summary>
        [NotMapped]
        [DisplayName("Same_Purchase_Sale_Tax")]
        public bool? SamePurchaseSaleTax { get; set; }

        [NotMapped]
        [DisplayName("Cal_SP_Before_Tax")]
        public bool? CalSPBeforeTax { get; set; }

        /// <summary>
        /// Tax fields use a two-digit suffix. By the display names, the first digit is 1 for cost
        /// price and 2 for selling price, and the second is slot 1 to 4. So Fk_ItemTax_Name23 is
        /// SP_Tax_3, matching TaxOrder23, TaxRate23 and TaxAmount23. All eight name fields use the
        /// same dropdown route.
        /// </summary>
        [NotMapped]
        [StringLength(450)]
        [DisplayName("CP_Tax_1")]
        [FormDropdown("APIPos", "ItemTax/DropDown/", nameof(CompId))]
        public string Fk_ItemTax_Name11 { get; set; }

        [NotMapped]
        [StringLength(450)]
        [DisplayName("CP_Tax_2")]
        [FormDropdown("APIPos", "ItemTax/DropDown/", nameof(CompId))]
        public string Fk_ItemTax_Name12 { get; set; }

        [NotMapped]
        [DisplayName("CP_Tax_3")]
        [StringLength(450)]
        [FormDropdown("APIPos", "ItemTax/DropDown/", nameof(CompId))]
        public string Fk_ItemTax_Name13 { get; set; }

        [NotMapped]
        [DisplayName("CP_Tax_4")]
        [StringLength(450)]
        [FormDropdown("APIPos", "ItemTax/DropDown/", nameof(CompId))]
        public string Fk_ItemTax_Name14 { get; set; }

        [NotMapped]
        [DisplayName("SP_Tax_1")]
        [StringLength(450)]
        [FormDropdown("APIPos", "ItemTax/DropDown/", nameof(CompId))]
        public string Fk_ItemTax_Name21 { get; set; }

        [NotMapped]
        [DisplayName("SP_Tax_2")]
        [StringLength(450)]
        [FormDropdown("APIPos", "ItemTax/DropDown/", nameof(CompId))]
        public string Fk_ItemTax_Name22 { get; set; }

        [NotMapped]
        [DisplayName("SP_Tax_3")]
        [StringLength(450)]
        [FormDropdown("APIPos", "ItemTax/DropDown/", nameof(CompId))]
        public string Fk_ItemTax_Name23 { get; set; }

        [NotMapped]
        [DisplayName("SP_Tax_4")]
        [StringLength(450)]
        [FormDropdown("APIPos", "ItemTax/DropDown/", nameof(CompId))]
        public string Fk_ItemTax_Name24 { get; set; }

        /// <summary>
        /// Order values are plain ints with no range or uniqueness check. Two slots can hold the
        /// same order, and null is allowed.
        /// </summary>
        [NotMapped]
        [DisplayName("CP_Tax_Order_1")]
        public int? TaxOrder11 { get; set; }

        [NotMapped]
        [DisplayName("CP_Tax_Order_2")]
        public int? TaxOrder12 { get; set; }

        [NotMapped]
        [DisplayName("CP_Tax_Order_3")]
        public int? TaxOrder13 { get; set; }

        [NotMapped]
        [DisplayName("CP_Tax_Order_4")]
        public int? TaxOrder14 { get; set; }

        [NotMapped]
        [DisplayName("SP_Tax_Order_1")]
        public int? TaxOrder21 { get; set; }

        [NotMapped]
        [DisplayName("SP_Tax_Order_2")]
        public int? TaxOrder22 { get; set; }

        [NotMapped]
        [DisplayName("SP_Tax_Order_3")]
        public int? TaxOrder23 { get; set; }

        [NotMapped]
        [DisplayName("SP_Tax_Order_4")]
        public int? TaxOrder24 { get; set; }

        /// <summary>
        /// TaxRate has no suffix and uses its own DropDownTaxRate route. Setting it leaves the
        /// eight numbered rates below unchanged.
        /// </summary>
        [NotMapped]
        [FormDropdown("APIPos", "ItemTax/DropDownTaxRate/", nameof(CompId))]
        public decimal? TaxRate { get; set; }

        [NotMapped]
        [DisplayName("CP_Tax_Rate_1")]
        public decimal? TaxRate11 { get; set; }

        [NotMapped]
        [DisplayName("CP_Tax_Rate_2")]
        public decimal? TaxRate12 { get; set; }

        [NotMapped]
        [DisplayName("CP_Tax_Rate_3")]
        public decimal? TaxRate13 { get; set; }

        [NotMapped]
        [DisplayName("CP_Tax_Rate_4")]
        public decimal? TaxRate14 { get; set; }

        [NotMapped]
        [DisplayName("SP_Tax_Rate_1")]
        public decimal? TaxRate21 { get; set; }

        [NotMapped]
        [DisplayName("SP_Tax_Rate_2")]
        public decimal? TaxRate22 { get; set; }

        [NotMapped]
        [DisplayName("SP_Tax_Rate_3")]
        public decimal? TaxRate23 { get; set; }

        [NotMapped]
        [DisplayName("SP_Tax_Rate_4")]
        public decimal? TaxRate24 { get; set; }

        /// <summary>
        /// Amounts sit beside the rates but are never derived from them. For example, TaxAmount11
        /// does not change when TaxRate11 does, so a caller that edits a rate must update the
        /// amount as well.
        /// </summary>
        [NotMapped]
        [DisplayName("CP_Tax_Amt_1")]
        public decimal? TaxAmount11 { get; set; }

        [NotMapped]
        [DisplayName("CP_Tax_Amt_2")]
        public decimal? TaxAmount12 { get; set; }

        [NotMapped]
        [DisplayName("CP_Tax_Amt_3")]
        public decimal? TaxAmount13 { get; set; }

        [NotMapped]
        [DisplayName("CP_Tax_Amt_4")]
        public decimal? TaxAmount14 { get; set; }

        [NotMapped]
        [DisplayName("SP_Tax_Amt_1")]
        public decimal? TaxAmount21 { get; set; }

        [NotMapped]
        [DisplayName("SP_Tax_Amt_2")]
        public decimal? TaxAmount22 { get; set; }

        [NotMapped]
        [DisplayName("SP_Tax_Amt_3")]
        public decimal? TaxAmount23 { get; set; }

        [NotMapped]
        [DisplayName("SP_Tax_Amt_4")]
        public decimal? TaxAmount24 { get; set; }

        /// <summary>
        /// Purchase-side discounts: an absolute amount, then two percentages going by their display
        /// names. Their amount counterparts, SchemePurchaseAmt and CashDiscountPurchaseAmt, are
        /// separate fields further down.
        /// </summary>
        [NotMapped]
        [DisplayName("Discount_Amt")]
        public decimal? AmountDiscountPurchase { get; set; }

        [NotMapped]
        [DisplayName("Discount%")]
        public decimal? SchemePurchase { get; set; }

        [NotMapped]
        [DisplayName("Cash_Dis%")]
        public decimal? CashDiscountPurchase { get; set; }

        /// <summary>
        /// CostPrice and ItemTotal are plain settable values. No formula here links them to the
        /// discounts or taxes above.
        /// </summary>
        [NotMapped]
        [DisplayName("Cost_Price")]
        public decimal? CostPrice { get; set; }

        [NotMapped]
        [DisplayName("Item_Total")]
        public decimal? ItemTotal { get; set; }

        [NotMapped]
        [DisplayName("SP_Cash_Dis%")]
        public decimal? SPCashDisc { get; set; }

        /// <summary>
        /// This is the only property with an initializer. New and loaded items start with true
        /// here, while every other bool? in the class starts as null.
        /// </summary>
        [NotMapped]
        [DisplayName("Cal_CP_Before_Tax")]
        public bool? CalCPBeforetax { get; set; } = true;

        /// <summary>
        /// Selling price and cost price, each before and after tax. All four are set independently,
        /// so nothing keeps the after-tax value consistent with the before-tax value and the tax
        /// slots.
        /// </summary>
        [NotMapped]
        [DisplayName("SP_After_Tax")]
        public decimal? SRPAfterTax { get; set; }

        [NotMapped]
        [DisplayName("SP_Before_Tax")]
        public decimal? SRPBeforeTax { get; set; }

        [NotMapped]
        [DisplayName("CP_After_Tax")]
        public decimal? CPAfterTax { get; set; }

        [NotMapped]
        [DisplayName("CP_Before_Tax")]
        public decimal? CPBeforeTax { get; set; }

        [NotMapped]
        [DisplayName("SP_Amt_Dis")]
        public decimal? SellingAmountDiscount { get; set; }

        [NotMapped]
        [DisplayName("SP_Trade_Dis%")]
        public decimal? SellingTradeDiscount { get; set; }

        [NotMapped]
        [DisplayName("Formula_Cost_Price")]
        public decimal? FormulaCostPrice { get; set; }

        [NotMapped]
        [DisplayName("Formula_Cost_Price_Date")]
        public decimal? FormulaCostPriceDate { get; set; }

        [NotMapped]
        [DisplayName("Scheme_Purchase_Amt")]
        public decimal? SchemePurchaseAmt { get; set; }

        /// <summary>
        /// Percent and amount pairs for item and bill discounts, plus SRP-prefixed amounts. Each is
        /// set on its own, so a percent and its amount can disagree unless the caller keeps them in
        /// line.
        /// </summary>
        [NotMapped]
        public decimal? ItemDiscountPer { get; set; }

        [NotMapped]
        public decimal? ItemDiscountAmt { get; set; }

        [NotMapped]
        public decimal? SRPItemDiscountAmt { get; set; }

        [NotMapped]
        public decimal? BillDiscountPer { get; set; }

        [NotMapped]
        public decimal? BillDiscountAmt { get; set; }

        [NotMapped]
        public decimal? SRPBillDiscountAmt { get; set; }

        [NotMapped]
        public decimal? ItemQty { get; set; }

        [NotMapped]
        public decimal? SellingTradeDiscountAmt { get; set; }

        /// <summary>
        /// The class neither parses SPBracket nor checks it against IsSPBracketActive.
        /// </summary>
        [NotMapped]
        public bool? IsSPBracketActive { get; set; }

        [NotMapped]
        public string SPBracket { get; set; }

        [NotMapped]
        public decimal? CashDiscountPurchaseAmt { get; set; }

        [NotMapped]
        public decimal? SPCashDiscAmt { get; set; }

        /// <summary>
        /// The price-list name uses a CompId-scoped dropdown like the mapped fields above, but it
        /// is not stored with the item.
        /// </summary>
        [NotMapped]
        [DisplayName("Item_Price_List_Name")]
        [FormDropdown("APIPos", "ItemPriceType/DropDown/", nameof(CompId))]
        public string Fk_ItemPriceType_Name { get; set; }

        /// <summary>
        /// This list has no initializer, so it is null on new and loaded items. Callers must create
        /// it before adding entries.
        /// </summary>
        [NotMapped]
        public List<CsInventory> ItemInventoryList { get; set; }

        /// <summary>
        /// A text view of RowVersion with no storage of its own. Every read and write goes straight
        /// through to RowVersion.
        /// </summary>
        [NotMapped]
        public string RowVersionBase64
        {
            // A null RowVersion gives null; otherwise the bytes are Base64-encoded, so {1, 2, 3}
            // gives "AQID".
            get => RowVersion == null ? null : Convert.ToBase64String(RowVersion);
            // Null and "" both set RowVersion to null. Any other text must be valid Base64, or
            // Convert.FromBase64String throws FormatException before the assignment, leaving
            // RowVersion as it was. "AQID" sets it back to {1, 2, 3}.
            set => RowVersion = string.IsNullOrEmpty(value) ? null : Convert.FromBase64String(value);
        }
    }
}
