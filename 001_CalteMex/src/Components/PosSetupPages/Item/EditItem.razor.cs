/*
 * Edits one item record named by the route, split across four child forms that all share the
 * ItemModel instance. Each time the route values change, OnParametersSetAsync resets the page
 * state and sets a pending flag. OnAfterRenderAsync then loads the record and its image list,
 * reloads the index host and starts the tab controls through interop calls. Each form posts its
 * part of the item to its own CreateNEdit endpoint; on success the handler copies selected
 * returned fields into ItemModel, shows the returned record as detail and moves both tab strips
 * on. The render tree is built by hand: an edit-tab column beside an index-tab column holding
 * detail, pricing tables, images and the CP and SP lists.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using CalteMex.Components.Base;
using CalteMex.Components.GenericPages;
using CalteMex.Models.ViewPos;
using PelmeNia.ImagesMethods;
using PelmeNia.OtherMethods;

namespace CalteMex.Components.PosSetupPages.Item;

/// <summary>
/// The ClassName and RecordId segments bind to the properties below; a change in either makes
/// OnParametersSetAsync reset the page and schedule a fresh load.
/// </summary>
[Route("/edititem/{ClassName}/{CompId}/{RecordId}")]
public class EditItem : BasePage
{
    /// <summary>
    /// ClassName is used twice: GetApiName(ClassName) picks the API client, and ClassName is the
    /// first path segment of the Edit and CreateNEdit requests. It is also compared with
    /// _prevClassName to detect a new route.
    /// </summary>
    [Parameter] public string ClassName { get; set; }
    /// <summary>
    /// RecordId is the record being edited. It is passed on to the image uploader and to the CP and
    /// SP lists as ItemId, and an empty value makes the image tab show a prompt instead of the
    /// uploader.
    /// </summary>
    [Parameter] public string RecordId { get; set; }

    /// <summary>
    /// Filled by a reference capture when IndexHostItem renders, which happens only while
    /// _dataLoaded is true and no saved detail is shown. Until then it is null, which is why every
    /// caller tests it before use.
    /// </summary>
    private IndexHostItem _indexHost;
    /// <summary>
    /// Set to false for each new route and to true only after both the edit data and the image list
    /// have loaded. BuildIndexTabs uses it to decide whether the index host may render.
    /// </summary>
    private bool _dataLoaded;
    /// <summary>
    /// Captured from the first form so that a failed save reporting "Duplicate" can put a field
    /// error on Name. It is read with ?. because the capture may not have happened yet.
    /// </summary>
    private CreateOrEditItem1? _form1;

    /// <summary>
    /// Shared by all four forms. LoadEditData and the CP and SP edit loaders replace it outright.
    /// Saves from forms 2 to 4 only patch selected fields, so values typed into the other forms are
    /// kept.
    /// </summary>
    public item ItemModel { get; set; } = new();
    /// <summary>
    /// Holds the record returned by the last successful save. When ShowDetail is also true, it
    /// takes the place of the index host in the Detail tab.
    /// </summary>
    private item? ItemDetailModel;
    private bool ShowDetail = false;
    /// <summary>
    /// _cpResult and _spResult hold the last results from the CP and SP calculated callbacks. The
    /// pricing tables read them through ?., so their cells stay empty until a calculation arrives.
    /// </summary>
    private item? _cpResult;
    private item? _spResult;
    // Counts price saves; the history lists are keyed on it so that a save loads them again.
    private int _priceSaves;
    /// <summary>
    /// Model1 and Model2 are passed unchanged to IndexCP and IndexSP as their Model parameter;
    /// nothing in this class reassigns them.
    /// </summary>
    public itemcostprice Model1 { get; set; } = new();
    public itemsellingprice Model2 { get; set; } = new();
    
    /// <summary>
    /// _prevRecordId and _prevClassName hold the last route values seen. A parameter pass that
    /// repeats them returns early, without resetting state or scheduling another load.
    /// </summary>
    private string _prevRecordId;
    private string _prevClassName;
    /// <summary>
    /// Used as the image list title. It is taken from the loaded record and updated only by a
    /// successful form 4 save, so names typed but not yet saved do not show there.
    /// </summary>
    private string SavedItemName;
    /// <summary>
    /// Set from the API's error message when a load fails, and cleared to an empty string each time
    /// the route changes.
    /// </summary>
    public string PageMessage { get; set; } = "";

    // JS init
    private bool _pendingJsInit;
    private bool _jsReady;
    private bool _firstRenderCompleted = false;

    protected override async Task OnInitializedAsync()
    {
        comp.Id = comp.Id;
    }

    /// <summary>
    /// Example: moving from record 5 to record 6 of the same class changes RecordId, so the page
    /// resets and schedules a load. A re-render that passes record 5 again stops at the guard
    /// below.
    /// </summary>
    protected override Task OnParametersSetAsync()
    {

        // Prevent reinit on same page
        if (_prevRecordId == RecordId && _prevClassName == ClassName)
            return Task.CompletedTask;

        _prevRecordId = RecordId;
        _prevClassName = ClassName;

        // Cleared first so that an error message from the previous record does not carry over to
        // the new one.
        PageMessage = "";

        // Reset state for new data
        _dataLoaded = false;
        ShowDetail = false;
        ItemDetailModel = null;
        _cpResult = null;
        _spResult = null;
        // A fresh empty item keeps the forms from showing the previous record's values while the
        // new record loads.
        ItemModel = new item();

        // Both metadata calls receive the new ClassName before any load is scheduled. This keeps
        // model metadata in step with the route.
        InitializeModelMetadata(ClassName);
        RefreshModelMetadata(ClassName);

        // No data is fetched here. OnAfterRenderAsync picks up this flag and runs the load,
        // because the load is wrapped in interop calls that this page issues only after a render.
        _pendingJsInit = true;
        return Task.CompletedTask;
    }

    /// <summary>
    /// On the first render this marks interop as ready. After that, it runs the pending load once
    /// for each route change: show the loader, load the record and images, mark the data loaded,
    /// reload the index host, set up both tab strips, the form toggle, tooltips and the table, then
    /// hide the loader and re-render.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            _jsReady = true;
            _firstRenderCompleted = true;
        }

        // _pendingJsInit is cleared before any await. The StateHasChanged at the end triggers
        // another render and another call to this method, and that call must not start a second
        // load.
        if (_jsReady && _pendingJsInit)
        {
            _pendingJsInit = false;

            await JS.InvokeVoidAsync("ShowLoader");

            // The record is loaded before the images. _dataLoaded becomes true only after both
            // calls return, so the index host first renders against the loaded record.
            await LoadEditData(RecordId);
            await LoadImagesList(RecordId);
            _dataLoaded = true;

            // _indexHost is null until the host has rendered with _dataLoaded true. On the page's
            // first load this step is therefore skipped.
            if (_indexHost != null)
            {
                await _indexHost.LoadIndexData(1, 25, false);
            }

            // The dictionary configures the TabItem strip. Active 0 selects its first link, Item,
            // as the EditTabLinksMarkup order shows.
            await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object>
            {
                ["Id"] = "TabItem",
                ["Active"] = 0,
                ["NavAlign"] = "Top",
                ["NavWidthPercent"] = 20,
                ["NavLinkHeightPx"] = 35
            });

            if (_firstRenderCompleted)
            {
                await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object>
                {
                    ["Id"] = "TabItemIndex",
                    ["Active"] = 0,
                    ["NavAlign"] = "Top",
                    ["NavWidthPercent"] = 20,
                    ["NavLinkHeightPx"] = 35
                });
            }

            // These interop calls run after the tab setup, once the form markup has rendered.
            await JS.InvokeVoidAsync("InitFormToggle");
            await JS.InvokeVoidAsync("CT.ItTlTp");
            await JS.InvokeVoidAsync("InitTable");

            await JS.InvokeVoidAsync("HideLoader");
            // The re-render is needed because _dataLoaded has just become true. Only that render
            // brings in the index host and the loaded form values.
            StateHasChanged();
        }
    }

    protected override void OnAuthReady()
    {
        base.OnAuthReady();
    }

    // ─── DATA LOADING ───────────────────────────────────────────

    private async Task LoadEditData(string RecordId)
    {
        // Sends GET {ClassName}/Edit/{RecordId}/{comp.Id}. On success the body becomes the new
        // ItemModel. On failure the body is read as Response and its Message is mapped to
        // PageMessage. The RecordId parameter shadows the property of the same name.
        if (_firstRenderCompleted)
        {
            await JS.InvokeVoidAsync("ShowLoader");
        }
            
        var client = await ApiFactory.CreateClient(GetApiName(ClassName));
        HttpResponseMessage response = await client.GetAsync($"{ClassName}/Edit/{RecordId}/{comp.Id}");
        // The body stream is read before the status check because both branches deserialize it,
        // into different types.
        var jsonResponse = await response.Content.ReadAsStreamAsync();

        if (response.IsSuccessStatusCode)
        {
            // PropertyNameCaseInsensitive lets camelCase JSON names map onto these members.
            // WhenWritingNull only affects serialization, so it has no effect on this read.
            item p = await JsonSerializer.DeserializeAsync<item>(jsonResponse,
                new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull, PropertyNameCaseInsensitive = true });
            ItemModel = p;
            // SavedItemName is captured here from the freshly loaded record. It keeps the image
            // list title in step with the stored name.
            SavedItemName = ItemModel.Name;
        }
        else
        {
            Response sid = await JsonSerializer.DeserializeAsync<Response>(jsonResponse,
                new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull, PropertyNameCaseInsensitive = true });
            // Only the messages "NotFound" and "GlobalItem" set a message. Any other error leaves
            // PageMessage as it was, which is empty after a route change.
            if (sid.Message == "NotFound")
            {
                PageMessage = "Entry does not Exits!";
            }
            else if (sid.Message == "GlobalItem")
            {
                PageMessage = "Sytem Entry, Can't Change !";
            }
            // The error path hides the loader itself and returns before the tooltip call.
            if (_firstRenderCompleted)
            {
                await JS.InvokeVoidAsync("HideLoader");
            }
            StateHasChanged();
            return;
        }

        // The success path leaves the loader showing. OnAfterRenderAsync, and SaveForm1Record when
        // it calls this method, hide it after their remaining steps.
        if (_firstRenderCompleted)
        {
            await JS.InvokeVoidAsync("CT.ItTlTp");
        }
    }

    // ─── CP/SP CALCULATED CALLBACKS ─────────────────────────────

    private void OnCPCalculated(item result)
    {
        // Stores the computed cost price result for BuildCostPriceTable. It then sets TabItemIndex
        // to Active 1, the Pricing link, so the new figures are in view.
        _cpResult = result;
        JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object>
        {
            ["Id"] = "TabItemIndex",
            ["Active"] = 1
        });
        // The re-render redraws the pricing table from _cpResult.
        StateHasChanged();
    }

    private void OnSPCalculated(item result)
    {
        // This is the selling price counterpart. It feeds BuildSellingPriceTable and also moves
        // TabItemIndex to Pricing, index 1.
        _spResult = result;
        JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object>
        {
            ["Id"] = "TabItemIndex",
            ["Active"] = 1
        });
        StateHasChanged();
    }

    // ─── FORM SAVE HANDLERS ─────────────────────────────────────

    private async Task SaveForm1Record(item model)
    {
        // Posts the whole model to {ClassName}/CreateNEdit1. On success it merges ids and status
        // flags into ItemModel, shows the returned record as detail, reloads the record and moves
        // the user to the Price CP tab.
        await JS.InvokeVoidAsync("ShowLoader");
            
        var client = await ApiFactory.CreateClient(GetApiName(ClassName));
        HttpResponseMessage response = await client.PostAsJsonAsync($"{ClassName}/CreateNEdit1", model);
        var jsonResponse = await response.Content.ReadAsStreamAsync();

        if (response.IsSuccessStatusCode)
        {
            item p = await JsonSerializer.DeserializeAsync<item>(jsonResponse,
                new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull, PropertyNameCaseInsensitive = true });

            // Only the id, row version and four status flags are copied back. The returned
            // RowVersion lands on the shared ItemModel, so the next save from any form posts the
            // current version.
            if (p != null)
            {
                ItemModel.Id = p.Id;
                ItemModel.RowVersion = p.RowVersion;
                ItemModel.StatusRetailActive = p.StatusRetailActive;
                ItemModel.StatusDistributeActive = p.StatusDistributeActive;
                ItemModel.GlobalShow = p.GlobalShow;
                ItemModel.StatusOnlineActive = p.StatusOnlineActive;
            }

            // Setting ItemDetailModel and ShowDetail swaps the index host in the Detail tab for a
            // GenericDetail of the saved record.
            ItemDetailModel = p;
            ShowDetail = true;

            if (_firstRenderCompleted)
            {
                await JS.InvokeVoidAsync("PopUpSuccess");
            }

            // The record is reloaded by RecordId, which replaces ItemModel with the server's copy
            // after this save.
            await LoadEditData(RecordId);

            // The Detail tab (index 0) is selected on the index side and Price CP (index 1) on the
            // edit side. The focus then goes to the CPBeforeTax field.
            await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object> { ["Id"] = "TabItemIndex", ["Active"] = 0 });

            await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object> { ["Id"] = "TabItem", ["Active"] = 1 });
            await JS.InvokeVoidAsync("focusElement", "CPBeforeTax");
            await JS.InvokeVoidAsync("HideLoader");
            StateHasChanged();
        }
        else
        {
            var sid = await JsonSerializer.DeserializeAsync<Response>(jsonResponse,
                new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull, PropertyNameCaseInsensitive = true });
            // A "Duplicate" message becomes a field error on Name in the first form. Any other
            // failure only hides the loader and re-renders.
            if (sid?.Message == "Duplicate")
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

    private async Task SaveForm2Record(item model)
    {
        // Before the first render has finished, the save is dropped silently, with no loader and
        // no request.
        if (!_firstRenderCompleted) return;

        await JS.InvokeVoidAsync("ShowLoader");
            
        var client = await ApiFactory.CreateClient(GetApiName(ClassName));
        // Posts to {ClassName}/CreateNEdit2. Unlike form 1, success does not reload the record;
        // selected fields are patched into ItemModel instead.
        HttpResponseMessage response = await client.PostAsJsonAsync($"{ClassName}/CreateNEdit2", model);
        var jsonResponse = await response.Content.ReadAsStreamAsync();

        if (response.IsSuccessStatusCode)
        {
            item p = await JsonSerializer.DeserializeAsync<item>(jsonResponse,
                new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull, PropertyNameCaseInsensitive = true });

            if (p != null)
            {
                ItemModel.Id = p.Id;
                ItemModel.RowVersion = p.RowVersion;
                // CostPriceRv is taken from the reply. Raising _priceSaves changes the key of both
                // IndexCP and IndexSP, so both lists are rebuilt on the next render.
                ItemModel.CostPriceRv = p.CostPriceRv;
                _priceSaves++;
                ItemModel.StatusRetailActive = p.StatusRetailActive;
                ItemModel.StatusDistributeActive = p.StatusDistributeActive;
                ItemModel.GlobalShow = p.GlobalShow;
                ItemModel.StatusOnlineActive = p.StatusOnlineActive;
            }

            ItemDetailModel = p;
            ShowDetail = true;

            if (_firstRenderCompleted)
            {
                await JS.InvokeVoidAsync("PopUpSuccess");
            }

            await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object> { ["Id"] = "TabItemIndex", ["Active"] = 0 });
            // The edit side advances to Price SP (index 2) and the focus moves to the element with
            // id HSN.
            await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object> { ["Id"] = "TabItem", ["Active"] = 2 });
            await JS.InvokeVoidAsync("focusElement", "HSN");
            await JS.InvokeVoidAsync("HideLoader");
            StateHasChanged();
        }
        else
        {
            // On failure the body is not read. A generic error popup appears and the loader is
            // hidden.
            await JS.InvokeVoidAsync("PopUpError");
            await JS.InvokeVoidAsync("HideLoader");
            StateHasChanged();
        }
    }

    private async Task SaveForm3Record(item model)
    {
        // Like form 2, this save is dropped until the first render has finished.
        if (!_firstRenderCompleted) return;

        await JS.InvokeVoidAsync("ShowLoader");
            
        var client = await ApiFactory.CreateClient(GetApiName(ClassName));
        // Posts to {ClassName}/CreateNEdit3 and, on success, patches ItemModel and shows the
        // returned record as detail.
        HttpResponseMessage response = await client.PostAsJsonAsync($"{ClassName}/CreateNEdit3", model);
        var jsonResponse = await response.Content.ReadAsStreamAsync();

        if (response.IsSuccessStatusCode)
        {
            item p = await JsonSerializer.DeserializeAsync<item>(jsonResponse,
                new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull, PropertyNameCaseInsensitive = true });

            if (p != null)
            {
                ItemModel.Id = p.Id;
                ItemModel.RowVersion = p.RowVersion;
                // SellingPriceRv is taken from the reply, and _priceSaves is raised so that both
                // price lists rebuild with fresh data.
                ItemModel.SellingPriceRv = p.SellingPriceRv;
                _priceSaves++;
                ItemModel.StatusRetailActive = p.StatusRetailActive;
                ItemModel.StatusDistributeActive = p.StatusDistributeActive;
                ItemModel.GlobalShow = p.GlobalShow;
                ItemModel.StatusOnlineActive = p.StatusOnlineActive;
            }

            ItemDetailModel = p;
            ShowDetail = true;

            if (_firstRenderCompleted)
            {
                await JS.InvokeVoidAsync("PopUpSuccess");
            }

            await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object> { ["Id"] = "TabItemIndex", ["Active"] = 0 });
            // The edit side advances to Info (index 3), and the focus moves to the element with id
            // HSN.
            await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object> { ["Id"] = "TabItem", ["Active"] = 3 });
            await JS.InvokeVoidAsync("focusElement", "HSN");
            await JS.InvokeVoidAsync("HideLoader");
            StateHasChanged();
        }
        else
        {
            await JS.InvokeVoidAsync("PopUpError");
            await JS.InvokeVoidAsync("HideLoader");
            StateHasChanged();
        }
    }

    private async Task SaveForm4Record(item model)
    {
        if (!_firstRenderCompleted) return;

        await JS.InvokeVoidAsync("ShowLoader");
            
        var client = await ApiFactory.CreateClient(GetApiName(ClassName));
        // Posts to {ClassName}/CreateNEdit4. On success it copies back only Id, RowVersion and the
        // name; the status flags are not copied here.
        HttpResponseMessage response = await client.PostAsJsonAsync($"{ClassName}/CreateNEdit4", model);
        var jsonResponse = await response.Content.ReadAsStreamAsync();

        if (response.IsSuccessStatusCode)
        {
            item p = await JsonSerializer.DeserializeAsync<item>(jsonResponse,
                new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull, PropertyNameCaseInsensitive = true });

            if (p != null)
            {
                ItemModel.Id = p.Id;
                ItemModel.RowVersion = p.RowVersion;
                // SavedItemName follows the saved name, so the image list title shows the new name
                // after this save.
                SavedItemName = p.Name;
            }

            ItemDetailModel = p;
            ShowDetail = true;

            if (_firstRenderCompleted)
            {
                await JS.InvokeVoidAsync("PopUpSuccess");
            }

            await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object> { ["Id"] = "TabItemIndex", ["Active"] = 0 });
            // The edit side advances to Image (index 4). No focus call follows.
            await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object> { ["Id"] = "TabItem", ["Active"] = 4 });
            await JS.InvokeVoidAsync("HideLoader");
            StateHasChanged();
        }
        else
        {
            await JS.InvokeVoidAsync("PopUpError");
            await JS.InvokeVoidAsync("HideLoader");
            StateHasChanged();
        }
    }

    // ─── CP/SP EDIT LOADING ─────────────────────────────────────

    private async Task LoadEditCPDataAsyn(string RecordId)
    {
        // IndexCP calls this method through its LoadEditCPData callback with a record id. It
        // always uses the "APIPos" client and the ItemCostPrice/Edit route, whatever ClassName is.
        if (_firstRenderCompleted)
        {
            await JS.InvokeVoidAsync("ShowLoader");
        }
            
        var client = await ApiFactory.CreateClient("APIPos");
        HttpResponseMessage response = await client.GetAsync($"ItemCostPrice/Edit/{RecordId}/{comp.Id}");
        var jsonResponse = await response.Content.ReadAsStreamAsync();

        if (response.IsSuccessStatusCode)
        {
            item? k = await JsonSerializer.DeserializeAsync<item?>(jsonResponse,
                new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull, PropertyNameCaseInsensitive = true });
            // The whole ItemModel is replaced by the returned item, so every form now shows this
            // response. The edit side then moves to Price CP (index 1).
            ItemModel = k;
            await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object> { ["Id"] = "TabItem", ["Active"] = 1 });
            StateHasChanged();
        }
        else
        {
            Response sid = await JsonSerializer.DeserializeAsync<Response>(jsonResponse,
                new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull, PropertyNameCaseInsensitive = true });
            // Errors map to PageMessage exactly as in LoadEditData: only "NotFound" and
            // "GlobalItem" set a message.
            if (sid.Message == "NotFound")
            {
                PageMessage = "Entry does not Exits!";
            }
            else if (sid.Message == "GlobalItem")
            {
                PageMessage = "Sytem Entry, Can't Change !";
            }
            if (_firstRenderCompleted)
            {
                await JS.InvokeVoidAsync("HideLoader");
            }
            StateHasChanged();
            return;
        }

        if (_firstRenderCompleted)
        {
            await JS.InvokeVoidAsync("CT.ItTlTp");
        }
        // Unlike LoadEditData, the success path hides the loader itself, whether or not the first
        // render has finished.
        await JS.InvokeVoidAsync("HideLoader");
    }

    private async Task LoadEditSPDataAsyn(string RecordId)
    {
        if (_firstRenderCompleted)
        {
            await JS.InvokeVoidAsync("ShowLoader");
        }

        // IndexSP calls this method through LoadEditSPData. It uses the ItemSellingPrice/Edit
        // route on the "APIPos" client.
        var client = await ApiFactory.CreateClient("APIPos");
        HttpResponseMessage response = await client.GetAsync($"ItemSellingPrice/Edit/{RecordId}/{comp.Id}");
        var jsonResponse = await response.Content.ReadAsStreamAsync();

        if (response.IsSuccessStatusCode)
        {
            item? k = await JsonSerializer.DeserializeAsync<item?>(jsonResponse,
                new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull, PropertyNameCaseInsensitive = true });
            // ItemModel is replaced by the returned item, and the edit side moves to Price SP
            // (index 2).
            ItemModel = k;
            await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object> { ["Id"] = "TabItem", ["Active"] = 2 });
            StateHasChanged();
        }
        else
        {
            // The same two API messages, "NotFound" and "GlobalItem", are mapped to PageMessage as
            // in the cost price loader.
            Response sid = await JsonSerializer.DeserializeAsync<Response>(jsonResponse,
                new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull, PropertyNameCaseInsensitive = true });
            if (sid.Message == "NotFound")
            {
                PageMessage = "Entry does not Exits!";
            }
            else if (sid.Message == "GlobalItem")
            {
                PageMessage = "Sytem Entry, Can't Change !";
            }
            if (_firstRenderCompleted)
            {
                await JS.InvokeVoidAsync("HideLoader");
            }
            StateHasChanged();
            return;
        }

        if (_firstRenderCompleted)
        {
            await JS.InvokeVoidAsync("CT.ItTlTp");
        }
        await JS.InvokeVoidAsync("HideLoader");
    }

    // ─── IMAGES ─────────────────────────────────────────────────

    private List<itemimage> ImagesList = new List<itemimage>();

    private async Task LoadImagesList(string val)
    {
        // Runs after the first load, as ItemImageUpload's OnSave callback and after each delete.
        // The request always uses the RecordId property and IsTrash "No", so only images not in
        // the trash are listed.
        var client = await ApiFactory.CreateClient(GetApiName(ClassName));

        var IsTrash = "No";
        // With ResponseHeadersRead, the call returns once the headers arrive, and the body is then
        // read as a stream.
        HttpResponseMessage response = await client.GetAsync($"ItemImage/ImageList/{comp.Id}/{RecordId}/{IsTrash}", HttpCompletionOption.ResponseHeadersRead);

        var jsonResponse = await response.Content.ReadAsStreamAsync();

        if (response.IsSuccessStatusCode)
        {
            var model = await JsonSerializer.DeserializeAsync<List<itemimage>>(jsonResponse, new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull, PropertyNameCaseInsensitive = true });
            // The list is replaced, not merged, so deleted images disappear. Index tab 2, the
            // image icon link, is then selected.
            ImagesList = model;
            await JS.InvokeVoidAsync("CT.TbCt", new Dictionary<string, object> { ["Id"] = "TabItemIndex", ["Active"] = 2 });
        }
        else
        {
            await JS.InvokeVoidAsync("PopUpError");
        }
    }

    private async Task DeleteImage(itemimage image)
    {
        // Sends GET ItemImage/DeleteSingle/{image.Id}/{comp.Id}. Only if that succeeds is
        // JaltaLia.DeleteImage called with the image name and "PosItem", after which the list
        // reloads.
        var client = await ApiFactory.CreateClient(GetApiName(ClassName));
        HttpResponseMessage response = await client.GetAsync($"ItemImage/DeleteSingle/{image.Id}/{comp.Id}", HttpCompletionOption.ResponseHeadersRead);

        // The response body is read and discarded; only the status code decides the next step.
        await response.Content.ReadAsStreamAsync();

        if (response.IsSuccessStatusCode)
        {
            var objJaltaLia = new JaltaLia(ApiFactory);
            await objJaltaLia.DeleteImage(image.Name, "PosItem");

            // Reloading afterwards rebuilds ImagesList from the server instead of removing the
            // entry locally.
            await LoadImagesList("Success");
        }
        else
        {
            await JS.InvokeVoidAsync("PopUpError");
        }
    }
    
    // ─── IndexHost Callbacks ────────────────────────────────────

    private async Task ResetSearchFromIndex()
    {
        // The index host calls this method through its ResetSearchFromIndex parameter. It resets
        // and reloads with the same arguments that OnAfterRenderAsync passes to LoadIndexData.
        if (_indexHost != null)
        {
            await _indexHost.ResetAndReload(1, 25, false);
        }
            
        StateHasChanged();
    }

    // ─── LAYOUT ─────────────────────────────────────────────────

    private const string CellClass = "Pg5 Br1 CrBrTe90Lt Wh50p";
    /// <summary>
    /// OpenPanel applies this class to every tab panel. CellClass styles every price table cell.
    /// </summary>
    private const string PanelClass = "Br1 CrBrTe BrRs5 Pg10";
    /// <summary>
    /// PanelGap, RowGap and CellGap contain only line breaks and spaces, added as markup between
    /// elements.
    /// </summary>
    private const string PanelGap = "\r\n\r\n            ";
    private const string RowGap = "\r\n                                ";
    private const string CellGap = "\r\n                                    ";

    /// <summary>
    /// Static markup for the form toggle: a labelled checkbox with id "Fm" and a hidden checkbox
    /// named FormToggle. The InitFormToggle interop call runs only after this markup has rendered.
    /// </summary>
    private const string FormToggleMarkup =
        "<div class=\"Ht100p AnCr\"><div class=\"FmSh VwOyMeTb\"><input type=\"checkbox\" class=\"FmSh-checkbox PlFmTeIt\" id=\"Fm\">\r\n                <label class=\"FmSh-label\" for=\"Fm\"><span class=\"FmSh-inner\"></span>\r\n                    <span class=\"FmSh-switch\"></span></label></div>\r\n            <input type=\"checkbox\" class=\"Pg10 DyNe \" name=\"FormToggle\"></div>";

    /// <summary>
    /// The five links, in order Item, Price CP, Price SP, Info and Image, define TabItem indices 0
    /// to 4 as used by the TbCt calls. The panels TabItemCt0 to TabItemCt4 in BuildEditTabs follow
    /// the same order.
    /// </summary>
    private const string EditTabLinksMarkup =
        "<div id=\"TabItemCr\"><div id=\"TabItemLk\" class=\"BrTp1 Br1 BrRt1 CrBrTe\"><div style=\"padding:5px 7px;\">Item</div>\r\n                <div style=\"padding:5px 7px;\">Price CP</div>\r\n                <div style=\"padding:5px 7px;\">Price SP</div>\r\n                <div style=\"padding:5px 7px;\">Info</div>\r\n                <div style=\"padding:5px 7px;\">Image</div></div></div>\r\n\r\n        ";

    /// <summary>
    /// The six links define TabItemIndex indices: Detail 0, Pricing 1, image icon 2, Item 3, Item
    /// CP 4 and Item SP 5. The panels TabItemIndexCt0 to TabItemIndexCt5 in BuildIndexTabs match
    /// these, with panel 3 coming from InfoPanelMarkup.
    /// </summary>
    private const string IndexTabLinksMarkup =
        "<div id=\"TabItemIndexCr\"><div id=\"TabItemIndexLk\" class=\"BrTp1 BrLt1 BrRt1 CrBrTe\"><div style=\"padding:5px 7px;\">Detail</div>\r\n                <div style=\"padding:5px 7px;\">Pricing</div>\r\n                <div style=\"padding:5px 7px;\"><i class=\"CT-ImageAddLine\"></i></div>\r\n                <div style=\"padding:5px 7px;\">Item</div>\r\n                <div style=\"padding:5px 7px;\">Item CP</div>\r\n                <div style=\"padding:5px 7px;\">Item SP</div></div></div>\r\n\r\n        ";

    /// <summary>
    /// This is a submit button with no handler of its own. It is rendered inside the image panel.
    /// </summary>
    private const string SaveButtonMarkup =
        "<div><button type=\"submit\" class=\"Bn Pg5 Br2 CrBrGn CrBdGn80Lt CrGn30Lt HrTmSeo94\"><i class=\"CT-AddFile\"></i>&nbsp;Save</button></div>\r\n\r\n                    ";

    /// <summary>
    /// The inline onclick calls ActiveTab('TabItem',3) in the browser, aiming at edit tab index 3,
    /// the Info link.
    /// </summary>
    private const string BackButtonMarkup =
        "<div><button type=\"button\" class=\"Bn Pg5 Br2 CrBrYw CrBdYw80Lt CrYw30Lt HrTmSeo94\" onclick=\"ActiveTab('TabItem',3)\"><i class=\"CT-ArrowLeftCircleLine\"></i>&nbsp;Back</button></div>\r\n\r\n                    ";

    /// <summary>
    /// Renders panel TabItemIndexCt3 as fixed markup with two empty containers, ItemInfo and
    /// StockInfo; this class writes nothing into them.
    /// </summary>
    private const string InfoPanelMarkup =
        "<div id=\"TabItemIndexCt3\" class=\"Br1 CrBrTe BrRs5 Pg10\"><div id=\"ItemInfo\"></div>\r\n                <div id=\"StockInfo\"></div></div>\r\n            ";

    /// <summary>
    /// Renders the header, then a container holding the edit tabs followed by the index tabs. The
    /// helpers use literal sequence numbers in separate ranges, so an element gets the same number
    /// on every render, as Blazor's diff expects.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        BuildHeader(builder);
        builder.AddMarkupContent(22, "\r\n\r\n\r\n");

        builder.OpenElement(23, "div");
        builder.AddAttribute(24, "class", "PlFmWh CrBdWe91 Gp5 Pg10 BrRs10 MnBm10 PgRt5");
        BuildEditTabs(builder);
        builder.AddMarkupContent(100, "\r\n\r\n\r\n    ");
        BuildIndexTabs(builder);
        builder.CloseElement();
    }

    /// <summary>
    /// Builds the title, made of "Add " and TableDisplayName, the form toggle markup and the All
    /// Entries button.
    /// </summary>
    private void BuildHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "DyFx FxDnCn Mm:FxDnRw PgLtRt10 Wh100p BrRs15");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "CrWe DyFx FxGw1 Wh100p FtSe18 Mm:Ftse30 FtWt600");
        builder.OpenElement(4, "h1");
        builder.AddAttribute(5, "class", "FxGw1 FtSe20 Mm:FtSe25 Le:FtSe32");
        builder.OpenElement(6, "span");
        builder.AddContent(7, "Add ");
        builder.AddContent(8, TableDisplayName);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(9, "\r\n        ");
        builder.AddMarkupContent(10, FormToggleMarkup);
        builder.CloseElement();

        builder.AddMarkupContent(11, "\r\n\r\n    ");
        builder.OpenElement(12, "div");
        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "DyFx FxJyCtFxEd Wh100p PgTp10");
        builder.OpenElement(15, "button");
        builder.AddAttribute(16, "id", "AllEntriesBtn");
        builder.AddAttribute(17, "class", "CrBdWe CrBrTe BrRs18 PgTpBm3 PgLtRt5 FtSe19 PgTpBm1 BxSwCrGy HrTmSeo94 ToolTipButton PnRe");
        builder.AddAttribute(18, "ot", "{\"Tt\":\"All Entries\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
        // Example: with ClassName "item" and a comp.Id of 7, the click goes to /indexitem/item/7
        // with the active module added as the module query value.
        builder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
            () => Nav.NavigateTo($"/indexitem/{ClassName}/{comp.Id}?module={LayoutState.ActiveModule}")));
        builder.AddMarkupContent(20, "<i class=\"CT-List-OLine\"></i>");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Builds the five edit panels. All four forms receive the same ItemModel and IsJsReady equal
    /// to _firstRenderCompleted, and each has its own save handler. Form 2 also reports CP
    /// calculations and form 3 reports SP calculations.
    /// </summary>
    private void BuildEditTabs(RenderTreeBuilder builder)
    {
        builder.OpenElement(30, "div");
        builder.AddAttribute(31, "class", "FxWhFl45 PlFmCt1");
        builder.AddMarkupContent(32, EditTabLinksMarkup);
        builder.OpenElement(33, "div");
        builder.AddAttribute(34, "id", "TabItemCt");

        // OpenPanel uses numbers 35 to 37, so the component starts at 38. The later panels skip
        // three numbers in the same way.
        OpenPanel(builder, 35, "TabItemCt0");
        builder.OpenComponent<CreateOrEditItem1>(38);
        builder.AddComponentParameter(39, "ItemModel", ItemModel);
        builder.AddComponentParameter(40, "OnSave", EventCallback.Factory.Create<item>(this, SaveForm1Record));
        builder.AddComponentParameter(41, "IsJsReady", _firstRenderCompleted);
        // The reference to form 1 is captured here. The duplicate-name error in SaveForm1Record
        // depends on it.
        builder.AddComponentReferenceCapture(42, value => _form1 = (CreateOrEditItem1)value);
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(43, PanelGap);

        OpenPanel(builder, 44, "TabItemCt1");
        builder.OpenComponent<CreateOrEditItem2>(47);
        builder.AddComponentParameter(48, "ItemModel", ItemModel);
        builder.AddComponentParameter(49, "OnSave", EventCallback.Factory.Create<item>(this, SaveForm2Record));
        builder.AddComponentParameter(50, "IsJsReady", _firstRenderCompleted);
        builder.AddComponentParameter(51, "OnCPCalculated", EventCallback.Factory.Create<item>(this, OnCPCalculated));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(52, PanelGap);

        OpenPanel(builder, 53, "TabItemCt2");
        builder.OpenComponent<CreateOrEditItem3>(56);
        builder.AddComponentParameter(57, "ItemModel", ItemModel);
        builder.AddComponentParameter(58, "OnSave", EventCallback.Factory.Create<item>(this, SaveForm3Record));
        builder.AddComponentParameter(59, "IsJsReady", _firstRenderCompleted);
        builder.AddComponentParameter(60, "OnSPCalculated", EventCallback.Factory.Create<item>(this, OnSPCalculated));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(61, PanelGap);

        OpenPanel(builder, 62, "TabItemCt3");
        builder.OpenComponent<CreateOrEditItem4>(65);
        builder.AddComponentParameter(66, "ItemModel", ItemModel);
        builder.AddComponentParameter(67, "IsJsReady", _firstRenderCompleted);
        builder.AddComponentParameter(68, "OnSave", EventCallback.Factory.Create<item>(this, SaveForm4Record));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(69, "\r\n            ");

        OpenPanel(builder, 70, "TabItemCt4");
        // Without a RecordId there is nothing to attach images to, so only a prompt is rendered.
        if (string.IsNullOrEmpty(RecordId))
        {
            builder.AddMarkupContent(73, "<div class=\"CrGy Ft12 Pg10\">\r\n                        Please save the record first to upload images.\r\n                    </div>");
        }
        else
        {
            builder.OpenComponent<ItemImageUpload>(74);
            builder.AddComponentParameter(75, "ItemId", RecordId);
            builder.AddComponentParameter(76, "OnSave", EventCallback.Factory.Create<string>(this, LoadImagesList));
            // Keying the uploader on ItemModel.Id makes Blazor rebuild it when the loaded record's
            // Id changes, instead of reusing its state.
            builder.SetKey(ItemModel.Id);
            builder.CloseComponent();
        }
        // The Save, Back, New Entry and Cancel buttons are rendered inside the Image panel,
        // TabItemCt4.
        BuildEditButtons(builder);
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    private void BuildEditButtons(RenderTreeBuilder builder)
    {
        builder.OpenElement(80, "div");
        builder.AddAttribute(81, "class", "DyFx Wh100p Gp5");
        builder.AddMarkupContent(82, SaveButtonMarkup);
        builder.AddMarkupContent(83, BackButtonMarkup);

        builder.OpenElement(84, "div");
        builder.AddAttribute(85, "class", "FxGw1 DyFx FxJyCtFxEd");
        // Both navigation buttons use a fixed "item" path segment followed by comp.Id, not
        // ClassName. AddNavButton takes five numbers each: 86 to 90 and 92 to 96.
        AddNavButton(builder, 86, "/createitem/item/", "Bn Pg5 Br2 CrBrBe CrBdBe80Lt CrBe30Lt HrTmSeo94 MnRt5", "<i class=\"CT-AddFile\"></i>&nbsp;New Entry");
        builder.AddMarkupContent(91, "\r\n\r\n                        ");
        AddNavButton(builder, 92, "/indexitem/item/", "Bn Pg5 Br2 CrBrRd CrBdRd80Lt CrRd30Lt HrTmSeo94", "<i class=\"CT-CancelCircleLine\"></i>&nbsp;Cancel");
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Uses sequence through sequence+4: the element, onclick, type, class and content. The lambda
    /// captures pathPrefix, so each button keeps its own target.
    /// </summary>
    private void AddNavButton(RenderTreeBuilder builder, int sequence, string pathPrefix, string cssClass, string content)
    {
        builder.OpenElement(sequence, "button");
        builder.AddAttribute(sequence + 1, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Nav.NavigateTo(pathPrefix + comp.Id)));
        builder.AddAttribute(sequence + 2, "type", "button");
        builder.AddAttribute(sequence + 3, "class", cssClass);
        builder.AddMarkupContent(sequence + 4, content);
        builder.CloseElement();
    }

    /// <summary>
    /// Builds the six index panels: detail or index host, the two price tables, the image list, the
    /// static info panel, and the CP and SP lists.
    /// </summary>
    private void BuildIndexTabs(RenderTreeBuilder builder)
    {
        builder.OpenElement(110, "div");
        builder.AddAttribute(111, "class", "FxWhFl54 PlFmCt2");
        builder.AddAttribute(112, "id", "ItemData");
        builder.AddMarkupContent(113, IndexTabLinksMarkup);
        builder.OpenElement(114, "div");
        builder.AddAttribute(115, "id", "TabItemIndexCt");

        OpenPanel(builder, 116, "TabItemIndexCt0");
        builder.OpenElement(119, "div");
        builder.AddAttribute(120, "id", "ImDetails");
        // After a save, the saved record is shown. Otherwise the index host appears once the data
        // has loaded. Before either, the panel is an empty ImDetails div.
        if (ShowDetail && ItemDetailModel != null)
        {
            builder.OpenComponent<GenericDetail<item>>(121);
            builder.AddComponentParameter(122, "DetailModel", ItemDetailModel);
            builder.CloseComponent();
        }
        else if (_dataLoaded)
        {
            builder.OpenComponent<IndexHostItem>(123);
            builder.AddComponentParameter(124, "ModelType", typeof(item));
            builder.AddComponentParameter(125, "ClassName", ClassName);
            builder.AddComponentParameter(126, "CompId", comp.Id);
            builder.AddComponentParameter(127, "IsDeletedList", false);
            // The host receives ResetSearchFromIndex as a callback, and the reference capture that
            // follows fills _indexHost.
            builder.AddComponentParameter(128, "ResetSearchFromIndex", EventCallback.Factory.Create(this, ResetSearchFromIndex));
            builder.AddComponentReferenceCapture(129, value => _indexHost = (IndexHostItem)value);
            builder.CloseComponent();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(130, PanelGap);

        OpenPanel(builder, 131, "TabItemIndexCt1");
        BuildCostPriceTable(builder);
        builder.AddMarkupContent(150, "\r\n\r\n                ");
        BuildSellingPriceTable(builder);
        builder.CloseElement();
        builder.AddMarkupContent(170, PanelGap);

        OpenPanel(builder, 171, "TabItemIndexCt2");
        builder.OpenComponent<GenericImageList<itemimage>>(174);
        builder.AddComponentParameter(175, "Items", ImagesList);
        builder.AddComponentParameter(176, "GetImageUrl", new Func<itemimage, string>(image => image.Url));
        // Deletion is offered only to users in the Owner or Administrator role. The Title comes
        // from SavedItemName, not from the name being edited.
        builder.AddComponentParameter(177, "CanDelete", AuthContext.IsInRole("Owner") || AuthContext.IsInRole("Administrator"));
        builder.AddComponentParameter(178, "OnDelete", EventCallback.Factory.Create<itemimage>(this, DeleteImage));
        builder.AddComponentParameter(179, "Title", SavedItemName);
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(180, PanelGap);
        // InfoPanelMarkup is inserted between the image panel and the CP panel, keeping panel
        // order aligned with the link order.
        builder.AddMarkupContent(181, InfoPanelMarkup);

        OpenPanel(builder, 182, "TabItemIndexCt4");
        builder.OpenComponent<IndexCP>(185);
        builder.AddComponentParameter(186, "Model", Model1);
        builder.AddComponentParameter(187, "ItemId", RecordId);
        // IndexCP calls LoadEditCPDataAsyn with an id when a cost price entry is chosen. That call
        // replaces ItemModel and opens the Price CP edit tab.
        builder.AddComponentParameter(188, "LoadEditCPData", EventCallback.Factory.Create<string>(this, LoadEditCPDataAsyn));
        // Keyed on RecordId and the price saves, so moving to another item or saving a price
        // rebuilds the CP list rather than reusing its state.
        builder.SetKey((RecordId, _priceSaves));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(189, "\r\n            ");

        OpenPanel(builder, 190, "TabItemIndexCt5");
        builder.OpenComponent<IndexSP>(193);
        builder.AddComponentParameter(194, "Model", Model2);
        builder.AddComponentParameter(195, "ItemId", RecordId);
        builder.AddComponentParameter(196, "LoadEditSPData", EventCallback.Factory.Create<string>(this, LoadEditSPDataAsyn));
        // IndexSP uses the same key as IndexCP, so saving either price rebuilds both lists.
        builder.SetKey((RecordId, _priceSaves));
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Builds nine rows from _cpResult: cost before tax, amount discount, cash and scheme
    /// discounts, four tax rows and net cost price. Every value span id ends in Dv, and before any
    /// calculation the values are null and render empty.
    /// </summary>
    private void BuildCostPriceTable(RenderTreeBuilder builder)
    {
        OpenPriceTable(builder, 140, "ItemPricingDetail", "Item Cost Price - CP");
        AddValueRow(builder, "Cost Before Tax", "CPBeforeTaxDv", _cpResult?.CPBeforeTax);
        builder.AddMarkupContent(20, RowGap);
        AddValueRow(builder, "Amount Discount", "AmountDiscountPurchaseDv", _cpResult?.AmountDiscountPurchase);
        builder.AddMarkupContent(20, RowGap);
        AddPercentRow(builder, "Cash Discount - ", "CashDiscountPurchaseDv", _cpResult?.CashDiscountPurchase, "CashDiscountPurchaseAmtDv", _cpResult?.CashDiscountPurchaseAmt);
        builder.AddMarkupContent(20, RowGap);
        AddPercentRow(builder, "Scheme Or Other Discount - ", "SchemePurchaseDv", _cpResult?.SchemePurchase, "SchemePurchaseAmtDv", _cpResult?.SchemePurchaseAmt);
        builder.AddMarkupContent(20, RowGap);
        AddTaxRow(builder, "Tax1 - @ ", "TaxRate11Dv", _cpResult?.TaxRate11, "TaxOrder11Dv", _cpResult?.TaxOrder11, "TaxAmount11Dv", _cpResult?.TaxAmount11);
        builder.AddMarkupContent(20, RowGap);
        AddTaxRow(builder, "Tax2  - @ ", "TaxRate12Dv", _cpResult?.TaxRate12, "TaxOrder12Dv", _cpResult?.TaxOrder12, "TaxAmount12Dv", _cpResult?.TaxAmount12);
        builder.AddMarkupContent(20, RowGap);
        AddTaxRow(builder, "Tax3  - @ ", "TaxRate13Dv", _cpResult?.TaxRate13, "TaxOrder13Dv", _cpResult?.TaxOrder13, "TaxAmount13Dv", _cpResult?.TaxAmount13);
        builder.AddMarkupContent(20, RowGap);
        AddTaxRow(builder, "Tax4  - @ ", "TaxRate14Dv", _cpResult?.TaxRate14, "TaxOrder14Dv", _cpResult?.TaxOrder14, "TaxAmount14Dv", _cpResult?.TaxAmount14);
        builder.AddMarkupContent(20, RowGap);
        AddValueRow(builder, "Net Cost Price", "CPAfterTaxDv", _cpResult?.CPAfterTax);
        ClosePriceTable(builder);
    }

    /// <summary>
    /// Builds the selling price table from _spResult in the same nine-row layout as the cost table,
    /// using trade discount where the cost table has scheme discount.
    /// </summary>
    private void BuildSellingPriceTable(RenderTreeBuilder builder)
    {
        OpenPriceTable(builder, 160, "ItemSellingDetail", "Item Selling Prices - SP");
        AddValueRow(builder, "Selling Before Tax", "SRPBeforeTaxDv", _spResult?.SRPBeforeTax);
        builder.AddMarkupContent(20, RowGap);
        AddValueRow(builder, "Amount Discount", "SellingAmountDiscountDv", _spResult?.SellingAmountDiscount);
        builder.AddMarkupContent(20, RowGap);
        AddPercentRow(builder, "Cash Discount - ", "SPCashDiscDv", _spResult?.SPCashDisc, "SPCashDiscAmtDv", _spResult?.SPCashDiscAmt);
        builder.AddMarkupContent(20, RowGap);
        AddPercentRow(builder, "Trade Discount - ", "SellingTradeDiscountDv", _spResult?.SellingTradeDiscount, "SellingTradeDiscountAmtDv", _spResult?.SellingTradeDiscountAmt);
        builder.AddMarkupContent(20, RowGap);
        AddTaxRow(builder, "Tax1  - @ ", "TaxRate21Dv", _spResult?.TaxRate21, "TaxOrder21Dv", _spResult?.TaxOrder21, "TaxAmount21Dv", _spResult?.TaxAmount21);
        builder.AddMarkupContent(20, RowGap);
        AddTaxRow(builder, "Tax2  - @ ", "TaxRate22Dv", _spResult?.TaxRate22, "TaxOrder22Dv", _spResult?.TaxOrder22, "TaxAmount22Dv", _spResult?.TaxAmount22);
        builder.AddMarkupContent(20, RowGap);
        AddTaxRow(builder, "Tax3  - @ ", "TaxRate23Dv", _spResult?.TaxRate23, "TaxOrder23Dv", _spResult?.TaxOrder23, "TaxAmount23Dv", _spResult?.TaxAmount23);
        builder.AddMarkupContent(20, RowGap);
        AddTaxRow(builder, "Tax4  - @ ", "TaxRate24Dv", _spResult?.TaxRate24, "TaxOrder24Dv", _spResult?.TaxOrder24, "TaxAmount24Dv", _spResult?.TaxAmount24);
        builder.AddMarkupContent(20, RowGap);
        AddValueRow(builder, "Net Selling Price", "SRPAfterTaxDv", _spResult?.SRPAfterTax);
        ClosePriceTable(builder);
    }

    /// <summary>
    /// Opens the panel div without closing it, so the caller must add the matching CloseElement.
    /// Numbers sequence to sequence+2 are used.
    /// </summary>
    private static void OpenPanel(RenderTreeBuilder builder, int sequence, string id)
    {
        builder.OpenElement(sequence, "div");
        builder.AddAttribute(sequence + 1, "id", id);
        builder.AddAttribute(sequence + 2, "class", PanelClass);
    }

    /// <summary>
    /// Opens the section, margin div, table and tbody, which ClosePriceTable closes in reverse
    /// order. Numbers sequence to sequence+8 are used, that is 140 to 148 and 160 to 168.
    /// </summary>
    private static void OpenPriceTable(RenderTreeBuilder builder, int sequence, string sectionId, string title)
    {
        builder.OpenElement(sequence, "div");
        builder.AddAttribute(sequence + 1, "id", sectionId);
        builder.OpenElement(sequence + 2, "div");
        builder.AddAttribute(sequence + 3, "class", "Mn5");
        builder.AddMarkupContent(sequence + 4, $"<div class=\"Wh100p Pg5 FtSz16 FtWt600 TtAnCr CrBdTe\">{title}</div>\r\n                        ");
        builder.OpenElement(sequence + 5, "table");
        builder.AddAttribute(sequence + 6, "class", "Wh100p BrCeCe Br1 CrBrGy90Lt TeSd");
        builder.OpenElement(sequence + 7, "tbody");
        builder.AddAttribute(sequence + 8, "class", "VrAnTp");
    }

    private static void ClosePriceTable(RenderTreeBuilder builder)
    {
        builder.CloseElement(); // tbody
        builder.CloseElement(); // table
        builder.CloseElement(); // Mn5
        builder.CloseElement(); // section
    }

    /// <summary>
    /// Renders one row with a label cell and a value cell. A null value leaves the span empty.
    /// </summary>
    private static void AddValueRow(RenderTreeBuilder builder, string label, string valueId, object? value)
    {
        builder.OpenElement(0, "tr");
        builder.AddAttribute(1, "class", "Wh100p");
        builder.OpenElement(2, "td");
        builder.AddAttribute(3, "class", CellClass);
        builder.AddContent(4, label);
        builder.CloseElement();
        builder.AddMarkupContent(5, CellGap);
        AddValueCell(builder, 6, valueId, value);
        builder.CloseElement();
    }

    /// <summary>
    /// Example: a rate of 5 and an amount of 12.5 render "Cash Discount - 5%" in the first cell and
    /// "12.5" in the second. The label jumps from 5 to 8 because AddValueSpan uses three numbers.
    /// </summary>
    private static void AddPercentRow(RenderTreeBuilder builder, string label, string rateId, object? rate, string amountId, object? amount)
    {
        builder.OpenElement(0, "tr");
        builder.AddAttribute(1, "class", "Wh100p");
        builder.OpenElement(2, "td");
        builder.AddAttribute(3, "class", CellClass);
        builder.AddContent(4, label);
        AddValueSpan(builder, 5, rateId, rate);
        builder.AddContent(8, "%");
        builder.CloseElement();
        builder.AddMarkupContent(9, CellGap);
        AddValueCell(builder, 10, amountId, amount);
        builder.CloseElement();
    }

    /// <summary>
    /// Example: a rate of 18, an order of 1 and an amount of 9 render "Tax1 - @ 18% - Order 1" and
    /// then "9". The order number shows where this tax falls in the calculation.
    /// </summary>
    private static void AddTaxRow(RenderTreeBuilder builder, string label, string rateId, object? rate, string orderId, object? order, string amountId, object? amount)
    {
        builder.OpenElement(0, "tr");
        builder.AddAttribute(1, "class", "Wh100p");
        builder.OpenElement(2, "td");
        builder.AddAttribute(3, "class", CellClass);
        builder.AddContent(4, label);
        AddValueSpan(builder, 5, rateId, rate);
        builder.AddContent(8, "% - Order ");
        AddValueSpan(builder, 9, orderId, order);
        builder.CloseElement();
        builder.AddMarkupContent(12, CellGap);
        AddValueCell(builder, 13, amountId, amount);
        builder.CloseElement();
    }

    /// <summary>
    /// Wraps one value span in a styled td cell. Numbers sequence to sequence+4 are used, since the
    /// span starts at sequence+2.
    /// </summary>
    private static void AddValueCell(RenderTreeBuilder builder, int sequence, string id, object? value)
    {
        builder.OpenElement(sequence, "td");
        builder.AddAttribute(sequence + 1, "class", CellClass);
        AddValueSpan(builder, sequence + 2, id, value);
        builder.CloseElement();
    }

    /// <summary>
    /// Renders a span with the given id around the value. Its content is read when the render runs,
    /// so it always reflects the latest calculated result.
    /// </summary>
    private static void AddValueSpan(RenderTreeBuilder builder, int sequence, string id, object? value)
    {
        builder.OpenElement(sequence, "span");
        builder.AddAttribute(sequence + 1, "id", id);
        builder.AddContent(sequence + 2, value);
        builder.CloseElement();
    }
}
