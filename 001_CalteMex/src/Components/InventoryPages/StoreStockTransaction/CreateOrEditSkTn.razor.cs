/*
 * Renders and drives a create-or-edit form for one storestocktran record, showing or hiding fields
 * according to the flags on TranTypeData and the results of a per-item min/max lookup. Dropdown
 * options are cached per model property and filled once per Model instance in
 * OnParametersSetAsync, except the store location list, which is reloaded whenever the source
 * store changes. An item is picked either through script-driven autocomplete, which calls back
 * into SearchItemNameUI and OnItemSelected, or by typing a code into the ItemCode box. Both paths
 * fetch item details over HTTP and pass them to the parent through LoadItemDetail and
 * LoadItemInventory. A valid submit hands the Model to the parent through OnSave, and the parent
 * can push its own errors back through AddDuplicateError or AddValidationMessage; those errors
 * stay until the next validation request.
 */
using System.Globalization;
using System.Linq.Expressions;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using CalteMex.Components.Base;
using CalteMex.Models.OtherClass;
using CalteMex.Models.ViewPos;
using CalteMex.Services;
using PelmeNia.ModelValidation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace CalteMex.Components.InventoryPages.StoreStockTransaction;

/// <summary>
/// The same Model instance is mutated by every handler and passed to OnSave, so the parent always
/// sees the live object rather than a snapshot.
/// </summary>
public class CreateOrEditSkTn : BasePage
{
    /// <summary>
    /// Built in OnParametersSetAsync before any await there, so it already exists when the first
    /// render is produced, and rebuilt whenever a different Model instance arrives.
    /// </summary>
    private EditContext _editContext;
    /// <summary>
    /// Belongs to the current _editContext and is replaced together with it. It holds only the
    /// messages added from outside through AddDuplicateError and AddValidationMessage, separate
    /// from the DataAnnotations messages.
    /// </summary>
    private Microsoft.AspNetCore.Components.Forms.ValidationMessageStore _messageStore;
    /// <summary>
    /// Raised from Submit with the Model itself, after EditForm validation has passed and only when
    /// IsJsReady is true.
    /// </summary>
    [Parameter] public EventCallback<storestocktran> OnSave { get; set; }
    /// <summary>
    /// Receives the whole deserialized result of a code search, whatever its length, before any
    /// single-match auto-selection happens.
    /// </summary>
    [Parameter] public EventCallback<List<item>>       ItemCodeSearch      { get; set; }
    /// <summary>
    /// Receives the item returned by the item details request once an item has been chosen.
    /// </summary>
    [Parameter] public EventCallback<item>             LoadItemDetail      { get; set; }
    /// <summary>
    /// Receives the ItemInventoryList of the same item right after LoadItemDetail has completed.
    /// </summary>
    [Parameter] public EventCallback<List<CsInventory>> LoadItemInventory { get; set; }
    /// <summary>
    /// Produces option lists for properties marked with FormDropdownAttribute; it is given both the
    /// model and the PropertyInfo, so a list can depend on current model values.
    /// </summary>
    [Inject] private FormDropdownService DropdownService { get; set; } = default!;
    /// <summary>
    /// Keyed by model property name, with each entry holding (Value, Text) pairs for option tags. A
    /// missing key renders only the placeholder option, and for the store location select a missing
    /// key also keeps the control disabled.
    /// </summary>
    private Dictionary<string, List<(string Value, string Text)>> _dropdownCache = new();
    
    /// <summary>
    /// Replacing this instance resets the edit context, the message store and the dropdown cache on
    /// the next parameter set; mutating the same instance does not.
    /// </summary>
    [Parameter] public storestocktran Model { get; set; } = new();
    /// <summary>
    /// Compared by reference, not by value, so a new object with identical contents still counts as
    /// a new model.
    /// </summary>
    storestocktran? _lastModel;
    /// <summary>
    /// Set only after every dropdown request has finished; it stays false while CompId is null, so
    /// loading is retried on each later parameter set.
    /// </summary>
    private bool _dropdownLoaded;
    
    /// <summary>
    /// Sequence numbers are fixed per call site, so conditional sections that appear or vanish
    /// between renders are matched by number rather than by position. Every TranTypeData flag is
    /// read directly, so TranTypeData must be set before the first render or these reads throw.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // EditForm calls Submit through OnValidSubmit only when validation of the whole model,
        // including messages already in _messageStore, reports no errors.
        __builder.OpenComponent<EditForm>(0);
        __builder.AddComponentParameter(1, "EditContext", _editContext);
        __builder.AddComponentParameter(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, Submit));
        __builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)((context) => (__builder2) => {
            // Runs the data annotation rules of Model and reacts to field-change notifications
            // from the Input components below. Plain HTML inputs here do not send those
            // notifications themselves.
            __builder2.OpenComponent<DataAnnotationsValidator>(4);
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(5, "\r\n    ");
            // The hidden inputs render identity and audit values into the form; because the form
            // works on the same Model object, these values reach OnSave whether or not the inputs
            // change.
            __builder2.OpenElement(6, "input");
            __builder2.AddAttribute(7, "type", "hidden");
            __builder2.AddAttribute(8, "value", BindConverter.FormatValue(Model.Id));
            __builder2.AddAttribute(9, "onchange", EventCallback.Factory.CreateBinder(this, (string __value) => Model.Id = __value, Model.Id));
            __builder2.SetUpdatesAttributeName("value");
            __builder2.CloseElement();
            __builder2.AddMarkupContent(10, "\r\n    ");
            __builder2.OpenElement(11, "input");
            __builder2.AddAttribute(12, "type", "hidden");
            __builder2.AddAttribute(13, "value", BindConverter.FormatValue(Model.CreatedBy));
            __builder2.AddAttribute(14, "onchange", EventCallback.Factory.CreateBinder(this, (string __value) => Model.CreatedBy = __value, Model.CreatedBy));
            __builder2.SetUpdatesAttributeName("value");
            __builder2.CloseElement();
            __builder2.AddMarkupContent(15, "\r\n    ");
            __builder2.OpenElement(16, "input");
            __builder2.AddAttribute(17, "type", "hidden");
            __builder2.AddAttribute(18, "value", BindConverter.FormatValue(Model.CreatedOn));
            // The binder converts the hidden text back to DateTime? only if a change event fires;
            // otherwise CreatedOn keeps its loaded value.
            __builder2.AddAttribute(19, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime? __value) => Model.CreatedOn = __value, Model.CreatedOn));
            __builder2.SetUpdatesAttributeName("value");
            __builder2.CloseElement();
            __builder2.AddMarkupContent(20, "\r\n    ");
            // Unlike its neighbours, this input has an id and no change binder, so it only exposes
            // CompId to the page; the autocomplete options below name "CompId" in
            // FetchTriggerValue.
            __builder2.OpenElement(21, "input");
            __builder2.AddAttribute(22, "type", "hidden");
            __builder2.AddAttribute(23, "id", "CompId");
            __builder2.AddAttribute(24, "value", Model.CompId);
            __builder2.CloseElement();
            __builder2.AddMarkupContent(25, "\r\n    ");
            __builder2.OpenElement(26, "input");
            __builder2.AddAttribute(27, "type", "hidden");
            __builder2.AddAttribute(28, "value", BindConverter.FormatValue(Model.CompGroupId));
            __builder2.AddAttribute(29, "onchange", EventCallback.Factory.CreateBinder(this, (string __value) => Model.CompGroupId = __value, Model.CompGroupId));
            __builder2.SetUpdatesAttributeName("value");
            __builder2.CloseElement();
            __builder2.AddMarkupContent(30, "\r\n    ");
            __builder2.OpenElement(31, "input");
            __builder2.AddAttribute(32, "type", "hidden");
            __builder2.AddAttribute(33, "value", BindConverter.FormatValue(Model.Fk_StoreStockTranType_Name));
            __builder2.AddAttribute(34, "onchange", EventCallback.Factory.CreateBinder(this, (string __value) => Model.Fk_StoreStockTranType_Name = __value, Model.Fk_StoreStockTranType_Name));
            __builder2.SetUpdatesAttributeName("value");
            __builder2.CloseElement();
            __builder2.AddMarkupContent(35, "\r\n\r\n    ");
            // Outer flex container wrapping every visible field, in the order they are rendered.
            __builder2.OpenElement(36, "div");
            __builder2.AddAttribute(37, "class", "DyFx FxWp");
            __builder2.OpenElement(38, "div");
            __builder2.AddAttribute(39, "class", "FxWhFl100 Pg5");
            __builder2.OpenElement(40, "div");
            __builder2.AddAttribute(41, "class", "DyFx PnRe Wh100p Br1 BrRs5 TtBxPtDv CrBrTe");
            // A plain select instead of InputSelect, so a change runs OnStoreChanged, which also
            // reloads the location list. It does not notify the EditContext, so its validation
            // message refreshes only when the whole form is validated again.
            __builder2.OpenElement(42, "select");
            __builder2.AddAttribute(43, "value", Model.Fk_Store_Name_From);
            __builder2.AddAttribute(44, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnStoreChanged));
            __builder2.AddAttribute(45, "class", "TxBxCnAe Br0 ReFs");
            __builder2.AddAttribute(46, "style", "height: 35px;");
            // The placeholder has an empty value; choosing it sets Fk_Store_Name_From to an empty
            // string, and OnStoreChanged then skips the location request.
            __builder2.OpenElement(47, "option");
            __builder2.AddAttribute(48, "value");
            __builder2.AddContent(49, "Select Store");
            __builder2.CloseElement();

                // Until OnParametersSetAsync has filled this key, the select shows only the
                // placeholder, and a value already in Fk_Store_Name_From has no matching option to
                // show as selected.
                if(_dropdownCache.TryGetValue("Fk_Store_Name_From", out var lookup))
                {
                    foreach (var item in lookup)
                    {
                __builder2.OpenElement(50, "option");
                __builder2.AddAttribute(51, "value", item.Value);
                __builder2.AddContent(52, item.Text);
                __builder2.CloseElement();
                    }
                }

            __builder2.CloseElement();
            __builder2.AddMarkupContent(53, "\r\n\r\n\r\n                ");
            // Static markup whose onclick calls the page function OtherFieldsData with
            // 'StoreName'; the click is handled entirely in the page and no component method runs.
            __builder2.AddMarkupContent(54, "<div class=\"PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr\" onclick=\"OtherFieldsData(\'StoreName\');\"><i class=\"CT-PlusLine ToolTipButton PnRe\" id=\"AddNewBrandBtn\" ot=\'{\"Tt\":\"Add New Brand\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}\'></i></div>\r\n\r\n                ");
            __builder2.AddMarkupContent(55, "<label class=\"PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe10 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt\">\r\n                    Store\r\n                    <span class=\"CrRd\"> *</span></label>");
            __builder2.CloseElement();
            __builder2.AddMarkupContent(56, "\r\n            ");
            __builder2.OpenElement(57, "div");
            __builder2.AddAttribute(58, "class", "MnLt5 PgBm10 CrRd60Lt FtWt500");
            // Shows both the data annotation messages and any external message added for
            // Fk_Store_Name_From.
            __builder2.OpenComponent<ValidationMessage<string>>(59);
            __builder2.AddComponentParameter(60, "For", (Expression<Func<string>>)(() => Model.Fk_Store_Name_From));
            __builder2.CloseComponent();
            __builder2.CloseElement();
            __builder2.CloseElement();

                // The destination store block exists only for transaction types with IsTwoStore;
                // when it is hidden, Model.Fk_Store_Name_To keeps any value it already had.
                if (TranTypeData.IsTwoStore)
                {
                __builder2.OpenElement(61, "div");
                __builder2.AddAttribute(62, "class", "FxWhFl100 Pg5");
                __builder2.OpenElement(63, "div");
                __builder2.AddAttribute(64, "class", "DyFx PnRe Wh100p Br1 BrRs5 TtBxPtDv CrBrTe");
                // InputSelect with ValueExpression notifies the EditContext on change, so its
                // validation message updates as soon as a value is picked, unlike the source store
                // select above.
                __builder2.OpenComponent<InputSelect<string>>(65);
                __builder2.AddComponentParameter(66, "Value", Model.Fk_Store_Name_To);
                __builder2.AddComponentParameter(67, "ValueExpression", (Expression<Func<string>>)(() => Model.Fk_Store_Name_To));
                __builder2.AddComponentParameter(68, "id", "Fk_Store_Name_To");
                __builder2.AddComponentParameter(69, "class", "TxBxCnAe Br0 ReFs");
                __builder2.AddComponentParameter(70, "style", "height: 35px;");
                __builder2.AddComponentParameter(71, "ValueChanged", EventCallback.Factory.Create<string>(this, (string __value) => Model.Fk_Store_Name_To = __value));
                __builder2.AddComponentParameter(72, "ChildContent", (RenderFragment)((__builder3) => {
                    __builder3.AddMarkupContent(73, "<option value>Select Store</option>");

                        // Filled by the auto-populate step in OnParametersSetAsync only if
                        // Fk_Store_Name_To carries FormDropdownAttribute, since it is not in the
                        // dependent set.
                        if(_dropdownCache.TryGetValue("Fk_Store_Name_To", out var lookup))
                        {
                            foreach (var item in lookup)
                            {
                        __builder3.OpenElement(74, "option");
                        __builder3.AddAttribute(75, "value", item.Value);
                        __builder3.AddContent(76, item.Text);
                        __builder3.CloseElement();
                            }
                        }
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(77, "\r\n\r\n\r\n                    ");
                __builder2.AddMarkupContent(78, "<div class=\"PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr\" onclick=\"OtherFieldsData(\'StoreNameTo\');\"><i class=\"CT-PlusLine ToolTipButton PnRe\" id=\"AddNewBrandBtn\" ot=\'{\"Tt\":\"Add New Brand\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}\'></i></div>\r\n\r\n                    ");
                __builder2.OpenElement(79, "label");
                __builder2.AddAttribute(80, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe10 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                // The label text comes from GetDisplayName for the named property instead of the
                // fixed "Store" text used for the source store label.
                __builder2.AddContent(81, GetDisplayName(typeof(storestocktran), "Fk_Store_Name_To"));
                __builder2.AddMarkupContent(82, "\r\n                        ");
                __builder2.AddMarkupContent(83, "<span class=\"CrRd\"> *</span>");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(84, "\r\n                ");
                __builder2.OpenElement(85, "div");
                __builder2.AddAttribute(86, "class", "MnLt5 PgBm10 CrRd60Lt FtWt500");
                __builder2.OpenComponent<ValidationMessage<string>>(87);
                __builder2.AddComponentParameter(88, "For", (Expression<Func<string>>)(() => Model.Fk_Store_Name_To));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
                }

            // Item search column: the typed text drives the autocomplete, and the selected item id
            // is kept separately in the hidden Fk_Item_Name input.
            __builder2.OpenElement(89, "div");
            __builder2.AddAttribute(90, "class", "FxWhHf50 Pg5");
            __builder2.OpenElement(91, "div");
            __builder2.AddAttribute(92, "class", "PnRe Wh100p");
            __builder2.OpenElement(93, "input");
            __builder2.AddAttribute(94, "id", "SearchItem");
            __builder2.AddAttribute(95, "type", "text");
            __builder2.AddAttribute(96, "class", "TxBxCnAe FtSe14 CrBrTe");
            __builder2.AddAttribute(97, "placeholder", GetDisplayName(typeof(storestocktran), "SearchItem"));
            __builder2.AddAttribute(98, "autocomplete", "off");
            // Browsers fire keydown, then input, then keyup; the oninput binder below has
            // therefore already stored the new text in Model.SearchItem when ItemHandleKeyUp reads
            // it.
            __builder2.AddAttribute(99, "onkeyup", EventCallback.Factory.Create<KeyboardEventArgs>(this, ItemHandleKeyUp));
            // Only Tab is forwarded on keydown, so a Tab reaches the autocomplete before focus
            // leaves the box.
            __builder2.AddAttribute(100, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, ItemHandleKeyDown));
            __builder2.AddAttribute(101, "value", BindConverter.FormatValue(Model.SearchItem));
            // oninput rather than onchange, so Model.SearchItem follows every keystroke instead of
            // only on blur.
            __builder2.AddAttribute(102, "oninput", EventCallback.Factory.CreateBinder(this, (string __value) => Model.SearchItem = __value, Model.SearchItem));
            __builder2.SetUpdatesAttributeName("value");
            __builder2.CloseElement();
            __builder2.AddMarkupContent(103, "\r\n\r\n                ");
            // Holds the chosen item id, written by OnItemSelected and SearchItemCodeAsync, while
            // the visible box holds the display text.
            __builder2.OpenElement(104, "input");
            __builder2.AddAttribute(105, "id", "Fk_Item_Name");
            __builder2.AddAttribute(106, "type", "hidden");
            __builder2.AddAttribute(107, "autocomplete", "off");
            __builder2.AddAttribute(108, "required");
            __builder2.AddAttribute(109, "value", BindConverter.FormatValue(Model.Fk_Item_Name));
            __builder2.AddAttribute(110, "onchange", EventCallback.Factory.CreateBinder(this, (string __value) => Model.Fk_Item_Name = __value, Model.Fk_Item_Name));
            __builder2.SetUpdatesAttributeName("value");
            __builder2.CloseElement();
            __builder2.AddMarkupContent(111, "\r\n\r\n                ");
            __builder2.OpenElement(112, "label");
            __builder2.AddAttribute(113, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
            __builder2.AddContent(114, GetDisplayName(typeof(storestocktran), "SearchItem"));
            __builder2.AddMarkupContent(115, "\r\n                    ");
            __builder2.AddMarkupContent(116, "<span class=\"CrRd\"> *</span>\r\n                    ");
            // Static counter markup tied by data-for to the ItemCode box; no component code writes
            // to it.
            __builder2.AddMarkupContent(117, "<span class=\"charcount CrWe\" data-for=\"ItemCode\">0</span>");
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(118, "\r\n            ");
            __builder2.OpenElement(119, "div");
            __builder2.AddAttribute(120, "class", "MnLt5 PgBm10 CrRd60Lt FtWt500");
            __builder2.OpenComponent<ValidationMessage<string>>(121);
            // Validation targets the display text in SearchItem, not the hidden Fk_Item_Name id.
            __builder2.AddComponentParameter(122, "For", (Expression<Func<string>>)(() => Model.SearchItem));
            __builder2.CloseComponent();
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(123, "\r\n\r\n\r\n        ");
            __builder2.OpenElement(124, "div");
            __builder2.AddAttribute(125, "class", "FxWhHf50 Pg5");
            __builder2.OpenElement(126, "div");
            __builder2.AddAttribute(127, "class", "PnRe Wh100p");
            // The value is written one-way from Model.ItemCode and typing does not change the
            // model, so typed text stays on screen until ItemCode itself changes, for example
            // after an item is loaded.
            __builder2.OpenElement(128, "input");
            __builder2.AddAttribute(129, "id", "ItemCode");
            __builder2.AddAttribute(130, "type", "text");
            __builder2.AddAttribute(131, "class", "TxBxCnAe FtSe14 CrBrTe");
            __builder2.AddAttribute(132, "placeholder", GetDisplayName(typeof(storestocktran), "ItemCode"));
            __builder2.AddAttribute(133, "autocomplete", "off");
            __builder2.AddAttribute(134, "value", Model.ItemCode);
            // Each non-blank keystroke starts a separate search; typing "A12" sends requests for
            // "A", "A1" and "A12", and any of them that returns exactly one item selects it.
            __builder2.AddAttribute(135, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnItemCodeChanged));
            __builder2.CloseElement();
            __builder2.AddMarkupContent(136, "\r\n\r\n                ");
            __builder2.OpenElement(137, "label");
            __builder2.AddAttribute(138, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
            __builder2.AddContent(139, GetDisplayName(typeof(storestocktran), "ItemCode"));
            __builder2.AddMarkupContent(140, "\r\n                    ");
            __builder2.AddMarkupContent(141, "<span class=\"CrRd\"> *</span>");
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(142, "\r\n            ");
            __builder2.OpenElement(143, "div");
            __builder2.AddAttribute(144, "class", "MnLt5 PgBm10 CrRd60Lt FtWt500");
            __builder2.OpenComponent<ValidationMessage<string>>(145);
            __builder2.AddComponentParameter(146, "For", (Expression<Func<string>>)(() => Model.ItemCode));
            __builder2.CloseComponent();
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(147, "\r\n\r\n        ");
            __builder2.OpenElement(148, "div");
            __builder2.AddAttribute(149, "class", "FxWhFl100 Pg5");
            __builder2.OpenElement(150, "div");
            __builder2.AddAttribute(151, "class", "PnRe Wh100p");
            // Quantity is text, not a number input; the decimal? binder parses the text and leaves
            // Model.Quantity unchanged when it cannot be parsed.
            __builder2.OpenElement(152, "input");
            __builder2.AddAttribute(153, "id", "Quantity");
            __builder2.AddAttribute(154, "type", "text");
            __builder2.AddAttribute(155, "class", "TxBxCnAe FtSe14 CrBrTe");
            __builder2.AddAttribute(156, "placeholder", GetDisplayName(typeof(storestocktran), "Quantity"));
            __builder2.AddAttribute(157, "autocomplete", "off");
            __builder2.AddAttribute(158, "required");
            __builder2.AddAttribute(159, "value", BindConverter.FormatValue(Model.Quantity));
            // The total is recalculated on every keystroke, so the read-only total field keeps up
            // with typing. The typed text is not taken as the box's value (no SetUpdatesAttributeName), so
            // "2." stays as typed instead of being written back as "2" (Price below the same).
            __builder2.AddAttribute(160, "oninput", EventCallback.Factory.CreateBinder(this, (decimal? __value) => { Model.Quantity = __value; CalculateItemTotal(); return Task.CompletedTask; }, Model.Quantity));
            __builder2.CloseElement();
            __builder2.AddMarkupContent(161, "\r\n\r\n                ");
            __builder2.OpenElement(162, "label");
            __builder2.AddAttribute(163, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
            __builder2.AddContent(164, GetDisplayName(typeof(storestocktran), "Quantity"));
            __builder2.AddMarkupContent(165, "\r\n                    ");
            __builder2.AddMarkupContent(166, "<span class=\"CrRd\"> *</span>");
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(167, "\r\n            ");
            __builder2.OpenElement(168, "div");
            __builder2.AddAttribute(169, "class", "MnLt5 PgBm10 CrRd60Lt FtWt500");
            __builder2.OpenComponent<ValidationMessage<decimal?>>(170);
            __builder2.AddComponentParameter(171, "For", (Expression<Func<decimal?>>)(() => Model.Quantity));
            __builder2.CloseComponent();
            __builder2.CloseElement();
            __builder2.CloseElement();

                // The date field appears only for transaction types with ShowDated; the date
                // picker is attached to the element id "Dated" in OnAfterRenderAsync on the first
                // render.
                if (TranTypeData.ShowDated)
                {
                __builder2.OpenElement(172, "div");
                __builder2.AddAttribute(173, "class", "FxWhFl100 Pg5");
                __builder2.OpenElement(174, "div");
                __builder2.AddAttribute(175, "class", "PnRe Wh100p");
                __builder2.OpenElement(176, "input");
                __builder2.AddAttribute(177, "id", "Dated");
                __builder2.AddAttribute(178, "type", "text");
                __builder2.AddAttribute(179, "class", "TxBxCnAe FtSe14 CrBrTe");
                __builder2.AddAttribute(180, "placeholder", GetDisplayName(typeof(storestocktran), "Dated"));
                // Printed with a day without leading zero, a two-digit month and a four-digit
                // year, which matches the first format SetDatedValue tries, so a shown date parses
                // back unchanged.
                __builder2.AddAttribute(181, "value", Model.Dated.HasValue ? Model.Dated.Value.ToString("d-MM-yyyy") : "");
                // Uses onchange with a custom parser instead of a binder, so several date
                // spellings are accepted and a failed parse leaves Model.Dated as it was.
                __builder2.AddAttribute(182, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, SetDatedValue));
                __builder2.AddAttribute(183, "autocomplete", "off");
                __builder2.AddAttribute(184, "required");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(185, "\r\n\r\n                    ");
                __builder2.OpenElement(186, "label");
                __builder2.AddAttribute(187, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                __builder2.AddContent(188, GetDisplayName(typeof(storestocktran), "Dated"));
                __builder2.AddMarkupContent(189, "\r\n                        ");
                __builder2.AddMarkupContent(190, "<span class=\"CrRd\"> *</span>");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(191, "\r\n                ");
                __builder2.OpenElement(192, "div");
                __builder2.AddAttribute(193, "class", "MnLt5 PgBm10 CrRd60Lt FtWt500");
                __builder2.OpenComponent<ValidationMessage<DateTime?>>(194);
                __builder2.AddComponentParameter(195, "For", (Expression<Func<DateTime?>>)(() => Model.Dated));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
                }

                // The reason select is rendered only for transaction types with IsReason; its
                // options come from the auto-populated cache entry of the same name.
                if (TranTypeData.IsReason)
                {
                __builder2.OpenElement(196, "div");
                __builder2.AddAttribute(197, "class", "FxWhFl100 Pg5");
                __builder2.OpenElement(198, "div");
                __builder2.AddAttribute(199, "class", "DyFx PnRe Wh100p Br1 BrRs5 TtBxPtDv CrBrTe");
                __builder2.OpenComponent<InputSelect<string>>(200);
                __builder2.AddComponentParameter(201, "id", "Fk_StoreStockTranTypeReason_Name");
                __builder2.AddComponentParameter(202, "class", "TxBxCnAe Br0 ReFs");
                __builder2.AddComponentParameter(203, "style", "height: 35px;");
                __builder2.AddComponentParameter(205, "Value", Model.Fk_StoreStockTranTypeReason_Name);
                __builder2.AddComponentParameter(206, "ValueChanged", EventCallback.Factory.Create<string>(this, (string __value) => Model.Fk_StoreStockTranTypeReason_Name = __value));
                __builder2.AddComponentParameter(207, "ValueExpression", (Expression<Func<string>>)(() => Model.Fk_StoreStockTranTypeReason_Name));
                __builder2.AddComponentParameter(208, "ChildContent", (RenderFragment)((__builder3) => {
                    __builder3.AddMarkupContent(209, "<option value>Select Reason</option>");

                        if(_dropdownCache.TryGetValue("Fk_StoreStockTranTypeReason_Name", out var lookup))
                        {
                            foreach (var item in lookup)
                            {
                        __builder3.OpenElement(210, "option");
                        __builder3.AddAttribute(211, "value", item.Value);
                        __builder3.AddContent(212, item.Text);
                        __builder3.CloseElement();
                            }
                        }
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(213, "\r\n\r\n                    ");
                __builder2.AddMarkupContent(214, "<div class=\"PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr\" onclick=\"OtherFieldsData(\'TranTypeReason\');\"><i class=\"CT-PlusLine ToolTipButton PnRe\" id=\"AddNewBrandBtn\" ot=\'{\"Tt\":\"Add New Brand\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}\'></i></div>\r\n\r\n                    ");
                __builder2.OpenElement(215, "label");
                __builder2.AddAttribute(216, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe10 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                __builder2.AddContent(217, GetDisplayName(typeof(storestocktran), "Fk_StoreStockTranTypeReason_Name"));
                __builder2.AddMarkupContent(218, "\r\n                        ");
                __builder2.AddMarkupContent(219, "<span class=\"CrRd\"> *</span>");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(220, "\r\n                ");
                __builder2.OpenElement(221, "div");
                __builder2.AddAttribute(222, "class", "MnLt5 PgBm10 CrRd60Lt FtWt500");
                __builder2.OpenComponent<ValidationMessage<string>>(223);
                __builder2.AddComponentParameter(224, "For", (Expression<Func<string>>)(() => Model.Fk_StoreStockTranTypeReason_Name));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
                }

                // ShowMinStockDiv starts false and is set only by GetMinMax, so this field appears
                // only after an item has been picked for a chosen store whose store item has no
                // MinStock.
                if (ShowMinStockDiv)
                {
                __builder2.OpenElement(225, "div");
                __builder2.AddAttribute(226, "class", "FxWhFl100 Pg5");
                __builder2.OpenElement(227, "div");
                __builder2.AddAttribute(228, "class", "PnRe Wh100p");
                __builder2.OpenElement(229, "input");
                __builder2.AddAttribute(230, "id", "MinStock");
                __builder2.AddAttribute(231, "type", "text");
                __builder2.AddAttribute(232, "class", "TxBxCnAe FtSe14 CrBrTe");
                __builder2.AddAttribute(233, "placeholder", GetDisplayName(typeof(storestocktran), "MinStock"));
                __builder2.AddAttribute(234, "autocomplete", "off");
                __builder2.AddAttribute(235, "required");
                __builder2.AddAttribute(236, "value", BindConverter.FormatValue(Model.MinStock));
                // onchange binder: the value is parsed to decimal? when the box loses focus, not
                // on every keystroke.
                __builder2.AddAttribute(237, "onchange", EventCallback.Factory.CreateBinder(this, (decimal? __value) => Model.MinStock = __value, Model.MinStock));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(238, "\r\n\r\n                    ");
                __builder2.OpenElement(239, "label");
                __builder2.AddAttribute(240, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                __builder2.AddContent(241, GetDisplayName(typeof(storestocktran), "MinStock"));
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(242, "\r\n                ");
                __builder2.OpenElement(243, "div");
                __builder2.AddAttribute(244, "class", "MnLt5 PgBm10 CrRd60Lt FtWt500");
                __builder2.OpenComponent<ValidationMessage<decimal?>>(245);
                __builder2.AddComponentParameter(246, "For", (Expression<Func<decimal?>>)(() => Model.MinStock));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
                }

                // Same rule as the minimum field, driven by a missing MaxStock on the store item.
                if (ShowMaxStockDiv)
                {
                __builder2.OpenElement(247, "div");
                __builder2.AddAttribute(248, "class", "FxWhFl100 Pg5");
                __builder2.OpenElement(249, "div");
                __builder2.AddAttribute(250, "class", "PnRe Wh100p");
                __builder2.OpenElement(251, "input");
                __builder2.AddAttribute(252, "id", "MaxStock");
                __builder2.AddAttribute(253, "type", "text");
                __builder2.AddAttribute(254, "class", "TxBxCnAe FtSe14 CrBrTe");
                __builder2.AddAttribute(255, "placeholder", GetDisplayName(typeof(storestocktran), "MaxStock"));
                __builder2.AddAttribute(256, "autocomplete", "off");
                __builder2.AddAttribute(257, "required");
                __builder2.AddAttribute(258, "value", BindConverter.FormatValue(Model.MaxStock));
                __builder2.AddAttribute(259, "onchange", EventCallback.Factory.CreateBinder(this, (decimal? __value) => Model.MaxStock = __value, Model.MaxStock));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(260, "\r\n\r\n                    ");
                __builder2.OpenElement(261, "label");
                __builder2.AddAttribute(262, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                __builder2.AddContent(263, GetDisplayName(typeof(storestocktran), "MaxStock"));
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(264, "\r\n                ");
                __builder2.OpenElement(265, "div");
                __builder2.AddAttribute(266, "class", "MnLt5 PgBm10 CrRd60Lt FtWt500");
                __builder2.OpenComponent<ValidationMessage<decimal?>>(267);
                __builder2.AddComponentParameter(268, "For", (Expression<Func<decimal?>>)(() => Model.MaxStock));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
                }

                // The selling price field appears only with ShowItemSellingPrice; like Quantity,
                // each keystroke recomputes ItemSPTotal.
                if (TranTypeData.ShowItemSellingPrice)
                {
                __builder2.OpenElement(269, "div");
                __builder2.AddAttribute(270, "class", "FxWhFl100 Pg5");
                __builder2.OpenElement(271, "div");
                __builder2.AddAttribute(272, "class", "PnRe Wh100p");
                __builder2.OpenElement(273, "input");
                __builder2.AddAttribute(274, "id", "Price");
                __builder2.AddAttribute(275, "type", "text");
                __builder2.AddAttribute(276, "class", "TxBxCnAe FtSe14 CrBrTe");
                __builder2.AddAttribute(277, "placeholder", GetDisplayName(typeof(storestocktran), "ItemSellingPrice"));
                __builder2.AddAttribute(278, "autocomplete", "off");
                __builder2.AddAttribute(279, "required");
                __builder2.AddAttribute(280, "value", BindConverter.FormatValue(Model.ItemSellingPrice));
                __builder2.AddAttribute(281, "oninput", EventCallback.Factory.CreateBinder(this, (decimal? __value) => { Model.ItemSellingPrice = __value; CalculateItemTotal(); return Task.CompletedTask; }, Model.ItemSellingPrice));
                __builder2.CloseElement();
                __builder2.AddMarkupContent(282, "\r\n\r\n                    ");
                __builder2.OpenElement(283, "label");
                __builder2.AddAttribute(284, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                __builder2.AddContent(285, GetDisplayName(typeof(storestocktran), "ItemSellingPrice"));
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(286, "\r\n                ");
                __builder2.OpenElement(287, "div");
                __builder2.AddAttribute(288, "class", "MnLt5 PgBm10 CrRd60Lt FtWt500");
                __builder2.OpenComponent<ValidationMessage<decimal?>>(289);
                __builder2.AddComponentParameter(290, "For", (Expression<Func<decimal?>>)(() => Model.ItemSellingPrice));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
                }

                // Display-only total: the disabled attribute stops user edits, and the shown value
                // changes only when CalculateItemTotal writes Model.ItemSPTotal and the form
                // renders again.
                if (TranTypeData.ShowItemSPTotal)
                {
                __builder2.OpenElement(291, "div");
                __builder2.AddAttribute(292, "class", "FxWhFl100 Pg5");
                __builder2.OpenElement(293, "div");
                __builder2.AddAttribute(294, "class", "PnRe Wh100p");
                __builder2.OpenElement(295, "input");
                __builder2.AddAttribute(296, "id", "ItemTotal");
                __builder2.AddAttribute(297, "type", "text");
                __builder2.AddAttribute(298, "class", "TxBxCnAe FtSe14 CrBrTe RdOyTtBx");
                __builder2.AddAttribute(299, "placeholder", GetDisplayName(typeof(storestocktran), "ItemSPTotal"));
                __builder2.AddAttribute(300, "autocomplete", "off");
                __builder2.AddAttribute(301, "disabled");
                __builder2.AddAttribute(302, "value", BindConverter.FormatValue(Model.ItemSPTotal));
                __builder2.AddAttribute(303, "onchange", EventCallback.Factory.CreateBinder(this, (decimal? __value) => Model.ItemSPTotal = __value, Model.ItemSPTotal));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(304, "\r\n\r\n                    ");
                __builder2.OpenElement(305, "label");
                __builder2.AddAttribute(306, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                __builder2.AddContent(307, GetDisplayName(typeof(storestocktran), "ItemSPTotal"));
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(308, "\r\n                ");
                __builder2.OpenElement(309, "div");
                __builder2.AddAttribute(310, "class", "MnLt5 PgBm10 CrRd60Lt FtWt500");
                __builder2.OpenComponent<ValidationMessage<decimal?>>(311);
                __builder2.AddComponentParameter(312, "For", (Expression<Func<decimal?>>)(() => Model.ItemSPTotal));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
                }

                // Lot number is free text bound on change; hiding the block leaves any existing
                // LotNo in the model.
                if (TranTypeData.ShowLotNo)
                {
                __builder2.OpenElement(313, "div");
                __builder2.AddAttribute(314, "class", "FxWhFl100 Pg5");
                __builder2.OpenElement(315, "div");
                __builder2.AddAttribute(316, "class", "PnRe Wh100p");
                __builder2.OpenElement(317, "input");
                __builder2.AddAttribute(318, "id", "LotNo");
                __builder2.AddAttribute(319, "type", "text");
                __builder2.AddAttribute(320, "class", "TxBxCnAe FtSe14 CrBrTe");
                __builder2.AddAttribute(321, "placeholder", GetDisplayName(typeof(storestocktran), "LotNo"));
                __builder2.AddAttribute(322, "autocomplete", "off");
                __builder2.AddAttribute(323, "value", BindConverter.FormatValue(Model.LotNo));
                __builder2.AddAttribute(324, "onchange", EventCallback.Factory.CreateBinder(this, (string __value) => Model.LotNo = __value, Model.LotNo));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(325, "\r\n\r\n                    ");
                __builder2.OpenElement(326, "label");
                __builder2.AddAttribute(327, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                __builder2.AddContent(328, GetDisplayName(typeof(storestocktran), "LotNo"));
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(329, "\r\n                ");
                __builder2.OpenElement(330, "div");
                __builder2.AddAttribute(331, "class", "MnLt5 PgBm10 CrRd60Lt FtWt500");
                __builder2.OpenComponent<ValidationMessage<string>>(332);
                __builder2.AddComponentParameter(333, "For", (Expression<Func<string>>)(() => Model.LotNo));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
                }

                // The location select is shown only with ShowStoreLocation; its list depends on
                // the source store and is loaded by OnParametersSetAsync or OnStoreChanged.
                if (TranTypeData.ShowStoreLocation)
                {
                __builder2.OpenElement(334, "div");
                __builder2.AddAttribute(335, "class", "FxWhFl100 Pg5");
                __builder2.OpenElement(336, "div");
                __builder2.AddAttribute(337, "class", "DyFx PnRe Wh100p Br1 BrRs5 TtBxPtDv CrBrTe");
                __builder2.OpenComponent<InputSelect<string>>(338);
                __builder2.AddComponentParameter(339, "id", "Fk_StoreLocation_Name");
                __builder2.AddComponentParameter(340, "class", "TxBxCnAe Br0 ReFs");
                __builder2.AddComponentParameter(341, "style", "height: 35px;");
                // Disabled exactly while the cache lacks the location key: before a store is
                // picked, after the placeholder store is picked, or while the location request is
                // still running.
                __builder2.AddComponentParameter(342, "disabled", !_dropdownCache.ContainsKey("Fk_StoreLocation_Name"));
                __builder2.AddComponentParameter(343, "Value", Model.Fk_StoreLocation_Name);
                __builder2.AddComponentParameter(344, "ValueChanged", EventCallback.Factory.Create<string>(this, (string __value) => Model.Fk_StoreLocation_Name = __value));
                __builder2.AddComponentParameter(345, "ValueExpression", (Expression<Func<string>>)(() => Model.Fk_StoreLocation_Name));
                __builder2.AddComponentParameter(346, "ChildContent", (RenderFragment)((__builder3) => {
                    // OnStoreChanged sets Fk_StoreLocation_Name to null before the new list
                    // arrives, so the select falls back to this placeholder instead of keeping a
                    // location from the previous store.
                    __builder3.AddMarkupContent(347, "<option value>Select Store Location</option>");

                        if(_dropdownCache.TryGetValue("Fk_StoreLocation_Name", out var lookup))
                        {
                            foreach (var item in lookup)
                            {
                        __builder3.OpenElement(348, "option");
                        __builder3.AddAttribute(349, "value", item.Value);
                        __builder3.AddContent(350, item.Text);
                        __builder3.CloseElement();
                            }
                        }
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(351, "\r\n\r\n                    ");
                __builder2.AddMarkupContent(352, "<div class=\"PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr\" onclick=\"OtherFieldsData(\'StoreLocationName\');\"><i class=\"CT-PlusLine ToolTipButton PnRe\" id=\"AddNewBrandBtn\" ot=\'{\"Tt\":\"Add New Brand\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}\'></i></div>\r\n\r\n                    ");
                __builder2.OpenElement(353, "label");
                __builder2.AddAttribute(354, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe10 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                __builder2.AddContent(355, GetDisplayName(typeof(storestocktran), "Fk_StoreLocation_Name"));
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(356, "\r\n                ");
                __builder2.OpenElement(357, "div");
                __builder2.AddAttribute(358, "class", "MnLt5 PgBm10 CrRd60Lt FtWt500");
                __builder2.OpenComponent<ValidationMessage<string>>(359);
                __builder2.AddComponentParameter(360, "For", (Expression<Func<string>>)(() => Model.Fk_StoreLocation_Name));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
                }

                // A textarea bound on change to LocationDescription, shown only with
                // ShowLocationDescription.
                if (TranTypeData.ShowLocationDescription)
                {
                __builder2.OpenElement(361, "div");
                __builder2.AddAttribute(362, "class", "FxWhFl100 Pg5");
                __builder2.OpenElement(363, "div");
                __builder2.AddAttribute(364, "class", "PnRe Wh100p");
                __builder2.OpenElement(365, "textarea");
                __builder2.AddAttribute(366, "id", "LocationDescription");
                __builder2.AddAttribute(367, "type", "text");
                __builder2.AddAttribute(368, "class", "TxBxCnAe FtSe14 CrBrTe");
                __builder2.AddAttribute(369, "placeholder", GetDisplayName(typeof(storestocktran), "LocationDescription"));
                __builder2.AddAttribute(370, "autocomplete", "off");
                __builder2.AddAttribute(371, "value", BindConverter.FormatValue(Model.LocationDescription));
                __builder2.AddAttribute(372, "onchange", EventCallback.Factory.CreateBinder(this, (string __value) => Model.LocationDescription = __value, Model.LocationDescription));
                __builder2.SetUpdatesAttributeName("value");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(373, "\r\n\r\n                    ");
                __builder2.OpenElement(374, "label");
                __builder2.AddAttribute(375, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                __builder2.AddContent(376, GetDisplayName(typeof(storestocktran), "LocationDescription"));
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(377, "\r\n                ");
                __builder2.OpenElement(378, "div");
                __builder2.AddAttribute(379, "class", "MnLt5 PgBm10 CrRd60Lt FtWt500");
                __builder2.OpenComponent<ValidationMessage<string>>(380);
                __builder2.AddComponentParameter(381, "For", (Expression<Func<string>>)(() => Model.LocationDescription));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
                }

            // Remarks is the only optional field that is always rendered, whatever the transaction
            // type.
            __builder2.OpenElement(382, "div");
            __builder2.AddAttribute(383, "class", "FxWhFl100 Pg5");
            __builder2.OpenElement(384, "div");
            __builder2.AddAttribute(385, "class", "PnRe Wh100p");
            __builder2.OpenElement(386, "input");
            __builder2.AddAttribute(387, "id", "Remarks");
            __builder2.AddAttribute(388, "type", "text");
            __builder2.AddAttribute(389, "class", "TxBxCnAe FtSe14 CrBrTe");
            __builder2.AddAttribute(390, "placeholder", GetDisplayName(typeof(storestocktran), "Remarks"));
            __builder2.AddAttribute(391, "autocomplete", "off");
            __builder2.AddAttribute(392, "value", BindConverter.FormatValue(Model.Remarks));
            __builder2.AddAttribute(393, "onchange", EventCallback.Factory.CreateBinder(this, (string __value) => Model.Remarks = __value, Model.Remarks));
            __builder2.SetUpdatesAttributeName("value");
            __builder2.CloseElement();
            __builder2.AddMarkupContent(394, "\r\n\r\n                ");
            __builder2.OpenElement(395, "label");
            __builder2.AddAttribute(396, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
            __builder2.AddContent(397, GetDisplayName(typeof(storestocktran), "Remarks"));
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(398, "\r\n            ");
            __builder2.OpenElement(399, "div");
            __builder2.AddAttribute(400, "class", "MnLt5 PgBm10 CrRd60Lt FtWt500");
            __builder2.OpenComponent<ValidationMessage<string>>(401);
            __builder2.AddComponentParameter(402, "For", (Expression<Func<string>>)(() => Model.Remarks));
            __builder2.CloseComponent();
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(403, "\r\n\r\n    ");
            __builder2.OpenElement(404, "div");
            __builder2.AddAttribute(405, "class", "DyFx Wh100p Gp5 MnTp20");
            // The Save button is static markup of type submit, so it starts EditForm validation;
            // it has no click handler of its own.
            __builder2.AddMarkupContent(406, "<div><button type=\"submit\" class=\"Bn Pg5 Br2 CrBrGn CrBdGn80Lt CrGn30Lt HrTmSeo94\"><i class=\"CT-AddFile\"></i>&nbsp;Save</button></div>\r\n\r\n        ");
            __builder2.OpenElement(407, "div");
            __builder2.AddAttribute(408, "class", "FxGw1 DyFx FxJyCtFxEd");
            __builder2.OpenElement(409, "button");
            // Cancel leaves without saving and goes back to the list route for this company,
            // transaction type and active module. Any changes to Model stay on the object the
            // parent holds.
            __builder2.AddAttribute(410, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => {
                Nav.NavigateTo($"/indexstocktran/storestocktran/{comp.Id}/{TranTypeData.Id}/{TranTypeName}?module={this.LayoutState.ActiveModule}", forceLoad: false);
            }));
            __builder2.AddAttribute(411, "type", "button");
            __builder2.AddAttribute(412, "class", "Bn Pg5 Br2 CrBrRd CrBdRd80Lt CrRd30Lt HrTmSeo94");
            __builder2.AddMarkupContent(413, "<i class=\"CT-CancelCircleLine\"></i>&nbsp;Cancel");
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.CloseElement();
        }));
        __builder.CloseComponent();
    }

    /* Parameters Start */
    [Parameter] public bool IsJsReady { get; set; }
    /// <summary>
    /// Passed through to the list route built by the Cancel button.
    /// </summary>
    [Parameter] public string TranTypeName { get; set; } = default!;
    /// <summary>
    /// Read on every render for the visibility flags and by Cancel for its Id; it must not be null
    /// when rendering starts.
    /// </summary>
    [Parameter] public storestocktrantype TranTypeData { get; set; } = default!;
    /* Parameters End */
    /* Text Format and send value START */
    protected override async Task OnParametersSetAsync()
    {
        // Runs on every parameter set; only a new Model reference rebuilds the form state, so
        // re-renders of the parent that pass the same object keep all messages and caches.
        if (!ReferenceEquals(_lastModel, Model))
        {
            _lastModel = Model;
            // A new EditContext drops the field states and DataAnnotations messages of the
            // previous model.
            _editContext = new EditContext(Model);
            _messageStore = new Microsoft.AspNetCore.Components.Forms.ValidationMessageStore(_editContext);
            _editContext.OnValidationRequested += (_, _) => _messageStore.Clear(); // a server refusal holds until the next save
            // Makes the dropdown loading below run again for the new model, even if the previous
            // model had already loaded its lists.
            _dropdownLoaded = false; // Reset flag for new model
        }
        // Lists load at most once per model; later parameter sets with the same Model return here.
        if (_dropdownLoaded) return;
        // CompId is read by reflection; while it is null the method returns without setting
        // _dropdownLoaded, so loading is tried again on the next parameter set.
        if (Model.GetType().GetProperty("CompId")?.GetValue(Model) == null) return;

       // Clear existing cache to prevent duplicates
        _dropdownCache.Clear(); 
    
        // Step 1: Auto-populate static dropdowns
        var dependentProps = new HashSet<string> { "Fk_StoreLocation_Name" };
        // Selects every public property carrying FormDropdownAttribute except those in
        // dependentProps, which need a chosen store before their list means anything.
        var autoPopProps = Model.GetType().GetProperties()
                                                 .Where(p => p.GetCustomAttribute<FormDropdownAttribute>() != null && !dependentProps.Contains(p.Name));
        foreach (var prop in autoPopProps)
        {
            // Requests run one after another; the first unfinished await lets a render happen, so
            // some selects may show only their placeholder until all lists have arrived.
            _dropdownCache[prop.Name] = await DropdownService.GetDropdownAsync(Model, prop);
        }

        // Step 2: Load dependent dropdowns if a store is already selected
        if (!string.IsNullOrEmpty(Model.Fk_Store_Name_From))
        {
            // Reached only when the model already has a source store, typically when an existing
            // record is opened, so its saved location has options to show.
            var curProperty = typeof(storestocktran).GetProperty("Fk_StoreLocation_Name");
            _dropdownCache["Fk_StoreLocation_Name"] = await DropdownService.GetDropdownAsync(Model, curProperty);
        }

        // Set only after every awaited request has succeeded; if a request throws, the flag stays
        // false and the next parameter set loads again.
        _dropdownLoaded = true;
    }
    /// <summary>
    /// Handles the source store select; the order is store value first, then clearing the location,
    /// then reloading, so the location request is built from the new store.
    /// </summary>
    private async Task OnStoreChanged(ChangeEventArgs e)
    {
        // The placeholder option gives an empty string here, not null.
        Model.Fk_Store_Name_From = e.Value?.ToString();

        // Clear old location selection and local cache
        Model.Fk_StoreLocation_Name = null;
        // Removing the key disables the location select until the new list arrives; an empty store
        // leaves it disabled.
        _dropdownCache.Remove("Fk_StoreLocation_Name");

        // Fetch updated location list
        if (!string.IsNullOrEmpty(Model.Fk_Store_Name_From))
        {
            var curProperty = typeof(storestocktran).GetProperty("Fk_StoreLocation_Name");
            // GetDropdownAsync is given the whole Model, so the list is built from the
            // just-assigned Fk_Store_Name_From.
            _dropdownCache["Fk_StoreLocation_Name"] = await DropdownService.GetDropdownAsync(Model, curProperty);
        }

        StateHasChanged();
    }
    
    /// <summary>
    /// Use this method to add duplicate error with red underline
    /// </summary>
    /// <param name="fieldName"></param>
    /// <param name="message"></param>
    public void AddDuplicateError(string fieldName, string message)
    {
        // Both fields are null until OnParametersSetAsync first runs, so a call before that is
        // ignored.
        if (_editContext is null || _messageStore is null)
            return;

        // Clears every external message, not just this field's, so after this call the form shows
        // only this one duplicate error.
        _messageStore.Clear();
        // The field is identified by property name on the edit context's model, which must match a
        // Model property for the ValidationMessage for that property to show it.
        _messageStore.Add(_editContext.Field(fieldName), message);
        // ValidationMessage components re-read the stores only after this notification; without it
        // the message would not appear until the next validation.
        _editContext.NotifyValidationStateChanged();
    }

    /// <summary>
    /// Use this method to add custom error messege with red underline
    /// </summary>
    /// <param name="propertyName"></param>
    /// <param name="message"></param>
    /// <returns></returns>
    public async Task AddValidationMessage(string propertyName, string message)
    {
        if (_editContext is null || _messageStore is null)
            return;

        // Unlike AddDuplicateError, only this field's earlier external message is replaced;
        // messages on other fields stay.
        var field = _editContext.Field(propertyName);
        _messageStore.Clear(field);
        _messageStore.Add(field, message);
        _editContext.NotifyValidationStateChanged();
    }

    /// <summary>
    /// Reached only from OnValidSubmit, so Model has already passed validation including any
    /// external messages.
    /// </summary>
    private async Task Submit()
    {
        // While IsJsReady is false a valid submit does nothing and gives no feedback.
        if (!IsJsReady)
            return;

        // The parent receives the same Model instance that the form edits.
        await OnSave.InvokeAsync(Model);
    }
    /* Text Format and send value ENDS */

    /* Autocomplete events starts */
    DotNetObjectReference<CreateOrEditSkTn>? _dotNetRef;
    /// <summary>
    /// Script setup needs the rendered elements, so it runs once after the first render.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender) 
        {
            // The reference lets the script call the JSInvokable methods on this instance; it is
            // kept in a field so Dispose can release it.
            _dotNetRef = DotNetObjectReference.Create(this);
            // Registers the reference under the element id "SearchItem", the same id as the search
            // box and the Id in _options.
            await JS.InvokeVoidAsync("registerAutocompleteDotNet", "SearchItem", _dotNetRef);
            // Attaches the date picker to the element with id "Dated"; that element exists at this
            // point only if ShowDated was true on the first render.
            await JS.InvokeVoidAsync("CT.CeCr", new
            {
                Element = new { Id = "Dated" },
                NextIcon = "CT-ArrowRightCircleSolid",
                PrevIcon = "CT-ArrowLeftCircleSolid",
                Size = new { Width = "70vw", Height = "250px", FontSize = "300px" },
                ZIndex = new { z = 0, g = 0 },
                IconStyle = "FxCr FtSe10 CrBe",
                FooterTemplateElementName = new { Name = "RenderBody" }
            });
        }
    }
    /// <summary>
    /// Built once in OnInitialized and passed unchanged on every key event.
    /// </summary>
    private object _options;
    protected override void OnInitialized()
    {
        // Id and DotnetMethodName must match the search box id and the JSInvokable
        // SearchItemNameUI below; ApiName matches the client name used for the HTTP calls in this
        // component.
        _options = new
        {
            MinLength = 2,
            Id = "SearchItem",
            DotnetMethodName = "SearchItemNameUI",
            FetchTriggerValue = new List<string>() { "CompId" },
            StaticData = false,
            ApiName = "APIPos",
            ApiPath = "Item/SearchItemName",
            Container = "ItemNameSearch"
        };
    }
    /// <summary>
    /// Forwards the current search text and the key name on every key release; filtering, MinLength
    /// and list display are handled by initAutoComplete.
    /// </summary>
    private async Task ItemHandleKeyUp(KeyboardEventArgs e)
    {
        await JS.InvokeVoidAsync("initAutoComplete", _options, Model.SearchItem, e.Key);
    }
    /// <summary>
    /// Other keys are ignored here and reach the autocomplete on keyup instead.
    /// </summary>
    private async Task ItemHandleKeyDown(KeyboardEventArgs e)
    {
        if (e.Key == "Tab")
        {
            await JS.InvokeVoidAsync("initAutoComplete", _options, Model.SearchItem, "Tab");
        }
    }
    [Inject] public AutocompleteService AutocompleteService { get; set; }
    /// <summary>
    /// Called from the script with the API name and URL it has built; the result is returned to the
    /// script unchanged.
    /// </summary>
    [JSInvokable]
    public async Task<List<object>?> SearchItemNameUI(string apiname, string apiurl) => await AutocompleteService.FetchSearchDataAsync(apiname, apiurl);
    
    /// <summary>
    /// Payload the script sends with OnItemSelected: the item id and the text to show in the search
    /// box.
    /// </summary>
    public record SelectedItemDto(
        string Id,
        string Text
    );
    /// <summary>
    /// Entry point for a picked item, called from the script and also from SearchItemCodeAsync; it
    /// loads details and then checks min/max stock.
    /// </summary>
    [JSInvokable("OnItemSelected")]
    public async Task OnItemSelected(SelectedItemDto item)
    {
        // Set the selected item's ID in the model
        Model.Fk_Item_Name = item.Id;

        // Set the search box with the display text (code + name)
        Model.SearchItem = item.Text;

        // Creates a client named "APIPos" through ApiFactory for each call; the two flags are
        // passed as given.
        var client = await ApiFactory.CreateClient("APIPos", false, true);
        // The URL is item id then comp.Id joined by slashes; ResponseHeadersRead lets the body be
        // read as a stream below.
        var response = await client.GetAsync("Item/ItemDetails/" + item.Id + "/" + comp.Id, HttpCompletionOption.ResponseHeadersRead);
        // The body stream is opened before the status check; on failure it is not read.
        var stream = await response.Content.ReadAsStreamAsync();

        if (response.IsSuccessStatusCode)
        {
            // Case-insensitive property matching lets differently cased JSON names fill the item
            // properties.
            var ItemDetail = await JsonSerializer.DeserializeAsync<item?>(
                    stream,
                    new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull, PropertyNameCaseInsensitive = true });

            // Setting ItemCode makes the ItemCode box show the code of the picked item on the next
            // render.
            Model.ItemCode = ItemDetail.ItemCode;

            // The parent gets the item, then its inventory list, and only then is the min/max
            // lookup started, which may reveal the stock fields.
            await LoadItemDetail.InvokeAsync(ItemDetail);
            await LoadItemInventory.InvokeAsync(ItemDetail.ItemInventoryList);
            await GetMinMax(Model.Fk_Item_Name);
        }
        else
        { 
            // On a failed details request, the id and text set above remain in the model.
            await JS.InvokeVoidAsync("PopUpError");
        }
        // Methods called from the script are not event callbacks, so no render would follow on its
        // own; this shows the new ItemCode and stock fields.
        StateHasChanged();
    }
    private async Task OnItemCodeChanged(ChangeEventArgs e)
    {
        // A null value becomes null and a blank code returns early, so clearing the box sends no
        // request.
        var code = e.Value?.ToString();

        if (string.IsNullOrWhiteSpace(code))
            return;

        // Call search based on Code
        await SearchItemCodeAsync(code);
    }
    private async Task SearchItemCodeAsync(string code)
    {
        // Shows the loader before the request; this method does not call anything to hide it.
        await JS.InvokeVoidAsync("ShowLoader");
        // API call for item by code
        var client = await ApiFactory.CreateClient("APIPos", false, true);
        // Code and comp.Id are placed into the path as typed, joined by slashes.
        var response = await client.GetAsync("Item/SearchItemCode/" + code + "/" + comp.Id, HttpCompletionOption.ResponseHeadersRead);
        var stream = await response.Content.ReadAsStreamAsync();
        if (response.IsSuccessStatusCode)
        {
            var SearchItems = await JsonSerializer.DeserializeAsync<List<item>?>(
                    stream,
                    new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull, PropertyNameCaseInsensitive = true });

            // The parent gets every match, so it can show a choice when several items share the
            // code.
            await ItemCodeSearch.InvokeAsync(SearchItems);
            // Exactly one match is selected at once; zero or several matches leave the current
            // selection alone.
            if (SearchItems.Count == 1)
            {
                // Id and name are written first so GetMinMax, which reads Model.Fk_Store_Name_From
                // and is given this id, runs for the matched item.
                Model.Fk_Item_Name = SearchItems[0].Id;
                Model.SearchItem = SearchItems[0].Name;
                await GetMinMax(Model.Fk_Item_Name);
                // Then follows the same path as a pick from the autocomplete, loading details and
                // running the min/max lookup.
                var SelectedItem = new SelectedItemDto(SearchItems[0].Id, SearchItems[0].Name);
                await OnItemSelected(SelectedItem);
            }
        }
        else
        {
            // A failed code search shows the error popup and leaves the model and the parent
            // untouched.
            await JS.InvokeVoidAsync("PopUpError");
        }
    }
    /* Autocomplete events END */
    private bool ShowMinStockDiv { get; set; }
    /// <summary>
    /// Both flags keep their last values when a lookup fails, so they describe the most recent
    /// successful lookup.
    /// </summary>
    private bool ShowMaxStockDiv { get; set; }
    /// <summary>
    /// Looks up the store item for this item in the source store and shows the minimum or maximum
    /// input only when that limit is missing.
    /// </summary>
    private async Task GetMinMax(string itemid)
    {
        // Without a source store there is nothing to look up; the popup is shown and both flags
        // stay as they were.
        if (string.IsNullOrEmpty(Model.Fk_Store_Name_From)) 
        {
            await JS.InvokeVoidAsync("PopUpError");
            return;
        }
        HttpResponseMessage? response=null;
        try
        {
            // Path order is item id, source store, then comp.Id.
            var apiurl = $"StoreItem/MinMaxVal/{itemid}/{Model.Fk_Store_Name_From}/{comp.Id}";
            var client = await ApiFactory.CreateClient("APIPos", false, true);
            response = await client.GetAsync(apiurl,HttpCompletionOption.ResponseHeadersRead);

            var stream = await response.Content.ReadAsStreamAsync();

            // Cek api sucess / fail
            if (response.IsSuccessStatusCode)
            {
                // A body of JSON null gives a null Item, which the null-conditional reads below
                // treat as both limits missing.
                var Item = await JsonSerializer.DeserializeAsync<storeitem?>(
                    stream,
                    new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull, PropertyNameCaseInsensitive = true });
                // For a store item with MinStock 5 and MaxStock null, the minimum input stays
                // hidden and the maximum input is shown; a null Item shows both.
                ShowMinStockDiv = (Item?.MinStock == null);
                ShowMaxStockDiv = (Item?.MaxStock == null);
            }
            
        }
        catch (Exception ex)
        { }
    }
    /// <summary>
    /// Parses the Dated text on change and keeps the model unchanged when nothing matches.
    /// </summary>
    private void SetDatedValue(ChangeEventArgs e)
    {
        var val = e.Value?.ToString();
        // Clearing the box clears the date and skips the total recalculation.
        if (string.IsNullOrWhiteSpace(val))
        {
            Model.Dated = null;
            return;
        }

        // Enable your multiple formats
        var formats = new[] { "d-MM-yyyy", "d-MMM-yyyy", "d/MM/yyyy", "d/MMM/yyyy", "dd-MM-yyyy", "dd-MMM-yyyy" };

        // Parse using TryParseExact for specific formats
        if (DateTime.TryParseExact(val, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var parsed)
            || DateTime.TryParse(val, out parsed))
        {
            // The exact formats are tried with the invariant culture first; only if none fit is a
            // culture-dependent TryParse used, so "d/MM/yyyy" text is read day-first regardless of
            // the current culture.
            Model.Dated = parsed;
            // Recomputes ItemSPTotal from Quantity and ItemSellingPrice; the date itself does not
            // enter the calculation.
            CalculateItemTotal();
        }

    }
    /// <summary>
    /// Nullable decimal multiplication: Quantity 3 and price 12.50 give 37.50, and if either is
    /// null the total becomes null; a product beyond the decimal range throws OverflowException.
    /// </summary>
    private void CalculateItemTotal()
    {
        Model.ItemSPTotal = Model.Quantity * Model.ItemSellingPrice;
    }
    private async Task LoadStoreLocations(string storeId)
    {
        // 1. Assign the new store name
        Model.Fk_Store_Name_From = storeId;
        
        // 2. Clear old store location dropdown
        Model.Fk_StoreLocation_Name = null;
        _dropdownCache.Remove("Fk_StoreLocation_Name");

        // 3. Fetch only the matching store-specific locations from the API backend
        var client = await ApiFactory.CreateClient("APIPos", false, true);
        var response = await client.GetAsync("StoreLocation/DropDown/" + comp.Id + "/" + storeId, HttpCompletionOption.ResponseHeadersRead);

        if (response.IsSuccessStatusCode)
        {
            var stream = await response.Content.ReadAsStreamAsync();
            var rawItems = await JsonSerializer.DeserializeAsync<List<DropDownItem>?>(
                    stream,
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

            // Map and inject directly into your dropdown cache
            _dropdownCache["Fk_StoreLocation_Name"] = rawItems?.Select(x => (x.Value, x.Text)).ToList() 
                                                      ?? new List<(string Value, string Text)>();
        }
    }
    #region Release _dotnetref 
    /// <summary>
    /// Releases the reference so the script can no longer call back into this instance once it is
    /// gone.
    /// </summary>
    public void Dispose() => _dotNetRef?.Dispose();
    #endregion
}
