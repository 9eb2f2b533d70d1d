/*
 * Renders a paged list whose row type is chosen at runtime. It loads a page of records from an API
 * picked by ClassName, turns the deserialized result into a paging model, and renders a closed
 * IndexDataMuSubCtg<T> through DynamicComponent with that model and a set of callbacks. The child
 * sends table searches, page changes and button clicks back through those callbacks, and each
 * reload stores its result in both PagedResult and _lastPagedResult. OnParametersSet resets paging
 * and cached results when ClassName changes. Otherwise it keeps the host's own last result unless
 * the parent passes a new reference.
 */
using CalteMex.Components.Base;
using CalteMex.Components.SearchData;
using PelmeNia.OtherMethods;
using PelmeNia.Pagination;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Net.Http.Json;
using System.Text.Json;

namespace CalteMex.Components.PosSetupPages.MenuSubCategory
{
    public class IndexHostMuSubCtg : BasePage
    {
        // ══════════════════════════════════════════════
        // DYNAMIC COMPONENT RENDERING
        // ══════════════════════════════════════════════

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Nothing is rendered until ModelType is set, because the child's closed generic type
            // is built from it.
            if (ModelType != null)
            {
                // Fall back to the last known result while PagedResult is empty
                var dataToUse = PagedResult ?? _lastPagedResult;
                if (dataToUse == null)
                {
                    // Still waiting for first data — show a minimal loader instead
                    builder.AddMarkupContent(0, @"<div class=""Pg10 CrBrTe""><p>Loading data...</p></div>");
                    return;
                }
                builder.OpenComponent<DynamicComponent>(1);
                // For example, ModelType = typeof(X) makes the child IndexDataMuSubCtg<X>, so it
                // receives a model typed for X.
                builder.AddComponentParameter(2, "Type",
                    typeof(IndexDataMuSubCtg<>).MakeGenericType(ModelType));
                // DynamicComponent takes its Parameters as IDictionary<string, object>, so the
                // dictionary of nullable values is cast to that type.
                builder.AddComponentParameter(3, "Parameters",
                    (IDictionary<string, object>)BuildDynamicParams(dataToUse));
                // The key includes the result's hash code, so a new PagedResult reference replaces
                // the child instance instead of updating it. When PagedResult is null, that part
                // of the key is empty.
                builder.SetKey(DynamicComponentKey);
                builder.CloseComponent();
            }
        }

        [Parameter] public string ClassName { get; set; } = string.Empty;
        [Parameter] public Type? ModelType { get; set; }       // Set to MenuCategory, ProductUnit, etc.
        [Parameter] public bool IsDeletedList { get; set; }    // Forwarded to IndexData
        [Parameter] public object? PagedResult { get; set; }
        /// <summary>
        /// Holds the last ClassName seen, so a switch to another entity can be detected.
        /// </summary>
        private string? _previousClassName;
        /// <summary>
        /// Holds the last table search so that "TableList" paging can repeat it with a new page
        /// number and size.
        /// </summary>
        private TableSearchArgs? _lastTableSearchArgs;
        /// <summary>
        /// Holds the last result the host loaded or accepted from the parent. Rendering falls back
        /// to it so the list does not blank out during a refresh.
        /// </summary>
        private object? _lastPagedResult;
        /// <summary>
        /// Holds the last reference the parent passed in, compared by reference to tell a new
        /// parent result from a repeated one.
        /// </summary>
        private object? _parentPagedResult;

        protected override void OnParametersSet()
        {
            // On the first pass _previousClassName is null, so any non-null ClassName, even an
            // empty one, triggers this reset.
            if (_previousClassName != ClassName)
            {
                _previousClassName = ClassName;
                // Reset state so stale data from previous entity doesn't linger
                _lastPagedResult = null;
                _lastTableSearchArgs = null;
                // PagedResult is cleared before the comparison below, so a result passed in the
                // same pass as a ClassName change is not kept, and the loader shows until a load
                // completes.
                PagedResult = null;
                PgNo = 1;
                PgSize = 25;
            }
            // Keep last known result alive so dynamic component doesn't blink empty during refresh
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
            // The incoming parameter is always overwritten by the cached result, so the child sees
            // either the host's own load or the newest parent result.
            PagedResult = _lastPagedResult;
        }
        /// <summary>
        /// Copies DynamicParams and replaces "Model" with the data chosen in BuildRenderTree, which
        /// may be the cached result.
        /// </summary>
        private Dictionary<string, object?> BuildDynamicParams(object data) => new Dictionary<string, object?>(DynamicParams)
        {
            ["Model"] = data
        };

        /// <summary>
        /// Clears the caches, sets paging and starts a load through OnAuthReady. Because that
        /// method is async void, this call returns before the load finishes.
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

        protected override async void OnAuthReady()
        {
            await LoadIndexData(PgNo, PgSize, IsDeletedList);
        }

        private async Task Refresh()
        {
            await LoadIndexData( PgNo, PgSize, IsDeletedList);
        }

        private string DynamicComponentKey
    => $"{ClassName}_{ModelType?.FullName}_{PagedResult?.GetHashCode()}";

        // ══════════════════════════════════════════════
        // [Parameter] — SCALE UP: Add new params here
        // ══════════════════════════════════════════════

        [Parameter] public EventCallback ResetSearchFromIndex { get; set; }
      

        // ══════════════════════════════════════════════
        // [Inject]
        // ══════════════════════════════════════════════
        [Inject] private SearchEventService SearchEvents { get; set; } = default!;

        // ══════════════════════════════════════════════
        // LOCAL STATE
        // ══════════════════════════════════════════════
        private List<CsIndexSearch> SearchControls = new();
        /// <summary>
        /// Starts at 1 and 25, the same values OnParametersSet restores when ClassName changes.
        /// </summary>
        private int PgNo = 1;
        private int PgSize = 25;
        readonly BuildPagingModelForBlazorHelper _pagingHelper = new BuildPagingModelForBlazorHelper();
        CsIndexSearch csIndexSearch = new CsIndexSearch();

        // ══════════════════════════════════════════════
        // DYNAMIC PARAMS DICTIONARY
        // SCALE UP: Add new entries to this dictionary.
        // All child IndexData components receive exactly
        // these same keys — none of them need updating.
        // ══════════════════════════════════════════════

        

        private Dictionary<string, object?> DynamicParams => new()
        {
            ["Model"] = PagedResult,
            ["IsDeletedList"] = IsDeletedList,
            ["ResetSearch"] = EventCallback.Factory.Create(this, ResetSearchFromIndex),
            ["TableSearch"] = EventCallback.Factory.Create<TableSearchArgs>(this, SearchTableWiseData),
            ["PaginationPgNo"] = EventCallback.Factory.Create<CsPaging>(this, PaginationPgNo),
            ["OnBtnInIndexData"] = EventCallback.Factory.Create(this, Refresh),
            ["OnBtnInDetail"] = EventCallback.Factory.Create(this, OnBtnInDetail),
        };


        // ══════════════════════════════════════════════
        // DATA LOADING METHODS
        // ══════════════════════════════════════════════

        public async Task LoadIndexData(int PgNo, int PageSize, bool IsDeleted)
        {
            // Sends GET {ClassName}/Index/{comp.Id}/{PageSize}/{PgNo}/{IsDeleted}. For example,
            // page size 25, page 2, not deleted gives ".../Index/{id}/25/2/False". The parameters
            // shadow the PgNo field, so that field is not changed here.
            try
            {
                // Set before the request so DynamicParams forwards the deleted-list flag that
                // matches this load.
                IsDeletedList = IsDeleted;
                await JS.InvokeVoidAsync("ShowLoader");
                await JS.InvokeVoidAsync("CT.ItCr");
                await JS.InvokeVoidAsync("InitTable");

                var apiName = GetApiName(ClassName);
                var http = await base.ApiFactory.CreateClient(apiName, false, true);

                   var response = await http.GetAsync($"{ClassName}/Index/{comp.Id}/{PageSize}/{PgNo}/{IsDeleted}");

                // On a failed status the previous result stays in place and only the error popup
                // is shown.
                if (!response.IsSuccessStatusCode)
                {
                    await JS.InvokeVoidAsync("HideLoader");
                    await JS.InvokeVoidAsync("PopUpError");
                    return;
                }
                var stream = await response.Content.ReadAsStreamAsync();

                // Create the closed generic type from ModelType
                var resultType = typeof(GenericPagedResult<>).MakeGenericType(ModelType!);

                // Deserialize to the RUNTIME type — no generics involved yet
                var jsonResult = await JsonSerializer.DeserializeAsync(stream, resultType,
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                  // This tag goes into the paging model and returns as CurrentSearchType, so
                  // PaginationPgNo knows to repeat a plain or deleted list load.
                  var clientType = "AllList";
                if (IsDeleted)
                {
                    clientType = "DeletedDataList";
                }
                // Both fields are set so that OnParametersSet keeps this result on the parent's
                // next render.
                PagedResult = _lastPagedResult = await _pagingHelper.BuildPagingModelForBlazor(jsonResult, (PageSize, PgNo), comp.Id, clientType, ModelType!);

                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();
                await JS.InvokeVoidAsync("InitTable");
                await JS.InvokeVoidAsync("CT.ItTlTp");
            }
            catch (Exception ex)
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }



        /// <summary>
        /// Stores the paging and the search arguments first, so a later "TableList" page change can
        /// repeat this search even if the request fails.
        /// </summary>
        private async Task SearchTableWiseData(TableSearchArgs args)
        {
            PgNo = args.PageNumberSelected;
            PgSize = args.PageRecordSize;
            _lastTableSearchArgs = args;
            try
            {
            var apiName = GetApiName(ClassName);
            var http = await base.ApiFactory.CreateClient(apiName, false, true);
            // Sends args.Model as the JSON body, with page, size and the current deleted flag in
            // the query string.
            var response = await http.PostAsJsonAsync($"{ClassName}/TableSearch?PageSelectedNum={args.PageNumberSelected}&PageSize={args.PageRecordSize}&IsDeleted={IsDeletedList}",
                args.Model);
            if (response.IsSuccessStatusCode)
            {
                var stream = await response.Content.ReadAsStreamAsync();

                // Create the closed generic type from ModelType
                var resultType = typeof(GenericPagedResult<>).MakeGenericType(ModelType!);

                // Deserialize to the RUNTIME type — no generics involved yet
                var jsonResult = await JsonSerializer.DeserializeAsync(stream, resultType,
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                // Tagged "TableList" so that page changes come back to this method through
                // _lastTableSearchArgs.
                PagedResult = _lastPagedResult = await _pagingHelper.BuildPagingModelForBlazor(jsonResult, (args.PageRecordSize, args.PageNumberSelected), comp.Id, "TableList", ModelType!);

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
            // Requests a render after both success and failure.
            StateHasChanged();
        }
        [Parameter]
        public EventCallback<CsPaging> Pagination { get; set; }
        /// <summary>
        /// Routes a page change by the search type stored in the paging model that the child
        /// reports.
        /// </summary>
        private async Task PaginationPgNo(CsPaging csPaging)
        {

            PgNo = csPaging.PageNumberSelected;
            PgSize = csPaging.PageRecordSize;
         
            switch (csPaging.CurrentSearchType)
            {
                case "AllList":
                case "DeletedDataList":
                    // Reloads using the host's IsDeletedList, so "AllList" and "DeletedDataList"
                    // differ only in that flag.
                    LoadIndexData(csPaging.PageNumberSelected, csPaging.PageRecordSize, IsDeletedList);
                    break;

                case "TableList":
                    // If no table search has been stored, for example after a reset, the page
                    // change is ignored.
                    if (_lastTableSearchArgs == null) break;
                    // Changes the stored search in place, so later pages keep the same filters.
                    _lastTableSearchArgs.PageNumberSelected = csPaging.PageNumberSelected;
                    _lastTableSearchArgs.PageRecordSize = csPaging.PageRecordSize;
                    await SearchTableWiseData(_lastTableSearchArgs);
                    break;

                default:
                    // Other search types, such as searches run by the parent, go back to the
                    // parent as a new CsPaging with the same values.
                    var sendData = new CsPaging { PageRecordSize = csPaging.PageRecordSize, PageNumberSelected = csPaging.PageNumberSelected ,CurrentSearchType= csPaging.CurrentSearchType };

                    await Pagination.InvokeAsync(sendData);
                    break;
            }

        }

        /// <summary>
        /// Reloads the current page with the current size and deleted flag after an action in the
        /// detail view.
        /// </summary>
        public async Task OnBtnInDetail()
        {
            await LoadIndexData(PgNo, PgSize, IsDeletedList);
            StateHasChanged();
        }
        /// <summary>
        /// Reloads the current page with the current settings. It does the same as Refresh, which
        /// is what the child's "OnBtnInIndexData" callback calls.
        /// </summary>
        public async Task OnBtnInIndexData()
        {
            await LoadIndexData(PgNo, PgSize, IsDeletedList);
            StateHasChanged();
        }
    }
}
