// Part of the stand-in of the backend REST APIs and the sign-in service (not the real backend).
using System.Text.Json.Nodes;

namespace ApiServer;

/// <summary>
/// Discounts, menu item maps, menu sub-categories and the customers' membership types: the item
/// look-ups of the menu item map form and the customer / membership type autocompletes (the app's
/// script sends `?term=&lt;typed&gt;&amp;CompId=&lt;c&gt;`). Lists, forms and dropdowns are GenericArea's
/// and LookupArea's. These routes carry order 1, so another area serving the same look-up wins.
/// </summary>
public sealed class Setup2Area : IApiArea
{
    private static bool Live(JsonObject r) => r.Bool("IsDeleted") != true;

    public void Map(IEndpointRouteBuilder app)
    {
        // The company's live items with exactly this code (any casing), each with its stock per store;
        // the form takes the item when there is one.
        app.MapGet("Item/SearchItemCode/{code}/{compId}", (string code, string compId, HttpContext ctx, DataStore db) =>
        {
            lock (db.Lock)
                return Results.Json(Items(db, compId)
                    .Where(r => GenericArea.Same(r.Str("ItemCode")?.Trim(), code.Trim()))
                    .Select(r =>
                    {
                        var item = GenericArea.Out(db, ctx, "item", r);
                        item.Put("ItemInventoryList", InventoryArea.Inventory(db, compId, r.Str("Id")));
                        return item;
                    }).ToList());
        }).WithOrder(1);

        // Items whose name or code holds the typed text: id, value = name, label = "name (code)".
        app.MapGet("Item/SearchItemName", (HttpContext ctx, DataStore db) =>
        {
            var term = LookupArea.Term(ctx.Request);
            lock (db.Lock)
                return Results.Json(Items(db, GenericArea.Scope(ctx, ctx.Request.Query["CompId"]))
                    .Where(r => Has(r.Str("Name"), term) || Has(r.Str("ItemCode"), term))
                    .OrderBy(r => r.Str("Name")).Take(20)
                    .Select(r => LookupArea.Auto(r.Str("Id"), r.Str("Name"), $"{r.Str("Name")} ({r.Str("ItemCode")})", null, null))
                    .ToList());
        }).WithOrder(1);

        // Customers (rows "Customer") by name or phone: id, value = name, label = "name (phone)".
        app.MapGet("Customer/SearchCustomer", (HttpContext ctx, DataStore db) =>
        {
            var term = LookupArea.Term(ctx.Request);
            var compId = GenericArea.Scope(ctx, ctx.Request.Query["CompId"]);
            lock (db.Lock)
                return Results.Json(db.Rows("Customer")
                    .Where(r => Live(r) && GenericArea.Same(r.Str("CompId"), compId) && (Has(r.Str("Name"), term) || Has(r.Str("PhoneNo"), term)))
                    .OrderBy(r => r.Str("Name")).Take(20)
                    .Select(r => LookupArea.Auto(r.Str("Id"), r.Str("Name"),
                        string.IsNullOrEmpty(r.Str("PhoneNo")) ? r.Str("Name") : $"{r.Str("Name")} ({r.Str("PhoneNo")})", null, null))
                    .ToList());
        }).WithOrder(1);

        // Membership types by name: id, value = name, id2 / value2 = the price type the membership sells at.
        app.MapGet("MembershipType/SearchMemberType", (HttpContext ctx, DataStore db) =>
        {
            var term = LookupArea.Term(ctx.Request);
            var compId = GenericArea.Scope(ctx, ctx.Request.Query["CompId"]);
            lock (db.Lock)
                return Results.Json(db.Rows("membershiptype")
                    .Where(r => Live(r) && GenericArea.Same(r.Str("CompId"), compId) && Has(r.Str("Name"), term))
                    .OrderBy(r => r.Str("Name")).Take(20)
                    .Select(r => LookupArea.Auto(r.Str("Id"), r.Str("Name"), r.Str("Name"), r.Str("Fk_ItemPriceType_Name"),
                        db.Find("itempricetype", r.Str("Fk_ItemPriceType_Name"))?.Str("Name")))
                    .ToList());
        }).WithOrder(1);
    }

    /// <summary>The company's live items. Call under Lock.</summary>
    private static IEnumerable<JsonObject> Items(DataStore db, string compId) =>
        db.Rows("item").Where(r => Live(r) && GenericArea.Same(r.Str("CompId"), compId));

    private static bool Has(string? value, string term) => term.Length == 0 || (value ?? "").Contains(term, StringComparison.OrdinalIgnoreCase);
}
