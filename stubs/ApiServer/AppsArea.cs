// Part of the stand-in of the backend REST APIs and the sign-in service (not the real backend).
using System.Text.Json.Nodes;

namespace ApiServer;

/// <summary>
/// The apps hub: projects (CsProject rows), the projects mapped to a company (CsMapCompanyProject)
/// and the modules of a project mapped to a company (CsProjectApp via CsMapCompanyProjectApp).
/// </summary>
public sealed class AppsArea : IApiArea
{
    private static bool Live(JsonObject r) => r.Bool("IsDeleted") != true;
    private static bool Same(string? a, string? b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

    public void Map(IEndpointRouteBuilder app)
    {
        // List<CsProjectName>: appHost "" means "this app's own base".
        app.MapGet("AppModuleSale/ProjectList", (DataStore db) =>
        {
            lock (db.Lock)
                return Results.Json(db.Rows("CsProject").Where(Live).Select(p => new JsonObject
                {
                    ["id"] = p.Str("Id"),
                    ["name"] = p.Str("Name"),
                    ["path"] = p.Str("Path"),
                    ["color"] = p.Str("Color"),
                    ["icon"] = p.Str("Icon"),
                    ["appHost"] = p.Str("AppHost") ?? ""
                }).ToList());
        });

        // CsAppUserMap: { apps: [ { fk_App_Name: projectId } ] }
        app.MapGet("AppModuleSale/CompanyMappedApps/{compId}/{userId}", (string compId, string userId, DataStore db) =>
        {
            lock (db.Lock)
            {
                var apps = db.Rows("CsMapCompanyProject")
                    .Where(m => Live(m) && Same(m.Str("CompId"), compId))
                    .Select(m => m.Str("Fk_Project_Name"))
                    .Where(p => db.Find("CsProject", p) is { } proj && Live(proj))
                    .Distinct(StringComparer.OrdinalIgnoreCase)
                    .Select(p => (JsonNode)new JsonObject { ["fk_App_Name"] = p })
                    .ToArray();
                return Results.Json(new JsonObject { ["apps"] = new JsonArray(apps) });
            }
        });

        // CsAppModule: { developerCompany, appsList: [ {id,name,appPath,appIcon,colorTheme} ] }
        app.MapGet("AppModuleSale/CompanyMappedProjectApps/{compId}/{projectId}/{userId}", (string compId, string projectId, string userId, DataStore db) =>
        {
            lock (db.Lock)
            {
                var company = db.Find("CsCompany", compId);
                var mapped = db.Rows("CsMapCompanyProjectApp")
                    .Where(m => Live(m) && Same(m.Str("CompId"), compId) && Same(m.Str("Fk_Project_Name"), projectId))
                    .Select(m => m.Str("Fk_ProjectApp_Name"))
                    .ToHashSet(StringComparer.OrdinalIgnoreCase);
                var apps = db.Rows("CsProjectApp")
                    .Where(a => Live(a) && Same(a.Str("Fk_Project_Name"), projectId) && mapped.Contains(a.Str("Id") ?? ""))
                    .OrderBy(a => a.Num("DisplayOrder") ?? 0)
                    .Select(a => (JsonNode)new JsonObject
                    {
                        ["id"] = a.Str("Id"),
                        ["name"] = a.Str("Name"),
                        ["appPath"] = a.Str("AppPath"),
                        ["appIcon"] = a.Str("AppIcon"),
                        ["colorTheme"] = a.Str("ColorTheme")
                    }).ToArray();
                return Results.Json(new JsonObject
                {
                    ["developerCompany"] = company?.Bool("DeveloperCompany") ?? false,
                    ["appsList"] = new JsonArray(apps)
                });
            }
        });
    }
}
