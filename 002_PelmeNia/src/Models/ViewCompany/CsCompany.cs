/*
 * Describes a business profile that works as both a stored row and the model bound from the edit
 * form. Name, Address, TimeZone, CountryName, Email, ContactPerson, Designation and ContactNumer
 * are Required, so a profile missing any of them fails validation before a save. Location keys are
 * stored, each paired with an unmapped name property. The unmapped ImageFile and IsMapped carry
 * data for the request only and never reach the table. The profile also has the same audit,
 * soft-delete and RowVersion concurrency columns as the other company models.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.AspNetCore.Http;
using PelmeNia.ModelValidation;

namespace PelmeNia.Models.ViewCompany
{
    [ApiName("APIComp")]
    [TableDisplayName("My Business")]
    public class CsCompany
    {
        [Key]
        [StringLength(450)]
        [FormHidden]
        [ListFieldHidden]
        public string Id { get; set; }

        [StringLength(450)]
        [FormIgnore]
        [ListFieldIgnore]
        public string? Label { get; set; }

        /// <summary>
        /// Required rejects null, empty and whitespace-only input, and StringLength then limits
        /// Name to 200 characters.
        /// </summary>
        [DisplayName("Business_Name")]
        [StringLength(200, ErrorMessage = "You can enter only 200 characters long!")]
        [Required(ErrorMessage = "This field is Reqiured!")]
        public string Name { get; set; }

        /// <summary>
        /// Images is a plain string column, kept separate from the unmapped ImageFile upload
        /// further down.
        /// </summary>
        [DisplayName("Business_Logo")]
        [ListFieldImage]
        public string? Images { get; set; }

        [DisplayName("Business_Tag_Line")]
        [StringLength(200, ErrorMessage = "You can enter only 200 characters long!")]
        public string? TagLine { get; set; }

        /// <summary>
        /// Address is a nullable string but is still Required, so binding can leave it null and
        /// then validation reports it.
        /// </summary>
        [DisplayName("Business_Address")]
        [Required(ErrorMessage = "This field is Reqiured!")]
        [StringLength(500, ErrorMessage = "You can enter only 500 characters long!")]
        public string? Address { get; set; }

        /// <summary>
        /// The first FormDropdown argument matches the class-level ApiName. The third argument is
        /// an empty array here, while Fk_CompanyGroup_Name passes CompId.
        /// </summary>
        [Required(ErrorMessage = "This field is Reqiured!")]
        [FormDropdown("APIComp", "MyBusiness/TZDropDown/", new string[] { })]
        public string? TimeZone { get; set; }

        /// <summary>
        /// Each location key carries FormHidden and is paired with an unmapped name. Only
        /// CountryName is Required, so a profile with state and city left null still validates.
        /// </summary>
        [DisplayName("Country")]
        [FormHidden]
        public string? Fk_Ln_Country_Country { get; set; }

        /// <summary>
        /// NotMapped keeps CountryName out of the table; it exists only on the model that is bound
        /// and validated.
        /// </summary>
        [NotMapped]
        [Required(ErrorMessage = "This field is Reqiured!")]
        public string? CountryName { get; set; }

        [DisplayName("State")]
        [FormHidden]
        public string? Fk_Ln_State_State { get; set; }

        [NotMapped]
        public string? StateName { get; set; }

        [DisplayName("City")]
        [FormHidden]
        public string? Fk_Ln_City_City { get; set; }

        [NotMapped]
        public string? CityName { get; set; }

        [FormHidden]
        public string? County { get; set; }

        [FormHidden]
        public string? Community { get; set; }

        [DisplayName("Country_Wise_Search")]
        public bool? CountryWiseSearch { get; set; }

        /// <summary>
        /// A 21-character PinNo fails validation, and null passes because StringLength ignores
        /// null.
        /// </summary>
        [StringLength(20, ErrorMessage = "You can enter only 20 characters long!")]
        public string? PinNo { get; set; }


        [Required(ErrorMessage = "This field is Reqiured!")]
        [StringLength(100, ErrorMessage = "You can enter only 100 characters long!")]
        public string? Email { get; set; }

        [StringLength(100, ErrorMessage = "You can enter only 100 characters long!")]
        public string? WebSite { get; set; }

        [DisplayName("Contact_Person_Name")]
        [Required(ErrorMessage = "This field is Reqiured!")]
        [StringLength(100, ErrorMessage = "You can enter only 100 characters long!")]
        public string? ContactPerson { get; set; }

        [Required(ErrorMessage = "This field is Reqiured!")]
        [StringLength(100, ErrorMessage = "You can enter only 100 characters long!")]
        public string? Designation { get; set; }

        /// <summary>
        /// The 10-character limit counts every character, so a number typed with spaces or a prefix
        /// can exceed it even when it has only ten digits.
        /// </summary>
        [DisplayName("Contact_Number")]
        [Required(ErrorMessage = "This field is Reqiured!")]
        [StringLength(10, ErrorMessage = "You can enter only 10 characters long!")]
        public string? ContactNumer { get; set; }

        /// <summary>
        /// ParentCompany is a non-nullable bool, so an unbound value becomes false rather than
        /// null. DeveloperCompany, by contrast, can stay null.
        /// </summary>
        public bool ParentCompany { get; set; }

        public bool? DeveloperCompany { get; set; }


        /// <summary>
        /// The dropdown for the group key passes CompId in its third argument.
        /// </summary>
        [DisplayName("Company_Group")]
        [FormDropdown("APIComp", "CompanyGroup/DropDown/", new string[] { "CompId" })]
        public string? Fk_CompanyGroup_Name { get; set; }

        [FormIgnore]
        public int? TokenExpiration { get; set; }

        [StringLength(450, ErrorMessage = "You can enter only 450 characters long!")]
        public string? Remarks { get; set; }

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
        public string? VerifiedBy { get; set; }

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

        [FormIgnore]
        [ListFieldIgnore]
        public bool? IsDeleted { get; set; }

        [FormIgnore]
        public DateTime? DeletedOn { get; set; }

        [FormIgnore]
        [StringLength(450)]
        public string? DeletedBy { get; set; }

        [DisplayName("Created_On")]
        [FormIgnore]
        [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
        public DateTime? CreatedOn { get; set; }

        [DisplayName("Created_By")]
        [FormIgnore]
        public string? CreatedBy { get; set; }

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

        [DisplayName("Business")]
        [FormHidden]
        public string? CompId { get; set; }

        /// <summary>
        /// RowVersion is the optimistic-concurrency token, so saving a stale copy throws instead of
        /// overwriting a newer profile.
        /// </summary>
        [Timestamp]
        [ConcurrencyCheck]
        [FormIgnore]
        [ListFieldIgnore]
        public byte[]? RowVersion { get; set; }

        /// <summary>
        /// NotMapped keeps the uploaded IFormFile out of the table, so it exists only for the
        /// request that binds it.
        /// </summary>
        [NotMapped]
        public IFormFile ImageFile { get; set; }

        /// <summary>
        /// IsMapped is never stored and starts as false on each new instance.
        /// </summary>
        [NotMapped]
        public bool IsMapped { get; set; }
    }
}
