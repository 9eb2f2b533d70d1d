/*
 * Shows a paged grid for a model type chosen at runtime. It fetches either index pages or
 * table-search pages from an API, turns each into a paging model, and renders a generic data
 * component closed over ModelType, with callbacks wired back into this class. The last page built
 * is cached and put back into PagedResult on each parameter set, so only a new page from the
 * parent replaces it. Each page carries a search-type tag, and paging requests use it to choose
 * between an index reload, replaying the last table search, or the parent's Pagination callback.
 */
using CalteMex.Components.Base;
using CalteMex.Components.SearchData;
using PelmeNia;
using PelmeNia.OtherMethods;
using PelmeNia.Pagination;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace CalteMex.Components.GlobalPosSetup.GlobalTax;
/// <summary>
/// IndexHostGlobalTax component.
/// </summary>
public class IndexHostGlobalTax : BasePage
{
    [Parameter]
    public string ClassName { get; set; } = string.Empty;
    List<CsIndexSearch> SearchControls = [];

    /// <summary>
    /// These start at page 1 with 25 rows. Table searches and paging update them, so Refresh and
    /// the detail or index buttons reload the page currently shown.
    /// </summary>
    int PgNo = 1;
    int PgSize = 25;
    /// <summary>
    /// Kept so that paging a table search resends the same filter with a new page. ResetAndReload
    /// clears it.
    /// </summary>
    TableSearchArgs? _lastTableSearchArgs;
    CsIndexSearch csIndexSearch = new();
    readonly BuildPagingModelForBlazorHelper _pagingHelper = new();

    [Parameter] public Type ModelType { get; set; } = default!;
    [Parameter] public bool IsDeletedList { get; set; } = default!;

    [Parameter]
    public object PagedResult { get; set; } = default!;

    /// <summary>
    /// This is the page actually rendered. _parentPagedResult remembers the parent's last page by
    /// reference only, so a changed parent page can be detected.
    /// </summary>
    object _lastPagedResult = null!;
    object _parentPagedResult = null!;

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // No generic component can be built without a model type, so nothing renders.
        if (ModelType is null)
            return;

        var data = PagedResult ?? _lastPagedResult;

        if (data is null)
        {
            __builder.AddMarkupContent(0, "<div class=\"Pg10 CrBrTe\"><p>Loading data...</p></div>");
            return;
        }

        __builder.OpenComponent<DynamicComponent>(1);
        // For a model type X this builds IndexDataGlobalTax<X>.
        __builder.AddComponentParameter(2, "Type", typeof(IndexDataGlobalTax<>).MakeGenericType(ModelType));
        __builder.AddComponentParameter(3, "Parameters", (IDictionary<string, object?>)BuildDynamicParams(data));
        // The key comes from the page object's hash, so a new page makes Blazor recreate the
        // component instead of reusing it.
        __builder.SetKey(DynamicComponentKey);
        __builder.CloseComponent();
    }

    protected override void OnParametersSet()
    {
        // The parent passes its own search page (or null) on every render: only a new one
        // replaces the page shown, otherwise the page last loaded here stays, so a parent
        // re-render does not blank the grid or bring back an old search.
        if (PagedResult != null && !ReferenceEquals(PagedResult, _parentPagedResult))
            _parentPagedResult = _lastPagedResult = PagedResult;
        PagedResult = _lastPagedResult;
    }

    /// <summary>
    /// Copies DynamicParams and overwrites Model with data, which may be the cached page when
    /// PagedResult is null.
    /// </summary>
    private Dictionary<string, object?> BuildDynamicParams(object data) => new(DynamicParams) { ["Model"] = data };

    public async Task ResetAndReload(int pageNo, int pageSize, bool isDeleted)
    {
        _lastTableSearchArgs = null;
        // Clearing the cache means the next OnParametersSet without a new parent page leaves
        // PagedResult null, so the loading text shows until the load completes.
        _lastPagedResult = null!;
        PgNo = pageNo;
        PgSize = pageSize;
        IsDeletedList = isDeleted;
        // OnAuthReady is async void, so this method finishes before the load does.
        OnAuthReady();
    }

    protected override async void OnAuthReady()
    {
        // LoadIndexData catches its own exceptions, so none escape this async void method.
        await LoadIndexData(PgNo, PgSize, IsDeletedList);
    }

    private async Task Refresh() => await LoadIndexData(PgNo, PgSize, IsDeletedList);

    /// <summary>
    /// Gives the key "empty" until a page exists.
    /// </summary>
    private string DynamicComponentKey => PagedResult?.GetHashCode().ToString() ?? "empty";

    [Parameter] public EventCallback ResetSearchFromIndex { get; set; }

    /// <summary>
    /// This is rebuilt on every access, so each render gets fresh callbacks bound to this
    /// component.
    /// </summary>
    private Dictionary<string, object?> DynamicParams =>
        new()
        {
            ["Model"] = PagedResult,
            ["IsDeletedList"] = IsDeletedList,
            ["ResetSearch"] = EventCallback.Factory.Create(this, ResetSearchFromIndex),
            ["TableSearch"] = EventCallback.Factory.Create<TableSearchArgs>(this, SearchTableWiseData),
            ["PaginationPgNo"] = EventCallback.Factory.Create<CsPaging>(this, PaginationPgNo),
            ["OnBtnInIndexData"] = EventCallback.Factory.Create(this, Refresh),
            ["OnBtnInDetail"] = EventCallback.Factory.Create(this, OnBtnInDetail)
        };

    [Inject] private SearchEventService SearchEvents { get; set; } = default!;

    /// <summary>
    /// The parameters shadow the PgNo field and are not written back to it, so callers set the
    /// field first. For example, page 2 of 25 rows with IsDeleted false requests .../25/2/False.
    /// </summary>
    public async Task LoadIndexData(int PgNo, int PageSize, bool IsDeleted)
    {
        try
        {
            IsDeletedList = IsDeleted;
            await JS.InvokeVoidAsync("ShowLoader");
            await JS.InvokeVoidAsync("CT.ItCr");
            await JS.InvokeVoidAsync("InitTable");
            var api = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            var responseMessage = await api.GetAsync($"{ClassName}/Index/{comp.Id}/{PageSize}/{PgNo}/{IsDeleted}");
            if (!responseMessage.IsSuccessStatusCode)
            {
                await JS.InvokeVoidAsync("PopUpError");
                return;
            }
            var stream = await responseMessage.Content.ReadAsStreamAsync();
            // The element type is known only at runtime, so the result is deserialized into the
            // closed GenericPagedResult type with case-insensitive property names.
            var genericType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);

            var deserializedResult = await System.Text.Json.JsonSerializer.DeserializeAsync(
                stream,
                genericType,
                new System.Text.Json.JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true,
                });

            // PaginationPgNo switches on this tag to decide how the next page is fetched.
            string currentSearch = "AllList";
            if (IsDeleted) currentSearch = "DeletedDataList";
            // Assigning both fields lets OnParametersSet keep this page across parent re-renders.
            _lastPagedResult = PagedResult = await _pagingHelper.BuildPagingModelForBlazor(deserializedResult, (PageSize, PgNo), comp.Id, currentSearch, ModelType);
            await JS.InvokeVoidAsync("HideLoader");
            StateHasChanged();
            await JS.InvokeVoidAsync("InitTable");
            await JS.InvokeVoidAsync("CT.ItTlTp");
        }
        catch (Exception e)
        {
            _ = e;
            await JS.InvokeVoidAsync("PopUpError");
            return;
        }
    }

    private async Task SearchTableWiseData(TableSearchArgs args)
    {
        // Page and size are stored before the request, so a later refresh targets them even if the
        // search fails.
        PgNo = args.PageNumberSelected;
        PgSize = args.PageRecordSize;
        _lastTableSearchArgs = args;
        try
        {
        var api = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
        // The filter model goes in the body; the page and the deleted flag go in the query string.
        var responseMessage = await api.PostAsJsonAsync($"{ClassName}/TableSearch?PageSelectedNum={args.PageNumberSelected}&PageSize={args.PageRecordSize}&IsDeleted={IsDeletedList}", args.Model);
        if (responseMessage.IsSuccessStatusCode)
        {
            var stream = await responseMessage.Content.ReadAsStreamAsync();
            var genericType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);
            var deserializedResult = await System.Text.Json.JsonSerializer.DeserializeAsync(
                stream,
                genericType,
                new System.Text.Json.JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true,
                });
            // The "TableList" tag routes later paging back to this method.
            _lastPagedResult = PagedResult = await _pagingHelper.BuildPagingModelForBlazor(deserializedResult, (args.PageRecordSize, args.PageNumberSelected), comp.Id, "TableList", ModelType);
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
        // A render is requested whatever the outcome.
        StateHasChanged();
    }

    [Parameter] public EventCallback<CsPaging> Pagination { get; set; } = default!;

    private async Task PaginationPgNo(CsPaging csPaging)
    {
        PgNo = csPaging.PageNumberSelected;
        PgSize = csPaging.PageRecordSize;

        switch (csPaging.CurrentSearchType)
        {
            // Full index reloads
            case "AllList":
            case "DeletedDataList":
                // This call is not awaited, so paging returns before the load finishes. The
                // deleted flag comes from the component, not from the tag.
                _ = LoadIndexData(csPaging.PageNumberSelected, csPaging.PageRecordSize, IsDeletedList);
                break;
            case "TableList":
                // Without a stored search, a TableList paging request does nothing.
                if (_lastTableSearchArgs is null) break;
                // The stored args are changed in place, so later paging keeps the new page number
                // and size.
                _lastTableSearchArgs.PageNumberSelected = csPaging.PageNumberSelected;
                _lastTableSearchArgs.PageRecordSize = csPaging.PageRecordSize;
                await SearchTableWiseData(_lastTableSearchArgs);
                break;
            default:
                // Any other search type is forwarded to the parent as a new CsPaging copy.
                var cspaging = new CsPaging
                {
                    PageRecordSize = csPaging.PageRecordSize,
                    PageNumberSelected = csPaging.PageNumberSelected,
                    CurrentSearchType = csPaging.CurrentSearchType,
                };

                await Pagination.InvokeAsync(cspaging);
                break;
        }
    }

    public async Task OnBtnInDetail()
    {
        // Reloads the current page once a detail action finishes.
        await LoadIndexData(PgNo, PgSize, IsDeletedList);
        StateHasChanged();
    }

    public async Task OnBtnInIndexData()
    {
        // Reloads the current page with the current deleted flag, then asks for a render.
        await LoadIndexData(PgNo, PgSize, IsDeletedList);
        StateHasChanged();
    }
}
