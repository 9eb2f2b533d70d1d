/*
 * Renders the entry form for a stock receive transaction, with item and customer lookups,
 * quantity, weight and remarks. When the form passes validation, it hands the bound TranModel to
 * the parent through OnSave. Lookup results go back to the parent through ItemCodeSearch,
 * LoadItemDetail and LoadItemInventory. The EditContext and its message store are rebuilt only
 * when a new TranModel instance arrives, which lets the parent push server-side errors through
 * AddDuplicateError or AddValidationMessage. Autocomplete needs three things in order: option
 * objects built in OnInitialized, a .NET reference registered on first render, and key handlers
 * that pass those options to the script, which calls back the [JSInvokable] methods.
 */
using CalteMex.Components.Base;
using CalteMex.Models.OtherClass;
using CalteMex.Models.ViewPos;
using CalteMex.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Linq.Expressions;
using System.Net.Http.Json;
using System.Text.Json;

namespace CalteMex.Components.InventoryPages.StoreTranGiveReceive
{
    public class CreateOrEditSeTnRe : BasePage
    {
        /// <summary>
        /// Built in OnParametersSetAsync for the current TranModel. Until that first runs, this and
        /// _messageStore are null, and both message methods return without doing anything.
        /// </summary>
        private EditContext? _editContext;
        private ValidationMessageStore? _messageStore;
        /// <summary>
        /// The model instance the edit context was built for. Because the check is by reference,
        /// changing properties on the same instance keeps the context and its messages, while
        /// passing a new instance resets both.
        /// </summary>
        private storetran? _lastModel;



        [Parameter] public storetran TranModel { get; set; } = new storetran();

        /// <summary>
        /// Submit invokes this with the same TranModel instance the form edits, not a copy.
        /// </summary>
        [Parameter]
        public EventCallback<storetran> OnSave { get; set; }

        /// <summary>
        /// Receives the whole result list of an item code lookup, whatever its length, before the
        /// model is updated from it.
        /// </summary>
        [Parameter]
        public EventCallback<List<item>> ItemCodeSearch { get; set; }
        [Inject] private FormDropdownService DropdownService { get; set; } = default!;


        /// <summary>
        /// Receives the deserialized details of an item picked from autocomplete.
        /// </summary>
        [Parameter] public EventCallback<item> LoadItemDetail { get; set; }

        /// <summary>
        /// Receives the ItemInventoryList of that same details response, right after LoadItemDetail
        /// has completed.
        /// </summary>
        [Parameter] public EventCallback<List<CsInventory>> LoadItemInventory { get; set; }

        /// <summary>
        /// While this is false, a submit that passes validation is dropped without any message.
        /// </summary>
        [Parameter] public bool IsJsReady { get; set; }

        /// <summary>
        /// Reached only through EditForm's OnValidSubmit, so the DataAnnotations rules have already
        /// passed on TranModel.
        /// </summary>
        private async Task Submit()
        {
            if (!IsJsReady)
                return;

            await OnSave.InvokeAsync(TranModel);
        }

        protected override async Task OnParametersSetAsync()
        {
            // A new instance needs a new EditContext, because an EditContext is tied to one model
            // object. Field identifiers and messages from the old model would not match the new
            // one.
            if (!ReferenceEquals(_lastModel, TranModel))
            {
                _lastModel = TranModel;
                _editContext = new EditContext(TranModel);
                _messageStore = new ValidationMessageStore(_editContext);
                _editContext.OnValidationRequested += (_, _) => _messageStore.Clear(); // a server refusal holds until the next save
            }
            if (TranModel == null) return;

            // CompId is read through reflection. If the property is missing or its value is null,
            // the method returns early and leaves Give as the parent set it.
            var compIdProp = TranModel
                .GetType()
                .GetProperty(nameof(TranModel.CompId));
            if (compIdProp?.GetValue(TranModel) == null)
                return;

            // Whenever CompId has a value, Give is reset to false on every parameter pass, so a
            // true value from the parent never reaches the render. The hidden Give input shows
            // this value.
            TranModel.Give = false;
            StateHasChanged();
        }


        /// <summary>
        /// Clears every message in the store, not only this field's, and then adds one. Example:
        /// AddValidationMessage("A", x) followed by AddDuplicateError("B", y) leaves only y,
        /// whereas two AddValidationMessage calls leave both messages.
        /// </summary>
        public void AddDuplicateError(string fieldName, string message)
        {
            if (_editContext == null || _messageStore == null)
            {
                return;
            }
            _messageStore.Clear();
            // fieldName must match a TranModel property name exactly, or the message will not line
            // up with the ValidationMessage whose For lambda names that property.
            var fieldIdentifier = _editContext.Field(fieldName);
            _messageStore.Add(fieldIdentifier, message);
            // Without this notification, the ValidationMessage components do not re-render, and
            // the new message stays hidden until the next validation.
            _editContext.NotifyValidationStateChanged();
        }
        /// <summary>
        /// Replaces only this field's messages and keeps the messages on other fields. It runs
        /// synchronously even though it returns a Task.
        /// </summary>
        public async Task AddValidationMessage(string propertyName, string message)
        {
            if (_editContext == null || _messageStore == null) return;

            var fieldIdentifier = _editContext.Field(propertyName);

            _messageStore.Clear(fieldIdentifier);

            _messageStore.Add(fieldIdentifier, message);

            _editContext.NotifyValidationStateChanged();
        }

        // --------autocomplete start
        private DotNetObjectReference<CreateOrEditSeTnRe>? _dotNetRef;

        /// <summary>
        /// Registration waits for the first render because the SearchItem and SearchCustomer inputs
        /// exist in the page only after it. One reference serves both inputs.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // Created once and released in Dispose.
                _dotNetRef = DotNetObjectReference.Create(this);

                await JS.InvokeVoidAsync("registerAutocompleteDotNet", "SearchItem", _dotNetRef);
                await JS.InvokeVoidAsync("registerAutocompleteDotNet", "SearchCustomer", _dotNetRef);
            }
        }



        /// <summary>
        /// The inputId values match the ids of the two text inputs in BuildFormContent. The
        /// dotnetMethod values match the [JSInvokable] search methods below. "CompId" in
        /// paramFields is the same string as the id of the hidden CompId input.
        /// </summary>
        protected override void OnInitialized()
        {
            _options = new
            {
                minLength = 1,
                inputId = "SearchItem",
                dotnetMethod = "SearchItemNameUI",
                paramFields = new[] { "CompId" },
                sendAllParams = false,
                apiName = "APIPos",
                apiUrl = "Item/SearchItemName",
                selectCallback = "ItemNameSearch"
            };


            _options1 = new
            {
                minLength = 1,
                inputId = "SearchCustomer",
                dotnetMethod = "SearchCustomerNameUI",
                paramFields = new[] { "CompId" },
                sendAllParams = false,
                apiName = "APILedger",
                apiUrl = "Customer/SearchCustomer",
                selectCallback = "CustomerNameSearch"
            };
        }
        // -------------------------------item start----------------------
        private object _options;
        /// <summary>
        /// Runs on every key release. It passes the options, the current SearchItem text (already
        /// updated by the oninput binder), and the key name.
        /// </summary>
        private async Task ItemHandleKeyUp(KeyboardEventArgs e)
        {
            await JS.InvokeVoidAsync("initAutoComplete", _options, TranModel.SearchItem, e.Key);
        }

        /// <summary>
        /// Only Tab is handled on key press. A Tab release lands on the element that receives focus
        /// next, so this input never sees a keyup for it.
        /// </summary>
        private async Task ItemHandleKeyDown(KeyboardEventArgs e)
        {
            if (e.Key == "Tab")
            {
                await JS.InvokeVoidAsync("initAutoComplete", _options, TranModel.SearchItem, "Tab");
            }
        }

        [Inject] public AutocompleteService AutocompleteService { get; set; } = default!;
        // ✅ DotNetInvokable method - MUST be public
        [JSInvokable]
        public async Task<List<object>> SearchItemNameUI(string apiname, string apiurl)
        {
            return await (AutocompleteService.FetchSearchDataAsync(apiname, apiurl));
        }
        /// <summary>
        /// The shape the script passes on a pick. Id goes into the hidden foreign-key field, and
        /// Text goes into the visible search box.
        /// </summary>
        public record SelectedItemDto(string Id, string Text);
        /// <summary>
        /// Sets the hidden id and the visible text first, then records the picked text so
        /// ClearItemSelection keeps the pick. Only after that does it fetch the item's details from
        /// Item/ItemDetails/{id}/{comp.Id}.
        /// </summary>
        [JSInvokable("OnItemSelected")]
        public async Task OnItemSelected(SelectedItemDto item)
        {
            // This is the canonical place to update your model props:
            TranModel.Fk_Item_Name = item.Id;
            TranModel.SearchItem = item.Text;
            // Must be set before the browser raises its change event for the replaced text.
            // Otherwise ClearItemSelection would see a mismatch and wipe the pick.
            _pickedItem = item.Text;
            var _HttpClient = await ApiFactory.CreateClient("APIPos", false, true);
            // The call returns once the headers arrive, and the body is then read as a stream
            // straight into the deserializer.
            var response = await _HttpClient.GetAsync($"Item/ItemDetails/{item.Id}/{comp.Id}", HttpCompletionOption.ResponseHeadersRead);
            Stream resultStream = await response.Content.ReadAsStreamAsync();

            // On failure, only an error popup is shown. Fk_Item_Name and SearchItem keep the
            // picked values, and ItemCode keeps its old value.
            if (response.IsSuccessStatusCode)
            {
                // Property names are matched case-insensitively, so camelCase JSON fills the
                // PascalCase properties of item.
                var ItemDetail = await JsonSerializer.DeserializeAsync<CalteMex.Models.ViewPos.item>(resultStream, new JsonSerializerOptions()
                {
                    DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                    PropertyNameCaseInsensitive = true,
                });
                // ItemCode is filled from the fetched details, so the code box shows the code of
                // the item that was picked by name.
                TranModel.ItemCode = ItemDetail.ItemCode;
                await LoadItemDetail.InvokeAsync(ItemDetail);
                await LoadItemInventory.InvokeAsync(ItemDetail.ItemInventoryList);

                // …and then force a re-render so EditForm picks it up:
                StateHasChanged();
            }
            else
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }
        /// <summary>
        /// Bound to oninput, so each keystroke stores the text and, if it is not blank, runs a
        /// lookup. Typing "A1" queries "A" and then "A1". Blank text clears ItemCode only and
        /// leaves Fk_Item_Name and SearchItem as they were.
        /// </summary>
        private async Task OnItemCodeChanged(ChangeEventArgs e)
        {
            var code = e.Value?.ToString();
            TranModel.ItemCode = code;
            if (string.IsNullOrWhiteSpace(code)) return;

            await SearchItemCodeAsync(code);
        }
        /// <summary>
        /// The code goes into the URL path together with comp.Id. The same header-first streaming
        /// read and JSON options as the details call are used.
        /// </summary>
        private async Task SearchItemCodeAsync(string code)
        {
            var _HttpClient = await ApiFactory.CreateClient("APIPos", false, true);
            var response = await _HttpClient.GetAsync($"Item/SearchItemCode/{code}/{comp.Id}", HttpCompletionOption.ResponseHeadersRead);
            Stream resultStream = await response.Content.ReadAsStreamAsync();
            if (response.IsSuccessStatusCode)
            {

                var Items = await JsonSerializer.DeserializeAsync<List<CalteMex.Models.ViewPos.item>>(resultStream, new JsonSerializerOptions()
                {
                    DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                    PropertyNameCaseInsensitive = true,
                });

                // The parent always receives the list. Only an exact single match also fills
                // Fk_Item_Name and SearchItem; zero or several matches leave the current pick
                // untouched.
                await ItemCodeSearch.InvokeAsync(Items);
                if (Items.Count == 1)
                {
                    var res = Items[0];
                    TranModel.Fk_Item_Name = res.Id;
                    TranModel.SearchItem = res.Name;
                }
            }
            else
                await JS.InvokeVoidAsync("PopUpError");

        }
        // -------------------------------item end----------------------
        // -------------------------------Customer start----------------------
        private object _options1;

        /// <summary>
        /// Same as ItemHandleKeyUp, but with the customer options and the SearchCustomer text.
        /// </summary>
        private async Task CustomerHandleKeyUp(KeyboardEventArgs e)
        {
            await JS.InvokeVoidAsync("initAutoComplete", _options1, TranModel.SearchCustomer, e.Key);
        }

        /// <summary>
        /// Same Tab-only handling as the item input, for the customer input.
        /// </summary>
        private async Task CustomerHandleKeyDown(KeyboardEventArgs e)
        {
            if (e.Key == "Tab")
            {
                await JS.InvokeVoidAsync("initAutoComplete", _options1, TranModel.SearchCustomer, "Tab");
            }
        }

        /// <summary>
        /// Forwards the script's API name and URL for customer searches and returns the fetched
        /// list as is.
        /// </summary>
        [JSInvokable]
        public async Task<List<object>> SearchCustomerNameUI(string apiname, string apiurl)
        {
            return await (AutocompleteService.FetchSearchDataAsync(apiname, apiurl));
        }
        /// <summary>
        /// Stores the picked customer id and text and records the text for ClearCustomerSelection.
        /// Unlike an item pick, it fetches no details and only asks the script to hide its loader.
        /// </summary>
        [JSInvokable("OnCustomerSelected")]
        public async Task OnCustomerSelected(SelectedItemDto item)
        {
            // This is the canonical place to update your model props:
            TranModel.Fk_Lr_Customer_Name = item.Id;
            TranModel.SearchCustomer = item.Text;
            _pickedCustomer = item.Text;

            await JS.InvokeVoidAsync("HideLoader");
        }
        // -------------------------------Customer end----------------------

        /// <summary>
        /// The texts of the last picked item and customer: the browser reports a change when the
        /// picked text has replaced what was typed, and that change keeps the pick.
        /// </summary>
        private string _pickedItem;
        private string _pickedCustomer;

        /// <summary>
        /// Runs on the input's change event, which fires when the text is committed, not on each
        /// keystroke. Matching the picked text keeps the pick. Otherwise the id, text and item code
        /// are cleared: pick "Bolt", edit it to "Bolts" and leave the field, and all three become
        /// null. Before any pick, both sides are null, so nothing is cleared.
        /// </summary>
        private async Task ClearItemSelection(ChangeEventArgs e)
        {
            if (e.Value?.ToString() == _pickedItem) return;
            TranModel.Fk_Item_Name = null;
            TranModel.SearchItem = null;
            TranModel.ItemCode = null;
        }

        /// <summary>
        /// Same rule for the customer: text that differs from the last pick clears both the
        /// customer id and the search text.
        /// </summary>
        private async Task ClearCustomerSelection(ChangeEventArgs e)
        {
            if (e.Value?.ToString() == _pickedCustomer) return;
            TranModel.Fk_Lr_Customer_Name = null;
            TranModel.SearchCustomer = null;
        }


        // --------autocomplete end
        public void Dispose()
        {
            _dotNetRef?.Dispose();
        }

        // --------form layout start
        private const string TextBoxClass = "TxBxCnAe FtSe14 CrBrTe";
        private const string LabelClass = "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt";

        /// <summary>
        /// The EditForm gets _editContext rather than a Model. That way, the context the message
        /// store writes into is the same one validation and the ValidationMessage components read.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(0);
            builder.AddComponentParameter(1, "EditContext", _editContext);
            builder.AddComponentParameter(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, Submit));
            // The child content ignores the context argument. The form body reads TranModel
            // directly, which is the model of _editContext.
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder => BuildFormContent(formBuilder)));
            builder.CloseComponent();
        }

        /// <summary>
        /// Sequence numbers are fixed literals that rise in source order, so the renderer can match
        /// elements between renders. A newly inserted element needs its own new number, not a
        /// number computed at run time.
        /// </summary>
        private void BuildFormContent(RenderTreeBuilder builder)
        {
            // Applies the data-annotation attributes of storetran on each submit and on field
            // changes.
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();

            // hidden fields
            builder.OpenElement(1, "input");
            builder.AddAttribute(2, "type", "hidden");
            builder.AddAttribute(3, "value", BindConverter.FormatValue(TranModel.Id));
            builder.AddAttribute(4, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => TranModel.Id = value, TranModel.Id));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            builder.OpenElement(5, "input");
            builder.AddAttribute(6, "type", "hidden");
            builder.AddAttribute(7, "value", BindConverter.FormatValue(TranModel.CreatedBy));
            builder.AddAttribute(8, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => TranModel.CreatedBy = value, TranModel.CreatedBy));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            builder.OpenElement(9, "input");
            builder.AddAttribute(10, "type", "hidden");
            builder.AddAttribute(11, "value", BindConverter.FormatValue(TranModel.CreatedOn));
            builder.AddAttribute(12, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime? value) => TranModel.CreatedOn = value, TranModel.CreatedOn));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            // Rendered one-way, with no binder. Its id is the name the autocomplete options list
            // in paramFields.
            builder.OpenElement(13, "input");
            builder.AddAttribute(14, "type", "hidden");
            builder.AddAttribute(15, "id", "CompId");
            builder.AddAttribute(16, "value", TranModel.CompId);
            builder.CloseElement();

            // Shows Give one-way. It has no id and no binder.
            builder.OpenElement(17, "input");
            builder.AddAttribute(18, "type", "hidden");
            builder.AddAttribute(19, "value", (object?)TranModel.Give);
            builder.CloseElement();

            builder.OpenElement(20, "input");
            builder.AddAttribute(21, "type", "hidden");
            builder.AddAttribute(22, "value", BindConverter.FormatValue(TranModel.CompGroupId));
            builder.AddAttribute(23, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => TranModel.CompGroupId = value, TranModel.CompGroupId));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "DyFx FxWp");

            // item search
            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "FxWhFl50 Pg2 MnTp5 MnBm5");
            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "PnRe Wh100p");
            // The value follows the model through an oninput binder on every keystroke. The change
            // event is not a binder; it goes to ClearItemSelection to decide whether the pick
            // survives.
            builder.OpenElement(30, "input");
            builder.AddAttribute(31, "id", "SearchItem");
            builder.AddAttribute(32, "type", "text");
            builder.AddAttribute(33, "class", TextBoxClass);
            builder.AddAttribute(34, "placeholder", GetDisplayName(typeof(storetran), nameof(storetran.SearchItem)));
            builder.AddAttribute(35, "autocomplete", "off");
            builder.AddAttribute(36, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, ClearItemSelection));
            builder.AddAttribute(37, "onkeyup", EventCallback.Factory.Create<KeyboardEventArgs>(this, ItemHandleKeyUp));
            builder.AddAttribute(38, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, ItemHandleKeyDown));
            builder.AddAttribute(39, "value", BindConverter.FormatValue(TranModel.SearchItem));
            builder.AddAttribute(40, "oninput", EventCallback.Factory.CreateBinder(this, (string value) => TranModel.SearchItem = value, TranModel.SearchItem));
            // Marks value as the attribute the browser updates, so the renderer does not fight the
            // user's typing when the model and the input agree.
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            // Holds the picked item's id beside the visible text. Its change binder writes any
            // change event on this element back into Fk_Item_Name.
            builder.OpenElement(41, "input");
            builder.AddAttribute(42, "id", "Fk_Item_Name");
            builder.AddAttribute(43, "type", "hidden");
            builder.AddAttribute(44, "class", TextBoxClass);
            builder.AddAttribute(45, "autocomplete", "off");
            builder.AddAttribute(46, "required");
            builder.AddAttribute(47, "value", BindConverter.FormatValue(TranModel.Fk_Item_Name));
            builder.AddAttribute(48, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => TranModel.Fk_Item_Name = value, TranModel.Fk_Item_Name));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            // The label comes after the input inside the same wrapper. The extra span is added as
            // raw markup after the label text.
            BuildFieldLabel(builder, 49, nameof(storetran.SearchItem), true, "<span class=\"charcount CrWe\" data-for=\"ItemCode\">0</span>");
            builder.CloseElement();
            // The message sits outside the inner wrapper, under the input and label pair, and
            // shows errors keyed to SearchItem.
            BuildValidationMessage(builder, 50, () => TranModel.SearchItem);
            builder.CloseElement();

            // item code
            builder.OpenElement(51, "div");
            builder.AddAttribute(52, "class", "FxWhFl50 Pg2 MnTp5 MnBm5");
            builder.OpenElement(53, "div");
            builder.AddAttribute(54, "class", "PnRe Wh100p");
            builder.OpenElement(55, "input");
            builder.AddAttribute(56, "id", "ItemCode");
            builder.AddAttribute(57, "type", "text");
            builder.AddAttribute(58, "class", TextBoxClass);
            builder.AddAttribute(59, "placeholder", GetDisplayName(typeof(storetran), nameof(storetran.ItemCode)));
            builder.AddAttribute(60, "autocomplete", "off");
            // Set directly with a plain handler, not a binder. OnItemCodeChanged stores the text
            // and runs the lookup itself.
            builder.AddAttribute(61, "value", TranModel.ItemCode);
            builder.AddAttribute(62, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnItemCodeChanged));
            builder.CloseElement();

            BuildFieldLabel(builder, 63, nameof(storetran.ItemCode), true);
            builder.CloseElement();
            BuildValidationMessage(builder, 64, () => TranModel.ItemCode);
            builder.CloseElement();

            // customer search
            builder.OpenElement(65, "div");
            builder.AddAttribute(66, "class", "FxWhFl100 MnTp5 MnBm5");
            builder.OpenElement(67, "div");
            builder.AddAttribute(68, "class", "PnRe Wh100p");
            builder.OpenElement(69, "input");
            builder.AddAttribute(70, "id", "SearchCustomer");
            builder.AddAttribute(71, "type", "text");
            builder.AddAttribute(72, "class", TextBoxClass);
            builder.AddAttribute(73, "placeholder", GetDisplayName(typeof(storetran), nameof(storetran.SearchCustomer)));
            builder.AddAttribute(74, "autocomplete", "off");
            builder.AddAttribute(75, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, ClearCustomerSelection));
            builder.AddAttribute(76, "onkeyup", EventCallback.Factory.Create<KeyboardEventArgs>(this, CustomerHandleKeyUp));
            builder.AddAttribute(77, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, CustomerHandleKeyDown));
            builder.AddAttribute(78, "value", BindConverter.FormatValue(TranModel.SearchCustomer));
            builder.AddAttribute(79, "oninput", EventCallback.Factory.CreateBinder(this, (string value) => TranModel.SearchCustomer = value, TranModel.SearchCustomer));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            builder.OpenElement(80, "input");
            // Holds the picked customer's id, bound back to Fk_Lr_Customer_Name on change, in the
            // same way as the item id field.
            builder.AddAttribute(81, "id", "Fk_Lr_Customer_Name");
            builder.AddAttribute(82, "type", "hidden");
            builder.AddAttribute(83, "class", TextBoxClass);
            builder.AddAttribute(84, "autocomplete", "off");
            builder.AddAttribute(85, "required");
            builder.AddAttribute(86, "value", BindConverter.FormatValue(TranModel.Fk_Lr_Customer_Name));
            builder.AddAttribute(87, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => TranModel.Fk_Lr_Customer_Name = value, TranModel.Fk_Lr_Customer_Name));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            BuildFieldLabel(builder, 88, nameof(storetran.SearchCustomer), true);
            builder.CloseElement();
            BuildValidationMessage(builder, 89, () => TranModel.SearchCustomer);
            builder.CloseElement();

            // receive quantity
            builder.OpenElement(90, "div");
            builder.AddAttribute(91, "class", "FxWhFl100 MnTp5 MnBm5");
            builder.OpenElement(92, "div");
            builder.AddAttribute(93, "class", "PnRe Wh100p");
            builder.OpenElement(94, "input");
            builder.AddAttribute(95, "id", "TranReceiveQty");
            builder.AddAttribute(96, "type", "text");
            builder.AddAttribute(97, "class", TextBoxClass);
            builder.AddAttribute(98, "placeholder", GetDisplayName(typeof(storetran), nameof(storetran.TranReceiveQty)));
            builder.AddAttribute(99, "autocomplete", "off");
            // The binder parses the text as a nullable decimal on change, so the model updates
            // when the field is committed, not per keystroke.
            builder.AddAttribute(100, "value", BindConverter.FormatValue(TranModel.TranReceiveQty));
            builder.AddAttribute(101, "onchange", EventCallback.Factory.CreateBinder(this, (decimal? value) => TranModel.TranReceiveQty = value, TranModel.TranReceiveQty));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            // The required flag only adds the red asterisk to the label. Whether a value is
            // actually required depends on the model's validation attributes.
            BuildFieldLabel(builder, 102, nameof(storetran.TranReceiveQty), true);
            builder.CloseElement();
            BuildValidationMessage(builder, 103, () => TranModel.TranReceiveQty);
            builder.CloseElement();

            // receive weight
            builder.OpenElement(104, "div");
            builder.AddAttribute(105, "class", "FxWhFl100 MnTp5 MnBm5");
            builder.OpenElement(106, "div");
            builder.AddAttribute(107, "class", "PnRe Wh100p");
            builder.OpenElement(108, "input");
            builder.AddAttribute(109, "id", "TranReceiveWgt");
            builder.AddAttribute(110, "type", "text");
            builder.AddAttribute(111, "class", TextBoxClass);
            builder.AddAttribute(112, "placeholder", GetDisplayName(typeof(storetran), nameof(storetran.TranReceiveWgt)));
            builder.AddAttribute(113, "autocomplete", "off");
            builder.AddAttribute(114, "value", BindConverter.FormatValue(TranModel.TranReceiveWgt));
            builder.AddAttribute(115, "onchange", EventCallback.Factory.CreateBinder(this, (decimal? value) => TranModel.TranReceiveWgt = value, TranModel.TranReceiveWgt));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            // Weight gets no asterisk, unlike quantity.
            BuildFieldLabel(builder, 116, nameof(storetran.TranReceiveWgt), false);
            builder.CloseElement();
            BuildValidationMessage(builder, 117, () => TranModel.TranReceiveWgt);
            builder.CloseElement();

            // remarks
            builder.OpenElement(118, "div");
            builder.AddAttribute(119, "class", "FxWhFl100 MnTp5 MnBm5");
            builder.OpenElement(120, "div");
            builder.AddAttribute(121, "class", "PnRe Wh100p");
            builder.OpenElement(122, "input");
            builder.AddAttribute(123, "id", "Remarks");
            builder.AddAttribute(124, "type", "text");
            builder.AddAttribute(125, "class", TextBoxClass);
            builder.AddAttribute(126, "placeholder", GetDisplayName(typeof(storetran), nameof(storetran.Remarks)));
            builder.AddAttribute(127, "autocomplete", "off");
            builder.AddAttribute(128, "value", BindConverter.FormatValue(TranModel.Remarks));
            // Remarks is stored as free text on change.
            builder.AddAttribute(129, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => TranModel.Remarks = value, TranModel.Remarks));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            BuildFieldLabel(builder, 130, nameof(storetran.Remarks), false);
            builder.CloseElement();
            BuildValidationMessage(builder, 131, () => TranModel.Remarks);
            builder.CloseElement();

            builder.CloseElement();

            // buttons
            builder.OpenElement(132, "div");
            builder.AddAttribute(133, "class", "DyFx Wh100p Gp5 MnTp20");
            // The submit button is raw markup. Clicking it submits the EditForm, which validates
            // before calling Submit.
            builder.AddMarkupContent(134, "<div><button type=\"submit\" class=\"Bn Pg5 Br2 CrBrGn CrBdGn80Lt CrGn30Lt HrTmSeo94\"><i class=\"CT-AddFile\"></i>&nbsp;Save</button></div>");
            builder.OpenElement(135, "div");
            builder.AddAttribute(136, "class", "FxGw1 DyFx FxJyCtFxEd");
            builder.OpenElement(137, "button");
            // Cancel is a plain button, so it never submits. It navigates to the receive list for
            // comp.Id and the active module, without saving and without asking.
            builder.AddAttribute(138, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                Nav.NavigateTo($"/storeindex/storetran/{comp.Id}/tranreceive?module={LayoutState.ActiveModule}")));
            builder.AddAttribute(139, "type", "button");
            builder.AddAttribute(140, "class", "Bn Pg5 Br2 CrBrRd CrBdRd80Lt CrRd30Lt HrTmSeo94");
            builder.AddMarkupContent(141, "<i class=\"CT-CancelCircleLine\"></i>&nbsp;Cancel");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// The region gives the label its own sequence space, so its inner numbers 0 to 4 cannot
        /// clash with the caller's numbers. The asterisk and the extra markup are emitted only when
        /// asked for.
        /// </summary>
        private void BuildFieldLabel(RenderTreeBuilder builder, int sequence, string propertyName, bool required, string? extraMarkup = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "class", LabelClass);
            builder.AddContent(2, GetDisplayName(typeof(storetran), propertyName));
            if (required)
            {
                builder.AddMarkupContent(3, "<span class=\"CrRd\"> *</span>");
            }
            if (extraMarkup != null)
            {
                builder.AddMarkupContent(4, extraMarkup);
            }
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// TValue is inferred from the lambda, so ValidationMessage&lt;TValue&gt; matches the
        /// property's type. Messages appear here when their field name matches the property in the
        /// lambda, whether they come from data annotations or from AddValidationMessage and
        /// AddDuplicateError.
        /// </summary>
        private static void BuildValidationMessage<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> field)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "MnLt5 PgBm10 CrRd60Lt FtWt500");
            builder.OpenComponent<ValidationMessage<TValue>>(2);
            builder.AddComponentParameter(3, "For", field);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }
        // --------form layout end
    }
}
