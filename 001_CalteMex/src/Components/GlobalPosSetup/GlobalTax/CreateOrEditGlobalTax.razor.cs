/*
 * Builds, by hand in BuildRenderTree, a create-or-edit form for a glitemtax record. The form sits
 * inside an EditForm whose EditContext is made in OnParametersSetAsync, and a new one is made only
 * when the Model parameter is a different instance. Dropdown options are cached in _dropdownCache
 * by property name. The service fills every FormDropdownAttribute property, but
 * Fk_GlPosTypeSub_Name is loaded only when a pos type is set, and OnPosTypeChanged reloads it.
 * Callers can put outside errors on fields through AddValidationMessage or AddDuplicateError, and
 * these stay until the next submit asks for validation. A valid submit hands Model to OnSave.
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


namespace CalteMex.Components.GlobalPosSetup.GlobalTax
{
    public class CreateOrEditGlobalTax : BasePage
    {
        /// <summary>
        /// Class list for the floating labels of the text inputs; SelectLabelClass below differs
        /// from it in one token and is used for the two select labels.
        /// </summary>
        private const string LabelClass = "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt";
        private const string SelectLabelClass = "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe10 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt";
        private const string MessageClass = "MnLt5 PgBm10 CrRd60Lt FtWt500";
        private const string TextBoxClass = "TxBxCnAe FtSe14 CrBrTe";
        /// <summary>
        /// Ends with a closing div tag, so it closes the wrapper div that each caller opens in the
        /// same markup string; the two pieces must always be passed together to one
        /// AddMarkupContent call.
        /// </summary>
        private const string AddTypeButtonMarkup = "<i class=\"CT-PlusLine ToolTipButton PnRe\" id=\"AddNewPackBtn\" ot='{\"Tt\":\"Add New Packing Type\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}'></i></div>";

        /// <summary>
        /// Replaced only when the Model reference changes, so field state and messages survive
        /// re-renders that pass the same instance. AddValidationMessage and AddDuplicateError both
        /// need it.
        /// </summary>
        private EditContext _editContext;
        /// <summary>
        /// Bound to the current _editContext and rebuilt with it; it holds only messages added from
        /// outside, apart from those the DataAnnotationsValidator produces.
        /// </summary>
        private ValidationMessageStore _messageStore;
        /// <summary>
        /// The Model instance that _editContext was built for; compared by reference, not by value.
        /// </summary>
        private glitemtax _lastModel;
        private bool TaxBreakDivVisible;
        /// <summary>
        /// Maps a property name to its option list; render reads it with TryGetValue, so a missing
        /// key just leaves a select with its placeholder option alone.
        /// </summary>
        private Dictionary<string, List<(string Value, string Text)>> _dropdownCache = new();


        [Inject] private FormDropdownService DropdownService { get; set; }
        [Parameter] public glitemtax Model { get; set; } = new();

        /// <summary>
        /// Raised only from Submit, which EditForm calls only after validation finds no messages.
        /// </summary>
        [Parameter] public EventCallback<glitemtax> OnSave { get; set; }

        [Parameter]
        public bool IsJsReady { get; set; }

        /// <summary>
        /// Sequence numbers are literal constants tied to their place in the source, so the
        /// renderer can match elements between renders. Keep each one unchanged and unique when
        /// editing. Inside the option loops the same numbers repeat for every item, which is
        /// expected.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(0);
            builder.AddComponentParameter(1, "EditContext", _editContext);
            // OnValidSubmit makes EditForm run validation first and call Submit only when the
            // EditContext then holds no messages.
            builder.AddComponentParameter(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, Submit));
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                // Picks up the cascaded EditContext and validates the model's data annotations on
                // submit and on field changes.
                form.OpenComponent<DataAnnotationsValidator>(4);
                form.CloseComponent();

                // Hidden fields
                form.OpenElement(6, "input");
                form.AddAttribute(7, "type", "hidden");
                // These hidden inputs render the model's values into the page; the binders write
                // back to Model only if a change event fires on them.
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

                form.OpenElement(21, "input");
                form.AddAttribute(22, "type", "hidden");
                form.AddAttribute(23, "id", "CompId");
                // Written as a raw value with no binder, so this input is one-way: nothing here
                // copies a changed DOM value back into Model.CompId.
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

                // Pos type
                form.OpenElement(33, "div");
                form.AddAttribute(34, "class", "FxWhFl50 Pg5");
                form.OpenElement(35, "div");
                form.AddAttribute(36, "class", "DyFx PnRe Wh100p Br1 BrRs5 TtBxPtDv CrBrTe");
                form.OpenElement(37, "select");
                form.AddAttribute(38, "value", Model.Fk_GlPosType_Name);
                // A plain change handler instead of a binder, because choosing a pos type must
                // also clear and reload the sub type list.
                form.AddAttribute(39, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnPosTypeChanged));
                form.AddAttribute(40, "class", "TxBxCnAe Br0 ReFs");
                form.AddAttribute(41, "style", "height: 35px;");
                form.OpenElement(42, "option");
                form.AddAttribute(43, "value");
                form.AddContent(44, "Select Pos Type");
                form.CloseElement();
                // On a first render, or when CompId was null at load, there is no entry, so only
                // the placeholder option shows.
                if (_dropdownCache.TryGetValue("Fk_GlPosType_Name", out var posTypes))
                {
                    foreach (var item in posTypes)
                    {
                        form.OpenElement(45, "option");
                        form.AddAttribute(46, "value", item.Value);
                        form.AddContent(47, item.Text);
                        form.CloseElement();
                    }
                }
                form.CloseElement();
                // The onclick here calls a page script function with a key; it is a DOM attribute,
                // not a Blazor event handler.
                form.AddMarkupContent(49, "<div class=\"PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr\" onclick=\"OtherFieldsData('GlPosTypeName');\">" + AddTypeButtonMarkup);
                form.OpenElement(50, "label");
                form.AddAttribute(51, "class", SelectLabelClass);
                form.AddContent(52, GetDisplayName(typeof(glitemtax), "Fk_GlPosType_Name"));
                form.CloseElement();
                form.CloseElement();
                form.AddMarkupContent(54, "<div class=\"MnLt5 PgBm10 CrRd60Lt FtWt500\"><span asp-validation-for=\"Fk_GlPosType_Name\"></span></div>");
                form.CloseElement();

                // Pos type sub
                form.OpenElement(56, "div");
                form.AddAttribute(57, "class", "FxWhFl50 Pg5");
                form.OpenElement(58, "div");
                form.AddAttribute(59, "class", "DyFx PnRe Wh100p Br1 BrRs5 TtBxPtDv CrBrTe");
                form.OpenElement(60, "select");
                form.AddAttribute(61, "class", "TxBxCnAe Br0 ReFs");
                form.AddAttribute(62, "style", "height: 35px;");
                // Plain two-way binding: choosing a sub type only stores the value and reloads
                // nothing.
                form.AddAttribute(63, "value", BindConverter.FormatValue(Model.Fk_GlPosTypeSub_Name));
                form.AddAttribute(64, "onchange", EventCallback.Factory.CreateBinder(this, value => Model.Fk_GlPosTypeSub_Name = value, Model.Fk_GlPosTypeSub_Name));
                form.SetUpdatesAttributeName("value");
                form.OpenElement(65, "option");
                form.AddAttribute(66, "value");
                form.AddContent(67, "Select Pos Type Sub");
                form.CloseElement();
                // The entry exists only when a pos type was set at load time or has been chosen
                // since.
                if (_dropdownCache.TryGetValue("Fk_GlPosTypeSub_Name", out var posTypeSubs))
                {
                    foreach (var item in posTypeSubs)
                    {
                        form.OpenElement(68, "option");
                        form.AddAttribute(69, "value", item.Value);
                        form.AddContent(70, item.Text);
                        form.CloseElement();
                    }
                }
                form.CloseElement();
                form.AddMarkupContent(72, "<div class=\"PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr\" onclick=\"OtherFieldsData('GlPosTypeSubName');\">" + AddTypeButtonMarkup);
                form.OpenElement(73, "label");
                form.AddAttribute(74, "class", SelectLabelClass);
                form.AddContent(75, GetDisplayName(typeof(glitemtax), "Fk_GlPosTypeSub_Name"));
                form.CloseElement();
                form.CloseElement();
                form.AddMarkupContent(77, "<div class=\"MnLt5 PgBm10 CrRd60Lt FtWt500\"><span asp-validation-for=\"Fk_GlPosTypeSub_Name\"></span></div>");
                form.CloseElement();

                // Name
                form.OpenElement(79, "div");
                form.AddAttribute(80, "class", "FxWhFl100 Pg3 MnTp7");
                form.OpenElement(81, "div");
                form.AddAttribute(82, "class", "PnRe Wh100p");
                form.OpenElement(83, "input");
                form.AddAttribute(84, "id", "Name");
                form.AddAttribute(85, "type", "text");
                form.AddAttribute(86, "class", TextBoxClass);
                form.AddAttribute(87, "placeholder", GetDisplayName(typeof(glitemtax), "Name"));
                form.AddAttribute(88, "autocomplete", "off");
                form.AddAttribute(89, "value", BindConverter.FormatValue(Model.Name));
                // The binder runs on the input's change event, which is when the field loses focus
                // after an edit, not on each keystroke.
                form.AddAttribute(90, "onchange", EventCallback.Factory.CreateBinder(this, value => Model.Name = value, Model.Name));
                form.SetUpdatesAttributeName("value");
                form.CloseElement();
                form.OpenElement(92, "label");
                form.AddAttribute(93, "class", LabelClass);
                form.AddContent(94, GetDisplayName(typeof(glitemtax), "Name"));
                form.AddMarkupContent(96, "<span class=\"CrRd\"> *</span>");
                form.CloseElement();
                form.CloseElement();
                form.OpenElement(98, "div");
                form.AddAttribute(99, "class", MessageClass);
                // The For expression resolves to the field Model plus "Name", the same field that
                // _editContext.Field("Name") yields in AddValidationMessage, so outside messages
                // for Name show here too.
                form.OpenComponent<ValidationMessage<string>>(100);
                form.AddComponentParameter(101, "For", (Expression<Func<string>>)(() => Model.Name));
                form.CloseComponent();
                form.CloseElement();
                form.CloseElement();

                // Tax percent
                form.OpenElement(103, "div");
                form.AddAttribute(104, "class", "FxWhFl100 Pg3");
                form.OpenElement(105, "div");
                form.AddAttribute(106, "class", "PnRe Wh100p");
                form.OpenElement(107, "input");
                form.AddAttribute(108, "id", "TaxPercent");
                form.AddAttribute(109, "type", "text");
                form.AddAttribute(110, "class", TextBoxClass);
                form.AddAttribute(111, "placeholder", GetDisplayName(typeof(glitemtax), "TaxPercent"));
                form.AddAttribute(112, "autocomplete", "off");
                form.AddAttribute(113, "value", BindConverter.FormatValue(Model.TaxPercent));
                // A decimal? binder on a text box: empty text stores null, and text that does not
                // parse leaves Model.TaxPercent unchanged.
                form.AddAttribute(114, "onchange", EventCallback.Factory.CreateBinder(this, value => Model.TaxPercent = value, Model.TaxPercent));
                form.SetUpdatesAttributeName("value");
                form.CloseElement();
                form.OpenElement(116, "label");
                form.AddAttribute(117, "class", LabelClass);
                form.AddContent(118, GetDisplayName(typeof(glitemtax), "TaxPercent"));
                form.AddMarkupContent(120, "<span class=\"CrRd\"> *</span>");
                form.CloseElement();
                form.CloseElement();
                form.OpenElement(122, "div");
                form.AddAttribute(123, "class", MessageClass);
                form.OpenComponent<ValidationMessage<decimal?>>(124);
                form.AddComponentParameter(125, "For", (Expression<Func<decimal?>>)(() => Model.TaxPercent));
                form.CloseComponent();
                form.CloseElement();
                form.CloseElement();

                // IGST applicable
                form.OpenElement(127, "div");
                form.AddAttribute(128, "class", "FxWhFl100 Pg3");
                form.OpenElement(129, "div");
                form.AddAttribute(130, "class", "DyFx Br1 CrBrTe BrRs4 PgTpBm7 PgLt12 Ht39");
                form.OpenElement(131, "input");
                form.AddAttribute(132, "type", "checkbox");
                form.AddAttribute(133, "class", "TxBxCnAe FtSe14 CrBrTe Pg15");
                form.AddAttribute(134, "placeholder", "DefaultList");
                form.AddAttribute(135, "checked", BindConverter.FormatValue(Model.IsIGSTApplicable));
                // The bool binder flips Model.IsIGSTApplicable on each click; nothing else depends
                // on it in this component.
                form.AddAttribute(136, "onchange", EventCallback.Factory.CreateBinder(this, value => Model.IsIGSTApplicable = value, Model.IsIGSTApplicable));
                form.SetUpdatesAttributeName("checked");
                form.CloseElement();
                form.OpenElement(138, "label");
                form.AddAttribute(139, "class", "FxGw1 MnTp2");
                form.AddContent(140, GetDisplayName(typeof(glitemtax), "IsIGSTApplicable"));
                form.CloseElement();
                form.CloseElement();
                form.CloseElement();

                // Apply GST break
                form.OpenElement(142, "div");
                form.AddAttribute(143, "class", "FxWhFl100 Pg3 MnTp10");
                form.OpenElement(144, "div");
                form.AddAttribute(145, "class", "DyFx Br1 CrBrTe BrRs4 PgTpBm7 PgLt12 Ht39");
                form.OpenElement(146, "input");
                form.AddAttribute(147, "type", "checkbox");
                form.AddAttribute(148, "class", "TxBxCnAe FtSe14 CrBrTe Pg15");
                form.AddAttribute(149, "placeholder", "DefaultList");
                form.AddAttribute(150, "checked", BindConverter.FormatValue(Model.ApplyGstBreakStatus));
                // A custom binder body so the new value is stored first and OnApplyGstChanged then
                // sees it; the re-render after the event shows or hides the break block below.
                form.AddAttribute(151, "onchange", EventCallback.Factory.CreateBinder(this, (bool value) =>
                {
                    Model.ApplyGstBreakStatus = value;
                    OnApplyGstChanged();
                }, Model.ApplyGstBreakStatus));
                form.SetUpdatesAttributeName("checked");
                form.CloseElement();
                form.OpenElement(153, "label");
                form.AddAttribute(154, "class", "FxGw1 MnTp2");
                form.AddContent(155, GetDisplayName(typeof(glitemtax), "ApplyGstBreakStatus"));
                form.CloseElement();
                form.CloseElement();
                form.CloseElement();

                // Tax1, Tax2 and their percentages are rendered, with their ValidationMessage
                // components, only while the break checkbox is on. Validation on submit still
                // covers every annotated property of Model, whether its input is shown or not.
                if (Model.ApplyGstBreakStatus)
                {
                    form.OpenElement(156, "div");
                    form.AddAttribute(157, "class", "DyFx FxWp");

                    // Tax1
                    form.OpenElement(158, "div");
                    form.AddAttribute(159, "class", "FxWhFl100 Pg3 MnTp10");
                    form.OpenElement(160, "div");
                    form.AddAttribute(161, "class", "PnRe Wh100p");
                    form.OpenElement(162, "input");
                    form.AddAttribute(163, "id", "Tax1");
                    form.AddAttribute(164, "type", "text");
                    form.AddAttribute(165, "class", TextBoxClass);
                    form.AddAttribute(166, "placeholder", GetDisplayName(typeof(glitemtax), "Tax1"));
                    form.AddAttribute(167, "autocomplete", "off");
                    form.AddAttribute(168, "value", BindConverter.FormatValue(Model.Tax1));
                    form.AddAttribute(169, "onchange", EventCallback.Factory.CreateBinder(this, value => Model.Tax1 = value, Model.Tax1));
                    form.SetUpdatesAttributeName("value");
                    form.CloseElement();
                    form.OpenElement(171, "label");
                    form.AddAttribute(172, "class", LabelClass);
                    form.AddContent(173, GetDisplayName(typeof(glitemtax), "Tax1"));
                    form.AddMarkupContent(175, "<span class=\"CrRd\"> *</span>");
                    form.CloseElement();
                    form.CloseElement();
                    form.OpenElement(177, "div");
                    form.AddAttribute(178, "class", MessageClass);
                    form.OpenComponent<ValidationMessage<string>>(179);
                    form.AddComponentParameter(180, "For", (Expression<Func<string>>)(() => Model.Tax1));
                    form.CloseComponent();
                    form.CloseElement();
                    form.CloseElement();

                    // Tax1 percentage
                    form.OpenElement(182, "div");
                    form.AddAttribute(183, "class", "FxWhFl100 Pg3");
                    form.OpenElement(184, "div");
                    form.AddAttribute(185, "class", "PnRe Wh100p");
                    form.OpenElement(186, "input");
                    form.AddAttribute(187, "id", "Tax1Percentage");
                    form.AddAttribute(188, "type", "text");
                    form.AddAttribute(189, "class", TextBoxClass);
                    form.AddAttribute(190, "placeholder", GetDisplayName(typeof(glitemtax), "Tax1Percentage"));
                    form.AddAttribute(191, "autocomplete", "off");
                    // The HTML required attribute appears only on this break field.
                    form.AddAttribute(192, "required");
                    form.AddAttribute(193, "value", BindConverter.FormatValue(Model.Tax1Percentage));
                    form.AddAttribute(194, "onchange", EventCallback.Factory.CreateBinder(this, value => Model.Tax1Percentage = value, Model.Tax1Percentage));
                    form.SetUpdatesAttributeName("value");
                    form.CloseElement();
                    form.OpenElement(196, "label");
                    form.AddAttribute(197, "class", LabelClass);
                    form.AddContent(198, GetDisplayName(typeof(glitemtax), "Tax1Percentage"));
                    form.AddMarkupContent(200, "<span class=\"CrRd\"> *</span>");
                    form.CloseElement();
                    form.CloseElement();
                    form.OpenElement(202, "div");
                    form.AddAttribute(203, "class", MessageClass);
                    form.OpenComponent<ValidationMessage<decimal?>>(204);
                    form.AddComponentParameter(205, "For", (Expression<Func<decimal?>>)(() => Model.Tax1Percentage));
                    form.CloseComponent();
                    form.CloseElement();
                    form.CloseElement();

                    // Tax2
                    form.OpenElement(207, "div");
                    form.AddAttribute(208, "class", "FxWhFl100 Pg3");
                    form.OpenElement(209, "div");
                    form.AddAttribute(210, "class", "PnRe Wh100p");
                    form.OpenElement(211, "input");
                    form.AddAttribute(212, "id", "Tax2");
                    form.AddAttribute(213, "type", "text");
                    form.AddAttribute(214, "class", TextBoxClass);
                    form.AddAttribute(215, "placeholder", GetDisplayName(typeof(glitemtax), "Tax2"));
                    form.AddAttribute(216, "autocomplete", "off");
                    form.AddAttribute(217, "value", BindConverter.FormatValue(Model.Tax2));
                    form.AddAttribute(218, "onchange", EventCallback.Factory.CreateBinder(this, value => Model.Tax2 = value, Model.Tax2));
                    form.SetUpdatesAttributeName("value");
                    form.CloseElement();
                    form.OpenElement(220, "label");
                    form.AddAttribute(221, "class", LabelClass);
                    form.AddContent(222, GetDisplayName(typeof(glitemtax), "Tax2"));
                    form.CloseElement();
                    form.CloseElement();
                    form.OpenElement(224, "div");
                    form.AddAttribute(225, "class", MessageClass);
                    form.OpenComponent<ValidationMessage<string>>(226);
                    form.AddComponentParameter(227, "For", (Expression<Func<string>>)(() => Model.Tax2));
                    form.CloseComponent();
                    form.CloseElement();
                    form.CloseElement();

                    // Tax2 percentage
                    form.OpenElement(229, "div");
                    form.AddAttribute(230, "class", "FxWhFl100 Pg3");
                    form.OpenElement(231, "div");
                    form.AddAttribute(232, "class", "PnRe Wh100p");
                    form.OpenElement(233, "input");
                    form.AddAttribute(234, "id", "Tax2Percentage");
                    form.AddAttribute(235, "type", "text");
                    form.AddAttribute(236, "class", TextBoxClass);
                    form.AddAttribute(237, "placeholder", GetDisplayName(typeof(glitemtax), "Tax2Percentage"));
                    form.AddAttribute(238, "autocomplete", "off");
                    form.AddAttribute(239, "value", BindConverter.FormatValue(Model.Tax2Percentage));
                    form.AddAttribute(240, "onchange", EventCallback.Factory.CreateBinder(this, value => Model.Tax2Percentage = value, Model.Tax2Percentage));
                    form.SetUpdatesAttributeName("value");
                    form.CloseElement();
                    form.OpenElement(242, "label");
                    form.AddAttribute(243, "class", LabelClass);
                    form.AddContent(244, GetDisplayName(typeof(glitemtax), "Tax2Percentage"));
                    form.CloseElement();
                    form.CloseElement();
                    form.OpenElement(246, "div");
                    form.AddAttribute(247, "class", MessageClass);
                    form.OpenComponent<ValidationMessage<decimal?>>(248);
                    form.AddComponentParameter(249, "For", (Expression<Func<decimal?>>)(() => Model.Tax2Percentage));
                    form.CloseComponent();
                    form.CloseElement();
                    form.CloseElement();

                    // Closes the break container opened inside this if block.
                    form.CloseElement();
                }
                // Closes the outer flex container that holds every field from the pos type select
                // onward.
                form.CloseElement();

                // Buttons
                form.OpenElement(251, "div");
                form.AddAttribute(252, "class", "DyFx Wh100p Gp5 MnTp20");
                // A submit button, so a click goes through EditForm validation and then to Submit
                // only if it passes.
                form.AddMarkupContent(253, "<div><button type=\"submit\" class=\"Bn Pg3 Br2 CrBrGn CrBdGn80Lt CrGn30Lt HrTmSeo94\"><i class=\"CT-AddFile\"></i>&nbsp;Save</button></div>");
                form.OpenElement(254, "div");
                form.AddAttribute(255, "class", "FxGw1 DyFx FxJyCtFxEd");
                form.OpenElement(256, "button");
                // A plain button (type button) that leaves the page without saving or raising
                // OnSave; the route includes comp.Id and the active module from LayoutState.
                form.AddAttribute(257, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                    Nav.NavigateTo($"/indexglobaltax/glitemtax/{comp.Id}?module={LayoutState.ActiveModule}")));
                form.AddAttribute(258, "type", "button");
                form.AddAttribute(259, "class", "Bn Pg3 Br2 CrBrRd CrBdRd80Lt CrRd30Lt HrTmSeo94");
                form.AddMarkupContent(260, "<i class=\"CT-CancelCircleLine\"></i>&nbsp;Cancel");
                form.CloseElement();
                form.CloseElement();
                form.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Runs on every parameter set: the EditContext is rebuilt only for a new Model instance,
        /// while the dropdown lists are reloaded each time CompId is present.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            // Initialize EditContext only if Model changed
            if (!ReferenceEquals(_lastModel, Model))
            {
                _lastModel = Model;
                // The handler attached below clears only this component's store on each validation
                // request, so an earlier outside error cannot block a resubmit; the annotation
                // validator then refills its own messages.
                _editContext = new EditContext(Model);
                _messageStore = new ValidationMessageStore(_editContext);
                _editContext.OnValidationRequested += (_, _) => _messageStore.Clear(); // a server refusal holds until the next save
            }

            // Avoid running dropdown logic if CompId is missing
            bool modelInvalid =
                Model.GetType().GetProperty("CompId")?.GetValue(Model) == null;

            // The return comes before _dropdownCache.Clear(), so when the model has no CompId
            // property or its value is null, options loaded on an earlier call are kept.
            if (modelInvalid)
                return;

            // Emptying first means a sub type list from an earlier parent value is dropped; it is
            // rebuilt below only if a parent value is set.
            _dropdownCache.Clear();

            // Properties loaded separately as dependent dropdowns
            HashSet<string> dependentProps = new()
    {
        "Fk_GlPosTypeSub_Name"
    };

            // Uses reflection over the model's public properties; each attributed one except the
            // dependent sub type is fetched in turn, each fetch awaited before the next starts.
            foreach (var prop in Model.GetType().GetProperties())
            {
                if (prop.GetCustomAttribute<FormDropdownAttribute>() != null)
                {
                    // Skip dependent dropdown
                    if (dependentProps.Contains(prop.Name))
                        continue;

                    // The whole Model is passed with the property, so the service receives the
                    // current field values as well as which list to build.
                    _dropdownCache[prop.Name] =
                        await DropdownService.GetDropdownAsync(Model, prop);
                }
            }

            // Now load dependent dropdown ONLY if parent value exists
            if (!string.IsNullOrEmpty(Model.Fk_GlPosType_Name))
            {
                // Loaded after the independent lists, and only when the pos type holds text; for
                // null or "" the sub type select keeps just its placeholder.
                var dependentProp = typeof(glitemtax).GetProperty("Fk_GlPosTypeSub_Name");

                _dropdownCache["Fk_GlPosTypeSub_Name"] =
                    await DropdownService.GetDropdownAsync(Model, dependentProp);
            }
        }


        private async Task OnPosTypeChanged(ChangeEventArgs e)
        {
            // Choosing the placeholder option yields "", and a null event value yields null; both
            // fail the IsNullOrEmpty check below, so no sub type list is loaded.
            Model.Fk_GlPosType_Name = e.Value?.ToString();

            // Reset sub type
            Model.Fk_GlPosTypeSub_Name = null;
            // Removing the entry and nulling the sub type ensure that a sub type from the old
            // parent can be neither shown nor saved.
            _dropdownCache.Remove("Fk_GlPosTypeSub_Name");

            if (!string.IsNullOrEmpty(Model.Fk_GlPosType_Name))
            {
                var dependentProp = typeof(glitemtax).GetProperty("Fk_GlPosTypeSub_Name");

                // Model already holds the new parent value at this point, so the service receives
                // it when it builds the dependent list.
                _dropdownCache["Fk_GlPosTypeSub_Name"] =
                    await DropdownService.GetDropdownAsync(Model, dependentProp);
            }

            // Asks for a re-render so the select shows the reloaded options once the awaited fetch
            // has finished.
            StateHasChanged();
        }


        /// <summary>
        /// For callers that report an outside error on one field, e.g. after a failed save. It
        /// replaces any earlier outside message on that field only: after ("Name","a") then
        /// ("TaxPercent","b"), both messages show, and a second call for Name replaces "a". It does
        /// nothing before OnParametersSetAsync has built the EditContext.
        /// </summary>
        public async Task AddValidationMessage(string propertyName, string message)
        {
            if (_editContext == null || _messageStore == null)
                return;

            // Builds the field identifier for the current Model and this name; it shows next to an
            // input only where a ValidationMessage uses the same property (Name, TaxPercent, and
            // the four break fields while visible).
            var fieldIdentifier = _editContext.Field(propertyName);

            _messageStore.Clear(fieldIdentifier);
            _messageStore.Add(fieldIdentifier, message);

            // Tells the form and its ValidationMessage components to re-read messages, since
            // adding to the store alone does not refresh them.
            _editContext.NotifyValidationStateChanged();
        }




        /// <summary>
        /// Unlike AddValidationMessage, this clears every outside message on all fields first, so
        /// exactly one remains. Following the example above, a call with ("Name","c") leaves only
        /// "c". Annotation messages sit in another store and are untouched.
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



        /// <summary>
        /// Runs from the break checkbox binder after the new value is stored. Turning the break on
        /// resets the two names to "" and both percentages to 0. Turning it off leaves the four
        /// values on Model while their inputs are hidden.
        /// </summary>
        private void OnApplyGstChanged()
        {
            if (Model.ApplyGstBreakStatus)
            {
                // Clear Tax1 fields
                Model.Tax1 = "";
                Model.Tax1Percentage = 0;

                // Clear Tax2 fields
                Model.Tax2 = "";
                Model.Tax2Percentage = 0;
            }
        }






        /// <summary>
        /// Called by EditForm only after a submit whose validation leaves no messages in the
        /// EditContext.
        /// </summary>
        private async Task Submit()
        {
            // Passes the bound Model itself; any messages for a refused save come back through
            // AddValidationMessage or AddDuplicateError.
            await OnSave.InvokeAsync(Model);
        }
    }
}
