/*
 * Describes one store transaction row. It holds the item, customer and user names as plain
 * strings, quantity and weight with separate give and receive amounts, then status, delete and
 * audit fields. Standard data annotations set the key, the length limits and a RowVersion
 * concurrency token. Attributes from the imported validation namespace tag members for forms and
 * lists. Four NotMapped members at the end hold values that are never stored.
 */
using PelmeNia.ModelValidation;
using System;

using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CalteMex.Models.ViewPos
{
    [ApiName("APIPos")]
    [TableDisplayName("Store Tran")]
    public class storetran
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

        /// <summary>
        /// The Fk_ members are unbounded strings with no ForeignKey attribute, so nothing in this
        /// class enforces a link to another table.
        /// </summary>
        public string Fk_Item_Name { get; set; }

        [DisplayName("Customer")]
        public string Fk_Lr_Customer_Name { get; set; }

        public string Fk_An_AspNetUsers_FullName { get; set; }

        /// <summary>
        /// All six amounts are nullable decimals, so a missing value (null) stays distinct from a
        /// recorded zero. Sums over them must decide how to treat null.
        /// </summary>
        public decimal? Quantity { get; set; }
        public decimal? Weight { get; set; }

        public decimal? TranGiveQty { get; set; }

        public decimal? TranReceiveQty { get; set; }

        public decimal? TranGiveWgt { get; set; }

        public decimal? TranReceiveWgt { get; set; }

        /// <summary>
        /// A Remarks value of 451 characters fails validation with this ErrorMessage, while 450
        /// passes.
        /// </summary>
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




        /// <summary>
        /// In this format string, hh is the 12-hour clock and tt adds the AM/PM designator.
        /// Dropping tt would make morning and evening times of the same hour look identical. MMM
        /// gives the abbreviated month name for the current culture.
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
        /// Timestamp marks this as a row version that the store changes on every update. With
        /// ConcurrencyCheck, a save from a copy whose RowVersion no longer matches the stored one
        /// fails instead of overwriting the newer change. Edits must carry the loaded value back
        /// unchanged.
        /// </summary>
        [Timestamp]
        [ConcurrencyCheck]
        [FormIgnore]
        [ListFieldIgnore]
        public byte[] RowVersion { get; set; }

        /// <summary>
        /// The four NotMapped members are never read from or written to storage. They carry only
        /// values set on the in-memory object.
        /// </summary>
        [NotMapped]
        public string SearchItem { get; set; }

        [NotMapped]
        public string SearchCustomer { get; set; }

        [NotMapped]
        public bool? Give { get; set; }

        [NotMapped]
        public string ItemCode { get; set; }
    }
}
