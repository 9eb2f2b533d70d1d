// Part of the stand-in of the backend REST APIs and the sign-in service (not the real backend).
using System.Text.Json;
using System.Text.Json.Nodes;

namespace ApiServer;

/// <summary>
/// The in-memory data of every API: per model name (case-insensitive) a list of JSON rows, the
/// users' passwords, and the per-user star (clip) store. Take <see cref="Lock"/> around every read or
/// write of rows; hand out <see cref="JsonNode.DeepClone"/> copies, never the stored rows.
/// </summary>
public sealed class DataStore
{
    public static readonly JsonNodeOptions NodeOptions = new() { PropertyNameCaseInsensitive = true };

    /// <summary>The last store created (for code without access to DI); prefer the injected one.</summary>
    public static DataStore Current { get; private set; } = new();

    private readonly Dictionary<string, List<JsonObject>> _rows = new(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, List<JsonObject>> _stars = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>One lock for all rows, passwords and stars.</summary>
    public object Lock { get; } = new();

    /// <summary>User id → password (kept in memory only, never served).</summary>
    public Dictionary<string, string> Passwords { get; } = new(StringComparer.OrdinalIgnoreCase);

    public DataStore() => Current = this;

    /// <summary>Local time without an offset, the form the app sends and reads back.</summary>
    public static DateTime Now => DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Unspecified);

    public static string NewId() => Guid.NewGuid().ToString();

    public IEnumerable<string> Models => _rows.Keys;

    /// <summary>The live list of a model's rows (created empty when unknown). Call under Lock.</summary>
    public List<JsonObject> Rows(string model)
    {
        if (!_rows.TryGetValue(model, out var list))
            _rows[model] = list = new List<JsonObject>();
        return list;
    }

    /// <summary>The stored row with this id (case-insensitive), or null. Call under Lock.</summary>
    public JsonObject? Find(string model, string? id) =>
        id == null ? null : Rows(model).FirstOrDefault(r => string.Equals(r.Str("Id"), id, StringComparison.OrdinalIgnoreCase));

    /// <summary>Fills the standard fields a new row must carry (statuses false, not null).</summary>
    public static void StampNew(JsonObject row, string? userId, string? compId, string? compGroupId)
    {
        if (string.IsNullOrWhiteSpace(row.Str("Id"))) row.Put("Id", NewId());
        row.Put("CreatedOn", Now);
        row.Put("CreatedBy", userId);
        if (string.IsNullOrWhiteSpace(row.Str("CompId"))) row.Put("CompId", compId);
        if (string.IsNullOrWhiteSpace(row.Str("CompGroupId")) && compGroupId != null) row.Put("CompGroupId", compGroupId);
        foreach (var f in new[] { "IsDeleted", "VerifiedStatus", "ActiveStatus", "GlobalStatus", "SelectStatus" })
            if (row.Bool(f) == null) row.Put(f, false);
        row.Put("ModificationFrequency", 0);
        row.Put("RowVersion", NewRowVersion());
    }

    public static string NewRowVersion() => Convert.ToBase64String(Guid.NewGuid().ToByteArray(), 0, 8);

    // ------------------------------------------------------------------ stars (clips)

    /// <summary>
    /// The caller's starred rows as CsUserClippedData-shaped objects
    /// {id, keyId (row id), url, title (row name), category (model), priortyStatus, createdOn, createdBy, remarks}.
    /// The live list; call under Lock.
    /// </summary>
    public List<JsonObject> Stars(string userId)
    {
        if (!_stars.TryGetValue(userId, out var list))
            _stars[userId] = list = new List<JsonObject>();
        return list;
    }

    public bool IsStarred(string? userId, string model, string? rowId) =>
        userId != null && rowId != null && _stars.TryGetValue(userId, out var list) &&
        list.Any(s => string.Equals(s.Str("KeyId"), rowId, StringComparison.OrdinalIgnoreCase) &&
                      string.Equals(s.Str("Category"), model, StringComparison.OrdinalIgnoreCase));

    /// <summary>Stars a row for a user (no-op when already starred). Call under Lock.</summary>
    public void Star(string userId, string model, string rowId, string? title, string? url)
    {
        if (IsStarred(userId, model, rowId)) return;
        Stars(userId).Add(new JsonObject
        {
            ["id"] = NewId(),
            ["keyId"] = rowId,
            ["url"] = url,
            ["title"] = title,
            ["priortyStatus"] = false,
            ["category"] = model,
            ["createdOn"] = Now,
            ["createdBy"] = userId,
            ["remarks"] = null
        });
    }

    /// <summary>Removes the user's stars on these row ids (any model). Returns how many went. Call under Lock.</summary>
    public int Unstar(string userId, IEnumerable<string> rowIds)
    {
        var ids = new HashSet<string>(rowIds, StringComparer.OrdinalIgnoreCase);
        return Stars(userId).RemoveAll(s => ids.Contains(s.Str("KeyId") ?? ""));
    }

    /// <summary>Drops every user's stars on a row that no longer exists. Call under Lock.</summary>
    public void ForgetStars(string rowId)
    {
        foreach (var list in _stars.Values)
            list.RemoveAll(s => string.Equals(s.Str("KeyId"), rowId, StringComparison.OrdinalIgnoreCase));
    }

    // ------------------------------------------------------------------ seed

    /// <summary>
    /// Loads a seed file: { "passwords": { userId: password }, "rows": { model: [ rows ] } }.
    /// Missing standard fields are filled in.
    /// </summary>
    public static DataStore Load(string? path)
    {
        var store = new DataStore();
        if (path == null || !File.Exists(path)) return store;
        // Areas add their rows in seed.{Area}.json files beside the main seed.
        foreach (var file in Directory.GetFiles(Path.GetDirectoryName(path)!, "seed.*.json").Order().Prepend(path))
            store.LoadFile(file);
        return store;
    }

    private void LoadFile(string path)
    {
        var store = this;
        var root = JsonNode.Parse(File.ReadAllText(path), NodeOptions,
            new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true })?.AsObject();
        if (root == null) return;
        if (root.Get("passwords") is JsonObject pw)
            foreach (var (k, v) in pw) store.Passwords[k] = v?.ToString() ?? "";
        if (root.Get("rows") is JsonObject models)
            foreach (var (model, arr) in models)
            {
                var list = store.Rows(model);
                foreach (var n in arr?.AsArray() ?? new JsonArray())
                {
                    if (n is not JsonObject row) continue;
                    var copy = (JsonObject)row.DeepClone();
                    foreach (var f in new[] { "IsDeleted", "VerifiedStatus", "ActiveStatus", "GlobalStatus", "SelectStatus" })
                        if (copy.Bool(f) == null) copy.Put(f, false);
                    if (copy.Get("CreatedOn") == null) copy.Put("CreatedOn", Now);
                    list.Add(copy);
                }
            }
    }
}

/// <summary>Case-insensitive property helpers on JsonObject rows.</summary>
public static class Json
{
    /// <summary>The property with this name, any casing (null when absent or JSON null).</summary>
    public static JsonNode? Get(this JsonObject o, string name)
    {
        if (o.TryGetPropertyValue(name, out var v)) return v;
        foreach (var (k, val) in o)
            if (string.Equals(k, name, StringComparison.OrdinalIgnoreCase)) return val;
        return null;
    }

    /// <summary>The actual key in the object for this name (any casing), or null.</summary>
    public static string? KeyOf(this JsonObject o, string name)
    {
        foreach (var (k, _) in o)
            if (string.Equals(k, name, StringComparison.OrdinalIgnoreCase)) return k;
        return null;
    }

    /// <summary>Sets a property, reusing the existing key's casing; a new key is written camelCase.</summary>
    public static void Put(this JsonObject o, string name, JsonNode? value)
    {
        var key = o.KeyOf(name) ?? (name.Length > 0 ? char.ToLowerInvariant(name[0]) + name[1..] : name);
        o[key] = value;
    }

    public static string? Str(this JsonObject o, string name) => AsString(o.Get(name));

    public static string? AsString(JsonNode? n) => n switch
    {
        null => null,
        JsonValue v when v.GetValueKind() == JsonValueKind.String => StringOf(v),
        JsonValue v when v.GetValueKind() == JsonValueKind.Null => null,
        _ => n.ToJsonString()
    };

    /// <summary>The text of a string-kind value, whatever .NET value it wraps (string, DateTime, ...).</summary>
    private static string StringOf(JsonValue v) =>
        v.TryGetValue<string>(out var s) ? s : JsonSerializer.Deserialize<string>(v.ToJsonString()) ?? "";

    public static bool? Bool(this JsonObject o, string name) => AsBool(o.Get(name));

    public static bool? AsBool(JsonNode? n)
    {
        if (n is not JsonValue v) return null;
        switch (v.GetValueKind())
        {
            case JsonValueKind.True: return true;
            case JsonValueKind.False: return false;
            case JsonValueKind.Number: return AsDecimal(n) != 0;
            case JsonValueKind.String:
                var s = StringOf(v);
                if (bool.TryParse(s, out var b)) return b;
                if (s == "1") return true;
                if (s == "0") return false;
                return null;
            default: return null;
        }
    }

    public static decimal? Num(this JsonObject o, string name) => AsDecimal(o.Get(name));

    public static decimal? AsDecimal(JsonNode? n)
    {
        if (n is not JsonValue v) return null;
        return v.GetValueKind() switch
        {
            JsonValueKind.Number => decimal.TryParse(v.ToJsonString(), System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out var d) ? d : null,
            JsonValueKind.String => decimal.TryParse(StringOf(v), System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out var d2) ? d2 : null,
            _ => null
        };
    }

    public static DateTime? Date(this JsonObject o, string name) => AsDate(o.Get(name));

    public static DateTime? AsDate(JsonNode? n)
    {
        var s = n is JsonValue v && v.GetValueKind() == JsonValueKind.String ? StringOf(v) : null;
        if (s == null) return null;
        // A value with an offset or 'Z' comes back as local time; one without stays as written.
        return DateTime.TryParse(s, System.Globalization.CultureInfo.InvariantCulture,
            System.Globalization.DateTimeStyles.None, out var d) ? d : null;
    }

    /// <summary>Reads a request body as JSON (keys case-insensitive); null when empty or not JSON.</summary>
    public static async Task<JsonNode?> ReadBody(HttpRequest req)
    {
        try
        {
            using var sr = new StreamReader(req.Body);
            var text = await sr.ReadToEndAsync();
            return string.IsNullOrWhiteSpace(text) ? null : JsonNode.Parse(text, DataStore.NodeOptions);
        }
        catch (JsonException) { return null; }
    }

    /// <summary>A {message[, errors]} reply (the app's Response shape) with a status code.</summary>
    public static IResult Message(string message, int status = 200, object? errors = null) =>
        errors == null
            ? Results.Json(new { message }, statusCode: status)
            : Results.Json(new { message, errors }, statusCode: status);
}
