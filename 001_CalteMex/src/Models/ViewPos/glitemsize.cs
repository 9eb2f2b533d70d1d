/*
 * Describes one global item size record. It follows the shared item layout, with a string key, POS
 * type and sub-type dropdown fields, a required Name and optional Remarks, and nullable status,
 * audit, deletion and business fields with a row version. It adds three plain string fields after
 * Name. Data annotations give the length, requirement and concurrency rules.
 * PelmeNia.ModelValidation attributes set the form and list marks, and the class has no logic of
 * its own.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using PelmeNia.ModelValidation;

namespace CalteMex.Models.ViewPos
{
	[ApiName("APIPos")]
	[TableDisplayName("Global Item Size")]
	public class glitemsize
	{
		/// <summary>
		/// Id is the key, capped at 450 characters and marked hidden on both form and list.
		/// </summary>
		[Key]
		[StringLength(450)]
		[FormHidden]
		[ListFieldHidden]
		public string Id { get; set; }
		[StringLength(450)]
		[FormIgnore]
		[ListFieldIgnore]
		public string Label { get; set; }
		[DisplayName("Pos_Type")]
		[FormDropdown("APIPos", "GlPosType/DropDown/", new string[] { "CompId" })]
		public string Fk_GlPosType_Name { get; set; }
		[DisplayName("Pos_Type_Sub")]
		[FormDropdown("APIPos", "GlPosTypeSub/DropDown/", new string[] { "CompId", "Fk_GlPosType_Name" })]
		public string Fk_GlPosTypeSub_Name { get; set; }
		/// <summary>
		/// Required fails on null, empty or whitespace-only input. StringLength fails above 450
		/// characters.
		/// </summary>
		[StringLength(450, ErrorMessage ="You can enter only 50 characters long!")]
		[Required(ErrorMessage ="Oops! You missed this field!")]
		public string Name { get; set; }
		/// <summary>
		/// ItemCode, Description and Fk_ItemSizeFor_Name carry no annotations. They have no length
		/// limit, are optional, keep their property names for display and have no dropdown
		/// attribute, unlike the two Fk_ fields above.
		/// </summary>
		public string ItemCode { get; set; }
		public string Description { get; set; }
		public string Fk_ItemSizeFor_Name { get; set; }
		[StringLength(450, ErrorMessage = "You can enter only 450 characters long!")]
		public string Remarks { get; set; }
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
		/// <summary>
		/// ActivatedOn is nullable and marked ignored on the form. Its list format is a 12-hour
		/// clock with AM/PM, so 09:05 shows as 09:05 AM.
		/// </summary>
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
		public string CompId { get; set; }
		[FormHidden]
		[ListFieldIgnore]
		public string CompGroupId { get; set; }
		/// <summary>
		/// RowVersion is marked Timestamp and ConcurrencyCheck, so a save that carries an outdated
		/// value is refused instead of overwriting the current row. It is ignored in both form and
		/// list.
		/// </summary>
		[Timestamp]
		[ConcurrencyCheck]
		[FormIgnore]
		[ListFieldIgnore]
		public Byte[] RowVersion { get; set; }
	}
}
