/*
 * A Blazor form for one retail bill entry. It binds an EditContext to the billing model, fills
 * option lists for properties marked with FormDropdownAttribute, and connects two script-driven
 * autocomplete inputs (item and customer) to .NET callbacks. When an item or customer is picked,
 * or an item code is typed, it queries the "APIPos" API, copies the returned fields onto the
 * model, and passes the results to the parent through event callbacks. A customer's price type can
 * lock the price type dropdown, and the remembered picked texts let change events tell a pick
 * apart from an edit. The parent handles saving and bill completion, and can push a server-side
 * error back through AddDuplicateError.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Text.Json;
using System.Text.Json.Serialization;
using CalteMex.Models.OtherClass;
using System.ComponentModel.DataAnnotations;
using PelmeNia.ModelValidation;
using System.Reflection;
using System.Net.Http;
using System.Net.Http.Json;
using CalteMex.Services;
using CalteMex.Models.ViewPos;

namespace CalteMex.Components.POSBillingPages.InvRetail
{
    public partial class CreateOrEditRl1 : CalteMex.Components.Base.BasePage, IDisposable
    {
        /// <summary>
        /// Supplied by the parent. When a different instance arrives, OnParametersSetAsync builds a
        /// new EditContext for it.
        /// </summary>
        [Parameter] public billing Model { get; set; } = new billing();
        [Parameter] public Type ModelType { get; set; }
        [Parameter] public string AppModuleId { get; set; }
        [Parameter] public EventCallback<billing> OnSave { get; set; }
        /// <summary>
        /// Receives the full list from an item code search before a single match is copied onto the
        /// model.
        /// </summary>
        [Parameter] public EventCallback<List<CalteMex.Models.ViewPos.item>> ItemCodeSearch { get; set; }
        /// <summary>
        /// Raised from OnItemSelected with the fetched item detail, just before LoadItemInventory
        /// gets that detail's inventory list.
        /// </summary>
        [Parameter] public EventCallback<CalteMex.Models.ViewPos.item> LoadItemDetail { get; set; }
        [Parameter] public EventCallback<List<CalteMex.Models.OtherClass.CsInventory>> LoadItemInventory { get; set; }
        [Parameter] public EventCallback<billcustomerinfo> CompleteBill { get; set; }
        [Parameter] public EventCallback<List<CalteMex.Models.OtherClass.CsCustomerItem>> LoadCustomerItem { get; set; }
        /// <summary>
        /// Raised before the partial payment popup opens, so the parent already has the current
        /// model when the popup shows.
        /// </summary>
        [Parameter] public EventCallback<billing> OnPartialPaymentData { get; set; }
        [Parameter] public bool IsJsReady { get; set; }

        [Inject]
        private FormDropdownService DropdownService { get; set; }

        /// <summary>
        /// Once true, OnParametersSetAsync returns before clearing or reloading _dropdownCache.
        /// </summary>
        private bool _dropdownLoaded;
        private EditContext _editContext;
        private ValidationMessageStore _messageStore;
        /// <summary>
        /// Compared by reference, so a new billing instance with equal values still counts as a new
        /// model.
        /// </summary>
        private billing _lastModel;


        /// <summary>
        /// Keyed by property name. Each entry holds the (Value, Text) pairs that DropdownService
        /// returned for that property.
        /// </summary>
        private Dictionary<string, List<(string Value, string Text)>> _dropdownCache = new();

        /// <summary>
        /// Runs on every parameter pass. Dropdown loading waits until the model has a non-null
        /// CompId and then happens once.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            // Reinitialize EditContext if the model instance changed
            if (_lastModel != Model && Model != null)
            {
                // The message store belongs to this context, so a store from an earlier model does
                // not carry over.
                _editContext = new EditContext(Model);
                _messageStore = new ValidationMessageStore(_editContext);
                _editContext.OnValidationRequested += (_, _) => _messageStore.Clear(); // a server refusal holds until the next save
                _lastModel = Model;
            }

            // Nothing below can run without a model.
            if (Model == null) return;

            // The property is found by name through reflection. If it is missing or still null,
            // the method returns before setting _dropdownLoaded, so a later parameter pass tries
            // again.
            var compIdProp = Model.GetType().GetProperty("CompId");
            if (compIdProp?.GetValue(Model) == null) return;

            if (_dropdownLoaded) return;

            // Emptied before refilling so that no stale lists survive from a partial earlier load.
            _dropdownCache.Clear();

            // Load Dropdowns
            foreach (var prop in Model.GetType().GetProperties())
            {
                var dropdownAttr = prop.GetCustomAttribute<PelmeNia.ModelValidation.FormDropdownAttribute>();
                if (dropdownAttr != null)
                {
                    // One awaited service call per marked property, made in turn. The cache is
                    // filled only as each call completes.
                    _dropdownCache[prop.Name] =
                        await DropdownService.GetDropdownAsync(Model, prop);
                }
            }

            _dropdownLoaded = true;

            // A bill that already carries a customer starts with the price type dropdown locked,
            // as though that customer had just been picked.
            if (!string.IsNullOrEmpty(Model?.Fk_Lr_Customer_Name))
            {
                _isPriceTypeLocked = true; // disable dropdown for pre-selected customer
            }
        }

        private async Task Submit()
        {
            // Only forwards the model. Saving, and any server refusal reported through
            // AddDuplicateError, belongs to the parent.
            await OnSave.InvokeAsync(Model);
        }

        /// <summary>
        /// True while the price type came from a customer. ClearCustomerSelection resets it and
        /// clears that price type.
        /// </summary>
        private bool _isPriceTypeLocked = false;

        private bool _isReceiveShow = false;

        //Searchable dropdown
        private DotNetObjectReference<CreateOrEditRl1> _dotNetRef;
        /// <summary>
        /// Passed to the script on every key event. SearchMethod must match a JSInvokable method
        /// name here, and ExtraParams names the CompId value sent with each search.
        /// </summary>
        private object _options; //Item Search
        private object _options1; //Customer Search

        /// <summary>
        /// Registration waits for the first render because the inputs and script interop are
        /// available only after it. Both inputs share one object reference.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // Lets the script call the JSInvokable methods of this instance. It is released in
                // Dispose.
                _dotNetRef = DotNetObjectReference.Create(this);
                // Pass string IDs for both elements
                await JS.InvokeVoidAsync("registerAutocompleteDotNet", "SearchItem", _dotNetRef);
                await JS.InvokeVoidAsync("registerAutocompleteDotNet", "SearchCustomer", _dotNetRef);
            }
        }

        protected override void OnInitialized()
        {
            _options1 = new { EntityId = 1, InputId = "SearchCustomer", SearchMethod = "SearchCustomerNameUI", ExtraParams = new[] { "CompId" }, PrioritizePrefix = false, ExtensionApi = "APILedger", ControllerApi = "Customer/SearchCustomer", SearchMethodType = "CustomerNameSearch" };

            _options = new { EntityId = 1, InputId = "SearchItem", SearchMethod = "SearchItemNameUI", ExtraParams = new[] { "CompId" }, PrioritizePrefix = false, ExtensionApi = "APIPos", ControllerApi = "Item/SearchItemName", SearchMethodType = "ItemNameSearch" };
        }

        private async Task ItemHandleKeyUp(KeyboardEventArgs e)
        {
            // Sends the current text and the key pressed, so the script decides whether to search,
            // move through the list or pick.
            await JS.InvokeVoidAsync("initAutoComplete", _options, Model.ItemName, e.Key);
        }

        private async Task ItemHandleKeyDown(KeyboardEventArgs e)
        {
            // Only Tab is forwarded on key down. Every other key reaches the script through the
            // key-up handler.
            if (e.Key == "Tab")
            {
                await JS.InvokeVoidAsync("initAutoComplete", _options, Model.ItemName, "Tab");
            }
        }

        [Inject]
        public AutocompleteService AutocompleteService { get; set; }

        // Call back method for Search UI
        [JSInvokable]
        public async Task<List<object>> SearchItemNameUI(string apiname, string apiurl)
        {
            // The script supplies the API name and URL taken from the options object, and this
            // method only relays the fetch.
            return await AutocompleteService.FetchSearchDataAsync(apiname, apiurl);
        }


        /// <summary>
        /// Called by the script after a pick. Setting _pickedItem first lets the change event that
        /// follows keep the pick instead of clearing it.
        /// </summary>
        [JSInvokable("OnItemSelected")]
        public async Task OnItemSelected(SelectedItemDto item)
        {
            // Map selection back to the model
            Model.Fk_Item_Name = item.Id;
            Model.ItemName = item.Text;
            _pickedItem = item.Text;

            var apiItem = await ApiFactory.CreateClient("APIPos", false, true);
            // Returns once headers arrive. The body is then read as a stream and deserialized only
            // on success.
            var result = await apiItem.GetAsync($"Item/ItemDetails/{item.Id}/{comp.Id}", HttpCompletionOption.ResponseHeadersRead);
            var stream = await result.Content.ReadAsStreamAsync();
            var options1 = new JsonSerializerOptions
            {
                DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                PropertyNameCaseInsensitive = true
            };

            // On success, five item fields are copied, the detail and then its inventory go to the
            // parent, and the receive section is toggled by the give/receive flag. On failure an
            // error popup shows, while the picked id and name stay on the model.
            if (result.IsSuccessStatusCode)
            {
                CalteMex.Models.ViewPos.item ItemDetail = await System.Text.Json.JsonSerializer.DeserializeAsync<CalteMex.Models.ViewPos.item>(stream, options1);
                Model.ItemCode = ItemDetail.ItemCode;
                Model.StockStatusMaintain = ItemDetail.StockStatusMaintain;
                Model.IsAddBillItemToGiveReceive = ItemDetail.IsAddBillItemToGiveReceive;
                Model.IsAddBillItemGiveWeightActive = ItemDetail.IsAddBillItemGiveWeightActive;
                Model.IsAddBillItemReceiveWeightActive = ItemDetail.IsAddBillItemReceiveWeightActive;
                await LoadItemDetail.InvokeAsync(ItemDetail);
                await LoadItemInventory.InvokeAsync(ItemDetail.ItemInventoryList);

                await JS.InvokeVoidAsync("ShowHideReceiveDiv", Model.IsAddBillItemToGiveReceive);

                StateHasChanged();
            }
            else
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }

        private async Task OnItemCodeChanged(ChangeEventArgs e)
        {
            string? code = e.Value?.ToString();

            // A blank code clears the give/receive flag and hides the receive section without
            // calling the API.
            if (string.IsNullOrWhiteSpace(code))
            {
                Model.IsAddBillItemToGiveReceive = null;
                await JS.InvokeVoidAsync("ShowHideReceiveDiv", false);
                return;
            }
            await SearchItemCodeAsync(code);
        }

        /// <summary>
        /// The parent always gets the full result list. The model is filled only when exactly one
        /// item matches: with two matches, for example, the parent receives both and the model
        /// keeps its earlier values.
        /// </summary>
        private async Task SearchItemCodeAsync(string code)
        {
            var apiItem = await ApiFactory.CreateClient("APIPos", false, true);
            var result = await apiItem.GetAsync($"Item/SearchItemCode/{code}/{comp.Id}", HttpCompletionOption.ResponseHeadersRead);
            var stream = await result.Content.ReadAsStreamAsync();
            var options1 = new JsonSerializerOptions
            {
                DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                PropertyNameCaseInsensitive = true
            };

            if (result.IsSuccessStatusCode)
            {
                var item = await System.Text.Json.JsonSerializer.DeserializeAsync<List<CalteMex.Models.ViewPos.item>>(stream, options1);
                await ItemCodeSearch.InvokeAsync(item);

                if (item.Count == 1)
                {
                    Model.Fk_Item_Name = item[0].Id;
                    Model.ItemName = item[0].Name;
                    Model.ItemCode = item[0].ItemCode;
                    Model.StockStatusMaintain = item[0].StockStatusMaintain;
                    Model.IsAddBillItemToGiveReceive = item[0].IsAddBillItemToGiveReceive;
                    Model.IsAddBillItemGiveWeightActive = item[0].IsAddBillItemGiveWeightActive;
                    Model.IsAddBillItemReceiveWeightActive = item[0].IsAddBillItemReceiveWeightActive;
                    await JS.InvokeVoidAsync("ShowHideReceiveDiv", Model.IsAddBillItemToGiveReceive);
                    StateHasChanged();
                }
            }
            else
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }

        private async Task CustomerHandleKeyUp(KeyboardEventArgs e)
        {
            // Same flow as the item search, but driven by the customer options and the typed
            // customer text.
            await JS.InvokeVoidAsync("initAutoComplete", _options1, Model.SearchCustomer, e.Key);
        }

        private async Task CustomerHandleKeyDown(KeyboardEventArgs e)
        {
            if (e.Key == "Tab")
            {
                await JS.InvokeVoidAsync("initAutoComplete", _options1, Model.SearchCustomer, "Tab");
            }
        }

        // Call back method for Search UI
        [JSInvokable]
        public async Task<List<object>> SearchCustomerNameUI(string apiname, string apiurl)
        {
            return await AutocompleteService.FetchSearchDataAsync(apiname, apiurl);
        }


        /// <summary>
        /// Runs two requests in order. The customer's items come first, and the price type is
        /// fetched only if that first request succeeded.
        /// </summary>
        [JSInvokable("OnCustomerSelected")]
        public async Task OnCustomerSelected(SelectedItemDto item)
        {
            // Map selection back to the model
            Model.Fk_Lr_Customer_Name = item.Id;
            Model.SearchCustomer = item.Text;
            _pickedCustomer = item.Text;

            var apiCus = await ApiFactory.CreateClient("APIPos", false, true);
            var apiCPT = await ApiFactory.CreateClient("APIPos", false, true);
            var result = await apiCus.GetAsync($"StoreTran/CustomerItem/{item.Id}/{comp.Id}", HttpCompletionOption.ResponseHeadersRead);
            var stream = await result.Content.ReadAsStreamAsync();
            var options1 = new JsonSerializerOptions
            {
                DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                PropertyNameCaseInsensitive = true
            };

            if (result.IsSuccessStatusCode)
            {
                var CustomerItem = await System.Text.Json.JsonSerializer.DeserializeAsync<List<CsCustomerItem>>(stream, options1);
                //Set Price Tpe for Cutomer wise

                var ResultPT = await apiCPT.GetAsync($"ItemPriceType/CustomerPriceDropDown/{item.Id}/{comp.Id}", HttpCompletionOption.ResponseHeadersRead);
                if (ResultPT.IsSuccessStatusCode)
                {
                    string priceType = await ResultPT.Content.ReadAsStringAsync();
                    // A body of exactly "No" means the customer has no price type. Any other body
                    // is trimmed, set as the price type, and locks the dropdown.
                    if (priceType != "No")
                    {
                        Model.Fk_ItemPriceType_Name = priceType.Trim();
                        _isPriceTypeLocked = true; // disable dropdown
                    }
                }

                await LoadCustomerItem.InvokeAsync(CustomerItem);
                StateHasChanged();
            }
            else
            {

                await JS.InvokeVoidAsync("PopUpError");
            }
            // Runs after both the success and the failure path, so the loader is hidden in either
            // case.
            await JS.InvokeVoidAsync("HideLoader");
        }

        /// <summary>
        /// The texts of the last picked item and customer: the browser reports a change when the
        /// picked text has replaced what was typed, and that change keeps the pick.
        /// </summary>
        private string _pickedItem;
        private string _pickedCustomer;

        private async Task ClearItemSelection(ChangeEventArgs e)
        {
            // A change that matches the picked text is the script replacing the typed text.
            // Anything else drops the item and hides the receive section.
            if (e.Value?.ToString() == _pickedItem) return;
            Model.Fk_Item_Name = null;
            Model.ItemName = null;
            Model.ItemCode = null; // optional, if ItemCode is tied to the item
            Model.IsAddBillItemToGiveReceive = null;
            await JS.InvokeVoidAsync("ShowHideReceiveDiv", false);
        }

        /// <summary>
        /// Any change of the customer text drops the selection, and a price list locked by the
        /// customer is unlocked and cleared, so it never outlives its customer. The script raises
        /// this change on a pick before OnCustomerSelected, so an unlocked price type stays.
        /// </summary>
        private async Task ClearCustomerSelection(ChangeEventArgs e)
        {
            if (e.Value?.ToString() == _pickedCustomer) return;
            Model.Fk_Lr_Customer_Name = null;
            Model.SearchCustomer = null;
            // A price type the user chose while the dropdown was unlocked is kept. Only one set by
            // a customer is cleared.
            if (_isPriceTypeLocked) Model.Fk_ItemPriceType_Name = null; // clear the customer's price type
            _isPriceTypeLocked = false; // unlock dropdown

        }

        private async Task OnCompleteBill(string CrInfoId, string printtype)
        {
            // The print type travels in Remarks, next to the customer info id, for the parent's
            // CompleteBill handler.
            var data = new billcustomerinfo
            {
                Id = CrInfoId,
                Remarks = printtype
            };

            await CompleteBill.InvokeAsync(data);
        }

        public async Task PartialPayment()
        {

            // The parent receives the model before the popup opens. The loader is hidden once the
            // popup request returns.
            await OnPartialPaymentData.InvokeAsync(Model);
            var para = new
            {
                id = "PartialPaymentPpUp",
                option = 0,
                classnames = new
                {
                    classname = "ModalCT CrBdWe Pg10 BrRs20 Wh95vw Sl:Wh70vw Mm:Wh40vw Ht60vh PnRe BxSwCrGy Br1 CrBrTe PnRe MnLtAo MnRtAo MnTp20"
                }
            };
            await JS.InvokeVoidAsync("CT.CePp", para);
            await JS.InvokeVoidAsync("HideLoader");
        }

        /// <summary>
        /// Does nothing until a model has produced an EditContext. Each call replaces every current
        /// message with this single message.
        /// </summary>
        public void AddDuplicateError(string fieldName, string message)
        {
            if (_editContext == null || _messageStore == null)
                return;

            _messageStore.Clear(); // clear previous duplicates
            // The field is identified by property name on the bound model, so fieldName must match
            // a billing property for the message to appear beside it.
            var field = _editContext.Field(fieldName);
            _messageStore.Add(field, message);
            _editContext.NotifyValidationStateChanged(); // force UI update
        }

        public void Dispose() //Searchable dropdown
        {
            // The null check covers a component that is disposed before its first render created
            // the reference.
            _dotNetRef?.Dispose();
        }

        // Record class
        public record SelectedItemDto(string Id, string Text);
    }
}
