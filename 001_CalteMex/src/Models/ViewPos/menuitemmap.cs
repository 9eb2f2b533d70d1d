/*
 * Plain data class for one menu item placement. It holds a required item name, the menu, category
 * and sub-category names the item sits under, a display count and remarks, plus the shared status,
 * audit, deletion and row-version fields. The three placement fields carry FormDropdown attributes
 * that form a chain. The category list is given Fk_Menu_Name and the sub-category list
 * Fk_MenuCategory_Name as extra arguments after CompId. Six NotMapped properties live only on the
 * object and are never stored: a search text, an item code and four before- and after-tax prices.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using PelmeNia.ModelValidation;

namespace CalteMex.Models.ViewPos;

[ApiName("APIPos")]
[TableDisplayName("Menu Items")]
public class menuitemmap
{
    [ListFieldHidden]
    [FormHidden]
    [Key]
    [StringLength(450)]
    public string? Id { get; set; }

    [ListFieldIgnore]
    [FormIgnore]
    [StringLength(450)]

    public string? Label { get; set; }
    /// <summary>
    /// Required with a custom message rejects null, empty and whitespace-only item names.
    /// </summary>
    [DisplayName("Item")]
    [Required(ErrorMessage = "This Field is Required!")]
    public string? Fk_Item_Name { get; set; }
    /// <summary>
    /// NotMapped, like ItemCode below, so neither value reaches the table; code that needs them has
    /// to set them after loading.
    /// </summary>
    [ListFieldIgnore]
    [NotMapped]
    public string? SearchItem { get; set; }
    
    [ListFieldIgnore]    
    [NotMapped]
    public string? ItemCode { get; set; }
    
    [DisplayName("Menu")]
    [FormDropdown("APIPos", "Menu/DropDown/", "CompId")]
    [StringLength(450)]
    public string? Fk_Menu_Name { get; set; }
    /// <summary>
    /// Besides CompId, this dropdown names Fk_Menu_Name, the menu property above. Both are string
    /// literals, so renaming either property means editing this attribute by hand.
    /// </summary>
    [DisplayName("Menu_Categorty")]
    [FormDropdown("APIPos", "MenuCategory/DropDownMenu/", "CompId","Fk_Menu_Name")]
    [StringLength(450)]
    public string? Fk_MenuCategory_Name { get; set; }
    /// <summary>
    /// Third link in the chain, naming Fk_MenuCategory_Name. Like the two fields above, it is
    /// capped at 450 characters by StringLength.
    /// </summary>
    [DisplayName("Menu_Sub_Categorty")]
    [FormDropdown("APIPos", "MenuSubCategory/DropDownMenuCtg/", "CompId", "Fk_MenuCategory_Name")]
    [StringLength(450)]
    public string? Fk_MenuSubCategory_Name { get; set; }
    /// <summary>
    /// The four prices cover retail and selling, each before and after tax. They are independent
    /// nullable decimals with no range or consistency check between them, and NotMapped keeps all
    /// four out of storage.
    /// </summary>
    [ListFieldIgnore]
    [NotMapped]
    [DisplayName("Retail_Price_Before_Tax")]
    public decimal? RPBeforeTax { get; set; }
    [ListFieldIgnore]
    [NotMapped]
    [DisplayName("Retail_Price_After_Tax")]
    public decimal? RPAfterTax { get; set; }
    [ListFieldIgnore]
    [NotMapped]
    [DisplayName("Selling_Price_Before_Tax")]
    public decimal? SPBeforeTax { get; set; }
    [ListFieldIgnore]
    [NotMapped]
    [DisplayName("Selling_Price_After_Tax")]
    public decimal? SPAfterTax { get; set; }
    /// <summary>
    /// Nullable with no range attribute, so null, zero and negative counts pass validation.
    /// </summary>
    [DisplayName("Display_Count")]
    public int? DisplayCount { get; set; }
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
    /// <summary>
    /// Nullable flag, so null is a third state distinct from false, and filters on it must say how
    /// null is treated.
    /// </summary>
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
    public string CreatedBy { get; set; }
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
 
    [FormHidden]
    [ListFieldIgnore]
    public string? CompGroupId { get; set; }
    /// <summary>
    /// Database-generated concurrency token. An update carrying a stale value matches no row, and
    /// Entity Framework throws instead of overwriting.
    /// </summary>
    [Timestamp]
    [ConcurrencyCheck]
    [FormIgnore]
    [ListFieldIgnore]
    public byte[]? RowVersion { get; set; }
}
