/*
 * Loads pages of records for whichever ClassName the parent names and renders them through
 * IndexDataGlobalItem<> closed over ModelType in a DynamicComponent. LoadIndexData (GET
 * {ClassName}/Index) and SearchTableWiseData (POST {ClassName}/TableSearch) each deserialize a
 * GenericPagedResult<ModelType>, run it through the paging helper, and store the result in both
 * PagedResult and _lastPagedResult. OnParametersSet decides which page survives a parent render: a
 * new ClassName wipes all state, a new parent page replaces the shown one, and anything else
 * restores the cached page. The child's search, paging and button events come back through the
 * DynamicParams callbacks.
 */
using CalteMex.Components.Base;
using CalteMex.Components.SearchData;
using PelmeNia.OtherMethods;
using PelmeNia.Pagination;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using CalteMex.Components.GlobalPosSetup.GlobalItem;
using System.Net.Http.Json;
using System.Text.Json;

namespace CalteMex.Components.GlobalPosSetup.GlobalItem
{
    public class IndexHostGlobalItem : BasePage
    {
        /// <summary>
        /// Starts null, so on the first parameter set the reset branch runs unless ClassName is
        /// null, and a page passed on that first render is dropped.
        /// </summary>
        private string? _previousClassName;
        // Unique key for DynamicComponent so it always rebinds when data is new
        private string DynamicComponentKey =>
            $"{ClassName}_{ModelType?.FullName}_{PagedResult?.GetHashCode()}";


        [Inject] private SearchEventService SearchEvents { get; set; }

        [Parameter] public string ClassName { get; set; } = string.Empty;

        // MsIndexData open generic DynamicComponent rendering
        [Parameter] public Type ModelType { get; set; } = default!;
        [Parameter] public bool IsDeletedList { get; set; }
        /// <summary>
        /// Overwritten in OnParametersSet by the cached page, so after each parent render it equals
        /// _lastPagedResult.
        /// </summary>
        [Parameter] public object? PagedResult { get; set; }
        [Parameter] public EventCallback ResetSearchFromIndex { get; set; }

        private List<CsIndexSearch> SearchControls = new();
        int PgNo = 1;
        int PgSize = 25;
        CsIndexSearch csIndexSearch = new CsIndexSearch();

        private readonly BuildPagingModelForBlazorHelper _pagingHelper = new BuildPagingModelForBlazorHelper();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (ModelType != null)
            {
                var dataToRender = PagedResult ?? _lastPagedResult;
                if (dataToRender == null)
                {
                    // Placeholder while no page has been loaded, for example right after a
                    // ClassName change or ResetAndReload.
                    builder.AddMarkupContent(0, "<div class=\"Pg10 CrBrTe\"><p>Loading data...</p></div>");
                    return;
                }

                // For ModelType T this becomes IndexDataGlobalItem<T>; the type is only known at
                // runtime.
                var genType = typeof(IndexDataGlobalItem<>).MakeGenericType(ModelType);

                builder.OpenComponent<DynamicComponent>(1);
                builder.AddComponentParameter(2, "Type", genType);
                builder.AddComponentParameter(3, "Parameters", BuildDynamicParams(dataToRender));
                builder.SetKey(DynamicComponentKey);
                builder.CloseComponent();
            }
        }
        protected override void OnParametersSet()
        {
            // ClassName change hua matlab new parent page, purani state clear karo
            if (_previousClassName != ClassName)
            {
                // Returns early, so a page the parent passes together with a new ClassName is not
                // cached. Paging returns to page 1 with 25 rows.
                _previousClassName = ClassName;
                _lastPagedResult = null;
                _lastTableSearchArgs = null;
                PagedResult = null;
                PgNo = 1;
                PgSize = 25;
                return;
            }

            // The parent passes its own search page (or null) on every render: only a new one
            // replaces the page shown, otherwise the page last loaded here stays.
            if (PagedResult != null && !ReferenceEquals(PagedResult, _parentPagedResult))
                _parentPagedResult = _lastPagedResult = PagedResult;
            // Suppose the parent passed page A and a local load then stored B. If the parent
            // re-renders passing A again, A matches _parentPagedResult, so B stays shown. If the
            // parent passes C, both caches become C.
            PagedResult = _lastPagedResult;
        }

        /// <summary>
        /// Replaces "Model" with the page actually rendered; unlike the cost-price host, no edit
        /// callback is added.
        /// </summary>
        private Dictionary<string, object?> BuildDynamicParams(object data) =>
            new Dictionary<string, object?>(DynamicParams) { ["Model"] = data };
        // Save+Close & Delete ke baad reset/reload
        // Search args & lastTableSearchArgs logic waise hi rakho...
        private TableSearchArgs? _lastTableSearchArgs;
        private object? _lastPagedResult;
        /// <summary>
        /// Holds the last page reference the parent supplied and is used only for the reference
        /// comparison in OnParametersSet.
        /// </summary>
        private object? _parentPagedResult;
        /// <summary>
        /// With the cache cleared, a parent render before the reload finishes shows the loading
        /// placeholder.
        /// </summary>
        public async Task ResetAndReload(int pageNo, int pageSize, bool isDeleted)
        {
            _lastTableSearchArgs = null;
            _lastPagedResult = null;
            PgNo = pageNo;
            PgSize = pageSize;
            IsDeletedList = isDeleted;

            // OnAuthReady is async void, so this returns before the data arrives.
            OnAuthReady(); // <- IndexHost ka yahi data load logic hai
        }

        protected override async void OnAuthReady()
        {
            await LoadIndexData(PgNo, PgSize, IsDeletedList);
        }

        private async Task Refresh()
        {
            await LoadIndexData(PgNo, PgSize, IsDeletedList);
        }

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
        /// The parameters shadow the PgNo field. There is no null guard here, so a request is
        /// always sent to "{ClassName}/Index/{comp.Id}/{PageSize}/{PgNo}/{IsDeleted}". For page 1
        /// of 25 rows, non-deleted, the path ends "/25/1/False".
        /// </summary>
        public async Task LoadIndexData(int PgNo, int PageSize, bool IsDeleted)
        {
            try
            {
                // Stored first so that later refreshes and table searches use the same deleted
                // flag.
                IsDeletedList = IsDeleted;
                await JS.InvokeVoidAsync("ShowLoader");
                await JS.InvokeVoidAsync("CT.ItCr");
                await JS.InvokeVoidAsync("InitTable");
                var http = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
                // Without a completion option, GetAsync finishes only after the whole body has
                // been buffered.
                var getRecApi = http.GetAsync($"{ClassName}/Index/{comp.Id}/{PageSize}/{PgNo}/{IsDeleted}");
                var response = await getRecApi;
                if (!response.IsSuccessStatusCode)
                {
                    await JS.InvokeVoidAsync("PopUpError");
                }
                else
                {
                    using var stream = await response.Content.ReadAsStreamAsync();

                    // ✔️ Runtime pe dynamic generic type create karo:
                    var resultType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);

                    // ✔️ Deserialize to generic type:
                    var dynResult = await JsonSerializer.DeserializeAsync(
                        stream, resultType,
                            new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                    // Ab dynResult pass karo paging builder ko!
                    var pagedResult = await _pagingHelper.BuildPagingModelForBlazor(
                        dynResult, (PageSize, PgNo), comp.Id, IsDeleted ? "DeletedDataList" : "AllList", ModelType
                    );

                    // Sahi reference assign karo:
                    _lastPagedResult = PagedResult = pagedResult;

                    await JS.InvokeVoidAsync("HideLoader");
                    StateHasChanged();
                    await JS.InvokeVoidAsync("InitTable");
                    await JS.InvokeVoidAsync("CT.ItTlTp");
                }
            }
            catch (Exception ex)
            {
                // On any exception the previously shown page and the cache stay unchanged.
                await JS.InvokeVoidAsync("PopUpError");
            }
        }

        /// <summary>
        /// Keeps the args so that TableList page clicks can replay this search with a new page
        /// number.
        /// </summary>
        private async Task SearchTableWiseData(TableSearchArgs args)
        {
            PgNo = args.PageNumberSelected;
            PgSize = args.PageRecordSize;
            _lastTableSearchArgs = args;

            try
            {
            var http = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            // Unlike the cost-price host, the query carries no item id. For example:
            // "?PageSelectedNum=2&PageSize=25&IsDeleted=False".
            var response = await http.PostAsJsonAsync($"{ClassName}/TableSearch?PageSelectedNum={args.PageNumberSelected}&PageSize={args.PageRecordSize}&IsDeleted={IsDeletedList}", args.Model);

            if (response.IsSuccessStatusCode)
            {

                using var stream = await response.Content.ReadAsStreamAsync();
                var resultType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);
                var dynResult = await JsonSerializer.DeserializeAsync(
                    stream, resultType,
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true }
                );

                var pagedResult = await _pagingHelper.BuildPagingModelForBlazor(
                    dynResult, (args.PageRecordSize, args.PageNumberSelected), comp.Id, "TableList", ModelType
                );

                // Cached too, so a parent render after the search keeps the search results on
                // screen.
                _lastPagedResult = PagedResult = pagedResult;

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
            // Runs whatever the outcome of the search.
            StateHasChanged();
        }

        [Parameter]
        public EventCallback<CsPaging> Pagination { get; set; }

        //pagination pgno click
        private async Task PaginationPgNo(CsPaging csPaging)
        {
            // Updated before routing, so refresh and detail reloads use the clicked page.
            PgNo = csPaging.PageNumberSelected;
            PgSize = csPaging.PageRecordSize;
            switch (csPaging.CurrentSearchType)
            {
                case "AllList":
                case "DeletedDataList":
                    {
                        // Call your default/everyones LoadIndexData
                        LoadIndexData(csPaging.PageNumberSelected, csPaging.PageRecordSize, IsDeletedList);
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
                        // Unknown search types are forwarded as a copied CsPaging to the parent's
                        // Pagination callback.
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
        /// Reloads the current list page after the detail view reports a change.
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
}
