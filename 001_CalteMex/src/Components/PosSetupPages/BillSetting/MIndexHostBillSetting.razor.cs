/*
 * Loads a paged list of records for the given ClassName from an API and shows it through a generic
 * PIndexDataBillSetting<ModelType> child. The JSON is read at runtime into
 * GenericPagedResult<ModelType>, and _pagingHelper then builds the PagedResult that the child
 * renders. The child's callbacks for table search, paging, reset and buttons come back into this
 * component and reload data. PgNo, PgSize, IsDeletedList, _lastTableSearchArgs and
 * _lastPagedResult are shared by every load path. Paging is routed by search type: full or deleted
 * lists reload the index, table searches re-post the stored search, and any other type goes to the
 * parent's Pagination callback.
 */
using CalteMex.Components.Base;
using CalteMex.Components.SearchData;
using PelmeNia.OtherMethods;
using PelmeNia.Pagination;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CalteMex.Components.PosSetupPages.BillSetting
{
    public class MIndexHostBillSetting : BasePage
    {
        [Parameter]
        public string ClassName { get; set; } = string.Empty;

        List<CsIndexSearch> SearchControls = new List<CsIndexSearch>();

        private int PgNo = 1;
        private int PgSize = 25;
        private CsIndexSearch csIndexSearch = new CsIndexSearch();
        /// <summary>
        /// Starts null and ClassName starts empty, so the first OnParametersSet always takes the
        /// reset branch and clears any PagedResult passed in that same call.
        /// </summary>
        private string _previousClassName;

        // ✅ Helper instance
        private readonly BuildPagingModelForBlazorHelper _pagingHelper = new();

        // ✅ Store the last table search for paging
        private TableSearchArgs? _lastTableSearchArgs;

        // ✅ NEW: Store last PagedResult as fallback during component lifecycle
        private object? _lastPagedResult;

        /// <summary>
        /// Renders nothing until ModelType is set, then either a loading message or the dynamically
        /// typed child.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            if (ModelType != null)
            {
                // ✅ Use current PagedResult or fall back to last one
                var pagedResult = PagedResult ?? _lastPagedResult;

                // This is true only when neither the parent nor an earlier load has supplied a
                // result.
                if (pagedResult == null)
                {
                    __builder.AddMarkupContent(0, "<div class=\"Pg10 CrBrTe\"><p>Loading data...</p></div>");
                    return;
                }

                // The key includes the hash of PagedResult, so each new result object forces the
                // child to be rebuilt instead of updated. When the fallback is in use, PagedResult
                // is null and that part of the key is empty.
                __builder.OpenComponent<DynamicComponent>(1);
                // Closes the open generic over ModelType at runtime, so ModelType X gives
                // PIndexDataBillSetting<X>.
                __builder.AddComponentParameter(2, "Type", typeof(PIndexDataBillSetting<>).MakeGenericType(ModelType));
                __builder.AddComponentParameter(3, "Parameters", BuildDynamicParams(pagedResult));

                // ✅ Force recreation by using DynamicComponentKey
                __builder.SetKey(DynamicComponentKey);

                __builder.CloseComponent();
            }
        }

        [Parameter]
        public Type ModelType { get; set; }
        [Parameter]
        public bool IsDeletedList { get; set; }

        [Parameter]
        public object PagedResult { get; set; }

        /// <summary>
        /// Keeps _lastPagedResult in step with what the parent passes, unless ClassName has
        /// changed.
        /// </summary>
        protected override void OnParametersSet()
        {
            // A new ClassName means another entity, so cached results, the stored search and
            // paging are dropped and reset to page 1 of 25.
            if (_previousClassName != ClassName)
            {
                _previousClassName = ClassName;
                // ✅ Clear all cached data on new ClassName
                _lastPagedResult = null;
                _lastTableSearchArgs = null;
                PagedResult = null;
                PgNo = 1;
                PgSize = 25;
                return;
            }

            // ✅ Store PagedResult when it's provided
            if (PagedResult != null)
            {
                _lastPagedResult = PagedResult;
            }
        }

        /// <summary>
        /// Copies DynamicParams and overwrites "Model", so the fallback result reaches the child
        /// even when PagedResult is null.
        /// </summary>
        private Dictionary<string, object> BuildDynamicParams(object data)
        {
            return new Dictionary<string, object>(DynamicParams)
            {
                ["Model"] = data
            };
        }

        /// <summary>
        /// Clears the cached search and result before reloading, so later paging starts from the
        /// full or deleted list rather than an old table search.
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
        /// Loads the page held in PgNo, PgSize and IsDeletedList.
        /// </summary>
        protected override async void OnAuthReady()
        {
            await LoadIndexData(PgNo, PgSize, IsDeletedList);

        }

        private async Task Refresh()
        {
            // ✅ Reload current page
            await LoadIndexData(PgNo, PgSize, IsDeletedList);
        }

        // ✅ Property to generate unique key
        private string DynamicComponentKey =>
            $"{ClassName}_{ModelType?.FullName}_{PagedResult?.GetHashCode()}";

        [Parameter]
        public EventCallback ResetSearchFromIndex { get; set; }

        /// <summary>
        /// A new dictionary and new EventCallbacks are built on every read. Callbacks created with
        /// this component as receiver re-render it after the child raises them.
        /// </summary>
        private Dictionary<string, object> DynamicParams =>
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

        [Inject]
        private SearchEventService SearchEvents { get; set; }

        /// <summary>
        /// Builds the route from ClassName, comp.Id, PageSize, PgNo and IsDeleted. For example,
        /// "Bill", Id 7, size 25, page 1 and false give "Bill/Index/7/25/1/False".
        /// </summary>
        public async Task LoadIndexData(int PgNo, int PageSize, bool IsDeleted)
        {
            try
            {
                // Set first, so later paging and table searches use the same deleted/non-deleted
                // mode.
                IsDeletedList = IsDeleted;
                await JS.InvokeVoidAsync("ShowLoader");
                await JS.InvokeVoidAsync("CT.ItCr");
                await JS.InvokeVoidAsync("InitTable");

                var client = await ApiFactory.CreateClient(GetApiName(ClassName));
                var response = await client.GetAsync($"{ClassName}/Index/{comp.Id}/{PageSize}/{PgNo}/{IsDeleted}");

                // On failure the earlier PagedResult is left untouched and only an error popup is
                // shown.
                if (!response.IsSuccessStatusCode)
                {
                    await JS.InvokeVoidAsync("HideLoader");
                    await JS.InvokeVoidAsync("PopUpError");
                    return;
                }

                var jsonString = await response.Content.ReadAsStreamAsync();

                // The element type is known only at runtime, so the paged type is closed with
                // MakeGenericType and property names are matched case-insensitively.
                var pagedResultType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);
                var genericResult = await JsonSerializer.DeserializeAsync(
                    jsonString,
                    pagedResultType,
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true }
                );

                // ✅ Build PagedResult with styling
                string currentType = "AllList"; // ✅ Inside LoadIndexData, it's AllList

                // The tag given to the helper is one of the strings PaginationPgNo switches on.
                if (IsDeleted)
                {
                    currentType = "DeletedDataList";
                }

                PagedResult = await _pagingHelper.BuildPagingModelForBlazor(
                    genericResult, (PageSize, PgNo), comp.Id, currentType, ModelType);
                // Kept as the fallback too, so a parent render that passes no result keeps this list.
                _lastPagedResult = PagedResult;

                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();

                await JS.InvokeVoidAsync("InitTable");
                await JS.InvokeVoidAsync("CT.ItTlTp");
            }
            catch (Exception)
            {
                // Any exception, including bad JSON, ends with the loader hidden and the error
                // popup shown.
                await JS.InvokeVoidAsync("HideLoader");
                await JS.InvokeVoidAsync("PopUpError");
            }
        }

        /// <summary>
        /// Stores args so that a later page change in "TableList" mode can resend the same filter
        /// with new page numbers.
        /// </summary>
        private async Task SearchTableWiseData(TableSearchArgs args)
        {
            PgNo = args.PageNumberSelected;
            PgSize = args.PageRecordSize;
            _lastTableSearchArgs = args;

            try
            {
                var client = await ApiFactory.CreateClient(GetApiName(ClassName));
                // Example: page 2, size 25, not deleted posts args.Model as JSON to
                // "{ClassName}/TableSearch?PageSelectedNum=2&PageSize=25&IsDeleted=False".
                var response = await client.PostAsJsonAsync(
                    $"{ClassName}/TableSearch?PageSelectedNum={args.PageNumberSelected}&PageSize={args.PageRecordSize}&IsDeleted={IsDeletedList}",
                    args.Model);

                if (response.IsSuccessStatusCode)
                {
                    var jsonString = await response.Content.ReadAsStreamAsync();

                    // Uses the same deserialization as LoadIndexData, but tags the result
                    // "TableList" so paging goes back through _lastTableSearchArgs.
                    var pagedResultType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);
                    var genericResult = await JsonSerializer.DeserializeAsync(
                        jsonString,
                        pagedResultType,
                        new JsonSerializerOptions { PropertyNameCaseInsensitive = true }
                    );

                    // ✅ Build PagedResult with styling
                    PagedResult = await _pagingHelper.BuildPagingModelForBlazor(
                        genericResult, (args.PageRecordSize, args.PageNumberSelected), comp.Id, "TableList", ModelType);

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
                await JS.InvokeVoidAsync("HideLoader");
                await JS.InvokeVoidAsync("PopUpError");
            }
            // Runs on success and failure alike, so the view is refreshed either way.
            StateHasChanged();
        }

        [Parameter]
        public EventCallback<CsPaging> Pagination { get; set; }

        /// <summary>
        /// PgNo and PgSize are updated before routing, so later refreshes stay on the chosen page
        /// even if the search type is not handled here.
        /// </summary>
        private async Task PaginationPgNo(CsPaging csPaging)
        {
            PgNo = csPaging.PageNumberSelected;
            PgSize = csPaging.PageRecordSize;
            switch (csPaging.CurrentSearchType)
            {
                case "AllList":
                // Reloads with IsDeletedList rather than inferring the mode from the tag. Both
                // list tags share this path.
                case "DeletedDataList":
                    {
                        // ✅ Call local LoadIndexData instead
                        LoadIndexData(csPaging.PageNumberSelected, csPaging.PageRecordSize, IsDeletedList);

                        break;
                    }
                case "TableList":
                    {
                        // Without a stored search there is nothing to re-page, so it returns after
                        // only updating PgNo and PgSize.
                        if (_lastTableSearchArgs == null)
                            return;

                        // Changes the stored args in place, so the same filter model is kept for
                        // every later page.
                        _lastTableSearchArgs.PageNumberSelected = csPaging.PageNumberSelected;
                        _lastTableSearchArgs.PageRecordSize = csPaging.PageRecordSize;

                        await SearchTableWiseData(_lastTableSearchArgs);
                        break;
                    }
                default:
                    {
                        // fallback: let parent handle other search types
                        CsPaging csModel = new CsPaging
                        {
                            PageRecordSize = csPaging.PageRecordSize,
                            PageNumberSelected = csPaging.PageNumberSelected,
                            CurrentSearchType = csPaging.CurrentSearchType
                        };
                        // Sends a fresh CsPaging copy, so the parent never holds the child's
                        // instance.
                        await Pagination.InvokeAsync(csModel);
                        break;
                    }
            }
        }

        /// <summary>
        /// Reloads the current page and mode after an action in the detail view.
        /// </summary>
        public async Task OnBtnInDetail()
        {
            await LoadIndexData(PgNo, PgSize, IsDeletedList);
            StateHasChanged();
        }

        /// <summary>
        /// Does the same reload for actions raised from the index list.
        /// </summary>
        public async Task OnBtnInIndexData()
        {
            await LoadIndexData(PgNo, PgSize, IsDeletedList);
            StateHasChanged();
        }
    }
}
