/*
 * Hosts a paged list for a single ItemId. The list is loaded from the ItemCostPrice/CPList route
 * and shown inside an IndexDataCP built for the runtime ModelType through DynamicComponent. Each
 * request reads its JSON into a GenericPagedResult of ModelType, and
 * BuildPagingModelForBlazorHelper turns that into the model the child receives. The child calls
 * back into this host for table search, paging, refresh and reset, and every path writes its
 * result to PagedResult. PgNo, PgSize and _lastTableSearchArgs carry the current page and the last
 * search between calls, and _lastPagedResult keeps the last data on screen while PagedResult is
 * null.
 */
using CalteMex.Components.Base;
using CalteMex.Components.SearchData;
using PelmeNia.OtherMethods;
using PelmeNia.Pagination;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System.Net.Http.Json;
using System.Net.Security;
using System.Threading.Tasks;

namespace CalteMex.Components.PosSetupPages.Item
{
    public class IndexHostCP : BasePage
    {
        // ── Input ─────────────────────────────────────────────────────────────
        [Parameter] public Type ModelType { get; set; } = null!;
        [Parameter] public string ClassName { get; set; } = string.Empty;
        /// <summary>
        /// LoadIndexData does nothing while this is null. When it is set, it is sent both in the
        /// list route and in the table-search query.
        /// </summary>
        [Parameter] public string  ItemId      { get; set; } = null!;
        [Parameter] public EventCallback<string> LoadEditCPData { get; set; }
        [Parameter] public bool IsDeletedList { get; set; } = false;
        [Parameter] public object? PagedResult { get; set; }

        protected override void OnParametersSet()
        {
            // Caches any non-null page passed in by the parent, so a later render where
            // PagedResult is null still shows the last data instead of the loading message.
            if (PagedResult != null) _lastPagedResult = PagedResult;
        }

        private List<CsIndexSearch> SearchControls = new List<CsIndexSearch>();

        private int PgNo = 1;
        private int PgSize = 25;
        /// <summary>
        /// Saved so that a "TableList" page change can re-post the same search with new page
        /// values. ResetAndReload clears it.
        /// </summary>
        private TableSearchArgs? _lastTableSearchArgs = null;
        [Inject]private SearchEventService SearchEvents { get; set; } = default!;
        private object? _lastPagedResult = null;

        CsIndexSearch csIndexSearch = new CsIndexSearch();

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.AddMarkupContent(0, "\uFEFF");
            if (ModelType != null)
            {
                // A fresh PagedResult wins over the cache. When both are null, only the loading
                // message is rendered and no child is created.
                var data = PagedResult ?? _lastPagedResult;

                if (data == null)
                {
                    __builder.AddMarkupContent(1, "<div class=\"Pg10 CrBrTe\"><p>Loading data...</p></div>");
                    return;
                }
                __builder.OpenComponent<DynamicComponent>(2);
                // Closes the generic type at run time, so ModelType X gives IndexDataCP<X> as the
                // component to create.
                __builder.AddComponentParameter(3, "Type", typeof(IndexDataCP<>).MakeGenericType(ModelType));
                __builder.AddComponentParameter(4, "Parameters", BuildDynamicParams(data));
                // When the key changes, Blazor throws away the child and builds a new one instead
                // of updating it in place.
                __builder.SetKey(DynamicComponentKey);
                __builder.CloseComponent();
            }
        }

        /// <summary>
        /// Starts from a copy of DynamicParams and overrides Model with the data actually rendered,
        /// which may be the cached page, then adds LoadEditCPData. Each key must match a parameter
        /// that IndexDataCP&lt;T&gt; declares, or setting its parameters fails.
        /// </summary>
        private Dictionary<string, object?> BuildDynamicParams(object data)
        {
            var dict = new Dictionary<string, object?>(DynamicParams);
            dict["Model"] = data;
            dict["LoadEditCPData"] = LoadEditCPData;
            return dict;
        }

        /// <summary>
        /// Clears the saved search and the cached page and stores the new paging state before
        /// reloading. OnAuthReady is async void, so this method returns without waiting for the
        /// load to finish.
        /// </summary>
        public async Task ResetAndReload(int pageNo, int pageSize, bool isDeleted)
        {
            _lastTableSearchArgs = null;
            _lastPagedResult = null; // ✅ reset cache
            PgNo = pageNo;
            PgSize = pageSize;
            IsDeletedList = isDeleted;
            OnAuthReady();
        }

        protected override async void OnAuthReady()
        {
            // Reloads using the stored PgNo, PgSize, IsDeletedList and ItemId fields.
            await LoadIndexData(PgNo, PgSize, IsDeletedList,ItemId);
        }

        private async Task Refresh()
        {
            await LoadIndexData(PgNo, PgSize, IsDeletedList,ItemId);
        }

        /// <summary>
        /// Each new PagedResult object usually hashes differently, so a new page gives a new key
        /// and a rebuilt child. While PagedResult is null the key is "empty", even when cached data
        /// is shown.
        /// </summary>
        private string DynamicComponentKey =>
            PagedResult?.GetHashCode().ToString()
            ?? "empty";
        [Parameter] public EventCallback ResetSearchFromIndex { get; set; }

        /// <summary>
        /// A new dictionary is built on every read. Callbacks created with this as receiver make
        /// this host re-render after the child invokes them.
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

        BuildPagingModelForBlazorHelper _pagingHelper = new BuildPagingModelForBlazorHelper();

        /// <summary>
        /// The parameters PgNo and ItemId hide the fields of the same name, so this method never
        /// changes the stored page; callers set it first. The whole body is skipped when ItemId is
        /// null.
        /// </summary>
        public async Task LoadIndexData(int PgNo, int PageSize, bool IsDeleted, string ItemId)
        {
            if (ItemId != null) 
            {
                try
                {
                    IsDeletedList = IsDeleted;

                    // Before the request the loader is shown, then CT.ItCr and InitTable are
                    // invoked, in that order.
                    await JS.InvokeVoidAsync("ShowLoader");
                    await JS.InvokeVoidAsync("CT.ItCr");
                    await JS.InvokeVoidAsync("InitTable");

                    var clientFactory = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);

                    // ResponseHeadersRead lets GetAsync return once the headers arrive, so the
                    // body is streamed into the deserializer below rather than buffered first.
                    var response = await clientFactory
                        .GetAsync($"ItemCostPrice/CPList/{comp.Id}/{PageSize}/{PgNo}/{IsDeleted}/{ItemId}", HttpCompletionOption.ResponseHeadersRead);

                    // On failure the earlier page stays shown, and the loader is hidden before
                    // the error popup.
                    if (!response.IsSuccessStatusCode)
                    {
                        await JS.InvokeVoidAsync("HideLoader");
                        await JS.InvokeVoidAsync("PopUpError");
                        return;
                    }

                    var contentStream = await response.Content.ReadAsStreamAsync();

                    var genericPagedResultType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);

                    // Property names match case-insensitively, so camelCase JSON fills the
                    // PascalCase members of the runtime type.
                    var deserialized = await System.Text.Json.JsonSerializer.DeserializeAsync(
                        contentStream,
                        genericPagedResultType,
                        new System.Text.Json.JsonSerializerOptions
                        {
                            PropertyNameCaseInsensitive = true
                        });

                    // The tag travels in the paging model and comes back as CurrentSearchType in
                    // PaginationPgNo. There it picks which request to repeat: IsDeleted false
                    // gives "AllList", true gives "DeletedDataList".
                    string currentSearchType = "AllList";
                    if (IsDeleted == true)
                    {
                        currentSearchType = "DeletedDataList";
                    }

                    // The tuple is passed as (size, page), so page 2 at 25 rows is (25, 2).
                    PagedResult = await _pagingHelper.BuildPagingModelForBlazor(
                        deserialized,
                        (PageSize, PgNo),
                        comp.Id,
                        currentSearchType,
                        ModelType
                    );
                    // Updated here as well, because PagedResult is a parameter that a later parent
                    // render can overwrite with null.
                    _lastPagedResult = PagedResult;

                    // Hides the loader and queues a render of the new page, then re-runs the table
                    // scripts.
                    await JS.InvokeVoidAsync("HideLoader");
                    StateHasChanged();
                    await JS.InvokeVoidAsync("InitTable");
                    await JS.InvokeVoidAsync("CT.ItTlTp");
                }
                catch (Exception ex)
                {
                    // Any exception from the request, the deserialization or the scripts ends
                    // here. The loader is hidden, the error popup is shown, and the previous page
                    // stays.
                    _ = ex;
                    await JS.InvokeVoidAsync("HideLoader");
                    await JS.InvokeVoidAsync("PopUpError");
                }
            
            }
               

        }

        // ============================================================
        // Search By any Table Wise
        // ============================================================
        private async Task SearchTableWiseData(TableSearchArgs args)
        {
            // The page values and the search are stored before the request, so even a failed
            // search changes what later refreshes and page changes reload.
            PgNo = args.PageNumberSelected;
            PgSize = args.PageRecordSize;
            _lastTableSearchArgs = args;
            try
            {
            var clientFactory = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);

            // The search posts to the route for ClassName, and the body carries the column
            // criteria; the item id keeps it to this item's prices.
            HttpResponseMessage response = await clientFactory.PostAsJsonAsync(
                $"{ClassName}/TableSearch?PageSelectedNum={args.PageNumberSelected}&PageSize={args.PageRecordSize}&IsDeleted={IsDeletedList}&ItemId={ItemId}",
                args.Model
            );

            if (response.IsSuccessStatusCode)
            {
                var contentStream = await response.Content.ReadAsStreamAsync();

                var genericPagedResultType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);

                var deserialized = await System.Text.Json.JsonSerializer.DeserializeAsync(
                    contentStream,
                    genericPagedResultType,
                    new System.Text.Json.JsonSerializerOptions
                    {
                        PropertyNameCaseInsensitive = true
                    });

                // Tagged "TableList", so the next page change re-posts this search instead of
                // reloading the plain list.
                PagedResult = await _pagingHelper.BuildPagingModelForBlazor(
                    deserialized,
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
                // A non-success status only shows the popup, and PagedResult keeps its earlier
                // value.
                await JS.InvokeVoidAsync("PopUpError");
            }
            }
            catch (Exception)
            {
                await JS.InvokeVoidAsync("PopUpError");
            }

            // Runs on every path, including after a caught exception.
            StateHasChanged();
        }
        [Parameter] public EventCallback<CsPaging> Pagination { get; set; }

        /// <summary>
        /// Routes a page change by the tag the current result carries. For example, "TableList"
        /// with page 3 and size 50 writes 3 and 50 into the saved search and re-posts it. With no
        /// saved search, only PgNo and PgSize change. Any other tag is copied to a new CsPaging and
        /// handed to the parent's Pagination callback.
        /// </summary>
        private async Task PaginationPgNo(CsPaging csPaging)
        {
            PgNo = csPaging.PageNumberSelected;
            PgSize = csPaging.PageRecordSize;
            switch (csPaging.CurrentSearchType)
            {
                case "AllList":
                case "DeletedDataList":
                    // The deleted flag comes from IsDeletedList, not from the tag.
                    LoadIndexData(csPaging.PageNumberSelected, csPaging.PageRecordSize, IsDeletedList, ItemId);
                    break;

                case "TableList":
                    if (_lastTableSearchArgs == null) break;
                    _lastTableSearchArgs.PageNumberSelected = csPaging.PageNumberSelected;
                    _lastTableSearchArgs.PageRecordSize = csPaging.PageRecordSize;
                    await SearchTableWiseData(_lastTableSearchArgs);
                    break;

                default:
                    var data = new CsPaging
                    {
                        PageRecordSize = csPaging.PageRecordSize,
                        PageNumberSelected = csPaging.PageNumberSelected,
                        CurrentSearchType = csPaging.CurrentSearchType,
                    };
                    await Pagination.InvokeAsync(data);
                    break;
            }
        }



        public async Task OnBtnInDetail()
        {
             // Reloads the current page and filter, then re-renders.
             await LoadIndexData(PgNo, PgSize, IsDeletedList,ItemId);
            StateHasChanged();
        }
        public async Task OnBtnInIndexData()
        {
             // The "OnBtnInIndexData" entry in DynamicParams calls Refresh rather than this
             // method. This one also calls StateHasChanged after the load.
             await LoadIndexData(PgNo, PgSize, IsDeletedList,ItemId);
            StateHasChanged();
        }
    }
}
