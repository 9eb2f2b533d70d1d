/*
 * Renders a generic, reflection-driven index page for any model type. It shows a record count, a
 * pager, a page-size selector, a table with one searchable column per visible property, and
 * per-row and bulk actions. Navigation, search and refresh requests go out through EventCallback
 * parameters to the parent, which is expected to reload and pass back a new Model. Row actions
 * call REST endpoints whose route segments start with the runtime type name. They read the ticked
 * rows from the page through JS functions, then ask the parent to refresh through
 * OnBtnInIndexData. Search text typed into column inputs is kept in SearchValues and later
 * converted into a TModel instance by SearchTableWiseData.
 */
using CalteMex.Components.GenericPages;
using CalteMex.Components.SearchData;
using CalteMex.Services;
using PelmeNia;
using PelmeNia.APIDataTransfer;
using PelmeNia.ImagesMethods;
using PelmeNia.ModelValidation;
using PelmeNia.OtherMethods;
using PelmeNia.Pagination;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using CalteMex.Components.Base;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace CalteMex.Components.PosSetupPages.Item
{
    /// <summary>
    /// Generic index grid for TModel. Every per-type route, API client name and property lookup is
    /// derived from typeof(TModel) at runtime, so the same component serves any model that exposes
    /// the expected property names.
    /// </summary>
    public class IndexDataItem<TModel>: BasePage
    {
        /// <summary>
        /// Switches the whole grid between the normal list and the deleted list. The deleted list
        /// swaps the row and bulk buttons for delete/revert ones, hides the full-data CSV download,
        /// and relabels the DeletedOn/DeletedBy columns.
        /// </summary>
        [Parameter] public bool IsDeletedList { get; set; } = false;
        /// <summary>
        /// Holds the record fetched by LoadDetail. While it is null the detail popup renders a
        /// "Loading..." heading instead of GenericDetail.
        /// </summary>
        private TModel DetailModel;
        /// <summary>
        /// Set as a side effect of rendering the DeletedOn/DeletedBy headers in BuildDataTable:
        /// "Deleted" in the deleted list, otherwise "Reverted".
        /// </summary>
        public string deleteORrevert;

        /// <summary>
        /// Runtime name of TModel. For a TModel named Item, the detail request goes to
        /// "Item/Details/{Id}/{compId}" and the edit page to "/edititem/Item/...".
        /// </summary>
        private string ClassName
        {
            get
            {
                return typeof(TModel).Name;
            }
        }

        /// <summary>
        /// Paging data and the current page of rows supplied by the parent. Rendering reads
        /// Model.Paging1 without a null check, so the parent must always provide a Paging1
        /// instance.
        /// </summary>
        [Parameter] public GenericPagingViewModel1<TModel> Model { get; set; } = new GenericPagingViewModel1<TModel>();

        [Parameter] public EventCallback OnBtnInDetail { get; set; }

        /// <summary>
        /// Raised after any successful row or bulk action so the parent can reload the current
        /// list.
        /// </summary>
        [Parameter] public EventCallback OnBtnInIndexData { get; set; }

        [Parameter] public EventCallback ResetSearch { get; set; }

        /// <summary>
        /// Receives a TModel built from the column search inputs, plus the page number, page size
        /// and deleted-list flag to search with.
        /// </summary>
        [Parameter] public EventCallback<TableSearchArgs> TableSearch { get; set; }

        /// <summary>
        /// Receives the requested page number and page size whenever a pager button or the
        /// page-size select is used.
        /// </summary>
        [Parameter] public EventCallback<CsPaging> PaginationPgNo { get; set; }


        /// <summary>
        /// Last page number requested through PaginationPageNo. The EditForm submit reuses it so a
        /// table search stays on that page.
        /// </summary>
        int pagenoselect = 1;
        /// <summary>
        /// Page size used by table searches. PaginationPageNo updates it, and rendering also copies
        /// Model.Paging1.PageRecordSize into it whenever that size appears in PageSizeSelectList.
        /// </summary>
        int pagesize = 25;

        // ✅ Reset search and raise event
        private async Task OnResetClicked()
        {
            // The search type is switched back to "AllList" before the parent is notified, so any
            // re-render shows no search-type badge. The callback is skipped when the parent
            // attached none.
            if (Model?.Paging1 != null)
            {
                Model.Paging1.CurrentSearchType = "AllList";
            }

            if (ResetSearch.HasDelegate)
            {
                await ResetSearch.InvokeAsync();
            }
        }

        /// <summary>
        /// Only PageSize, PageNoSelected and CurrentSearchType are copied into the CsPaging sent to
        /// the parent. The other parameters just mirror the Paging1 fields passed in by GoToPage.
        /// </summary>
        private async Task PaginationPageNo(
         string PaginationDvId, int NetRecord, string DataDvId, int PageSize, int PageNoSelected, string CurrentSearchFormId, string CurrentSearchType)
        {
            // Nothing in this method hides the loader again, so hiding it is left to whatever runs
            // after the parent reloads.
            await JS.InvokeVoidAsync("ShowLoader");

            // Remembered so a later table search from the EditForm submit uses the same page size
            // and page.
            pagesize = PageSize;
            pagenoselect = PageNoSelected;
            Console.WriteLine("SearchType=" + CurrentSearchType);

            // This local named Model hides the component's Model parameter for the rest of the
            // method.
            CsPaging Model = new CsPaging
            {
                PageRecordSize = PageSize,
                PageNumberSelected = PageNoSelected,
                CurrentSearchType = CurrentSearchType
            };
            await PaginationPgNo.InvokeAsync(Model);
        }

        /// <summary>
        /// Runs only after the first render, because the two inputs these calls target must already
        /// exist in the DOM.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (!firstRender)
                return;

            // IxVerifiedOn is the id BuildDataTable gives the search input of a VerifiedOn column
            // ("Ix" + property name). Nothing is attached if TModel has no such visible property.
            await JS.InvokeVoidAsync("CT.CeCr", new
            {
                PpId = new { Id = "IxVerifiedOn" },
                Nt = "CT-ArrowRightCircleSolid",
                Ru = "CT-ArrowLeftCircleSolid",
                Zt = new { Wh = "70vw", Mt = "250px", Hgt = "300px" },
                Au = new { Top = 365, Le = 1 },
                FxTn = "FxCr FtSe10 CrBe",
                Bd = new { El = "RenderBody" }
            });

            // Same set-up for the ActivatedOn column's search input. The option object is passed
            // to the page script unchanged.
            await JS.InvokeVoidAsync("CT.CeCr", new
            {
                PpId = new { Id = "IxActivatedOn" },
                Nt = "CT-ArrowRightCircleSolid",
                Ru = "CT-ArrowLeftCircleSolid",
                Zt = new { Wh = "70vw", Mt = "250px", Hgt = "300px" },
                Au = new { Top = 365, Le = 1 },
                FxTn = "FxCr FtSe10 CrBe",
                Bd = new { El = "RenderBody" }
            });
        }


        /// <summary>
        /// Clipped-data state is reloaded after a star or unstar succeeds so other views can show
        /// the updated starred entries.
        /// </summary>
        [Inject] CalteMex.Services.UserClippedDataService ClippedDataState { get; set; }

        /// <summary>
        /// Incremented after each successful full-data CSV export.
        /// </summary>
        [Inject] CalteMex.Services.UserCsvStateService CsvState { get; set; }

        /// <summary>
        /// Opens the static popup element with id DetailPopUp2 that BuildRenderTree always renders,
        /// then hides the loader that LoadDetail showed.
        /// </summary>
        private async Task ShowDetailPopup()
        {
            var modalOptions = new
            {
                Id = "DetailPopUp2",
                ClStsNo = 0,
                Clsna = new { DyIeBkPp = "ModalCT CrBdWe Pg10 BrRs20 Wh95vw Sl:Wh70vw Mm:Wh60vw Ht95vh PnRe BxSwCrGy Br1 CrBrTe PnRe MnLtAo MnRtAo MnTp20" }
            };

            await JS!.InvokeVoidAsync("CT.CePp", modalOptions);
            await JS!.InvokeVoidAsync("HideLoader");

        }


        /// <summary>
        /// Fetches one record by Id and company and shows it in the detail popup. Failures end with
        /// the loader hidden and an error popup or message.
        /// </summary>
        private async Task LoadDetail(string compId, string Id)
        {
            try
            {
                // The loader stays up until ShowDetailPopup or one of the failure branches hides
                // it.
                await JS!.InvokeVoidAsync("ShowLoader");
                var client = await ApiFactory.CreateClient(GetApiName(ClassName));
                // ResponseHeadersRead returns once the headers arrive, so the body is read as a
                // stream below instead of being buffered first.
                HttpResponseMessage response = await client.GetAsync($"{ClassName}/Details/{Id}/{compId}", HttpCompletionOption.ResponseHeadersRead);
                // The body is read before the status check so the same stream can be parsed either
                // as TModel or as an error Response.
                var content = await response.Content.ReadAsStreamAsync();
                if (response.IsSuccessStatusCode)
                {
                    // Property names are matched case-insensitively, so camelCase JSON still fills
                    // PascalCase properties.
                    var fetchModel = await JsonSerializer.DeserializeAsync<TModel>(
                        content,
                        new JsonSerializerOptions
                        {
                            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                            PropertyNameCaseInsensitive = true
                        });

       
                    // Setting DetailModel switches the popup content from "Loading..." to the
                    // GenericDetail component on the next render.
                    DetailModel = fetchModel;

                    // Queues a render, then waits 50 ms before opening the popup so the detail
                    // markup is in place when the script shows it.
                    await InvokeAsync(StateHasChanged);
                    await Task.Delay(50);

                    await ShowDetailPopup();
                    StateHasChanged();
                }
                else
                {
                    // Failure bodies are read as a Response whose Message is matched against known
                    // codes. An unknown or missing Message falls through to the generic error
                    // popup.
                    Response responsemsg =
                        await JsonSerializer.DeserializeAsync<Response>(
                            content,
                            new JsonSerializerOptions
                            {
                                DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                                PropertyNameCaseInsensitive = true
                            });

                    await JS.InvokeVoidAsync("HideLoader");
                    // "GlobalItem" marks a system entry, which the UI reports as not changeable.
                    if (responsemsg?.Message == "GlobalItem")
                    {
                        await JS.InvokeVoidAsync("ErrorMessage", "Sytem Entry, Can't be Changed !");
                    }

                    else if (responsemsg?.Message == "NotFound")
                    {
                        await JS.InvokeVoidAsync("ErrorMessage", "Entry Could not be Found !");
                    }
                    else
                    {
                        await JS.InvokeVoidAsync("PopUpError");
                    }
                }
            }
            catch
            {
                // Any exception, including a body that is not valid JSON, ends here. The loader is
                // hidden so the page is not left blocked.
                await JS.InvokeVoidAsync("HideLoader");
                await JS.InvokeVoidAsync("PopUpError");
            }
        }

        /// <summary>
        /// Builds a TModel filter from the column search inputs and hands it to the parent with the
        /// paging values. The submit path passes the remembered page; the search button always
        /// passes page 1.
        /// </summary>
        private async Task SearchTableWiseData(int PageRecordSize, int PageNumberSelected, bool IsDeletedList)
        {
            await JS.InvokeVoidAsync("ShowLoader");

            // Needs TModel to have a public parameterless constructor;
            // Activator.CreateInstance<TModel> throws otherwise.
            var searchModel = Activator.CreateInstance<TModel>();

            // Only properties that already have a SearchValues key are filled. Keys are created in
            // BuildDataTable for visible columns only, so hidden or ignored properties stay at
            // their defaults.
            foreach (var prop in typeof(TModel).GetProperties())
            {
                if (SearchValues.ContainsKey(prop.Name))
                {
                    var raw = SearchValues[prop.Name];

                    // 1. Skip if empty
                    if (string.IsNullOrWhiteSpace(raw))
                    {
                        // If Nullable<T> → leave it null
                        if (Nullable.GetUnderlyingType(prop.PropertyType) != null)
                            prop.SetValue(searchModel, null);

                        // A blank input leaves the property at its default; Nullable<T> properties
                        // are set to null explicitly.
                        continue; // skip conversion
                    }

                    object? value = null;
                    // Nullable wrappers are unwrapped so "int?" is parsed like "int". The boxed
                    // int is then assignable to the nullable property.
                    var targetType = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;

                    // A conversion or assignment error on one property is reported and the loop
                    // continues with the next property.
                    try
                    {
                        if (targetType == typeof(string))
                        {
                            value = raw;
                        }
                        else if (targetType == typeof(int))
                        {
                            // Unparsable numbers become 0 instead of failing. For example, "12a"
                            // sets 0 and "12" sets 12.
                            value = int.TryParse(raw, out var result) ? result : 0;
                        }
                        else if (targetType == typeof(decimal))
                        {
                            value = decimal.TryParse(raw, out var result) ? result : 0m;
                        }
                        else if (targetType == typeof(DateTime))
                        {
                            // Uses the current culture's date parsing. Text that cannot be parsed
                            // becomes DateTime.MinValue.
                            value = DateTime.TryParse(raw, out var result) ? result : DateTime.MinValue;
                        }
                        else if (targetType == typeof(bool))
                        {
                            // "1"/"0" are accepted first, then "true"/"false" in any case. Any
                            // other text, such as "yes", becomes false.
                            if (raw == "1")
                                value = true;
                            else if (raw == "0")
                                value = false;
                            else
                                value = bool.TryParse(raw, out var result) ? result : false;
                        }
                        else
                        {
                            // Other property types get the raw string. If the property type cannot
                            // take a string, SetValue throws and the catch below reports it.
                            value = raw; // fallback: keep as string
                        }

                        prop.SetValue(searchModel, value);
                    }
                    catch (Exception ex)
                    {
                        await JS.InvokeVoidAsync("ErrorMessage", $"Type conversion failed for {prop.Name}: {ex.Message}");
                    }
                }
            }

            // Always set CompId
            var compIdProp = typeof(TModel).GetProperty("CompId");
            // CompId is set from the current company whatever the user typed, when TModel has such
            // a property. The value must match the property's type or SetValue throws.
            compIdProp?.SetValue(searchModel, comp.Id);

            // The parent performs the actual search request and supplies the new Model.
            await TableSearch.InvokeAsync(new TableSearchArgs
            {
                Model = searchModel,
                PageNumberSelected = PageNumberSelected,
                PageRecordSize = PageRecordSize,
                IsDeletedList = IsDeletedList
            });
        }

        // Do not display properties marked with ListFieldIgnore or ListFieldHidden attributes
        private PropertyInfo[] VisibleProps =>
        typeof(TModel).GetProperties()
        .Where(p => p.GetCustomAttribute<ListFieldIgnoreAttribute>() == null
        && p.GetCustomAttribute<ListFieldHiddenAttribute>() == null)
      .ToArray();

        /// <summary>
        /// Writes the checkbox state into an IsSelected property on every row of the current page.
        /// Nothing happens when TModel has no writable IsSelected. The cast expects the event value
        /// to be a bool.
        /// </summary>
        private void SelectAllRows(ChangeEventArgs e)
        {
            var isChecked = (bool)e.Value;

            foreach (var item in Model.Data1)
            {
                var prop = typeof(TModel).GetProperty("IsSelected");
                if (prop != null && prop.CanWrite)
                    prop.SetValue(item, isChecked);
            }
        }

        /// <summary>
        /// Opens the bulk edit page for the rows ticked in the table. Doing nothing is the only
        /// response to an empty selection.
        /// </summary>
        private async Task EditBulk()
        {
            // The page script returns the ids of the ticked row checkboxes. The Blazor side keeps
            // no selection state of its own.
            var selectedRows = await JS.InvokeAsync<List<string>>("getSelectedRows");

            // If nothing is selected, stop
            if (selectedRows == null || selectedRows.Count == 0)
            {
                return;
            }

            // Ids travel as one comma-separated query value. For example, rows 4 and 9 give
            // "?ids=4,9".
            string Ids = String.Join(",", selectedRows);
            Nav.NavigateTo($"/editbulk/{ClassName}/{comp.Id}?ids={Ids}");
        }

        public object PagedResult { get; set; } // runtime list holder
        private readonly BuildPagingModelForBlazorHelper _pagingHelper = new();
        /// <summary>
        /// Search text per property name, bound two-way to the header inputs. An empty string means
        /// "no filter" for that column.
        /// </summary>
        private Dictionary<string, string> SearchValues = new();

        /// <summary>
        /// Stars or unstars either the single row given by idValue or, when idValue is blank, every
        /// row ticked in the table. On success the list and the clipped-data state are refreshed.
        /// </summary>
        private async Task StarUnstarAction(string type, string idValue, string name, string compId)
        {
            // Maps each id to its display name. The star request sends both; the unstar request
            // sends only the ids.
            var selectedRows = new Dictionary<string, string>();
            // Both branches of the type check below overwrite this before the request is posted.
            string Url = "No"; //No value, if no api action is called

            // Row buttons pass their own id and name; the bulk buttons pass an empty id so the
            // selection is read from the page instead.
            if (!String.IsNullOrWhiteSpace(idValue))
            {
                // A null name is stored as an empty string so the dictionary holds no null values.
                selectedRows.Add(idValue, name ?? string.Empty);
            }                
            else
            {
                // Multi-selected row
                var selectedRows1 = await JS.InvokeAsync<Dictionary<string, string>>("getStarUnstarSelectedRows");

                // If nothing is selected, show a message and stop
                if (selectedRows1 == null || selectedRows1.Count == 0)
                {
                    await JS.InvokeVoidAsync("PopUpError");
                    return;
                }
                
                Console.WriteLine(selectedRows1.Count);
                // The dictionary from the page script replaces the empty one, keyed by row id.
                selectedRows = selectedRows1;
            }

            StarUnstar starUnstar = new StarUnstar();
            // Requests go out with the current user id as CreatedBy.
            starUnstar.CreatedBy = UserId;

            // Any type other than "star" is handled as unstar.
            if (type == "star")
            {
                starUnstar.Id = selectedRows;
                // Host is the app base address without its trailing slash. Together with
                // ControllerName it travels with the starred ids.
                starUnstar.Host = Nav.BaseUri.TrimEnd('/');
                starUnstar.ControllerName = ClassName;
                Url = "UserClip/MarkStar";
            }
            else
            {
                // Unstarring needs only the ids; names are dropped.
                starUnstar.UnStarId = selectedRows.Keys.ToList();
                Url = "UserClip/UnMarkStar";
            }

            // For serialization of list into API
            var client = await ApiFactory.CreateClient(GetApiName(ClassName));
            // The client is named after the model's API, while the path is fixed under UserClip.
            var response = await client.PostAsJsonAsync(Url, starUnstar);

            if (response.IsSuccessStatusCode)
            {
                // The parent reload runs before the success popup and the clipped-data reload, so
                // the list reflects the new star marks.
                await OnBtnInIndexData.InvokeAsync();

                await JS.InvokeVoidAsync("PopUpSuccess");

                // Reloaded for the signed-in user so other views that read clipped data see the
                // change.
                await ClippedDataState.LoadAsync(AuthContext.UserId);
            }
            else
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }

        /// <summary>
        /// Sends the ticked ids to one of three bulk endpoints, chosen by ActionType. It asks for
        /// no confirmation, and an empty selection silently does nothing.
        /// </summary>
        private async Task VerifyUnverifyActiveInactiveBulk(string compId, string ActionType)
        {
            var selectedRows = await JS.InvokeAsync<List<string>>("getSelectedRows");

            // If nothing is selected, stop
            if (selectedRows == null || selectedRows.Count == 0)
            {
                return;
            }

            // Joining and re-splitting gives the same list, except that an id containing a comma
            // would be split into two.
            string Ids = String.Join(",", selectedRows);
            var selectedIdList = Ids.Split(',').ToList();

            var client = await ApiFactory.CreateClient(GetApiName(ClassName));

            // "verify", "unverify" and any other unmatched value use VerifyUnverifySelected.
            // ActionType is still sent in the query so the server can tell which direction is
            // meant.
            string actionname = "VerifyUnverifySelected"; //default
            // For example, "inactive" maps to ActiveInactiveSelected with ActionType=inactive in
            // the query.
            if (ActionType == "active" || ActionType == "inactive")
            {
                actionname = "ActiveInactiveSelected";
            }
            // "deletetemp" maps to the same endpoint DeleteTempBulk posts to.
            if (ActionType == "deletetemp")
            {
                actionname = "DeleteSelectedTemp";
            }

            // For serialization of list into API
            var response = await client.PostAsJsonAsync($"{ClassName}/{actionname}?compId={compId}&ActionType={ActionType}", selectedIdList);

            // Only success or failure is reported; the failure body is not inspected here.
            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();

                await JS.InvokeVoidAsync("PopUpSuccess");
            }
            else
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }

        /// <summary>
        /// Moves the ticked rows of the normal list to the deleted list through DeleteSelectedTemp.
        /// It asks for no confirmation, and an empty selection does nothing.
        /// </summary>
        private async Task DeleteTempBulk(string compId)
        {
            var selectedRows = await JS.InvokeAsync<List<string>>("getSelectedRows");

            // If nothing is selected, stop
            if (selectedRows == null || selectedRows.Count == 0)
            {
                return;
            }

            string Ids = String.Join(",", selectedRows);
            var selectedIdList = Ids.Split(',').ToList();

            var client = await ApiFactory.CreateClient(GetApiName(ClassName));

            // For serialization of list into API
            var response = await client.PostAsJsonAsync($"{ClassName}/DeleteSelectedTemp?compId=" + compId, selectedIdList);
            // The body is read before the status check so ReadFailureAsync can parse it on
            // failure.
            var content = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();

                await JS.InvokeVoidAsync("PopUpSuccess");
            }
            else
            {
                // The parsed failure message picks one of three user messages, with the generic
                // error popup for anything else or a null result.
                var responsemsg = await ReadFailureAsync(content);

                // "DeleteStop" and "VerifedItem" are matched exactly as written; the server must
                // send these spellings.
                if (responsemsg?.Message == "DeleteStop")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry, Can't be Del !");
                }
                else if (responsemsg?.Message == "VerifedItem")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry, Can't be Del ! One of the Reason:- Entry is Active or Verified or System Entry!");
                }

                else if (responsemsg?.Message == "NotFound")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry Could not be Found !");
                }
                else
                {
                    await JS.InvokeVoidAsync("PopUpError");
                }
            }
        }

        /// <summary>
        /// Exports every record of the current company to a CSV stored by the file API, then starts
        /// a browser download from the resulting URL. It is shown only to users with an extract
        /// role, outside the deleted list.
        /// </summary>
        public async Task AllDownloadCsv()
        {
            // The notice is shown before any request, so it appears even when the export then
            // fails.
            await JS.InvokeVoidAsync(
    "SuccessMessage",
    "CSV download started. Click the icon next to the Company Name to re-download within 24 hours."
    );


            var timezone = new CountryTime();
            // The country's local time is formatted with commas, underscores and dashes only, so
            // the timestamp is usable inside a file name.
            string CsvCreateDT = Convert.ToDateTime(timezone.GetTime(Country)).ToString("dd,MMM,yyyy_HH-mm-ss");

            var client = await ApiFactory.CreateClient(GetApiName(ClassName));
            // The zeros and false are fixed route values for this request; the result is read
            // below as a paged result holding the full list.
            var response = await client.GetAsync($"{ClassName}/Index/{comp.Id}/{0}/{0}/false"); // version without HttpCompletionOption
            // Only this failure is handled; the steps below have no try/catch.
            if (!response.IsSuccessStatusCode)
            {
                await JS.InvokeVoidAsync("PopUpError");
                return;
            }
            // The paged result type is built from ModelType at runtime because the element type is
            // known only as a Type value.
            var content = await response.Content.ReadAsStreamAsync();

            // Use reflection to get GenericPagedResult<ModelType> dynamically
            var pagedType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);

            // Deserialize JSON into the dynamic paged type
            var pagedResult = await JsonSerializer.DeserializeAsync(content, pagedType,
                new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

            // Access the ListDataResult property via reflection
            dynamic listDataResult = pagedType.GetProperty("ListDataResult").GetValue(pagedResult);

            // Combines type name, timestamp, user name and five GUID characters. For Item and user
            // "u1" this gives "Item_<timestamp>_u1" followed by 5 hex characters and ".csv", which
            // keeps repeated exports distinct.
            string fileName = ClassName + "_" + CsvCreateDT + "_" + UserName + System.Guid.NewGuid().ToString().Substring(0, 5) + ".csv";

            // The uploader is given the same API factory so it can create its own client.
            JaltaLia UploadFiles = new JaltaLia(ApiFactory);

            string path = "";

            // The list is passed as dynamic, so the upload overload is chosen at runtime from the
            // list's actual type.
            Task<string> TUploadAuthImages = UploadFiles.GenericUploadAuthFiles(listDataResult, fileName, UserId);

            // Waiting on the single task gives the same result as awaiting it directly. Result is
            // then read without blocking.
            await Task.WhenAll(TUploadAuthImages);


            // Check results
            if (TUploadAuthImages.Result == "Done")
            {
                // The download URL is the image/file base path plus the CSV folder and the
                // generated file name.
                path = APIImageNFilePath.ImagePath() + "/Images/CsvFiles/" + fileName;
                await JS.InvokeVoidAsync("downloadFileFromUrl", path);

                // Only a successful export increments the CSV counter.
                CsvState.Increment();
            }
            else
            {
                // Any upload result other than "Done" is treated as failure.
                await JS.InvokeVoidAsync("ErrorMessage", "Error on Downloading Csv File!");
            }
        }

        /// <summary>
        /// Deletes the ticked rows of the deleted list through DeleteSelected, after a confirmation
        /// prompt. Unlike DeleteTempBulk, this path asks first.
        /// </summary>
        private async Task DeleteBulk(string compId)
        {
            bool confirmed = await JS.InvokeAsync<bool>(
                "ShowConfirmationPopUp",
                "Are you sure?",
                "To delete the selected entries!"
            );

            // The prompt comes before the selection is read, so cancelling never touches the
            // selection.
            if (!confirmed) return;

            // An empty selection after confirming returns without any message.
            var selectedRows = await JS.InvokeAsync<List<string>>("getSelectedRows");

            // If nothing is selected, stop
            if (selectedRows == null || selectedRows.Count == 0)
            {
                return;
            }

            string Ids = String.Join(",", selectedRows);
            var selectedIdList = Ids.Split(',').ToList();

            var client = await ApiFactory.CreateClient(GetApiName(ClassName));

            // For serialization of list into API
            var response = await client.PostAsJsonAsync($"{ClassName}/DeleteSelected?compId=" + compId, selectedIdList);
            // Read before the status check so the failure branch can parse the server's message.
            var content = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();

                await JS.InvokeVoidAsync("PopUpSuccess");
            }
            else
            {
                // Same message mapping as DeleteTempBulk: DeleteStop, VerifedItem and NotFound,
                // else the generic popup.
                var responsemsg = await ReadFailureAsync(content);

                if (responsemsg?.Message == "DeleteStop")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry, Can't be Del !");
                }
                else if (responsemsg?.Message == "VerifedItem")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry, Can't be Del ! One of the Reason:- Entry is Active or Verified or System Entry!");
                }

                else if (responsemsg?.Message == "NotFound")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry Could not be Found !");
                }
                else
                {
                    await JS.InvokeVoidAsync("PopUpError");
                }
            }
        }

        /// <summary>
        /// Moves the ticked rows out of the deleted list through RevertSelected, after a
        /// confirmation prompt.
        /// </summary>
        private async Task RevertBulk(string compId)
        {
            bool confirmed = await JS.InvokeAsync<bool>(
                "ShowConfirmationPopUp",
                "Are you sure?",
                "To Revert the selected entries!"
            );

            if (!confirmed) return;

            // As in DeleteBulk, an empty selection after confirming ends silently.
            var selectedRows = await JS.InvokeAsync<List<string>>("getSelectedRows");

            // If nothing is selected, stop
            if (selectedRows == null || selectedRows.Count == 0)
            {
                return;
            }

            string Ids = String.Join(",", selectedRows);
            var selectedIdList = Ids.Split(',').ToList();

            var client = await ApiFactory.CreateClient(GetApiName(ClassName));

            // For serialization of list into API
            var response = await client.PostAsJsonAsync($"{ClassName}/RevertSelected?compId=" + compId, selectedIdList);
            // Read up front so the failure branch can inspect the message.
            var content = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();

                await JS.InvokeVoidAsync("PopUpSuccess");
            }
            else
            {
                var responsemsg = await ReadFailureAsync(content);

                // Only NotFound gets its own message on revert; every other failure shows the
                // generic popup.
                if (responsemsg?.Message == "NotFound")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry Could not be Found !");
                }
                else
                {
                    await JS.InvokeVoidAsync("PopUpError");
                }
            }
        }

        /// <summary>
        /// Deletes one row from the deleted list after confirmation, using a GET request with the
        /// id and company in the path.
        /// </summary>
        private async Task DeleteSingle(string compId, string Id)
        {
            // The try also covers the confirmation prompt, so a failed JS call shows the error
            // popup instead of escaping the click handler.
            try
            {
                // Ask for confirmation
                if (!await JS.InvokeAsync<bool>(
                        "ShowConfirmationPopUp",
                        "Are you sure?",
                        "To Delete This Entry!"))
                {
                    return; // user cancelled
                }

                var client = await ApiFactory.CreateClient(GetApiName(ClassName));
                // No loader is shown for single-row actions, so none is hidden in any branch.
                HttpResponseMessage response = await client.GetAsync($"{ClassName}/DeleteSingle/{Id}/{compId}");
                // The body is read before the status check so the failure branch can deserialize
                // it.
                var content = await response.Content.ReadAsStreamAsync();

                if (response.IsSuccessStatusCode)
                {
                    await OnBtnInIndexData.InvokeAsync();
                    await JS.InvokeVoidAsync("PopUpSuccess");
                }
                else
                {
                    // Unlike the bulk paths, the error body is deserialized inline. A body that is
                    // not JSON throws into the catch below.
                    Response responsemsg = await JsonSerializer.DeserializeAsync<Response>(
                        content,
                        new JsonSerializerOptions
                        {
                            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                            PropertyNameCaseInsensitive = true
                        });

                    // Verified or active entries are reported separately from missing ones.
                    if (responsemsg?.Message == "VerifedItem")
                    {
                        await JS.InvokeVoidAsync("ErrorMessage", "This Entry is Verified or Activated!");
                    }
                    else if (responsemsg?.Message == "NotFound")
                    {
                        await JS.InvokeVoidAsync("ErrorMessage", "This Entry Can't be Founded!");
                    }
                    else if (responsemsg?.Message == "DeleteStop" || responsemsg?.Message == "GlobalItem")
                    {
                        // DeleteStop and GlobalItem share the system-entry message.
                        await JS.InvokeVoidAsync("ErrorMessage", "Sytem Entry, Can't be Del !");
                    }
                    else
                    {
                        await JS.InvokeVoidAsync("PopUpError");
                    }
                }
            }
            catch
            {
                // Covers network failures, JSON errors and JS interop errors alike.
                await JS.InvokeVoidAsync("PopUpError");
            }
        }

        /// <summary>
        /// Reverts one row from the deleted list after confirmation, mirroring DeleteSingle with
        /// the RevertSingle endpoint.
        /// </summary>
        private async Task RevertSingle(string compId, string Id)
        {
            try
            {
                // Ask for confirmation
                if (!await JS.InvokeAsync<bool>(
                        "ShowConfirmationPopUp",
                        "Are you sure?",
                        "To Revert This Entry!"))
                {
                    return; // user cancelled
                }

                var client = await ApiFactory.CreateClient(GetApiName(ClassName));
                // GET with the id and company in the path, like the other single-row calls.
                HttpResponseMessage response = await client.GetAsync($"{ClassName}/RevertSingle/{Id}/{compId}");
                var content = await response.Content.ReadAsStreamAsync();

                if (response.IsSuccessStatusCode)
                {
                    await OnBtnInIndexData.InvokeAsync();
                    await JS.InvokeVoidAsync("PopUpSuccess");
                }
                else
                {
                    // On failure the body is parsed as a Response; a non-JSON body throws into the
                    // catch.
                    Response responsemsg = await JsonSerializer.DeserializeAsync<Response>(
                        content,
                        new JsonSerializerOptions
                        {
                            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                            PropertyNameCaseInsensitive = true
                        });                    
                    {
                        // Only NotFound is mapped on revert; everything else falls to the generic
                        // popup.
                        if (responsemsg?.Message == "NotFound")
                        {
                            await JS.InvokeVoidAsync("ErrorMessage", "This Entry Can't be Founded!");
                        }
                        else
                        {
                            await JS.InvokeVoidAsync("PopUpError");
                        }
                    }
                }
            }
            catch
            {
                // The catch covers HTTP, JSON and JS interop failures alike.
                await JS.InvokeVoidAsync("PopUpError");
            }
        }

        /// <summary>
        /// Any one of the three roles is enough. It gates both the full-data and the current-page
        /// CSV buttons.
        /// </summary>
        private bool CanExtractData =>
            AuthContext.IsInRole("DataExtract") || AuthContext.IsInRole("Owner") || AuthContext.IsInRole("Administrator");

        /// <summary>
        /// Builds the JSON options string that the page script reads from the "ot" attribute. The
        /// text is inserted without escaping, so callers pass text with no double quotes or
        /// backslashes.
        /// </summary>
        private static string ToolTip(string text)
        {
            // For "Reset" the result starts {"Tt":"Reset", "Pn":"Auto", ... and closes with an
            // empty Fixed object.
            return "{\"Tt\":\"" + text + "\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}";
        }

        /// <summary>
        /// Re-requests the list for pageNo with every other paging value taken unchanged from
        /// Model.Paging1.
        /// </summary>
        private Task GoToPage(int pageNo)
        {
            return PaginationPageNo(Model.Paging1.PaginationDvId, Model.Paging1.NetRecords, Model.Paging1.DataDvId,
                Model.Paging1.PageRecordSize, pageNo, Model.Paging1.CurrentSearchFormId, Model.Paging1.CurrentSearchType);
        }

        /// <summary>
        /// Reloads the plain index route for this type and company, which leaves both the deleted
        /// list and any active search.
        /// </summary>
        private void NavigateToIndex()
        {
            Nav.NavigateTo($"/indexitem/{ClassName}/{comp.Id}?module={LayoutState.ActiveModule}");
        }

        /// <summary>
        /// Builds the toolbar, pager, page-size select, data table and detail popup by hand. Blazor
        /// diffs frames by sequence number, so each call site keeps a fixed number and calls inside
        /// loops reuse the same numbers on every pass.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Shared by all search-type badges so they look the same.
            const string searchTypeButtonClass = "BrRs21 PgTpBm3 PgLtRt5 FtSe16 FtWt400 Br2 CrBrTt CrBdTe80Lt CrBk BxSwFgCrGy MnRt5 DyIeFx WeSeNoWp HrTmSeo94";

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "CrBdWe Wh100p BrTp3 Br1 CrBrTe PgLtRt10 PgTpBm10 BrRs10");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "id", "CommonPg");
            builder.AddAttribute(4, "class", "MnBm3 Wh100p OwXAo Pg10 Mm:Pg0 Le:Pg0");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "DyFx Wh100p Gp5");

            // Record count
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "DyIeBk");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "LtSeNe DyFx Mn0 Pg0");
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "Br1 CrBrTe80Lt DyFx Pg0 BrRs5 TePgBn");
            builder.OpenElement(13, "a");
            builder.AddAttribute(14, "class", "PgTpBm3 PgLtRt5 FtSe18 FtWt400");
            builder.AddAttribute(15, "href", "#");
            builder.AddMarkupContent(16, "<i class=\"CT-DataBaseTwoLineSolid\"></i>&nbsp;");
            // Total matching records from the server, not the number of rows on this page.
            builder.AddContent(17, Model.Paging1.NetRecords);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Download all data
            if (!IsDeletedList && CanExtractData)
            {
                // Full-data export is offered only outside the deleted list and only to extract
                // roles.
                builder.OpenElement(18, "div");
                builder.AddAttribute(19, "class", "DyIeBk VwOyDp");
                builder.OpenElement(20, "div");
                builder.AddAttribute(21, "class", "LtSeNe DyFx Mn0 Pg0 CrurPr");
                builder.OpenElement(22, "div");
                builder.AddAttribute(23, "id", "AllDownloadExcelBtn");
                builder.AddAttribute(24, "class", "Br1 CrBrTe80Lt DyFx Pg0 BrRs5 TePgBn ToolTipButton PnRe");
                // The "ot" attribute carries the tooltip options built by ToolTip.
                builder.AddAttribute(25, "ot", ToolTip("Download All Data in Csv"));
                // Wired through EventCallback so the component re-renders after AllDownloadCsv
                // finishes.
                builder.AddAttribute(26, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AllDownloadCsv));
                builder.AddMarkupContent(27, "<i class=\"CT-ExcelDownloadLine PgTpBm6 PgLtRt8 FtSe18\"></i>");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            // Current list type
            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "DyIeBk");
            if (IsDeletedList)
            {
                // The deleted-list badge leaves that list by navigating to the plain index, not by
                // resetting the search.
                builder.OpenElement(30, "button");
                builder.AddAttribute(31, "type", "button");
                // Badge ids combine the current search type with "-BnID", for example
                // "DateList-BnID".
                builder.AddAttribute(32, "id", Model.Paging1.CurrentSearchType + "-BnID");
                builder.AddAttribute(33, "class", searchTypeButtonClass);
                builder.AddAttribute(34, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, NavigateToIndex));
                builder.AddMarkupContent(35, "Deleted Data &nbsp;<i class=\"CT-CrossCircelSolid PgTp2\"></i>");
                builder.CloseElement();
            }
            // The search badges test CurrentSearchType independently; each clears its search
            // through OnResetClicked.
            if (Model.Paging1.CurrentSearchType == "DateList")
            {
                builder.OpenElement(36, "button");
                builder.AddAttribute(37, "type", "button");
                builder.AddAttribute(38, "id", Model.Paging1.CurrentSearchType + "-BnID");
                builder.AddAttribute(39, "class", searchTypeButtonClass);
                builder.AddAttribute(40, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnResetClicked));
                builder.AddMarkupContent(41, "Date Search &nbsp;<i class=\"CT-CrossCircelSolid PgTp2\"></i>");
                builder.CloseElement();
            }
            if (Model.Paging1.CurrentSearchType == "TableList")
            {
                builder.OpenElement(42, "button");
                builder.AddAttribute(43, "type", "button");
                builder.AddAttribute(44, "id", Model.Paging1.CurrentSearchType + "-BnID");
                builder.AddAttribute(45, "class", searchTypeButtonClass);
                builder.AddAttribute(46, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnResetClicked));
                builder.AddMarkupContent(47, "Table Search &nbsp;<i class=\"CT-CrossCircelSolid PgTp2\"></i>");
                builder.CloseElement();
            }
            if (Model.Paging1.CurrentSearchType == "FilterList")
            {
                builder.OpenElement(48, "button");
                builder.AddAttribute(49, "type", "button");
                builder.AddAttribute(50, "id", Model.Paging1.CurrentSearchType + "-BnID");
                builder.AddAttribute(51, "class", searchTypeButtonClass);
                builder.AddAttribute(52, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnResetClicked));
                builder.AddMarkupContent(53, "Filter Search &nbsp;<i class=\"CT-CrossCircelSolid PgTp2\"></i>");
                builder.CloseElement();
            }
            // Closes the badge container; an "AllList" search type renders no badge in it.
            builder.CloseElement();
            builder.AddMarkupContent(54, "\n");

            // Page buttons
            builder.OpenElement(55, "div");
            builder.AddAttribute(56, "class", "FxGw1 DyFx FxJyCtFxEd");
            builder.OpenElement(57, "div");
            builder.AddAttribute(58, "class", "DyIeBk");
            builder.OpenElement(59, "div");
            builder.AddAttribute(60, "class", "LtSeNe DyFx Mn0 Pg0");
            // The previous link uses PageNumberSelected - 1 and relies on the server flag to hide
            // it on the first page.
            if (Model.Paging1.ShowPagePreviousLink)
            {
                // Copied into a local so the click lambda keeps this render's value.
                int previousPage = Model.Paging1.PageNumberSelected - 1;
                builder.OpenElement(61, "div");
                builder.AddAttribute(62, "class", "Br1 CrBrTe80Lt DyFx Pg0 MnRt3 BrRs5 TePgBn");
                builder.OpenElement(63, "a");
                builder.AddAttribute(64, "class", "PgTp5 PgLtRt10 FtSe18 FtWt400");
                builder.AddAttribute(65, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => GoToPage(previousPage)));
                builder.AddMarkupContent(66, "<i class=\"CT-ArrowLeftCircleSolid\"></i>");
                builder.CloseElement();
                builder.CloseElement();
            }
            // Draws PageSelectButtonCount numbered buttons from PageStartNumber. For example,
            // start 6 and count 5 give 6 to 10, with the selected page highlighted.
            for (int c = 0; c < Model.Paging1.PageSelectButtonCount; c++)
            {
                // Declared inside the loop so each lambda captures its own page number. Capturing
                // the shared loop variable c would make every button use the value c holds after
                // the loop ends.
                int pageno = Model.Paging1.PageStartNumber + c;
                bool isCurrentPage = pageno == Model.Paging1.PageNumberSelected;
                builder.OpenElement(67, "div");
                builder.AddAttribute(68, "class", isCurrentPage
                    ? "Br1 CrBrTe80Lt DyFx Pg0 MnRt3 BrRs5 TePgBn TePgBnAe"
                    : "Br1 CrBrTe80Lt DyFx Pg0 MnRt3 BrRs5 TePgBn");
                builder.OpenElement(69, "a");
                builder.AddAttribute(70, "class", "PgTpBm3 PgLtRt10 FtSe18 FtWt400");
                // Every numbered button goes through GoToPage, so only the page number changes.
                builder.AddAttribute(71, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => GoToPage(pageno)));
                builder.AddContent(72, pageno);
                builder.CloseElement();
                builder.CloseElement();
            }
            // The next link uses PageNumberSelected + 1 and relies on the server flag to hide it
            // on the last page.
            if (Model.Paging1.ShowPageNextLink)
            {
                int nextPage = Model.Paging1.PageNumberSelected + 1;
                builder.OpenElement(79, "div");
                builder.AddAttribute(80, "class", "Br1 CrBrTe80Lt DyFx Pg0 MnRt3 BrRs5 TePgBn");
                builder.OpenElement(81, "a");
                builder.AddAttribute(82, "class", "PgTp5 PgLtRt10 FtSe18 FtWt400");
                builder.AddAttribute(83, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => GoToPage(nextPage)));
                builder.AddMarkupContent(84, "<i class=\"CT-ArrowRightCircleSolid\"></i>");
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(85, "\n");

            // Current page download and page size
            builder.OpenElement(86, "div");
            builder.AddAttribute(87, "class", "FxGw1 DyFx FxJyCtFxEd");
            builder.OpenElement(88, "div");
            builder.AddAttribute(89, "class", "DyIeBk MnRt3 VwOyDp");
            // Exports only the rows currently in the table; it needs the same roles as the full
            // export.
            if (CanExtractData)
            {
                builder.OpenElement(90, "div");
                builder.AddAttribute(91, "class", "LtSeNe DyFx Mn0 Pg0 CrurPr");
                builder.OpenElement(92, "div");
                builder.AddAttribute(93, "id", "DownloadExcel");
                builder.AddAttribute(94, "class", "Br1 CrBrTe80Lt DyFx Pg0 BrRs5 TePgBn ToolTipButton PnRe");
                builder.AddAttribute(95, "ot", ToolTip("Download Current Page Csv"));
                // A plain string here becomes an inline DOM handler, not a Blazor event.
                // "IndexTable" must match the table id set in BuildDataTable.
                builder.AddAttribute(96, "onclick", "DownloadCsv('" + Model.Paging1.CurrentControllerName + "-Data','IndexTable');");
                builder.AddMarkupContent(97, "<i class=\"CT-ExcelSolid PgTpBm6 PgLtRt8 FtSe18\"></i>");
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.AddMarkupContent(98, "\n");
            builder.OpenElement(99, "div");
            builder.AddAttribute(100, "class", "DyIeBk");
            builder.OpenElement(101, "div");
            builder.AddAttribute(102, "class", "TxBxCnAeCr");
            builder.OpenElement(103, "select");
            builder.AddAttribute(104, "style", "width:max-content;");
            builder.AddAttribute(105, "type", "text");
            builder.AddAttribute(106, "class", "TxBxCnAe CrBrTe80Lt PgTpBm4 PgLtRt3");
            // BindConverter formats the int the same way the binder below parses it back.
            builder.AddAttribute(107, "value", BindConverter.FormatValue(Model.Paging1.PageRecordSize));
            // Changing the page size also jumps to page 1, because the current page number may not
            // exist at the new size.
            builder.AddAttribute(108, "onchange", EventCallback.Factory.CreateBinder<int>(this, async value =>
            {
                // Written into Model before GoToPage so the request reads the new size from
                // Paging1.
                Model.Paging1.PageRecordSize = value;
                await GoToPage(1);
            }, Model.Paging1.PageRecordSize));
            // Tells Blazor that "value" is the attribute the binder keeps in sync, so the select
            // is not reset on re-render.
            builder.SetUpdatesAttributeName("value");
            // PageSizeSelectList is enumerated by index each pass, so it is walked more than once
            // per render.
            for (int f = 0; f < Model.Paging1.PageSizeSelectList.Count(); f++)
            {
                var size = Model.Paging1.PageSizeSelectList.ElementAt(f);
                if (Model.Paging1.PageRecordSize == size)
                {
                    // Keeps the pagesize field equal to the shown size, so a table search submit
                    // uses what the select displays.
                    pagesize = size;
                    builder.OpenElement(109, "option");
                    // The matching option is marked selected as well as having the select's value
                    // set.
                    builder.AddAttribute(110, "selected", "selected");
                    builder.AddAttribute(111, "value", size);
                    builder.AddContent(112, size);
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(113, "option");
                    builder.AddAttribute(114, "value", size);
                    builder.AddContent(115, size);
                    builder.CloseElement();
                }
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(116, "\n");

            // Data table
            builder.OpenElement(117, "div");
            builder.AddAttribute(118, "class", "OwXAo OwYAo HtMx70vh");
            // The table is wrapped in an EditForm so the search inputs can submit with Enter and
            // pass data-annotation checks against Model.Data1.
            builder.OpenComponent<EditForm>(119);
            builder.AddComponentParameter(120, "Model", Model.Data1);
            // A valid submit searches with the remembered page size and page, whereas the search
            // button always uses page 1.
            builder.AddComponentParameter(121, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => SearchTableWiseData(pagesize, pagenoselect, IsDeletedList)));
            // "TableSearchID" is also the form id that the Clear Document button resets through
            // FormReset.
            builder.AddComponentParameter(122, "id", "TableSearchID");
            // The EditContext argument is ignored; BuildDataTable emits the form content directly.
            builder.AddAttribute(123, "ChildContent", (RenderFragment<EditContext>)(context => tableBuilder => BuildDataTable(tableBuilder)));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            // BuildDataTable uses sequence numbers 124 to 384, so this method continues at 385.
            builder.AddMarkupContent(385, "\n");

            // Detail popup
            builder.OpenElement(386, "div");
            // Opened by ShowDetailPopup through CT.CePp and closed by the inline handler below;
            // both use this id.
            builder.AddAttribute(387, "id", "DetailPopUp2");
            builder.AddAttribute(388, "class", "ModalCT DyNe");
            builder.AddAttribute(389, "style", "z-index:2000000000;");
            // The close control is inline markup calling the page script, so closing leaves
            // DetailModel as it is.
            builder.AddMarkupContent(390, "<span class=\"CloseBtn FtSe25 FtWt800 CrurPr PnAe CrBdWe CrBrBk BrRs50p BxSwCrGy HrCrBdTe AnCr HrTmRe360Se1o5\" style=\"right:10px; top:10px; height:30px;width:30px;\" onclick=\"CT.CePpById({ id: 'DetailPopUp2',});\"> &times;</span>\n");
            builder.OpenElement(391, "div");
            builder.AddAttribute(392, "class", "PgTp15 PgBm20");
            builder.AddAttribute(393, "id", "DetailShowDv");
            // The popup keeps showing the last loaded record until another LoadDetail call
            // replaces it.
            if (DetailModel != null)
            {
                builder.OpenComponent<GenericDetail<TModel>>(394);
                builder.AddComponentParameter(395, "DetailModel", DetailModel);
                // Wraps the parent's OnBtnInDetail so GenericDetail can raise it and this
                // component re-renders afterwards.
                builder.AddComponentParameter(396, "OnBtnInDetail", EventCallback.Factory.Create(this, OnBtnInDetail));
                builder.CloseComponent();
            }
            else
            {
                builder.AddMarkupContent(397, "<h3>Loading...</h3>");
            }
            builder.CloseElement();
            builder.AddMarkupContent(398, "\n<div class=\"DyFx FxJyCtFxEd PgTp20 PgBm20\"></div>");
            builder.CloseElement();
        }

        /// <summary>
        /// Writes the form content: validators, the header row with action buttons and one search
        /// input per visible property, then one row per item.
        /// </summary>
        private void BuildDataTable(RenderTreeBuilder builder)
        {
            // Sort and filter icons come as raw markup; the page script, not this component,
            // handles their clicks.
            const string sortFilterIcons = "<div><i class=\"sortButton CrurPr CT-FilterAlpha CrBdTe80Lt BrRs4 Pg3 FtSe15 BxSwCrGy HrTmSeo94 MnTpBm1 MnRt0 MnLt4\"></i>\n<i class=\"filterButton CrurPr CT-FilterDots CrBdTe80Lt BrRs4 Pg3 FtSe15 BxSwCrGy HrTmSeo94 MnTpBm1 MnRt0 MnLt4\"></i></div>";
            const string checkboxSpanClass = "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp3 Mm:PgTp4 PgLtRt2 Mm:PgLtRt5 BxSwCrGy FtSe14 Mm:FtSe17 MnRt8 MnLt5 HrTmSeo94";

            // Enables data-annotation validation of the form model before OnValidSubmit runs.
            builder.OpenComponent<DataAnnotationsValidator>(124);
            builder.CloseComponent();
            builder.AddMarkupContent(125, "\n");
            builder.OpenComponent<ValidationSummary>(126);
            builder.CloseComponent();
            builder.AddMarkupContent(127, "\n");
            // Table id "IndexTable" is shared with the select-all checkbox and the current-page
            // CSV button.
            builder.OpenElement(128, "table");
            builder.AddAttribute(129, "id", "IndexTable");
            builder.AddAttribute(130, "class", "Wh100p BrCeCe Br1 CrBrGy90Lt TeSd FtSe12 Mm:FtSe16");
            builder.OpenElement(131, "thead");
            builder.AddAttribute(132, "class", "CrBk Wh100p TeLtFd PnSy PnTp0 WeSeNoWp");
            builder.AddAttribute(133, "style", "z-index:999");
            builder.OpenElement(134, "tr");
            builder.AddAttribute(135, "class", "Br1 CrBrGy80Lt VlAnTp CrBdTe90Lt");

            // Action header
            builder.OpenElement(136, "th");
            builder.AddAttribute(137, "class", "Br1 CrBrTe90Lt Pg5 TtAnLt");
            builder.AddAttribute(138, "style", "z-index:1000;");
            builder.AddAttribute(139, "data-label", "OuterHeading");
            builder.AddMarkupContent(140, "<span class=\"headerTitle DyNe\">\n    OuterHeading\n</span>\n");
            builder.OpenElement(141, "div");
            builder.AddAttribute(142, "class", "Pg5 TtAnLt FtWt600 DyFx FxDnCn FxJyCtFxEd");
            builder.OpenElement(143, "div");
            builder.AddAttribute(144, "class", "DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp");
            // The select-all checkbox is raw markup with an inline handler, so ticking rows
            // happens in the browser and Blazor is never told.
            builder.AddMarkupContent(145, "<span class=\"CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp3 Mm:PgTp4 PgLtRt2 Mm:PgLtRt5 BxSwCrGy FtSe14 Mm:FtSe17 HrTmSeo94 MnRt10\"><input type=\"checkbox\" id=\"SelectAllCheckbox\" onclick=\"StAllCheckBox('SelectAllCheckbox','IndexTable')\"></span>");
            // The normal list offers bulk edit and temporary delete; the deleted list offers
            // delete and revert instead.
            if (!IsDeletedList)
            {
                builder.OpenElement(146, "a");
                builder.AddAttribute(147, "id", "BulkEditBtn");
                builder.AddAttribute(148, "class", "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 MnRt8 ToolTipButton PnRe HrTmSeo94 VwOyDp");
                builder.AddAttribute(149, "ot", ToolTip("Edit Bulk Entries"));
                // EditBulk reads the ticked ids from the page when clicked.
                builder.AddAttribute(150, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EditBulk));
                builder.AddMarkupContent(151, "<i class=\"CT-EditFileLine\"></i>");
                builder.CloseElement();
                builder.OpenElement(152, "a");
                builder.AddAttribute(153, "id", "BulkDeleteBtnTemp");
                builder.AddAttribute(154, "class", "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8 ");
                builder.AddAttribute(155, "ot", ToolTip("Delete Bulk Entries"));
                // Lambdas read comp.Id when clicked, not when rendered.
                builder.AddAttribute(156, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteTempBulk(comp.Id)));
                builder.AddMarkupContent(157, "<i class=\"CT-DeletePageSolid\"></i>");
                builder.CloseElement();
            }
            if (IsDeletedList)
            {
                builder.OpenElement(158, "a");
                builder.AddAttribute(159, "id", "BulkDeleteBtn");
                builder.AddAttribute(160, "class", "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8 ");
                builder.AddAttribute(161, "ot", ToolTip("Delete Bulk Entries"));
                // This path asks for confirmation inside DeleteBulk before deleting.
                builder.AddAttribute(162, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteBulk(comp.Id)));
                builder.AddMarkupContent(163, "<i class=\"CT-DeletePageSolid\"></i>");
                builder.CloseElement();
                builder.OpenElement(164, "a");
                builder.AddAttribute(165, "id", "BulkRevertBtn");
                builder.AddAttribute(166, "class", "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8 ");
                builder.AddAttribute(167, "ot", ToolTip("Revert Bulk Entries"));
                // Reverts the ticked rows after confirmation inside RevertBulk.
                builder.AddAttribute(168, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RevertBulk(comp.Id)));
                builder.AddMarkupContent(169, "<i class=\"CT-CommentLeftSolid\"></i>");
                builder.CloseElement();
            }
            builder.OpenElement(170, "a");
            builder.AddAttribute(171, "id", "RefreshIndexBtn");
            builder.AddAttribute(172, "class", "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8 ");
            builder.AddAttribute(173, "ot", ToolTip("Reset"));
            // Reset reloads the plain index route rather than clearing SearchValues in place.
            builder.AddAttribute(174, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, NavigateToIndex));
            builder.AddMarkupContent(175, "<i class=\"CT-RefreshArrowLine\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(176, "\n");

            builder.OpenElement(177, "div");
            builder.AddAttribute(178, "class", "DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp");
            // Clear Document resets the inputs of the "TableSearchID" form in the browser.
            // SearchValues keeps its old text unless the inputs then fire change events.
            builder.AddMarkupContent(179, "<a id=\"ClearDocumentBtn\" class=\"CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt12 \" ot='" + ToolTip("Clear Document") + "' onclick=\"FormReset('TableSearchID');\"><i class=\"CT-ClearDocument\"></i></a>\n");
            builder.OpenElement(180, "a");
            builder.AddAttribute(181, "id", "SearchRightSolidBtn");
            builder.AddAttribute(182, "class", "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8");
            builder.AddAttribute(183, "ot", ToolTip("Search Entries"));
            // The search button always asks for page 1 with the remembered page size.
            builder.AddAttribute(184, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SearchTableWiseData(pagesize, 1, IsDeletedList)));
            builder.AddMarkupContent(185, "<i class=\"CT-SearchRightSolid\"></i>");
            builder.CloseElement();
            // The extra bulk actions below are hidden until the page script's ShowIndexMoreBtns
            // reveals them.
            if (!IsDeletedList)
            {
                builder.AddMarkupContent(186, "<a id=\"ShowMoreBtn\" class=\"CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8\" ot='" + ToolTip("Click to See More Options") + "' onclick=\"ShowIndexMoreBtns()\"><i class=\"CT-ArrowDownCircleSolid\"></i></a>");
                builder.OpenElement(187, "a");
                builder.AddAttribute(188, "id", "BulkActiveBtn");
                // display:none keeps these buttons hidden on first render; the script changes
                // their style directly.
                builder.AddAttribute(189, "style", "display:none;");
                builder.AddAttribute(190, "class", "ShowMoreBtnDv CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8 ");
                builder.AddAttribute(191, "ot", ToolTip("Active Bulk Entries"));
                // The same bulk method serves active, inactive, verify and unverify, selected by
                // the action string.
                builder.AddAttribute(192, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => VerifyUnverifyActiveInactiveBulk(comp.Id, "active")));
                builder.AddMarkupContent(193, "<i class=\"CT-BulbOn\"></i>");
                builder.CloseElement();
                builder.OpenElement(194, "a");
                builder.AddAttribute(195, "id", "BulkInactiveBtn");
                builder.AddAttribute(196, "style", "display:none;");
                builder.AddAttribute(197, "class", "ShowMoreBtnDv CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8");
                builder.AddAttribute(198, "ot", ToolTip("Inactive Bulk Entries"));
                builder.AddAttribute(199, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => VerifyUnverifyActiveInactiveBulk(comp.Id, "inactive")));
                builder.AddMarkupContent(200, "<i class=\"CT-BulbOff\"></i>");
                builder.CloseElement();
            }
            builder.CloseElement();

            // The second row of hidden options holds verify, unverify, star and unstar.
            if (!IsDeletedList)
            {
                builder.OpenElement(201, "div");
                builder.AddAttribute(202, "style", "display:none;");
                builder.AddAttribute(203, "class", "ShowMoreBtnOrDv DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp");
                builder.OpenElement(204, "a");
                builder.AddAttribute(205, "id", "BulkVerifyBtn");
                builder.AddAttribute(206, "style", "display:none;");
                builder.AddAttribute(207, "class", "ShowMoreBtnDv CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt12");
                builder.AddAttribute(208, "ot", ToolTip("Verify Bulk Entries"));
                builder.AddAttribute(209, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => VerifyUnverifyActiveInactiveBulk(comp.Id, "verify")));
                builder.AddMarkupContent(210, "<i class=\"CT-VerifySolid\"></i>");
                builder.CloseElement();
                builder.AddMarkupContent(211, "\n");
                builder.OpenElement(212, "a");
                builder.AddAttribute(213, "id", "BulkUnverifyBtn");
                builder.AddAttribute(214, "style", "display:none;");
                builder.AddAttribute(215, "class", "ShowMoreBtnDv CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8");
                builder.AddAttribute(216, "ot", ToolTip("Unverify Bulk Entries"));
                builder.AddAttribute(217, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => VerifyUnverifyActiveInactiveBulk(comp.Id, "unverify")));
                builder.AddMarkupContent(218, "<i class=\"CT-VerifyNotSolid\"></i>");
                builder.CloseElement();
                builder.AddMarkupContent(219, "\n");
                builder.OpenElement(220, "a");
                builder.AddAttribute(221, "id", "BulkStartBtn");
                builder.AddAttribute(222, "style", "display:none;");
                builder.AddAttribute(223, "class", "ShowMoreBtnDv CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8");
                builder.AddAttribute(224, "ot", ToolTip("Star Mark Bulk Entries"));
                // An empty id makes StarUnstarAction read the ticked rows from the page instead of
                // using one row.
                builder.AddAttribute(225, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => StarUnstarAction("star", "", "", comp.Id)));
                builder.AddMarkupContent(226, "<i class=\"CT-StarSolid\"></i>");
                builder.CloseElement();
                builder.AddMarkupContent(227, "\n");
                builder.OpenElement(228, "a");
                builder.AddAttribute(229, "id", "BulkUnstartBtn");
                builder.AddAttribute(230, "style", "display:none;");
                builder.AddAttribute(231, "class", "ShowMoreBtnDv CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8");
                builder.AddAttribute(232, "ot", ToolTip("Unstar Mark Bulk Entries"));
                // Like the star button, an empty id makes StarUnstarAction read the ticked rows
                // from the page.
                builder.AddAttribute(233, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => StarUnstarAction("unstar", "", "", comp.Id)));
                builder.AddMarkupContent(234, "<i class=\"CT-UnstarSolid\"></i>");
                builder.CloseElement();
                builder.CloseElement();
                // The hide button is raw markup calling the same toggle script as the show button.
                builder.AddMarkupContent(235, "<div style=\"display:none;\" class=\"ShowMoreBtnOrDv DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp\"><a id=\"HideMoreBtn\" style=\"display:none;\" class=\"ShowMoreBtnDv CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 ToolTipButton PnRe HrTmSeo94 MnRt8\" ot='" + ToolTip("Click to Hide More Options") + "' onclick=\"ShowIndexMoreBtns()\"><i class=\"CT-ArrowUpCircleSolid\"></i></a></div>");
            }
            builder.CloseElement();
            builder.CloseElement();

            // Column headers with search inputs
            foreach (var prop in VisibleProps)
            {
                // The property name is the key into SearchValues and the data-label of the header
                // cell.
                var columnName = prop.Name;
                // Creating an empty entry for each visible column lets the value read below never
                // throw, and lets SearchTableWiseData see the column.
                if (!SearchValues.ContainsKey(columnName))
                {
                    SearchValues[columnName] = "";
                }

                string title;
                string inputId;
                string titleClass;
                // These two properties get titles that depend on the list.
                if (columnName == "DeletedOn" || columnName == "DeletedBy")
                {
                    // Sets the public deleteORrevert field during rendering.
                    deleteORrevert = IsDeletedList ? "Deleted" : "Reverted";
                    string suffix = columnName == "DeletedOn" ? "On" : "By";
                    // For DeletedOn this gives "Deleted_On" in the deleted list and "Reverted_On"
                    // in the normal list.
                    title = deleteORrevert + "_" + suffix;
                    // The input id follows the label, for example "IxDeletedBy" or "IxRevertedBy".
                    inputId = "Ix" + deleteORrevert + suffix;
                    titleClass = "FxGw1";
                }
                else
                {
                    // Other columns use GetDisplayName for the title and "Ix" + property name for
                    // the input id. That naming matches the ids OnAfterRenderAsync targets.
                    title = GetDisplayName(prop);
                    inputId = "Ix" + columnName;
                    titleClass = "FxGw1 MnRt3";
                }

                builder.OpenElement(282, "th");
                builder.AddAttribute(283, "class", "Br1 CrBrTe90Lt Pg5 TtAnLt");
                builder.AddAttribute(284, "data-label", columnName);
                builder.OpenElement(285, "div");
                builder.AddAttribute(286, "class", "Pg5 TtAnLt FtWt600 DyFx FxDnCn FxJyCtFxEd");
                builder.OpenElement(287, "div");
                builder.AddAttribute(288, "class", "DyFx FxJyCtSeBn Pg5 FxAnIsCr");
                builder.OpenElement(289, "div");
                builder.AddAttribute(290, "class", titleClass);
                builder.OpenElement(291, "span");
                builder.AddAttribute(292, "class", "headerTitle");
                builder.AddContent(293, title);
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(294, "\n");
                builder.AddMarkupContent(295, sortFilterIcons);
                builder.CloseElement();
                builder.AddMarkupContent(296, "\n");
                builder.OpenElement(297, "input");
                builder.AddAttribute(298, "class", "inputBox TtBx");
                builder.AddAttribute(299, "type", "text");
                // The title doubles as the placeholder so the empty input shows the column name.
                builder.AddAttribute(300, "placeholder", title);
                builder.AddAttribute(301, "id", inputId);
                builder.AddAttribute(302, "autocomplete", "off");
                builder.AddAttribute(303, "value", BindConverter.FormatValue(SearchValues[columnName]));
                // Binds on change, not on each keystroke, so SearchValues updates when the input
                // loses focus or Enter is pressed.
                builder.AddAttribute(304, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => SearchValues[columnName] = value, SearchValues[columnName]));
                // Marks "value" as the bound attribute so typed text survives re-renders.
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(305, "\n");

            // Rows
            builder.OpenElement(306, "tbody");
            builder.AddAttribute(307, "class", "VrAnTp");
            builder.AddAttribute(308, "id", "CommonData");
            // Each row reads its fields through reflection by fixed property names. A property
            // TModel lacks yields null.
            foreach (var item in Model.Data1)
            {
                // Id and Name are turned into strings for the checkbox attributes and the action
                // calls. A missing Id gives a null id.
                string idValue = typeof(TModel).GetProperty("Id")?.GetValue(item)?.ToString();
                string nameValue = typeof(TModel).GetProperty("Name")?.GetValue(item)?.ToString();
                // "as bool?" gives null when the property is missing or not a bool, which later
                // hides the edit button.
                bool? verifiedStatus = typeof(TModel).GetProperty("VerifiedStatus")?.GetValue(item) as bool?;
                bool? activeStatus = typeof(TModel).GetProperty("ActiveStatus")?.GetValue(item) as bool?;
                bool? globalStatus = typeof(TModel).GetProperty("GlobalStatus")?.GetValue(item) as bool?;
                bool? selectStatus = typeof(TModel).GetProperty("SelectStatus")?.GetValue(item) as bool?;

                builder.OpenElement(309, "tr");
                builder.AddAttribute(310, "class", "Wh100p");
                builder.OpenElement(311, "td");
                builder.AddAttribute(312, "class", "Pg10 Br1 CrBrTe90Lt");
                // Deleted-list rows get a checkbox plus delete and revert buttons, with no star,
                // detail or edit.
                if (IsDeletedList)
                {
                    builder.OpenElement(313, "div");
                    builder.AddAttribute(314, "class", "DyFx");
                    builder.OpenElement(315, "span");
                    builder.AddAttribute(316, "class", checkboxSpanClass);
                    builder.OpenElement(317, "input");
                    builder.AddAttribute(318, "type", "checkbox");
                    // The ClipStatus attribute records the star state for the page script's
                    // checkbox handling.
                    builder.AddAttribute(319, "ClipStatus", "Selected");
                    builder.AddAttribute(320, "data-id", idValue);
                    builder.AddAttribute(321, "value", idValue);
                    builder.AddAttribute(322, "name", nameValue);
                    builder.AddAttribute(323, "class", "CTIndexCheckbox");
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(324, "\n");
                    builder.OpenElement(325, "a");
                    builder.AddAttribute(326, "id", "DeleteBtn-item.Id");
                    builder.AddAttribute(327, "class", "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 MnRt8 ToolTipButton PnRe HrTmSeo94");
                    builder.AddAttribute(328, "ot", ToolTip("Delete Entry"));
                    // idValue was captured during this render, so the click acts on the row drawn.
                    builder.AddAttribute(329, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteSingle(comp.Id, idValue)));
                    builder.AddMarkupContent(330, "<i class=\"CT-DeletePageSolid\"></i>");
                    builder.CloseElement();
                    builder.AddMarkupContent(331, "\n");
                    builder.OpenElement(332, "a");
                    builder.AddAttribute(333, "id", "RevertBtn-item.Id");
                    builder.AddAttribute(334, "class", "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 MnRt8 ToolTipButton PnRe HrTmSeo94");
                    builder.AddAttribute(335, "ot", ToolTip("Revert Entry"));
                    // Reverts this single row after the confirmation inside RevertSingle.
                    builder.AddAttribute(336, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RevertSingle(comp.Id, idValue)));
                    builder.AddMarkupContent(337, "<i class=\"CT-CommentLeftSolid\"></i>");
                    builder.CloseElement();
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(338, "div");
                    builder.AddAttribute(339, "class", "DyFx");
                    // A null SelectStatus counts as not starred, so rows of types without the
                    // property show the star action.
                    if (selectStatus.GetValueOrDefault())
                    {
                        builder.OpenElement(340, "span");
                        builder.AddAttribute(341, "class", checkboxSpanClass);
                        builder.OpenElement(342, "input");
                        builder.AddAttribute(343, "type", "checkbox");
                        // "Selected" marks a starred row for the page script.
                        builder.AddAttribute(344, "ClipStatus", "Selected");
                        builder.AddAttribute(345, "data-id", idValue);
                        builder.AddAttribute(346, "value", idValue);
                        builder.AddAttribute(347, "name", nameValue);
                        builder.AddAttribute(348, "class", "CTIndexCheckbox");
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.OpenElement(349, "a");
                        builder.AddAttribute(350, "id", "UnstarMarkBtn-" + idValue);
                        builder.AddAttribute(351, "class", "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17  MnRt8 ToolTipButton PnRe HrTmSeo94");
                        builder.AddAttribute(352, "ot", ToolTip("Mark Unstar the Entry"));
                        // The button of an already starred row unstars it.
                        builder.AddAttribute(353, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => StarUnstarAction("unstar", idValue, nameValue, comp.Id)));
                        builder.AddMarkupContent(354, "<i class=\"CT-StarSolid\"></i>");
                        builder.CloseElement();
                    }
                    else
                    {
                        builder.OpenElement(355, "span");
                        builder.AddAttribute(356, "class", checkboxSpanClass);
                        builder.OpenElement(357, "input");
                        builder.AddAttribute(358, "type", "checkbox");
                        // Unstarred rows carry "UnSelected" for the page script.
                        builder.AddAttribute(359, "ClipStatus", "UnSelected");
                        builder.AddAttribute(360, "data-id", idValue);
                        builder.AddAttribute(361, "value", idValue);
                        builder.AddAttribute(362, "name", nameValue);
                        builder.AddAttribute(363, "class", "CTIndexCheckbox");
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.OpenElement(364, "a");
                        builder.AddAttribute(365, "id", "StarMarkBtn-" + idValue);
                        builder.AddAttribute(366, "class", "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17  MnRt8 ToolTipButton PnRe HrTmSeo94");
                        builder.AddAttribute(367, "ot", ToolTip("Mark Star the Entry"));
                        // The button of an unstarred row stars it.
                        builder.AddAttribute(368, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => StarUnstarAction("star", idValue, nameValue, comp.Id)));
                        builder.AddMarkupContent(369, "<i class=\"CT-UnstarSolid\"></i>");
                        builder.CloseElement();
                    }
                    builder.OpenElement(370, "a");
                    builder.AddAttribute(371, "id", "DetailBtn-item.Id");
                    builder.AddAttribute(372, "class", "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17 MnRt8 ToolTipButton PnRe HrTmSeo94");
                    builder.AddAttribute(373, "ot", ToolTip("Data Detail"));
                    // Detail is available on every normal-list row, whatever its status.
                    builder.AddAttribute(374, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => LoadDetail(comp.Id, idValue)));
                    builder.AddMarkupContent(375, "<i class=\"CT-DetailLine FtWt800\"></i>");
                    builder.CloseElement();

                    // Only unverified, inactive, non-system entries can be edited
                    if (verifiedStatus == false && activeStatus == false && globalStatus == false)
                    {
                        // Edit appears only when all three statuses are explicitly false. A null
                        // from a missing property fails the "== false" check and hides the button.
                        builder.OpenElement(376, "a");
                        builder.AddAttribute(377, "id", "EditBtn-item.Id");
                        builder.AddAttribute(378, "class", "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17  MnRt8 ToolTipButton PnRe HrTmSeo94");
                        builder.AddAttribute(379, "ot", ToolTip("Edit Data"));
                        // Edit navigates with the module query so the edit page opens under the
                        // same module.
                        builder.AddAttribute(380, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                            Nav.NavigateTo($"/edititem/{ClassName}/{comp.Id}/{idValue}?module={LayoutState.ActiveModule}")));
                        builder.AddMarkupContent(381, "<i class=\"CT-EditFileLine FtWt800\"></i>");
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                }
                builder.CloseElement();

                // Cells follow the same VisibleProps order as the headers, so each value sits
                // under its column.
                foreach (var column in VisibleProps)
                {
                    // A null value renders as an empty cell.
                    object value = column.GetValue(item);
                    // Only attributes declared on the property itself are read, since inherit is
                    // false.
                    var dateFormat = column.GetCustomAttributes(typeof(ListFieldDateFormatAttribute), false).FirstOrDefault() as ListFieldDateFormatAttribute;
                    // Formatting applies only when the boxed value is a DateTime, including a
                    // nullable DateTime that has a value. Other values render through their
                    // default text.
                    if (dateFormat != null && value is DateTime date)
                    {
                        value = date.ToString(dateFormat.Format);
                    }
                    builder.OpenElement(382, "td");
                    builder.AddAttribute(383, "class", "Pg10 Br1 CrBrTe90Lt");
                    builder.AddContent(384, value);
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
