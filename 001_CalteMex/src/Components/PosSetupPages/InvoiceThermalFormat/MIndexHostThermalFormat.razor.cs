/*
 * Hosts a paged list whose row type is known only at runtime, fetching pages from an API and
 * rendering them through a generic child built for that type. Data comes in three ways: a page the
 * parent passes in, a plain index load, and a filtered table search. Each result is kept in
 * _lastPagedResult, so a later parent render does not replace it. The child's events come back
 * through DynamicParams into the paging, search and refresh handlers here. Those handlers reload
 * data using the paging and search state held in the fields.
 */
using PelmeNia.OtherMethods;
using PelmeNia.Pagination;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.JSInterop;
using System.Net.Http.Json;
using System.Text.Json;
using CalteMex.Components.Base;
using CalteMex.Components.SearchData;

namespace CalteMex.Components.PosSetupPages.InvoiceThermalFormat
{
    public class MIndexHostThermalFormat : BasePage
    {
        /// <summary>
        /// Last ClassName seen by OnParametersSet; a change clears the cached page, search and
        /// paging state.
        /// </summary>
        private string _previousClassName;
        /// <summary>
        /// Filters of the most recent table search, replayed when the child pages through a
        /// "TableList" result.
        /// </summary>
        private TableSearchArgs _lastTableSearchArgs;
        /// <summary>
        /// Page currently shown; it outlives parent renders that send null or an already-seen page.
        /// </summary>
        private object _lastPagedResult;
        /// <summary>
        /// Last PagedResult reference received from the parent, compared by reference to spot a
        /// page the parent has not sent before.
        /// </summary>
        private object _sentPagedResult;


        /// <summary>
        /// Renders nothing until ModelType is known, then a loading placeholder until some page
        /// exists. After that it renders PIndexDataThermalFormat closed over ModelType, which
        /// cannot be written as a static component tag.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder)
        {
            if (ModelType == null) return;

            var data = PagedResult ?? _lastPagedResult;

            if (data == null)
            {
                builder.AddMarkupContent(0, "<div class=\"Pg10 CrBrTe\"><p>Loading data...</p></div>");
                return;
            }

            builder.OpenComponent<DynamicComponent>(1);
            builder.AddComponentParameter(2, "Type", typeof(PIndexDataThermalFormat<>).MakeGenericType(ModelType));
            builder.AddComponentParameter(3, "Parameters", BuildDynamicParams(data));
            // The key contains PagedResult's hash, so a new result gives a new key and Blazor
            // rebuilds the child instead of patching it.
            builder.SetKey(DynamicComponentKey);
            builder.CloseComponent();
        }


        [Parameter] public Microsoft.AspNetCore.Components.EventCallback ResetSearchFromIndex { get; set; }

        [Parameter] public string ClassName { get; set; } = string.Empty;

        
        [Parameter] public Type ModelType { get; set; }
        [Parameter] public bool IsDeletedList { get; set; }
        [Parameter] public object? PagedResult { get; set; }   

        protected override void OnParametersSet()
        {
            // If the requested class changed, reset cached state so we don't
            // show stale data from the previous list.
            if (_previousClassName != ClassName)
            {
                _previousClassName = ClassName;
                _lastPagedResult = null;
                _lastTableSearchArgs = null;
                // Clearing the incoming page makes the next render show the loading placeholder
                // rather than the old class's rows.
                PagedResult = null;
                PgNo = 1;          // Reset to first page
                PgSize = 25;       // Restore default page size
                return;
            }

            // The parent re-sends its own last page (or null) on each of its renders. Only a page
            // it has not sent before replaces the one shown here, so a later load or table search
            // in this host is not undone by a parent render.
            if (PagedResult != _sentPagedResult)
            {
                _sentPagedResult = PagedResult;
                if (PagedResult != null)
                {
                    _lastPagedResult = PagedResult;
                }
            }
            PagedResult = _lastPagedResult;
        }

        /// <summary>
        /// Copies DynamicParams and overrides "Model" with the page actually chosen for rendering,
        /// which may be the cached page when PagedResult is null.
        /// </summary>
        private Dictionary<string, object?> BuildDynamicParams(object? data)
{
    return new Dictionary<string, object?>(DynamicParams)
    {
        ["Model"] = data
    };
}

        [Inject] private SearchEventService SearchEvents { get; set; }

        private List<CsIndexSearch> SearchControls = new();

        private int PgNo = 1;
        private int PgSize = 25; // Default page size, adjust as needed

        private CsIndexSearch csIndexSearch = new();

        private readonly BuildPagingModelForBlazorHelper _pagingHelper = new();

        // RESET SEARCH → CLEAR FILTERS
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
            await LoadIndexData(PgNo, PgSize, IsDeletedList);
        }

        //DynamicComponent (Blazor dynamically creates components)
        private string DynamicComponentKey =>
                   $"{ClassName}_{ModelType?.FullName}_{PagedResult?.GetHashCode()}";

        /// <summary>
        /// Built fresh on every access. Each child event is routed to a handler here; ResetSearch
        /// only forwards to the parent's ResetSearchFromIndex.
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

        /// <summary>
        /// The parameters PgNo and PageSize shadow the fields of those names, so the fields are not
        /// updated here and callers must set them themselves. Every exception is caught and turned
        /// into the error popup.
        /// </summary>
        public async Task LoadIndexData(int PgNo, int PageSize, bool IsDeleted)
        {
            try
            {
                IsDeletedList = IsDeleted;
                await JS.InvokeVoidAsync("ShowLoader");
                await JS.InvokeVoidAsync("CT.ItCr");
                await JS.InvokeVoidAsync("InitTable");

                var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
                // Example: ClassName "Invoice", comp.Id 7, PageSize 25, PgNo 2, not deleted gives
                // "Invoice/Index/7/25/2/False".
                var response = await client.GetAsync(
                       $"{ClassName}/Index/{comp.Id}/{PageSize}/{PgNo}/{IsDeleted}");

                if (!response.IsSuccessStatusCode)
                {
                    await JS.InvokeVoidAsync("PopUpError");
                    return;
                }

                var stream = await response.Content.ReadAsStreamAsync();
                // The response is deserialized into GenericPagedResult closed over ModelType,
                // since the element type is only a runtime Type.
                var type = typeof(GenericPagedResult<>).MakeGenericType(ModelType);
                var apiResult = await JsonSerializer.DeserializeAsync(stream, type, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                // These tags are the strings PaginationPgNo switches on to decide how to fetch the
                // next page.
                var type1 = "AllList";
                if (IsDeleted)
                {
                    type1 = "DeletedDataList";
                }

                // Writing both fields keeps this page when OnParametersSet later runs with a
                // parent value it has already seen.
                PagedResult = _lastPagedResult = await _pagingHelper.BuildPagingModelForBlazor(apiResult!, (PageSize, PgNo), comp.Id, type1, ModelType);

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
        /// Records the requested paging and the search args first, so pagination can replay this
        /// search even if the request fails.
        /// </summary>
        private async Task SearchTableWiseData(TableSearchArgs args)
        {
            PgNo = args.PageNumberSelected;
            PgSize = args.PageRecordSize;
            _lastTableSearchArgs = args;

            try
            {
            var response = await (await ApiFactory.CreateClient(GetApiName(ClassName), false, true))
                .PostAsJsonAsync(
                    $"{ClassName}/TableSearch?PageSelectedNum={args.PageNumberSelected}&PageSize={args.PageRecordSize}&IsDeleted={IsDeletedList}",
                    args.Model);

            if (response.IsSuccessStatusCode)
            {
                var stream = await response.Content.ReadAsStreamAsync();
                var type = typeof(GenericPagedResult<>).MakeGenericType(ModelType);
                var apiResult = await JsonSerializer.DeserializeAsync(stream, type, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                PagedResult = _lastPagedResult = await _pagingHelper.BuildPagingModelForBlazor(apiResult!, (args.PageRecordSize, args.PageNumberSelected), comp.Id, "TableList", ModelType);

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

            // Runs on success, HTTP failure and exception alike.
            StateHasChanged();
        }


        [Parameter] public EventCallback<CsPaging> Pagination { get; set; }

        /// <summary>
        /// Routes a page change by the tag on the current result. Index results reload from the
        /// API, and table results replay the cached search with new paging. Any other tag is passed
        /// up to the parent as a copy.
        /// </summary>
        private async Task PaginationPgNo(CsPaging csPaging)
        {
            // Update current page state
            PgNo = csPaging.PageNumberSelected;
            PgSize = csPaging.PageRecordSize;

            switch (csPaging.CurrentSearchType)
            {
                case "AllList":
                case "DeletedDataList":
                    // Fire-and-forget; BuildRenderTree will display PagedResult once available.
                    LoadIndexData(csPaging.PageNumberSelected, csPaging.PageRecordSize, IsDeletedList);
                    break;

                case "TableList":
                    if (_lastTableSearchArgs == null)
                    {
                        // Nothing to search — ignore
                        break;
                    }

                    // Update page info in cached args and send updated args to SearchTableWiseData
                    _lastTableSearchArgs.PageNumberSelected = csPaging.PageNumberSelected;
                    _lastTableSearchArgs.PageRecordSize = csPaging.PageRecordSize;
                    await SearchTableWiseData(_lastTableSearchArgs);
                    break;

                default:
                    var pag = new CsPaging
                    {
                        PageRecordSize = csPaging.PageRecordSize,
                        PageNumberSelected = csPaging.PageNumberSelected,
                        CurrentSearchType = csPaging.CurrentSearchType
                    };
                    await Pagination.InvokeAsync(pag);
                    break;
            }
        }



        /// <summary>
        /// Reloads the current page with the current deleted flag, for example after the child
        /// changes a record from its detail view.
        /// </summary>
        public async Task OnBtnInDetail()
        {
            await LoadIndexData(PgNo, PgSize, IsDeletedList);
            StateHasChanged();
        }

        /// <summary>
        /// Does the same reload as OnBtnInDetail.
        /// </summary>
        public async Task OnBtnInIndexData()
        {
            await LoadIndexData(PgNo, PgSize, IsDeletedList);
            StateHasChanged();
        }
    }
}
