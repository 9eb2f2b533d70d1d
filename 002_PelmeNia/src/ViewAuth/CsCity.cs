/*
 * Holds one city record as plain get/set properties: location names and codes, Cord1 and Cord2,
 * status flags with their when/by fields, the PosId, HotelId and CompId strings, a row version and
 * a search value. No property carries a length limit or a Required rule, so any string, including
 * null, passes validation on this class.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Security.Claims;

namespace PelmeNia.ViewAuth;

public class CsCity
{
    public string Id { get; set; }
    public string PostalCode { get; set; }
    public string City { get; set; }
    public string State { get; set; }
    public string Country { get; set; }
    public string Cord1 { get; set; }
    public string Cord2 { get; set; }
    public string County { get; set; }
    public string Community { get; set; }
    public string Fk_Country_Country { get; set; }
    public string Fk_State_State { get; set; }
    public string Remarks { get; set; }
    public bool? GlobalStatus { get; set; }
    public bool? HideStatus { get; set; }
    public bool? SelectStatus { get; set; }
    public bool? VerifiedStatus { get; set; }
    public DateTime? VerifiedOn { get; set; }
    public string VerifiedBy { get; set; }
    public bool? ActiveStatus { get; set; }
    public DateTime? ActivatedOn { get; set; }
    public string ActivatedBy { get; set; }
    public DateTime? CreatedOn { get; set; }
    public string CreatedBy { get; set; }
    public DateTime? ModifiedOn { get; set; }
    public string ModifiedBy { get; set; }
    public int? ModificationFrequency { get; set; }
    public string PosId { get; set; }
    public string HotelId { get; set; }
    public string CompId { get; set; }

    [Timestamp]
    public byte[] RowVersion { get; set; }

    /// <summary>
    /// [NotMapped] keeps Search out of database mapping, so it has no column and exists only on the
    /// object.
    /// </summary>
    [NotMapped]
    public string Search { get; set; }
}
