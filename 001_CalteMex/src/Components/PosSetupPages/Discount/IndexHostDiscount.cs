/*
 * Hosts a paged discount list by rendering IndexDataDiscount<T>, closed over ModelType, through a
 * DynamicComponent. LoadIndexData GETs one page of the normal or deleted list. SearchTableWiseData
 * POSTs a table search model. Both deserialize into GenericPagedResult<ModelType>, pass the result
 * through _pagingHelper with a search-type tag, and store it in PagedResult and _lastPagedResult.
 * PaginationPgNo reads that tag back from the child's paging event and sends the page change to
 * the matching loader, or to the parent's Pagination callback for other tags. OnParametersSet
 * merges results supplied by the parent with the ones loaded here, so a parent re-render does not
 * discard a page the host fetched itself.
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

namespace CalteMex.Components.PosSetupPages.Discount
{
    public class IndexHostDiscount:BasePage
    {

        // ──────────────────────────────────────────────
        // Konstruktor
        // ──────────────────────────────────────────────
        public IndexHostDiscount() { }


        /// <summary>
        /// Used as the API path prefix and to choose the API client through GetApiName.
        /// </summary>
        [Parameter]
        public string ClassName { get; set; } = string.Empty;


        [Inject] private SearchEventService SearchEvents { get; set; } = default!;

        // ──────────────────────────────────────────────
        // State bawaan
        // ──────────────────────────────────────────────
        List<CsIndexSearch> SearchControls = new();
        /// <summary>
        /// The current page number and size, updated by searches and paging and reused by Refresh
        /// and the detail and index button callbacks.
        /// </summary>
        int PgNo = 1;
        int PgSize = 25;
        CsIndexSearch csIndexSearch = new CsIndexSearch();
        readonly BuildPagingModelForBlazorHelper _pagingHelper = new();

        // ──────────────────────────────────────────────
        // Fields untuk dynamic model
        // ──────────────────────────────────────────────
        private TableSearchArgs? _lastTableSearchArgs;

        // ← field untuk menyimpan PagedResult terakhir
        private object? _lastPagedResult;
        /// <summary>
        /// Holds the last value received from the parent, used only to tell when the parent passes
        /// a new result.
        /// </summary>
        private object? _parentPagedResult;

        // ──────────────────────────────────────────────
        // BuildRenderTree override manual
        // ──────────────────────────────────────────────
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // Nothing is rendered until the parent supplies ModelType, because the child type is
            // built from it.
            if (ModelType != null)
            {
                // Falls back to the last loaded result, so a null PagedResult does not blank the
                // table once data has loaded.
                var data = PagedResult ?? _lastPagedResult;
                if (data is null)
                {
                    __builder.AddMarkupContent(0, "<div class=\"Pg10 CrBrTe\"><p>Loading data...</p></div>");
                    return;
                }
                __builder.OpenComponent<DynamicComponent>(1);
                // Closes IndexDataDiscount<> over ModelType, so a ModelType of, say, X renders
                // IndexDataDiscount<X>.
                __builder.AddComponentParameter(2, nameof(DynamicComponent.Type), typeof(IndexDataDiscount<>).MakeGenericType(ModelType));
                __builder.AddComponentParameter(3, nameof(DynamicComponent.Parameters), BuildDynamicParams(data));
                // The key comes from PagedResult's hash code, or "empty" when it is null, so a new
                // result object makes Blazor build a fresh child instead of updating the old one.
                __builder.SetKey(DynamicComponentKey);
                __builder.CloseComponent();
            }
        }

        // ──────────────────────────────────────────────
        // Properti DynamicComponent
        // ──────────────────────────────────────────────
        private string DynamicComponentKey => PagedResult?.GetHashCode().ToString() ?? "empty";

        /// <summary>
        /// Forwarded to the child as its ResetSearch callback.
        /// </summary>
        [Parameter] public EventCallback ResetSearchFromIndex { get; set; }

        /// <summary>
        /// Built anew on every access, with all callbacks bound to this component. DynamicComponent
        /// passes the keys as parameter names of the child type.
        /// </summary>
        private Dictionary<string, object?> DynamicParams =>
            new Dictionary<string, object?>
            {
                ["Model"] = PagedResult,
                ["IsDeletedList"] = IsDeletedList,
                ["ResetSearch"] = EventCallback.Factory.Create(this, ResetSearchFromIndex),
                ["TableSearch"] = EventCallback.Factory.Create<TableSearchArgs>(this, SearchTableWiseData),
                ["PaginationPgNo"] = EventCallback.Factory.Create<CsPaging>(this, PaginationPgNo),
                ["OnBtnInIndexData"] = EventCallback.Factory.Create(this, Refresh),
                ["OnBtnInDetail"] = EventCallback.Factory.Create(this, OnBtnInDetail)
            };

        // Method yang dipanggil saat parameter berubah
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
            // After this line PagedResult always equals _lastPagedResult. For example, if the
            // parent passes A, A is stored; if the host then loads B and the parent re-renders
            // still passing A, B stays shown.
            PagedResult = _lastPagedResult;
        }
        /// <summary>
        /// Copies the shared parameters and replaces Model with the data actually being rendered,
        /// which may be _lastPagedResult.
        /// </summary>
        private Dictionary<string, object?> BuildDynamicParams(object data)
        {
            return new Dictionary<string, object?>(DynamicParams)
            {
                ["Model"] = data
            };
        }

        // ──────────────────────────────────────────────
        // Parameter wajib untuk index halaman
        // ──────────────────────────────────────────────
        [Parameter] public Type? ModelType { get; set; }
        [Parameter] public bool IsDeletedList { get; set; }
        [Parameter] public object? PagedResult { get; set; }

        // ──────────────────────────────────────────────
        // Reset search & reload data
        // ──────────────────────────────────────────────
        public async Task ResetAndReload(int pageNo, int pageSize, bool isDeleted)
        {
            // Clears the stored search args, so a later "TableList" paging event does nothing.
            // OnAuthReady is not awaited here, so this method returns once the load has started.
            _lastTableSearchArgs = null;
            _lastPagedResult = null;

            PgNo = pageNo;
            PgSize = pageSize;
            IsDeletedList = isDeleted;

            OnAuthReady();
        }


        // ──────────────────────────────────────────────
        // OnAuthReady override (Load indeks pertama)
        // ──────────────────────────────────────────────
        protected override async void OnAuthReady()
        {
            // Loads the page using the current PgNo, PgSize and IsDeletedList.
            await LoadIndexData(PgNo, PgSize, IsDeletedList);
        }

        // ──────────────────────────────────────────────
        // Refresh method (Untuk tombol Refresh di UI)
        // ──────────────────────────────────────────────
        private async Task Refresh()
        {
            await LoadIndexData(PgNo, PgSize, IsDeletedList);
        }



        // ──────────────────────────────────────────────
        // LoadIndexData method
        // ──────────────────────────────────────────────
        public async Task LoadIndexData(int PgNo, int PageSize, bool IsDeleted)
        {
            try
            {
                // Storing the flag lets Refresh and paging reuse the same list kind.
                IsDeletedList = IsDeleted;
                await JS.InvokeVoidAsync("ShowLoader");
                await JS.InvokeVoidAsync("CT.ItCr");
                await JS.InvokeVoidAsync("InitTable");

                var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);

                // With PageSize 25, PgNo 1 and IsDeleted false the path ends in "/25/1/False",
                // because a bool formats as "True" or "False".
                var response = await client.GetAsync($"{ClassName}/Index/{comp.Id}/{PageSize}/{PgNo}/{IsDeleted}");

                // A non-success status shows the error popup and leaves the previous result in
                // place.
                if (!response.IsSuccessStatusCode)
                {
                    await JS.InvokeVoidAsync("PopUpError");
                    return;
                }

                using var stream = await response.Content.ReadAsStreamAsync();

                // Closes the generic result over ModelType, so the JSON items deserialize as the
                // model type.
                var openGenericType = typeof(GenericPagedResult<>).MakeGenericType(ModelType!);

                var deserialized = await JsonSerializer.DeserializeAsync(
                    stream,
                    openGenericType,
                    new System.Text.Json.JsonSerializerOptions
                    {
                        PropertyNameCaseInsensitive = true
                    });

                // This tag travels with the paged model and is read back by PaginationPgNo to
                // choose the loader for the next page.
                string currentSearchType = "AllList";
                if (IsDeleted) currentSearchType = "DeletedDataList";


                // Assigned to both fields so that OnParametersSet restores this result on the next
                // parent render.
                PagedResult = _lastPagedResult = await _pagingHelper.BuildPagingModelForBlazor(
                    deserialized!,
                    (PageSize, PgNo),
                    comp.Id,
                    currentSearchType,
                    ModelType!
                );

                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();
                await JS.InvokeVoidAsync("InitTable");
                await JS.InvokeVoidAsync("CT.ItTlTp");
            }
            catch (Exception ex)
            {
                // The exception is discarded; the only feedback is the error popup.
                _ = ex;
                await JS.InvokeVoidAsync("PopUpError");
                return;
            }
        }

        // ──────────────────────────────────────────────
        // SearchTableWiseData method
        // ──────────────────────────────────────────────
        private async Task SearchTableWiseData(TableSearchArgs args)
        {
            // The page and size are stored before the request, so Refresh uses them even if the
            // search fails.
            PgNo = args.PageNumberSelected;
            PgSize = args.PageRecordSize;

            // Simpan args terakhir biar gak hilang saat OnParametersSet() ke-trigger
            _lastTableSearchArgs = args;

            // Like LoadIndexData, a network or deserialization exception is caught and shown with
            // the error popup.
            try
            {
            // Page 2 at size 25 of the normal list gives
            // "?PageSelectedNum=2&PageSize=25&IsDeleted=False", with args.Model sent as the JSON
            // body.
            var response = await (await ApiFactory.CreateClient(GetApiName(ClassName), false, true)).PostAsJsonAsync(
                $"{ClassName}/TableSearch?PageSelectedNum={args.PageNumberSelected}&PageSize={args.PageRecordSize}&IsDeleted={IsDeletedList}",
                args.Model
            );

            if (response.IsSuccessStatusCode)
            {
                using var stream = await response.Content.ReadAsStreamAsync();
                var openGenericType = typeof(GenericPagedResult<>).MakeGenericType(ModelType!);
                var deserialized = await JsonSerializer.DeserializeAsync(stream, openGenericType,
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                // Tagged "TableList", so later paging events repeat this search instead of
                // reloading the plain index.
                PagedResult = _lastPagedResult = await _pagingHelper.BuildPagingModelForBlazor(deserialized!,
                    (args.PageRecordSize, args.PageNumberSelected), comp.Id, "TableList", ModelType!);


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
            // Requests a re-render on every outcome, including failures.
            StateHasChanged();
        }

        // ──────────────────────────────────────────────
        // PaginationPgNo method
        // ──────────────────────────────────────────────
        [Parameter] public EventCallback<CsPaging> Pagination { get; set; } = default!;

        /// <summary>
        /// Routes a paging event from the child by its CurrentSearchType tag, after storing the new
        /// page number and size for later refreshes.
        /// </summary>
        private async Task PaginationPgNo(CsPaging csPaging)
        {
            PgNo = csPaging.PageNumberSelected;
            PgSize = csPaging.PageRecordSize;

            switch (csPaging.CurrentSearchType)
            {
                case "AllList":
                case "DeletedDataList":
                    {
                        // This call is not awaited, so the callback completes while the page is
                        // still loading.
                        this.LoadIndexData(csPaging.PageNumberSelected, csPaging.PageRecordSize, IsDeletedList);
                        break;
                    }
                case "TableList":
                    {
                        // Does nothing when no table search has been stored, for example after
                        // ResetAndReload.
                        if (_lastTableSearchArgs is not null)
                        {
                            // Changing the stored args in place keeps the same search model for
                            // every later page.
                            _lastTableSearchArgs.PageNumberSelected = csPaging.PageNumberSelected;
                            _lastTableSearchArgs.PageRecordSize = csPaging.PageRecordSize;

                            await SearchTableWiseData(_lastTableSearchArgs);
                        }
                        break;
                    }
                default:
                    {
                        // Any other tag belongs to a search the parent ran, so a copy of the
                        // paging data is passed to the parent's Pagination callback.
                        var newSearch = new CsPaging
                        {
                            PageRecordSize = csPaging.PageRecordSize,
                            PageNumberSelected = csPaging.PageNumberSelected,
                            CurrentSearchType = csPaging.CurrentSearchType
                        };
                        await Pagination.InvokeAsync(newSearch);

                        break;
                    }
            }
        }

        // ──────────────────────────────────────────────
        // Method untuk Detail Button
        // ──────────────────────────────────────────────
        public async Task OnBtnInDetail()
        {
            // Reloads the current page of the current list kind after an action in the detail
            // view.
            await LoadIndexData(PgNo, PgSize, IsDeletedList);
            StateHasChanged();
        }

        // ──────────────────────────────────────────────
        // Method untuk index Button
        // ──────────────────────────────────────────────
        public async Task OnBtnInIndexData()
        {
            // Reloads the current page of the current list kind, in the same way as the detail
            // callback.
            await LoadIndexData(PgNo, PgSize, IsDeletedList);

            StateHasChanged();
        }
    }
}
