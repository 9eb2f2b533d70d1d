/*
 * Drives a generic list page for TModel: it turns search inputs into a typed search model,
 * forwards paging and reset requests to the parent, and sends row actions (detail, star, verify,
 * activate, delete, revert, CSV export) to an API. Each API client comes from ApiFactory, keyed by
 * the model's type name, and that name also forms the first segment of every route. After a
 * successful change the parent is told through OnBtnInIndexData so it can reload. Row selection
 * lives in the browser, and the bulk methods read it through JavaScript calls. Responses,
 * confirmations and the loader are shown through JavaScript functions.
 */
using CalteMex.Components.Base;
using CalteMex.Services;
using PelmeNia.OtherMethods;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System.Net.Http.Json;
using System.Text.Json;
using System.Reflection;
using PelmeNia.ModelValidation;
using System.Text.Json.Serialization;
using PelmeNia.Pagination;
using CalteMex.Components.SearchData;
using Microsoft.AspNetCore.Components.Forms;
using CalteMex.Components.GenericPages;

namespace CalteMex.Components.PosSetupPages.Item
{
    public partial class IndexDataCP<TModel> : BasePage
    {
        /// <summary>
        /// Rows and paging state come from the parent: SelectAllRows walks Data1, and
        /// OnResetClicked writes Paging1. The default instance keeps Model itself non-null before
        /// the parent binds it.
        /// </summary>
        [Parameter] public GenericPagingViewModel1<TModel> Model { get; set; } = new();
        [Parameter] public bool IsDeletedList { get; set; } = false;
        /// <summary>
        /// Search inputs keyed by TModel property name; SearchTableWiseData reads only the keys
        /// that match a public property of TModel.
        /// </summary>
        private Dictionary<string, string> SearchValues = new();
        /// <summary>
        /// Type name of TModel. It picks the API through GetApiName, starts every API route, and
        /// appears in the edit-bulk route and the CSV file name.
        /// </summary>
        private string ClassName => typeof(TModel).Name;
        /// <summary>
        /// Filled by LoadDetail on a successful response; a failed load leaves the previous value
        /// in place.
        /// </summary>
        private TModel DetailModel;
        public string deleteORrevert;
        [Parameter] public EventCallback OnBtnInDetail { get; set; }
        /// <summary>
        /// Raised after each successful star, unstar, bulk or single action, so the parent can
        /// reload its rows.
        /// </summary>
        [Parameter] public EventCallback OnBtnInIndexData { get; set; }
        [Parameter] public EventCallback ResetSearch { get; set; }
        /// <summary>
        /// Receives the typed search model and paging values built by SearchTableWiseData.
        /// </summary>
        [Parameter] public EventCallback<TableSearchArgs> TableSearch { get; set; }
        /// <summary>
        /// Receives page size, page number and search type from PaginationPageNo.
        /// </summary>
        [Parameter] public EventCallback<CsPaging> PaginationPgNo { get; set; }
        public object PagedResult { get; set; }
        /// <summary>
        /// Receives the row id forwarded by OnEditCP.
        /// </summary>
        [Parameter] public EventCallback<string> LoadEditCPData { get; set; }
        /// <summary>
        /// Sets the search type to AllList before raising ResetSearch, so the parent reads the
        /// updated value when it handles the reset. A null Model or Paging1 skips that step, and
        /// the callback still fires when it is bound.
        /// </summary>
        private async Task OnResetClicked()
        {
            if (Model?.Paging1 != null)
            {
                Model.Paging1.CurrentSearchType = "AllList";
            }
            if (ResetSearch.HasDelegate)
            {
                await ResetSearch.InvokeAsync();
            }
        }
        private readonly BuildPagingModelForBlazorHelper _pagingHelper = new BuildPagingModelForBlazorHelper();
        /// <summary>
        /// Last page number and page size chosen through PaginationPageNo; they start at page 1
        /// with 25 rows.
        /// </summary>
        private int pagenoselect = 1;
        private int pagesize = 25;
        /// <summary>
        /// Only PageSize, PageNoSelected and CurrentSearchType go into the event args. For example,
        /// 50, 3 and "AllList" become a CsPaging with PageRecordSize 50, PageNumberSelected 3 and
        /// CurrentSearchType "AllList". The loader is shown here and is not hidden within this
        /// method.
        /// </summary>
        private async Task PaginationPageNo(string PaginationDvId, int NetRecord, string DataDvId,
            int PageSize, int PageNoSelected, string CurrentSearchFormId, string CurrentSearchType)
        {
            await JS.InvokeVoidAsync("ShowLoader");
            pagesize = PageSize;
            pagenoselect = PageNoSelected;
            Console.WriteLine("SearchType=" + CurrentSearchType);
            var pageargs = new CsPaging
            {
                PageRecordSize = PageSize,
                PageNumberSelected = PageNoSelected,
                CurrentSearchType = CurrentSearchType
            };
            await PaginationPgNo.InvokeAsync(pageargs);
        }

        /// <summary>
        /// Runs the two JavaScript setup calls only on the first render, so they apply to elements
        /// present in that first render output.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (!firstRender)
                return;

            // Both calls pass the same options apart from the element id (IxVerifiedOn, then
            // IxActivatedOn), so a change to the shared options has to be made in both.
            await JS.InvokeVoidAsync("CT.CeCr", new
                {
                    ie = new { id = "IxVerifiedOn" },
                    anff = "CT-ArrowRightCircleSolid",
                    anbw = "CT-ArrowLeftCircleSolid",
                    ant = new { width = "70vw", height = "250px", widthsm = "300px" },
                    ani = new { days = 365, interval = 1 },
                    af = "FxCr FtSe10 CrBe",
                    app = new { murl = "RenderBody" }
                }
            );
            await JS.InvokeVoidAsync("CT.CeCr", new
                {
                    ie = new { id = "IxActivatedOn" },
                    anff = "CT-ArrowRightCircleSolid",
                    anbw = "CT-ArrowLeftCircleSolid",
                    ant = new { width = "70vw", height = "250px", widthsm = "300px" },
                    ani = new { days = 365, interval = 1 },
                    af = "FxCr FtSe10 CrBe",
                    app = new { murl = "RenderBody" }
                }
            );
        }


        /// <summary>
        /// Passes the row id to the parent, which loads the edit data.
        /// </summary>
        private async Task OnEditCP(string Id)
        {
            await LoadEditCPData.InvokeAsync(Id);
        }

        /// <summary>
        /// Opens the DetailPopUp3 popup and then hides the loader that LoadDetail showed. It is
        /// reached only after DetailModel has been set and rendered.
        /// </summary>
        private async Task ShowDetailPopup()
        {
            await JS.InvokeVoidAsync("CT.CePp", new
            {
                id = "DetailPopUp3",
                style = 0,
                hc = new
                {
                    ep = "ModalCT CrBdWe Pg10 BrRs20 Wh95vw Sl:Wh70vw " +
                                      "Mm:Wh60vw Ht95vh PnRe BxSwCrGy Br1 " +
                                      "CrBrTe PnRe MnLtAo MnRtAo MnTp20"
                }
            });
            await JS.InvokeVoidAsync("HideLoader");
        }
        /// <summary>
        /// Fetches one row by id and shows it in the detail popup. The loader is shown first, and
        /// every path hides it: ShowDetailPopup on success, the else branch on an error status, and
        /// the catch on an exception.
        /// </summary>
        private async Task LoadDetail(string compId, string Id)
        {
            try
            {
                await JS.InvokeVoidAsync("ShowLoader");
                var Client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
                // The route carries Id before compId. ResponseHeadersRead returns as soon as the
                // headers arrive, and the body stream is opened before the status check so either
                // branch can deserialize from it.
                var response = await Client.GetAsync($"{ClassName}/Details/{Id}/{compId}", HttpCompletionOption.ResponseHeadersRead);
                var stream = await response.Content.ReadAsStreamAsync();

                if (response.IsSuccessStatusCode)
                {
                    var options = new JsonSerializerOptions
                    {
                        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                        PropertyNameCaseInsensitive = true
                    };
                    // Use a generic Details ViewModel
                    var detailsResponse = await JsonSerializer.DeserializeAsync<TModel>(stream, options);
                    // Deserialized case-insensitively into TModel; a JSON null body yields a null
                    // DetailModel.
                    DetailModel = detailsResponse;

                    // Now explicitly render via InvokeAsync on the UI thread:
                    await InvokeAsync(StateHasChanged);

                    // Renders DetailModel first and then waits 50 ms before the popup script runs,
                    // so the popup opens over markup that already holds the new row.
                    await Task.Delay(50);

                    await ShowDetailPopup();
                    StateHasChanged();
                }
                else
                {
                    // Handle error responses
                    await JS.InvokeVoidAsync("HideLoader");
                    // The failure body is read as a Response, and only its Message is checked
                    // below.
                    var responsemsg = await JsonSerializer.DeserializeAsync<Response>(stream, new JsonSerializerOptions
                    {
                        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                        PropertyNameCaseInsensitive = true
                    });

                    // Only the GlobalItem and NotFound messages show a text. Any other Message
                    // leaves just the hidden loader, and a body that is not valid JSON throws and
                    // ends in the catch below.
                    if (responsemsg?.Message == "GlobalItem")
                    {
                        await JS.InvokeVoidAsync("ErrorMessage", "Sytem Entry, Can't be Changed !");
                    }
                    if (responsemsg?.Message == "NotFound")
                    {
                        await JS.InvokeVoidAsync("ErrorMessage", "Entry Could not be Found !");
                    }
                }
            }
            catch (Exception ex)
            {
                // A network or deserialization failure hides the loader and shows a generic error
                // popup.
                await JS.InvokeVoidAsync("HideLoader");
                await JS.InvokeVoidAsync("PopUpError");
            }
        }
        /// <summary>
        /// The IsDeletedList parameter hides the component property of the same name, so the value
        /// forwarded is the argument passed in. Activator.CreateInstance needs a parameterless
        /// constructor on TModel, and every property without a search entry keeps the value that
        /// constructor gave it.
        /// </summary>
        private async Task SearchTableWiseData(int PageRecordSize, int PageNumberSelected, bool IsDeletedList)
        {
            await JS.InvokeVoidAsync("ShowLoader");

            // ✅ Create a generic search model dynamically
            TModel searchModel = Activator.CreateInstance<TModel>(); // Generic instance

            // ✅ Iterate through all properties of TModel and assign searched values
            foreach (var prop in typeof(TModel).GetProperties())
            {
                // Only properties with an entry in SearchValues are touched. Keys that match no
                // property are ignored.
                if (this.SearchValues.ContainsKey(prop.Name))
                {
                    var inputValue = this.SearchValues[prop.Name];

                    // Skip empty values
                    if (string.IsNullOrWhiteSpace(inputValue))
                    {
                        // if property is a Nullable<T>, explicitly assign null
                        if (Nullable.GetUnderlyingType(prop.PropertyType) != null)
                        {
                            // A blank input clears a Nullable<T> property to null. A blank input
                            // for a non-nullable property is skipped and keeps its constructed
                            // default.
                            prop.SetValue(searchModel, null);
                        }
                        continue;
                    }

                    object? convertedValue = null;


                    // Determine the actual (underlying) type of the property
                    Type propType = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;

                    try
                    {
                        // Conversion runs on the underlying type, so int? is handled like int.
                        // Unparsable text falls back to a fixed value: "abc" gives 0 for int and
                        // 0m for decimal, and DateTime.MinValue for DateTime. For bool, "1" gives
                        // true, "0" gives false, "TRUE" parses as true, and "yes" gives false. Any
                        // other type receives the raw string.
                        if (propType == typeof(string))
                            convertedValue = inputValue;

                        else if (propType == typeof(int))
                            convertedValue = int.TryParse(inputValue, out var intVal) ? intVal : 0;

                        else if (propType == typeof(decimal))
                            convertedValue = decimal.TryParse(inputValue, out var decimalVal) ? decimalVal : 0m;

                        else if (propType == typeof(DateTime))
                            convertedValue = DateTime.TryParse(inputValue, out var dateVal) ? dateVal : DateTime.MinValue;

                        else if (propType == typeof(bool))
                        {
                            // Handle "1" → true, "0" → false, "true"/"false" case-insensitive
                            if (inputValue == "1") convertedValue = true;
                            else if (inputValue == "0") convertedValue = false;
                            else
                                convertedValue = bool.TryParse(inputValue, out var boolVal) ? boolVal : false;
                        }
                        else
                            convertedValue = inputValue;

                        // When the raw string goes to a property that is not a string, such as a
                        // Guid, SetValue throws. The catch below reports it and the loop moves on
                        // to the next property.
                        prop.SetValue(searchModel, convertedValue);
                    }
                    catch (Exception ex)
                    {
                        // A conversion error shows a message per property and does not stop the
                        // search.
                        await JS.InvokeVoidAsync("ErrorMessage", $"Type conversion failed for {prop.Name}: {ex.Message}");
                    }
                }
            }
            // After the loop, a CompId property is always set to the current comp.Id, which
            // overwrites any searched CompId value.
            var companyProp = typeof(TModel).GetProperty("CompId");
            if (companyProp != null)
            {
                companyProp.SetValue(searchModel, comp.Id);
            }

            // ✅ Send search model to DataComponent (TableSearch event)
            await TableSearch.InvokeAsync(new TableSearchArgs
            {
                Model = searchModel,
                PageNumberSelected = PageNumberSelected,
                PageRecordSize = PageRecordSize,
                IsDeletedList = IsDeletedList
            });
        }


        /// <summary>
        /// Properties to show as columns: those carrying neither ListFieldIgnore nor
        /// ListFieldHidden. The list is rebuilt by reflection on every access.
        /// </summary>
        private PropertyInfo[] VisibleProps => typeof(TModel).GetProperties()
                                        .Where(p => p.GetCustomAttribute<ListFieldIgnoreAttribute>() == null
                                        && p.GetCustomAttribute<ListFieldHiddenAttribute>() == null)
                                        .ToArray();


        /// <summary>
        /// The checkbox value is cast directly to bool. Each item in Data1 gets IsSelected set to
        /// that value when TModel has a writable IsSelected property; otherwise nothing changes.
        /// </summary>
        private void SelectAllRows(ChangeEventArgs e)
        {
            var isChecked = (bool)e.Value!;
            foreach (var item in Model.Data1)
            {
                var property = typeof(TModel).GetProperty("IsSelected");
                if (property != null && property.CanWrite)
                {
                    property.SetValue(item, isChecked);
                }
            }
        }

      
        /// <summary>
        /// Reads the selected ids from the browser and navigates to the bulk edit page. An empty or
        /// null selection does nothing.
        /// </summary>
        private async Task EditBulk()
        {
            var selectedIds = await JS.InvokeAsync<List<string>>("getSelectedRows");
            if (selectedIds == null || selectedIds.Count == 0)
            {
                return; // no-op
            }

            // For example, ids "7" and "9" give the route /editbulk/{ClassName}/{comp.Id}?ids=7,9.
            var idString = string.Join(",", selectedIds);
            Nav.NavigateTo($"/editbulk/{ClassName}/{comp.Id}?ids={idString}");
        }
        /// <summary>
        /// A non-blank idValue stars or unstars that one row. A blank idValue uses the browser's
        /// selection of id-to-name pairs, and an empty selection shows an error popup and stops.
        /// </summary>
        private async Task StarUnstarAction(string type, string idValue, string name, string compId)
        {
            Dictionary<string, string> idlist = new Dictionary<string, string>();
            if (string.IsNullOrWhiteSpace(idValue))
            {

                var selectedRows = await JS.InvokeAsync<Dictionary<string,string>>("getStarUnstarSelectedRows");
                if (selectedRows == null || selectedRows.Count == 0)
                {
                    await JS.InvokeVoidAsync("PopUpError");
                    return;
                }
                Console.WriteLine(selectedRows.Count);
                idlist = selectedRows;
            }
            else
            {
                // A null name is stored as an empty string, so the dictionary always holds one
                // entry for a single-row action.
                idlist.Add(idValue, name ?? string.Empty);
            }

            string url = "No";
            var myvg = new StarUnstar();
            myvg.CreatedBy = this.UserId;
            // Only the exact value "star" marks. Any other type value unmarks and sends just the
            // id keys, without names, host or controller.
            if (type == "star")
            {
                myvg.Id = idlist;
                // TrimEnd drops the trailing slash of the base URI, so a base ending in "/" is
                // sent without it.
                myvg.Host = Nav.BaseUri.TrimEnd('/');
                myvg.ControllerName = ClassName;
                url = "UserClip/MarkStar";
            }
            else
            {
                myvg.UnStarId = idlist.Keys.ToList();
                url = "UserClip/UnMarkStar";
            }

            // Invoke the API via your ApiFactory
            var Client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            // The API client is chosen by ClassName, while the route itself is the fixed UserClip
            // path picked above.
            var response = await Client.PostAsJsonAsync(url, myvg);
            if (response.IsSuccessStatusCode)
            {
                // On success the parent reloads first, then the success popup appears, then the
                // clipped-data state reloads for AuthContext.UserId. CreatedBy above uses
                // this.UserId instead.
                await OnBtnInIndexData.InvokeAsync();
                await JS.InvokeVoidAsync("PopUpSuccess");
                await ClippedDataState.LoadAsync(AuthContext.UserId);
            }
            else
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }

        /// <summary>
        /// Sends the browser's selected ids to one of three bulk actions; an empty selection does
        /// nothing. The ActionType comparisons are case-sensitive.
        /// </summary>
        private async Task VerifyUnverifyActiveInactiveBulk(string compId, string ActionType)
        {
            // Get selected row IDs from JS
            var selectedIds = await JS.InvokeAsync<List<string>>("getSelectedRows");

            if (selectedIds == null || selectedIds.Count == 0)
            {
                return; // no-op
            }

            var idString = string.Join(",", selectedIds);
            List<string> selectedIdList = idString.Split(',').ToList();
            string actionname = "VerifyUnverifySelected";
            // "active" and "inactive" go to ActiveInactiveSelected, "deletetemp" goes to
            // DeleteSelectedTemp, and every other value, such as "verify", goes to
            // VerifyUnverifySelected.
            if (ActionType =="active" || ActionType == "inactive")
            {
                actionname = "ActiveInactiveSelected";
            }
            if (ActionType == "deletetemp")
            {
                actionname = "DeleteSelectedTemp"; 
            }
            var Client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            // ActionType is also sent in the query string, so one route serves both directions of
            // a toggle. A failure shows only the generic error popup, with no message parsing.
            var response = await Client.PostAsJsonAsync($"{ClassName}/{actionname}?compId={compId}&ActionType={ActionType}", selectedIdList);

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
        /// Posts the selected ids to DeleteSelectedTemp with no confirmation prompt; an empty
        /// selection does nothing.
        /// </summary>
        private async Task DeleteTempBulk(string compId)
        {
            // Get selected row IDs from JS
            var selectedIds = await JS.InvokeAsync<List<string>>("getSelectedRows");

            if (selectedIds == null || selectedIds.Count == 0)
            {
                return; // no-op
            }

            var idString = string.Join(",", selectedIds);
            List<string> selectedIdList = idString.Split(',').ToList();
            var Client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            var response = await Client.PostAsJsonAsync($"{ClassName}" + "/DeleteSelectedTemp" + "?compId=" + compId , selectedIdList);

            var stream = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();
                await JS.InvokeVoidAsync("PopUpSuccess");
            }
            else
            {
                // The failure body's Message picks the error text: DeleteStop, VerifedItem and
                // NotFound each have their own text, and anything else, including a null result,
                // shows the generic error popup.
                var result = await ReadFailureAsync(stream);
                if (result?.Message == "DeleteStop")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry, Can't be Del !");
                }
                else if (result?.Message == "VerifedItem")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry, Can't be Del ! One of the Reason:- Entry is Active or Verified or System Entry!");
                }
                else if (result?.Message == "NotFound")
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
        /// Exports every row for the current company to CSV. It reads the full list, uploads it as
        /// a file, and then starts a browser download from the stored path. The started message
        /// appears before any request is made, so it shows even when the export fails later.
        /// </summary>
        public async Task AllDownloadCsv()
        {
            await JS.InvokeVoidAsync("SuccessMessage", "CSV download started. Click the icon next to the Company Name to re-download within 24 hours.");
            CountryTime objctt = new CountryTime();
            // Gets the current time for Country and formats it as day, abbreviated month and year,
            // then hours-minutes-seconds. The comma separators and the dash between time parts
            // become part of the file name.
            var CsvCreateDT = Convert.ToDateTime(objctt.GetTime(Country)).ToString("dd,MMM,yyyy_HH-mm-ss");

            var hcli = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            // Both numeric segments are the literal 0 and the last segment is false. A failed
            // status shows an error popup and ends the export before any file is named.
            var hresponsemain = await hcli.GetAsync($"{ClassName}/Index/{comp.Id}/{0}/{0}/false");

            if (!hresponsemain.IsSuccessStatusCode)
            {
                await JS.InvokeVoidAsync("PopUpError");
                return;
            }

            var stream = await hresponsemain.Content.ReadAsStreamAsync();

            // Generic approach: Deserialize to the specific PagedResult and extract the list
            var pagedType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);
            // The result type is closed over ModelType at run time. Its ListDataResult property is
            // then read by reflection, and the list is held as dynamic.
            var pagedResult = await JsonSerializer.DeserializeAsync(stream, pagedType,
                new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

            var listDataProp = pagedType.GetProperty("ListDataResult");
            dynamic datalist = listDataProp.GetValue(pagedResult); // This is IEnumerable<TModel>

            // Name pattern: ClassName, underscore, timestamp, underscore, UserName followed
            // directly by the first five characters of a new GUID, then ".csv". The GUID part
            // keeps exports made in the same second apart.
            string fileName = ClassName+ "_" + CsvCreateDT + "_" + this.UserName + Guid.NewGuid().ToString().Substring(0, 5) + ".csv";

            PelmeNia.ImagesMethods.JaltaLia HAPINF = new PelmeNia.ImagesMethods.JaltaLia(ApiFactory);
            string Link = "";
            // Because datalist is dynamic, this call is bound at run time. Task.WhenAll on a
            // single task just waits for that task.
            Task<string> TUploadAuthImages = HAPINF.GenericUploadAuthFiles(datalist, fileName, UserId);
            await Task.WhenAll(TUploadAuthImages);
            // Only the exact result "Done" counts as success. Any other string shows the CSV error
            // message, and the counter is not incremented.
            if (TUploadAuthImages.Result == "Done")
            {
                // The download link joins the image path base, the CsvFiles folder and the same
                // fileName passed to the upload. On success the CSV counter state is incremented
                // once.
                Link = PelmeNia.APIDataTransfer.APIImageNFilePath.ImagePath() + "/Images/CsvFiles/" + fileName;
                await JS.InvokeVoidAsync("downloadFileFromUrl", Link);
                this.CsvState.Increment();
            }
            else
            {
                await JS.InvokeVoidAsync("ErrorMessage", "Error on Downloading Csv File!");
            }

        }
        /// <summary>
        /// Asks for confirmation before reading the selection, so the prompt appears even when
        /// nothing is selected. A declined prompt or an empty selection sends nothing.
        /// </summary>
        private async Task DeleteBulk(string compId)
        {
            var result = await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To delete the selected entries!");
            if (!result)
                return;
            // Get selected row IDs from JS
            var selectedIds = await JS.InvokeAsync<List<string>>("getSelectedRows");

            if (selectedIds == null || selectedIds.Count == 0)
            {
                return; // no-op
            }

            var idString = string.Join(",", selectedIds);
            List<string> selectedIdList = idString.Split(',').ToList();
            var Client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            var response = await Client.PostAsJsonAsync($"{ClassName}" + "/DeleteSelected" + "?compId=" + compId, selectedIdList);

            var stream = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();
                await JS.InvokeVoidAsync("PopUpSuccess");
            }
            else
            {
                // Maps failure messages the same way as DeleteTempBulk.
                var result1 = await ReadFailureAsync(stream);
                if (result1?.Message == "DeleteStop")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry, Can't be Del !");
                }
                else if (result1?.Message == "VerifedItem")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry, Can't be Del ! One of the Reason:- Entry is Active or Verified or System Entry!");
                }
                else if (result1?.Message == "NotFound")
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
        /// Same flow as DeleteBulk against RevertSelected. Only NotFound gets its own text; every
        /// other failure shows the generic error popup.
        /// </summary>
        private async Task RevertBulk(string compId)
        {
            var result = await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To Revert the selected entries!");
            if (!result)
                return;
            // Get selected row IDs from JS
            var selectedIds = await JS.InvokeAsync<List<string>>("getSelectedRows");

            if (selectedIds == null || selectedIds.Count == 0)
            {
                return; // no-op
            }

            var idString = string.Join(",", selectedIds);
            List<string> selectedIdList = idString.Split(',').ToList();
            var Client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            var response = await Client.PostAsJsonAsync($"{ClassName}"+"/RevertSelected" + "?compId=" + compId, selectedIdList);

            var stream = await response.Content.ReadAsStreamAsync();
            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();
                await JS.InvokeVoidAsync("PopUpSuccess");
            }
            else
            {
                var result1 = await ReadFailureAsync(stream);
                if (result1?.Message == "NotFound")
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
        /// Deletes one row after confirmation. The try covers both the prompt and the request, so
        /// any exception ends in the generic error popup.
        /// </summary>
        private async Task DeleteSingle(string compId,string Id)
        {
            try
            {
            var result = await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To Delete This Entry!");
            if (!result)
                return;
            var Client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            // Sent as a GET with Id before compId in the route.
            var response = await Client.GetAsync($"{ClassName}/DeleteSingle/{Id}/{compId}");
            var stream = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();
                await JS.InvokeVoidAsync("PopUpSuccess");
            }
            else
            {
                var result1 = await JsonSerializer.DeserializeAsync<Response>(stream, new JsonSerializerOptions
                {
                    DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                    PropertyNameCaseInsensitive = true
                });
                // VerifedItem and NotFound get their own texts, DeleteStop and GlobalItem share
                // the system-entry text, and anything else shows the generic error popup.
                if (result1?.Message == "VerifedItem")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", "This Entry is Verified or Activated!");
                }
                else if(result1?.Message == "NotFound")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", "This Entry Can't be Founded!");
                }
                else if (result1?.Message == "DeleteStop" || result1?.Message == "GlobalItem")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", "Sytem Entry, Can't be Del !");
                }
                else
                {
                    await JS.InvokeVoidAsync("PopUpError");
                }
            }
            }
            catch (Exception ex)
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }

        /// <summary>
        /// Reverts one row after confirmation and, on success, tells the parent to reload.
        /// </summary>
        private async Task RevertSingle(string compId, string Id)
        {
            try
            {
                var result = await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To Revert This Entry!");
                if (!result)
                    return;
                var Client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
                var response = await Client.GetAsync($"{ClassName}/RevertSingle/{Id}/{compId}");
                var stream = await response.Content.ReadAsStreamAsync();

                if (response.IsSuccessStatusCode)
                {
                    await OnBtnInIndexData.InvokeAsync();
                    await JS.InvokeVoidAsync("PopUpSuccess");
                }
                else
                {
                    var result1 = await JsonSerializer.DeserializeAsync<Response>(stream, new JsonSerializerOptions
                    {
                        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                        PropertyNameCaseInsensitive = true
                    });
                    // Only NotFound has its own text; every other failure, and any exception
                    // below, shows the generic error popup.
                    if (result1?.Message == "NotFound")
                    {
                        await JS.InvokeVoidAsync("ErrorMessage", "This Entry Can't be Founded!");
                    }
                    else
                    {
                        await JS.InvokeVoidAsync("PopUpError");
                    }
                }
            }
            catch (Exception ex)
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }

        /// <summary>
        /// Both services are filled by injection: StarUnstarAction reloads the clipped data after a
        /// successful star or unstar, and AllDownloadCsv increments the CSV state after a
        /// successful upload.
        /// </summary>
        [Inject]
        private UserClippedDataService ClippedDataState { get; set; }
        [Inject]
        private UserCsvStateService CsvState { get; set; }
    }
}
