/*
 * Hosts a paged list of rows fetched for one ItemId. It renders IndexDataSP<ModelType> through a
 * DynamicComponent and passes it the current PagedResult. LoadIndexData fetches the plain or
 * deleted list, SearchTableWiseData runs a filtered search, and PaginationPgNo chooses between
 * them using the page's CurrentSearchType. Each loader deserializes into
 * GenericPagedResult<ModelType>, wraps the result with the paging helper and stores it in
 * PagedResult. The next render passes that result to the child along with callbacks back into this
 * host. PgNo, PgSize, IsDeletedList and the last search arguments are shared state that later
 * reloads reuse.
 */
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using CalteMex.Components.Base;
using PelmeNia.OtherMethods;
using PelmeNia.Pagination;
using CalteMex.Components.SearchData;

namespace CalteMex.Components.PosSetupPages.Item
{
    public class IndexHostSP:BasePage
    {
        [Parameter]
        public string ClassName { get; set; } = string.Empty;


        List<CsIndexSearch> SearchControls = new List<CsIndexSearch>();
        /// <summary>
        /// Current page number and size. Search and pagination update them, and OnAuthReady,
        /// Refresh and the child button handlers reload with them.
        /// </summary>
        int PgNo = 1;
        int PgSize = 25;
        CsIndexSearch csIndexSearch = new();

        [Inject]
        private SearchEventService SearchEvents { get; set; } = default!;

        /// <summary>
        /// Row type known only at runtime. It closes both IndexDataSP&lt;&gt; and
        /// GenericPagedResult&lt;&gt;, and while it is null nothing is rendered.
        /// </summary>
        [Parameter]
        public Type ModelType { get; set; }
        /// <summary>
        /// Loads run only when this is non-null. It is the last segment of the list URL and a query
        /// value in table search.
        /// </summary>
        [Parameter]
        public string? ItemId { get; set; }
        [Parameter]
        public EventCallback<string> LoadEditSPData { get; set; }


        [Parameter] public bool IsDeletedList { get; set; }

        /// <summary>
        /// Set by the loaders here or by the parent, and its hash decides the child's key.
        /// </summary>
        [Parameter] public object PagedResult { get; set; }


        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.AddMarkupContent(0, "\uFEFF");


            if (ModelType is not null)
            {
                // Prefer the Index host's data; fall back to the last snapshot
                object paged = PagedResult ?? _lastPagedResult;

                // Show a placeholder until data is ready
                if (paged is null)
                {
                    __builder.AddMarkupContent(1, """<div class="Pg10 CrBrTe"><p>Loading data...</p></div>""");
                    return;
                }

                // The child type is built at runtime, e.g. a ModelType of X gives IndexDataSP<X>,
                // so one host serves any row type.
                __builder.OpenComponent<Microsoft.AspNetCore.Components.DynamicComponent>(2);
                __builder.AddComponentParameter(3, "Type", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Type>(typeof(IndexDataSP<>).MakeGenericType(ModelType)));
                __builder.AddComponentParameter(4, "Parameters", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IDictionary<string, object>>((System.Collections.Generic.IDictionary<string, object>)BuildDynamicParams(paged)));
                // A new PagedResult instance gives a new key, so Blazor discards and recreates the
                // child instead of updating it. When PagedResult is null and the snapshot is
                // shown, the key is "empty".
                __builder.SetKey(DynamicComponentKey);
                __builder.CloseComponent();
            }
        }

        // Keep a last successful snapshot so child data never "disappears"
        private object? _lastPagedResult;
        /// <summary>
        /// Runs whenever the parent passes parameters. A null PagedResult leaves the previous
        /// snapshot in place, so the render fallback still has data.
        /// </summary>
        protected override void OnParametersSet()
        {
            if (PagedResult is not null)
            {
                _lastPagedResult = PagedResult;
            }
        }


        // clone each time (new object), don’t add params to DynamicParams
        private Dictionary<string, object> BuildDynamicParams(object data)
        {
            // Starts from the DynamicParams map, then overwrites Model with the argument, which
            // may be the snapshot rather than PagedResult.
            var dict = new Dictionary<string, object>(this.DynamicParams);
            dict["Model"] = data;
            // ensure this is passed every time
            dict["LoadEditSPData"] = this.LoadEditSPData;
            return dict;
        }


        /// <summary>
        /// Clears the stored search, so a later "TableList" page change does nothing until a new
        /// search runs. It then sets the paging and deleted state and reloads through OnAuthReady.
        /// </summary>
        public async Task ResetAndReload(int pageNo, int pageSize, bool isDeleted)
        {
            _lastTableSearchArgs = null;
            _lastPagedResult = null; // will re-render when new data arrives

            // reset paging/state
            PgNo = pageNo;
            PgSize = pageSize;
            IsDeletedList = isDeleted;

            // kick index page to refetch from /SPList/... to replace Model
            OnAuthReady();
        }
        protected override async void OnAuthReady()
        {
            // Without an ItemId there is nothing to request, so authentication completing on its
            // own loads nothing.
            if (ItemId != null)
            {
                await LoadIndexData(PgNo, PgSize, IsDeletedList, ItemId);
            }
                
        }

        /// <summary>
        /// Bound to the child's OnBtnInIndexData callback in DynamicParams. It reloads the current
        /// page with the host's state.
        /// </summary>
        private async Task Refresh()
        {
            // re-fetch list
            await LoadIndexData(PgNo, PgSize, IsDeletedList, ItemId);
        }



        private string DynamicComponentKey => PagedResult?.GetHashCode().ToString() ?? "empty";


        [Parameter] public EventCallback ResetSearchFromIndex { get; set; }


        /// <summary>
        /// Rebuilt on every read, so each render gets fresh callbacks wired to this host.
        /// </summary>
        Dictionary<string, object> DynamicParams => new()
        {
            ["Model"] = PagedResult,   // (child expects this name)
            ["IsDeletedList"] = IsDeletedList,
            ["ResetSearch"] = EventCallback.Factory.Create(this, ResetSearchFromIndex),
            ["TableSearch"] = EventCallback.Factory.Create<TableSearchArgs>(this, SearchTableWiseData),
            ["PaginationPgNo"] = EventCallback.Factory.Create<CsPaging>(this, PaginationPgNo),
            ["OnBtnInIndexData"] = EventCallback.Factory.Create(this, Refresh),
            ["OnBtnInDetail"] = EventCallback.Factory.Create(this, OnBtnInDetail),

        };


        /// <summary>
        /// The parameters PgNo and ItemId hide the fields of the same names, so this method reads
        /// only its arguments and leaves the PgNo and PgSize fields unchanged. Only IsDeletedList
        /// is written back.
        /// </summary>
        public async Task LoadIndexData(int PgNo, int PageSize, bool IsDeleted,string ItemId)
        {
            if (ItemId != null)
            {
                try
                {
                    IsDeletedList = IsDeleted;

                    await JS.InvokeVoidAsync("ShowLoader");


                    await JS.InvokeVoidAsync("CT.ItCr");

                    await JS.InvokeVoidAsync("InitTable");


                    var api = await ApiFactory.CreateClient(GetApiName(ClassName));
                                        
                    // Example: PageSize 25, PgNo 1, IsDeleted false and ItemId "7" give
                    // ItemSellingPrice/SPList/{comp.Id}/25/1/False/7. ResponseHeadersRead lets the
                    // body stream straight into the deserializer.
                    var res = await api.GetAsync($"ItemSellingPrice/SPList/{comp.Id}/{PageSize}/{PgNo}/{IsDeleted}/{ItemId}", HttpCompletionOption.ResponseHeadersRead);
                    if (!res.IsSuccessStatusCode)
                    {
                        await JS.InvokeVoidAsync("PopUpError");
                        return;
                    }
                                        
                    var stream = await res.Content.ReadAsStreamAsync();
                    // ModelType is only a runtime Type, so GenericPagedResult<ModelType> is closed
                    // by reflection and deserialized untyped. Case-insensitive matching lets
                    // camelCase JSON fill the properties.
                    var pagedType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);
                    var result = await JsonSerializer.DeserializeAsync(
                        stream,
                        pagedType,
                        new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                    
                    // These mode strings match PaginationPgNo's switch cases: "DeletedDataList"
                    // when IsDeleted is true, otherwise "AllList".
                    var mode = "AllList";
                    if (IsDeleted)
                    {
                        mode = "DeletedDataList";
                    }

                    
                    // Replacing PagedResult also changes DynamicComponentKey, so the child is
                    // rebuilt on the next render.
                    PagedResult = await _pagingHelper.BuildPagingModelForBlazor(result, (PageSize, PgNo), comp.Id, mode, ModelType);

                    await JS.InvokeVoidAsync("HideLoader");

                    StateHasChanged();

                    await JS.InvokeVoidAsync("InitTable");
                    

                    await JS.InvokeVoidAsync("CT.ItTlTp");
                }
                catch (Exception)
                {
                    // Any failure in the request, deserialization, helper or JS calls ends here.
                    await JS.InvokeVoidAsync("PopUpError");
                }
            }

        }


        // Keep last args so paging knows current search context
        private TableSearchArgs? _lastTableSearchArgs;

        /// <summary>
        /// Stores the page and the args before the request, so paging can replay this search even
        /// if the request fails.
        /// </summary>
        private async Task SearchTableWiseData(TableSearchArgs args)
        {
            PgNo = args.PageNumberSelected;
            PgSize = args.PageRecordSize; 
            _lastTableSearchArgs = args;  // remember it

            try
            {
            var api = await ApiFactory.CreateClient(GetApiName(ClassName));
            // Posts the filter model. For example, page 2 of 25 with IsDeletedList false and
            // ItemId "7" appends ?PageSelectedNum=2&PageSize=25&IsDeleted=False&ItemId=7 to
            // {ClassName}/TableSearch.
            var res = await api.PostAsJsonAsync(
                $"{ClassName}/TableSearch?PageSelectedNum={args.PageNumberSelected}&PageSize={args.PageRecordSize}&IsDeleted={IsDeletedList}&ItemId={ItemId}",
                args.Model);

            if (res.IsSuccessStatusCode)
            {
                var stream = await res.Content.ReadAsStreamAsync();
                var pagedType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);
                var result = await JsonSerializer.DeserializeAsync(
                    stream, pagedType, new JsonSerializerOptions { PropertyNameCaseInsensitive = true }
                );

                // Marked "TableList" so that PaginationPgNo replays the stored search rather than
                // the plain list.
                PagedResult = await _pagingHelper.BuildPagingModelForBlazor(result, (args.PageRecordSize, args.PageNumberSelected), comp.Id, "TableList", ModelType);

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

            // Runs after the success path and both error paths.
            StateHasChanged();
        }


        [Parameter]
        public EventCallback<CsPaging> Pagination { get; set; }


        /// <summary>
        /// Receives page changes from the child and routes them by CurrentSearchType.
        /// </summary>
        async Task PaginationPgNo(CsPaging csPaging)
        {
            // keep host's current page sizes in sync
            PgNo = csPaging.PageNumberSelected;
            PgSize = csPaging.PageRecordSize;

            // If we're browsing within the current search, reuse the last args
            switch (csPaging.CurrentSearchType)
            {
                case "AllList":
                case "DeletedDataList":
                    // Uses the host's IsDeletedList, not the case label, to choose plain or
                    // deleted rows.
                    LoadIndexData(csPaging.PageNumberSelected, csPaging.PageRecordSize, this.IsDeletedList, this.ItemId);
                    break;

                case "TableList":
                    // With no stored search, for example after ResetAndReload, a "TableList" page
                    // change loads nothing.
                    if (_lastTableSearchArgs is not null)
                    {
                        // Editing the stored args in place keeps the search model while moving the
                        // page, so the next page of the same filter is fetched.
                        _lastTableSearchArgs.PageNumberSelected = csPaging.PageNumberSelected;
                        _lastTableSearchArgs.PageRecordSize = csPaging.PageRecordSize;
                        await SearchTableWiseData(_lastTableSearchArgs);
                    }
                    break;

                default:
                    // fallback if you ever need to notify someone else
                    var cs = new CsPaging
                    {
                        PageRecordSize = csPaging.PageRecordSize,
                        PageNumberSelected = csPaging.PageNumberSelected,
                        CurrentSearchType = csPaging.CurrentSearchType
                    };
                    // Forwards a copy to the parent's Pagination callback. When the parent bound
                    // none, InvokeAsync does nothing.
                    await Pagination.InvokeAsync(cs);
                    break;
            }
        }


        //CHILD BUTTON CALLS
        public async Task OnBtnInDetail()
        {
            // Reloads the current page after an action in the child's detail view, then renders
            // again with the new PagedResult.
            await LoadIndexData(PgNo, PgSize, IsDeletedList, ItemId);
            StateHasChanged();
        }
        
        //CHILD BUTTON CALLS
        public async Task OnBtnInIndexData()
        {
            // Performs the same reload as Refresh.
            await LoadIndexData(PgNo, PgSize, IsDeletedList, ItemId);
            StateHasChanged();
        }

        /// <summary>
        /// One helper per host, shared by both loaders to wrap results with paging data.
        /// </summary>
        private readonly BuildPagingModelForBlazorHelper _pagingHelper = new();
    }
}
