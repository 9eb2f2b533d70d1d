/*
 * Renders one tab of an item create/edit form as a hand-built render tree over a glitem model, and
 * loads the option lists for its dropdowns. OnParametersSetAsync fills _dropdownCache, keyed by
 * property name, through FormDropdownService once the model has a CompId. AddSelect reads that
 * cache to emit options. The three change handlers keep the parent/child chains (item category →
 * sub-category, menu → menu category → menu sub-category) consistent by clearing child values and
 * reloading only the child list that the new parent allows. A valid submit is passed to the parent
 * through OnSave, but only when IsJsReady is true.
 */
using CalteMex.Models.ViewPos;
using PelmeNia.ModelValidation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using System.Reflection;
using System.ComponentModel.DataAnnotations;
using CalteMex.Components.Base;

namespace CalteMex.Components.GlobalPosSetup.GlobalItem
{
    /// <summary>
    /// Builds its markup with RenderTreeBuilder calls rather than Razor. Each helper takes a base
    /// sequence number and uses fixed offsets from it, so the spacing between call sites must stay
    /// wider than the largest offset a helper uses.
    /// </summary>
    public class CreateOrEditGlobalItem4 : BasePage
    {
        /// <summary>
        /// The form edits this instance in place: every binder and handler writes straight into it,
        /// and OnSave receives the same object.
        /// </summary>
        [Parameter] public glitem ItemModel { get; set; } = new glitem();
        [Parameter] public EventCallback<glitem> OnSave { get; set; }
        /// <summary>
        /// Gates Submit: a valid submit arriving while this is false is dropped without any
        /// feedback.
        /// </summary>
        [Parameter] public bool IsJsReady { get; set; }

        [Inject] private FormDropdownService DropdownService { get; set; } = default!;

        private bool _dropdownsLoaded = false;
        /// <summary>
        /// Rebuilt only when a different model instance arrives, so validation state survives
        /// re-renders of the same model.
        /// </summary>
        private EditContext? _editContext;
        private ValidationMessageStore? _messageStore;
        /// <summary>
        /// Reference of the model the current EditContext was built for; OnParametersSetAsync
        /// compares against it by identity, not by value.
        /// </summary>
        private glitem? _lastModel;
        /// <summary>
        /// Option lists per property name, as (Value, Text) pairs. A missing key makes AddSelect
        /// render only its placeholder option, which is how dependent dropdowns appear empty until
        /// their parent is chosen.
        /// </summary>
        private Dictionary<string, List<(string Value, string Text)>> _dropdownCache = new();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(0);
            builder.AddAttribute(1, "EditContext", _editContext);
            builder.AddAttribute(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, Submit));
            // The form content ignores the EditContext argument and always renders from ItemModel
            // and the shared cache.
            builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
            builder.CloseComponent();
        }

        private void BuildFormContent(RenderTreeBuilder b)
        {
            // Lets the EditForm check the model's data-annotation attributes, so OnValidSubmit
            // fires only when they pass.
            b.OpenComponent<DataAnnotationsValidator>(4);
            b.CloseComponent();

            // Hidden inputs place the model's Id, RowVersionBase64, ItemLabel, CompId and
            // CompGroupId in the DOM with change binders back to the model. Each call uses offsets
            // 0–4, hence the spacing of at least 5.
            AddHiddenInput(b, 6, "ItemIdTab4", ItemModel.Id, v => ItemModel.Id = v);
            AddHiddenInput(b, 12, null, ItemModel.RowVersionBase64, v => ItemModel.RowVersionBase64 = v);
            AddHiddenInput(b, 17, "ItemIdTab4", ItemModel.ItemLabel, v => ItemModel.ItemLabel = v);
            AddHiddenInput(b, 23, null, ItemModel.CompId, v => ItemModel.CompId = v);
            AddHiddenInput(b, 28, null, ItemModel.CompGroupId, v => ItemModel.CompGroupId = v);

            // Flex-wrapping container for all visible fields; width classes such as FxWhHf50 and
            // FxWhFl100 passed to the helpers decide how fields share a row.
            b.OpenElement(33, "div");
            b.AddAttribute(34, "class", "DyFx FxWp");

            // Checkbox helper uses offsets 0–11, so consecutive checkboxes are spaced 13 apart
            // (270, 283, 296, and so on).
            AddCheckbox(b, 35, "FxWhFl100 Pg5 MnBm12", "SelfManufactured",
                ItemModel.SelfManufactured, v => ItemModel.SelfManufactured = v);

            // Text inputs are bound through CreateBinder, which parses the posted string back into
            // the property's type; UnitQty and UnitWeight use decimal? binders.
            AddTextInput(b, 48, "FxWhHf50", "HSN", "HSN",
                BindConverter.FormatValue(ItemModel.HSN),
                EventCallback.Factory.CreateBinder(this, (string? v) => ItemModel.HSN = v, ItemModel.HSN));

            // AddSelect uses offsets 0–21, so selects sit at least 22 apart; for example the
            // select at 70 uses 70–91 and the next starts at 93.
            AddSelect(b, 70, "FxWhHf50", "TxBxCnAe Br0 ReFs", ItemModel.Fk_GlItemBrand_Name,
                EventCallback.Factory.CreateBinder(this, (string? v) => ItemModel.Fk_GlItemBrand_Name = v, ItemModel.Fk_GlItemBrand_Name),
                true, "Select Brand", "Fk_GlItemBrand_Name", "ItemBrandName", "AddNewBrandBtn", "Add New Brand");

            AddSelect(b, 93, "FxWhHf50", "TxBxCnAe Br0 ReFs", ItemModel.Fk_GlItemPack_Name,
                EventCallback.Factory.CreateBinder(this, (string? v) => ItemModel.Fk_GlItemPack_Name = v, ItemModel.Fk_GlItemPack_Name),
                true, "Select Packing", "Fk_GlItemPack_Name", "ItemPackName", "AddNewPackBtn", "Add New Packing Type");

            AddSelect(b, 116, "FxWhHf50", "TxBxCnAe Br0 ReFs select2", ItemModel.Fk_GlItemType_Name,
                EventCallback.Factory.CreateBinder(this, (string? v) => ItemModel.Fk_GlItemType_Name = v, ItemModel.Fk_GlItemType_Name),
                true, "Select Type", "Fk_GlItemType_Name", "ItemTypeName", "AddNewTypeBtn", "Add New Type");

            AddSelect(b, 139, "FxWhHf50", "TxBxCnAe Br0 ReFs", ItemModel.Fk_GlItemUnit_Name,
                EventCallback.Factory.CreateBinder(this, (string? v) => ItemModel.Fk_GlItemUnit_Name = v, ItemModel.Fk_GlItemUnit_Name),
                true, "Select Unit", "Fk_GlItemUnit_Name", "ItemUnitName", "AddNewUnitBtn", "Add New Unit");

            AddTextInput(b, 162, "FxWhHf25", null, "UnitQty",
                BindConverter.FormatValue(ItemModel.UnitQty),
                EventCallback.Factory.CreateBinder(this, (decimal? v) => ItemModel.UnitQty = v, ItemModel.UnitQty));

            AddTextInput(b, 183, "FxWhHf25", null, "UnitWeight",
                BindConverter.FormatValue(ItemModel.UnitWeight),
                EventCallback.Factory.CreateBinder(this, (decimal? v) => ItemModel.UnitWeight = v, ItemModel.UnitWeight));

            // Category uses a plain handler instead of a binder (updatesValue false), because
            // changing it must also clear and reload the sub-category list.
            AddSelect(b, 204, "FxWhHf50", "TxBxCnAe Br0 ReFs", ItemModel.Fk_ItemCategory_Name,
                EventCallback.Factory.Create<ChangeEventArgs>(this, OnCategoryChanged),
                false, "Select Category", "Fk_ItemCategory_Name", "ItemCategoryName", "AddNewImCyBtn", "Add New Item Category");

            // Its options exist only after a category is set, either at load time or through
            // OnCategoryChanged.
            AddSelect(b, 227, "FxWhHf50", "TxBxCnAe Br0 ReFs", ItemModel.Fk_ItemCategorySub_Name,
                EventCallback.Factory.CreateBinder(this, (string? v) => ItemModel.Fk_ItemCategorySub_Name = v, ItemModel.Fk_ItemCategorySub_Name),
                true, "Select Sub-Category", "Fk_ItemCategorySub_Name", "ItemSubCategoryName", "AddNewImSbCyBtn", "Add New Item Sub Category");

            // Composition (read-only)
            b.OpenElement(250, "div");
            b.AddAttribute(251, "class", "FxWhFl100 Pg5");
            b.OpenElement(252, "div");
            b.AddAttribute(253, "class", "PnRe Wh100p");
            b.OpenElement(254, "textarea");
            b.AddAttribute(255, "type", "text");
            b.AddAttribute(256, "class", "TxBxCnAe FtSe14 CrBrTe");
            b.AddAttribute(257, "placeholder", GetDisplayName(typeof(glitem), "Composition"));
            b.AddAttribute(258, "autocomplete", "off");
            b.AddAttribute(259, "id", "Composition");
            // The readonly textarea cannot be typed into, yet it still carries a binder that would
            // write Composition back if its value changed.
            b.AddAttribute(260, "readonly");
            b.AddAttribute(261, "value", BindConverter.FormatValue(ItemModel.Composition));
            b.AddAttribute(262, "onchange", EventCallback.Factory.CreateBinder(this, (string? v) => ItemModel.Composition = v, ItemModel.Composition));
            b.SetUpdatesAttributeName("value");
            b.CloseElement();
            b.OpenElement(264, "label");
            b.AddAttribute(265, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe10 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
            b.AddContent(266, GetDisplayName(typeof(glitem), "Composition"));
            b.CloseElement();
            b.CloseElement();
            b.AddMarkupContent(268, ValidationMarkup("Composition"));
            b.CloseElement();

            // The remaining flags share the checkbox helper; each label comes from the display
            // name of the named glitem property.
            AddCheckbox(b, 270, "FxWhHf50 Pg5 MnBm12", "StatusRetailActive",
                ItemModel.StatusRetailActive, v => ItemModel.StatusRetailActive = v);
            AddCheckbox(b, 283, "FxWhHf50 Pg5 MnBm12", "StatusDistributeActive",
                ItemModel.StatusDistributeActive, v => ItemModel.StatusDistributeActive = v);
            AddCheckbox(b, 296, "FxWhHf50 Pg5 MnBm12", "GlobalShow",
                ItemModel.GlobalShow, v => ItemModel.GlobalShow = v);
            AddCheckbox(b, 309, "FxWhHf50 Pg5 MnBm12", "StatusOnlineActive",
                ItemModel.StatusOnlineActive, v => ItemModel.StatusOnlineActive = v);
            AddCheckbox(b, 322, "FxWhFl100 Pg5 MnBm12", "IsAddBillItemToGiveReceive",
                ItemModel.IsAddBillItemToGiveReceive, v => ItemModel.IsAddBillItemToGiveReceive = v);
            AddCheckbox(b, 335, "FxWhFl100 Pg5 MnBm12", "IsAddBillItemGiveWeightActive",
                ItemModel.IsAddBillItemGiveWeightActive, v => ItemModel.IsAddBillItemGiveWeightActive = v);
            AddCheckbox(b, 348, "FxWhFl100 Pg5 MnBm12", "IsAddBillItemReceiveWeightActive",
                ItemModel.IsAddBillItemReceiveWeightActive, v => ItemModel.IsAddBillItemReceiveWeightActive = v);

            // Menu, and below it Menu Category, use handlers rather than binders because each
            // change cascades to the lists below it.
            AddSelect(b, 361, "FxWhFl100", "TxBxCnAe Br0 ReFs", ItemModel.Fk_Menu_Name,
                EventCallback.Factory.Create<ChangeEventArgs>(this, OnMenuChanged),
                false, "Select Menu", "Fk_Menu_Name", "MenuName", "AddNewMenuBtn", "Add New Menu");

            AddSelect(b, 384, "FxWhHf50", "TxBxCnAe Br0 ReFs", ItemModel.Fk_MenuCategory_Name,
                EventCallback.Factory.Create<ChangeEventArgs>(this, OnMenuCategoryChanged),
                false, "Select Menu Category", "Fk_MenuCategory_Name", "MenuCategoryName", "AddNewMuCyBtn", "Add New Menu Category");

            AddSelect(b, 407, "FxWhHf50", "TxBxCnAe Br0 ReFs", ItemModel.Fk_MenuSubCategory_Name,
                EventCallback.Factory.CreateBinder(this, (string? v) => ItemModel.Fk_MenuSubCategory_Name = v, ItemModel.Fk_MenuSubCategory_Name),
                true, "Select Menu Sub-Category", "Fk_MenuSubCategory_Name", "MenuSubCategoryName", "AddNewMuSbCyBtn", "Add New Menu Sub-Category");

            b.CloseElement();

            // --- Save / Cancel ---
            b.OpenElement(430, "div");
            b.AddAttribute(431, "class", "DyFx Wh100p Gp5 MnTp20");
            // A submit button inside the EditForm, so clicking it runs validation and, on success,
            // Submit.
            b.AddMarkupContent(432, "<div><button type=\"submit\" class=\"Bn Pg5 Br2 CrBrGn CrBdGn80Lt CrGn30Lt HrTmSeo94\"><i class=\"CT-AddFile\"></i>&nbsp;Save</button></div>");
            b.OpenElement(433, "div");
            b.AddAttribute(434, "class", "FxGw1 DyFx FxJyCtFxEd");
            b.OpenElement(435, "button");
            // type="button" keeps Cancel from submitting; it navigates to the item index route
            // built from comp.Id and the active module, without saving.
            b.AddAttribute(436, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
                () => Nav.NavigateTo($"/indexglitem/glitem/{comp.Id}?module={LayoutState.ActiveModule}")));
            b.AddAttribute(437, "type", "button");
            b.AddAttribute(438, "class", "Bn Pg5 Br2 CrBrRd CrBdRd80Lt CrRd30Lt HrTmSeo94");
            b.AddMarkupContent(439, "<i class=\"CT-CancelCircleLine\"></i>&nbsp;Cancel");
            b.CloseElement();
            b.CloseElement();
            b.CloseElement();
        }

        private void AddHiddenInput(RenderTreeBuilder b, int seq, string? id, string? value, Action<string?> setter)
        {
            b.OpenElement(seq, "input");
            b.AddAttribute(seq + 1, "type", "hidden");
            if (id != null)
                b.AddAttribute(seq + 2, "id", id);
            b.AddAttribute(seq + 3, "value", BindConverter.FormatValue(value));
            // Marks value as the attribute updated by this onchange, the same pairing Blazor
            // generates for two-way binding.
            b.AddAttribute(seq + 4, "onchange", EventCallback.Factory.CreateBinder(this, setter, value));
            b.SetUpdatesAttributeName("value");
            b.CloseElement();
        }

        /// <summary>
        /// A null value formats to null, and Blazor omits a null attribute, so a null flag renders
        /// unchecked; ticking it writes true or false back through the setter.
        /// </summary>
        private void AddCheckbox(RenderTreeBuilder b, int seq, string outerClass, string propName, bool? value, Action<bool?> setter)
        {
            b.OpenElement(seq, "div");
            b.AddAttribute(seq + 1, "class", outerClass);
            b.OpenElement(seq + 2, "div");
            b.AddAttribute(seq + 3, "class", "DyFx Br1 BrRs4 PgTpBm7 PgLt12 CrBrTe");
            b.OpenElement(seq + 4, "input");
            b.AddAttribute(seq + 5, "type", "checkbox");
            b.AddAttribute(seq + 6, "checked", (object?)BindConverter.FormatValue(value));
            b.AddAttribute(seq + 7, "onchange", EventCallback.Factory.CreateBinder(this, setter, value));
            b.SetUpdatesAttributeName("checked");
            b.CloseElement();
            b.OpenElement(seq + 9, "label");
            b.AddAttribute(seq + 10, "class", "FxGw1 FtWt400");
            b.AddContent(seq + 11, GetDisplayName(typeof(glitem), propName));
            b.CloseElement();
            b.CloseElement();
            b.CloseElement();
        }

        /// <summary>
        /// The caller passes the value already formatted and its own change callback, so one helper
        /// serves both string and decimal fields.
        /// </summary>
        private void AddTextInput(RenderTreeBuilder b, int seq, string width, string? id, string propName,
            string? value, EventCallback<ChangeEventArgs> onChange)
        {
            b.OpenElement(seq, "div");
            b.AddAttribute(seq + 1, "class", width + " Pg5");
            b.OpenElement(seq + 2, "div");
            b.AddAttribute(seq + 3, "class", "PnRe Wh100p");
            b.OpenElement(seq + 4, "input");
            b.AddAttribute(seq + 5, "type", "text");
            if (id != null)
                b.AddAttribute(seq + 6, "id", id);
            b.AddAttribute(seq + 7, "class", "TxBxCnAe FtSe14 CrBrTe");
            b.AddAttribute(seq + 8, "placeholder", GetDisplayName(typeof(glitem), propName));
            b.AddAttribute(seq + 9, "autocomplete", "off");
            // A plain string attribute, rendered as an inline script handler on the element rather
            // than a Blazor event.
            b.AddAttribute(seq + 10, "oninput", "ShowInputCharCount(this)");
            b.AddAttribute(seq + 11, "value", value);
            b.AddAttribute(seq + 12, "onchange", onChange);
            b.SetUpdatesAttributeName("value");
            b.CloseElement();
            b.OpenElement(seq + 14, "label");
            b.AddAttribute(seq + 15, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
            b.AddContent(seq + 16, GetDisplayName(typeof(glitem), propName));
            // Adds a counter span tagged with data-for set to the property name, starting at 0,
            // next to the field label.
            b.AddMarkupContent(seq + 18, " <span class=\"charcount CrWe\" data-for=\"" + propName + "\">0</span>");
            b.CloseElement();
            b.CloseElement();
            // Validation placeholder emitted as raw markup carrying the property name.
            b.AddMarkupContent(seq + 20, ValidationMarkup(propName));
            b.CloseElement();
        }

        /// <summary>
        /// Renders a labelled select with an empty placeholder option, cached options when present,
        /// an add-new button and a validation placeholder. When updatesValue is true,
        /// SetUpdatesAttributeName pairs the value attribute with the onChange binder.
        /// </summary>
        private void AddSelect(RenderTreeBuilder b, int seq, string width, string selectClass, string? value,
            EventCallback<ChangeEventArgs> onChange, bool updatesValue, string placeholder, string propName,
            string fieldKey, string buttonId, string tooltip)
        {
            b.OpenElement(seq, "div");
            b.AddAttribute(seq + 1, "class", width + " Pg5");
            b.OpenElement(seq + 2, "div");
            b.AddAttribute(seq + 3, "class", "DyFx PnRe Wh100p Br1 BrRs5 TtBxPtDv CrBrTe");
            b.OpenElement(seq + 4, "select");
            b.AddAttribute(seq + 5, "class", selectClass);
            b.AddAttribute(seq + 6, "style", "height: 35px;");
            b.AddAttribute(seq + 7, "value", value);
            b.AddAttribute(seq + 8, "onchange", onChange);
            if (updatesValue)
                b.SetUpdatesAttributeName("value");
            b.OpenElement(seq + 9, "option");
            b.AddAttribute(seq + 10, "value");
            b.AddContent(seq + 11, placeholder);
            b.CloseElement();
            // Every option reuses the same sequence numbers inside the loop, which the render tree
            // allows for repeated siblings.
            if (_dropdownCache.TryGetValue(propName, out var options))
            {
                foreach (var option in options)
                {
                    b.OpenElement(seq + 12, "option");
                    b.AddAttribute(seq + 13, "value", option.Value);
                    b.AddContent(seq + 14, option.Text);
                    b.CloseElement();
                }
            }
            b.CloseElement();
            // The add-new button is raw HTML whose inline onclick calls a script function with
            // fieldKey, so it works outside Blazor's event system.
            b.AddMarkupContent(seq + 16, AddNewButtonMarkup(fieldKey, buttonId, tooltip));
            b.OpenElement(seq + 17, "label");
            b.AddAttribute(seq + 18, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe10 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
            b.AddContent(seq + 19, GetDisplayName(typeof(glitem), propName));
            b.CloseElement();
            b.CloseElement();
            b.AddMarkupContent(seq + 21, ValidationMarkup(propName));
            b.CloseElement();
        }

        /// <summary>
        /// Builds the add-new icon as a string; fieldKey, buttonId and tooltip are inserted as
        /// given into the onclick call, the id and the JSON in the ot attribute.
        /// </summary>
        private static string AddNewButtonMarkup(string fieldKey, string buttonId, string tooltip) =>
            "<div class=\"PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr\" onclick=\"OtherFieldsData('" + fieldKey + "');\">" +
            "<i class=\"CT-PlusLine ToolTipButton PnRe\" id=\"" + buttonId + "\" ot='{\"Tt\":\"" + tooltip +
            "\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}'></i></div>";

        private static string ValidationMarkup(string propName) =>
            "<div class=\"MnLt5 PgBm10 CrRd60Lt FtWt500\"><span asp-validation-for=\"" + propName + "\"></span></div>";

        /// <summary>
        /// Runs on every parameter update. It rebuilds the EditContext only for a new model
        /// instance, then clears and reloads every dropdown list once the model has a CompId.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            // Identity comparison, so a new object with equal contents still gets a fresh
            // EditContext.
            if (!ReferenceEquals(_lastModel, ItemModel))
            {
                _lastModel = ItemModel;
                _editContext = new EditContext(ItemModel);
                _messageStore = new ValidationMessageStore(_editContext);
            }

            // Wait until the model is loaded from the DB
            if (ItemModel == null)
                return;

            // Reads CompId through reflection; while it is null no lists are loaded and selects
            // show only placeholders.
            var prop = ItemModel.GetType().GetProperty("CompId");
            if (prop?.GetValue(ItemModel) == null)
                return;

            // Cleared before reloading, so lists from a previous model or company do not linger.
            _dropdownCache.Clear();

            // Step 1: Load top-level dropdowns only
            var dependentProps = new HashSet<string>
    {
        "Fk_ItemCategorySub_Name",
        "Fk_MenuCategory_Name",
        "Fk_MenuSubCategory_Name"
    };

            // Loads every property marked FormDropdownAttribute except the three dependents, one
            // awaited call at a time, passing the whole model to the service.
            foreach (var prop1 in ItemModel.GetType().GetProperties())
            {
                // Dependent lists are skipped here because their options are loaded in step 2, and
                // only when their parent already has a value.
                if (prop1.GetCustomAttribute<FormDropdownAttribute>() != null && !dependentProps.Contains(prop1.Name))
                    _dropdownCache[prop1.Name] = await DropdownService.GetDropdownAsync(ItemModel, prop1);
            }

            // Step 2: Dependent ones — only if parent has a value
            if (!string.IsNullOrEmpty(ItemModel.Fk_ItemCategory_Name))
            {
                var subCatProp = typeof(glitem).GetProperty("Fk_ItemCategorySub_Name")!;
                _dropdownCache["Fk_ItemCategorySub_Name"] = await DropdownService.GetDropdownAsync(ItemModel, subCatProp);
            }

            // With a menu set but no menu category, menu categories load while the sub-category
            // list stays absent and shows only its placeholder.
            if (!string.IsNullOrEmpty(ItemModel.Fk_Menu_Name))
            {
                var catProp = typeof(glitem).GetProperty("Fk_MenuCategory_Name")!;
                _dropdownCache["Fk_MenuCategory_Name"] = await DropdownService.GetDropdownAsync(ItemModel, catProp);
            }

            if (!string.IsNullOrEmpty(ItemModel.Fk_MenuCategory_Name))
            {
                var subProp = typeof(glitem).GetProperty("Fk_MenuSubCategory_Name")!;
                _dropdownCache["Fk_MenuSubCategory_Name"] = await DropdownService.GetDropdownAsync(ItemModel, subProp);
            }

            // Needed because the cache was filled after awaits, and the selects must re-render
            // with the loaded options.
            StateHasChanged();
        }

        // --- Handlers for cascading dropdowns ---
        private async Task OnCategoryChanged(ChangeEventArgs e)
        {
            // Writes the model by hand because this select has no binder; an empty choice becomes
            // an empty string, not null.
            ItemModel.Fk_ItemCategory_Name = e.Value?.ToString();
            ItemModel.Fk_ItemCategorySub_Name = null; // reset sub category

            // Remove stale cache entry
            _dropdownCache.Remove("Fk_ItemCategorySub_Name");

            // An empty category leaves the sub-category list out of the cache, so only its
            // placeholder shows.
            if (!string.IsNullOrEmpty(ItemModel.Fk_ItemCategory_Name))
            {
                var prop = typeof(glitem).GetProperty("Fk_ItemCategorySub_Name")!;
                _dropdownCache["Fk_ItemCategorySub_Name"] = await DropdownService.GetDropdownAsync(ItemModel, prop);
            }

            StateHasChanged(); // Re-render with updated options
        }

        private async Task OnMenuChanged(ChangeEventArgs e)
        {
            // Changing the menu invalidates both lower levels, since a menu category from the old
            // menu would no longer match.
            ItemModel.Fk_Menu_Name = e.Value?.ToString();
            ItemModel.Fk_MenuCategory_Name = null; // reset menu category
            ItemModel.Fk_MenuSubCategory_Name = null; // reset sub category

            // Remove stale cache entry
            _dropdownCache.Remove("Fk_MenuCategory_Name");
            _dropdownCache.Remove("Fk_MenuSubCategory_Name");

            // Only menu categories are reloaded; menu sub-categories wait until
            // OnMenuCategoryChanged supplies a category.
            if (!string.IsNullOrEmpty(ItemModel.Fk_Menu_Name))
            {
                var prop = typeof(glitem).GetProperty("Fk_MenuCategory_Name")!;
                _dropdownCache["Fk_MenuCategory_Name"] = await DropdownService.GetDropdownAsync(ItemModel, prop);
            }

            StateHasChanged(); // Re-render with updated options
        }


        private async Task OnMenuCategoryChanged(ChangeEventArgs e)
        {
            // Same pattern one level down: set the parent, clear the child value and its list,
            // then reload the list if the parent is non-empty.
            ItemModel.Fk_MenuCategory_Name = e.Value?.ToString();
            ItemModel.Fk_MenuSubCategory_Name = null; // reset sub category

            // Remove stale cache entry
            _dropdownCache.Remove("Fk_MenuSubCategory_Name");

            if (!string.IsNullOrEmpty(ItemModel.Fk_MenuCategory_Name))
            {
                var prop = typeof(glitem).GetProperty("Fk_MenuSubCategory_Name")!;
                _dropdownCache["Fk_MenuSubCategory_Name"] = await DropdownService.GetDropdownAsync(ItemModel, prop);
            }

            StateHasChanged(); // Re-render with updated options
        }

        // --- Submit handler ---
        private async Task Submit()
        {
            if (!IsJsReady) return;  // skip if JS not ready
            // Reached only through OnValidSubmit, so the parent receives the model after
            // data-annotation validation has passed.
            await OnSave.InvokeAsync(ItemModel); // calls parent only when JS is ready
        }
    }
}
