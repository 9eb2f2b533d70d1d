/*
 * Shows a paged list of records whose model type is found at run time from the ClassName route
 * value. The page offers a date search, a multi-field filter search, a deleted-records view and a
 * CSV upload pop-up. OnParametersSetAsync resolves the type and its searchable properties. The
 * first render only lays out the page; the next one creates IndexHostSeTnGeRe, whose captured
 * reference OnAfterRenderAsync uses for the one-time initial load. Both searches fill the shared
 * csIndexSearch, post it to the API picked for ClassName and turn the reply into PagedResult,
 * which the next render hands to the host; reset, the deleted view, the upload callback and any
 * navigation reload through the host instead.
 */
using CalteMex.Components.Base;
using PelmeNia;
using PelmeNia.Pagination;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;

namespace CalteMex.Components.InventoryPages.StoreTranGiveReceive
{
    /// <summary>
    /// The route carries ClassName, CompId and TranType. TranType is sent as a query value by both
    /// searches, passed to the host and put into the create link.
    /// </summary>
    [Route("/storeindex/{ClassName}/{CompId}/{TranType}")]
    public class IndexStoreTran : BasePage, IDisposable
    {
        /// <summary>
        /// Used as the simple type name to look up, as the URL segment of the search endpoints, as
        /// the key given to GetApiName, and as the page heading.
        /// </summary>
        [Parameter]
        public string ClassName { get; set; }

        /// <summary>
        /// Set in OnParametersSetAsync to the first loaded type whose simple Name equals ClassName.
        /// Every generic type built by reflection below is closed over it.
        /// </summary>
        public Type ModelType { get; set; }
        public object ModelInstance { get; set; }
        /// <summary>
        /// Filled by LoadPropertyList. Each entry gives an option value (PropertyName), its text
        /// (DisplayName) and the Value that becomes a search row's Type.
        /// </summary>
        public List<PelmeNia.OtherMethods.SearchDataDropDown> PropertyList { get; set; } = new();

        /// <summary>
        /// One request object shared by the date search, the filter search and both EditForms as
        /// their Model. Values set by one search stay in it for the other until
        /// ResetSearchFromIndex replaces it.
        /// </summary>
        PelmeNia.OtherMethods.CsIndexSearch csIndexSearch = new();

        readonly BuildPagingModelForBlazorHelper _pagingHelper = new BuildPagingModelForBlazorHelper();
        /// <summary>
        /// Null until a search succeeds, and set back to null by reset and by the deleted view.
        /// Each render passes it to the host as its PagedResult parameter.
        /// </summary>
        public object PagedResult { get; set; }
        /// <summary>
        /// Current page and page size. PaginationPgNo updates them, reset returns them to 1 and 25,
        /// and the initial load and host reloads use them.
        /// </summary>
        private int PgNo = 1;
        private int PgSize = 25;

        public PelmeNia.OtherMethods.SearchDataDropDown SelectedField { get; set; } = null;

        /// <summary>
        /// One entry per added field row, in the order added. Name holds the display name;
        /// ApplySearchFieldMapping swaps it for the property name only in the copies it returns.
        /// </summary>
        private List<PelmeNia.OtherMethods.CsIndexSearch> SearchControls = new();

        public string SelectedFieldName { get; set; } = null; // Tracks single selected field

        /// <summary>
        /// Filled by AddComponentReferenceCapture when the host is drawn, so it stays null until
        /// the render that follows the first one. Every method that reloads through it checks for
        /// null first.
        /// </summary>
        IndexHostSeTnGeRe? _indexHost;
        /// <summary>
        /// Makes the initial load in OnAfterRenderAsync run once. It also lets AddSearchInput and
        /// RemoveSearchInput rerun CT.ItCr only after that load has started.
        /// </summary>
        bool _firstRenderCompleted;
        /// <summary>
        /// False during the first render, so only the "Loading data..." text is drawn. Once it is
        /// true, BuildRenderTree creates the host.
        /// </summary>
        bool _dataLoaded = false;
        /// <summary>
        /// Starts false. Once LoadDeleted sets it to true, every later search, reset and upload
        /// reload carries true, until the list's address is opened again.
        /// </summary>
        bool IsDeletedList;

        [Parameter]
        public string TranType { get; set; }


        /// <summary>
        /// Trace: on the first render _dataLoaded becomes true and StateHasChanged queues a new
        /// render, but _indexHost is still null, so the second block is skipped. That new render
        /// creates the host and fills _indexHost. Its after-render pass then finds the host, sets
        /// the guard and runs the load once.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                _dataLoaded = true;
                StateHasChanged(); // render skeleton / actual layout now
            }

            // run heavy work after render
            if (_dataLoaded && _indexHost != null && !_firstRenderCompleted)
            {
                _firstRenderCompleted = true;
                // Uses PgNo and PgSize, 1 and 25 unless paging or a reset changed them, and the
                // current IsDeletedList. The three scripts run in this order only after the load
                // completes.
                await _indexHost.LoadIndexData(PgNo, PgSize, IsDeletedList);   // loads data from server
                await JS.InvokeVoidAsync("CT.ItCr");
                await JS.InvokeVoidAsync("CT.ItTlTp");
                await JS.InvokeVoidAsync("InitTable");
            }
        }


        /// <summary>
        /// Runs on every parameter change, so a new ClassName in the route resolves a new type, a
        /// new instance and a new property list. It throws InvalidOperationException when CompId is
        /// null, empty or whitespace. It throws a plain Exception when no loaded type has that
        /// name. The lookup uses the simple name only, so when two namespaces hold the same name,
        /// the first type found across the assemblies is used.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            base.OnParametersSet();

            if (string.IsNullOrWhiteSpace(CompId))
            {
                throw new InvalidOperationException("CompId is required in route.");
            }

            // 🔥 Resolve CLR type using class name
            ModelType = AppDomain.CurrentDomain
                .GetAssemblies()
                .SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => t.Name == ClassName);

            if (ModelType == null)
                throw new Exception($"Model '{ClassName}' not found.");

            // 🔥 Create instance dynamically
            ModelInstance = Activator.CreateInstance(ModelType);

            LoadPropertyList();

        }


        /// <summary>
        /// The PgSize parameter hides the field of the same name, so the request uses the value
        /// passed in. The date form passes the field's PgSize with page 1; PaginationPgNo passes
        /// the chosen size and page.
        /// </summary>
        public async Task SearchDateWiseData(int PgSize, int PgSelected)
        {
            await JS.InvokeVoidAsync("ShowLoader");
            // Read from JS

            string fromDateStr = await JS.InvokeAsync<string>("GetInputValueById", "ShFromDate");
            // The dates are read from the inputs by id, not from the bound FromDate and ToDate.
            // The ids must match those given to AddRequiredDateInput. Text that DateTime.TryParse
            // rejects, including an empty box, becomes null.
            string toDateStr = await JS.InvokeAsync<string>("GetInputValueById", "ShToDate");

            // Parse into DateTime
            if (DateTime.TryParse(fromDateStr, out var fDate))
                csIndexSearch.FromDate = fDate;
            else
                csIndexSearch.FromDate = null;

            if (DateTime.TryParse(toDateStr, out var tDate))
                csIndexSearch.ToDate = tDate;
            else
                csIndexSearch.ToDate = null;

            // Now use csIndexSearch with API call
            csIndexSearch.CompId = comp.Id;
            csIndexSearch.PageSize = PgSize;
            csIndexSearch.PageSelectedNum = PgSelected;
            // IsDeletedList goes with the request, so after LoadDeleted the server is told that
            // the deleted view is showing.
            csIndexSearch.IsDeletedList = IsDeletedList;

            // The client comes from GetApiName(ClassName). For a ClassName of X and a TranType of
            // 2, the post goes to X/DateSearch?TranType=2.
            var httpClient = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            // Serialize request
            var response = await httpClient.PostAsJsonAsync($"{ClassName}/DateSearch?TranType={TranType}", csIndexSearch);

            if (response.IsSuccessStatusCode)
            {
                var socketResults = await response.Content.ReadAsStreamAsync();

                // The body is a GenericPagedResult<ModelType>, property names matched
                // case-insensitively. The type is built at run time because ModelType is known only
                // from the route.
                var resultType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);
                var pagedResult = await JsonSerializer.DeserializeAsync(socketResults, resultType, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                // PaginationPgNo switches on the same "DateList" and "FilterList" strings in
                // CurrentSearchType, so these tags must stay in step with that switch.
                PagedResult = await _pagingHelper.BuildPagingModelForBlazor(
                            pagedResult,
                            (PgSize, PgSelected),
                            comp.Id,
                            "DateList",
                            ModelType);

                // The loader is hidden and the page rendered before the scripts run, so CT.ItTlTp
                // and InitTable work on the newly drawn table. CT.CePpById with this id is the
                // same call the pop-up's × button makes.
                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();
                await JS.InvokeVoidAsync("CT.ItTlTp");
                await JS.InvokeVoidAsync("InitTable");
                await JS.InvokeVoidAsync("CT.CePpById", new { id = "DataSearchPopUpDv" });

            }
            else
            {
                // On a non-success status nothing is read from the reply, and PagedResult keeps
                // its previous value.
                await JS.InvokeVoidAsync("PopUpError");
            }
            StateHasChanged();
        }

        /// <summary>
        /// Adds one filter row for the field picked in the select. Nothing happens when the empty
        /// "Select Field" option or a name missing from PropertyList is selected. The same field
        /// can be added more than once, giving separate rows. Each row's Type is the entry's Value,
        /// which picks the input kind in BuildFilterSearchForm.
        /// </summary>
        private async void AddSearchInput()
        {
            if (string.IsNullOrWhiteSpace(SelectedFieldName))
                return;

            var selected = PropertyList.FirstOrDefault(x => x.PropertyName == SelectedFieldName);
            if (selected == null)
                return;

            SearchControls.Add(new PelmeNia.OtherMethods.CsIndexSearch
            {
                Name = selected.DisplayName, // Display
                Type = selected.Value        // Type
            });

            // Re-run JS init if needed
            if (_firstRenderCompleted)
            {
                // StateHasChanged followed by Task.Yield gives the renderer a turn to draw the new
                // row before CT.ItCr runs over the page.
                StateHasChanged();
                await Task.Yield();
                await JS.InvokeVoidAsync("CT.ItCr");
            }
        }

        /// <summary>
        /// Closes GetClassMember over ModelType by reflection and calls GetPropertyDisplayName with
        /// a fresh model instance. A null result, or a result of any other type, leaves an empty
        /// list, so the select shows only "Select Field".
        /// </summary>
        private void LoadPropertyList()
        {
            if (ModelType == null) return;

            var modelInstance = Activator.CreateInstance(ModelType);

            // Create a constructed generic type
            var getClassMemberType = typeof(PelmeNia.OtherMethods.GetClassMember<>).MakeGenericType(ModelType);
            var getClassMemberInstance = Activator.CreateInstance(getClassMemberType);

            // Get the method
            var method = getClassMemberType.GetMethod("GetPropertyDisplayName");

            // Invoke the method dynamically
            var result = method.Invoke(getClassMemberInstance, new object[] { modelInstance });

            PropertyList = result as List<PelmeNia.OtherMethods.SearchDataDropDown> ?? new();
        }

        /// <summary>
        /// Returns copies of SearchControls ready to send. Each Name is looked up as a key in the
        /// dictionary from GetPropertyName and replaced by its value, or kept when the key is
        /// absent. For example, a row named "Unit Price" becomes "UnitPrice" when the dictionary
        /// maps that key to that value. Returns an empty list when ModelType is null or the result
        /// is not a Dictionary&lt;string, string&gt;.
        /// </summary>
        private List<PelmeNia.OtherMethods.CsIndexSearch> ApplySearchFieldMapping()
        {
            if (ModelType == null)
                return new();

            // 🔹 Create instance dynamically
            var modelInstance = Activator.CreateInstance(ModelType);

            // 🔹 Dynamically invoke GetPropertyName()
            var getClassMemberType =
                typeof(PelmeNia.OtherMethods.GetClassMember<>)
                .MakeGenericType(ModelType);

            var getClassMemberInstance =
                Activator.CreateInstance(getClassMemberType);

            var method =
                getClassMemberType.GetMethod("GetPropertyName");

            var result =
                method.Invoke(getClassMemberInstance,
                              new object[] { modelInstance });

            // 🔹 Cast to Dictionary
            if (result is not Dictionary<string, string> fields)
                return new();

            // 🔹 Apply Display → Property mapping
            var mapped =
                SearchControls.Select(x => new PelmeNia.OtherMethods.CsIndexSearch
                {
                    Name = fields.ContainsKey(x.Name)
                           ? fields[x.Name]
                           : x.Name,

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

            // convert temp strings from JS to real DateTime
            foreach (var item in mapped)
            {
                // FROM
                if (!string.IsNullOrWhiteSpace(item.TempDateFrom) &&
                    DateTime.TryParse(item.TempDateFrom, out var fDate))
                {
                    // Dates make a round trip through text. Convert.ToString turns a null date
                    // into an empty string, which is skipped here, so the date stays null. A set
                    // date is written and parsed back with the current culture, and that text form
                    // drops fractional seconds.
                    item.DateSearchFrom = fDate;
                }

                // TO
                if (!string.IsNullOrWhiteSpace(item.TempDateTo) &&
                    DateTime.TryParse(item.TempDateTo, out var tDate))
                {
                    item.DateSearchTo = tDate;
                }

                // Cleanup
                item.TempDateFrom = null;
                // The text copies are cleared so that only DateSearchFrom and DateSearchTo carry
                // dates in the request.
                item.TempDateTo = null;

            }

            return mapped;
        }

        /// <summary>
        /// Works like SearchDateWiseData but posts to ClassName/FilterSearch and tags the result
        /// "FilterList". FromDate and ToDate left in csIndexSearch by an earlier date search are
        /// sent as well.
        /// </summary>
        public async Task SearchFilterWiseData(int PgSize, int PgSelected)
        {
            await JS.InvokeVoidAsync("ShowLoader");
            // Convert Display Name → Property Name before sending

            csIndexSearch.IndexSearchList = ApplySearchFieldMapping();
            csIndexSearch.CompId = comp.Id;
            csIndexSearch.PageSize = PgSize;
            csIndexSearch.PageSelectedNum = PgSelected;
            csIndexSearch.IsDeletedList = IsDeletedList;
            var httpClient = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);

            var response = await httpClient.PostAsJsonAsync($"{ClassName}/FilterSearch?TranType={TranType}", csIndexSearch);

            if (response.IsSuccessStatusCode)
            {
                var socketResults = await response.Content.ReadAsStreamAsync();

                var resultType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);
                var pagedResult = await JsonSerializer.DeserializeAsync(socketResults, resultType, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                PagedResult = await _pagingHelper.BuildPagingModelForBlazor(
                            pagedResult,
                            (PgSize, PgSelected),
                            comp.Id,
                            "FilterList",
                            ModelType);

                await JS.InvokeVoidAsync("HideLoader");
                StateHasChanged();
                await JS.InvokeVoidAsync("CT.ItTlTp");
                await JS.InvokeVoidAsync("InitTable");
                await JS.InvokeVoidAsync("CT.CePpById", new { id = "DataSearchPopUpDv" });
            }
            else
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
            StateHasChanged();
        }

        /// <summary>
        /// Removes the first entry that List.Remove finds equal to item, which is the row whose
        /// remove icon was clicked. The row list is then redrawn and CT.ItCr is rerun once the
        /// initial load has happened.
        /// </summary>
        private async void RemoveSearchInput(PelmeNia.OtherMethods.CsIndexSearch item)
        {
            SearchControls.Remove(item);

            // Re-run JS init if needed

            if (_firstRenderCompleted)
            {
                await JS.InvokeVoidAsync("CT.ItCr");
            }
        }

        /// <summary>
        /// Opens the search pop-up through CT.CePp with the given size classes. When
        /// LayoutState.Layout is set, it also sets up the calendars and the tab control. The
        /// "TabSearch" Id is the prefix of the TabSearchCr, TabSearchLk, TabSearchCt0 and
        /// TabSearchCt1 elements built in BuildRenderTree.
        /// </summary>
        private async Task DataSearchPopUp()
        {
            await JS.InvokeVoidAsync("ShowLoader");

            var csPop = new
            {
                id = "DataSearchPopUpDv",
                option = 0,
                classnames = new { classname = "ModalCT CrBdWe Pg10 BrRs20 Wh95vw Sl:Wh70vw Mm:Wh60vw Sl:Wh40vw HtMx95vh PnRe MnLtAo MnRtAo MnTp65" }
            };
            await JS.InvokeVoidAsync("CT.CePp", csPop);
            await JS.InvokeVoidAsync("HideLoader");
            if (LayoutState.Layout != null)
            {
                await LayoutState.Layout.InitCalendar();

                var tabOptions = new Dictionary<string, object>
                {
                    ["Id"] = "TabSearch",
                    ["Active"] = 0,
                    ["NavAlign"] = "Top",
                    ["NavWidthPercent"] = 28,
                    ["NavLinkHeightPx"] = 40,
                };

                await JS.InvokeVoidAsync("CT.TbCt", tabOptions);
            }
        }

        /// <summary>
        /// Stores the chosen page and size, then repeats the search named by CurrentSearchType. For
        /// example, "DateList" with page 3 and size 50 calls SearchDateWiseData(50, 3). Any other
        /// tag only stores the values.
        /// </summary>
        private async Task PaginationPgNo(CsPaging csPaging)
        {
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
                default:
                    break;
            }
        }

        #region "Search Events"

        [Inject]
        private SearchEventService SearchEvents { get; set; } = default!;

        /// <summary>
        /// Replacing csIndexSearch gives both EditForms a new Model on the next render, so they
        /// build new EditContexts and earlier validation messages are dropped.
        /// </summary>
        private async Task ResetSearchFromIndex()
        {
            // 1️⃣ Reset paging
            PgNo = 1;
            PgSize = 25;
            // The search result is dropped too, or the next render would hand it back to the host.
            PagedResult = null;

            // 2️⃣ Clear search state
            csIndexSearch = new PelmeNia.OtherMethods.CsIndexSearch();
            SearchControls.Clear();

            // An empty SelectedFieldName puts the select back on the "Select Field" option, whose
            // value is empty.
            SelectedFieldName = string.Empty;

            // 3️⃣ Delegate reload to index host
            if (_indexHost != null)
            {
                await _indexHost.ResetAndReload(PgNo, PgSize, IsDeletedList);
            }

            StateHasChanged();
        }

        /// <summary>
        /// Turns on the deleted view and reloads through the host with the current page and size,
        /// not page 1. It does nothing while the host is not yet drawn.
        /// </summary>
        private async Task LoadDeleted()
        {
            if (_indexHost == null)
                return;

            IsDeletedList = true;
            PagedResult = null;

            await _indexHost.ResetAndReload(PgNo, PgSize, IsDeletedList);
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            // The handler is removed in Dispose. Without that, the navigation manager would keep a
            // reference to this page and keep calling it.
            Nav.LocationChanged += OnLocationChanged;
        }

        /// <summary>
        /// Opening a give or receive list again (Reset, the Deleted Data tag, the menu's give or
        /// receive link) brings back the live list of the kind in the address, from page 1 without a
        /// search. The router has set the new route values by then.
        /// </summary>
        private void OnLocationChanged(object sender, LocationChangedEventArgs e)
        {
            if (IsDisposed || _indexHost == null)
                return;
            // InvokeAsync runs the reset on the component's dispatcher, where StateHasChanged may
            // be called. The deleted flag is cleared before the reset so the reload asks for the
            // live list.
            InvokeAsync(async () =>
            {
                IsDeletedList = false;
                await ResetSearchFromIndex();
            });
        }

        /// <summary>
        /// The new keyword hides the base Dispose. Because the class lists IDisposable itself, an
        /// IDisposable.Dispose call on this page reaches this method, which unsubscribes first and
        /// then calls the base one.
        /// </summary>
        public new void Dispose()
        {
            Nav.LocationChanged -= OnLocationChanged;
            base.Dispose();
        }

        #endregion

        #region "Upload Csv"

        /// <summary>
        /// Passed to the upload component as OnBtnInIndex. It reloads through the host with the
        /// current page, size and deleted flag.
        /// </summary>
        private async Task OnBtnInIndexDataProxy()
        {
            if (_indexHost == null)
                return;

            await _indexHost.ResetAndReload(PgNo, PgSize, IsDeletedList);
        }


        /// <summary>
        /// The closed UploadCsv type over ModelType, rendered by the DynamicComponent in the upload
        /// pop-up. It is null until a model type is resolved.
        /// </summary>
        Type? UploadCsvComponentType
        {
            get
            {
                if (ModelType == null)
                    return null;

                return typeof(CalteMex.Components.GenericPages.UploadCsv<>)
                    .MakeGenericType(ModelType);
            }
        }
        #endregion

        #region "Markup"

        /// <summary>
        /// CSS class strings shared by the hand-built markup. ToolButtonClass also styles the Excel
        /// button, which is written as raw markup.
        /// </summary>
        const string ToolButtonClass = "CrBdWe CrBrTe BrRs18 PgTpBm3 PgLtRt5 FtSe19 PgTpBm1 BxSwCrGy HrTmSeo94 MnRt3 ToolTipButton PnRe";
        const string FieldBoxClass = "DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv";
        const string HalfFieldBoxClass = "FxWhFl48 TxBxCnAeCr DyFx PnRe Wh100p CrBrTe Br1 BrRs5 TtBxPtDv";
        const string FieldLabelClass = "PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe11 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt";
        const string SearchInputClass = "TxBxCnAe FtSe12 Br0 ReFs";

        /// <summary>
        /// Builds the JSON text put into a button's ot attribute. The text is inserted unescaped,
        /// so it must not contain a double quote or a backslash. For example, ToolTip("Report")
        /// starts with {"Tt":"Report".
        /// </summary>
        static string ToolTip(string text) =>
            "{\"Tt\":\"" + text + "\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}";

        /// <summary>
        /// Title and popUpId go into the HTML and the inline script unescaped. The × span closes
        /// the pop-up through CT.CePpById with popUpId.
        /// </summary>
        static string PopUpHeader(string title, string popUpId, string borderClass) =>
            "<div class=\"" + borderClass + " CrBrTe90Lt DyFx FxJyCtSeBn FxAnIsCr\"><h3 class=\"FtSe25\">" + title + "</h3>"
            + "<span class=\"CloseBtn FtSe25 FtWt800 CrurPr PnAe CrBdWe CrBrTe BrRs50p BxSwCrTe HrCrBdTe AnCr HrTmRe360Se1o5\" style=\"right:10px; top:10px; height:30px;width:30px;\" onclick=\"CT.CePpById({ id: '" + popUpId + "',});\">&times;</span></div>";

        static string TabHeading(string text) =>
            "<h3 class=\"MnTp7 MnBm14 Br2 BrRs4 CrBrWe90Lt TtAnCr Pg5 HrCrTe\"><i class=\"CT-SearchLeftSolid\"></i> " + text + "</h3>";

        /// <summary>
        /// Sequence numbers are constants, so each source position keeps one number across renders,
        /// which Blazor's diff depends on; loops reuse the same numbers for every item.
        /// AddToolButton uses base to base+6, so the bases 11, 20, 30 and 40 take 11–17, 20–26,
        /// 30–36 and 40–46, leaving 29 for the Excel button.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Page title and tool buttons
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "DyFx FxDnCn Mm:FxDnRw Wh100p PgLtRt10 Wh100p BrRs15");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "CrWe DyFx FxGw1 Wh100p FtSe18 Mm:Ftse30 FtWt600");
            builder.OpenElement(4, "h1");
            builder.AddAttribute(5, "class", "FxGw1 FtSe20 Mm:FtSe25 Le:FtSe32");
            builder.AddContent(6, ClassName);
            builder.AddContent(7, " Data");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(8, "div");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "DyFx FxJyCtFxEd Wh100p PgTp10");
            AddToolButton(builder, 11, "DeletePBtn", "Contains the Data that you have Deleted", "CT-DeletePageSolid FtWt500",
                EventCallback.Factory.Create<MouseEventArgs>(this, LoadDeleted));
            // The report link carries ClassName, the company id and the active module, but not
            // TranType.
            AddToolButton(builder, 20, "ReportBtn", "Report", "CT-ReportChart FtWt500",
                EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                    Nav.NavigateTo($"/tablereport/{ClassName}/{comp.Id}?module={LayoutState.ActiveModule}")));
            // This button opens its pop-up through the ShowExcelUploadPopUpDv script in an onclick
            // attribute, not through a Blazor callback.
            builder.AddMarkupContent(29,
                "<button type=\"button\" id=\"ExcelUploadBtn\" class=\"VwOyDp " + ToolButtonClass + "\" ot='" + ToolTip("Upload Excel") + "' onclick=\"ShowExcelUploadPopUpDv();\"><i class=\"CT-ExcelUploadLine FtWt500\"></i></button>");
            // The create link carries ClassName, the company id, TranType and the active module.
            AddToolButton(builder, 30, "CreateBtn", "Add Data", "CT-AddFile",
                EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                    Nav.NavigateTo($"/storetrangivereceivecreate/{ClassName}/{comp.Id}/{TranType}?module={LayoutState.ActiveModule}")));
            AddToolButton(builder, 40, "SerachDataBtn", "Search Data", "CT-SearchSolid",
                EventCallback.Factory.Create<MouseEventArgs>(this, DataSearchPopUp));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Data table
            builder.OpenElement(50, "div");
            builder.AddAttribute(51, "class", "CrBdWe91 Gp5 Pg8 BrRs20 MnBm10 PgRt5");
            builder.OpenElement(52, "div");
            builder.AddAttribute(53, "class", "FxWhFl100");
            builder.AddAttribute(54, "id", "TableData");
            // The host exists only from the second render on. Each render passes it the current
            // type, deleted flag, result and TranType, plus callbacks for paging and reset.
            if (_dataLoaded)
            {
                builder.OpenComponent<IndexHostSeTnGeRe>(55);
                builder.AddComponentParameter(56, "ModelType", ModelType);
                builder.AddComponentParameter(57, "ClassName", ClassName);
                builder.AddComponentParameter(58, "IsDeletedList", IsDeletedList);
                builder.AddComponentParameter(59, "PagedResult", PagedResult);
                builder.AddComponentParameter(60, "Pagination", EventCallback.Factory.Create<CsPaging>(this, PaginationPgNo));
                builder.AddComponentParameter(61, "ResetSearchFromIndex", EventCallback.Factory.Create(this, ResetSearchFromIndex));
                builder.AddComponentParameter(62, "TranType", TranType);
                builder.AddComponentReferenceCapture(63, component => _indexHost = (IndexHostSeTnGeRe)component);
                builder.CloseComponent();
            }
            else
            {
                builder.AddMarkupContent(64, "<p>Loading data...</p>");
            }
            builder.CloseElement();
            builder.CloseElement();

            // Search pop-up
            builder.OpenElement(70, "div");
            builder.AddAttribute(71, "id", "DataSearchPopUpDv");
            builder.AddAttribute(72, "class", "ModalCT DyNe");
            builder.AddMarkupContent(73, PopUpHeader("Search Data", "DataSearchPopUpDv", "BrBm2_Cr"));
            builder.OpenElement(74, "div");
            builder.AddAttribute(75, "class", "BrBm2_Cr CrBrTe90Lt PgTp10 PgBm20 OwAo HtMx70vh");
            builder.AddAttribute(76, "id", "SearchDataDv");
            builder.OpenElement(77, "div");
            builder.AddAttribute(78, "id", "TabSearchCr");
            builder.AddMarkupContent(79, "<div id=\"TabSearchLk\" class=\"BrTp1_Cr BrLt1_Cr BrRt1_Cr CrBrTe\"><div>Date Wise Search</div><div>Fields Wise Search</div></div>");
            builder.OpenElement(80, "div");
            builder.AddAttribute(81, "id", "TabSearchCt");

            // Date wise tab
            builder.OpenElement(82, "div");
            builder.AddAttribute(83, "id", "TabSearchCt0");
            builder.AddAttribute(84, "class", "Br1 CrBrTe BrRs5");
            builder.OpenElement(85, "div");
            builder.AddAttribute(86, "class", "Pg10");
            builder.OpenElement(87, "div");
            builder.AddAttribute(88, "class", "PgLt10 HtMn50vh DyFx FxDnCn");
            builder.AddMarkupContent(89, TabHeading("Search According to Dates"));
            builder.OpenElement(90, "div");
            builder.AddAttribute(91, "class", "FxWhFl100 PlFmCt1 MnRt10 HtMn40vh");
            builder.OpenElement(92, "div");
            builder.AddAttribute(93, "class", "Wh100p Pg14");
            builder.OpenComponent<EditForm>(94);
            builder.AddComponentParameter(95, "Model", csIndexSearch);
            // The date form always asks for page 1 with the current PgSize. OnValidSubmit runs
            // only when DataAnnotations validation of csIndexSearch passes.
            builder.AddComponentParameter(96, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => SearchDateWiseData(PgSize, 1)));
            builder.AddComponentParameter(97, "id", "DateSearchID");
            // The EditContext handed to ChildContent is not used; the fragment just draws
            // BuildDateSearchForm.
            builder.AddComponentParameter(98, "ChildContent", (RenderFragment<EditContext>)(context => BuildDateSearchForm));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Field wise tab
            builder.OpenElement(100, "div");
            builder.AddAttribute(101, "id", "TabSearchCt1");
            builder.AddAttribute(102, "class", "Br1 CrBrTe BrRs5");
            builder.OpenElement(103, "div");
            builder.AddAttribute(104, "class", "Pg10");
            builder.OpenElement(105, "div");
            builder.AddAttribute(106, "class", "PgLt10 HtMn50vh DyFx FxDnCn");
            builder.AddMarkupContent(107, TabHeading("Search According to Multiple Fields"));
            builder.OpenElement(108, "div");
            builder.AddAttribute(109, "class", "FxWhFl100 PlFmCt1 MnRt10 HtMn40vh");
            builder.OpenElement(110, "div");
            builder.AddAttribute(111, "class", "Wh100p");
            builder.OpenElement(112, "div");
            builder.AddAttribute(113, "class", "DyFx FxDnRw Wh100p");
            builder.OpenElement(114, "div");
            builder.AddAttribute(115, "class", "FxWhFl100 Pg5 MnBm7");
            builder.OpenElement(116, "div");
            builder.AddAttribute(117, "class", "TtBxFlStDiv");
            builder.OpenElement(118, "div");
            builder.AddAttribute(119, "class", "TtBxFlSt");
            builder.OpenElement(120, "div");
            builder.AddAttribute(121, "class", "TxBxCnAeCr DyFx FxAnIsCr Wh100p");

            builder.OpenElement(122, "select");
            builder.AddAttribute(123, "id", "SearchInputOpt");
            builder.AddAttribute(124, "class", "TxBxCnAe CrBrTe FtSe14");
            // The value, the onchange binder and SetUpdatesAttributeName together give the same
            // two-way binding on SelectedFieldName as @bind.
            builder.AddAttribute(125, "value", BindConverter.FormatValue(SelectedFieldName));
            builder.AddAttribute(126, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => SelectedFieldName = value, SelectedFieldName));
            builder.SetUpdatesAttributeName("value");
            builder.OpenElement(127, "option");
            builder.AddAttribute(128, "value");
            builder.AddContent(129, "Select Field");
            builder.CloseElement();
            if (PropertyList != null)
            {
                foreach (var property in PropertyList)
                {
                    // Every option reuses sequences 130–132, as sequence numbers inside a loop
                    // must.
                    builder.OpenElement(130, "option");
                    builder.AddAttribute(131, "value", property.PropertyName);
                    builder.AddContent(132, property.DisplayName);
                    builder.CloseElement();
                }
            }
            builder.CloseElement();

            builder.OpenElement(133, "div");
            builder.AddAttribute(134, "class", "DyFx FxJyCtCr FxAnIsCr Ht100p Wh70p MnLt5");
            builder.OpenElement(135, "button");
            builder.AddAttribute(136, "class", "Bn Pg5 Br2 CrBrGn CrBdGn80Lt CrBk");
            builder.AddAttribute(137, "type", "button");
            builder.AddAttribute(138, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddSearchInput));
            builder.AddContent(139, "Add");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(140, "div");
            builder.AddAttribute(141, "style", "height:35vh;");
            builder.OpenComponent<EditForm>(142);
            builder.AddComponentParameter(143, "Model", csIndexSearch);
            // Like the date form, a filter search always starts at page 1 with the current PgSize.
            builder.AddComponentParameter(144, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => SearchFilterWiseData(PgSize, 1)));
            builder.AddComponentParameter(145, "id", "FilterSearchID");
            builder.AddComponentParameter(146, "ChildContent", (RenderFragment<EditContext>)(context => BuildFilterSearchForm));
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

            // Upload pop-up
            builder.OpenElement(300, "div");
            builder.AddAttribute(301, "id", "ExcelUploadPopUpDv");
            builder.AddAttribute(302, "class", "ModalCT DyNe");
            builder.AddMarkupContent(303, PopUpHeader("Upload Excel", "ExcelUploadPopUpDv", "BrBm2"));
            builder.OpenElement(304, "div");
            builder.AddAttribute(305, "class", "BrBm2 CrBrTe90Lt PgTp10 PgBm20 OwAo HtMx70vh");
            builder.AddAttribute(306, "id", "UploadCsvView");
            // Renders UploadCsv over ModelType and hands it OnBtnInIndex, so a finished upload can
            // reload the list.
            builder.OpenComponent<DynamicComponent>(307);
            builder.AddComponentParameter(308, "Type", UploadCsvComponentType);
            builder.AddComponentParameter(309, "Parameters", new Dictionary<string, object>
            {
                ["OnBtnInIndex"] = EventCallback.Factory.Create(this, OnBtnInIndexDataProxy)
            });
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(310, "<div class=\"DyFx AnCr PgTp20 PgBm20\"><h3>Thank You!</h3></div>");
            builder.CloseElement();
        }

        /// <summary>
        /// Takes sequence to sequence+6, so callers must leave seven numbers free after each base.
        /// </summary>
        void AddToolButton(RenderTreeBuilder builder, int sequence, string id, string toolTip, string iconClass, EventCallback<MouseEventArgs> onClick)
        {
            builder.OpenElement(sequence, "button");
            builder.AddAttribute(sequence + 1, "type", "button");
            builder.AddAttribute(sequence + 2, "id", id);
            builder.AddAttribute(sequence + 3, "class", ToolButtonClass);
            builder.AddAttribute(sequence + 4, "ot", ToolTip(toolTip));
            builder.AddAttribute(sequence + 5, "onclick", onClick);
            builder.AddMarkupContent(sequence + 6, "<i class=\"" + iconClass + "\"></i>");
            builder.CloseElement();
        }

        /// <summary>
        /// Draws the required From and To inputs and a submit button. The input bases 10 and 30
        /// take 10–25 and 30–45 under AddRequiredDateInput's 16 numbers, both below 50 for the
        /// button.
        /// </summary>
        void BuildDateSearchForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();
            builder.OpenComponent<ValidationSummary>(1);
            builder.CloseComponent();

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "DyFx FxWp FxDnRw Wh100p");
            // The setters write into whichever csIndexSearch is current when the binder fires.
            AddRequiredDateInput(builder, 10, "ShFromDate", "From Date", csIndexSearch.FromDate, value => csIndexSearch.FromDate = value);
            AddRequiredDateInput(builder, 30, "ShToDate", "To Date", csIndexSearch.ToDate, value => csIndexSearch.ToDate = value);
            builder.CloseElement();

            builder.AddMarkupContent(50, "<div class=\"DyFx FxDnRw FxJyCtCr Wh100p\"><div><button type=\"submit\" class=\"Bn Pg5 Pg5 Br2 CrBrBe CrBdBe80Lt CrBe30Lt HrTmSeo94\">Search</button></div></div>");
        }

        /// <summary>
        /// The id must match what SearchDateWiseData reads through GetInputValueById, that is
        /// "ShFromDate" or "ShToDate". The input is readonly, the clear icon calls the Empty script
        /// with the same id, and the data-val attributes carry the required message. Uses sequence
        /// to sequence+15.
        /// </summary>
        void AddRequiredDateInput(RenderTreeBuilder builder, int sequence, string id, string caption, DateTime? value, Action<DateTime?> setValue)
        {
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "class", "FxWhFl50 Pg5 MnTp7 DyFx FxDnCn");
            builder.OpenElement(sequence + 2, "div");
            builder.AddAttribute(sequence + 3, "class", FieldBoxClass);
            builder.OpenElement(sequence + 4, "input");
            builder.AddAttribute(sequence + 5, "class", "TxBxCnAe Br0 ReFs FtSe14");
            builder.AddAttribute(sequence + 6, "placeholder", caption);
            builder.AddAttribute(sequence + 7, "autocomplete", "off");
            builder.AddAttribute(sequence + 8, "id", id);
            builder.AddAttribute(sequence + 9, "readonly");
            builder.AddAttribute(sequence + 10, "data-val", "true");
            builder.AddAttribute(sequence + 11, "data-val-required", "The Date is required.");
            builder.AddAttribute(sequence + 12, "value", BindConverter.FormatValue(value));
            builder.AddAttribute(sequence + 13, "onchange", EventCallback.Factory.CreateBinder(this, setValue, value));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.AddMarkupContent(sequence + 14, "<div class=\"PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr\" onclick=\"Empty('" + id + "')\"><i class=\"CT-DeletePageSolid\"></i></div>");
            builder.AddMarkupContent(sequence + 15, "<label class=\"PnAe PnTp0p PnLt10 TmTeVe0p50p FtSe10 CrBdPe10Lt BrRs5 FtWt700 PgTpBm1 PgLtRt8 CrBdTe80Lt\">" + caption + "<span class=\"CrRd\"> *</span></label>");
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Draws one row per SearchControls entry and picks the input kind from Type. "string"
        /// gives a text box on TextSearch, "int" gives two number boxes on IntSearchFrom and
        /// IntSearchTo, "bool" gives a checkbox on BoolSearch, and "DateTime" gives two calendar
        /// inputs. Any other Type gets an empty cell with only the remove icon. An empty list shows
        /// a hint instead.
        /// </summary>
        void BuildFilterSearchForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();
            builder.OpenComponent<ValidationSummary>(1);
            builder.CloseComponent();

            builder.OpenElement(2, "input");
            builder.AddAttribute(3, "type", "hidden");
            // Puts comp.Id into the form as a hidden CompId input.
            builder.AddAttribute(4, "name", "CompId");
            builder.AddAttribute(5, "value", comp.Id);
            builder.CloseElement();

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "PgLtRt10 PgTpBm5 CrBrTe Br2 BrRs5");
            builder.AddAttribute(8, "id", "SearchInputDiv");
            builder.AddAttribute(9, "style", "overflow:auto;height:25vh;");
            if (SearchControls == null || !SearchControls.Any())
            {
                builder.AddMarkupContent(10, "<h3 class=\"TtAnCr\">Please select a field from above DropDown and Click on Add Button!</h3>");
            }
            else
            {
                foreach (var item in SearchControls)
                {
                    builder.OpenElement(20, "div");
                    builder.AddAttribute(21, "class", "DyFx MnTp10 MnBm10 Pg5");
                    builder.OpenElement(22, "div");
                    builder.AddAttribute(23, "class", "FxGw1");

                    if (item.Type == "string")
                    {
                        builder.OpenElement(30, "div");
                        builder.AddAttribute(31, "class", FieldBoxClass);
                        builder.OpenElement(32, "input");
                        builder.AddAttribute(33, "class", SearchInputClass);
                        builder.AddAttribute(34, "type", "text");
                        builder.AddAttribute(35, "placeholder", item.Name);
                        builder.AddAttribute(36, "value", BindConverter.FormatValue(item.TextSearch));
                        // The foreach variable is new on each pass, so every binder lambda writes
                        // into its own row.
                        builder.AddAttribute(37, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => item.TextSearch = value, item.TextSearch));
                        builder.SetUpdatesAttributeName("value");
                        builder.CloseElement();
                        builder.OpenElement(38, "label");
                        builder.AddAttribute(39, "class", FieldLabelClass);
                        builder.AddContent(40, item.Name);
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    else if (item.Type == "int")
                    {
                        builder.OpenElement(50, "div");
                        builder.AddAttribute(51, "class", "DyFx Gp25 FxWp");
                        AddNumberInput(builder, 52, "Start " + item.Name, item.IntSearchFrom, value => item.IntSearchFrom = value);
                        AddNumberInput(builder, 62, "End " + item.Name, item.IntSearchTo, value => item.IntSearchTo = value);
                        builder.CloseElement();
                    }
                    else if (item.Type == "bool")
                    {
                        builder.OpenElement(80, "div");
                        builder.AddAttribute(81, "class", "DyFx Br1 CrBrTe BrRs4 PgTpBm7 PgLt12");
                        builder.OpenElement(82, "input");
                        builder.AddAttribute(83, "class", "Pg15");
                        builder.AddAttribute(84, "type", "checkbox");
                        builder.AddAttribute(85, "value", "true");
                        builder.AddAttribute(86, "checked", BindConverter.FormatValue(item.BoolSearch));
                        builder.AddAttribute(87, "onchange", EventCallback.Factory.CreateBinder(this, (bool? value) => item.BoolSearch = value, item.BoolSearch));
                        builder.SetUpdatesAttributeName("checked");
                        builder.CloseElement();
                        builder.OpenElement(88, "label");
                        builder.AddAttribute(89, "class", "FxGw1");
                        builder.AddContent(90, item.Name);
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    else if (item.Type == "DateTime")
                    {
                        // The rangeInput ids must equal the ids given to the two AddCalendarInput
                        // calls below. Both are built from "IDfrom_" or "IDto_" plus the row's
                        // display name, so a row named "Date" uses IDfrom_Date and IDto_Date.
                        var calendarOptions =
                            "{\"rangeInput\" : { \"startDateInput\": \"IDfrom_" + item.Name + "\", \"endDateInput\": \"IDto_" + item.Name + "\" }, "
                            + "\"CsNextIcon\" : \"CT-ArrowRightCircleSolid\", \"CsPrevIcon\" : \"CT-ArrowLeftCircleSolid\", "
                            + "\"Width\" : { \"Mobile\": \"70vw\", \"Tablet\": \"250px\", \"Desktop\": \"300px\" }, "
                            + "\"FixedCalendar\" : { \"ScrollDivId\": \"RenderBody\" } } ";

                        builder.OpenElement(100, "div");
                        builder.AddAttribute(101, "class", "DyFx Gp25 FxWp AttributeBasedCalendar");
                        builder.AddAttribute(102, "ot", calendarOptions);
                        AddCalendarInput(builder, 103, "IDfrom_" + item.Name, "TxBxCnAe FtSe12 BrNe ReFs StartInputCalendar PnRe",
                            item.Name + " From", item.DateSearchFrom, value => item.DateSearchFrom = value);
                        AddCalendarInput(builder, 120, "IDto_" + item.Name, "TxBxCnAe FtSe12 BrNe ReFs EndInputCalendar",
                            item.Name + " To", item.DateSearchTo, value => item.DateSearchTo = value);
                        builder.CloseElement();
                    }

                    builder.CloseElement();

                    builder.OpenElement(200, "div");
                    builder.AddAttribute(201, "class", "PgRt5 CrurPr DyFx FxJyCtCr FxAnIsCr");
                    // Each remove icon captures its own row, so RemoveSearchInput gets exactly
                    // that entry.
                    builder.AddAttribute(202, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveSearchInput(item)));
                    builder.AddMarkupContent(203, "<i class=\"CT-DeletePageSolid CrurPr\"></i>");
                    builder.CloseElement();

                    builder.CloseElement();
                }
            }
            builder.CloseElement();

            builder.AddMarkupContent(210, "<div class=\"DyFx FxDnRw FxJyCtCr Wh100p MnTp10\"><div><button type=\"submit\" class=\"Bn Pg5 Br2 CrBrBe CrBdBe80Lt CrBe30Lt HrTmSeo94\">Search</button></div></div>");
        }

        /// <summary>
        /// Takes sequence to sequence+10. The binder converts the typed text to decimal? before
        /// calling setValue.
        /// </summary>
        void AddNumberInput(RenderTreeBuilder builder, int sequence, string caption, decimal? value, Action<decimal?> setValue)
        {
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "class", HalfFieldBoxClass);
            builder.OpenElement(sequence + 2, "input");
            builder.AddAttribute(sequence + 3, "class", SearchInputClass);
            builder.AddAttribute(sequence + 4, "type", "text");
            builder.AddAttribute(sequence + 5, "placeholder", caption);
            builder.AddAttribute(sequence + 6, "value", BindConverter.FormatValue(value));
            builder.AddAttribute(sequence + 7, "onchange", EventCallback.Factory.CreateBinder(this, setValue, value));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.OpenElement(sequence + 8, "label");
            builder.AddAttribute(sequence + 9, "class", FieldLabelClass);
            builder.AddContent(sequence + 10, caption);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Takes sequence to sequence+13, so the bases 103 and 120 use 103–116 and 120–133. The
        /// readonly input is bound through setValue to the row's DateSearchFrom or DateSearchTo.
        /// </summary>
        void AddCalendarInput(RenderTreeBuilder builder, int sequence, string id, string inputClass, string caption, DateTime? value, Action<DateTime?> setValue)
        {
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "class", HalfFieldBoxClass);
            builder.OpenElement(sequence + 2, "input");
            builder.AddAttribute(sequence + 3, "id", id);
            builder.AddAttribute(sequence + 4, "class", inputClass);
            builder.AddAttribute(sequence + 5, "type", "text");
            builder.AddAttribute(sequence + 6, "autocomplete", "off");
            builder.AddAttribute(sequence + 7, "readonly", "readonly");
            builder.AddAttribute(sequence + 8, "placeholder", caption);
            builder.AddAttribute(sequence + 9, "value", BindConverter.FormatValue(value));
            builder.AddAttribute(sequence + 10, "onchange", EventCallback.Factory.CreateBinder(this, setValue, value));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.OpenElement(sequence + 11, "label");
            builder.AddAttribute(sequence + 12, "class", FieldLabelClass);
            builder.AddContent(sequence + 13, caption);
            builder.CloseElement();
            builder.CloseElement();
        }

        #endregion
    }
}
