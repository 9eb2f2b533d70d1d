/*
 * Runs a Blazor point-of-sale page for building a retail bill, reached by a create route or by an
 * edit route that also carries a bill Id. After the first render it loads the POS bill settings
 * into Model, and once the index host child exists it loads the bills index; parameter changes and
 * auth readiness reload the settings. Adding an item posts Model, keeps the returned bill in
 * BillingInfo for the bill tab and BillingComplete for the detail and print view, clears the item
 * fields and refreshes the index. Completing, holding or cancelling a bill refreshes the index and
 * starts a new bill, leaving the edit route if it was used. JS interop drives the loader, popups,
 * tabs and printing.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System.Text.Json;
using CalteMex.Models.OtherClass;
using CalteMex.Models.ViewPos;
using System.Net.Http.Json;
using CalteMex.Components.Base;
using CalteMex.Components.POSBillingPages.BillingCommonPages;
using Microsoft.AspNetCore.Components.Forms;

namespace CalteMex.Components.POSBillingPages.InvRetail
{
    [Route($"/createretail/{{{nameof(ClassName)}}}/{{{nameof(CompId)}}}/{{{nameof(PosId)}}}/{{{nameof(DefPriceTypeId)}}}/{{{nameof(PosStoreId)}}}/{{{nameof(AppModuleId)}}}")]
    [Route($"/editretail/{{{nameof(ClassName)}}}/{{{nameof(CompId)}}}/{{{nameof(PosId)}}}/{{{nameof(DefPriceTypeId)}}}/{{{nameof(PosStoreId)}}}/{{{nameof(Id)}}}/{{{nameof(AppModuleId)}}}")]
    public partial class CreateRetail : BasePage
    {
        [Inject] private FormResetService FormReset { get; set; }

        [Parameter]
        public string ClassName { get; set; } = string.Empty;

        [Parameter]
        public string ClassName2 { get; set; } = $"{nameof(billcustomerinfo)}";

        [Parameter]
        public string PosId { get; set; }

        [Parameter]
        public string DefPriceTypeId { get; set; }
        [Parameter]
        public string PosStoreId { get; set; }
        [Parameter]
        public string AppModuleId { get; set; }
        /// <summary>
        /// The bill opened again from the bills list (the edit route); empty for a new bill.
        /// </summary>
        [Parameter]
        public string Id { get; set; }

        public billing Model { get; set; } = new billing();
        /// <summary>
        /// The bill last handed to HandlePartialPaymentData; starts as an empty billing, not null.
        /// </summary>
        private billing _partialPaymentFolio = new billing();

        private PIndexHostRetail _indexHost;
        private PBillingLayout PBillingLayout;
        private PBillThinFormat PBillThinFormat;
        /// <summary>
        /// Set on the first render and never cleared; it opens the settings-load stage in
        /// OnAfterRenderAsync.
        /// </summary>
        private bool _dataLoaded = false;
        /// <summary>
        /// Keeps the index from loading more than once; OnParametersSetAsync clears it so the next
        /// render loads the index again.
        /// </summary>
        private bool _indexLoaded = false;

        /// <summary>
        /// Holds "A4PaperPrint" or "ThermalPrint": set from a bill's A4RetailBillFormat when its
        /// ShowDefaultBilling is "Retail", or by SelectPrintType.
        /// </summary>
        private string _selectedPrintType;

        private CreateOrEditRl1 _form1;

        /// <summary>
        /// Choosing the format already selected does nothing, so no server call is made; any other
        /// value is stored first and then fetched through OnBillFormatChanged.
        /// </summary>
        private async Task SelectPrintType(string value)
        {
            if (_selectedPrintType == value)
                return;

            _selectedPrintType = value;
            await OnBillFormatChanged(value);
        }

        private string SelectedPrintType { get; set; }

        /// <summary>
        /// Works in three stages guarded by flags: first-render setup, a single settings load, then
        /// a single index load once the _indexHost reference is present, which may only happen on a
        /// later render.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                _dataLoaded = true;
                StateHasChanged();
                if (!string.IsNullOrEmpty(AppModuleId))
                {
                    await this.LayoutState.SetModuleAsync(this.LayoutState.ActiveModule, AppModuleId, null, null);
                }

                // TabItem opens on tab 0 with tabs 1 and 2 hidden; TabItemIndex opens on tab 2,
                // the same tab shown after a hold or cancel.
                await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object> { { "Id", "TabItem" }, { "Active", 0 }, { "Hide", new List<int> { 1, 2 } }, { "NavAlign", "Top" }, { "NavWidthPercent", 20 }, { "NavLinkHeightPx", 35 } });
                await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object> { { "Id", "TabItemIndex" }, { "Active", 2 }, { "NavAlign", "Top" }, { "NavWidthPercent", 20 }, { "NavLinkHeightPx", 35 } });
                await JS.InvokeVoidAsync("InitFormToggle");
            }

            if (_dataLoaded && !_firstRenderCompleted)
            {
                // Set before the await so a render that happens during the load cannot start a
                // second load; it also makes LoadBillSettingData show the loader on this first
                // call.
                _firstRenderCompleted = true;

                await LoadBillSettingData(PosId);
            }

            // _indexHost is filled from the markup's component reference; while it is still null
            // this stage waits for a later render.
            if (_firstRenderCompleted && _indexHost is not null && !_indexLoaded)
            {
                _indexLoaded = true;
                // Loads page 1 with 25 rows, the same arguments ReloadIndexAfterSave uses.
                await _indexHost.LoadIndexData(1, 25, false);
                await JS.InvokeVoidAsync("CT.ItTlTp");
                await JS.InvokeVoidAsync("InitTable");
            }
        }

        /// <summary>
        /// Moving between the create and edit routes gives the same instance new parameters; after
        /// the first render the Model is blanked and the settings (and, on the edit route, the
        /// bill) load again, while before it OnAfterRenderAsync does the loading.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            if (_firstRenderCompleted)
            {
                _indexLoaded = false;
                InitializeItem();
                await LoadBillSettingData(PosId);
            }
        }
        /// <summary>
        /// Before the first render only a blank Model is built, because the settings load waits for
        /// OnAfterRenderAsync; afterwards the settings are fetched again.
        /// </summary>
        protected override async void OnAuthReady()
        {
            base.OnAuthReady();
            if (_firstRenderCompleted)
                await LoadBillSettingData(PosId);
            else
                InitializeItem();
        }
        /// <summary>
        /// Stores the given bill in _partialPaymentFolio and rerenders; only a bill matching the
        /// one on the bill tab has its amount replaced, any other bill is kept as received.
        /// </summary>
        private Task HandlePartialPaymentData(billing data)
        {
            // The bill tab holds the bill as last changed (also by +1/-1 and delete there).
            if (BillingInfo != null && BillingInfo.TblBillCustomerInfo.Id == data.Fk_BillCustomerInfo_Id)
                data.BillAmount = BillingInfo.TblBillCustomerInfo.BillAmount;
            _partialPaymentFolio = data;
            StateHasChanged();
            return Task.CompletedTask;
        }

        #region Restapi
        /// <summary>
        /// BillingInfo feeds the bill tab and BillingComplete the detail and print view; adding an
        /// item and completing a bill set both, while opening bill details or changing the print
        /// format set only BillingComplete.
        /// </summary>
        private billing BillingInfo;
        private billing BillingComplete;
        /// <summary>
        /// new() on a bool yields false.
        /// </summary>
        private bool ShowDetail = new();
        private bool ShowDetailBC = new();
        private bool _firstRenderCompleted = false;
        private item ItemDetailModel;
        private List<CsInventory> ItemInvList;
        private List<item> ItemListModel;

        private List<CsCustomerItem> CustomerItemList;

        private EditContext editContext;

        /// <summary>
        /// Builds a blank bill holding only the company, group, POS, price type and store, so it
        /// carries no bill Id and the next item added starts a new bill.
        /// </summary>
        private void InitializeItem()
        {
            Model = new billing
            {
                CompId = comp.Id,
                CompGroupId = CompanyGroupId,
                PosId = PosId,
                Fk_ItemPriceType_Name = DefPriceTypeId,
                PosStoreId = PosStoreId
            };
            StateHasChanged();
        }
        /// <summary>
        /// The PosId argument hides the property of the same name; every caller here passes the
        /// property. On a failed response Model stays as it was and only the loader is hidden.
        /// </summary>
        private async Task LoadBillSettingData(string PosId)
        {
            // Before the first render completes, no loader is shown or hidden.
            if (_firstRenderCompleted)
                await JS.InvokeVoidAsync("ShowLoader");
            var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            var response = await client.GetAsync($"InvRetail/Create/{PosId}/{comp.Id}");
            var stream = await response.Content.ReadAsStreamAsync();
            if (response.IsSuccessStatusCode)
            {
                //EditModel
                Model = await JsonSerializer.DeserializeAsync<billing>(
                   stream, new JsonSerializerOptions
                   {
                       DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                       PropertyNameCaseInsensitive = true
                   });
                // Route values overwrite whatever the server sent, so Model always matches the
                // page's route.
                Model.CompId = comp.Id;
                Model.CompGroupId = CompanyGroupId;
                Model.PosId = PosId;
                Model.Fk_ItemPriceType_Name = DefPriceTypeId;
                Model.PosStoreId = PosStoreId;
                // Runs after Model is replaced, because LoadBillForEdit writes the opened bill's
                // identity into this new Model.
                if (!string.IsNullOrEmpty(Id))
                    await LoadBillForEdit();
                if (_firstRenderCompleted)
                    await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();
            }
            else
            {
                var productResponse = await JsonSerializer.DeserializeAsync<PelmeNia.OtherMethods.Response>(
                    stream, new JsonSerializerOptions
                    {
                        DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                        PropertyNameCaseInsensitive = true
                    });
                if (_firstRenderCompleted)
                    await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();
            }
        }
        /// <summary>
        /// Only the first item of the search result is shown; an empty list clears both the detail
        /// and the inventory. Either way tab 4 of TabItemIndex is opened.
        /// </summary>
        private async Task ItemCodeSearchDetail(List<item> itemModel)
        {
            if (itemModel.Count > 0)
            {
                ItemDetailModel = itemModel[0];
                ItemInvList = itemModel[0].ItemInventoryList;
                await JS.InvokeVoidAsync("HideLoader");
            }
            else
            {
                ItemDetailModel = null;
                ItemInvList = null;
                await JS.InvokeVoidAsync("HideLoader");
            }
            await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object> { { "Id", "TabItemIndex" }, { "Active", 4 }, });
        }

        /// <summary>
        /// Needs BillingComplete to be set; a bill with an empty Id stops here with the loader
        /// hidden. On a failed response BillingComplete is left unchanged.
        /// </summary>
        private async Task OnBillFormatChanged(string billingType)
        {
            await JS.InvokeVoidAsync("ShowLoader");

            var billId = BillingComplete.TblBillCustomerInfo.Id;

            if (string.IsNullOrEmpty(billId))
            {
                await JS.InvokeVoidAsync("HideLoader");
                return;
            }

            var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            var response = await client.GetAsync($"InvRetail/ChangeBillFormat/{billId}/{billingType}");
            var stream = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                // Read before the server's bill replaces BillingComplete, because that flag is
                // copied back onto the new object below.
                var showBillFormatChangeBtn = BillingComplete?.ShowBillFormatChangeBtn ?? false;

                BillingComplete = await JsonSerializer.DeserializeAsync<billing>(
                    stream,
                    new JsonSerializerOptions
                    {
                        DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                        PropertyNameCaseInsensitive = true
                    });

                Console.WriteLine(showBillFormatChangeBtn);

                if (BillingComplete != null)
                {
                    BillingComplete.ShowBillFormatChangeBtn = showBillFormatChangeBtn;
                }

                ShowDetailBC = true;
                StateHasChanged();
            }

            await JS.InvokeVoidAsync("HideLoader");
        }
        private async Task LoadItemDetailAsync(item itemDetail)
        {
            ItemDetailModel = itemDetail;
            await JS.InvokeVoidAsync("HideLoader");
            await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object> { { "Id", "TabItemIndex" }, { "Active", 4 }, });
        }
        private async Task LoadItemInvAsync(List<CsInventory> iteminv)
        {
            ItemInvList = iteminv;
            await JS.InvokeVoidAsync("HideLoader");
            await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object> { { "Id", "TabItemIndex" }, { "Active", 4 }, });
        }
        private async Task LoadCustomerItemAsync(List<CsCustomerItem> customeritem)
        {
            CustomerItemList = customeritem;
            await JS.InvokeVoidAsync("HideLoader");
            await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object> { { "Id", "TabItemIndex" }, { "Active", 6 }, });
        }
        /// <summary>
        /// Posts Model to add the item; on success the returned bill's Id, row version and number
        /// are written back into Model and the item fields are cleared, so the next post adds to
        /// the same bill.
        /// </summary>
        private async Task SaveForm1Record(billing model)
        {
            await JS.InvokeVoidAsync("ShowLoader");
            // +1/-1 and delete on the bill tab change the bill, so its latest row version is sent.
            if (BillingInfo != null && BillingInfo.TblBillCustomerInfo.Id == model.Fk_BillCustomerInfo_Id)
                model.RowVersion = BillingInfo.TblBillCustomerInfo.RowVersion;
            var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            // Each post on a bill sends the row version from the last response, which is written
            // into Model below.
            var response = await client.PostAsJsonAsync("InvRetail/Create", model);
            var stream = await response.Content.ReadAsStreamAsync();
            if (response.IsSuccessStatusCode)
            {
                var billingdata = await JsonSerializer.DeserializeAsync<billing>(stream, new JsonSerializerOptions
                {
                    DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                    PropertyNameCaseInsensitive = true
                });
                // The index is refreshed before Model is updated, so its list already holds the
                // saved bill.
                await ReloadIndexAfterSave();
                if (billingdata != null)
                {
                    Model.Fk_BillCustomerInfo_Id = billingdata.TblBillCustomerInfo.Id;
                    Model.RowVersion = billingdata.TblBillCustomerInfo.RowVersion;
                    Model.BillNo = billingdata.TblBillCustomerInfo.BillNo;
                    Model.ItemName = null;
                    Model.ItemCode = null;
                    Model.ItemQty = null;
                    Model.ItemQtyFree = null;
                    Model.Fk_Item_Name = null;
                    Model.StockStatusMaintain = null;
                    Model.IsAddBillItemGiveWeightActive = null;
                    Model.IsAddBillItemToGiveReceive = null;
                    Model.IsAddBillItemReceiveWeightActive = null;
                }
                BillingInfo = billingdata;
                ShowDetail = true;

                BillingComplete = billingdata;
                ShowDetailBC = true;

                // A print type is chosen only for bills whose default billing is "Retail";
                // otherwise the earlier choice stays.
                if (BillingComplete.ShowDefaultBilling == "Retail")
                {
                    _selectedPrintType = BillingComplete.A4RetailBillFormat ? "A4PaperPrint" : "ThermalPrint";
                }

                if (_firstRenderCompleted)
                    await JS.InvokeVoidAsync("PopUpSuccess");
                // Returns to tab 1 of TabItemIndex and moves focus to the ItemCode field for the
                // next item.
                await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object> { { "Id", "TabItemIndex" }, { "Active", 1 }, });
                await JS.InvokeVoidAsync("focusElement", "ItemCode");
            }
            else
            {
                if (_firstRenderCompleted)
                    await JS.InvokeVoidAsync("PopUpError");
                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();
            }
        }
        /// <summary>
        /// Closes the bill through the "APIPos" client with the bill, company, POS and store Ids;
        /// BillingComplete keeps the closed bill for the detail tab while StartNewBill resets
        /// Model.
        /// </summary>
        private async Task CompleteBillAsync(billcustomerinfo billCrInfo)
        {
            await JS.InvokeVoidAsync("ShowLoader");
            var client = await ApiFactory.CreateClient("APIPos", false, true);
            var response = await client.GetAsync($"InvRetail/CompleteBill/{billCrInfo.Id}/{comp.Id}/{PosId}/{PosStoreId}");
            var stream = await response.Content.ReadAsStreamAsync();
            if (response.IsSuccessStatusCode)
            {
                var billingdata = await JsonSerializer.DeserializeAsync<billing>(stream, new JsonSerializerOptions
                {
                    DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                    PropertyNameCaseInsensitive = true
                });


                BillingInfo = billingdata;
                ShowDetail = true;

                BillingComplete = billingdata;
                ShowDetailBC = true;
                // A Remarks value of "Yes" on the passed bill asks for printing as part of
                // completing it.
                if (billCrInfo.Remarks == "Yes")//Print right away
                {
                    // Rendered first, so the PrintInv element holds this bill when it prints.
                    StateHasChanged();
                    await JS.InvokeVoidAsync("printDiv", "PrintInv");
                }

                if (BillingComplete.ShowDefaultBilling == "Retail")
                {
                    _selectedPrintType = BillingComplete.A4RetailBillFormat ? "A4PaperPrint" : "ThermalPrint";
                }


                // The index is reloaded before the new bill starts, so the closed bill appears in
                // the list.
                await ReloadIndexAfterSave();
                if (_firstRenderCompleted)
                    await JS.InvokeVoidAsync("PopUpSuccess");
                // Opens tab 5 of TabItemIndex, the same tab LoadBillDetailAsync shows.
                await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object> { { "Id", "TabItemIndex" }, { "Active", 5 }, });
                await StartNewBill();
                StateHasChanged();
            }
            else
            {
                var billingresponse = await JsonSerializer.DeserializeAsync<PelmeNia.OtherMethods.Response>(
                    stream, new JsonSerializerOptions
                    {
                        DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                        PropertyNameCaseInsensitive = true
                    });
                await JS.InvokeVoidAsync("PopUpError");
            }
        }
        /// <summary>
        /// A null bill Id shows an error without calling the server; billstatus goes into the URL
        /// as given, so the one call serves both hold and cancel.
        /// </summary>
        private async Task HoldNCancelBill(string CrInfoId, string billstatus)
        {
            if (CrInfoId == null)
            {
                await JS.InvokeVoidAsync("PopUpError");
                return;
            }
            await JS.InvokeVoidAsync("ShowLoader");
            var client = await ApiFactory.CreateClient("APIPos", false, true);
            var response = await client.GetAsync($"InvRetail/HoldNCancelBill/{CrInfoId}/{billstatus}/{PosId}/{comp.Id}");
            var stream = await response.Content.ReadAsStreamAsync();
            if (response.IsSuccessStatusCode)
            {
                var billingdata = await JsonSerializer.DeserializeAsync<billing>(stream, new JsonSerializerOptions
                {
                    DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                    PropertyNameCaseInsensitive = true
                });
                if (_firstRenderCompleted)
                    await JS.InvokeVoidAsync("PopUpSuccess");
                await ReloadIndexAfterSave();
                // Opens tab 2 of TabItemIndex, the tab TabItemIndex starts on.
                await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object> { { "Id", "TabItemIndex" }, { "Active", 2 }, });
                await StartNewBill();
                StateHasChanged();
            }
            else
            {
                var billingresponse = await JsonSerializer.DeserializeAsync<PelmeNia.OtherMethods.Response>(
                    stream, new JsonSerializerOptions
                    {
                        DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                        PropertyNameCaseInsensitive = true
                    });
                await JS.InvokeVoidAsync("PopUpError");
            }
        }
        /// <summary>
        /// Shows a bill chosen elsewhere in the detail view only; BillingInfo and Model, and so the
        /// bill tab, are left alone.
        /// </summary>
        private async Task LoadBillDetailAsync(billing billingdata)
        {
            BillingComplete = billingdata;
            ShowDetailBC = true;

            if (BillingComplete.ShowDefaultBilling == "Retail")
            {
                _selectedPrintType = BillingComplete.A4RetailBillFormat ? "A4PaperPrint" : "ThermalPrint";
            }

            await JS.InvokeVoidAsync("HideLoader");
            await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object> { { "Id", "TabItemIndex" }, { "Active", 5 }, });
            StateHasChanged();
        }
        /// <summary>
        /// Opens a saved bill (the edit route) on the bill tab, so items can be added to it again.
        /// </summary>
        private async Task LoadBillForEdit()
        {
            var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            var response = await client.GetAsync($"InvRetail/Details/{Id}/{comp.Id}");
            if (!response.IsSuccessStatusCode)
            {
                await JS.InvokeVoidAsync("PopUpError");
                return;
            }
            var billingdata = await JsonSerializer.DeserializeAsync<billing>(await response.Content.ReadAsStreamAsync(), new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true
            });
            var info = billingdata.TblBillCustomerInfo;
            // Copying the bill Id and row version makes the next SaveForm1Record add items to this
            // saved bill instead of a new one.
            Model.Fk_BillCustomerInfo_Id = info.Id;
            Model.RowVersion = info.RowVersion;
            Model.BillNo = info.BillNo;
            Model.Fk_Lr_Customer_Name = info.Fk_Lr_Customer_Name;
            Model.SearchCustomer = info.CustomerName;
            Model.Fk_SalesPerson_UserName = info.Fk_SalesPerson_UserName;
            BillingInfo = billingdata;
            ShowDetail = true;
            await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object> { { "Id", "TabItemIndex" }, { "Active", 1 }, });
        }

        /// <summary>
        /// Does nothing until the index host reference exists. Reloads page 1 with 25 rows with a
        /// 50 ms pause on each side, then runs the same two table scripts that follow the first
        /// index load.
        /// </summary>
        private async Task ReloadIndexAfterSave()
        {
            if (_indexHost is null) return;

            await Task.Delay(50);
            await _indexHost.LoadIndexData(1, 25, false);
            await Task.Delay(50);

            await JS.InvokeVoidAsync("InitTable");
            await JS.InvokeVoidAsync("CT.ItTlTp");
        }

        /// <summary>
        /// After a bill is closed the screen starts a new bill; a bill resumed from the bills list
        /// leaves its edit route for that, so its closed bill is not loaded again.
        /// </summary>
        private async Task StartNewBill()
        {
            // Model is blanked before either branch, so the form is already empty while the
            // settings reload or the route changes.
            ResetForm();
            if (string.IsNullOrEmpty(Id))
                await LoadBillSettingData(PosId);
            else
                Nav.NavigateTo($"/createretail/{ClassName}/{comp.Id}/{PosId}/{DefPriceTypeId}/{PosStoreId}/{AppModuleId}?module={LayoutState.ActiveModule}");
        }

        private void ResetForm()
        {
            InitializeItem();
            // A fresh EditContext is bound to the new Model, so the old bill's validation state is
            // not kept.
            editContext = new EditContext(Model);
        }
        #endregion
        /// <summary>
        /// Restarts the index on page 1 with 25 rows; with no index host yet it only rerenders.
        /// </summary>
        private async Task ResetSearchFromIndex()
        {
            if (_indexHost != null)
                await _indexHost.ResetAndReload(1, 25, false);
            StateHasChanged();
        }
    }
}
