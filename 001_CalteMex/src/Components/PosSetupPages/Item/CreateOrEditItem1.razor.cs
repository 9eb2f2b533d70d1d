/*
 * A Blazor form that edits one item model, built by hand with a RenderTreeBuilder, and hands the
 * model to its parent through a save callback. OnParametersSet builds a new EditContext and
 * message store only when the parent passes a different model object. So edits and errors the
 * parent added survive re-renders of the same object. The parent can push a field error through
 * AddDuplicateError, and the next submit clears it. A valid submit passes the same model instance
 * to OnSave.
 */
using CalteMex.Components.Base;
using CalteMex.Models.ViewPos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Linq.Expressions;
using System.Net.Http;
using Microsoft.AspNetCore.Authorization;

namespace CalteMex.Components.PosSetupPages.Item
{
    public class CreateOrEditItem1 : BasePage
    {
        #region Parameter
        [Parameter]
        public CalteMex.Models.ViewPos.item ItemModel { get; set; } = new();
        [Parameter] public bool IsJsReady { get; set; }= false;

        private EditContext _editContext = null!;
        private ValidationMessageStore _messageStore = null!;
        /// <summary>
        /// Holds the model reference the current EditContext was built from. It is compared by
        /// reference, not by value.
        /// </summary>
        private CalteMex.Models.ViewPos.item _lastModel = null!;

        [Parameter] public EventCallback<CalteMex.Models.ViewPos.item> OnSave { get; set; }

        protected override void OnParametersSet()
        {
            // When the same object comes back, the existing context is kept, along with its
            // modified-field state and stored messages. When a new object arrives, all of these
            // are rebuilt and old server messages are dropped.
            if (!ReferenceEquals(_lastModel, ItemModel))
            {
                _lastModel = ItemModel;
                _editContext = new EditContext(ItemModel);
                _messageStore = new ValidationMessageStore(_editContext);
                // Clearing here also matters because EditContext.Validate fails while any message
                // exists. Without it, one stored refusal would block OnValidSubmit for good.
                _editContext.OnValidationRequested += (_, _) => _messageStore.Clear(); // a server refusal holds until the next save
            }
        }

        public void AddDuplicateError(string fieldName, string message)
        {
            // Returns silently if called before the first OnParametersSet has built the context.
            if (_editContext == null || _messageStore == null)
                return;

            // Only one server error is shown at a time; a second call replaces the first.
            _messageStore.Clear();
            // fieldName must be a model property name, for example "ItemCode", so that the message
            // lands on that field's ValidationMessage.
            _messageStore.Add(_editContext.Field(fieldName), message);
            // Makes the ValidationMessage components re-render and show the new message.
            _editContext.NotifyValidationStateChanged();
        }
        #endregion

        #region Layout

        private const string LabelClass = "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(0);
            builder.AddComponentParameter(1, nameof(EditForm.EditContext), _editContext);
            // Submit runs only when validation passes, which covers both the data-annotation rules
            // and this component's message store.
            builder.AddComponentParameter(2, nameof(EditForm.OnValidSubmit), EventCallback.Factory.Create<EditContext>(this, Submit));
            // The lambda ignores its context argument and returns BuildFormContent as the
            // fragment.
            builder.AddComponentParameter(3, nameof(EditForm.ChildContent), (RenderFragment<EditContext>)(context => BuildFormContent));
            builder.CloseComponent();
        }

        private void BuildFormContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();

            // Hidden inputs carry values the form doesn't edit, so they stay bound. Only the Id
            // input gets an element id.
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

            // The flags are required, countOnInput and showCharCount. Name is required and shows a
            // count span. MRP is required and calls the inline script on input but has no span.
            // Description is an optional textarea.
            AddTextField(builder, 14, "input", "Name", "SearchItem", true, false, true,
                ItemModel.Name, value => ItemModel.Name = value, () => ItemModel.Name);
            AddTextField(builder, 15, "input", "ItemCode", null, true, false, true,
                ItemModel.ItemCode, value => ItemModel.ItemCode = value, () => ItemModel.ItemCode);
            AddTextField(builder, 16, "input", "MRP", null, true, true, false,
                ItemModel.MRP, value => ItemModel.MRP = value, () => ItemModel.MRP);
            AddTextField(builder, 17, "textarea", "Description", "Description", false, false, false,
                ItemModel.Description, value => ItemModel.Description = value, () => ItemModel.Description);

            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "FxWhFl100 MnBm5");
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "DyFx Br1 BrRs4 PgTpBm7 PgLt12 CrBrTe");
            builder.OpenElement(22, "input");
            builder.AddAttribute(23, "type", "checkbox");
            // Manual checkbox binding: the bool is formatted into checked, and the change binder
            // writes it back.
            builder.AddAttribute(24, "checked", BindConverter.FormatValue(ItemModel.StockStatusMaintain));
            builder.AddAttribute(25, "onchange", EventCallback.Factory.CreateBinder(this, value => ItemModel.StockStatusMaintain = value, ItemModel.StockStatusMaintain));
            // Tells the diff that the browser itself updates checked, so it is not overwritten on
            // re-render.
            builder.SetUpdatesAttributeName("checked");
            builder.CloseElement();
            builder.OpenElement(26, "label");
            builder.AddAttribute(27, "class", "FxGw1 FtWt400");
            builder.AddContent(28, GetDisplayName(typeof(CalteMex.Models.ViewPos.item), "StockStatusMaintain"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();

            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", "DyFx Wh100p Gp5 MnTp20");
            // The submit button drives EditForm's submit, which runs validation and then Submit.
            builder.AddMarkupContent(31, "<div><button type=\"submit\" class=\"Bn Pg5 Br2 CrBrGn CrBdGn80Lt CrGn30Lt HrTmSeo94\"><i class=\"CT-AddFile\"></i>&nbsp;Save</button></div>");
            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "FxGw1 DyFx FxJyCtFxEd");
            builder.OpenElement(34, "button");
            // Cancel navigates away without calling OnSave. Values already written into ItemModel
            // by the change binders stay on that object.
            builder.AddAttribute(35, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                Nav.NavigateTo($"/indexitem/item/{comp.Id}?module={LayoutState.ActiveModule}", false, false)));
            builder.AddAttribute(36, "type", "button");
            builder.AddAttribute(37, "class", "Bn Pg5 Br2 CrBrRd CrBdRd80Lt CrRd30Lt HrTmSeo94");
            builder.AddMarkupContent(38, "<i class=\"CT-CancelCircleLine\"></i>&nbsp;Cancel");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        private void AddHiddenInput<T>(RenderTreeBuilder builder, int sequence, string? id, T value, Action<T> setter)
        {
            // The region gives each call its own sequence space, so the fixed inner numbers don't
            // clash between calls.
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "input");
            builder.AddAttribute(1, "type", "hidden");
            // Skipping sequence 2 when there is no id is fine, because sequence numbers only need
            // to increase.
            if (id != null)
                builder.AddAttribute(2, "id", id);
            builder.AddAttribute(3, "value", BindConverter.FormatValue(value));
            builder.AddAttribute(4, "onchange", EventCallback.Factory.CreateBinder(this, setter, value));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseRegion();
        }

        private void AddTextField<T>(RenderTreeBuilder builder, int sequence, string element, string propertyName, string? id,
            bool required, bool countOnInput, bool showCharCount, T value, Action<T> setter, Expression<Func<T>> validationFor)
        {
            // The placeholder and the label show the same text.
            var displayName = GetDisplayName(typeof(CalteMex.Models.ViewPos.item), propertyName);

            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "FxWhFl100 MnTp5 MnBm5");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "PnRe Wh100p");

            builder.OpenElement(4, element);
            builder.AddAttribute(5, "type", "text");
            builder.AddAttribute(6, "class", "TxBxCnAe FtSe14 CrBrTe");
            builder.AddAttribute(7, "placeholder", displayName);
            builder.AddAttribute(8, "autocomplete", "off");
            // A string value on an event attribute is rendered as a plain inline JavaScript
            // handler, not a Blazor event.
            if (countOnInput)
                builder.AddAttribute(9, "oninput", "ShowInputCharCount(this)");
            if (required)
                builder.AddAttribute(10, "required");
            if (id != null)
                builder.AddAttribute(11, "id", id);
            // The value is written back on change, not on each keystroke.
            builder.AddAttribute(12, "value", BindConverter.FormatValue(value));
            builder.AddAttribute(13, "onchange", EventCallback.Factory.CreateBinder(this, setter, value));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            builder.OpenElement(14, "label");
            builder.AddAttribute(15, "class", LabelClass);
            builder.AddContent(16, displayName);
            if (required)
                builder.AddMarkupContent(17, "<span class=\"CrRd\"> *</span>");
            // data-for holds the property name, and the count starts at 0 on the server.
            if (showCharCount)
                builder.AddMarkupContent(18, $"<span class=\"charcount CrWe\" data-for=\"{propertyName}\">0</span>");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "MnLt5 PgBm10 CrRd60Lt FtWt500");
            builder.OpenComponent<ValidationMessage<T>>(21);
            // The For expression, such as () => ItemModel.Name, resolves to the field (ItemModel,
            // "Name"). This is how AddDuplicateError messages appear under the matching input.
            builder.AddComponentParameter(22, nameof(ValidationMessage<T>.For), validationFor);
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseRegion();
        }
        #endregion

        #region Save/Edit Button Action

        private async Task Submit()
        {
          
            // The parent receives the bound instance itself and decides what to persist. If it
            // refuses, it can call AddDuplicateError.
            await OnSave.InvokeAsync(ItemModel);
        }
        #endregion
    }

}
