/*
 * Renders an edit form for a record linking a customer to a membership type, with a credit limit
 * and remarks, and passes the model to the parent's OnSave once validation passes. The customer
 * and membership type boxes are autocomplete fields. Key events send an options object built in
 * OnInitialized to the script function initAutoComplete, the script fetches matches through the
 * JS-invokable search methods, and a pick returns through OnCustomerSelected or
 * OnMembershipTypeSelected, which fill hidden key fields. OnParametersSetAsync builds the
 * EditContext before rendering, and OnAfterRenderAsync registers the component with the script
 * once. Parents push server errors through AddDuplicateError and AddValidationMessage.
 */
using CalteMex.Components.Base;
using CalteMex.Models.ViewPos;
using CalteMex.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Globalization;
using System.Linq.Expressions;
using static CalteMex.Components.PosSetupPages.MemberTypeCustomerMap.PCreateOrEditMrCrMap;

namespace CalteMex.Components.PosSetupPages.MemberTypeCustomerMap
{
    public class PCreateOrEditMrCrMap : BasePage
    {
        /// <summary>
        /// CSS class strings shared by all four field blocks so each field is laid out the same
        /// way; the class names are used exactly as they stand.
        /// </summary>
        private const string FieldLabelClass = "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt";
        private const string TextBoxClass = "TxBxCnAe FtSe14 CrBrTe";
        private const string FieldBlockClass = "FxWhFl100 MnTp5 MnBm5";
        private const string FieldWrapperClass = "PnRe Wh100p";
        private const string ValidationClass = "MnLt5 PgBm10 CrRd60Lt FtWt500";
        /// <summary>
        /// Emitted through AddMarkupContent, so it is inserted as raw HTML rather than escaped
        /// text; only the customer, membership type and credit limit labels carry it.
        /// </summary>
        private const string RequiredMarkup = "<span class=\"CrRd\"> *</span>";

        [Inject] private FormDropdownService DropdownService { get; set; }

        /// <summary>
        /// _editContext and _messageStore are created together in OnParametersSetAsync and replaced
        /// only when a different Model arrives; the EditForm, the ValidationMessage components and
        /// both public error methods all work on this one pair.
        /// </summary>
        private EditContext _editContext;
        private ValidationMessageStore _messageStore;
        /// <summary>
        /// The model the current EditContext was built for; comparing Model against it is what
        /// keeps validation state alive across re-renders of the same model.
        /// </summary>
        private CalteMex.Models.ViewPos.membershiptypecustomermap _lastModel;
        /// <summary>
        /// A single reference to this component, passed to the script for both autocomplete boxes
        /// and released in Dispose.
        /// </summary>
        private DotNetObjectReference<PCreateOrEditMrCrMap> _dotNetRef;
        /// <summary>
        /// _options drives the membership type box and _options1 the customer box; the chosen
        /// object is sent to initAutoComplete on every handled key event.
        /// </summary>
        private object _options;
        private object _options1;
        /// <summary>
        /// Display text of the last item picked from each list, or null when nothing is picked; the
        /// two clear handlers compare the committed box text against these.
        /// </summary>
        private string _selectedCustomerText;
        private string _selectedMembershipTypeText;

        [Parameter]
        public CalteMex.Models.ViewPos.membershiptypecustomermap Model { get; set; } = new();
        [Parameter]
        public EventCallback<CalteMex.Models.ViewPos.membershiptypecustomermap> OnSave { get; set; }
        [Parameter] public bool IsJsReady { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The EditForm gets an explicit EditContext rather than a Model, so messages added
            // through _messageStore appear in the same form. OnValidSubmit calls Submit only when
            // no messages remain after validation runs.
            builder.OpenComponent<EditForm>(0);
            builder.AddComponentParameter(1, nameof(EditForm.EditContext), _editContext);
            builder.AddComponentParameter(2, nameof(EditForm.OnValidSubmit), EventCallback.Factory.Create<EditContext>(this, Submit));
            // The context argument is ignored; the child content always renders BuildFormContent
            // against this component's own Model.
            builder.AddComponentParameter(3, nameof(EditForm.ChildContent), (RenderFragment<EditContext>)(context => form => BuildFormContent(form)));
            builder.CloseComponent();
        }

        private void BuildFormContent(RenderTreeBuilder builder)
        {
            // Attaches the model's data-annotation rules to the cascaded EditContext; without it
            // only messages added through _messageStore would ever appear.
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();

            // Hidden inputs carry Id, CreatedBy, CreatedOn and CompGroupId with the form, so those
            // values are still on the Model when it reaches OnSave; each uses the usual value and
            // onchange binder pair.
            builder.OpenElement(1, "input");
            builder.AddAttribute(2, "type", "hidden");
            builder.AddAttribute(3, "value", BindConverter.FormatValue(Model.Id));
            builder.AddAttribute(4, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => Model.Id = value, Model.Id));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            builder.OpenElement(5, "input");
            builder.AddAttribute(6, "type", "hidden");
            builder.AddAttribute(7, "value", BindConverter.FormatValue(Model.CreatedBy));
            builder.AddAttribute(8, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => Model.CreatedBy = value, Model.CreatedBy));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            builder.OpenElement(9, "input");
            builder.AddAttribute(10, "type", "hidden");
            builder.AddAttribute(11, "value", BindConverter.FormatValue(Model.CreatedOn));
            builder.AddAttribute(12, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime? value) => Model.CreatedOn = value, Model.CreatedOn));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            // CompId is written one way, with no change binder. Its element id matches the CompId
            // entry listed in AditionalFields of both option objects built in OnInitialized.
            builder.OpenElement(13, "input");
            builder.AddAttribute(14, "type", "hidden");
            builder.AddAttribute(15, "id", "CompId");
            builder.AddAttribute(16, "value", Model.CompId);
            builder.CloseElement();

            builder.OpenElement(17, "input");
            builder.AddAttribute(18, "type", "hidden");
            builder.AddAttribute(19, "value", BindConverter.FormatValue(Model.CompGroupId));
            builder.AddAttribute(20, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => Model.CompGroupId = value, Model.CompGroupId));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "DyFx FxWp");

            // Customer search
            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", FieldBlockClass);
            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", FieldWrapperClass);

            // Value binds on oninput, so Model.SearchCustomer already holds the latest text by the
            // time the keyup handler sends it to initAutoComplete.
            builder.OpenElement(27, "input");
            builder.AddAttribute(28, "id", "SearchCustomer");
            builder.AddAttribute(29, "type", "text");
            builder.AddAttribute(30, "class", TextBoxClass);
            builder.AddAttribute(31, "placeholder", GetDisplayName(typeof(CalteMex.Models.ViewPos.membershiptypecustomermap), "SearchCustomer"));
            builder.AddAttribute(32, "autocomplete", "off");
            // Any committed change to the customer text, other than the text of the item just
            // picked from the list, clears both the text and the selected customer key. Typing
            // without picking from the list therefore leaves no stale customer id behind.
            builder.AddAttribute(33, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, ClearCustomerSelection));
            // Keyup forwards every released key, while keydown forwards only Tab.
            builder.AddAttribute(34, "onkeyup", EventCallback.Factory.Create<KeyboardEventArgs>(this, CustomerHandleKeyUp));
            builder.AddAttribute(35, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, CustomerHandleKeyDown));
            builder.AddAttribute(36, "value", BindConverter.FormatValue(Model.SearchCustomer));
            builder.AddAttribute(37, "oninput", EventCallback.Factory.CreateBinder(this, (string value) => Model.SearchCustomer = value, Model.SearchCustomer));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            // Hidden holder for the picked customer's key, written by OnCustomerSelected and reset
            // to null by ClearCustomerSelection.
            builder.OpenElement(38, "input");
            builder.AddAttribute(39, "id", "Fk_Lr_Customer_Name");
            builder.AddAttribute(40, "type", "hidden");
            builder.AddAttribute(41, "class", TextBoxClass);
            builder.AddAttribute(42, "autocomplete", "off");
            builder.AddAttribute(43, "required");
            builder.AddAttribute(44, "value", BindConverter.FormatValue(Model.Fk_Lr_Customer_Name));
            builder.AddAttribute(45, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => Model.Fk_Lr_Customer_Name = value, Model.Fk_Lr_Customer_Name));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            builder.OpenElement(46, "label");
            builder.AddAttribute(47, "class", FieldLabelClass);
            builder.AddContent(48, GetDisplayName(typeof(CalteMex.Models.ViewPos.membershiptypecustomermap), "SearchCustomer"));
            builder.AddContent(49, " ");
            builder.AddMarkupContent(50, RequiredMarkup);
            builder.CloseElement();
            builder.CloseElement();

            // Shows the messages filed under SearchCustomer, including any added by that name
            // through AddValidationMessage or AddDuplicateError.
            builder.OpenElement(51, "div");
            builder.AddAttribute(52, "class", ValidationClass);
            builder.OpenComponent<ValidationMessage<string>>(53);
            builder.AddComponentParameter(54, nameof(ValidationMessage<string>.For), (Expression<Func<string>>)(() => Model.SearchCustomer));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // Membership type search
            builder.OpenElement(55, "div");
            builder.AddAttribute(56, "class", FieldBlockClass);
            builder.OpenElement(57, "div");
            builder.AddAttribute(58, "class", FieldWrapperClass);

            builder.OpenElement(59, "input");
            builder.AddAttribute(60, "id", "MembershipType");
            builder.AddAttribute(61, "type", "text");
            builder.AddAttribute(62, "class", TextBoxClass);
            builder.AddAttribute(63, "placeholder", GetDisplayName(typeof(CalteMex.Models.ViewPos.membershiptypecustomermap), "MembershipType"));
            builder.AddAttribute(64, "autocomplete", "off");
            // This mirrors the customer box. A committed edit, other than the picked text, clears
            // the display text, the membership type key and the price type key together, so the
            // three never disagree.
            builder.AddAttribute(65, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, ClearMembershipTypeSelection));
            builder.AddAttribute(66, "onkeyup", EventCallback.Factory.Create<KeyboardEventArgs>(this, MembershipTypeHandleKeyUp));
            builder.AddAttribute(67, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, MembershipTypeHandleKeyDown));
            builder.AddAttribute(68, "value", BindConverter.FormatValue(Model.MembershipType));
            builder.AddAttribute(69, "oninput", EventCallback.Factory.CreateBinder(this, (string value) => Model.MembershipType = value, Model.MembershipType));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            // Holds the membership type key taken from item.Id of the picked entry.
            builder.OpenElement(70, "input");
            builder.AddAttribute(71, "id", "Fk_MembershipType_Name");
            builder.AddAttribute(72, "type", "hidden");
            builder.AddAttribute(73, "class", TextBoxClass);
            builder.AddAttribute(74, "autocomplete", "off");
            builder.AddAttribute(75, "required");
            builder.AddAttribute(76, "value", BindConverter.FormatValue(Model.Fk_MembershipType_Name));
            builder.AddAttribute(77, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => Model.Fk_MembershipType_Name = value, Model.Fk_MembershipType_Name));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            // Holds the price type key, which arrives as Id2 of the same picked membership type
            // entry; unlike its neighbours it also carries a name attribute.
            builder.OpenElement(78, "input");
            builder.AddAttribute(79, "id", "Fk_ItemPriceType_Name");
            builder.AddAttribute(80, "type", "hidden");
            builder.AddAttribute(81, "class", TextBoxClass);
            builder.AddAttribute(82, "name", "Fk_ItemPriceType_Name");
            builder.AddAttribute(83, "autocomplete", "off");
            builder.AddAttribute(84, "required");
            builder.AddAttribute(85, "value", BindConverter.FormatValue(Model.Fk_ItemPriceType_Name));
            builder.AddAttribute(86, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => Model.Fk_ItemPriceType_Name = value, Model.Fk_ItemPriceType_Name));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            builder.OpenElement(87, "label");
            builder.AddAttribute(88, "class", FieldLabelClass);
            builder.AddContent(89, GetDisplayName(typeof(CalteMex.Models.ViewPos.membershiptypecustomermap), "MembershipType"));
            builder.AddContent(90, " ");
            builder.AddMarkupContent(91, RequiredMarkup);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(92, "div");
            builder.AddAttribute(93, "class", ValidationClass);
            builder.OpenComponent<ValidationMessage<string>>(94);
            builder.AddComponentParameter(95, nameof(ValidationMessage<string>.For), (Expression<Func<string>>)(() => Model.MembershipType));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // Credit limit
            builder.OpenElement(96, "div");
            builder.AddAttribute(97, "class", FieldBlockClass);
            builder.OpenElement(98, "div");
            builder.AddAttribute(99, "class", FieldWrapperClass);

            // Number input formatted and parsed with the invariant culture, so the decimal
            // separator is always a dot. For example, 1250.5 is written as 1250.5 even where the
            // current culture would write 1250,5. An empty box binds back to null because the
            // target is decimal?.
            builder.OpenElement(100, "input");
            builder.AddAttribute(101, "id", "CreditLimit");
            builder.AddAttribute(102, "type", "number");
            builder.AddAttribute(103, "class", TextBoxClass);
            builder.AddAttribute(104, "placeholder", GetDisplayName(typeof(CalteMex.Models.ViewPos.membershiptypecustomermap), "CreditLimit"));
            builder.AddAttribute(105, "autocomplete", "off");
            builder.AddAttribute(106, "required");
            builder.AddAttribute(107, "value", BindConverter.FormatValue(Model.CreditLimit, CultureInfo.InvariantCulture));
            builder.AddAttribute(108, "onchange", EventCallback.Factory.CreateBinder(this, (decimal? value) => Model.CreditLimit = value, Model.CreditLimit, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            builder.OpenElement(109, "label");
            builder.AddAttribute(110, "class", FieldLabelClass);
            builder.AddContent(111, GetDisplayName(typeof(CalteMex.Models.ViewPos.membershiptypecustomermap), "CreditLimit"));
            builder.AddContent(112, " ");
            builder.AddMarkupContent(113, RequiredMarkup);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(114, "div");
            builder.AddAttribute(115, "class", ValidationClass);
            builder.OpenComponent<ValidationMessage<decimal?>>(116);
            builder.AddComponentParameter(117, nameof(ValidationMessage<decimal?>.For), (Expression<Func<decimal?>>)(() => Model.CreditLimit));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // Remarks
            builder.OpenElement(118, "div");
            builder.AddAttribute(119, "class", FieldBlockClass);
            builder.OpenElement(120, "div");
            builder.AddAttribute(121, "class", FieldWrapperClass);

            // Remarks binds on onchange only and, unlike the other three fields, has no required
            // mark.
            builder.OpenElement(122, "input");
            builder.AddAttribute(123, "id", "Remarks");
            builder.AddAttribute(124, "type", "text");
            builder.AddAttribute(125, "class", TextBoxClass);
            builder.AddAttribute(126, "placeholder", GetDisplayName(typeof(CalteMex.Models.ViewPos.membershiptypecustomermap), "Remarks"));
            builder.AddAttribute(127, "autocomplete", "off");
            builder.AddAttribute(128, "value", BindConverter.FormatValue(Model.Remarks));
            builder.AddAttribute(129, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => Model.Remarks = value, Model.Remarks));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            builder.OpenElement(130, "label");
            builder.AddAttribute(131, "class", FieldLabelClass);
            builder.AddContent(132, GetDisplayName(typeof(CalteMex.Models.ViewPos.membershiptypecustomermap), "Remarks"));
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(133, "div");
            builder.AddAttribute(134, "class", ValidationClass);
            builder.OpenComponent<ValidationMessage<string>>(135);
            builder.AddComponentParameter(136, nameof(ValidationMessage<string>.For), (Expression<Func<string>>)(() => Model.Remarks));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();

            // Action buttons
            builder.OpenElement(137, "div");
            builder.AddAttribute(138, "class", "DyFx Wh100p Gp5 MnTp20");
            // Static markup; because the button's type is submit, clicking it makes the EditForm
            // validate and then call Submit.
            builder.AddMarkupContent(139, "<div><button type=\"submit\" class=\"Bn Pg5 Br2 CrBrGn CrBdGn80Lt CrGn30Lt HrTmSeo94\"><i class=\"CT-AddFile\"></i>&nbsp;Save</button></div>");

            builder.OpenElement(140, "div");
            builder.AddAttribute(141, "class", "FxGw1 DyFx FxJyCtFxEd");
            builder.OpenElement(142, "button");
            // Leaves without saving. It navigates to the list for comp.Id under the active module,
            // does not force a reload, and does not replace the history entry.
            builder.AddAttribute(143, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                Nav.NavigateTo($"/indexcustomer/membershiptypecustomermap/{comp.Id}?module={LayoutState.ActiveModule}", false, false)));
            builder.AddAttribute(144, "type", "button");
            builder.AddAttribute(145, "class", "Bn Pg5 Br2 CrBrRd CrBdRd80Lt CrRd30Lt HrTmSeo94");
            builder.AddMarkupContent(146, "<i class=\"CT-CancelCircleLine\"></i>&nbsp;Cancel");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Rebuilds the EditContext only when Model differs from the last one seen. Keeping it
        /// otherwise preserves field modification flags and any added messages across parameter
        /// updates. The handler is attached to each new context, so this component's store is
        /// emptied whenever a submit starts validation and its messages cannot block OnValidSubmit.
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
        }

        /// <summary>
        /// Runs only on a valid submit; because the parent's callback is awaited, an exception
        /// thrown by that handler surfaces through this submit.
        /// </summary>
        private async Task Submit()
        {
            await OnSave.InvokeAsync(Model);
        }
        /// <summary>
        /// Runs after the first render, when both input elements are in the page, and only once, so
        /// each box is registered with the same single reference.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // Create a DotNetObjectReference for the current component instance
                _dotNetRef = DotNetObjectReference.Create(this);

                await JS.InvokeVoidAsync("registerAutocompleteDotNet",
                    "MembershipType", _dotNetRef);

                await JS.InvokeVoidAsync("registerAutocompleteDotNet",
                   "SearchCustomer", _dotNetRef);
            }
        }
        /// <summary>
        /// Runs before the first render, so both option objects exist before any key event can use
        /// them. Each MethodName matches one of the two JSInvokable search methods below, and each
        /// InputIdSelector matches the id of its text box.
        /// </summary>
        protected override void OnInitialized()
        {
            _options1 = new
            {
                Id = 1,
                InputIdSelector = "SearchCustomer",
                MethodName = "SearchCustomerNameUI",
                AditionalFields = new[] { "CompId" },
                MutipleSearch = false,
                ApiName = "APILedger",
                ApiPath = "Customer/SearchCustomer",
                EndPoint = "CustomerNameSearch"
            };
            _options = new
            {
                Id = 1,
                InputIdSelector = "MembershipType",
                MethodName = "MembershipTypeNameUI",
                AditionalFields = new[] { "CompId" },
                MutipleSearch = false,
                ApiName = "APIPos",
                ApiPath = "MembershipType/SearchMemberType",
                EndPoint = "MembershipTypeSearch"
            };
        }

        /// <summary>
        /// Shape the script posts back for a pick. Id is the key and Text the display text; Id2 is
        /// an optional second key that only the membership type handler reads.
        /// </summary>
        public record SelectedItemDto(string Id, string Text, string? Id2);
        /// <summary>
        /// Sends the current text and the released key to the script together with the membership
        /// type options.
        /// </summary>
        private async Task MembershipTypeHandleKeyUp(KeyboardEventArgs e)
        {
            await JS.InvokeVoidAsync("initAutoComplete", _options, Model.MembershipType, e.Key);
        }

        /// <summary>
        /// Tab is forwarded on keydown because focus has already moved on by the time the key is
        /// released, so this box would not receive that keyup.
        /// </summary>
        private async Task MembershipTypeHandleKeyDown(KeyboardEventArgs e)
        {
            if (e.Key == "Tab")
            {
                await JS.InvokeVoidAsync("initAutoComplete", _options, Model.MembershipType, "Tab");
            }
        }

        [Inject] public AutocompleteService AutocompleteService { get; set; }

        /// <summary>
        /// Called from the script with an API name and URL. Membership type results come through
        /// FetchStateAsync, while customer results use FetchSearchDataAsync.
        /// </summary>
        [JSInvokable]
        public async Task<List<object>> MembershipTypeNameUI(string apiname, string apiurl)
        {
            return await AutocompleteService.FetchStateAsync(apiname, apiurl);
        }

        /// <summary>
        /// Writes the key, display text and price type key in one step, then records the text so
        /// the change event that follows a pick does not wipe it. Example: picking Gold sets
        /// _selectedMembershipTypeText to Gold. A later change event with value Gold returns early,
        /// while one with Gol clears all three fields.
        /// </summary>
        [JSInvokable(nameof(OnMembershipTypeSelected))]
        public async Task OnMembershipTypeSelected(SelectedItemDto item)
        {
            Model.Fk_MembershipType_Name = item.Id;
            Model.MembershipType = item.Text;
            Model.Fk_ItemPriceType_Name = item.Id2;
            _selectedMembershipTypeText = item.Text;
            // The loader is hidden only after the model fields are set.
            await JS.InvokeVoidAsync("HideLoader");
        }

        private async Task CustomerHandleKeyUp(KeyboardEventArgs e)
        {
            await JS.InvokeVoidAsync("initAutoComplete", _options1, Model.SearchCustomer, e.Key);
        }

        private async Task CustomerHandleKeyDown(KeyboardEventArgs e)
        {
            if (e.Key == "Tab")
            {
                await JS.InvokeVoidAsync("initAutoComplete", _options1, Model.SearchCustomer, "Tab");
            }
        }


        [JSInvokable]
        public async Task<List<object>> SearchCustomerNameUI(string apiname, string apiurl)
        {
            return await AutocompleteService.FetchSearchDataAsync(apiname, apiurl);
        }

        /// <summary>
        /// Works like the membership type pick but stores one key; Id2 is ignored here.
        /// </summary>
        [JSInvokable(nameof(OnCustomerSelected))]
        public async Task OnCustomerSelected(SelectedItemDto item)
        {
            Model.Fk_Lr_Customer_Name = item.Id;
            Model.SearchCustomer = item.Text;
            _selectedCustomerText = item.Text;
            await JS.InvokeVoidAsync("HideLoader");
        }

        /// <summary>
        /// Keeps the selection only when a pick exists and the committed value equals its text; a
        /// null event value never matches. Otherwise the remembered text and all three fields are
        /// reset, and the re-render that follows the event empties the box.
        /// </summary>
        private async Task ClearMembershipTypeSelection(ChangeEventArgs e)
        {
            if (_selectedMembershipTypeText != null && e.Value?.ToString() == _selectedMembershipTypeText) return;
            _selectedMembershipTypeText = null;
            Model.Fk_ItemPriceType_Name = null;
            Model.MembershipType = null;
            Model.Fk_MembershipType_Name = null;
        }
        /// <summary>
        /// Customer counterpart of the membership type clear: it resets the customer key and text
        /// and leaves the membership type fields untouched.
        /// </summary>
        private async Task ClearCustomerSelection(ChangeEventArgs e)
        {
            if (_selectedCustomerText != null && e.Value?.ToString() == _selectedCustomerText) return;
            _selectedCustomerText = null;
            Model.Fk_Lr_Customer_Name = null;
            Model.SearchCustomer = null;
        }

        /// <summary>
        /// Replaces every message in this component's store, not just the named field's, with one
        /// error, then notifies so the ValidationMessage components re-render. fieldName must be a
        /// Model property name, such as SearchCustomer, for the message bound to that property to
        /// show it. Does nothing before OnParametersSetAsync has built the context.
        /// </summary>
        public void AddDuplicateError(string fieldName, string message)
        {
            if (_editContext == null || _messageStore == null) return;
            _messageStore.Clear();
            var field = _editContext.Field(fieldName);
            _messageStore.Add(field, message);
            _editContext.NotifyValidationStateChanged();
        }

        /// <summary>
        /// Unlike AddDuplicateError, this drops only the named field's earlier messages, so errors
        /// on other fields stay. Messages added either way are cleared on the next validation
        /// request.
        /// </summary>
        public async Task AddValidationMessage(string propertyName, string message)
        {
            if (_editContext == null || _messageStore == null) return;

            var field = _editContext.Field(propertyName);
            _messageStore.Clear(field);
            _messageStore.Add(field, message);
            _editContext.NotifyValidationStateChanged();
        }

        /// <summary>
        /// Releases the reference handed to the script, after which the script can no longer call
        /// into this instance; does nothing if no reference was created.
        /// </summary>
        public void Dispose()
        {
            _dotNetRef?.Dispose();
        }

    }
}
