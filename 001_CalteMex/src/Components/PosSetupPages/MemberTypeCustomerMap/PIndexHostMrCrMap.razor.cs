/*
 * Hosts an index grid whose row type is chosen at runtime: it creates PIndexDataMrCrMap for the
 * parent's ModelType through a DynamicComponent and gives it a paged result loaded from the
 * server. A new result can come from a plain page load in LoadIndexData, from a table search in
 * SearchTableWiseData, or from the parent's PagedResult parameter. Each one is stored in the
 * _lastPagedResult snapshot, which rendering falls back to. The child reports paging, searches and
 * refreshes through the callbacks in DynamicParams, and PaginationPgNo sends each page change back
 * to the source that produced the current list. A change of ClassName clears the snapshot and the
 * paging state, so the next load starts from page 1.
 */
using CalteMex.Components.Base;
using CalteMex.Components.SearchData;
using PelmeNia.OtherMethods;
using PelmeNia.Pagination;
using Microsoft.AspNetCore.Components;
using System.Net.Http.Json;
using System.Text.Json;

namespace CalteMex.Components.PosSetupPages.MemberTypeCustomerMap
{
    public class PIndexHostMrCrMap : BasePage
    {
        [Inject] private SearchEventService SearchEvents { get; set; } = default!;

        [Parameter]
        public string ClassName { get; set; } = string.Empty;

        [Parameter]
        public Type ModelType { get; set; } = default!;

        [Parameter]
        public bool IsDeletedList { get; set; } = false;

        [Parameter]
        public object? PagedResult { get; set; }

        private string? _previousClassName;
        private TableSearchArgs? _lastTableSearchArgs;
        private object? _lastPagedResult;
        private object? _parentPagedResult;

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            if (ModelType is not null)
            {
                // Prefer the live PagedResult; if absent, reuse last snapshot
                var data = PagedResult ?? _lastPagedResult;

                // If still null, render a placeholder (or nothing), don't instantiate with null
                if (data is null)
                {
                    // This happens when there is no live result and no snapshot, for example right
                    // after a ClassName change; in that case the child component is not created at
                    // all.
                    __builder.AddMarkupContent(0, "<div class=\"Pg10 CrBrTe\"><p>Loading data...</p></div>");
                    return;
                }

                // The generic argument is closed at runtime with ModelType, and DynamicComponent
                // receives that closed type together with the parameter dictionary.
                var componentType = typeof(PIndexDataMrCrMap<>).MakeGenericType(ModelType);
                __builder.OpenComponent<DynamicComponent>(1);
                __builder.AddComponentParameter(2, "Type", componentType);
                // The parameters come from a copy of DynamicParams whose Model entry is replaced
                // by data, so the child still gets the snapshot when PagedResult is null.
                __builder.AddComponentParameter(3, "Parameters", BuildDynamicParams(data));
                // key helps Blazor recreate child component when model/type changes
                __builder.SetKey(DynamicComponentKey);
                __builder.CloseComponent();
            }
        }

        /// <summary>
        /// Runs on every parent render. It decides whether the parent's PagedResult replaces the
        /// snapshot the host keeps.
        /// </summary>
        protected override void OnParametersSet()
        {
            // If the class changed, reset everything to defaults
            if (_previousClassName != ClassName)
            {
                // Recording the name makes the reset below run once for each change, not on every
                // render.
                _previousClassName = ClassName;

                // reset numeric/state values to defaults
                _lastPagedResult = null;
                _lastTableSearchArgs = null;

                // keep the Model null so consumer/parent will re-fetch via OnAuthReady / blank components created by AddOrEdit
                PagedResult = null;

                // reset other page-local state if necessary
                PgNo = 1;
                // These are the same values as the field defaults, so switching class restarts
                // paging at page 1 with 25 rows.
                PgSize = 25;

                // return early — don't inspect PagedResult since it's stale
                return;
            }

            // The parent passes its own result (a date or filter search) on every render; it is
            // taken only when it is a new one, otherwise the host keeps what it loaded itself.
            if (PagedResult != _parentPagedResult)
            {
                // The comparison is by reference. If the parent passes object X on two renders and
                // the host has loaded Y in between, the second X equals _parentPagedResult and is
                // skipped, so Y stays shown. A null from the parent is remembered but never clears
                // the snapshot.
                _parentPagedResult = PagedResult;
                if (PagedResult != null)
                {
                    _lastPagedResult = PagedResult;
                }
            }
            // On either path the bound parameter is overwritten with the snapshot, so the host's
            // own latest result is rendered rather than the raw parent value.
            PagedResult = _lastPagedResult;
        }

        // Helper method for clarity:
        private Dictionary<string, object> BuildDynamicParams(object data)
        {
            // The copy keeps every callback entry and changes only Model.
            return new Dictionary<string, object>(DynamicParams)
            {
                ["Model"] = data
            };
        }

        /// <summary>
        /// Clears the snapshot and search arguments and applies the caller's paging values.
        /// OnAuthReady is async void, so the returned task completes before the reload has
        /// finished.
        /// </summary>
        public async Task ResetAndReload(int pageNo, int pageSize, bool isDeleted)
        {
            // ensure serializers will use the latest updated 
            _lastTableSearchArgs = null;
            _lastPagedResult = null;

            // set counters/state from callsite 
            PgNo = pageNo;
            PgSize = pageSize;
            IsDeletedList = isDeleted;

            // reload from server
            OnAuthReady();
        }

        /// <summary>
        /// Reloads using the current page fields and the deleted flag.
        /// </summary>
        protected override async void OnAuthReady()
        {
            await LoadIndexData(PgNo, PgSize, IsDeletedList);
        }

        /// <summary>
        /// Passed to the child as its OnBtnInIndexData callback.
        /// </summary>
        private async Task Refresh()
        {
            await LoadIndexData(PgNo, PgSize, IsDeletedList);
        }

        [Parameter]
        public EventCallback ResetSearchFromIndex { get; set; }

        /// <summary>
        /// The key changes with the class, the model type or the result object's hash, so a new
        /// result makes Blazor rebuild the child instead of reusing it.
        /// </summary>
        private string DynamicComponentKey =>
            $"{ClassName}_{ModelType?.FullName}_{PagedResult?.GetHashCode()}";

        /// <summary>
        /// A new dictionary is built on each access, and each callback is bound to this component
        /// so it can trigger re-rendering here.
        /// </summary>
        private Dictionary<string, object> DynamicParams => new()
        {
            ["Model"] = PagedResult,
            ["IsDeletedList"] = IsDeletedList,
            ["ResetSearch"] = EventCallback.Factory.Create(this, ResetSearchFromIndex),
            ["TableSearch"] = EventCallback.Factory.Create<TableSearchArgs>(this, SearchTableWiseData),
            ["PaginationPgNo"] = EventCallback.Factory.Create<CsPaging>(this, PaginationPgNo),
            ["OnBtnInIndexData"] = EventCallback.Factory.Create(this, Refresh),
            ["OnBtnInDetail"] = EventCallback.Factory.Create(this, OnBtnInDetail)
        };

        private readonly BuildPagingModelForBlazorHelper _pagingHelper = new();

        /*..... For Initial Data Loading Purpose Want PgNo & PageSize So Use This Method .....*/
        public async Task LoadIndexData(int PgNo, int PageSize, bool IsDeleted)
        {
            try
            {
                // Only the deleted flag is stored on the component. The PgNo parameter hides the
                // field of the same name, so the page fields keep whatever the caller set.
                this.IsDeletedList = IsDeleted;
                await JS.InvokeVoidAsync("ShowLoader");
                await JS.InvokeVoidAsync("CT.ItCr");
                await JS.InvokeVoidAsync("InitTable");

                // This tag goes into the paging model and returns as CsPaging.CurrentSearchType,
                // which PaginationPgNo uses to choose how to fetch the next page.
                string currentSearchType = "AllList";
                if (IsDeleted)
                {
                    currentSearchType = "DeletedDataList";
                }

                // For example, with ClassName "MemberType", comp.Id 5, PageSize 25, PgNo 2 and
                // IsDeleted false, the path is "MemberType/Index/5/25/2/False".
                var Api = ClassName + "/Index/" + comp.Id + "/" + PageSize + "/" + PgNo + "/" + IsDeleted;
                var api = GetApiName(ClassName);
                var client = await ApiFactory.CreateClient(api, false, true);
                var response = await client.GetAsync(Api);
                if (response.IsSuccessStatusCode)
                {
                    // Create generic wrapper type at runtime 
                    var wrapperType = typeof(GenericPagedResult<>).MakeGenericType(ModelType!);

                    // Deserialize using the specific runtime type
                    var stream = await response.Content.ReadAsStreamAsync();
                    // Property names are matched case-insensitively into GenericPagedResult closed
                    // over ModelType.
                    var wrapper = await JsonSerializer.DeserializeAsync(stream, wrapperType, new JsonSerializerOptions
                    {
                        PropertyNameCaseInsensitive = true
                    });

                    // The result is set as both the live value and the snapshot, so a later parent
                    // render with an unchanged PagedResult keeps this result.
                    PagedResult = _lastPagedResult = await this._pagingHelper.BuildPagingModelForBlazor(
                    wrapper,
                    (PageSize, PgNo),
                    comp.Id,
                    currentSearchType,
                    ModelType!);
                    await JS.InvokeVoidAsync("HideLoader");
                    // A re-render is requested before the table scripts run again on the new rows.
                    StateHasChanged();
                    await JS.InvokeVoidAsync("InitTable");
                    await JS.InvokeVoidAsync("CT.ItTlTp");
                    return;
                }
                // A non-success status shows the error popup and leaves the previous result in
                // place.
                await JS.InvokeVoidAsync("PopUpError");
            }
            catch (Exception ex)
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }

        /*..... This Method Invokes On Jquery Table Wise Search Method .....*/
        private async Task SearchTableWiseData(TableSearchArgs args)
        {
            PgNo = args.PageNumberSelected;
            PgSize = args.PageRecordSize;
            // The arguments are kept so that a later page change in a "TableList" result can
            // repeat this search with a new page number.
            _lastTableSearchArgs = args;

            try
            {
            var api = GetApiName(ClassName);
            var client = await ApiFactory.CreateClient(api, false, true);
            // The search model is posted as the JSON body, and page, size and deleted flag are
            // sent in the query string.
            var response = await client.PostAsJsonAsync(
                $"{ClassName}/TableSearch?PageSelectedNum={args.PageNumberSelected}&PageSize={args.PageRecordSize}&IsDeleted={IsDeletedList}",
                args.Model
            );

            if (response.IsSuccessStatusCode)
            {
                // Create generic wrapper type at runtime 
                var wrapperType = typeof(GenericPagedResult<>).MakeGenericType(ModelType!);

                // Deserialize using the specific runtime type
                var stream = await response.Content.ReadAsStreamAsync();
                var wrapper = await JsonSerializer.DeserializeAsync(stream, wrapperType, new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true
                });

                // Tagging the result "TableList" sends later page changes back through this method
                // rather than LoadIndexData.
                PagedResult = _lastPagedResult = await this._pagingHelper.BuildPagingModelForBlazor(
                wrapper,
                (args.PageRecordSize, args.PageNumberSelected),
                comp.Id,
                "TableList",
                ModelType!);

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
            // This runs after success, failure or an exception alike.
            StateHasChanged();
        }

        [Parameter]
        public EventCallback<CsPaging> Pagination { get; set; }

        /*..... This Method Invokes On Pagination PgNo Change .....*/
        private async Task PaginationPgNo(CsPaging csPaging)
        {
            PgNo = csPaging.PageNumberSelected;
            PgSize = csPaging.PageRecordSize;

            // Routes the request using the search type recorded in the current result.
            if (csPaging.CurrentSearchType == "AllList" || csPaging.CurrentSearchType == "DeletedDataList")
            {
                // This call is not awaited, so the method returns while the load is still running.
                LoadIndexData(csPaging.PageNumberSelected, csPaging.PageRecordSize, IsDeletedList);
            }
            else if (csPaging.CurrentSearchType == "TableList")
            {
                // Without earlier search arguments a "TableList" page change does nothing.
                if (_lastTableSearchArgs != null)
                {
                    _lastTableSearchArgs.PageNumberSelected = csPaging.PageNumberSelected;
                    _lastTableSearchArgs.PageRecordSize = csPaging.PageRecordSize;
                    await SearchTableWiseData(_lastTableSearchArgs);
                }
            }
            else
            {
                // Any other search type belongs to the parent, which receives a copy of the paging
                // request.
                var csIndex = new CsPaging()
                {
                    PageRecordSize = csPaging.PageRecordSize,
                    PageNumberSelected = csPaging.PageNumberSelected,
                    CurrentSearchType = csPaging.CurrentSearchType
                };
                await Pagination.InvokeAsync(csIndex);
            }
        }

        #region Abstract or Virtual Methods
        /*..... Abstract Method Were Called By Its Child Component .....*/
        public async Task OnBtnInDetail()
        {
            // Reloads the current page with the current deleted flag.
            await LoadIndexData(PgNo, PgSize, IsDeletedList);
            StateHasChanged();
        }

        /*..... Method Basically Were Called From SearchVisibility & IndexData .....*/
        public async Task OnBtnInIndexData()
        {
            await LoadIndexData(PgNo, PgSize, IsDeletedList);
            StateHasChanged();
        }
        #endregion

        #region Do Not Use For Reusable IndexPage

        /*..... For Search Index Data Using Search Controls (Eg: Vt) .....*/
        private List<CsIndexSearch> SearchControls = new List<CsIndexSearch>();

        /*..... Use When Calling Blank Dt  .....*/
        private int PgNo = 1;
        /// <summary>
        /// Default page size, also restored when ClassName changes.
        /// </summary>
        private int PgSize = 25;

        private CsIndexSearch csIndexSearch = new CsIndexSearch();
        #endregion

    }
}
