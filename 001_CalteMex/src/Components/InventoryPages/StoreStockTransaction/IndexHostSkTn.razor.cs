/*
 * Shows a paged index list for a model type chosen at run time and keeps it in step with paging
 * and table searches. LoadIndexData fetches a page over GET, and SearchTableWiseData fetches one
 * by posting a search model. Each turns the JSON into GenericPagedResult of ModelType, then into
 * PagedResult through the paging helper. BuildRenderTree passes that result, or the last one kept,
 * into a DynamicComponent hosting IndexDataSkTn of ModelType. The hosted component's callbacks
 * lead back here, and PaginationPgNo picks which fetch to repeat by the result's search type.
 * PgNo, PgSize and the last search args are kept in fields so a refresh reloads the same page.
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

namespace CalteMex.Components.InventoryPages.StoreStockTransaction
{
    public class IndexHostSkTn : BasePage
    {
        private List<CsIndexSearch> SearchControls = new();
        /// <summary>
        /// The current page and page size, starting at page 1 with 25 rows. Refresh and the detail
        /// and index buttons reload with these values.
        /// </summary>
        private int PgNo = 1;
        private int PgSize = 25;

        CsIndexSearch csIndexSearch = new CsIndexSearch();
        private readonly BuildPagingModelForBlazorHelper _pagingHelper = new BuildPagingModelForBlazorHelper();
        /// <summary>
        /// Replayed by PaginationPgNo for "TableList" pages. It is cleared by ResetAndReload, after
        /// which those page changes do nothing.
        /// </summary>
        private TableSearchArgs? _lastTableSearchArgs;
        /// <summary>
        /// Fallback used when the parent passes no result, so the child stays mounted instead of
        /// showing the loading text.
        /// </summary>
        private object? _lastPagedResult;
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // With no ModelType nothing is rendered at all.
            if (ModelType != null)
            {
                // Keep dynamic component alive while loading new data.
                var data = PagedResult ?? _lastPagedResult;
                if (data == null)
                {
                    __builder.AddMarkupContent(0, "<div class=\"Pg10 CrBrTe\"><p>Loading data...</p></div>");
                    return;
                }
                __builder.OpenComponent<DynamicComponent>(1);
                // pass the closed generic type
                __builder.AddComponentParameter(2, "Type", typeof(IndexDataSkTn<>).MakeGenericType(ModelType));
                // Uses data rather than PagedResult, so the fallback result reaches the child even
                // when PagedResult is null.
                __builder.AddComponentParameter(3, "Parameters", BuildDynamicParams(data));
#pragma warning disable CS8602 // Dereference of a possibly null reference.
                // A new PagedResult object with a different hash gives a new key, so Blazor
                // rebuilds the child rather than updating it in place. A null PagedResult gives
                // the key "empty".
                __builder.SetKey(DynamicComponentKey);
#pragma warning restore CS8602 // Dereference of a possibly null reference.
                __builder.CloseComponent();
            }
        }
        [Parameter]
        public System.Type? ModelType { get; set; }
        [Parameter]
        public string? TranTypeId { get; set; }
          [Parameter]
        public bool IsDeletedList { get; set; } = false;
        // The data we build in code and pass to the child
        [Parameter]
        public object? PagedResult { get; set; }
        protected override void OnParametersSet()
        {
            // A null from the parent keeps the earlier result.
            if (PagedResult != null)
                _lastPagedResult = PagedResult;
        }

        private Dictionary<string, object> BuildDynamicParams(object data)
        {
            // Copies the callbacks and flags, then replaces Model, which may be null in
            // DynamicParams, with the non-null data.
            var dict = new Dictionary<string, object>(DynamicParams);
            dict["Model"] = data;
            return dict;
        }
        public async Task ResetAndReload(int pageNo, int pageSize, bool isDeleted, string TranTeId)
        {
            // Clearing both caches means the loading text shows until the new data arrives, unless
            // the parent supplies a result.
            _lastTableSearchArgs = null;
            _lastPagedResult = null;
            PgNo = pageNo;
            PgSize = pageSize;
            IsDeletedList = isDeleted;
            TranTypeId = TranTeId;
            OnAuthReady();
        }
        protected override async void OnAuthReady()
        {
            await LoadIndexData(PgNo, PgSize, IsDeletedList);
        }


        private async Task Refresh()
        {
            await LoadIndexData(PgNo, PgSize, IsDeletedList);
        }
        private string? DynamicComponentKey => PagedResult?.GetHashCode().ToString() ?? "empty";
        [Parameter]
        public EventCallback ResetSearchFromIndex { get; set; }
        /// <summary>
        /// Rebuilt on every read, so each render hands the child fresh callbacks bound to this
        /// component. "OnBtnInIndexData" is wired to Refresh.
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
               ["OnBtnInDetail"] = EventCallback.Factory.Create(this, OnBtnInDetail),
               ["TranTypeId"] = TranTypeId,
           };

        /// <summary>
        /// The PgNo parameter hides the field of the same name, so the stored page is left as the
        /// caller set it.
        /// </summary>
        public async Task LoadIndexData(int PgNo, int PageSize, bool IsDeleted)
        {
            try
            {
                IsDeletedList = IsDeleted;
                // The loader is hidden on the success path, and before the error pop-up on the
                // failed-status return and in the catch.
                await JS.InvokeVoidAsync("ShowLoader");

                // Reset
                await JS.InvokeVoidAsync("CT.ItCr");
                await JS.InvokeVoidAsync("InitTable");

                var http = await ApiFactory.CreateClient(GetApiName(ClassName));
                // Example: ClassName "X", comp.Id 7, PageSize 25, PgNo 1, IsDeleted false and
                // TranTypeId "3" give "X/Index/7/25/1/False/3". A null TranTypeId leaves the last
                // segment empty.
                var response = await http.GetAsync($"{ClassName}/Index/{comp.Id}/{PageSize}/{PgNo}/{IsDeleted}/{TranTypeId}");

                if (!response.IsSuccessStatusCode)
                {
                   await JS.InvokeVoidAsync("HideLoader");
                   await JS.InvokeVoidAsync("PopUpError");
                    return;
                }

                var stream = await response.Content.ReadAsStreamAsync();

                // --- DYNAMIC DESERIALIZATION SECTION ---
                // We know the JSON is GenericPagedResult<ModelType>
                var resultType = typeof(GenericPagedResult<>).MakeGenericType(ModelType!);

                // Case-insensitive matching lets camelCase JSON fill PascalCase properties.
                var rawData = await System.Text.Json.JsonSerializer.DeserializeAsync(
                    stream,
                    resultType,
                    new System.Text.Json.JsonSerializerOptions { PropertyNameCaseInsensitive = true }
                );

                // Wrap as a PagedResult object
                var JsonT = "AllList";
                // The label stored in the paging model decides how PaginationPgNo reloads later
                // pages.
                if (IsDeleted)
                    JsonT = "DeletedDataList";
                // --- BUILD PAGING MODEL (NON-GENERIC) ---
                PagedResult = await _pagingHelper
                                       .BuildPagingModelForBlazor(rawData, (PageSize, PgNo), comp.Id, JsonT, ModelType!);
                // Kept as the fallback too, so a parent render that passes no result keeps this list.
                _lastPagedResult = PagedResult;



                await JS.InvokeVoidAsync("HideLoader");
                // Queues the re-render with the new result before the table scripts run again.
                StateHasChanged();

                await JS.InvokeVoidAsync("InitTable");
                await JS.InvokeVoidAsync("CT.ItTlTp");
            }
            catch (Exception ex)
            {
                await JS.InvokeVoidAsync("HideLoader");
                await JS.InvokeVoidAsync("PopUpError");
            }
        }
        /// <summary>
        /// Like LoadIndexData, a network or JSON failure is caught and shown with the error popup.
        /// </summary>
        private async Task SearchTableWiseData(TableSearchArgs args)
        {
            // 1. Set state for pagination/refresh
            PgNo = args.PageNumberSelected;
            // Saved first, so paging and refresh follow this search even if the request below
            // fails.
            PgSize = args.PageRecordSize;
            _lastTableSearchArgs = args;

            // 2. Build Client
            try
            {
            var http = await ApiFactory.CreateClient(GetApiName(ClassName));
            // The filter model goes in the body, while the page, size, deleted flag and
            // transaction type go in the query string.
            var response = await http.PostAsJsonAsync($"{ClassName}/TableSearch?PageSelectedNum={args.PageNumberSelected}&PageSize={args.PageRecordSize}&IsDeleted={IsDeletedList}&TranTypeId={TranTypeId}", args.Model);

            if (response.IsSuccessStatusCode)
            {
                var stream = await response.Content.ReadAsStreamAsync();

                // 3. Handle the Generic Type dynamically
                // 'ResultType' is the Type of the object passed in (e.g. VmCustomerNew)
                var resultType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);

                var rawData = await System.Text.Json.JsonSerializer.DeserializeAsync(
                    stream,
                    resultType,
                    new System.Text.Json.JsonSerializerOptions { PropertyNameCaseInsensitive = true }
                );

                // 4. Build Blazor Paging Model using your Static Helper
                PagedResult = await _pagingHelper.BuildPagingModelForBlazor(
                    rawData!,
                    (args.PageRecordSize, args.PageNumberSelected),
                    comp.Id,
                    "TableList",
                    ModelType
                );
                _lastPagedResult = PagedResult;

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
            // Renders again after success, failure or exception.
            StateHasChanged();
        }

        [Parameter]
        public EventCallback<CsPaging> Pagination { get; set; }
        [Inject]
        private SearchEventService SearchEvents { get; set; } = default!;
        private async Task PaginationPgNo(CsPaging csPaging)
        {
            // Stored before dispatch so a later Refresh reloads the page just chosen.
            PgNo = csPaging.PageNumberSelected;
            PgSize = csPaging.PageRecordSize;

            switch (csPaging.CurrentSearchType)
            {
                case "AllList":
                case "DeletedDataList":
                    // The task is not awaited. LoadIndexData shows its own error pop-up.
                    _ = LoadIndexData(csPaging.PageNumberSelected, csPaging.PageRecordSize, IsDeletedList);
                    break;
                case "TableList":
                    // With no earlier table search, a "TableList" page change is ignored.
                    if (_lastTableSearchArgs != null)
                    {
                        _lastTableSearchArgs.PageNumberSelected = csPaging.PageNumberSelected;
                        _lastTableSearchArgs.PageRecordSize = csPaging.PageRecordSize;
                        await SearchTableWiseData(_lastTableSearchArgs);
                    }
                    break;

                default:
                    // Any other search type is copied and handed to the parent's Pagination
                    // callback to handle.
                    var paging = new CsPaging
                    {
                        PageRecordSize = csPaging.PageRecordSize,
                        PageNumberSelected = csPaging.PageNumberSelected,
                        CurrentSearchType = csPaging.CurrentSearchType
                    };

                    await Pagination.InvokeAsync(paging);
                    break;
            }
        }

        [Parameter] 
        public string ClassName { get; set; } = string.Empty;
        /// <summary>
        /// Reloads the current page and mode, for example after an action in the detail view.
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
