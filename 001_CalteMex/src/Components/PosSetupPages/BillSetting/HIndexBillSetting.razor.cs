/*
 * Renders a generic index page for whichever model class the route names. The class is found by
 * reflection, and the list itself is drawn by a child MIndexHostBillSetting component. Rendering
 * is staged: the first render shows a loading placeholder, then OnAfterRenderAsync sets
 * _dataLoaded so the host is created and captured into _indexHost. The next after-render pass asks
 * that host to load page PgNo of size PgSize, and does so only once. Two search paths, one by date
 * range and one by a user-built list of field filters, fill the shared csIndexSearch, POST it to
 * the model's API and hand the deserialized page to the host through PagedResult. The pager
 * reports back through PaginationPgNo with a tag naming the search to repeat, and a reset clears
 * the search state and has the host reload the plain list.
 */
using CalteMex.Components.Base;
using CalteMex.Components.GenericPages;
using PelmeNia.OtherMethods;
using PelmeNia.Pagination;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json;

namespace CalteMex.Components.PosSetupPages.BillSetting
{
    /// <summary>
    /// Both segments are required: ClassName must equal the simple Name of a loaded type, and a
    /// blank CompId throws in OnParametersSetAsync.
    /// </summary>
    [Route("/indexbillsetting/{ClassName}/{CompId}")]
    public class HIndexBillSetting : BasePage
    {
        /// <summary>
        /// Used as the model type name, the API path prefix for DateSearch and FilterSearch, the
        /// report route segment and the key of the host component.
        /// </summary>
        [Parameter] public string ClassName { get; set; }
        /// <summary>
        /// Resolved from ClassName, since a failed lookup throws; it drives every reflective step
        /// here: the property lists, result deserialization and the upload component type.
        /// </summary>
        public Type? ModelType { get; set; }
        /// <summary>
        /// A fresh instance of ModelType, created again whenever ClassName changes.
        /// </summary>
        public object? ModelInstance { get; set; }
        /// <summary>
        /// Options for the field dropdown: PropertyName is each option's value, DisplayName its
        /// text, and Value becomes the added filter row's Type.
        /// </summary>
        public List<SearchDataDropDown> PropertyList { get; set; } = new();
        /// <summary>
        /// Page built from the last successful search and passed to the host on every render;
        /// ResetSearchFromIndex sets it back to null.
        /// </summary>
        public object PagedResult { get; set; }
        public SearchDataDropDown SelectedField { get; set; }
        /// <summary>
        /// Bound to the field dropdown; holds the chosen PropertyName, or an empty string when the
        /// placeholder option is chosen.
        /// </summary>
        public string SelectedFieldName { get; set; }
        /// <summary>
        /// Request object shared by both search kinds and bound as the Model of both EditForms;
        /// ResetSearchFromIndex replaces it with a new instance.
        /// </summary>
        private CsIndexSearch csIndexSearch = new CsIndexSearch();
        /// <summary>
        /// One entry per filter row the user added. The render binders write typed values straight
        /// into these entries, and Name holds the display name until ApplySearchFieldMapping
        /// translates it.
        /// </summary>
        private List<CsIndexSearch> SearchControls = new List<CsIndexSearch>();
        private readonly BuildPagingModelForBlazorHelper _pagingHelper = new BuildPagingModelForBlazorHelper();
        /// <summary>
        /// Current page and size passed to the host's loads; 1 and 25 are also the values
        /// ResetSearchFromIndex restores.
        /// </summary>
        private int PgNo = 1;
        private int PgSize = 25;
        /// <summary>
        /// Captured by reference when the host is rendered; null until the render that follows
        /// _dataLoaded becoming true.
        /// </summary>
        private MIndexHostBillSetting? _indexHost;
        /// <summary>
        /// Set once the host's first load has started. It stops later after-render passes from
        /// loading again and gates the script calls in AddSearchInput and RemoveSearchInput.
        /// </summary>
        private bool _firstRenderCompleted;
        /// <summary>
        /// False during the first render, which shows the loading placeholder instead of the host.
        /// </summary>
        private bool _dataLoaded;

        /// <summary>
        /// Passed to the host and to every search request; LoadDeleted sets it to true.
        /// </summary>
        private bool IsDeletedList;  // false by default

        /// <summary>
        /// Runs the staged load. Pass one only enables the host and requests a render, pass two
        /// finds the captured host and loads the first page, and later passes skip both branches
        /// because _firstRenderCompleted is set.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                _dataLoaded = true;    // mark data ready
                StateHasChanged();     // re-render with data
                // Returning here matters: _indexHost is still null at this point, because the host
                // only comes into being in the render that StateHasChanged requests.
                return;
            }

            // second render: null host -> now real host; later renders keep the shown list
            if (_dataLoaded && _indexHost != null && !_firstRenderCompleted)
            {
                // Set before the awaits so a render triggered while the load is running cannot
                // start a second load.
                _firstRenderCompleted = true;

                await _indexHost.LoadIndexData(PgNo, PgSize,IsDeletedList);
                // These script calls run only after the host has loaded its data.
                await JS.InvokeVoidAsync("CT.ItCr");
                await JS.InvokeVoidAsync("CT.ItTlTp");
                await JS.InvokeVoidAsync("InitTable");
            }
        }
        /// <summary>
        /// Last ClassName whose type and metadata were resolved; it starts null, so the first
        /// parameter set always resolves.
        /// </summary>
        private string _previousClassName;

        /// <summary>
        /// Runs on every parameter set. The type lookup and the property list load are skipped
        /// unless ClassName differs from the last one handled.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            InitializeModelMetadata(ClassName);
            base.OnParametersSet();

            // A missing or blank CompId fails the page with an exception rather than rendering it.
            if (string.IsNullOrWhiteSpace(CompId))
            {
                throw new InvalidOperationException("CompId is required in route.");
            }

            if (_previousClassName != ClassName)
            {
                _previousClassName = ClassName;
                RefreshModelMetadata(ClassName);
                // --- resolve ModelType by name ---
                ModelType = AppDomain.CurrentDomain.GetAssemblies()
                    .SelectMany(a => a.GetTypes())
                    .FirstOrDefault(t => t.Name == ClassName);

                // The lookup matches the simple type name across every type in every loaded
                // assembly and takes the first hit. Two types with the same Name in different
                // namespaces therefore resolve to whichever is enumerated first, and no match at
                // all throws.
                if (ModelType == null)
                {
                    throw new Exception($"Model '{ClassName}' not found.");
                }

                // --- create instance ---
                ModelInstance = Activator.CreateInstance(ModelType);

                // --- load header / display definitions (base class) ---
                LoadPropertyList();
            }
        }
        /// <summary>
        /// Posts a date-range search for one page and, on success, turns the response into the
        /// paging model the host displays. It is called by the date form's submit with page 1 and
        /// by PaginationPgNo for later pages. The parameters PgSize and PgSelected shadow the
        /// fields of similar name.
        /// </summary>
        public async Task SearchDateWiseData(int PgSize, int PgSelected)
        {
            await JS.InvokeVoidAsync("ShowLoader");
            // explicit parse + assign
            string fromDateStr = await JS.InvokeAsync<string>("GetInputValueById","ShFromDate");
            string toDateStr = await JS.InvokeAsync<string>("GetInputValueById","ShToDate");
            // The dates are read from the inputs by id through script, not from the bound fields.
            // A box that is empty or not parseable by DateTime.TryParse leaves that end of the
            // range null.
            if (DateTime.TryParse(fromDateStr, out var fromVal))
                csIndexSearch.FromDate = fromVal;
            else
                csIndexSearch.FromDate = null;
            if (DateTime.TryParse(toDateStr, out var toVal))
                csIndexSearch.ToDate = toVal;
            else
                csIndexSearch.ToDate = null;
            // CompId, page and deleted flag are written on every request, because csIndexSearch
            // keeps values from earlier searches.
            csIndexSearch.CompId = comp.Id;
            csIndexSearch.PageSize = PgSize;
            csIndexSearch.PageSelectedNum = PgSelected;
            csIndexSearch.IsDeletedList = IsDeletedList;
            // The client is created for the API name derived from ClassName, and the endpoint path
            // starts with the class name itself.
            var httpClient = await ApiFactory.CreateClient(GetApiName(ClassName));
            var response = await httpClient.PostAsJsonAsync($"{ClassName}/DateSearch", csIndexSearch);

            if (response.IsSuccessStatusCode)
            {
                var stream = await response.Content.ReadAsStreamAsync();
                // The item type is only known from the route, so GenericPagedResult<T> is closed
                // over ModelType at run time; property names match case-insensitively.
                var genericType = typeof(GenericPagedResult<>).MakeGenericType(ModelType!);
                var queryResult = await JsonSerializer.DeserializeAsync(stream, genericType, new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true
                });

                // The DateList tag is stored in the paging model and comes back as
                // CsPaging.CurrentSearchType. That is how PaginationPgNo knows to repeat a date
                // search for other pages.
                PagedResult = await _pagingHelper.BuildPagingModelForBlazor(queryResult, (PgSize, PgSelected), comp.Id, "DateList", ModelType!);
                await JS.InvokeVoidAsync("HideLoader");
                // Rendering first lets the host receive the new PagedResult before the table
                // scripts run.
                StateHasChanged();
                await JS.InvokeVoidAsync("CT.ItTlTp");
                await JS.InvokeVoidAsync("InitTable");
                // This is the same call, with this popup's id, that the search popup's close mark
                // makes.
                await JS.InvokeVoidAsync("CT.CePpById", new { Id = "DataSearchPopUpDv" });
            }
            else
            {
                // On a failed status PagedResult is left unchanged and only the script error popup
                // is shown.
                await JS.InvokeVoidAsync("PopUpError");
            }

            // Renders on both paths; after a success this is a second render.
            StateHasChanged();
        }
        /// <summary>
        /// Adds one filter row for the dropdown's field; nothing stops the same field from being
        /// added more than once.
        /// </summary>
        private async void AddSearchInput()
        {
            // The placeholder option has an empty value, so choosing it adds nothing.
            if (string.IsNullOrWhiteSpace(SelectedFieldName))
            {
                return;
            }

            // The chosen value is matched against PropertyName; a name not found in PropertyList
            // is ignored.
            var selected = PropertyList.FirstOrDefault(x => x.PropertyName == SelectedFieldName);
            if (selected == null)
            {
                return;
            }

            // The row stores DisplayName as Name and the entry's Value as Type.
            // FilterSearchFormContent picks the input kind from Type, and ApplySearchFieldMapping
            // later maps the display name for the request.
            SearchControls.Add(new CsIndexSearch
            {
                Name = selected.DisplayName,
                Type = selected.Value
            });
            // Before the host has loaded, the click's normal re-render is enough. Afterward the
            // method renders at once and yields so the new row exists in the page before the
            // script is called.
            if (_firstRenderCompleted)
            {
                StateHasChanged();
                await Task.Yield();
                await JS.InvokeVoidAsync("CT.ItCr");
            }
        }

        /// <summary>
        /// Fills PropertyList by invoking GetPropertyDisplayName on GetClassMember&lt;ModelType&gt;
        /// through reflection, passing a fresh model instance. A result of any other type gives an
        /// empty list, so the dropdown shows only its placeholder.
        /// </summary>
        private void LoadPropertyList()
        {
            // Without a type, the existing list is kept.
            if (ModelType == null)
            {
                return;
            }
            var model = Activator.CreateInstance(ModelType);

            var helperType = typeof(GetClassMember<>).MakeGenericType(ModelType);
            var helper = Activator.CreateInstance(helperType);

            var rawResult = helperType
                .GetMethod("GetPropertyDisplayName")
                .Invoke(helper, new[] { model });

            PropertyList = rawResult as List<SearchDataDropDown> ?? new List<SearchDataDropDown>();
        }

        /// <summary>
        /// Builds the filter list to send: copies of SearchControls with Name translated through
        /// the dictionary returned by GetPropertyName, while SearchControls itself stays as the
        /// user sees it. For example, with a key 'Bill No' mapped to 'BillNo', a row named 'Bill
        /// No' is sent as 'BillNo'. A name that is not a key is sent unchanged.
        /// </summary>
        private List<CsIndexSearch> ApplySearchFieldMapping()
        {
            // With no type, or when the helper returns no dictionary, the request carries no field
            // filters.
            if (ModelType == null)
            {
                return new List<CsIndexSearch>();
            }

            var helperType = typeof(GetClassMember<>).MakeGenericType(ModelType);
            var helper = Activator.CreateInstance(helperType);
            var model = Activator.CreateInstance(ModelType);
            var rawResult = helperType
                .GetMethod("GetPropertyName")
                .Invoke(helper, new[] { model });

            var fields = rawResult as Dictionary<string, string>;

            if(fields == null)
            {
                return new List<CsIndexSearch>();
            }

            // Each copy's dates travel through the Temp fields as text and are parsed back below,
            // so every mapped entry gets its own DateSearchFrom and DateSearchTo values.
            var mappedList = SearchControls.Select(x => new CsIndexSearch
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
                TempDateTo = Convert.ToString(x.DateSearchTo)
            }).ToList();

            // A null date becomes an empty string through Convert.ToString and is skipped, so it
            // stays null. Any other value is formatted and parsed back with the current culture.
            foreach (var item in mappedList)
            {
                if (!string.IsNullOrWhiteSpace(item.TempDateFrom) &&
                    DateTime.TryParse(item.TempDateFrom, out var fromDate))
                {
                    item.DateSearchFrom = fromDate;
                }

                if (!string.IsNullOrWhiteSpace(item.TempDateTo) &&
                    DateTime.TryParse(item.TempDateTo, out var toDate))
                {
                    item.DateSearchTo = toDate;
                }

                // The Temp fields are cleared so the request carries only the typed dates.
                item.TempDateFrom = null;
                item.TempDateTo = null;
            }
            return mappedList;
        }

        /// <summary>
        /// Uses the same request and response handling as SearchDateWiseData, but posts to
        /// FilterSearch with the mapped field filters. The shared csIndexSearch still holds any
        /// FromDate and ToDate set by an earlier date search, and these are posted as well.
        /// </summary>
        public async Task SearchFilterWiseData(int PgSize, int PgSelected)
        {
            await JS.InvokeVoidAsync("ShowLoader");
            // Mapping runs per request, so rows added or edited since the last search are picked
            // up.
            csIndexSearch.IndexSearchList = ApplySearchFieldMapping();
            csIndexSearch.CompId = comp.Id;
            csIndexSearch.PageSize = PgSize;
            csIndexSearch.PageSelectedNum = PgSelected;
            csIndexSearch.IsDeletedList = IsDeletedList;
            var httpClient = await ApiFactory.CreateClient(GetApiName(ClassName));
            var response = await httpClient.PostAsJsonAsync($"{ClassName}/FilterSearch", csIndexSearch);

            if (response.IsSuccessStatusCode)
            {
                var stream = await response.Content.ReadAsStreamAsync();
                var genericType = typeof(GenericPagedResult<>).MakeGenericType(ModelType!);
                var queryResult = await JsonSerializer.DeserializeAsync(stream, genericType, new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true
                });

                // FilterList is the tag PaginationPgNo matches to call this method again for
                // another page.
                PagedResult = await _pagingHelper.BuildPagingModelForBlazor(queryResult, (PgSize, PgSelected), comp.Id, "FilterList", ModelType!);
                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();
                await JS.InvokeVoidAsync("CT.ItTlTp");
                await JS.InvokeVoidAsync("InitTable");
                await JS.InvokeVoidAsync("CT.CePpById", new { Id = "DataSearchPopUpDv" });
            }
            else
            {
                // Only the script error popup is shown; the previous page stays in PagedResult.
                await JS.InvokeVoidAsync("PopUpError");
            }

            StateHasChanged();
        }
        /// <summary>
        /// Removes the row by reference. The click's automatic re-render drops it from the form,
        /// and the script call runs only once the host has loaded.
        /// </summary>
        private async void RemoveSearchInput(CsIndexSearch item)
        {
            SearchControls.Remove(item);
            if (_firstRenderCompleted)
            {
                await JS.InvokeVoidAsync("CT.ItCr");
            }
        }

        /// <summary>
        /// Opens the search popup by id with its layout options. Then, only when a layout is
        /// present, it initializes calendars and sets up tabs under the id TabSearch with Active 0,
        /// the index of TabSearchCt0, the date tab.
        /// </summary>
        private async Task DataSearchPopUp()
        {
            await JS.InvokeVoidAsync("ShowLoader");
            var dataSearchPopup = new { Id = "DataSearchPopUpDv", Index = 0, Options = new { Class = "ModalCT CrBdWe Pg10 BrRs20 Wh95vw Sl:Wh70vw Mm:Wh60vw Sl:Wh40vw HtMx95vh PnRe MnLtAo MnRtAo MnTp65" } };
            await JS.InvokeVoidAsync("CT.CePp", dataSearchPopup);
            await JS.InvokeVoidAsync("HideLoader");
            // Without a layout the popup still opens, but the calendar and tab scripts are not
            // run.
            if (LayoutState.Layout is not null)
            {
                await LayoutState.Layout.InitCalendar();

                var config = new Dictionary<string, object?>
                {
                    ["Id"] = "TabSearch",
                    ["Active"] = 0,
                    ["NavAlign"] = "Top",
                    ["NavWidthPercent"] = 28,
                    ["NavLinkHeightPx"] = 40
                };
                await JS.InvokeVoidAsync("CT.TbCt", config);
            }
        }
        /// <summary>
        /// The pager reports which kind of search produced the page. Page number and size are saved
        /// first so a later form submit keeps the size. Any other search type only updates PgNo and
        /// PgSize. The search calls are not awaited.
        /// </summary>
        private async Task PaginationPgNo(CsPaging csPaging)
        {
            // Example: a pager click for page 3 at size 50 stores PgNo 3 and PgSize 50, then
            // reruns the same kind of search with (50, 3).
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
        /// <summary>
        /// Returns the page to its starting state: page 1 of 25, no request data, no filter rows
        /// and no chosen field. It then asks the host to reload that page with the current deleted
        /// flag; IsDeletedList itself is not reset here.
        /// </summary>
        private async Task ResetSearchFromIndex()
        {
            PgNo = 1;
            PgSize = 25;
            // The search result is dropped too, or the next render would hand it back to the host.
            PagedResult = null;
            // On the next render the new instance becomes the Model of both EditForms, so the date
            // boxes bind to empty values.
            csIndexSearch = new CsIndexSearch();
            SearchControls.Clear();
            SelectedFieldName = string.Empty;
            // Before the host exists, only the fields are cleared.
            if (_indexHost is not null)
            {
                await _indexHost.ResetAndReload(PgNo, PgSize, IsDeletedList);
            }
            StateHasChanged();
        }

        /// <summary>
        /// Switches to the deleted list and reloads at the current page and size; the flag then
        /// stays true for later searches and reloads.
        /// </summary>
        private async Task LoadDeleted()
        {
            if (_indexHost is null) return;
            IsDeletedList = true;
            await _indexHost.ResetAndReload(PgNo, PgSize, true);
        }
        /// <summary>
        /// Given to the upload component as OnBtnInIndex. It reloads the host at the current page
        /// and size with the current deleted flag, and does nothing before the host exists.
        /// </summary>
        private async Task OnBtnInIndexDataProxy()
        {
            if (_indexHost is null) return;
            await _indexHost.ResetAndReload(PgNo, PgSize, IsDeletedList);
        }

        [Inject]
        private SearchEventService SearchEvents { get; set; } = null!;

        /// <summary>
        /// UploadCsv closed over ModelType, for the DynamicComponent in the upload popup; null
        /// until a model type is resolved.
        /// </summary>
        private Type? UploadCsvComponentType
        {
            get
            {
                if (ModelType == null) return null;
                return typeof(UploadCsv<>).MakeGenericType(ModelType);
            }
        }

        /// <summary>
        /// Render order is header, table area, search popup, then upload popup. Sequence numbers
        /// are fixed literals spread over the helper methods, so each position keeps the same
        /// number on every render; new elements need numbers not already used in the same builder.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            BuildHeader(builder);
            BuildTableArea(builder);
            BuildSearchPopUp(builder);
            BuildUploadPopUp(builder);
        }

        /// <summary>
        /// Draws the title from TableDisplayName plus ' Data' and two icon buttons; the ot
        /// attribute on each button carries a JSON options string for script.
        /// </summary>
        private void BuildHeader(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "DyFx FxDnCn Mm:FxDnRw Wh100p PgLtRt10 Wh100p BrRs15");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "CrWe DyFx FxGw1 Wh100p FtSe18 Mm:Ftse30 FtWt600");
            builder.OpenElement(4, "h1");
            builder.AddAttribute(5, "class", "FxGw1 FtSe20 Mm:FtSe25 Le:FtSe32");
            builder.AddContent(6, TableDisplayName);
            builder.AddContent(7, " Data");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(9, "div");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "DyFx FxJyCtFxEd Wh100p PgTp10");

            // report button
            builder.OpenElement(12, "button");
            builder.AddAttribute(13, "type", "button");
            builder.AddAttribute(14, "id", "ReportBtn");
            builder.AddAttribute(15, "class", "CrBdWe CrBrTe BrRs18 PgTpBm3 PgLtRt5 FtSe19 PgTpBm1 BxSwCrGy HrTmSeo94 MnRt3 ToolTipButton PnRe");
            builder.AddAttribute(16, "ot", "{\"Tt\":\"Report\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            // The report link carries ClassName, the company id and the active module. NavigateTo
            // without forcing a load stays inside the app and adds a history entry.
            builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
                () => Nav.NavigateTo($"/tablereport/{ClassName}/{comp.Id}?module={LayoutState.ActiveModule}", false, false)));
            builder.AddMarkupContent(18, "<i class=\"CT-ReportChart FtWt500\"></i>");
            builder.CloseElement();

            // search button
            builder.OpenElement(20, "button");
            builder.AddAttribute(21, "type", "button");
            builder.AddAttribute(22, "id", "SerachDataBtn");
            builder.AddAttribute(23, "class", "CrBdWe CrBrTe BrRs18 PgTpBm3 PgLtRt5 FtSe19 PgTpBm1 BxSwCrGy HrTmSeo94 MnRt3 ToolTipButton PnRe");
            builder.AddAttribute(24, "ot", "{\"Tt\":\"Search Data\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}");
            // Opens the search popup through DataSearchPopUp.
            builder.AddAttribute(25, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DataSearchPopUp));
            builder.AddMarkupContent(26, "<i class=\"CT-SearchSolid\"></i>");
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Shows a loading line until _dataLoaded is set, then the host component with the model,
        /// the search state and the two callbacks.
        /// </summary>
        private void BuildTableArea(RenderTreeBuilder builder)
        {
            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "CrBdWe91 Gp5 Pg8 BrRs20 MnBm10 PgRt5");
            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "FxWhFl100");
            builder.AddAttribute(32, "id", "TableData");

            if (_dataLoaded)
            {
                builder.OpenComponent<MIndexHostBillSetting>(33);
                builder.AddComponentParameter(34, "ModelType", ModelType);
                builder.AddComponentParameter(35, "ClassName", ClassName);
                builder.AddComponentParameter(36, "IsDeletedList", IsDeletedList);
                // PagedResult is passed on every render, so the latest search page reaches the
                // host whenever this page re-renders.
                builder.AddComponentParameter(37, "PagedResult", PagedResult);
                builder.AddComponentParameter(38, "Pagination", EventCallback.Factory.Create<CsPaging>(this, PaginationPgNo));
                builder.AddComponentParameter(39, "ResetSearchFromIndex", EventCallback.Factory.Create(this, ResetSearchFromIndex));
                // Keying on ClassName makes Blazor discard the host and build a new one when the
                // route names another class, instead of reusing the old instance.
                builder.SetKey(ClassName);
                // The reference is captured only after the host is created, which is why the first
                // load waits for the next after-render pass.
                builder.AddComponentReferenceCapture(40, value => _indexHost = (MIndexHostBillSetting)value);
                builder.CloseComponent();
            }
            else
            {
                builder.AddMarkupContent(41, "<p>Loading data...</p>");
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Builds the hidden search popup with two tabs: a date range form and a field filter
        /// builder. Both EditForms use csIndexSearch as their Model.
        /// </summary>
        private void BuildSearchPopUp(RenderTreeBuilder builder)
        {
            builder.OpenElement(43, "div");
            builder.AddAttribute(44, "id", "DataSearchPopUpDv");
            builder.AddAttribute(45, "class", "ModalCT DyNe");
            // The close mark calls CT.CePpById with this popup's id, the same call a successful
            // search makes.
            builder.AddMarkupContent(46, "<div class=\"BrBm2_Cr CrBrTe90Lt DyFx FxJyCtSeBn FxAnIsCr\"><h3 class=\"FtSe25\">Search Data</h3>"
                + "<span class=\"CloseBtn FtSe25 FtWt800 CrurPr PnAe CrBdWe CrBrTe BrRs50p BxSwCrTe HrCrBdTe AnCr HrTmRe360Se1o5\" style=\"right:10px; top:10px; height:30px;width:30px;\" onclick=\"CT.CePpById({ id: 'DataSearchPopUpDv',});\">&times;</span></div>");

            builder.OpenElement(47, "div");
            builder.AddAttribute(48, "class", "BrBm2_Cr CrBrTe90Lt PgTp10 PgBm20 OwAo HtMx70vh");
            builder.AddAttribute(49, "id", "SearchDataDv");

            builder.OpenElement(50, "div");
            builder.AddAttribute(51, "id", "TabSearchCr");
            // The two header labels sit in TabSearchLk, beside the TabSearchCt container holding
            // TabSearchCt0 and TabSearchCt1; DataSearchPopUp sets up these tabs under the id
            // TabSearch.
            builder.AddMarkupContent(52, "<div id=\"TabSearchLk\" class=\"BrTp1_Cr BrLt1_Cr BrRt1_Cr CrBrTe\"><div>Date Wise Search</div><div>Fields Wise Search</div></div>");

            builder.OpenElement(53, "div");
            builder.AddAttribute(54, "id", "TabSearchCt");

            // date wise tab
            builder.OpenElement(55, "div");
            builder.AddAttribute(56, "id", "TabSearchCt0");
            builder.AddAttribute(57, "class", "Br1 CrBrTe BrRs5");
            builder.OpenElement(58, "div");
            builder.AddAttribute(59, "class", "Pg10");
            builder.OpenElement(60, "div");
            builder.AddAttribute(61, "class", "PgLt10 HtMn50vh DyFx FxDnCn");
            builder.AddMarkupContent(62, "<h3 class=\"MnTp7 MnBm14 Br2 BrRs4 CrBrWe90Lt TtAnCr Pg5 HrCrTe\"><i class=\"CT-SearchLeftSolid\"></i>\r\n                                Search According to Dates\r\n                            </h3>");
            builder.OpenElement(63, "div");
            builder.AddAttribute(64, "class", "FxWhFl100 PlFmCt1 MnRt10 HtMn40vh");
            builder.OpenElement(65, "div");
            builder.AddAttribute(66, "class", "Wh100p Pg14");
            builder.OpenComponent<EditForm>(67);
            builder.AddComponentParameter(68, "Model", csIndexSearch);
            // A new search keeps the saved page size and starts from page 1.
            builder.AddComponentParameter(69, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => SearchDateWiseData(PgSize, 1)));
            builder.AddComponentParameter(70, "id", "DateSearchID");
            // The EditContext argument is ignored; the form body comes from DateSearchFormContent.
            builder.AddAttribute(71, "ChildContent", (RenderFragment<EditContext>)(context => DateSearchFormContent));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // field wise tab
            builder.OpenElement(116, "div");
            builder.AddAttribute(117, "id", "TabSearchCt1");
            builder.AddAttribute(118, "class", "Br1 CrBrTe BrRs5");
            builder.OpenElement(119, "div");
            builder.AddAttribute(120, "class", "Pg10");
            builder.OpenElement(121, "div");
            builder.AddAttribute(122, "class", "PgLt10 HtMn50vh DyFx FxDnCn");
            builder.AddMarkupContent(123, "<h3 class=\"MnTp7 MnBm14 Br2 BrRs4 CrBrWe90Lt TtAnCr Pg5 HrCrTe\"><i class=\"CT-SearchLeftSolid\"></i>\r\n                                Search According to Multiple Fields\r\n                            </h3>");
            builder.OpenElement(124, "div");
            builder.AddAttribute(125, "class", "FxWhFl100 PlFmCt1 MnRt10 HtMn40vh");
            builder.OpenElement(126, "div");
            builder.AddAttribute(127, "class", "Wh100p");

            builder.OpenElement(128, "div");
            builder.AddAttribute(129, "class", "DyFx FxDnRw Wh100p");
            builder.OpenElement(130, "div");
            builder.AddAttribute(131, "class", "FxWhFl100 Pg5 MnBm7");
            builder.OpenElement(132, "div");
            builder.AddAttribute(133, "class", "TtBxFlStDiv");
            builder.OpenElement(134, "div");
            builder.AddAttribute(135, "class", "TtBxFlSt");
            builder.OpenElement(136, "div");
            builder.AddAttribute(137, "class", "TxBxCnAeCr DyFx FxAnIsCr Wh100p");

            builder.OpenElement(138, "select");
            builder.AddAttribute(139, "id", "SearchInputOpt");
            builder.AddAttribute(140, "class", "TxBxCnAe CrBrTe FtSe14");
            // Binding is written by hand: value shows SelectedFieldName and the change binder
            // writes the chosen option back to it.
            builder.AddAttribute(141, "value", BindConverter.FormatValue(SelectedFieldName));
            builder.AddAttribute(142, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => SelectedFieldName = value, SelectedFieldName));
            builder.SetUpdatesAttributeName("value");
            builder.OpenElement(143, "option");
            builder.AddAttribute(144, "value");
            builder.AddContent(145, "Select Field");
            builder.CloseElement();
            // Options follow PropertyList order, and their values are the PropertyName that
            // AddSearchInput matches.
            if (PropertyList != null && PropertyList.Any())
            {
                foreach (var property in PropertyList)
                {
                    builder.OpenElement(146, "option");
                    builder.AddAttribute(147, "value", property.PropertyName);
                    builder.AddContent(148, property.DisplayName);
                    builder.CloseElement();
                }
            }
            builder.CloseElement();

            builder.OpenElement(150, "div");
            builder.AddAttribute(151, "class", "DyFx FxJyCtCr FxAnIsCr Ht100p Wh70p MnLt5");
            builder.OpenElement(152, "button");
            builder.AddAttribute(153, "class", "Bn Pg5 Br2 CrBrGn CrBdGn80Lt CrBk");
            builder.AddAttribute(154, "type", "button");
            builder.AddAttribute(155, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddSearchInput));
            builder.AddContent(156, "Add");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(158, "div");
            builder.AddAttribute(159, "style", "height:35vh;");
            builder.OpenComponent<EditForm>(160);
            builder.AddComponentParameter(161, "Model", csIndexSearch);
            // Like the date form, a filter submit starts at page 1 with the saved PgSize.
            builder.AddComponentParameter(162, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => SearchFilterWiseData(PgSize, 1)));
            builder.AddComponentParameter(163, "id", "FilterSearchID");
            builder.AddAttribute(164, "ChildContent", (RenderFragment<EditContext>)(context => FilterSearchFormContent));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Builds the date form body: validators for csIndexSearch, two readonly date boxes and a
        /// submit button. The ids ShFromDate and ShToDate are the ones SearchDateWiseData reads
        /// through script, so renaming them breaks the date search.
        /// </summary>
        private void DateSearchFormContent(RenderTreeBuilder builder)
        {
            // DataAnnotationsValidator checks the annotations on csIndexSearch; the data-val
            // attributes below are written out only as plain HTML attributes.
            builder.OpenComponent<DataAnnotationsValidator>(72);
            builder.CloseComponent();
            builder.OpenComponent<ValidationSummary>(74);
            builder.CloseComponent();

            builder.OpenElement(76, "div");
            builder.AddAttribute(77, "class", "DyFx FxWp FxDnRw Wh100p");

            // from date
            builder.OpenElement(78, "div");
            builder.AddAttribute(79, "class", "FxWhFl50 Pg5 MnTp7 DyFx FxDnCn");
            builder.OpenElement(80, "div");
            builder.AddAttribute(81, "class", "DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv");
            builder.OpenElement(82, "input");
            builder.AddAttribute(83, "class", "TxBxCnAe Br0 ReFs FtSe14");
            builder.AddAttribute(84, "placeholder", "From Date");
            builder.AddAttribute(85, "autocomplete", "off");
            builder.AddAttribute(86, "id", "ShFromDate");
            // Readonly, so the box changes only through script; the bound value is still rendered
            // through FormatValue.
            builder.AddAttribute(87, "readonly");
            builder.AddAttribute(88, "data-val", "true");
            builder.AddAttribute(89, "data-val-required", "The Date is required.");
            builder.AddAttribute(90, "value", BindConverter.FormatValue(csIndexSearch.FromDate));
            builder.AddAttribute(91, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime? value) => csIndexSearch.FromDate = value, csIndexSearch.FromDate));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            // The clear icon calls the Empty script function with this input's id.
            builder.AddMarkupContent(93, "<div class=\"PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr\" onclick=\"Empty('ShFromDate')\"><i class=\"CT-DeletePageSolid\"></i></div>");
            builder.AddMarkupContent(94, "<label class=\"PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe10 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt\">From Date<span class=\"CrRd\"> *</span></label>");
            builder.CloseElement();
            builder.CloseElement();

            // to date
            builder.OpenElement(96, "div");
            builder.AddAttribute(97, "class", "FxWhFl50 Pg5 MnTp7 DyFx FxDnCn");
            builder.OpenElement(98, "div");
            builder.AddAttribute(99, "class", "DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv");
            builder.OpenElement(100, "input");
            builder.AddAttribute(101, "class", "TxBxCnAe Br0 ReFs FtSe14");
            builder.AddAttribute(102, "placeholder", "To Date");
            builder.AddAttribute(103, "autocomplete", "off");
            builder.AddAttribute(104, "id", "ShToDate");
            builder.AddAttribute(105, "readonly");
            builder.AddAttribute(106, "data-val", "true");
            builder.AddAttribute(107, "data-val-required", "The Date is required.");
            builder.AddAttribute(108, "value", BindConverter.FormatValue(csIndexSearch.ToDate));
            builder.AddAttribute(109, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime? value) => csIndexSearch.ToDate = value, csIndexSearch.ToDate));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.AddMarkupContent(111, "<div class=\"PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr\" onclick=\"Empty('ShToDate')\"><i class=\"CT-DeletePageSolid\"></i></div>");
            builder.AddMarkupContent(112, "<label class=\"PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe10 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt\">To Date<span class=\"CrRd\"> *</span></label>");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();

            builder.AddMarkupContent(114, "<div class=\"DyFx FxDnRw FxJyCtCr Wh100p\"><div><button type=\"submit\" class=\"Bn Pg5 Pg5 Br2 CrBrBe CrBdBe80Lt CrBe30Lt HrTmSeo94\">Search</button></div></div>");
        }

        /// <summary>
        /// Renders one row per SearchControls entry, choosing the input kind by the exact Type text
        /// 'string', 'int', 'bool' or 'DateTime'. A row with any other Type shows only its delete
        /// icon. Each binder closes over its own row, so typing writes into that SearchControls
        /// entry.
        /// </summary>
        private void FilterSearchFormContent(RenderTreeBuilder builder)
        {
            const string labelClass = "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt";
            const string rangeBoxClass = "FxWhFl48 TxBxCnAeCr DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv";

            builder.OpenComponent<DataAnnotationsValidator>(165);
            builder.CloseComponent();
            builder.OpenComponent<ValidationSummary>(167);
            builder.CloseComponent();

            // This hidden input is only markup; the request takes CompId from comp.Id in
            // SearchFilterWiseData.
            builder.OpenElement(169, "input");
            builder.AddAttribute(170, "type", "hidden");
            builder.AddAttribute(171, "name", "CompId");
            builder.AddAttribute(172, "value", comp.Id);
            builder.CloseElement();

            builder.OpenElement(174, "div");
            builder.AddAttribute(175, "class", "PgLtRt10 PgTpBm5 CrBrTe Br2 BrRs5");
            builder.AddAttribute(176, "id", "SearchInputDiv");
            builder.AddAttribute(177, "style", "overflow:auto;height:25vh;");

            // With no rows, a hint to use the dropdown and the Add button is shown instead.
            if (SearchControls == null || !SearchControls.Any())
            {
                builder.AddMarkupContent(178, "<h3 class=\"TtAnCr\">\r\n                                                        Please select a field from above DropDown and Click on Add Button!\r\n                                                    </h3>");
            }
            else
            {
                foreach (var item in SearchControls)
                {
                    builder.OpenElement(179, "div");
                    builder.AddAttribute(180, "class", "DyFx MnTp10 MnBm10 Pg5");
                    builder.OpenElement(181, "div");
                    builder.AddAttribute(182, "class", "FxGw1");

                    if (item.Type == "string")
                    {
                        builder.OpenElement(183, "div");
                        builder.AddAttribute(184, "class", "DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv");
                        builder.OpenElement(185, "input");
                        builder.AddAttribute(186, "class", "TxBxCnAe FtSe12 Br0 ReFs");
                        builder.AddAttribute(187, "type", "text");
                        builder.AddAttribute(188, "placeholder", item.Name);
                        builder.AddAttribute(189, "value", BindConverter.FormatValue(item.TextSearch));
                        builder.AddAttribute(190, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => item.TextSearch = value, item.TextSearch));
                        builder.SetUpdatesAttributeName("value");
                        builder.CloseElement();
                        builder.OpenElement(192, "label");
                        builder.AddAttribute(193, "class", labelClass);
                        builder.AddContent(194, item.Name);
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    else if (item.Type == "int")
                    {
                        // Int rows bind decimal? values to IntSearchFrom and IntSearchTo, and
                        // either end of the range may be left empty.
                        builder.OpenElement(195, "div");
                        builder.AddAttribute(196, "class", "DyFx Gp25 FxWp");

                        builder.OpenElement(197, "div");
                        builder.AddAttribute(198, "class", rangeBoxClass);
                        builder.OpenElement(199, "input");
                        builder.AddAttribute(200, "class", "TxBxCnAe FtSe12 Br0 ReFs");
                        builder.AddAttribute(201, "type", "text");
                        builder.AddAttribute(202, "placeholder", "Start " + item.Name);
                        builder.AddAttribute(203, "value", BindConverter.FormatValue(item.IntSearchFrom));
                        builder.AddAttribute(204, "onchange", EventCallback.Factory.CreateBinder(this, (decimal? value) => item.IntSearchFrom = value, item.IntSearchFrom));
                        builder.SetUpdatesAttributeName("value");
                        builder.CloseElement();
                        builder.OpenElement(206, "label");
                        builder.AddAttribute(207, "class", labelClass);
                        builder.AddContent(208, "Start ");
                        builder.AddContent(209, item.Name);
                        builder.CloseElement();
                        builder.CloseElement();

                        builder.OpenElement(211, "div");
                        builder.AddAttribute(212, "class", rangeBoxClass);
                        builder.OpenElement(213, "input");
                        builder.AddAttribute(214, "class", "TxBxCnAe FtSe12 Br0 ReFs");
                        builder.AddAttribute(215, "type", "text");
                        builder.AddAttribute(216, "placeholder", "End " + item.Name);
                        builder.AddAttribute(217, "value", BindConverter.FormatValue(item.IntSearchTo));
                        builder.AddAttribute(218, "onchange", EventCallback.Factory.CreateBinder(this, (decimal? value) => item.IntSearchTo = value, item.IntSearchTo));
                        builder.SetUpdatesAttributeName("value");
                        builder.CloseElement();
                        builder.OpenElement(220, "label");
                        builder.AddAttribute(221, "class", labelClass);
                        builder.AddContent(222, "End ");
                        builder.AddContent(223, item.Name);
                        builder.CloseElement();
                        builder.CloseElement();

                        builder.CloseElement();
                    }
                    else if (item.Type == "bool")
                    {
                        // The checkbox is bound to the nullable BoolSearch, which stays null until
                        // the box is first changed and then holds true or false.
                        builder.OpenElement(224, "div");
                        builder.AddAttribute(225, "class", "DyFx Br1 CrBrTe BrRs4 PgTpBm7 PgLt12");
                        builder.OpenElement(226, "input");
                        builder.AddAttribute(227, "class", "Pg15");
                        builder.AddAttribute(228, "type", "checkbox");
                        builder.AddAttribute(229, "value", "true");
                        builder.AddAttribute(230, "checked", (object?)BindConverter.FormatValue(item.BoolSearch));
                        builder.AddAttribute(231, "onchange", EventCallback.Factory.CreateBinder(this, (bool? value) => item.BoolSearch = value, item.BoolSearch));
                        builder.SetUpdatesAttributeName("checked");
                        builder.CloseElement();
                        builder.OpenElement(233, "label");
                        builder.AddAttribute(234, "class", "FxGw1");
                        builder.AddContent(235, item.Name);
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    else if (item.Type == "DateTime")
                    {
                        // The ot JSON names this row's two inputs by id, IDfrom_ and IDto_
                        // followed by item.Name, so the calendar script can treat them as one
                        // range; the input ids and this JSON must stay in step.
                        builder.OpenElement(236, "div");
                        builder.AddAttribute(237, "class", "DyFx Gp25 FxWp AttributeBasedCalendar");
                        builder.AddAttribute(238, "ot", "{\"rangeInput\" : { \"startDateInput\": \"IDfrom_" + item.Name + "\", \"endDateInput\": \"IDto_" + item.Name
                            + "\" }, \"CsNextIcon\" : \"CT-ArrowRightCircleSolid\", \"CsPrevIcon\" : \"CT-ArrowLeftCircleSolid\", \"Width\" : { \"Mobile\": \"70vw\", \"Tablet\": \"250px\", \"Desktop\": \"300px\" }, \"FixedCalendar\" : { \"ScrollDivId\": \"RenderBody\" } } ");

                        builder.OpenElement(239, "div");
                        builder.AddAttribute(240, "class", rangeBoxClass);
                        builder.OpenElement(241, "input");
                        builder.AddAttribute(242, "id", "IDfrom_" + item.Name);
                        builder.AddAttribute(243, "class", "TxBxCnAe FtSe12 BrNe ReFs StartInputCalendar PnRe");
                        builder.AddAttribute(244, "type", "text");
                        builder.AddAttribute(245, "autocomplete", "off");
                        builder.AddAttribute(246, "readonly", "readonly");
                        builder.AddAttribute(247, "placeholder", item.Name + " From");
                        builder.AddAttribute(248, "value", BindConverter.FormatValue(item.DateSearchFrom));
                        builder.AddAttribute(249, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime? value) => item.DateSearchFrom = value, item.DateSearchFrom));
                        builder.SetUpdatesAttributeName("value");
                        builder.CloseElement();
                        builder.OpenElement(251, "label");
                        builder.AddAttribute(252, "class", labelClass);
                        builder.AddContent(253, item.Name);
                        builder.AddContent(254, " From");
                        builder.CloseElement();
                        builder.CloseElement();

                        builder.OpenElement(256, "div");
                        builder.AddAttribute(257, "class", rangeBoxClass);
                        builder.OpenElement(258, "input");
                        builder.AddAttribute(259, "id", "IDto_" + item.Name);
                        builder.AddAttribute(260, "class", "TxBxCnAe FtSe12 BrNe ReFs EndInputCalendar");
                        builder.AddAttribute(261, "type", "text");
                        builder.AddAttribute(262, "autocomplete", "off");
                        builder.AddAttribute(263, "readonly", "readonly");
                        builder.AddAttribute(264, "placeholder", item.Name + " To");
                        builder.AddAttribute(265, "value", BindConverter.FormatValue(item.DateSearchTo));
                        builder.AddAttribute(266, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime? value) => item.DateSearchTo = value, item.DateSearchTo));
                        builder.SetUpdatesAttributeName("value");
                        builder.CloseElement();
                        builder.OpenElement(268, "label");
                        builder.AddAttribute(269, "class", labelClass);
                        builder.AddContent(270, item.Name);
                        builder.AddContent(271, " To");
                        builder.CloseElement();
                        builder.CloseElement();

                        builder.CloseElement();
                    }

                    builder.CloseElement();

                    builder.OpenElement(273, "div");
                    builder.AddAttribute(274, "class", "PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr");
                    // The foreach variable is captured per iteration, so each delete icon removes
                    // its own row.
                    builder.AddAttribute(275, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveSearchInput(item)));
                    builder.AddMarkupContent(276, "<i class=\"CT-DeletePageSolid CrurPr\"></i>");
                    builder.CloseElement();

                    builder.CloseElement();
                }
            }

            builder.CloseElement();

            // The submit button runs the EditForm's validation, then SearchFilterWiseData through
            // OnValidSubmit.
            builder.AddMarkupContent(278, "<div class=\"DyFx FxDnRw FxJyCtCr Wh100p MnTp10\"><div><button type=\"submit\" class=\"Bn Pg5 Br2 CrBrBe CrBdBe80Lt CrBe30Lt HrTmSeo94\">Search</button></div></div>");
        }

        /// <summary>
        /// Builds the hidden upload popup, where DynamicComponent renders UploadCsvComponentType
        /// and receives OnBtnInIndex, which reloads the host through OnBtnInIndexDataProxy.
        /// </summary>
        private void BuildUploadPopUp(RenderTreeBuilder builder)
        {
            builder.OpenElement(280, "div");
            builder.AddAttribute(281, "id", "ExcelUploadPopUpDv");
            builder.AddAttribute(282, "class", "ModalCT DyNe");
            // The close mark calls CT.CePpById with this popup's id, as in the search popup.
            builder.AddMarkupContent(283, "<div class=\"BrBm2 CrBrTe90Lt DyFx FxJyCtSeBn FxAnIsCr\"><h3 class=\"FtSe25\">Upload Excel</h3>"
                + "<span class=\"CloseBtn FtSe25 FtWt800 CrurPr PnAe CrBdWe CrBrTe BrRs50p BxSwCrTe HrCrBdTe AnCr HrTmRe360Se1o5\" style=\"right:10px; top:10px; height:30px;width:30px;\" onclick=\"CT.CePpById({ id: 'ExcelUploadPopUpDv',});\">&times;</span></div>");

            builder.OpenElement(284, "div");
            builder.AddAttribute(285, "class", "BrBm2 CrBrTe90Lt PgTp10 PgBm20 OwAo HtMx70vh");
            builder.AddAttribute(286, "id", "UploadCsvView");
            builder.OpenComponent<DynamicComponent>(287);
            builder.AddComponentParameter(288, "Type", UploadCsvComponentType);
            builder.AddComponentParameter(289, "Parameters", new Dictionary<string, object>
            {
                ["OnBtnInIndex"] = EventCallback.Factory.Create(this, OnBtnInIndexDataProxy)
            });
            builder.CloseComponent();
            builder.CloseElement();

            builder.AddMarkupContent(291, "<div class=\"DyFx AnCr PgTp20 PgBm20\"><h3>Thank You!</h3></div>");
            builder.CloseElement();
        }
    }
}
