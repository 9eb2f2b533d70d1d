/*
 * Hosts a paged index list whose row type is chosen at runtime from ModelType, rendering it as a
 * DynamicComponent of DynamicIndexData<ModelType>. Data reaches it by three paths: LoadIndexData
 * fetches the plain or deleted list, SearchTableWiseData posts table search criteria, and the
 * parent can push its own result through PagedResult. Each loaded result is deserialized into
 * GenericPagedResult<ModelType>, wrapped by the paging helper with a search-type tag, and stored
 * in both PagedResult and _lastPagedResult. PaginationPgNo later reads that tag to choose which
 * path to rerun for a new page. A change of ClassName clears all cached paging state.
 */
using System.Net.Http; // Required for HttpResponseMessage
using System.Net.Http.Json;
using System.Text.Json;
using CalteMex.Components.Base;
using CalteMex.Components.SearchData;
using PelmeNia.Pagination;
using PelmeNia.OtherMethods;
using Microsoft.AspNetCore.Components; // Required for [Parameter]
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.JSInterop;
using System.Collections.Generic;

namespace CalteMex.Components.GenericPages
{
    /// <summary>
    /// DynamicComponent Host - Supports any index component based on class name
    /// Inherits all functionality from BasePage
    /// </summary>
    public class GenericIndexHost : BasePage
    {
        [Parameter]
        public string ClassName { get; set; } = string.Empty;

        [Parameter]
        public System.Type? ModelType { get; set; }

        [Parameter]
        public bool IsDeletedList { get; set; }

        [Parameter]
        public object? PagedResult { get; set; }

        private List<CsIndexSearch> SearchControls = new List<CsIndexSearch>();

        /// <summary>
        /// Current page and page size; restored to 1 and 25 whenever ClassName changes.
        /// </summary>
        private int PgNo = 1;
        private int PgSize = 25;
        private CsIndexSearch csIndexSearch = new CsIndexSearch();

        private string? _previousClassName;
        /// <summary>
        /// Criteria of the last table search, kept so that paging can rerun the same search with a
        /// new page number.
        /// </summary>
        private TableSearchArgs? _lastTableSearchArgs;
        /// <summary>
        /// Result the host last loaded itself or last accepted from the parent; shown when
        /// PagedResult is null and copied back into PagedResult on each parameter set.
        /// </summary>
        private object? _lastPagedResult;
        /// <summary>
        /// Last reference the parent passed in, compared by reference to tell a new parent result
        /// from one that is passed again.
        /// </summary>
        private object? _parentPagedResult;
        private readonly BuildPagingModelForBlazorHelper _pagingHelper = new BuildPagingModelForBlazorHelper();

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            if (ModelType != null)
            {
                // Falls back to the cached result, so a render with no parent result still shows
                // the last loaded data.
                var renderData = PagedResult ?? _lastPagedResult;
                if (renderData == null)
                {
                    __builder.AddMarkupContent(0, "<div class=\"Pg10 CrBrTe\"><p>Loading data...</p></div>");
                    return;
                }

                // Builds the closed generic type at runtime, e.g. ModelType Customer gives
                // DynamicIndexData<Customer>.
                var genericModelType = typeof(DynamicIndexData<>).MakeGenericType(ModelType);
                __builder.OpenComponent<Microsoft.AspNetCore.Components.DynamicComponent>(1);
                __builder.AddComponentParameter(2, "Type", genericModelType);
                __builder.AddComponentParameter(3, "Parameters", BuildDynamicParams(renderData));
                // The key includes the hash of PagedResult, so a new result object yields a new
                // key and Blazor recreates the child instead of updating it in place.
                __builder.SetKey(DynamicComponentKey);
                __builder.CloseComponent();
            }
        }

        protected override void OnParametersSet()
        {
            // On the first call _previousClassName is null, so this branch always runs once; it
            // returns before reading the parent's PagedResult, so a result passed together with a
            // new ClassName is set to null here.
            if (_previousClassName != ClassName)
            {
                _previousClassName = ClassName;
                _lastPagedResult = null;
                _lastTableSearchArgs = null;
                PagedResult = null;
                PgNo = 1;
                PgSize = 25;
                return;
            }

            // The parent passes its own result (a date or filter search) on every render; it is
            // taken only when it is a new one, otherwise the host keeps what it loaded itself.
            if (PagedResult != _parentPagedResult)
            {
                _parentPagedResult = PagedResult;
                if (PagedResult != null)
                {
                    _lastPagedResult = PagedResult;
                }
            }
            // After this PagedResult always equals _lastPagedResult, so a null from the parent
            // leaves the host's own data in place.
            PagedResult = _lastPagedResult;
        }

        private Dictionary<string, object?> BuildDynamicParams(object? data)
        {
            // Copies DynamicParams and overrides Model with the data actually being rendered,
            // which may be the cached result rather than PagedResult.
            return new Dictionary<string, object?>(DynamicParams)
            {
                ["Model"] = data
            };
        }

        /// <summary>
        /// Reset PgNo to 1, clear last paged result and set empty state, then reload data.
        /// Used by menu and external navigation so the target page always starts at PgNo = 1 and shows "Loading data...".
        /// </summary>
        public async Task ResetAndReload(int pageNo, int pageSize, bool isDeleted)
        {
            // Clearing the cache makes the next render show the loading message until the new
            // result arrives.
            _lastTableSearchArgs = null;
            _lastPagedResult = null;
            PgNo = pageNo;
            PgSize = pageSize;
            IsDeletedList = isDeleted;

            // OnAuthReady is async void, so this method returns without waiting for the load to
            // finish.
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

        private string DynamicComponentKey => $"{ClassName}_{ModelType?.FullName}_{PagedResult?.GetHashCode()}";

        [Parameter] public EventCallback ResetSearchFromIndex { get; set; }


        /// <summary>
        /// Built fresh on every access; each callback is bound to this host, so events raised by
        /// the child also trigger a re-render of the host.
        /// </summary>
        private Dictionary<string, object?> DynamicParams => new Dictionary<string, object?>
        {
            ["Model"] = PagedResult,
            ["IsDeletedList"] = IsDeletedList,
            ["ResetSearch"] = EventCallback.Factory.Create(this, ResetSearchFromIndex),
            ["TableSearch"] = EventCallback.Factory.Create<TableSearchArgs>(this, SearchTableWiseData),
            ["PaginationPgNo"] = EventCallback.Factory.Create<CsPaging>(this, PaginationPgNo),
            ["OnBtnInIndexData"] = EventCallback.Factory.Create(this, Refresh),
            ["OnBtnInDetail"] = EventCallback.Factory.Create(this, OnBtnInDetail)
        };

        #region Data Loading

        /// <summary>
        /// Load index data from API
        /// </summary>
        public async Task LoadIndexData(int PgNo, int PageSize, bool IsDeleted)
        {
            try
            {
                // The PgNo and PageSize parameters hide the fields of the same names, so this
                // method does not change the stored page; callers that need it set the fields
                // first, as PaginationPgNo does.
                IsDeletedList = IsDeleted;
                await JS.InvokeVoidAsync("ShowLoader");
                await JS.InvokeVoidAsync("CT.ItCr");
                await JS.InvokeVoidAsync("InitTable");

                // For example, ClassName "Customer", comp.Id 5, PageSize 25, PgNo 1 and IsDeleted
                // false give "Customer/Index/5/25/1/False".
                var data = await (await ApiFactory.CreateClient(GetApiName(ClassName), false, true)).GetAsync($"{ClassName}/Index/{comp.Id}/{PageSize}/{PgNo}/{IsDeleted}");

                if (data.IsSuccessStatusCode)
                {
                    var jsonStream = await data.Content.ReadAsStreamAsync();
                    var genericModelType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);

                    object? deserializedData = await JsonSerializer.DeserializeAsync(
                        jsonStream,
                        genericModelType,
                        new JsonSerializerOptions { PropertyNameCaseInsensitive = true }
                    );

                    // The tag is stored in the paging model so that PaginationPgNo knows to page
                    // through this path again.
                    string searchType = "AllList";

                    if (IsDeleted == true)
                    {
                        searchType = "DeletedDataList";
                    }

                    // The helper takes the tuple as (page size, page number).
                    PagedResult = _lastPagedResult = await _pagingHelper.BuildPagingModelForBlazor(deserializedData, (PageSize, PgNo), comp.Id, searchType, ModelType);

                    // The loader is hidden only on success; the failure branches only show
                    // PopUpError.
                    await JS.InvokeVoidAsync("HideLoader");
                    // Requests a render of the new result before the table scripts run again.
                    StateHasChanged();
                    await JS.InvokeVoidAsync("InitTable");
                    await JS.InvokeVoidAsync("CT.ItTlTp");
                }
                else
                {
                    await JS.InvokeVoidAsync("PopUpError");
                }
            }
            catch (System.Exception)
            {
                await JS.InvokeVoidAsync("PopUpError");
            }


        }

        private async Task SearchTableWiseData(TableSearchArgs args)
        {
            // The page fields are updated before the request, so they change even when the search
            // fails.
            PgNo = args.PageNumberSelected;
            PgSize = args.PageRecordSize;
            _lastTableSearchArgs = args;
            // Like LoadIndexData, a network or deserialization failure shows PopUpError.
            try
            {
            // For example, page 2 with size 25 on a live list posts args.Model to
            // "Customer/TableSearch?PageSelectedNum=2&PageSize=25&IsDeleted=False".
            var response = await (await ApiFactory.CreateClient(GetApiName(ClassName), false, true)).PostAsJsonAsync($"{ClassName}/TableSearch?PageSelectedNum={args.PageNumberSelected}&PageSize={args.PageRecordSize}&IsDeleted={IsDeletedList}", args.Model);

            if (response.IsSuccessStatusCode)
            {
                var jsonStream = await response.Content.ReadAsStreamAsync();
                var genericModelType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);

                object? deserializedData = await JsonSerializer.DeserializeAsync(
                    jsonStream,
                    genericModelType,
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true }
                );

                // Tagged "TableList" so that later paging reuses _lastTableSearchArgs instead of
                // the plain index call.
                PagedResult = _lastPagedResult = await _pagingHelper.BuildPagingModelForBlazor(deserializedData, (args.PageRecordSize, args.PageNumberSelected), comp.Id, "TableList", ModelType);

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

            // Renders once more after success or failure, so the page reflects the result either
            // way.
            StateHasChanged();
        }



        [Parameter]
        public EventCallback<CsPaging> Pagination { get; set; }
        private async Task PaginationPgNo(CsPaging csPaging)
        {
           
            PgNo = csPaging.PageNumberSelected;
            PgSize = csPaging.PageRecordSize;

            // The tag comes from whichever path built the current result.
            switch (csPaging.CurrentSearchType)
            {
                case "AllList":
                case "DeletedDataList":
                    LoadIndexData(csPaging.PageNumberSelected, csPaging.PageRecordSize, IsDeletedList);
                    break;
                case "TableList":
                    if (_lastTableSearchArgs == null)
                    {
                        // Cannot re-run search without original criteria; do nothing.
                        break;
                    }
                    // Reuse existing paging model (including sorting state) and only update chosen page
                    _lastTableSearchArgs.PageNumberSelected = csPaging.PageNumberSelected;
                    // Changes the stored args object itself, so a later page change starts from
                    // these values.
                    _lastTableSearchArgs.PageRecordSize = csPaging.PageRecordSize;
                    await SearchTableWiseData(_lastTableSearchArgs);
                    break;
                // Any other tag belongs to a result the parent built; a copy of the paging request
                // is passed to the parent's Pagination callback so the parent can load that page.
                default:
                    var ListObject = new CsPaging
                    {
                        PageRecordSize = csPaging.PageRecordSize,
                        PageNumberSelected = csPaging.PageNumberSelected,
                        CurrentSearchType = csPaging.CurrentSearchType,
                    };

                    await Pagination.InvokeAsync(ListObject);
                    break;
            }


        }



        /// <summary>
        /// Reloads the current page with the current page size and list mode after an action in the
        /// detail view.
        /// </summary>
        public async Task OnBtnInDetail()
        {
            await LoadIndexData(PgNo, PgSize, IsDeletedList);
            StateHasChanged();
        }

        /// <summary>
        /// Does the same reload as OnBtnInDetail; the child's OnBtnInIndexData event is wired to
        /// Refresh, not to this method.
        /// </summary>
        public async Task OnBtnInIndexData()
        {
            await LoadIndexData(PgNo, PgSize, IsDeletedList);
            StateHasChanged();
        }

       
        #endregion

        [Inject]
        private SearchEventService SearchEvents { get; set; } = default!;
    }
}
