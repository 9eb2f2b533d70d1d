// Part of the stand-in of the backend REST APIs and the sign-in service (not the real backend).
using System.Text.Json.Nodes;

namespace ApiServer;

/// <summary>
/// Dropdowns ([{value,text}]), autocomplete lists ([{id,value,label,id2,value2,value3,value4}]) and
/// the country/state/city look-ups (rows GCountry, GState, GCity).
/// </summary>
public sealed class LookupArea : IApiArea
{
    private static bool Same(string? a, string? b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    private static bool Live(JsonObject r) => r.Bool("IsDeleted") != true;

    /// <summary>The field of a child model that holds its parent's id, for {Entity}/DropDown/{c}/{parentId}.</summary>
    private static readonly Dictionary<string, string> ParentField = new(StringComparer.OrdinalIgnoreCase)
    {
        ["itemsubcategory"] = "Fk_ItemCategory_Name",
        ["glpostypesub"] = "Fk_GlPosType_Name",
        ["storelocation"] = "Fk_Store_Name",
        ["storestocktrantypereason"] = "Fk_StoreStockTranType_Name",
        ["menucategory"] = "Fk_Menu_Name",
        ["menusubcategory"] = "Fk_MenuCategory_Name",
        ["invoicea4format"] = "PosId",
        ["invoicethermalformat"] = "PosId",
    };

    public void Map(IEndpointRouteBuilder app)
    {
        // ---------------------------------------------------------------- dropdowns
        app.MapGet("{entity}/DropDown/{compId}", (string entity, string compId, DataStore db) =>
            DropDown(db, entity, compId, null, null));
        app.MapGet("{entity}/DropDown/{compId}/{parentId}", (string entity, string compId, string parentId, DataStore db) =>
            DropDown(db, entity, compId, ParentField.GetValueOrDefault(entity), parentId));
        app.MapGet("MenuCategory/DropDownMenu/{compId}/{menuId}", (string compId, string menuId, DataStore db) =>
            DropDown(db, "menucategory", compId, "Fk_Menu_Name", menuId));
        app.MapGet("MenuSubCategory/DropDownMenuCtg/{compId}/{menuCtgId}", (string compId, string menuCtgId, DataStore db) =>
            DropDown(db, "menusubcategory", compId, "Fk_MenuCategory_Name", menuCtgId));
        app.MapGet("Store/AllDropDown/{compId}", (string compId, DataStore db) => DropDown(db, "store", compId, null, null));
        app.MapGet("StoreStockTranType/DropDownForTypeReason/{compId}", (string compId, DataStore db) =>
            DropDown(db, "storestocktrantype", compId, null, null));

        // Tax rates of the company's taxes: value = rate, text = "Name (rate%)", one per rate.
        // The price forms look a selected tax (value = tax id, as in ItemTax/DropDown) up here: text = its rate.
        app.MapGet("ItemTax/DropDownTaxRate/{compId}", (string compId, DataStore db) =>
        {
            lock (db.Lock)
                return Results.Json(db.Rows("itemtax")
                    .Where(r => Live(r) && Same(r.Str("CompId"), compId) && r.Num("TaxPercent") != null)
                    .OrderBy(r => r.Str("Name"))
                    .Select(r => Item(r.Str("Id"), r.Num("TaxPercent")!.Value.ToString(System.Globalization.CultureInfo.InvariantCulture)))
                    .ToList());
        });

        // Time zones (rows "TimeZone", any company).
        app.MapGet("MyBusiness/TZDropDown", (DataStore db) =>
        {
            lock (db.Lock)
                return Results.Json(db.Rows("TimeZone").Where(Live).Select(r => Item(r.Str("Id"), r.Str("Name"))).ToList());
        });

        // The company's group(s): its Fk_CompanyGroup_Name plus the groups it owns.
        app.MapGet("CompanyGroup/DropDown/{compId}", (string compId, DataStore db) =>
        {
            lock (db.Lock)
            {
                var own = db.Find("CsCompany", compId)?.Str("Fk_CompanyGroup_Name");
                return Results.Json(db.Rows("companygroup")
                    .Where(r => Live(r) && (Same(r.Str("Id"), own) || Same(r.Str("CompId"), compId)))
                    .Select(r => Item(r.Str("Id"), r.Str("Name"))).ToList());
            }
        });

        // Users of the companies of a group: value = user id, text = full name.
        app.MapGet("MyBusiness/DDBusinessUser/{groupId}", (string groupId, DataStore db) =>
        {
            lock (db.Lock)
            {
                var companies = db.Rows("CsCompany").Where(c => Same(c.Str("Fk_CompanyGroup_Name"), groupId))
                    .Select(c => c.Str("Id")).ToHashSet(StringComparer.OrdinalIgnoreCase);
                return Results.Json(db.Rows("User")
                    .Where(u => Live(u) && (Same(u.Str("CompGroupId"), groupId) || companies.Contains(u.Str("CompId") ?? "")))
                    .Select(u => Item(u.Str("Id"), u.Str("FullName") ?? u.Str("UserName"))).ToList());
            }
        });

        // Roles (rows "Role") of the company, plus the ones without a company.
        app.MapGet("Roles/DropDown/{compId}", (string compId, DataStore db) =>
        {
            lock (db.Lock)
                return Results.Json(db.Rows("Role")
                    .Where(r => Live(r) && (Same(r.Str("CompId"), compId) || string.IsNullOrEmpty(r.Str("CompId"))))
                    .Select(r => Item(r.Str("Id"), r.Str("Name"))).ToList());
        });

        // ---------------------------------------------------------------- autocomplete
        app.MapGet("Account/EmployeeAoCe", (HttpContext ctx, DataStore db) =>
        {
            var compId = GenericArea.Scope(ctx, ctx.Request.Query["CompId"]);
            var term = Term(ctx.Request);
            lock (db.Lock)
            {
                var mapped = db.Rows("MapCompanyUser").Where(m => Live(m) && Same(m.Str("Fk_Cy_Company_Name"), compId))
                    .Select(m => m.Str("Fk_AspNetUsers_FullName")).ToHashSet(StringComparer.OrdinalIgnoreCase);
                return Results.Json(db.Rows("User")
                    .Where(u => Live(u) && (Same(u.Str("CompId"), compId) || mapped.Contains(u.Str("Id") ?? "")))
                    .Where(u => Has(u.Str("FullName"), term) || Has(u.Str("Email"), term) || Has(u.Str("UserName"), term))
                    .Take(20)
                    .Select(u => Auto(u.Str("Id"), u.Str("FullName"), $"{u.Str("FullName")} ({u.Str("Email")})", null, u.Str("Email")))
                    .ToList());
            }
        });
        app.MapGet("Ledger/LedgerAoCe", (HttpContext ctx, DataStore db) => NamedRows(ctx, db, "Ledger"));
        app.MapGet("Bank/BankAoCe", (HttpContext ctx, DataStore db) => NamedRows(ctx, db, "Bank"));
        app.MapGet("Wallet/WalletAoCe", (HttpContext ctx, DataStore db) => NamedRows(ctx, db, "Wallet"));

        // id = country id, value = name.
        app.MapGet("GCountry/GetCountry", (HttpContext ctx, DataStore db) =>
        {
            var term = Term(ctx.Request);
            lock (db.Lock)
                return Results.Json(db.Rows("GCountry").Where(c => Live(c) && Has(c.Str("Name"), term)).OrderBy(c => c.Str("Name")).Take(20)
                    .Select(c => Auto(c.Str("Id"), c.Str("Name"), c.Str("Name"), null, null)).ToList());
        });

        // id = state id, value = state, label = "State, Country", id2/value2 = country. Optional CountryId.
        app.MapGet("GState/GetState", (HttpContext ctx, DataStore db) =>
        {
            var term = Term(ctx.Request);
            string? countryId = ctx.Request.Query["CountryId"];
            lock (db.Lock)
                return Results.Json(db.Rows("GState")
                    .Where(s => Live(s) && Has(s.Str("Name"), term) && (string.IsNullOrEmpty(countryId) || Same(s.Str("Fk_Country_Country"), countryId)))
                    .OrderBy(s => s.Str("Name")).Take(20)
                    .Select(s =>
                    {
                        var country = db.Find("GCountry", s.Str("Fk_Country_Country"));
                        return Auto(s.Str("Id"), s.Str("Name"), $"{s.Str("Name")}, {country?.Str("Name")}", country?.Str("Id"), country?.Str("Name"));
                    }).ToList());
        });

        // id = city row id, value = city, label = "City (pin), State", value2 = pin, value3 = county, value4 = community.
        app.MapGet("GCity/GetCity", (HttpContext ctx, DataStore db) =>
        {
            var term = Term(ctx.Request);
            lock (db.Lock)
                return Results.Json(Cities(ctx, db).Where(c => Has(c.Str("City"), term)).Take(20)
                    .Select(c => Auto(c.Str("Id"), c.Str("City"), $"{c.Str("City")} ({c.Str("PostalCode")}), {c.Str("State")}",
                        c.Str("County"), c.Str("PostalCode"), c.Str("County"), c.Str("Community"))).ToList());
        });

        // id = city row id, value = pin, label = "pin - City", value2 = city, value3 = county, value4 = community.
        app.MapGet("GCity/GetPinNo", (HttpContext ctx, DataStore db) =>
        {
            var term = Term(ctx.Request);
            lock (db.Lock)
                return Results.Json(Cities(ctx, db).Where(c => (c.Str("PostalCode") ?? "").StartsWith(term, StringComparison.OrdinalIgnoreCase)).Take(20)
                    .Select(c => Auto(c.Str("Id"), c.Str("PostalCode"), $"{c.Str("PostalCode")} - {c.Str("City")}",
                        c.Str("County"), c.Str("City"), c.Str("County"), c.Str("Community"))).ToList());
        });

        // Response {status, message, errors}: status "Single" (errors hold the one state / city to fill in),
        // "Multiple" (errors list id → name of the states / cities) or "NotFound".
        app.MapGet("GCity/GetCountryStateCity/{countryId}", (string countryId, DataStore db) =>
        {
            lock (db.Lock)
            {
                var country = db.Find("GCountry", countryId);
                if (country == null) return Response("NotFound", "Country not found.", null);
                var states = db.Rows("GState").Where(s => Live(s) && Same(s.Str("Fk_Country_Country"), countryId)).ToList();
                var cities = db.Rows("GCity").Where(c => Live(c) && Same(c.Str("Fk_Country_Country"), countryId)).ToList();
                var msg = $"{country.Str("Name")}: {states.Count} state(s), {cities.Count} city row(s).";
                if (states.Count == 1)
                {
                    var e = new Dictionary<string, string?> { ["countryId"] = country.Str("Id"), ["countryName"] = country.Str("Name"),
                        ["stateId"] = states[0].Str("Id"), ["stateName"] = states[0].Str("Name") };
                    if (cities.Count == 1) AddCity(e, cities[0]);
                    return Response("Single", msg, e);
                }
                return Response(states.Count == 0 ? "NotFound" : "Multiple", msg,
                    states.ToDictionary(s => s.Str("Id") ?? "", s => s.Str("Name")));
            }
        });

        app.MapGet("GCity/GetStateCity/{stateId}", (string stateId, DataStore db) =>
        {
            lock (db.Lock)
            {
                var state = db.Find("GState", stateId);
                if (state == null) return Response("NotFound", "State not found.", null);
                var country = db.Find("GCountry", state.Str("Fk_Country_Country"));
                var cities = db.Rows("GCity").Where(c => Live(c) && Same(c.Str("Fk_State_State"), stateId)).ToList();
                var msg = $"{state.Str("Name")}: {cities.Count} city row(s).";
                if (cities.Count == 1)
                {
                    var e = new Dictionary<string, string?> { ["countryId"] = country?.Str("Id"), ["countryName"] = country?.Str("Name"),
                        ["stateId"] = state.Str("Id"), ["stateName"] = state.Str("Name") };
                    AddCity(e, cities[0]);
                    return Response("Single", msg, e);
                }
                return Response(cities.Count == 0 ? "NotFound" : "Multiple", msg,
                    cities.ToDictionary(c => c.Str("Id") ?? "", c => (string?)$"{c.Str("City")} ({c.Str("PostalCode")})"));
            }
        });
    }

    // ------------------------------------------------------------------ helpers

    /// <summary>[{value: id, text: Name}] of a model's live rows in the company, optionally where field == parentId.</summary>
    public static IResult DropDown(DataStore db, string model, string compId, string? field, string? parentId)
    {
        lock (db.Lock)
            return Results.Json(db.Rows(model)
                .Where(r => Live(r) && Same(r.Str("CompId"), compId))
                .Where(r => parentId == null || (field != null
                    ? Same(r.Str(field), parentId)
                    : r.Any(p => (p.Key.StartsWith("Fk_", StringComparison.OrdinalIgnoreCase) || Same(p.Key, "PosId")) && Same(Json.AsString(p.Value), parentId))))
                .OrderBy(r => r.Str("Name"))
                .Select(r => Item(r.Str("Id"), r.Str("Name"))).ToList());
    }

    public static JsonObject Item(string? value, string? text) => new() { ["value"] = value, ["text"] = text };

    public static JsonObject Auto(string? id, string? value, string? label, string? id2, string? value2, string? value3 = null, string? value4 = null) =>
        new() { ["id"] = id, ["value"] = value, ["label"] = label, ["id2"] = id2, ["value2"] = value2, ["value3"] = value3, ["value4"] = value4 };

    /// <summary>
    /// The typed text of an autocomplete call (the query is built by the app's script): the first of
    /// term, q, search, searchText, prefix, prefixText, text, value, name, keyword, else the first
    /// parameter that is not CompId/CountryId/StateId. Empty = everything.
    /// </summary>
    public static string Term(HttpRequest req)
    {
        foreach (var k in new[] { "term", "q", "search", "searchText", "prefix", "prefixText", "text", "value", "name", "keyword" })
            if (req.Query.TryGetValue(k, out var v) && !string.IsNullOrWhiteSpace(v)) return v.ToString().Trim();
        foreach (var (k, v) in req.Query)
            if (!new[] { "CompId", "CountryId", "StateId", "_" }.Contains(k, StringComparer.OrdinalIgnoreCase)) return v.ToString().Trim();
        return "";
    }

    private static bool Has(string? value, string term) => term.Length == 0 || (value ?? "").Contains(term, StringComparison.OrdinalIgnoreCase);

    /// <summary>Rows named Name of a ledger-side model in the company (query CompId, else the caller's).</summary>
    private static IResult NamedRows(HttpContext ctx, DataStore db, string model)
    {
        var compId = GenericArea.Scope(ctx, ctx.Request.Query["CompId"]);
        var term = Term(ctx.Request);
        lock (db.Lock)
            return Results.Json(db.Rows(model).Where(r => Live(r) && Same(r.Str("CompId"), compId) && Has(r.Str("Name"), term))
                .OrderBy(r => r.Str("Name")).Take(20).Select(r => Auto(r.Str("Id"), r.Str("Name"), r.Str("Name"), null, null)).ToList());
    }

    /// <summary>City rows (GCity, CsCity shape) narrowed by the optional StateId / CountryId query. Call under Lock.</summary>
    private static IEnumerable<JsonObject> Cities(HttpContext ctx, DataStore db)
    {
        string? stateId = ctx.Request.Query["StateId"], countryId = ctx.Request.Query["CountryId"];
        return db.Rows("GCity").Where(c => Live(c)
                && (string.IsNullOrEmpty(stateId) || Same(c.Str("Fk_State_State"), stateId))
                && (string.IsNullOrEmpty(countryId) || Same(c.Str("Fk_Country_Country"), countryId)))
            .OrderBy(c => c.Str("City")).ThenBy(c => c.Str("PostalCode"));
    }

    private static void AddCity(Dictionary<string, string?> e, JsonObject c)
    {
        e["cityId"] = c.Str("Id");
        e["cityName"] = c.Str("City");
        e["pinNo"] = c.Str("PostalCode");
        e["county"] = c.Str("County");
        e["community"] = c.Str("Community");
    }

    private static IResult Response(string status, string message, IDictionary<string, string?>? errors) =>
        Results.Json(new { status, message, errors });
}
