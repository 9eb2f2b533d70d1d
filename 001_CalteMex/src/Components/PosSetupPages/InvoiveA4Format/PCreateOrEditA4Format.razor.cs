/*
 * Renders, in code rather than markup, the create/edit form for an A4 invoice format: a POS
 * select, a name, a block of show/hide checkboxes, text fields and font-size fields, each bound
 * straight to Model. OnParametersSetAsync builds the EditContext and message store the form
 * depends on and fills _dropdownCache from DropdownService, which AddPosSelect then reads by
 * property name. Checkboxes, text fields and size fields write into Model and then raise
 * OnFormatChanged so the parent can refresh its preview. Save raises OnSave with that same Model
 * once data-annotation validation passes, and the parent can push server-side errors back into the
 * form through AddDuplicateError and AddValidationMessage.
 */
using CalteMex.Components.Base;
using PelmeNia.ModelValidation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;

namespace CalteMex.Components.PosSetupPages.InvoiveA4Format
{
    /// <summary>
    /// Form component that shares its Model instance with the parent: every binder writes into it
    /// directly, so the parent sees edits before any save.
    /// </summary>
    public class PCreateOrEditA4Format : BasePage
    {
        /// <summary>
        /// Class lists for the labels rendered after text/number inputs and after the POS select;
        /// the two differ in a single token.
        /// </summary>
        private const string FieldLabelClass = "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt";
        private const string SelectLabelClass = "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe10 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt";
        /// <summary>
        /// Class list for the box under each field that holds its ValidationMessage.
        /// </summary>
        private const string ValidationClass = "MnLt5 PgBm10 CrRd60Lt FtWt500";

        /// <summary>
        /// Supplies the option list for each model property marked with FormDropdownAttribute.
        /// </summary>
        [Inject] private FormDropdownService DropdownService { get; set; } = default!;

        /// <summary>
        /// Mutated in place by every binder; when the parent passes a different instance,
        /// OnParametersSetAsync rebuilds the EditContext around it.
        /// </summary>
        [Parameter] public Models.ViewPos.invoicea4format Model { get; set; } = new Models.ViewPos.invoicea4format();
        [Parameter] public Type ModelType { get; set; } = default!;
        /// <summary>
        /// Raised by Submit with Model, which runs only on the EditForm's valid-submit path.
        /// </summary>
        [Parameter] public EventCallback<Models.ViewPos.invoicea4format> OnSave { get; set; }
        /// <summary>
        /// Raised after every checkbox toggle and every keystroke in fields built with
        /// notifyOnInput, but not for Name or the POS select.
        /// </summary>
        [Parameter] public EventCallback OnFormatChanged { get; set; }

        /// <summary>
        /// Option lists keyed by model property name; AddPosSelect reads the PosId entry, and a
        /// missing key renders only the placeholder option.
        /// </summary>
        private Dictionary<string, List<(string Id, string Display)>> _dropdownCache = new();


        /// <summary>
        /// Created per model in OnParametersSetAsync; while it is null, both error methods return
        /// without doing anything.
        /// </summary>
        private EditContext? _editContext;
        private ValidationMessageStore? _messageStore;
        /// <summary>
        /// Model last used to build _editContext, so a re-sent model keeps its field state and
        /// messages instead of getting a fresh context.
        /// </summary>
        private Models.ViewPos.invoicea4format? _lastModel;

        [Parameter]
        public bool IsJsReady { get; set; }

        /// <summary>
        /// Drives the EditForm with the explicit _editContext, so messages placed in _messageStore
        /// appear in the same ValidationMessage components as data-annotation errors.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(0);
            builder.AddAttribute(1, "EditContext", _editContext);
            builder.AddAttribute(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, Submit));
            // The fragment ignores the supplied context; fields bind to Model, and
            // ValidationMessage finds the cascaded EditContext by itself.
            builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
            builder.CloseComponent();
        }

        /// <summary>
        /// Emits the whole form in fixed order; each helper gets one top-level sequence number and
        /// opens a region, so its inner numbers can restart at zero without clashing with the
        /// others.
        /// </summary>
        private void BuildFormContent(RenderTreeBuilder builder)
        {
            // Attaches to the cascaded EditContext so attribute rules on the model run on submit
            // and produce the messages each field shows.
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();
            // Hidden inputs carry identity and audit values in the markup; their binders only fire
            // on a change event, so Model keeps its values otherwise.
            AddHiddenField(builder, 1, Model.Id, value => Model.Id = value);
            AddHiddenField(builder, 2, Model.CreatedBy, value => Model.CreatedBy = value);
            AddHiddenField(builder, 3, Model.CreatedOn, value => Model.CreatedOn = value);
            // CompId is rendered as a plain hidden value with no binder, so the markup never
            // writes it back to Model.
            builder.OpenElement(4, "input");
            builder.AddAttribute(5, "type", "hidden");
            builder.AddAttribute(6, "id", "CompId");
            builder.AddAttribute(7, "value", Model.CompId);
            builder.CloseElement();
            AddHiddenField(builder, 8, Model.CompGroupId, value => Model.CompGroupId = value);

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "DyFx FxWp");

            // The POS select comes first; its options appear only after OnParametersSetAsync has
            // filled _dropdownCache.
            AddPosSelect(builder, 11);
            // Name gets a null culture and notifyOnInput false, so it updates Model on change only
            // and never raises OnFormatChanged.
            AddInputField(builder, 12, "Name", "text", Model.Name, value => Model.Name = value, () => Model.Name, null, false);

            AddSectionTitle(builder, 13, "Show or Not");
            // The property name argument both picks the display name used as the label and matches
            // the property the setter writes; the argument before it goes only to the placeholder
            // attribute.
            AddCheckBox(builder, 14, "FxWhFl50", "Header", "ShowTaxInvoice", Model.ShowTaxInvoice, value => Model.ShowTaxInvoice = value);
            AddCheckBox(builder, 15, "FxWhFl50", "Header", "ShowHeader", Model.ShowHeader, value => Model.ShowHeader = value);
            AddCheckBox(builder, 16, "FxWhFl50", "TagLine", "ShowTagLine", Model.ShowTagLine, value => Model.ShowTagLine = value);
            AddCheckBox(builder, 17, "FxWhFl50", "Address", "ShowAddress", Model.ShowAddress, value => Model.ShowAddress = value);
            AddCheckBox(builder, 18, "FxWhFl50", "Email", "ShowEmail", Model.ShowEmail, value => Model.ShowEmail = value);
            AddCheckBox(builder, 19, "FxWhFl50", "Phone", "ShowPhone", Model.ShowPhone, value => Model.ShowPhone = value);
            AddCheckBox(builder, 20, "FxWhFl50", "GST", "ShowGST", Model.ShowGST, value => Model.ShowGST = value);
            AddCheckBox(builder, 21, "FxWhFl50", "GST", "ShowPan", Model.ShowPan, value => Model.ShowPan = value);
            AddCheckBox(builder, 22, "FxWhFl50", "GST", "ShowInvNo", Model.ShowInvNo, value => Model.ShowInvNo = value);
            AddCheckBox(builder, 23, "FxWhFl50", "GST", "ShowDateTime", Model.ShowDateTime, value => Model.ShowDateTime = value);
            AddCheckBox(builder, 24, "FxWhFl50", "GST", "ShowState", Model.ShowState, value => Model.ShowState = value);
            AddCheckBox(builder, 25, "FxWhFl50", "BilledTo", "ShowBillNo", Model.ShowBillNo, value => Model.ShowBillNo = value);
            AddCheckBox(builder, 26, "FxWhFl50", "Table", "ShowBillStatus", Model.ShowBillStatus, value => Model.ShowBillStatus = value);
            AddCheckBox(builder, 27, "FxWhFl50", "FolioNo", "ShowFolioNo", Model.ShowFolioNo, value => Model.ShowFolioNo = value);
            AddCheckBox(builder, 28, "FxWhFl50", "InvNo", "ShowSalesBy", Model.ShowSalesBy, value => Model.ShowSalesBy = value);
            AddCheckBox(builder, 29, "FxWhFl50", "BillNo", "ShowTaxBreakUp", Model.ShowTaxBreakUp, value => Model.ShowTaxBreakUp = value);
            AddCheckBox(builder, 30, "FxWhFl50", "BillStatus", "ShowBankDetail", Model.ShowBankDetail, value => Model.ShowBankDetail = value);
            AddCheckBox(builder, 31, "FxWhFl50", "DateTime", "ShowTermsCondition", Model.ShowTermsCondition, value => Model.ShowTermsCondition = value);
            AddCheckBox(builder, 32, "FxWhFl50", "SalesBy", "ShowReceiverSign", Model.ShowReceiverSign, value => Model.ShowReceiverSign = value);
            AddCheckBox(builder, 33, "FxWhFl50", "TotalAmt", "ShowAuthorisedSign", Model.ShowAuthorisedSign, value => Model.ShowAuthorisedSign = value);
            AddCheckBox(builder, 34, "FxWhFl100", "TotalAmt", "ShowFooter", Model.ShowFooter, value => Model.ShowFooter = value);
            AddCheckBox(builder, 35, "FxWhFl100", "GuestSign", "ShowBillGiveReceiveSummary", Model.ShowBillGiveReceiveSummary, value => Model.ShowBillGiveReceiveSummary = value);

            AddSectionTitle(builder, 36, "Add Text");
            // Text fields bind on oninput and raise OnFormatChanged on each keystroke, which keeps
            // the parent's preview current while typing.
            AddInputField(builder, 37, "HeaderText", "text", Model.HeaderText, value => Model.HeaderText = value, () => Model.HeaderText, null, true);
            AddInputField(builder, 38, "TagLineText", "text", Model.TagLineText, value => Model.TagLineText = value, () => Model.TagLineText, null, true);
            AddInputField(builder, 39, "AddressText", "text", Model.AddressText, value => Model.AddressText = value, () => Model.AddressText, null, true);
            AddInputField(builder, 40, "EmailText", "text", Model.EmailText, value => Model.EmailText = value, () => Model.EmailText, null, true);
            AddInputField(builder, 41, "PhoneText", "text", Model.PhoneText, value => Model.PhoneText = value, () => Model.PhoneText, null, true);
            AddInputField(builder, 42, "GSTText", "text", Model.GSTText, value => Model.GSTText = value, () => Model.GSTText, null, true);
            AddInputField(builder, 43, "Pan", "text", Model.Pan, value => Model.Pan = value, () => Model.Pan, null, true);
            AddInputField(builder, 44, "StateText", "text", Model.StateText, value => Model.StateText = value, () => Model.StateText, null, true);
            AddInputField(builder, 45, "BankDetailText", "text", Model.BankDetailText, value => Model.BankDetailText = value, () => Model.BankDetailText, null, true);
            AddInputField(builder, 46, "TermCondition1Text", "text", Model.TermCondition1Text, value => Model.TermCondition1Text = value, () => Model.TermCondition1Text, null, true);
            AddInputField(builder, 47, "TermCondition2Text", "text", Model.TermCondition2Text, value => Model.TermCondition2Text = value, () => Model.TermCondition2Text, null, true);
            AddInputField(builder, 48, "TermCondition3Text", "text", Model.TermCondition3Text, value => Model.TermCondition3Text = value, () => Model.TermCondition3Text, null, true);
            AddInputField(builder, 49, "TermCondition4Text", "text", Model.TermCondition4Text, value => Model.TermCondition4Text = value, () => Model.TermCondition4Text, null, true);
            AddInputField(builder, 50, "TermCondition5Text", "text", Model.TermCondition5Text, value => Model.TermCondition5Text = value, () => Model.TermCondition5Text, null, true);
            AddInputField(builder, 51, "TermCondition6Text", "text", Model.TermCondition6Text, value => Model.TermCondition6Text = value, () => Model.TermCondition6Text, null, true);
            AddInputField(builder, 52, "TermCondition7Text", "text", Model.TermCondition7Text, value => Model.TermCondition7Text = value, () => Model.TermCondition7Text, null, true);

            AddSectionTitle(builder, 53, "Text SIze");
            // Number inputs report their value with '.' as the decimal separator, so formatting
            // and parsing with the invariant culture keeps a value such as 12.5 from being misread
            // under a culture that uses a comma.
            var invariant = CultureInfo.InvariantCulture;
            AddInputField(builder, 54, "TaxInvoiceFtSe", "number", Model.TaxInvoiceFtSe, value => Model.TaxInvoiceFtSe = value, () => Model.TaxInvoiceFtSe, invariant, true);
            AddInputField(builder, 55, "HeaderFtSe", "number", Model.HeaderFtSe, value => Model.HeaderFtSe = value, () => Model.HeaderFtSe, invariant, true);
            AddInputField(builder, 56, "TagLineFtSe", "number", Model.TagLineFtSe, value => Model.TagLineFtSe = value, () => Model.TagLineFtSe, invariant, true);
            AddInputField(builder, 57, "AddressFtSe", "number", Model.AddressFtSe, value => Model.AddressFtSe = value, () => Model.AddressFtSe, invariant, true);
            AddInputField(builder, 58, "EmailFtSe", "number", Model.EmailFtSe, value => Model.EmailFtSe = value, () => Model.EmailFtSe, invariant, true);
            AddInputField(builder, 59, "PhoneFtSe", "number", Model.PhoneFtSe, value => Model.PhoneFtSe = value, () => Model.PhoneFtSe, invariant, true);
            AddInputField(builder, 60, "GSTFtSe", "number", Model.GSTFtSe, value => Model.GSTFtSe = value, () => Model.GSTFtSe, invariant, true);
            AddInputField(builder, 62, "PanFtSe", "number", Model.PanFtSe, value => Model.PanFtSe = value, () => Model.PanFtSe, invariant, true);
            AddInputField(builder, 63, "BilledToFtSe", "number", Model.BilledToFtSe, value => Model.BilledToFtSe = value, () => Model.BilledToFtSe, invariant, true);
            AddInputField(builder, 64, "StateFtSe", "number", Model.StateFtSe, value => Model.StateFtSe = value, () => Model.StateFtSe, invariant, true);
            AddInputField(builder, 65, "InvoiceSectionFtSe", "number", Model.InvoiceSectionFtSe, value => Model.InvoiceSectionFtSe = value, () => Model.InvoiceSectionFtSe, invariant, true);
            AddInputField(builder, 66, "ItemTableHeadFtSe", "number", Model.ItemTableHeadFtSe, value => Model.ItemTableHeadFtSe = value, () => Model.ItemTableHeadFtSe, invariant, true);
            AddInputField(builder, 67, "ItemTableDataFtSe", "number", Model.ItemTableDataFtSe, value => Model.ItemTableDataFtSe = value, () => Model.ItemTableDataFtSe, invariant, true);
            AddInputField(builder, 68, "TotalAmtFtSe", "number", Model.TotalAmtFtSe, value => Model.TotalAmtFtSe = value, () => Model.TotalAmtFtSe, invariant, true);
            AddInputField(builder, 69, "TotalAmtInWordsFtSe", "number", Model.TotalAmtInWordsFtSe, value => Model.TotalAmtInWordsFtSe = value, () => Model.TotalAmtInWordsFtSe, invariant, true);
            AddInputField(builder, 70, "TaxBreakUpFtSe", "number", Model.TaxBreakUpFtSe, value => Model.TaxBreakUpFtSe = value, () => Model.TaxBreakUpFtSe, invariant, true);
            AddInputField(builder, 71, "BankDetailFtSe", "number", Model.BankDetailFtSe, value => Model.BankDetailFtSe = value, () => Model.BankDetailFtSe, invariant, true);
            AddInputField(builder, 72, "TermConditionFtSe", "number", Model.TermConditionFtSe, value => Model.TermConditionFtSe = value, () => Model.TermConditionFtSe, invariant, true);
            AddInputField(builder, 73, "TermConditionTextFtSe", "number", Model.TermConditionTextFtSe, value => Model.TermConditionTextFtSe = value, () => Model.TermConditionTextFtSe, invariant, true);
            AddInputField(builder, 74, "ReceiverSignFtSe", "number", Model.ReceiverSignFtSe, value => Model.ReceiverSignFtSe = value, () => Model.ReceiverSignFtSe, invariant, true);
            AddInputField(builder, 75, "AuthorisedSignFtSe", "number", Model.AuthorisedSignFtSe, value => Model.AuthorisedSignFtSe = value, () => Model.AuthorisedSignFtSe, invariant, true);
            AddInputField(builder, 76, "FooterFtSe", "number", Model.FooterFtSe, value => Model.FooterFtSe = value, () => Model.FooterFtSe, invariant, true);

            builder.CloseElement();

            // Button row holding Save and Cancel.
            builder.OpenElement(77, "div");
            builder.AddAttribute(78, "class", "DyFx Wh100p Gp5 MnTp20");
            // The Save button is of type submit, so it goes through EditForm validation and
            // reaches Submit only when validation passes.
            builder.AddMarkupContent(79, "<div><button type=\"submit\" class=\"Bn Pg5 Br2 CrBrGn CrBdGn80Lt CrGn30Lt HrTmSeo94\"><i class=\"CT-AddFile\"></i>&nbsp;Save</button></div>");
            builder.OpenElement(80, "div");
            builder.AddAttribute(81, "class", "FxGw1 DyFx FxJyCtFxEd");
            builder.OpenElement(82, "button");
            // Cancel only navigates: edits the binders have already written into Model are not
            // undone here, and OnSave is not raised.
            builder.AddAttribute(83, "onclick", EventCallback.Factory.Create(this, () => Nav.NavigateTo($"/indexa4format/invoicea4format/{comp.Id}?module={LayoutState.ActiveModule}")));
            builder.AddAttribute(84, "type", "button");
            builder.AddAttribute(85, "class", "Bn Pg5 Br2 CrBrRd CrBdRd80Lt CrRd30Lt HrTmSeo94");
            builder.AddMarkupContent(86, "<i class=\"CT-CancelCircleLine\"></i>&nbsp;Cancel");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Renders a hidden input with two-way binding: the value is formatted through
        /// BindConverter, and a changed string is parsed back to T before setter is called.
        /// </summary>
        private void AddHiddenField<T>(RenderTreeBuilder builder, int sequence, T value, Action<T> setter)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "input");
            builder.AddAttribute(1, "type", "hidden");
            builder.AddAttribute(2, "value", BindConverter.FormatValue(value));
            builder.AddAttribute(3, "onchange", EventCallback.Factory.CreateBinder<T>(this, setter, value));
            // Tells the renderer that the onchange handler updates the value attribute, the same
            // pairing the @bind directive generates, so the DOM value and the render tree stay in
            // step.
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders the required POS dropdown bound to Model.PosId, together with its label, a red
        /// asterisk and a ValidationMessage for PosId.
        /// </summary>
        private void AddPosSelect(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "FxWhFl100 Pg5");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "DyFx PnRe Wh100p Br1 BrRs5 TtBxPtDv CrBrTe");
            builder.OpenComponent<InputSelect<string>>(4);
            builder.AddAttribute(5, "id", "PosId");
            builder.AddAttribute(6, "class", "TxBxCnAe Br0 ReFs");
            builder.AddAttribute(7, "style", "height: 35px;");
            builder.AddAttribute(8, "Value", Model.PosId);
            builder.AddAttribute(9, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.PosId = value));
            // InputSelect needs ValueExpression to identify the PosId field in the EditContext,
            // both for its validation state and for field CSS classes.
            builder.AddAttribute(10, "ValueExpression", (Expression<Func<string>>)(() => Model.PosId));
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(options =>
            {
                // The placeholder option always comes first, ahead of any cached items.
                options.AddMarkupContent(0, "<option value>Select Pos</option>");
                if (_dropdownCache.TryGetValue("PosId", out var items))
                {
                    foreach (var item in items)
                    {
                        // Fixed sequence numbers inside the loop are the usual pattern; the
                        // renderer matches repeated options by their position.
                        options.OpenElement(1, "option");
                        options.AddAttribute(2, "value", item.Id);
                        options.AddContent(3, item.Display);
                        options.CloseElement();
                    }
                }
            }));
            builder.CloseComponent();
            builder.OpenElement(12, "label");
            builder.AddAttribute(13, "class", SelectLabelClass);
            builder.AddContent(14, GetDisplayName(typeof(Models.ViewPos.invoicea4format), "PosId"));
            builder.AddMarkupContent(15, "<span class=\"CrRd\"> *</span>");
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", ValidationClass);
            builder.OpenComponent<ValidationMessage<string>>(18);
            builder.AddAttribute(19, "For", (Expression<Func<string>>)(() => Model.PosId));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Writes the heading as raw markup and inserts title unencoded, so only the fixed literal
        /// titles from BuildFormContent belong here.
        /// </summary>
        private static void AddSectionTitle(RenderTreeBuilder builder, int sequence, string title)
        {
            builder.AddMarkupContent(sequence, $"<h3 class=\"CrBdTe MnBm14 Br2_Cr BrRs4 CrBrWe TtAnCr Pg5 HrCrTe\" style=\"width:98%;\">{title}</h3>");
        }

        /// <summary>
        /// Renders a labelled checkbox; a toggle writes the new bool through setter and then awaits
        /// NotifyChange, so the parent sees the updated Model.
        /// </summary>
        private void AddCheckBox(RenderTreeBuilder builder, int sequence, string widthClass, string placeholder, string propertyName, bool value, Action<bool> setter)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", widthClass + " Pg3 MnBm10");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "DyFx Br1 CrBrTe BrRs4 PgTpBm7 PgLt12 Ht39");
            builder.OpenElement(4, "input");
            builder.AddAttribute(5, "type", "checkbox");
            builder.AddAttribute(6, "class", "TxBxCnAe FtSe14 CrBrTe Pg15");
            builder.AddAttribute(7, "placeholder", placeholder);
            // FormatValue of a bool returns the bool itself, and the renderer emits the checked
            // attribute only when it is true.
            builder.AddAttribute(8, "checked", BindConverter.FormatValue(value));
            builder.AddAttribute(9, "onchange", EventCallback.Factory.CreateBinder(this, newValue =>
            {
                setter(newValue);
                return NotifyChange();
            }, value));
            builder.SetUpdatesAttributeName("checked");
            builder.CloseElement();
            builder.OpenElement(10, "label");
            builder.AddAttribute(11, "class", "FxGw1 MnTp2");
            builder.AddContent(12, GetDisplayName(typeof(Models.ViewPos.invoicea4format), propertyName));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders a labelled text or number input plus its ValidationMessage, bound to one model
        /// property: the value is formatted with culture, and the event string is parsed back to T
        /// with the same culture before setter runs.
        /// </summary>
        private void AddInputField<T>(RenderTreeBuilder builder, int sequence, string propertyName, string inputType, T value, Action<T> setter, Expression<Func<T>> field, CultureInfo? culture, bool notifyOnInput)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "FxWhFl100 MnTp5 MnBm5");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "PnRe Wh100p");
            builder.OpenElement(4, "input");
            builder.AddAttribute(5, "id", propertyName);
            builder.AddAttribute(6, "type", inputType);
            builder.AddAttribute(7, "class", "TxBxCnAe FtSe14 CrBrTe");
            // The display name serves as both the placeholder and the label text.
            builder.AddAttribute(8, "placeholder", GetDisplayName(typeof(Models.ViewPos.invoicea4format), propertyName));
            builder.AddAttribute(9, "autocomplete", "off");
            builder.AddAttribute(10, "value", BindConverter.FormatValue(value, culture));
            // notifyOnInput picks the event: oninput updates Model and raises OnFormatChanged on
            // every keystroke, while onchange updates only when the value is committed and sends
            // no notification; the two branches use distinct sequence numbers, as conditional
            // content must.
            if (notifyOnInput)
            {
                builder.AddAttribute(11, "oninput", EventCallback.Factory.CreateBinder<T>(this, newValue =>
                {
                    setter(newValue);
                    return NotifyChange();
                }, value, culture));
            }
            else
            {
                builder.AddAttribute(12, "onchange", EventCallback.Factory.CreateBinder<T>(this, setter, value, culture));
            }
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.OpenElement(13, "label");
            builder.AddAttribute(14, "class", FieldLabelClass);
            builder.AddContent(15, GetDisplayName(typeof(Models.ViewPos.invoicea4format), propertyName));
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", ValidationClass);
            // Uses the field expression to look up messages for the same property in the cascaded
            // EditContext, including ones added by AddValidationMessage or AddDuplicateError.
            builder.OpenComponent<ValidationMessage<T>>(18);
            builder.AddAttribute(19, "For", field);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Model for which dropdown options were last loaded; compared by reference, since its
        /// static type is object.
        /// </summary>
        private object _dropdownModel;

        /// <summary>
        /// Rebuilds validation state when Model changes, then loads dropdown options once for each
        /// model that has a CompId.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            if (_lastModel != Model)
            {
                _editContext = new EditContext(Model);
                _messageStore = new ValidationMessageStore(_editContext);
                _editContext.OnValidationRequested += (_, _) => _messageStore.Clear(); // a server refusal holds until the next save
                _lastModel = Model;
            }

            // A null Model skips option loading entirely.
            if (Model == null)
                return;

            // CompId is read by reflection; if the property is absent or null, nothing loads and
            // _dropdownModel stays unset, so the next parameter set tries again, for example after
            // the parent fills in CompId.
            var prop = Model.GetType().GetProperty("CompId");
            if (prop?.GetValue(Model) == null)
                return;

            // Options are loaded once per model. Each preview change re-renders the parent, which
            // sends the same model again; reloading then would empty the POS list on every key.
            if (_dropdownModel == Model)
                return;
            _dropdownModel = Model;

            // Old options are dropped before the awaits, so a render that happens while loading is
            // still under way shows a partial or empty list.
            _dropdownCache.Clear();

            // Each public property carrying FormDropdownAttribute gets its list from the service,
            // which is given the whole model, and the list is stored under that property's name.
            foreach (var p in Model.GetType().GetProperties())
            {
                if (p.GetCustomAttribute<FormDropdownAttribute>() != null)
                {
                    _dropdownCache[p.Name] = await DropdownService.GetDropdownAsync(Model, p);
                }
            }

            // Forces a render so the POS select shows the freshly loaded options.
            StateHasChanged();
        }

        /// <summary>
        /// Runs only from OnValidSubmit and hands the parent the same Model instance the inputs
        /// have been writing into.
        /// </summary>
        private async Task Submit()
        {
            await OnSave.InvokeAsync(Model);
        }
        /// <summary>
        /// Shared by the checkbox and oninput binders; it completes only after the parent's handler
        /// has finished.
        /// </summary>
        private async Task NotifyChange()
        {
            await OnFormatChanged.InvokeAsync();
        }
        /// <summary>
        /// Shows one server-side message on fieldName after removing every message in the store, so
        /// only this error remains; fieldName must match a Model property name for its
        /// ValidationMessage to display it.
        /// </summary>
        public void AddDuplicateError(string fieldName, string message)
        {
            if (_editContext == null || _messageStore == null)
                return;
            // Clear all existing messages
            _messageStore.Clear();

            // Field builds a FieldIdentifier on the EditContext's model, which is what
            // ValidationMessage matches against.
            var fieldIdentifier = _editContext.Field(fieldName);
            _messageStore.Add(fieldIdentifier, message);

            // Notify EditContext that validation state has changed
            _editContext.NotifyValidationStateChanged();
        }
        /// <summary>
        /// Works like AddDuplicateError but replaces only this field's messages, so several fields
        /// can hold server messages at once.
        /// </summary>
        public async Task AddValidationMessage(string propertyName, string message)
        {
            if (_editContext == null || _messageStore == null)
                return;

            var fieldIdentifier = _editContext.Field(propertyName);
            // Clear any existing messages for the same field
            _messageStore.Clear(fieldIdentifier);
            // Add new message
            _messageStore.Add(fieldIdentifier, message);
            // Notify EditContext that validation state changed
            _editContext.NotifyValidationStateChanged();
        }
    }
}
