using PelmeNia.APIDataTransfer;
using PelmeNia.CsvFileMethods;
using Microsoft.AspNetCore.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;

namespace PelmeNia.ImagesMethods
{
    public class JaltaLia
    {
        #region --------------- Variables --------------------  
        private readonly IApiPathFactory _apiPathFactory;
        public JaltaLia(IApiPathFactory apiPathFactory)
        {
            _apiPathFactory = apiPathFactory;
        }
        #endregion -------------------------------

        #region ----------UploadAuthCsvFile-------
        public async Task<string> GenericUploadAuthFiles<T>(List<T> datalist, string fileName, string UserId)
        {
            var csv = GenerateCsv.GenerateCsvFile(datalist);
            var csvContent = new ByteArrayContent(Encoding.UTF8.GetBytes(csv));
            csvContent.Headers.ContentType = new MediaTypeHeaderValue("text/csv");

            var multiContent = new MultipartFormDataContent();
            multiContent.Add(csvContent, "file", fileName);
            var client = await _apiPathFactory.CreateClient("APIImageNFile", false, true);
            var response = await client.PostAsync($"CsvFileDownload/UploadAuthCsvFile?UserId={UserId}", multiContent);
            if (!response.IsSuccessStatusCode) return "Error";


            return "Done";
        }
        #endregion

        #region -----------------Upload Image Methods-----------
        public async Task<string> UploadUnAuthImages(IFormFile file, string fileName, string folderName)
        {
            using (var content = new MultipartFormDataContent())
            {
                content.Add(new StreamContent(file.OpenReadStream())
                {
                    Headers ={
                            ContentLength = file.Length,
                            ContentType = new MediaTypeHeaderValue(file.ContentType)
                            }
                }, "File", fileName);
                var client = await _apiPathFactory.CreateClient("APIImageNFile", false, true);
                using (var response = await client.PostAsync("Images/UploadUnAuthImagesNFiles?FolderName=" + folderName, content))
                {
                    await response.Content.ReadAsStreamAsync();
                    if (!response.IsSuccessStatusCode) return "Error";
                }
            }
            return "Done";
        }

        public async Task<string> UploadAuthImages(IFormFile file, string fileName, string folderName)
        {
            using (var content = new MultipartFormDataContent())
            {
                content.Add(new StreamContent(file.OpenReadStream())
                {
                    Headers ={
                            ContentLength = file.Length,
                            ContentType = new MediaTypeHeaderValue(file.ContentType)
                            }
                }, "File", fileName);
                var client = await _apiPathFactory.CreateClient("APIImageNFile", false, true);
                using (var response = await client.PostAsync("Images/UploadAuthImagesNFiles?FolderName=" + folderName, content))
                {
                    await response.Content.ReadAsStreamAsync();
                    if (!response.IsSuccessStatusCode) return "Error";
                }
            }
            return "Done";
        }
        public async Task<string> UploadAuthFiles(MultipartFormDataContent multiContent, string folderName)
        {
            var client = await _apiPathFactory.CreateClient("APIImageNFile", false, true);
            var response = await client.PostAsync("Images/UploadAuthImagesNFiles?FolderName=" + folderName, multiContent);
            if (!response.IsSuccessStatusCode) return "Error";

            return "Done";
        }
        #endregion

        #region -----------------Image Methods-----------
        public async Task<string> DeleteNUploadImages(IFormFile file, string fileName, string folderName)
        {
            using (var content = new MultipartFormDataContent())
            {
                content.Add(new StreamContent(file.OpenReadStream())
                {
                    Headers ={
                            ContentLength = file.Length,
                            ContentType = new MediaTypeHeaderValue(file.ContentType)
                            }
                }, "File", fileName);
                var client = await _apiPathFactory.CreateClient("APIImageNFile", false, true);
                using (var response = await client.PostAsync("Images/DeleteNUploadImages?FolderName=" + folderName, content))
                {
                    await response.Content.ReadAsStreamAsync();
                    if (!response.IsSuccessStatusCode) return "Error";
                }
            }
            return "Done";
        }

        public async Task<string> DeleteImage(string ImageName, string folderName)
        {
            var client = await _apiPathFactory.CreateClient("APIImageNFile", false, true);
            using (var response = await client.GetAsync("Images/DeleteImage/" + folderName + "/" + ImageName, HttpCompletionOption.ResponseHeadersRead))
            {
                await response.Content.ReadAsStreamAsync();
            }
            return "Done";
        }

        public async Task<string> DeleteMultiImage(List<CsImages> ImageName, string folderName)
        {
            CsImages csImages = new CsImages();
            csImages.ImgList = ImageName;

            var client = await _apiPathFactory.CreateClient("APIImageNFile", false, true);
            var json = new StringContent(JsonSerializer.Serialize(csImages), Encoding.UTF8, "application/json");
            using (var response = await client.PostAsync("Images/DeleteImageList?FolderName=" + folderName, json))
            {
                await response.Content.ReadAsStreamAsync();
                if (!response.IsSuccessStatusCode) return "Error";
            }
            return "Done";
        }
        #endregion


        public async Task<string> UploadWebsiteImages(IFormFile file, string fileName, string folderName)
        {
            using (var content = new MultipartFormDataContent())
            {
                content.Add(new StreamContent(file.OpenReadStream())
                {
                    Headers ={
                            ContentLength = file.Length,
                            ContentType = new MediaTypeHeaderValue(file.ContentType)
                            }
                }, "File", fileName);
                var client = await _apiPathFactory.CreateClient("APIImageNFile", false, true);
                using (var response = await client.PostAsync("Images/UploadWebsiteImages?FolderName=" + folderName, content))
                {
                    await response.Content.ReadAsStreamAsync();
                    if (!response.IsSuccessStatusCode) return "Error";
                }
            }
            return "Done";
        }
    }
}
