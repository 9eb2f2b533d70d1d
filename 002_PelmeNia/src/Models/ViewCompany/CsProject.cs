/*
 * Defines two plain data classes, CsProject and CsProjectApp, whose properties carry
 * data-annotation rules for validation, display names for labels, and a Timestamp row version for
 * optimistic concurrency. A CsProjectApp refers to its project only through the string
 * Fk_Project_Name, and nothing here links the two types by object reference. Both share the same
 * status and audit block (verified, activated, created, modified) and a CompId and CompGroupId
 * pair. CsProjectApp adds three NotMapped members that live only in memory, including a nested
 * AppsList.
 */
using System;
using System.Collections.Generic;
using PelmeNia;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using PelmeNia.ModelValidation;

namespace PelmeNia.Models.ViewCompany
{
    /// <summary>
    /// No Key attribute is given, so when Entity Framework Core maps this type its naming
    /// convention makes the Id property the key.
    /// </summary>
    public class CsProject
    {

        public string Id { get; set; }
        public string Label{ get; set; }
        /// <summary>
        /// Required rejects null and, because AllowEmptyStrings defaults to false, also empty or
        /// whitespace-only text, so a Name of a single space fails validation.
        /// </summary>
        [Required(ErrorMessage = "This Field is Required!")]
        public string Name { get; set; }
        [Required(ErrorMessage = "This Field is Required!")]
       [DisplayName("App_Host")]
        public string AppHost { get; set; }
        [Required(ErrorMessage = "This Field is Required!")]
        [DisplayName("Path")]
        public string Path { get; set; }
        
        [Required(ErrorMessage = "This Field is Required!")]
        [DisplayName("Color_hsla")]
        public string Color { get; set; }       

        [Required(ErrorMessage = "This Field is Required!")]
        public string Icon { get; set; }
        
        /// <summary>
        /// StringLength caps Remarks at 450 characters and treats null as valid, so leaving remarks
        /// out passes while 451 characters fails with the given message.
        /// </summary>
        [StringLength(450, ErrorMessage = "You can enter only 450 characters long!")]
        public string Remarks { get; set; }

        /// <summary>
        /// The status flags, dates and user fields below are nullable and carry no validation, so a
        /// model with none of them set still validates.
        /// </summary>
        [DisplayName("Global_Status")]
        public bool? GlobalStatus { get; set; }
        [DisplayName("Select_Status")]
        public bool? SelectStatus { get; set; }
        [DisplayName("Verified_Status")]
        public bool? VerifiedStatus { get; set; }
        [DisplayName("Verified_On")]
        public DateTime? VerifiedOn { get; set; }
        [DisplayName("Verified_By")]
        public string VerifiedBy { get; set; }
        [DisplayName("Active_Status")]
        public bool? ActiveStatus { get; set; }
        [DisplayName("Activated_On")]
        public DateTime? ActivatedOn { get; set; }
        [DisplayName("Activated_By")]
        public string ActivatedBy { get; set; }
        [DisplayName("Created_On")]
        public DateTime? CreatedOn { get; set; }
        [DisplayName("Created_By")]
        public string CreatedBy { get; set; }
        [DisplayName("Modified_On")]
        public DateTime? ModifiedOn { get; set; }
        [DisplayName("Modified_By")]
        public string? ModifiedBy { get; set; }
        [DisplayName("Modification_Frequency")]
        public int? ModificationFrequency { get; set; }
        [DisplayName("Business")]
        public string? CompId { get; set; }
        
        public string CompGroupId { get; set; }
        /// <summary>
        /// Timestamp marks RowVersion as a store-generated concurrency token; under Entity
        /// Framework Core an update whose RowVersion no longer matches the stored value fails with
        /// a DbUpdateConcurrencyException instead of overwriting newer data.
        /// </summary>
        [Timestamp]
        public byte[] RowVersion { get; set; }
    }

    public class CsProjectApp
    {

        public string Id { get; set; }
        public string Label { get; set; }
      

        [DisplayName("Project_Name")]
        [Required(ErrorMessage = "This Field is Required!")]
        public string Fk_Project_Name { get; set; }

        [DisplayName("App_Name")]
        [Required(ErrorMessage = "This Field is Required!")]
        public string Name { get; set; }


        [DisplayName("Css_File_Name")]
        [Required(ErrorMessage = "This Field is Required!")]
        public string CssFileName { get; set; }

        /// <summary>
        /// Unlike CssFileName, CssFilePath has no Required rule and may stay null.
        /// </summary>
        [DisplayName("Css_File_Path")]       
        public string CssFilePath { get; set; }

        [DisplayName("App_Path")]
        [Required(ErrorMessage = "This Field is Required!")]
        public string AppPath { get; set; }

        [DisplayName("App_Icon")]
        [Required(ErrorMessage = "This Field is Required!")]
        public string AppIcon { get; set; }
        /// <summary>
        /// Required makes a null DisplayOrder invalid, and the regular expression is checked
        /// against the number's text form, so 0 or 12 pass while -3 becomes -3 as text and fails;
        /// input that is not a number already fails when binding to int?.
        /// </summary>
        [DisplayName("Display_Order")]
        [Required(ErrorMessage = "Please enter a number")]
        [RegularExpression("^[0-9]+$", ErrorMessage = "Only numbers are allowed")]
        public int? DisplayOrder { get; set; }
        [DisplayName("Color_Theme")]
        [Required(ErrorMessage = "This Field is Required!")]
        public string ColorTheme { get; set; }

        [DisplayName("Color_hsla")]
        [Required(ErrorMessage = "This Field is Required!")]
        public string ColorRGB { get; set; }

        [DisplayName("Color_Theme_Light")]
        [Required(ErrorMessage = "This Field is Required!")]
        public string ColorThemeLight { get; set; }

        [DisplayName("Color_Theme_Hover_Text")]
        [Required(ErrorMessage = "This Field is Required!")]
        public string ColorThemeHoverText { get; set; }


        [DisplayName("App_Cookie_Name")]
        public string CookieName { get; set; }


        [StringLength(450, ErrorMessage = "You can enter only 450 characters long!")]
        public string Remarks { get; set; }

        [DisplayName("Global_Status")]
        public bool? GlobalStatus { get; set; }
        [DisplayName("Select_Status")]
        public bool? SelectStatus { get; set; }
        [DisplayName("Verified_Status")]
        public bool? VerifiedStatus { get; set; }
        [DisplayName("Verified_On")]
        public DateTime? VerifiedOn { get; set; }
        [DisplayName("Verified_By")]
        public string VerifiedBy { get; set; }
        [DisplayName("Active_Status")]
        public bool? ActiveStatus { get; set; }
        [DisplayName("Activated_On")]
        public DateTime? ActivatedOn { get; set; }
        [DisplayName("Activated_By")]
        public string ActivatedBy { get; set; }
        [DisplayName("Created_On")]
        public DateTime? CreatedOn { get; set; }
        [DisplayName("Created_By")]
        public string CreatedBy { get; set; }
        [DisplayName("Modified_On")]
        public DateTime? ModifiedOn { get; set; }
        [DisplayName("Modified_By")]
        public string? ModifiedBy { get; set; }
        [DisplayName("Modification_Frequency")]
        public int? ModificationFrequency { get; set; }
        [DisplayName("Business")]
        public string? CompId { get; set; }

        public string CompGroupId { get; set; }
        [Timestamp]
        public byte[] RowVersion { get; set; }
        /// <summary>
        /// NotMapped keeps DeveloperCompany, LogoUrl and AppsList out of the database mapping, so
        /// their values last only as long as the object.
        /// </summary>
        [NotMapped]
        public bool DeveloperCompany { get; set; }

        [NotMapped]
        public string LogoUrl { get; set; }


        /// <summary>
        /// Starts as an empty list, so a new instance can be iterated or added to without a null
        /// check; the public setter can still replace it with null.
        /// </summary>
        [NotMapped]
        public List<CsProjectApp> AppsList { get; set; } = new List<CsProjectApp>();

    }
}
