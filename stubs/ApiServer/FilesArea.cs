// Part of the stand-in of the backend REST APIs and the sign-in service (not the real backend).
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.StaticFiles;

namespace ApiServer;

/// <summary>
/// Uploaded CSV files and images, kept on disk under FilesRoot/{folder}/{file} and served back by
/// GET Images/{folder}/{file} (no token).
/// </summary>
public sealed class FilesArea : IApiArea
{
    private static readonly FileExtensionContentTypeProvider Types = new();

    public void Map(IEndpointRouteBuilder app)
    {
        // Multipart "file" → FilesRoot/CsvFiles; recorded as a CsUserDownloadFile row.
        app.MapPost("CsvFileDownload/UploadAuthCsvFile", async (string? userId, HttpContext ctx, DataStore db, FileRoot root) =>
        {
            var files = await FormFiles(ctx.Request);
            if (files.Count == 0) return Json.Message("NoFile", 400);
            var caller = ctx.Caller()!;
            var saved = new JsonArray();
            foreach (var f in files)
            {
                var name = await Save(root, "CsvFiles", f);
                if (name == null) return Json.Message("InvalidName", 400);
                var row = new JsonObject
                {
                    ["id"] = DataStore.NewId(),
                    ["fileName"] = name,
                    ["fileUrl"] = $"{ctx.Request.Scheme}://{ctx.Request.Host}{ctx.Request.PathBase}/Images/CsvFiles/{Uri.EscapeDataString(name)}",
                    ["remarks"] = null,
                    ["compId"] = caller.CompId
                };
                DataStore.StampNew(row, string.IsNullOrWhiteSpace(userId) ? caller.Id : userId, caller.CompId, caller.CompGroupId);
                lock (db.Lock) db.Rows("CsUserDownloadFile").Add(row);
                saved.Add(row.DeepClone());
            }
            return Results.Json(new JsonObject { ["message"] = "Done", ["listDataResult"] = saved });
        });

        // Multipart "File"/"file", kept under its own file name in FilesRoot/{FolderName}.
        async Task<IResult> Upload(string? folderName, HttpContext ctx, FileRoot root)
        {
            var folder = Safe(folderName);
            if (folder == null) return Json.Message("InvalidFolder", 400);
            var files = await FormFiles(ctx.Request);
            if (files.Count == 0) return Json.Message("NoFile", 400);
            var names = new JsonArray();
            foreach (var f in files)
            {
                var name = await Save(root, folder, f);
                if (name == null) return Json.Message("InvalidName", 400);
                names.Add(name);
            }
            return Results.Json(new JsonObject { ["message"] = "Done", ["fileNames"] = names });
        }
        app.MapPost("Images/UploadUnAuthImagesNFiles", Upload);
        app.MapPost("Images/UploadAuthImagesNFiles", Upload);
        app.MapPost("Images/DeleteNUploadImages", Upload);   // same name replaces the old file
        app.MapPost("Images/UploadWebsiteImages", Upload);

        app.MapGet("Images/DeleteImage/{folder}/{name}", (string folder, string name, FileRoot root) =>
            Delete(root, folder, name) ? Json.Message("Done") : Json.Message("NotFound", 404));

        // Body CsImages {imgList: [{imageUrl}]} (a URL or a bare name each).
        app.MapPost("Images/DeleteImageList", async (string? folderName, HttpContext ctx, FileRoot root) =>
        {
            var body = await Json.ReadBody(ctx.Request) as JsonObject ?? new JsonObject();
            var deleted = 0;
            foreach (var img in (body.Get("ImgList") as JsonArray ?? new JsonArray()).OfType<JsonObject>())
            {
                var url = img.Str("ImageUrl");
                if (!string.IsNullOrWhiteSpace(url) && Delete(root, folderName, Uri.UnescapeDataString(url.Split('?')[0].Split('/').Last())))
                    deleted++;
            }
            return Results.Json(new { message = "Done", deleted });
        });

        app.MapGet("Images/{folder}/{name}", (string folder, string name, FileRoot root) =>
        {
            if (string.Equals(folder, "DeleteImage", StringComparison.OrdinalIgnoreCase)) return Results.NotFound();
            var path = PathOf(root, folder, name);
            if (path == null || !File.Exists(path)) return Results.NotFound();
            return Results.File(path, Types.TryGetContentType(path, out var type) ? type : "application/octet-stream", Path.GetFileName(path));
        }).AllowAnonymous();
    }

    private static async Task<IFormFileCollection> FormFiles(HttpRequest req) =>
        req.HasFormContentType ? (await req.ReadFormAsync()).Files : new FormFileCollection();

    /// <summary>A plain folder/file name (no path parts), or null.</summary>
    private static string? Safe(string? name)
    {
        name = Path.GetFileName(name?.Trim() ?? "");
        return name.Length == 0 || name is "." or ".." || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 ? null : name;
    }

    private static string? PathOf(FileRoot root, string? folder, string? name) =>
        Safe(folder) is { } f && Safe(name) is { } n ? Path.Combine(root.Path, f, n) : null;

    private static async Task<string?> Save(FileRoot root, string folder, IFormFile file)
    {
        var path = PathOf(root, folder, file.FileName);
        if (path == null) return null;
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        await using var fs = File.Create(path);
        await file.CopyToAsync(fs);
        return Path.GetFileName(path);
    }

    private static bool Delete(FileRoot root, string? folder, string? name)
    {
        var path = PathOf(root, folder, name);
        if (path == null || !File.Exists(path)) return false;
        File.Delete(path);
        return true;
    }
}
