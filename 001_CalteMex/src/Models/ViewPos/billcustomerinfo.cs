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
    /// The header of a retail bill (its lines are billcustomeritem rows); the bills list shows these.
    /// </summary>
    [ApiName("APIPos")]
    [TableDisplayName("Bills")]
    public class billcustomerinfo
    {
        [Key]
        [StringLength(450)]
        [FormHidden]
        [ListFieldHidden]
        public string Id { get; set; }

        [StringLength(450)]
        [FormIgnore]
        [ListFieldIgnore]
        public string Label { get; set; }

        [DisplayName("Bill_No")]
        public string BillNo { get; set; }

        [DisplayName("Inv_No")]
        public string FormattedInv { get; set; }

        [DisplayName("Bill_Status")]
        public string BillStatus { get; set; }

        [DisplayName("Bill_Type")]
        public string BillType { get; set; }

        [DisplayName("Bill_Amount")]
        public decimal? BillAmount { get; set; }

        [DisplayName("Paid_Amount")]
        public decimal? PaidAmount { get; set; }

        [DisplayName("Discount")]
        public decimal? Discount { get; set; }

        [DisplayName("Customer")]
        public string CustomerName { get; set; }

        [DisplayName("Customer_Phone")]
        public string CustomerPhoneNo { get; set; }

        [ListFieldIgnore]
        public string CustomerGstNo { get; set; }

        [ListFieldIgnore]
        public string CustomerAddress { get; set; }

        [DisplayName("Sales_Person")]
        public string SalesPerson { get; set; }

        [ListFieldIgnore]
        public string FolioName { get; set; }

        [ListFieldIgnore]
        public string TableName { get; set; }

        [ListFieldHidden]
        public string Fk_Lr_Customer_Name { get; set; }

        [ListFieldHidden]
        public string Fk_SalesPerson_UserName { get; set; }

        [ListFieldHidden]
        public string Fk_ItemPriceType_Name { get; set; }

        [ListFieldHidden]
        public string Fk_Store_Name { get; set; }

        [DisplayName("Pos")]
        [ListFieldHidden]
        public string PosId { get; set; }

        [StringLength(450)]
        public string Remarks { get; set; }

        /// <summary>
        /// The categories and sub-categories of the bill's items and its tax break-up, which the
        /// printed bill groups and totals by.
        /// </summary>
        [NotMapped]
        [FormIgnore]
        [ListFieldIgnore]
        public List<itemcategory> ItemCategoryList { get; set; }

        [NotMapped]
        [FormIgnore]
        [ListFieldIgnore]
        public List<itemsubcategory> ItemSubCategoryList { get; set; }

        [NotMapped]
        [FormIgnore]
        [ListFieldIgnore]
        public List<CsBillTaxBreakUp> TaxList { get; set; }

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

        [DisplayName("Modification_Frequency")]
        [FormIgnore]
        public int? ModificationFrequency { get; set; }

        [DisplayName("Business")]
        [FormHidden]
        [ListFieldHidden]
        public string CompId { get; set; }

        [FormHidden]
        [ListFieldIgnore]
        public string CompGroupId { get; set; }

        /// <summary>
        /// Concurrency token: a change sent with a stale RowVersion is refused, so every change of
        /// the bill sends back the one it last read.
        /// </summary>
        [Timestamp]
        [ConcurrencyCheck]
        [FormIgnore]
        [ListFieldIgnore]
        public byte[] RowVersion { get; set; }
    }
}
