using CalteMex.Components.Base;
using CalteMex.Components.GenericPages;
using CalteMex.Models.ViewPos;
using PelmeNia.ImagesMethods;
using PelmeNia.OtherMethods;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CalteMex.Components.GlobalPosSetup.GlobalItem
{
    /// <summary>
    /// Edits one global item with the four step forms of CreateGlobalItem: loads {ClassName}/Edit/{Id}/{CompId}
    /// and saves each step through {ClassName}/CreateNEdit1..4. The right side also lists the item's cost and
    /// selling price histories, whose Edit loads that price into the price forms.
    /// </summary>
    [Route("/editglitem/{ClassName}/{CompId}/{Id}")]
    public partial class EditGlobalItem : BasePage
    {
        [Parameter] public string ClassName { get; set; } = string.Empty;
        [Parameter] public string Id { get; set; }

        private IndexHostGlobalItem? _indexHost;
        private bool _dataLoaded = false;

        private CreateOrEditGlobalItem1? _form1;
        public glitem ItemModel { get; set; } = new();
        public itemcostprice Model1 { get; set; } = new();
        public itemsellingprice Model2 { get; set; } = new();
        public string PageMessage { get; set; } = "";

        private List<itemimage> ImagesList = [];
        private glitem? ItemDetailModel;
        private bool ShowDetail = false;

        private glitem? _cpResult;
        private glitem? _spResult;
        // Counts price saves; the history lists are keyed on it so that a save loads them again.
        private int _priceSaves;

        private string? SavedItemName;
        private string? _prevId;
        private bool _pendingLoad = false;
        private bool _firstRenderCompleted = false;

        private static readonly JsonSerializerOptions ReadOptions = new()
        {
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
            PropertyNameCaseInsensitive = true
        };

        protected override Task OnParametersSetAsync()
        {
            RefreshModelMetadata(ClassName);
            // Loads again only when another item is asked for, so a parent render keeps unsaved edits.
            if (_prevId == Id)
                return Task.CompletedTask;

            _prevId = Id;
            PageMessage = "";
            ShowDetail = false;
            ItemModel = new glitem();
            // The load waits for OnAfterRenderAsync, where the loader and tab scripts can run.
            _pendingLoad = true;
            return Task.CompletedTask;
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // Lets the index host render, and the forms get IsJsReady on the render after the load.
                _dataLoaded = true;
                _firstRenderCompleted = true;
            }

            if (_pendingLoad)
            {
                _pendingLoad = false;
                await JS.InvokeVoidAsync("ShowLoader");
                await LoadEditData();
                await LoadImagesList("Load");
                foreach (var tabs in new[] { "TabItem", "TabItemIndex" })
                {
                    await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object>
                    {
                        {"Id", tabs },
                        {"Active", 0 },
                        {"NavAlign", "Top" },
                        {"NavWidthPercent", 20 },
                        {"NavLinkHeightPx", 35 }
                    });
                }
                await JS.InvokeVoidAsync("InitFormToggle");
                await JS.InvokeVoidAsync("CT.ItTlTp");
                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();
            }
        }

        private async Task LoadEditData()
        {
            var client = await ApiFactory.CreateClient(GetApiName(ClassName));
            var response = await client.GetAsync($"{ClassName}/Edit/{Id}/{comp.Id}");
            var stream = await response.Content.ReadAsStreamAsync();
            if (response.IsSuccessStatusCode)
            {
                ItemModel = await JsonSerializer.DeserializeAsync<glitem>(stream, ReadOptions);
                SavedItemName = ItemModel.Name;
                return;
            }

            var responseMessage = await JsonSerializer.DeserializeAsync<Response>(stream, ReadOptions);
            if (responseMessage?.Message == "NotFound")
                PageMessage = "Entry does not Exits!";
            else if (responseMessage?.Message == "GlobalItem")
                PageMessage = "Sytem Entry, Can't Change !";
        }

        private void OnCPCalculated(glitem result)
        {
            _cpResult = result;
            // Index 1 is the Pricing tab that shows _cpResult.
            JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object> { {"Id", "TabItemIndex" }, {"Active", 1 } });
            StateHasChanged();
        }

        private void OnSPCalculated(glitem result)
        {
            _spResult = result;
            JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object> { {"Id", "TabItemIndex" }, {"Active", 1 } });
            StateHasChanged();
        }

        private Task SaveForm1Record(glitem model) => SaveStep(1, model);
        private Task SaveForm2Record(glitem model) => SaveStep(2, model);
        private Task SaveForm3Record(glitem model) => SaveStep(3, model);
        private Task SaveForm4Record(glitem model) => SaveStep(4, model);

        /// <summary>
        /// Posts one step as CreateGlobalItem does and copies back only what the server owns (Id, RowVersion,
        /// the status flags, the saved price's row version, the name), so values typed into the other forms
        /// stay. On success the detail of the saved item shows and the left side moves to the next step.
        /// </summary>
        private async Task SaveStep(int step, glitem model)
        {
            if (!_firstRenderCompleted)
                return;

            await JS.InvokeVoidAsync("ShowLoader");
            var client = await ApiFactory.CreateClient(GetApiName(ClassName));
            var response = await client.PostAsJsonAsync($"{ClassName}/CreateNEdit{step}", model);
            var stream = await response.Content.ReadAsStreamAsync();
            if (response.IsSuccessStatusCode)
            {
                var resultMod = await JsonSerializer.DeserializeAsync<glitem>(stream, ReadOptions);
                if (resultMod != null)
                {
                    ItemModel.Id = resultMod.Id;
                    ItemModel.RowVersion = resultMod.RowVersion;
                    ItemModel.StatusRetailActive = resultMod.StatusRetailActive;
                    ItemModel.StatusDistributeActive = resultMod.StatusDistributeActive;
                    ItemModel.GlobalShow = resultMod.GlobalShow;
                    ItemModel.StatusOnlineActive = resultMod.StatusOnlineActive;
                    if (step == 2) ItemModel.CostPriceRv = resultMod.CostPriceRv;
                    if (step == 3) ItemModel.SellingPriceRv = resultMod.SellingPriceRv;
                    if (step == 4) SavedItemName = resultMod.Name;
                }
                ItemDetailModel = resultMod;
                ShowDetail = true;
                if (step is 2 or 3) _priceSaves++;

                await JS.InvokeVoidAsync("PopUpSuccess");
                await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object> { {"Id", "TabItemIndex" }, {"Active", 0 } });
                // The next step: Price CP, Price SP, Info, Image.
                await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object> { {"Id", "TabItem" }, {"Active", step } });
                if (step == 1) await JS.InvokeVoidAsync("focusElement", "CPBeforeTax");
                if (step is 2 or 3) await JS.InvokeVoidAsync("focusElement", "HSN");
                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();
                return;
            }

            var responseMessage = await JsonSerializer.DeserializeAsync<Response>(stream, ReadOptions);
            if (responseMessage?.Message == "Duplicate")
                _form1?.AddDuplicateError("Name", "Duplicate Value, Already Exists!");
            else if (responseMessage?.Message == "Verified")
                PageMessage = "You can not Edit Verified Entry !";
            else if (responseMessage?.Message == "NotFound")
                PageMessage = "Entry does not Exits!";
            await JS.InvokeVoidAsync("PopUpError");
            await JS.InvokeVoidAsync("HideLoader");
            StateHasChanged();
        }

        private Task LoadEditCPDataAsyn(string priceId) => LoadEditPriceData($"ItemCostPrice/Edit/{priceId}/{comp.Id}", 1);
        private Task LoadEditSPDataAsyn(string priceId) => LoadEditPriceData($"ItemSellingPrice/Edit/{priceId}/{comp.Id}", 2);

        /// <summary>
        /// A price row chosen in the Item CP / Item SP list comes back as the global item with that price in its
        /// price fields; it replaces the model of the forms and the matching price tab opens.
        /// </summary>
        private async Task LoadEditPriceData(string url, int tab)
        {
            await JS.InvokeVoidAsync("ShowLoader");
            var client = await ApiFactory.CreateClient("APIPos");
            var response = await client.GetAsync(url);
            var stream = await response.Content.ReadAsStreamAsync();
            if (response.IsSuccessStatusCode)
            {
                ItemModel = await JsonSerializer.DeserializeAsync<glitem>(stream, ReadOptions);
                await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object> { {"Id", "TabItem" }, {"Active", tab } });
            }
            else
            {
                var responseMessage = await JsonSerializer.DeserializeAsync<Response>(stream, ReadOptions);
                if (responseMessage?.Message == "NotFound")
                    PageMessage = "Entry does not Exits!";
                else if (responseMessage?.Message == "GlobalItem")
                    PageMessage = "Sytem Entry, Can't Change !";
            }
            await JS.InvokeVoidAsync("HideLoader");
            StateHasChanged();
        }

        private async Task LoadImagesList(string val)
        {
            var client = await ApiFactory.CreateClient(GetApiName(ClassName));
            // "No" asks only for images that are not in the trash.
            var response = await client.GetAsync($"ItemImage/ImageList/{comp.Id}/{Id}/No", HttpCompletionOption.ResponseHeadersRead);
            var stream = await response.Content.ReadAsStreamAsync();
            if (response.IsSuccessStatusCode)
            {
                ImagesList = await JsonSerializer.DeserializeAsync<List<itemimage>>(stream, ReadOptions);
                // After an upload or a delete the image list tab (index 2) opens.
                if (val == "Success")
                    await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object> { {"Id", "TabItemIndex" }, {"Active", 2 } });
            }
            else
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }

        private async Task DeleteImage(itemimage image)
        {
            var client = await ApiFactory.CreateClient(GetApiName(ClassName));
            // The stored file is removed only after the server record is deleted.
            var response = await client.GetAsync("ItemImage/DeleteSingle/" + image.Id + "/" + comp.Id, HttpCompletionOption.ResponseHeadersRead);
            if (response.IsSuccessStatusCode)
            {
                await new JaltaLia(ApiFactory).DeleteImage(image.Name, "PosItem");
                await LoadImagesList("Success");
            }
            else
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }

        private async Task ResetSearchFromIndex()
        {
            if (_indexHost != null)
                await _indexHost.ResetAndReload(1, 25, false);
            StateHasChanged();
        }
    }
}
