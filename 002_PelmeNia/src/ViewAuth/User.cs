/*
 * Data models for user accounts and role assignment. User carries columns named as in ASP.NET Core
 * Identity's user table plus profile, location, status and audit fields. It has validation for
 * email, password, confirmation and phone, and its NotMapped properties are left out of the EF
 * model. UserImage describes an image record. UserRole, UserRoleCheckbox and RoleGroupWithRoles
 * shape role lists with a selection flag, grouped and nested per role group.
 */
using PelmeNia.ModelValidation;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PelmeNia.ViewAuth
{
    [ApiName("APIAuthor")]
    [TableDisplayName("Account")]
    public class User
    {
        /// <summary>
        /// StringLength only caps the length at 100; its message appears when the name is longer,
        /// not when it is empty.
        /// </summary>
        [StringLength(100, ErrorMessage = "Full FullName Required")]
        [DisplayName("Full_Name")]
        public string FullName { get; set; }

        public string? Gender { get; set; }

        [DisplayName("Date_Of_Birth")]
        public DateTime? Age { get; set; }

        [StringLength(50)]
        public string? UserType { get; set; }

        /// <summary>
        /// {0} is the display name and {1} the limit, so the message reads "The Country value
        /// cannot exceed 450 characters."
        /// </summary>
        [StringLength(450, ErrorMessage = "The {0} value cannot exceed {1} characters. "), DisplayName("Country")]
        public string Fk_Ln_Country_Country { get; set; }
        /// <summary>
        /// NotMapped keeps this out of the database model; CityName below has no such attribute, so
        /// EF maps it.
        /// </summary>
        [NotMapped]
        public string? CountryName { get; set; }

        [StringLength(450, ErrorMessage = "The {0} value cannot exceed {1} characters. "), DisplayName("City")]
        public string? Fk_Ln_City_City { get; set; }
        public string? CityName { get; set; }

        [StringLength(450, ErrorMessage = "The {0} value cannot exceed {1} characters. "), DisplayName("State")]
        public string? Fk_Ln_State_State { get; set; }

        [NotMapped]
        public string? StateName { get; set; }

        public string? Address { get; set; }
        public string? County { get; set; }
        public string? Community { get; set; }

        [DisplayName("Country_Wise_Search")]
        public bool? CountryWiseSearch { get; set; }

        [DisplayName("Pin_No")]
        public string? PinNo { get; set; }

        public string Id { get; set; }
        public string? UserName { get; set; }
        public string? NormalizedUserName { get; set; }

        /// <summary>
        /// Required and EmailAddress do the checking; the StringLength message appears only for
        /// more than 100 characters.
        /// </summary>
        [Required]
        [EmailAddress]
        [StringLength(100, ErrorMessage = "Email Required")]
        [DisplayName("Email")]
        public string? Email { get; set; }

        public string? NormalizedEmail { get; set; }
        public bool EmailConfirmed { get; set; }

        /// <summary>
        /// Needs 6 to 100 characters; {2} is the minimum, giving "The Password must be at least 6
        /// characters long." The lookaheads demand at least one lowercase letter, one capital and
        /// one digit anywhere, so Abc123 passes and abc123 fails.
        /// </summary>
        [StringLength(100, MinimumLength = 6, ErrorMessage = "The {0} must be at least {2} characters long.")]
        [RegularExpression("^((?=.*[a-z])(?=.*[A-Z])(?=.*\\d)).+$", ErrorMessage = "Must be 6 letter with capital letter, special character,number")]
        [DataType(DataType.Password)]
        [DisplayName("Password")]
        public string? PasswordHash { get; set; }

        /// <summary>
        /// Compare fails unless this equals PasswordHash exactly.
        /// </summary>
        [DataType(DataType.Password), DisplayName("Confirm_Password")]
        [Compare("PasswordHash", ErrorMessage = "Password Don't match.")]
        public string? ConfirmPassword { get; set; }

        public string? SecurityStamp { get; set; }
        public string? ConcurrencyStamp { get; set; }

        /// <summary>
        /// Caps the length at 10 only; there is no minimum or digit check, so 12345 or letters
        /// pass.
        /// </summary>
        [StringLength(10, ErrorMessage = "Only 10 digit"), DisplayName("Mobile_Number")]
        public string? PhoneNumber { get; set; }
        public bool PhoneNumberConfirmed { get; set; }
        public bool TwoFactorEnabled { get; set; }
        public DateTimeOffset? LockoutEnd { get; set; }
        public bool LockoutEnabled { get; set; }
        public int AccessFailedCount { get; set; }
        public string? TimeZone { get; set; }
        public string? ImageUrl { get; set; }

        public string? Label { get; set; }

        [StringLength(450, ErrorMessage = "You can enter only 450 characters long!")]
        public string? Remarks { get; set; }

        [DisplayName("Global_Status")]
        public bool? GlobalStatus { get; set; }

        [DisplayName("Select_Status")]
        public bool? SelectStatus { get; set; }

        [DisplayName("Verified_Status")]
        public bool? VerifiedStatus { get; set; }

        [DisplayName("Verified_On")]
        public DateTime? VerifiedOn { get; set; }

        [DisplayName("Verified_By")]
        public string? VerifiedBy { get; set; }

        [DisplayName("Active_Status")]
        public bool? ActiveStatus { get; set; }

        [DisplayName("Activated_On")]
        public DateTime? ActivatedOn { get; set; }

        [DisplayName("Activated_By")]
        public string? ActivatedBy { get; set; }

        [DisplayName("Created_On")]
        public DateTime? CreatedOn { get; set; }

        [DisplayName("Created_By")]
        public string? CreatedBy { get; set; }

        [DisplayName("Modified_On")]
        public DateTime? ModifiedOn { get; set; }

        [DisplayName("Modified_By")]
        public string? ModifiedBy { get; set; }
        [DisplayName("Modification_Frequency")]
        public int? ModificationFrequency { get; set; }

        [DisplayName("Business")]
        public string? CompId { get; set; }
        public string? CompGroupId { get; set; }

        /// <summary>
        /// Timestamp alone makes EF Core treat this as a database-generated concurrency token.
        /// </summary>
        [Timestamp]
        public byte[]? RowVersion { get; set; }

        [NotMapped]
        public bool? IdentityImage { get; set; }

        [NotMapped]
        public string? RoleNames { get; set; }

        /// <summary>
        /// Starts as an empty list, so reading it needs no null check unless a caller assigns null.
        /// </summary>
        [NotMapped]
        public List<string>? CheckRoles { get;set; } = new List<string>();



    }
    /// <summary>
    /// Image record; ImageUrl is NotMapped while ImageName is stored.
    /// </summary>
    [ApiName("APIAuthor")]
    public class UserImage
    {
        public string? Id { get; set; }
        public string? Label { get; set; }


        public string? Fk_AspNetUsers_FullName { get; set; }

        public bool? IdentityImage { get; set; }
        public string? ImageName { get; set; }
        [NotMapped]
        public string? ImageUrl { get; set; }
        public string? Remarks { get; set; }

        public bool? GlobalStatus { get; set; }
        public bool? HideStatus { get; set; }
        public bool? SelectStatus { get; set; }

        public bool? VerifiedStatus { get; set; }
        public DateTime? VerifiedOn { get; set; }
        public string? VerifiedBy { get; set; }

        public bool? ActiveStatus { get; set; }
        public DateTime? ActivatedOn { get; set; }
        public string? ActivatedBy { get; set; }
        public DateTime? CreatedOn { get; set; }
        public string? CreatedBy { get; set; }

        public DateTime? ModifiedOn { get; set; }
        public string? ModifiedBy { get; set; }
        public int? ModificationFrequency { get; set; }
        public string? CompId { get; set; }
        public string? CompGroupId { get; set; }

        [Timestamp]
        public byte[]? RowVersion { get; set; }
    }


    /// <summary>
    /// Inherits every User property but declares its own Id, which hides User.Id. Reading Id
    /// through a User reference gets the base value, which is a separate property.
    /// </summary>
    public class UserRole : User
    {

        public string Id { get; set; } // Role ID
        public string Name { get; set; } // Role Name
        /// <summary>
        /// Nests further UserRole items; null unless assigned.
        /// </summary>
        public List<UserRole>? UserRoles { get; set; }
    }

    /// <summary>
    /// One role with its assignment flag, used as an item in RoleGroupWithRoles.Roles.
    /// </summary>
    public class UserRoleCheckbox
    {
        public string Id { get; set; } // Role ID
        public string Name { get; set; } // Role Name
        public bool IsSelected { get; set; } // Indicates if the role is assigned to the user
    }

    public class RoleGroupWithRoles
    {
        public string GroupName { get; set; } // Group Name
        /// <summary>
        /// Not initialized, so null until assigned.
        /// </summary>
        public List<UserRoleCheckbox> Roles { get; set; } // Collection of roles with selection state
        public string UserID { get; set; }

        public string CompID { get; set; }
        public string? FullName { get; set; }
        /// <summary>
        /// Optional nested groups of the same shape; null unless assigned.
        /// </summary>
        public List<RoleGroupWithRoles>? GroupWithRoles { get; set; }

    }

}
