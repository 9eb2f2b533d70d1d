/*
 * Defines the record for one store stock transaction: an item, a quantity, a source store and an
 * optional destination store, with pricing, lot, vendor, tax and audit columns. Standard data
 * annotations set the key, length limits, display names and concurrency. The
 * PelmeNia.ModelValidation attributes tag each property for form and list handling. Three of them
 * name a dropdown endpoint and the properties it is passed. RowVersion carries Timestamp, so EF
 * Core treats it as a database-generated row version and checks it on update and delete. If
 * another write changed the row after it was read, SaveChanges throws
 * DbUpdateConcurrencyException, so an edit must send back the value it loaded.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using PelmeNia.ModelValidation;

namespace CalteMex.Models.ViewPos
{
	[TableDisplayName("Store Stock Transaction")]
	[ApiName("APIPos")]
	public class storestocktran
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
		/// Holds the transaction type as text, which is storestocktrantype.Name. The reason
		/// dropdown below passes this value along with CompId.
		/// </summary>
		[StringLength(450)]
		[DisplayName("Tran_Type")]
		public string? Fk_StoreStockTranType_Name { get; set; }

		[StringLength(450)]
		[DisplayName("Item_Name")]
		public string? Fk_Item_Name { get; set; }

		/// <summary>
		/// Nullable with no Range attribute, so validation accepts null, zero and negative
		/// quantities.
		/// </summary>
		public decimal? Quantity { get; set; }

		/// <summary>
		/// Both store pickers use the same endpoint with CompId. The value chosen here is also
		/// passed to the Store_Location dropdown.
		/// </summary>
		[StringLength(450)]
		[DisplayName("Store")]
		[FormDropdown("APIPos", "Store/AllDropDown/", ["CompId"])]
		public string? Fk_Store_Name_From { get; set; }

		/// <summary>
		/// Nothing in this class requires the destination store to be set, or to differ from
		/// Fk_Store_Name_From.
		/// </summary>
		[StringLength(450)]
		[DisplayName("Store_To")]
		[FormDropdown("APIPos", "Store/AllDropDown/", ["CompId"])]
		public string? Fk_Store_Name_To { get; set; }

		[DisplayName("Price(SP)")]
		public decimal? ItemSellingPrice { get; set; }

		/// <summary>
		/// Stored as given. Nothing in this class relates it to Quantity and ItemSellingPrice, so
		/// code that changes either must set this too.
		/// </summary>
		[DisplayName("ItemTotal(SP)")]
		public decimal? ItemSPTotal { get; set; }

		//Optional Details-----------------------------------------

		[DisplayName("Date")]
		public DateTime? Dated { get; set; }

		[StringLength(300)]
		[DisplayName("Loaction_Desc")]
		public string? LocationDescription { get; set; }

		[StringLength(200)]
		[DisplayName("Lot_No")]
		public string? LotNo { get; set; }

		/// <summary>
		/// The request carries Fk_Store_Name_From as well as CompId, so the location choices depend
		/// on the source store chosen above.
		/// </summary>
		[StringLength(450)]
		[DisplayName("Store_Location")]
		[FormDropdown("APIPos", "StoreLocation/DropDown/", ["CompId", "Fk_Store_Name_From"])]
		public string? Fk_StoreLocation_Name { get; set; }

		/// <summary>
		/// Filtered by CompId and Fk_StoreStockTranType_Name. storestocktrantypereason has a field
		/// of the same name that ties each reason to a type.
		/// </summary>
		[StringLength(450)]
		[DisplayName("Reason")]
		[FormDropdown("APIPos", "StoreStockTranTypeReason/DropDown/", ["CompId", "Fk_StoreStockTranType_Name"])]
		public string? Fk_StoreStockTranTypeReason_Name { get; set; }

		[StringLength(450)]
		[DisplayName("Item_Department")]
		public string? Fk_ItemDepartment_Name { get; set; }

		[StringLength(450)]
		[DisplayName("Item_Ctg")]
		public string? Fk_ItemCategory_Name { get; set; }

		[StringLength(450)]
		[DisplayName("Item_Sub_Ctg")]
		public string? Fk_ItemCategorySub_Name { get; set; }

		[StringLength(450)]
		[DisplayName("Vendor_Name")]
		[ListFieldIgnore]
		public string? Fk_Lr_Vendor_Name { get; set; }

		[StringLength(450)]
		[DisplayName("Vendor_Bill")]
		[ListFieldIgnore]
		public string? Fk_Lr_VendorBill_Id { get; set; }

		[DisplayName("Item_CP")]
		[ListFieldIgnore]
		public decimal? ItemCostPrice { get; set; }

		[DisplayName("Item_CP_Total")]
		[ListFieldIgnore]
		public decimal? ItemCPTotal { get; set; }

		[DisplayName("Item_SP_Dis")]
		[ListFieldIgnore]
		public decimal? ItemSPDiscount { get; set; }

		[ListFieldIgnore]
		public decimal? MRP { get; set; }

		[DisplayName("Expiry_Date")]
		[ListFieldIgnore]
		public DateTime? ExpiryDate { get; set; }

		[DisplayName("Free_Quantity")]
		[ListFieldIgnore]
		public decimal? FreeQuantity { get; set; }

		[DisplayName("Ordered_Quantity")]
		[ListFieldIgnore]
		public decimal? OrderedQuantity { get; set; }

		[StringLength(450)]
		[DisplayName("PO")]
		[ListFieldIgnore]
		public string? Fk_PO_Id { get; set; }

		/// <summary>
		/// RoomStore and RefundStatus are non-nullable bools, so they default to false when not
		/// supplied, unlike the nullable status flags further down.
		/// </summary>
		[DisplayName("Room_Store")]
		[ListFieldIgnore]
		public bool RoomStore { get; set; }

		[DisplayName("Refund_Status")]
		[ListFieldIgnore]
		public bool RefundStatus { get; set; }

		/// <summary>
		/// There are four fixed tax slots, and Fk_ItemTax_NameN pairs with TaxRateN by its number.
		/// </summary>
		[StringLength(450)]
		[DisplayName("Item_Tax_1")]
		[ListFieldIgnore]
		public string? Fk_ItemTax_Name1 { get; set; }

		[StringLength(450)]
		[DisplayName("Item_Tax_2")]
		[ListFieldIgnore]
		public string? Fk_ItemTax_Name2 { get; set; }

		[StringLength(450)]
		[DisplayName("Item_Tax_3")]
		[ListFieldIgnore]
		public string? Fk_ItemTax_Name3 { get; set; }

		[StringLength(450)]
		[DisplayName("Item_Tax_4")]
		[ListFieldIgnore]
		public string? Fk_ItemTax_Name4 { get; set; }

		[DisplayName("Item_TaxRate_1")]
		[ListFieldIgnore]
		public decimal? TaxRate1 { get; set; }

		[DisplayName("Item_TaxRate_2")]
		[ListFieldIgnore]
		public decimal? TaxRate2 { get; set; }

		[DisplayName("Item_TaxRate_3")]
		[ListFieldIgnore]
		public decimal? TaxRate3 { get; set; }

		[DisplayName("Item_TaxRate_4")]
		[ListFieldIgnore]
		public decimal? TaxRate4 { get; set; }

		[StringLength(450)]
		[DisplayName("Hotel_Name")]
		[ListFieldIgnore]
		public string? Fk_Hl_Hotel_Name { get; set; }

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
		/// The list date format shows the day, the abbreviated month name, a four-digit year and
		/// 12-hour time with an AM/PM marker.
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

		/// <summary>
		/// The delete fields are all nullable, so a row that was never deleted can hold null here
		/// rather than false.
		/// </summary>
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

		/// <summary>
		/// CompId, above, is in the parameter list of all three FormDropdown attributes in this
		/// class, so the dropdowns are filtered by business.
		/// </summary>
		[FormHidden]
		[ListFieldIgnore]
		public string? CompGroupId { get; set; }

		//9. Concurrency(Row Version)------------------
		[Timestamp]
		[ConcurrencyCheck]
		[FormIgnore]
		[ListFieldIgnore]
		public byte[]? RowVersion { get; set; }

		//10. Synchronization 
		[FormIgnore]
		[ListFieldHidden]
		public bool? IsSynced { get; set; }

		[FormIgnore]
		[ListFieldHidden]
		public DateTime? LastSyncedOn { get; set; }

		//Report Extra---------------------------------------------
		[NotMapped]
		[ListFieldHidden]
		public decimal? MinStock { get; set; }
		/// <summary>
		/// With MinStock, these report fields are NotMapped. EF Core neither loads nor saves them,
		/// so they are null after a load unless other code fills them.
		/// </summary>
		[NotMapped]
		[ListFieldHidden]
		public decimal? MaxStock { get; set; }

		[NotMapped]
		[ListFieldHidden]
		public int? ImageCount { get; set; }

		[NotMapped]
		[ListFieldHidden]
		public string? SearchItem { get; set; }

		[NotMapped]
		[ListFieldHidden]
		public string? ItemCode { get; set; }
	}
}
