/*
 * Loads pages of one item's cost-price records from an API and shows them through a
 * DynamicComponent that closes IndexDataGlobalCP<> over the runtime ModelType. A page comes from
 * the PagedResult parameter, or from LoadIndexData or SearchTableWiseData, which deserialize a
 * GenericPagedResult<ModelType> and run it through the paging helper. The last loaded page is kept
 * in _lastPagedResult, so a null parameter does not blank the table. The child reports search,
 * paging, refresh and detail events back through the callbacks built in DynamicParams.
 * PaginationPgNo routes each page click by its search type.
 */
using CalteMex.Components.Base;
using CalteMex.Components.SearchData;
using PelmeNia.OtherMethods;
using PelmeNia.Pagination;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Net.Http.Json;
using System.Text.Json;

namespace CalteMex.Components.GlobalPosSetup.GlobalItem
{
    public class IndexHostGlobalCP : BasePage
    {
        [Parameter]
        public string? ItemId { get; set; }
        /// <summary>
        /// Passed through unchanged to the child under the same name by BuildDynamicParams.
        /// </summary>
        [Parameter]
        public EventCallback<string> LoadEditCPData { get; set; }
        [Parameter]
        public bool IsDeletedList { get; set; }

        [Parameter]
        public Type ModelType { get; set; } = default!;
        /// <summary>
        /// Written both by the parent and by the load methods here; when it is null the renderer
        /// falls back to _lastPagedResult.
        /// </summary>
        [Parameter]
        public object? PagedResult { get; set; }

        // Search args & lastTableSearchArgs logic waise hi rakho...
        private TableSearchArgs? _lastTableSearchArgs;
        /// <summary>
        /// Cached page used when PagedResult is null; it is cleared by ResetAndReload.
        /// </summary>
        private object? _lastPagedResult;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // This markup is emitted on every render, even when ModelType is null and nothing else
            // is drawn.
            builder.AddMarkupContent(0, "\uFEFF");
            if (ModelType != null)
            {
                // The parameter wins over the cached page, so a page the parent passes is shown in
                // place of the last loaded one.
                var dataToRender = PagedResult ?? _lastPagedResult;
                if (dataToRender == null)
                {
                    // Shown until the first page arrives, and again whenever both the parameter
                    // and the cache are null.
                    builder.AddMarkupContent(1, "<div class=\"Pg10 CrBrTe\"><p>Loading data...</p></div>");
                    return;
                }

                // The data component's type argument is only known at runtime; for ModelType T
                // this yields IndexDataGlobalCP<T>.
                var genType = typeof(IndexDataGlobalCP<>).MakeGenericType(ModelType);

                builder.OpenComponent<DynamicComponent>(2);
                builder.AddComponentParameter(3, "Type", genType);
                builder.AddComponentParameter(4, "Parameters", BuildDynamicParams(dataToRender));
                // The key changes when PagedResult changes, so the child is rebuilt for each new
                // page. It reads "empty" while the cached page is shown with a null parameter.
                builder.SetKey(DynamicComponentKey);
                builder.CloseComponent();
            }
        }

        protected override void OnParametersSet()
        {
            // Only non-null values are remembered, so a later render with a null parameter keeps
            // the previous table.
            if (PagedResult != null)
                _lastPagedResult = PagedResult;
        }

        /// <summary>
        /// Starts from DynamicParams and replaces "Model" with the data actually rendered, which
        /// may be the cached page rather than PagedResult.
        /// </summary>
        private Dictionary<string, object?> BuildDynamicParams(object data) =>
            new Dictionary<string, object?>(DynamicParams)
            {
                ["Model"] = data,
                ["LoadEditCPData"] = LoadEditCPData
                // baki sab _indexHost ki existing config (DynamicParams property se)
            };

        // Save+Close & Delete ke baad reset/reload
        public async Task ResetAndReload(int pageNo, int pageSize, bool isDeleted)
        {
            // Dropping the stored search means later TableList page clicks do nothing until a new
            // table search is made.
            _lastTableSearchArgs = null;
            _lastPagedResult = null;
            PgNo = pageNo;
            PgSize = pageSize;
            IsDeletedList = isDeleted;

            // OnAuthReady is async void, so this method's task completes before the reload's data
            // has arrived.
            OnAuthReady(); // <- IndexHost ka yahi data load logic hai
        }

        protected override async void OnAuthReady()
        {
            // Reads the current field values, so ResetAndReload must set PgNo, PgSize and
            // IsDeletedList before calling this.
            await LoadIndexData(PgNo, PgSize, IsDeletedList, ItemId);
        }

        private async Task Refresh()
        {
            await LoadIndexData(PgNo, PgSize, IsDeletedList, ItemId);
        }



        // Unique key for DynamicComponent so it always rebinds when data is new
        private string DynamicComponentKey =>
            PagedResult?.GetHashCode().ToString() ?? "empty";


        [Inject] private SearchEventService SearchEvents { get; set; }
        [Parameter] public string ClassName { get; set; } = string.Empty;
        private List<CsIndexSearch> SearchControls = new();
        int PgNo = 1;
        int PgSize = 25;
        CsIndexSearch csIndexSearch = new CsIndexSearch();
        /// <summary>
        /// Handed to the child as "ResetSearch", rewrapped with this component as receiver.
        /// </summary>
        [Parameter] public EventCallback ResetSearchFromIndex { get; set; }

        private readonly BuildPagingModelForBlazorHelper _pagingHelper = new BuildPagingModelForBlazorHelper();

        // MsIndexData ko DynamicComponent ke ZARIYE banayen:
        private Dictionary<string, object?> DynamicParams => new Dictionary<string, object?>
        {
           
            { "Model", PagedResult },
            { "IsDeletedList", IsDeletedList },
            { "ResetSearch", EventCallback.Factory.Create(this, ResetSearchFromIndex) },
            { "TableSearch", EventCallback.Factory.Create<TableSearchArgs>(this, SearchTableWiseData) },
            { "PaginationPgNo", EventCallback.Factory.Create<CsPaging>(this, PaginationPgNo) },
            { "OnBtnInIndexData", EventCallback.Factory.Create(this, Refresh) },
            { "OnBtnInDetail", EventCallback.Factory.Create(this, OnBtnInDetail) }
        };
      
        /// <summary>
        /// The parameters shadow the PgNo and ItemId fields. When ItemId is null, nothing runs: no
        /// loader is shown and no request is sent.
        /// </summary>
        public async Task LoadIndexData(int PgNo, int PageSize, bool IsDeleted, string ItemId)
        {
            if(ItemId != null)
            {
                try
                {
                    // Stored before the request so that later refreshes and table searches query
                    // the same list.
                    IsDeletedList = IsDeleted;
                    await JS.InvokeVoidAsync("ShowLoader");
                    await JS.InvokeVoidAsync("CT.ItCr");
                    await JS.InvokeVoidAsync("InitTable");
                    var http = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
                    // The page size precedes the page number in the path. For page 2 of 25
                    // non-deleted rows the path ends "/25/2/False/{ItemId}". ResponseHeadersRead
                    // lets the body be read as a stream by the deserializer.
                    var getRecApi = http.GetAsync($"ItemCostPrice/CPList/{comp.Id}/{PageSize}/{PgNo}/{IsDeleted}/{ItemId}", HttpCompletionOption.ResponseHeadersRead);
                    var response = await getRecApi;
                    if (!response.IsSuccessStatusCode)
                    {
                        await JS.InvokeVoidAsync("HideLoader");
                        await JS.InvokeVoidAsync("PopUpError");
                    }
                    else
                    {
                        using var stream = await response.Content.ReadAsStreamAsync();

                        // ✔️ Runtime pe dynamic generic type create karo:
                        var resultType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);

                        // ✔️ Deserialize to generic type:
                        var dynResult = await System.Text.Json.JsonSerializer.DeserializeAsync(
                            stream, resultType,
                            new System.Text.Json.JsonSerializerOptions { PropertyNameCaseInsensitive = true }
                        );

                        // Ab dynResult pass karo paging builder ko!
                        var pagedResult = await _pagingHelper.BuildPagingModelForBlazor(
                            dynResult, (PageSize, PgNo), comp.Id, IsDeleted ? "DeletedDataList" : "AllList", ModelType
                        );

                        // Sahi reference assign karo:
                        PagedResult = pagedResult;
                        _lastPagedResult = pagedResult;

                        // The loader is hidden here on success; on a non-success status or an
                        // exception it is hidden before the error popup.
                        await JS.InvokeVoidAsync("HideLoader");
                        // Re-renders with the new page; the table scripts then run against it.
                        StateHasChanged();
                        await JS.InvokeVoidAsync("InitTable");
                        await JS.InvokeVoidAsync("CT.ItTlTp");
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, including a deserialization error, leaves PagedResult and the
                    // cache as they were.
                    await JS.InvokeVoidAsync("HideLoader");
                    await JS.InvokeVoidAsync("PopUpError");
                }
            }
          
          
        }
      
        /// <summary>
        /// Stores the search args so that later TableList page clicks can replay the same search
        /// with a new page.
        /// </summary>
        private async Task SearchTableWiseData(TableSearchArgs args)
        {
            PgNo = args.PageNumberSelected;
            PgSize = args.PageRecordSize;
            _lastTableSearchArgs = args;

            try
            {
            var http = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            // The search model travels in the body and paging in the query. Page 3 of 50 rows,
            // non-deleted, gives "?PageSelectedNum=3&PageSize=50&IsDeleted=False&ItemId=…".
            var response = await http.PostAsJsonAsync($"{ClassName}/TableSearch?PageSelectedNum={args.PageNumberSelected}&PageSize={args.PageRecordSize}&IsDeleted={IsDeletedList}&ItemId={ItemId}", args.Model);

            if (response.IsSuccessStatusCode)
            {
                // 1. ModelType form IndexHost parameter se lo (mtlang->multilanguageList etc)

                using var stream = await response.Content.ReadAsStreamAsync();
                var resultType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);
                var dynResult = await JsonSerializer.DeserializeAsync(
                    stream, resultType,
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true }
                );

                var pagedResult = await _pagingHelper.BuildPagingModelForBlazor(
                    dynResult, (args.PageRecordSize, args.PageNumberSelected), comp.Id, "TableList", ModelType
                );

                // Unlike LoadIndexData, this sets only PagedResult; OnParametersSet copies it to
                // the cache when it is non-null.
                PagedResult = pagedResult;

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
            // Runs after success, failure or exception alike.
            StateHasChanged();
        }

        [Parameter]
        public EventCallback<CsPaging> Pagination { get; set; }

        //pagination pgno click
        private async Task PaginationPgNo(CsPaging csPaging)
        {
            // Set before dispatching, so a later refresh or detail reload stays on the clicked
            // page.
            PgNo = csPaging.PageNumberSelected;
            PgSize = csPaging.PageRecordSize;
            switch (csPaging.CurrentSearchType)
            {
                case "AllList":
                case "DeletedDataList":
                    {
                        // Call your default/everyones LoadIndexData
                        LoadIndexData(csPaging.PageNumberSelected, csPaging.PageRecordSize, IsDeletedList, ItemId);
                        break;
                    }
                case "TableList":
                    {
                        // -- Table Search page navigation
                        if (_lastTableSearchArgs == null)
                        {
                            // Fallback, if no search context
                            break;
                        }
                        // Update page number/page size in the search args
                        _lastTableSearchArgs.PageNumberSelected = csPaging.PageNumberSelected;
                        _lastTableSearchArgs.PageRecordSize = csPaging.PageRecordSize;
                        // Call table search method with updated args
                        await SearchTableWiseData(_lastTableSearchArgs);
                        break;
                    }
                default:
                    {
                        // Any other search type is copied into a new CsPaging and left to the
                        // parent's Pagination callback.
                        var args = new CsPaging
                        {
                            PageRecordSize = csPaging.PageRecordSize,
                            PageNumberSelected = csPaging.PageNumberSelected,
                            CurrentSearchType = csPaging.CurrentSearchType,
                        };
                        await Pagination.InvokeAsync(args);
                        break;
                    }
            }
        }
        /// <summary>
        /// Reloads with the current page, size, deleted flag and item.
        /// </summary>
        public async Task OnBtnInDetail()
        {
            await LoadIndexData(PgNo, PgSize, IsDeletedList, ItemId);
            StateHasChanged();
        }
        public async Task OnBtnInIndexData()
        {
            await LoadIndexData(PgNo, PgSize, IsDeletedList, ItemId);
            StateHasChanged();
        }
    }
}
