/*
 * Runs a generic list page for any model named in the route, working out its type at runtime and
 * passing it as a type argument to generic helpers. On a change of ClassName, OnParametersSetAsync
 * clears the previous model's rows and search, then loads the new type's searchable properties.
 * After the first render, a host component loads the list, and the page starts its table scripts
 * once. Date and filter searches both fill the shared csIndexSearch request and post it to the
 * model's API. The result is stored in PagedResult with a tag, "DateList" or "FilterList", which
 * PaginationPgNo uses to repeat the same search for another page. Reset, deleted-list and proxy
 * actions go through the host's ResetAndReload.
 */
using CalteMex.Components.Base;
using PelmeNia.Pagination;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using PelmeNia.OtherMethods;
using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json;

namespace CalteMex.Components.GenericPages
{
    [Route("/index/{ClassName}/{CompId}")]
    public partial class GenericIndex : BasePage, IDisposable
    {
        [Parameter]
        public string ClassName { get; set; }
        public Type ModelType { get; set; }
        public object ModelInstance { get; set; }
        [Inject]
        private SearchEventService SearchEvents { get; set; }

        /// <summary>
        /// Request object shared by the date and filter searches. Each search overwrites its
        /// company, paging and deleted flag before posting, and any other values stay until a reset
        /// or a change of model replaces it.
        /// </summary>
        private CsIndexSearch csIndexSearch = new CsIndexSearch();
        private readonly BuildPagingModelForBlazorHelper _pagingHelper = new();
        public List<SearchDataDropDown> PropertyList { get; set; } = new();
        /// <summary>
        /// One entry per filter row the user has added. Name holds the display name until
        /// ApplySearchFieldMapping maps it back to a property name.
        /// </summary>
        private List<CsIndexSearch> SearchControls = new List<CsIndexSearch>();
        private GenericIndexHost _indexHost;
        private bool _firstRenderCompleted;
        private bool _dataLoaded;
        /// <summary>
        /// Defaults of page 1 and 25 rows, which ResetSearchFromIndex restores.
        /// </summary>
        private int PgNo = 1;
        private int PgSize = 25;
        public object PagedResult { get; set; }
        public SearchDataDropDown SelectedField { get; set; }
        public string SelectedFieldName { get; set; }
        /// <summary>
        /// Closed UploadCsv type for the current model, or null before ModelType is known.
        /// </summary>
        private Type UploadCsvComponentType
        {
            get
            {
                if (ModelType == null) return null;

                return typeof(UploadCsv<>)
                    .MakeGenericType(ModelType);
            }
        }
        private bool IsDeletedList = false;
        /// <summary>
        /// Last ClassName handled in OnParametersSetAsync. A difference from the route value marks
        /// a switch to another model.
        /// </summary>
        private string _previousClassName;

        /// <summary>
        /// ClassName as it was at the previous navigation, so OnLocationChanged can tell a
        /// same-list link from a move to another model.
        /// </summary>
        private string _listClassName;

        protected override void OnInitialized()
        {
            base.OnInitialized();
            // Unsubscribed in Dispose.
            Nav.LocationChanged += OnLocationChanged;
        }

        /// <summary>
        /// A link to this same list (Reset, the Deleted Data tag, the menu), also to the address
        /// already shown, brings back the live list from page 1 without a search. A change of model
        /// is left to OnParametersSetAsync and the new host.
        /// </summary>
        private void OnLocationChanged(object sender, LocationChangedEventArgs e)
        {
            if (IsDisposed)
                return;
            // The reset is queued through InvokeAsync rather than awaited here. The name is
            // recorded afterwards, so the next navigation compares against this one.
            if (_indexHost != null && _listClassName == ClassName)
                InvokeAsync(ReturnToList);
            _listClassName = ClassName;
        }

        private async Task ReturnToList()
        {
            // Clearing the deleted flag before the reset makes the host reload live rows.
            IsDeletedList = false;
            PagedResult = null;
            await ResetSearchFromIndex();
        }

        /// <summary>
        /// Hides the base Dispose so the navigation handler is detached before the base cleanup
        /// runs.
        /// </summary>
        public new void Dispose()
        {
            Nav.LocationChanged -= OnLocationChanged;
            base.Dispose();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // On the first render only the flags are set and a re-render is requested. The
                // table scripts wait for a later render in which _indexHost has been assigned.
                _listClassName = ClassName;
                _dataLoaded = true;
                StateHasChanged();
                return;
            }


            // The host loads the list itself once sign-in is ready; nothing is reloaded here, so
            // a later render (after a date or filter search, or any click) keeps the rows shown.
            if (_dataLoaded && _indexHost != null && !_firstRenderCompleted)
            {
                // Set before the awaits, so the three script calls run once per component
                // instance.
                _firstRenderCompleted = true;

                await JS.InvokeVoidAsync("CT.ItCr");
                await JS.InvokeVoidAsync("CT.ItTlTp");
                await JS.InvokeVoidAsync("InitTable");

            }
        }


        protected override async Task OnParametersSetAsync()
        {
            // Runs on every parameter set. The reset below runs only when ClassName differs from
            // the last one handled.
            InitializeModelMetadata(ClassName);
            base.OnParametersSet();

            if (string.IsNullOrWhiteSpace(CompId))
            {
                // The route always carries a CompId segment, so this check only catches an empty
                // or whitespace-only value.
                throw new InvalidOperationException("CompId is required in route.");
            }

            if (_previousClassName != ClassName)
            {
                _previousClassName = ClassName;
                // Rows and search of the model shown before do not fit the new one.
                PagedResult = null;
                IsDeletedList = false;
                PgNo = 1;
                csIndexSearch = new CsIndexSearch();
                SearchControls.Clear();

                RefreshModelMetadata(ClassName);

                // The type found by RefreshModelMetadata: the first in any loaded assembly whose
                // short name equals ClassName, ignoring case.
                ModelType = base.ModelType;

                if (ModelType == null)
                    throw new Exception($"Model '{ClassName}' not found.");

                // Instance of the new model created with its parameterless constructor. A type
                // without one makes Activator throw here.
                ModelInstance = Activator.CreateInstance(ModelType);
                LoadPropertyList();

            }
        }

        /// <summary>
        /// The parameters shadow the PgSize field, so the page size sent is the one passed in, such
        /// as the one chosen in the pager.
        /// </summary>
        public async Task SearchDateWiseData(int PgSize, int PgSelected)
        {
            await JS.InvokeVoidAsync("ShowLoader");

            var fromDateStr = await JS.InvokeAsync<string>("GetInputValueById", "ShFromDate");
            var toDateStr = await JS.InvokeAsync<string>("GetInputValueById", "ShToDate");

            // Parse strings to DateTime
            if (DateTime.TryParse(fromDateStr, out var fromDate))
            {
                csIndexSearch.FromDate = fromDate;
            }
            else
            {
                csIndexSearch.FromDate = null;
            }

            if (DateTime.TryParse(toDateStr, out var toDate))
            {
                csIndexSearch.ToDate = toDate;
            }
            else
            {
                csIndexSearch.ToDate = null;
            }

            csIndexSearch.CompId = comp.Id;
            csIndexSearch.PageSize = PgSize;
            csIndexSearch.PageSelectedNum = PgSelected;
            csIndexSearch.IsDeletedList = IsDeletedList;

            var api = await ApiFactory.CreateClient(GetApiName(ClassName), false);
            var response = await api.PostAsJsonAsync($"{ClassName}/DateSearch", csIndexSearch);

            if (response.IsSuccessStatusCode)
            {
                var stream = await response.Content.ReadAsStreamAsync();
                // Builds GenericPagedResult of the current model so the JSON is read into typed
                // rows without a compile-time type.
                var wrapperType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);
                var typedResult = await JsonSerializer.DeserializeAsync(stream, wrapperType, new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true
                });
                // The "DateList" tag tells PaginationPgNo to page through this result with another
                // date search.
                PagedResult = await _pagingHelper.BuildPagingModelForBlazor(typedResult, (PgSize, PgSelected) ,comp.Id, "DateList", ModelType);

                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();
                await JS.InvokeVoidAsync("CT.ItTlTp");
                await JS.InvokeVoidAsync("InitTable");
                // Closes the search popup opened by DataSearchPopUp, which uses the same id.
                await JS.InvokeVoidAsync("CT.CePpById", new { Id = "DataSearchPopUpDv" });
            }
            else
            {
                await JS.InvokeVoidAsync("HideLoader");
                // On a failed status the previous PagedResult stays in place and only an error
                // popup is shown.
                await JS.InvokeVoidAsync("PopUpError");
            }
            StateHasChanged();
        }


        private async void AddSearchInput()
        {
            if (string.IsNullOrWhiteSpace(SelectedFieldName)) return;

            // Matched by property name, and the display name and Value are copied into the new
            // row. An empty choice or an unknown name adds nothing.
            var selected = PropertyList.FirstOrDefault(x => x.PropertyName == SelectedFieldName);
            if (selected == null) return;

            SearchControls.Add(new CsIndexSearch
            {
                Name = selected.DisplayName,
                Type = selected.Value
            });
            // Only StateHasChanged depends on _firstRenderCompleted. The yield and the CT.ItCr
            // call run on every added row.
            if (_firstRenderCompleted)
                StateHasChanged();
                await Task.Yield();
                await JS.InvokeVoidAsync("CT.ItCr");
        }

        private void LoadPropertyList()
        {
            if (ModelType == null) return;

            // Throwaway instance passed to the reflected helper. GetClassMember's generic argument
            // is set from ModelType at runtime.
            var model = Activator.CreateInstance(ModelType);

            var memberType = typeof(GetClassMember<>).MakeGenericType(ModelType);
            var memberObj = Activator.CreateInstance(memberType);

            var method = memberType.GetMethod("GetPropertyDisplayName");
            var result = method.Invoke(memberObj, new object[] { model });

            // Any result that is not a List of SearchDataDropDown becomes an empty list, so the
            // field picker shows nothing instead of failing.
            PropertyList = result as List<SearchDataDropDown> ?? new();
        }

        /// <summary>
        /// Returns copies of SearchControls whose names are changed from display names to the keys
        /// the API expects, leaving the rows on screen unchanged.
        /// </summary>
        private List<CsIndexSearch> ApplySearchFieldMapping()
        {
            if (ModelType == null)
                return new List<CsIndexSearch>();

            var model = Activator.CreateInstance(ModelType);

            var memberType = typeof(GetClassMember<>).MakeGenericType(ModelType);
            var memberObj = Activator.CreateInstance(memberType);

            var method = memberType.GetMethod("GetPropertyName");
            var result = method.Invoke(memberObj, new object[] { model });

            // If the helper does not return a name dictionary, the filter is sent with no
            // conditions.
            if (result is not Dictionary<string, string> fields)
                return new List<CsIndexSearch>();

            // 1️⃣ Create new list with substituted names
            var mappedList = SearchControls
                .Select(x => new CsIndexSearch
                {
                    Name = fields.ContainsKey(x.Name)
                        ? fields[x.Name]
                        : x.Name,

                    Type = x.Type,

                    TextSearch = x.TextSearch,
                    IntSearchTo = x.IntSearchTo,
                    IntSearchFrom = x.IntSearchFrom,
                    BoolSearch = x.BoolSearch,

                    // Handle DateTime safely later
                    DateSearchFrom = null,
                    DateSearchTo = null,

                    // Temporary hold for date conversion
                    TempDateFrom = Convert.ToString(x.DateSearchFrom),
                    TempDateTo = Convert.ToString(x.DateSearchTo)
                })
                .ToList();

            // 2️⃣ Convert only DateTime fields safely
            foreach (var item in mappedList)
            {
                // Dates pass through a string and are parsed back. A null date turns into an empty
                // string and stays null, and text that fails to parse is dropped.
                if (!string.IsNullOrWhiteSpace(item.TempDateFrom) &&
                    DateTime.TryParse(item.TempDateFrom, out DateTime fromDate))
                {
                    item.DateSearchFrom = fromDate;
                }

                if (!string.IsNullOrWhiteSpace(item.TempDateTo) &&
                    DateTime.TryParse(item.TempDateTo, out DateTime toDate))
                {
                    item.DateSearchTo = toDate;
                }

                // Remove temp fields
                item.TempDateFrom = null;
                item.TempDateTo = null;
            }

            // 3️⃣ Return substituted list
            return mappedList;
        }
        public async Task SearchFilterWiseData(int PgSize, int PgSelected)
        {
            await JS.InvokeVoidAsync("ShowLoader");

            // Rebuilt from the current rows on every call, including page changes, so edits made
            // to the rows since the last search are included.
            csIndexSearch.IndexSearchList = ApplySearchFieldMapping();

            csIndexSearch.CompId = comp.Id;
            csIndexSearch.PageSize = PgSize;
            csIndexSearch.PageSelectedNum = PgSelected;
            csIndexSearch.IsDeletedList = IsDeletedList;

            var api = await ApiFactory.CreateClient(GetApiName(ClassName), false);
            var response = await api.PostAsJsonAsync($"{ClassName}/FilterSearch", csIndexSearch);

            if (response.IsSuccessStatusCode)
            {
                var stream = await response.Content.ReadAsStreamAsync();
                var wrapperType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);
                var typedResult = await JsonSerializer.DeserializeAsync(stream, wrapperType, new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true
                });
                // The "FilterList" tag lets PaginationPgNo repeat this filter search for another
                // page.
                PagedResult = await _pagingHelper.BuildPagingModelForBlazor(typedResult, (PgSize, PgSelected), comp.Id, "FilterList", ModelType);

                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();
                await JS.InvokeVoidAsync("CT.ItTlTp");
                await JS.InvokeVoidAsync("InitTable");
                await JS.InvokeVoidAsync("CT.CePpById", new { Id = "DataSearchPopUpDv" });
            }
            else
            {
                await JS.InvokeVoidAsync("HideLoader");
                await JS.InvokeVoidAsync("PopUpError");
            }
            StateHasChanged();
        }


        private async void RemoveSearchInput(CsIndexSearch item)
        {
            // Removes the first row equal to item from the list the form renders.
            SearchControls.Remove(item);
            if (_firstRenderCompleted)
                await JS.InvokeVoidAsync("CT.ItCr");

        }

        private async Task DataSearchPopUp()
        {
            await JS.InvokeVoidAsync("ShowLoader");

            // The popup id is the one the search methods close with CT.CePpById once results
            // arrive.
            var searchContentPopUPStyle = new
            {
                Id = "DataSearchPopUpDv",
                ZIndex = 0,
                Class = new
                {
                    Default = "ModalCT CrBdWe Pg10 BrRs20 Wh95vw Sl:Wh70vw Mm:Wh60vw Sl:Wh40vw HtMx95vh PnRe MnLtAo MnRtAo MnTp65"
                },
            };
            await JS.InvokeVoidAsync("CT.CePp", new object[] { searchContentPopUPStyle });

            await JS.InvokeVoidAsync("HideLoader");
            // Calendar and tab setup need the layout. Without one, the popup opens but these steps
            // are skipped.
            if (this.LayoutState.Layout != null)
            {
                await this.LayoutState.Layout.InitCalendar();
                var tabComputeMethodenuityRequest = new Dictionary<string, object>
                {
                    { "Id", "TabSearch" },
                    { "Active", 0 },
                    { "NavAlign", "Top" },
                    { "NavWidthPercent", 28 },
                    { "NavLinkHeightPx", 40 }
                };

                await JS.InvokeVoidAsync("CT.TbCt", tabComputeMethodenuityRequest);
            }

        }

        private async Task PaginationPgNo(CsPaging csPaging)
        {
            PgNo = csPaging.PageNumberSelected;
            PgSize = csPaging.PageRecordSize;

            // The tag stored with the current result decides which search is repeated. Any other
            // tag only updates PgNo and PgSize here.
            switch (csPaging.CurrentSearchType)
            {
                case "DateList":
                    // Started without awaiting, so this method returns before the new page
                    // arrives.
                    SearchDateWiseData(csPaging.PageRecordSize, csPaging.PageNumberSelected);
                    break;
                case "FilterList":
                    SearchFilterWiseData(csPaging.PageRecordSize, csPaging.PageNumberSelected);
                    break;
            }
        }

        private async Task ResetSearchFromIndex()
        {
            PgNo = 1;
            PgSize = 25;

            // A new request object drops dates, filters and paging left from earlier searches.
            // IsDeletedList is kept, so Reset stays on whichever list is shown.
            csIndexSearch = new CsIndexSearch();
            SearchControls.Clear();
            SelectedFieldName = string.Empty;

            if (_indexHost != null)
            {
                // The host reloads from the default page and size. Without a host, only the local
                // search state is cleared.
                await _indexHost.ResetAndReload(PgNo, PgSize, IsDeletedList);
            }

            StateHasChanged();
        }

        private async Task LoadDeleted()
        {
            if (_indexHost == null)
                return;

            // Set before reloading so that later date and filter searches also send IsDeletedList
            // and stay on deleted rows until ReturnToList or a model change clears it.
            IsDeletedList = true;

            // The current PgNo and PgSize are kept, so the deleted list opens at the same page
            // position.
            await _indexHost.ResetAndReload(PgNo, PgSize, true);
        }

        private async Task OnBtnInIndexDataProxy()
        {
            if (_indexHost == null)
                return;

            // Reloads with the current page, size and list kind, so the view refreshes without
            // losing its place.
            await _indexHost.ResetAndReload(PgNo, PgSize, IsDeletedList);
        }




    }

}
