/*
 * Hosts a generic index list whose API and row type come from the ClassName and ModelType
 * parameters. LoadIndexData gets a page from the {ClassName}/Index route and deserializes it into
 * a GenericPagedResult of ModelType. It shapes that with BuildPagingModelForBlazorHelper and
 * renders it in an IndexDataItem of the same type through DynamicComponent. The child calls back
 * into this host for table search, paging, refresh and reset, and each path stores its result in
 * PagedResult. OnParametersSet clears the paging, search and cache state whenever ClassName
 * changes, so one list's state does not carry into the next.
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
    public class IndexHostItem : BasePage
    {
        // ── Input ─────────────────────────────────────────────────────────────
        [Parameter] public Type ModelType { get; set; } = null!;
        [Parameter] public string ClassName { get; set; } = string.Empty;
        [Parameter] public bool IsDeletedList { get; set; } = false;
        [Parameter] public object? PagedResult { get; set; }

        /// <summary>
        /// Starts null while ClassName defaults to an empty string, so the first OnParametersSet
        /// always takes the reset branch unless ClassName is passed as null.
        /// </summary>
        private string? _previousClassName;
        protected override void OnParametersSet()
        {
            // On a class change the list goes back to page 1 with 25 rows and drops the cache, the
            // saved search and any PagedResult just passed in. The early return skips caching, so
            // the loading message shows until a load fills PagedResult.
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
            // Same class: any non-null page from the parent is cached for renders where
            // PagedResult is null.
            if (PagedResult != null) _lastPagedResult = PagedResult;
        }

        private List<CsIndexSearch> SearchControls = new List<CsIndexSearch>();

        private int PgNo = 1;
        private int PgSize = 25;
        private TableSearchArgs? _lastTableSearchArgs = null;
        [Inject]private SearchEventService SearchEvents { get; set; } = default!;
        private object? _lastPagedResult = null;

        CsIndexSearch csIndexSearch = new CsIndexSearch();

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            if (ModelType != null)
            {
                // A fresh PagedResult wins over the cache. When both are null, only the loading
                // message is rendered.
                var data = PagedResult ?? _lastPagedResult;

                if (data == null)
                {
                    __builder.AddMarkupContent(1, "<div class=\"Pg10 CrBrTe\"><p>Loading data...</p></div>");
                    return;
                }

                __builder.OpenComponent<DynamicComponent>(2);
                // Closes the generic type at run time, so ModelType X gives IndexDataItem<X>.
                __builder.AddComponentParameter(3, "Type", typeof(IndexDataItem<>).MakeGenericType(ModelType));
                __builder.AddComponentParameter(4, "Parameters", BuildDynamicParams(data));
                __builder.SetKey(DynamicComponentKey);
                __builder.CloseComponent();
            }
        }

        /// <summary>
        /// Copies DynamicParams and overrides Model with the data actually rendered. Each key must
        /// be a parameter that IndexDataItem&lt;T&gt; declares.
        /// </summary>
        private Dictionary<string, object?> BuildDynamicParams(object data)
        {
            var dict = new Dictionary<string, object?>(DynamicParams);
            dict["Model"] = data;
            return dict;
        }

        /// <summary>
        /// Clears the saved search and the cache and stores the new paging state. OnAuthReady is
        /// async void, so the reload is not awaited here.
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
            // Reloads using the stored PgNo, PgSize and IsDeletedList fields.
            await LoadIndexData(PgNo, PgSize, IsDeletedList);
        }

        private async Task Refresh()
        {
            await LoadIndexData(PgNo, PgSize, IsDeletedList);
        }

        /// <summary>
        /// Joins the class name, the model's full type name and the hash of PagedResult. For
        /// example, class A with type X and hash 42 gives "A_X_42". A change in any part makes
        /// Blazor rebuild the child, and a null PagedResult leaves the last part empty.
        /// </summary>
        private string DynamicComponentKey =>
            $"{ClassName}_{ModelType?.FullName}_{PagedResult?.GetHashCode()}";
        [Parameter] public EventCallback ResetSearchFromIndex { get; set; }

        /// <summary>
        /// A new dictionary is built on every read. Callbacks bound to this receiver re-render this
        /// host after the child invokes them.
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
        /// The PgNo parameter hides the field of the same name, so the stored page is not changed
        /// here; callers set it first.
        /// </summary>
        public async Task LoadIndexData(int PgNo, int PageSize, bool IsDeleted)
        {
            try
            {
                IsDeletedList = IsDeleted;

                await JS.InvokeVoidAsync("ShowLoader");
                await JS.InvokeVoidAsync("CT.ItCr");
                await JS.InvokeVoidAsync("InitTable");

                // ClassName picks both the API client, through GetApiName, and the first route
                // segment.
                var clientFactory = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);

                // Without a completion option, GetAsync reads the whole body before returning.
                var response = await clientFactory
                    .GetAsync($"{ClassName}/Index/{comp.Id}/{PageSize}/{PgNo}/{IsDeleted}");

                // On a non-success status the popup is shown and the earlier PagedResult stays.
                if (!response.IsSuccessStatusCode)
                {
                    await JS.InvokeVoidAsync("PopUpError");
                    return;
                }

                var contentStream = await response.Content.ReadAsStreamAsync();

                var genericPagedResultType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);

                var deserialized = await System.Text.Json.JsonSerializer.DeserializeAsync(
                    contentStream,
                    genericPagedResultType,
                    new System.Text.Json.JsonSerializerOptions
                    {
                        PropertyNameCaseInsensitive = true
                    });



                // The tag comes back as CurrentSearchType in PaginationPgNo: IsDeleted false gives
                // "AllList", true gives "DeletedDataList".
                string currentSearchType = "AllList";
                if (IsDeleted == true)
                {
                    currentSearchType = "DeletedDataList";
                }

                // The tuple is passed as (size, page). _lastPagedResult is not set here; it is
                // filled only from a non-null PagedResult in OnParametersSet.
                PagedResult = await _pagingHelper.BuildPagingModelForBlazor(
                    deserialized,
                    (PageSize, PgNo),
                    comp.Id,
                    currentSearchType,
                    ModelType
                );


                // Hides the loader and queues a render of the new page, then re-runs the table
                // scripts.
                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();
                await JS.InvokeVoidAsync("InitTable");
                await JS.InvokeVoidAsync("CT.ItTlTp");
            }
            catch (Exception ex)
            {
                // Any exception from the request, the deserialization or the scripts shows the
                // popup, and the previous page stays.
                _ = ex;
                await JS.InvokeVoidAsync("PopUpError");
            }

        }

        // ============================================================
        // Search By any Table Wise
        // ============================================================
        private async Task SearchTableWiseData(TableSearchArgs args)
        {
            // The page values and the search are stored before the request, so a failed search
            // still changes what later paging and refresh use.
            PgNo = args.PageNumberSelected;
            PgSize = args.PageRecordSize;
            _lastTableSearchArgs = args;
            try
            {
            var clientFactory = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);

            // IsDeletedList is the flag left by the last list load or reset.
            HttpResponseMessage response = await clientFactory.PostAsJsonAsync(
                $"{ClassName}/TableSearch?PageSelectedNum={args.PageNumberSelected}&PageSize={args.PageRecordSize}&IsDeleted={IsDeletedList}",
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

                // Tagged "TableList", so the next page change re-posts this search.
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
                await JS.InvokeVoidAsync("PopUpError");
            }

            // This call sits inside the try block, so it is skipped when an exception is caught.
            StateHasChanged();
            }
            catch (Exception)
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }
        [Parameter] public EventCallback<CsPaging> Pagination { get; set; }

        /// <summary>
        /// Routes a page change by the tag of the current result. For example, "TableList" with
        /// page 3 and size 50 updates the saved search and re-posts it. If there is no saved
        /// search, nothing is reloaded. Any other tag is copied to a new CsPaging and handed to the
        /// parent's Pagination callback.
        /// </summary>
        private async Task PaginationPgNo(CsPaging csPaging)
        {
            PgNo = csPaging.PageNumberSelected;
            PgSize = csPaging.PageRecordSize;
            switch (csPaging.CurrentSearchType)
            {
                case "AllList":
                case "DeletedDataList":
                    LoadIndexData(csPaging.PageNumberSelected, csPaging.PageRecordSize, IsDeletedList);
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
             await LoadIndexData(PgNo, PgSize, IsDeletedList);
            StateHasChanged();
        }
        public async Task OnBtnInIndexData()
        {
             // The "OnBtnInIndexData" entry in DynamicParams calls Refresh rather than this
             // method. This one also calls StateHasChanged after the load.
             await LoadIndexData(PgNo, PgSize, IsDeletedList);
            StateHasChanged();
        }
    }
}
