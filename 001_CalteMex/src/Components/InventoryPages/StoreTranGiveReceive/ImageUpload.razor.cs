using System.Net.Http.Headers;
using System.Net.Http.Json;
using CalteMex.Components.Base;
using CalteMex.Components.GenericPages;
using CalteMex.Models.ViewPos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using PelmeNia.ImagesMethods;

namespace CalteMex.Components.InventoryPages.StoreTranGiveReceive
{
    /// <summary>
    /// Uploads up to five images of a saved give or receive entry: per picked file a store tran
    /// image row (tied to the give or the receive entry by TranType) and then the file itself, in
    /// the StoreTranImage folder. OnSave is raised after every upload round.
    /// </summary>
    public class ImageUpload : BasePage
    {
        [Parameter] public string TranType { get; set; }
        [Parameter] public string TranId { get; set; }
        [Parameter] public EventCallback<string> OnSave { get; set; }

        private const string ClassName = "storetranimage";
        private const int MaxFileSize = 20971520; // 20 MB
        private List<CsUploadImages> Files = [];

        private void OnFilesChanged(List<CsUploadImages> files) { Files = files; StateHasChanged(); }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GenericImageUpload>(0);
            builder.AddComponentParameter(1, "Files", Files);
            builder.AddComponentParameter(2, "FilesChanged", EventCallback.Factory.Create<List<CsUploadImages>>(this, OnFilesChanged));
            builder.AddComponentParameter(3, "MaxFileCount", 5);
            builder.AddComponentParameter(4, "MaxFileSize", MaxFileSize);
            builder.CloseComponent();
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "DyFx Wh100p Gp5 MnTp20");
            builder.OpenElement(7, "button");
            builder.AddAttribute(8, "id", "UploadTranImagesBtn");
            builder.AddAttribute(9, "class", "Bn Pg5 Br2 CrBrGn CrBdGn80Lt CrGn30Lt HrTmSeo94");
            builder.AddAttribute(10, "type", "button");
            builder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnSaveAsync));
            builder.AddAttribute(12, "disabled", !Files.Any(f => f.Status == UploadStatus.Pending));
            builder.AddMarkupContent(13, "<i class=\"CT-AddFile\"></i>&nbsp;Upload");
            builder.CloseElement();
            builder.CloseElement();
        }

        private async Task Upload(CsUploadImages item)
        {
            try
            {
                var fileName = $"StoreTran-{Guid.NewGuid().ToString("N")[..5]}{Path.GetExtension(item.File.Name)}";
                var image = new storetranimage
                {
                    Fk_StoreTranGive_Id = TranType == "trangive" ? TranId : null,
                    Fk_StoreTranReceive_Id = TranType == "tranreceive" ? TranId : null,
                    Name = fileName,
                    CompId = comp.Id
                };
                var record = await (await ApiFactory.CreateClient(GetApiName(ClassName), false, true)).PostAsJsonAsync(ClassName + "/Create", image);
                if (!record.IsSuccessStatusCode)
                {
                    item.Status = UploadStatus.Failed;
                    return;
                }
                using var content = new MultipartFormDataContent();
                var file = new StreamContent(item.File.OpenReadStream(MaxFileSize));
                file.Headers.ContentType = new MediaTypeHeaderValue(item.File.ContentType);
                content.Add(file, "file", fileName);
                var response = await (await ApiFactory.CreateClient("APIImageNFile", false, true)).PostAsync("Images/UploadUnAuthImagesNFiles?FolderName=StoreTranImage", content);
                item.Status = response.IsSuccessStatusCode ? UploadStatus.Completed : UploadStatus.Failed;
            }
            catch (Exception ex)
            {
                item.Status = UploadStatus.Error;
                item.ErrorMessage = ex.Message;
            }
        }

        private async Task OnSaveAsync()
        {
            await JS.InvokeVoidAsync("ShowLoader");
            foreach (var file in Files.Where(f => f.Status == UploadStatus.Pending).ToList())
            {
                file.Status = UploadStatus.Running;
                await Upload(file);
            }
            await JS.InvokeVoidAsync("HideLoader");
            await JS.InvokeVoidAsync(Files.All(f => f.Status == UploadStatus.Completed) ? "PopUpSuccess" : "PopUpError");
            Files.RemoveAll(f => f.Status == UploadStatus.Completed);
            await OnSave.InvokeAsync("Success");
        }
    }
}
