/*
 * Model for registering a new customer company under the "APISale" alias. It covers company and
 * contact fields, location ids with names that the database does not store, booking and shoot link
 * pairs, and the same audit, status and concurrency fields as the other models. Form and List
 * attributes choose which fields appear. AppWithModels carries a list that is not stored with the
 * row.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;
using PelmeNia.ModelValidation;
using System;
using System.Collections.Generic;

namespace PelmeNia.OtherMethods
{
    /// <summary>
    /// Class-level alias that selects the API for this model.
    /// </summary>
    [ApiName("APISale")]
    public class CsNewCustomerComp
    {
        /// <summary>
        /// Key. It is non-nullable here, unlike apipath's Id, and hidden on both the form and the
        /// list.
        /// </summary>
        [Key]
        [StringLength(450)]
        [FormHidden] // Use these when needed on a case-by-case basis.
        [ListFieldHidden] // Use these when needed on a case-by-case basis.
        public string Id { get; set; }

        [StringLength(450)]
        [FormIgnore]
        [ListFieldIgnore] // Use these when needed on a case-by-case basis.
        public string Label { get; set; }

        /// <summary>
        /// Required and capped at 450 characters by StringLength.
        /// </summary>
        [StringLength(450, ErrorMessage = "You can enter only 50 characters long!")]
        [Required(ErrorMessage = "Oops! You missed this field!")]
        public string Name { get; set; }

        /// <summary>
        /// These three carry no validation, length or Form/List attributes, so no limits are
        /// checked on them here.
        /// </summary>
        public string CompanyName { get; set; }
        public string PasswordHash { get; set; }
        public string CompanyGroupName { get; set; }

        [StringLength(500)]
        public string Address { get; set; }

        /// <summary>
        /// Capped at 50 characters. The format itself is not checked.
        /// </summary>
        [StringLength(50)]
        public string GST { get; set; }

        [StringLength(50)]
        public string Email { get; set; }

        /// <summary>
        /// Capped at 15 characters, and any spaces or symbols count toward that limit.
        /// </summary>
        [StringLength(15)]
        public string Phone { get; set; }

        [StringLength(50)]
        public string Website { get; set; }

        /// <summary>
        /// Options come from the "APIComp" alias at "MyBusiness/TZDropDown/". With no DependsOn
        /// names, the list does not wait on other fields.
        /// </summary>
        [FormDropdown("APIComp", "MyBusiness/TZDropDown/")]
        public string TimeZone { get; set; }
        /// <summary>
        /// Holds the country id and is labelled "Country". The readable name is kept in CountryName
        /// below.
        /// </summary>
        [DisplayName("Country")]
        public string Fk_Ln_Country_Country { get; set; }

        /// <summary>
        /// NotMapped keeps this name out of database mapping, and it is dropped from lists. Only
        /// the id above is stored.
        /// </summary>
        [NotMapped]
        [ListFieldIgnore] // Use these when needed on a case-by-case basis.
        [DisplayName("Country_Name")]
        public string? CountryName { get; set; }
        /// <summary>
        /// Uses the same id-plus-name pattern as country, for the state.
        /// </summary>
        [DisplayName("State")]
        public string Fk_Ln_State_State { get; set; }

        [NotMapped]
        [ListFieldIgnore] // Use these when needed on a case-by-case basis.
        [DisplayName("State_Name")]
        public string? StateName { get; set; }
        /// <summary>
        /// Uses the same id-plus-name pattern again, for the city.
        /// </summary>
        [DisplayName("City")]
        public string Fk_Ln_City_City { get; set; }

        [NotMapped]
        [ListFieldIgnore] // Use these when needed on a case-by-case basis.
        [DisplayName("City_Name")]
        public string? CityName { get; set; }
        /// <summary>
        /// County and Community are editable on the form but dropped from lists.
        /// </summary>
        [ListFieldIgnore] // Use these when needed on a case-by-case basis.
        public string County { get; set; }
        [ListFieldIgnore] // Use these when needed on a case-by-case basis.
        public string Community { get; set; }
        /// <summary>
        /// A nullable flag that shows on the form and is dropped from lists.
        /// </summary>
        [ListFieldIgnore] // Use these when needed on a case-by-case basis.
        [DisplayName("Country_Wise_Search")]
        public bool? CountryWiseSearch { get; set; }
        [DisplayName("Pin_No")]
        public string PinNo { get; set; }
        /// <summary>
        /// Booking and shoot ids are non-nullable, while their name partners are nullable. Each is
        /// capped at 450.
        /// </summary>
        [StringLength(450)]
        public string Fk_Hl_Booking_Id { get; set; }

        [StringLength(450)]
        public string? Fk_Hotel_Name { get; set; }

        [StringLength(450)]
        public string Fk_PyVy_Shoot_Id { get; set; }

        [StringLength(450)]
        public string? Fk_PyVy_Studio_Name { get; set; }

        /// <summary>
        /// Capped at 450. GetClassMember skips Remarks in both of its methods.
        /// </summary>
        [StringLength(450, ErrorMessage = "You can enter only 450 characters long!")]
        public string Remarks { get; set; }

        [DisplayName("Global_Status")]
        [FormIgnore]
        public bool? GlobalStatus { get; set; }

        [DisplayName("Select_Status")]
        [FormIgnore]
        [ListFieldIgnore] // Use these when needed on a case-by-case basis.
        public bool? SelectStatus { get; set; }

        /// <summary>
        /// Like apipath, the audit and status fields from here down are excluded from forms. Some
        /// are also excluded from lists.
        /// </summary>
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

        [DisplayName("Activated_On")]
        [FormIgnore]
        [ListFieldDateFormat("dd-MMM-yyyy hh:mm tt")]
        public DateTime? ActivatedOn { get; set; }

        [DisplayName("Activated_By")]
        [FormIgnore]
        public string ActivatedBy { get; set; }

        [FormIgnore]
        [ListFieldIgnore] // Use these when needed on a case-by-case basis.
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

        /// <summary>
        /// Labelled "Business" and hidden on the form.
        /// </summary>
        [DisplayName("Business")]
        [FormHidden]
        public string? CompId { get; set; }

        [FormHidden]
        [ListFieldIgnore] // Use these when needed on a case-by-case basis.
        public string? CompGroupId { get; set; }

        // For concurrency checking
        [Timestamp]
        [ConcurrencyCheck]
        [FormIgnore]
        [ListFieldIgnore] // Use these when needed on a case-by-case basis.
        public byte[] RowVersion { get; set; }
        /// <summary>
        /// A plain nullable string with no form, list or validation attributes.
        /// </summary>
        public string? ProcessId { get; set; }
        /// <summary>
        /// Starts as an empty list, so a new instance is never null here. NotMapped keeps it out of
        /// database mapping.
        /// </summary>
        [NotMapped]
        public List<CsAppModuleWithApp> AppWithModels { get; set; } = new List<CsAppModuleWithApp>();
    }
}
