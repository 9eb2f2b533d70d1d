/*
 * Lets the user pick up to five image files through GenericImageUpload and, on a button press,
 * uploads every pending file at the same time. Each upload first posts an itemimage record that
 * links a generated file name to ItemId, then posts the file itself under that same name. File
 * statuses drive the page: Pending files enable the button, and each upload moves its file to
 * Running and then onward. Once all uploads finish, Completed files are dropped from Files and
 * OnSave is raised.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http.Headers;
using CalteMex.Components.Base;
using CalteMex.Components.GenericPages;
using PelmeNia.ImagesMethods;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using CalteMex.Models.ViewPos;
using PelmeNia.APIDataTransfer;

namespace CalteMex.Components.PosSetupPages.Item
{
    public class ItemImageUpload : BasePage
    {
        [Inject] private HttpClient Http { get; set; }
        [Inject] private IApiPathFactory ApiFactory { get; set; }

        [Parameter] public string ItemId { get; set; }

        [Parameter] public EventCallback<string> OnSave { get; set; }

        /// <summary>
        /// Replaced as a whole through OnFilesChanged whenever the child reports a change, while
        /// the upload code changes the status of each entry in place.
        /// </summary>
        private List<CsUploadImages> Files = [];
        /// <summary>
        /// 20971520 bytes is 20 × 1024 × 1024. The same limit goes to the child component and to
        /// the read stream opened for each upload.
        /// </summary>
        public int MaxFileSize = 20971520; // 20 MB
        bool isDragging = false;
        private readonly string[] AllowedTypes = ["image/"]; // For images only

        public string ClassName = "itemimage";

        private void OnFilesChanged(List<CsUploadImages> files) { Files = files; StateHasChanged(); }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<GenericImageUpload>(0);
            __builder.AddComponentParameter(1, "Files", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Collections.Generic.List<global::PelmeNia.ImagesMethods.CsUploadImages>>(Files));
            __builder.AddComponentParameter(2, "FilesChanged", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::System.Collections.Generic.List<global::PelmeNia.ImagesMethods.CsUploadImages>>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Collections.Generic.List<global::PelmeNia.ImagesMethods.CsUploadImages>>((object)this, new global::System.Action<global::System.Collections.Generic.List<global::PelmeNia.ImagesMethods.CsUploadImages>>(this.OnFilesChanged))));
            __builder.AddComponentParameter(3, "MaxFileCount", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(5));
            __builder.AddComponentParameter(4, "MaxFileSize", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(MaxFileSize));
            __builder.AddComponentParameter(5, "AllowedTypes", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string[]>(AllowedTypes));
            __builder.CloseComponent();
            __builder.AddMarkupContent(6, "\r\n\r\n\r\n\r\n");
            __builder.OpenElement(7, "div");
            __builder.AddAttribute(8, "class", "DyFx Wh100p Gp5 MnTp20");
            __builder.OpenElement(9, "div");
            __builder.OpenElement(10, "button");
            __builder.AddAttribute(11, "class", "Bn Pg5 Br2 CrBrGn CrBdGn80Lt CrGn30Lt HrTmSeo94");
            __builder.AddAttribute(12, "type", "button");
            __builder.AddAttribute(13, "onclick", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, new global::System.Func<global::System.Threading.Tasks.Task>(this.OnSaveAsync)));
            // Disabled while no file is Pending, so with an empty list, or with only Error or
            // Completed files, nothing can be uploaded again.
            __builder.AddAttribute(14, "disabled", global::System.Linq.Enumerable.Count<global::PelmeNia.ImagesMethods.CsUploadImages>((global::System.Collections.Generic.IEnumerable<global::PelmeNia.ImagesMethods.CsUploadImages>)Files, f => f.Status == global::PelmeNia.ImagesMethods.UploadStatus.Pending) == 0);
            __builder.AddMarkupContent(15, "<i class=\"CT-AddFile\"></i>&nbsp;Upload\r\n        ");
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
        }

        private async Task UploadInBackground(CsUploadImages item)
        {
            try
            {
                // Joins "Item-", the first five hex digits of a fresh GUID without dashes, and the
                // original extension. For example, "photo.png" becomes something like
                // "Item-3f9a2.png", and a file with no extension gets none.
                var sanitizedFileName = $"Item-{Guid.NewGuid().ToString().Replace("-", "")[..5]}{Path.GetExtension(item.File.Name)}";
                using var content = new MultipartFormDataContent();
                var dataContent = new StreamContent(item.File.OpenReadStream(MaxFileSize));
                dataContent.Headers.ContentType = new MediaTypeHeaderValue(item.File.ContentType);
                content.Add(dataContent, "file", sanitizedFileName);

                // The record gets its own new GUID as Id, separate from the one in the file name,
                // and stores the generated name so the record and the uploaded file can be
                // matched.
                var itemDets = new itemimage()
                {
                    Id = Guid.NewGuid().ToString(),
                    Fk_Item_Name = ItemId,
                    Name = sanitizedFileName,
                    CompId = comp.Id,
                    CompGroupId = CompanyGroupId
                };
                // The record is created first, and the file is posted only after this request
                // succeeds, so no file is sent without its record.
                var responseForm = await (await ApiFactory.CreateClient(GetApiName(ClassName), false, true)).PostAsJsonAsync(ClassName + "/Create", itemDets);
                var _ = await responseForm.Content.ReadAsStreamAsync();

                if (responseForm.IsSuccessStatusCode)
                {
                    var response = await (await ApiFactory.CreateClient("APIImageNFile", false, true)).PostAsync("Images/UploadUnAuthImagesNFiles?FolderName=PosItem", content);
                    var newContent = await response.Content.ReadAsStreamAsync();

                    if (!response.IsSuccessStatusCode)
                    {
                        // A failed file upload shows an error and marks this file as Error, so it
                        // stays in the list afterwards.
                        item.Status = UploadStatus.Error;
                        await JS.InvokeVoidAsync("PopUpError");
                    }
                    else
                    {
                        item.Status = UploadStatus.Completed;
                    }
                }
                else
                {
                    // When record creation fails, the status is left as Running. Only exceptions
                    // and failed file uploads set Error.
                    await JS.InvokeVoidAsync("PopUpError");
                }
            }
            catch (Exception ex)
            {
                // An exception from any step, including opening or sending the file stream, marks
                // this file Error with the exception's message. No popup is shown on this path.
                item.Status = UploadStatus.Error;
                item.ErrorMessage = ex.Message;
            }
            finally
            {
                // Runs after every outcome, so this file's new status is shown even while other
                // uploads are still in flight.
                StateHasChanged();
            }
        }

        private async Task OnSaveAsync()
        {
            await JS.InvokeVoidAsync("ShowLoader");
            // ToList fixes the set of Pending files before any status changes. Task.WhenAll then
            // enumerates the projection, starting every upload together rather than one after
            // another.
            var tasks = Files.Where(f => f.Status == UploadStatus.Pending).ToList().Select(async (file) =>
            {
                file.Status = UploadStatus.Running;
                StateHasChanged();
                await UploadInBackground(file);
            });
            await Task.WhenAll(tasks);
            await JS.InvokeVoidAsync("HideLoader");
            // The success popup appears after all uploads end, whatever their results. Failed
            // files show only through their own error popups or their Error status.
            await JS.InvokeVoidAsync("PopUpSuccess");

            // Only Completed files are removed, so Error and Running entries stay in Files, and
            // OnSave receives "Success" in every case.
            Files.RemoveAll(f => f.Status == UploadStatus.Completed);

            await OnSave.InvokeAsync("Success");
        }
        private void NewEntry()
        {
            // The true argument forces a full page load instead of client-side navigation.
            Nav.NavigateTo("/createitem/item/" + comp.Id, true);
        }
    }
}
