/*
 * Hosts a tax index table whose row type is chosen at runtime. It fetches a page of rows from the
 * API named for ClassName and deserializes them into GenericPagedResult over ModelType. The paging
 * helper turns that into a model, and a DynamicComponent renders it as PIndexDataTax over the same
 * type. The table reports back through the callbacks in DynamicParams: searches post to
 * TableSearch, page changes are routed by the search type stamped on the result, and button
 * callbacks reload the list. PgNo, PgSize and IsDeletedList are shared by every reload, while
 * _lastTableSearchArgs and _lastPagedResult let paging and parent renders reuse the latest search
 * and list.
 */
using CalteMex.Components.Base;
using CalteMex.Components.PosSetupPages.Tax;
using CalteMex.Components.SearchData;
using PelmeNia.Pagination;
using PelmeNia.OtherMethods;
using Microsoft.AspNetCore.Components;
using System.Net.Http.Json;
using System.Text.Json;

namespace CalteMex.Components.PosSetupPages.Tax;

public partial class MIndexHostTax : BasePage
{
    [Parameter]
    public string ClassName { get; set; } = string.Empty;
    [Inject]
    private SearchEventService SearchEvents { get; set; } = default!;
    List<CsIndexSearch> SearchControls = new List<CsIndexSearch>();

    /// <summary>
    /// Latest table search, replayed with a new page when the pager reports TableList; it is null
    /// until a search runs and again after ResetAndReload.
    /// </summary>
    TableSearchArgs? _lastTableSearchArgs;
    /// <summary>
    /// Last non-null result, which rendering falls back to when the PagedResult parameter arrives
    /// empty.
    /// </summary>
    object? _lastPagedResult;

    [Parameter] public Type ModelType { get; set; } = null!;
    [Parameter] public bool IsDeletedList { get; set; } = false;
    [Parameter] public object? PagedResult { get; set; }

    protected override void OnParametersSet()
    {
        // Only a non-null parameter replaces the cache, so a parent render that passes null leaves
        // the last list on screen.
        if (PagedResult != null)
            _lastPagedResult = PagedResult;
    }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // Without ModelType nothing renders, since both the table type and the deserialization
        // target are built from it.
        if (ModelType != null)
        {
            // Always render the table once we have any paged data (current or cached from search)
            var effectivePagedResult = PagedResult ?? _lastPagedResult;
            if (effectivePagedResult == null)
            {
                __builder.AddMarkupContent(0, "<div class=\"Pg10 CrBrTe\"><p>Loading data...</p></div>");
            }
            else
            {
                __builder.OpenComponent<DynamicComponent>(1);
                // Closes the generic table over the runtime row type, so the same host serves any
                // ModelType it is given.
                __builder.AddComponentParameter(2, nameof(DynamicComponent.Type), typeof(PIndexDataTax<>).MakeGenericType(ModelType));
                __builder.AddComponentParameter(3, nameof(DynamicComponent.Parameters), BuildDynamicParams(effectivePagedResult));
                // Key on PagedResult's hash so Blazor always re-creates the table with fresh dynamic data
                __builder.SetKey(DynamicComponentKey);
                __builder.CloseComponent();
            }
        }
    }

    /// <summary>
    /// Copies the shared callback set and replaces Model with the effective result, because
    /// DynamicParams reads PagedResult, which is null when only the cached result exists.
    /// </summary>
    private Dictionary<string, object?> BuildDynamicParams(object data)
    {
        var dict = new Dictionary<string, object?>(DynamicParams);
        dict["Model"] = data;
        return dict;
    }

    /// <summary>
    /// Clears the cached search and list, so later TableList paging does nothing until a new search
    /// runs, then reloads with the given page, size and deleted flag.
    /// </summary>
    public async Task ResetAndReload(int pageNo, int pageSize, bool isDeleted)
    {
        _lastTableSearchArgs = null;
        _lastPagedResult = null;
        PgNo = pageNo;
        PgSize = pageSize;
        IsDeletedList = isDeleted;
        OnAuthReady();
    }
    protected override async void OnAuthReady() => await LoadIndexData(PgNo, PgSize, IsDeletedList);

    private async Task Refresh()
    {
        await LoadIndexData(PgNo, PgSize, IsDeletedList);
    }

    /// <summary>
    /// When PagedResult is null but the cached result is shown, the key is the fixed string empty.
    /// </summary>
    private string DynamicComponentKey => PagedResult?.GetHashCode().ToString() ?? "empty";

    [Parameter] public EventCallback ResetSearchFromIndex { get; set; }

    /// <summary>
    /// Built anew on each read, so each render hands the table callbacks bound to this component;
    /// the Model entry here is overwritten in BuildDynamicParams.
    /// </summary>
    private Dictionary<string, object?> DynamicParams => new()
    {
        { "Model", PagedResult },
        { "IsDeletedList", IsDeletedList},
        { "ResetSearch", EventCallback.Factory.Create(this, ResetSearchFromIndex) },
        { "TableSearch", EventCallback.Factory.Create<TableSearchArgs>(this, SearchTableWiseData) },
        { "PaginationPgNo", EventCallback.Factory.Create<CsPaging>(this, PaginationPgNo) },
        { "OnBtnInIndexData", EventCallback.Factory.Create(this, Refresh) },
        { "OnBtnInDetail", EventCallback.Factory.Create(this, OnBtnInDetail) },
    };

    public async Task LoadIndexData(int PgNo, int PageSize, bool IsDeleted)
    {
        try
        {
            IsDeletedList = IsDeleted;
            await JS.InvokeVoidAsync("ShowLoader");
            await JS.InvokeVoidAsync("CT.ItCr");
            await JS.InvokeVoidAsync("InitTable");

            var client = await ApiFactory.CreateClient(GetApiName(ClassName));
            // Segments run ClassName/Index/{comp.Id}/{PageSize}/{PgNo}/{IsDeleted}, so page 2 of
            // 25 rows that are not deleted gives .../25/2/False, since a bool interpolates as True
            // or False.
            var response = await client.GetAsync($"{ClassName}/Index/{comp.Id}/{PageSize}/{PgNo}/{IsDeleted}");
            // A failed status returns before PagedResult changes, so the previous list stays.
            if (!response.IsSuccessStatusCode)
            {
                await JS.InvokeVoidAsync("PopUpError");
                return;
            }

            var stream = await response.Content.ReadAsStreamAsync();

            // Deserialize directly into GenericPagedResult<T> — no wrapping needed
            var pagedResultType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);
            var data = await JsonSerializer.DeserializeAsync(
                stream, pagedResultType, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

            // The search type goes into the paging model, and PaginationPgNo switches on these
            // same values to choose how the next page is fetched.
            var CsSearchType = "AllList";
            if (IsDeleted) CsSearchType = "DeletedDataList";

            PagedResult = await _pagingHelper.BuildPagingModelForBlazor(
                data, (PageSize, PgNo), comp.Id, CsSearchType, ModelType);
            // Kept as the fallback too, so a parent render that passes no result keeps this list.
            _lastPagedResult = PagedResult;

            await JS.InvokeVoidAsync("HideLoader");
            // Queues the render before the later JS calls, so they run against the updated
            // component.
            StateHasChanged();
            await JS.InvokeVoidAsync("InitTable");
            await JS.InvokeVoidAsync("CT.ItTlTp");
        }
        catch (Exception ex)
        {
            _ = ex;
            await JS.InvokeVoidAsync("PopUpError");
        }
    }

    private async Task SearchTableWiseData(TableSearchArgs args)
    {
        PgNo = args.PageNumberSelected;
        PgSize = args.PageRecordSize;
        // Stored before the request, so later page changes replay this search even if this call
        // fails.
        _lastTableSearchArgs = args;

        try
        {
        var client = await ApiFactory.CreateClient(GetApiName(ClassName));
        // Page and size come from args and the deleted flag from the component, while args.Model
        // is sent as the JSON body.
        var response = await client.PostAsJsonAsync(
            $"{ClassName}/TableSearch?PageSelectedNum={args.PageNumberSelected}&PageSize={args.PageRecordSize}&IsDeleted={IsDeletedList}",
            args.Model);

        if (response.IsSuccessStatusCode)
        {
            var stream = await response.Content.ReadAsStreamAsync();
            var pagedResultType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);
            var data = await JsonSerializer.DeserializeAsync(
                stream, pagedResultType, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

            PagedResult = await _pagingHelper.BuildPagingModelForBlazor(
                data, (args.PageRecordSize, args.PageNumberSelected), comp.Id, "TableList", ModelType);

            await JS.InvokeVoidAsync("HideLoader");
            StateHasChanged();
            await JS.InvokeVoidAsync("CT.ItTlTp");
            await JS.InvokeVoidAsync("InitTable");
        }
        else
        {
            await JS.InvokeVoidAsync("PopUpError");
        }
        }
        catch (Exception)
        {
            await JS.InvokeVoidAsync("PopUpError");
        }

        // Runs on every path, failures included.
        StateHasChanged();
    }

    [Parameter]
    public EventCallback<CsPaging> Pagination { get; set; }
    private async Task PaginationPgNo(CsPaging csPaging)
    {
        PgNo = csPaging.PageNumberSelected;
        PgSize = csPaging.PageRecordSize;

        switch (csPaging.CurrentSearchType)
        {
            case "AllList":
            case "DeletedDataList":
                LoadIndexData(csPaging.PageNumberSelected, csPaging.PageRecordSize, IsDeletedList);
                break;

            case "TableList":
                // With no prior search there is nothing to replay, though PgNo and PgSize already
                // hold the new values.
                if (_lastTableSearchArgs == null)
                {
                    break;
                }
                // Changes the stored args in place, so the replay keeps the original search model
                // and alters only the page and size.
                _lastTableSearchArgs.PageNumberSelected = csPaging.PageNumberSelected;
                _lastTableSearchArgs.PageRecordSize = csPaging.PageRecordSize;
                await SearchTableWiseData(_lastTableSearchArgs);
                break;

            // Unrecognised search types are handed to the parent as a copy through the Pagination
            // callback.
            default:
                CsPaging paging = new CsPaging()
                {
                    PageRecordSize = csPaging.PageRecordSize,
                    PageNumberSelected = csPaging.PageNumberSelected,
                    CurrentSearchType = csPaging.CurrentSearchType,
                };
                await Pagination.InvokeAsync(paging);
                break;
        }
    }

    /// <summary>
    /// Both button handlers reload with the current PgNo, PgSize and IsDeletedList; DynamicParams
    /// wires OnBtnInDetail directly, while OnBtnInIndexData is mapped to Refresh instead.
    /// </summary>
    public async Task OnBtnInDetail()
    {
        await LoadIndexData(PgNo, PgSize, IsDeletedList);
        StateHasChanged();
    }
    public async Task OnBtnInIndexData()
    {
        await LoadIndexData(PgNo, PgSize, IsDeletedList);
        StateHasChanged();
    }
        CsIndexSearch csIndexSearch = new CsIndexSearch();
        /// <summary>
        /// Paging starts at page 1 with 25 rows; search and paging update these, and every reload
        /// reads them.
        /// </summary>
        private int PgNo = 1;
        private int PgSize = 25;

        private readonly BuildPagingModelForBlazorHelper _pagingHelper = new();
}
