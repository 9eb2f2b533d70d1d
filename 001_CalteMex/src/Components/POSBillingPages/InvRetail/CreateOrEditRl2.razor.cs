/*
 * Renders a Blazor edit form for a billing record directly through the render tree builder: hidden
 * inputs that carry the record's keys and audit values, one required dropdown filled from a
 * per-property cache, and Save and Cancel buttons. On each parameter set a new EditContext and
 * message store are built only when a different Model instance arrives. Then, once CompId has a
 * value, every property marked with FormDropdownAttribute is loaded through the injected service
 * into the cache that rendering reads. A valid submit hands the Model to the parent through
 * OnSave, and the parent can push a server-side error back onto a named field with
 * AddDuplicateError.
 */
using CalteMex.Components.Base;
using CalteMex.Models.OtherClass;
using CalteMex.Models.ViewPos;
using PelmeNia.ModelValidation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.Json;


namespace CalteMex.Components.POSBillingPages.InvRetail
{
    public class CreateOrEditRl2 : BasePage
    {
        /// <summary>
        /// Set after the first dropdown load and never reset here, so the cache is filled at most
        /// once per component instance, even if a new Model arrives later.
        /// </summary>
        private bool _dropdownLoaded;
        private EditContext _editContext;
        private ValidationMessageStore _messageStore;

        /// <summary>
        /// Holds the Model instance the current EditContext was built for; comparing against it
        /// keeps validation state across re-renders that pass the same object.
        /// </summary>
        private billing _lastModel;
        [Inject]
        private FormDropdownService DropdownService { get; set; }


        /// <summary>
        /// Disables the dropdown once loading finds a non-empty Fk_Lr_Customer_Name; nothing shown
        /// clears it again.
        /// </summary>
        private bool _isPriceTypeLocked;
        private bool _isReceiveShow;

        /// <summary>
        /// Keyed by model property name, each entry holds the value and display text of one
        /// dropdown's options; rendering looks entries up by that name, so a missing key leaves
        /// only the placeholder option.
        /// </summary>
        private Dictionary<string, List<(string Value, string Text)>> _dropdownCache = new();
        [Parameter] public Type ModelType { get; set; }
        [Parameter]
        public EventCallback<billing> OnSave { get; set; }
        [Parameter]
        public EventCallback<List<item>> ItemCodeSearch { get; set; }

        [Parameter]
        public EventCallback<item> LoadItemDetail { get; set; }

        [Parameter]
        public EventCallback<List<CsInventory>> LoadItemInventory { get; set; }

        [Parameter]
        public EventCallback<string> CompleteBill { get; set; }

        [Parameter]
        public EventCallback<List<CsCustomerItem>> LoadCustomerItem { get; set; }

        [Parameter]
        public bool IsJsReady { get; set; }

        [Parameter]
        public billing Model { get; set; } = new billing();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(0);
            builder.AddAttribute(1, nameof(EditForm.EditContext), _editContext);
            // Submit runs only when validation of the supplied EditContext passes, including any
            // message added by AddDuplicateError.
            builder.AddAttribute(2, nameof(EditForm.OnValidSubmit), EventCallback.Factory.Create<EditContext>(this, Submit));
            // The EditContext argument is ignored because the content reads the component's own
            // Model and context fields.
            builder.AddAttribute(3, nameof(EditForm.ChildContent), (RenderFragment<EditContext>)(context => formBuilder => BuildFormContent(formBuilder)));
            builder.CloseComponent();
        }

        private void BuildFormContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();

            // Sequences 1–4 and 9–12 belong to regions, so the helper can number its own frames
            // from zero; each input renders its value and binds changes back into the matching
            // Model property.
            AddHiddenInput(builder, 1, Model.Id, value => Model.Id = value);
            AddHiddenInput(builder, 2, Model.Fk_BillCustomerInfo_Id, value => Model.Fk_BillCustomerInfo_Id = value);
            AddHiddenInput(builder, 3, Model.CreatedBy, value => Model.CreatedBy = value);
            AddHiddenInput(builder, 4, Model.CreatedOn, value => Model.CreatedOn = value);

            // CompId is rendered one way only, with an element id and no change binder, so the
            // value shown is never written back to Model.
            builder.OpenElement(5, "input");
            builder.AddAttribute(6, "type", "hidden");
            builder.AddAttribute(7, "id", "CompId");
            builder.AddAttribute(8, "value", Model.CompId);
            builder.CloseElement();

            AddHiddenInput(builder, 9, Model.CompGroupId, value => Model.CompGroupId = value);
            AddHiddenInput(builder, 10, Model.PosId, value => Model.PosId = value);
            AddHiddenInput(builder, 11, Model.PosStoreId, value => Model.PosStoreId = value);
            AddHiddenInput(builder, 12, Model.StockStatusMaintain, value => Model.StockStatusMaintain = value);

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "DyFx FxWp");
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "FxWhFl100 Pg5");
            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "PnRe Wh100p");

            builder.OpenElement(19, "select");
            builder.AddAttribute(20, "id", "Fk_Lr_Bank_Name");
            builder.AddAttribute(21, "class", "TxBxCnAe ReFs CrBrTeCrBrTe");
            builder.AddAttribute(22, "style", "height: 35px;");
            // Passing a bool lets Blazor emit the disabled attribute only when it is true.
            builder.AddAttribute(23, "disabled", _isPriceTypeLocked);
            builder.AddAttribute(24, "required");
            builder.AddAttribute(25, "value", BindConverter.FormatValue(Model.Fk_Lr_Bank_Name));
            builder.AddAttribute(26, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => Model.Fk_Lr_Bank_Name = value, Model.Fk_Lr_Bank_Name));
            // Tells the renderer that the binder updates value, so a selection made in the browser
            // is not overwritten by the next diff.
            builder.SetUpdatesAttributeName("value");

            builder.OpenElement(27, "option");
            builder.AddAttribute(28, "value");
            builder.AddContent(29, "Select Bank");
            builder.CloseElement();

            // Options inside the loop reuse sequences 30–32 for every entry, which the diff treats
            // as repeated frames of one loop; with no cache entry only the empty placeholder
            // option is rendered.
            if (_dropdownCache.TryGetValue("Fk_Lr_Bank_Name", out var banks))
            {
                foreach (var bank in banks)
                {
                    builder.OpenElement(30, "option");
                    builder.AddAttribute(31, "value", bank.Value);
                    builder.AddContent(32, bank.Text);
                    builder.CloseElement();
                }
            }
            builder.CloseElement();

            builder.AddMarkupContent(33, "<label class=\"PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt\">\r\n                    Price Type\r\n                    <span class=\"CrRd\"> *</span></label>");
            builder.CloseElement();

            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "MnLt5 PgBm10 CrRd60Lt FtWt500");
            builder.OpenComponent<ValidationMessage<string>>(36);
            // Shows messages for Fk_Lr_Bank_Name from both the DataAnnotations validator and the
            // store that AddDuplicateError fills.
            builder.AddAttribute(37, nameof(ValidationMessage<string>.For), (Expression<Func<string>>)(() => Model.Fk_Lr_Bank_Name));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "DyFx Wh100p Gp5 MnTp20");
            builder.AddMarkupContent(40, "<div><button type=\"submit\" class=\"Bn Pg5 Br2 CrBrGn CrBdGn80Lt CrGn30Lt HrTmSeo94\"><i class=\"CT-AddFile\"></i>&nbsp;Save</button></div>");

            builder.OpenElement(41, "div");
            builder.AddAttribute(42, "class", "FxGw1 DyFx FxJyCtFxEd");
            builder.OpenElement(43, "button");
            // Leaves without saving by navigating to the customer-info index for comp.Id, carrying
            // LayoutState.ActiveModule as the module query value.
            builder.AddAttribute(44, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Nav.NavigateTo($"/indexretail/billcustomerinfo/{comp.Id}?module={LayoutState.ActiveModule}")));
            builder.AddAttribute(45, "type", "button");
            builder.AddAttribute(46, "class", "Bn Pg5 Br2 CrBrRd CrBdRd80Lt CrRd30Lt HrTmSeo94");
            builder.AddMarkupContent(47, "<i class=\"CT-CancelCircleLine\"></i>&nbsp;Cancel");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// The region isolates the fixed inner sequences 0–3 so repeated calls do not clash;
        /// BindConverter formats the value to text and CreateBinder converts changed text back to T
        /// before calling setValue.
        /// </summary>
        private void AddHiddenInput<T>(RenderTreeBuilder builder, int sequence, T value, Action<T> setValue)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "input");
            builder.AddAttribute(1, "type", "hidden");
            builder.AddAttribute(2, "value", BindConverter.FormatValue(value));
            builder.AddAttribute(3, "onchange", EventCallback.Factory.CreateBinder(this, setValue, value));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseRegion();
        }

        protected override async Task OnParametersSetAsync()
        {
            // A new EditContext is made only for a new Model instance, which keeps field state and
            // messages when the parent re-renders with the same object.
            if (!ReferenceEquals(_lastModel, Model))
            {
                _editContext = new EditContext(Model);
                _messageStore = new ValidationMessageStore(_editContext);
                _editContext.OnValidationRequested += (_, _) => _messageStore.Clear(); // a server refusal holds until the next save
                _lastModel = Model;
            }
            if (Model == null)
                return;
            // CompId is read by reflection so loading waits until the record has it; a missing
            // property or null value returns early, and a later parameter set tries again.
            var compIdProperty = Model.GetType().GetProperty("CompId");
            if (compIdProperty == null || compIdProperty.GetValue(Model) == null)
                return;
            if (_dropdownLoaded)
                return;
            _dropdownCache.Clear();

            // Marked properties are loaded one after another, each call receiving the Model and
            // the property's PropertyInfo; the result replaces any entry under that property name.
            foreach (var p in Model.GetType().GetProperties())
            {
                if (p.GetCustomAttribute<FormDropdownAttribute>() == null)
                    continue;
                _dropdownCache[p.Name] = await DropdownService.GetDropdownAsync(Model, p);
            }

            _dropdownLoaded = true;
            // The lock is decided only on the loading pass, so a customer name set after that pass
            // does not disable the dropdown.
            if (!string.IsNullOrEmpty(Model?.Fk_Lr_Customer_Name))
            {
                _isPriceTypeLocked = true;
            }
        }

        private async Task Submit()
        {
            // The parent receives the same Model instance the inputs bound to.
            await OnSave.InvokeAsync(Model);
        }

        /// <summary>
        /// Public so a parent holding a reference can report a server-side error: earlier store
        /// messages are cleared so only this one shows, it is attached to the named Model property,
        /// and the change notice makes ValidationMessage re-render; before the first parameter set
        /// it does nothing.
        /// </summary>
        public void AddDuplicateError(string fieldName, string message)
        {
            if (_editContext == null || _messageStore == null)
                return;
            _messageStore.Clear();
            var field = _editContext.Field(fieldName);
            _messageStore.Add(field, message);
            _editContext.NotifyValidationStateChanged();
        }

    }
}
