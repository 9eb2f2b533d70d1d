/*
 * Renders an item-editing form with text inputs, checkboxes and dropdowns bound to an item model,
 * and passes the model to the parent through OnSave after a valid submit. When parameters are set,
 * the component builds a fresh EditContext only if a different model instance arrives. It then
 * clears and refills a per-property cache of dropdown options from FormDropdownService. Cascading
 * lists are loaded only when their parent field has a value (item category to sub-category, menu
 * to menu category to menu sub-category). The change handlers reset and reload those child lists
 * whenever a parent selection changes.
 */
using CalteMex.Components.Base;
using CalteMex.Models.ViewPos;
using CalteMex.Services;
using PelmeNia.ModelValidation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.Json;

namespace CalteMex.Components.PosSetupPages.Item;

public class CreateOrEditItem4 : BasePage
{
    /// <summary>
    /// Label class strings shared by the helper renderers; they differ only in font-size token,
    /// select and textarea labels using the first and text-input labels the second.
    /// </summary>
    private const string SelectLabelClass = "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe10 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt";
    private const string TextLabelClass = "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt";

    /// <summary>
    /// Receives the bound model after a valid submit; the component does no persistence itself.
    /// </summary>
    [Parameter] public EventCallback<item> OnSave { get; set; }
    /// <summary>
    /// Gate checked in Submit; while false, a valid submit does nothing.
    /// </summary>
    [Parameter] public bool IsJsReady { get; set; }
    
    [Inject] private FormDropdownService DropdownService { get; set; }

    [Parameter]
    public item ItemModel { get; set; } = new item();
    
    /// <summary>
    /// Options keyed by the model property name they feed; Id becomes the option value and Name the
    /// visible text. A property with no entry renders only its placeholder option.
    /// </summary>
    private Dictionary<string, List<(string Id, string Name)>> _dropdownCache = new();
    private bool _dropdownsLoaded;

    private EditContext _editContext;
    private ValidationMessageStore _messageStore;
    /// <summary>
    /// Last model instance seen, compared by reference so the EditContext is rebuilt only when the
    /// parent passes a different object.
    /// </summary>
    private item? _lastModel;

    /// <summary>
    /// Builds the EditForm manually around the component's own EditContext, so validation state
    /// lives in _editContext and the markup helpers can read messages from it.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditForm>(0);
        builder.AddComponentParameter(1, "EditContext", _editContext);
        builder.AddComponentParameter(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, Submit));
        // The EditContext argument supplied by EditForm is ignored; the fragment simply renders
        // RenderFormContent against the component's own fields.
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment<EditContext>)(context => RenderFormContent));
        builder.CloseComponent();
    }

    private void RenderFormContent(RenderTreeBuilder builder)
    {
        // Attaches data-annotation validation to the cascaded EditContext, which fills the
        // messages that ValidationMarkup later reads.
        builder.OpenComponent<DataAnnotationsValidator>(0);
        builder.CloseComponent();

        // Hidden inputs carry identity and concurrency values through the form unchanged; each
        // still gets a binder so any value written by script flows back into the model.
        RenderHiddenInput(builder, 1, "ItemIdTab4", ItemModel.Id, value => ItemModel.Id = value);
        RenderHiddenInput(builder, 2, null, ItemModel.RowVersionBase64, value => ItemModel.RowVersionBase64 = value);
        RenderHiddenInput(builder, 3, "ItemIdTab4", ItemModel.ItemLabel, value => ItemModel.ItemLabel = value);
        RenderHiddenInput(builder, 4, null, ItemModel.CompId, value => ItemModel.CompId = value);
        RenderHiddenInput(builder, 5, null, ItemModel.CompGroupId, value => ItemModel.CompGroupId = value);

        // Each helper call below gets one outer sequence number and opens its own region, so the
        // helpers' internal sequence numbers restart at zero without colliding.
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "DyFx FxWp");

        RenderCheckbox(builder, 8, "FxWhFl100 Pg5 MnBm12", "SelfManufactured",
            ItemModel.SelfManufactured, value => ItemModel.SelfManufactured = value);

        RenderTextInput(builder, 9, "FxWhHf50 Pg5", "HSN", "HSN",
            ItemModel.HSN, value => ItemModel.HSN = value);

        RenderDropdown(builder, 10, "FxWhHf50 Pg5", "TxBxCnAe Br0 ReFs", "Fk_ItemBrand_Name", "Select Brand",
            "ItemBrandName", "AddNewBrandBtn", "Add New Brand",
            ItemModel.Fk_ItemBrand_Name, value => ItemModel.Fk_ItemBrand_Name = value, null);

        RenderDropdown(builder, 11, "FxWhHf50 Pg5", "TxBxCnAe Br0 ReFs", "Fk_ItemPack_Name", "Select Packing",
            "ItemPackName", "AddNewPackBtn", "Add New Packing Type",
            ItemModel.Fk_ItemPack_Name, value => ItemModel.Fk_ItemPack_Name = value, null);

        RenderDropdown(builder, 12, "FxWhHf50 Pg5", "TxBxCnAe Br0 ReFs select2", "Fk_ItemType_Name", "Select Type",
            "ItemTypeName", "AddNewTypeBtn", "Add New Type",
            ItemModel.Fk_ItemType_Name, value => ItemModel.Fk_ItemType_Name = value, null);

        RenderDropdown(builder, 13, "FxWhHf50 Pg5", "TxBxCnAe Br0 ReFs", "Fk_ItemUnit_Name", "Select Unit",
            "ItemUnitName", "AddNewUnitBtn", "Add New Unit",
            ItemModel.Fk_ItemUnit_Name, value => ItemModel.Fk_ItemUnit_Name = value, null);

        RenderTextInput(builder, 14, "FxWhHf25 Pg5", null, "UnitQty",
            ItemModel.UnitQty, value => ItemModel.UnitQty = value);

        RenderTextInput(builder, 15, "FxWhHf25 Pg5", null, "UnitWeight",
            ItemModel.UnitWeight, value => ItemModel.UnitWeight = value);

        // Category, menu and menu category pass no setter but a change handler, because choosing
        // them must also reset and reload dependent lists.
        RenderDropdown(builder, 16, "FxWhHf50 Pg5", "TxBxCnAe Br0 ReFs", "Fk_ItemCategory_Name", "Select Category",
            "ItemCategoryName", "AddNewImCyBtn", "Add New Item Category",
            ItemModel.Fk_ItemCategory_Name, null, OnCategoryChanged);

        RenderDropdown(builder, 17, "FxWhHf50 Pg5", "TxBxCnAe Br0 ReFs", "Fk_ItemCategorySub_Name", "Select Sub-Category",
            "ItemSubCategoryName", "AddNewImSbCyBtn", "Add New Item Sub Category",
            ItemModel.Fk_ItemCategorySub_Name, value => ItemModel.Fk_ItemCategorySub_Name = value, null);

        // Composition (read-only)
        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "FxWhFl100 Pg5");
        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "PnRe Wh100p");
        // Composition is shown read-only; its value still round-trips through a binder like the
        // other fields.
        builder.OpenElement(22, "textarea");
        builder.AddAttribute(23, "type", "text");
        builder.AddAttribute(24, "class", "TxBxCnAe FtSe14 CrBrTe");
        builder.AddAttribute(25, "placeholder", GetDisplayName(typeof(item), "Composition"));
        builder.AddAttribute(26, "autocomplete", "off");
        builder.AddAttribute(27, "id", "Composition");
        builder.AddAttribute(28, "readonly");
        builder.AddAttribute(29, "value", BindConverter.FormatValue(ItemModel.Composition));
        builder.AddAttribute(30, "onchange", EventCallback.Factory.CreateBinder(this, value => ItemModel.Composition = value, ItemModel.Composition));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.OpenElement(31, "label");
        builder.AddAttribute(32, "class", SelectLabelClass);
        builder.AddContent(33, GetDisplayName(typeof(item), "Composition"));
        builder.CloseElement();
        builder.CloseElement();
        // Validation text is injected as raw markup, built from the current messages on each
        // render.
        builder.AddMarkupContent(34, ValidationMarkup("Composition"));
        builder.CloseElement();

        RenderCheckbox(builder, 35, "FxWhHf50 Pg5 MnBm12", "StatusRetailActive",
            ItemModel.StatusRetailActive, value => ItemModel.StatusRetailActive = value);

        RenderCheckbox(builder, 36, "FxWhHf50 Pg5 MnBm12", "StatusDistributeActive",
            ItemModel.StatusDistributeActive, value => ItemModel.StatusDistributeActive = value);

        RenderCheckbox(builder, 37, "FxWhHf50 Pg5 MnBm12", "GlobalShow",
            ItemModel.GlobalShow, value => ItemModel.GlobalShow = value);

        RenderCheckbox(builder, 38, "FxWhHf50 Pg5 MnBm12", "StatusOnlineActive",
            ItemModel.StatusOnlineActive, value => ItemModel.StatusOnlineActive = value);

        RenderCheckbox(builder, 39, "FxWhFl100 Pg5 MnBm12", "IsAddBillItemToGiveReceive",
            ItemModel.IsAddBillItemToGiveReceive, value => ItemModel.IsAddBillItemToGiveReceive = value);

        RenderCheckbox(builder, 40, "FxWhFl100 Pg5 MnBm12", "IsAddBillItemGiveWeightActive",
            ItemModel.IsAddBillItemGiveWeightActive, value => ItemModel.IsAddBillItemGiveWeightActive = value);

        RenderCheckbox(builder, 41, "FxWhFl100 Pg5 MnBm12", "IsAddBillItemReceiveWeightActive",
            ItemModel.IsAddBillItemReceiveWeightActive, value => ItemModel.IsAddBillItemReceiveWeightActive = value);

        // Menu drives two dependent levels: OnMenuChanged clears both menu category and menu
        // sub-category.
        RenderDropdown(builder, 42, "FxWhFl100 Pg5", "TxBxCnAe Br0 ReFs", "Fk_Menu_Name", "Select Menu",
            "MenuName", "AddNewMenuBtn", "Add New Menu",
            ItemModel.Fk_Menu_Name, null, OnMenuChanged);

        RenderDropdown(builder, 43, "FxWhHf50 Pg5", "TxBxCnAe Br0 ReFs", "Fk_MenuCategory_Name", "Select Menu Category",
            "MenuCategoryName", "AddNewMuCyBtn", "Add New Menu Category",
            ItemModel.Fk_MenuCategory_Name, null, OnMenuCategoryChanged);

        RenderDropdown(builder, 44, "FxWhHf50 Pg5", "TxBxCnAe Br0 ReFs", "Fk_MenuSubCategory_Name", "Select Menu Sub-Category",
            "MenuSubCategoryName", "AddNewMuSbCyBtn", "Add New Menu Sub-Category",
            ItemModel.Fk_MenuSubCategory_Name, value => ItemModel.Fk_MenuSubCategory_Name = value, null);

        builder.CloseElement();

        // Save / Cancel buttons
        builder.OpenElement(45, "div");
        builder.AddAttribute(46, "class", "DyFx Wh100p Gp5 MnTp20");
        // The submit button triggers EditForm validation; only a valid form reaches Submit.
        builder.AddMarkupContent(47, "<div><button type=\"submit\" class=\"Bn Pg5 Br2 CrBrGn CrBdGn80Lt CrGn30Lt HrTmSeo94\"><i class=\"CT-AddFile\"></i>&nbsp;Save</button></div>");
        builder.OpenElement(48, "div");
        builder.AddAttribute(49, "class", "FxGw1 DyFx FxJyCtFxEd");
        builder.OpenElement(50, "button");
        // Cancel is a plain button, so it leaves the page without validating or saving; the route
        // uses comp.Id and LayoutState.ActiveModule from the base page.
        builder.AddAttribute(51, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
            () => Nav.NavigateTo($"/indexitem/item/{comp.Id}?module={LayoutState.ActiveModule}")));
        builder.AddAttribute(52, "type", "button");
        builder.AddAttribute(53, "class", "Bn Pg5 Br2 CrBrRd CrBdRd80Lt CrRd30Lt HrTmSeo94");
        builder.AddMarkupContent(54, "<i class=\"CT-CancelCircleLine\"></i>&nbsp;Cancel");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Renders one hidden input inside its own region; the binder writes the posted string straight
    /// back through the setter.
    /// </summary>
    private void RenderHiddenInput(RenderTreeBuilder builder, int sequence, string? id, string? value, Action<string?> setter)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "input");
        builder.AddAttribute(1, "type", "hidden");
        builder.AddAttribute(2, "id", id);
        builder.AddAttribute(3, "value", BindConverter.FormatValue(value));
        builder.AddAttribute(4, "onchange", EventCallback.Factory.CreateBinder(this, setter, value));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders a nullable-bool checkbox with a label from the property's display name;
    /// SetUpdatesAttributeName tells the renderer that the checked attribute is changed by the
    /// browser.
    /// </summary>
    private void RenderCheckbox(RenderTreeBuilder builder, int sequence, string wrapperClass, string propertyName, bool? value, Action<bool?> setter)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", wrapperClass);
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "DyFx Br1 BrRs4 PgTpBm7 PgLt12 CrBrTe");
        builder.OpenElement(4, "input");
        builder.AddAttribute(5, "type", "checkbox");
        // The formatted bool? is cast to object so the checked attribute receives the converted
        // value rather than going through the string overload.
        builder.AddAttribute(6, "checked", (object?)BindConverter.FormatValue(value));
        builder.AddAttribute(7, "onchange", EventCallback.Factory.CreateBinder(this, setter, value));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.OpenElement(8, "label");
        builder.AddAttribute(9, "class", "FxGw1 FtWt400");
        builder.AddContent(10, GetDisplayName(typeof(item), propertyName));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Generic text input: CreateBinder parses the typed text back into T on change, so numeric
    /// fields like UnitQty use the same helper as strings.
    /// </summary>
    private void RenderTextInput<T>(RenderTreeBuilder builder, int sequence, string wrapperClass, string? id, string propertyName, T value, Action<T> setter)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", wrapperClass);
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "PnRe Wh100p");
        builder.OpenElement(4, "input");
        builder.AddAttribute(5, "type", "text");
        builder.AddAttribute(6, "id", id);
        builder.AddAttribute(7, "class", "TxBxCnAe FtSe14 CrBrTe");
        builder.AddAttribute(8, "placeholder", GetDisplayName(typeof(item), propertyName));
        builder.AddAttribute(9, "autocomplete", "off");
        // Attached as a raw string, so it runs as browser-side script on every keystroke rather
        // than as a component event.
        builder.AddAttribute(10, "oninput", "ShowInputCharCount(this)");
        builder.AddAttribute(11, "value", BindConverter.FormatValue(value));
        builder.AddAttribute(12, "onchange", EventCallback.Factory.CreateBinder(this, setter, value));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.OpenElement(13, "label");
        builder.AddAttribute(14, "class", TextLabelClass);
        builder.AddContent(15, GetDisplayName(typeof(item), propertyName));
        // Counter span identified by data-for with the property name; it starts at 0 and is
        // updated only by the oninput script.
        builder.AddMarkupContent(16, $"<span class=\"charcount CrWe\" data-for=\"{propertyName}\">0</span>");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(17, ValidationMarkup(propertyName));
        builder.CloseElement();
        builder.CloseRegion();
    }

    // A dropdown is either bound directly (setter) or drives dependent lists (onChange).
    private void RenderDropdown(RenderTreeBuilder builder, int sequence, string wrapperClass, string selectClass,
        string propertyName, string placeholder, string otherFieldsKey, string addButtonId, string addButtonTitle,
        string? value, Action<string?>? setter, Func<ChangeEventArgs, Task>? onChange)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", wrapperClass);
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "DyFx PnRe Wh100p Br1 BrRs5 TtBxPtDv CrBrTe");
        builder.OpenElement(4, "select");
        builder.AddAttribute(5, "class", selectClass);
        builder.AddAttribute(6, "style", "height: 35px;");
        // In handler mode the value is set as a plain attribute and the handler assigns the model
        // itself; the two branches use distinct sequence numbers so the renderer treats them as
        // different attributes.
        if (onChange != null)
        {
            builder.AddAttribute(7, "value", value);
            builder.AddAttribute(8, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, onChange));
        }
        else
        {
            builder.AddAttribute(9, "value", BindConverter.FormatValue(value));
            builder.AddAttribute(10, "onchange", EventCallback.Factory.CreateBinder(this, setter!, value));
            builder.SetUpdatesAttributeName("value");
        }

        // The placeholder option has an empty value, which the change handlers treat as "nothing
        // selected" through string.IsNullOrEmpty.
        builder.OpenElement(11, "option");
        builder.AddAttribute(12, "value");
        builder.AddContent(13, placeholder);
        builder.CloseElement();

        if (_dropdownCache.TryGetValue(propertyName, out var options))
        {
            foreach (var option in options)
            {
                // Sequence numbers are reused on every loop pass, which the renderer allows for
                // repeated siblings.
                builder.OpenElement(14, "option");
                builder.AddAttribute(15, "value", option.Id);
                builder.AddContent(16, option.Name);
                builder.CloseElement();
            }
        }
        builder.CloseElement();

        // Add-new icon calls the page script OtherFieldsData with the key. Doubled braces are
        // interpolation escapes, so the ot attribute receives a JSON object whose Fixed member is
        // an empty object.
        builder.AddMarkupContent(17,
            $"<div class=\"PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr\" onclick=\"OtherFieldsData('{otherFieldsKey}');\">" +
            $"<i class=\"CT-PlusLine ToolTipButton PnRe\" id=\"{addButtonId}\" " +
            $"ot='{{\"Tt\":\"{addButtonTitle}\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{{}}}}'></i></div>");

        builder.OpenElement(18, "label");
        builder.AddAttribute(19, "class", SelectLabelClass);
        builder.AddContent(20, GetDisplayName(typeof(item), propertyName));
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(21, ValidationMarkup(propertyName));
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Reads messages for one field of the current model, HTML-encodes each because the result is
    /// inserted as markup, and joins them with line breaks. For example, "Required" and "Too long"
    /// become Required&lt;br /&gt;Too long; no messages give an empty span.
    /// </summary>
    private string ValidationMarkup(string propertyName) =>
        $"<div class=\"MnLt5 PgBm10 CrRd60Lt FtWt500\"><span>{string.Join("<br />", _editContext.GetValidationMessages(new FieldIdentifier(ItemModel, propertyName)).Select(m => WebUtility.HtmlEncode(m)))}</span></div>";

    /// <summary>
    /// Runs on every parameter set and reloads all options from scratch, awaiting each service call
    /// in turn before re-rendering.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        // Reference comparison means re-rendering with the same instance keeps existing validation
        // messages, while a new instance starts with clean state.
        if (!ReferenceEquals(_lastModel, ItemModel))
        {
            _lastModel = ItemModel;
            _editContext = new EditContext(ItemModel);
            _messageStore = new ValidationMessageStore(_editContext);
        }

        if (ItemModel == null)
            return;

        // GUARD: ensure model is fully hydrated and has a CompId
        var idProp = ItemModel.GetType().GetProperty("CompId");
        // Reads CompId by reflection; when it is null, the method returns before any dropdown is
        // loaded, so every list shows only its placeholder.
        if (idProp?.GetValue(ItemModel) == null)
            return;
        
        
        // ----------------------------------------------------
        // 1. Clear cache ONLY (do not touch selected values)
        // ----------------------------------------------------
       _dropdownCache.Clear();

        // -----------------------------
        // 2. Hardcoded dependents
        // -----------------------------
       var dependentProps = new HashSet<string>
{
    "Fk_ItemCategorySub_Name",
    "Fk_MenuCategory_Name",
    "Fk_MenuSubCategory_Name"
};

       // -----------------------------
// 2. Load NON-dependent dropdowns
// -----------------------------
foreach (var prop in ItemModel.GetType().GetProperties())
{
    // Only properties marked with FormDropdownAttribute get a list; the others are plain inputs.
    if (prop.GetCustomAttribute<FormDropdownAttribute>() is null)
        continue;

    // Dependent lists are skipped here and loaded below only when their parent has a value, so a
    // child list is never fetched without a parent selection.
    if (dependentProps.Contains(prop.Name))
        continue; // SKIP dependents on initial load

    // The whole model is passed with the property, so the service sees the current selections when
    // building the list.
    _dropdownCache[prop.Name] =
        await DropdownService.GetDropdownAsync(ItemModel, prop);
}

// -----------------------------
// 3. Load DEPENDENT dropdowns
//    in correct dependency order
// -----------------------------

// Item Category → Sub Category
if (!string.IsNullOrEmpty(ItemModel.Fk_ItemCategory_Name))
{
    // Loaded only when an item category is already selected, which is the case when an existing
    // item is edited.
    var prop = typeof(item).GetProperty("Fk_ItemCategorySub_Name");
    _dropdownCache["Fk_ItemCategorySub_Name"] =
        await DropdownService.GetDropdownAsync(ItemModel, prop);
}

// Menu → Menu Category
if (!string.IsNullOrEmpty(ItemModel.Fk_Menu_Name))
{
    // Menu categories load only when a menu is selected; sub-categories then depend on the model's
    // stored menu category, not on this cache entry.
    var prop = typeof(item).GetProperty("Fk_MenuCategory_Name");
    _dropdownCache["Fk_MenuCategory_Name"] =
        await DropdownService.GetDropdownAsync(ItemModel, prop);
}

// Menu Category → Menu Sub Category
if (!string.IsNullOrEmpty(ItemModel.Fk_MenuCategory_Name))
{
    // For example, with a menu set but no menu category, the menu category list loads while the
    // sub-category list keeps only its placeholder.
    var prop = typeof(item).GetProperty("Fk_MenuSubCategory_Name");
    _dropdownCache["Fk_MenuSubCategory_Name"] =
        await DropdownService.GetDropdownAsync(ItemModel, prop);
}

// Re-renders once all awaited loads have finished, so the rebuilt options appear.
StateHasChanged();
    }

    /// <summary>
    /// The order below is required: the parent is assigned first and the child is cleared before
    /// the reload, so the service call sees the new parent and no stale sub-category stays
    /// selected.
    /// </summary>
    private async Task OnCategoryChanged(ChangeEventArgs e)
    {
       // 1. Set selected value
ItemModel.Fk_ItemCategory_Name = e.Value?.ToString();

// 2. Reset dependent field value
ItemModel.Fk_ItemCategorySub_Name = null;

// 3. Clear dependent cache
_dropdownCache.Remove("Fk_ItemCategorySub_Name");

// 4. Load dependent dropdown
if (!string.IsNullOrEmpty(ItemModel.Fk_ItemCategory_Name))
{
    var prop = typeof(item)
        .GetProperty("Fk_ItemCategorySub_Name");

    // Skipped when the placeholder was chosen, because its empty value fails the IsNullOrEmpty
    // check; the sub-category list then shows only its placeholder.
    _dropdownCache["Fk_ItemCategorySub_Name"] =
        await DropdownService.GetDropdownAsync(ItemModel, prop);
}
        // Re-renders so the removed or reloaded options take effect.
        StateHasChanged();
}
  
  /// <summary>
  /// Changing the menu invalidates both lower levels: it clears both values and both cache entries,
  /// then reloads only menu categories.
  /// </summary>
  private async Task OnMenuChanged(ChangeEventArgs e)
{
    ItemModel.Fk_Menu_Name = e.Value?.ToString();

    // Clearing the sub-category too keeps it from pointing at a menu category that is no longer
    // selected.
    ItemModel.Fk_MenuCategory_Name = null;
    ItemModel.Fk_MenuSubCategory_Name = null;

    _dropdownCache.Remove("Fk_MenuCategory_Name");
    _dropdownCache.Remove("Fk_MenuSubCategory_Name");

    // The sub-category list is not reloaded here because menu category was just set to null; it
    // fills once a menu category is chosen.
    if (!string.IsNullOrEmpty(ItemModel.Fk_Menu_Name))
    {
        var prop = typeof(item).GetProperty("Fk_MenuCategory_Name");

        _dropdownCache["Fk_MenuCategory_Name"] =
            await DropdownService.GetDropdownAsync(ItemModel, prop);
    }

    StateHasChanged();
}

   /// <summary>
   /// Same pattern one level lower: it sets the menu category, clears the sub-category value and
   /// cache entry, and reloads sub-categories for a non-empty choice.
   /// </summary>
   private async Task OnMenuCategoryChanged(ChangeEventArgs e)
{
    ItemModel.Fk_MenuCategory_Name = e.Value?.ToString();

    ItemModel.Fk_MenuSubCategory_Name = null;

    _dropdownCache.Remove("Fk_MenuSubCategory_Name");

    if (!string.IsNullOrEmpty(ItemModel.Fk_MenuCategory_Name))
    {
        var prop = typeof(item).GetProperty("Fk_MenuSubCategory_Name");

        _dropdownCache["Fk_MenuSubCategory_Name"] =
            await DropdownService.GetDropdownAsync(ItemModel, prop);
    }

    StateHasChanged();
}

    /// <summary>
    /// Reached only through OnValidSubmit, after data-annotation validation has passed.
    /// </summary>
    private async Task Submit()
    {
        if (!IsJsReady) return;

        // Hands the same model instance to the parent, which owns saving it.
        await OnSave.InvokeAsync(ItemModel);
    }
}
