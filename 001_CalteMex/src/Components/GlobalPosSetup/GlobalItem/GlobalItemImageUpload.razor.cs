/*
 * Lets a user pick up to five images for one item and upload every pending one. The upload child
 * reports selections through OnFilesChanged, which replaces the shared Files list. The Upload
 * button is enabled only while some file is Pending. OnSaveAsync marks each pending file Uploading
 * and runs UploadInBackground for all of them at once. Each upload first creates an item-image
 * record through the API and, if that succeeds, posts the file to the image service under the same
 * generated name; successful files are then dropped and the parent is notified through OnSave.
 */
using CalteMex.Components.Base;
using CalteMex.Models.ViewPos;
using PelmeNia.ImagesMethods;
using PelmeNia.APIDataTransfer;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using System.Net.Http.Json;

namespace CalteMex.Components.GlobalPosSetup.GlobalItem
{
public class GlobalItemImageUpload : BasePage
    {
        #region Properties

        [Inject]private HttpClient Http { get; set; }
        [Inject]private IApiPathFactory ApiFactory { get; set; }

        private bool isDragging = false;
        private List<CsUploadImages> Files = new();
        /// <summary>
        /// 20971520 bytes is 20 × 1024 × 1024. It is passed to the child and also caps the stream
        /// opened in UploadInBackground, which throws for a larger file and ends in that method's
        /// catch block.
        /// </summary>
        public int MaxFileSize = 20971520; // 20Mb
        private readonly string[] AllowedTypes = new string[] 
        { 
            "image/" // This will allow any image format
        };

        /// <summary>
        /// Serves as the key for the API name lookup and as the route prefix, giving
        /// "itemimage/Create".
        /// </summary>
        public string ClassName = "itemimage";

        #endregion


        #region Parameter

        /// <summary>
        /// Stored on each created record as Fk_GlItem_Name, which links the image to this item.
        /// </summary>
        [Parameter]
        public string ItemId { get; set; }

        /// <summary>
        /// Raised with "Success" once every pending upload in a save pass has finished.
        /// </summary>
        [Parameter]
        public EventCallback<string> OnSave { get; set; }

        #endregion


        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<CalteMex.Components.GenericPages.GenericImageUpload>(0);
            __builder.AddComponentParameter(1, "Files", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.List<PelmeNia.ImagesMethods.CsUploadImages>>(Files));
            __builder.AddComponentParameter(2, "FilesChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Collections.Generic.List<PelmeNia.ImagesMethods.CsUploadImages>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Collections.Generic.List<PelmeNia.ImagesMethods.CsUploadImages>>(this, OnFilesChanged)));
            __builder.AddComponentParameter(3, "MaxFileCount", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(5));
            __builder.AddComponentParameter(4, "MaxFileSize", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(MaxFileSize));
            __builder.AddComponentParameter(5, "AllowedTypes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string[]>(AllowedTypes));
            __builder.CloseComponent();
            __builder.AddMarkupContent(6, "\r\n\r\n\r\n\r\n");
            __builder.OpenElement(7, "div");
            __builder.AddAttribute(8, "class", "DyFx Wh100p Gp5 MnTp20");
            __builder.OpenElement(9, "div");
            __builder.OpenElement(10, "button");
            __builder.AddAttribute(11, "class", "Bn Pg5 Br2 CrBrGn CrBdGn80Lt CrGn30Lt HrTmSeo94");
            __builder.AddAttribute(12, "type", "button");
            __builder.AddAttribute(13, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, OnSaveAsync));
            // The button is disabled when no file is Pending, so files that are Uploading, Success
            // or Failed never enable it.
            __builder.AddAttribute(14, "disabled", System.Linq.Enumerable.Count<PelmeNia.ImagesMethods.CsUploadImages>(Files, f => f.Status == UploadStatus.Pending) == 0);
            __builder.AddMarkupContent(15, "<i class=\"CT-AddFile\"></i>&nbsp;Upload\r\n        ");
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
        }

        private void OnFilesChanged(List<CsUploadImages> files)
        {
            // Adopts the child's list as the shared list, then rerenders so the button's disabled
            // state follows the new pending count.
            Files = files;
            StateHasChanged();
        }


                private async Task UploadInBackground(CsUploadImages glitem)
        {
            try
            {
                // The 32 hex digits of a fresh GUID are cut to the first 5 and the original
                // extension is kept, so "photo.png" becomes something like "Item-3f9a2.png".
                string filename = "Item-" + Guid.NewGuid().ToString().Replace("-","").Substring(0,5) + Path.GetExtension(glitem.File.Name);

                // The multipart body is built here but is sent only after the record is created;
                // the using disposes it when the method returns.
                using var content = new MultipartFormDataContent();
                var fileContent = new StreamContent(glitem.File.OpenReadStream(MaxFileSize));
                fileContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(glitem.File.ContentType);
                content.Add(fileContent, "file", filename);


                // The record's Name equals the uploaded file name, so the stored record and the
                // stored file share one name.
                itemimage obj = new itemimage();
                obj.Id = Guid.NewGuid().ToString();
                obj.Fk_GlItem_Name = ItemId;
                obj.Name = filename;
                obj.CompId = comp.Id;
                obj.CompGroupId = CompanyGroupId;


                var response = await (await ApiFactory.CreateClient(GetApiName(ClassName), false, true)).PostAsJsonAsync(ClassName +"/Create", obj);
                await response.Content.ReadAsStreamAsync();

                if (response.IsSuccessStatusCode)
                {
                    // The FolderName=PosItem query sets the target folder, and the part named
                    // "file" carries the generated filename.
                    HttpResponseMessage responseimg = await (await ApiFactory.CreateClient("APIImageNFile", false, true)).PostAsync("Images/UploadUnAuthImagesNFiles?FolderName=PosItem", content);
                    await responseimg.Content.ReadAsStreamAsync();
                    if (!responseimg.IsSuccessStatusCode)
                    {
                        await JS.InvokeVoidAsync("PopUpError");
                    }
                    glitem.Status = UploadStatus.Success;
                }
                else
                {
                    await JS.InvokeVoidAsync("PopUpError");
                }
            }
            catch (Exception ex)
            {
                // Any exception, including an oversized stream or a failed request, marks the file
                // Failed and keeps the message; the finally rerenders in every case.
                glitem.Status = UploadStatus.Failed;
                glitem.ErrorMessage = ex.Message;
            }
            finally
            {
                StateHasChanged();
            }
        }


        private async Task OnSaveAsync()
        {
            await JS.InvokeVoidAsync("ShowLoader");

            // Select with an async lambda is lazy, so Task.WhenAll enumerates it and starts every
            // upload concurrently. Each file is marked Uploading and rerendered before its request
            // begins.
            var uploadTasks = Files
                .Where(f => f.Status == UploadStatus.Pending)
                .ToList() // Snapshot to avoid collection modification issues
                .Select(async file =>
                {
                    file.Status = UploadStatus.Uploading;
                    StateHasChanged();

                    await UploadInBackground(file);
                });

            await Task.WhenAll(uploadTasks);

            await JS.InvokeVoidAsync("HideLoader");
            await JS.InvokeVoidAsync("PopUpSuccess");

            // Only successful files leave the list; failed ones stay with their error message.
            Files.RemoveAll(f => f.Status == UploadStatus.Success);
            await OnSave.InvokeAsync("Success");
        }


        private void NewEntry() 
        {
            // forceLoad reloads the whole app at the create-item route for the current company.
            Nav.NavigateTo("/createglitem/glitem/"+comp.Id, forceLoad: true);
        }

   }
}
