/*
 * Describes one item record as a flat class that Entity Framework can map to a table, with data
 * annotations for keys, lengths and display names and custom attributes for forms, lists and
 * dropdowns. Properties without NotMapped become columns: identity, naming, category and brand
 * links by name, sale and return flags, twelve custom fields of each of four types, and audit,
 * status and tenant fields. Properties marked NotMapped carry cost price, selling price, tax slot,
 * discount and inventory values with the item without storing them in its table. The class has no
 * logic apart from a Base64 view of the concurrency token and one defaulted flag.
 */
using CalteMex.Models;
using CalteMex.Models.OtherClass;
using PelmeNia.ModelValidation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CalteMex.Models.ViewPos
{
    /// <summary>
    /// The API name given here, APIPos, is the same first argument every FormDropdownAttribute in
    /// the class passes, so the class and its dropdown sources name one API.
    /// </summary>
    [ApiName("APIPos")]
    [TableDisplayName("Item")]
    public class item
    {
        #region Database
        /// <summary>
        /// Key makes this string the primary key, and StringLength(450) caps it at 450 characters
        /// both for validation and as the column's maximum length under Entity Framework.
        /// </summary>
        [Key]
        [StringLength(450)]
        [ListFieldHiddenAttribute]
        public string Id { get; set; }

        [StringLength(450)]
        [ListFieldIgnoreAttribute]
        public string Label { get; set; }

        [DisplayName("Item_Name")]
        [StringLength(450)]
        public string Name { get; set; }

        [StringLength(450)]
        [DisplayName("Item_Code")]
        public string ItemCode { get; set; }

        /// <summary>
        /// The attributes carry no length limit here or on the other plain string properties such
        /// as ItemGroupId, SKU, Material, HSN and Description, so only the database column limits
        /// what they hold.
        /// </summary>
        public decimal? MRP { get; set; }

        public string ItemGroupId { get; set; }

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

        /// <summary>
        /// This property and the other Fk_..._Name properties hold a linked record's name as a
        /// plain string; no navigation property or ForeignKey attribute ties them to another
        /// entity.
        /// </summary>
        [StringLength(450)]
        [DisplayName("Item_Group_Name")]
        public string Fk_ItemGroup_Name { get; set; }
        /// <summary>
        /// The third argument lists names of properties on this class as strings. Nothing checks
        /// them at compile time, so renaming CompId, or any property named in another dropdown,
        /// means updating every array that names it.
        /// </summary>
        [StringLength(450)]
        [DisplayName("Item_Brand")]
        [FormDropdownAttribute("APIPos", "ItemBrand/DropDown/", new[] { "CompId" })]
        public string Fk_ItemBrand_Name { get; set; }

        [StringLength(450)]
        [DisplayName("Item_Type")]
        [FormDropdownAttribute("APIPos", "ItemType/DropDown/", new[] { "CompId" })]
        public string Fk_ItemType_Name { get; set; }

        [StringLength(450)]
        [DisplayName("Item_Size")]
        public string Fk_ItemSize_Name { get; set; }
        [StringLength(450)]
        [DisplayName("Item_Size_For")]
        public string Fk_ItemSizeFor_Name { get; set; }

        [StringLength(450)]
        [DisplayName("Unit_Type")]
        [FormDropdownAttribute("APIPos", "ItemUnit/DropDown/", new[] { "CompId" })]
        public string Fk_ItemUnit_Name { get; set; }

        [DisplayName("Unit_Qty")]
        public decimal? UnitQty { get; set; }
        [DisplayName("Unit_Weight")]
        public decimal? UnitWeight { get; set; }

        [StringLength(450)]
        [DisplayName("Packing")]
        [FormDropdownAttribute("APIPos", "ItemPack/DropDown/", new[] { "CompId" })]
        public string Fk_ItemPack_Name { get; set; }

        [StringLength(450)]
        [DisplayName("Item_Category")]
        [FormDropdownAttribute("APIPos", "ItemCategory/DropDown/", new[] { "CompId" })]
        public string Fk_ItemCategory_Name { get; set; }

        /// <summary>
        /// This dropdown names Fk_ItemCategory_Name as well as CompId, tying the sub category
        /// choice to the category property declared above. The string must match that property's
        /// name exactly.
        /// </summary>
        [StringLength(450)]
        [DisplayName("Item_Sub_Category")]
        [FormDropdownAttribute("APIPos", "ItemSubCategory/DropDown/", new[] { "CompId", "Fk_ItemCategory_Name" })]
        public string Fk_ItemCategorySub_Name { get; set; }

        [StringLength(450)]
        [DisplayName("Item_Sub_Sub_Category")]
        public string Fk_ItemCategorySubSub_Name { get; set; }

        [DisplayName("Menu")]
        [StringLength(450)]
        [FormDropdownAttribute("APIPos", "Menu/DropDown/", new[] { "CompId" })]
        public string Fk_Menu_Name { get; set; }

        /// <summary>
        /// Like the sub category, the menu category dropdown names another property, Fk_Menu_Name,
        /// and the menu sub category below names Fk_MenuCategory_Name in turn, making a three-step
        /// chain from menu to category to sub category.
        /// </summary>
        [DisplayName("Menu_Categorty")]
        [StringLength(450)]
        [FormDropdownAttribute("APIPos", "MenuCategory/DropDownMenu/", new[] { "CompId", "Fk_Menu_Name" })]
        public string Fk_MenuCategory_Name { get; set; }

        [DisplayName("Menu_Sub_Categorty")]
        [StringLength(450)]
        [FormDropdownAttribute("APIPos", "MenuSubCategory/DropDownMenuCtg/", new[] { "CompId", "Fk_MenuCategory_Name" })]
        public string Fk_MenuSubCategory_Name { get; set; }

        [DisplayName("Store")]
        [StringLength(450)]
        public string Fk_Store_Name { get; set; }

        [DisplayName("Item_Color")]
        [StringLength(450)]
        public string Fk_ItemColor_Name { get; set; }
        /// <summary>
        /// The loyalty points values are typed as strings, not numbers, so any arithmetic on them
        /// needs a parse first.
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
        /// HideCostPrice is stored, while ShowCostPrice just below is NotMapped. Only the stored
        /// flag keeps its value between loads.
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
        /// The twelve CFNumeric, twelve CFBit, twelve CFText and twelve CFDateTime properties are
        /// all nullable and all mapped, giving 48 columns that stay null until set.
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
        /// The CFText fields carry no StringLength, unlike most named strings here, so no
        /// 450-character check applies to them.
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
        /// <summary>
        /// CFDateTime values are stored as DateTime? with no format attribute. Only the audit dates
        /// further down declare a list display format.
        /// </summary>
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
        /// The only attribute in the class with a custom ErrorMessage. The limit is the same 450
        /// characters used elsewhere.
        /// </summary>
        [StringLength(450, ErrorMessage = "You can enter only 450 characters long!")]
        public string Remarks { get; set; }

        /// <summary>
        /// Every status and audit property from here to RowVersion is marked FormIgnore, so it is
        /// set by code, not typed into the item form.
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
        /// The format string gives a two-digit day, abbreviated month name, four-digit year and a
        /// 12-hour clock with an AM/PM designator. VerifiedOn, ActivatedOn, CreatedOn and
        /// ModifiedOn all share it.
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
        /// IsDeleted, DeletedOn and DeletedBy are ordinary mapped columns. Setting IsDeleted keeps
        /// the row in the table, unlike removing the entity.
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

        /// <summary>
        /// CreatedBy and ModifiedBy are declared string?, while VerifiedBy, ActivatedBy and
        /// DeletedBy above are plain string; both forms allow null at run time.
        /// </summary>
        [DisplayName("Created_By")]
        [FormIgnore]
        public string? CreatedBy { get; set; }

        [DisplayName("Modified_On")]
        [FormIgnore]
        [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
        public DateTime? ModifiedOn { get; set; }

        [DisplayName("Modified_By")]
        [FormIgnore]
        public string? ModifiedBy { get; set; }

        /// <summary>
        /// Stored as int?, so it is null on a new row until code assigns a count.
        /// </summary>
        [DisplayName("Modification_Frequency")]
        [FormIgnore]
        public int? ModificationFrequency { get; set; }

        /// <summary>
        /// CompId is named in the parameter array of every FormDropdownAttribute in the class, so
        /// it has to hold a value for those dropdown declarations to have one to pass.
        /// </summary>
        [DisplayName("Business")]
        [FormHiddenAttribute]
        public string CompId { get; set; }

        [FormHiddenAttribute]
        [ListFieldIgnoreAttribute]
        public string CompGroupId { get; set; }

        /// <summary>
        /// Timestamp with ConcurrencyCheck makes this Entity Framework's concurrency token. The
        /// database generates it, and an update whose loaded value no longer matches the stored one
        /// fails with a concurrency exception rather than overwriting.
        /// </summary>
        [Timestamp]
        [ConcurrencyCheck]
        [FormIgnore]
        [ListFieldIgnoreAttribute]
        public byte[]? RowVersion { get; set; }

        /// <summary>
        /// From here to the end, every property except the status and audit block above is
        /// NotMapped. Entity Framework neither reads nor writes these values for the item table, so
        /// they stay at their defaults after a load.
        /// </summary>
        [NotMapped]
        public string? CostPriceI { get; set; }

        /// <summary>
        /// CostPriceRv and SellingPriceRv carry Timestamp and ConcurrencyCheck, but NotMapped keeps
        /// Entity Framework from treating either as the entity's token. Only RowVersion above plays
        /// that role for this table.
        /// </summary>
        [NotMapped]
        [Timestamp]
        [ConcurrencyCheck]
        public byte[] CostPriceRv { get; set; }

        [NotMapped]
        public string? SellingPriceI { get; set; }

        [NotMapped]
        [Timestamp]
        [ConcurrencyCheck]
        public byte[] SellingPriceRv { get; set; }

        /// <summary>
        /// These before-tax flags sit beside the cost and selling price fields. Only CalCPBeforetax
        /// has an initial value.
        /// </summary>
        [NotMapped]
        [DisplayName("Same_Purchase_Sale_Tax")]
        public bool? SamePurchaseSaleTax { get; set; }

        [NotMapped]
        [DisplayName("Cal_SP_Before_Tax")]
        public bool? CalSPBeforeTax { get; set; }

        /// <summary>
        /// The only flag here with a default. A new item starts with cost price worked before tax
        /// unless the form clears it; CalSPBeforeTax has no default and starts null.
        /// </summary>
        [NotMapped]
        [DisplayName("Cal_CP_Before_Tax")]
        public bool? CalCPBeforetax { get; set; } = true;

        /// <summary>
        /// The tax slots use a two-digit suffix: the first digit is 1 for cost price and 2 for
        /// selling price, per the display names, and the second digit is the slot, 1 to 4.
        /// Fk_ItemTax_Name23, for example, is selling price tax 3. TaxOrder, TaxRate and TaxAmount
        /// below follow the same scheme.
        /// </summary>
        [NotMapped]
        [StringLength(450)]
        [DisplayName("CP_Tax_1")]
        [FormDropdownAttribute("APIPos", "ItemTax/DropDown/", new[] { "CompId" })]
        public string Fk_ItemTax_Name11 { get; set; }

        [NotMapped]
        [StringLength(450)]
        [DisplayName("CP_Tax_2")]
        [FormDropdownAttribute("APIPos", "ItemTax/DropDown/", new[] { "CompId" })]
        public string Fk_ItemTax_Name12 { get; set; }

        [NotMapped]
        [DisplayName("CP_Tax_3")]
        [StringLength(450)]
        [FormDropdownAttribute("APIPos", "ItemTax/DropDown/", new[] { "CompId" })]
        public string Fk_ItemTax_Name13 { get; set; }

        [NotMapped]
        [DisplayName("CP_Tax_4")]
        [StringLength(450)]
        [FormDropdownAttribute("APIPos", "ItemTax/DropDown/", new[] { "CompId" })]
        public string Fk_ItemTax_Name14 { get; set; }

        [NotMapped]
        [DisplayName("SP_Tax_1")]
        [StringLength(450)]
        [FormDropdownAttribute("APIPos", "ItemTax/DropDown/", new[] { "CompId" })]
        public string Fk_ItemTax_Name21 { get; set; }

        [NotMapped]
        [DisplayName("SP_Tax_2")]
        [StringLength(450)]
        [FormDropdownAttribute("APIPos", "ItemTax/DropDown/", new[] { "CompId" })]
        public string Fk_ItemTax_Name22 { get; set; }

        [NotMapped]
        [DisplayName("SP_Tax_3")]
        [StringLength(450)]
        [FormDropdownAttribute("APIPos", "ItemTax/DropDown/", new[] { "CompId" })]
        public string Fk_ItemTax_Name23 { get; set; }

        [NotMapped]
        [DisplayName("SP_Tax_4")]
        [StringLength(450)]
        [FormDropdownAttribute("APIPos", "ItemTax/DropDown/", new[] { "CompId" })]
        public string Fk_ItemTax_Name24 { get; set; }

        /// <summary>
        /// Each order pairs by suffix with the tax name of the same number. TaxOrder11 belongs to
        /// Fk_ItemTax_Name11, and so on.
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
        /// This unsuffixed TaxRate is the only decimal property in the class with a dropdown
        /// attribute. Its route, DropDownTaxRate, differs from the DropDown route used by the named
        /// tax slots.
        /// </summary>
        [NotMapped]
        [FormDropdownAttribute("APIPos", "ItemTax/DropDownTaxRate/", new[] { "CompId" })]
        public decimal? TaxRate { get; set; }

        /// <summary>
        /// TaxRate11 to TaxRate24 follow the same suffix scheme and hold one rate per slot. TaxRate
        /// above has no suffix and is separate from all eight.
        /// </summary>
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
        /// The eight tax amounts are separate nullable fields from the rates. Nothing in this class
        /// computes one from the other, so code that sets a rate has to set the matching amount
        /// itself.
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
        /// The purchase discount fields come as pairs: SchemePurchase is shown as a percentage and
        /// SchemePurchaseAmt below holds an amount, and CashDiscountPurchase pairs the same way
        /// with CashDiscountPurchaseAmt.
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
        /// CostPrice, CPBeforeTax and CPAfterTax are separate fields. Which one is filled can
        /// depend on CalCPBeforetax, but this class does not derive any of them.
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
        /// The selling price appears both after tax here and before tax just below, with the SP tax
        /// slots (suffix 2x) between them. CalSPBeforeTax starts null, unlike the cost price flag.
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
        /// Item and bill discounts each come as a percent, an amount and an SRP amount. None has a
        /// display name, so lists and forms show the raw property name if they show them at all.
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
        /// IsSPBracketActive pairs with SPBracket, a free string. The class sets no rule on its
        /// content.
        /// </summary>
        [NotMapped]
        public bool? IsSPBracketActive { get; set; }

        [NotMapped]
        public string? SPBracket { get; set; }

        [NotMapped]
        public decimal? CashDiscountPurchaseAmt { get; set; }

        [NotMapped]
        public decimal? SPCashDiscAmt { get; set; }

        /// <summary>
        /// The price list dropdown follows the same CompId pattern as the tax and category
        /// dropdowns.
        /// </summary>
        [NotMapped]
        [DisplayName("Item_Price_List_Name")]
        [FormDropdownAttribute("APIPos", "ItemPriceType/DropDown/", new[] { "CompId" })]
        public string Fk_ItemPriceType_Name { get; set; }

        /// <summary>
        /// No initializer, so the list is null until set. Code that reads it needs a null check,
        /// and Entity Framework neither loads nor saves it.
        /// </summary>
        [NotMapped]
        public List<CsInventory> ItemInventoryList { get; set; }

        /// <summary>
        /// A text form of RowVersion, so the concurrency token can travel as a string and be
        /// restored. NotMapped keeps it out of the table, since RowVersion already holds the same
        /// bytes.
        /// </summary>
        [NotMapped]
        public string? RowVersionBase64
        {
            // A null token reads back as null, not as an empty string. An eight-byte token reads
            // as a twelve-character Base64 string.
            get => RowVersion == null ? null : Convert.ToBase64String(RowVersion);
            // Null or empty input clears RowVersion. Any other value must be valid Base64, or
            // Convert.FromBase64String throws a FormatException and RowVersion keeps its old
            // value. Restoring the exact bytes from the getter is what lets an update pass the
            // concurrency check.
            set => RowVersion = string.IsNullOrEmpty(value) ? null : Convert.FromBase64String(value);
        }
        #endregion Database
    }
}
