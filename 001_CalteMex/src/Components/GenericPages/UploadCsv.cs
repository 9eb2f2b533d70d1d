/*
 * A generic Blazor page lets users fill in a CSV template and upload it as records of the model
 * type. The Download button builds a blank template and hands it to the browser. The file picker
 * stores the chosen file, and Upload parses it with CsvHelper into a list of the model type,
 * stamps each row with company ids and posts the whole list to the model's API. On success the
 * parent is notified and the picker is reset. On failure the response is read as a generic API
 * response, and a "Duplicate" message opens a modal listing the rejected rows.
 */
using CsvHelper;
using CsvHelper.Configuration;
using CalteMex.Components.Base;
using PelmeNia.CsvFileMethods;
using PelmeNia.OtherMethods;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;

namespace CalteMex.Components.GenericPages
{
    public class UploadCsv<TModel> : BasePage
    {
       

        [Parameter] public Type ModelType { get; set; }    

        /// <summary>
        /// The model's type name drives three things: the template name, the choice of API client
        /// and the upload route. For example, a model named Product posts to "Product/UploadCsv".
        /// </summary>
        private string ClassName =>  typeof(TModel).Name;
        

    /// <summary>
    /// Invoked after a successful upload and after duplicates are shown, so the hosting page can
    /// react to the new data.
    /// </summary>
    [Parameter]
    public EventCallback OnBtnInIndex { get; set; }


            /// <summary>
            /// Set by OnFileSelected and checked by UploadCsvFile. It is cleared after success or a
            /// duplicate response, but kept after other failures so the same file can be retried.
            /// </summary>
            private IBrowserFile selectedFile;
            /// <summary>
            /// Stays null until the server reports duplicates; it is then passed to
            /// CsvDuplicatePopup on the next render.
            /// </summary>
            private List<object> DuplicateList;
            /// <summary>
            /// Used as the render key of the InputFile. Each increment makes Blazor discard and
            /// recreate that component, which clears the file name the browser shows.
            /// </summary>
            private int fileInputKey=0;

            protected override void BuildRenderTree(RenderTreeBuilder builder)
            {
                // Fixed instructions reminding the user that headers must match the template.
                builder.AddMarkupContent(0, "<div class=\"DyFx BrBm2 CrBrTe90Lt\"><ul class=\"TtAnLt FtWt600\"><li>\"First, download the data table format (.csv) file, then enter your data into it.\" </li>\r\n        <li>\"Don't change the heading's spelling, or the CSV file won't upload.\"</li>\r\n        <li>\"After adding data to the .csv file, return to this view and upload it.\"</li></ul></div>\r\n\r\n");

                builder.OpenElement(1, "div");
                builder.AddAttribute(2, "class", "DyFx FxDnRw MnTp20 AnCr Wh100p BrBm2 CrBrTe90Lt");
                builder.AddMarkupContent(3, "<div class=\"Mn5\"><h3 class=\"MnBm10\">\r\n            Click Button for .csv Format\r\n        </h3></div>\r\n    ");
                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "MnBm20");
                builder.OpenElement(6, "button");
                builder.AddAttribute(7, "class", "BrRs21 PgTpBm5 PgLtRt10 FtSe16 FtWt500 Br2 CrBrTt CrBdGn80Lt CrBk BxSwFgCrGy MnRt5 DyIeFx WeSeNoWp HrTmSeo94");
                // Generates the template on the client; no server call is involved.
                builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DownloadCsv));
                builder.AddMarkupContent(9, "<i class=\"CT-ExcelDownloadLine\"></i>Download");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(10, "\r\n\r\n");

                builder.OpenElement(11, "form");
                builder.AddAttribute(12, "id", "CreateUploadCsv");
                builder.OpenElement(13, "div");
                builder.AddAttribute(14, "class", "DyFx FxDnRw MnTp30 AnCr Wh100p");
                builder.OpenElement(15, "div");
                builder.AddAttribute(16, "class", "Mn5");
                builder.AddAttribute(17, "id", "CreateOrEditUploadCsv");
                builder.OpenElement(18, "div");
                builder.AddAttribute(19, "class", "TxBxCnAeCr MnBm10");
                builder.OpenComponent<InputFile>(20);
                builder.AddComponentParameter(21, "class", "TxBxCnAe CrBrTe");
                builder.AddComponentParameter(22, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, OnFileSelected));
                builder.AddComponentParameter(23, "accept", ".csv");
                // Keying on fileInputKey is what lets an upload reset the picker by incrementing
                // the counter.
                builder.SetKey(fileInputKey);
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(24, "\r\n        ");
                builder.OpenElement(25, "div");
                builder.AddAttribute(26, "class", "Mn5 MnBm14");
                builder.OpenElement(27, "button");
                builder.AddAttribute(28, "type", "button");
                builder.AddAttribute(29, "class", "BrRs21 PgTpBm5 PgLtRt10 FtSe16 FtWt500 Br2 CrBrTt CrBdBe80Lt CrBk BxSwFgCrGy MnRt5 DyIeFx WeSeNoWp HrTmSeo94");
                builder.AddAttribute(30, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, UploadCsvFile));
                builder.AddMarkupContent(31, "<i class=\"CT-ExcelUploadLine\"></i>Upload");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(32, "\r\n\r\n\r\n");

                // The duplicate modal starts hidden through its class and is opened by
                // ShowDuplicationPopup through the JS "CT.CePp" call. Its close span hides it
                // again by id.
                builder.OpenElement(33, "div");
                builder.AddAttribute(34, "id", "DuplicationPopUp");
                builder.AddAttribute(35, "class", "ModalCT DyNe");
                builder.AddAttribute(36, "style", "z-index:2000000000;");
                builder.AddMarkupContent(37, "<span class=\"CloseBtn FtSe25 FtWt800 CrurPr PnAe CrBdWe CrBrBk BrRs50p BxSwCrGy HrCrBdTe AnCr HrTmRe360Se1o5\" style=\"right:10px; top:10px; height:30px;width:30px;\" onclick=\"CT.CePpById({ id: 'DuplicationPopUp',});\"> &times;</span>\r\n    \r\n    ");
                builder.OpenElement(38, "div");
                builder.AddAttribute(39, "class", "PgTp15 PgBm20");
                builder.AddAttribute(40, "id", "DetailShowDv");
                builder.OpenComponent<CsvDuplicatePopup>(41);
                // Receives the current DuplicateList, so the popup content updates once
                // StateHasChanged re-renders after a duplicate response.
                builder.AddComponentParameter(42, "Data", DuplicateList);
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(43, "\r\n\r\n    \r\n    <div class=\"DyFx FxJyCtFxEd PgTp20 PgBm20\"></div>");
                builder.CloseElement();
            }

            private async Task DownloadCsv()
            {
                // The helper returns the file bytes, file name and MIME type, which are passed
                // unchanged to the JS downloadFile function.
                var (bytes, name, mimeType) = PelmeNia.CsvFileMethods.GenerateCsv.GenerateCsvTemplate<TModel>(ClassName);
                 await JS.InvokeVoidAsync("downloadFile",
           name,mimeType,bytes);
            }

            #region Upload Cvs File

            /// <summary>
            /// Only remembers the file; nothing is read until Upload is clicked.
            /// </summary>
            private void OnFileSelected(InputFileChangeEventArgs e)
            {
                selectedFile = e.File;
            }
        private async Task UploadCsvFile()
        {
                // The loader is shown before anything else, so each handled exit path below hides
                // it again.
                await JS.InvokeVoidAsync("ShowLoader");
                if (selectedFile == null)
                {
                    await JS.InvokeVoidAsync("HideLoader");
                    await JS.InvokeVoidAsync("PopUpError");
                    return;
                }
                    var records = new List<TModel>();
                    try
                    {
                    // Reading is capped at 10485760 bytes (10 MiB). A larger file raises an
                    // IOException, which the catch below turns into the error popup.
                    using var stream = selectedFile.OpenReadStream(10485760);
                    using var reader = new StreamReader(stream);
                    // With HeaderValidated and MissingFieldFound set to null, absent headers or
                    // fields do not throw. Such members keep their default values, and blank lines
                    // are skipped.
                    var config = new CsvConfiguration(CultureInfo.InvariantCulture)
                    {
                        HeaderValidated = null,
                        MissingFieldFound = null,
                        IgnoreBlankLines = true,
                        TrimOptions = TrimOptions.Trim,
                        PrepareHeaderForMatch = args =>
                        {
                            // Drop everything from the first parenthesis on, e.g. "Name (required)" -> "Name"
                            return  args.Header.Split('(')[0].Trim();
                        }
                    };
                    using var csv = new CsvReader(reader, config);
                    // The map must be registered before GetRecordsAsync is called, or the records
                    // would be matched by property names instead.
                    csv.Context.RegisterClassMap(new DisplayNameClassMap<TModel>());
                   // To map list to based on display name 

                    await foreach (var record in csv.GetRecordsAsync<TModel>())
                    {
                       // Every row is collected before anything is sent, so a parse error in any
                       // row means nothing is posted.
                       records.Add(record);                        
                    }
                    }
                    catch (Exception ex) when (ex is IOException || ex is CsvHelperException)
                    {
                        await JS.InvokeVoidAsync("HideLoader");
                        await JS.InvokeVoidAsync("PopUpError");
                        return;
                    }
                // Dynamic binding means TModel must expose settable CompId and CompGroupId
                // members, or a runtime binder exception is thrown. The values come from the base
                // page.
                foreach (dynamic item in records)
                {
                    item.CompId = comp.Id;
                    item.CompGroupId = CompanyGroupId;
                }
                var Client = await ApiFactory.CreateClient(GetApiName(ClassName));
                var Response = await Client.PostAsJsonAsync($"{ClassName}/UploadCsv",records);
                // The body is read before the status check so the failure branch can deserialize
                // it.
                var responseStream = await Response.Content.ReadAsStreamAsync();
                if (Response.IsSuccessStatusCode)
                {
                    // Order on success: notify the parent, swap the loader for the success popup,
                    // reset the picker, then close the upload popup by its id and re-render.
                    await OnBtnInIndex.InvokeAsync();
                    await JS.InvokeVoidAsync("HideLoader");
                    await JS.InvokeVoidAsync("PopUpSuccess");
                    selectedFile = null;
                   fileInputKey++;
                    await JS.InvokeVoidAsync("CT.CePpById", new { id = "ExcelUploadPopUpDv" });
                    StateHasChanged();

            }
                else
                {
                    // Builds APIGenericResponse<TModel> at runtime, matching the element type that
                    // was posted, and deserializes the body into it case-insensitively.
                    var APIGenericResponseType = typeof(APIGenericResponse<>).MakeGenericType(typeof(TModel));
                    string Message;
                    IList resultList;
                    try
                    {
                    var APIResult = await System.Text.Json.JsonSerializer.DeserializeAsync(
                                responseStream,
                                APIGenericResponseType,
                                new JsonSerializerOptions { PropertyNameCaseInsensitive = true }
                            );
                    // Both properties are read by reflection. If the body is the JSON literal
                    // null, GetValue throws a TargetException, which is caught below.
                    Message = APIGenericResponseType.GetProperty("Message")?.GetValue(APIResult) as string ;
                    resultList = APIGenericResponseType.GetProperty("ListDataResult").GetValue(APIResult) as IList;
                    }
                    catch (Exception ex) when (ex is JsonException || ex is TargetException)
                    {
                        await JS.InvokeVoidAsync("HideLoader");
                        await JS.InvokeVoidAsync("PopUpError");
                        return;
                    }
                    // Three outcomes follow: duplicates with rows open the modal, duplicates
                    // without rows show a text message, and anything else shows the generic error
                    // popup.
                    if (Message == "Duplicate" && resultList != null && resultList.Count > 0)
                    {
                    // Copied into a List<object> so the popup can display rows of any model type.
                    DuplicateList = resultList.Cast<object>().ToList();
                    await ShowDuplicationPopup();
                    await OnBtnInIndex.InvokeAsync();
                    await JS.InvokeVoidAsync("HideLoader");
                        selectedFile = null;
                    fileInputKey++;
                    StateHasChanged();
                }
                    else if (Message == "Duplicate")
                    {
                    // The server gave no rows to show, so only a generic duplicate warning is
                    // displayed.
                    await JS.InvokeVoidAsync("ErrorMessage", new object[] { "Duplicate Value,Some values form Your Csv File Already Exists !" }); 
                    await JS.InvokeVoidAsync("HideLoader");
                        selectedFile = null;
                    fileInputKey++;
                    StateHasChanged();
                }
                    else
                    {
                        // Unlike the duplicate cases, the selected file and picker are left as
                        // they are.
                        await JS.InvokeVoidAsync("HideLoader");
                        await JS.InvokeVoidAsync("PopUpError");
                    }
                }
        
        }
        #region CsvModal

        /// <summary>
        /// Opens the modal through the JS helper, passing its id, z-index and layout classes, then
        /// hides the loader. UploadCsvFile also hides it again after this call returns.
        /// </summary>
        private async Task ShowDuplicationPopup()
        {
            var attributes = new
            {
                id = "DuplicationPopUp",
                zIndex = 0,
                attributes = new { className = "ModalCT CrBdWe Pg10 BrRs20 Wh95vw Sl:Wh70vw Mm:Wh60vw Ht95vh PnRe BxSwCrGy Br1 CrBrTe PnRe MnLtAo MnRtAo MnTp20" }
            };
            await JS.InvokeVoidAsync("CT.CePp", attributes);
            await JS.InvokeVoidAsync("HideLoader");
        }
        #endregion



    }
}
#endregion
