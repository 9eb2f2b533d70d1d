/*
 * Stores ThemeColor and TextColor against a user full name alone, with no app or module name,
 * alongside the same status flags, audit fields, CompId and CompGroupId as CsUserThemeApp. The
 * strings are capped at 450 characters, with null passing the cap.
 */
using System.ComponentModel.DataAnnotations;

namespace PelmeNia.ViewAuth;

public class CsUserThemeMain
{
    [Key]
    [StringLength(450)]
    public string Id { get; set; }

    [StringLength(450)]
    public string Label { get; set; }

    [StringLength(450)]
    public string Fk_AspNetUsers_FullName { get; set; }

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
    /// VerifiedBy is the only string here with no length limit.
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

    /// <summary>
    /// Together, Timestamp and ConcurrencyCheck mark RowVersion as the value compared to detect
    /// concurrent edits of one row.
    /// </summary>
    [Timestamp]
    [ConcurrencyCheck]
    public byte[] RowVersion { get; set; }
}
