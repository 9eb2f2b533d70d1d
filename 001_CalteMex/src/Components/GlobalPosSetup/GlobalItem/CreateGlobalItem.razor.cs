/*
 * Runs a multi-step create page for a global item. Four save handlers each post the model they
 * receive to {ClassName}/CreateNEdit1 through CreateNEdit4. On success, each copies the server's
 * Id, RowVersion and some other fields back into ItemModel and moves the TabItem tab strip on to
 * the next step. Setup runs in a set order: OnAuthReady builds the default ItemModel, the first
 * render sets up both tab strips and focus through JS interop, and a later pass, once _indexHost
 * is non-null, loads the first index page and sets _firstRenderCompleted. Steps 2 to 4 do nothing
 * until that flag is set. The side strip TabItemIndex goes to tab 0 after saves, tab 1 after price
 * calculations and tab 2 when the image list loads.
 */
using CalteMex.Components.Base;
using CalteMex.Components.GenericPages;
using CalteMex.Models.ViewPos;
using PelmeNia.ImagesMethods;
using PelmeNia.OtherMethods;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CalteMex.Components.GlobalPosSetup.GlobalItem
{
    [Route("/createglitem/{ClassName}/{CompId}")]
    public partial class CreateGlobalItem : BasePage
    {
        /// <summary>
        /// ClassName is used as the API route prefix and, through GetApiName, to pick the API
        /// client. OnParametersSetAsync passes it to RefreshModelMetadata each time parameters are
        /// set.
        /// </summary>
        [Parameter] public string ClassName { get; set; } = string.Empty;

        /// <summary>
        /// Index list host, null until it is set. The index load and ResetSearchFromIndex both
        /// check it before use.
        /// </summary>
        private IndexHostGlobalItem? _indexHost;
        /// <summary>
        /// Set on the first render. Together with _firstRenderCompleted it limits the index load to
        /// at most one run.
        /// </summary>
        private bool _dataLoaded = false;

        /// <summary>
        /// Step 1 form, used here only to show the server's duplicate-name error on the Name field.
        /// </summary>
        private CreateOrEditGlobalItem1? _form1;
        /// <summary>
        /// Shared draft of the item. Saves merge chosen fields from the server into it instead of
        /// replacing the object.
        /// </summary>
        public glitem ItemModel { get; set; } = new();

        private List<itemimage> ImagesList = [];
        /// <summary>
        /// Last record returned by a successful save, which may be null if the body deserialized to
        /// null. ShowDetail turns its display on.
        /// </summary>
        private glitem? ItemDetailModel;
        private bool ShowDetail = false;

        /// <summary>
        /// Results handed over by OnCPCalculated and OnSPCalculated.
        /// </summary>
        private glitem? _cpResult;
        private glitem? _spResult;

        /// <summary>
        /// Filled only when step 4 saves and returns a non-null record.
        /// </summary>
        private string? SavedItemId;
        private string? SavedItemName;
        /// <summary>
        /// True once the first index page has loaded. Steps 2 to 4 return early until then, and the
        /// success popup and the step 1 HideLoader call are also gated on it.
        /// </summary>
        private bool _firstRenderCompleted = false;

        protected override Task OnParametersSetAsync()
        {
            RefreshModelMetadata(ClassName);
            return Task.CompletedTask;
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Initialize JS components only once
            if (firstRender)
            {
                // _indexHost may still be null on this pass, so the load block below can run now
                // or on a later render once it is non-null.
                _dataLoaded = true;
                StateHasChanged();

                // Both strips start on tab 0, with nav on top, 20 percent wide and 35 px links.
                await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object>
                {
                    {"Id", "TabItem" },
                    {"Active", 0 },
                    {"NavAlign", "Top" },
                    {"NavWidthPercent", 20 },
                    {"NavLinkHeightPx", 35 }
                });
                await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object>
                {
                    {"Id", "TabItemIndex" },
                    {"Active", 0 },
                    {"NavAlign", "Top" },
                    {"NavWidthPercent", 20 },
                    {"NavLinkHeightPx", 35 }
                });
                await JS.InvokeVoidAsync("InitFormToggle");
                await JS.InvokeVoidAsync("focusElement", "SearchItem");
            }

            // Load index only once when ready
            if (_dataLoaded && _indexHost != null && !_firstRenderCompleted)
            {
                // Set before any await, so a render that happens during the load cannot start a
                // second load.
                _firstRenderCompleted = true;
                // Requests page 1 with 25 rows; the same values are used by ResetSearchFromIndex.
                await _indexHost.LoadIndexData(1, 25, false);
                // These JS setups run only after the first page of index data has loaded.
                await JS.InvokeVoidAsync("CT.ItTlTp");
                await JS.InvokeVoidAsync("InitTable");
                // Renders again so the forms get IsJsReady and load their lists and accept saves.
                StateHasChanged();
            }
        }

        protected override void OnAuthReady()
        {
            // Base handling runs first, then the model is built from comp.Id and CompanyGroupId.
            base.OnAuthReady();
            InitializeItem();
        }

        private void InitializeItem()
        {
            // Defaults for a new item: for sale, not raw material, same purchase and sale tax, and
            // active for retail, distribution, global show and online.
            ItemModel = new glitem
            {
                CompId = comp.Id,
                CompGroupId = CompanyGroupId,
                IsForSale = true,
                IsRawMaterial = false,
                SamePurchaseSaleTax = true,
                StatusRetailActive = true,
                StatusDistributeActive = true,
                GlobalShow = true,
                StatusOnlineActive = true
            };

            StateHasChanged();
        }
        /// <summary>
        /// Keeps the cost price result and shows side tab 1. The JS call is not awaited, so the
        /// re-render is requested without waiting for the tab switch.
        /// </summary>
        private void OnCPCalculated(glitem result)
        {
            _cpResult = result;

            JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object>
            {
                {"Id", "TabItemIndex" },
                {"Active", 1 }
            });

            StateHasChanged();
        }

        /// <summary>
        /// Same as OnCPCalculated but for the selling price result, which also goes to side tab 1.
        /// </summary>
        private void OnSPCalculated(glitem result)
        {
            _spResult = result;

            JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object>
            {
                {"Id", "TabItemIndex" },
                {"Active", 1 }
            });

            StateHasChanged();
        }

        /// <summary>
        /// Step 1 save. Unlike steps 2 to 4, it does not wait for _firstRenderCompleted.
        /// </summary>
        private async Task SaveForm1Record(glitem model)
        {
            await JS.InvokeVoidAsync("ShowLoader");
            var client = await ApiFactory.CreateClient(GetApiName(ClassName));

            var response = await client.PostAsJsonAsync($"{ClassName}/CreateNEdit1", model);
            // The body is read once as a stream and deserialized in whichever branch runs, as
            // glitem on success or Response on failure.
            var stream = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                var resultMod = await JsonSerializer.DeserializeAsync<glitem>(stream, new JsonSerializerOptions
                {
                    DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                    PropertyNameCaseInsensitive = true
                });
                if (resultMod != null)
                {
                    // Only the id, row version and four status flags are copied, so the other
                    // fields the user entered stay in ItemModel.
                    ItemModel.Id = resultMod.Id;
                    ItemModel.RowVersion = resultMod.RowVersion;
                    ItemModel.StatusRetailActive = resultMod.StatusRetailActive;
                    ItemModel.StatusDistributeActive = resultMod.StatusDistributeActive;
                    ItemModel.GlobalShow = resultMod.GlobalShow;
                    ItemModel.StatusOnlineActive = resultMod.StatusOnlineActive;
                }
                // Assigned even when resultMod is null, with ShowDetail still set to true.
                ItemDetailModel = resultMod;
                ShowDetail = true;

                if (_firstRenderCompleted)
                {
                    await JS.InvokeVoidAsync("PopUpSuccess");
                }

                // Side strip back to tab 0, main strip to tab 1 (step 2), then the cursor goes to
                // CPBeforeTax.
                await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object>
                {
                    {"Id", "TabItemIndex" },
                    {"Active", 0 }
                });
                await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object>
                {
                    {"Id", "TabItem" },
                    {"Active", 1 }
                });
                await JS.InvokeVoidAsync("focusElement", "CPBeforeTax");
                StateHasChanged();
            }
            else
            {
                var responseMessage = await JsonSerializer.DeserializeAsync<Response>(stream, new JsonSerializerOptions
                {
                    DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                    PropertyNameCaseInsensitive = true
                });
                // The server reports a taken name with Message "Duplicate". Any other failure only
                // re-renders, and the loader is hidden only after the index has loaded.
                if (responseMessage?.Message == "Duplicate")
                {
                    _form1?.AddDuplicateError("Name", "Duplicate Value, Already Exists!");
                }

                if (_firstRenderCompleted)
                {
                    await JS.InvokeVoidAsync("HideLoader");
                }

                StateHasChanged();
            }
        }

        /// <summary>
        /// Step 2 save. It follows step 1 but also copies CostPriceRv and, for example, moves the
        /// main strip to tab 2 and focuses HSN.
        /// </summary>
        private async Task SaveForm2Record(glitem model)
        {
            if (!_firstRenderCompleted)
            {
                return;
            }

            await JS.InvokeVoidAsync("ShowLoader");
            var client = await ApiFactory.CreateClient(GetApiName(ClassName));

            var response = await client.PostAsJsonAsync($"{ClassName}/CreateNEdit2", model);
            var stream = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                var resultMod = await JsonSerializer.DeserializeAsync<glitem>(stream, new JsonSerializerOptions
                {
                    DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                    PropertyNameCaseInsensitive = true
                });
                if (resultMod != null)
                {
                    ItemModel.Id = resultMod.Id;
                    ItemModel.RowVersion = resultMod.RowVersion;
                    ItemModel.CostPriceRv = resultMod.CostPriceRv;
                    ItemModel.StatusRetailActive = resultMod.StatusRetailActive;
                    ItemModel.StatusDistributeActive = resultMod.StatusDistributeActive;
                    ItemModel.GlobalShow = resultMod.GlobalShow;
                    ItemModel.StatusOnlineActive = resultMod.StatusOnlineActive;
                }

                ItemDetailModel = resultMod;
                ShowDetail = true;

                if (_firstRenderCompleted)
                {
                    await JS.InvokeVoidAsync("PopUpSuccess");
                }

                await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object>
                {
                    {"Id", "TabItemIndex" },
                    {"Active", 0 }
                });
                await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object>
                {
                    {"Id", "TabItem" },
                    {"Active", 2 }
                });
                await JS.InvokeVoidAsync("focusElement", "HSN");
                StateHasChanged();
            }
            else
            {
                // On failure, only the error popup is shown and ItemModel stays as it was.
                await JS.InvokeVoidAsync("PopUpError");

                StateHasChanged();
            }
        }

        /// <summary>
        /// Step 3 save. It copies SellingPriceRv back and moves the main strip to tab 3, again
        /// focusing HSN.
        /// </summary>
        private async Task SaveForm3Record(glitem model)
        {
            if (!_firstRenderCompleted)
            {
                return;
            }

            await JS.InvokeVoidAsync("ShowLoader");
            var client = await ApiFactory.CreateClient(GetApiName(ClassName));

            var response = await client.PostAsJsonAsync($"{ClassName}/CreateNEdit3", model);
            var stream = await response.Content.ReadAsStreamAsync();
            if (response.IsSuccessStatusCode)
            {
                var resultMod = await JsonSerializer.DeserializeAsync<glitem>(stream, new JsonSerializerOptions
                {
                    DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                    PropertyNameCaseInsensitive = true
                });
                if (resultMod != null)
                {
                    ItemModel.Id = resultMod.Id;
                    ItemModel.RowVersion = resultMod.RowVersion;
                    ItemModel.SellingPriceRv = resultMod.SellingPriceRv;
                    ItemModel.StatusRetailActive = resultMod.StatusRetailActive;
                    ItemModel.StatusDistributeActive = resultMod.StatusDistributeActive;
                    ItemModel.GlobalShow = resultMod.GlobalShow;
                    ItemModel.StatusOnlineActive = resultMod.StatusOnlineActive;
                }

                ItemDetailModel = resultMod;
                ShowDetail = true;

                if (_firstRenderCompleted)
                {
                    await JS.InvokeVoidAsync("PopUpSuccess");
                }

                await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object>
                {
                    {"Id", "TabItemIndex" },
                    {"Active", 0 }
                });
                await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object>
                {
                    {"Id", "TabItem" },
                    {"Active", 3 }
                });
                await JS.InvokeVoidAsync("focusElement", "HSN");
                StateHasChanged();

            }
            else
            {
                await JS.InvokeVoidAsync("PopUpError");

                StateHasChanged();
            }
        }

        /// <summary>
        /// Step 4 save. It copies only Id and RowVersion, records the id and name in SavedItemId
        /// and SavedItemName, and moves the main strip to tab 4 without setting focus.
        /// </summary>
        private async Task SaveForm4Record(glitem model)
        {
            if (!_firstRenderCompleted)
            {
                return;
            }

            await JS.InvokeVoidAsync("ShowLoader");
            var client = await ApiFactory.CreateClient(GetApiName(ClassName));

            var response = await client.PostAsJsonAsync($"{ClassName}/CreateNEdit4", model);
            var stream = await response.Content.ReadAsStreamAsync();
            if (response.IsSuccessStatusCode)
            {
                var resultMod = await JsonSerializer.DeserializeAsync<glitem>(stream, new JsonSerializerOptions
                {
                    DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                    PropertyNameCaseInsensitive = true
                });
                if (resultMod != null)
                {
                    ItemModel.Id = resultMod.Id;
                    ItemModel.RowVersion = resultMod.RowVersion;
                    SavedItemId = resultMod.Id;
                    SavedItemName = resultMod.Name;
                }

                ItemDetailModel = resultMod;
                ShowDetail = true;

                if (_firstRenderCompleted)
                {
                    await JS.InvokeVoidAsync("PopUpSuccess");
                }

                await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object>
                {
                    {"Id", "TabItemIndex" },
                    {"Active", 0 }
                });
                await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object>
                {
                    {"Id", "TabItem" },
                    {"Active", 4 }
                });
                StateHasChanged();
            }
            else
            {
                await JS.InvokeVoidAsync("PopUpError");

                StateHasChanged();
            }
        }

        private async Task LoadImagesList(string val)
        {
            // The request URL is built from comp.Id, ItemModel.Id and the flag below.
            var client = await ApiFactory.CreateClient(GetApiName(ClassName));
            string adminSeesAll = "No";
            // The list is fetched by ItemModel.Id, so it is empty or fails until step 1 has saved.
            // "No" asks only for images that are not in the trash.
            var response = await client.GetAsync($"ItemImage/ImageList/{comp.Id}/{ItemModel.Id}/{adminSeesAll}", HttpCompletionOption.ResponseHeadersRead);
            var stream = await response.Content.ReadAsStreamAsync();
            if (response.IsSuccessStatusCode)
            {
                var resultMod = await JsonSerializer.DeserializeAsync<List<itemimage>>(stream, new JsonSerializerOptions
                {
                    DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                    PropertyNameCaseInsensitive = true
                });

                // Replaces the whole list with what the server returned.
                ImagesList = resultMod;

                // Shows the images on side tab 2 after the list is fetched.
                await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object>
                {
                    {"Id", "TabItemIndex" },
                    {"Active", 2 }
                });
            }
            else
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }

        /// <summary>
        /// Deletes the image record through the API first. Only if that succeeds does it call
        /// JaltaLia.DeleteImage with the image name and "PosItem". It then reloads the list, which
        /// also switches the side strip to tab 2.
        /// </summary>
        private async Task DeleteImage(itemimage image)
        {
            var client = await ApiFactory.CreateClient(GetApiName(ClassName));
            var response = await client.GetAsync("ItemImage/DeleteSingle/" + image.Id + "/" + comp.Id, HttpCompletionOption.ResponseHeadersRead);
            var stream = await response.Content.ReadAsStreamAsync();
            if (response.IsSuccessStatusCode)
            {
                var imgJaltaLia = new JaltaLia(ApiFactory);
                await imgJaltaLia.DeleteImage(image.Name, "PosItem");

                await LoadImagesList("Success");
            }
            else
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }

        /// <summary>
        /// Resets the index search and reloads page 1 with 25 rows, the same as the first load. It
        /// re-renders even when _indexHost is null.
        /// </summary>
        private async Task ResetSearchFromIndex()
        {
            if (_indexHost != null)
            {
                await _indexHost?.ResetAndReload(1, 25, false);
            }
            StateHasChanged();
        }

    }

}
