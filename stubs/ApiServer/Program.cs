// Part of the stand-in of the backend REST APIs and the sign-in service (not the real backend).
using Microsoft.AspNetCore.Authorization;

namespace ApiServer;

/// <summary>
/// An area of endpoints. Every non-abstract class of this assembly that implements it is created
/// at start-up and its Map called, so a new area is just a new file.
/// </summary>
public interface IApiArea
{
    void Map(IEndpointRouteBuilder app);
}

public class Program
{
    /// <summary>The path prefixes of the API names (APIPos → /pos/, ...); each is stripped into PathBase.</summary>
    public static readonly string[] Prefixes = { "pos", "comp", "author", "sale", "files", "ledger", "default" };

    public static void Main(string[] args)
    {
        var app = Build(args);
        app.Run();
    }

    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);

        var seed = builder.Configuration["SeedFile"] is { Length: > 0 } s ? s : "seed.json";
        var seedPath = Path.IsPathRooted(seed) ? seed
            : new[] { AppContext.BaseDirectory, builder.Environment.ContentRootPath, Path.GetDirectoryName(typeof(Program).Assembly.Location) ?? "" }
                .Select(d => Path.Combine(d, seed)).FirstOrDefault(File.Exists);
        builder.Services.AddSingleton(_ => DataStore.Load(seedPath));
        builder.Services.AddSingleton<TokenService>();
        builder.Services.AddSingleton(new FileRoot(builder.Configuration["FilesRoot"]));
        builder.Services.AddCors();

        var app = builder.Build();
        app.Services.GetRequiredService<DataStore>();

        app.UseCors(p => p.AllowAnyOrigin().AllowAnyHeader().AllowAnyMethod());

        // /pos/x, /comp/x, ... → PathBase /pos, Path /x: each route is mapped once and answers under every prefix.
        app.Use((ctx, next) =>
        {
            var path = ctx.Request.Path.Value ?? "";
            foreach (var p in Prefixes)
            {
                var seg = "/" + p;
                if (path.Equals(seg, StringComparison.OrdinalIgnoreCase) || path.StartsWith(seg + "/", StringComparison.OrdinalIgnoreCase))
                {
                    ctx.Request.PathBase = ctx.Request.PathBase.Add(new PathString(path[..seg.Length]));
                    ctx.Request.Path = new PathString(path.Length == seg.Length ? "/" : path[seg.Length..]);
                    break;
                }
            }
            return next(ctx);
        });

        app.UseRouting();

        // Every call needs a valid bearer token, except endpoints marked AllowAnonymous.
        var tokens = app.Services.GetRequiredService<TokenService>();
        app.Use(async (ctx, next) =>
        {
            if (ctx.GetEndpoint()?.Metadata.GetMetadata<IAllowAnonymous>() == null)
            {
                var header = ctx.Request.Headers.Authorization.ToString();
                var user = header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? tokens.Validate(header[7..].Trim()) : null;
                if (user == null)
                {
                    ctx.Response.StatusCode = StatusCodes.Status401Unauthorized;
                    await ctx.Response.WriteAsJsonAsync(new { message = "Unauthorized" });
                    return;
                }
                ctx.Items[ApiUserExtensions.ItemKey] = user;
            }
            await next(ctx);
        });

        foreach (var t in typeof(Program).Assembly.GetTypes()
                     .Where(t => t.IsClass && !t.IsAbstract && typeof(IApiArea).IsAssignableFrom(t))
                     .OrderBy(t => t.FullName))
            ((IApiArea)Activator.CreateInstance(t)!).Map(app);

        return app;
    }
}

/// <summary>Folder of uploaded files (setting FilesRoot; empty = a folder under the system temp dir).</summary>
public sealed class FileRoot
{
    public string Path { get; }

    public FileRoot(string? configured)
    {
        Path = string.IsNullOrWhiteSpace(configured)
            ? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "CalteMexApiServerFiles")
            : System.IO.Path.GetFullPath(configured);
        Directory.CreateDirectory(Path);
    }
}
