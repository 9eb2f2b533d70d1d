using CalteMex.Models.ViewPos;
using PelmeNia.ModelValidation;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace CalteMex.Models.OtherClass
{
    /// <summary>
    /// One retail bill on the billing screen: the entry line sent with InvRetail/Create, the POS's
    /// bill-setting flags that InvRetail/Create returns, the payment entry of a partial payment, and
    /// the saved bill (header, lines and print format) that every bill call sends back.
    /// </summary>
    [ApiName("APIPos")]
    public class billing
    {
        public string Id { get; set; }
        public string Fk_BillCustomerInfo_Id { get; set; }
        public string BillNo { get; set; }
        public string CompId { get; set; }
        public string CompGroupId { get; set; }
        public string PosId { get; set; }
        public string PosStoreId { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? CreatedOn { get; set; }
        public byte[] RowVersion { get; set; }

        [DisplayName("Customer")]
        public string SearchCustomer { get; set; }
        public string Fk_Lr_Customer_Name { get; set; }

        [FormDropdown("APIPos", "SalesPerson/PosDropDown/", nameof(CompId), nameof(PosId))]
        public string Fk_SalesPerson_UserName { get; set; }

        [FormDropdown("APIPos", "ItemPriceType/DropDown/", nameof(CompId))]
        public string Fk_ItemPriceType_Name { get; set; }

        /// <summary>
        /// The item of the entry line; ItemQty is a quantity to add (negative to take away).
        /// </summary>
        [DisplayName("Item_Code")]
        public string ItemCode { get; set; }
        [DisplayName("Item_Name")]
        public string ItemName { get; set; }
        public string Fk_Item_Name { get; set; }
        [DisplayName("Qty")]
        public decimal? ItemQty { get; set; }
        [DisplayName("Free_Qty")]
        public decimal? ItemQtyFree { get; set; }
        [DisplayName("Item_Disc_%")]
        public decimal? ItemDiscountPer { get; set; }
        [DisplayName("Item_Disc_Amt")]
        public decimal? ItemDiscountAmt { get; set; }
        [DisplayName("SP_After_Dis/Tax(optional)")]
        public double? CustomPriceAT { get; set; }
        [DisplayName("Received_Qty")]
        public decimal? ReceivedQty { get; set; }
        [DisplayName("Received_Weight")]
        public decimal? ReceivedWeight { get; set; }
        public bool? StockStatusMaintain { get; set; }
        public bool? IsAddBillItemToGiveReceive { get; set; }
        public bool? IsAddBillItemGiveWeightActive { get; set; }
        public bool? IsAddBillItemReceiveWeightActive { get; set; }

        /// <summary>
        /// Partial payment: the amounts paid now in cash, by bank and by wallet.
        /// </summary>
        public decimal? BillAmount { get; set; }
        [DisplayName("Cash_Payment")]
        public decimal? CashPayment { get; set; }
        [FormDropdown("APIPos", "PosBankMap/PosDropDown/", nameof(CompId), nameof(PosId))]
        public string Fk_Lr_Bank_Name { get; set; }
        [DisplayName("Bank_Payment")]
        public decimal? BankPayment { get; set; }
        [FormDropdown("APIPos", "PosWalletMap/PosDropDown/", nameof(CompId), nameof(PosId))]
        public string Fk_Lr_Wallet_Name { get; set; }
        [DisplayName("Wallet_Payment")]
        public decimal? WalletPayment { get; set; }

        /// <summary>
        /// The POS's bill settings, which decide the entry fields and buttons shown.
        /// </summary>
        public bool ShowCustomer { get; set; }
        public bool ShowSalesPerson { get; set; }
        public bool ShowItemWiseDiscount { get; set; }
        public bool ShowCustomPriceAT { get; set; }
        public bool ShowFreeItem { get; set; }
        public bool ShowPartialPaymentBtn { get; set; }
        public bool ShowBillFormatChangeBtn { get; set; }
        public string ShowDefaultBilling { get; set; }
        public bool A4RetailBillFormat { get; set; }

        /// <summary>
        /// The saved bill: header, lines and the format it prints in.
        /// </summary>
        public billcustomerinfo TblBillCustomerInfo { get; set; }
        public List<billcustomeritem> TblBillCustomerItemlist { get; set; }
        public billformat CsBillFormat { get; set; }
    }

    /// <summary>
    /// One line of a bill's tax break-up: the taxable value at one tax rate and the tax's two parts.
    /// </summary>
    public class CsBillTaxBreakUp
    {
        public decimal? TaxRate21 { get; set; }
        public decimal? ItemTotalPrice { get; set; }
        public string TaxName21 { get; set; }
        public decimal? TaxAmount21 { get; set; }
        public string TaxName22 { get; set; }
        public decimal? TaxAmount22 { get; set; }
    }

    /// <summary>
    /// A customer's balance of one returnable item: given, received back, and still with the customer.
    /// </summary>
    public class CsCustomerItem
    {
        public string ItemId { get; set; }
        public string ItemName { get; set; }
        public decimal? GiveQty { get; set; }
        public decimal? ReceiveQty { get; set; }
        public decimal? BalanceQty { get; set; }
    }
}
