/*
 * Has every property of CsUserThemeApp plus Fk_Se_AppModule_Name, so the two colors are stored
 * against a user, an app and a module name. The strings are capped at 450 characters, with null
 * passing the cap, and RowVersion is marked as both a timestamp and a concurrency check.
 */
using System.ComponentModel.DataAnnotations;

namespace PelmeNia.ViewAuth;

public class CsUserThemeAppModule
{
    [Key]
    [StringLength(450)]
    public string Id { get; set; }
    [StringLength(450)]
    public string Label { get; set; }
    [StringLength(450)]
    public string Fk_AspNetUsers_FullName { get; set; }
    [StringLength(450)]
    public string Fk_Se_App_Name { get; set; }
    /// <summary>
    /// This is the one field CsUserThemeApp lacks; it has the same 450-character cap, and null
    /// still passes it.
    /// </summary>
    [StringLength(450)]
    public string Fk_Se_AppModule_Name { get; set; }
    [StringLength(450)]
    public string ThemeColor { get; set; }
    [StringLength(450)]
    public string TextColor { get; set; }

    [StringLength(450)]
    public string Remarks { get; set; }

    public bool? GlobalStatus { get; set; }

    public bool? SelectStatus { get; set; }

    public bool? VerifiedStatus { get; set; }

    public DateTime? VerifiedOn { get; set; }

    /// <summary>
    /// VerifiedBy is the only string in this class with no length limit.
    /// </summary>
    public string VerifiedBy { get; set; }

    public bool? ActiveStatus { get; set; }

    public DateTime? ActivatedOn { get; set; }

    [StringLength(450)]
    public string ActivatedBy { get; set; }

    public DateTime? CreatedOn { get; set; }

    [StringLength(450)]
    public string CreatedBy { get; set; }

    public DateTime? ModifiedOn { get; set; }

    [StringLength(450)]
    public string ModifiedBy { get; set; }

    public int? ModificationFrequency { get; set; }

    [StringLength(450)]
    public string CompId { get; set; }

    [StringLength(450)]
    public string CompGroupId { get; set; }

    [Timestamp]
    [ConcurrencyCheck]
    public byte[] RowVersion { get; set; }
}
