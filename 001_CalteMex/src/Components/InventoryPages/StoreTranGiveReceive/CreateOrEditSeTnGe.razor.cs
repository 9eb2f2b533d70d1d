/*
 * Renders an entry form for a store transaction and binds each input to a property of the
 * storetran passed in as TranModel, setting Give to true once the model has a CompId. The form is
 * built in code through a RenderTreeBuilder, with helpers that each emit one field block. Item and
 * customer are chosen through browser-side autocomplete. Key events pass the option objects from
 * OnInitialized to the script's initAutoComplete, the script calls the JSInvokable search methods
 * back for suggestions, and a pick arrives through OnItemSelected or OnCustomerSelected. Typing an
 * item code queries the item API directly, and the parent can add server-side messages through
 * AddDuplicateError or AddValidationMessage. A valid submit hands TranModel to OnSave only while
 * IsJsReady is true.
 */
#pragma warning disable 1591

namespace CalteMex.Components.InventoryPages.StoreTranGiveReceive
{
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using System.Net.Http;
    using System.Text.Json;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.JSInterop;
    using CalteMex;
    using CalteMex.Components;
    using CalteMex.Components.Base;
    using CalteMex.Components.Layout;
    using CalteMex.Helpers;
    using CalteMex.Models.OtherClass;
    using CalteMex.Models.ViewPos;
    using CalteMex.Services;

    /// <summary>
    /// Unqualified members used here, such as JS, Nav, ApiFactory, comp, LayoutState and
    /// GetDisplayName, come from BasePage or its bases.
    /// </summary>
    public class CreateOrEditSeTnGe : BasePage
    {
        private const string InputClass = "TxBxCnAe FtSe14 CrBrTe";
        private const string LabelClass = "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt";
        private const string ValidationClass = "MnLt5 PgBm10 CrRd60Lt FtWt500";
        /// <summary>
        /// Label helpers append this string through AddMarkupContent, so it is emitted as raw HTML;
        /// the leading space separates it from the label text.
        /// </summary>
        private const string RequiredMarkup = " <span class=\"CrRd\"> *</span>";

        /// <summary>
        /// Stays null until OnParametersSetAsync runs; until then the two message methods return
        /// without doing anything.
        /// </summary>
        private EditContext? _editContext;
        /// <summary>
        /// Holds messages added from outside the validators and is always replaced together with
        /// _editContext, so its messages never outlive the model they belong to.
        /// </summary>
        private ValidationMessageStore? _messageStore;
        /// <summary>
        /// Compared by reference only. Changing properties on the same instance keeps the context
        /// and its messages, while a new instance resets both.
        /// </summary>
        private storetran? _lastModel;
        /// <summary>
        /// Handed to the script so it can call the JSInvokable methods of this instance; released
        /// in Dispose.
        /// </summary>
        private DotNetObjectReference<CreateOrEditSeTnGe>? _dotNetRef;
        /// <summary>
        /// Shape of a pick sent by the script. Id goes into the hidden key field, and Text goes
        /// into the visible search box.
        /// </summary>
        public record SelectedItemDto(string? Id, string? Text);
        [Parameter] public storetran TranModel { get; set; } = new();
        [Inject] private FormDropdownService DropdownService { get; set; } = default!;
        [Parameter] public EventCallback<storetran> OnSave { get; set; }
        /// <summary>
        /// Receives the full list of matches from an item code search, whether it is empty, has one
        /// entry or has many.
        /// </summary>
        [Parameter] public EventCallback<List<item>> ItemCodeSearch { get; set; }
        [Parameter] public EventCallback<item> LoadItemDetail { get; set; }
        [Parameter] public EventCallback<List<CsInventory>> LoadItemInventory { get; set; }
        /// <summary>
        /// While false, a valid submit is dropped without feedback, because Submit returns before
        /// OnSave.
        /// </summary>
        [Parameter] public bool IsJsReady { get; set; }
        /// <summary>
        /// Item autocomplete options; _options1 below holds the customer options. Both are set in
        /// OnInitialized and passed unchanged to initAutoComplete.
        /// </summary>
        private object? _options;
        private object? _options1;

        /// <summary>
        /// The EditForm runs Submit only after validation passes. The child fragment ignores the
        /// EditContext argument it receives and renders from this component's fields.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(0);
            builder.AddComponentParameter(1, "EditContext", _editContext);
            builder.AddComponentParameter(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, Submit));
            builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
            builder.CloseComponent();
        }

        /// <summary>
        /// Sequence numbers come in blocks of one hundred, and each helper adds offsets to its
        /// block's base. For example, the item search at 200 uses 200 to 243, which stays below the
        /// item code block at 300, so the blocks never collide and stay constant for diffing.
        /// </summary>
        private void BuildFormContent(RenderTreeBuilder builder)
        {
            // Checks the data annotations on storetran. Its messages share the edit context with
            // those added through _messageStore.
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();

            AddBoundHiddenInput(builder, 10, TranModel.Id, value => TranModel.Id = value);
            AddBoundHiddenInput(builder, 20, TranModel.CreatedBy, value => TranModel.CreatedBy = value);
            AddBoundHiddenInput(builder, 30, TranModel.CreatedOn, value => TranModel.CreatedOn = value);

            // Rendered one way only, with no change handler. Its id matches the additionalIdsParam
            // entry in both autocomplete option objects.
            builder.OpenElement(40, "input");
            builder.AddAttribute(41, "type", "hidden");
            builder.AddAttribute(42, "id", "CompId");
            builder.AddAttribute(43, "value", TranModel.CompId);
            builder.CloseElement();

            // Shows the current Give value only; it has no id and no binder.
            builder.OpenElement(50, "input");
            builder.AddAttribute(51, "type", "hidden");
            builder.AddAttribute(52, "value", (object?)TranModel.Give);
            builder.CloseElement();

            AddBoundHiddenInput(builder, 60, TranModel.CompGroupId, value => TranModel.CompGroupId = value);

            builder.OpenElement(100, "div");
            builder.AddAttribute(101, "class", "DyFx FxWp");

            // Pairs the visible SearchItem box with a hidden Fk_Item_Name field. Validation is
            // shown for SearchItem, the text the user sees.
            AddSearchField(builder, 200, "FxWhFl50 Pg2 MnTp5 MnBm5", "SearchItem",
                TranModel.SearchItem, value => TranModel.SearchItem = value,
                "Fk_Item_Name", TranModel.Fk_Item_Name, value => TranModel.Fk_Item_Name = value,
                ClearItemSelection, ItemHandleKeyUp, ItemHandleKeyDown,
                RequiredMarkup + " <span class=\"charcount CrWe\" data-for=\"ItemCode\">0</span>",
                () => TranModel.SearchItem);

            // Built inline rather than through AddTextField because it reacts to oninput. Each
            // keystroke updates ItemCode and can trigger an API search.
            builder.OpenElement(300, "div");
            builder.AddAttribute(301, "class", "FxWhFl50 Pg2 MnTp5 MnBm5");
            builder.OpenElement(302, "div");
            builder.AddAttribute(303, "class", "PnRe Wh100p");
            builder.OpenElement(304, "input");
            builder.AddAttribute(305, "id", "ItemCode");
            builder.AddAttribute(306, "type", "text");
            builder.AddAttribute(307, "class", InputClass);
            builder.AddAttribute(308, "placeholder", GetDisplayName(typeof(storetran), "ItemCode"));
            builder.AddAttribute(309, "autocomplete", "off");
            builder.AddAttribute(310, "value", TranModel.ItemCode);
            builder.AddAttribute(311, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnItemCodeChanged));
            builder.CloseElement();
            AddFieldLabel(builder, 320, "ItemCode", RequiredMarkup);
            builder.CloseElement();
            AddFieldValidation(builder, 330, () => TranModel.ItemCode);
            builder.CloseElement();

            // Same pattern as the item search, but at full width and without the character-count
            // span in its label.
            AddSearchField(builder, 400, "FxWhFl100 MnTp5 MnBm5", "SearchCustomer",
                TranModel.SearchCustomer, value => TranModel.SearchCustomer = value,
                "Fk_Lr_Customer_Name", TranModel.Fk_Lr_Customer_Name, value => TranModel.Fk_Lr_Customer_Name = value,
                ClearCustomerSelection, CustomerHandleKeyUp, CustomerHandleKeyDown,
                RequiredMarkup,
                () => TranModel.SearchCustomer);

            // These fields bind on change, so the model updates when the box loses focus, not on
            // each key. Only the quantity label carries the required marker.
            AddTextField(builder, 500, "TranGiveQty", TranModel.TranGiveQty, value => TranModel.TranGiveQty = value, RequiredMarkup, () => TranModel.TranGiveQty);
            AddTextField(builder, 600, "TranGiveWgt", TranModel.TranGiveWgt, value => TranModel.TranGiveWgt = value, null, () => TranModel.TranGiveWgt);
            AddTextField(builder, 700, "Remarks", TranModel.Remarks, value => TranModel.Remarks = value, null, () => TranModel.Remarks);

            builder.CloseElement();

            // Save is a submit button, so clicking it runs EditForm validation and then Submit.
            builder.OpenElement(900, "div");
            builder.AddAttribute(901, "class", "DyFx Wh100p Gp5 MnTp20");
            builder.AddMarkupContent(902, "<div><button type=\"submit\" class=\"Bn Pg5 Br2 CrBrGn CrBdGn80Lt CrGn30Lt HrTmSeo94\"><i class=\"CT-AddFile\"></i>&nbsp;Save</button></div>");
            builder.OpenElement(903, "div");
            builder.AddAttribute(904, "class", "FxGw1 DyFx FxJyCtFxEd");
            builder.OpenElement(905, "button");
            // Cancel returns to the give list for the current company and keeps the active module
            // in the query string. The page is not force-reloaded.
            builder.AddAttribute(906, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                Nav.NavigateTo($"/storeindex/storetran/{comp.Id}/trangive?module={LayoutState.ActiveModule}", false, false)));
            builder.AddAttribute(907, "type", "button");
            builder.AddAttribute(908, "class", "Bn Pg5 Br2 CrBrRd CrBdRd80Lt CrRd30Lt HrTmSeo94");
            builder.AddMarkupContent(909, "<i class=\"CT-CancelCircleLine\"></i>&nbsp;Cancel");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        private void AddBoundHiddenInput<T>(RenderTreeBuilder builder, int sequence, T value, Action<T> setter)
        {
            builder.OpenElement(sequence, "input");
            builder.AddAttribute(sequence + 1, "type", "hidden");
            builder.AddAttribute(sequence + 2, "value", BindConverter.FormatValue(value));
            builder.AddAttribute(sequence + 3, "onchange", EventCallback.Factory.CreateBinder(this, setter, value));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
        }

        /// <summary>
        /// Emits a container holding a visible search box, a hidden box for the picked id, a label
        /// and a validation message. The visible box binds on oninput, so the keyup handlers read
        /// the current text from TranModel.
        /// </summary>
        private void AddSearchField(RenderTreeBuilder builder, int sequence, string containerClass, string inputId,
            string? searchText, Action<string?> setSearchText,
            string selectedId, string? selectedValue, Action<string?> setSelectedValue,
            Func<ChangeEventArgs, Task> onClear, Func<KeyboardEventArgs, Task> onKeyUp, Func<KeyboardEventArgs, Task> onKeyDown,
            string labelMarkup, Expression<Func<string?>> validationFor)
        {
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "class", containerClass);
            builder.OpenElement(sequence + 2, "div");
            builder.AddAttribute(sequence + 3, "class", "PnRe Wh100p");

            builder.OpenElement(sequence + 4, "input");
            builder.AddAttribute(sequence + 5, "id", inputId);
            builder.AddAttribute(sequence + 6, "type", "text");
            builder.AddAttribute(sequence + 7, "class", InputClass);
            builder.AddAttribute(sequence + 8, "placeholder", GetDisplayName(typeof(storetran), inputId));
            builder.AddAttribute(sequence + 9, "autocomplete", "off");
            // Any committed change to the typed text, other than to the picked text, clears the
            // current selection. The id and text are set again only when a suggestion is picked
            // through OnItemSelected or OnCustomerSelected.
            builder.AddAttribute(sequence + 10, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, onClear));
            builder.AddAttribute(sequence + 11, "onkeyup", EventCallback.Factory.Create<KeyboardEventArgs>(this, onKeyUp));
            builder.AddAttribute(sequence + 12, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, onKeyDown));
            builder.AddAttribute(sequence + 13, "value", BindConverter.FormatValue(searchText));
            builder.AddAttribute(sequence + 14, "oninput", EventCallback.Factory.CreateBinder(this, setSearchText, searchText));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            // Carries the picked id. It is written when a suggestion is picked and emptied by the
            // clear handlers.
            builder.OpenElement(sequence + 20, "input");
            builder.AddAttribute(sequence + 21, "id", selectedId);
            builder.AddAttribute(sequence + 22, "type", "hidden");
            builder.AddAttribute(sequence + 23, "class", InputClass);
            builder.AddAttribute(sequence + 24, "autocomplete", "off");
            builder.AddAttribute(sequence + 25, "required");
            builder.AddAttribute(sequence + 26, "value", BindConverter.FormatValue(selectedValue));
            builder.AddAttribute(sequence + 27, "onchange", EventCallback.Factory.CreateBinder(this, setSelectedValue, selectedValue));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            // The label sits inside the positioned wrapper next to the inputs, while the
            // validation message sits outside it.
            AddFieldLabel(builder, sequence + 30, inputId, labelMarkup);
            builder.CloseElement();

            AddFieldValidation(builder, sequence + 40, validationFor);
            builder.CloseElement();
        }

        /// <summary>
        /// Generic over the property type, so BindConverter formats and parses the value for T. The
        /// id must equal a storetran property name, because the placeholder and the label are
        /// looked up by it.
        /// </summary>
        private void AddTextField<T>(RenderTreeBuilder builder, int sequence, string id, T value, Action<T> setter, string? labelMarkup, Expression<Func<T>> validationFor)
        {
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "class", "FxWhFl100 MnTp5 MnBm5");
            builder.OpenElement(sequence + 2, "div");
            builder.AddAttribute(sequence + 3, "class", "PnRe Wh100p");

            builder.OpenElement(sequence + 4, "input");
            builder.AddAttribute(sequence + 5, "id", id);
            builder.AddAttribute(sequence + 6, "type", "text");
            builder.AddAttribute(sequence + 7, "class", InputClass);
            builder.AddAttribute(sequence + 8, "placeholder", GetDisplayName(typeof(storetran), id));
            builder.AddAttribute(sequence + 9, "autocomplete", "off");
            builder.AddAttribute(sequence + 10, "value", BindConverter.FormatValue(value));
            builder.AddAttribute(sequence + 11, "onchange", EventCallback.Factory.CreateBinder(this, setter, value));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            AddFieldLabel(builder, sequence + 20, id, labelMarkup);
            builder.CloseElement();

            AddFieldValidation(builder, sequence + 30, validationFor);
            builder.CloseElement();
        }

        /// <summary>
        /// Looks up the label text by property name. Extra markup is added only when it is
        /// non-null, which is how optional fields get no marker.
        /// </summary>
        private void AddFieldLabel(RenderTreeBuilder builder, int sequence, string propertyName, string? extraMarkup)
        {
            builder.OpenElement(sequence, "label");
            builder.AddAttribute(sequence + 1, "class", LabelClass);
            builder.AddContent(sequence + 2, GetDisplayName(typeof(storetran), propertyName));
            if (extraMarkup != null)
            {
                builder.AddMarkupContent(sequence + 3, extraMarkup);
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Shows messages for the field named in the expression, from both the annotation validator
        /// and _messageStore, since both write to the same EditContext.
        /// </summary>
        private static void AddFieldValidation<T>(RenderTreeBuilder builder, int sequence, Expression<Func<T>> field)
        {
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "class", ValidationClass);
            builder.OpenComponent<ValidationMessage<T>>(sequence + 2);
            builder.AddComponentParameter(sequence + 3, "For", field);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Creates the edit context before the CompId check so the form can render even when CompId
        /// is missing. CompId is read through reflection. With a null CompId, Give is left as it
        /// is; once a later parameter pass sees a CompId, Give becomes true.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            if (!ReferenceEquals(_lastModel, TranModel))
            {
                _lastModel = TranModel;
                _editContext = new EditContext(TranModel);
                _messageStore = new ValidationMessageStore(_editContext);
                // Validation requested on each submit attempt wipes every message from the store,
                // so the parent has to add them again after its next save.
                _editContext.OnValidationRequested += (_, _) => _messageStore.Clear(); // a server refusal holds until the next save
            }
            if (TranModel == null || TranModel.GetType().GetProperty("CompId")?.GetValue(TranModel) == null)
            {
                return;
            }
            TranModel.Give = true;
            StateHasChanged();
        }
        /// <summary>
        /// Clears every message in the store, not only those for this field, and then adds the
        /// single message. fieldName must match a storetran property for the ValidationMessage to
        /// find it.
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
        /// Unlike AddDuplicateError, this replaces messages for one field only and leaves other
        /// fields' messages in place.
        /// </summary>
        public async Task AddValidationMessage(string propertyName, string message)
        {
            if (_editContext == null || _messageStore == null) return;

            var fieldIdentifier = _editContext.Field(propertyName);

            // Clear existing messages for that field
            _messageStore.Clear(fieldIdentifier);

            // Add the new message
            _messageStore.Add(fieldIdentifier, message);

            // Notify Blazor that validation state changed — triggers UI update
            _editContext.NotifyValidationStateChanged();
        }
        /// <summary>
        /// Runs only after validation passes. It passes the same instance the inputs are bound to,
        /// so the parent sees every edit.
        /// </summary>
        private async Task Submit()
        {
            if (IsJsReady == false) return;
            await OnSave.InvokeAsync(TranModel);
        }

        /// <summary>
        /// Registration waits for the first render because JS interop is not available before it
        /// and the inputs must exist. The same reference is registered under both search box ids.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                _dotNetRef = DotNetObjectReference.Create(this);
                await JS.InvokeVoidAsync("registerAutocompleteDotNet", "SearchItem", _dotNetRef);
                await JS.InvokeVoidAsync("registerAutocompleteDotNet", "SearchCustomer", _dotNetRef);
            }
        }
        /// <summary>
        /// The jsInvokableMethod values must match the JSInvokable method names below, or the
        /// script's callbacks will not find them. apiName values match the client names used with
        /// ApiFactory elsewhere in this class.
        /// </summary>
        protected override void OnInitialized()
        {
            _options = new
            {
                key = 1,
                inputId = "SearchItem",
                jsInvokableMethod = "SearchItemNameUI",
                additionalIdsParam = new[] { "CompId" },
                showDescription = false,
                apiName = "APIPos",
                apiURL = "Item/SearchItemName",
                focusElementId = "ItemNameSearch",
            };

            _options1 = new
            {
                key = 1,
                inputId = "SearchCustomer",
                jsInvokableMethod = "SearchCustomerNameUI",
                additionalIdsParam = new[] { "CompId" },
                showDescription = false,
                apiName = "APILedger",
                apiURL = "Customer/SearchCustomer",
                focusElementId = "CustomerNameSearch",
            };
        }
        /// <summary>
        /// Every key release, including arrows and Enter, forwards the key name and the current
        /// text to the script.
        /// </summary>
        private async Task ItemHandleKeyUp(KeyboardEventArgs e)
        {
            await JS.InvokeVoidAsync("initAutoComplete", _options, TranModel.SearchItem, e.Key);
        }
        /// <summary>
        /// Only Tab is forwarded on key down. Tab moves focus away before its key up, so the key up
        /// handler on this box would not see it.
        /// </summary>
        private async Task ItemHandleKeyDown(KeyboardEventArgs e)
        {
            if (e.Key == "Tab")
            {
                await JS.InvokeVoidAsync("initAutoComplete", _options, TranModel.SearchItem, e.Key);
            }
        }

        [Inject]
        public AutocompleteService AutocompleteService { get; set; } = default!;

        /// <summary>
        /// Called by the script with an API name and URL, and returns the service result unchanged.
        /// </summary>
        [JSInvokable]
        public async Task<List<object>> SearchItemNameUI(string apiname, string apiurl)
        {
            var results = await AutocompleteService.FetchSearchDataAsync(apiname, apiurl);
            return results;
        }

        /// <summary>
        /// The key and text are set before the detail request. If the request fails, PopUpError is
        /// shown but the pick stays. StateHasChanged is needed on success because a call from the
        /// script is not a Blazor UI event and does not trigger a render by itself.
        /// </summary>
        [JSInvokable("OnItemSelected")]
        public async Task OnItemSelected(SelectedItemDto selectedItem)
        {

            TranModel.Fk_Item_Name = selectedItem.Id;
            TranModel.SearchItem = selectedItem.Text;
            _pickedItem = selectedItem.Text;
            var client = await ApiFactory.CreateClient("APIPos");
            // Uses the picked id and the current company id as path segments.
            var response = await client.GetAsync($"Item/ItemDetails/{selectedItem.Id}/{comp.Id}", HttpCompletionOption.ResponseHeadersRead);
            var contentStream = await response.Content.ReadAsStreamAsync();
            if (response.IsSuccessStatusCode)
            {
                var ItemDetail = await JsonSerializer.DeserializeAsync<item>(contentStream, new JsonSerializerOptions
                {
                    DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                    PropertyNameCaseInsensitive = true
                });
                TranModel.ItemCode = ItemDetail.ItemCode;
                await LoadItemDetail.InvokeAsync(ItemDetail);
                await LoadItemInventory.InvokeAsync(ItemDetail.ItemInventoryList);
                StateHasChanged();
            }
            else
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }
        /// <summary>
        /// Runs on every input event. For example, typing "AB12" sends four searches, for "A",
        /// "AB", "AB1" and "AB12".
        /// </summary>
        private async Task OnItemCodeChanged(ChangeEventArgs e)
        {
            var scannedCode = e.Value?.ToString();
            TranModel.ItemCode = scannedCode;
            // Empty or whitespace input makes no request. For example, clearing the box only
            // clears the code here.
            if (string.IsNullOrWhiteSpace(scannedCode)) return;
            await SearchItemCodeAsync(scannedCode!);
        }
        /// <summary>
        /// The code goes into the URL path as given. The parent always receives the match list.
        /// Only exactly one match fills Fk_Item_Name and SearchItem; zero or several matches leave
        /// the current selection as it is.
        /// </summary>
        private async Task SearchItemCodeAsync(string code)
        {
            var client = await ApiFactory.CreateClient("APIPos");
            var response = await client.GetAsync($"Item/SearchItemCode/{code}/{comp.Id}", HttpCompletionOption.ResponseHeadersRead);
            var contentStream = await response.Content.ReadAsStreamAsync();
            if (response.IsSuccessStatusCode)
            {
                var results = await JsonSerializer.DeserializeAsync<List<item>>(contentStream, new JsonSerializerOptions
                {
                    DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                    PropertyNameCaseInsensitive = true
                });
                await ItemCodeSearch.InvokeAsync(results);
                if (results.Count == 1)
                {
                    TranModel.Fk_Item_Name = results[0].Id;
                    TranModel.SearchItem = results[0].Name;
                }
            }
            else
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }
        /// <summary>
        /// Same as the item handler, but with the customer options and text.
        /// </summary>
        private async Task CustomerHandleKeyUp(KeyboardEventArgs e)
        {
            await JS.InvokeVoidAsync("initAutoComplete", _options1, TranModel.SearchCustomer, e.Key);
        }
        /// <summary>
        /// Same Tab-only forwarding as ItemHandleKeyDown, but with the customer options.
        /// </summary>
        private async Task CustomerHandleKeyDown(KeyboardEventArgs e)
        {
            if (e.Key == "Tab")
            {
                await JS.InvokeVoidAsync("initAutoComplete", _options1, TranModel.SearchCustomer, e.Key);
            }
        }

        /// <summary>
        /// Customer counterpart of SearchItemNameUI, returning the service result unchanged.
        /// </summary>
        [JSInvokable]
        public async Task<List<object>> SearchCustomerNameUI(string apiname, string apiurl)
        {
            var results = await AutocompleteService.FetchSearchDataAsync(apiname, apiurl);
            return results;
        }

        /// <summary>
        /// Unlike an item pick, no details are fetched; the loader is hidden once the pick is
        /// stored.
        /// </summary>
        [JSInvokable("OnCustomerSelected")]
        public async Task OnCustomerSelected(SelectedItemDto item)
        {
            TranModel.Fk_Lr_Customer_Name = item.Id;
            TranModel.SearchCustomer = item.Text;
            _pickedCustomer = item.Text;
            await JS.InvokeVoidAsync("HideLoader");
        }
        /// <summary>
        /// The texts of the last picked item and customer: the browser reports a change when the
        /// picked text has replaced what was typed, and that change keeps the pick.
        /// </summary>
        private string _pickedItem;
        private string _pickedCustomer;

        /// <summary>
        /// If the box's value equals the last picked text, the pick is kept. For example, after
        /// picking "Rod", a change with "Rod" keeps everything, while editing it to "Ro" clears the
        /// key, the text and ItemCode.
        /// </summary>
        private async Task ClearItemSelection(ChangeEventArgs e)
        {
            if (e.Value?.ToString() == _pickedItem) return;
            TranModel.Fk_Item_Name = null;
            TranModel.SearchItem = null;
            TranModel.ItemCode = null;
        }
        /// <summary>
        /// Same rule as for items, but no code field is cleared.
        /// </summary>
        private async Task ClearCustomerSelection(ChangeEventArgs e)
        {
            if (e.Value?.ToString() == _pickedCustomer) return;
            TranModel.Fk_Lr_Customer_Name = null;
            TranModel.SearchCustomer = null;
        }
        /// <summary>
        /// Does nothing before the first render, while the reference is still null.
        /// </summary>
        public void Dispose() => _dotNetRef?.Dispose();
    }
}
#pragma warning restore 1591
