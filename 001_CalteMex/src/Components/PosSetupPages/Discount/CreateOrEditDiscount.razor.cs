/*
 * Renders a create/edit form for a `discount` record by building the render tree by hand, and
 * passes the edited model to `OnSave` once the form validates. `OnParametersSetAsync` builds a new
 * `EditContext` and `ValidationMessageStore` whenever a different `Model` instance arrives. If the
 * model's `CompId` is non-null, it then refills a per-property dropdown cache, which the render
 * code reads for the POS select. The global-discount checkbox and the lifetime radio go through
 * `NotifyChange`, which re-renders and, for time-bound discounts, runs the calendar setup again so
 * the newly rendered date inputs are wired. `AddDuplicateError` and `AddValidationMessage` let the
 * parent push its own messages into the same store the form displays.
 */
using CalteMex.Components.Base;
using CalteMex.Models.ViewPos;
using PelmeNia.ModelValidation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Linq.Expressions;
using System.Reflection;

namespace CalteMex.Components.PosSetupPages.Discount
{
    /// <summary>
    /// `Nav`, `JS`, `LayoutState`, `comp`, `GetDisplayName` and `AttachModel` are used below
    /// without being declared in this class, so they are inherited from
    /// `AutoCompleteBase&lt;discount&gt;`.
    /// </summary>
    public class CreateOrEditDiscount : AutoCompleteBase<discount>
    {
        /// <summary>
        /// Class list for the floating field labels. The POS label further down writes a
        /// near-identical string inline instead of using this constant, so editing it does not
        /// restyle that label.
        /// </summary>
        private const string FieldLabelClass = "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt";
        /// <summary>
        /// Wraps each `ValidationMessage` component. The three literal markup blocks after the
        /// discount and remarks inputs repeat the same class string as text rather than referencing
        /// this constant.
        /// </summary>
        private const string ValidationClass = "MnLt5 PgBm10 CrRd60Lt FtWt500";
        /// <summary>
        /// Shared by the global checkbox box and by every radio box, so one edit here changes all
        /// of them.
        /// </summary>
        private const string OptionBoxClass = "DyFx Br1 CrBrTe BrRs4 PgTpBm7 PgLt12 Ht39";

        /// <summary>
        /// Queried once per dropdown-tagged property of `Model` on each parameter set, as long as
        /// `CompId` has a value.
        /// </summary>
        [Inject] private FormDropdownService DropdownService { get; set; }

        /// <summary>
        /// Invoked by `Submit` with the same `Model` instance the form edited. The parent does the
        /// saving and can report refusals back through `AddDuplicateError` or
        /// `AddValidationMessage`.
        /// </summary>
        [Parameter] public EventCallback<discount> OnSave { get; set; }

        /// <summary>
        /// Set to `true` by this component after its first render, once the calendar setup for that
        /// render has been awaited.
        /// </summary>
        [Parameter]
        public bool IsJsReady { get; set; } = false;

        /// <summary>
        /// Only a change of instance resets the edit context. Mutating the same object or passing
        /// it again keeps existing messages and modified-field state.
        /// </summary>
        [Parameter]
        public discount Model { get; set; } = new discount();

        /// <summary>
        /// Keyed by property name, holding (value, text) pairs. Only the `"PosId"` entry is read
        /// when rendering. An empty cache leaves the select with just its placeholder option.
        /// </summary>
        private Dictionary<string, List<(string, string)>> _dropdownCache = new();

        /// <summary>
        /// Stays null until the first `OnParametersSetAsync`. The two message methods return early
        /// while it is null.
        /// </summary>
        private EditContext _editContext;
        /// <summary>
        /// Tied to `_editContext`. Messages added here count as validation errors for the whole
        /// form until cleared.
        /// </summary>
        private ValidationMessageStore _messageStore;
        /// <summary>
        /// Compared by reference with `Model` to decide whether the context must be rebuilt.
        /// </summary>
        private discount _lastModel;

        /// <summary>
        /// Sequence numbers are fixed per source position so Blazor's diff can match frames between
        /// renders. Each conditional block (POS, dates, percentage, amount) owns its own number
        /// range, so toggling a flag inserts or removes only that region.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(0);
            // The form gets `EditContext` rather than `Model` so that messages written to
            // `_messageStore` show in this form's `ValidationMessage` components.
            builder.AddAttribute(1, "EditContext", _editContext);
            // On submit, `EditForm` validates the context. That raises `OnValidationRequested`,
            // whose handler empties the store, and then the data-annotation checks run. `Submit`
            // is called only if no message is left.
            builder.AddAttribute(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, Submit));
            // The lambda ignores the `EditContext` argument and reads `Model` directly. This works
            // because `_editContext` was built on that same instance.
            builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                // Checks the data-annotation attributes on `discount`. Its messages appear in the
                // `ValidationMessage` components bound to the matching fields.
                form.OpenComponent<DataAnnotationsValidator>(4);
                form.CloseComponent();

                // Hidden inputs carry `Id`, `CreatedBy` and `CreatedOn` in the page. The binders
                // write to `Model` only when a change event arrives, so otherwise `Model` keeps
                // its own values.
                form.OpenElement(5, "input");
                form.AddAttribute(6, "type", "hidden");
                form.AddAttribute(7, "value", BindConverter.FormatValue(Model.Id));
                form.AddAttribute(8, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => Model.Id = value, Model.Id));
                form.SetUpdatesAttributeName("value");
                form.CloseElement();

                form.OpenElement(9, "input");
                form.AddAttribute(10, "type", "hidden");
                form.AddAttribute(11, "value", BindConverter.FormatValue(Model.CreatedBy));
                form.AddAttribute(12, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => Model.CreatedBy = value, Model.CreatedBy));
                form.SetUpdatesAttributeName("value");
                form.CloseElement();

                form.OpenElement(13, "input");
                form.AddAttribute(14, "type", "hidden");
                form.AddAttribute(15, "value", BindConverter.FormatValue(Model.CreatedOn));
                form.AddAttribute(16, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime? value) => Model.CreatedOn = value, Model.CreatedOn));
                form.SetUpdatesAttributeName("value");
                form.CloseElement();

                // Rendered with a DOM id and no change binder, so page script can read it by
                // `"CompId"`, but changes to it never flow back into `Model`.
                form.OpenElement(17, "input");
                form.AddAttribute(18, "type", "hidden");
                form.AddAttribute(19, "id", "CompId");
                form.AddAttribute(20, "value", Model.CompId);
                form.CloseElement();

                form.OpenElement(21, "input");
                form.AddAttribute(22, "type", "hidden");
                form.AddAttribute(23, "value", BindConverter.FormatValue(Model.CompGroupId));
                form.AddAttribute(24, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => Model.CompGroupId = value, Model.CompGroupId));
                form.SetUpdatesAttributeName("value");
                form.CloseElement();

                form.OpenElement(25, "div");
                form.AddAttribute(26, "class", "DyFx FxWp");

                // Global discount
                form.OpenElement(27, "div");
                // Full-width row holding the global-discount checkbox.
                form.AddAttribute(28, "class", "FxWhFl100 Pg3 MnBm10");
                form.OpenElement(29, "div");
                form.AddAttribute(30, "class", OptionBoxClass);
                form.OpenElement(31, "input");
                form.AddAttribute(32, "type", "checkbox");
                form.AddAttribute(33, "class", "TxBxCnAe FtSe14 CrBrTe Pg15");
                form.AddAttribute(34, "placeholder", "Header");
                form.AddAttribute(35, "checked", BindConverter.FormatValue(Model.GlobalDiscount));
                // The binder stores the flag and then calls `NotifyChange`. For example, checking
                // the box sets `GlobalDiscount` to `true`, and the next render drops the whole POS
                // select block.
                form.AddAttribute(36, "onchange", EventCallback.Factory.CreateBinder(this, async (bool value) =>
                {
                    Model.GlobalDiscount = value;
                    await NotifyChange();
                }, Model.GlobalDiscount));
                // Tells the renderer that the DOM `checked` property is updated by the user, so
                // the diff does not fight the browser's own toggle.
                form.SetUpdatesAttributeName("checked");
                form.CloseElement();
                form.AddMarkupContent(37, "<label class=\"FxGw1 MnTp2\"> Global Discount (Available in All POS if Checked)</label>");
                form.CloseElement();
                form.CloseElement();

                // POS selection
                if (!Model.GlobalDiscount)
                {
                    // Shown only for non-global discounts. Hiding it does not clear `Model.PosId`,
                    // so a previously chosen POS stays on the model.
                    form.OpenElement(38, "div");
                    form.AddAttribute(39, "class", "FxWhFl100 Pg5");
                    form.OpenElement(40, "div");
                    form.AddAttribute(41, "class", "DyFx PnRe Wh100p Br1 BrRs5 TtBxPtDv CrBrTe");
                    form.OpenComponent<InputSelect<string>>(42);
                    form.AddAttribute(43, "id", "PosId");
                    form.AddAttribute(44, "class", "TxBxCnAe Br0 ReFs");
                    form.AddAttribute(45, "style", "height: 35px;");
                    form.AddAttribute(46, "Value", Model.PosId);
                    // An `EventCallback` bound to this component re-renders it after the value is
                    // stored, without going through `NotifyChange`.
                    form.AddAttribute(47, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => Model.PosId = value));
                    // `ValueExpression` yields the same field identifier as the
                    // `ValidationMessage` below, which lets the select pick up that field's
                    // validation state and messages.
                    form.AddAttribute(48, "ValueExpression", (Expression<Func<string>>)(() => Model.PosId));
                    form.AddAttribute(49, "ChildContent", (RenderFragment)(options =>
                    {
                        // The placeholder has an empty value and comes before the cached items. If
                        // `OnParametersSetAsync` returned early or has not yet filled the cache,
                        // it is the only option.
                        options.AddMarkupContent(50, "<option value>Select Pos</option>");
                        if (_dropdownCache.TryGetValue("PosId", out var items))
                        {
                            // Each pair is deconstructed as (value, text): the first item becomes
                            // the option value stored in `PosId`, the second is what the user
                            // sees. Every item reuses sequence numbers 51–53, and the diff matches
                            // them by position.
                            foreach (var (value, text) in items)
                            {
                                options.OpenElement(51, "option");
                                options.AddAttribute(52, "value", value);
                                options.AddContent(53, text);
                                options.CloseElement();
                            }
                        }
                    }));
                    form.CloseComponent();
                    form.OpenElement(54, "label");
                    form.AddAttribute(55, "class", "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe10 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt");
                    // The label text comes from `GetDisplayName` with the property name passed as
                    // a string. Renaming a property therefore requires updating every such string
                    // in this method, since the compiler will not catch it.
                    form.AddContent(56, GetDisplayName(typeof(discount), "PosId"));
                    form.AddMarkupContent(57, "<span class=\"CrRd\"> *</span>");
                    form.CloseElement();
                    form.CloseElement();
                    form.OpenElement(58, "div");
                    form.AddAttribute(59, "class", ValidationClass);
                    form.OpenComponent<ValidationMessage<string>>(60);
                    form.AddAttribute(61, "For", (Expression<Func<string>>)(() => Model.PosId));
                    form.CloseComponent();
                    form.CloseElement();
                    form.CloseElement();
                }

                // Name
                form.OpenElement(62, "div");
                // Name row. It has a browser `required` attribute on top of any data-annotation
                // rule on `Name`.
                form.AddAttribute(63, "class", "FxWhFl100 MnTp5 MnBm5");
                form.OpenElement(64, "div");
                form.AddAttribute(65, "class", "PnRe Wh100p");
                form.OpenElement(66, "input");
                form.AddAttribute(67, "type", "text");
                form.AddAttribute(68, "class", "TxBxCnAe FtSe14 CrBrTe");
                form.AddAttribute(69, "placeholder", GetDisplayName(typeof(discount), "Name"));
                form.AddAttribute(70, "autocomplete", "off");
                form.AddAttribute(71, "required", true);
                form.AddAttribute(72, "value", BindConverter.FormatValue(Model.Name));
                // The binder writes on the `change` event, so `Model.Name` changes when the field
                // loses focus, not on each keystroke.
                form.AddAttribute(73, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => Model.Name = value, Model.Name));
                form.SetUpdatesAttributeName("value");
                form.CloseElement();
                form.OpenElement(74, "label");
                form.AddAttribute(75, "class", FieldLabelClass);
                form.AddContent(76, GetDisplayName(typeof(discount), "Name"));
                form.AddMarkupContent(77, "<span class=\"CrRd\"> *</span>\r\n<span class=\"charcount CrWe\" data-for=\"Name\">0</span>");
                form.CloseElement();
                form.CloseElement();
                form.OpenElement(78, "div");
                form.AddAttribute(79, "class", ValidationClass);
                form.OpenComponent<ValidationMessage<string>>(80);
                form.AddAttribute(81, "For", (Expression<Func<string>>)(() => Model.Name));
                form.CloseComponent();
                form.CloseElement();
                form.CloseElement();

                // Lifetime or time-bound validity
                form.OpenComponent<InputRadioGroup<bool>>(82);
                // Binds `LifeTimeDis`: the first radio is `true` (lifetime), the second `false`
                // (time-bound). The handler calls `NotifyChange`, so picking "Time Valid Dis"
                // renders the two date fields and then sets up the calendar on them.
                form.AddAttribute(83, "Value", Model.LifeTimeDis);
                form.AddAttribute(84, "ValueChanged", EventCallback.Factory.Create<bool>(this, async (bool value) =>
                {
                    Model.LifeTimeDis = value;
                    await NotifyChange();
                }));
                form.AddAttribute(85, "ValueExpression", (Expression<Func<bool>>)(() => Model.LifeTimeDis));
                form.AddAttribute(86, "ChildContent", (RenderFragment)(radios =>
                {
                    radios.OpenElement(87, "div");
                    radios.AddAttribute(88, "class", "FxWhFl50 Pg3 MnBm10");
                    radios.OpenElement(89, "div");
                    radios.AddAttribute(90, "class", OptionBoxClass);
                    radios.OpenComponent<InputRadio<bool>>(91);
                    radios.AddAttribute(92, "Value", true);
                    radios.CloseComponent();
                    radios.AddContent(93, " ");
                    radios.AddMarkupContent(94, "<label>Life Time Dis</label>");
                    radios.CloseElement();
                    radios.CloseElement();

                    radios.OpenElement(95, "div");
                    radios.AddAttribute(96, "class", "FxWhFl50 Pg3 MnBm10");
                    radios.OpenElement(97, "div");
                    radios.AddAttribute(98, "class", OptionBoxClass);
                    radios.OpenComponent<InputRadio<bool>>(99);
                    radios.AddAttribute(100, "Value", false);
                    radios.CloseComponent();
                    radios.AddContent(101, " ");
                    radios.AddMarkupContent(102, "<label>Time Valid Dis</label>");
                    radios.CloseElement();
                    radios.CloseElement();
                }));
                form.CloseComponent();

                // Date fields exist only for time-bound discounts. Switching back to lifetime
                // leaves `FromDate` and `ToDate` untouched on `Model`.
                if (!Model.LifeTimeDis)
                {
                    // From date
                    form.OpenElement(103, "div");
                    // From-date column. Its input id must stay `"LtFromDate"`, the container id
                    // that `InitCalendar` sends to the script.
                    form.AddAttribute(104, "class", "FxWhFl50 Pg5 MnTp7 DyFx FxDnCn");
                    form.OpenElement(105, "div");
                    form.AddAttribute(106, "class", "DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv");
                    form.OpenElement(107, "input");
                    form.AddAttribute(108, "class", "TxBxCnAe Br0 ReFs FtSe14");
                    form.AddAttribute(109, "placeholder", "From Date");
                    form.AddAttribute(110, "autocomplete", "off");
                    form.AddAttribute(111, "id", "LtFromDate");
                    // The input is read-only, so its value is expected to be set by the calendar
                    // script. The change binder then parses that text into `Model.FromDate` as a
                    // nullable `DateTime`.
                    form.AddAttribute(112, "readonly", true);
                    // The `data-val` attributes are plain markup for page script.
                    // `DataAnnotationsValidator` does not read them; Blazor-side checks come only
                    // from attributes on `discount`.
                    form.AddAttribute(113, "data-val", "true");
                    form.AddAttribute(114, "data-val-required", "The Date is required.");
                    form.AddAttribute(115, "value", BindConverter.FormatValue(Model.FromDate));
                    form.AddAttribute(116, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime? value) => Model.FromDate = value, Model.FromDate));
                    form.SetUpdatesAttributeName("value");
                    form.CloseElement();
                    // This `onclick` is a literal JavaScript string handled in the page, not a
                    // Blazor event, so it updates `Model` only if it raises a `change` event on
                    // the input.
                    form.AddMarkupContent(117, "<div class=\"PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr\" onclick=\"Empty('LtFromDate')\"><i class=\"CT-DeletePageSolid\"></i></div>");
                    form.OpenElement(118, "label");
                    form.AddAttribute(119, "class", FieldLabelClass);
                    form.AddContent(120, GetDisplayName(typeof(discount), "FromDate"));
                    form.AddMarkupContent(121, "<span class=\"CrRd\"> *</span>");
                    form.CloseElement();
                    form.CloseElement();
                    form.OpenElement(122, "div");
                    form.AddAttribute(123, "class", ValidationClass);
                    form.OpenComponent<ValidationMessage<DateTime?>>(124);
                    form.AddAttribute(125, "For", (Expression<Func<DateTime?>>)(() => Model.FromDate));
                    form.CloseComponent();
                    form.CloseElement();
                    form.CloseElement();

                    // To date
                    form.OpenElement(126, "div");
                    // To-date column. The id `"LtToDate"` matches the `class1` value passed to the
                    // calendar script.
                    form.AddAttribute(127, "class", "FxWhFl50 Pg5 MnTp7 DyFx FxDnCn");
                    form.OpenElement(128, "div");
                    form.AddAttribute(129, "class", "DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv");
                    form.OpenElement(130, "input");
                    form.AddAttribute(131, "class", "TxBxCnAe Br0 ReFs FtSe14");
                    form.AddAttribute(132, "placeholder", "To Date");
                    form.AddAttribute(133, "autocomplete", "off");
                    form.AddAttribute(134, "id", "LtToDate");
                    form.AddAttribute(135, "readonly", true);
                    form.AddAttribute(136, "data-val", "true");
                    form.AddAttribute(137, "data-val-required", "The Date is required.");
                    form.AddAttribute(138, "value", BindConverter.FormatValue(Model.ToDate));
                    form.AddAttribute(139, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime? value) => Model.ToDate = value, Model.ToDate));
                    form.SetUpdatesAttributeName("value");
                    form.CloseElement();
                    form.AddMarkupContent(140, "<div class=\"PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr\" onclick=\"Empty('LtToDate')\"><i class=\"CT-DeletePageSolid\"></i></div>");
                    form.OpenElement(141, "label");
                    form.AddAttribute(142, "class", FieldLabelClass);
                    form.AddContent(143, GetDisplayName(typeof(discount), "ToDate"));
                    form.AddMarkupContent(144, "<span class=\"CrRd\"> *</span>");
                    form.CloseElement();
                    form.CloseElement();
                    form.OpenElement(145, "div");
                    form.AddAttribute(146, "class", ValidationClass);
                    form.OpenComponent<ValidationMessage<DateTime?>>(147);
                    form.AddAttribute(148, "For", (Expression<Func<DateTime?>>)(() => Model.ToDate));
                    form.CloseComponent();
                    form.CloseElement();
                    form.CloseElement();
                }

                // Percentage or amount
                form.OpenElement(149, "div");
                // Two separate radio groups are both bound to `FlatAmtDis`, each holding one
                // radio. Together they act as one choice: `true` renders the percentage input,
                // `false` the amount input.
                form.AddAttribute(150, "class", "FxWhFl50 Pg3 MnBm10");
                form.OpenElement(151, "div");
                form.AddAttribute(152, "class", OptionBoxClass);
                form.OpenComponent<InputRadioGroup<bool>>(153);
                form.AddAttribute(154, "Value", Model.FlatAmtDis);
                // Uses a plain `EventCallback`, so the component re-renders and swaps the value
                // field, but the calendar is not set up again on this path.
                form.AddAttribute(155, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool value) => Model.FlatAmtDis = value));
                form.AddAttribute(156, "ValueExpression", (Expression<Func<bool>>)(() => Model.FlatAmtDis));
                form.AddAttribute(157, "ChildContent", (RenderFragment)(radios =>
                {
                    radios.OpenComponent<InputRadio<bool>>(158);
                    radios.AddAttribute(159, "Value", true);
                    radios.CloseComponent();
                    radios.AddContent(160, " ");
                    radios.AddMarkupContent(161, "<label>Flat Percentage</label>");
                }));
                form.CloseComponent();
                form.CloseElement();
                form.CloseElement();

                form.OpenElement(162, "div");
                form.AddAttribute(163, "class", "FxWhFl50 Pg3 MnBm10");
                form.OpenElement(164, "div");
                form.AddAttribute(165, "class", OptionBoxClass);
                form.OpenComponent<InputRadioGroup<bool>>(166);
                form.AddAttribute(167, "Value", Model.FlatAmtDis);
                form.AddAttribute(168, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool value) => Model.FlatAmtDis = value));
                form.AddAttribute(169, "ValueExpression", (Expression<Func<bool>>)(() => Model.FlatAmtDis));
                form.AddAttribute(170, "ChildContent", (RenderFragment)(radios =>
                {
                    radios.OpenComponent<InputRadio<bool>>(171);
                    radios.AddAttribute(172, "Value", false);
                    radios.CloseComponent();
                    radios.AddContent(173, " ");
                    radios.AddMarkupContent(174, "<label>Flat Amount</label>");
                }));
                form.CloseComponent();
                form.CloseElement();
                form.CloseElement();

                // With `FlatAmtDis` `true`, only the `DisPercentage` input is in the tree.
                // `DisAmount` keeps whatever it held before on `Model`.
                if (Model.FlatAmtDis)
                {
                    form.OpenElement(175, "div");
                    form.AddAttribute(176, "class", "FxWhFl50 Pg5");
                    form.OpenElement(177, "div");
                    form.AddAttribute(178, "class", "PnRe Wh100p");
                    form.OpenElement(179, "input");
                    form.AddAttribute(180, "type", "text");
                    form.AddAttribute(181, "class", "TxBxCnAe FtSe14 CrBrTe");
                    form.AddAttribute(182, "placeholder", GetDisplayName(typeof(discount), "DisPercentage"));
                    form.AddAttribute(183, "autocomplete", "off");
                    // The `oninput` string names a page script function run on each keystroke. The
                    // value reaches `Model` only through the `onchange` binder below, parsed as a
                    // nullable decimal.
                    form.AddAttribute(184, "oninput", "ShowInputCharCount(this)");
                    form.AddAttribute(185, "value", BindConverter.FormatValue(Model.DisPercentage));
                    form.AddAttribute(186, "onchange", EventCallback.Factory.CreateBinder(this, (decimal? value) => Model.DisPercentage = value, Model.DisPercentage));
                    form.SetUpdatesAttributeName("value");
                    form.CloseElement();
                    form.OpenElement(187, "label");
                    form.AddAttribute(188, "class", FieldLabelClass);
                    form.AddContent(189, GetDisplayName(typeof(discount), "DisPercentage"));
                    form.AddMarkupContent(190, "<span class=\"charcount CrWe\" data-for=\"DisPercentage\">0</span>");
                    form.CloseElement();
                    form.CloseElement();
                    // Literal markup, not a `ValidationMessage` component, so it is not tied to
                    // `_editContext`.
                    form.AddMarkupContent(191, "<div class=\"MnLt5 PgBm10 CrRd60Lt FtWt500\"><span asp-validation-for=\"DisPercentage\"></span></div>");
                    form.CloseElement();
                }

                // Complement of the block above. With `FlatAmtDis` `false`, only `DisAmount` is
                // editable.
                if (!Model.FlatAmtDis)
                {
                    form.OpenElement(192, "div");
                    form.AddAttribute(193, "class", "FxWhFl50 Pg5");
                    form.OpenElement(194, "div");
                    form.AddAttribute(195, "class", "PnRe Wh100p");
                    form.OpenElement(196, "input");
                    form.AddAttribute(197, "type", "text");
                    form.AddAttribute(198, "class", "TxBxCnAe FtSe14 CrBrTe");
                    form.AddAttribute(199, "placeholder", GetDisplayName(typeof(discount), "DisAmount"));
                    form.AddAttribute(200, "autocomplete", "off");
                    form.AddAttribute(201, "oninput", "ShowInputCharCount(this)");
                    form.AddAttribute(202, "value", BindConverter.FormatValue(Model.DisAmount));
                    form.AddAttribute(203, "onchange", EventCallback.Factory.CreateBinder(this, (decimal? value) => Model.DisAmount = value, Model.DisAmount));
                    form.SetUpdatesAttributeName("value");
                    form.CloseElement();
                    form.OpenElement(204, "label");
                    form.AddAttribute(205, "class", FieldLabelClass);
                    form.AddContent(206, GetDisplayName(typeof(discount), "DisAmount"));
                    form.AddMarkupContent(207, "<span class=\"charcount CrWe\" data-for=\"DisAmount\">0</span>");
                    form.CloseElement();
                    form.CloseElement();
                    form.AddMarkupContent(208, "<div class=\"MnLt5 PgBm10 CrRd60Lt FtWt500\"><span asp-validation-for=\"DisAmount\"></span></div>");
                    form.CloseElement();
                }

                // Remarks
                form.OpenElement(209, "div");
                // Remarks row, in the same pattern as the value fields: script-driven character
                // count on input, model update on change.
                form.AddAttribute(210, "class", "FxWhFl50 Pg5");
                form.OpenElement(211, "div");
                form.AddAttribute(212, "class", "PnRe Wh100p");
                form.OpenElement(213, "input");
                form.AddAttribute(214, "type", "text");
                form.AddAttribute(215, "class", "TxBxCnAe FtSe14 CrBrTe");
                form.AddAttribute(216, "placeholder", GetDisplayName(typeof(discount), "Remarks"));
                form.AddAttribute(217, "autocomplete", "off");
                form.AddAttribute(218, "oninput", "ShowInputCharCount(this)");
                form.AddAttribute(219, "value", BindConverter.FormatValue(Model.Remarks));
                form.AddAttribute(220, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => Model.Remarks = value, Model.Remarks));
                form.SetUpdatesAttributeName("value");
                form.CloseElement();
                form.OpenElement(221, "label");
                form.AddAttribute(222, "class", FieldLabelClass);
                form.AddContent(223, GetDisplayName(typeof(discount), "Remarks"));
                form.AddMarkupContent(224, "<span class=\"charcount CrWe\" data-for=\"Remarks\">0</span>");
                form.CloseElement();
                form.CloseElement();
                form.AddMarkupContent(225, "<div class=\"MnLt5 PgBm10 CrRd60Lt FtWt500\"><span asp-validation-for=\"Remarks\"></span></div>");
                form.CloseElement();

                // Closes the flex wrapper opened after the hidden inputs, so the action row below
                // sits outside it at full width.
                form.CloseElement();

                // Actions
                form.OpenElement(226, "div");
                // Action row. The Save button is static markup with `type="submit"`, so clicking
                // it goes through `EditForm`'s validation and then to `Submit`.
                form.AddAttribute(227, "class", "DyFx Wh100p Gp5 MnTp20");
                form.AddMarkupContent(228, "<div><button type=\"submit\" class=\"Bn Pg3 Br2 CrBrGn CrBdGn80Lt CrGn30Lt HrTmSeo94\"><i class=\"CT-AddFile\"></i>&nbsp;Save</button></div>");
                form.OpenElement(229, "div");
                form.AddAttribute(230, "class", "FxGw1 DyFx FxJyCtFxEd");
                form.OpenElement(231, "button");
                // Cancel leaves without saving. For example, with `comp.Id` `"5"` and active
                // module `"Pos"`, it goes to `/indexdiscount/discount/5?module=Pos` without
                // forcing a full reload or replacing the history entry.
                form.AddAttribute(232, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                    Nav.NavigateTo($"/indexdiscount/discount/{comp.Id}?module={LayoutState.ActiveModule}", false, false)));
                form.AddAttribute(233, "type", "button");
                form.AddAttribute(234, "class", "Bn Pg3 Br2 CrBrRd CrBdRd80Lt CrRd30Lt HrTmSeo94");
                form.AddMarkupContent(235, "<i class=\"CT-CancelCircleLine\"></i>&nbsp;Cancel");
                form.CloseElement();
                form.CloseElement();
                form.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Runs on every parameter set. It rebuilds the validation context only for a new `Model`
        /// instance, but reloads the dropdowns each time `CompId` has a value.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            if (_lastModel != Model)
            {
                _lastModel = Model;

                // A new context discards all earlier messages and modified flags, because they
                // belong to the previous instance.
                _editContext = new EditContext(Model);
                _messageStore = new ValidationMessageStore(_editContext);
                _editContext.OnValidationRequested += (_, _) => _messageStore.Clear(); // a server refusal holds until the next save

                // Called once per new `Model` instance, after the context exists.
                AttachModel(Model);
            }

            // Uses reflection by name. If `discount` had no `CompId` property, the
            // null-conditional makes this null and the method also returns here.
            if (Model.GetType().GetProperty("CompId")?.GetValue(Model) == null)
            {
                // Returning before the `Clear` below keeps the dropdown items from any earlier
                // call in the cache.
                return;
            }

            // Cleared before the sequential awaits below. A render that happens between them can
            // show the select with only its placeholder until all loads finish.
            _dropdownCache.Clear();

            foreach (var property in Model.GetType().GetProperties())
            {
                // Only properties carrying `FormDropdownAttribute` are loaded, one awaited call
                // each, stored under the property's name.
                if (property.GetCustomAttribute<FormDropdownAttribute>() != null)
                {
                    _dropdownCache[property.Name] =
                        await DropdownService.GetDropdownAsync(Model, property);
                }
            }
            
        }

        /// <summary>
        /// Calendar setup on first render covers a discount that starts as time-bound. Later
        /// switches to time-bound go through `NotifyChange` instead.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                if (!Model.LifeTimeDis)
                    await InitCalendar();

                // The flag is set after the calendar call has completed, and `StateHasChanged`
                // then triggers one more render.
                IsJsReady = true;

                StateHasChanged();
            }
        }

        /// <summary>
        /// Clears every field's messages in the store, then adds one. For example,
        /// `AddValidationMessage("PosId", …)` followed by `AddDuplicateError("Name", …)` leaves
        /// only the Name message, while the reverse order keeps both.
        /// </summary>
        public void AddDuplicateError(string fieldName, string message)
        {
            if (_editContext == null || _messageStore == null)
                return;

            _messageStore.Clear();

            // The field is identified by property name on the model the context was built with, so
            // `fieldName` must match a `discount` property name exactly for the message to land
            // under that field.
            var fieldId = _editContext.Field(fieldName);
            _messageStore.Add(fieldId, message);
            // Without this notification the `ValidationMessage` components would not re-render to
            // show the new text.
            _editContext.NotifyValidationStateChanged();
        }

        /// <summary>
        /// Replaces messages for this one field only, leaving other fields' messages in place. It
        /// contains no await, so the returned task completes synchronously.
        /// </summary>
        public async Task AddValidationMessage(string propertyName, string message)
        {
            if (_editContext == null || _messageStore == null)
                return;

            var fieldId = _editContext.Field(propertyName);

            _messageStore.Clear(fieldId);
            _messageStore.Add(fieldId, message);

            _editContext.NotifyValidationStateChanged();
        }


        /// <summary>
        /// Shared by the global checkbox and the lifetime radio, which both change which inputs
        /// exist.
        /// </summary>
        private async Task NotifyChange()
        {
            StateHasChanged();

            if (!Model.LifeTimeDis)
            {
                // Yielding gives the renderer a chance to apply the queued render first, so the
                // date inputs are present when the calendar script looks them up.
                await Task.Yield();
                await InitCalendar();
            }
        }

        /// <summary>
        /// Does nothing when `LayoutState.Layout` is null. Otherwise it runs the layout's calendar
        /// setup first, then calls the `CT.CeCr` script function with the options object below.
        /// </summary>
        private async Task InitCalendar()
        {

            if (LayoutState.Layout is not null)
            {
                await LayoutState.Layout.InitCalendar();

                // The anonymous object is serialized as JSON for the script. Its property names
                // and the `"LtFromDate"`/`"LtToDate"` ids must match what the script and the
                // rendered inputs use.
                await JS.InvokeVoidAsync("CT.CeCr", new
                {
                    container = new
                    {
                        id = "LtFromDate",
                        class1 = "LtToDate",
                    },

                    LIsso = "CT-ArrowRightCircleSolid",
                    Ris = "CT-ArrowLeftCircleSolid",

                    Width = new
                    {
                        full = "70vw",
                        half = "250px",
                        every = "300px"
                    },

                    Rource = new
                    {
                        browserfile = 364,
                        bug = 0
                    },

                    RARO = "FxCr FtSe10 CrBe",


                    RetHelper = new
                    {
                        TYhil = "RenderBody",
                    }
                });
            }
        }

        /// <summary>
        /// Reached only through `OnValidSubmit`, after validation passed and any earlier server
        /// messages were cleared.
        /// </summary>
        private async Task Submit()
        {
            await OnSave.InvokeAsync(Model);
        }
    }
}
