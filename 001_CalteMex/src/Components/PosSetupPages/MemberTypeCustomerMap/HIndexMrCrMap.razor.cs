/*
 * A Blazor page that lists records of a model type chosen at runtime from the ClassName route
 * value, and searches them by date range or by per-field filters. The type is found by reflection
 * when ClassName changes, and its properties fill the filter dropdown. The plain list is loaded
 * and reloaded through _indexHost, once after the second render and again on reset, deleted-list
 * or same-list navigation. Searches post the shared csIndexSearch object to the API, read the
 * reply as GenericPagedResult closed over ModelType, and tag the paging model so pagination can
 * repeat the same kind of search.
 */
using CalteMex.Components.Base;
using CalteMex.Components.GenericPages;
using PelmeNia.OtherMethods;
using PelmeNia.Pagination;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;

namespace CalteMex.Components.PosSetupPages.MemberTypeCustomerMap
{

    [Route("/indexcustomer/{ClassName}/{CompId}")]
    public partial class HIndexMrCrMap : BasePage, IDisposable
    {
        /// <summary>
        /// Host that does the plain list loading; it stays null until assigned, so every method
        /// here that uses it checks for null first.
        /// </summary>
        private PIndexHostMrCrMap _indexHost;
        [Parameter]
        public string ClassName { get; set; }

        /// <summary>
        /// Resolved from ClassName by reflection, so every generic type built in this page (paged
        /// result, GetClassMember, UploadCsv) is closed over it at runtime.
        /// </summary>
        public Type ModelType { get; set; }
        public object ModelInstance { get; set; }
        /// <summary>
        /// Typed as object because its real type depends on ModelType; each date or filter search
        /// replaces it.
        /// </summary>
        public object PagedResult { get; set; }
        private bool _firstRenderCompleted;
        private bool _dataLoaded = false;
        // Reusable instance
        private readonly BuildPagingModelForBlazorHelper _pagingHelper = new BuildPagingModelForBlazorHelper();
        /// <summary>
        /// PgNo, PgSize and IsDeletedList are the list state shared by the first load, searches,
        /// pagination, reset and the deleted-list load.
        /// </summary>
        private int PgNo = 1;
        private int PgSize = 25;
        private bool IsDeletedList = false;
        /// <summary>
        /// Lets OnParametersSetAsync redo type lookup and property loading only when ClassName
        /// really changes.
        /// </summary>
        private string _previousClassName;

        protected override void OnInitialized()
        {
            base.OnInitialized();
            // Unsubscribed in Dispose; the handler also checks IsDisposed before it touches the
            // page.
            Nav.LocationChanged += OnLocationChanged;
        }

        /// <summary>
        /// A link to this same list (Reset, the Deleted Data tag, the menu) keeps this page and
        /// only changes the address, so it brings back the live list from page 1 here.
        /// </summary>
        private void OnLocationChanged(object sender, LocationChangedEventArgs e)
        {
            // Matches any address under indexcustomer/, whatever its ClassName, and runs the reset
            // on the renderer's context through InvokeAsync.
            if (!IsDisposed && _indexHost != null && Nav.ToBaseRelativePath(e.Location).StartsWith("indexcustomer/", StringComparison.OrdinalIgnoreCase))
                InvokeAsync(() => { IsDeletedList = false; return ResetSearchFromIndex(); });
        }

        /// <summary>
        /// Because the class lists IDisposable itself, this method, not the base one, is what the
        /// interface calls; it still calls base.Dispose after unhooking the handler.
        /// </summary>
        public new void Dispose()
        {
            Nav.LocationChanged -= OnLocationChanged;
            base.Dispose();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // The first render only sets the flag and asks for another render, so the data load
            // happens on the second pass.
            if (firstRender)
            {
                _dataLoaded = true;
                StateHasChanged();   // render placeholder first
                return;
            }
            // _firstRenderCompleted makes this block run once; later renders don't reload. With
            // the defaults it loads page 1 with 25 rows of the live list.
            if (_dataLoaded && _indexHost != null && !_firstRenderCompleted)
            {
                _firstRenderCompleted = true;
                await _indexHost.LoadIndexData(PgNo, PgSize, IsDeletedList);
                await JS.InvokeVoidAsync("CT.ItCr");
                await JS.InvokeVoidAsync("CT.ItTlTp");
                await JS.InvokeVoidAsync("InitTable");
            }
        }

        protected override async Task OnParametersSetAsync()
        {
            InitializeModelMetadata(ClassName);
            base.OnParametersSet();
            if (string.IsNullOrWhiteSpace(CompId))
                throw new InvalidOperationException("CompId is required in route.");

            // Navigation that keeps the same ClassName skips this block, so ModelType,
            // ModelInstance and PropertyList stay as they were.
            if (_previousClassName != ClassName)
            {
                _previousClassName = ClassName;
                RefreshModelMetadata(ClassName);
                // Takes the first type in any loaded assembly whose simple name equals ClassName
                // exactly; the namespace is ignored, and a missing match throws below.
                ModelType = AppDomain.CurrentDomain.GetAssemblies()
                    .SelectMany(a => a.GetTypes())
                    .FirstOrDefault(t => t.Name == ClassName);

                if (ModelType == null)
                    throw new Exception($"Model '{ClassName}' not found.");

                ModelInstance = Activator.CreateInstance(ModelType);
                LoadPropertyList();
            }
        }

        #region DateWiseData
        /// <summary>
        /// One request object shared by date and filter searches; each search overwrites the paging
        /// fields, and a reset replaces it.
        /// </summary>
        private PelmeNia.OtherMethods.CsIndexSearch csIndexSearch = new();
        public async Task SearchDateWiseData(int PgSize, int PgSelected)
        {
            await JS.InvokeVoidAsync("ShowLoader");

            // Reads the date inputs straight from the DOM by element id; empty or unparsable text
            // sets that bound to null.
            string fromDateStr = await JS.InvokeAsync<string>("GetInputValueById", "ShFromDate");
            string toDateStr = await JS.InvokeAsync<string>("GetInputValueById", "ShToDate");

            if (DateTime.TryParse(fromDateStr, out var fromDate))
                csIndexSearch.FromDate = fromDate;
            else
                csIndexSearch.FromDate = null;

            if (DateTime.TryParse(toDateStr, out var toDate))
                csIndexSearch.ToDate = toDate;
            else
                csIndexSearch.ToDate = null;
            #region BasicIndexPageMemory
            csIndexSearch.CompId = comp.Id;
            csIndexSearch.PageSize = PgSize;
            csIndexSearch.PageSelectedNum = PgSelected;
            csIndexSearch.IsDeletedList = IsDeletedList;
            #endregion

            // The API name comes from ClassName, and the route is ClassName plus "/DateSearch".
            var searchClient = await ApiFactory.CreateClient(
                GetApiName(ClassName), false, true);
            var response = await searchClient.PostAsJsonAsync(ClassName + "/DateSearch", csIndexSearch);

            if (response.IsSuccessStatusCode)
            {
                var stream = await response.Content.ReadAsStreamAsync();
                // ModelType is known only at runtime, so the paged result type is closed here and
                // handed to the non-generic deserializer.
                var closedListType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);

                var result = await JsonSerializer.DeserializeAsync(stream, closedListType,
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true });


                // "DateList" tags the result so PaginationPgNo sends page changes back to this
                // method.
                PagedResult = await _pagingHelper.BuildPagingModelForBlazor(result,
                    (PgSize, PgSelected),
                    comp.Id,
                    "DateList", ModelType);
                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();

                await JS.InvokeVoidAsync("CT.ItTlTp");
                await JS.InvokeVoidAsync("InitTable");
                // Targets the same modal id that DataSearchPopUp opens.
                await JS.InvokeVoidAsync("CT.CePpById", new { id = "DataSearchPopUpDv", });
            }
            else
            {
                // Error handling…
                await JS.InvokeVoidAsync("PopUpError");
            }
            StateHasChanged();

        }


        #endregion
        #region FilterSearch
        /// <summary>
        /// Filter lines the user has added; each holds the display name and value type picked in
        /// the dropdown.
        /// </summary>
        private List<PelmeNia.OtherMethods.CsIndexSearch> SearchControls = new();
        /// <summary>
        /// List of all selectable properties for the UI dropdown.
        /// </summary>
        public List<SearchDataDropDown> PropertyList { get; set; } = new();

        /// <summary>
        /// Currently selected property value from the dropdown.
        /// </summary>
        public SearchDataDropDown SelectedField { get; set; }

        /// <summary>
        /// Bound value of the currently selected property.
        /// </summary>
        public string SelectedFieldName { get; set; }

        /// <summary>
        /// Adds a new search filter line based on the selected property.
        /// </summary>
        private async void AddSearchInput()
        {
            // Nothing is added when no field is chosen or the chosen name is not in PropertyList.
            if (string.IsNullOrWhiteSpace(SelectedFieldName))
                return;

            var selected = PropertyList.FirstOrDefault(x => x.PropertyName == SelectedFieldName);
            if (selected == null)
                return;

            SearchControls.Add(new PelmeNia.OtherMethods.CsIndexSearch
            {
                Name = selected.DisplayName,
                Type = selected.Value
            });

            // Only the StateHasChanged call is conditional; the yield and the CT.ItCr call always
            // run after adding a line.
            if (_firstRenderCompleted)
                StateHasChanged();
                await Task.Yield();
                await JS.InvokeVoidAsync("CT.ItCr");
        }

        /// <summary>
        /// Loads the list of properties from the Model with DisplayName extraction.
        /// Excludes CompId and CompName from the dropdown.
        /// </summary>
        private void LoadPropertyList()
        {
            if (ModelType == null) return;

            // GetClassMember is generic over the model, so it is built and called by reflection on
            // a fresh instance. A result that is not a List of SearchDataDropDown leaves an empty
            // list.
            var instance = Activator.CreateInstance(ModelType);
            var helperType = typeof(GetClassMember<>).MakeGenericType(ModelType);
            var helperInstance = Activator.CreateInstance(helperType);
            var result = helperType
                .GetMethod("GetPropertyDisplayName")
                .Invoke(helperInstance, new object[] { instance });

            PropertyList = result as List<SearchDataDropDown> ?? new List<SearchDataDropDown>();
        }
        /// <summary>
        /// Apply field name mapping to all search controls before sending.
        /// Converts UI property names into DB column names using GetClassMember.
        /// </summary>
        private List<PelmeNia.OtherMethods.CsIndexSearch> ApplySearchFieldMapping()
        {
            if (ModelType == null)
                return new List<PelmeNia.OtherMethods.CsIndexSearch>();

            var instance = Activator.CreateInstance(ModelType);
            var helperType = typeof(GetClassMember<>).MakeGenericType(ModelType);
            var helperInstance = Activator.CreateInstance(helperType);
            var result = helperType
                .GetMethod("GetPropertyName")
                .Invoke(helperInstance, new object[] { instance });

            // The dictionary is looked up by each control's Name, which AddSearchInput sets to the
            // display name; names without a key pass through unchanged.
            var fields = result as Dictionary<string, string>;
            if (fields == null)
                return new List<PelmeNia.OtherMethods.CsIndexSearch>();

            // map UI names → DB names
            var mapped = SearchControls.Select(x => new PelmeNia.OtherMethods.CsIndexSearch
            {
                Name = fields.ContainsKey(x.Name) ? fields[x.Name] : x.Name,
                Type = x.Type,
                TextSearch = x.TextSearch,
                IntSearchTo = x.IntSearchTo,
                IntSearchFrom = x.IntSearchFrom,
                BoolSearch = x.BoolSearch,
                DateSearchFrom = null,
                DateSearchTo = null,
                TempDateFrom = Convert.ToString(x.DateSearchFrom),
                TempDateTo = Convert.ToString(x.DateSearchTo),
            }).ToList();

            // parse TempDateFrom/TempDateTo into DateSearchFrom/DateSearchTo
            foreach (var item in mapped)
            {
                if (!string.IsNullOrWhiteSpace(item.TempDateFrom) &&
                    DateTime.TryParse(item.TempDateFrom, out var from))
                {
                    item.DateSearchFrom = from;
                }

                if (!string.IsNullOrWhiteSpace(item.TempDateTo) &&
                    DateTime.TryParse(item.TempDateTo, out var to))
                {
                    item.DateSearchTo = to;
                }

                // cleanup
                item.TempDateFrom = null;
                item.TempDateTo = null;
            }

            return mapped;
        }


        /// <summary>
        /// Same flow as SearchDateWiseData, but it sends the mapped filter list to "/FilterSearch"
        /// and tags the result "FilterList".
        /// </summary>
        public async Task SearchFilterWiseData(int PgSize, int PgSelected)
        {
            await JS.InvokeVoidAsync("ShowLoader");
            #region Model Field Search Mapping
            csIndexSearch.IndexSearchList = ApplySearchFieldMapping();
            #endregion
            #region BasicIndexPageMemory
            csIndexSearch.CompId = comp.Id;
            csIndexSearch.PageSize = PgSize;
            csIndexSearch.PageSelectedNum = PgSelected;
            csIndexSearch.IsDeletedList = IsDeletedList;
            #endregion
            var searchClient = await ApiFactory.CreateClient(
                GetApiName(ClassName), false, true);
            var response = await searchClient.PostAsJsonAsync(ClassName + "/FilterSearch", csIndexSearch);

            if (response.IsSuccessStatusCode)
            {
                var stream = await response.Content.ReadAsStreamAsync();
                var closedListType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);

                var result = await JsonSerializer.DeserializeAsync(stream, closedListType,
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true });


                PagedResult = await _pagingHelper.BuildPagingModelForBlazor(result,
                    (PgSize, PgSelected),
                    comp.Id,
                    "FilterList", ModelType);
                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();

                await JS.InvokeVoidAsync("CT.ItTlTp");
                await JS.InvokeVoidAsync("InitTable");
                await JS.InvokeVoidAsync("CT.CePpById", new { id = "DataSearchPopUpDv", });
            }
            else
            {
                // Error handling…
                await JS.InvokeVoidAsync("PopUpError");
            }
            StateHasChanged();

        }
        /// <summary>
        /// Removes a specific search filter from the list.
        /// </summary>
        private async void RemoveSearchInput(PelmeNia.OtherMethods.CsIndexSearch item)
        {
            // Removes by reference, so only the exact line object passed in is dropped.
            SearchControls.Remove(item);
            if (_firstRenderCompleted)
                await JS.InvokeVoidAsync("CT.ItCr");
        }
        #endregion
        /// <summary>
        /// Opens the popup for search
        /// </summary>
        private async Task DataSearchPopUp()
        {
            await JS.InvokeVoidAsync("ShowLoader");
            // The Class string replaces the modal's default class.
            var modalConfig = new
            {
                Id = "DataSearchPopUpDv", // Modal ID
                Zi = 0, // Optional z-index override

                FixedObj = new
                {
                    Class = "ModalCT CrBdWe Pg10 BrRs20 Wh95vw Sl:Wh70vw Mm:Wh60vw Sl:Wh40vw HtMx95vh PnRe MnLtAo MnRtAo MnTp65"
                    // Override default modal class
                }
            };

            await JS.InvokeVoidAsync("CT.CePp", modalConfig);
            await JS.InvokeVoidAsync("HideLoader");
            // The calendar and tab control are set up only when a layout is present, and only
            // after the modal call.
            if (this.LayoutState.Layout != null)
            {
                await this.LayoutState.Layout.InitCalendar();
                var config = new Dictionary<string, object?>
                {
                    ["Id"] = "TabSearch",   // must match your div/button IDs prefix
                    ["Active"] = 0,        // 0-based index of the initial active tab
                    ["NavAlign"] = "Top",    // "Left","Right","Bottom","Top", or null to hide nav
                    ["NavWidthPercent"] = 28,        // only used when NavAlign="Left"
                    ["NavLinkHeightPx"] = 40         // only used when NavAlign is Left/Right/Bottom
                };
                await JS.InvokeVoidAsync("CT.TbCt", config);
            }
        }
        /// <summary>
        /// Handles pagination requests from the shared CsPagination component.
        /// Applies the search filters with the new PgSize and PgSelected values.
        /// </summary>
        /// <param name="csPaging">The selected page number, page size and current search type.</param>
        private async Task PaginationPgNo(CsPaging csPaging)
        {
            // Example: page 3 of 50 with "FilterList" sets PgNo 3 and PgSize 50, then calls
            // SearchFilterWiseData(50, 3). Any other search type only updates PgNo and PgSize.
            PgNo = csPaging.PageNumberSelected;
            PgSize = csPaging.PageRecordSize;
            switch (csPaging.CurrentSearchType)
            {
                case "DateList":
                    SearchDateWiseData(csPaging.PageRecordSize, csPaging.PageNumberSelected);
                    break;
                case "FilterList":
                    SearchFilterWiseData(csPaging.PageRecordSize, csPaging.PageNumberSelected);
                    break;
            }
            
        }
        private async Task ResetSearchFromIndex()
        {
            // Goes back to page 1 with 25 rows and drops all dates and filters; IsDeletedList
            // keeps whatever value the caller set.
            PgNo = 1;
            PgSize = 25;
            csIndexSearch = new PelmeNia.OtherMethods.CsIndexSearch();
            SearchControls.Clear();
            SelectedFieldName = string.Empty;

            if (_indexHost != null)
            {
                await _indexHost.ResetAndReload(PgNo, PgSize, IsDeletedList);
            }

            StateHasChanged();
        }
        // This is for LoadDeleted flag
        #region LoadDeleted
        private async Task LoadDeleted()
        {
            if (_indexHost == null) return;

            // The flag stays set, so later searches, pagination and host reloads on this page ask
            // for the deleted list until navigation clears it.
            IsDeletedList = true;
            await _indexHost.ResetAndReload(PgNo, PgSize, true);
        }

        #endregion
        /// <summary>
        /// Reloads through the host with the current page, size and deleted flag, without clearing
        /// any search state.
        /// </summary>
        private async Task OnBtnInIndexDataProxy()
        {
            if (_indexHost == null) return;

            await _indexHost.ResetAndReload(PgNo, PgSize, IsDeletedList);
        }
        #region Upload CSV
        // we decide at runtime which generic to instantiate
        private Type UploadCsvComponentType
        {
            get
            {
                // Null until a model type is resolved; otherwise the UploadCsv component closed
                // over ModelType.
                if (ModelType is null)
                    return null;

                // This produces e.g. typeof(UploadCsv<State>)
                var closed = typeof(UploadCsv<>).MakeGenericType(ModelType);
                return closed;
            }
        }
        #endregion
        [Inject]
        private SearchEventService? SearchEvents { get; set; }
    }
}
