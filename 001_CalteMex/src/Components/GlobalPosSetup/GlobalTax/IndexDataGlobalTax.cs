/*
 * Code-behind for a generic Blazor index table over TModel that talks to a REST API chosen by the
 * model's type name and to page-side JavaScript. Row and bulk actions (detail, star and unstar,
 * verify and activate, temporary and permanent delete, revert, CSV export) each build a URL from
 * ClassName and send the chosen ids. After a successful action they raise OnBtnInIndexData so the
 * parent can reload the list, and they show a success or error popup either way. Search and paging
 * fetch nothing here: SearchTableWiseData turns the text in SearchValues into a TModel,
 * PaginationPageNo builds a CsPaging, and both hand their result to the parent through event
 * callbacks. Row selection lives in the browser, so bulk actions first ask JavaScript for the
 * checked ids.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using CalteMex.Components.Base;
using CalteMex.Components.SearchData;
using CalteMex.Services;
using PelmeNia.ImagesMethods;
using PelmeNia.ModelValidation;
using PelmeNia.OtherMethods;
using PelmeNia.Pagination;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Microsoft.VisualBasic;

namespace CalteMex.Components.GlobalPosSetup.GlobalTax
{
    public partial class IndexDataGlobalTax<TModel> : BasePage
    {
        /// <summary>
        /// Record fetched by LoadDetail. RenderDetailPopup shows it through GenericDetail, and
        /// shows a loading heading while it is still null.
        /// </summary>
        private TModel DetailModel;

        /// <summary>
        /// Last page number and page size passed through PaginationPageNo. The EditForm submit
        /// reuses both, so a table search keeps the same page settings. RenderPageTools also
        /// overwrites pagesize with the size currently selected in the dropdown.
        /// </summary>
        private int pagenoselect = 1;
        private int pagesize = 25;

        /// <summary>
        /// When true the table lists deleted entries. Rows then get delete and revert buttons, the
        /// bulk bar offers permanent delete and revert, and the search passes IsDeletedList along
        /// so the parent can query that list.
        /// </summary>
        [Parameter]
        public bool IsDeletedList { get; set; }

        /// <summary>
        /// Current page supplied by the parent: Data1 holds the rows and Paging1 the pager state
        /// (record count, page numbers, search type). It starts as a new instance so the first
        /// render never sees a null model.
        /// </summary>
        [Parameter]
        public GenericPagingViewModel1<TModel> Model { get; set; } = new();

        // Generic way to get the actual type
        private string ClassName => typeof(TModel).Name;

        /// <summary>
        /// Raw text of each column's search box, keyed by property name. RenderSearchTable seeds an
        /// empty string for every visible property, the input binders overwrite it, and
        /// SearchTableWiseData parses it into a TModel.
        /// </summary>
        private Dictionary<string, string> SearchValues = new Dictionary<string, string>();

        readonly BuildPagingModelForBlazorHelper _pagingHelper =
            new BuildPagingModelForBlazorHelper();

        /// <summary>
        /// Passed on to GenericDetail inside the detail popup.
        /// </summary>
        [Parameter]
        public EventCallback OnBtnInDetail { get; set; }

        /// <summary>
        /// Raised after every successful row or bulk action so the parent can reload the current
        /// page.
        /// </summary>
        [Parameter]
        public EventCallback OnBtnInIndexData { get; set; }

        /// <summary>
        /// Raised by OnResetClicked after the search type has been set back to AllList.
        /// </summary>
        [Parameter]
        public EventCallback ResetSearch { get; set; }

        /// <summary>
        /// Receives the search model built from SearchValues together with the paging values; the
        /// parent runs the query.
        /// </summary>
        [Parameter]
        public EventCallback<TableSearchArgs> TableSearch { get; set; }

        /// <summary>
        /// Receives page size, page number and search type when the user moves to another page or
        /// changes the page size.
        /// </summary>
        [Parameter]
        public EventCallback<CsPaging> PaginationPgNo { get; set; }

        /// <summary>
        /// Reloaded for the current user after a successful star or unstar.
        /// </summary>
        [Inject]
        private UserClippedDataService ClippedDataState { get; set; }

        /// <summary>
        /// Incremented after each CSV export whose upload reported success.
        /// </summary>
        [Inject]
        private UserCsvStateService CsvState { get; set; }

        public object PagedResult { get; set; }

        /// <summary>
        /// Clears the active search. With the type set to AllList, RenderSearchTypeButtons shows
        /// none of the Date, Table or Filter badges on the next render. The parent is called only
        /// if it supplied a handler.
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

        /// <summary>
        /// Reached through GoToPage and OnPageSizeChanged. Only PageSize, PageNoSelected and
        /// CurrentSearchType go into the CsPaging. Storing the size and page in fields lets a later
        /// table search reuse them. For example, page 3 at 25 rows under a TableList search sends
        /// {25, 3, "TableList"}. This method shows the loader but does not hide it.
        /// </summary>
        private async Task PaginationPageNo(
            string PaginationDvId,
            int NetRecord,
            string DataDvId,
            int PageSize,
            int PageNoSelected,
            string CurrentSearchFormId,
            string CurrentSearchType
        )
        {
            await JS.InvokeVoidAsync("ShowLoader");

            pagesize = PageSize;
            pagenoselect = PageNoSelected;

            Console.WriteLine("SearchType=" + CurrentSearchType);
            var PageStuff = new CsPaging
            {
                PageRecordSize = PageSize,
                PageNumberSelected = PageNoSelected,
                CurrentSearchType = CurrentSearchType,
            };

            await PaginationPgNo.InvokeAsync(PageStuff);
        }

        /// <summary>
        /// Runs once, after the first render, because the header inputs it targets by id must
        /// already exist in the DOM. The two calls differ only in the target id. IxVerifiedOn and
        /// IxActivatedOn are the ids RenderSearchHeader gives to the inputs for properties named
        /// VerifiedOn and ActivatedOn.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (!firstRender)
                return;

            await JS.InvokeVoidAsync(
                "CT.CeCr",
                new
                {
                    sl = new { id = "IxVerifiedOn" },
                    ic = "CT-ArrowRightCircleSolid",
                    cl = "CT-ArrowLeftCircleSolid",
                    wg = new
                    {
                        pk = "70vw",
                        li = "250px",
                        sr = "300px",
                    },
                    wr = new { mt = 365, sr = 1 },
                    tm = "FxCr FtSe10 CrBe",
                    db = new
                    {
                        bdWr = "RenderBody",
                    },
                }
            );

            await JS.InvokeVoidAsync(
                "CT.CeCr",
                new
                {
                    sl = new { id = "IxActivatedOn" },
                    ic = "CT-ArrowRightCircleSolid",
                    cl = "CT-ArrowLeftCircleSolid",
                    wg = new
                    {
                        pk = "70vw",
                        li = "250px",
                        sr = "300px",
                    },
                    wr = new { mt = 365, sr = 1 },
                    tm = "FxCr FtSe10 CrBe",
                    db = new
                    {
                        bdWr = "RenderBody",
                    },
                }
            );
        }

        /// <summary>
        /// Opens the element rendered by RenderDetailPopup through the page script; both use the id
        /// DetailPopUp2. It then hides the loader that LoadDetail showed.
        /// </summary>
        private async Task ShowDetailPopup()
        {
            var popupConfig = new
            {
                // Target popup id
                id = "DetailPopUp2",
                // Popup Css Classes
                rg = 0,
                gm = new
                {
                    tm = "ModalCT CrBdWe Pg10 BrRs20 Wh95vw Sl:Wh70vw Mm:Wh60vw Ht95vh PnRe BxSwCrGy Br1 CrBrTe PnRe MnLtAo MnRtAo MnTp20",
                },
            };

            await JS.InvokeVoidAsync("CT.CePp", popupConfig);

            await JS.InvokeVoidAsync("HideLoader"); // Hide the loader
        }

        /// <summary>
        /// Fetches one record from {ClassName}/Details/{Id}/{compId}. On success it stores the
        /// record in DetailModel and re-renders before opening the popup, so the popup shows the
        /// record rather than the loading text. On failure the body is read as a Response. Only the
        /// GlobalItem and NotFound messages get a specific error text; any other failure just hides
        /// the loader.
        /// </summary>
        private async Task LoadDetail(string compId, string Id)
        {
            try
            {
                await JS.InvokeVoidAsync("ShowLoader");
                var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
                var response = await client.GetAsync(
                    $"{ClassName}/Details/{@Id}/{compId}",
                    HttpCompletionOption.ResponseHeadersRead
                );

                // The body is read before the status check because both the success branch and the
                // failure branch deserialize from this one stream.
                var stream = await response.Content.ReadAsStreamAsync();

                if (response.IsSuccessStatusCode)
                {
                    var detailModel = await JsonSerializer.DeserializeAsync<TModel>(
                        stream,
                        new JsonSerializerOptions
                        {
                            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                            PropertyNameCaseInsensitive = true,
                        }
                    );

                    DetailModel = detailModel;

                    await InvokeAsync(StateHasChanged);
                    await Task.Delay(50); // allow DOM to refresh
                    await ShowDetailPopup();
                    StateHasChanged(); // Update UI
                    return;
                }

                await JS.InvokeVoidAsync("HideLoader");

                var responsemsg = await JsonSerializer.DeserializeAsync<Response>(
                    stream,
                    new JsonSerializerOptions
                    {
                        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                        PropertyNameCaseInsensitive = true,
                    }
                );

                if (responsemsg?.Message == "GlobalItem")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", $"Sytem Entry, Can't be Changed !");
                }

                if (responsemsg?.Message == "NotFound")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", $"Entry Could not be Found !");
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a body that is not valid JSON, hides the loader and
                // shows the generic error popup.
                await JS.InvokeVoidAsync("HideLoader");
                await JS.InvokeVoidAsync("PopUpError");
            }
        }

        /// <summary>
        /// Builds a TModel from SearchValues by reflection (TModel needs a public parameterless
        /// constructor) and passes it to the parent. Text is parsed for string, int, decimal,
        /// DateTime and bool, in plain or nullable form. Unparseable text becomes 0,
        /// DateTime.MinValue or false instead of failing: "abc" for an int gives 0, and "yes" for a
        /// bool gives false. Blank text sets a nullable property to null and leaves a non-nullable
        /// one at its default. Any other property type receives the raw string.
        /// </summary>
        private async Task SearchTableWiseData(
            int PageRecordSize,
            int PageNumberSelected,
            bool IsDeletedList
        )
        {
            await JS.InvokeVoidAsync("ShowLoader");

            // Convert SearchValues to TModel
            var searchModel = Activator.CreateInstance<TModel>();

            foreach (var prop in typeof(TModel).GetProperties())
            {
                if (SearchValues.ContainsKey(prop.Name))
                {
                    string raw = SearchValues[prop.Name];

                    if (string.IsNullOrWhiteSpace(raw))
                    {
                        // Set null for nullable types
                        if (Nullable.GetUnderlyingType(prop.PropertyType) != null)
                            prop.SetValue(searchModel, null);
                        continue;
                    }

                    object? parsedValue = null;
                    var underlyingType =
                        Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;

                    try
                    {
                        if (underlyingType == typeof(string))
                            parsedValue = raw;
                        else if (underlyingType == typeof(int))
                            parsedValue = int.TryParse(raw, out var intVal) ? intVal : 0;
                        else if (underlyingType == typeof(decimal))
                            parsedValue = decimal.TryParse(raw, out var decVal) ? decVal : 0;
                        else if (underlyingType == typeof(DateTime))
                            parsedValue = DateTime.TryParse(raw, out var dateVal)
                                ? dateVal
                                : DateTime.MinValue;
                        else if (underlyingType == typeof(bool))
                        {
                            // "1" and "0" are accepted alongside true and false, because
                            // bool.TryParse alone rejects them.
                            if (raw == "1")
                                parsedValue = true;
                            else if (raw == "0")
                                parsedValue = false;
                            else
                                parsedValue = bool.TryParse(raw, out var boolVal) ? boolVal : false;
                        }
                        else
                            parsedValue = raw; // fallback

                        // If SetValue throws, for example when the raw-string fallback meets a
                        // property of another type, the error is shown and the loop moves on to
                        // the next property.
                        prop.SetValue(searchModel, parsedValue);
                    }
                    catch (Exception ex)
                    {
                        await JS.InvokeVoidAsync(
                            "ErrorMessage",
                            $"Type conversion failed for {prop.Name}: {ex.Message}"
                        );
                    }
                }
            }

            // Manually add or update CompId
            var compIdProperty = typeof(TModel).GetProperty("CompId");
            // When TModel has a CompId property it is set from comp.Id after the loop, so it
            // overrides anything typed in that column.
            if (compIdProperty != null)
            {
                compIdProperty.SetValue(searchModel, comp.Id);
            }

            // Invoke search event
            await TableSearch.InvokeAsync(
                new TableSearchArgs
                {
                    Model = searchModel,
                    PageNumberSelected = PageNumberSelected,
                    PageRecordSize = PageRecordSize,
                    IsDeletedList = IsDeletedList,
                }
            );
        }

        /// <summary>
        /// Columns shown in the table: public properties without ListFieldIgnore or
        /// ListFieldHidden. The list is recomputed on every access. The header and every row
        /// iterate it the same way, so each cell sits under its heading.
        /// </summary>
        private PropertyInfo[] VisibleProps =>
            typeof(TModel)
                .GetProperties()
                .Where(p =>
                    p.GetCustomAttribute<ListFieldIgnoreAttribute>() == null
                    && p.GetCustomAttribute<ListFieldHiddenAttribute>() == null
                )
                .ToArray();

        /// <summary>
        /// Sets IsSelected on every row in Data1 to the checkbox state. Rows are left unchanged
        /// when TModel has no writable IsSelected property.
        /// </summary>
        private void SelectAllRows(ChangeEventArgs e)
        {
            bool isChecked = (bool)e.Value;

            foreach (var item in Model.Data1)
            {
                var boolProp = typeof(TModel).GetProperty("IsSelected"); // must be on TModel
                if (boolProp != null && boolProp.CanWrite)
                    boolProp.SetValue(item, isChecked);
            }
        }

        /// <summary>
        /// With an idValue the action targets that one row, so idValue "12" with name "GST" gives
        /// {"12": "GST"}. With an empty idValue the ids and names come from the rows checked in the
        /// browser, and an error popup replaces the call if none are checked. Starring posts the
        /// id-to-name map with the host and controller name to UserClip/MarkStar. Unstarring posts
        /// only the ids to UserClip/UnMarkStar.
        /// </summary>
        private async Task StarUnstarAction(
            string type,
            string idValue,
            string name,
            string compId
        )
        {
            var selectedRows = new Dictionary<string, string>();
            if (!string.IsNullOrWhiteSpace(idValue))
            {
                // A null name is stored as an empty string, so no value in the map is null.
                selectedRows.Add(idValue, name ?? string.Empty);
            }
            else
            {
                var selectedRows1 = await JS.InvokeAsync<Dictionary<string, string>>(
                    "getStarUnstarSelectedRows"
                );

                if (selectedRows1 == null || selectedRows1.Count == 0)
                {
                    await JS.InvokeVoidAsync("PopUpError");
                    return;
                }
                Console.WriteLine(selectedRows1.Count);
                selectedRows = selectedRows1;
            }

            // Proceed to call API
            var url = "No";
            StarUnstar obj = new StarUnstar { CreatedBy = UserId };
            if (type == "star")
            {
                obj.Id = selectedRows;
                obj.Host = Nav.BaseUri.TrimEnd('/');
                obj.ControllerName = ClassName;
                url = "UserClip/MarkStar";
            }
            else
            {
                obj.UnStarId = selectedRows.Keys.ToList();
                url = "UserClip/UnMarkStar";
            }

            var res = await (
                await ApiFactory.CreateClient(GetApiName(ClassName))
            ).PostAsJsonAsync(url, obj);

            if (res.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();
                await JS.InvokeVoidAsync("PopUpSuccess");
                // Refreshes the user's clipped-data state so it reflects the new star marks.
                await ClippedDataState.LoadAsync(AuthContext.UserId);
            }
            else
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }

        /// <summary>
        /// Posts the checked ids to an action chosen from ActionType. Active or inactive go to
        /// ActiveInactiveSelected, deletetemp goes to DeleteSelectedTemp, and anything else
        /// (verify, unverify) goes to VerifyUnverifySelected. ActionType is also sent in the query:
        /// ClassName Tax, compId 5 and active give
        /// Tax/ActiveInactiveSelected?compId=5&amp;ActionType=active. Nothing happens when no row
        /// is checked.
        /// </summary>
        private async Task VerifyUnverifyActiveInactiveBulk(string compId, string ActionType)
        {
            var selectedRows = await JS.InvokeAsync<List<string>>("getSelectedRows");
            if (selectedRows == null || selectedRows.Count == 0)
                return;

            // Joining and splitting again flattens any id that itself contains commas: ["a,b",
            // "c"] becomes ["a", "b", "c"].
            var selectedIdString = string.Join(",", selectedRows);

            var selectedIdList = selectedIdString.Split(',').ToList();

            var actionname = "VerifyUnverifySelected";
            if (ActionType == "active" || ActionType == "inactive")
            {
                actionname = "ActiveInactiveSelected";
            }
            if (ActionType == "deletetemp")
            {
                actionname = "DeleteSelectedTemp";
            }

            var response = await (
                await ApiFactory.CreateClient(GetApiName(ClassName))
            ).PostAsJsonAsync(ClassName + "/" + actionname + "?compId=" + compId + "&ActionType=" + ActionType, selectedIdList);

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
        /// Used from the normal list. It posts the checked ids to DeleteSelectedTemp without a
        /// confirmation prompt. Failure bodies go through ReadFailureAsync; DeleteStop, VerifedItem
        /// and NotFound get their own messages, and anything else gets the generic error popup.
        /// </summary>
        private async Task DeleteTempBulk(string compId)
        {
            var selectedRows = await JS.InvokeAsync<List<string>>("getSelectedRows");
            if (selectedRows == null || selectedRows.Count == 0)
                return;

            var selectedIdString = string.Join(",", selectedRows);

            var selectedIdList = selectedIdString.Split(',').ToList();

            var response = await (
                await ApiFactory.CreateClient(GetApiName(ClassName))
            ).PostAsJsonAsync(
                ClassName + "/DeleteSelectedTemp" + "?compId=" + compId,
                selectedIdList
            );

            var stream = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();
                await JS.InvokeVoidAsync("PopUpSuccess");
            }
            else
            {
                var responsemsg = await ReadFailureAsync(stream);

                if (responsemsg?.Message == "DeleteStop")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", $"Entry, Can't be Del !");
                }
                else if (responsemsg?.Message == "VerifedItem")
                {
                    await JS.InvokeVoidAsync(
                        "ErrorMessage",
                        $"Entry, Can't be Del ! One of the Reason:- Entry is Active or Verified or System Entry!"
                    );
                }
                else if (responsemsg?.Message == "NotFound")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", $"Entry Could not be Found !");
                }
                else
                {
                    await JS.InvokeVoidAsync("PopUpError");
                }
            }
        }

        /// <summary>
        /// Exports every record as CSV. Passing 0/0 as the page arguments is what this call uses to
        /// ask the Index endpoint for the full list. The file is then uploaded through JaltaLia
        /// and downloaded from its stored path.
        /// </summary>
        public async Task AllDownloadCsv()
        {
            await JS.InvokeVoidAsync(
                "SuccessMessage",
                "CSV download started. Click the icon next to the Company Name to re-download within 24 hours."
            );
            var ct = new CountryTime();
            // Timestamp for the file name, taken in the user's country time and formatted as
            // day,abbreviated month,year_hour-minute-second.
            var CsvCreateDT = Convert.ToDateTime(ct.GetTime(Country)).ToString("dd,MMM,yyyy_HH-mm-ss");
            var response = await (
                await ApiFactory.CreateClient(GetApiName(ClassName))
            ).GetAsync($"{ClassName}/Index/{comp.Id}/{0}/{0}/false");

            if (!response.IsSuccessStatusCode)
            {
                await JS.InvokeVoidAsync("PopUpError");
                return;
            }

            var stream = await response.Content.ReadAsStreamAsync();

            // Deserialize using reflection to match expected type <GenericPagedResult<TModel>>
            var pagedType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);
            // The paged type is closed over ModelType at runtime, so the deserialized result is
            // typed only as object. Its ListDataResult is therefore read by reflection and kept as
            // dynamic for the uploader.
            var result = await JsonSerializer.DeserializeAsync(
                stream,
                pagedType,
                new JsonSerializerOptions { PropertyNameCaseInsensitive = true }
            );

            // Use reflection to grab ListDataResult
            dynamic allData = pagedType.GetProperty("ListDataResult").GetValue(result);

            // Prepare file name and path
            var fileName = ClassName + '_' + CsvCreateDT + '_' + UserName + (Guid.NewGuid().ToString()).Substring(0, 5) + ".csv";

            // Save CSV
            var fileSaver = new JaltaLia(ApiFactory);

            // The file name joins ClassName, the timestamp and UserName, followed directly by the
            // first five characters of a new GUID so that repeated exports get different names.
            string CsvUrl = "";

            // Only the result "Done" counts as success. The download URL is then built from the
            // file base path plus Images/CsvFiles and the same file name.
            Task<string> TUploadAuthImages = fileSaver.GenericUploadAuthFiles(allData, fileName, UserId);
            await Task.WhenAll(TUploadAuthImages);
            if (TUploadAuthImages.Result == "Done")
            {
                CsvUrl =
                    PelmeNia.APIDataTransfer.APIImageNFilePath.ImagePath()
                    + "/Images/CsvFiles/"
                    + fileName;
                await JS.InvokeVoidAsync("downloadFileFromUrl", CsvUrl);

                // Records the successful export in the shared CsvState service.
                CsvState.Increment();
            }

            else
            {
                await JS.InvokeVoidAsync("ErrorMessage", "Error on Downloading Csv File!");
            }
        }

        /// <summary>
        /// Hands the checked ids to the bulk edit page in the query string: ids 7 and 9 give
        /// /editbulk/{ClassName}/{comp.Id}?ids=7,9. Nothing happens when no row is checked.
        /// </summary>
        private async Task EditBulk()
        {
            var selectedRows = await JS.InvokeAsync<List<string>>("getSelectedRows");
            if (selectedRows == null || selectedRows.Count == 0)
                return;

            var selectedIdString = string.Join(",", selectedRows);
            Nav.NavigateTo($"/editbulk/{ClassName}/{comp.Id}?ids={selectedIdString}");
        }

        /// <summary>
        /// Used from the deleted list. It asks for confirmation, posts the checked ids to
        /// DeleteSelected, and maps DeleteStop, VerifedItem and NotFound failures to messages the
        /// same way DeleteTempBulk does.
        /// </summary>
        private async Task DeleteBulk(string compId)
        {
            var ConfirmPop = await JS.InvokeAsync<bool>("ShowConfirmationPopUp" ,"Are you sure?" , "To delete the selected entries!");
            if (!ConfirmPop)
            {
                return;
            }
            var selectedRows = await JS.InvokeAsync<List<string>>("getSelectedRows");
            if (selectedRows == null || selectedRows.Count == 0)
                return;

            var selectedIdString = string.Join(",", selectedRows);

            var selectedIdList = selectedIdString.Split(',').ToList();

            var response = await (
                await ApiFactory.CreateClient(GetApiName(ClassName))
            ).PostAsJsonAsync(ClassName + "/DeleteSelected" + "?compId=" + compId, selectedIdList);

            var stream = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();
                await JS.InvokeVoidAsync("PopUpSuccess");
            }
            else
            {
                var responsemsg = await ReadFailureAsync(stream);

                if (responsemsg?.Message == "DeleteStop")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", $"Entry, Can't be Del !");
                }
                else if (responsemsg?.Message == "VerifedItem")
                {
                    await JS.InvokeVoidAsync(
                        "ErrorMessage",
                        $"Entry, Can't be Del ! One of the Reason:- Entry is Active or Verified or System Entry!"
                    );
                }
                else if (responsemsg?.Message == "NotFound")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", $"Entry Could not be Found !");
                }
                else
                {
                    await JS.InvokeVoidAsync("PopUpError");
                }
            }
        }

        /// <summary>
        /// Asks for confirmation, then posts the checked ids to RevertSelected. Only a NotFound
        /// failure gets a specific message.
        /// </summary>
        private async Task RevertBulk(string compId)
        {
            var ConfirmPop = await JS.InvokeAsync<bool>("ShowConfirmationPopUp" ,"Are you sure?" , "To Revert the selected entries!");
            if (!ConfirmPop)
            {
                return;
            }
            var selectedRows = await JS.InvokeAsync<List<string>>("getSelectedRows");
            if (selectedRows == null || selectedRows.Count == 0)
                return;

            var selectedIdString = string.Join(",", selectedRows);

            var selectedIdList = selectedIdString.Split(',').ToList();

            var response = await (
                await ApiFactory.CreateClient(GetApiName(ClassName))
            ).PostAsJsonAsync(ClassName + "/RevertSelected" + "?compId=" + compId, selectedIdList);

            var stream = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();
                await JS.InvokeVoidAsync("PopUpSuccess");
            }
            else
            {
                var responsemsg = await ReadFailureAsync(stream);

                if (responsemsg?.Message == "NotFound")
                {
                    await JS.InvokeVoidAsync("ErrorMessage", $"Entry Could not be Found !");
                }
                else
                {
                    await JS.InvokeVoidAsync("PopUpError");
                }
            }
        }

        /// <summary>
        /// Asks for confirmation, then calls {ClassName}/DeleteSingle/{Id}/{compId}. VerifedItem
        /// and NotFound each get a message, and DeleteStop and GlobalItem share one. Any other
        /// failure and any exception show the generic error popup.
        /// </summary>
        private async Task DeleteSingle(string compId, string Id)
        {
            try
            {
                var ConfirmPop = await JS.InvokeAsync<bool>("ShowConfirmationPopUp" ,"Are you sure?" , "To Delete This Entry!");
                if (!ConfirmPop)
                {
                    return;
                }
                var response = await (
                    await ApiFactory.CreateClient(GetApiName(ClassName))
                ).GetAsync($"{ClassName}/DeleteSingle/{@Id}" + "/" + compId);

                var stream = await response.Content.ReadAsStreamAsync();

                if (response.IsSuccessStatusCode)
                {
                    await OnBtnInIndexData.InvokeAsync();
                    await JS.InvokeVoidAsync("PopUpSuccess");
                }
                else
                {
                    var responsemsg = await System.Text.Json.JsonSerializer.DeserializeAsync<Response>(
                        stream,
                        new System.Text.Json.JsonSerializerOptions
                        {
                            DefaultIgnoreCondition =
                                System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                            PropertyNameCaseInsensitive = true,
                        }
                    );

                    if (responsemsg?.Message == "VerifedItem")
                    {
                        await JS.InvokeVoidAsync(
                            "ErrorMessage",
                            $"This Entry is Verified or Activated!"
                        );
                    }
                    else if (responsemsg?.Message == "NotFound")
                    {
                        await JS.InvokeVoidAsync("ErrorMessage", $"This Entry Can't be Founded!");
                    }
                    else if (
                        responsemsg?.Message == "DeleteStop"
                        || responsemsg?.Message == "GlobalItem"
                    )
                    {
                        await JS.InvokeVoidAsync("ErrorMessage", $"Sytem Entry, Can't be Del !");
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
        /// Follows the same flow as DeleteSingle against RevertSingle, with only NotFound mapped to
        /// a specific message.
        /// </summary>
        private async Task RevertSingle(string compId, string Id)
        {
            try
            {
                var ConfirmPop = await JS.InvokeAsync<bool>("ShowConfirmationPopUp" ,"Are you sure?" , "To Revert This Entry!");
                if (!ConfirmPop)
                {
                    return;
                }
                var response = await (
                    await ApiFactory.CreateClient(GetApiName(ClassName))
                ).GetAsync($"{ClassName}/RevertSingle/{@Id}" + "/" + compId);

                var stream = await response.Content.ReadAsStreamAsync();

                if (response.IsSuccessStatusCode)
                {
                    await OnBtnInIndexData.InvokeAsync();
                    await JS.InvokeVoidAsync("PopUpSuccess");
                }
                else
                {
                    var responsemsg = await System.Text.Json.JsonSerializer.DeserializeAsync<Response>(
                        stream,
                        new System.Text.Json.JsonSerializerOptions
                        {
                            DefaultIgnoreCondition =
                                System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                            PropertyNameCaseInsensitive = true,
                        }
                    );

                    if (responsemsg?.Message == "NotFound")
                    {
                        await JS.InvokeVoidAsync("ErrorMessage", $"This Entry Can't be Founded!");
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
    }
}
