/*
 * Loads a paged list of records for one ItemId from the ItemSellingPrice/SPList endpoint and wraps
 * it through BuildPagingModelForBlazorHelper. It renders the result with IndexDataGlobalSP, closed
 * over ModelType, through a DynamicComponent. The child gets callbacks back into this component
 * for table search, paging, refresh and detail actions. Each callback updates PgNo, PgSize or
 * _lastTableSearchArgs and reloads PagedResult. Each result is built with a search type string
 * ("AllList", "DeletedDataList" or "TableList"), and PaginationPgNo switches on the same strings
 * to repeat the matching request for another page.
 */
using CalteMex.Components.Base;
using CalteMex.Components.SearchData;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Net.Http.Json;
using System.Text.Json;
using static CalteMex.Components.Base.BuildPagingModelForBlazorHelper;
using PelmeNia.Pagination;
using PelmeNia.OtherMethods;



namespace CalteMex.Components.GlobalPosSetup.GlobalItem
{
    public class IndexHostGlobalSP : BasePage
    {
        [Parameter]
        public Type? ModelType { get; set; }

        [Parameter]
        public string? ItemId { get; set; }

        [Parameter]
        public string ClassName { get; set; } = string.Empty;

        [Parameter]
        public EventCallback<string> LoadEditSPData { get; set; }

        [Parameter]
        public bool IsDeletedList { get; set; }

        //Search
        private List<CsIndexSearch> SearchControls = new List<CsIndexSearch>();

        // Pagination
        private int PgNo = 1;
        /// <summary>
        /// Page number and size used by reloads; paging and table search overwrite them, so Refresh
        /// and the detail callbacks reload the page last requested.
        /// </summary>
        private int PgSize = 25;

        private CsIndexSearch csIndexSearch = new CsIndexSearch();
        [Parameter]
        public object PagedResult { get; set; }

        // Last paged result we successfully RENDERED
        private object? _lastPagedResult;

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.AddMarkupContent(0, "\uFEFF");
            if (ModelType != null)
            {
                // Falls back to the last non-null result so that a null PagedResult from the
                // parent keeps the previous table on screen; the loading text shows only when both
                // are null.
                var dataToUse = PagedResult ?? _lastPagedResult;

                if (dataToUse == null)
                {
                    __builder.AddMarkupContent(1,
                        "<div class=\"Pg10 CrBrTe\"><p>Loading data...</p></div>");
                    return;
                }

                __builder.OpenComponent<DynamicComponent>(2);

                // The child's type is built at run time, so a ModelType of CsItem gives
                // IndexDataGlobalSP<CsItem>.
                __builder.AddComponentParameter(3, "Type",
                    typeof(IndexDataGlobalSP<>).MakeGenericType(ModelType));

                __builder.AddComponentParameter(4, "Parameters",
                    BuildDynamicParams(dataToUse));

                // A changed key makes Blazor discard the child and build a fresh instance instead
                // of updating it, so the child's own state resets each time the key changes.
                __builder.SetKey(DynamicComponentKey);

                __builder.CloseComponent();
            }
        }

        protected override void OnParametersSet()
        {
            if (PagedResult != null)
            {
                // Only non-null results are cached, so a parent passing null does not erase the
                // fallback used while rendering.
                _lastPagedResult = PagedResult;
            }
        }

        private Dictionary<string, object> BuildDynamicParams(object data)
        {
            // Copies DynamicParams, then overwrites Model with the data actually being shown,
            // which may be the cached result rather than PagedResult, and adds LoadEditSPData.
            return new Dictionary<string, object>(DynamicParams)
            {
                ["Model"] = data,
                ["LoadEditSPData"] = LoadEditSPData
            };
        }

        private string DynamicComponentKey
        {
            get
            {
                // The key follows PagedResult alone, not the cached result, so it reads "empty"
                // whenever PagedResult is null, even while the cached table is displayed.
                return PagedResult?.GetHashCode().ToString() ?? "empty";
            }
        }

        public async Task ResetAndReload(int pageNo, int pageSize, bool isDeleted)
        {
            // Clearing the stored search means a later "TableList" page change fetches nothing
            // until a new table search runs. Clearing the cache means a null PagedResult shows the
            // loading text instead of the old table.
            _lastTableSearchArgs = null;
            _lastPagedResult = null;
            PgNo = pageNo;
            PgSize = pageSize;
            IsDeletedList = isDeleted;
            OnAuthReady();
        }

        /// <summary>
        /// Reloads with the current page, size, deleted flag and ItemId fields.
        /// </summary>
        protected override async void OnAuthReady()
        {
            await LoadIndexData(PgNo, PgSize, IsDeletedList, ItemId);
        }

        [Parameter]
        public EventCallback ResetSearchFromIndex { get; set; }


        //Dynamic Parameters
        private Dictionary<string, object> DynamicParams
        {
            get
            {
                // OnBtnInIndexData is bound to Refresh and OnBtnInDetail to OnBtnInDetail; both
                // reload the current page. Model here is always replaced by BuildDynamicParams.
                return new Dictionary<string, object>
                {
                    ["Model"] = PagedResult,
                    ["IsDeletedList"] = IsDeletedList,
                    ["ResetSearch"] = EventCallback.Factory.Create(this, ResetSearchFromIndex),
                    ["TableSearch"] = EventCallback.Factory.Create<TableSearchArgs>(this, SearchTableWiseData),
                    ["PaginationPgNo"] = EventCallback.Factory.Create<CsPaging>(this, PaginationPgNo),
                    ["OnBtnInIndexData"] = EventCallback.Factory.Create(this, Refresh),
                    ["OnBtnInDetail"] = EventCallback.Factory.Create(this, OnBtnInDetail),
                };
            }
        }

        public async Task LoadIndexData(int PgNo, int PageSize, bool IsDeleted, string? ItemId)
        {
            // With no ItemId nothing is requested, and PagedResult keeps its current value.
            if (ItemId != null)
            {
                try
                {
                    IsDeletedList = IsDeleted;

                    await JS.InvokeVoidAsync("ShowLoader");
                    await JS.InvokeVoidAsync("CT.ItCr");
                    await JS.InvokeVoidAsync("InitTable");

                    // The path order is company id, page size, page number, deleted flag, ItemId,
                    // so size comes before number. Reading only the headers first lets the body be
                    // deserialized straight from the stream.
                    var response = await (await ApiFactory.CreateClient(GetApiName(ClassName), false, true)).GetAsync(
                       $"ItemSellingPrice/SPList/{comp.Id}/{PageSize}/{PgNo}/{IsDeleted}/{ItemId}",
                       HttpCompletionOption.ResponseHeadersRead); // IMPORTANT

                    if (!response.IsSuccessStatusCode)
                    {
                        await JS.InvokeVoidAsync("PopUpError");
                        return;
                    }

                    var stream = await response.Content.ReadAsStreamAsync();

                    var genericType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);

                    var deserializedData = await JsonSerializer.DeserializeAsync(
                        stream,
                        genericType,
                        new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                    // These are the same strings PaginationPgNo switches on to repeat this request
                    // for another page.
                    var searchType = "AllList";
                    if (IsDeleted)
                    {
                        searchType = "DeletedDataList";
                    }

                    // The tuple passes the page size first and the page number second.
                    PagedResult = await _pagingHelper.BuildPagingModelForBlazor(
                      deserializedData,
                      (PageSize, PgNo),
                      comp.Id,
                      searchType,
                      ModelType);

                    await JS.InvokeVoidAsync("HideLoader");
                    StateHasChanged();
                    await JS.InvokeVoidAsync("InitTable");
                    await JS.InvokeVoidAsync("CT.ItTlTp");
                }
                catch (Exception e)
                {
                    await JS.InvokeVoidAsync("PopUpError");
                }
            }



        }


        private BuildPagingModelForBlazorHelper _pagingHelper = new();


        //Search


        [Inject]
        private SearchEventService SearchEvents { get; set; } = default!;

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
        private TableSearchArgs? _lastTableSearchArgs;
        private async Task Refresh()
        {
            await LoadIndexData(PgNo, PgSize, IsDeletedList, ItemId);
        }

        private async Task SearchTableWiseData(TableSearchArgs args)
        {
            PgNo = args.PageNumberSelected;
            PgSize = args.PageRecordSize;
            // Kept so that a "TableList" page change can resend this search with only its page
            // fields changed.
            _lastTableSearchArgs = args;

            try
            {
            // For example, ClassName "ItemSellingPrice" with page 2 and size 25 gives
            // ItemSellingPrice/TableSearch?PageSelectedNum=2&PageSize=25&IsDeleted=False&ItemId=...,
            // since a bool formats as True or False. The filter values travel in the JSON body as
            // args.Model.
            var response = await (await ApiFactory.CreateClient(GetApiName(ClassName), false, true))
                .PostAsJsonAsync($"{ClassName}/TableSearch?PageSelectedNum={args.PageNumberSelected}&PageSize={args.PageRecordSize}&IsDeleted={IsDeletedList}&ItemId={ItemId}", args.Model);


            if (response.IsSuccessStatusCode)
            {
                var json = await response.Content.ReadAsStreamAsync();
                var genericType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);
                var deserializedData = await JsonSerializer.DeserializeAsync(json, genericType, new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true
                });
                // Tagged "TableList" so later page changes go back through this search rather than
                // the plain list.
                PagedResult = await _pagingHelper.BuildPagingModelForBlazor(
                  deserializedData,
                  (args.PageRecordSize, args.PageNumberSelected),
                  comp.Id,
                  "TableList",
                  ModelType);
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
            // Runs on success and failure alike, so the view re-renders even after an error popup.
            StateHasChanged();
        }
        [Parameter]
        public EventCallback<CsPaging> Pagination { get; set; }
        private async Task PaginationPgNo(CsPaging csPaging)
        {
            PgNo = csPaging.PageNumberSelected;
            PgSize = csPaging.PageRecordSize;
            // The search type carried by the paging request picks how the next page is fetched.
            switch (csPaging.CurrentSearchType)
            {
                case "AllList":
                case "DeletedDataList":
                    LoadIndexData(csPaging.PageNumberSelected, csPaging.PageRecordSize, IsDeletedList, ItemId);
                    break;
                case "TableList":
                    // Without an earlier table search, for example right after ResetAndReload, a
                    // "TableList" page change fetches nothing.
                    if (_lastTableSearchArgs == null)
                        break;
                    _lastTableSearchArgs.PageNumberSelected = csPaging.PageNumberSelected;
                    _lastTableSearchArgs.PageRecordSize = csPaging.PageRecordSize;
                    await SearchTableWiseData(_lastTableSearchArgs);
                    break;
                default:
                    // Any other search type is handed to the parent's Pagination callback as a new
                    // CsPaging with the same three values, leaving the stored search untouched.
                    var csPageNum = new CsPaging()
                    {
                        PageRecordSize = csPaging.PageRecordSize,
                        PageNumberSelected = csPaging.PageNumberSelected,
                        CurrentSearchType = csPaging.CurrentSearchType
                    };
                    await Pagination.InvokeAsync(csPageNum);
                    break;
            }

        }
    }
}
