/*
 * Renders a generic index table for any model type TModel, built by reflection: a record count, a
 * pager, a page-size picker, a search input for each column, row and bulk actions, and a detail
 * popup. Page data and paging state come in through Model, and every change goes back out to the
 * parent: paging through PaginationPgNo, column search through TableSearch, search reset through
 * ResetSearch, and a reload after each successful server action through OnBtnInIndexData. Row and
 * bulk actions call the API controller named after TModel's type name, using a client from
 * ApiFactory, and read the ticked rows from the browser through JS. Column search text stays in
 * SearchValues between renders and is turned into a TModel instance on search, while pagesize and
 * pagenoselect carry the last page choice into the form submit.
 */
using global::CalteMex.Components.SearchData;
using global::PelmeNia.ImagesMethods;
using global::PelmeNia.ModelValidation;
using global::PelmeNia.OtherMethods;
using global::PelmeNia.Pagination;
using CalteMex.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using static global::CalteMex.Components.Base.BasePage;
using PelmeNia.APIDataTransfer;
using System.Text.Json.Serialization;
using System.Reflection;
using CalteMex.Components.Base;
using Microsoft.AspNetCore.Components.Authorization;

namespace CalteMex.Components.GenericPages
{
    /// <summary>
    /// Takes Paging1 and Data1 from Model. BuildRenderTree writes all markup by hand, so each
    /// helper's range of sequence numbers must not clash with the numbers its caller uses around
    /// it.
    /// </summary>
    public class DynamicIndexData<TModel> : global::CalteMex.Components.Base.BasePage

    {
        /// <summary>
        /// Reloaded for the current user after each successful star or unstar request.
        /// </summary>
        [Inject]
        private UserClippedDataService ClippedDataState { get; set; }

        /// <summary>
        /// Incremented after each whole-data CSV file is ready and its download has started.
        /// </summary>
        [Inject]
        private UserCsvStateService CsvState { get; set; }
        /// <summary>
        /// When true the table lists deleted entries: rows get permanent delete and revert instead
        /// of star, detail and edit, the toolbar swaps its bulk actions, and the whole-data CSV
        /// button is not rendered.
        /// </summary>
        [Parameter]
        public bool IsDeletedList { get; set; }

        /// <summary>
        /// Set by LoadDetail from the Details response. While it is null the popup body shows a
        /// loading heading instead of GenericDetail.
        /// </summary>
        private TModel DetailModel;
        /// <summary>
        /// Rewritten during each header render for the DeletedOn and DeletedBy columns: "Deleted"
        /// on the deleted list and "Reverted" otherwise.
        /// </summary>
        public string deleteORrevert;
        /// <summary>
        /// Column search text keyed by property name. BuildIndexTable seeds an empty entry for each
        /// visible property, the header inputs write to it on change, and SearchTableWiseData reads
        /// it. It lives as long as the component, so typed text survives re-renders and paging.
        /// </summary>
        private Dictionary<string, string> SearchValues = new Dictionary<string, string>();

        /// <summary>
        /// TModel's type name, used as the controller segment of every API route, as the route
        /// segment in navigation, and as the controller name sent with a star request.
        /// </summary>
        private string ClassName => typeof(TModel).Name;
        /// <summary>
        /// Paging1 must be set before the first render, because BuildRenderTree reads its fields
        /// without a null check.
        /// </summary>
        [Parameter] public GenericPagingViewModel1<TModel> Model { get; set; } = new GenericPagingViewModel1<TModel>();

        /// <summary>
        /// Passed on to GenericDetail inside the detail popup.
        /// </summary>
        [Parameter]
        public EventCallback OnBtnInDetail { get; set; }
        /// <summary>
        /// Raised after each successful delete, revert, status or star action, before the success
        /// popup, so the parent can reload the list.
        /// </summary>
        [Parameter]
        public EventCallback OnBtnInIndexData { get; set; }
        /// <summary>
        /// Raised by OnResetClicked after the search type has been set back to AllList.
        /// </summary>
        [Parameter]
        public EventCallback ResetSearch { get; set; }
        /// <summary>
        /// Receives the TModel built from the column inputs, together with the page number, page
        /// size and list kind.
        /// </summary>
        [Parameter]
        public EventCallback<TableSearchArgs> TableSearch { get; set; }
        /// <summary>
        /// Receives the page size, page number and search type whenever the pager or the page-size
        /// picker changes.
        /// </summary>
        [Parameter]
        public EventCallback<CsPaging> PaginationPgNo { get; set; }
        public object PagedResult { get; set; }


        /// <summary>
        /// Bound to the Date, Table and Filter search indicators. CurrentSearchType is set first,
        /// so the indicator disappears on the next render even when no parent handles ResetSearch.
        /// The HasDelegate check skips the callback when none is attached.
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
        /// Last page number and page size chosen, starting at 1 and 25. PaginationPageNo updates
        /// both, and rendering resets pagesize to the option that matches Paging1.PageRecordSize.
        /// The EditForm submit sends both values with the table search.
        /// </summary>
        private int pagenoselect = 1;
        private int pagesize = 25;
        /// <summary>
        /// Only PageSize, PageNoSelected and CurrentSearchType go into the CsPaging handed to
        /// PaginationPgNo; the other arguments mirror the Paging1 fields that GoToPage forwards.
        /// The loader is shown here and nothing in this method hides it again.
        /// </summary>
        private async Task PaginationPageNo(string PaginationDvId, int NetRecord, string DataDvId
       , int PageSize, int PageNoSelected, string CurrentSearchFormId, string CurrentSearchType)
        {

            await JS.InvokeVoidAsync("ShowLoader");
            pagesize = PageSize;
            pagenoselect = PageNoSelected;
            Console.WriteLine("SearchType=" + CurrentSearchType);

            var paging = new CsPaging
            {
                PageRecordSize = PageSize,
                PageNumberSelected = PageNoSelected,
                CurrentSearchType = CurrentSearchType,
            };


            await PaginationPgNo.InvokeAsync(paging);
        }

        /// <summary>
        /// Runs the two CT.CeCr calls once, after the first render, because their targets are
        /// header inputs that exist only after the table has rendered. Their ids follow
        /// AddHeaderCell's rule of "Ix" plus the property name, so they match header inputs only
        /// when TModel has visible VerifiedOn and ActivatedOn properties.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (!firstRender) return;


            await JS.InvokeVoidAsync("CT.CeCr", new

            {
                cd = new
            {

                 Id = "IxVerifiedOn"

            },
                
                atAc = "CT-ArrowRightCircleSolid",

                atAcLt = "CT-ArrowLeftCircleSolid",

                cmSNWh = new

                {

                    TcWh = "70vw", TpMxWh = "250px", TcMxWh = "300px"
                },

                Da = new

                {

                    Dw = 365, Mw = 1
                },

                CrSNBgBd = "FxCr FtSe10 CrBe",
               
                Pd = new { Id = "RenderBody" }
                
            });


            // Same options as the call above, aimed at the input with id IxActivatedOn.
            await JS.InvokeVoidAsync("CT.CeCr", new

            {
                cd = new
            {

                Id = "IxActivatedOn"

            },

                atAc = "CT-ArrowRightCircleSolid",

                atAcLt = "CT-ArrowLeftCircleSolid",

                cmSNWh = new

                {

                    TcWh = "70vw", TpMxWh = "250px", TcMxWh = "300px"
                },

                Da = new

                {

                    Dw = 365, Mw = 1
                },

                CrSNBgBd = "FxCr FtSe10 CrBe",

                Pd = new { Id = "RenderBody" }

            });
        }


        /// <summary>
        /// eId matches the id of the popup div built in BuildRenderTree. The loader that LoadDetail
        /// shows is hidden here, after the popup opens, which is the only HideLoader call on the
        /// success path.
        /// </summary>
        private async Task ShowDetailPopup()
        {
            await JS.InvokeVoidAsync("CT.CePp", new
            {
                eId = "DetailPopUp2",
                eDt = 0,
                eStBd = new { Ss = "ModalCT CrBdWe Pg10 BrRs20 Wh95vw Sl:Wh70vw Mm:Wh60vw Ht95vh PnRe BxSwCrGy Br1 CrBrTe PnRe MnLtAo MnRtAo MnTp20" },

            });

            await JS.InvokeVoidAsync("HideLoader");
        }

        
        /// <summary>
        /// Fetches one entry from {ClassName}/Details/{Id}/{compId}, for example Item/Details/42/7
        /// for Id 42 and compId 7, and on success shows it in the detail popup. ResponseHeadersRead
        /// returns as soon as the headers arrive, and the deserializer then reads the body as a
        /// stream.
        /// </summary>
        private async Task LoadDetail(string compId, string Id)
        {
            try
            {
                await JS.InvokeVoidAsync("ShowLoader");
                // Every server action here takes its client the same way, picking the API by
                // GetApiName(ClassName).
                var client = await ApiFactory.CreateClient(GetApiName(ClassName),false,true);
                var response = await client.GetAsync($"{ClassName}/Details/{Id}/{compId}", HttpCompletionOption.ResponseHeadersRead);
                var responseStream = await response.Content.ReadAsStreamAsync();

                if (response.IsSuccessStatusCode)
                {
                    var readItem = await JsonSerializer.DeserializeAsync<TModel>(responseStream, new JsonSerializerOptions
                    {
                        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                        PropertyNameCaseInsensitive = true
                    });

                    // Store the entry, queue a render so GenericDetail replaces the loading text
                    // inside the popup, and pause 50 ms so that render can run before the popup
                    // opens.
                    DetailModel = readItem;
                    await InvokeAsync(StateHasChanged);

                    await Task.Delay(50);

                    await ShowDetailPopup();
                    StateHasChanged();

                }
                else
                {
                    // A failure body must be JSON for Response; if it is not, the JsonException
                    // goes to the catch below. Message then picks the text, and "GlobalItem" and
                    // "NotFound" each have their own.
                    var responsemsg = await JsonSerializer.DeserializeAsync<Response>(responseStream, new JsonSerializerOptions
                    {
                        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                        PropertyNameCaseInsensitive = true
                    });

                    // Any other failure message shows a general error; the loader is hidden first.
                    await JS.InvokeVoidAsync("HideLoader");
                    if (responsemsg?.Message == "GlobalItem")
                        await JS.InvokeVoidAsync("ErrorMessage", "Sytem Entry, Can't be Changed !");

                    else if (responsemsg?.Message == "NotFound")
                        await JS.InvokeVoidAsync("ErrorMessage", "Entry Could not be Found !");

                    else
                        await JS.InvokeVoidAsync("PopUpError");




                }
            }
            catch (Exception e)
            {
                // The loader from above is hidden on an exception too.
                await JS.InvokeVoidAsync("HideLoader");
                await JS.InvokeVoidAsync("PopUpError");
            }
        }

        /// <summary>
        /// Builds a fresh TModel from the column search text and hands it to the parent through
        /// TableSearch. Properties with no SearchValues entry keep whatever the new instance holds.
        /// The IsDeletedList parameter hides the component property of the same name, and both
        /// callers pass that property. The loader is shown here and is not hidden in this method.
        /// </summary>
        private async Task SearchTableWiseData(int PageRecordSize, int PageNumberSelected,bool IsDeletedList)
        {

            await JS.InvokeVoidAsync("ShowLoader");
            // TModel needs a public parameterless constructor, or this throws before any search is
            // sent.
            var searchModel = Activator.CreateInstance<TModel>();

            foreach (var prop in typeof(TModel).GetProperties()) // Save all the search in table form in Model like TModel
            {
                // SearchValues holds keys only for VisibleProps, so ignored and hidden properties
                // are never set from search text.
                if (SearchValues.ContainsKey(prop.Name))
                {
                    var strValue = SearchValues[prop.Name];
                    if (string.IsNullOrWhiteSpace(strValue))// Empty input clears nullable properties
                    {
                        // Blank text sets a nullable property to null and leaves any other
                        // property as constructed; either way no conversion runs.
                        if (Nullable.GetUnderlyingType(prop.PropertyType) != null)
                        {
                            prop.SetValue(searchModel, null);
                        }
                        continue;
                    }


                    object convertedValue = null;

                    
                    // For a nullable property the conversion targets the underlying type, so an
                    // int? converts as int.
                    var targetType = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;

                    try
                    {


                        if (targetType == typeof(string))
                        {
                            convertedValue = strValue;
                        }
                        else if (targetType == typeof(int))
                        {
                            // Text that does not parse falls back to a default instead of an
                            // error: "abc" gives 0 for an int or decimal and DateTime.MinValue for
                            // a DateTime, and the search is sent with that value. Decimal and date
                            // text is parsed with the current culture.
                            convertedValue = int.TryParse(strValue, out var i) ? i : 0;
                        }
                        else if (targetType == typeof(decimal))
                        {
                            convertedValue = decimal.TryParse(strValue, out var d) ? d : 0;
                        }
                        else if (targetType == typeof(DateTime))
                        {
                            convertedValue = DateTime.TryParse(strValue, out var dt) ? dt : DateTime.MinValue;
                        }
                        else if (targetType == typeof(bool))
                        {

                            // Booleans accept "1" and "0" first, then "true" or "false" in any
                            // letter case; anything else, such as "yes", becomes false.
                            if (strValue == "1")
                                convertedValue = true;
                            else if (strValue == "0")
                                convertedValue = false;
                            else
                                convertedValue = bool.TryParse(strValue, out var b) ? b : false;
                        }
                        else
                        {
                            // Any other property type receives the raw string. SetValue throws if
                            // that type cannot hold a string, and the catch reports the property
                            // by name and carries on with the next property.
                            convertedValue = strValue;
                        }

                        prop.SetValue(searchModel, convertedValue);
                    }
                    catch (Exception ex)
                    {
                        await JS.InvokeVoidAsync("ErrorMessage", $"Type conversion failed for {prop.Name}: {ex.Message}");
                    }

                }
            }

            // Manually assign CompId because in table search it is not allowed to search CompId 
            var compIdProp = typeof(TModel).GetProperty("CompId");
            // Runs after the loop, so CompId always ends up as comp.Id, even when it is visible
            // and text was typed for it. A model without a CompId property is left as built.
            if (compIdProp != null)
                compIdProp.SetValue(searchModel, comp.Id);


            // Send Model && Paging Info back to the parent
            await TableSearch.InvokeAsync(new TableSearchArgs
            {
                Model = searchModel,
                PageNumberSelected = PageNumberSelected,
                PageRecordSize = PageRecordSize,
                IsDeletedList=IsDeletedList
            });
        }


        /// <summary>
        /// Public properties of TModel that carry neither ListFieldIgnore nor ListFieldHidden,
        /// found again by reflection on every access. The header loop and every row loop read it,
        /// so data cells line up with their header cells and search inputs.
        /// </summary>
        private PropertyInfo[] VisibleProps =>
            typeof(TModel)
            .GetProperties()
            .Where(p =>
                p.GetCustomAttribute<ListFieldIgnoreAttribute>() == null &&
                p.GetCustomAttribute<ListFieldHiddenAttribute>() == null
            )
            .ToArray();

        /// <summary>
        /// Sets IsSelected on every row in Data1 to the checkbox state. Rows of a TModel without a
        /// writable IsSelected are left as they are, and e.Value must hold a bool for the cast.
        /// </summary>
        private void SelectAllRows(ChangeEventArgs e)
        {
            var isChecked = (bool)e.Value;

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
        /// Reads the ticked row ids from the browser and opens the bulk edit page with them joined
        /// by commas. For example, ids "4" and "9" give /editbulk/{ClassName}/{comp.Id}?ids=4,9.
        /// With nothing ticked it returns without a message.
        /// </summary>
        private async Task EditBulk()
        {
            var selectedIds = await JS.InvokeAsync<List<string>>("getSelectedRows");


            if (selectedIds == null || !selectedIds.Any())
            {
                return;
            }

            // Join selected IDs as a comma-separated string
            var idsQuery = string.Join(",", selectedIds);

            Nav.NavigateTo($"/editbulk/{ClassName}/{comp.Id}?ids={idsQuery}", replace: false, forceLoad: false);

        }


        /// <summary>
        /// Stars or unstars entries. A non-blank idValue acts on that single row, and a null name
        /// is sent as empty. A blank idValue, as the bulk buttons pass, takes the ticked rows from
        /// the browser and shows the general error when there are none. Any type other than "star"
        /// is handled as unstar.
        /// </summary>
        private async Task StarUnstarAction(string type, string idValue, string name,string compId)
        {
            Dictionary<string, string> idNameDictionary = new Dictionary<string, string>();

            if (!string.IsNullOrWhiteSpace(idValue))
            {
                idNameDictionary.Add (idValue,name??string.Empty);
            }
            else
            {
                // The browser returns a map from id to name for each ticked row, and a star
                // request sends that map in full.
                var selectedIds = await JS.InvokeAsync<Dictionary<string, string>>("getStarUnstarSelectedRows");

                if (selectedIds==null || !selectedIds.Any())
                { 
                    await JS.InvokeVoidAsync("PopUpError"); 
                    return;
                }
                
                Console.WriteLine(selectedIds.Count);
                idNameDictionary = selectedIds;

               

            }
            // Both branches below replace this value, so "No" is never posted.
            var url = "No";
            var starUnstar = new StarUnstar();
            starUnstar.CreatedBy = UserId;

            // Star sends the id-to-name map with the base URI minus its trailing slash and the
            // controller name. Unstar sends only the ids, as a list.
            if (type=="star")
            {

                
                starUnstar.Id = idNameDictionary;
                starUnstar.Host = Nav.BaseUri.TrimEnd('/');
                starUnstar.ControllerName = ClassName;
                url = "UserClip/MarkStar";
                    
                

            }

            else
            {
                starUnstar.UnStarId = idNameDictionary.Keys.ToList();

                url = "UserClip/UnMarkStar";
            }

            var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);

            var response = await client.PostAsJsonAsync(url, starUnstar);


            // On success the parent reloads the list first, then the success popup shows, then
            // ClippedDataState reloads for AuthContext.UserId. Failure shows the general error
            // without reading the body.
            if (response.IsSuccessStatusCode)
            {
                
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
        /// Applies a status action to the ticked rows. ActionType picks the controller action:
        /// "active" and "inactive" go to ActiveInactiveSelected, "deletetemp" goes to
        /// DeleteSelectedTemp, and anything else, such as "verify" or "unverify", goes to
        /// VerifyUnverifySelected. ActionType also goes in the query, as in
        /// Item/ActiveInactiveSelected?compId=7&amp;ActionType=inactive.
        /// </summary>
        private async Task VerifyUnverifyActiveInactiveBulk(string compId, string ActionType)
        {
            

            var selectedIds = await JS.InvokeAsync<List<string>>("getSelectedRows");


            if (selectedIds == null || !selectedIds.Any())
            {
                return;
            }

            // Join selected IDs as a comma-separated string
            var ids = string.Join(",", selectedIds);

            // Splitting the joined string gives back the id list, which is posted as the JSON
            // body.
            var selectedIdList = ids.Split(',').ToList();
            string actionname = "VerifyUnverifySelected";

            if (ActionType == "active" || ActionType == "inactive")
            {
                actionname = "ActiveInactiveSelected";
            }

            if (ActionType == "deletetemp")
            {
                actionname = "DeleteSelectedTemp";
            }

            var client = await ApiFactory.CreateClient(GetApiName(ClassName),false,true);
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


        /// <summary>
        /// Posts the ticked ids to DeleteSelectedTemp from the active list's bulk delete button,
        /// with no confirmation prompt, unlike DeleteBulk. The body stream is read before the
        /// status check so the failure branch can parse it.
        /// </summary>
        private async Task DeleteTempBulk(string compId)
        {
            var selectedIds = await JS.InvokeAsync<List<string>>("getSelectedRows");


            if (selectedIds == null || !selectedIds.Any())
            {
                return;
            }

            // Join selected IDs as a comma-separated string
            var ids = string.Join(",", selectedIds);

            var selectedIdList = ids.Split(',').ToList();

            var client = await ApiFactory.CreateClient(GetApiName(ClassName),false,true);
            var response = await client.PostAsJsonAsync($"{ClassName}/DeleteSelectedTemp?compId={compId}", selectedIdList);

            var responseStream = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();
                await JS.InvokeVoidAsync("PopUpSuccess");
            }
            else
            {
                // A failure body that is not valid JSON gives no message, so the general error is
                // shown.
                var responsemsg = await ReadFailureAsync(responseStream);

                // DeleteStop, VerifedItem and NotFound each map to their own text. The comparisons
                // are exact and case-sensitive, so the message has to arrive spelled exactly as
                // written here.
                if (responsemsg?.Message == "DeleteStop")
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry, Can't be Del !");

                else if (responsemsg?.Message == "VerifedItem")
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry, Can't be Del ! One of the Reason:- Entry is Active or Verified or System Entry!");

                else if (responsemsg?.Message == "NotFound")
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry Could not be Found !");

                else
                    await JS.InvokeVoidAsync("PopUpError");
            }


        }


        /// <summary>
        /// Exports every entry of the model to a CSV file. It requests
        /// {ClassName}/Index/{comp.Id}/0/0/false, reads the result as a GenericPagedResult of
        /// ModelType, passes ListDataResult to JaltaLia's GenericUploadAuthFiles under a new file
        /// name, and on a "Done" result starts the browser download. The started message is shown
        /// before the request, so it appears even when the request then fails.
        /// </summary>
        public async Task AllDownloadCsv()
        {

            await JS.InvokeVoidAsync("SuccessMessage", "CSV download started. Click the icon next to the Company Name to re-download within 24 hours.");

            var timeinformation = new CountryTime();

            // Current time for the user's Country, formatted for the file name as day, month
            // abbreviation and year, then hour-minute-second.
            var CsvCreateDT = Convert.ToDateTime(timeinformation.GetTime(Country)).ToString("dd,MMM,yyyy_HH-mm-ss");

            var client = await ApiFactory.CreateClient(GetApiName(ClassName),false,true);
            // {0} inside the interpolated string is the literal 0, so both middle segments send 0.
            var response = await client.GetAsync($"{ClassName}/Index/{comp.Id}/{0}/{0}/false");

            if (!response.IsSuccessStatusCode)
            {
                await JS.InvokeVoidAsync("PopUpError");
                return;
            }

            var stream = await response.Content.ReadAsStreamAsync();

            // ModelType comes from the base page rather than TModel, so the result type is built
            // at runtime with MakeGenericType and read back through reflection.
            var pagedType = typeof(GenericPagedResult<>).MakeGenericType(ModelType);

            // Deserialize into the paged result type
            var pagedResult = await System.Text.Json.JsonSerializer.DeserializeAsync(
                stream,
                pagedType,
                new JsonSerializerOptions { PropertyNameCaseInsensitive = true }
            );

            
            // dynamic lets the list reach GenericUploadAuthFiles without a type known at compile
            // time.
            dynamic list = pagedType.GetProperty("ListDataResult").GetValue(pagedResult);

            // Class name, underscore, timestamp, underscore, user name, then the first five
            // characters of a new Guid and ".csv"; the Guid part keeps two exports in the same
            // second apart.
            string fileName = ClassName + "_" + CsvCreateDT + "_" + UserName + Guid.NewGuid().ToString().Substring(0, 5) + ".csv";

            var ryFile = new JaltaLia(ApiFactory);
            string fullPath = "";

            // WhenAll on a single task only awaits it, so reading Result below does not block.
            Task<string> TUploadAuthImages = ryFile.GenericUploadAuthFiles(list, fileName, UserId);
            await Task.WhenAll(TUploadAuthImages);

            // Only the exact text "Done" counts as success. The file is then fetched from the
            // CsvFiles folder under ImagePath, and CsvState is incremented.
            if (TUploadAuthImages.Result == "Done")
            {
                fullPath= PelmeNia.APIDataTransfer.APIImageNFilePath.ImagePath() + "/Images/CsvFiles/"+fileName;
                await JS.InvokeVoidAsync("downloadFileFromUrl", fullPath);

                CsvState.Increment();

            }
            else
            {

                await JS.InvokeVoidAsync("ErrorMessage", "Error on Downloading Csv File!");
            }

        }

        /// <summary>
        /// Permanently deletes the ticked rows of the deleted list through DeleteSelected after the
        /// user confirms. Cancelling, or confirming with nothing ticked, returns without a request.
        /// Failure messages are mapped as in DeleteTempBulk.
        /// </summary>
        private async Task DeleteBulk(string compId)
            
       
        {


            // A false result from the confirmation popup ends the method before the ticked rows
            // are read.
            var pppop = await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To delete the selected entries!");

            if (!pppop)
            {
                return;
            }


            var selectedIds = await JS.InvokeAsync<List<string>>("getSelectedRows");


            if (selectedIds == null || !selectedIds.Any())
            {
                return;
            }

            // Join selected IDs as a comma-separated string
            var ids = string.Join(",", selectedIds);

            var selectedIdList = ids.Split(',').ToList();

            var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
            var response = await client.PostAsJsonAsync($"{ClassName}/DeleteSelected?compId={compId}", selectedIdList);

            var responseStream = await response.Content.ReadAsStreamAsync();

            if (response.IsSuccessStatusCode)
            {
                await OnBtnInIndexData.InvokeAsync();
                await JS.InvokeVoidAsync("PopUpSuccess");
            }
            else
            {
                var responsemsg = await ReadFailureAsync(responseStream);

                if (responsemsg?.Message == "DeleteStop")
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry, Can't be Del !");

                else if (responsemsg?.Message == "VerifedItem")
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry, Can't be Del ! One of the Reason:- Entry is Active or Verified or System Entry!");

                else if (responsemsg?.Message == "NotFound")
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry Could not be Found !");

                else
                    await JS.InvokeVoidAsync("PopUpError");
            }


        }

        /// <summary>
        /// Restores the ticked rows of the deleted list through RevertSelected after confirmation.
        /// On failure only "NotFound" gets its own text.
        /// </summary>
        private async Task RevertBulk(string compId)
        {

            var popp = await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To Revert the selected entries!");

            if (!popp)
            {
                return;
            }


            var selectedIds = await JS.InvokeAsync<List<string>>("getSelectedRows");


            if (selectedIds == null || !selectedIds.Any())
            {
                return;
            }

            // Join selected IDs as a comma-separated string
            var ids = string.Join(",", selectedIds);

            var selectedIdList = ids.Split(',').ToList();

            var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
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
                    await JS.InvokeVoidAsync("ErrorMessage", "Entry Could not be Found !");
                else
                    await JS.InvokeVoidAsync("PopUpError");
            }


        }


        /// <summary>
        /// Deletes one row of the deleted list with a GET to {ClassName}/DeleteSingle/{Id}/{compId}
        /// after confirmation. The failure body is deserialized directly here, so a body that is
        /// not JSON throws and the catch shows the general error. "DeleteStop" and "GlobalItem"
        /// share one message.
        /// </summary>
        private async Task DeleteSingle(string compId, string Id)
        {
            try
            {

                var pppop = await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To Delete This Entry!");

                if (!pppop)
                {
                    return;
                }

                var client = await ApiFactory.CreateClient(GetApiName(ClassName), false, true);
                // Single-row actions use GET with Id and compId in the path, while bulk actions
                // POST a list of ids.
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

                    if (responsemsg?.Message == "VerifedItem")
                        await JS.InvokeVoidAsync("ErrorMessage", "This Entry is Verified or Activated!");
                    else if (responsemsg?.Message == "NotFound")
                        await JS.InvokeVoidAsync("ErrorMessage", "This Entry Can't be Founded!");
                    else if(responsemsg?.Message == "DeleteStop" || responsemsg?.Message == "GlobalItem")
                        await JS.InvokeVoidAsync("ErrorMessage", "Sytem Entry, Can't be Del !");
                    else
                        await JS.InvokeVoidAsync("PopUpError");

                }

            }
            catch (Exception ex)
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }



        /// <summary>
        /// Reverts one row of the deleted list with a GET to {ClassName}/RevertSingle/{Id}/{compId}
        /// after confirmation. Only "NotFound" gets its own text, and a body that is not JSON ends
        /// in the catch's general error.
        /// </summary>
        private async Task RevertSingle(string compId, string Id)
        {
            try
            {


                var pppop = await JS.InvokeAsync<bool>("ShowConfirmationPopUp", "Are you sure?", "To Revert This Entry!");

                if (!pppop)
                {
                    return;
                }

                var client = await ApiFactory.CreateClient(GetApiName(ClassName),false,true);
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

                    if (responsemsg?.Message == "NotFound")
                        await JS.InvokeVoidAsync("ErrorMessage", "This Entry Can't be Founded!");
                    else

                        await JS.InvokeVoidAsync("PopUpError");

                }

            }
            catch (Exception ex)
            {
                await JS.InvokeVoidAsync("PopUpError");
            }
        }


        /// <summary>
        /// Shared CSS class strings. ActionButtonClass and ShowMoreButtonClass are built on
        /// IconButtonClass by concatenation, so a change to IconButtonClass reaches all three.
        /// </summary>
        private const string IconButtonClass = "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp5 PgLtRt6 BxSwCrGy FtSe14 Mm:FtSe17";
        private const string ActionButtonClass = IconButtonClass + " ToolTipButton PnRe HrTmSeo94 MnRt8";
        private const string ShowMoreButtonClass = "ShowMoreBtnDv " + ActionButtonClass;
        private const string SearchTypeButtonClass = "BrRs21 PgTpBm3 PgLtRt5 FtSe16 FtWt400 Br2 CrBrTt CrBdTe80Lt CrBk BxSwFgCrGy MnRt5 DyIeFx WeSeNoWp HrTmSeo94";
        private const string PagerItemClass = "Br1 CrBrTe80Lt DyFx Pg0 MnRt3 BrRs5 TePgBn";
        /// <summary>
        /// Raw markup for the sort and filter icons in each header cell; it carries no Blazor event
        /// handlers.
        /// </summary>
        private const string SortFilterButtons = "<div><i class=\"sortButton CrurPr CT-FilterAlpha CrBdTe80Lt BrRs4 Pg3 FtSe15 BxSwCrGy HrTmSeo94 MnTpBm1 MnRt0 MnLt4\"></i>\r\n<i class=\"filterButton CrurPr CT-FilterDots CrBdTe80Lt BrRs4 Pg3 FtSe15 BxSwCrGy HrTmSeo94 MnTpBm1 MnRt0 MnLt4\"></i></div>";

        /// <summary>
        /// Builds the JSON placed in each button's ot attribute, with the text as Tt and the other
        /// keys fixed. The text is inserted as-is, so it must not contain a double quote or a
        /// backslash.
        /// </summary>
        private static string Tip(string text) =>
            "{\"Tt\":\"" + text + "\", \"Pn\":\"Auto\", \"Cr\":\"White\", \"CrBd\":\"Black\", \"An\":\"AnSeLt\",\"Fixed\":{}}";

        /// <summary>
        /// Opens a div with a class at sequence and sequence + 1 and leaves it open. The caller
        /// must close it, and its next sequence number must be sequence + 2 or higher.
        /// </summary>
        private static void OpenDiv(RenderTreeBuilder builder, int sequence, string cssClass)
        {
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "class", cssClass);
        }

        /// <summary>
        /// Sends the current Paging1 values again with a new page number, so the page size and
        /// search type stay as they are.
        /// </summary>
        private Task GoToPage(int pageNo)
        {
            return PaginationPageNo(Model.Paging1.PaginationDvId, Model.Paging1.NetRecords, Model.Paging1.DataDvId,
                Model.Paging1.PageRecordSize, pageNo, Model.Paging1.CurrentSearchFormId, Model.Paging1.CurrentSearchType);
        }

        /// <summary>
        /// Stores the new size and goes to page 1. For example, choosing 50 while on page 4
        /// requests page 1 with 50 rows.
        /// </summary>
        private Task OnPageSizeChanged(int value)
        {
            Model.Paging1.PageRecordSize = value;
            return GoToPage(1);
        }

        /// <summary>
        /// Opens the normal index route for the current model, company and ActiveModule. The
        /// deleted list uses it to leave that list, and the toolbar uses it as Reset.
        /// </summary>
        private Task NavigateToIndex()
        {
            Nav.NavigateTo($"/index/{ClassName}/{comp.Id}?module={LayoutState.ActiveModule}", false, false);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Renders an anchor icon button with sequence numbers sequence to sequence + 6; sequence +
        /// 2 is skipped when hidden is false. Callers space their calls ten apart, such as 20 and
        /// 30, which leaves room for all seven. The handler is created with this component as
        /// receiver, so the component re-renders once onClick completes.
        /// </summary>
        private void AddIconButton(RenderTreeBuilder builder, int sequence, string id, string cssClass, string tip, Func<Task> onClick, string icon, bool hidden = false)
        {
            builder.OpenElement(sequence, "a");
            builder.AddAttribute(sequence + 1, "id", id);
            if (hidden)
            {
                builder.AddAttribute(sequence + 2, "style", "display:none;");
            }
            builder.AddAttribute(sequence + 3, "class", cssClass);
            builder.AddAttribute(sequence + 4, "ot", Tip(tip));
            builder.AddAttribute(sequence + 5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            builder.AddMarkupContent(sequence + 6, "<i class=\"" + icon + "\"></i>");
            builder.CloseElement();
        }

        /// <summary>
        /// Renders an active-search indicator that runs onClick when clicked. Its id is
        /// CurrentSearchType followed by "-BnID", and it uses sequence numbers sequence to sequence
        /// + 5.
        /// </summary>
        private void AddSearchTypeButton(RenderTreeBuilder builder, int sequence, string label, Func<Task> onClick)
        {
            builder.OpenElement(sequence, "button");
            builder.AddAttribute(sequence + 1, "type", "button");
            builder.AddAttribute(sequence + 2, "id", Model.Paging1.CurrentSearchType + "-BnID");
            builder.AddAttribute(sequence + 3, "class", SearchTypeButtonClass);
            builder.AddAttribute(sequence + 4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            builder.AddMarkupContent(sequence + 5, label + " &nbsp;<i class=\"CT-CrossCircelSolid PgTp2\"></i>");
            builder.CloseElement();
        }

        /// <summary>
        /// Opens a pager cell div and its link and leaves both open, using sequence to sequence +
        /// 4. The caller adds the link content at sequence + 5 and closes two elements. The lambda
        /// captures pageNo for each call, so each button goes to its own page.
        /// </summary>
        private void OpenPagerLink(RenderTreeBuilder builder, int sequence, string itemClass, string linkClass, int pageNo)
        {
            OpenDiv(builder, sequence, itemClass);
            builder.OpenElement(sequence + 2, "a");
            builder.AddAttribute(sequence + 3, "class", linkClass);
            builder.AddAttribute(sequence + 4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => GoToPage(pageNo)));
        }

        /// <summary>
        /// Renders a row checkbox with sequence numbers sequence to sequence + 8. It carries the id
        /// as both data-id and value, the entry's name as name, and the clip status passed in by
        /// the caller.
        /// </summary>
        private static void AddRowCheckbox(RenderTreeBuilder builder, int sequence, string clipStatus, string idValue, string nameValue)
        {
            builder.OpenElement(sequence, "span");
            builder.AddAttribute(sequence + 1, "class", "CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp3 Mm:PgTp4 PgLtRt2 Mm:PgLtRt5 BxSwCrGy FtSe14 Mm:FtSe17 MnRt8 MnLt5 HrTmSeo94");
            builder.OpenElement(sequence + 2, "input");
            builder.AddAttribute(sequence + 3, "type", "checkbox");
            builder.AddAttribute(sequence + 4, "ClipStatus", clipStatus);
            builder.AddAttribute(sequence + 5, "data-id", idValue);
            builder.AddAttribute(sequence + 6, "value", idValue);
            builder.AddAttribute(sequence + 7, "name", nameValue);
            builder.AddAttribute(sequence + 8, "class", "CTIndexCheckbox");
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Builds, in order: the record count, the whole-data CSV button, the active search
        /// indicators, the pager, the current-page CSV button and page-size picker, the form around
        /// the table, and the detail popup. Sequence numbers rise through the method and repeat
        /// inside loops, as Blazor's diffing expects, so a new element needs a number not already
        /// used at its place.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            var paging = Model.Paging1;
            // Only the DataExtract, Owner and Administrator roles see either CSV button.
            var canExtract = AuthContext.IsInRole("DataExtract") || AuthContext.IsInRole("Owner") || AuthContext.IsInRole("Administrator");

            OpenDiv(builder, 0, "CrBdWe Wh100p BrTp3 Br1 CrBrTe PgLtRt10 PgTpBm10 BrRs10");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "id", "CommonPg");
            builder.AddAttribute(4, "class", "MnBm3 Wh100p OwXAo Pg10 Mm:Pg0 Le:Pg0");
            OpenDiv(builder, 5, "DyFx Wh100p Gp5");

            // Record count
            OpenDiv(builder, 7, "DyIeBk");
            OpenDiv(builder, 9, "LtSeNe DyFx Mn0 Pg0");
            OpenDiv(builder, 11, "Br1 CrBrTe80Lt DyFx Pg0 BrRs5 TePgBn");
            builder.OpenElement(13, "a");
            builder.AddAttribute(14, "class", "PgTpBm3 PgLtRt5 FtSe18 FtWt400");
            builder.AddAttribute(15, "href", "#");
            builder.AddMarkupContent(16, "<i class=\"CT-DataBaseTwoLineSolid\"></i>&nbsp;");
            builder.AddContent(17, paging.NetRecords);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // The whole-data export is offered on the active list only; the current-page export
            // further down shows on both lists.
            if (!IsDeletedList && canExtract)
            {
                OpenDiv(builder, 18, "DyIeBk VwOyDp");
                OpenDiv(builder, 20, "LtSeNe DyFx Mn0 Pg0 CrurPr");
                builder.OpenElement(22, "div");
                builder.AddAttribute(23, "id", "AllDownloadExcelBtn");
                builder.AddAttribute(24, "class", "Br1 CrBrTe80Lt DyFx Pg0 BrRs5 TePgBn ToolTipButton PnRe");
                builder.AddAttribute(25, "ot", Tip("Download All Data in Csv"));
                builder.AddAttribute(26, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AllDownloadCsv));
                builder.AddMarkupContent(27, "<i class=\"CT-ExcelDownloadLine PgTpBm6 PgLtRt8 FtSe18\"></i>");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            // Active search indicators
            OpenDiv(builder, 28, "DyIeBk");
            // Deleted Data can appear next to one search indicator. The three CurrentSearchType
            // checks exclude each other, because one value can equal only one of the strings.
            if (IsDeletedList)
            {
                AddSearchTypeButton(builder, 30, "Deleted Data", NavigateToIndex);
            }
            if (paging.CurrentSearchType == "DateList")
            {
                AddSearchTypeButton(builder, 40, "Date Search", OnResetClicked);
            }
            if (paging.CurrentSearchType == "TableList")
            {
                AddSearchTypeButton(builder, 50, "Table Search", OnResetClicked);
            }
            if (paging.CurrentSearchType == "FilterList")
            {
                AddSearchTypeButton(builder, 60, "Filter Search", OnResetClicked);
            }
            builder.CloseElement();

            // Pager
            OpenDiv(builder, 70, "FxGw1 DyFx FxJyCtFxEd");
            OpenDiv(builder, 72, "DyIeBk");
            OpenDiv(builder, 74, "LtSeNe DyFx Mn0 Pg0");
            // Previous and next move one page from PageNumberSelected. Whether they appear depends
            // on Paging1's flags; no range check is made here.
            if (paging.ShowPagePreviousLink)
            {
                OpenPagerLink(builder, 76, PagerItemClass, "PgTp5 PgLtRt10 FtSe18 FtWt400", paging.PageNumberSelected - 1);
                builder.AddMarkupContent(81, "<i class=\"CT-ArrowLeftCircleSolid\"></i>");
                builder.CloseElement();
                builder.CloseElement();
            }
            // Numbered buttons start at PageStartNumber. For example, a start of 6 with a count of
            // 5 shows 6 to 10, and the button equal to PageNumberSelected gets the extra highlight
            // class.
            for (var c = 0; c < paging.PageSelectButtonCount; c++)
            {
                var pageNo = paging.PageStartNumber + c;
                var itemClass = pageNo == paging.PageNumberSelected ? PagerItemClass + " TePgBnAe" : PagerItemClass;
                OpenPagerLink(builder, 82, itemClass, "PgTpBm3 PgLtRt10 FtSe18 FtWt400", pageNo);
                builder.AddContent(87, pageNo);
                builder.CloseElement();
                builder.CloseElement();
            }
            if (paging.ShowPageNextLink)
            {
                OpenPagerLink(builder, 88, PagerItemClass, "PgTp5 PgLtRt10 FtSe18 FtWt400", paging.PageNumberSelected + 1);
                builder.AddMarkupContent(93, "<i class=\"CT-ArrowRightCircleSolid\"></i>");
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Page csv and page size
            OpenDiv(builder, 100, "FxGw1 DyFx FxJyCtFxEd");
            OpenDiv(builder, 102, "DyIeBk MnRt3 VwOyDp");
            if (canExtract)
            {
                OpenDiv(builder, 104, "LtSeNe DyFx Mn0 Pg0 CrurPr");
                builder.OpenElement(106, "div");
                builder.AddAttribute(107, "id", "DownloadExcel");
                builder.AddAttribute(108, "class", "Br1 CrBrTe80Lt DyFx Pg0 BrRs5 TePgBn ToolTipButton PnRe");
                builder.AddAttribute(109, "ot", Tip("Download Current Page Csv"));
                // This button uses a plain JavaScript onclick string rather than a Blazor handler.
                // It passes the controller name followed by "-Data", and the table id IndexTable.
                builder.AddAttribute(110, "onclick", "DownloadCsv('" + paging.CurrentControllerName + "-Data','IndexTable');");
                builder.AddMarkupContent(111, "<i class=\"CT-ExcelSolid PgTpBm6 PgLtRt8 FtSe18\"></i>");
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();

            OpenDiv(builder, 112, "DyIeBk");
            OpenDiv(builder, 114, "TxBxCnAeCr");
            builder.OpenElement(116, "select");
            builder.AddAttribute(117, "style", "width:max-content;");
            builder.AddAttribute(118, "type", "text");
            builder.AddAttribute(119, "class", "TxBxCnAe CrBrTe80Lt PgTpBm4 PgLtRt3");
            // The select is bound by hand: value shows PageRecordSize, the binder parses the
            // chosen option as an int and calls OnPageSizeChanged, and SetUpdatesAttributeName
            // tells the renderer that onchange updates value.
            builder.AddAttribute(120, "value", BindConverter.FormatValue(paging.PageRecordSize));
            builder.AddAttribute(121, "onchange", EventCallback.Factory.CreateBinder(this, new Func<int, Task>(OnPageSizeChanged), paging.PageRecordSize));
            builder.SetUpdatesAttributeName("value");
            foreach (var size in paging.PageSizeSelectList)
            {
                builder.OpenElement(122, "option");
                // Rendering also brings pagesize in line with the selected option. If
                // PageRecordSize is not in PageSizeSelectList, no option is marked and pagesize
                // keeps its last value.
                if (paging.PageRecordSize == size)
                {
                    pagesize = size;
                    builder.AddAttribute(123, "selected", "selected");
                }
                builder.AddAttribute(124, "value", size);
                builder.AddContent(125, size);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Data table
            OpenDiv(builder, 130, "OwXAo OwYAo HtMx70vh");
            // A valid submit of this form searches with pagesize and pagenoselect, while the
            // search button always asks for page 1. The id parameter ends up on the form element,
            // which is what FormReset('TableSearchID') targets.
            builder.OpenComponent<EditForm>(132);
            builder.AddComponentParameter(133, "Model", Model.Data1);
            builder.AddComponentParameter(134, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => SearchTableWiseData(pagesize, pagenoselect, IsDeletedList)));
            builder.AddComponentParameter(135, "id", "TableSearchID");
            // The child content ignores the EditContext and renders BuildIndexTable.
            builder.AddComponentParameter(136, "ChildContent", (RenderFragment<EditContext>)(context => BuildIndexTable));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // Detail popup
            builder.OpenElement(140, "div");
            // ShowDetailPopup opens this element by its id, and the close button's CT.CePpById
            // call names the same id.
            builder.AddAttribute(141, "id", "DetailPopUp2");
            builder.AddAttribute(142, "class", "ModalCT DyNe");
            builder.AddAttribute(143, "style", "z-index:2000000000;");
            builder.AddMarkupContent(144, "<span class=\"CloseBtn FtSe25 FtWt800 CrurPr PnAe CrBdWe CrBrBk BrRs50p BxSwCrGy HrCrBdTe AnCr HrTmRe360Se1o5\" style=\"right:10px; top:10px; height:30px;width:30px;\" onclick=\"CT.CePpById({ id: 'DetailPopUp2',});\"> &times;</span>");
            builder.OpenElement(145, "div");
            builder.AddAttribute(146, "class", "PgTp15 PgBm20");
            builder.AddAttribute(147, "id", "DetailShowDv");
            if (DetailModel != null)
            {
                builder.OpenComponent<GenericDetail<TModel>>(148);
                builder.AddComponentParameter(149, "DetailModel", DetailModel);
                // Wraps the parent's OnBtnInDetail so GenericDetail can raise it.
                builder.AddComponentParameter(150, "OnBtnInDetail", EventCallback.Factory.Create(this, OnBtnInDetail));
                builder.CloseComponent();
            }
            else
            {
                builder.AddMarkupContent(151, "<h3>Loading...</h3>");
            }
            builder.CloseElement();
            builder.AddMarkupContent(152, "<div class=\"DyFx FxJyCtFxEd PgTp20 PgBm20\"></div>");
            builder.CloseElement();
        }

        /// <summary>
        /// Builds the table: a header row whose first cell holds the select-all box and the bulk
        /// buttons, then one cell with a search input for each visible property, then a body row
        /// for each Data1 entry. Sequence numbers start again at 0 because this runs as the
        /// EditForm's child content.
        /// </summary>
        private void BuildIndexTable(RenderTreeBuilder builder)
        {
            // The validators work on the EditForm's Model, which is Data1.
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();
            builder.OpenComponent<ValidationSummary>(1);
            builder.CloseComponent();

            builder.OpenElement(2, "table");
            builder.AddAttribute(3, "id", "IndexTable");
            builder.AddAttribute(4, "class", "Wh100p BrCeCe Br1 CrBrGy90Lt TeSd FtSe12 Mm:FtSe16");
            builder.OpenElement(5, "thead");
            builder.AddAttribute(6, "class", "CrBk Wh100p TeLtFd PnSy PnTp0 WeSeNoWp");
            builder.AddAttribute(7, "style", "z-index:999");
            builder.OpenElement(8, "tr");
            builder.AddAttribute(9, "class", "Br1 CrBrGy80Lt VlAnTp CrBdTe90Lt");

            // Toolbar column
            builder.OpenElement(10, "th");
            builder.AddAttribute(11, "class", "Br1 CrBrTe90Lt Pg5 TtAnLt");
            builder.AddAttribute(12, "style", "z-index:1000;");
            builder.AddAttribute(13, "data-label", "OuterHeading");
            builder.AddMarkupContent(14, "<span class=\"headerTitle DyNe\">\r\n                                OuterHeading\r\n                            </span>");
            OpenDiv(builder, 15, "Pg5 TtAnLt FtWt600 DyFx FxDnCn FxJyCtFxEd");
            OpenDiv(builder, 17, "DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp");
            builder.AddMarkupContent(19, "<span class=\"CrBdTe80Lt BrRs8 Mm:PgBm3 PgTp3 Mm:PgTp4 PgLtRt2 Mm:PgLtRt5 BxSwCrGy FtSe14 Mm:FtSe17 HrTmSeo94 MnRt10\"><input type=\"checkbox\" id=\"SelectAllCheckbox\" onclick=\"StAllCheckBox('SelectAllCheckbox','IndexTable')\"></span>");
            // The active list gets bulk edit and soft delete through DeleteTempBulk; the deleted
            // list gets permanent delete and revert.
            if (!IsDeletedList)
            {
                AddIconButton(builder, 20, "BulkEditBtn", ActionButtonClass + " VwOyDp", "Edit Bulk Entries", EditBulk, "CT-EditFileLine");
                AddIconButton(builder, 30, "BulkDeleteBtnTemp", ActionButtonClass, "Delete Bulk Entries", () => DeleteTempBulk(comp.Id), "CT-DeletePageSolid");
            }
            else
            {
                AddIconButton(builder, 40, "BulkDeleteBtn", ActionButtonClass, "Delete Bulk Entries", () => DeleteBulk(comp.Id), "CT-DeletePageSolid");
                AddIconButton(builder, 50, "BulkRevertBtn", ActionButtonClass, "Revert Bulk Entries", () => RevertBulk(comp.Id), "CT-CommentLeftSolid");
            }
            // Reset runs NavigateToIndex rather than clearing SearchValues here.
            AddIconButton(builder, 60, "RefreshIndexBtn", ActionButtonClass, "Reset", NavigateToIndex, "CT-RefreshArrowLine");
            builder.CloseElement();

            OpenDiv(builder, 70, "DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp");
            // Clear Document is raw markup that calls the script FormReset on the form; it does
            // not change SearchValues.
            builder.AddMarkupContent(72, "<a id=\"ClearDocumentBtn\" class=\"" + IconButtonClass + " ToolTipButton PnRe HrTmSeo94 MnRt12\" ot='" + Tip("Clear Document") + "' onclick=\"FormReset('TableSearchID');\"><i class=\"CT-ClearDocument\"></i></a>");
            // Search always requests page 1 at the current page size.
            AddIconButton(builder, 73, "SearchRightSolidBtn", ActionButtonClass, "Search Entries", () => SearchTableWiseData(pagesize, 1, IsDeletedList), "CT-SearchRightSolid");
            if (!IsDeletedList)
            {
                // Show More calls the script ShowIndexMoreBtns; the active and inactive buttons
                // next to it are rendered with display:none.
                builder.AddMarkupContent(80, "<a id=\"ShowMoreBtn\" class=\"" + ActionButtonClass + "\" ot='" + Tip("Click to See More Options") + "' onclick=\"ShowIndexMoreBtns()\"><i class=\"CT-ArrowDownCircleSolid\"></i></a>");
                AddIconButton(builder, 81, "BulkActiveBtn", ShowMoreButtonClass, "Active Bulk Entries", () => VerifyUnverifyActiveInactiveBulk(comp.Id, "active"), "CT-BulbOn", true);
                AddIconButton(builder, 90, "BulkInactiveBtn", ShowMoreButtonClass, "Inactive Bulk Entries", () => VerifyUnverifyActiveInactiveBulk(comp.Id, "inactive"), "CT-BulbOff", true);
            }
            builder.CloseElement();

            // Verify, unverify, star and unstar for the ticked rows sit in a div hidden with
            // display:none. Star and unstar pass a blank id, so StarUnstarAction reads the ticked
            // rows.
            if (!IsDeletedList)
            {
                builder.OpenElement(100, "div");
                builder.AddAttribute(101, "style", "display:none;");
                builder.AddAttribute(102, "class", "ShowMoreBtnOrDv DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp");
                AddIconButton(builder, 103, "BulkVerifyBtn", "ShowMoreBtnDv " + IconButtonClass + " ToolTipButton PnRe HrTmSeo94 MnRt12", "Verify Bulk Entries", () => VerifyUnverifyActiveInactiveBulk(comp.Id, "verify"), "CT-VerifySolid", true);
                AddIconButton(builder, 110, "BulkUnverifyBtn", ShowMoreButtonClass, "Unverify Bulk Entries", () => VerifyUnverifyActiveInactiveBulk(comp.Id, "unverify"), "CT-VerifyNotSolid", true);
                AddIconButton(builder, 120, "BulkStartBtn", ShowMoreButtonClass, "Star Mark Bulk Entries", () => StarUnstarAction("star", "", "", comp.Id), "CT-StarSolid", true);
                AddIconButton(builder, 130, "BulkUnstartBtn", ShowMoreButtonClass, "Unstar Mark Bulk Entries", () => StarUnstarAction("unstar", "", "", comp.Id), "CT-UnstarSolid", true);
                builder.CloseElement();
                builder.AddMarkupContent(140, "<div style=\"display:none;\" class=\"ShowMoreBtnOrDv DyFx FxJyCtFxSt Pg5 FxAnIsCr FxWp\"><a id=\"HideMoreBtn\" style=\"display:none;\" class=\"" + ShowMoreButtonClass + "\" ot='" + Tip("Click to Hide More Options") + "' onclick=\"ShowIndexMoreBtns()\"><i class=\"CT-ArrowUpCircleSolid\"></i></a></div>");
            }
            builder.CloseElement();
            builder.CloseElement();

            // Searchable data columns
            foreach (var prop in VisibleProps)
            {
                // The key is seeded before AddHeaderCell indexes SearchValues with it. An existing
                // value is kept, so typed text survives re-renders.
                if (!SearchValues.ContainsKey(prop.Name))
                {
                    SearchValues[prop.Name] = "";
                }

                // DeletedOn and DeletedBy keep the property name as their search key but get a
                // title such as Deleted_On or Reverted_By and an input id such as IxDeletedOn or
                // IxRevertedBy.
                if (prop.Name == "DeletedOn" || prop.Name == "DeletedBy")
                {
                    deleteORrevert = IsDeletedList ? "Deleted" : "Reverted";
                    var suffix = prop.Name == "DeletedOn" ? "On" : "By";
                    AddHeaderCell(builder, 150, prop.Name, "FxGw1", deleteORrevert + "_" + suffix, "Ix" + deleteORrevert + suffix);
                }
                else
                {
                    // Other columns take their title from GetDisplayName and their input id from
                    // "Ix" plus the property name.
                    AddHeaderCell(builder, 180, prop.Name, "FxGw1 MnRt3", GetDisplayName(prop), "Ix" + prop.Name);
                }
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(210, "tbody");
            builder.AddAttribute(211, "class", "VrAnTp");
            builder.AddAttribute(212, "id", "CommonData");
            foreach (var item in Model.Data1)
            {
                AddDataRow(builder, item);
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Renders one header cell with its title, the sort and filter icons and a text search
        /// input, using sequence to sequence + 20. The callers' ranges at 150 and 180 end before
        /// the tbody at 210. The input shows SearchValues[key], so key must already be present.
        /// </summary>
        private void AddHeaderCell(RenderTreeBuilder builder, int sequence, string key, string titleClass, string title, string inputId)
        {
            builder.OpenElement(sequence, "th");
            builder.AddAttribute(sequence + 1, "class", "Br1 CrBrTe90Lt Pg5 TtAnLt");
            builder.AddAttribute(sequence + 2, "data-label", key);
            OpenDiv(builder, sequence + 3, "Pg5 TtAnLt FtWt600 DyFx FxDnCn FxJyCtFxEd");
            OpenDiv(builder, sequence + 5, "DyFx FxJyCtSeBn Pg5 FxAnIsCr");
            OpenDiv(builder, sequence + 7, titleClass);
            builder.OpenElement(sequence + 9, "span");
            builder.AddAttribute(sequence + 10, "class", "headerTitle");
            builder.AddContent(sequence + 11, title);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(sequence + 12, SortFilterButtons);
            builder.CloseElement();
            builder.OpenElement(sequence + 13, "input");
            builder.AddAttribute(sequence + 14, "class", "inputBox TtBx");
            builder.AddAttribute(sequence + 15, "type", "text");
            builder.AddAttribute(sequence + 16, "placeholder", title);
            builder.AddAttribute(sequence + 17, "id", inputId);
            builder.AddAttribute(sequence + 18, "autocomplete", "off");
            builder.AddAttribute(sequence + 19, "value", BindConverter.FormatValue(SearchValues[key]));
            // On change the binder stores the raw text only; nothing is converted until
            // SearchTableWiseData runs.
            builder.AddAttribute(sequence + 20, "onchange", EventCallback.Factory.CreateBinder(this, new Action<string>(value => SearchValues[key] = value), SearchValues[key]));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Renders one row: an action cell, then one cell for each visible property. Id, Name and
        /// the status flags are read by reflection, and a missing property, or a status that is not
        /// a bool, comes out null.
        /// </summary>
        private void AddDataRow(RenderTreeBuilder builder, TModel item)
        {
            var type = typeof(TModel);
            var idValue = type.GetProperty("Id")?.GetValue(item)?.ToString();
            var nameValue = type.GetProperty("Name")?.GetValue(item)?.ToString();
            var verified = type.GetProperty("VerifiedStatus")?.GetValue(item) as bool?;
            var active = type.GetProperty("ActiveStatus")?.GetValue(item) as bool?;
            var global = type.GetProperty("GlobalStatus")?.GetValue(item) as bool?;
            var selected = type.GetProperty("SelectStatus")?.GetValue(item) as bool?;

            builder.OpenElement(300, "tr");
            builder.AddAttribute(301, "class", "Wh100p");
            builder.OpenElement(302, "td");
            builder.AddAttribute(303, "class", "Pg10 Br1 CrBrTe90Lt");
            OpenDiv(builder, 304, "DyFx");
            // Deleted rows always carry the Selected clip status and offer only permanent delete
            // and revert.
            if (IsDeletedList)
            {
                AddRowCheckbox(builder, 306, "Selected", idValue, nameValue);
                AddIconButton(builder, 320, "DeleteBtn-item.Id", ActionButtonClass, "Delete Entry", () => DeleteSingle(comp.Id, idValue), "CT-DeletePageSolid");
                AddIconButton(builder, 330, "RevertBtn-item.Id", ActionButtonClass, "Revert Entry", () => RevertSingle(comp.Id, idValue), "CT-CommentLeftSolid");
            }
            else
            {
                // SelectStatus sets the star state. True renders an unstar button and marks the
                // checkbox Selected; false or missing renders a star button and UnSelected.
                if (selected.GetValueOrDefault())
                {
                    AddRowCheckbox(builder, 340, "Selected", idValue, nameValue);
                    AddIconButton(builder, 350, "UnstarMarkBtn-" + idValue, ActionButtonClass, "Mark Unstar the Entry", () => StarUnstarAction("unstar", idValue, nameValue, comp.Id), "CT-StarSolid");
                }
                else
                {
                    AddRowCheckbox(builder, 360, "UnSelected", idValue, nameValue);
                    AddIconButton(builder, 370, "StarMarkBtn-" + idValue, ActionButtonClass, "Mark Star the Entry", () => StarUnstarAction("star", idValue, nameValue, comp.Id), "CT-UnstarSolid");
                }

                AddIconButton(builder, 380, "DetailBtn-item.Id", ActionButtonClass, "Data Detail", () => LoadDetail(comp.Id, idValue), "CT-DetailLine FtWt800");

                // Only unverified, inactive, non-system entries can be edited
                if (verified == false && active == false && global == false)
                {
                    // Each flag must be exactly false, so a missing status property gives null and
                    // hides the edit button.
                    AddIconButton(builder, 390, "EditBtn-item.Id", ActionButtonClass, "Edit Data", () =>
                    {
                        Nav.NavigateTo($"/edit/{ClassName}/{comp.Id}/{idValue}?module={LayoutState.ActiveModule}", false, false);
                        return Task.CompletedTask;
                    }, "CT-EditFileLine FtWt800");
                }
            }
            builder.CloseElement();
            builder.CloseElement();

            foreach (var prop in VisibleProps)
            {
                // A DateTime with ListFieldDateFormat is formatted with its Format, and a nullable
                // DateTime that has a value matches too, since it boxes to DateTime. Other values
                // and null go to AddContent as they are, so null renders an empty cell.
                var value = prop.GetValue(item);
                var dateFormat = prop.GetCustomAttributes(typeof(ListFieldDateFormatAttribute), false).FirstOrDefault() as ListFieldDateFormatAttribute;
                if (dateFormat != null && value is DateTime date)
                {
                    value = date.ToString(dateFormat.Format);
                }

                builder.OpenElement(400, "td");
                builder.AddAttribute(401, "class", "Pg10 Br1 CrBrTe90Lt");
                builder.AddContent(402, value);
                builder.CloseElement();
            }
            builder.CloseElement();
        }
    }


}
