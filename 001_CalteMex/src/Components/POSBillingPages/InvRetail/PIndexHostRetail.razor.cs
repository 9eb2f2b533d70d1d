/*
 * Loads paged lists from the InvRetail API endpoints and renders them through a DynamicComponent
 * whose generic list type, PIndexDataRetail of ModelType, is only known at runtime. Data arrives
 * by two paths: LoadIndexData fetches the full or deleted list by GET, and SearchTableWiseData
 * posts search criteria. PaginationPgNo sends a page change back to the matching path by its
 * search-type tag, or passes it to the parent. Each path deserializes the response, builds
 * PagedResult through the paging helper and caches it in _lastPagedResult. When the parent passes
 * a null PagedResult, BuildRenderTree falls back to that cache.
 */
using CalteMex.Components.Base;
using CalteMex.Components.SearchData;
using PelmeNia.OtherMethods;
using PelmeNia.Pagination;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Configuration;
using System.Net.Http.Json;
using System.Text.Json;
using Billing = CalteMex.Models.OtherClass.billing;

namespace CalteMex.Components.POSBillingPages.InvRetail
{
    public class PIndexHostRetail : BasePage
    {
        //***************************************************** Call Back Method Area ******************************** 

        private string _previousClassName;
        /// <summary>
        /// The last table-search criteria, reused with a new page number and size when paging a
        /// "TableList" result; null means no table search has run since the last reset.
        /// </summary>
        private TableSearchArgs? _lastTableSearchArgs;
        /// <summary>
        /// A copy of the last loaded paged model, so the list stays on screen when the parent
        /// passes a null PagedResult.
        /// </summary>
        private object? _lastPagedResult;

        /// <summary>
        /// The render tree is written by hand; the sequence numbers 0 to 3 must stay fixed so
        /// Blazor can diff renders correctly.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            if (ModelType != null)
            {
                // A PagedResult passed in as a parameter wins over the cache; the loading markup
                // only shows when both are null.
                var resolvedData = PagedResult ?? _lastPagedResult;

                if (resolvedData == null)
                {
                    // ✅ Show loading state instead of diff/fallback
                    __builder.AddMarkupContent(0, "<div class=\"Pg10 CrBrTe\"><p>Loading data...</p></div>");
                    return;
                }

                __builder.OpenComponent<Microsoft.AspNetCore.Components.DynamicComponent>(1);

                // For example, a ModelType of X gives the closed type PIndexDataRetail<X> as the
                // component to create.
                __builder.AddComponentParameter(2, "Type",
                    typeof(PIndexDataRetail<>).MakeGenericType(ModelType));

                __builder.AddComponentParameter(3, "Parameters",
                    BuildDynamicParams(resolvedData));

                // The key is built from ClassName, ModelType and the hash of PagedResult, so a new
                // result or model type makes Blazor recreate the child instead of diffing it; when
                // only the cache is shown, the hash segment is empty.
                __builder.SetKey(DynamicComponentKey);

                __builder.CloseComponent();
            }
        }

        [Parameter]
        public string? AppModuleId { get; set; }

        [Parameter]
        public Type? ModelType { get; set; }

        [Parameter]
        public EventCallback<Billing> LoadBillDetail1 { get; set; }

        [Parameter]
        public bool IsDeletedList { get; set; }

        [Parameter]
        public object? PagedResult { get; set; }




        /// <summary>
        /// The first call also resets, because _previousClassName starts as null while ClassName
        /// defaults to an empty string, and null is not equal to an empty string.
        /// </summary>
        protected override void OnParametersSet()
        {

            if (_previousClassName != ClassName)
            {
                _previousClassName = ClassName;
                _lastPagedResult = null;
                _lastTableSearchArgs = null;
                // Paging goes back to page 1 with 25 rows, so a new class never opens on a page
                // number carried over from the previous class.
                PagedResult = null;

                PgNo = 1;
                PgSize = 25;
            }
            else if (PagedResult != null)
            {
                _lastPagedResult = PagedResult;
            }
        }


        /// <summary>
        /// Starts from the shared DynamicParams and then overrides Model with the resolved data, so
        /// the cached result reaches the child even when the PagedResult parameter is null.
        /// </summary>
        private Dictionary<string, object> BuildDynamicParams(object data)
        {
            var p = new Dictionary<string, object>(DynamicParams);

            p["Model"] = data;
            p["AppModuleId"] = AppModuleId; //  force pass

            // Wraps the parent's LoadBillDetail1 callback with this component as receiver, so the
            // child can request bill details without knowing the parent.
            p["LoadBillDetail"] =
        EventCallback.Factory.Create<Models.OtherClass.billing>(
            this,
            LoadBillDetail1);

            return p;
        }












        /// <summary>
        /// Drops the cached result and the search criteria before reloading, so that a failed load
        /// does not leave an older list from another page size or deleted state on screen.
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
        /// Loads with the current field values, which is PgNo 1 and PgSize 25 unless paging or
        /// ResetAndReload has changed them.
        /// </summary>
        protected override async void OnAuthReady()
        {
            await LoadIndexData(PgNo, PgSize, IsDeletedList);
        }


        private async Task Refresh()
        {
            await LoadIndexData(PgNo, PgSize, IsDeletedList);
        }













        private string DynamicComponentKey =>
            $"{ClassName}_{ModelType?.FullName}_{PagedResult?.GetHashCode()}";

        // +++++ Dicitionary Area Start 

        [Parameter] public EventCallback ResetSearchFromIndex { get; set; }

        /// <summary>
        /// A new dictionary is built on every read; its keys are used as parameter names on the
        /// child component.
        /// </summary>
        private Dictionary<string, object> DynamicParams =>
            new()
            {

                { "Model", PagedResult },
                { "IsDeletedList", IsDeletedList },

                { "ResetSearch",  EventCallback.Factory.Create(this, ResetSearchFromIndex)},

                {
                    "TableSearch",
                    EventCallback.Factory.Create<TableSearchArgs>(
                        this,
                        SearchTableWiseData
                    )
                },


                {
                    "PaginationPgNo",
                    EventCallback.Factory.Create<CsPaging>(
                        this,
                        PaginationPgNo
                    )
                },

                { "OnBtnInIndexData", EventCallback.Factory.Create(this, Refresh) },
                { "OnBtnInDetail",  EventCallback.Factory.Create(this, OnBtnInDetail) }
            };

        // ++++++++++ Dicitionary Area End 


        private List<CsIndexSearch> SearchControls = new();

        /// <summary>
        /// Defaults are restored whenever ClassName changes.
        /// </summary>
        private int PgNo = 1, PgSize = 25;

        [Parameter]
        public string ClassName { get; set; } = string.Empty;

        [Inject]
        private SearchEventService SearchEvents { get; set; } = default!;

        private readonly BuildPagingModelForBlazorHelper _pagingHelper = new();
        private CsIndexSearch csIndexSearch = new CsIndexSearch();

        /// <summary>
        /// The PgNo and PageSize arguments shadow the fields, so the fields are not updated here;
        /// only IsDeletedList is.
        /// </summary>
        public async Task LoadIndexData(int PgNo, int PageSize, bool IsDeleted)
        {
            try
            {
                IsDeletedList = IsDeleted;

                // The loader and table setup run before the request; on a non-success status the
                // method hides the loader and returns.
                await JS.InvokeVoidAsync("ShowLoader");
                await JS.InvokeVoidAsync("CT.ItCr");
                await JS.InvokeVoidAsync("InitTable");
                var api_client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);

                // Page size comes before page number in the route, e.g.
                // InvRetail/Index/{comp.Id}/25/1/false for the first page of 25 active rows.
                var response = await api_client.GetAsync($"InvRetail/Index/{comp.Id}/{PageSize}/{PgNo}/{IsDeleted}");
                if (!response.IsSuccessStatusCode)
                {
                    await JS.InvokeVoidAsync("HideLoader");
                    await JS.InvokeVoidAsync("PopUpError");
                    return;
                }

                var stream = await response.Content.ReadAsStreamAsync();
                // The response is deserialized into GenericPagedResult closed over ModelType, with
                // case-insensitive property matching.
                var genericType = typeof(GenericPagedResult<>).MakeGenericType(ModelType!);

                var typedResult = await JsonSerializer.DeserializeAsync(
                    stream,
                    genericType,
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                // This tag goes to the paging helper; PaginationPgNo switches on the same strings
                // to choose how to load the next page.
                var searchType = "AllList";
                if (IsDeleted)
                    searchType = "DeletedDataList";

                PagedResult = await _pagingHelper.BuildPagingModelForBlazor(
                    typedResult!,
                    (PageSize, PgNo),
                    comp.Id,
                    searchType,
                    ModelType!);
                // Kept, so a re-render of the parent page (which passes its own PagedResult, null
                // unless it searched) does not drop the list.
                _lastPagedResult = PagedResult;

                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();
                // The table scripts run again after the render request, following the new data.
                await JS.InvokeVoidAsync("InitTable");
                await JS.InvokeVoidAsync("CT.ItTlTp");
            }
            catch (Exception ex)
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }



        /// <summary>
        /// The page fields and the search criteria are saved before the request, so later paging
        /// reuses these criteria even if this request fails.
        /// </summary>
        private async Task SearchTableWiseData(TableSearchArgs args)
        {



            PgNo = args.PageNumberSelected;
            PgSize = args.PageRecordSize;
            _lastTableSearchArgs = args;


            try
            {
            // Page, size and the current IsDeletedList go in the query string; args.Model is sent
            // as the JSON body.
            var response = await (await ApiFactory.CreateClient(GetApiName(ClassName), false, true))
     .PostAsJsonAsync($"InvRetail/TableSearch?PageSelectedNum={args.PageNumberSelected}&PageSize={args.PageRecordSize}&IsDeleted={this.IsDeletedList}", args.Model); //Model is a Serach Condition Model which is build with Index Search Model  or with forgien relation with something

            if (response.IsSuccessStatusCode)
            {
                var stream = await response.Content.ReadAsStreamAsync();
                var genericType = typeof(GenericPagedResult<>).MakeGenericType(ModelType!);
                var typedResult = await JsonSerializer.DeserializeAsync(stream, genericType, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                // Tagged "TableList", so the next page change comes back through this method with
                // the saved criteria.
                PagedResult = await _pagingHelper.BuildPagingModelForBlazor(
                    typedResult!, (args.PageRecordSize, args.PageNumberSelected), comp.Id, "TableList", ModelType!);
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
            StateHasChanged();
        }




        [Parameter]
        public EventCallback<CsPaging> Pagination { get; set; }


        /// <summary>
        /// The page fields are updated first, so later reloads from OnBtnInDetail or Refresh stay
        /// on the page that was picked.
        /// </summary>
        private async Task PaginationPgNo(CsPaging csPaging)
        {
            this.PgNo = csPaging.PageNumberSelected;
            this.PgSize = csPaging.PageRecordSize;
            switch (csPaging.CurrentSearchType)
            {
                case "AllList":
                case "DeletedDataList":
                    LoadIndexData(csPaging.PageNumberSelected, csPaging.PageRecordSize, this.IsDeletedList);
                    break;
                case "TableList":
                    // A "TableList" page change with no saved criteria does nothing.
                    if (_lastTableSearchArgs is not null)
                    {
                        _lastTableSearchArgs.PageNumberSelected = csPaging.PageNumberSelected;
                        _lastTableSearchArgs.PageRecordSize = csPaging.PageRecordSize;
                        await SearchTableWiseData(_lastTableSearchArgs);
                    }
                    break;
                // Tags this component does not handle go to the parent's Pagination callback as a
                // new CsPaging that copies the page, size and tag.
                default:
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































        /// <summary>
        /// Reloads the plain list with the current page, size and deleted state; a table search in
        /// effect is not re-run.
        /// </summary>
        public async Task OnBtnInDetail()
        {
            await LoadIndexData(this.PgNo, this.PgSize, this.IsDeletedList);
            StateHasChanged();
        }

        /// <summary>
        /// Matches OnBtnInDetail; the reload itself already requests a render, and the second
        /// StateHasChanged requests another once it ends.
        /// </summary>
        public async Task OnBtnInIndexData()
        {
            await LoadIndexData(this.PgNo, this.PgSize, this.IsDeletedList);
            StateHasChanged();
        }
    }
}
