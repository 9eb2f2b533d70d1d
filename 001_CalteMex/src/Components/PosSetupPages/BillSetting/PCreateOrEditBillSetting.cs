using CalteMex.Components.Base;
using CalteMex.Models.ViewPos;
using PelmeNia.ModelValidation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;

namespace CalteMex.Components.PosSetupPages.BillSetting
{
    /// <summary>
    /// Form for one POS's bill settings. The fields come from the billsetting attributes:
    /// FormIgnore and FormHidden fields are left out, FormDropdown fields list the POS's thermal
    /// and A4 formats, and the rest are grouped into show/hide flags, format fields and other
    /// values. Saving is left to the parent through OnValidSubmit.
    /// </summary>
    public class PCreateOrEditBillSetting : BasePage
    {
        private const string FieldLabelClass = "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt";
        private const string SelectLabelClass = "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe10 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt";
        private const string ValidationClass = "MnLt5 PgBm10 CrRd60Lt FtWt500";

        [Inject] private FormDropdownService DropdownService { get; set; } = default!;

        [Parameter] public billsetting Model { get; set; } = new billsetting();
        [Parameter] public Type ModelType { get; set; } = default!;
        [Parameter] public bool IsJsReady { get; set; }
        [Parameter] public EventCallback<billsetting> OnValidSubmit { get; set; }

        /// <summary>
        /// Options of each FormDropdown field, keyed by property name.
        /// </summary>
        private Dictionary<string, List<(string Value, string Text)>> _dropdownCache = new();
        private EditContext? _editContext;
        private ValidationMessageStore? _messageStore;
        private billsetting? _lastModel;

        private IEnumerable<PropertyInfo> FormProps => typeof(billsetting).GetProperties()
            .Where(p => p.GetCustomAttribute<FormIgnoreAttribute>() == null
                        && p.GetCustomAttribute<FormHiddenAttribute>() == null
                        && p.Name != nameof(billsetting.PosId));

        protected override async Task OnParametersSetAsync()
        {
            // A new EditContext and new options only for a different model instance.
            if (ReferenceEquals(_lastModel, Model))
                return;

            _lastModel = Model;
            _editContext = new EditContext(Model);
            _messageStore = new ValidationMessageStore(_editContext);
            // A server refusal holds only until the next save, which the server checks again.
            _editContext.OnValidationRequested += (_, _) => _messageStore.Clear();

            // The format lists depend on CompId and PosId; the service returns none while either
            // is empty.
            _dropdownCache.Clear();
            foreach (var p in FormProps.Where(p => p.GetCustomAttribute<FormDropdownAttribute>() != null))
            {
                _dropdownCache[p.Name] = await DropdownService.GetDropdownAsync(Model, p);
            }
            StateHasChanged();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(0);
            builder.AddAttribute(1, "EditContext", _editContext);
            builder.AddAttribute(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, Submit));
            builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
            builder.CloseComponent();
        }

        private void BuildFormContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();

            var formatProps = FormProps.Where(p => p.Name.Contains("Format")).ToList();
            var flagProps = FormProps.Where(p => p.PropertyType == typeof(bool)).Except(formatProps).ToList();
            var otherProps = FormProps.Except(formatProps).Except(flagProps).ToList();

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "DyFx FxWp");
            // The POS owns this setting and its format lists, so it is shown but not changed here.
            AddInputField<string>(builder, 3, typeof(billsetting).GetProperty(nameof(billsetting.PosId))!, true);

            AddSectionTitle(builder, 4, "Show or Not");
            foreach (var p in flagProps)
                AddField(builder, 5, p);

            AddSectionTitle(builder, 6, "Bill Format");
            foreach (var p in formatProps)
                AddField(builder, 7, p);

            AddSectionTitle(builder, 8, "Other Detail");
            foreach (var p in otherProps)
                AddField(builder, 9, p);
            builder.CloseElement();

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "DyFx Wh100p Gp5 MnTp20");
            builder.AddMarkupContent(12, "<div><button type=\"submit\" class=\"Bn Pg5 Br2 CrBrGn CrBdGn80Lt CrGn30Lt HrTmSeo94\"><i class=\"CT-AddFile\"></i>&nbsp;Save</button></div>");
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "FxGw1 DyFx FxJyCtFxEd");
            builder.OpenElement(15, "button");
            builder.AddAttribute(16, "onclick", EventCallback.Factory.Create(this, () => Nav.NavigateTo($"/indexbillsetting/billsetting/{comp.Id}?module={LayoutState.ActiveModule}")));
            builder.AddAttribute(17, "type", "button");
            builder.AddAttribute(18, "class", "Bn Pg5 Br2 CrBrRd CrBdRd80Lt CrRd30Lt HrTmSeo94");
            builder.AddMarkupContent(19, "<i class=\"CT-CancelCircleLine\"></i>&nbsp;Cancel");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        private void AddField(RenderTreeBuilder builder, int sequence, PropertyInfo prop)
        {
            if (prop.GetCustomAttribute<FormDropdownAttribute>() != null)
                AddSelect(builder, sequence, prop);
            else if (prop.PropertyType == typeof(bool))
                AddCheckBox(builder, sequence, prop);
            else if (prop.PropertyType == typeof(double?))
                AddInputField<double?>(builder, sequence, prop, false);
            else if (prop.PropertyType == typeof(int?))
                AddInputField<int?>(builder, sequence, prop, false);
            else
                AddInputField<string>(builder, sequence, prop, false);
        }

        private static void AddSectionTitle(RenderTreeBuilder builder, int sequence, string title)
        {
            builder.AddMarkupContent(sequence, $"<h3 class=\"CrBdTe MnBm14 Br2_Cr BrRs4 CrBrWe TtAnCr Pg5 HrCrTe\" style=\"width:98%;\">{title}</h3>");
        }

        private Expression<Func<T>> FieldOf<T>(PropertyInfo prop) =>
            Expression.Lambda<Func<T>>(Expression.Property(Expression.Constant(Model), prop));

        private void AddValidation<T>(RenderTreeBuilder builder, int sequence, PropertyInfo prop)
        {
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "class", ValidationClass);
            builder.OpenComponent<ValidationMessage<T>>(sequence + 2);
            builder.AddAttribute(sequence + 3, "For", FieldOf<T>(prop));
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void AddCheckBox(RenderTreeBuilder builder, int sequence, PropertyInfo prop)
        {
            var value = (bool)prop.GetValue(Model)!;
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "FxWhFl50 Pg3 MnBm10");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "DyFx Br1 CrBrTe BrRs4 PgTpBm7 PgLt12 Ht39");
            builder.OpenElement(4, "input");
            builder.AddAttribute(5, "id", prop.Name);
            builder.AddAttribute(6, "type", "checkbox");
            builder.AddAttribute(7, "class", "TxBxCnAe FtSe14 CrBrTe Pg15");
            builder.AddAttribute(8, "checked", BindConverter.FormatValue(value));
            builder.AddAttribute(9, "onchange", EventCallback.Factory.CreateBinder<bool>(this, v => prop.SetValue(Model, v), value));
            builder.SetUpdatesAttributeName("checked");
            builder.CloseElement();
            builder.OpenElement(10, "label");
            builder.AddAttribute(11, "class", "FxGw1 MnTp2");
            builder.AddAttribute(12, "for", prop.Name);
            builder.AddContent(13, GetDisplayName(prop));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Text, charge and rate fields; numbers are read and written with "." as the decimal
        /// separator.
        /// </summary>
        private void AddInputField<T>(RenderTreeBuilder builder, int sequence, PropertyInfo prop, bool readOnly)
        {
            var value = (T)prop.GetValue(Model)!;
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "FxWhFl100 MnTp5 MnBm5");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "PnRe Wh100p");
            builder.OpenElement(4, "input");
            builder.AddAttribute(5, "id", prop.Name);
            builder.AddAttribute(6, "type", "text");
            builder.AddAttribute(7, "class", "TxBxCnAe FtSe14 CrBrTe");
            builder.AddAttribute(8, "placeholder", GetDisplayName(prop));
            builder.AddAttribute(9, "autocomplete", "off");
            builder.AddAttribute(10, "readonly", readOnly);
            builder.AddAttribute(11, "value", BindConverter.FormatValue(value, CultureInfo.InvariantCulture));
            builder.AddAttribute(12, "onchange", EventCallback.Factory.CreateBinder<T>(this, v => prop.SetValue(Model, v), value, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.OpenElement(13, "label");
            builder.AddAttribute(14, "class", FieldLabelClass);
            builder.AddContent(15, GetDisplayName(prop));
            builder.CloseElement();
            builder.CloseElement();
            AddValidation<T>(builder, 16, prop);
            builder.CloseElement();
            builder.CloseRegion();
        }

        private void AddSelect(RenderTreeBuilder builder, int sequence, PropertyInfo prop)
        {
            var value = (string)prop.GetValue(Model);
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "FxWhFl50 Pg5");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "DyFx PnRe Wh100p Br1 BrRs5 TtBxPtDv CrBrTe");
            builder.OpenComponent<InputSelect<string>>(4);
            builder.AddAttribute(5, "id", prop.Name);
            builder.AddAttribute(6, "class", "TxBxCnAe Br0 ReFs");
            builder.AddAttribute(7, "style", "height: 35px;");
            builder.AddAttribute(8, "Value", value);
            builder.AddAttribute(9, "ValueChanged", EventCallback.Factory.Create<string>(this, v => prop.SetValue(Model, v)));
            builder.AddAttribute(10, "ValueExpression", FieldOf<string>(prop));
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(options =>
            {
                options.AddMarkupContent(0, "<option value>Select Format</option>");
                if (_dropdownCache.TryGetValue(prop.Name, out var items))
                {
                    foreach (var item in items)
                    {
                        options.OpenElement(1, "option");
                        options.AddAttribute(2, "value", item.Value);
                        options.AddContent(3, item.Text);
                        options.CloseElement();
                    }
                }
            }));
            builder.CloseComponent();
            builder.OpenElement(12, "label");
            builder.AddAttribute(13, "class", SelectLabelClass);
            builder.AddContent(14, GetDisplayName(prop));
            builder.CloseElement();
            builder.CloseElement();
            AddValidation<string>(builder, 15, prop);
            builder.CloseElement();
            builder.CloseRegion();
        }

        private async Task Submit()
        {
            await OnValidSubmit.InvokeAsync(Model);
        }

        /// <summary>
        /// Replaces this form's message for one field; messages on other fields stay.
        /// </summary>
        public async Task AddValidationMessage(string propertyName, string message)
        {
            if (_editContext == null || _messageStore == null)
                return;

            var fieldIdentifier = _editContext.Field(propertyName);
            _messageStore.Clear(fieldIdentifier);
            _messageStore.Add(fieldIdentifier, message);
            _editContext.NotifyValidationStateChanged();
        }
    }
}
