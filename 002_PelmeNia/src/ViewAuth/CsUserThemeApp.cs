/*
 * Stores ThemeColor and TextColor against a user full name and an app name, with nullable status
 * flags, when/by audit fields, CompId, CompGroupId and a row version. Most strings carry
 * StringLength(450), which lets null and short values through but fails any value of 451
 * characters or more. VerifiedBy is the only string here with no limit. RowVersion is marked as
 * both a timestamp and a concurrency check.
 */
using System.ComponentModel.DataAnnotations;

namespace PelmeNia.ViewAuth;

public class CsUserThemeApp
{
    /// <summary>
    /// [Key] makes Id the primary key, so no two rows may share it.
    /// </summary>
    [Key]
    [StringLength(450)]
    public string Id { get; set; }

    [StringLength(450)]
    public string Label { get; set; }

    [StringLength(450)]
    public string Fk_AspNetUsers_FullName { get; set; }

    [StringLength(450)]
    public string Fk_Se_App_Name { get; set; }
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
