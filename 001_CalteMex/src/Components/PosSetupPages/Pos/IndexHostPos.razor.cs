/*
 * Hosts a paged index table for a model type chosen at run time. It loads pages of records from an
 * API route built from ClassName and deserializes them into GenericPagedResult of ModelType. It
 * then shapes them with the paging helper and renders IndexDataPos of that type through a
 * DynamicComponent. The child reports table searches, page changes and button clicks back through
 * callbacks, which reload data here and set PagedResult and _lastPagedResult together. PgNo,
 * PgSize, IsDeletedList and the last table search are shared state, so a refresh reloads the page
 * and list kind last asked for.
 */
using CalteMex.Components.Base;
using CalteMex.Components.SearchData;
using PelmeNia;
using PelmeNia.Pagination;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using PelmeNia.OtherMethods;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using static CalteMex.ClientEnums.ClFixedEnums;

namespace CalteMex.Components.PosSetupPages.Pos
{
    public partial class IndexHostPos : BasePage
    {
        /// <summary>
        /// Used twice: GetApiName maps it to the API client, and it forms the first segment of
        /// every request route.
        /// </summary>
        [Parameter]
        public string ClassName { get; set; } = string.Empty;
        /// <summary>
        /// Closes both IndexDataPos and GenericPagedResult over this type; while it is null, the
        /// host renders nothing.
        /// </summary>
        [Parameter] public Type ModelType { get; set; }

        List<CsIndexSearch> SearchControls = new List<CsIndexSearch>();

      


        /// <summary>
        /// Current page number and size, starting at page 1 with 25 rows; the first load in
        /// OnAuthReady and every refresh read them, and the paging and search handlers overwrite
        /// them.
        /// </summary>
        int PgNo = 1;
        int PgSize = 25;

        [Parameter] public bool IsDeletedList { get; set; }



        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            if (ModelType != null)
            {
                // Use PagedResult if provided, else fall back to last retained value
                object data = PagedResult ?? _lastPagedResult;
                if (data == null)
                {
                    // Show loading placeholder until data arrives
                    __builder.AddMarkupContent(0, "<div class=\"Pg10 CrBrTe\"><p>Loading data...</p></div>");
                    return;
                }
                // The child type is built at run time as IndexDataPos of ModelType, because the
                // element type is only known from the parameter.
                __builder.OpenComponent<Microsoft.AspNetCore.Components.DynamicComponent>(1);
                __builder.AddComponentParameter(2, nameof(DynamicComponent.Type), typeof(IndexDataPos<>).MakeGenericType(ModelType));
                __builder.AddComponentParameter(3, nameof(DynamicComponent.Parameters), BuildDynamicParams(data));
                // Keying on the result's hash code makes a page with a different hash tear down
                // and rebuild the child instead of updating it in place.
                __builder.SetKey(DynamicComponentKey);
                __builder.CloseComponent();
            }
        }

        /// <summary>
        /// _lastPagedResult is the page actually shown, whether it came from the parent or was
        /// loaded here; _sentPagedResult only remembers the parent's last value so that repeats can
        /// be told apart.
        /// </summary>
        private object _lastPagedResult;
        private object _sentPagedResult;


        [Parameter] public object PagedResult { get; set; }               // Wrapper object from API

        /// <summary>
        /// The parent re-sends its own last page (or null) on each of its renders. Only a page it
        /// has not sent before replaces the one shown here, so a later load or table search in
        /// this host is not undone by a parent render.
        /// </summary>
        protected override void OnParametersSet()
        {
            // For example, the parent sends page A, then this host loads page B; when the parent
            // re-renders and re-sends A, A equals _sentPagedResult, so B stays. A null from the
            // parent is recorded but never clears the shown page.
            if (PagedResult != _sentPagedResult)
            {
                _sentPagedResult = PagedResult;
                if (PagedResult != null)
                {
                    _lastPagedResult = PagedResult;
                }
            }
            // Overwrites the incoming parameter so that rendering and DynamicParams read the
            // retained page.
            PagedResult = _lastPagedResult;
        }

        private Dictionary<string, object> BuildDynamicParams(object data)
        {
            // Starts from DynamicParams, which already holds Model, and overwrites Model with the
            // value the render chose, which may be the retained page when PagedResult is null.
            var dynamicParams = new Dictionary<string, object>(DynamicParams)
            {
                ["Model"] = data
            };
            return dynamicParams;
        }
        private CalteMex.Components.SearchData.TableSearchArgs? _lastTableSearchArgs;


        public async Task ResetAndReload(int pageNo, int pageSize, bool isDeleted)
        {
            // Dropping the stored table search means TableList paging does nothing until a new
            // search is made.
            _lastTableSearchArgs = null;
            _lastPagedResult = null;
            PgNo = pageNo;
            PgSize = pageSize;
            IsDeletedList = isDeleted;
            // OnAuthReady returns void, so this call is not awaited and ResetAndReload completes
            // before the load does.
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





        /// <summary>
        /// Falls back to "empty" when there is no page, giving one fixed key for that state.
        /// </summary>
        private string DynamicComponentKey => PagedResult?.GetHashCode().ToString() ?? "empty";

        private CsIndexSearch csIndexSearch = new CsIndexSearch();
        [Parameter] public EventCallback ResetSearchFromIndex { get; set; }


        /// <summary>
        /// Built anew on each read, with this host as receiver of every callback. ResetSearch
        /// forwards to the parent's ResetSearchFromIndex, and the child's OnBtnInIndexData is bound
        /// to Refresh, which reloads the stored page.
        /// </summary>
        private Dictionary<string, object> DynamicParams => new Dictionary<string, object>
        {
            [nameof(IndexDataPos<IEntityCommon>.Model)] = PagedResult,
            [nameof(IndexDataPos<IEntityCommon>.IsDeletedList)] = IsDeletedList,
            [nameof(IndexDataPos<IEntityCommon>.ResetSearch)] = EventCallback.Factory.Create(this, ResetSearchFromIndex),
            [nameof(IndexDataPos<IEntityCommon>.TableSearch)] = EventCallback.Factory.Create<TableSearchArgs>(this, SearchTableWiseData),
            [nameof(IndexDataPos<IEntityCommon>.PaginationPgNo)] = EventCallback.Factory.Create<CsPaging>(this, PaginationPgNo),
            [nameof(IndexDataPos<IEntityCommon>.OnBtnInIndexData)] = EventCallback.Factory.Create(this, Refresh),
            [nameof(IndexDataPos<IEntityCommon>.OnBtnInDetail)] = EventCallback.Factory.Create(this, OnBtnInDetail),
        };




        readonly BuildPagingModelForBlazorHelper _pagingHelper = new BuildPagingModelForBlazorHelper();



        /// <summary>
        /// The parameters shadow the PgNo field and are not written back, so callers that want
        /// Refresh to keep this page must set PgNo and PgSize themselves, as PaginationPgNo does.
        /// Any exception in the request, deserialization or paging step ends in the same hidden
        /// loader and error popup.
        /// </summary>
        public async Task LoadIndexData(int PgNo, int PageSize, bool IsDeleted)
        {

            try
            {
                
                IsDeletedList = IsDeleted;
                await JS.InvokeVoidAsync("ShowLoader");
                await JS.InvokeVoidAsync("CT.ItCr");
                await JS.InvokeVoidAsync("InitTable");


                string apiName = GetApiName(ClassName);
                var client = await ApiFactory.CreateClient(apiName, false, true);
                // Route segments are company id, page size, page number and deleted flag, in that
                // order; page 2 of 25 live rows gives .../Index/{id}/25/2/False.
                var response = await client.GetAsync($"{ClassName}/Index/{comp.Id}/{PageSize}/{PgNo}/{IsDeleted}");

                if (!response.IsSuccessStatusCode)
                {
                    await JS.InvokeVoidAsync("HideLoader");
                    await JS.InvokeVoidAsync("PopUpError");
                    // On failure the loader is hidden and PagedResult keeps the previous page.
                    return;
                }

                var stream = await response.Content.ReadAsStreamAsync();
                // Deserialization targets GenericPagedResult of ModelType and matches property
                // names case-insensitively.
                var modelType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);
                var deserialized = await JsonSerializer.DeserializeAsync(
                    stream,
                    modelType,
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                // The type handed to the paging helper is AllList or DeletedDataList, the two
                // values PaginationPgNo routes back to LoadIndexData.
                var searchType = nameof(ReportCurrentSearchType.AllList);
                if (IsDeleted)
                    searchType = nameof(ReportCurrentSearchType.DeletedDataList);

                // Both fields are set so that a later parent render, through OnParametersSet,
                // keeps this page.
                PagedResult = _lastPagedResult = await _pagingHelper.BuildPagingModelForBlazor(
                   deserialized,
                   (PageSize, PgNo),
                   comp.Id,
                   searchType,
                    ModelType);

                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();

                await JS.InvokeVoidAsync("InitTable");
                await JS.InvokeVoidAsync("CT.ItTlTp");
            }
            catch (Exception ex)
            {
                await JS.InvokeVoidAsync("HideLoader");
                await JS.InvokeVoidAsync("PopUpError");
            }

        }
        /// <summary>
        /// The arguments are kept so that paging within search results can re-post the same filter
        /// model with a new page number. The deleted flag comes from IsDeletedList, not from the
        /// arguments. On a failed status the shown page stays and only the error popup appears.
        /// </summary>
        private async Task SearchTableWiseData(CalteMex.Components.SearchData.TableSearchArgs args)
        {

            PgNo = args.PageNumberSelected;
            PgSize = args.PageRecordSize;
            _lastTableSearchArgs = args;
            string apiName = GetApiName(ClassName);
            var client = await ApiFactory.CreateClient(apiName, false, true);
            var response = await client.PostAsJsonAsync($"{ClassName}/TableSearch?PageSelectedNum={args.PageNumberSelected}&PageSize={args.PageRecordSize}&IsDeleted={IsDeletedList}", args.Model);


            if (response.IsSuccessStatusCode)
            {
                var stream = await response.Content.ReadAsStreamAsync();
                var modelType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);
                var deserialized = await JsonSerializer.DeserializeAsync(
                    stream,
                    modelType,
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                PagedResult = _lastPagedResult = await _pagingHelper.BuildPagingModelForBlazor(
                    deserialized,
                    (args.PageRecordSize, args.PageNumberSelected),
                    comp.Id,
                    nameof(ReportCurrentSearchType.TableList),
                    ModelType);
                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();                                    // Keep it top

                await JS.InvokeVoidAsync("CT.ItTlTp");

                await JS.InvokeVoidAsync("InitTable");

            }
            else
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
            // Runs on both paths, so the error case also re-renders.
            StateHasChanged();
        }








        //------------------------------------------------------------TableWise Pagination---------------------------------
        [Parameter] public EventCallback<CsPaging> Pagination { get; set; }


        /// <summary>
        /// PgNo and PgSize are stored first, so a later Refresh reloads this page whichever branch
        /// runs.
        /// </summary>
        private async Task PaginationPgNo(CsPaging csPaging)
        {
            PgNo = csPaging.PageNumberSelected;
            PgSize = csPaging.PageRecordSize;

            switch (csPaging.CurrentSearchType)
            {
                case nameof(ReportCurrentSearchType.AllList):
                case nameof(ReportCurrentSearchType.DeletedDataList):
                    // Both index kinds reload with the host's IsDeletedList, not a value derived
                    // from the search type; this call is not awaited.
                    LoadIndexData(csPaging.PageNumberSelected, csPaging.PageRecordSize, IsDeletedList);
                    break;
                case nameof(ReportCurrentSearchType.TableList):
                    // With no stored search, as after ResetAndReload, a TableList page change is
                    // ignored.
                    if (_lastTableSearchArgs != null)
                    {
                        _lastTableSearchArgs.PageNumberSelected = csPaging.PageNumberSelected;
                        _lastTableSearchArgs.PageRecordSize = csPaging.PageRecordSize;
                        await SearchTableWiseData(_lastTableSearchArgs);
                    }
                    break;
                // Any other search type belongs to the parent, which receives a fresh copy of the
                // paging values.
                default:
                    CsPaging args = new CsPaging
                    {
                        PageRecordSize = csPaging.PageRecordSize,
                        PageNumberSelected = csPaging.PageNumberSelected,
                        CurrentSearchType = csPaging.CurrentSearchType
                    };
                    await Pagination.InvokeAsync(args);
                    break;
            }
        }
        //---------------------------------------------------------------Detail-------------------------------------------



        public async Task OnBtnInDetail()
        {
            // Reloads the page and list kind last stored, then re-renders; OnBtnInIndexData below
            // does the same.
            await LoadIndexData(PgNo, PgSize, IsDeletedList);
            StateHasChanged();
        }

        public async Task OnBtnInIndexData()
        {
            await LoadIndexData(PgNo, PgSize, IsDeletedList);
            StateHasChanged();
        }
        [Inject] private SearchEventService SearchEvents { get; set; } = default!;



    }
}
