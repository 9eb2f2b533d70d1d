/*
 * Loads paged store transaction rows for one customer and item from an API and renders them
 * through a generic index component built at run time for ModelType. LoadIndexData sends a GET
 * with the paging, deletion flag, customer, item and date range in the path. SearchTableWiseData
 * posts a search model instead. Both deserialize into GenericPagedResult of ModelType, pass it
 * through the paging helper and store the result in PagedResult. BuildRenderTree hands that result
 * and a set of event callbacks to the child, and the child's paging, search and button callbacks
 * route back into these loaders using the shared PgNo, PgSize and last table search state.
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

namespace CalteMex.Components.InventoryPages.StoreTranGiveReceive
{
    public class StoreTranList : BasePage
    {
        /// <summary>
        /// Row type used as the generic argument for both the child component and the deserialized
        /// paged result; while it is null nothing is rendered.
        /// </summary>
        [Parameter] public Type ModelType { get; set; }
        [Inject] SearchEventService SearchEvents { get; set; }
        [Parameter] public string ClassName { get; set; } = String.Empty;
        [Parameter] public string CustomerId { get; set; }
        [Parameter] public string ItemId { get; set; }
        [Parameter] public DateTime? StartDate { get; set; }
        [Parameter] public DateTime? EndDate { get; set; }
        [Parameter] public bool IsDeletedList { get; set; }
        [Parameter] public object? PagedResult { get; set; }

        [Parameter] public string? TranType { get; set; }
        private List<CsIndexSearch> SearchControls = new List<CsIndexSearch>();
        /// <summary>
        /// The current page and size start at page 1 with 25 rows; search and paging update them so
        /// Refresh, OnBtnInDetail and OnAuthReady reload the same page.
        /// </summary>
        int PgNo = 1; int PgSize = 25;
        CsIndexSearch csIndexSearch = new CsIndexSearch();

        /// <summary>
        /// Search arguments kept for "TableList" paging; null means no table search is active, and
        /// ResetAndReload clears it.
        /// </summary>
        TableSearchArgs? _lastTableSearchArgs;
        private readonly BuildPagingModelForBlazorHelper _pagingHelper = new();
        /// <summary>
        /// Rebuilt on every read, so each render gets fresh callbacks bound to this component;
        /// DynamicComponent needs each key to match a parameter on the child type.
        /// </summary>
        private Dictionary<string, object?> DynamicParams => new()
        {
            ["Model"] = PagedResult,
            ["IsDeletedList"] = IsDeletedList,
            ["ResetSearch"] = EventCallback.Factory.Create(this, ResetSearchFromIndex),
            ["TableSearch"] = EventCallback.Factory.Create<TableSearchArgs>(this, SearchTableWiseData),
            ["PaginationPgNo"] = EventCallback.Factory.Create<CsPaging>(this, PaginationPgNo),
            ["OnBtnInIndexData"] = EventCallback.Factory.Create(this, Refresh),
            ["OnBtnInDetail"] = EventCallback.Factory.Create(this, OnBtnInDetail)
        };

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (ModelType != null)
            {
                // Falls back to the remembered result, so a brief null from the parent does not
                // replace the table with the loading message.
                object? data = PagedResult ?? _lastPagedResult;
                if (data == null)
                {
                    builder.AddMarkupContent(0, "<div class=\"Pg10 CrBrTe\"><p>Loading data...</p></div>");
                    return;
                }
                builder.OpenComponent<DynamicComponent>(1);
                // Closes IndexDataSeTnGeRe over ModelType at run time, because the row type is
                // only known from the parameter.
                builder.AddAttribute(2, "Type", typeof(IndexDataSeTnGeRe<>).MakeGenericType(ModelType));
                builder.AddAttribute(3, "Parameters", (IDictionary<string, object?>)BuildDynamicParams(data));
                // The key is the hash of PagedResult, or "empty" when it is null, so a newly
                // assigned result object gives a new key and Blazor recreates the child instead of
                // diffing it.
                builder.SetKey(DynamicComponentKey);
                builder.CloseComponent();
            }
        }

        protected override void OnParametersSet()
        {
            // only remember a non-null value — never overwrite
            // the remembered value with null. Blazor re-runs
            // OnParametersSet for EVERY parent re-render, including
            // ones that briefly pass PagedResult=null.
            if (PagedResult != null)
                _lastPagedResult = PagedResult;
        }

        object? _lastPagedResult;

        /// <summary>
        /// Copies the callback dictionary and overwrites "Model" with the data chosen in
        /// BuildRenderTree, which may be the remembered result.
        /// </summary>
        Dictionary<string, object?> BuildDynamicParams(object? data) =>
    new Dictionary<string, object?>(DynamicParams!)
    {
        ["Model"] = data   // entire paged result object goes through
    };
        /// <summary>
        /// Clears the table search and cached result, applies new paging and deletion settings,
        /// then reloads with the component's current customer, item and date parameters.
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

        /// <summary>
        /// Loads the current page using the component's stored paging, deletion flag and filter
        /// parameters.
        /// </summary>
        protected override async void OnAuthReady()
        {
            

            await LoadIndexData(PgNo, PgSize, IsDeletedList, CustomerId, ItemId, StartDate, EndDate);
        }

        private async Task Refresh()
        {

            await LoadIndexData(PgNo, PgSize, IsDeletedList, CustomerId, ItemId, StartDate, EndDate);
        }
        private string DynamicComponentKey =>
            PagedResult?.GetHashCode().ToString() ?? "empty";   // new key ⇒ fresh component on every new paged data
        #region Async Methods
        private async Task SearchTableWiseData(TableSearchArgs args)
        {

            PgNo = args.PageNumberSelected;
            PgSize = args.PageRecordSize;
            _lastTableSearchArgs = args;

            var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            // Page number, size and deletion flag go in the query string, and the search model is
            // sent as the JSON body.
            var resp = await client.PostAsJsonAsync($"{ClassName}/TableSearch?PageSelectedNum={args.PageNumberSelected}&PageSize={args.PageRecordSize}&IsDeleted={IsDeletedList}", args.Model);
            if (resp.IsSuccessStatusCode)
            {
                var responseStream = await resp.Content.ReadAsStreamAsync();

                // The paged type is built at run time from ModelType; case-insensitive matching
                // lets camelCase JSON fill the properties.
                var pagedType = typeof(GenericPagedResult<>).MakeGenericType(ModelType!);
                var pagedResult = await JsonSerializer.DeserializeAsync(
                    responseStream, pagedType,
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                // Tagged "TableList" so that PaginationPgNo sends the next page request back
                // through SearchTableWiseData with the same search model.
                PagedResult = await _pagingHelper.BuildPagingModelForBlazor(pagedResult!, (args.PageRecordSize, args.PageNumberSelected), comp.Id, "TableList", ModelType);
                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();
                await JS.InvokeVoidAsync("CT.ItTlTp");
                await JS.InvokeVoidAsync("InitTable");
            }
            else
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
            StateHasChanged();
        }
        [Parameter] public EventCallback<CsPaging> Pagination { get; set; }
        private async Task PaginationPgNo(CsPaging csPaging)
        {
            PgNo = csPaging.PageNumberSelected; PgSize = csPaging.PageRecordSize;
            // Picks the loader from the search type the child reports, so paging repeats whichever
            // query produced the current table.
            switch (csPaging.CurrentSearchType)
            {
                case "AllList":
                case "DeletedDataList":
                    LoadIndexData(csPaging.PageNumberSelected, csPaging.PageRecordSize, IsDeletedList, CustomerId, ItemId, StartDate, EndDate); break;
                case "TableList":

                    // If no table search has been remembered, a "TableList" page change does
                    // nothing.
                    if (_lastTableSearchArgs != null)
                    {
                        _lastTableSearchArgs!.PageNumberSelected = csPaging.PageNumberSelected;
                        _lastTableSearchArgs.PageRecordSize = csPaging.PageRecordSize;


                        await SearchTableWiseData(_lastTableSearchArgs);
                    }
                    break;
                default:
                    // Unknown search types are copied and passed up to the parent through the
                    // Pagination callback.
                    CsPaging cs1 = new CsPaging() { PageRecordSize = csPaging.PageRecordSize, PageNumberSelected = csPaging.PageNumberSelected, CurrentSearchType = csPaging.CurrentSearchType };
                    await Pagination.InvokeAsync(cs1);
                    break;
            }
        }
        [Parameter] public EventCallback ResetSearchFromIndex { get; set; }

        public async Task OnBtnInDetail()
        {

            await LoadIndexData(PgNo, PgSize, IsDeletedList, CustomerId, ItemId, StartDate, EndDate);
            StateHasChanged();
        }
        public async Task OnBtnInIndexData()
        {
            await LoadIndexData(PgNo, PgSize, IsDeletedList, CustomerId, ItemId, StartDate, EndDate);
            StateHasChanged();
        }
        #endregion

        public async Task LoadIndexData(int PgNo, int PageSize, bool IsDeleted, string CustomerId, string ItemId, DateTime? StartDate, DateTime? EndDate)
        {
            // Both CustomerId and ItemId must be non-null; otherwise the method returns without
            // showing the loader or calling the API.
            if (CustomerId != null && ItemId != null)
            {
                try
                {
                    // Stored so later refreshes and paging reuse the same deleted or active view.
                    IsDeletedList = IsDeleted;
                    await JS.InvokeVoidAsync("ShowLoader");
                    await JS.InvokeVoidAsync("CT.ItCr");
                    await JS.InvokeVoidAsync("InitTable");
                    // Dates are sent as yyyy-MM-dd, and a missing bound is sent as the literal
                    // "No" in the path.
                    string from = StartDate?.ToString("yyyy-MM-dd") ?? "No";
                    string to = EndDate?.ToString("yyyy-MM-dd") ?? "No";

                    HttpClient client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
                    // Path order is comp.Id, page size, page number, deletion flag, customer,
                    // item, from and to, with size before page. ResponseHeadersRead lets
                    // deserialization read the body stream as it arrives.
                    HttpResponseMessage response = await client.GetAsync($"StoreTran/TranList/{comp.Id}/{PageSize}/{PgNo}/{IsDeleted}/{CustomerId}/{ItemId}/{from}/{to}", HttpCompletionOption.ResponseHeadersRead);
                    if (response.IsSuccessStatusCode)
                    {
                        Stream responseStream = await response.Content.ReadAsStreamAsync();

                        var pagedType = typeof(GenericPagedResult<>).MakeGenericType(ModelType!);
                        var pagedResult = await JsonSerializer.DeserializeAsync(
                            responseStream, pagedType,
                            new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                        // The name decides how PaginationPgNo routes later page changes; both
                        // "AllList" and "DeletedDataList" return to LoadIndexData.
                        var name = "AllList";
                        if (IsDeleted == true)
                        {
                            name = "DeletedDataList";
                        }

                        PagedResult = await _pagingHelper.BuildPagingModelForBlazor(pagedResult!,
                            (PageSize, PgNo), comp.Id, name, ModelType);
                        await JS.InvokeVoidAsync("HideLoader");
                        StateHasChanged();
                        await JS.InvokeVoidAsync("InitTable");
                        await JS.InvokeVoidAsync("CT.ItTlTp");
                    }
                    else
                    {
                        await JS.InvokeVoidAsync("PopUpError");
                    }
                }
                catch (Exception ex)
                {

                    // Any exception shows the same error popup as a failed status code, and
                    // PagedResult keeps its previous value.
                    await JS.InvokeVoidAsync("PopUpError");
                }

            }
        }
    }


}
