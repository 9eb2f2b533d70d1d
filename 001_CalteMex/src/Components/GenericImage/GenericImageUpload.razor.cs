using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using PelmeNia.ImagesMethods;

namespace CalteMex.Components.GenericPages
{
    /// <summary>
    /// Picks images for a later upload (the caller uploads them): each accepted file joins Files as Pending
    /// with a small preview. A file over MaxFileCount, over MaxFileSize or of a type outside AllowedTypes
    /// (type prefixes such as "image/") is refused with a message. Files not yet sent can be removed.
    /// </summary>
    public class GenericImageUpload : ComponentBase
    {
        [Parameter] public List<CsUploadImages> Files { get; set; } = new();
        [Parameter] public EventCallback<List<CsUploadImages>> FilesChanged { get; set; }
        [Parameter] public int MaxFileCount { get; set; } = 5;
        [Parameter] public int MaxFileSize { get; set; } = 20971520;
        [Parameter] public string[] AllowedTypes { get; set; } = ["image/"];

        private readonly List<string> Errors = new();

        /// <summary>
        /// The browser forgets a picker's files when the same picker is used again, so every pick gets its
        /// own (hidden afterwards) picker; they are dropped once Files is empty.
        /// </summary>
        private readonly List<int> InputKeys = new() { 0 };

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if ((Files == null || Files.Count == 0) && InputKeys.Count > 1)
                InputKeys.RemoveRange(0, InputKeys.Count - 1);

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "Wh100p");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "TxBxCnAeCr MnBm10");
            foreach (var key in InputKeys)
            {
                var last = key == InputKeys[^1];
                builder.OpenComponent<InputFile>(4);
                builder.AddComponentParameter(5, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, OnFilesSelected));
                builder.AddComponentParameter(6, "multiple", true);
                builder.AddComponentParameter(7, "accept", string.Join(",", AllowedTypes.Select(t => t.EndsWith("/") ? t + "*" : t)));
                builder.AddComponentParameter(8, "class", "TxBxCnAe CrBrTe");
                builder.AddComponentParameter(9, "style", last ? "" : "display:none;");
                builder.AddComponentParameter(10, "disabled", (Files?.Count ?? 0) >= MaxFileCount);
                builder.SetKey(key);
                builder.CloseComponent();
            }
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "FtSe12 CrGy");
            builder.AddContent(13, $"Up to {MaxFileCount} files, {MaxFileSize / 1048576} MB each.");
            builder.CloseElement();
            builder.CloseElement();

            foreach (var error in Errors)
            {
                builder.OpenElement(14, "div");
                builder.AddAttribute(15, "class", "CrRd FtSe13 UploadError");
                builder.AddContent(16, error);
                builder.CloseElement();
            }

            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "DyFx FxWp Gp10");
            foreach (var file in Files ?? new())
            {
                builder.OpenElement(19, "div");
                builder.AddAttribute(20, "class", "Br1 CrBrTe90Lt BrRs5 Pg5 TtAnCr UploadFile");
                builder.AddAttribute(21, "style", "width:130px;");
                if (!string.IsNullOrEmpty(file.PreviewUrl))
                {
                    builder.OpenElement(22, "img");
                    builder.AddAttribute(23, "src", file.PreviewUrl);
                    builder.AddAttribute(24, "style", "max-width:120px;max-height:90px;");
                    builder.CloseElement();
                }
                builder.OpenElement(25, "div");
                builder.AddAttribute(26, "class", "FtSe12 WeSeNoWp");
                builder.AddAttribute(27, "style", "overflow:hidden;text-overflow:ellipsis;");
                builder.AddContent(28, file.File?.Name);
                builder.CloseElement();
                builder.OpenElement(29, "div");
                builder.AddAttribute(30, "class", "FtSe12");
                builder.AddContent(31, string.IsNullOrEmpty(file.ErrorMessage) ? file.Status.ToString() : $"{file.Status}: {file.ErrorMessage}");
                builder.CloseElement();
                if (file.Status is UploadStatus.Pending or UploadStatus.None or UploadStatus.Error or UploadStatus.Failed)
                {
                    builder.OpenElement(32, "button");
                    builder.AddAttribute(33, "type", "button");
                    builder.AddAttribute(34, "class", "Bn PgLtRt8 Br1 CrBrRd CrRd BrRs5");
                    builder.AddAttribute(35, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveFile(file)));
                    builder.AddContent(36, "Remove");
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        private async Task OnFilesSelected(InputFileChangeEventArgs e)
        {
            Errors.Clear();
            var files = new List<CsUploadImages>(Files ?? new());
            foreach (var file in e.GetMultipleFiles(int.MaxValue))
            {
                if (files.Count >= MaxFileCount)
                    Errors.Add($"{file.Name}: at most {MaxFileCount} files.");
                else if (file.Size > MaxFileSize)
                    Errors.Add($"{file.Name}: larger than {MaxFileSize / 1048576} MB.");
                else if (!AllowedTypes.Any(t => (file.ContentType ?? "").StartsWith(t, StringComparison.OrdinalIgnoreCase)))
                    Errors.Add($"{file.Name}: this file type is not allowed.");
                else
                    files.Add(new CsUploadImages { File = file, Status = UploadStatus.Pending, PreviewUrl = await PreviewAsync(file) });
            }
            InputKeys.Add(InputKeys[^1] + 1);
            Files = files;
            await FilesChanged.InvokeAsync(files);
        }

        private static async Task<string> PreviewAsync(IBrowserFile file)
        {
            try
            {
                // The browser scales the picture down, so only a small thumbnail is read.
                var thumb = await file.RequestImageFileAsync("image/png", 120, 90);
                using var stream = thumb.OpenReadStream(thumb.Size);
                using var memory = new MemoryStream();
                await stream.CopyToAsync(memory);
                return "data:image/png;base64," + Convert.ToBase64String(memory.ToArray());
            }
            catch (Exception)
            {
                return "";
            }
        }

        private async Task RemoveFile(CsUploadImages file)
        {
            var files = new List<CsUploadImages>(Files);
            files.Remove(file);
            Files = files;
            await FilesChanged.InvokeAsync(files);
        }
    }
}
