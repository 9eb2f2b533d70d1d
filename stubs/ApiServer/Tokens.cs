// Part of the stand-in of the backend REST APIs and the sign-in service (not the real backend).
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace ApiServer;

/// <summary>The signed-in caller of an API request (from the bearer token).</summary>
public sealed record ApiUser(string Id, string Name, string? Email, string CompId, string? CompGroupId, IReadOnlyList<string> Roles);

public static class ApiUserExtensions
{
    public const string ItemKey = "ApiServer.User";

    /// <summary>The caller put there by the token check (null on anonymous endpoints).</summary>
    public static ApiUser? Caller(this HttpContext ctx) => ctx.Items.TryGetValue(ItemKey, out var u) ? u as ApiUser : null;

    public static string CallerId(this HttpContext ctx) => ctx.Caller()?.Id ?? "";
}

/// <summary>
/// Issues and checks the HS256 JWTs, keeps the one-time sign-in handoff tokens, and builds the
/// CsLoginCookies reply.
/// </summary>
public sealed class TokenService
{
    public const string ClaimUserId = "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/nameidentifier";
    public const string ClaimName = "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name";
    public const string ClaimEmail = "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/emailaddress";
    public const string ClaimRole = "http://schemas.microsoft.com/ws/2008/06/identity/claims/role";

    private readonly byte[] _key;
    private readonly DataStore _db;
    private readonly Dictionary<string, string> _handoffs = new();   // token → user id
    public int Minutes { get; }

    public TokenService(IConfiguration config, DataStore db)
    {
        _db = db;
        _key = Encoding.UTF8.GetBytes(config["Jwt:Key"] is { Length: > 0 } k ? k : "stand-in-signing-key-for-the-local-test-backend-only");
        Minutes = int.TryParse(config["Jwt:Minutes"], out var m) && m > 0 ? m : 60;
    }

    // ------------------------------------------------------------------ handoff tokens

    public string NewHandoff(string userId)
    {
        var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(20)).ToLowerInvariant();
        lock (_handoffs) _handoffs[token] = userId;
        return token;
    }

    /// <summary>The user id of a handoff token, which is used up; null when unknown or used.</summary>
    public string? ConsumeHandoff(string token)
    {
        lock (_handoffs) return _handoffs.Remove(token, out var userId) ? userId : null;
    }

    // ------------------------------------------------------------------ users

    /// <summary>A seeded user matched by user name or email (case-insensitive) and password; null when wrong.</summary>
    public JsonObject? CheckPassword(string? login, string? password)
    {
        if (string.IsNullOrWhiteSpace(login) || password == null) return null;
        lock (_db.Lock)
        {
            var user = _db.Rows("User").FirstOrDefault(u => u.Bool("IsDeleted") != true &&
                (string.Equals(u.Str("UserName"), login.Trim(), StringComparison.OrdinalIgnoreCase) ||
                 string.Equals(u.Str("Email"), login.Trim(), StringComparison.OrdinalIgnoreCase)));
            if (user == null) return null;
            return _db.Passwords.TryGetValue(user.Str("Id") ?? "", out var pw) && pw == password
                ? (JsonObject)user.DeepClone() : null;
        }
    }

    public JsonObject? FindUser(string? userId)
    {
        lock (_db.Lock) return _db.Find("User", userId)?.DeepClone() as JsonObject;
    }

    /// <summary>The user's company id, or "NoCompany".</summary>
    public static string CompanyOf(JsonObject user) => user.Str("CompId") is { Length: > 0 } c ? c : "NoCompany";

    // ------------------------------------------------------------------ JWT

    /// <summary>CsLoginCookies for a user, with a fresh JWT.</summary>
    public JsonObject LoginCookies(JsonObject user)
    {
        var expires = DateTime.UtcNow.AddMinutes(Minutes);
        var compId = CompanyOf(user);
        JsonObject? company;
        List<string> companies;
        lock (_db.Lock)
        {
            company = _db.Find("CsCompany", compId)?.DeepClone() as JsonObject;
            companies = _db.Rows("MapCompanyUser")
                .Where(m => m.Bool("IsDeleted") != true && string.Equals(m.Str("Fk_AspNetUsers_FullName"), user.Str("Id"), StringComparison.OrdinalIgnoreCase))
                .Select(m => m.Str("Fk_Cy_Company_Name") ?? "").Where(c => c.Length > 0).ToList();
        }
        if (company != null && !companies.Contains(compId, StringComparer.OrdinalIgnoreCase)) companies.Insert(0, compId);
        var timezone = user.Str("TimeZone") ?? company?.Str("TimeZone") ?? "India Standard Time";
        var roles = user.Get("CheckRoles") is JsonArray ra ? ra.Select(r => r?.ToString() ?? "").Where(r => r.Length > 0).ToList()
            : (user.Str("RoleNames") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToList();
        var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        var payload = new JsonObject
        {
            [ClaimUserId] = user.Str("Id"),
            [ClaimName] = user.Str("FullName") ?? user.Str("UserName"),
            [ClaimEmail] = user.Str("Email"),
            ["timezone"] = timezone,
            ["userType"] = user.Str("UserType") ?? "",
            ["companyName"] = company?.Str("Name") ?? "",
            ["complogo"] = company?.Str("Images") is { Length: > 0 } logo ? logo : "NoLogo",
            ["parentcompany"] = (company?.Bool("ParentCompany") ?? false) ? "True" : "False",
            ["companyGroupId"] = company?.Str("Fk_CompanyGroup_Name") ?? user.Str("CompGroupId") ?? "",
            ["userthememain"] = user.Str("UserThemeMain") ?? "Default",
            [ClaimRole] = new JsonArray(roles.Select(r => (JsonNode?)r).ToArray()),
            ["companylist"] = new JsonArray(companies.Select(c => (JsonNode?)c).ToArray()),
            ["CompanyId"] = compId,
            ["exp"] = new DateTimeOffset(expires).ToUnixTimeSeconds(),
            ["iat"] = now
        };

        return new JsonObject
        {
            ["accessToken"] = Sign(payload),
            ["expiration"] = expires.ToString("yyyy-MM-ddTHH:mm:ssZ"),
            ["tokenExpiration"] = Minutes,
            ["timezone"] = timezone,
            ["userId"] = user.Str("Id"),
            ["userName"] = user.Str("FullName") ?? user.Str("UserName"),
            ["companyId"] = compId
        };
    }

    /// <summary>
    /// HS256 JWT. The payload JSON is kept to ASCII without '&gt;', '?' and '~' (escaped as \u....),
    /// so its base64url text never holds '-' or '_': the app's own payload parser reads it as plain base64.
    /// </summary>
    public string Sign(JsonObject payload)
    {
        var header = B64Url(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}"));
        var json = payload.ToJsonString().Replace("?", "\\u003F").Replace("~", "\\u007E").Replace("\u007F", "\\u007F");
        var body = B64Url(Encoding.ASCII.GetBytes(json));
        var sig = B64Url(HMACSHA256.HashData(_key, Encoding.ASCII.GetBytes(header + "." + body)));
        return header + "." + body + "." + sig;
    }

    /// <summary>The caller of a valid, unexpired token; null otherwise.</summary>
    public ApiUser? Validate(string? jwt)
    {
        var parts = jwt?.Split('.');
        if (parts is not { Length: 3 }) return null;
        try
        {
            var expected = HMACSHA256.HashData(_key, Encoding.ASCII.GetBytes(parts[0] + "." + parts[1]));
            if (!CryptographicOperations.FixedTimeEquals(expected, FromB64Url(parts[2]))) return null;
            var p = JsonNode.Parse(FromB64Url(parts[1]))?.AsObject();
            if (p == null) return null;
            var exp = p.Num("exp");
            if (exp == null || exp <= DateTimeOffset.UtcNow.ToUnixTimeSeconds()) return null;
            var roles = p.Get(ClaimRole) is JsonArray a ? a.Select(r => r?.ToString() ?? "").ToList() : new List<string>();
            return new ApiUser(p.Str(ClaimUserId) ?? "", p.Str(ClaimName) ?? "", p.Str(ClaimEmail),
                p.Str("CompanyId") ?? "NoCompany", p.Str("companyGroupId"), roles);
        }
        catch (Exception e) when (e is FormatException or JsonException or InvalidOperationException)
        {
            return null;
        }
    }

    public static string B64Url(byte[] bytes) => Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');

    public static byte[] FromB64Url(string s)
    {
        s = s.Replace('-', '+').Replace('_', '/');
        return Convert.FromBase64String(s + new string('=', (4 - s.Length % 4) % 4));
    }
}
