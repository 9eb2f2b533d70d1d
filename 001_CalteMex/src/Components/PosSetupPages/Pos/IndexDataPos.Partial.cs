/*
 * Provides the non-rendering half of a generic index page for TModel. Paging and reset requests go
 * to the parent through event callbacks. Detail loading, star marking, bulk
 * verify/activate/delete/revert, single delete/revert and the full CSV export call the API
 * directly, through a client created for ClassName. Row selection lives in the browser, so each
 * bulk action first asks JavaScript for the selected ids, posts them and, on success, invokes
 * OnBtnInIndexData so the parent can reload. The table search builds a TModel from the strings the
 * header inputs store in SearchValues and passes it up through TableSearch.
 */
using CalteMex.Components.Base;
using CalteMex.Components.SearchData;
using CalteMex.Services;
using PelmeNia.APIDataTransfer;
using PelmeNia.ImagesMethods;
using PelmeNia.ModelValidation;
using PelmeNia.OtherMethods;
using PelmeNia.Pagination;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.JSInterop;
using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json;

namespace CalteMex.Components.PosSetupPages.Pos;

public partial class IndexDataPos<TModel> : BasePage
{
    /// <summary>
    /// Record shown in the detail popup. It stays default until LoadDetail succeeds, and while it
    /// is null the render code shows a loading placeholder instead.
    /// </summary>
    private TModel DetailModel;
    /// <summary>
    /// Prefix chosen while rendering the DeletedOn and DeletedBy headers. It holds only the value
    /// from the most recent render.
    /// </summary>
    public string deleteORrevert;

    /// <summary>
    /// Page number and page size last recorded by PaginationPageNo, starting at page 1 and 25 rows.
    /// The table search form submit reuses them, so a search keeps the current paging.
    /// </summary>
    private int pagenoselect = 1;
    private int pagesize = 25;

    private readonly BuildPagingModelForBlazorHelper _pagingHelper = new BuildPagingModelForBlazorHelper();

    /// <summary>
    /// When true the page lists deleted entries. The render code then swaps the bulk and row
    /// buttons for delete and revert ones and hides the full CSV download.
    /// </summary>
    [Parameter]
    public bool IsDeletedList { get; set; } = false;

    /// <summary>
    /// Type name of TModel, used as the controller segment in every API URL and route. For a model
    /// type named Pos, LoadDetail requests Pos/Details/{Id}/{compId}.
    /// </summary>
    private string ClassName => typeof(TModel).Name;

    /// <summary>
    /// Forwarded to the detail component inside the popup.
    /// </summary>
    [Parameter]
    public EventCallback OnBtnInDetail { get; set; }
    /// <summary>
    /// Raised after each successful star, bulk or single action so the parent can reload the list.
    /// </summary>
    [Parameter]
    public EventCallback OnBtnInIndexData { get; set; }

    /// <summary>
    /// Raised by OnResetClicked after the search type has been set back to AllList.
    /// </summary>
    [Parameter]
    public EventCallback ResetSearch { get; set; }

    /// <summary>
    /// Receives the search model built by SearchTableWiseData, together with the page number, the
    /// page size and the deleted-list flag.
    /// </summary>
    [Parameter]
    public EventCallback<TableSearchArgs> TableSearch { get; set; }

    /// <summary>
    /// Receives the requested page and size; the fetch itself is done by the parent.
    /// </summary>
    [Parameter]
    public EventCallback<CsPaging> PaginationPgNo { get; set; }

    /// <summary>
    /// Current page of rows (Data1) and its paging state (Paging1). The render code reads Paging1
    /// without null checks, so it has to be set before rendering.
    /// </summary>
    [Parameter]
    public GenericPagingViewModel1<TModel> Model { get; set; } = new GenericPagingViewModel1<TModel>();

    public object? PagedResult { get; set; }
    /// <summary>
    /// Sets the search type to AllList before notifying the parent. The search badges then
    /// disappear on the next render even when no ResetSearch handler is attached.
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
    /// Only PageSize, PageNoSelected and CurrentSearchType reach the CsPaging sent to the parent.
    /// This method shows the loader but never hides it.
    /// </summary>
    private async Task PaginationPageNo(string PaginationDvId, int NetRecord, string DataDvId, int PageSize, int PageNoSelected, string CurrentSearchFormId, string CurrentSearchType)
    {          
        await JS.InvokeVoidAsync("ShowLoader");

        // Stored so that a later table search submit uses the same page and size.
        pagesize = PageSize;
        pagenoselect = PageNoSelected;
        System.Console.WriteLine("SearchType="+CurrentSearchType);

        CsPaging model = new CsPaging() { PageRecordSize = PageSize , PageNumberSelected = PageNoSelected, CurrentSearchType = CurrentSearchType };
        await PaginationPgNo.InvokeAsync(model);
    }

    /// <summary>
    /// Runs only after the first render. It passes two option objects to the JavaScript CT.CeCr
    /// function that differ only in their Buffered value. Those values follow the
    /// Ix-plus-property-name id that RenderHeaderCell gives the search inputs, so they name the
    /// VerifiedOn and ActivatedOn search boxes when those columns are visible.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Later renders skip the setup, so it runs once per component instance.
        if (!firstRender)
            return;

        await JS.InvokeVoidAsync("CT.CeCr", new
        {
            Cn = new
            {
                Buffered = "IxVerifiedOn"            // Index Container
            },
            SearchNextEnd = "CT-ArrowRightCircleSolid",
            SearchPrevEnd = "CT-ArrowLeftCircleSolid",
            FxSa = new
            {
                Ht = "70vw",
                Wh = "250px",
                Mx = "300px"
            },
            Rt = new
            {
                Ft = 365,
                S = 1
            }, //Route Animation  =>  { Ft: 365, S: 1}
            TgNe = "FxCr FtSe10 CrBe",
            Dp = new
            {
                Id = "RenderBody"
            }
        });

        await JS.InvokeVoidAsync("CT.CeCr", new
        {
            Cn = new
            {
                Buffered = "IxActivatedOn"            // Index Container
            },
            SearchNextEnd = "CT-ArrowRightCircleSolid",
            SearchPrevEnd = "CT-ArrowLeftCircleSolid",
            FxSa = new
            {
                Ht = "70vw",
                Wh = "250px",
                Mx = "300px"
            },
            Rt = new
            {
                Ft = 365,
                S = 1
            }, //Route Animation  =>  { Ft: 365, S: 1}
            TgNe = "FxCr FtSe10 CrBe",
            Dp = new
            {
                Id = "RenderBody"
            }
        });
    }

    /// <summary>
    /// Raw search text keyed by property name. The header inputs write into it, and the render code
    /// seeds an empty entry for every visible property, so the text survives re-renders and page
    /// changes.
    /// </summary>
    private Dictionary<string, string> SearchValues = new();

    #region A10P Show Detail in Popup

    /// <summary>
    /// Opens the DetailPopUp2 element that the render code places at the end of the page, then
    /// hides the loader that LoadDetail showed.
    /// </summary>
    private async Task ShowDetailPopup()
    {
        var modalDv = new
        {
            Id = "DetailPopUp2",
            DtPs = 0,
            Cs = new
            {
                ThemeCSS = "ModalCT CrBdWe Pg10 BrRs20 Wh95vw Sl:Wh70vw Mm:Wh60vw Ht95vh PnRe BxSwCrGy" +
                           " Br1 CrBrTe PnRe MnLtAo MnRtAo MnTp20"
            }
        };

        await JS.InvokeVoidAsync("CT.CePp", modalDv);
        await JS.InvokeVoidAsync("HideLoader");
    }

    /// <summary>
    /// Fetches one record from {ClassName}/Details/{Id}/{compId} and shows it in the popup. On
    /// success it stores the model, requests a render and waits 50 ms so that render can run before
    /// the popup opens. Otherwise the popup could show the previous record or the loading text.
    /// </summary>
    private async Task LoadDetail(string compId, string Id)
    {
        try
        {
            await JS.InvokeVoidAsync("ShowLoader");

            var _httpClient = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);

            // ResponseHeadersRead returns once the headers arrive, so the body can be streamed
            // straight into the deserializer.
            var response = await _httpClient.GetAsync(
                 $"{ClassName}/Details/{Id}/{compId}",
                 HttpCompletionOption.ResponseHeadersRead);

            var contentStream = await response.Content.ReadAsStreamAsync();

            // The stream is read once: into TModel on success, or into the Response error body
            // otherwise. Case-insensitive names let camelCase JSON fill PascalCase properties.
            if (response.IsSuccessStatusCode)
            {
                //  SUCCESS 
                var detailModel = await JsonSerializer.DeserializeAsync<TModel>(
                   contentStream,
                   new JsonSerializerOptions
                   {
                       DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                       PropertyNameCaseInsensitive = true
                   });

                // A JSON null body deserializes to null, which leaves the popup on its loading
                // text.
                DetailModel = detailModel;

                // UI CHANGE IMMEDIATELY
                await InvokeAsync(StateHasChanged);

                await Task.Delay(50);

                await ShowDetailPopup();


                StateHasChanged();
            }
            else
            {
                //  ERROR 
                Response? responsemsg = await JsonSerializer.DeserializeAsync<Response>(
                contentStream,
                new JsonSerializerOptions
                {
                    DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                    PropertyNameCaseInsensitive = true
                });

                // The loader is hidden before any message because ShowDetailPopup, which normally
                // hides it, is not reached on this path.
                await JS.InvokeVoidAsync("HideLoader");

                // The API's Message selects the text: GlobalItem and NotFound get their own
                // messages and any other value gets the generic popup. An empty or non-JSON body
                // makes the deserializer throw, which lands in the catch block with the same
                // generic popup.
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
            // Any network or deserialization failure hides the loader and shows the generic error
            // popup.
            await JS.InvokeVoidAsync("HideLoader");
            await JS.InvokeVoidAsync("PopUpError");
        }
    }
    #endregion

    #region A20R Submit Method Search
    /// <summary>
    /// Builds a fresh TModel from SearchValues by reflection and raises TableSearch with it.
    /// Properties with non-blank text are converted by target type. int, decimal and DateTime fall
    /// back to 0, 0 and DateTime.MinValue when parsing fails: a decimal property with text 12.5
    /// gets 12.5m, but with text abc it gets 0. The loader shown here is not hidden by this method.
    /// </summary>
    private async Task SearchTableWiseData(int PageRecordSize, int PageNumberSelected, bool IsDeletedList)
    {
        await JS.InvokeVoidAsync("ShowLoader");

        // Create a new instance of the search model
        var searchModel = Activator.CreateInstance<TModel>();

        // Go through each property of the search model
        foreach (var prop in typeof(TModel).GetProperties())
        {
            // Only do this if we have a value for this property
            if (SearchValues.ContainsKey(prop.Name))
            {
                string rawvalue = SearchValues[prop.Name];

                // Skip empty values, unless they're nullable
                if (string.IsNullOrWhiteSpace(rawvalue))
                {
                    // A blank box leaves a nullable property null. A non-nullable one keeps
                    // whatever the parameterless constructor set.
                    if (Nullable.GetUnderlyingType(prop.PropertyType) != null)
                        prop.SetValue(searchModel, null);

                    continue;
                }

                object? convertedvalue = null;
                // Conversion targets the underlying type, so an int? property takes the int
                // branch: text 7 stores a boxed 7.
                var targettype = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;

                try
                {
                    // Do type conversion (string to int, decimal etc.)
                    if (targettype == typeof(string))
                    {
                        convertedvalue = rawvalue;
                    }
                    else if (targettype == typeof(int))
                    {
                        convertedvalue = int.TryParse(rawvalue, out var i) ? i : 0;
                    }
                    else if (targettype == typeof(decimal))
                    {
                        convertedvalue = decimal.TryParse(rawvalue, out var d) ? d : 0M;
                    }
                    else if (targettype == typeof(DateTime))
                    {
                        convertedvalue = DateTime.TryParse(rawvalue, out var dt) ? dt : DateTime.MinValue;
                    }
                    else if (targettype == typeof(bool))
                    {
                        // The text 1 and 0 is checked first because bool.TryParse accepts only
                        // true/false text; any other text becomes false.
                        if (rawvalue == "1")
                            convertedvalue = true;
                        else if (rawvalue == "0")
                            convertedvalue = false;
                        else
                            convertedvalue = bool.TryParse(rawvalue, out var b) && b;
                    }
                    else
                    {
                        // Any other type receives the raw string. For a non-string property
                        // SetValue then throws, and the catch reports it.
                        convertedvalue = rawvalue; // For other types
                    }

                    prop.SetValue(searchModel, convertedvalue);
                }
                catch (Exception ex)
                {
                    // A failed conversion is reported but does not stop the loop. The search still
                    // runs, with that property left at its default.
                    await JS.InvokeVoidAsync("ErrorMessage", $"Type conversion failed for {prop.Name}: {ex.Message}");
                }
            }
        }

        // When TModel has a CompId property it is overwritten with comp.Id, whatever was typed in
        // its search box.
        PropertyInfo? prop0 = typeof(TModel).GetProperty("CompId");
        if (prop0 != null)
        {
            prop0.SetValue(searchModel, comp.Id);
        }

        // The caller supplies the page values: pagenoselect and pagesize for a form submit, or
        // page 1 for the search button.
        await TableSearch.InvokeAsync(
            new TableSearchArgs
            {
                Model = searchModel,
                PageNumberSelected = PageNumberSelected,
                PageRecordSize = PageRecordSize,
                IsDeletedList = IsDeletedList
            });

    }

    #endregion

    #region A50R Visible Properties and Edit Actions 
    /// <summary>
    /// Public TModel properties without ListFieldIgnore or ListFieldHidden, in reflection order. It
    /// is recomputed on each access. Header cells and data cells both iterate it, which keeps the
    /// columns aligned.
    /// </summary>
    private PropertyInfo[] VisibleProps =>
    typeof(TModel)
        .GetProperties()
        .Where(p =>
            p.GetCustomAttribute<ListFieldIgnoreAttribute>() == null &&
            p.GetCustomAttribute<ListFieldHiddenAttribute>() == null)
        .ToArray();

    /// <summary>
    /// Check-box selection Section
    /// </summary>


    private void SelectAllRows(ChangeEventArgs e)
    {
        bool isChecked = (bool)e.Value;

        foreach (var item in Model.Data1)
        {
            var prop = typeof(TModel).GetProperty("IsSelected");

            if (prop != null && prop.CanWrite)
            {
                prop.SetValue(item, isChecked);
            }
        }
    }


    /// <summary>
    /// Edit Action
    /// </summary>

    private async Task EditBulk()
    {
        // Selected ids come from the browser's checkboxes, not from component state. With none
        // selected nothing happens. Ids 4 and 9 navigate to
        // /editbulk/{ClassName}/{comp.Id}?ids=4,9.
        var selectedIds = await JS.InvokeAsync<List<string>>("getSelectedRows");

        if (selectedIds == null || selectedIds.Count == 0)
            return;

        var ids = string.Join(",", selectedIds);

        Nav.NavigateTo($"/editbulk/{ClassName}/{comp.Id}?ids={ids}");
    }


    /// <summary>
    /// Stars or unstars either one row, when idValue is non-blank, or every row the browser reports
    /// as selected, as an id-to-name map. A star request sends the whole map plus host and
    /// controller name to UserClip/MarkStar. Any other type sends only the ids to
    /// UserClip/UnMarkStar. On success the list and the clipped data are reloaded.
    /// </summary>
    private async Task StarUnstarAction(string type, string idValue, string name, string compId)
    {
        Dictionary<string, string> SelectedIds = new();

        if (!string.IsNullOrWhiteSpace(idValue))
        {
            // A null name is stored as empty text, so every key has a value.
            SelectedIds.Add(idValue, name ?? string.Empty);
        }
        else
        {
            var rows = await JS.InvokeAsync<Dictionary<string, string>>("getStarUnstarSelectedRows");

            // Unlike the other bulk actions, an empty selection here shows the error popup instead
            // of returning silently.
            if (rows == null || rows.Count == 0)
            {
                await JS.InvokeVoidAsync("PopUpError");
                return;
            }
            Console.WriteLine(rows.Count);
            SelectedIds = rows;
        }
        string url = "No";
        StarUnstar model1 = new StarUnstar();
        model1.CreatedBy = UserId;
        if (type == "star")
        {
            model1.Id = SelectedIds;
            model1.Host = Nav.BaseUri.TrimEnd('/');
            model1.ControllerName = ClassName;
            url = $"UserClip/MarkStar";
        }
        else
        {
            model1.UnStarId = SelectedIds.Keys.ToList();
            url = $"UserClip/UnMarkStar";
        }
        // ---------------------- API CALL ----------------------
        var _httpClient = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);

        var response = await _httpClient.PostAsJsonAsync(url, model1);

        if (response.IsSuccessStatusCode)
        {
            await OnBtnInIndexData.InvokeAsync();
            await JS.InvokeVoidAsync("PopUpSuccess");
            // Runs after the list refresh and the success popup, keyed by AuthContext.UserId.
            await ClippedDataState.LoadAsync(AuthContext.UserId);
        }
        else
        {
            await JS.InvokeVoidAsync("PopUpError");
        }


    }



    /// <summary>
    /// ActionType picks the endpoint. active and inactive go to ActiveInactiveSelected, deletetemp
    /// goes to DeleteSelectedTemp, and anything else (verify and unverify from the render code)
    /// goes to VerifyUnverifySelected. ActionType is also sent in the query, so inactive posts the
    /// ids to {ClassName}/ActiveInactiveSelected?compId=...&amp;ActionType=inactive.
    /// </summary>
    private async Task VerifyUnverifyActiveInactiveBulk(string compId, string ActionType)
    {
        var selectedIds = await JS.InvokeAsync<List<string>>("getSelectedRows");

        if (selectedIds == null || selectedIds.Count == 0)
            return;

        var ids = string.Join(",", selectedIds);
        var selectedIdList = ids.Split(',').ToList();

        string actionname = "VerifyUnverifySelected";

        // Active/Inactive: 
        if (ActionType == "active" || ActionType == "inactive") actionname = "ActiveInactiveSelected";

        if (ActionType == "deletetemp") actionname = "DeleteSelectedTemp";


        // ---------------------- API CALL ----------------------
        var _httpClient = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);

        var response = await _httpClient.PostAsJsonAsync(
            $"{ClassName}/{actionname}?compId={compId}&ActionType={ActionType}",
            selectedIdList
        );

        // A failure shows only the generic popup; the response body is not inspected.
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
    /// Posts the selected ids to DeleteSelectedTemp without asking for confirmation. It is the bulk
    /// delete offered on the normal list.
    /// </summary>
    private async Task DeleteTempBulk(string compId)
    {
        var selectedIds = await JS.InvokeAsync<List<string>>("getSelectedRows");

        if (selectedIds == null || selectedIds.Count == 0)
            return;

        var ids = string.Join(",", selectedIds);
        var selectedIdList = ids.Split(',').ToList();

        // ---------------------- API CALL ----------------------
        var _httpClient = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);

        var response = await _httpClient.PostAsJsonAsync(
            $"{ClassName}/DeleteSelectedTemp?compId={compId}",
            selectedIdList
        );

        // The body stream is read before the status check so the failure branch can parse it.
        var content = await response.Content.ReadAsStreamAsync();

        if (response.IsSuccessStatusCode)
        {
            await OnBtnInIndexData.InvokeAsync();
            await JS.InvokeVoidAsync("PopUpSuccess");
        }
        else
        {
            // A null result, or a Message not listed below, falls through to the generic popup.
            var message = await ReadFailureAsync(content);

            if (message?.Message == "DeleteStop")
            {
                await JS.InvokeVoidAsync("ErrorMessage", "Entry, Can't be Del !");
            }
            else if (message?.Message == "VerifedItem")
            {
                await JS.InvokeVoidAsync("ErrorMessage", "Entry, Can't be Del ! One of the Reason:- Entry is Active or Verified or System Entry!");
            }
            else if (message?.Message == "NotFound")
            {
                await JS.InvokeVoidAsync("ErrorMessage", "Entry Could not be Found !");
            }
            else
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }
    }
    #endregion

    #region 60R CSV Download   

    [Inject]
    private UserClippedDataService ClippedDataState { get; set; } = default!;

    [Inject]
    private UserCsvStateService CsvState { get; set; } = default!;


    /// <summary>
    /// Exports the whole list, not just the current page. It requests the Index endpoint with 0 for
    /// both paging segments and false for the deleted segment. It then reads ListDataResult from
    /// the paged result and uploads it through JaltaLia under a generated file name. If the upload
    /// reports Done, the browser downloads the file. The start message appears before any request,
    /// so it shows even if the export later fails.
    /// </summary>
    public async Task AllDownloadCsv()
    {
        await JS.InvokeVoidAsync(
            "SuccessMessage",
            "CSV download started. Click the icon next to the Company Name to re-download within 24 hours."
        );

        // 2.  Cal Datetime
        CountryTime geolocationservice = new CountryTime();
        // The time for Country is formatted for a file name: day, abbreviated month and year
        // separated by commas, then hours, minutes and seconds joined by hyphens.
        string CsvCreateDT = Convert.ToDateTime(geolocationservice.GetTime(Country)).ToString("dd,MMM,yyyy_HH-mm-ss");


        // 3. HTTP Call api
        var _httpClient = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);

        var response = await _httpClient.GetAsync(
        $"{ClassName}/Index/{comp.Id}/{0}/{0}/false"   // false = not deleted list
        );

        if (!response.IsSuccessStatusCode)
        {
            await JS.InvokeVoidAsync("PopUpError");
            return;
        }

        var content = await response.Content.ReadAsStreamAsync();

        // 4. Deserialize into GenericPagedResult<PosModel>
        var pagedType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);

        // GenericPagedResult is closed over ModelType at run time and passed to the non-generic
        // DeserializeAsync overload, which returns it as object.
        var paged = await JsonSerializer.DeserializeAsync(
            content,
            pagedType,
            new JsonSerializerOptions { PropertyNameCaseInsensitive = true }
        );

        // 5. Extract List<PosModel> from .ListDataResult
        var listProperty = pagedType.GetProperty("ListDataResult");
        // The list is read by reflection and kept dynamic, so the upload overload is chosen at run
        // time.
        dynamic dataValue = listProperty!.GetValue(paged);


        // 6.Create CSV File 
        string fileName = $"{ClassName}_{CsvCreateDT}_{UserName}{Guid.NewGuid().ToString().Substring(0, 5)}" + ".csv";

        // 7. Generic upload method
        var _uploadService = new JaltaLia(ApiFactory);

        Task<string> TUploadAuthImages;

        string url = "";

        TUploadAuthImages = _uploadService.GenericUploadAuthFiles(dataValue, fileName, UserId);
        // The single upload task is awaited before its Result is read, so reading Result below
        // does not block.
        await Task.WhenAll(TUploadAuthImages);

        // Only the exact result Done counts as success; anything else shows the CSV error message.
        if (TUploadAuthImages.Result == "Done")
        {
            // The download URL is the file base path plus /Images/CsvFiles/ and the same file name
            // that was uploaded.
            url = APIImageNFilePath.ImagePath() + "/Images/CsvFiles/" + fileName;
            // 8.  Trigger Download
            await JS.InvokeVoidAsync("downloadFileFromUrl", url);
            // The CSV state counter increases only after a successful download trigger.
            CsvState.Increment();
        }
        else await JS.InvokeVoidAsync("ErrorMessage", "Error on Downloading Csv File!");

    }

    #endregion

    #region 70R Delete Action

    /// <summary>
    /// Bulk delete for the deleted list. Cancelling the confirmation makes no request. Failure
    /// messages map the same way as in DeleteTempBulk, but the endpoint is DeleteSelected.
    /// </summary>
    private async Task DeleteBulk(string compId)
    {
        var confirmrr = await JS.InvokeAsync<bool>(
               "ShowConfirmationPopUp",
               "Are you sure?",
               "To delete the selected entries!"
           );

        if (!confirmrr) return;

        var selectedIds = await JS.InvokeAsync<List<string>>("getSelectedRows");

        if (selectedIds == null || selectedIds.Count == 0)
            return;

        var ids = string.Join(",", selectedIds);
        var selectedIdList = ids.Split(',').ToList();

        // ---------------------- API CALL ----------------------
        var _httpClient = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);

        var response = await _httpClient.PostAsJsonAsync(
            $"{ClassName}/DeleteSelected?compId={compId}",
            selectedIdList
        );

        var content = await response.Content.ReadAsStreamAsync();

        if (response.IsSuccessStatusCode)
        {
            await OnBtnInIndexData.InvokeAsync();
            await JS.InvokeVoidAsync("PopUpSuccess");
        }
        else
        {
            var message = await ReadFailureAsync(content);

            if (message?.Message == "DeleteStop")
            {
                await JS.InvokeVoidAsync("ErrorMessage", "Entry, Can't be Del !");
            }
            else if (message?.Message == "VerifedItem")
            {
                await JS.InvokeVoidAsync("ErrorMessage", "Entry, Can't be Del ! One of the Reason:- Entry is Active or Verified or System Entry!");
            }
            else if (message?.Message == "NotFound")
            {
                await JS.InvokeVoidAsync("ErrorMessage", "Entry Could not be Found !");
            }
            else
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }
    }

    #endregion

    #region 80R Revert Action

    /// <summary>
    /// Confirmed bulk revert through RevertSelected. Among the failure messages only NotFound gets
    /// its own text.
    /// </summary>
    private async Task RevertBulk(string compId)
    {
        var confirmrr = await JS.InvokeAsync<bool>(
               "ShowConfirmationPopUp",
               "Are you sure?",
               "To Revert the selected entries!"
           );

        if (!confirmrr) return;

        var selectedIds = await JS.InvokeAsync<List<string>>("getSelectedRows");

        if (selectedIds == null || selectedIds.Count == 0)
            return;

        var ids = string.Join(",", selectedIds);
        var selectedIdList = ids.Split(',').ToList();

        // ---------------------- API CALL ----------------------
        var _httpClient = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);

        var response = await _httpClient.PostAsJsonAsync(
            $"{ClassName}/RevertSelected?compId={compId}",
            selectedIdList
        );

        var content = await response.Content.ReadAsStreamAsync();

        if (response.IsSuccessStatusCode)
        {
            await OnBtnInIndexData.InvokeAsync();
            await JS.InvokeVoidAsync("PopUpSuccess");
        }
        else
        {
            var message = await ReadFailureAsync(content);

            if (message?.Message == "NotFound")
            {
                await JS.InvokeVoidAsync("ErrorMessage", "Entry Could not be Found !");
            }
            else
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }
    }

    #endregion

    #region 90R Single Delete Revert Method


    /// <summary>
    /// Confirmed delete of one row through a GET to {ClassName}/DeleteSingle/{Id}/{compId}. On
    /// failure the Response body is parsed. VerifedItem and NotFound get their own texts, while
    /// DeleteStop and GlobalItem share one. Any exception, including a non-JSON body, ends in the
    /// generic popup. No loader is shown.
    /// </summary>
    private async Task DeleteSingle(string compId, string Id)
    {
        try
        {
            var confirmrr = await JS.InvokeAsync<bool>(
                "ShowConfirmationPopUp",
                "Are you sure?",
                "To Delete This Entry!"
            );

            if (!confirmrr) return;

            var _httpClient = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);

            var response = await _httpClient.GetAsync(
                $"{ClassName}/DeleteSingle/{Id}/{compId}"
            );

            var content = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();
                await JS.InvokeVoidAsync("PopUpSuccess");
                return;
            }

            // ---------- Handle message from API ----------
            var message = await JsonSerializer.DeserializeAsync<Response>(
                content,
                new JsonSerializerOptions
                {
                    DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                    PropertyNameCaseInsensitive = true
                });

            if (message?.Message == "VerifedItem")
            {
                await JS.InvokeVoidAsync("ErrorMessage", "This Entry is Verified or Activated!");
                return;
            }

            if (message?.Message == "NotFound")
            {
                await JS.InvokeVoidAsync("ErrorMessage", "This Entry Can't be Founded!");
                return;
            }
            // DeleteStop and GlobalItem both map to the system-entry message.
            if (message?.Message == "DeleteStop" || message?.Message == "GlobalItem")
            {
                await JS.InvokeVoidAsync("ErrorMessage", "Sytem Entry, Can't be Del !");
                return;
            }

            await JS.InvokeVoidAsync("PopUpError");
        }
        catch (Exception)
        {
            await JS.InvokeVoidAsync("PopUpError");
        }
    }

    /// <summary>
    /// Same flow as DeleteSingle against RevertSingle. Only NotFound gets its own message; every
    /// other failure shows the generic popup.
    /// </summary>
    private async Task RevertSingle(string compId, string Id)
    {
        try
        {
            var confirmrr = await JS.InvokeAsync<bool>(
                "ShowConfirmationPopUp",
                "Are you sure?",
                "To Revert This Entry!"
            );

            if (!confirmrr) return;

            var _httpClient = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);

            var response = await _httpClient.GetAsync(
                $"{ClassName}/RevertSingle/{Id}/{compId}"
            );

            var content = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();
                await JS.InvokeVoidAsync("PopUpSuccess");
                return;
            }

            // ---------- Handle message from API ----------
            var message = await JsonSerializer.DeserializeAsync<Response>(
                content,
                new JsonSerializerOptions
                {
                    DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                    PropertyNameCaseInsensitive = true
                });


            if (message?.Message == "NotFound")
            {
                await JS.InvokeVoidAsync("ErrorMessage", "This Entry Can't be Founded!");
                return;
            }


            await JS.InvokeVoidAsync("PopUpError");
        }
        catch (Exception)
        {
            await JS.InvokeVoidAsync("PopUpError");
        }
    }


    #endregion

}
