/*
 * Renders a hand-built Blazor edit form for a menu item map record and passes the edited model to
 * the parent through OnSave once data-annotation validation passes. OnParametersSetAsync builds an
 * EditContext for each new Model instance and fills _dropdownCache, which the three cascading
 * select lists read. OnMenuChanged and OnMenuCategoryChanged reset and refetch the lower levels
 * whenever a higher level changes. An item is chosen either through the JavaScript autocomplete
 * registered after the first render, which calls back into SearchItemNameUI and OnItemSelected, or
 * by typing a code that SearchItemCodeAsync resolves to exactly one item. A parent can push errors
 * onto fields with AddDuplicateError or AddValidationMessage, and these stay on screen until the
 * next submit clears the message store.
 */
using CalteMex.Components.Base;
using CalteMex.Models.ViewPos;
using CalteMex.Services;
using PelmeNia.ModelValidation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CalteMex.Components.PosSetupPages.MenuItemMap
{
    public class CreateOrEditMenuItemMap : AutoCompleteBase<menuitemmap>
    {
        /// <summary>
        /// The form edits this instance in place, and Submit hands this same reference to OnSave.
        /// Passing a different instance is what makes OnParametersSetAsync rebuild the EditContext.
        /// </summary>
        [Parameter]
        public menuitemmap Model { get; set; } = new();

        [Inject] private FormDropdownService DropdownService { get; set; } = default!;

        /// <summary>
        /// Created together in OnParametersSetAsync and null until then, which is why both error
        /// methods check them before use.
        /// </summary>
        private EditContext? _editContext;
        private ValidationMessageStore? _messageStore;

        /// <summary>
        /// Options for each dropdown, keyed by model property name, as (Text, Id) pairs from
        /// FormDropdownService. A missing key renders the select with only its placeholder, so
        /// removing a key is how a dependent list is emptied.
        /// </summary>
        private Dictionary<string, List<(string Text, string Id)>> _dropdownCache = new();
        /// <summary>
        /// Compared by reference, so a parent re-render that passes the same object keeps the
        /// current EditContext and its messages.
        /// </summary>
        private menuitemmap? _lastModel;
        /// <summary>
        /// Lets the script call the [JSInvokable] methods on this instance. It is created once
        /// after the first render and released in Dispose.
        /// </summary>
        private DotNetObjectReference<CreateOrEditMenuItemMap>? _dotNetRef;

        /// <summary>
        /// Raised by Submit with the edited Model, which happens only after EditForm's validation
        /// succeeds.
        /// </summary>
        [Parameter] public EventCallback<menuitemmap> OnSave { get; set; }
        [Parameter] public bool IsJsReady { get; set; }

        /// <summary>
        /// Used on the select labels. InputLabelClass differs only in using FtSe11 instead of
        /// FtSe10 and is used on the text input labels.
        /// </summary>
        private const string LabelClass = "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe10 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt";
        private const string InputLabelClass = "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt";

        /// <summary>
        /// EditForm receives the prebuilt _editContext instead of a Model, so validation state
        /// lives in the context from OnParametersSetAsync. The ChildContent lambda ignores its
        /// EditContext argument and writes the fields straight into the form builder.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(0);
            builder.AddComponentParameter(1, nameof(EditForm.EditContext), _editContext);
            builder.AddComponentParameter(2, nameof(EditForm.OnValidSubmit), EventCallback.Factory.Create<EditContext>(this, Submit));
            builder.AddComponentParameter(3, nameof(EditForm.ChildContent), (RenderFragment<EditContext>)(context => form => BuildFormContent(form)));
            builder.CloseComponent();
        }

        /// <summary>
        /// Sequence numbers are fixed literals that Blazor uses to match frames between renders. A
        /// new element needs its own unused literal rather than a computed one, and the option
        /// loops repeat the same numbers on each pass.
        /// </summary>
        private void BuildFormContent(RenderTreeBuilder form)
        {
            form.OpenComponent<DataAnnotationsValidator>(4);
            form.CloseComponent();

            // Id, CreatedBy, CreatedOn and CompGroupId travel in the form as hidden inputs with
            // two-way binders, so they are kept on the model without being shown.
            form.OpenElement(6, "input");
            form.AddAttribute(7, "type", "hidden");
            form.AddAttribute(8, "value", BindConverter.FormatValue(Model.Id));
            form.AddAttribute(9, "onchange", EventCallback.Factory.CreateBinder(this, value => Model.Id = value, Model.Id));
            form.SetUpdatesAttributeName("value");
            form.CloseElement();

            form.OpenElement(11, "input");
            form.AddAttribute(12, "type", "hidden");
            form.AddAttribute(13, "value", BindConverter.FormatValue(Model.CreatedBy));
            form.AddAttribute(14, "onchange", EventCallback.Factory.CreateBinder(this, value => Model.CreatedBy = value, Model.CreatedBy));
            form.SetUpdatesAttributeName("value");
            form.CloseElement();

            form.OpenElement(16, "input");
            form.AddAttribute(17, "type", "hidden");
            form.AddAttribute(18, "value", BindConverter.FormatValue(Model.CreatedOn));
            form.AddAttribute(19, "onchange", EventCallback.Factory.CreateBinder(this, value => Model.CreatedOn = value, Model.CreatedOn));
            form.SetUpdatesAttributeName("value");
            form.CloseElement();

            // CompId is written one way with no binder. Its element id is the same name listed in
            // _options.inp_para for the autocomplete script.
            form.OpenElement(21, "input");
            form.AddAttribute(22, "type", "hidden");
            form.AddAttribute(23, "id", "CompId");
            form.AddAttribute(24, "value", Model.CompId);
            form.CloseElement();

            form.OpenElement(26, "input");
            form.AddAttribute(27, "type", "hidden");
            form.AddAttribute(28, "value", BindConverter.FormatValue(Model.CompGroupId));
            form.AddAttribute(29, "onchange", EventCallback.Factory.CreateBinder(this, value => Model.CompGroupId = value, Model.CompGroupId));
            form.SetUpdatesAttributeName("value");
            form.CloseElement();

            form.OpenElement(31, "div");
            form.AddAttribute(32, "class", "DyFx FxWp");

            // Menu
            form.OpenElement(33, "div");
            form.AddAttribute(34, "class", "FxWhFl100 Pg5");
            form.OpenElement(35, "div");
            form.AddAttribute(36, "class", "DyFx PnRe Wh100p Br1 BrRs5 TtBxPtDv CrBrTe");
            // The value is set one way, and changes go through OnMenuChanged instead of a binder,
            // because a new menu must also clear and refetch the category and sub-category lists.
            form.OpenElement(37, "select");
            form.AddAttribute(38, "value", Model.Fk_Menu_Name);
            form.AddAttribute(39, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnMenuChanged));
            form.AddAttribute(40, "class", "TxBxCnAe Br0 ReFs");
            form.AddAttribute(41, "style", "height: 35px;");
            form.OpenElement(42, "option");
            form.AddAttribute(43, "value");
            form.AddContent(44, "Select Menu");
            form.CloseElement();
            // With no cache entry, for example before CompId is set, only the placeholder option
            // is rendered.
            if (_dropdownCache.TryGetValue("Fk_Menu_Name", out var menus))
            {
                foreach (var option in menus)
                {
                    // Each option's value attribute carries the tuple's Text and its visible label
                    // shows the tuple's Id, so the Text element is what ends up in Fk_Menu_Name.
                    form.OpenElement(45, "option");
                    form.AddAttribute(46, "value", option.Text);
                    form.AddContent(47, option.Id);
                    form.CloseElement();
                }
            }
            form.CloseElement();
            // The plus icon calls the page script OtherFieldsData with a field key. This class has
            // no handler for that click.
            form.AddMarkupContent(49, "<div class=\"PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr\" onclick=\"OtherFieldsData('MenuName');\"><i class=\"CT-PlusLine ToolTipButton PnRe\" id=\"AddNewMenuBtn\" ot='{\"Tt\":\"Add New Menu\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}'></i></div>");
            form.OpenElement(50, "label");
            form.AddAttribute(51, "class", LabelClass);
            // The label text comes from display metadata on the item type, while the text fields
            // below read theirs from menuitemmap.
            form.AddContent(52, GetDisplayName(typeof(item), "Fk_Menu_Name"));
            form.CloseElement();
            form.CloseElement();
            form.AddMarkupContent(54, "<div class=\"MnLt5 PgBm10 CrRd60Lt FtWt500\"><span asp-validation-for=\"Fk_Menu_Name\"></span></div>");
            form.CloseElement();

            // Menu category
            form.OpenElement(56, "div");
            form.AddAttribute(57, "class", "FxWhFl100 Pg5");
            form.OpenElement(58, "div");
            form.AddAttribute(59, "class", "DyFx PnRe Wh100p Br1 BrRs5 TtBxPtDv CrBrTe");
            form.OpenElement(60, "select");
            form.AddAttribute(61, "value", Model.Fk_MenuCategory_Name);
            // OnMenuCategoryChanged clears the sub-category choice and refetches that list for the
            // new category.
            form.AddAttribute(62, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnMenuCategoryChanged));
            form.AddAttribute(63, "class", "TxBxCnAe Br0 ReFs");
            form.AddAttribute(64, "style", "height: 35px;");
            form.OpenElement(65, "option");
            form.AddAttribute(66, "value");
            form.AddContent(67, "Select Menu Category");
            form.CloseElement();
            if (_dropdownCache.TryGetValue("Fk_MenuCategory_Name", out var menuCategories))
            {
                foreach (var option in menuCategories)
                {
                    form.OpenElement(68, "option");
                    form.AddAttribute(69, "value", option.Text);
                    form.AddContent(70, option.Id);
                    form.CloseElement();
                }
            }
            form.CloseElement();
            form.AddMarkupContent(72, "<div class=\"PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr\" onclick=\"OtherFieldsData('MenuCategoryName');\"><i class=\"CT-PlusLine ToolTipButton PnRe\" id=\"AddNewMuCyBtn\" ot='{\"Tt\":\"Add New Menu Category\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}'></i></div>");
            form.OpenElement(73, "label");
            form.AddAttribute(74, "class", LabelClass);
            form.AddContent(75, GetDisplayName(typeof(item), "Fk_MenuCategory_Name"));
            form.CloseElement();
            form.CloseElement();
            form.AddMarkupContent(77, "<div class=\"MnLt5 PgBm10 CrRd60Lt FtWt500\"><span asp-validation-for=\"Fk_MenuCategory_Name\"></span></div>");
            form.CloseElement();

            // Menu sub-category
            form.OpenElement(79, "div");
            form.AddAttribute(80, "class", "FxWhFl100 Pg5");
            form.OpenElement(81, "div");
            form.AddAttribute(82, "class", "DyFx PnRe Wh100p Br1 BrRs5 TtBxPtDv CrBrTe");
            form.OpenElement(83, "select");
            form.AddAttribute(84, "class", "TxBxCnAe Br0 ReFs");
            form.AddAttribute(85, "style", "height: 35px;");
            form.AddAttribute(86, "value", BindConverter.FormatValue(Model.Fk_MenuSubCategory_Name));
            // The sub-category is the last level and nothing depends on it, so a plain two-way
            // binder is enough here.
            form.AddAttribute(87, "onchange", EventCallback.Factory.CreateBinder(this, value => Model.Fk_MenuSubCategory_Name = value, Model.Fk_MenuSubCategory_Name));
            form.SetUpdatesAttributeName("value");
            form.OpenElement(88, "option");
            form.AddAttribute(89, "value");
            form.AddContent(90, "Select Menu Sub-Category");
            form.CloseElement();
            if (_dropdownCache.TryGetValue("Fk_MenuSubCategory_Name", out var menuSubCategories))
            {
                foreach (var option in menuSubCategories)
                {
                    form.OpenElement(91, "option");
                    form.AddAttribute(92, "value", option.Text);
                    form.AddContent(93, option.Id);
                    form.CloseElement();
                }
            }
            form.CloseElement();
            form.AddMarkupContent(95, "<div class=\"PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr\" onclick=\"OtherFieldsData('MenuSubCategoryName');\"><i class=\"CT-PlusLine ToolTipButton PnRe\" id=\"AddNewMuSbCyBtn\" ot='{\"Tt\":\"Add New Menu Sub-Category\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}'></i></div>");
            form.OpenElement(96, "label");
            form.AddAttribute(97, "class", LabelClass);
            form.AddContent(98, GetDisplayName(typeof(item), "Fk_MenuSubCategory_Name"));
            form.CloseElement();
            form.CloseElement();
            form.AddMarkupContent(100, "<div class=\"MnLt5 PgBm10 CrRd60Lt FtWt500\"><span asp-validation-for=\"Fk_MenuSubCategory_Name\"></span></div>");
            form.CloseElement();

            // Display count
            form.OpenElement(102, "div");
            form.AddAttribute(103, "class", "FxWhFl100 Pg5");
            form.OpenElement(104, "div");
            form.AddAttribute(105, "class", "PnRe Wh100p");
            form.OpenElement(106, "input");
            form.AddAttribute(107, "type", "text");
            form.AddAttribute(108, "class", "TxBxCnAe FtSe14 CrBrTe");
            form.AddAttribute(109, "placeholder", GetDisplayName(typeof(menuitemmap), "DisplayCount"));
            form.AddAttribute(110, "autocomplete", "off");
            // This oninput is a plain JavaScript string run in the browser, while the binder
            // writes DisplayCount only on change. The counter therefore updates per keystroke, but
            // the model updates only when the field is committed.
            form.AddAttribute(111, "oninput", "ShowInputCharCount(this)");
            form.AddAttribute(112, "value", BindConverter.FormatValue(Model.DisplayCount));
            form.AddAttribute(113, "onchange", EventCallback.Factory.CreateBinder(this, value => Model.DisplayCount = value, Model.DisplayCount));
            form.SetUpdatesAttributeName("value");
            form.CloseElement();
            form.OpenElement(115, "label");
            form.AddAttribute(116, "class", InputLabelClass);
            form.AddContent(117, GetDisplayName(typeof(menuitemmap), "DisplayCount"));
            form.AddMarkupContent(119, "<span class=\"charcount CrWe\" data-for=\"DisplayCount\">0</span>");
            form.CloseElement();
            form.CloseElement();
            form.AddMarkupContent(121, "<div class=\"MnLt5 PgBm10 CrRd60Lt FtWt500\"><span asp-validation-for=\"DisplayCount\"></span></div>");
            form.CloseElement();

            // Item search
            form.OpenElement(123, "div");
            form.AddAttribute(124, "class", "FxWhFl100 Pg2 MnTp5 MnBm5");
            form.OpenElement(125, "div");
            form.AddAttribute(126, "class", "PnRe Wh100p");
            form.OpenElement(127, "input");
            form.AddAttribute(128, "id", "SearchItem");
            form.AddAttribute(129, "type", "text");
            form.AddAttribute(130, "class", "TxBxCnAe FtSe14 CrBrTe");
            form.AddAttribute(131, "placeholder", GetDisplayName(typeof(menuitemmap), "SearchItem"));
            form.AddAttribute(132, "autocomplete", "off");
            // A committed change to the search text runs ClearItemSelection, so an earlier pick
            // does not stay attached to text the user has since edited.
            form.AddAttribute(133, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, ClearItemSelection));
            form.AddAttribute(134, "onkeyup", EventCallback.Factory.Create<KeyboardEventArgs>(this, ItemHandleKeyUp));
            form.AddAttribute(135, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, ItemHandleKeyDown));
            form.AddAttribute(136, "value", BindConverter.FormatValue(Model.SearchItem));
            // Binding on input rather than change keeps Model.SearchItem current as the user
            // types, so the key handlers send the text typed so far to initAutoComplete.
            form.AddAttribute(137, "oninput", EventCallback.Factory.CreateBinder(this, value => Model.SearchItem = value, Model.SearchItem));
            form.SetUpdatesAttributeName("value");
            form.CloseElement();
            form.OpenElement(139, "input");
            form.AddAttribute(140, "id", "Fk_Item_Name");
            form.AddAttribute(141, "type", "hidden");
            form.AddAttribute(142, "class", "TxBxCnAe FtSe14 CrBrTe");
            form.AddAttribute(143, "autocomplete", "off");
            // The chosen item's id sits in this hidden required input. The ValidationMessage below
            // shows errors for Fk_Item_Name, including any a parent adds for that field.
            form.AddAttribute(144, "required");
            form.AddAttribute(145, "value", BindConverter.FormatValue(Model.Fk_Item_Name));
            form.AddAttribute(146, "onchange", EventCallback.Factory.CreateBinder(this, value => Model.Fk_Item_Name = value, Model.Fk_Item_Name));
            form.SetUpdatesAttributeName("value");
            form.CloseElement();
            form.OpenElement(148, "label");
            form.AddAttribute(149, "class", InputLabelClass);
            form.AddContent(150, GetDisplayName(typeof(menuitemmap), "SearchItem"));
            form.AddMarkupContent(152, "<span class=\"CrRd\"> *</span>");
            form.AddMarkupContent(153, "<span class=\"charcount CrWe\" data-for=\"ItemCode\">0</span>");
            form.CloseElement();
            form.CloseElement();
            form.OpenElement(155, "div");
            form.AddAttribute(156, "class", "MnLt5 PgBm10 CrRd60Lt FtWt500");
            form.OpenComponent<ValidationMessage<string>>(157);
            form.AddComponentParameter(158, nameof(ValidationMessage<string>.For), (Expression<Func<string>>)(() => Model.Fk_Item_Name));
            form.CloseComponent();
            form.CloseElement();
            form.CloseElement();

            // Item code
            form.OpenElement(160, "div");
            form.AddAttribute(161, "class", "FxWhFl100 Pg2 MnTp5 MnBm5");
            form.OpenElement(162, "div");
            form.AddAttribute(163, "class", "PnRe Wh100p");
            form.OpenElement(164, "input");
            form.AddAttribute(165, "id", "ItemCode");
            form.AddAttribute(166, "type", "text");
            form.AddAttribute(167, "class", "TxBxCnAe FtSe14 CrBrTe");
            form.AddAttribute(168, "placeholder", GetDisplayName(typeof(menuitemmap), "ItemCode"));
            form.AddAttribute(169, "autocomplete", "off");
            form.AddAttribute(170, "value", Model.ItemCode);
            // The value is written one way, and every input event runs OnItemCodeChanged, which
            // stores the code and looks it up.
            form.AddAttribute(171, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnItemCodeChanged));
            form.CloseElement();
            form.OpenElement(173, "label");
            form.AddAttribute(174, "class", InputLabelClass);
            form.AddContent(175, GetDisplayName(typeof(menuitemmap), "ItemCode"));
            form.AddMarkupContent(177, "<span class=\"CrRd\"> *</span>");
            form.CloseElement();
            form.CloseElement();
            form.OpenElement(179, "div");
            form.AddAttribute(180, "class", "MnLt5 PgBm10 CrRd60Lt FtWt500");
            form.OpenComponent<ValidationMessage<string>>(181);
            form.AddComponentParameter(182, nameof(ValidationMessage<string>.For), (Expression<Func<string>>)(() => Model.ItemCode));
            form.CloseComponent();
            form.CloseElement();
            form.CloseElement();

            // Remarks
            form.OpenElement(184, "div");
            form.AddAttribute(185, "class", "FxWhFl100 Pg5");
            form.OpenElement(186, "div");
            form.AddAttribute(187, "class", "PnRe Wh100p");
            form.OpenElement(188, "input");
            form.AddAttribute(189, "type", "text");
            form.AddAttribute(190, "class", "TxBxCnAe FtSe14 CrBrTe");
            form.AddAttribute(191, "placeholder", GetDisplayName(typeof(menuitemmap), "Remarks"));
            form.AddAttribute(192, "autocomplete", "off");
            form.AddAttribute(193, "oninput", "ShowInputCharCount(this)");
            form.AddAttribute(194, "value", BindConverter.FormatValue(Model.Remarks));
            form.AddAttribute(195, "onchange", EventCallback.Factory.CreateBinder(this, value => Model.Remarks = value, Model.Remarks));
            form.SetUpdatesAttributeName("value");
            form.CloseElement();
            form.OpenElement(197, "label");
            form.AddAttribute(198, "class", InputLabelClass);
            form.AddContent(199, GetDisplayName(typeof(menuitemmap), "Remarks"));
            form.AddMarkupContent(201, "<span class=\"charcount CrWe\" data-for=\"Remarks\">0</span>");
            form.CloseElement();
            form.CloseElement();
            form.AddMarkupContent(203, "<div class=\"MnLt5 PgBm10 CrRd60Lt FtWt500\"><span asp-validation-for=\"Remarks\"></span></div>");
            form.CloseElement();

            form.CloseElement();

            // Buttons
            form.OpenElement(205, "div");
            form.AddAttribute(206, "class", "DyFx Wh100p Gp5 MnTp20");
            // Submitting makes EditForm call Validate, which clears the message store and runs
            // DataAnnotationsValidator. Submit is reached only if no messages remain.
            form.AddMarkupContent(207, "<div><button type=\"submit\" class=\"Bn Pg3 Br2 CrBrGn CrBdGn80Lt CrGn30Lt HrTmSeo94\"><i class=\"CT-AddFile\"></i>&nbsp;Save</button></div>");
            form.OpenElement(208, "div");
            form.AddAttribute(209, "class", "FxGw1 DyFx FxJyCtFxEd");
            form.OpenElement(210, "button");
            // Cancel navigates to the list page for comp.Id and the active module without calling
            // OnSave. Edits already written into Model stay on that object.
            form.AddAttribute(211, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                Nav.NavigateTo($"/indexmenuitemmap/menuitemmap/{comp.Id}?module={LayoutState.ActiveModule}")));
            form.AddAttribute(212, "type", "button");
            form.AddAttribute(213, "class", "Bn Pg3 Br2 CrBrRd CrBdRd80Lt CrRd30Lt HrTmSeo94");
            form.AddMarkupContent(214, "<i class=\"CT-CancelCircleLine\"></i>&nbsp;Cancel");
            form.CloseElement();
            form.CloseElement();
            form.CloseElement();
        }

        /// <summary>
        /// Runs on first load and whenever the parent passes parameters again, so once CompId has a
        /// value every dropdown is refetched on each run.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            // Model instance changed
            if (!ReferenceEquals(_lastModel, Model))
            {
                _lastModel = Model;

                // IMPORTANT: recreate EditContext
                _editContext = new EditContext(Model);
                _messageStore = new ValidationMessageStore(_editContext);
                _editContext.OnValidationRequested += (_, _) => _messageStore.Clear(); // a server refusal holds until the next save

                // reset dirty tracking
                AttachModel(Model);
            }

            // CompId is read by reflection. While it is null the method returns before the cache
            // is touched, so earlier lists stay rendered and no service calls are made.
            if (Model.GetType().GetProperty("CompId")?.GetValue(Model) is null)
                return;

            // Force reload
            _dropdownCache.Clear();

            // Dependent dropdowns
            var dependentProps = new HashSet<string>
            {
                nameof(menuitemmap.Fk_MenuCategory_Name),
                nameof(menuitemmap.Fk_MenuSubCategory_Name)
            };

            // 1. Load non-dependent dropdowns FIRST
            foreach (var prop in Model.GetType().GetProperties())
            {
                if (prop.GetCustomAttribute<FormDropdownAttribute>() != null &&
                    !dependentProps.Contains(prop.Name))
                {
                    _dropdownCache[prop.Name] =
                        await DropdownService.GetDropdownAsync(Model, prop);
                }
            }

            // Dependent lists are fetched only when their parent level has a value. Example: with
            // Fk_Menu_Name set and Fk_MenuCategory_Name empty, the category list loads and the
            // sub-category key stays absent.
            if (!string.IsNullOrEmpty(Model.Fk_Menu_Name))
            {
                var menuCategoryProp = typeof(item).GetProperty(nameof(menuitemmap.Fk_MenuCategory_Name));
                _dropdownCache[nameof(menuitemmap.Fk_MenuCategory_Name)] =
                    await DropdownService.GetDropdownAsync(Model, menuCategoryProp!);
            }

            if (!string.IsNullOrEmpty(Model.Fk_MenuCategory_Name))
            {
                var menuSubCategoryProp = typeof(item).GetProperty(nameof(menuitemmap.Fk_MenuSubCategory_Name));
                _dropdownCache[nameof(menuitemmap.Fk_MenuSubCategory_Name)] =
                    await DropdownService.GetDropdownAsync(Model, menuSubCategoryProp!);
            }
        }

        /// <summary>
        /// Trace: menu M1 with category C1 and sub-category S1, then the user picks M2. Both lower
        /// values become null, both cached lists are removed, and the category list for M2 is
        /// fetched. The sub-category select shows only its placeholder until a category is picked.
        /// </summary>
        private async Task OnMenuChanged(ChangeEventArgs e)
        {
            // Update model with newly selected value
            Model.Fk_Menu_Name = e.Value?.ToString();

            // Reset dependent fields
            Model.Fk_MenuCategory_Name = null;
            Model.Fk_MenuSubCategory_Name = null;

            // Clear dependent caches
            _dropdownCache.Remove("Fk_MenuCategory_Name");
            _dropdownCache.Remove("Fk_MenuSubCategory_Name");

            // Reload dependent dropdowns
            if (!string.IsNullOrEmpty(Model.Fk_Menu_Name))
            {
                var menuCategoryProp = typeof(item).GetProperty("Fk_MenuCategory_Name");
                _dropdownCache["Fk_MenuCategory_Name"] =
                    await DropdownService.GetDropdownAsync(Model, menuCategoryProp!);
            }

            StateHasChanged(); // re-render dependent dropdowns
        }

        private async Task OnMenuCategoryChanged(ChangeEventArgs e)
        {
            // Same pattern one level down: the new category is stored, the old sub-category value
            // and list are discarded, and a list is fetched only for a non-empty category.
            Model.Fk_MenuCategory_Name = e.Value?.ToString();
            Model.Fk_MenuSubCategory_Name = null;

            _dropdownCache.Remove("Fk_MenuSubCategory_Name");

            if (!string.IsNullOrEmpty(Model.Fk_MenuCategory_Name))
            {
                var menuSubCategoryProp = typeof(item).GetProperty("Fk_MenuSubCategory_Name");
                _dropdownCache["Fk_MenuSubCategory_Name"] =
                    await DropdownService.GetDropdownAsync(Model, menuSubCategoryProp!);
            }

            StateHasChanged(); // re-render dependent dropdowns
        }

        /// <summary>
        /// Clears the messages of every field, not only fieldName, before adding one. Use
        /// AddValidationMessage to keep other fields' messages. Does nothing before
        /// OnParametersSetAsync has created the context.
        /// </summary>
        public void AddDuplicateError(string fieldName, string message)
        {
            if (_editContext == null || _messageStore == null) return;

            _messageStore.Clear();

            var fieldId = _editContext.Field(fieldName);
            _messageStore.Add(fieldId, message);

            // Tells ValidationMessage components to re-read the store, so the message shows now
            // rather than at the next validation event.
            _editContext.NotifyValidationStateChanged();
        }

        /// <summary>
        /// Replaces only this field's messages. Example: two calls for ItemCode leave only the
        /// second message, and messages on Fk_Item_Name stay.
        /// </summary>
        public async Task AddValidationMessage(string propertyName, string message)
        {
            if (_editContext == null || _messageStore == null) return;

            var fieldIdentifier = _editContext.Field(propertyName);

            _messageStore.Clear(fieldIdentifier);
            _messageStore.Add(fieldIdentifier, message);

            _editContext.NotifyValidationStateChanged();
        }

        private async Task Submit()
        {
            // The model has already passed validation here. The parent decides what saving means
            // and can answer with the error methods above.
            await OnSave.InvokeAsync(Model);
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Registration waits for the first render because JS interop is unavailable during
            // prerendering, and the SearchItem input is rendered by then.
            if (firstRender)
            {
                _dotNetRef = DotNetObjectReference.Create(this);
                await JS.InvokeVoidAsync(
                    "registerAutocompleteDotNet",
                    "SearchItem",
                    _dotNetRef
                );
            }
        }

        /// <summary>
        /// Settings for initAutoComplete, built once in OnInitialized and reused. functionname
        /// matches the SearchItemNameUI method, inpid matches the search input's id, and inp_para
        /// matches the hidden CompId input's id.
        /// </summary>
        private object? _options;
        protected override void OnInitialized()
        {
            _options = new
            {
                minchars = 1,
                inpid = "SearchItem",
                functionname = "SearchItemNameUI",
                inp_para = new[] { "CompId" },
                allowCustomText = false,
                baseUrl = "APIPos",
                api_url = "Item/SearchItemName",
                api_name = "ItemNameSearch"
            };
        }

        /// <summary>
        /// Runs on every key-up, passing the options, the search text last stored by the oninput
        /// binder, and the key name to the script.
        /// </summary>
        private async Task ItemHandleKeyUp(KeyboardEventArgs e)
        {
            await JS.InvokeVoidAsync(
                "initAutoComplete",
                _options,
                Model.SearchItem,  // inputValue
                e.Key              // keyName
            );
        }

        private async Task ItemHandleKeyDown(KeyboardEventArgs e)
        {
            // Tab is forwarded on key-down because once focus moves, the matching key-up goes to
            // the next field and ItemHandleKeyUp never sees it.
            if (e.Key == "Tab")
            {
                await JS.InvokeVoidAsync(
                    "initAutoComplete",
                    _options,
                    Model.SearchItem,
                    "Tab"
                );
            }
        }

        [Inject]
        public AutocompleteService AutocompleteService { get; set; } = default!;  // Ensure it's injected

        /// <summary>
        /// Called from the script named in _options.functionname. It forwards apiname and apiurl to
        /// AutocompleteService and returns the results as loosely typed objects.
        /// </summary>
        [JSInvokable]
        public async Task<List<dynamic>> SearchItemNameUI(string apiname, string apiurl)
        {
            return await AutocompleteService.FetchSearchDataAsync(apiname, apiurl);
        }

        /// <summary>
        /// The selection the script passes to OnItemSelected: Id becomes Fk_Item_Name and Text
        /// becomes SearchItem.
        /// </summary>
        public record SelectedItemDto(string Id, string Text);

        [JSInvokable("OnItemSelected")]
        public async Task OnItemSelected(SelectedItemDto selectedItem)
        {
            // The id and text are stored before the details request, so they remain set even when
            // that request fails.
            Model.Fk_Item_Name = selectedItem.Id;
            Model.SearchItem = selectedItem.Text;

            // Requests the item's details scoped to comp.Id. ResponseHeadersRead returns once
            // headers arrive, and the body is then read as a stream.
            var response = await (await ApiFactory.CreateClient("APIPos", false, true)).GetAsync(
                $"Item/ItemDetails/{selectedItem.Id}/{comp.Id}",
                HttpCompletionOption.ResponseHeadersRead);

            var stream = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                // Property names match case-insensitively, and only ItemCode is copied from the
                // result into the model.
                var _item = await JsonSerializer.DeserializeAsync<item>(stream, new JsonSerializerOptions
                {
                    DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                    PropertyNameCaseInsensitive = true
                });

                // A call from JavaScript does not trigger a render the way a UI event does, hence
                // the explicit StateHasChanged after the code is set.
                Model.ItemCode = _item!.ItemCode;
                StateHasChanged(); // Refresh the component to display fetched data
            }
            else
            {
                // On a failure status, the new id and text stay on the model and ItemCode keeps
                // its previous value.
                await JS.InvokeVoidAsync("PopUpError");
            }

            // HideLoader runs after both the success and the failure branch.
            await JS.InvokeVoidAsync("HideLoader");
        }

        /// <summary>
        /// Every input event arrives here, so typing A12 runs lookups for A, A1 and A12. A blank or
        /// whitespace entry only updates ItemCode and leaves the chosen item in place.
        /// </summary>
        private async Task OnItemCodeChanged(ChangeEventArgs e)
        {
            var code = e.Value?.ToString();
            Model.ItemCode = code;

            if (string.IsNullOrWhiteSpace(code))
                return;

            await SearchItemCodeAsync(code);
        }

        /// <summary>
        /// Only a result with exactly one item is applied. Example: a code matching three items, or
        /// none, leaves Fk_Item_Name and SearchItem unchanged while ItemCode keeps the typed text.
        /// </summary>
        private async Task SearchItemCodeAsync(string code)
        {
            var response = await (await ApiFactory.CreateClient("APIPos", false, true)).GetAsync(
                $"Item/SearchItemCode/{code}/{comp.Id}",
                HttpCompletionOption.ResponseHeadersRead);

            // Invoked from an EventCallback handler, so Blazor re-renders once the lookup
            // finishes, with no StateHasChanged needed.
            var stream = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                var _items = await JsonSerializer.DeserializeAsync<List<item>>(stream, new JsonSerializerOptions
                {
                    DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                    PropertyNameCaseInsensitive = true
                });

                if (_items != null && _items.Count == 1)
                {
                    Model.Fk_Item_Name = _items[0].Id;
                    Model.SearchItem = _items[0].Name;
                }
            }
            else
            {
                // On an error status the loader is hidden and the method returns early. The
                // success path ends with the same HideLoader call.
                await JS.InvokeVoidAsync("PopUpError");
                await JS.InvokeVoidAsync("HideLoader");
                return;
            }

            await JS.InvokeVoidAsync("HideLoader");
        }

        private async Task ClearItemSelection(ChangeEventArgs e)
        {
            // The id, name and code are cleared as one, so the three fields do not keep values
            // from a pick the user has typed over.
            Model.Fk_Item_Name = null;
            Model.SearchItem = null;
            Model.ItemCode = null;
        }

        public void Dispose()
        {
            // Releases the handle given to the script during the first render. Any later call from
            // the script through it fails instead of reaching this disposed component.
            _dotNetRef?.Dispose();
        }
    }
}
