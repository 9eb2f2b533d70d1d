/*
 * Defines a kind of store stock transaction: a required name and icon class, a display count and a
 * set of boolean switches. Most switches are named after optional fields of storestocktran. Name
 * is the text that storestocktran and storestocktrantypereason hold in their
 * Fk_StoreStockTranType_Name fields. Nothing in these classes enforces either link, so renaming a
 * type, a switch or a transaction field means updating the other side as well. DataCount is
 * NotMapped, so EF Core never stores it.
 */
using PelmeNia.ModelValidation;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CalteMex.Models.ViewPos
{
	[TableDisplayName("Store Stock Tran Type")]
	[ApiName("APIPos")]
	public class storestocktrantype
	{
		//Basic Details--------------------------------------------
		[Key]
		[StringLength(450)]
		[FormHidden]
		[ListFieldHidden]
		public string? Id { get; set; }

		[StringLength(450)]
		[FormIgnore]
		[ListFieldIgnore]
		public string? Label { get; set; }

		/// <summary>
		/// Required rejects null, empty and whitespace-only text. The 50-character limit is tighter
		/// than the 450 allowed in the Fk_StoreStockTranType_Name fields that store this value.
		/// </summary>
		[StringLength(50)]
		[DisplayName("Type_Name")]	
		[Required(ErrorMessage = "Type Name is required.")]
		public string? Name { get; set; }

		/// <summary>
		/// Also required, so a type cannot be saved through validation without an icon class.
		/// </summary>
		[StringLength(200)]
		[DisplayName("Icon_Class")]
		[Required(ErrorMessage = "Icon Class is required.")]
		public string? IconClass { get; set; }

		[DisplayName("Display_Count")]
		public int? DisplayCount { get; set; }

		/// <summary>
		/// Every switch from here to ShowItemTax is a non-nullable bool, so each defaults to false
		/// when not supplied.
		/// </summary>
		[DisplayName("Is_Qty_Adding")]		
		public bool IsQtyAdd { get; set; }

		/// <summary>
		/// Pairs by name with Fk_StoreStockTranTypeReason_Name on the transaction, whose choices
		/// come from storestocktrantypereason rows.
		/// </summary>
		[DisplayName("Show_Reasons_Dropdown")]		
		public bool IsReason { get; set; }

		/// <summary>
		/// Pairs with Fk_Store_Name_To, the second store field on the transaction.
		/// </summary>
		[DisplayName("Show_Two_Store")]		
		public bool IsTwoStore { get; set; }

		[DisplayName("Show_Item_SP")]		
		public bool ShowItemSellingPrice { get; set; }

		[DisplayName("Show_Item_SP_Total")]		
		public bool ShowItemSPTotal { get; set; }

		[DisplayName("Show_Dated")]		
		public bool ShowDated { get; set; }

		[DisplayName("Show_Location_Description")]		
		public bool ShowLocationDescription { get; set; }

		[DisplayName("Show_Lot_No")]		
		public bool ShowLotNo { get; set; }
	
		[DisplayName("Show_Store_Location")]		
		public bool ShowStoreLocation { get; set; }

		[DisplayName("Show_Item_Department")]		
		public bool ShowItemDepartment { get; set; }

		[DisplayName("Show_Item_Category")]		
		public bool ShowItemCategory { get; set; }

		/// <summary>
		/// Unlike its neighbours, this property name has no Show prefix, so refer to it as
		/// ItemSubCategory.
		/// </summary>
		[DisplayName("Item_Sub_Category")]		
		public bool ItemSubCategory { get; set; }

		[DisplayName("Show_Vendor")]		
		public bool ShowVendor { get; set; }

		[DisplayName("Show_Vendor_Bill")]		
		public bool ShowVendorBill { get; set; }

		[DisplayName("Show_Item_CP")]		
		public bool ShowItemCostPrice { get; set; }

		[DisplayName("Show_Item_CP_Total")]		
		public bool ShowItemCPTotal { get; set; }

		[DisplayName("Show_Item_SP_Discount")]		
		public bool ShowItemSPDiscount { get; set; }

		[DisplayName("Show_MRP")]		
		public bool ShowMRP { get; set; }

		[DisplayName("Show_Expiry_Date")]		
		public bool ShowExpiryDate { get; set; }

		[DisplayName("Show_Free_Quantity")]		
		public bool ShowFreeQuantity { get; set; }

		[DisplayName("Show_Ordered_Quantity")]		
		public bool ShowOrderedQuantity { get; set; }

		[DisplayName("Show_PO")]		
		public bool ShowPO { get; set; }

		[DisplayName("Show_Room_Store")]		
		public bool ShowRoomStore { get; set; }

		[DisplayName("Show_Refund_Status")]		
		public bool ShowRefundStatus { get; set; }

		/// <summary>
		/// A single switch covers all four tax name slots and all four tax rate slots on the
		/// transaction.
		/// </summary>
		[DisplayName("Show_Item_Tax")]		
		public bool ShowItemTax { get; set; }

		//Optional Details-----------------------------------------
		//remark---------------------------------------------------
		[StringLength(450, ErrorMessage = "You can enter only 450 characters long!")]
		public string? Remarks { get; set; }

		//Extras---------------------------------------------

		//1. Global Status-----------------------------------------
		[DisplayName("Global_Status")]
		[FormIgnore]
		public bool? GlobalStatus { get; set; }

		//2. Select Status-----------------------------------------
		[DisplayName("Select_Status")]
		[FormIgnore]
		[ListFieldIgnore]
		public bool? SelectStatus { get; set; }

		//3. Verified Status------------------------------------
		[DisplayName("Verified_Status")]
		[FormIgnore]
		public bool? VerifiedStatus { get; set; }

		/// <summary>
		/// Uses the same list date format as the transaction model.
		/// </summary>
		[DisplayName("Verified_On")]
		[FormIgnore]
		[ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
		public DateTime? VerifiedOn { get; set; }

		[DisplayName("Verified_By")]
		[FormIgnore]
		public string? VerifiedBy { get; set; }

		//4. Active Status--------------------------------------
		[DisplayName("Active_Status")]
		[FormIgnore]
		public bool? ActiveStatus { get; set; }

		[DisplayName("Activated_On")]
		[FormIgnore]
		[ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
		public DateTime? ActivatedOn { get; set; }

		[DisplayName("Activated_By")]
		[FormIgnore]
		public string? ActivatedBy { get; set; }

		//5. Delete------------------------------------
		[FormIgnore]
		[ListFieldIgnore]
		public bool? IsDeleted { get; set; }

		[FormIgnore]
		public DateTime? DeletedOn { get; set; }

		[FormIgnore]
		[StringLength(450)]
		public string? DeletedBy { get; set; }

		//6. Create------------------------------------
		[DisplayName("Created_On")]
		[FormIgnore]	
		[ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
		public DateTime? CreatedOn { get; set; }

		[DisplayName("Created_By")]
		[FormIgnore]		
		public string? CreatedBy { get; set; }

		//7. Modify------------------------------------
		[DisplayName("Modified_On")]
		[FormIgnore]	
		[ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
		public DateTime? ModifiedOn { get; set; }

		[DisplayName("Modified_By")]
		[FormIgnore]
		public string? ModifiedBy { get; set; }

		[DisplayName("Modification_Frequency")]
		[FormIgnore]	
		public int? ModificationFrequency { get; set; }

		//8. Business----------------------------------
		[DisplayName("Business")]
		[FormHidden]
		public string? CompId { get; set; }

		[FormHidden]
		[ListFieldIgnore]
		public string? CompGroupId { get; set; }

		//9. Concurrency(Row Version)------------------
		[Timestamp]
		[ConcurrencyCheck]
		[FormIgnore]
		[ListFieldIgnore]
		public byte[]? RowVersion { get; set; }

		//Nonmapped-------------------------------------
		[NotMapped]
		public int? DataCount { get; set; }
		
		//10. Synchronization 
		[FormIgnore]
		public bool? IsSynced { get; set; }

		/// <summary>
		/// Unlike storestocktran, the sync fields here carry no ListFieldHidden attribute.
		/// </summary>
		[FormIgnore]
		public DateTime? LastSyncedOn { get; set; }
	}
}
