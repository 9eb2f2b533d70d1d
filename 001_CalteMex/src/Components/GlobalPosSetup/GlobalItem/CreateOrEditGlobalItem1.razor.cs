/*
 * Renders a Blazor form for creating or editing one glitem, built by hand on a RenderTreeBuilder
 * instead of Razor markup. The parent passes the model in ItemModel. OnParametersSet builds an
 * EditContext and a ValidationMessageStore for that model, and BuildRenderTree hands the context
 * to an EditForm. On a submit that passes the data-annotation checks, Submit hands the same model
 * instance to the parent's OnSave callback. The parent can then report a server-side rejection
 * with AddDuplicateError. That message stays under the field until the next validation pass clears
 * it.
 */
using CalteMex;
using CalteMex.Components.Base;
using CalteMex.Components.GlobalPosSetup;
using CalteMex.Models.ViewPos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using System;
using System.Linq.Expressions;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace CalteMex.Components.GlobalPosSetup.GlobalItem;

public class CreateOrEditGlobalItem1 : BasePage
{
    [Parameter] public EventCallback<glitem> OnSave { get; set; }
    [Parameter] public glitem ItemModel { get; set; } = new();
    [Parameter] public bool IsJsReady { get; set; }

    /// <summary>
    /// Created in OnParametersSet, so it is null until parameters have been set once;
    /// BuildRenderTree then passes null to EditForm.
    /// </summary>
    private EditContext? _editContext;
    private ValidationMessageStore? _messageStore;
    /// <summary>
    /// Holds the model the current EditContext was built for, so a new context is made only when
    /// the parent passes a different object.
    /// </summary>
    private glitem _lastModel;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditForm>(0);
        builder.AddComponentParameter(1, nameof(EditForm.EditContext), _editContext);
        // Fires only after the EditContext validates without errors, so Submit never runs while an
        // annotation or server message is present.
        builder.AddComponentParameter(2, nameof(EditForm.OnValidSubmit), EventCallback.Factory.Create<EditContext>(this, Submit));
        // The EditContext argument is ignored; the fragment reads ItemModel directly. That is the
        // same object the context wraps.
        builder.AddComponentParameter(3, nameof(EditForm.ChildContent), (RenderFragment<EditContext>)(context => new RenderFragment(BuildFormContent)));
        builder.CloseComponent();
    }

    private void BuildFormContent(RenderTreeBuilder builder)
    {
        // Runs the data-annotation rules on glitem whenever the EditForm validates, including on
        // submit.
        builder.OpenComponent<DataAnnotationsValidator>(0);
        builder.CloseComponent();

        // These fields are not edited here, but each gets a hidden input bound to the model so its
        // value stays on the object passed to OnSave. Only the Id input gets a DOM id.
        AddHiddenInput(builder, 1, "ItemIdTab1", ItemModel.Id, value => ItemModel.Id = value);
        AddHiddenInput(builder, 2, null, ItemModel.CreatedBy, value => ItemModel.CreatedBy = value);
        AddHiddenInput(builder, 3, null, ItemModel.CreatedOn, value => ItemModel.CreatedOn = value);
        AddHiddenInput(builder, 4, null, ItemModel.CompId, value => ItemModel.CompId = value);
        AddHiddenInput(builder, 5, null, ItemModel.CompGroupId, value => ItemModel.CompGroupId = value);
        AddHiddenInput(builder, 6, null, ItemModel.IsForSale, value => ItemModel.IsForSale = value);
        AddHiddenInput(builder, 7, null, ItemModel.IsRawMaterial, value => ItemModel.IsRawMaterial = value);
        AddHiddenInput(builder, 8, null, ItemModel.StatusRetailActive, value => ItemModel.StatusRetailActive = value);
        AddHiddenInput(builder, 9, null, ItemModel.StatusDistributeActive, value => ItemModel.StatusDistributeActive = value);
        AddHiddenInput(builder, 10, null, ItemModel.GlobalShow, value => ItemModel.GlobalShow = value);
        AddHiddenInput(builder, 11, null, ItemModel.StatusOnlineActive, value => ItemModel.StatusOnlineActive = value);

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "DyFx FxWp");

        // Name
        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "FxWhFl100 MnTp5 MnBm5");
        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "PnRe Wh100p");
        builder.OpenElement(18, "input");
        builder.AddAttribute(19, "type", "text");
        builder.AddAttribute(20, "class", "TxBxCnAe FtSe14 CrBrTe");
        builder.AddAttribute(21, "placeholder", GetDisplayName(typeof(glitem), "Name"));
        builder.AddAttribute(22, "autocomplete", "off");
        // With no value given, this renders as a bare boolean attribute. The browser's own
        // required check can stop the submit event before EditForm validation runs.
        builder.AddAttribute(23, "required");
        builder.AddAttribute(24, "id", "SearchItem");
        builder.AddAttribute(25, "value", BindConverter.FormatValue(ItemModel.Name));
        // CreateBinder writes the new text into the model when the input fires change. The last
        // argument is the current value, so the binder can keep it when the input cannot be
        // converted.
        builder.AddAttribute(26, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => ItemModel.Name = value, ItemModel.Name));
        // Tells the renderer that the change handler updates "value", so its diffing keeps the DOM
        // value and the model value in line after the user edits.
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.OpenElement(27, "label");
        builder.AddAttribute(28, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
        builder.AddContent(29, GetDisplayName(typeof(glitem), "Name"));
        // The span with data-for="Name" starts at 0 and is not updated by this C# code.
        builder.AddMarkupContent(30, " <span class=\"CrRd\"> *</span> <span class=\"charcount CrWe\" data-for=\"Name\">0</span>");
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(31, "div");
        builder.AddAttribute(32, "class", "MnLt5 PgBm10 CrRd60Lt FtWt500");
        builder.OpenComponent<ValidationMessage<string>>(33);
        // The expression resolves to the FieldIdentifier (ItemModel, "Name"), so this shows both
        // annotation errors and any message AddDuplicateError adds under the field name "Name".
        builder.AddComponentParameter(34, "For", (Expression<Func<string>>)(() => ItemModel.Name));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        // Item code
        builder.OpenElement(35, "div");
        builder.AddAttribute(36, "class", "FxWhFl100 MnTp5 MnBm5");
        builder.OpenElement(37, "div");
        builder.AddAttribute(38, "class", "PnRe Wh100p");
        builder.OpenElement(39, "input");
        builder.AddAttribute(40, "type", "text");
        builder.AddAttribute(41, "class", "TxBxCnAe FtSe14 CrBrTe");
        builder.AddAttribute(42, "placeholder", GetDisplayName(typeof(glitem), "ItemCode"));
        builder.AddAttribute(43, "autocomplete", "off");
        builder.AddAttribute(44, "required");
        builder.AddAttribute(45, "value", BindConverter.FormatValue(ItemModel.ItemCode));
        builder.AddAttribute(46, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => ItemModel.ItemCode = value, ItemModel.ItemCode));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.OpenElement(47, "label");
        builder.AddAttribute(48, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
        builder.AddContent(49, GetDisplayName(typeof(glitem), "ItemCode"));
        builder.AddMarkupContent(50, " <span class=\"CrRd\"> *</span> <span class=\"charcount CrWe\" data-for=\"ItemCode\">0</span>");
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(51, "div");
        builder.AddAttribute(52, "class", "MnLt5 PgBm10 CrRd60Lt FtWt500");
        builder.OpenComponent<ValidationMessage<string>>(53);
        builder.AddComponentParameter(54, "For", (Expression<Func<string>>)(() => ItemModel.ItemCode));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        // MRP
        builder.OpenElement(55, "div");
        builder.AddAttribute(56, "class", "FxWhFl100 MnTp5 MnBm5");
        builder.OpenElement(57, "div");
        builder.AddAttribute(58, "class", "PnRe Wh100p");
        builder.OpenElement(59, "input");
        builder.AddAttribute(60, "type", "text");
        builder.AddAttribute(61, "class", "TxBxCnAe FtSe14 CrBrTe");
        builder.AddAttribute(62, "placeholder", GetDisplayName(typeof(glitem), "MRP"));
        builder.AddAttribute(63, "autocomplete", "off");
        // A plain string attribute, so it renders as inline JavaScript calling a page-level
        // ShowInputCharCount on each keystroke, separate from the Blazor change binding below.
        builder.AddAttribute(64, "oninput", "ShowInputCharCount(this)");
        builder.AddAttribute(65, "required");
        builder.AddAttribute(66, "value", BindConverter.FormatValue(ItemModel.MRP));
        // Bound as decimal? on a text input. Text that BindConverter cannot parse as a decimal
        // leaves MRP unchanged instead of throwing.
        builder.AddAttribute(67, "onchange", EventCallback.Factory.CreateBinder(this, (decimal? value) => ItemModel.MRP = value, ItemModel.MRP));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.OpenElement(68, "label");
        builder.AddAttribute(69, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
        builder.AddContent(70, GetDisplayName(typeof(glitem), "MRP"));
        builder.AddMarkupContent(71, " <span class=\"CrRd\"> *</span>");
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(72, "div");
        builder.AddAttribute(73, "class", "MnLt5 PgBm10 CrRd60Lt FtWt500");
        builder.OpenComponent<ValidationMessage<decimal?>>(74);
        builder.AddComponentParameter(75, "For", (Expression<Func<decimal?>>)(() => ItemModel.MRP));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        // Description
        builder.OpenElement(76, "div");
        builder.AddAttribute(77, "class", "FxWhFl100 MnTp5 MnBm5");
        builder.OpenElement(78, "div");
        builder.AddAttribute(79, "class", "PnRe Wh100p");
        // A textarea with no required attribute and no asterisk in its label, so Description is
        // optional as far as this markup goes.
        builder.OpenElement(80, "textarea");
        builder.AddAttribute(81, "type", "text");
        builder.AddAttribute(82, "class", "TxBxCnAe FtSe14 CrBrTe");
        builder.AddAttribute(83, "placeholder", GetDisplayName(typeof(glitem), "Description"));
        builder.AddAttribute(84, "autocomplete", "off");
        builder.AddAttribute(85, "id", "Description");
        builder.AddAttribute(86, "value", BindConverter.FormatValue(ItemModel.Description));
        builder.AddAttribute(87, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => ItemModel.Description = value, ItemModel.Description));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.OpenElement(88, "label");
        builder.AddAttribute(89, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
        builder.AddContent(90, GetDisplayName(typeof(glitem), "Description"));
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(91, "div");
        builder.AddAttribute(92, "class", "MnLt5 PgBm10 CrRd60Lt FtWt500");
        builder.OpenComponent<ValidationMessage<string>>(93);
        builder.AddComponentParameter(94, "For", (Expression<Func<string>>)(() => ItemModel.Description));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        // Stock maintenance
        builder.OpenElement(95, "div");
        builder.AddAttribute(96, "class", "FxWhFl100 MnBm5");
        builder.OpenElement(97, "div");
        builder.AddAttribute(98, "class", "DyFx Br1 BrRs4 PgTpBm7 PgLt12 CrBrTe");
        builder.OpenElement(99, "input");
        builder.AddAttribute(100, "type", "checkbox");
        // For a bool? model, FormatValue yields the checked state. The binder below writes true or
        // false back on each toggle.
        builder.AddAttribute(101, "checked", BindConverter.FormatValue(ItemModel.StockStatusMaintain));
        builder.AddAttribute(102, "onchange", EventCallback.Factory.CreateBinder(this, (bool? value) => ItemModel.StockStatusMaintain = value, ItemModel.StockStatusMaintain));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.OpenElement(103, "label");
        builder.AddAttribute(104, "class", "FxGw1 FtWt400");
        builder.AddContent(105, GetDisplayName(typeof(glitem), "StockStatusMaintain"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Closes the flex container opened at sequence 12 that wraps all the field blocks.
        builder.CloseElement();

        // Actions
        builder.OpenElement(106, "div");
        builder.AddAttribute(107, "class", "DyFx Wh100p Gp5 MnTp20");
        // The only submit trigger. It is static markup, so it needs no handler; the EditForm's
        // submit routes to OnValidSubmit.
        builder.AddMarkupContent(108, "<div><button type=\"submit\" class=\"Bn Pg5 Br2 CrBrGn CrBdGn80Lt CrGn30Lt HrTmSeo94\"><i class=\"CT-AddFile\"></i>&nbsp;Save</button></div>");
        builder.OpenElement(109, "div");
        builder.AddAttribute(110, "class", "FxGw1 DyFx FxJyCtFxEd");
        builder.OpenElement(111, "button");
        // Cancel leaves without saving or validating, using comp.Id and LayoutState.ActiveModule
        // from the base page to build the list URL.
        builder.AddAttribute(112, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Nav.NavigateTo($"/indexglitem/glitem/{comp.Id}?module={LayoutState.ActiveModule}")));
        builder.AddAttribute(113, "type", "button");
        builder.AddAttribute(114, "class", "Bn Pg5 Br2 CrBrRd CrBdRd80Lt CrRd30Lt HrTmSeo94");
        builder.AddMarkupContent(115, "<i class=\"CT-CancelCircleLine\"></i>&nbsp;Cancel");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Renders one hidden input bound to a model property through setValue. The generic T lets the
    /// same helper format and parse strings, dates, ids and flags.
    /// </summary>
    private void AddHiddenInput<T>(RenderTreeBuilder builder, int sequence, string? id, T value, Action<T> setValue)
    {
        // The region scopes the inner sequence numbers 0–4 to this call. Eleven calls can
        // therefore reuse them without clashing with each other or with the outer numbers.
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "input");
        builder.AddAttribute(1, "type", "hidden");
        // When id is null, sequence 2 is skipped. That is allowed because sequence numbers only
        // need to rise, not be contiguous.
        if (id != null)
        {
            builder.AddAttribute(2, "id", id);
        }
        builder.AddAttribute(3, "value", BindConverter.FormatValue(value));
        builder.AddAttribute(4, "onchange", EventCallback.Factory.CreateBinder(this, setValue, value));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseRegion();
    }

    protected override void OnParametersSet()
    {
        // If the parent re-renders with the same object, the context and its messages are kept. A
        // new object gets a fresh context, and old errors are dropped.
        if (ReferenceEquals(_lastModel, ItemModel) == false)
        {
            _lastModel = ItemModel;

            _editContext = new EditContext(ItemModel);
            _messageStore = new ValidationMessageStore(_editContext);
            // Wired only when a new context is created, so a handler is never added twice to one
            // context.
            _editContext.OnValidationRequested += (_, _) => _messageStore.Clear(); // a server refusal holds until the next save
        }    
    }

    /// <summary>
    /// Lets the parent attach a server-side message, such as a duplicate code, to one model
    /// property. For example, ("ItemCode", "Code already exists") shows under the Item code input.
    /// </summary>
    public void AddDuplicateError(string fieldName, string message)
    {
        // Before the first OnParametersSet there is no context, and the call is silently ignored.
        if (_editContext == null || _messageStore == null)
        {
            return;
        }

        // Clearing first keeps at most one server message at a time; a second call replaces the
        // first.
        _messageStore.Clear();

        // fieldName must match the property name exactly, or no ValidationMessage will match it
        // and the text will not appear.
        var field = _editContext.Field(fieldName);
        // The message also makes the context invalid, so OnValidSubmit will not fire until the
        // next validation pass clears the store.
        _messageStore.Add(field, message);

        // Raises the context's validation-state event so ValidationMessage components re-render
        // and show the new text immediately.
        _editContext.NotifyValidationStateChanged();
    }

    private async Task Submit()
    {
        // Passes the live model, not a copy, so edits the parent makes to it show in this form's
        // bindings on the next render.
        await OnSave.InvokeAsync(ItemModel);
    }
}
