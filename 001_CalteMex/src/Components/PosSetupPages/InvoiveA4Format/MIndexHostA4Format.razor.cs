/*
 * Shows a paged list for a model type chosen at runtime. Pages come from an API addressed by
 * ClassName: the JSON is read as GenericPagedResult of ModelType, passed through the paging
 * helper, and rendered by PIndexDataA4Format closed over ModelType inside a DynamicComponent. The
 * child's callbacks for table search, page change and refresh come back to LoadIndexData or
 * SearchTableWiseData, which replace the cached page. OnParametersSet keeps that locally loaded
 * page from being undone by the parent's parameters, and clears everything when ClassName changes.
 * JS interop calls show and hide a loader and set the table up again around each load.
 */
using CalteMex.Components.Base;
using CalteMex.Components.SearchData;
using PelmeNia.OtherMethods;
using PelmeNia.Pagination;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System.Net.Http.Json;
using System.Text.Json;

namespace CalteMex.Components.PosSetupPages.InvoiveA4Format;

public class MIndexHostA4Format : CalteMex.Components.Base.BasePage
{
    [Inject] private SearchEventService SearchEvents { get; set; } = null!;
    [Parameter] public string ClassName { get; set; } = string.Empty;

    List<CsIndexSearch> SearchControls = new List<CsIndexSearch>();
    /// <summary>
    /// Current page number and size, reused by Refresh, OnBtnInDetail and OnAuthReady, and set back
    /// to 1 and 25 when ClassName changes.
    /// </summary>
    private int PgNo = 1;
    private int PgSize = 25;
    readonly CalteMex.Components.Base.BuildPagingModelForBlazorHelper _pagingHelper = new CalteMex.Components.Base.BuildPagingModelForBlazorHelper();
    CsIndexSearch csIndexSearch = new CsIndexSearch();

    #region Index Formatting

    // Render Tree  
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // The child's type is built from ModelType, so nothing renders until it is set.
        if (ModelType is not null)
        {

            //Rendering
            object? pagedResultToRender = PagedResult ?? _lastPagedResult;

            // Falls back to the cached page, so a placeholder shows only until a first page
            // exists.
            if (pagedResultToRender is null)
            {
                __builder.AddMarkupContent(0, "<div class=\"Pg10 CrBrTe\"><p>Loading data...</p></div>");
                return;
            }

            __builder.OpenComponent<DynamicComponent>(1);
            // With ModelType X, the child rendered is PIndexDataA4Format<X>.
            __builder.AddComponentParameter(2, "Type", typeof(PIndexDataA4Format<>).MakeGenericType(ModelType));
            __builder.AddComponentParameter(3, "Parameters", BuildDynamicParams(pagedResultToRender));
            // The key includes the page object's hash code, so a new page object gives a new child
            // instance rather than an update of the old one.
            __builder.SetKey(DynamicComponentKey);
            __builder.CloseComponent();
        }
    }

    // DynamicComponent "Type" param (closed generic)
    [Parameter] public Type ModelType { get; set; } = null!;
    [Parameter] public bool IsDeletedList { get; set; } = false;

    [Parameter] public object PagedResult { get; set; } = null!;
    // Track ClassName changes in OnParametersSet
    private string? _previousClassName;
    /// <summary>
    /// Kept so that paging in "TableList" mode repeats the same search with only the page number
    /// and size changed.
    /// </summary>
    private TableSearchArgs? _lastTableSearchArgs;
    /// <summary>
    /// Most recent page, whether loaded here or accepted from the parent; it is what gets rendered
    /// across parent renders.
    /// </summary>
    private object? _lastPagedResult;
    /// <summary>
    /// Last PagedResult reference the parent sent, compared by reference to spot a page not seen
    /// before.
    /// </summary>
    private object? _sentPagedResult;

    protected override void OnParametersSet()
    {
        // _previousClassName starts null, so the first call always takes this branch, and a page
        // sent with the first parameters is dropped until the parent sends a different one.
        if (_previousClassName != ClassName)
        {
            _previousClassName = ClassName;
            // Reset only on class change
            _lastPagedResult = null;
            _lastTableSearchArgs = null;
            PagedResult = null!;
            PgNo = 1;
            PgSize = 25;
        }
        else
        {
            // The parent re-sends its own last page (or null) on each of its renders. Only a page
            // it has not sent before replaces the one shown here, so a later load or table search
            // in this host is not undone by a parent render.
            if (PagedResult != _sentPagedResult)
            {
                _sentPagedResult = PagedResult;
                if (PagedResult is not null)
                {
                    _lastPagedResult = PagedResult;
                }
            }
            // Always replaced by the cache, so a null sent by the parent does not blank the shown
            // page.
            PagedResult = _lastPagedResult!;
        }
    }

    // DynamicComponent "Parameters" dictionary — params already closed at runtime
    private Dictionary<string, object> BuildDynamicParams(object data) =>
        new(DynamicParams) { ["Model"] = data };

    /// <summary>
    /// OnAuthReady is async void, so the load it starts is not awaited and this method returns
    /// before the data arrives.
    /// </summary>
    public async Task ResetAndReload(int pageNo, int pageSize, bool isDeleted)
    {
        // Clear all paged result caches so no stale data is served
        _lastTableSearchArgs = null;
        _lastPagedResult = null;
        PgNo = pageNo;
        PgSize = pageSize;
        IsDeletedList = isDeleted;
        OnAuthReady();
    }

    /// <summary>
    /// Loads using the current page number, page size and deleted flag.
    /// </summary>
    protected override async void OnAuthReady()
    {
        await LoadIndexData(PgNo, PgSize, IsDeletedList);
    }

    /// <summary>
    /// Wired to the child's OnBtnInIndexData callback to reload the page now shown.
    /// </summary>
    private async Task Refresh()
    {
        await LoadIndexData(PgNo, PgSize, IsDeletedList);
    }

    // Unique key prevents DynamicComponent from caching stale render-fragment
    private string DynamicComponentKey =>
        $"{ClassName}_{ModelType?.FullName}_{PagedResult?.GetHashCode()}";

    // EventCallback for clearing/rerendering child state
    [Parameter] public EventCallback ResetSearchFromIndex { get; set; }

    // "Parameters" dictionary for runtime instantiation
    private Dictionary<string, object> DynamicParams => new()
    {
        ["Model"] = PagedResult!,
        ["IsDeletedList"] = IsDeletedList,

        ["ResetSearch"] = EventCallback.Factory.Create(this, ResetSearchFromIndex),
        ["TableSearch"] = EventCallback.Factory.Create<TableSearchArgs>(this, SearchTableWiseData),
        ["PaginationPgNo"] = EventCallback.Factory.Create<CsPaging>(this, PaginationPgNo),
        ["OnBtnInIndexData"] = EventCallback.Factory.Create(this, Refresh),
        ["OnBtnInDetail"] = EventCallback.Factory.Create(this, OnBtnInDetail)
    };
    #endregion
    /// <summary>
    /// The PgNo parameter hides the field of the same name, so this method does not update the
    /// stored page number; callers set PgNo and PgSize first.
    /// </summary>
    public async Task LoadIndexData(int PgNo,int PageSize, bool IsDeleted)
    {
        try
        {
            IsDeletedList = IsDeleted;

            await JS.InvokeVoidAsync("ShowLoader");
            await JS.InvokeVoidAsync("CT.ItCr");
            await JS.InvokeVoidAsync("InitTable");
            HttpClient client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            // With ClassName "X", comp.Id 7, page size 25, page 2 and IsDeleted false, the request
            // is "X/Index/7/25/2/False".
            var response = await client.GetAsync($"{ClassName}/Index/{comp.Id}/{PageSize}/{PgNo}/{IsDeleted}");
            if (!response.IsSuccessStatusCode)
            {
                // Returns early, so the previously shown page stays in place.
                await JS.InvokeVoidAsync("PopUpError"); return;
            }

            Stream open = await response.Content.ReadAsStreamAsync();
            // The response type is built at runtime because ModelType is only known as a Type
            // value.
            Type sType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);

            object result = (await JsonSerializer.DeserializeAsync(open, sType, new JsonSerializerOptions { PropertyNameCaseInsensitive = true }))!;

            // This tag travels in the paging model; the child sends it back in CsPaging, and
            // PaginationPgNo uses it to pick the reload path.
            string CurrentSearchType = "AllList";
            if (IsDeleted == true)
            {
                CurrentSearchType = "DeletedDataList";
            }
            // Both are set, so the next OnParametersSet keeps this page instead of the parent's.
            PagedResult = _lastPagedResult = await _pagingHelper.BuildPagingModelForBlazor(
                result,
                (PageSize, PgNo),
                comp.Id,
                CurrentSearchType,
                ModelType
            );

            await JS.InvokeVoidAsync("HideLoader");
            StateHasChanged();
            await JS.InvokeVoidAsync("InitTable");
            await JS.InvokeVoidAsync("CT.ItTlTp");

        }

        catch (Exception ex)
        {
            // Any exception, including a failed deserialization, shows the same error popup and
            // leaves the previous page in place.
            await JS.InvokeVoidAsync("PopUpError");
        }
    }


    /// <summary>
    /// The arguments are recorded before the request, so later paging repeats this search even if
    /// the request fails.
    /// </summary>
    private async Task SearchTableWiseData(TableSearchArgs args)
    {
        PgNo = args.PageNumberSelected;
        PgSize = args.PageRecordSize;
        _lastTableSearchArgs = args;
        try
        {
        HttpClient client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
        // The search filters in args.Model go in the POST body, while the page, size and deleted
        // flag go in the query string.
        var response = await client.PostAsJsonAsync($"{ClassName}/TableSearch?PageSelectedNum={args.PageNumberSelected}&PageSize={args.PageRecordSize}&IsDeleted={IsDeletedList}", args.Model);

        if (response.IsSuccessStatusCode)
        {
            Stream open = await response.Content.ReadAsStreamAsync();
            Type sType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);

            object result = (await JsonSerializer.DeserializeAsync(open, sType, new JsonSerializerOptions { PropertyNameCaseInsensitive = true }))!;

            // Tagged "TableList", so later page changes go through the recorded search.
            PagedResult = _lastPagedResult = await _pagingHelper.BuildPagingModelForBlazor(
                result,
                (args.PageRecordSize, args.PageNumberSelected),
                comp.Id,
                "TableList",
                ModelType
            );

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

        // Runs after success and after failure.
        StateHasChanged();
    }

    [Parameter] public EventCallback<CsPaging> Pagination { get; set; }

    /// <summary>
    /// Chooses how to fetch the requested page from the search type that the current page was
    /// tagged with.
    /// </summary>
    private async Task PaginationPgNo(CsPaging csPaging)
    {
        PgNo = csPaging.PageNumberSelected;
        PgSize = csPaging.PageRecordSize;
        switch (csPaging.CurrentSearchType)
        {
            case "AllList":
            case "DeletedDataList":
                // Not awaited, so this returns while the load is still running.
                _ = LoadIndexData(csPaging.PageNumberSelected, csPaging.PageRecordSize, IsDeletedList);
                break;

            case "TableList":
                // If no search is recorded, for example after a class change or ResetAndReload,
                // the page request is ignored.
                if (_lastTableSearchArgs != null)
                {
                    _lastTableSearchArgs.PageNumberSelected = csPaging.PageNumberSelected;
                    _lastTableSearchArgs.PageRecordSize = csPaging.PageRecordSize;
                    await SearchTableWiseData(_lastTableSearchArgs);
                }
                break;

            // Any other search type is handed to the parent's Pagination callback as a fresh
            // CsPaging copy.
            default:
                CsPaging paging = new()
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
    /// Reloads the current page with the stored page number, size and deleted flag.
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
}
