/*
 * Defines a reason that can be chosen for a stock transaction, tied to a transaction type by that
 * type's name. The type is picked from a dropdown filtered by CompId. storestocktran's reason
 * dropdown sends its own CompId and type name, which match the two fields a reason row holds. The
 * audit, status, concurrency and sync fields follow the same layout as the other two models.
 */
using PelmeNia.ModelValidation;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CalteMex.Models.ViewPos
{
	[TableDisplayName("Store Stock Tran Type Reason")]
	[ApiName("APIPos")]
	public class storestocktrantypereason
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
		/// Uses the DropDownForTypeReason endpoint rather than a general type list. The stored
		/// value is the type's Name as text, so it has to match storestocktrantype.Name character
		/// for character to line up with a transaction's Fk_StoreStockTranType_Name.
		/// </summary>
		[StringLength(450)]
		[DisplayName("Stock_Tran_Type")]
		[FormDropdown("APIPos", "StoreStockTranType/DropDownForTypeReason/", ["CompId"])]
		public string? Fk_StoreStockTranType_Name { get; set; }

		/// <summary>
		/// Unlike storestocktrantype.Name, this has no Required attribute, so validation accepts a
		/// reason with no name. The 50-character limit still applies.
		/// </summary>
		[StringLength(50)]
		public string? Name { get; set; }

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

		/// <summary>
		/// CompId, above, is both the business a reason belongs to and the value sent to the type
		/// dropdown.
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
		public bool? IsSynced { get; set; }

		/// <summary>
		/// Nullable, so a reason row that has never been synchronized can hold null here.
		/// </summary>
		[FormIgnore]
		public DateTime? LastSyncedOn { get; set; }
	}
}
