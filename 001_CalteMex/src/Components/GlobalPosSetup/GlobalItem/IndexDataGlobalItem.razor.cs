/*
 * Generic Blazor index page for a list of TModel records. Paging, reset and table-search events
 * are handed to the parent through EventCallback parameters. Row actions (detail view, bulk verify
 * or activate, delete, revert, star and unstar, CSV export) call the entity's API directly, with
 * routes built from the model type's name. Each successful change invokes OnBtnInIndexData so the
 * parent can reload, then shows a JS success or error popup. Search text collected in SearchValues
 * is turned into a TModel instance by reflection before it is sent up.
 */
using CsvHelper.Configuration;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.ComponentModel.DataAnnotations;
using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using CalteMex.Components.Base;
using CalteMex.Components.SearchData;
using PelmeNia.APIDataTransfer;
using PelmeNia.ImagesMethods;
using PelmeNia.ModelValidation;
using PelmeNia.OtherMethods;
using PelmeNia.Pagination;

namespace CalteMex.Components.GlobalPosSetup.GlobalItem
{
    public partial class IndexDataGlobalItem<TModel> : BasePage
    {
        /// <summary>
        /// Dereferenced with ! after a successful star or unstar, so this service has to be
        /// registered for that path to work.
        /// </summary>
        [Microsoft.AspNetCore.Components.Inject]
        private CalteMex.Services.UserClippedDataService? ClippedDataState { get; set; }
        /// <summary>
        /// Incremented once after each CSV file is uploaded and its download is started.
        /// </summary>
        [Microsoft.AspNetCore.Components.Inject]
        private CalteMex.Services.UserCsvStateService? CsvState { get; set; }
        [Parameter]
        public bool IsDeletedList { get; set; } = false;
        /// <summary>
        /// The model's short type name is both the API route prefix and the key given to
        /// GetApiName. For example, a TModel named Item makes the detail request go to
        /// Item/Details/{Id}/{compId}, so renaming the model class changes every route.
        /// </summary>
        private string ClassName => typeof(TModel).Name; 
        /// <summary>
        /// SelectAllRows walks Data1. Reset tolerates a null Model or Paging1 but changes Paging1
        /// only when it exists.
        /// </summary>
        [Parameter]
        public GenericPagingViewModel1<TModel> Model { get; set; } = new();
        [Parameter]
        public EventCallback OnBtnInDetail { get; set; } // minimal parameter OnBtnInDetail
        [Parameter]
        public EventCallback OnBtnInIndexData { get; set; }

        [Parameter]
        public EventCallback ResetSearch { get; set; } // minimal parameter ResetSearch
        [Parameter]
        public EventCallback<TableSearchArgs> TableSearch { get; set; } // minimal parameter for table search
        [Parameter]
        public EventCallback<CsPaging> PaginationPgNo { get; set; } // minimal parameter for pagination during page number click
        public object? PagedResult { get; set; } // used to hold the paged result in a generic way
        /// <summary>
        /// The last page number and page size chosen through PaginationPageNo. They start at page 1
        /// with 25 rows.
        /// </summary>
        private int pagenoselect = 1;
        private int pagesize = 25;
        public string deleteORrevert;
        /// <summary>
        /// Raw search text keyed by property name. Only keys that match a TModel property are read.
        /// A property without a key keeps the value the new instance gives it.
        /// </summary>
        private Dictionary<string, string> SearchValues = new Dictionary<string, string>();
        private readonly BuildPagingModelForBlazorHelper _pagingHelper = new BuildPagingModelForBlazorHelper();
        /// <summary>
        /// CurrentSearchType is switched to "AllList" before the parent is called, so the parent's
        /// reload already sees reset mode. With no ResetSearch delegate, only the search type
        /// changes.
        /// </summary>
        private async Task OnResetClicked()
        {
            if (Model?.Paging1 != null)
            {
                Model.Paging1.CurrentSearchType = "AllList";
            }
            if (ResetSearch.HasDelegate)
            {
                await ResetSearch.InvokeAsync(); // parent fetches latest data
            }
        }
        /// <summary>
        /// Shows the loader but never hides it. Only PageSize, PageNoSelected and CurrentSearchType
        /// are copied into the CsPaging sent to the parent.
        /// </summary>
        private async Task PaginationPageNo(string PaginationDvId, int NetRecord, string DataDvId, int PageSize, int PageNoSelected, string CurrentSearchFormId, string CurrentSearchType)
        {
            await JS.InvokeVoidAsync("ShowLoader");
            pagesize = PageSize; // Store the selected page size for future reference
            pagenoselect = PageNoSelected;
            Console.WriteLine("SearchType=" + CurrentSearchType);
            var csPaging = new CsPaging
            {
                PageRecordSize = PageSize,
                PageNumberSelected = PageNoSelected,
                CurrentSearchType = CurrentSearchType,
            };
            // When PaginationPgNo has no delegate, EventCallback.InvokeAsync completes without
            // doing anything.
            await PaginationPgNo.InvokeAsync(csPaging);
        }
        /// <summary>
        /// Runs only after the first render, when the elements with ids IxVerifiedOn and
        /// IxActivatedOn exist in the DOM. Without the firstRender check, CT.CeCr would be called
        /// again for the same elements on every re-render.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (!firstRender) return;

            await JS.InvokeVoidAsync("CT.CeCr", new
            {
                id = new { id = "IxVerifiedOn" },
                crIcon = "CT-ArrowRightCircleSolid",
                diIcon = "CT-ArrowLeftCircleSolid",
                height = new { min = "70vw", max = "250px", def = "300px" },
                days = new { url = 365, cal = 1 },
                fontCSS = "FxCr FtSe10 CrBe",
                RBId = new { RBId = "RenderBody" }
            });

            // Same options as the call above; only the target element id differs.
            await JS.InvokeVoidAsync("CT.CeCr", new
            {
                id = new { id = "IxActivatedOn" },
                crIcon = "CT-ArrowRightCircleSolid",
                diIcon = "CT-ArrowLeftCircleSolid",
                height = new { min = "70vw", max = "250px", def = "300px" },
                days = new { url = 365, cal = 1 },
                fontCSS = "FxCr FtSe10 CrBe",
                RBId = new { RBId = "RenderBody" }
            });
        }

        /// <summary>
        /// Null until LoadDetail succeeds. After that it holds the most recently loaded record,
        /// replaced on every successful load.
        /// </summary>
        private TModel? DetailModel;
        /// <summary>
        /// Opens the DetailPopUp2 element through CT.CePp, then hides the loader that LoadDetail
        /// showed. It is called only once DetailModel has been rendered.
        /// </summary>
        private async Task ShowDetailPopup()
        {
            var PopEle = new
            {
                id = "DetailPopUp2",
                type = 0,
                class1 = new { class1 = "ModalCT CrBdWe Pg10 BrRs20 Wh95vw Sl:Wh70vw Mm:Wh60vw Ht95vh PnRe BxSwCrGy Br1 CrBrTe PnRe MnLtAo MnRtAo MnTp20" }
            };

            await JS.InvokeVoidAsync("CT.CePp", PopEle);
            await JS.InvokeVoidAsync("HideLoader");
        }


        /// <summary>
        /// Any exception, including a body that is not JSON, ends in the generic error popup; the
        /// loader is hidden on the success path and when the server returns a failure status.
        /// </summary>
        private async Task LoadDetail(string compId, string Id)
        {
            try
            {
                await JS.InvokeVoidAsync("ShowLoader");
                var client = await ApiFactory.CreateClient(GetApiName(ClassName));
                // ResponseHeadersRead lets the call return once the headers arrive, so the body is
                // streamed into the deserializer instead of being buffered first.
                var response = await client.GetAsync($"{ClassName}/Details/{Id}/{compId}", HttpCompletionOption.ResponseHeadersRead);

                var responseStream = await response.Content.ReadAsStreamAsync();
                if (response.IsSuccessStatusCode)
                {
                    // DefaultIgnoreCondition only affects writing; for this read, only
                    // case-insensitive property matching applies.
                    var Models = await JsonSerializer.DeserializeAsync<TModel>(responseStream, new JsonSerializerOptions
                    {
                        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                        PropertyNameCaseInsensitive = true
                    });
                    DetailModel = Models;
                    // The order matters: re-render with the new DetailModel, wait 50 ms, then open
                    // the popup. This way the popup markup already shows this record, not the
                    // previous one, when JS opens it.
                    await InvokeAsync(StateHasChanged);
                    await Task.Delay(50); // Give DOM a breath
                    await ShowDetailPopup();
                    StateHasChanged();
                }
                else
                {
                    // The failure body is read from the same stream, as a Response whose Message
                    // field is compared to fixed codes below.
                    var responsemsg = await JsonSerializer.DeserializeAsync<Response>(responseStream, new JsonSerializerOptions
                    {
                        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                        PropertyNameCaseInsensitive = true
                    });

                    // "GlobalItem" and "NotFound" have their own messages; any other failure
                    // message shows the generic error popup.
                    await JS.InvokeVoidAsync("HideLoader");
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
            catch (Exception)
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }

        /// <summary>
        /// Builds a TModel filter from SearchValues, forces CompId to the current company, and
        /// hands it to the parent with the paging values. The loader shown here is not hidden in
        /// this method. Text that fails to parse becomes a default rather than being skipped: "abc"
        /// on an int property becomes 0. A conversion exception for one property is reported, and
        /// the loop moves on to the next property, so the search is still sent.
        /// </summary>
        private async Task SearchTableWiseData(int PageRecordSize, int PageNumberSelected, bool IsDeletedList)
        {
            await JS.InvokeVoidAsync("ShowLoader");
            // Activator.CreateInstance<TModel> needs a public parameterless constructor; otherwise
            // it throws before any search happens.
            var searchModel = Activator.CreateInstance<TModel>();
            foreach (var prop in typeof(TModel).GetProperties())
            {
                if (!SearchValues.ContainsKey(prop.Name))
                    continue;

                var value = SearchValues[prop.Name];

                // Skip parsing if the value is null or empty
                if (string.IsNullOrWhiteSpace(value))
                {
                    if (Nullable.GetUnderlyingType(prop.PropertyType) != null)
                        prop.SetValue(searchModel, null); // Only for nullable types
                    continue;
                }

                object? safeValue = null;
                // Unwrapping Nullable<T> lets an int? property take the same int parsing path as
                // an int property.
                var targetType = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;

                try
                {
                    if (targetType == typeof(string))
                        safeValue = value;

                    else if (targetType == typeof(int))
                        safeValue = int.TryParse(value, out var intVal) ? intVal : 0;

                    else if (targetType == typeof(decimal))
                        safeValue = decimal.TryParse(value, out var decVal) ? decVal : 0m;

                    else if (targetType == typeof(DateTime))
                        safeValue = DateTime.TryParse(value, out var dateVal) ? dateVal : DateTime.MinValue;

                    else if (targetType == typeof(bool))
                    {
                        // "1" and "0" are checked first because bool.TryParse accepts only "true"
                        // or "false" (any case). For example, "1" gives true, "True" gives true,
                        // and "yes" falls back to false.
                        if (value == "1")
                        {
                            safeValue = true;
                        }
                        else if (value == "0")
                        {
                            safeValue = false;
                        }
                        else
                        {
                            // Default, existing fallback
                            safeValue = bool.TryParse(value, out var boolVal) ? boolVal : false;
                        }
                    }

                    else
                        safeValue = value;

                    // Types not listed above receive the raw string. SetValue then throws when the
                    // property cannot hold a string, and the catch below reports it.
                    prop.SetValue(searchModel, safeValue);
                }
                catch (Exception ex)
                {
                    await JS.InvokeVoidAsync("ErrorMessage", $"Type conversion failed for {prop.Name}: {ex.Message}");
                }
            }
            // Set after the loop, so any CompId typed into the search is overwritten with comp.Id.
            // If TModel has no CompId property, this step is skipped.
            var compIdProp = typeof(TModel).GetProperty("CompId");
            if (compIdProp != null)
            {
                compIdProp.SetValue(searchModel, comp.Id);
            }
            // Uses this method's IsDeletedList argument, not the component parameter of the same
            // name.
            await TableSearch.InvokeAsync(new TableSearchArgs { Model = searchModel, PageNumberSelected = PageNumberSelected, PageRecordSize = PageRecordSize, IsDeletedList = IsDeletedList });
        }


        /// <summary>
        /// Re-evaluated by reflection on every access. Properties marked with either
        /// ListFieldIgnore or ListFieldHidden are excluded. Column order follows GetProperties,
        /// which .NET does not guarantee.
        /// </summary>
        private PropertyInfo[] VisibleProps =>
            typeof(TModel).GetProperties()
                .Where(p =>
                    p.GetCustomAttribute<ListFieldIgnoreAttribute>() == null
                    &&
                    p.GetCustomAttribute<ListFieldHiddenAttribute>() == null
                )
                .ToArray();

        /// <summary>
        /// Expects a change event whose Value is a bool. Only rows in Model.Data1, the page
        /// currently loaded, are changed. If TModel has no writable IsSelected property, no row
        /// changes.
        /// </summary>
        private void SelectAllRows(ChangeEventArgs e)
        {
            bool isSelected = (bool)e.Value;
            foreach (var row in Model.Data1)
            {
                // Get the IsSelected property dynamically using reflection
                var prop = typeof(TModel).GetProperty("IsSelected");
                if (prop != null && prop.CanWrite)
                {
                    prop.SetValue(row, isSelected); // Set the IsSelected property of each row
                }
            }
        }
        private async Task EditBulk()
        {
            // Selection comes from the browser, not from IsSelected on the model. With nothing
            // selected, the method returns without navigating. Two ids "a1" and "b2" become
            // ?ids=a1,b2.
            var selectedIds = await JS.InvokeAsync<List<string>>("getSelectedRows");
            if (selectedIds == null || selectedIds.Count == 0)
                return;
            var selectedIdsQueryString = string.Join(",", selectedIds);
            // Navigate to edit form with selected IDs
            Nav.NavigateTo($"/editbulk/{ClassName}/{comp.Id}?ids={selectedIdsQueryString}");
        }

        /// <summary>
        /// A non-blank idValue stars or unstars just that one row, mapped to its name (null becomes
        /// empty). Otherwise the browser supplies an id-to-name map, and an empty map shows the
        /// error popup. "star" posts the whole map plus host and controller name to
        /// UserClip/MarkStar. Any other type posts only the ids to UserClip/UnMarkStar. On success
        /// the parent reloads, then the clipped data is reloaded for the current user.
        /// </summary>
        private async Task StarUnstarAction(string type, string idValue, string name, string compId)
        {
            Dictionary<string, string> selectedIds = new Dictionary<string, string>();
            if (!string.IsNullOrWhiteSpace(idValue))
            {
                // If idValue is provided, use it directly
                selectedIds.Add(idValue, name ?? string.Empty);
            }
            else
            {
                var selecteds = await JS.InvokeAsync<Dictionary<string, string>>("getStarUnstarSelectedRows");
                if (selecteds == null || selecteds.Count == 0)
                {
                    await JS.InvokeVoidAsync("PopUpError");
                    return;
                }
                Console.WriteLine(selecteds.Count);
                selectedIds = selecteds; // Use the selected IDs from JS
            }
            // The initial "No" is always replaced by one of the two branches before the post.
            string url = "No";
            StarUnstar starOrUnstar = new StarUnstar()
            {
                CreatedBy = UserId
            };
            if (type == "star")
            {
                starOrUnstar.Id = selectedIds;
                starOrUnstar.Host = Nav.BaseUri.TrimEnd('/');
                starOrUnstar.ControllerName = ClassName;
                url = $"UserClip/MarkStar";
            }
            else { starOrUnstar.UnStarId = selectedIds.Select(pair => pair.Key).ToList(); url = $"UserClip/UnMarkStar"; }
            
            var client = await ApiFactory.CreateClient(GetApiName(ClassName));
            var apiResponse = await client.PostAsJsonAsync(url, starOrUnstar);
            if (apiResponse.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();
                await JS.InvokeVoidAsync("PopUpSuccess");
                await ClippedDataState!.LoadAsync(AuthContext.UserId);
            }
            else
            { await JS.InvokeVoidAsync("PopUpError"); }
        }
        // verify toggle
        private async Task VerifyUnverifyActiveInactiveBulk(string compId, string ActionType)
        {
            // Returns silently when nothing is selected. Joining with commas and splitting again
            // returns the same list, e.g. ["7","9"] gives "7,9" and then ["7","9"], unless an id
            // itself contains a comma, in which case it is split into parts.
            var selectedIds = await JS.InvokeAsync<List<string>>("getSelectedRows");
            if (selectedIds == null || selectedIds.Count == 0)
                return;
            var selectedIdsQueryString = string.Join(",", selectedIds);
            // Split the comma-separated string into a list
            var selectedIdList = selectedIdsQueryString.Split(',').ToList();

            // Both directions of a pair share one endpoint, and the raw ActionType in the query
            // tells the server which direction. For example, "unverify" posts to
            // VerifyUnverifySelected?ActionType=unverify. Any unlisted ActionType also goes to
            // VerifyUnverifySelected.
            var actionname = ActionType switch
            {
                "verify" or
                "unverify"
                    => "VerifyUnverifySelected",

                "active" or
                "inactive"
                    => "ActiveInactiveSelected",

                "deletetemp"
                    => "DeleteSelectedTemp",

                _ => "VerifyUnverifySelected"
            };

            // Make an HTTP POST request to apply the action to the selected items
            var client = await ApiFactory.CreateClient(GetApiName(ClassName));
            var response = await client.PostAsJsonAsync($"{ClassName}/{actionname}?compId={compId}&ActionType={ActionType}", selectedIdList);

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
        // temporary delete
        private async Task DeleteTempBulk(string compId)
        {
            // Unlike DeleteBulk and RevertBulk, this method asks for no confirmation before
            // posting.
            var selectedIds = await JS.InvokeAsync<List<string>>("getSelectedRows");

            if (selectedIds == null || selectedIds.Count == 0)
                return;

            var selectedIdsQueryString = string.Join(",", selectedIds);
            // Split the comma-separated string into a list
            var selectedIdList = selectedIdsQueryString.Split(',').ToList();

            // Make an HTTP POST request to delete the selected items
            var client = await ApiFactory.CreateClient(GetApiName(ClassName));
            var response = await client.PostAsJsonAsync($"{ClassName}/DeleteSelectedTemp?compId={compId}", selectedIdList);
            // The body is read before the status check so the failure branch can pass it to
            // ReadFailureAsync.
            var responseStream = await response.Content.ReadAsStreamAsync();
            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();
                await JS.InvokeVoidAsync("PopUpSuccess");
            }
            else
            {
                var responsemsg = await ReadFailureAsync(responseStream);
                // "DeleteStop", "VerifedItem" and "NotFound" get their own messages; anything
                // else, including a null result, shows the generic popup.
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
        /// Fetches every record for the company, uploads it as a CSV file through JaltaLia,
        /// then has the browser download it from the upload path.
        /// </summary>
        public async Task AllDownloadCsv()
        {
            // Shown before the request is made, so the user sees it even when the fetch or upload
            // later fails.
            await JS.InvokeVoidAsync("SuccessMessage", "CSV download started. Click the icon next to the Company Name to re-download within 24 hours.");
            var lt = new CountryTime();
            // The country's local time is formatted as
            // day,month-abbreviation,year_hour-minute-second. The result contains commas and
            // hyphens but no colons or slashes.
            string CsvCreateDT = (Convert.ToDateTime(lt.GetTime(Country))).ToString("dd,MMM,yyyy_HH-mm-ss");

            var client = await ApiFactory.CreateClient(GetApiName(ClassName)); // select correct API
            var response = await client.GetAsync($"{ClassName}/Index/{comp.Id}/{0}/{0}/false");
            if (!response.IsSuccessStatusCode)
            {
                await JS.InvokeVoidAsync("PopUpError");
                return;
            }
            var responseStream = await response.Content.ReadAsStreamAsync();
            // The result type is built at runtime as GenericPagedResult<ModelType>, and its
            // ListDataResult property is read by reflection.
            var pagedType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);
            var pagedResult = await JsonSerializer.DeserializeAsync(responseStream, pagedType, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            var details = pagedType.GetProperty("ListDataResult").GetValue(pagedResult);

            
            // Name is ClassName_time_UserName followed directly by the first five characters of a
            // new GUID, then .csv. The GUID fragment keeps two downloads in the same second apart
            // with high probability.
            string fileName = ClassName + "_" + CsvCreateDT + "_" + UserName + Guid.NewGuid().ToString().Substring(0, 5) + ".csv";
            JaltaLia ryimgpath = new JaltaLia(ApiFactory);
            string downlaodPathCsv = "";
            // The dynamic cast makes the upload call bind at runtime against the actual list type
            // returned by reflection. Awaiting WhenAll on this one task means Result is read after
            // it has completed.
            Task<string> TUploadAuthImages = ryimgpath.GenericUploadAuthFiles((dynamic)details, fileName, UserId);
            await Task.WhenAll(TUploadAuthImages);
            // Only the exact string "Done" counts as success. Only on success does the browser get
            // the path under /Images/CsvFiles/ and the counter go up.
            if (TUploadAuthImages.Result == "Done")
            {
                downlaodPathCsv = APIImageNFilePath.ImagePath() + "/Images/CsvFiles/" + fileName;
                await JS.InvokeVoidAsync("downloadFileFromUrl", downlaodPathCsv);
                CsvState!.Increment();
            }
            else
            {
                await JS.InvokeVoidAsync("ErrorMessage", "Error on Downloading Csv File!");
            }
        }

        private async Task DeleteBulk(string compId)
        {
            // Confirmation comes before selection, so confirming with nothing selected ends
            // silently without a request.
            var Confirmation = await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To delete the selected entries!");
            if (!Confirmation) return; // <-- stop if false

            var selectedIds = await JS.InvokeAsync<List<string>>("getSelectedRows");

            if (selectedIds == null || selectedIds.Count == 0)
                return;

            var selectedIdsQueryString = string.Join(",", selectedIds);
            // Split the comma-separated string into a list
            var selectedIdList = selectedIdsQueryString.Split(',').ToList();

            // Make an HTTP POST request to delete the selected items
            var client = await ApiFactory.CreateClient(GetApiName(ClassName));
            var response = await client.PostAsJsonAsync($"{ClassName}/DeleteSelected?compId={compId}", selectedIdList);
            var responseStream = await response.Content.ReadAsStreamAsync();
            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();
                await JS.InvokeVoidAsync("PopUpSuccess");
            }
            else
            {
                // Same message mapping as DeleteTempBulk. The body was read before the status
                // check so it can be parsed here.
                var responsemsg = await ReadFailureAsync(responseStream);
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
        /// Same confirm-then-select flow as DeleteBulk. Only "NotFound" has its own message; every
        /// other failure shows the generic popup.
        /// </summary>
        private async Task RevertBulk(string compId)
        {
            var Confirmation = await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To Revert the selected entries!");
            if (!Confirmation) return; // <-- stop if false

            var selectedIds = await JS.InvokeAsync<List<string>>("getSelectedRows");

            if (selectedIds == null || selectedIds.Count == 0)
                return;

            var selectedIdsQueryString = string.Join(",", selectedIds);
            // Split the comma-separated string into a list
            var selectedIdList = selectedIdsQueryString.Split(',').ToList();

            // Make an HTTP POST request to revert the selected items
            var client = await ApiFactory.CreateClient(GetApiName(ClassName));
            var response = await client.PostAsJsonAsync($"{ClassName}/RevertSelected?compId={compId}", selectedIdList);
            var responseStream = await response.Content.ReadAsStreamAsync();
            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();
                await JS.InvokeVoidAsync("PopUpSuccess");
            }
            else
            {
                var responsemsg = await ReadFailureAsync(responseStream);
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
        /// Asks for confirmation, then deletes one entry through a GET route. "VerifedItem" and
        /// "NotFound" return early with their own messages, while "DeleteStop" and "GlobalItem"
        /// share one message. Any exception, including a failure body that is not JSON, ends in the
        /// generic popup.
        /// </summary>
        private async Task DeleteSingle(string compId, string Id)
        {
            try
            {
                var Confirmation = await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To Delete This Entry!");
                if (!Confirmation) return; // <-- stop if false
                var client = await ApiFactory.CreateClient(GetApiName(ClassName));
                var response = await client.GetAsync($"{ClassName}/DeleteSingle/{Id}/{compId}");
                var responseStream = await response.Content.ReadAsStreamAsync();

                if (response.IsSuccessStatusCode)
                {
                    await OnBtnInIndexData.InvokeAsync();
                    await JS.InvokeVoidAsync("PopUpSuccess");
                }
                else
                {
                    var responsemsg = await JsonSerializer.DeserializeAsync<Response>(responseStream, new JsonSerializerOptions
                    {
                        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                        PropertyNameCaseInsensitive = true
                    });

                    // ✅ Handle "This Entry is Verified or Activated!" message
                    if (responsemsg?.Message == "VerifedItem")
                    {
                        await JS.InvokeVoidAsync("ErrorMessage", "This Entry is Verified or Activated!");
                        return;
                    }
                    if (responsemsg?.Message == "NotFound")
                    {
                        await JS.InvokeVoidAsync("ErrorMessage", "This Entry Can't be Founded!");
                        return;
                    }
                    // When Message is null, neither comparison matches, so the generic fallback
                    // popup is shown.
                    if (responsemsg?.Message == "DeleteStop" || (responsemsg?.Message == "GlobalItem"))
                    {
                        await JS.InvokeVoidAsync("ErrorMessage", "Sytem Entry, Can't be Del !");
                    }
                    else
                    {
                        await JS.InvokeVoidAsync("PopUpError"); // fallback
                    }
                }
            }
            catch (Exception)
            {
                await JS.InvokeVoidAsync("PopUpError");
            }

        }
        /// <summary>
        /// Same confirm-then-GET flow as DeleteSingle, but only "NotFound" has its own message. Any
        /// other failure or exception shows the generic popup.
        /// </summary>
        private async Task RevertSingle(string compId, string Id)
        {
            try
            {
                var Confirmation = await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To Revert This Entry!");
                if (!Confirmation) return; // <-- stop if false
                var client = await ApiFactory.CreateClient(GetApiName(ClassName));
                var response = await client.GetAsync($"{ClassName}/RevertSingle/{Id}/{compId}");
                var responseStream = await response.Content.ReadAsStreamAsync();

                if (response.IsSuccessStatusCode)
                {
                    await OnBtnInIndexData.InvokeAsync();
                    await JS.InvokeVoidAsync("PopUpSuccess");
                }
                else
                {
                    var responsemsg = await JsonSerializer.DeserializeAsync<Response>(responseStream, new JsonSerializerOptions
                    {
                        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                        PropertyNameCaseInsensitive = true
                    });

                    // ✅ Handle "This Entry Can't be Founded!" message
                    if (responsemsg?.Message == "NotFound")
                    {
                        await JS.InvokeVoidAsync("ErrorMessage", "This Entry Can't be Founded!");
                        return;
                    }

                    await JS.InvokeVoidAsync("PopUpError");
                }
            }
            catch (Exception)
            {
                await JS.InvokeVoidAsync("PopUpError");
            }

        }
    }

}
