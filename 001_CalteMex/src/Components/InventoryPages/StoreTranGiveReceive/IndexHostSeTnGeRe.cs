/*
 * Hosts a paged index list whose model type is chosen at run time. It fetches each page from an
 * API and hands it to a generic IndexDataSeTnGeRe<T> child rendered through DynamicComponent. Data
 * arrives by two routes: LoadIndexData sends a GET for the plain or deleted list, and
 * SearchTableWiseData POSTs a table search. Both routes deserialize into GenericPagedResult<T>,
 * pass it through the paging helper, and store it in PagedResult and _lastPagedResult. The child
 * reports back through callbacks built in DynamicParams, and PaginationPgNo sends each page change
 * to the loader whose list-type tag matches. PgNo, PgSize and _lastTableSearchArgs hold the state
 * that reloads and later pages reuse.
 */
using CalteMex.Components.Base;
using CalteMex.Components.SearchData;
using PelmeNia.OtherMethods;
using PelmeNia.Pagination;
using Microsoft.AspNetCore.Components;
using System.Net.Http.Json;
using System.Text.Json;

namespace CalteMex.Components.InventoryPages.StoreTranGiveReceive
{
    public class IndexHostSeTnGeRe : BasePage
    {
        [Parameter] public Type? ModelType { get; set; }
        [Parameter] public string ClassName { get; set; } = string.Empty;
        [Parameter] public bool IsDeletedList { get; set; }
        [Parameter] public object? PagedResult { get; set; }
        [Parameter] public string? TranType { get; set; }

        private List<CsIndexSearch> SearchControls = new();
        private int PgNo = 1;
        private int PgSize = 25;
        private CsIndexSearch csIndexSearch = new();
        private readonly BuildPagingModelForBlazorHelper _pagingHelper = new();
        /// <summary>
        /// Holds the last table search so that paging inside a "TableList" result can re-post the
        /// same filter with a new page. ResetAndReload clears it, so after a reset paging falls
        /// back to the plain index.
        /// </summary>
        private CalteMex.Components.SearchData.TableSearchArgs? _lastTableSearchArgs;
        /// <summary>
        /// Fallback result, rendered when the PagedResult parameter is null, for example when a
        /// parent re-render passes no result. It is set from the parameter and after each
        /// successful load.
        /// </summary>
        private object? _lastPagedResult;

        protected override void OnParametersSet()
        {
            // Only non-null values are cached, so a parent that sends null does not wipe the list
            // already shown.
            if (PagedResult is not null)
            {
                _lastPagedResult = PagedResult;
            }
        }

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Without a model type the generic child cannot be built, so nothing at all is
            // rendered.
            if (ModelType != null)
            {
                var render = PagedResult ?? _lastPagedResult;
                if (render is null)
                {
                    __builder.AddMarkupContent(0, "<div class=\"Pg10 CrBrTe\"><p>Loading data...</p></div>");
                }
                else
                {
                    __builder.OpenComponent<Microsoft.AspNetCore.Components.DynamicComponent>(1);
                    // Closes the open generic child over ModelType, so a ModelType of Foo renders
                    // IndexDataSeTnGeRe<Foo>. MakeGenericType throws if the type breaks the
                    // generic's constraints.
                    __builder.AddComponentParameter(2, "Type", typeof(IndexDataSeTnGeRe<>).MakeGenericType(ModelType));
                    __builder.AddComponentParameter(3, "Parameters", BuildDynamicParams(render));
                    // The key changes whenever PagedResult is a different object, and that makes
                    // Blazor discard and rebuild the child instead of reusing it with new
                    // parameters.
                    __builder.SetKey(DynamicComponentKey);
                    __builder.CloseComponent();
                }
            }
        }

        /// <summary>
        /// Starts from the callback set in DynamicParams, then overwrites Model with the result
        /// chosen for rendering and adds TranType. That result may be the cached fallback rather
        /// than PagedResult.
        /// </summary>
        private Dictionary<string, object?> BuildDynamicParams(object? data)
        {
            {
                var p = new Dictionary<string, object?>(DynamicParams)
                {
                    ["Model"] = data,
                    ["TranType"] = TranType
                };

                return p;
            }
        }

        /// <summary>
        /// Clears the saved search and cached result so that later paging uses the plain index
        /// route. It stores the new page, size and deleted flag, then starts a load through
        /// OnAuthReady, which is not awaited, so this method returns before the data arrives.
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
        /// Loads the page held in the PgNo and PgSize fields with the current deleted flag.
        /// </summary>
        protected override async void OnAuthReady()
        {
            await LoadIndexData(PgNo, PgSize, IsDeletedList);
        }

        private async Task Refresh()
        {
            await LoadIndexData(PgNo, PgSize, IsDeletedList);
        }

        /// <summary>
        /// A null PagedResult gives "empty", even while the fallback result is being rendered. A
        /// new result object usually gives a new hash string and so a new key.
        /// </summary>
        private string DynamicComponentKey => PagedResult?.GetHashCode().ToString() ?? "empty";

        // to reset pagination
        [Parameter] public EventCallback ResetSearchFromIndex { get; set; }

        /// <summary>
        /// Built fresh on each access, so every render gives the child new callback instances bound
        /// to this component. BuildDynamicParams replaces the Model entry set here.
        /// </summary>
        private Dictionary<string, object?> DynamicParams
        {
            get
            {
                var p = new Dictionary<string, object?>()
                {
                    ["Model"] = PagedResult,
                    ["IsDeletedList"] = IsDeletedList,
                    ["ResetSearch"] = EventCallback.Factory.Create(this, ResetSearchFromIndex),

                    ["TableSearch"] = EventCallback.Factory.Create<CalteMex.Components.SearchData.TableSearchArgs>(this, SearchTableWiseData),
                    ["PaginationPgNo"] = EventCallback.Factory.Create<CsPaging>(this, PaginationPgNo),

                    ["OnBtnInIndexData"] = EventCallback.Factory.Create(this, Refresh),
                    ["OnBtnInDetail"] = EventCallback.Factory.Create(this, OnBtnInDetail)
                };
                return p;
            }
        }

        /// <summary>
        /// The PgNo parameter shadows the field of the same name, so this method never updates the
        /// stored page number; callers such as PaginationPgNo set the field first. IsDeletedList,
        /// by contrast, is overwritten here.
        /// </summary>
        public async Task LoadIndexData(int PgNo, int PageSize, bool IsDeleted)
        {
            try
            {
                IsDeletedList = IsDeleted;
                // The loader is hidden once the load ends, whether or not it succeeds.
                await JS.InvokeVoidAsync("ShowLoader");

                await JS.InvokeVoidAsync("CT.ItCr");
                await JS.InvokeVoidAsync("InitTable");

                var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
                // Path form is ClassName/Index/id/pageSize/pageNo/isDeleted?TranType=kind, for
                // example Foo/Index/7/25/1/False?TranType=trangive.
                var response = await client.GetAsync($"{ClassName}/Index/" + comp.Id + $"/{PageSize}/{PgNo}/" + IsDeleted + $"?TranType={TranType}");
                // On a non-success status the loader is hidden and the error popup is shown.
                // PagedResult is left as it was, so the previous list stays on screen.
                if (!response.IsSuccessStatusCode)
                {
                    await JS.InvokeVoidAsync("HideLoader");
                    await JS.InvokeVoidAsync("PopUpError");
                    return;
                }

                await using var stream = await response.Content.ReadAsStreamAsync();
                // The response is read as GenericPagedResult of ModelType because the element type
                // is known only at run time. Property names match without regard to case.
                var runtimeType = typeof(GenericPagedResult<>).MakeGenericType(ModelType!);
                var rawPagedResult = await JsonSerializer.DeserializeAsync(stream, runtimeType, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                // These tags match the cases in PaginationPgNo, so pages of a deleted list come
                // back through this method with the deleted flag kept.
                var listType = "AllList";
                if (IsDeleted == true)
                {
                    listType = "DeletedDataList";
                }

                PagedResult = await _pagingHelper.BuildPagingModelForBlazor(rawPagedResult!, (PageSize, PgNo), comp.Id, listType, ModelType!);
                // Kept as the fallback too, so a parent render that passes no result keeps this list.
                _lastPagedResult = PagedResult;

                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();

                await JS.InvokeVoidAsync("InitTable");
                await JS.InvokeVoidAsync("CT.ItTlTp");
            }
            catch (Exception)
            {
                // Any failure, whether from the request, deserialization, the paging helper or a
                // JS call, ends with the loader hidden and the error popup. The exception is not
                // rethrown.
                await JS.InvokeVoidAsync("HideLoader");
                await JS.InvokeVoidAsync("PopUpError");
            }
        }

        /// <summary>
        /// Posts args.Model as a filter and saves the page values and the args themselves so later
        /// page changes can repeat the search. The result is tagged "TableList".
        /// </summary>
        private async Task SearchTableWiseData(CalteMex.Components.SearchData.TableSearchArgs args)
        {
            PgNo = args.PageNumberSelected;
            PgSize = args.PageRecordSize;
            _lastTableSearchArgs = args;
            try
            {
            var httpClient = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            var response = await httpClient.PostAsJsonAsync(
                $"{ClassName}/TableSearch?PageSelectedNum={args.PageNumberSelected}&PageSize={args.PageRecordSize}&IsDeleted={IsDeletedList}&TranType={TranType}", args.Model);
            if (response.IsSuccessStatusCode)
            {
                await using var stream = await response.Content.ReadAsStreamAsync();
                var runtimeType = typeof(GenericPagedResult<>).MakeGenericType(ModelType!);
                var rawPagedResult = await JsonSerializer.DeserializeAsync(stream, runtimeType, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                // In this tuple page size comes before page number, the same order LoadIndexData
                // uses.
                PagedResult = await _pagingHelper.BuildPagingModelForBlazor(rawPagedResult!, (args.PageRecordSize, args.PageNumberSelected), comp.Id, "TableList", ModelType!);
                _lastPagedResult = PagedResult;

                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();

                await JS.InvokeVoidAsync("CT.ItTlTp");
                await JS.InvokeVoidAsync("InitTable");

            }
            else
            {
                // On a failed status only the popup is shown, and the earlier result stays in
                // place.
                await JS.InvokeVoidAsync("PopUpError");
            }
            }
            catch (Exception)
            {
                await JS.InvokeVoidAsync("PopUpError");
            }

            // This final render runs whatever the outcome, including after the error popup.
            StateHasChanged();
        }

        [Parameter] public EventCallback<CsPaging> Pagination { get; set; }
        /// <summary>
        /// Routes a page change by the tag of the list currently shown. The two index tags reload
        /// through LoadIndexData, "TableList" re-posts the saved search, and any other tag is
        /// copied and passed to the parent's Pagination callback.
        /// </summary>
        private async Task PaginationPgNo(CsPaging csPaging)
        {
            PgNo = csPaging.PageNumberSelected;
            PgSize = csPaging.PageRecordSize;
            switch (csPaging.CurrentSearchType)
            {
                case "AllList":
                case "DeletedDataList":
                    // The load is started without await, so this method completes before the new
                    // page arrives.
                    LoadIndexData(csPaging.PageNumberSelected, csPaging.PageRecordSize, IsDeletedList); break;

                case "TableList":
                    // With no saved search, for example right after ResetAndReload, a "TableList"
                    // page change does nothing.
                    if (_lastTableSearchArgs != null)
                    {
                        _lastTableSearchArgs.PageNumberSelected = csPaging.PageNumberSelected;
                        _lastTableSearchArgs.PageRecordSize = csPaging.PageRecordSize;
                        // The saved args object is changed in place, so the same filter is re-sent
                        // with only the page values updated.
                        await SearchTableWiseData(_lastTableSearchArgs);
                    }
                    break;
                default:
                    var p = new CsPaging
                    {
                        PageRecordSize = csPaging.PageRecordSize,
                        PageNumberSelected = csPaging.PageNumberSelected,
                        CurrentSearchType = csPaging.CurrentSearchType
                    };
                    await Pagination.InvokeAsync(p); break;
            }
        }

        /// <summary>
        /// Passed to the child as OnBtnInDetail; it reloads the current page and deleted flag, and
        /// the extra StateHasChanged queues one more render.
        /// </summary>
        public async Task OnBtnInDetail()
        {
            await LoadIndexData(PgNo, PgSize, IsDeletedList);
            StateHasChanged();
        }

        [Inject] private SearchEventService SearchEvents { get; set; } = default!;

        /// <summary>
        /// Same reload as OnBtnInDetail; DynamicParams passes Refresh, not this method, as the
        /// child's OnBtnInIndexData.
        /// </summary>
        public async Task OnBtnInIndexData()
        {
            await LoadIndexData(PgNo, PgSize, IsDeletedList);
            StateHasChanged();
        }
    }
}
