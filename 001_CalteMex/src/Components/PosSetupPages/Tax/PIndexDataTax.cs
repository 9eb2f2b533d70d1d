/*
 * Renders a generic, paged list grid for any model type and wires its buttons to server actions.
 * Columns come from the model's public properties through reflection, leaving out those marked
 * ListFieldIgnore or ListFieldHidden. Each column header holds a text box whose text is kept in
 * SearchValues under the property name. Rows and paging state arrive through the Model parameter,
 * and this component never loads the list itself: it passes page changes, table searches and
 * resets to its parent through EventCallbacks. After a successful single or bulk action it calls
 * OnBtnInIndexData so the parent reloads. Row selection is read from the browser through JS
 * interop, and IsDeletedList switches the tools and row actions between the normal list and the
 * deleted list.
 */
using CsvHelper.TypeConversion;
using CalteMex.Components.Base;
using CalteMex.Components.GenericPages;
using CalteMex.Components.SearchData;
using CalteMex.Services;
using PelmeNia.ModelValidation;
using PelmeNia.OtherMethods;
using PelmeNia.Pagination;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.ComponentModel.DataAnnotations;
using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json;

namespace CalteMex.Components.PosSetupPages.Tax
{
    /// <summary>
    /// TModel's properties are looked up by name (Id, Name, VerifiedStatus, ActiveStatus,
    /// GlobalStatus, SelectStatus, IsSelected, CompId), and each lookup tolerates a missing
    /// property. Activator.CreateInstance&lt;TModel&gt; needs a public parameterless constructor,
    /// or the table search throws.
    /// </summary>
    public class PIndexDataTax<TModel> : BasePage
    {
        /// <summary>
        /// Filled by LoadDetail. While it is null, the detail popup shows a loading heading instead
        /// of the detail component, and it keeps the last loaded entry until the next load replaces
        /// it.
        /// </summary>
        private TModel DetailModel;
        /// <summary>
        /// Set while headers render for the DeletedOn and DeletedBy columns: "Deleted" in the
        /// deleted list, otherwise "Reverted".
        /// </summary>
        public string deleteORrevert;
        /// <summary>
        /// Data1 holds the rows and Paging1 the pager state. The render helpers read Model.Paging1
        /// without a null check, so the parent must supply a Model whose Paging1 is set before the
        /// first render.
        /// </summary>
        [Parameter] public GenericPagingViewModel1<TModel> Model { get; set; }= new GenericPagingViewModel1<TModel> { };
        /// <summary>
        /// When true, rows offer delete and revert and the header offers bulk delete and revert.
        /// When false, rows offer star, detail and edit, and the header offers bulk edit, temporary
        /// delete, active, verify and star tools.
        /// </summary>
        [Parameter]
        public bool IsDeletedList { get; set; }
        /// <summary>
        /// The model type's name serves as the API controller segment, the key passed to
        /// GetApiName, and a route segment in navigation URLs.
        /// </summary>
        private string ClassName => typeof(TModel).Name;
        /// <summary>
        /// Passed through unchanged to the GenericDetail component inside the detail popup.
        /// </summary>
        [Parameter]
        public EventCallback OnBtnInDetail { get; set; }
        /// <summary>
        /// Invoked after every successful server action in this class so the parent can refetch the
        /// list.
        /// </summary>
        [Parameter]
        public EventCallback OnBtnInIndexData { get; set; }
        [Parameter]
        public EventCallback ResetSearch { get; set; }
        /// <summary>
        /// Receives the search model built from the header text boxes, together with page size,
        /// page number and the deleted-list flag.
        /// </summary>
        [Parameter]
        public EventCallback<TableSearchArgs> TableSearch { get; set; }
        /// <summary>
        /// Receives only page size, page number and search type; the parent decides how to reload.
        /// </summary>
        [Parameter]
        public EventCallback<CsPaging> PaginationPgNo { get; set; }
        /// <summary>
        /// These fields hold the last page number and page size requested. The EditForm submit
        /// reuses both, and RenderPageTools resyncs pagesize on every render to the size option
        /// that matches Paging1.PageRecordSize.
        /// </summary>
        int pagenoselect = 1;
        int pagesize = 25;
        public object PagedResult { get; set; }
        /// <summary>
        /// Maps property name to the raw text typed in that column's header box. RenderTable seeds
        /// a blank entry for each visible property, and the values survive re-renders.
        /// </summary>
        private Dictionary<string, string> SearchValues = new();
        private readonly BuildPagingModelForBlazorHelper _pagingHelper = new();
        /// <summary>
        /// Setting the type to "AllList" means none of the search tags match on the next render, so
        /// the tag disappears even before the parent reloads. The HasDelegate check skips the
        /// callback when the parent bound nothing.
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
        //Table Wise 
        private async Task PaginationPageNo(string PaginationDvId, int NetRecord, string DataDvId, int PageSize, int PageNoSelected, string CurrentSearchFormId, string CurrentSearchType)
        {
            // The loader is shown before the parent is told to fetch the page; this method does
            // not hide it.
            await JS.InvokeVoidAsync("ShowLoader");
            // Stored so that a later form submit or search click runs with the same size and page.
            pagesize = PageSize;
            pagenoselect = PageNoSelected;
            Console.WriteLine("SearchType=" + CurrentSearchType);
            // Only size, page and search type travel to the parent in this object.
            CsPaging paging1 = new CsPaging
            {
                PageRecordSize = PageSize,
                PageNumberSelected = PageNoSelected,
                CurrentSearchType = CurrentSearchType
            };
            await PaginationPgNo.InvokeAsync(paging1);
        }

        /// <summary>
        /// Runs once, after the first render, because the header text boxes must already exist in
        /// the DOM. The two calls differ only in their Id objects, and the target ids follow
        /// RenderHeaderCell's "Ix" + property-name pattern: a VerifiedOn property gets a text box
        /// with id IxVerifiedOn.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {

                await JS.InvokeVoidAsync("CT.CeCr", new
                {
                    Id = new { Verified = "IxVerifiedOn" },
                    Chv = "CT-ArrowRightCircleSolid",
                    Chh = "CT-ArrowLeftCircleSolid",
                    Siz = new { Wd = "70vw", He = "250px", He2 = "300px" },
                    Dur = new { Day = 365, Sec = 1 },
                    Clsv = "FxCr FtSe10 CrBe",
                    Cnsk = new { BodyName = "RenderBody" }
                });

                await JS.InvokeVoidAsync("CT.CeCr", new
                {
                    Id = new { Activated = "IxActivatedOn" },
                    Chv = "CT-ArrowRightCircleSolid",
                    Chh = "CT-ArrowLeftCircleSolid",
                    Siz = new { Wd = "70vw", He = "250px", He2 = "300px" },
                    Dur = new { Day = 365, Sec = 1 },
                    Clsv = "FxCr FtSe10 CrBe",
                    Cnsk = new { BodyName = "RenderBody" }
                });

            }
        }

        /// <summary>
        /// The popup id matches the element that RenderDetailPopup always renders. HideLoader
        /// closes the loader that LoadDetail opened.
        /// </summary>
        private async Task ShowDetailPopup()
        {

            var data = new
            {
                Id = "DetailPopUp2",
                Set = 0,
                Class = new { Pu = "ModalCT CrBdWe Pg10 BrRs20 Wh95vw Sl:Wh70vw Mm:Wh60vw Ht95vh PnRe BxSwCrGy Br1 CrBrTe PnRe MnLtAo MnRtAo MnTp20" }
            };
            await JS.InvokeVoidAsync("CT.CePp", new[] { data });
            await JS.InvokeVoidAsync("HideLoader");
        }

        /// <summary>
        /// Fetches one entry with GET {ClassName}/Details/{Id}/{compId}, stores it in DetailModel,
        /// re-renders so the popup holds the detail component, and then opens the popup.
        /// </summary>
        private async Task LoadDetail(string compId, string Id)
        {

            try
            {
                await JS.InvokeVoidAsync("ShowLoader");
                // Every server call in this class builds its client the same way, keyed by the API
                // name for the model type.
                var httpClient = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
                var response = await httpClient.GetAsync($"{ClassName}/Details/{Id}/{compId}", HttpCompletionOption.ResponseHeadersRead);
                // The body is opened before the status check because both success and failure
                // bodies are parsed as JSON from this stream.
                var resstream = await response.Content.ReadAsStreamAsync();
                if (response.IsSuccessStatusCode)
                {
                    // Case-insensitive matching lets server property names in any casing map onto
                    // TModel's properties.
                    var bb = await JsonSerializer.DeserializeAsync<TModel>(resstream, new JsonSerializerOptions
                    {
                        DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                        PropertyNameCaseInsensitive = true
                    });
                    DetailModel = bb;
                    // The re-render is queued through InvokeAsync and followed by a short pause.
                    // This lets GenericDetail reach the DOM before the script shows the popup, so
                    // the popup does not open on the "Loading..." placeholder.
                    await InvokeAsync(StateHasChanged);
                    await Task.Delay(50);
                    await ShowDetailPopup();
                    StateHasChanged();
                }
                else
                {
                    // On failure the body is read as a Response, and its Message code chooses the
                    // text shown to the user.
                    var responsemsg = await JsonSerializer.DeserializeAsync<Response>(resstream, new JsonSerializerOptions
                    {
                        DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                        PropertyNameCaseInsensitive = true
                    });

                    // The loader is hidden here because ShowDetailPopup, which hides it on
                    // success, is not reached. A failure message other than the two codes below
                    // only closes the loader.
                    await JS.InvokeVoidAsync("HideLoader");
                    if (responsemsg?.Message == "GlobalItem")
                        await JS.InvokeVoidAsync("ErrorMessage", "Sytem Entry, Can't be Changed !");


                    if (responsemsg?.Message == "NotFound")
                        await JS.InvokeVoidAsync("ErrorMessage", "Entry Could not be Found !");
                }
            }
            catch (Exception ex)
            {
                // Any exception in the load, including the HTTP call or JSON parsing, ends in the
                // generic error popup.
                await JS.InvokeVoidAsync("PopUpError");
            }

        }
        /// <summary>
        /// Builds a fresh TModel from the header search text and hands it to the parent through
        /// TableSearch; the query itself is done by the parent.
        /// </summary>
        private async Task SearchTableWiseData(int PageRecordSize, int PageNumberSelected, bool IsDeletedList)
        {
            await JS.InvokeVoidAsync("ShowLoader");
            // A new instance means properties without search text keep their type defaults.
            var searchModel = Activator.CreateInstance<TModel>();

            // Walks every public property, not only the visible ones, but only keys present in
            // SearchValues are used, and RenderTable seeds those keys from the visible columns.
            foreach (var prop in typeof(TModel).GetProperties())
            {
                if (SearchValues.ContainsKey(prop.Name))
                {
                    var rawValue = SearchValues[prop.Name];
                    // Blank text sets a nullable property to null and leaves any other property at
                    // its default, so an empty int filter stays 0 rather than failing.
                    if (string.IsNullOrWhiteSpace(rawValue))
                    {
                        if (Nullable.GetUnderlyingType(prop.PropertyType) != null)
                        {
                            prop.SetValue(searchModel, null);
                        }
                        continue;
                    }

                    object? value = null;
                    // Nullable types are unwrapped so that int? is parsed as int, and so on.
                    var targetType = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;

                    try
                    {
                        // The parse calls use the current culture. A failed parse falls back
                        // silently: "abc" for an int gives 0, for a decimal 0m, and for a DateTime
                        // DateTime.MinValue. A bool accepts "1" and "0" and then bool.TryParse, so
                        // "yes" gives false. Any other type receives the raw string, and SetValue
                        // throws if the property cannot hold a string.
                        if (targetType == typeof(string))
                            value = rawValue;
                        else if (targetType == typeof(int))
                            value = int.TryParse(rawValue, out var intVal) ? intVal : 0;
                        else if (targetType == typeof(decimal))
                            value = decimal.TryParse(rawValue, out var decVal) ? decVal : 0m;
                        else if (targetType == typeof(DateTime))
                            value = DateTime.TryParse(rawValue, out var dateVal) ? dateVal : DateTime.MinValue;
                        else if (targetType == typeof(bool))
                        {
                            if (rawValue == "1") value = true;
                            else if (rawValue == "0") value = false;
                            else value = bool.TryParse(rawValue, out var boolVal) && boolVal;
                        }
                        else
                            value = rawValue;

                        prop.SetValue(searchModel, value);
                    }
                    catch (Exception ex)
                    {
                        // A failed conversion is reported for that one property, and the loop
                        // moves on to the rest.
                        await JS.InvokeVoidAsync("ErrorMessage", $"Type conversion failed for {prop.Name}: {ex.Message}");
                    }
                }
            }

            // CompId is always overwritten with the current company's id, whatever was typed into
            // a CompId column.
            var compIdProp = typeof(TModel).GetProperty("CompId");
            if (compIdProp != null)
            {
                compIdProp.SetValue(searchModel, comp.Id);
            }
            // The parent receives the filled model plus the requested page, size and deleted-list
            // flag.
            await TableSearch.InvokeAsync(new TableSearchArgs
            {

                Model = searchModel,
                PageNumberSelected = PageNumberSelected,
                PageRecordSize = PageRecordSize,
                IsDeletedList = IsDeletedList
            });
        }
        //Table Wise End
        private PropertyInfo[] VisibleProps =>
            typeof(TModel)
            .GetProperties()
            .Where(p => p.GetCustomAttribute<ListFieldIgnoreAttribute>() == null &&
                        p.GetCustomAttribute<ListFieldHiddenAttribute>() == null).ToArray();

        /// <summary>
        /// Sets IsSelected on every row of Data1 when TModel has a writable IsSelected property.
        /// The event value is cast straight to bool.
        /// </summary>
        private void SelectAllRows(ChangeEventArgs e)
        {
            var isSelected = (bool)e.Value;
            foreach (var item in Model.Data1)
            {
                var property = typeof(TModel).GetProperty("IsSelected");
                if (property != null && property.CanWrite)
                {
                    property.SetValue(item, isSelected);
                }
            }

        }
        /// <summary>
        /// Sends the browser-side selection to the bulk edit page as a comma-joined query: the ids
        /// "5" and "9" become ?ids=5,9. An empty selection does nothing.
        /// </summary>
        private async Task EditBulk()
        {
            var selectedIds = await JS.InvokeAsync<List<string>>("getSelectedRows");
            if (selectedIds == null || !selectedIds.Any()) return;

            var queryIds = string.Join(",", selectedIds);
            Nav.NavigateTo($"/editbulk/{ClassName}/{comp.Id}?ids={queryIds}");
        }
        /// <summary>
        /// With a non-empty idValue it acts on that single row; otherwise it takes the selected
        /// rows from the browser as an id-to-name dictionary. Starring posts the whole dictionary
        /// with the host and controller name to UserClip/MarkStar. Unstarring posts only the ids to
        /// UserClip/UnMarkStar.
        /// </summary>
        private async Task StarUnstarAction(string type, string idValue, string name, string compId)
        {
            Dictionary<string, string> ValuePairDic = new Dictionary<string, string>();
            if (!string.IsNullOrWhiteSpace(idValue))
            {
                // A null name is stored as an empty string so the dictionary value is never null.
                ValuePairDic.Add(idValue, (name ?? string.Empty));
            }
            else
            {
                // Unlike the other bulk actions, an empty selection here shows the error popup
                // instead of returning silently.
                var selectedIds = await JS.InvokeAsync<Dictionary<string, string>>("getStarUnstarSelectedRows");
                if (selectedIds == null || !selectedIds.Any())
                {
                    await JS.InvokeVoidAsync("PopUpError");
                    return;
                }
                Console.WriteLine(selectedIds.Count);
                ValuePairDic = selectedIds;
            }
            // The placeholder is replaced in both branches below, so the posted URL is always one
            // of the two UserClip actions.
            var apiUrl = "No";
            StarUnstar starUnstar = new StarUnstar { CreatedBy = UserId };
            if (type == "star")
            {
                starUnstar.Id = ValuePairDic;
                // The trailing slash is trimmed, so a base URI ending in "/" is sent without it.
                starUnstar.Host = Nav.BaseUri.TrimEnd('/');
                starUnstar.ControllerName = ClassName;
                apiUrl = "UserClip/MarkStar";
            }
            else
            {
                starUnstar.UnStarId = ValuePairDic.Keys.ToList();
                apiUrl = "UserClip/UnMarkStar";
            }

            // The client is still chosen by the model type's API name, although the path targets
            // the UserClip controller.
            var httpClient = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            var response = await httpClient.PostAsJsonAsync(apiUrl, starUnstar);
            if (response.IsSuccessStatusCode)
            {
                // After a success the list reloads, a success popup shows, and the user's
                // clipped-data state is reloaded so star changes appear outside this grid too.
                await OnBtnInIndexData.InvokeAsync();
                await JS.InvokeVoidAsync("PopUpSuccess");
                await ClippedDataState.LoadAsync(AuthContext.UserId);
            }
            else await JS.InvokeVoidAsync("PopUpError");

        }
        /// <summary>
        /// Picks the endpoint from ActionType: "active" or "inactive" go to ActiveInactiveSelected,
        /// "deletetemp" to DeleteSelectedTemp, and anything else, such as "verify" or "unverify",
        /// to VerifyUnverifySelected. ActionType also goes in the query, so "verify" posts to
        /// {ClassName}/VerifyUnverifySelected?compId=…&amp;ActionType=verify.
        /// </summary>
        private async Task VerifyUnverifyActiveInactiveBulk(string compId, string ActionType)
        {
            var selectedIds = await JS.InvokeAsync<List<string>>("getSelectedRows");
            if (selectedIds == null || !selectedIds.Any()) return;

            var queryIds = string.Join(",", selectedIds);

            // Joining and then splitting on commas returns the same ids in the same order, as long
            // as no id itself contains a comma.
            var selectedIdList = queryIds.Split(',').ToList();
            var actionname = "VerifyUnverifySelected";
            if (ActionType == "active" || ActionType == "inactive")
            {
                actionname = "ActiveInactiveSelected";
            }
            if (ActionType == "deletetemp")
            {
                actionname = "DeleteSelectedTemp";
            }
            var httpClient = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            var response = await httpClient.PostAsJsonAsync($"{ClassName}/{actionname}?compId={compId}&ActionType={ActionType}", selectedIdList);
            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();
                await JS.InvokeVoidAsync("PopUpSuccess");
            }
            else await JS.InvokeVoidAsync("PopUpError");
        }
        /// <summary>
        /// Sends the selected rows to DeleteSelectedTemp without asking for confirmation, unlike
        /// DeleteBulk and RevertBulk. In the normal list this is what the bulk delete button calls.
        /// </summary>
        private async Task DeleteTempBulk(string compId)
        {
            var selectedIds = await JS.InvokeAsync<List<string>>("getSelectedRows");
            if (selectedIds == null || !selectedIds.Any()) return;

            var queryIds = string.Join(",", selectedIds);

            var selectedIdList = queryIds.Split(',').ToList();

            var httpClient = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            var response = await httpClient.PostAsJsonAsync($"{ClassName}/DeleteSelectedTemp?compId={compId}", selectedIdList);
            // The body stream is taken before the status check so the failure branch can parse the
            // reason from it.
            var resstream = await response.Content.ReadAsStreamAsync();
            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();
                await JS.InvokeVoidAsync("PopUpSuccess");
            }
            else
            {
                // Known Message codes map to specific texts. Any other code, or a body that yields
                // no message, falls back to the generic error popup.
                var responsemsg = await ReadFailureAsync(resstream);
                if (responsemsg?.Message == "DeleteStop")
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry, Can't be Del !");

                else if (responsemsg?.Message == "VerifedItem")
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry, Can't be Del ! One of the Reason:- Entry is Active or Verified or System Entry!");

                else if (responsemsg?.Message == "NotFound")
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry Could not be Found !");

                else await JS.InvokeVoidAsync("PopUpError");
            }
        }

        /// <summary>
        /// Reloaded after star or unstar changes so other views of clipped entries refresh.
        /// </summary>
        [Inject]
        private UserClippedDataService ClippedDataState { get; set; } = default!;
        /// <summary>
        /// Incremented once for each CSV file that uploads successfully.
        /// </summary>
        [Inject]
        private UserCsvStateService CsvState { get; set; } = default!;
        /// <summary>
        /// Fetches every entry for the company from the Index endpoint and uploads the list as a
        /// CSV file. It then points the browser at that file's URL to download it. The notice is
        /// shown before any work starts, so it appears even if a later step fails.
        /// </summary>
        public async Task AllDownloadCsv()
        {
            await JS.InvokeVoidAsync("SuccessMessage", "CSV download started. Click the icon next to the Company Name to re-download within 24 hours.");

            CountryTime times = new CountryTime();
            // The timestamp comes from the time for Country and is formatted as day, abbreviated
            // month and year, then hour, minute and second joined by hyphens; the format contains
            // no slashes or colons.
            var CsvCreateDT = Convert.ToDateTime(times.GetTime(Country)).ToString("dd,MMM,yyyy_HH-mm-ss");
            var httpClient = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            // Calls the Index endpoint with zero in both numeric segments and false in the last.
            // Any non-success status stops the download with the error popup.
            var response = await httpClient.GetAsync($"{ClassName}/Index/{comp.Id}/{0}/{0}/false");
            if (!response.IsSuccessStatusCode)
            {
                await JS.InvokeVoidAsync("PopUpError"); return;
            }

            var stream = await response.Content.ReadAsStreamAsync();

            // The result type is built at runtime as GenericPagedResult of ModelType. Its
            // ListDataResult property is read through reflection and passed on as dynamic, because
            // the element type is known only at runtime.
            Type pagedType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);
            var listResult = await JsonSerializer.DeserializeAsync(stream, pagedType,
                          new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            var propInfo = pagedType.GetProperty("ListDataResult");
            dynamic dataList = propInfo.GetValue(listResult);
            // The name joins the model type name, the timestamp and the user name, followed
            // directly by the first five characters of a new GUID. Two downloads by the same user
            // in the same second therefore still get different names.
            string fileName = $"{ClassName}" + "_" + CsvCreateDT + "_" + UserName + Guid.NewGuid().ToString().Substring(0, 5) + ".csv";
            var uploadFile = new PelmeNia.ImagesMethods.JaltaLia(ApiFactory);

            String CsvFilePath = "";
            // The upload returns a status string, and only "Done" counts as success. On success
            // the browser downloads the file from the image path plus /Images/CsvFiles/ plus the
            // generated name.
            Task<string> TUploadAuthImages = uploadFile.GenericUploadAuthFiles(dataList, fileName, UserId);
            await Task.WhenAll(TUploadAuthImages);
            if (TUploadAuthImages.Result == "Done")
            {
                CsvFilePath = PelmeNia.APIDataTransfer.APIImageNFilePath.ImagePath() + "/Images/CsvFiles/" + fileName;
                await JS.InvokeVoidAsync("downloadFileFromUrl", CsvFilePath);
                CsvState.Increment();
            }
            else
            {
                await JS.InvokeVoidAsync("ErrorMessage", $"Error on Downloading Csv File!");
            }
        }
        /// <summary>
        /// Rendered only in the deleted list. It asks for confirmation before reading the
        /// selection, and returns silently on cancel or on an empty selection, then posts the ids
        /// to DeleteSelected.
        /// </summary>
        private async Task DeleteBulk(string compId)
        {
            var AllOk = await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To delete the selected entries!");
            if (!AllOk) return;

            var selectedIds = await JS.InvokeAsync<List<string>>("getSelectedRows");
            if (selectedIds == null || !selectedIds.Any()) return;

            var queryIds = string.Join(",", selectedIds);

            var selectedIdList = queryIds.Split(',').ToList();

            var httpClient = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            var response = await httpClient.PostAsJsonAsync($"{ClassName}/DeleteSelected?compId={compId}", selectedIdList);
            var resstream = await response.Content.ReadAsStreamAsync();
            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();
                await JS.InvokeVoidAsync("PopUpSuccess");
            }
            else
            {
                // Uses the same Message-code mapping as DeleteTempBulk.
                var responsemsg = await ReadFailureAsync(resstream);

                if (responsemsg?.Message == "DeleteStop")
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry, Can't be Del !");

                else if (responsemsg?.Message == "VerifedItem")
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry, Can't be Del ! One of the Reason:- Entry is Active or Verified or System Entry!");

                else if (responsemsg?.Message == "NotFound")
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry Could not be Found !");

                else await JS.InvokeVoidAsync("PopUpError");
            }
        }
        /// <summary>
        /// Rendered only in the deleted list and follows the same confirm-then-select flow as
        /// DeleteBulk, posting to RevertSelected. NotFound is the only failure code with its own
        /// message.
        /// </summary>
        private async Task RevertBulk(string compId)
        {
            var AllOk = await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To Revert the selected entries!");
            if (!AllOk) return;

            var selectedIds = await JS.InvokeAsync<List<string>>("getSelectedRows");
            if (selectedIds == null || !selectedIds.Any()) return;

            var queryIds = string.Join(",", selectedIds);

            var selectedIdList = queryIds.Split(',').ToList();

            var httpClient = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            var response = await httpClient.PostAsJsonAsync($"{ClassName}/RevertSelected?compId={compId}", selectedIdList);
            var resstream = await response.Content.ReadAsStreamAsync();
            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();
                await JS.InvokeVoidAsync("PopUpSuccess");
            }
            else
            {
                var responsemsg = await ReadFailureAsync(resstream);
                if (responsemsg?.Message == "NotFound")
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry Could not be Found !");
                else await JS.InvokeVoidAsync("PopUpError");
            }
        }

        /// <summary>
        /// Confirms, then calls GET {ClassName}/DeleteSingle/{Id}/{compId} for one row of the
        /// deleted list. The confirmation sits inside the try, so a failing JS call also ends in
        /// the error popup.
        /// </summary>
        private async Task DeleteSingle(string compId, string Id)
        {
            try
            {
                var AllOk = await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To Delete This Entry!");
                if (!AllOk) return;
                var httpClient = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
                var response = await httpClient.GetAsync($"{ClassName}/DeleteSingle/{Id}/{compId}");
                var resstream = await response.Content.ReadAsStreamAsync();
                if (response.IsSuccessStatusCode)
                {
                    await OnBtnInIndexData.InvokeAsync();
                    await JS.InvokeVoidAsync("PopUpSuccess");
                }
                else
                {
                    var responsemsg = await JsonSerializer.DeserializeAsync<Response>(resstream, new JsonSerializerOptions
                    {
                        DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                        PropertyNameCaseInsensitive = true
                    });
                    if (responsemsg?.Message == "VerifedItem")
                        await JS.InvokeVoidAsync("ErrorMessage", "This Entry is Verified or Activated!");

                    else if (responsemsg?.Message == "NotFound")
                        await JS.InvokeVoidAsync("ErrorMessage", "This Entry Can't be Founded!");

                    else if (responsemsg?.Message == "DeleteStop" || responsemsg?.Message == "GlobalItem")
                        await JS.InvokeVoidAsync("ErrorMessage", "Sytem Entry, Can't be Del !");

                    else await JS.InvokeVoidAsync("PopUpError");
                }
            }
            catch (Exception ex)
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }

        /// <summary>
        /// Same flow as DeleteSingle against RevertSingle. NotFound is the only failure code with
        /// its own text.
        /// </summary>
        private async Task RevertSingle(string compId, string Id)
        {
            try
            {
                var AllOk = await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To Revert This Entry!");
                if (!AllOk) return;
                var httpClient = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
                var response = await httpClient.GetAsync($"{ClassName}/RevertSingle/{Id}/{compId}");
                var resstream = await response.Content.ReadAsStreamAsync();
                if (response.IsSuccessStatusCode)
                {
                    await OnBtnInIndexData.InvokeAsync();
                    await JS.InvokeVoidAsync("PopUpSuccess");
                }
                else
                {
                    var responsemsg = await JsonSerializer.DeserializeAsync<Response>(resstream, new JsonSerializerOptions
                    {
                        DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                        PropertyNameCaseInsensitive = true
                    });
                    if (responsemsg?.Message == "NotFound")
                        await JS.InvokeVoidAsync("ErrorMessage", "This Entry Can't be Founded!");
                    else await JS.InvokeVoidAsync("PopUpError");
                }
            }
            catch (Exception ex)
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }

        // Layout
        private const string LinkClass = "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17";
        /// <summary>
        /// Each button class extends LinkClass with extra classes; RowLinkClass and
        /// RowWideLinkClass differ only in spacing.
        /// </summary>
        private const string HeaderToolClass = LinkClass + " ToolTipButton PnRe HrTmSeo94 MnRt8 ";
        private const string SearchButtonClass = LinkClass + " ToolTipButton PnRe HrTmSeo94 MnRt8";
        private const string MoreButtonClass = "ShowMoreBtnDv " + LinkClass + " ToolTipButton PnRe HrTmSeo94 MnRt8";
        private const string RowLinkClass = LinkClass + " MnRt8 ToolTipButton PnRe HrTmSeo94";
        private const string RowWideLinkClass = LinkClass + "  MnRt8 ToolTipButton PnRe HrTmSeo94";
        private const string RowCheckboxClass = "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp3 Mm:PgTp4 PgLtRt2 Mm:PgLtRt5 BxSwCrGy FtSe14 Mm:FtSe17 MnRt8 MnLt5 HrTmSeo94";
        private const string SearchTagClass = "BrRs21 PgTpBm3 PgLtRt5 FtSe16 FtWt400 Br2 CrBrTt CrBdTe80Lt CrBk BxSwFgCrGy MnRt5 DyIeFx WeSeNoWp HrTmSeo94";
        private const string PageButtonClass = "Br1 CrBrTe80Lt DyFx Pg0 MnRt3 BrRs5 TePgBn";
        private const string HeaderCellClass = "Br1 CrBrTe90Lt Pg5 TtAnLt";
        /// <summary>
        /// Inserted as raw markup into every column header, so these icons carry no Blazor event
        /// handlers.
        /// </summary>
        private const string SortFilterMarkup = "<div><i class=\"sortButton CrurPr CT-FilterAlpha CrBdTe80Lt BrRs4 Pg3 FtSe15 BxSwCrGy HrTmSeo94 MnTpBm1 MnRt0 MnLt4\"></i> <i class=\"filterButton CrurPr CT-FilterDots CrBdTe80Lt BrRs4 Pg3 FtSe15 BxSwCrGy HrTmSeo94 MnTpBm1 MnRt0 MnLt4\"></i></div>";

        /// <summary>
        /// Any one of the three roles is enough, and the result gates both the full CSV download
        /// and the current-page CSV button.
        /// </summary>
        private bool CanExtractData =>
            AuthContext.IsInRole("DataExtract") || AuthContext.IsInRole("Owner") || AuthContext.IsInRole("Administrator");

        /// <summary>
        /// Builds the JSON text placed in each tool's "ot" attribute. The text is inserted as-is,
        /// so labels passed here must not contain quotes or backslashes, or the JSON breaks.
        /// </summary>
        private static string ToolTip(string text) =>
            "{\"Tt\":\"" + text + "\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}";

        /// <summary>
        /// Both overloads bind the handler to this component, so Blazor re-renders the grid after
        /// an async or sync click handler completes.
        /// </summary>
        private EventCallback<MouseEventArgs> Click(Func<Task> action) =>
            EventCallback.Factory.Create<MouseEventArgs>(this, action);

        private EventCallback<MouseEventArgs> Click(Action action) =>
            EventCallback.Factory.Create<MouseEventArgs>(this, action);

        /// <summary>
        /// Reloads the list route for the current company and module. For a model named Foo and
        /// company 3 it goes to /indextax/Foo/3?module=… by default. The reset button and the
        /// "Deleted Data" tag use this to clear search or leave the deleted list.
        /// </summary>
        private void NavigateToIndex()
        {
            Nav.NavigateTo($"/{IndexPage}/{ClassName}/{comp.Id}?module={LayoutState.ActiveModule}");
        }

        /// <summary>
        /// Route names of the list and edit pages; a list of another kind with the same grid names
        /// its own pages here.
        /// </summary>
        protected virtual string IndexPage => "indextax";
        /// <summary>
        /// Overridable so a derived grid can send its edit links to another route.
        /// </summary>
        protected virtual string EditPage => "edittax";

        /// <summary>
        /// Keeps the current page size, search type and other paging values and changes only the
        /// page number.
        /// </summary>
        private Task GoToPage(int pageNo)
        {
            var paging = Model.Paging1;
            return PaginationPageNo(paging.PaginationDvId, paging.NetRecords, paging.DataDvId, paging.PageRecordSize, pageNo, paging.CurrentSearchFormId, paging.CurrentSearchType);
        }

        /// <summary>
        /// Lays out a toolbar row (record count, search tags, pager, page tools), then a scrolling
        /// EditForm that wraps the table, then the hidden detail popup. Each helper uses its own
        /// range of sequence numbers, and loops repeat the same numbers on every pass, as Blazor's
        /// diffing allows.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "CrBdWe Wh100p BrTp3 Br1 CrBrTe PgLtRt10 PgTpBm10 BrRs10");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "id", "CommonPg");
            builder.AddAttribute(4, "class", "MnBm3 Wh100p OwXAo Pg10 Mm:Pg0 Le:Pg0");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "DyFx Wh100p Gp5");
            RenderRecordCount(builder);
            RenderSearchTags(builder);
            RenderPager(builder);
            RenderPageTools(builder);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "OwXAo OwYAo HtMx70vh");
            builder.OpenComponent<EditForm>(9);
            builder.AddAttribute(10, "Model", Model.Data1);
            // Submitting the form, for example by pressing Enter in a header text box, runs the
            // table search with the stored page size and page number.
            builder.AddAttribute(11, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => SearchTableWiseData(pagesize, pagenoselect, IsDeletedList)));
            builder.AddAttribute(12, "id", "TableSearchID");
            // The EditContext is ignored; the child content is always the table.
            builder.AddAttribute(13, "ChildContent", (RenderFragment<EditContext>)(context => RenderTable));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            RenderDetailPopup(builder);
        }

        /// <summary>
        /// Shows the total record count from Paging1. The full-data CSV button appears only in the
        /// normal list and only for users with an extract role.
        /// </summary>
        private void RenderRecordCount(RenderTreeBuilder builder)
        {
            builder.OpenElement(100, "div");
            builder.AddAttribute(101, "class", "DyIeBk");
            builder.OpenElement(102, "div");
            builder.AddAttribute(103, "class", "LtSeNe DyFx Mn0 Pg0");
            builder.OpenElement(104, "div");
            builder.AddAttribute(105, "class", "Br1 CrBrTe80Lt DyFx Pg0 BrRs5 TePgBn");
            builder.OpenElement(106, "a");
            builder.AddAttribute(107, "class", "PgTpBm3 PgLtRt5 FtSe18 FtWt400");
            builder.AddAttribute(108, "href", "#");
            builder.AddMarkupContent(109, "<i class=\"CT-DataBaseTwoLineSolid\"></i>&nbsp;");
            builder.AddContent(110, Model.Paging1.NetRecords);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            if (!IsDeletedList && CanExtractData)
            {
                builder.OpenElement(111, "div");
                builder.AddAttribute(112, "class", "DyIeBk VwOyDp");
                builder.OpenElement(113, "div");
                builder.AddAttribute(114, "class", "LtSeNe DyFx Mn0 Pg0 CrurPr");
                builder.OpenElement(115, "div");
                builder.AddAttribute(116, "id", "AllDownloadExcelBtn");
                builder.AddAttribute(117, "class", "Br1 CrBrTe80Lt DyFx Pg0 BrRs5 TePgBn ToolTipButton PnRe");
                builder.AddAttribute(118, "ot", ToolTip("Download All Data in Csv"));
                builder.AddAttribute(119, "onclick", Click(AllDownloadCsv));
                builder.AddMarkupContent(120, "<i class=\"CT-ExcelDownloadLine PgTpBm6 PgLtRt8 FtSe18\"></i>");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        /// <summary>
        /// The "Deleted Data" tag leaves the deleted list through navigation, while each search tag
        /// calls OnResetClicked. Only one search type can match, and "AllList" or any other value
        /// shows no search tag.
        /// </summary>
        private void RenderSearchTags(RenderTreeBuilder builder)
        {
            builder.OpenElement(200, "div");
            builder.AddAttribute(201, "class", "DyIeBk");
            if (IsDeletedList)
            {
                RenderSearchTag(builder, Click(NavigateToIndex), "Deleted Data");
            }
            if (Model.Paging1.CurrentSearchType == "DateList")
            {
                RenderSearchTag(builder, Click(OnResetClicked), "Date Search");
            }
            if (Model.Paging1.CurrentSearchType == "TableList")
            {
                RenderSearchTag(builder, Click(OnResetClicked), "Table Search");
            }
            if (Model.Paging1.CurrentSearchType == "FilterList")
            {
                RenderSearchTag(builder, Click(OnResetClicked), "Filter Search");
            }
            builder.CloseElement();
        }

        private void RenderSearchTag(RenderTreeBuilder builder, EventCallback<MouseEventArgs> onClick, string label)
        {
            builder.OpenElement(250, "button");
            builder.AddAttribute(251, "type", "button");
            // The id comes from the current search type, not from the label, for example
            // "TableList-BnID" for a table search.
            builder.AddAttribute(252, "id", Model.Paging1.CurrentSearchType + "-BnID");
            builder.AddAttribute(253, "class", SearchTagClass);
            builder.AddAttribute(254, "onclick", onClick);
            builder.AddMarkupContent(255, label + " &nbsp;<i class=\"CT-CrossCircelSolid PgTp2\"></i>");
            builder.CloseElement();
        }

        /// <summary>
        /// Draws an optional previous arrow, then PageSelectButtonCount numbered links starting at
        /// PageStartNumber, then an optional next arrow. With start 4, count 5 and page 6 selected
        /// it shows 4 to 8, highlights 6, and points the arrows to 5 and 7. The show flags come
        /// from Paging1 as supplied by the parent.
        /// </summary>
        private void RenderPager(RenderTreeBuilder builder)
        {
            var paging = Model.Paging1;
            builder.OpenElement(300, "div");
            builder.AddAttribute(301, "class", "FxGw1 DyFx FxJyCtFxEd");
            builder.OpenElement(302, "div");
            builder.AddAttribute(303, "class", "DyIeBk");
            builder.OpenElement(304, "div");
            builder.AddAttribute(305, "class", "LtSeNe DyFx Mn0 Pg0");
            if (paging.ShowPagePreviousLink)
            {
                RenderPageLink(builder, PageButtonClass, "PgTp5 PgLtRt10 FtSe18 FtWt400", paging.PageNumberSelected - 1, "<i class=\"CT-ArrowLeftCircleSolid\"></i>");
            }
            for (int c = 0; c < paging.PageSelectButtonCount; c++)
            {
                // pageno is declared inside the loop body, so each link's click closure keeps its
                // own page number.
                int pageno = paging.PageStartNumber + c;
                var boxClass = pageno == paging.PageNumberSelected ? PageButtonClass + " TePgBnAe" : PageButtonClass;
                RenderPageLink(builder, boxClass, "PgTpBm3 PgLtRt10 FtSe18 FtWt400", pageno, null);
            }
            if (paging.ShowPageNextLink)
            {
                RenderPageLink(builder, PageButtonClass, "PgTp5 PgLtRt10 FtSe18 FtWt400", paging.PageNumberSelected + 1, "<i class=\"CT-ArrowRightCircleSolid\"></i>");
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Shows the icon markup when one is given, otherwise the page number as text; every link
        /// goes through GoToPage.
        /// </summary>
        private void RenderPageLink(RenderTreeBuilder builder, string boxClass, string linkClass, int pageNo, string? iconMarkup)
        {
            builder.OpenElement(350, "div");
            builder.AddAttribute(351, "class", boxClass);
            builder.OpenElement(352, "a");
            builder.AddAttribute(353, "class", linkClass);
            builder.AddAttribute(354, "onclick", Click(() => GoToPage(pageNo)));
            if (iconMarkup != null)
            {
                builder.AddMarkupContent(355, iconMarkup);
            }
            else
            {
                builder.AddContent(356, pageNo);
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Renders the current-page CSV button for users allowed to extract data, then the
        /// page-size select. The current-page CSV is built in the browser from the rendered table;
        /// the full download goes through the server.
        /// </summary>
        private void RenderPageTools(RenderTreeBuilder builder)
        {
            builder.OpenElement(400, "div");
            builder.AddAttribute(401, "class", "FxGw1 DyFx FxJyCtFxEd");
            builder.OpenElement(402, "div");
            builder.AddAttribute(403, "class", "DyIeBk MnRt3 VwOyDp");
            if (CanExtractData)
            {
                builder.OpenElement(404, "div");
                builder.AddAttribute(405, "class", "LtSeNe DyFx Mn0 Pg0 CrurPr");
                builder.OpenElement(406, "div");
                builder.AddAttribute(407, "id", "DownloadExcel");
                builder.AddAttribute(408, "class", "Br1 CrBrTe80Lt DyFx Pg0 BrRs5 TePgBn ToolTipButton PnRe");
                builder.AddAttribute(409, "ot", ToolTip("Download Current Page Csv"));
                // This onclick is a plain string, so it runs as browser script with the controller
                // name and the table id, not as a Blazor handler.
                builder.AddAttribute(410, "onclick", "DownloadCsv('" + Model.Paging1.CurrentControllerName + "-Data','IndexTable');");
                builder.AddMarkupContent(411, "<i class=\"CT-ExcelSolid PgTpBm6 PgLtRt8 FtSe18\"></i>");
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenElement(412, "div");
            builder.AddAttribute(413, "class", "DyIeBk");
            builder.OpenElement(414, "div");
            builder.AddAttribute(415, "class", "TxBxCnAeCr");
            builder.OpenElement(416, "select");
            builder.AddAttribute(417, "style", "width:max-content;");
            builder.AddAttribute(418, "type", "text");
            builder.AddAttribute(419, "class", "TxBxCnAe CrBrTe80Lt PgTpBm4 PgLtRt3");
            builder.AddAttribute(420, "value", BindConverter.FormatValue(Model.Paging1.PageRecordSize));
            // The binder converts the chosen option to int, stores it, and jumps to page 1. The
            // old page may no longer exist: 40 records on page 2 at size 25 leave only one page at
            // size 50.
            builder.AddAttribute(421, "onchange", EventCallback.Factory.CreateBinder<int>(this, async size =>
            {
                Model.Paging1.PageRecordSize = size;
                await GoToPage(1);
            }, Model.Paging1.PageRecordSize));
            // Tells the renderer that the browser updates the value attribute, so two-way binding
            // stays consistent.
            builder.SetUpdatesAttributeName("value");
            foreach (var size in Model.Paging1.PageSizeSelectList)
            {
                builder.OpenElement(422, "option");
                if (Model.Paging1.PageRecordSize == size)
                {
                    // A side effect during render: pagesize is kept equal to the displayed size,
                    // so the search button and form submit use the size the user sees.
                    pagesize = size;
                    builder.AddAttribute(423, "selected", "selected");
                }
                builder.AddAttribute(424, "value", size);
                builder.AddContent(425, size);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Emits the validator and summary for the EditForm, a header row with the tools cell plus
        /// one cell per visible property, and one body row per item in Data1.
        /// </summary>
        private void RenderTable(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(500);
            builder.CloseComponent();
            builder.OpenComponent<ValidationSummary>(501);
            builder.CloseComponent();
            builder.OpenElement(502, "table");
            builder.AddAttribute(503, "id", "IndexTable");
            builder.AddAttribute(504, "class", "Wh100p BrCeCe Br1 CrBrGy90Lt TeSd FtSe12 Mm:FtSe16");
            builder.OpenElement(505, "thead");
            builder.AddAttribute(506, "class", "CrBk Wh100p TeLtFd PnSy PnTp0 WeSeNoWp");
            builder.AddAttribute(507, "style", "z-index:999");
            builder.OpenElement(508, "tr");
            builder.AddAttribute(509, "class", "Br1 CrBrGy80Lt VlAnTp CrBdTe90Lt");
            RenderToolsHeader(builder);
            foreach (var prop in VisibleProps)
            {
                // Seeding every visible property keeps the SearchValues indexer in
                // RenderHeaderCell from throwing, and makes these properties eligible for the
                // table search.
                if (!SearchValues.ContainsKey(prop.Name))
                {
                    SearchValues[prop.Name] = "";
                }
                // The deletion columns get titles such as "Deleted_On" in the deleted list or
                // "Reverted_On" otherwise, and text box ids such as IxDeletedOn or IxRevertedOn.
                // Other columns use their display name and "Ix" plus the property name.
                if (prop.Name == "DeletedOn")
                {
                    deleteORrevert = IsDeletedList ? "Deleted" : "Reverted";
                    RenderHeaderCell(builder, prop.Name, deleteORrevert + "_On", "Ix" + deleteORrevert + "On", "FxGw1");
                }
                else if (prop.Name == "DeletedBy")
                {
                    deleteORrevert = IsDeletedList ? "Deleted" : "Reverted";
                    RenderHeaderCell(builder, prop.Name, deleteORrevert + "_By", "Ix" + deleteORrevert + "By", "FxGw1");
                }
                else
                {
                    RenderHeaderCell(builder, prop.Name, GetDisplayName(prop), "Ix" + prop.Name, "FxGw1 MnRt3");
                }
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(510, "tbody");
            builder.AddAttribute(511, "class", "VrAnTp");
            builder.AddAttribute(512, "id", "CommonData");
            foreach (var item in Model.Data1)
            {
                RenderRow(builder, item);
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Builds the first header cell. It holds a select-all checkbox handled by browser script,
        /// the bulk tools for the current list kind, the reset link, a clear link, the search
        /// button, and, in the normal list, the "more" toggle with its initially hidden extra
        /// tools.
        /// </summary>
        private void RenderToolsHeader(RenderTreeBuilder builder)
        {
            builder.OpenElement(550, "th");
            builder.AddAttribute(551, "class", HeaderCellClass);
            builder.AddAttribute(552, "style", "z-index:1000;");
            builder.AddAttribute(553, "data-label", "OuterHeading");
            builder.AddMarkupContent(554, "<span class=\"headerTitle DyNe\">\r\n                                OuterHeading\r\n                            </span>");
            builder.OpenElement(555, "div");
            builder.AddAttribute(556, "class", "Pg5 TtAnLt FtWt600 DyFx FxDnCn FxJyCtFxEd");

            builder.OpenElement(557, "div");
            builder.AddAttribute(558, "class", "DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp");
            builder.AddMarkupContent(559, "<span class=\"CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp3 Mm:PgTp4 PgLtRt2 Mm:PgLtRt5 BxSwCrGy FtSe14 Mm:FtSe17 HrTmSeo94 MnRt10\"><input type=\"checkbox\" id=\"SelectAllCheckbox\" onclick=\"StAllCheckBox('SelectAllCheckbox','IndexTable')\"></span>");
            if (!IsDeletedList)
            {
                RenderActionLink(builder, "BulkEditBtn", false, LinkClass + " MnRt8 ToolTipButton PnRe HrTmSeo94 VwOyDp", "Edit Bulk Entries", Click(EditBulk), "CT-EditFileLine");
                // In the normal list the bulk delete icon calls DeleteTempBulk; the deleted list's
                // bulk delete icon calls DeleteBulk.
                RenderActionLink(builder, "BulkDeleteBtnTemp", false, HeaderToolClass, "Delete Bulk Entries", Click(() => DeleteTempBulk(comp.Id)), "CT-DeletePageSolid");
            }
            if (IsDeletedList)
            {
                RenderActionLink(builder, "BulkDeleteBtn", false, HeaderToolClass, "Delete Bulk Entries", Click(() => DeleteBulk(comp.Id)), "CT-DeletePageSolid");
                RenderActionLink(builder, "BulkRevertBtn", false, HeaderToolClass, "Revert Bulk Entries", Click(() => RevertBulk(comp.Id)), "CT-CommentLeftSolid");
            }
            RenderActionLink(builder, "RefreshIndexBtn", false, HeaderToolClass, "Reset", Click(NavigateToIndex), "CT-RefreshArrowLine");
            builder.CloseElement();

            builder.OpenElement(560, "div");
            builder.AddAttribute(561, "class", "DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp");
            // Raw markup whose onclick runs FormReset in the browser against TableSearchID, the id
            // given to the EditForm.
            builder.AddMarkupContent(562, "<a id=\"ClearDocumentBtn\" class=\"" + LinkClass + " ToolTipButton PnRe HrTmSeo94 MnRt12 \" ot='" + ToolTip("Clear Document") + "' onclick=\"FormReset('TableSearchID');\"><i class=\"CT-ClearDocument\"></i></a>");
            // A new search always starts at page 1 with the current page size, whereas a form
            // submit reuses the stored page number.
            RenderActionLink(builder, "SearchRightSolidBtn", false, SearchButtonClass, "Search Entries", Click(() => SearchTableWiseData(pagesize, 1, IsDeletedList)), "CT-SearchRightSolid");
            if (!IsDeletedList)
            {
                // The show-more link and the tools rendered with hidden=true start invisible, and
                // ShowIndexMoreBtns toggles them in the browser.
                builder.AddMarkupContent(563, "<a id=\"ShowMoreBtn\" class=\"" + SearchButtonClass + "\" ot='" + ToolTip("Click to See More Options") + "' onclick=\"ShowIndexMoreBtns()\"><i class=\"CT-ArrowDownCircleSolid\"></i></a>");
                RenderActionLink(builder, "BulkActiveBtn", true, MoreButtonClass + " ", "Active Bulk Entries", Click(() => VerifyUnverifyActiveInactiveBulk(comp.Id, "active")), "CT-BulbOn");
                RenderActionLink(builder, "BulkInactiveBtn", true, MoreButtonClass, "Inactive Bulk Entries", Click(() => VerifyUnverifyActiveInactiveBulk(comp.Id, "inactive")), "CT-BulbOff");
            }
            builder.CloseElement();

            if (!IsDeletedList)
            {
                // This wrapper starts hidden and holds the verify, unverify, star and unstar bulk
                // tools.
                builder.OpenElement(564, "div");
                builder.AddAttribute(565, "style", "display:none;");
                builder.AddAttribute(566, "class", "ShowMoreBtnOrDv DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp");
                RenderActionLink(builder, "BulkVerifyBtn", true, "ShowMoreBtnDv " + LinkClass + " ToolTipButton PnRe HrTmSeo94 MnRt12", "Verify Bulk Entries", Click(() => VerifyUnverifyActiveInactiveBulk(comp.Id, "verify")), "CT-VerifySolid");
                RenderActionLink(builder, "BulkUnverifyBtn", true, MoreButtonClass, "Unverify Bulk Entries", Click(() => VerifyUnverifyActiveInactiveBulk(comp.Id, "unverify")), "CT-VerifyNotSolid");
                RenderActionLink(builder, "BulkStartBtn", true, MoreButtonClass, "Star Mark Bulk Entries", Click(() => StarUnstarAction("star", "", "", comp.Id)), "CT-StarSolid");
                RenderActionLink(builder, "BulkUnstartBtn", true, MoreButtonClass, "Unstar Mark Bulk Entries", Click(() => StarUnstarAction("unstar", "", "", comp.Id)), "CT-UnstarSolid");
                builder.CloseElement();
                builder.AddMarkupContent(567, "<div style=\"display:none;\" class=\"ShowMoreBtnOrDv DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp\"><a id=\"HideMoreBtn\" style=\"display:none;\" class=\"" + MoreButtonClass + "\" ot='" + ToolTip("Click to Hide More Options") + "' onclick=\"ShowIndexMoreBtns()\"><i class=\"CT-ArrowUpCircleSolid\"></i></a></div>");
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Renders one column header: the title with sort and filter icons, and a text box bound to
        /// SearchValues for that property. The browser's change event writes the typed text back
        /// into the dictionary.
        /// </summary>
        private void RenderHeaderCell(RenderTreeBuilder builder, string propName, string title, string inputId, string titleBoxClass)
        {
            builder.OpenElement(600, "th");
            builder.AddAttribute(601, "class", HeaderCellClass);
            builder.AddAttribute(602, "data-label", propName);
            builder.OpenElement(603, "div");
            builder.AddAttribute(604, "class", "Pg5 TtAnLt FtWt600 DyFx FxDnCn FxJyCtFxEd");
            builder.OpenElement(605, "div");
            builder.AddAttribute(606, "class", "DyFx FxJyCtSeBn Pg5 FxAnIsCr");
            builder.OpenElement(607, "div");
            builder.AddAttribute(608, "class", titleBoxClass);
            builder.OpenElement(609, "span");
            builder.AddAttribute(610, "class", "headerTitle");
            builder.AddContent(611, title);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(612, SortFilterMarkup);
            builder.CloseElement();
            builder.OpenElement(613, "input");
            builder.AddAttribute(614, "class", "inputBox TtBx");
            builder.AddAttribute(615, "type", "text");
            builder.AddAttribute(616, "placeholder", title);
            builder.AddAttribute(617, "id", inputId);
            builder.AddAttribute(618, "autocomplete", "off");
            builder.AddAttribute(619, "value", BindConverter.FormatValue(SearchValues[propName]));
            // propName is a parameter, so each column's binder writes to its own dictionary entry.
            builder.AddAttribute(620, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => { SearchValues[propName] = value; }, SearchValues[propName]));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Reads the row's id, name and status flags through reflection, renders the action cell,
        /// then one cell per visible property in the same order as the headers.
        /// </summary>
        private void RenderRow(RenderTreeBuilder builder, TModel item)
        {
            string idValue = typeof(TModel).GetProperty("Id")?.GetValue(item)?.ToString();
            string nameValue = typeof(TModel).GetProperty("Name")?.GetValue(item)?.ToString();
            // A missing or non-bool property gives null. Since the checks below compare with true
            // or false, null matches neither.
            bool? verified = typeof(TModel).GetProperty("VerifiedStatus")?.GetValue(item) as bool?;
            bool? active = typeof(TModel).GetProperty("ActiveStatus")?.GetValue(item) as bool?;
            bool? global = typeof(TModel).GetProperty("GlobalStatus")?.GetValue(item) as bool?;
            bool? starred = typeof(TModel).GetProperty("SelectStatus")?.GetValue(item) as bool?;

            builder.OpenElement(700, "tr");
            builder.AddAttribute(701, "class", "Wh100p");
            builder.OpenElement(702, "td");
            builder.AddAttribute(703, "class", "Pg10 Br1 CrBrTe90Lt");
            builder.OpenElement(704, "div");
            builder.AddAttribute(705, "class", "DyFx");
            if (IsDeletedList)
            {
                RenderRowCheckbox(builder, "Selected", idValue, nameValue);
                RenderActionLink(builder, "DeleteBtn-item.Id", false, RowLinkClass, "Delete Entry", Click(() => DeleteSingle(comp.Id, idValue)), "CT-DeletePageSolid");
                RenderActionLink(builder, "RevertBtn-item.Id", false, RowLinkClass, "Revert Entry", Click(() => RevertSingle(comp.Id, idValue)), "CT-CommentLeftSolid");
            }
            else
            {
                // Starred rows get a checkbox marked "Selected" and an unstar link; other rows get
                // "UnSelected" and a star link.
                if (starred == true)
                {
                    RenderRowCheckbox(builder, "Selected", idValue, nameValue);
                    RenderActionLink(builder, "UnstarMarkBtn-" + idValue, false, RowWideLinkClass, "Mark Unstar the Entry", Click(() => StarUnstarAction("unstar", idValue, nameValue, comp.Id)), "CT-StarSolid");
                }
                else
                {
                    RenderRowCheckbox(builder, "UnSelected", idValue, nameValue);
                    RenderActionLink(builder, "StarMarkBtn-" + idValue, false, RowWideLinkClass, "Mark Star the Entry", Click(() => StarUnstarAction("star", idValue, nameValue, comp.Id)), "CT-UnstarSolid");
                }
                RenderActionLink(builder, "DetailBtn-item.Id", false, RowLinkClass, "Data Detail", Click(() => LoadDetail(comp.Id, idValue)), "CT-DetailLine FtWt800");
                // Edit is offered only when verified, active and global are all explicitly false.
                // A verified-false, active-true row has no edit link, and a missing status
                // property also hides it.
                if (verified == false && active == false && global == false)
                {
                    // Edit links go to /{EditPage}/{ClassName}/{compId}/{id}, carrying the active
                    // module in the query.
                    RenderActionLink(builder, "EditBtn-item.Id", false, RowWideLinkClass, "Edit Data", Click(() => Nav.NavigateTo($"/{EditPage}/{ClassName}/{comp.Id}/{idValue}?module={LayoutState.ActiveModule}")), "CT-EditFileLine FtWt800");
                }
            }
            builder.CloseElement();
            builder.CloseElement();

            foreach (var prop in VisibleProps)
            {
                // A DateTime? with a value boxes as DateTime, so nullable dates with a
                // ListFieldDateFormat attribute are formatted too. Other values render through
                // their default text form.
                object value = prop.GetValue(item);
                var dateFormat = prop.GetCustomAttributes(typeof(ListFieldDateFormatAttribute), false).FirstOrDefault() as ListFieldDateFormatAttribute;
                if (dateFormat != null && value is DateTime date)
                {
                    value = date.ToString(dateFormat.Format);
                }
                builder.OpenElement(706, "td");
                builder.AddAttribute(707, "class", "Pg10 Br1 CrBrTe90Lt");
                builder.AddContent(708, value);
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// The checkbox holds the row id in both data-id and value, the row name in name, and the
        /// clip status in ClipStatus; the selection is read back from the browser, not from
        /// component state.
        /// </summary>
        private void RenderRowCheckbox(RenderTreeBuilder builder, string clipStatus, string idValue, string nameValue)
        {
            builder.OpenElement(750, "span");
            builder.AddAttribute(751, "class", RowCheckboxClass);
            builder.OpenElement(752, "input");
            builder.AddAttribute(753, "type", "checkbox");
            builder.AddAttribute(754, "ClipStatus", clipStatus);
            builder.AddAttribute(755, "data-id", idValue);
            builder.AddAttribute(756, "value", idValue);
            builder.AddAttribute(757, "name", nameValue);
            builder.AddAttribute(758, "class", "CTIndexCheckbox");
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Every action link is an anchor with an id, an optional hidden style, a tooltip JSON in
        /// "ot", a Blazor click handler and an icon class.
        /// </summary>
        private void RenderActionLink(RenderTreeBuilder builder, string id, bool hidden, string cssClass, string tip, EventCallback<MouseEventArgs> onClick, string icon)
        {
            builder.OpenElement(800, "a");
            builder.AddAttribute(801, "id", id);
            if (hidden)
            {
                builder.AddAttribute(802, "style", "display:none;");
            }
            builder.AddAttribute(803, "class", cssClass);
            builder.AddAttribute(804, "ot", ToolTip(tip));
            builder.AddAttribute(805, "onclick", onClick);
            builder.AddMarkupContent(806, "<i class=\"" + icon + "\"></i>");
            builder.CloseElement();
        }

        /// <summary>
        /// Always rendered, so DetailPopUp2 exists whenever ShowDetailPopup asks the script to open
        /// it. The close button is raw markup that closes the popup in the browser without touching
        /// DetailModel.
        /// </summary>
        private void RenderDetailPopup(RenderTreeBuilder builder)
        {
            builder.OpenElement(900, "div");
            builder.AddAttribute(901, "id", "DetailPopUp2");
            builder.AddAttribute(902, "class", "ModalCT DyNe");
            builder.AddAttribute(903, "style", "z-index:2000000000;");
            builder.AddMarkupContent(904, "<span class=\"CloseBtn FtSe25 FtWt800 CrurPr PnAe CrBdWe CrBrBk BrRs50p BxSwCrGy HrCrBdTe AnCr HrTmRe360Se1o5\" style=\"right:10px; top:10px; height:30px;width:30px;\" onclick=\"CT.CePpById({ id: 'DetailPopUp2',});\"> &times;</span>");
            builder.OpenElement(905, "div");
            builder.AddAttribute(906, "class", "PgTp15 PgBm20");
            builder.AddAttribute(907, "id", "DetailShowDv");
            if (DetailModel != null)
            {
                builder.OpenComponent<GenericDetail<TModel>>(908);
                builder.AddAttribute(909, "DetailModel", DetailModel);
                // The parent's callback is rewrapped with this component as receiver before it is
                // passed to GenericDetail.
                builder.AddAttribute(910, "OnBtnInDetail", EventCallback.Factory.Create(this, OnBtnInDetail));
                builder.CloseComponent();
            }
            else
            {
                builder.AddMarkupContent(911, "<h3>Loading...</h3>");
            }
            builder.CloseElement();
            builder.AddMarkupContent(912, "<div class=\"DyFx FxJyCtFxEd PgTp20 PgBm20\"></div>");
            builder.CloseElement();
        }
    }
}
