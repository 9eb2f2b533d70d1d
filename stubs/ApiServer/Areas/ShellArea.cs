// Part of the stand-in of the backend REST APIs and the sign-in service (not the real backend).
using System.Text.Json.Nodes;

namespace ApiServer;

/// <summary>
/// The top menu's lists (the caller's clips, kept in the star store, and the CSV files the caller
/// exported) and the business form: the apps with their modules, and the creation of a company with
/// its group, its owner and its mapped apps and modules.
/// </summary>
public sealed class ShellArea : IApiArea
{
    private static bool Live(JsonObject r) => r.Bool("IsDeleted") != true;
    private static bool Same(string? a, string? b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

    public void Map(IEndpointRouteBuilder app)
    {
        // ---------------------------------------------------------------- clips (only the caller's own)
        app.MapGet("UserClip/ClippedDataList/{userId}", (string userId, HttpContext ctx, DataStore db) =>
        {
            lock (db.Lock)
                return Results.Json(!Same(userId, ctx.CallerId()) ? new List<JsonNode>()
                    : db.Stars(userId).OrderByDescending(s => s.Date("CreatedOn")).Select(s => s.DeepClone()).ToList());
        });

        app.MapGet("UserClip/EditClippedData/{id}", (string id, HttpContext ctx, DataStore db) =>
        {
            lock (db.Lock)
                return Clip(db, ctx, id) is { } clip ? Results.Json(clip.DeepClone()) : Json.Message("NotFound", 404);
        });

        // Body CsUserClippedData: only the remarks are edited.
        app.MapPost("UserClip/EditClippedData", async (HttpContext ctx, DataStore db) =>
        {
            var body = await Json.ReadBody(ctx.Request) as JsonObject ?? new JsonObject();
            lock (db.Lock)
            {
                if (Clip(db, ctx, body.Str("Id")) is not { } clip) return Json.Message("NotFound", 404);
                clip.Put("Remarks", body.Str("Remarks"));
                return Json.Message("Done");
            }
        });

        app.MapGet("UserClip/DeleteClippedData/{id}", (string id, HttpContext ctx, DataStore db) =>
        {
            lock (db.Lock)
                return db.Stars(ctx.CallerId()).RemoveAll(s => Same(s.Str("Id"), id)) > 0 ? Json.Message("Done") : Json.Message("NotFound", 404);
        });

        // ---------------------------------------------------------------- CSV files (rows of CsvFileDownload/UploadAuthCsvFile)
        app.MapGet("CsvFileDownload/CsvFileList/{userId}", (string userId, HttpContext ctx, DataStore db) =>
        {
            lock (db.Lock)
                return Results.Json(db.Rows("CsUserDownloadFile")
                    .Where(f => Live(f) && Same(userId, ctx.CallerId()) && Same(f.Str("CreatedBy"), userId))
                    .OrderByDescending(f => f.Date("CreatedOn")).Select(f => f.DeepClone()).ToList());
        });

        // ---------------------------------------------------------------- business
        // List<CsAppModuleWithApp>: every project with its modules, none picked.
        app.MapGet("AppModuleSale/AppWithModules", (DataStore db) =>
        {
            lock (db.Lock)
                return Results.Json(db.Rows("CsProject").Where(Live).Select(p => new JsonObject
                {
                    ["appName"] = p.Str("Name"),
                    ["module"] = new JsonArray(db.Rows("CsProjectApp")
                        .Where(a => Live(a) && Same(a.Str("Fk_Project_Name"), p.Str("Id")))
                        .OrderBy(a => a.Num("DisplayOrder") ?? 0)
                        .Select(a => (JsonNode)new JsonObject { ["id"] = a.Str("Id"), ["name"] = a.Str("Name"), ["isSelected"] = false })
                        .ToArray())
                }).ToList());
        });

        // Body CsNewCustomerComp → the new CsCompany. The caller without a company becomes its owner; the
        // form's email becomes a user of it too when no user has that email yet. The picked modules and
        // their projects are mapped to the company, so the hub shows them.
        app.MapPost("CsNewCustomerComp/Create", async (HttpContext ctx, DataStore db) =>
        {
            if (await Json.ReadBody(ctx.Request) is not JsonObject body) return Json.Message("Invalid", 400);
            var caller = ctx.Caller()!;
            string companyName = body.Str("CompanyName")?.Trim() ?? "", email = body.Str("Email")?.Trim() ?? "";
            if (companyName.Length == 0 || email.Length == 0) return Json.Message("Invalid", 400);
            var picked = (body.Get("AppWithModels") as JsonArray ?? new JsonArray()).OfType<JsonObject>()
                .SelectMany(a => (a.Get("Module") as JsonArray ?? new JsonArray()).OfType<JsonObject>())
                .Where(m => m.Bool("IsSelected") == true).Select(m => m.Str("Id")).ToList();

            lock (db.Lock)
            {
                if (db.Rows("CsCompany").Any(c => Live(c) && Same(c.Str("Name")?.Trim(), companyName)))
                    return Json.Message("Duplicate", 400, new Dictionary<string, string> { ["CompanyName"] = $"{companyName} already exists." });
                var emailUser = db.Rows("User").FirstOrDefault(u => Live(u) && Same(u.Str("Email"), email));
                if (emailUser != null && !Same(emailUser.Str("Id"), caller.Id))
                    return Json.Message("Duplicate", 400, new Dictionary<string, string> { ["Email"] = $"{email} already exists." });

                string compId = DataStore.NewId(), groupId = DataStore.NewId();
                void Add(string model, JsonObject row)
                {
                    DataStore.StampNew(row, caller.Id, compId, groupId);
                    db.Rows(model).Add(row);
                }

                Add("companygroup", new JsonObject { ["id"] = groupId, ["name"] = body.Str("CompanyGroupName") ?? companyName });
                var company = new JsonObject
                {
                    ["id"] = compId, ["name"] = companyName, ["timeZone"] = body.Str("TimeZone"),
                    ["fk_Ln_Country_Country"] = body.Str("Fk_Ln_Country_Country"), ["countryName"] = body.Str("CountryName"),
                    ["fk_Ln_State_State"] = body.Str("Fk_Ln_State_State"), ["stateName"] = body.Str("StateName"),
                    ["fk_Ln_City_City"] = body.Str("Fk_Ln_City_City"), ["cityName"] = body.Str("CityName"), ["pinNo"] = body.Str("PinNo"),
                    ["county"] = body.Str("County"), ["community"] = body.Str("Community"), ["address"] = body.Str("Address"),
                    ["email"] = email, ["phone"] = body.Str("Phone"), ["website"] = body.Str("Website"), ["gst"] = body.Str("GST"),
                    ["contactPerson"] = body.Str("Name"), ["parentCompany"] = true, ["developerCompany"] = false,
                    ["fk_CompanyGroup_Name"] = groupId, ["tokenExpiration"] = 60, ["images"] = null
                };
                Add("CsCompany", company);

                foreach (var module in picked.Select(id => db.Find("CsProjectApp", id)).OfType<JsonObject>())
                {
                    var projectId = module.Str("Fk_Project_Name");
                    if (!db.Rows("CsMapCompanyProject").Any(m => Live(m) && Same(m.Str("CompId"), compId) && Same(m.Str("Fk_Project_Name"), projectId)))
                        Add("CsMapCompanyProject", new JsonObject { ["fk_Project_Name"] = projectId, ["projectName"] = db.Find("CsProject", projectId)?.Str("Name") });
                    Add("CsMapCompanyProjectApp", new JsonObject
                    {
                        ["fk_Project_Name"] = projectId, ["fk_ProjectApp_Name"] = module.Str("Id"),
                        ["projectName"] = db.Find("CsProject", projectId)?.Str("Name"), ["projectAppName"] = module.Str("Name")
                    });
                }

                var owners = new List<JsonObject>();
                if (db.Find("User", caller.Id) is { } callerRow && string.IsNullOrEmpty(callerRow.Str("CompId")))
                {
                    callerRow.Put("CompId", compId);
                    callerRow.Put("CompGroupId", groupId);
                    owners.Add(callerRow);
                }
                if (emailUser == null)
                {
                    var user = new JsonObject
                    {
                        ["id"] = DataStore.NewId(), ["fullName"] = body.Str("Name"), ["userName"] = email, ["email"] = email,
                        ["phoneNumber"] = body.Str("Phone"), ["userType"] = "Owner", ["timeZone"] = body.Str("TimeZone"),
                        ["checkRoles"] = new JsonArray("Owner"), ["roleNames"] = "Owner"
                    };
                    Add("User", user);
                    db.Passwords[user.Str("Id")!] = body.Str("PasswordHash") ?? "";
                    owners.Add(user);
                }
                foreach (var owner in owners)
                    Add("MapCompanyUser", new JsonObject
                    {
                        ["fk_Cy_Company_Name"] = compId, ["companyName"] = companyName,
                        ["fk_AspNetUsers_FullName"] = owner.Str("Id"), ["employeeName"] = owner.Str("FullName")
                    });
                return Results.Json(company.DeepClone());
            }
        });
    }

    /// <summary>The caller's clip with this id, or null. Call under Lock.</summary>
    private static JsonObject? Clip(DataStore db, HttpContext ctx, string? id) =>
        db.Stars(ctx.CallerId()).FirstOrDefault(s => Same(s.Str("Id"), id));
}
