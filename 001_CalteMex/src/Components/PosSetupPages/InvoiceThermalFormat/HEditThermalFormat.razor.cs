using CalteMex.Components.Base;
using CalteMex.Models.ViewPos;
using PelmeNia.ImagesMethods;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System.Net.Http.Headers;

namespace CalteMex.Components.PosSetupPages.InvoiceThermalFormat
{
    /// <summary>
    /// Host of PCreateOrEditThermalFormat for a stored thermal format: loads
    /// {ClassName}/Edit/{RecordId}/{CompId}, posts the form's model back to {ClassName}/Edit and then
    /// uploads a newly chosen logo, as HCreateThermalFormat does after Create.
    /// </summary>
    [Route("/editthermalformat/{ClassName}/{CompId}/{RecordId}")]
    public class HEditThermalFormat : EditHostBase<invoicethermalformat>
    {
        private PCreateOrEditThermalFormat form1;
        // A logo chosen in the form; it replaces the stored one when the edit is saved.
        private CsUploadImages Files;
        public int MaxFileSize = 20 * 1024 * 1024; // 20MB
        // The logo's upload body during a save.
        private MultipartFormDataContent _logoUpload;

        protected override string ListRoute => "indexthermalformat";
        protected override bool CollapsedMarkup => true;

        protected override void RenderForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PCreateOrEditThermalFormat>(0);
            builder.AddComponentParameter(1, "Model", ModelInstance);
            builder.AddComponentParameter(2, "IsJsReady", FirstRenderCompleted);
            builder.AddComponentParameter(3, "OnSave", EventCallback.Factory.Create<invoicethermalformat>(this, SaveRecord));
            builder.AddComponentParameter(4, "OnFilesSelect", EventCallback.Factory.Create<CsUploadImages>(this, files => Files = files));
            // A new instance, read again after a save, rebuilds the form.
            builder.SetKey(ModelInstance);
            builder.AddComponentReferenceCapture(5, component => form1 = (PCreateOrEditThermalFormat)component);
            builder.CloseComponent();
        }

        protected override Task AddFieldErrorAsync(string propertyName, string message) =>
            form1?.AddValidationMessage(propertyName, message) ?? Task.CompletedTask;

        protected override async Task SaveRecord(invoicethermalformat model)
        {
            using var content = new MultipartFormDataContent();
            if (Files?.File != null)
            {
                // The same naming as on create: five hex digits of a new GUID plus the extension,
                // set on the record before it is posted.
                var fileName = Guid.NewGuid().ToString("N").Substring(0, 5) + Path.GetExtension(Files.File.Name);
                model.LogoImageName = fileName;
                var fileContent = new StreamContent(Files.File.OpenReadStream(MaxFileSize));
                fileContent.Headers.ContentType = new MediaTypeHeaderValue(Files.File.ContentType);
                content.Add(fileContent, "file", fileName);
            }

            _logoUpload = content;
            try
            {
                await base.SaveRecord(model);
            }
            finally
            {
                _logoUpload = null;
            }
        }

        protected override async Task<bool> OnSavedAsync(invoicethermalformat model)
        {
            if (Files?.File != null)
            {
                // The logo goes up only after the record is saved, as on create.
                var clientimage = await ApiFactory.CreateClient("APIImageNFile", false, true);
                var responseimg = await clientimage.PostAsync("Images/UploadUnAuthImagesNFiles?FolderName=PosRetailBillLogo", _logoUpload);
                Files = null;
                if (!responseimg.IsSuccessStatusCode)
                {
                    await JS.InvokeVoidAsync("PopUpError");
                    return false;
                }
            }
            return await base.OnSavedAsync(model);
        }
    }
}
