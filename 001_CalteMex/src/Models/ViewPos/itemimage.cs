/*
 * Models an image attached to an item in the point-of-sale API. It holds item references by name,
 * the image's Name, Url and Description, sync flags, audit columns, a POS link and a row version.
 * Unlike the other models in this set it carries no form, list or display attributes and no
 * [Required] property, only a key, length limits, a foreign-key marker and the concurrency token.
 */
using PelmeNia.ModelValidation;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CalteMex.Models.ViewPos;
[ApiName("APIPos")]
[TableDisplayName("Item Image")]
public class itemimage
{
    [Key]
    [StringLength(450)]
    public string ?Id { get; set; }

    [StringLength(450)]
    public string Label { get; set; }

    [StringLength(450)]
    public string ?Fk_Item_Name { get; set; }



    public string ?Fk_GlItem_Name { get; set; }


    [StringLength(450)]
    public string ?Name { get; set; }
    [StringLength(450)]
    public string ?Url { get; set; }
    [StringLength(450)]
    public string ?Description { get; set; }
    [StringLength(450)]
    public string ?Remarks { get; set; }

    public bool ?GlobalStatus { get; set; } = false;
    public bool ?SelectStatus { get; set; } = false;
    public bool ?VerifiedStatus { get; set; } = false;
    public DateTime ?VerifiedOn { get; set; }
    [StringLength(450)]
    public string ?VerifiedBy { get; set; }
    public bool ?ActiveStatus { get; set; } = false;
    public DateTime ?ActivatedOn { get; set; }
    [StringLength(450)]
    public string ?ActivatedBy { get; set; }
    /// <summary>
    /// IsSynced and LastSyncedOn appear only on this model, and IsSynced starts false on a new
    /// instance.
    /// </summary>
    public bool ?IsSynced { get; set; } = false;
    public DateTime ?LastSyncedOn { get; set; }
    public bool ?IsDeleted { get; set; } = false;
    public DateTime ?DeletedOn { get; set; }
    [StringLength(450)]
    public string ?DeletedBy { get; set; }
    public DateTime ?CreatedOn { get; set; }
    [StringLength(450)]
    public string ?CreatedBy { get; set; }
    public DateTime ?ModifiedOn { get; set; }
    [StringLength(450)]
    public string ?ModifiedBy { get; set; }
    public int ?ModificationFrequency { get; set; }

    /// <summary>
    /// PosId is named as the foreign key of a navigation called TblPos and is capped at 450
    /// characters.
    /// </summary>
    [ForeignKey("TblPos")]
    [StringLength(450)]
    public string ?PosId { get; set; }

    [StringLength(450)]
    public string ?CompId { get; set; }

    [StringLength(450)]
    public string ?CompGroupId { get; set; }

    [Timestamp]
    [ConcurrencyCheck]
    public byte[] ?RowVersion { get; set; }



}
