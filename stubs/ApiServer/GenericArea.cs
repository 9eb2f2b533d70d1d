// Part of the stand-in of the backend REST APIs and the sign-in service (not the real backend).
using System.Text.Json;
using System.Text.Json.Nodes;

namespace ApiServer;

/// <summary>
/// The generic REST contract served for ANY model name C (rows kept per name in DataStore):
/// list, table/date/filter search, details, create, edit, delete, temp-delete, revert, verify,
/// activate, CSV upload and the star marks. Routes use literal action segments, so an area's own
/// literal routes (e.g. item/CreateNEdit1) win by routing precedence.
/// </summary>
public sealed class GenericArea : IApiArea
{
    private static readonly string[] Protected =
    {
        "Id", "CompId", "CompGroupId", "CreatedOn", "CreatedBy", "ModifiedOn", "ModifiedBy", "ModificationFrequency",
        "RowVersion", "IsDeleted", "DeletedOn", "DeletedBy", "VerifiedStatus", "VerifiedOn", "VerifiedBy",
        "ActiveStatus", "ActivatedOn", "ActivatedBy", "GlobalStatus", "SelectStatus"
    };

    public void Map(IEndpointRouteBuilder app)
    {
        app.MapGet("{model}/Index/{compId}/{pageSize:int}/{pageNo:int}/{isDeleted:bool}",
            (string model, string compId, int pageSize, int pageNo, bool isDeleted, HttpContext ctx, DataStore db) =>
            {
                lock (db.Lock) return Paged(db, ctx, model, Listed(db, model, compId, isDeleted), pageSize, pageNo);
            });

        // Body = a model row whose filled fields are the filters (strings: contains; others: equal);
        // itemId (the price lists of one item) keeps the rows whose Fk_Item_Name is that item.
        app.MapPost("{model}/TableSearch", async (string model, int? pageSelectedNum, int? pageSize, bool? isDeleted, string? itemId, HttpContext ctx, DataStore db) =>
        {
            var filter = await Json.ReadBody(ctx.Request) as JsonObject ?? new JsonObject();
            var compId = Scope(ctx, filter.Str("CompId"));
            lock (db.Lock)
                return Paged(db, ctx, model, Listed(db, model, compId, isDeleted ?? false)
                    .Where(r => TableMatch(r, filter, model) && (string.IsNullOrEmpty(itemId) || Same(r.Str("Fk_Item_Name"), itemId))),
                    pageSize ?? 0, pageSelectedNum ?? 0);
        });

        // Body = CsIndexSearch: FromDate..ToDate on CreatedOn.
        app.MapPost("{model}/DateSearch", async (string model, HttpContext ctx, DataStore db) =>
        {
            var s = await Json.ReadBody(ctx.Request) as JsonObject ?? new JsonObject();
            DateTime? from = s.Date("FromDate"), to = s.Date("ToDate");
            lock (db.Lock)
                return Paged(db, ctx, model, Listed(db, model, Scope(ctx, s.Str("CompId")), s.Bool("IsDeletedList") ?? false)
                    .Where(r => InRange(r.Date("CreatedOn"), from, to)), (int)(s.Num("PageSize") ?? 0), (int)(s.Num("PageSelectedNum") ?? 0));
        });

        // Body = CsIndexSearch with indexSearchList [{name, type, textSearch, intSearchFrom/To, boolSearch, dateSearchFrom/To}] (AND).
        app.MapPost("{model}/FilterSearch", async (string model, HttpContext ctx, DataStore db) =>
        {
            var s = await Json.ReadBody(ctx.Request) as JsonObject ?? new JsonObject();
            var conditions = (s.Get("IndexSearchList") as JsonArray ?? new JsonArray()).OfType<JsonObject>().ToList();
            lock (db.Lock)
                return Paged(db, ctx, model, Listed(db, model, Scope(ctx, s.Str("CompId")), s.Bool("IsDeletedList") ?? false)
                    .Where(r => conditions.All(c => FilterMatch(r, c))), (int)(s.Num("PageSize") ?? 0), (int)(s.Num("PageSelectedNum") ?? 0));
        });

        app.MapGet("{model}/Details/{id}/{compId}", (string model, string id, string compId, HttpContext ctx, DataStore db) =>
        {
            lock (db.Lock)
                return InCompany(db, model, id, compId) is { } row ? Results.Json(Out(db, ctx, model, row)) : Json.Message("NotFound", 404);
        });

        app.MapGet("{model}/Edit/{id}/{compId}", (string model, string id, string compId, HttpContext ctx, DataStore db) =>
        {
            lock (db.Lock)
            {
                var row = InCompany(db, model, id, compId);
                if (row == null) return Json.Message("NotFound", 404);
                if (row.Bool("GlobalStatus") == true) return Json.Message("GlobalItem", 400);
                return Results.Json(Out(db, ctx, model, row));
            }
        });

        app.MapPost("{model}/Edit", async (string model, HttpContext ctx, DataStore db) =>
        {
            if (await Json.ReadBody(ctx.Request) is not JsonObject body) return Json.Message("NotFound", 404);
            var user = ctx.Caller()!;
            lock (db.Lock)
            {
                var row = InCompany(db, model, body.Str("Id"), Scope(ctx, body.Str("CompId")));
                if (row == null) return Json.Message("NotFound", 404);
                if (row.Bool("GlobalStatus") == true) return Json.Message("GlobalItem", 400);
                if (row.Bool("VerifiedStatus") == true) return Json.Message("Verified", 400);
                var merged = (JsonObject)row.DeepClone();
                foreach (var (k, v) in body)
                    if (!Protected.Contains(k, StringComparer.OrdinalIgnoreCase)) merged.Put(k, v?.DeepClone());
                if (Duplicate(db, model, merged, row.Str("Id")) is { } dup) return dup;
                foreach (var (k, v) in merged.ToList()) row.Put(k, v?.DeepClone());
                row.Put("ModifiedOn", DataStore.Now);
                row.Put("ModifiedBy", user.Id);
                row.Put("ModificationFrequency", (int)(row.Num("ModificationFrequency") ?? 0) + 1);
                row.Put("RowVersion", DataStore.NewRowVersion());
                return Results.Json(Out(db, ctx, model, row));
            }
        });

        app.MapPost("{model}/Create", async (string model, HttpContext ctx, DataStore db) =>
        {
            if (await Json.ReadBody(ctx.Request) is not JsonObject body) return Json.Message("Invalid", 400);
            lock (db.Lock)
            {
                var row = NewRow(db, ctx, model, body);
                if (Duplicate(db, model, row, null) is { } dup) return dup;
                db.Rows(model).Add(row);
                return Results.Json(Out(db, ctx, model, row));
            }
        });

        // Body = [rows]; rows whose Name already exists (or repeats in the file) are refused and sent back, the others are added.
        app.MapPost("{model}/UploadCsv", async (string model, HttpContext ctx, DataStore db) =>
        {
            var rows = (await Json.ReadBody(ctx.Request) as JsonArray ?? new JsonArray()).OfType<JsonObject>().ToList();
            var dups = new JsonArray();
            var added = new JsonArray();
            lock (db.Lock)
            {
                foreach (var body in rows)
                {
                    var row = NewRow(db, ctx, model, body);
                    if (Duplicate(db, model, row, null) != null) { dups.Add(body.DeepClone()); continue; }
                    db.Rows(model).Add(row);
                    added.Add(Out(db, ctx, model, row));
                }
            }
            return dups.Count > 0
                ? Results.Json(new JsonObject { ["message"] = "Duplicate", ["listDataResult"] = dups }, statusCode: 400)
                : Results.Json(new JsonObject { ["message"] = "Done", ["listDataResult"] = added });
        });

        app.MapGet("{model}/DeleteSingle/{id}/{compId}", (string model, string id, string compId, DataStore db) =>
        {
            lock (db.Lock)
            {
                var row = InCompany(db, model, id, compId);
                if (row == null) return Json.Message("NotFound", 404);
                if (row.Bool("GlobalStatus") == true) return Json.Message("GlobalItem", 400);
                if (row.Bool("VerifiedStatus") == true || row.Bool("ActiveStatus") == true) return Json.Message("VerifedItem", 400);
                if (Referenced(db, row)) return Json.Message("DeleteStop", 400);
                db.Rows(model).Remove(row);
                db.ForgetStars(id);
                return Json.Message("Done");
            }
        });

        app.MapGet("{model}/RevertSingle/{id}/{compId}", (string model, string id, string compId, HttpContext ctx, DataStore db) =>
        {
            lock (db.Lock)
            {
                var row = InCompany(db, model, id, compId);
                if (row == null) return Json.Message("NotFound", 404);
                Revert(row, ctx.CallerId());
                return Json.Message("Done");
            }
        });

        // Soft delete: IsDeleted = true. Refused (nothing changed) when a row is missing, a system row or verified/active.
        app.MapPost("{model}/DeleteSelectedTemp", (string model, string? compId, HttpContext ctx, DataStore db) =>
            Bulk(ctx, db, model, compId, row =>
                row.Bool("GlobalStatus") == true ? "DeleteStop"
                : row.Bool("VerifiedStatus") == true || row.Bool("ActiveStatus") == true ? "VerifedItem" : null,
                row =>
                {
                    row.Put("IsDeleted", true);
                    row.Put("DeletedOn", DataStore.Now);
                    row.Put("DeletedBy", ctx.CallerId());
                }));

        // Permanent delete; also refused while another live row points at one of them (Fk_* / PosId).
        app.MapPost("{model}/DeleteSelected", (string model, string? compId, HttpContext ctx, DataStore db) =>
            Bulk(ctx, db, model, compId, row =>
                row.Bool("GlobalStatus") == true ? "DeleteStop"
                : row.Bool("VerifiedStatus") == true || row.Bool("ActiveStatus") == true ? "VerifedItem"
                : Referenced(db, row) ? "DeleteStop" : null,
                row =>
                {
                    db.Rows(model).Remove(row);
                    db.ForgetStars(row.Str("Id")!);
                }));

        app.MapPost("{model}/RevertSelected", (string model, string? compId, HttpContext ctx, DataStore db) =>
            Bulk(ctx, db, model, compId, _ => null, row => Revert(row, ctx.CallerId())));

        app.MapPost("{model}/VerifyUnverifySelected", (string model, string? compId, string? actionType, HttpContext ctx, DataStore db) =>
        {
            var on = actionType?.ToLowerInvariant() switch { "verify" => true, "unverify" => false, _ => (bool?)null };
            if (on == null) return Task.FromResult(Json.Message("InvalidAction", 400));
            return Bulk(ctx, db, model, compId, row => row.Bool("GlobalStatus") == true ? "GlobalItem" : null, row =>
            {
                row.Put("VerifiedStatus", on.Value);
                row.Put("VerifiedOn", DataStore.Now);
                row.Put("VerifiedBy", ctx.CallerId());
            });
        });

        app.MapPost("{model}/ActiveInactiveSelected", (string model, string? compId, string? actionType, HttpContext ctx, DataStore db) =>
        {
            var on = actionType?.ToLowerInvariant() switch { "active" => true, "inactive" => false, _ => (bool?)null };
            if (on == null) return Task.FromResult(Json.Message("InvalidAction", 400));
            return Bulk(ctx, db, model, compId, row => row.Bool("GlobalStatus") == true ? "GlobalItem" : null, row =>
            {
                row.Put("ActiveStatus", on.Value);
                row.Put("ActivatedOn", DataStore.Now);
                row.Put("ActivatedBy", ctx.CallerId());
            });
        });

        // StarUnstar {id: {rowId: name}, host, controllerName, createdBy}: one star store for every API.
        app.MapPost("UserClip/MarkStar", async (HttpContext ctx, DataStore db) =>
        {
            var body = await Json.ReadBody(ctx.Request) as JsonObject ?? new JsonObject();
            var model = body.Str("ControllerName");
            var ids = body.Get("Id") as JsonObject;
            if (string.IsNullOrWhiteSpace(model) || ids == null || ids.Count == 0) return Json.Message("NoSelection", 400);
            var host = (body.Str("Host") ?? "").TrimEnd('/');
            lock (db.Lock)
                foreach (var (id, name) in ids)
                {
                    var compId = db.Find(model, id)?.Str("CompId") ?? ctx.Caller()!.CompId;
                    db.Star(ctx.CallerId(), model, id, Json.AsString(name), $"{host}/index/{model}/{compId}");
                }
            return Json.Message("Done");
        });

        // {unStarId: [rowIds]}
        app.MapPost("UserClip/UnMarkStar", async (HttpContext ctx, DataStore db) =>
        {
            var body = await Json.ReadBody(ctx.Request) as JsonObject ?? new JsonObject();
            var ids = (body.Get("UnStarId") as JsonArray ?? new JsonArray()).Select(Json.AsString).OfType<string>().ToList();
            if (ids.Count == 0) return Json.Message("NoSelection", 400);
            lock (db.Lock) db.Unstar(ctx.CallerId(), ids);
            return Json.Message("Done");
        });
    }

    // ------------------------------------------------------------------ helpers (public for other areas)

    public static bool Same(string? a, string? b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

    /// <summary>The company to work in: the one given, else the caller's.</summary>
    public static string Scope(HttpContext ctx, string? compId) =>
        string.IsNullOrWhiteSpace(compId) ? ctx.Caller()?.CompId ?? "" : compId;

    /// <summary>Rows of a company, deleted or not, newest first. Call under Lock.</summary>
    public static IEnumerable<JsonObject> Listed(DataStore db, string model, string compId, bool isDeleted) =>
        db.Rows(model).Where(r => Same(r.Str("CompId"), compId) && (r.Bool("IsDeleted") == true) == isDeleted)
            .OrderByDescending(r => r.Date("CreatedOn") ?? DateTime.MinValue);

    public static JsonObject? InCompany(DataStore db, string model, string? id, string compId) =>
        db.Find(model, id) is { } row && Same(row.Str("CompId"), compId) ? row : null;

    /// <summary>A copy of a row for the caller, SelectStatus = starred by the caller. Call under Lock.</summary>
    public static JsonObject Out(DataStore db, HttpContext ctx, string model, JsonObject row)
    {
        var copy = (JsonObject)row.DeepClone();
        copy.Put("SelectStatus", db.IsStarred(ctx.Caller()?.Id, model, row.Str("Id")));
        return copy;
    }

    /// <summary>{totalRecords, listDataResult}; pages are 1-based; size 0 or page 0 → all rows. Call under Lock.</summary>
    public static IResult Paged(DataStore db, HttpContext ctx, string model, IEnumerable<JsonObject> rows, int pageSize, int pageNo)
    {
        var all = rows.ToList();
        var page = pageSize > 0 && pageNo > 0 ? all.Skip((pageNo - 1) * pageSize).Take(pageSize) : all;
        return Results.Json(new JsonObject
        {
            ["totalRecords"] = all.Count,
            ["listDataResult"] = new JsonArray(page.Select(r => (JsonNode)Out(db, ctx, model, r)).ToArray())
        });
    }

    /// <summary>A new row from a request body: Id (new unless an unused one is given), CreatedOn/By, CompId, statuses.</summary>
    public static JsonObject NewRow(DataStore db, HttpContext ctx, string model, JsonObject body)
    {
        var row = (JsonObject)body.DeepClone();
        var user = ctx.Caller();
        var id = row.Str("Id");
        if (string.IsNullOrWhiteSpace(id) || db.Find(model, id) != null) row.Put("Id", DataStore.NewId());
        foreach (var f in new[] { "ModifiedOn", "ModifiedBy", "DeletedOn", "DeletedBy" }) if (row.KeyOf(f) != null) row.Put(f, null);
        DataStore.StampNew(row, user?.Id, Scope(ctx, row.Str("CompId")), user?.CompGroupId);
        row.Put("SelectStatus", false);   // stars live in the star store, per user
        return row;
    }

    /// <summary>400 {message:"Duplicate", errors:{Name:"X already exists."}} when another live row of the company has the same Name.</summary>
    public static IResult? Duplicate(DataStore db, string model, JsonObject row, string? exceptId)
    {
        var name = row.Str("Name")?.Trim();
        if (string.IsNullOrEmpty(name)) return null;
        var clash = db.Rows(model).Any(r => !Same(r.Str("Id"), exceptId) && r.Bool("IsDeleted") != true &&
                                           Same(r.Str("CompId"), row.Str("CompId")) && Same(r.Str("Name")?.Trim(), name));
        return clash ? Json.Message("Duplicate", 400, new Dictionary<string, string> { ["Name"] = $"{name} already exists." }) : null;
    }

    /// <summary>True while a live row of any model points at this row through an Fk_* or PosId field. Call under Lock.</summary>
    public static bool Referenced(DataStore db, JsonObject row)
    {
        var id = row.Str("Id");
        if (string.IsNullOrEmpty(id)) return false;
        foreach (var model in db.Models.ToList())
            foreach (var r in db.Rows(model))
            {
                if (ReferenceEquals(r, row) || r.Bool("IsDeleted") == true) continue;
                foreach (var (k, v) in r)
                    if ((k.StartsWith("Fk_", StringComparison.OrdinalIgnoreCase) || Same(k, "PosId")) && Same(Json.AsString(v), id))
                        return true;
            }
        return false;
    }

    private static void Revert(JsonObject row, string userId)
    {
        row.Put("IsDeleted", false);
        row.Put("DeletedOn", DataStore.Now);
        row.Put("DeletedBy", userId);
    }

    /// <summary>
    /// Body [ids] of the company (query compId, else the caller's). All ids are checked first: a missing
    /// one → 404 NotFound, a refusal → 400 {message}; only then is the action applied to every row.
    /// </summary>
    private static async Task<IResult> Bulk(HttpContext ctx, DataStore db, string model, string? compId,
        Func<JsonObject, string?> refuse, Action<JsonObject> apply)
    {
        var ids = (await Json.ReadBody(ctx.Request) as JsonArray ?? new JsonArray())
            .Select(Json.AsString).Where(s => !string.IsNullOrWhiteSpace(s)).Select(s => s!.Trim()).Distinct().ToList();
        if (ids.Count == 0) return Json.Message("NoSelection", 400);
        var scope = Scope(ctx, compId);
        lock (db.Lock)
        {
            var rows = ids.Select(id => InCompany(db, model, id, scope)).ToList();
            if (rows.Any(r => r == null)) return Json.Message("NotFound", 404);
            foreach (var r in rows)
                if (refuse(r!) is { } why) return Json.Message(why, 400);
            foreach (var r in rows) apply(r!);
        }
        return Json.Message("Done");
    }

    public static bool InRange(DateTime? value, DateTime? from, DateTime? to)
    {
        if (from == null && to == null) return true;
        if (value == null) return false;
        if (from != null && value < from.Value.Date) return false;
        // A bare date as upper bound includes that whole day.
        if (to != null && value >= (to.Value.TimeOfDay == TimeSpan.Zero ? to.Value.Date.AddDays(1) : to.Value.AddTicks(1))) return false;
        return true;
    }

    private static readonly string[] TableSkip = { "CompId", "CompGroupId", "RowVersion", "IsDeleted", "SelectStatus", "ModificationFrequency" };
    private static readonly string[] NullableStatuses = { "VerifiedStatus", "ActiveStatus", "GlobalStatus" };
    // Models whose new record starts with every Show* flag true (the bill formats).
    private static readonly string[] ShowOnByDefault = { "invoicethermalformat", "invoicea4format" };

    private static bool StartsTrue(string? model, string key) =>
        ShowOnByDefault.Contains(model, StringComparer.OrdinalIgnoreCase) && key.StartsWith("Show", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Table search: filled strings → contains (dates → same day); true → equal; false only for the
    /// nullable status flags; non-zero numbers → equal. Blank/default values (null, "", 0, false,
    /// 0001-01-01) cannot be told from "no filter" and are ignored. The grids build the search record
    /// from a new record, so for a flag that starts true it is the other way round: true is ignored,
    /// false is equal.
    /// </summary>
    public static bool TableMatch(JsonObject row, JsonObject filter, string? model = null)
    {
        foreach (var (key, node) in filter)
        {
            if (node is not JsonValue v || TableSkip.Contains(key, StringComparer.OrdinalIgnoreCase)) continue;
            switch (v.GetValueKind())
            {
                case JsonValueKind.String:
                    var text = Json.AsString(v)!.Trim();
                    if (text.Length == 0 || text.StartsWith("0001-01-01")) continue;
                    if (text.Length >= 10 && char.IsDigit(text[0]) && text[4] == '-' && Json.AsDate(v) is { } day)
                    {
                        if (row.Date(key)?.Date != day.Date) return false;
                    }
                    else if (!(Json.AsString(row.Get(key)) ?? "").Contains(text, StringComparison.OrdinalIgnoreCase)) return false;
                    break;
                case JsonValueKind.True:
                    if (!StartsTrue(model, key) && row.Bool(key) != true) return false;
                    break;
                case JsonValueKind.False:
                    if ((NullableStatuses.Contains(key, StringComparer.OrdinalIgnoreCase) || StartsTrue(model, key)) && row.Bool(key) == true) return false;
                    break;
                case JsonValueKind.Number:
                    var n = Json.AsDecimal(v);
                    if (n is null or 0) continue;
                    if (row.Num(key) != n) return false;
                    break;
            }
        }
        return true;
    }

    /// <summary>One filter-search condition on property Name: string contains, int/decimal range, bool equal, DateTime range.</summary>
    public static bool FilterMatch(JsonObject row, JsonObject c)
    {
        var prop = c.Str("Name");
        if (string.IsNullOrWhiteSpace(prop)) return true;
        var type = (c.Str("Type") ?? "").ToLowerInvariant();
        var text = c.Str("TextSearch");
        decimal? nFrom = c.Num("IntSearchFrom"), nTo = c.Num("IntSearchTo");
        DateTime? dFrom = c.Date("DateSearchFrom"), dTo = c.Date("DateSearchTo");
        var b = c.Bool("BoolSearch");

        if (type == "bool" || (type == "" && b != null))
            return b == null || (row.Bool(prop) ?? false) == b;
        if (type is "int" or "decimal" or "double" || (type == "" && (nFrom != null || nTo != null)))
        {
            if (nFrom == null && nTo == null) return true;
            var val = row.Num(prop);
            return val != null && (nFrom == null || val >= nFrom) && (nTo == null || val <= nTo);
        }
        if (type == "datetime" || (type == "" && (dFrom != null || dTo != null)))
            return InRange(row.Date(prop), dFrom, dTo);
        if (string.IsNullOrWhiteSpace(text)) return true;
        return (Json.AsString(row.Get(prop)) ?? "").Contains(text.Trim(), StringComparison.OrdinalIgnoreCase);
    }
}
