/*
 * Hosts a paged list whose row type is chosen at run time. It renders a generic
 * IndexDataMenuItemMap, closed over ModelType, inside a DynamicComponent and hands it the current
 * page model plus callbacks. Data comes either from a GET of the plain or deleted list or from a
 * POST of a table search. Both are deserialized into GenericPagedResult of ModelType and shaped by
 * the paging helper into the object held in PagedResult and _lastPagedResult. Page changes from
 * the child go back to whichever request built the current list, or to the Pagination callback for
 * other search types.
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

namespace CalteMex.Components.PosSetupPages.MenuItemMap
{
    public class IndexHostMenuItemMap : BasePage
    {
        [Inject]
        private SearchEventService SearchEvents { get; set; } = default!;


        [Parameter]
        public string ClassName { get; set; } = string.Empty;

        [Parameter]
        public Type? ModelType { get; set; }

        [Parameter]
        public bool IsDeletedList { get; set; }

        [Parameter]
        public object? PagedResult { get; set; }

        private List<CsIndexSearch> SearchControls = [];
        /// <summary>
        /// Current page and size. Every load, search and page change updates them, so Refresh and
        /// the detail callbacks reload the same page.
        /// </summary>
        private int PgNo = 1; // Default Page Number
        private int PgSize = 25;
        private CsIndexSearch csIndexSearch = new CsIndexSearch();

        private readonly BuildPagingModelForBlazorHelper _pagingHelper = new();
        /// <summary>
        /// Last table search, kept so a TableList page change can rerun the same filter with new
        /// page values. ResetAndReload clears it.
        /// </summary>
        private TableSearchArgs? _lastTableSearchArgs;

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            if (ModelType is not null)
            {
                // Prefers the parent's result and falls back to the one loaded here; with neither,
                // only the loading placeholder is drawn.
                var modelToUse = PagedResult ?? _lastPagedResult;

                if (modelToUse is null)
                {
                    __builder.AddMarkupContent(0, @"<div class=""Pg10 CrBrTe""><p>Loading data...</p></div>");
                    return;
                }


                __builder.OpenComponent<DynamicComponent>(1);
                // The child's type is closed over ModelType at run time, e.g. ModelType X gives
                // IndexDataMenuItemMap<X>, so one host serves any row model.
                __builder.AddComponentParameter(2, "Type", typeof(IndexDataMenuItemMap<>).MakeGenericType(ModelType));
                __builder.AddComponentParameter(3, "Parameters", BuildDynamicParams(modelToUse));

                // Keyed on the hash of PagedResult, so Blazor discards and rebuilds the child when
                // a different result object is set instead of reusing its state.
                __builder.SetKey(DynamicComponentKey);
                __builder.CloseComponent();
            }
        }
        protected override void OnParametersSet()
        {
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
            // After this, PagedResult mirrors _lastPagedResult, so a null from the parent never
            // blanks a page already loaded.
            PagedResult = _lastPagedResult;
        }


        /// <summary>
        /// Latest page model from any source; rendering falls back to it.
        /// </summary>
        private object? _lastPagedResult;
        /// <summary>
        /// Parent's last value, compared by reference to detect a new one.
        /// </summary>
        private object? _parentPagedResult;



        private Dictionary<string, object> BuildDynamicParams(object data)
        {
            // Copies the shared parameter set and overrides Model with the object chosen for
            // rendering, which may be the fallback rather than PagedResult.
            return new Dictionary<string, object>(DynamicParams)
            {
                ["Model"] = data
            };
        }

        public async Task ResetAndReload(int pageNo, int pageSize, bool isDeleted)
        {
            // Always clear search state before reloading index data
            _lastTableSearchArgs = null;
            // Clears the stored search and page, so the next load starts from the plain list.
            _lastPagedResult = null;

            PgNo = pageNo;
            PgSize = pageSize;
            IsDeletedList = isDeleted;
            // Starts the load through the same hook used once authentication is ready, with the
            // values just set.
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

        // Key to force re-render when data changes
        private string DynamicComponentKey => PagedResult?.GetHashCode().ToString() ?? "empty";

        [Parameter]
        public EventCallback ResetSearchFromIndex { get; set; }

        /// <summary>
        /// Built fresh on every access, so each render passes the current IsDeletedList and new
        /// callbacks bound to this host. ResetSearch only relays the parent's callback.
        /// </summary>
        private Dictionary<string, object> DynamicParams => new()
        {
            ["Model"] = PagedResult!,
            ["IsDeletedList"] = IsDeletedList,
            ["ResetSearch"] = EventCallback.Factory.Create(this, ResetSearchFromIndex),
            ["TableSearch"] = EventCallback.Factory.Create<TableSearchArgs>(this, SearchTableWiseData),
            ["PaginationPgNo"] = EventCallback.Factory.Create<CsPaging>(this, PaginationPgNo),
            ["OnBtnInIndexData"] = EventCallback.Factory.Create(this, Refresh),
            ["OnBtnInDetail"] = EventCallback.Factory.Create(this, OnBtnInDetail)
        };

        public async Task LoadIndexData(int PgNo, int PageSize, bool IsDeleted)
        {
            try
            {


                // Stored so that later refreshes and table searches query the same list.
                IsDeletedList = IsDeleted;


                await JS.InvokeVoidAsync("ShowLoader");
                await JS.InvokeVoidAsync("CT.ItCr");
                await JS.InvokeVoidAsync("InitTable");
                var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);

                // Route order is company id, page size, page number, deleted flag, e.g. page 2 of
                // 25 non-deleted rows ends in /25/2/False.
                var response = await client.GetAsync($"{ClassName}/Index/{comp.Id}/{PageSize}/{PgNo}/{IsDeleted}");

                if (!response.IsSuccessStatusCode)
                {
                    // On a failed status, the current page stays as it was.
                    await JS.InvokeVoidAsync("PopUpError");
                    return;
                }

                var stream = await response.Content.ReadAsStreamAsync();
                // The result type is built at run time to match ModelType; case-insensitive
                // matching lets camelCase JSON fill the properties.
                var resultType = typeof(GenericPagedResult<>).MakeGenericType(ModelType!);
                var resultData = await JsonSerializer.DeserializeAsync(stream, resultType, new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true
                });

                // Tags the model with the list it came from, using the same names PaginationPgNo
                // switches on.
                string? DataKey = "AllList";
                if (IsDeleted)
                {
                    DataKey = "DeletedDataList";
                }

                PagedResult = _lastPagedResult = await _pagingHelper.BuildPagingModelForBlazor(resultData!, (PageSize, PgNo), comp.Id, DataKey, ModelType);

                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();

                await JS.InvokeVoidAsync("InitTable");
                await JS.InvokeVoidAsync("CT.ItTlTp");


            }
            catch (Exception e)
            {
                // Show a pop-up error
                _ = e;
                // Any failure, including bad JSON, ends in the same error pop-up and leaves the
                // previous page.
                await JS.InvokeVoidAsync("PopUpError");
            }

        }

        #region 21-May-2025❗❗❗❗❗❗❗[searching table wise]❗❗❗❗❗❗❗❗❗


        private async Task SearchTableWiseData(TableSearchArgs args)
        {
            PgNo = args.PageNumberSelected;
            PgSize = args.PageRecordSize;
            _lastTableSearchArgs = args;

            try
            {
            var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            // Paging and the deleted flag travel in the query string, while the search model is
            // posted as the JSON body.
            var url = $"{ClassName}/TableSearch?PageSelectedNum={args.PageNumberSelected}&PageSize={args.PageRecordSize}&IsDeleted={IsDeletedList}";
            var response = await client.PostAsJsonAsync(url, args.Model);

            if (response.IsSuccessStatusCode)
            {
                var stream = await response.Content.ReadAsStreamAsync();
                var resultType = typeof(GenericPagedResult<>).MakeGenericType(ModelType!);
                var resultData = await JsonSerializer.DeserializeAsync(stream, resultType, new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true
                });

                // Tagged TableList, so the next page change reruns this search rather than the
                // full list.
                PagedResult = _lastPagedResult = await _pagingHelper.BuildPagingModelForBlazor(resultData!, (args.PageRecordSize, args.PageNumberSelected), comp.Id, "TableList", ModelType);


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

            // Renders once more in every outcome, including errors.
            StateHasChanged();
        }

        #endregion ------22-May-2025❗❗❗❗❗❗[searching table wise End]❗❗❗❗❗❗❗❗❗


        #region 22-May-2025❗❗❗❗❗❗❗[Pagination]❗❗❗❗❗❗❗❗❗

        [Parameter]
        public EventCallback<CsPaging> Pagination { get; set; }

        private async Task PaginationPgNo(CsPaging csPaging)
        {

            PgNo = csPaging.PageNumberSelected;
            PgSize = csPaging.PageRecordSize;
            // Dispatches on the list type the current page model was built for.
            switch (csPaging.CurrentSearchType)
            {

                case "AllList":
                case "DeletedDataList":
                    // Both plain and deleted lists reload with the current IsDeletedList,
                    // whichever of the two keys came in.
                    LoadIndexData(csPaging.PageNumberSelected, csPaging.PageRecordSize, IsDeletedList);
                    break;

                case "TableList":
                    // With no stored search, e.g. after ResetAndReload, a TableList page change
                    // does nothing.
                    if (_lastTableSearchArgs is not null)
                    {
                        // Updating the stored args in place keeps the original filter model and
                        // changes only the page values.
                        _lastTableSearchArgs.PageNumberSelected = csPaging.PageNumberSelected;
                        _lastTableSearchArgs.PageRecordSize = csPaging.PageRecordSize;
                        await SearchTableWiseData(_lastTableSearchArgs);
                    }
                    break;

                default:
                    // Any other type goes up to the parent, which supplies its own results through
                    // PagedResult.
                    var pagingData = new CsPaging
                    {
                        PageRecordSize = csPaging.PageRecordSize,
                        PageNumberSelected = csPaging.PageNumberSelected,
                        CurrentSearchType = csPaging.CurrentSearchType
                    };
                    await Pagination.InvokeAsync(pagingData); // ← forwards to MasterComponent
                    break;
            }
        }

        #endregion  ------22-May-2025❗❗❗❗❗❗[Pagination End]❗❗❗❗❗❗❗❗❗



        // Force refresh of IndexData when returning from detail
        public async Task OnBtnInDetail()
        {
            // Reloads the page the user was on, with the same deleted flag.
            await LoadIndexData(PgNo, PgSize, IsDeletedList);
            StateHasChanged();
        }

        /// <summary>
        /// Same reload as Refresh and OnBtnInDetail; the child's index button is wired to Refresh,
        /// not to this method.
        /// </summary>
        public async Task OnBtnInIndexData()
        {
            await LoadIndexData(PgNo, PgSize, IsDeletedList);
            StateHasChanged();
        }

    }
}
