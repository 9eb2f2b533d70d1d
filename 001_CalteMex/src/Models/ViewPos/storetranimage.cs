/*
 * Holds one stored image record that can refer to a give-side and a receive-side store transaction
 * through two string ids. Alongside those ids it keeps the image name and URL and the same status,
 * delete and audit fields as the other models, plus sync tracking. Apart from ApiName and
 * TableDisplayName it carries no attributes from the imported validation namespace. Its Id has no
 * length limit.
 */
using PelmeNia.ModelValidation;
using System;

using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CalteMex.Models.ViewPos
{
    [ApiName("APIPos")]
    [TableDisplayName("Store Tran Image")]
    public class storetranimage
    {

        [Key]
        public string Id { get; set; }

        public string Label { get; set; }

        /// <summary>
        /// Both transaction ids are optional strings with no length limit or ForeignKey attribute,
        /// so a record may carry either one, both or neither.
        /// </summary>
        public string Fk_StoreTranGive_Id { get; set; }

        public string Fk_StoreTranReceive_Id { get; set; }



        public string Name { get; set; }




        public string ImageUrl { get; set; }




        [StringLength(450)]
        public string Remarks { get; set; }



        public bool? GlobalStatus { get; set; }



        public bool? SelectStatus { get; set; }



        public bool? VerifiedStatus { get; set; }



        public DateTime? VerifiedOn { get; set; }




        [StringLength(450)]
        public string VerifiedBy { get; set; }



        public bool? ActiveStatus { get; set; }



        public DateTime? ActivatedOn { get; set; }




        [StringLength(450)]
        public string ActivatedBy { get; set; }

        /// <summary>
        /// IsSynced and LastSyncedOn are set independently, so a true flag with a null date is
        /// possible.
        /// </summary>
        public bool? IsSynced { get; set; }



        public DateTime? LastSyncedOn { get; set; }

        public bool? IsDeleted { get; set; }



        public DateTime? DeletedOn { get; set; }




        [StringLength(450)]        
        public string DeletedBy { get; set; }




        public DateTime? CreatedOn { get; set; }





        [StringLength(450)]
        public string CreatedBy { get; set; }




        public DateTime? ModifiedOn { get; set; }




        [StringLength(450)]
        public string ModifiedBy { get; set; }




        public int? ModificationFrequency { get; set; }





        /// <summary>
        /// PosId is capped at 450 characters, while CompGroupId below has no limit.
        /// </summary>
        [ForeignKey("TblPos")]
        [StringLength(450)]
        public string PosId { get; set; }





        [StringLength(450)]
        public string CompId { get; set; }

        public string CompGroupId { get; set; }



        /// <summary>
        /// As in storetran, a save from a copy with a stale RowVersion fails rather than
        /// overwriting a newer change.
        /// </summary>
        [Timestamp]
        [ConcurrencyCheck]
        public byte[] RowVersion { get; set; }


    }
}
