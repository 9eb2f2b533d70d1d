/*
 * Defines a flat settings record for one point-of-sale billing setup, made only of auto-properties
 * with no logic of its own. The properties fall into groups: billing-mode and button flags,
 * discount and charge values, three parallel net-bill tax slots, invoice-format choices, audit and
 * status fields, and the ownership keys CompId and CompGroupId. Attributes carry key, length,
 * display and form or list metadata for whatever code reads them, and RowVersion carries a
 * concurrency token. Non-nullable bool flags start false on a new instance, while nullable
 * numbers, strings and statuses start null.
 */
using PelmeNia.ModelValidation;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace CalteMex.Models.ViewPos
{
    /// <summary>
    /// The same "APIPos" string is also the first argument of every FormDropdown attribute in this
    /// class, so a rename has to touch all of them.
    /// </summary>
    [ApiName("APIPos")]
    [TableDisplayName("Bill Setting")]
    public class billsetting
    {
        /// <summary>
        /// Id is a non-nullable string key capped at 450 characters; it has no initializer, so a
        /// new instance holds null until a value is assigned.
        /// </summary>
        [Key]
        [StringLength(450)]
        [FormHidden]
        [ListFieldHidden]
        public string Id { get; set; }
        [StringLength(450)]
        [FormIgnore]
        [ListFieldIgnore]
        public string? Label { get; set; }
        /// <summary>
        /// PosId has no length cap or dropdown here, unlike discount.PosId, which is given a
        /// dropdown keyed on CompId.
        /// </summary>
        [DisplayName("POS")]
        public string? PosId { get; set; }
        /// <summary>
        /// ShowFreeItem and ShowGrossTaxBilling carry no DisplayName, unlike most of the flags that
        /// follow.
        /// </summary>
        public bool ShowFreeItem { get; set; }
        public bool ShowGrossTaxBilling { get; set; }
        [DisplayName("Retail_Billing")]
        public bool ShowRetailBilling { get; set; }
        [DisplayName("Manual_Billing")]
        public bool ShowManualBilling { get; set; }
        [DisplayName("Estimate_Billing")]
        public bool ShowEstimateBilling { get; set; }
        [DisplayName("Token_Link")]
        public bool ShowTokenLink { get; set; }
        /// <summary>
        /// Despite its prefix, ShowDefaultBilling is a string of up to 50 characters rather than a
        /// flag; null means no default has been stored.
        /// </summary>
        [StringLength(50)]
        [DisplayName("Default_Billing")]
        public string? ShowDefaultBilling { get; set; }
        //hotel
        [DisplayName("Activate_This_For_Easy_Restaurant_Billing")]
        public bool ResturantType { get; set; }
        /// <summary>
        /// DeliveryCharge is nullable, so an unset charge arrives as null rather than 0 and readers
        /// must decide how to treat it.
        /// </summary>
        [DisplayName("Delivery_Charge")]
        public double? DeliveryCharge { get; set; }
        [DisplayName("Activate_Labour_Charges")]
        public bool LabourChargeStatus { get; set; }
        [DisplayName("Active_Auto_Discount")]
        public bool ActiveAutoDiscount { get; set; }
        /// <summary>
        /// LabourCharge is stored apart from the LabourChargeStatus flag above, so an amount can be
        /// present while the flag is false.
        /// </summary>
        [DisplayName("Labour_CHarge")]
        public double? LabourCharge { get; set; }
        [DisplayName("Activate_Sales_Person_Discount")]
        public bool ShowDiscountSalesPerson { get; set; }
        [DisplayName("Activate_Managerial_Discount")]
        public bool ShowDiscountManager { get; set; }
        /// <summary>
        /// Neither percentage has a Range attribute, so nothing in these annotations keeps values
        /// between 0 and 100.
        /// </summary>
        [DisplayName("Max_Bill_Discount_Percent")]
        public double? MaxBillDiscountPercent { get; set; }
        [DisplayName("Salesman_Discount_Percent")]
        public double? SalesmanDiscountPercent { get; set; }
        [DisplayName("Manual_Discount_Active")]
        public bool ManualDiscountActive { get; set; }
        [DisplayName("System_Discount_Active")]
        public bool SystemDiscountActive { get; set; }
        [DisplayName("Global_Item_Billing")]
        public bool GlobalItemBilling { get; set; }
        /// <summary>
        /// Tax slots 1 to 3 are spread across three property groups, TaxNActiveStatus, NetBillTaxN
        /// and NetBillTaxNRate, so a change to one slot must keep all three in step by number.
        /// </summary>
        [DisplayName("Apply_Tax_In_Sequence")]
        public bool ApplyTaxInSequence { get; set; }
        [DisplayName("Activate_Tax_1_On_Net_Bill")]
        public bool Tax1ActiveStatus { get; set; }
        [DisplayName("Activate_Tax_2_On_Net_Bill")]
        public bool Tax2ActiveStatus { get; set; }
        [DisplayName("Activate_Tax_3_On_Net_Bill")]
        public bool Tax3ActiveStatus { get; set; }
        [DisplayName("Net_Bill_Tax_1")]
        [StringLength(450)]
        public string? NetBillTax1 { get; set; }
        [DisplayName("Net_Bill_Tax_2")]
        [StringLength(450)]
        public string? NetBillTax2 { get; set; }
        [DisplayName("Net_Bill_Tax_3")]
        [StringLength(450)]
        public string? NetBillTax3 { get; set; }
        /// <summary>
        /// Rates are nullable doubles with no range check, so a null rate and a 0 rate reach
        /// readers as different values.
        /// </summary>
        [DisplayName("Net_Bill_Tax_1_Rate")]
        public double? NetBillTax1Rate { get; set; }
        [DisplayName("Net_Bill_Tax_2_Rate")]
        public double? NetBillTax2Rate { get; set; }
        [DisplayName("Net_Bill_Tax_3_Rate")]
        public double? NetBillTax3Rate { get; set; }

        /// <summary>
        /// Each FormDropdown passes the API name, a path and the names of CompId and PosId, two
        /// properties of this class; the Thin fields share the InvoiceThermalFormat path and the A4
        /// fields the InvoiceA4Format path.
        /// </summary>
        [DisplayName("Retail_Bill_Format_Thin")]
        [StringLength(450)]
        [FormDropdown("APIPos", "InvoiceThermalFormat/DropDown/", ["CompId","PosId"])]
        public string? RetailBillFormatThin { get; set; }
        [DisplayName("Retail_Bill_Format_A4")]
        [StringLength(450)]
        [FormDropdown("APIPos", "InvoiceA4Format/DropDown/", ["CompId", "PosId"])]
        public string? RetailBillFormatA4 { get; set; }
        [DisplayName("Manual_Bill_Format_Thin")]
        [StringLength(450)]
        [FormDropdown("APIPos", "InvoiceThermalFormat/DropDown/", ["CompId", "PosId"])]
        public string? ManualBillFormatThin { get; set; }
        [DisplayName("Manual_Bill_Format_A4")]
        [StringLength(450)]
        [FormDropdown("APIPos", "InvoiceA4Format/DropDown/", ["CompId", "PosId"])]
        public string? ManualBillFormatA4 { get; set; }
        [DisplayName("Estimate_Bill_Format_Thin")]
        [StringLength(450)]
        [FormDropdown("APIPos", "InvoiceThermalFormat/DropDown/", ["CompId", "PosId"])]
        public string? EstimateBillFormatThin { get; set; }
        [DisplayName("Estimate_Bill_Format_A4")]
        [StringLength(450)]
        [FormDropdown("APIPos", "InvoiceA4Format/DropDown/", ["CompId", "PosId"])]
        public string? EstimateBillFormatA4 { get; set; }
        /// <summary>
        /// GrossBillFormat, ChallanFormat and EstimateFormat are plain strings with no
        /// FormDropdown, unlike the six format fields above.
        /// </summary>
        [DisplayName("Gross_Bill_Format")]
        [StringLength(450)]
        public string? GrossBillFormat { get; set; }
        [DisplayName("Challan_Format")]
        [StringLength(450)]
        public string? ChallanFormat { get; set; }
        [DisplayName("Estimate_Format")]
        [StringLength(450)]
        public string? EstimateFormat { get; set; }
        /// <summary>
        /// These three flags sit beside the format strings, but nothing in this class links a flag
        /// to its matching Thin or A4 string, so choosing between them is left to the code that
        /// reads them.
        /// </summary>
        [DisplayName("A4_Retail_Bill_Format")]
        public bool A4RetailBillFormat { get; set; }
        [DisplayName("A4_Manual_Bill_Format")]
        public bool A4ManualBillFormat { get; set; }
        [DisplayName("A4_Estimate_Bill_Format")]
        public bool A4EstimateBillFormat { get; set; }

        [DisplayName("Show_Room_No")]
        public bool ShowRoomNo { get; set; }
        [DisplayName("Show_Customer")]
        public bool ShowCustomer { get; set; }
        [DisplayName("Show_Sales_Person")]
        public bool ShowSalesPerson { get; set; }
        [DisplayName("Show_Item_Remark")]
        public bool ShowItemRemark { get; set; }
        [DisplayName("Package_Food_Button")]
        public bool ShowPackageBtn { get; set; }
        [DisplayName("Folio_Button")]
        public bool ShowFolioBtn { get; set; }
        [DisplayName("Bank_Payment_Button")]
        public bool ShowBankBtn { get; set; }
        [DisplayName("Wallet_Payment_Button")]
        public bool ShowWalletBtn { get; set; }
        [DisplayName("Credit_Bill_Button")]
        public bool ShowCreditBtn { get; set; }
        [DisplayName("Show_Table")]
        public bool ShowTable { get; set; }
        [DisplayName("Delivery_Time_Button")]
        public bool ShowCompletionTimeBtn { get; set; }
        [DisplayName("Show_Menu")]
        public bool ShowMenuTab { get; set; }
        [DisplayName("Show_Kitchen_Print")]
        public bool ShowKitchenPrintTab { get; set; }
        //Super Market
        [DisplayName("Active_Item_Discount")]
        public bool ShowItemWiseDiscount { get; set; }
        [DisplayName("Show_Item_Flavour")]
        public bool ShowItemFlavour { get; set; }
        [DisplayName("Customer_Estimate_Billing")]
        public bool ShowCustomerEstimateBilling { get; set; }
        [DisplayName("Partial_Payment_Button")]
        public bool ShowPartialPaymentBtn { get; set; }
        [DisplayName("Bill_Discount_Button")]
        public bool ShowBillDiscountBtn { get; set; }
        [DisplayName("Show_Ctg_In_Bill")]
        public bool ShowCtgInBill { get; set; }
        [DisplayName("Show_SubCtg_In_Bill")]
        public bool ShowSubCtgInBill { get; set; }
        [DisplayName("Show_Bill_Format_Change_Btns_In_Bill_Print")]
        public bool ShowBillFormatChangeBtn { get; set; }
        [DisplayName("Show_Custom_Price_AT")]
        public bool ShowCustomPriceAT { get; set; }
        [DisplayName("Show_Item_SrNo")]
        public bool ShowItemSrNo { get; set; }
        [DisplayName("Show_Item_Total_Dis")]
        public bool ShowItemTotalDis { get; set; }
        [DisplayName("Show_Item_Unit_Type")]
        public bool ShowItemUnitType { get; set; }
        [DisplayName("Show_Bill_Give_Receive_Summary")]
        public bool ShowBillGiveReceiveSummary { get; set; }
        /// <summary>
        /// IsBillOnlyMode and IsOrderThenBillMode are separate flags, so nothing here stops both
        /// being true, or both false, at once.
        /// </summary>
        [DisplayName("Bill_Only_Mode")]
        public bool IsBillOnlyMode { get; set; }
        [DisplayName("Order_Then_Bill_Mode")]
        public bool IsOrderThenBillMode { get; set; }
        //Restaurant
        public int? MinItemPreparationTime { get; set; }

        [StringLength(450, ErrorMessage = "You can enter only 450 characters long!")]
        public string? Remarks { get; set; }
        /// <summary>
        /// The status fields are bool? and so hold three states; null differs from false and must
        /// be handled by readers.
        /// </summary>
        [DisplayName("Global_Status")]
        [FormIgnore()]
        public bool? GlobalStatus { get; set; }
        [DisplayName("Select_Status")]
        [FormIgnore()]
        [ListFieldIgnore()]
        public bool? SelectStatus { get; set; }
        [DisplayName("Verified_Status")]
        [FormIgnore()]
        public bool? VerifiedStatus { get; set; }
        /// <summary>
        /// The format uses .NET custom specifiers: two-digit day, abbreviated month name,
        /// four-digit year and a 12-hour hour, where tt adds the AM or PM designator that keeps
        /// morning and afternoon times apart.
        /// </summary>
        [DisplayName("Verified_On")]
        [FormIgnore()]
        [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
        public DateTime? VerifiedOn { get; set; }
        [DisplayName("Verified_By")]
        [FormIgnore()]
        public string? VerifiedBy { get; set; }
        [DisplayName("Active_Status")]
        [FormIgnore()]
        public bool? ActiveStatus { get; set; }
        [DisplayName("Activated_On")]
        [FormIgnore()]
        [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
        public DateTime? ActivatedOn { get; set; }
        [DisplayName("Activated_By")]
        [FormIgnore()]
        public string? ActivatedBy { get; set; }
        /// <summary>
        /// IsDeleted, DeletedOn and DeletedBy are independent fields; only DeletedBy has a length
        /// cap, and nothing here sets one when another changes.
        /// </summary>
        [FormIgnore()]
        [ListFieldIgnore()]
        public bool? IsDeleted { get; set; }
        [FormIgnore()]
        public DateTime? DeletedOn { get; set; }
        [FormIgnore()]
        [StringLength(450)]
        public string? DeletedBy { get; set; }
        [DisplayName("Created_On")]
        [FormIgnore()]
        [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
        public DateTime? CreatedOn { get; set; }
        [DisplayName("Created_By")]
        [FormIgnore()]
        public string? CreatedBy { get; set; }
        [DisplayName("Modified_On")]
        [FormIgnore()]
        [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
        public DateTime? ModifiedOn { get; set; }
        [DisplayName("Modified_By")]
        [FormIgnore()]
        public string? ModifiedBy { get; set; }
        [DisplayName("Modification_Frequency")]
        [FormIgnore()]
        public int? ModificationFrequency { get; set; }
        /// <summary>
        /// CompId and PosId are named in every FormDropdown list above as plain strings the
        /// compiler does not check, so renaming either property means updating those lists too.
        /// </summary>
        [DisplayName("Business")]
        [FormHidden]
        public string? CompId { get; set; }

        //for api validation
        [FormHidden]
        [ListFieldIgnore]
        public string? CompGroupId { get; set; }
        /// <summary>
        /// Timestamp marks RowVersion as a row-version column and ConcurrencyCheck adds it to
        /// optimistic concurrency checks, so the value read with a record has to come back
        /// unchanged when saving; it is null on a new instance.
        /// </summary>
        [ConcurrencyCheck]
        [Timestamp]
        [FormIgnore]
        [ListFieldIgnore]
        public byte[]? RowVersion { get; set; }
    }
}
