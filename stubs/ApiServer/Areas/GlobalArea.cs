// Part of the stand-in of the backend REST APIs and the sign-in service (not the real backend).
using System.Text.Json.Nodes;

namespace ApiServer;

/// <summary>
/// Global items (POS setup, model glitem): the four save steps glitem/CreateNEdit1..4 (item fields, cost
/// price, selling price, info) and glitem/Edit with the item's current prices. A global item's prices are
/// rows of itemcostprice / itemsellingprice whose Fk_Item_Name is the global item's id, so the item area's
/// CPList / SPList and ImageList serve them; the Edit of such a price row is answered here, the Edit of an
/// item's price row is handed on to the item area. Global taxes (glitemtax) and the global dropdowns
/// (GlItemBrand/DropDown/{c}, GlPosType..., rows glitembrand, glpostype, ...) need only the generic calls.
/// </summary>
public sealed class GlobalArea : IApiArea
{
    private const string Model = "glitem";

    /// <summary>Selling price row field ← global item field, copied on each selling price save.</summary>
    private static readonly (string Price, string Item)[] SpItemFields =
    {
        ("Name", "Name"), ("ItemCode", "ItemCode"), ("MRP", "MRP"), ("UnitQty", "UnitQty"), ("Fk_ItemPack_Name", "Fk_GlItemPack_Name"),
        ("Fk_ItemUnit_Name", "Fk_GlItemUnit_Name"), ("Fk_ItemSize_Name", "Fk_GlItemSize_Name"), ("Fk_ItemBrand_Name", "Fk_GlItemBrand_Name")
    };

    public void Map(IEndpointRouteBuilder app)
    {
        // Step 1 creates the global item (or updates it when its Id is known); steps 2-4 need the saved item.
        for (var step = 1; step <= 4; step++)
        {
            var s = step;
            app.MapPost($"glitem/CreateNEdit{s}", (HttpContext ctx, DataStore db) => Save(ctx, db, s));
        }

        app.MapGet("glitem/Edit/{id}/{compId}", (string id, string compId, HttpContext ctx, DataStore db) =>
        {
            lock (db.Lock)
            {
                var row = GenericArea.InCompany(db, Model, id, compId);
                if (row == null) return Json.Message("NotFound", 404);
                if (row.Bool("GlobalStatus") == true) return Json.Message("GlobalItem", 400);
                return Results.Json(ItemArea.WithPrices(db, ctx, row, Model));
            }
        });

        // Ordered before the item area's routes of the same address, which get the price rows of items.
        app.MapGet("ItemCostPrice/Edit/{id}/{compId}", (string id, string compId, HttpContext ctx, DataStore db) =>
            PriceAsItem(db, ctx, "itemcostprice", id, compId)).Add(b => ((RouteEndpointBuilder)b).Order = -2);
        app.MapGet("ItemSellingPrice/Edit/{id}/{compId}", (string id, string compId, HttpContext ctx, DataStore db) =>
            PriceAsItem(db, ctx, "itemsellingprice", id, compId)).Add(b => ((RouteEndpointBuilder)b).Order = -2);
    }

    private static async Task<IResult> Save(HttpContext ctx, DataStore db, int step)
    {
        if (await Json.ReadBody(ctx.Request) is not JsonObject body) return Json.Message("Invalid", 400);
        var user = ctx.Caller()!;
        lock (db.Lock)
        {
            var row = GenericArea.InCompany(db, Model, body.Str("Id"), GenericArea.Scope(ctx, body.Str("CompId")));
            if (row == null)
            {
                if (step != 1) return Json.Message("NotFound", 404);
                row = GenericArea.NewRow(db, ctx, Model, ItemArea.ItemFields(body));
                if (GenericArea.Duplicate(db, Model, row, null) is { } dup) return dup;
                db.Rows(Model).Add(row);
            }
            else
            {
                if (row.Bool("GlobalStatus") == true) return Json.Message("GlobalItem", 400);
                if (row.Bool("VerifiedStatus") == true) return Json.Message("Verified", 400);
                // Steps 1 and 4 write the item's own fields; steps 2 and 3 only its cost / selling price.
                if (step is 1 or 4)
                {
                    var merged = (JsonObject)row.DeepClone();
                    foreach (var (k, v) in ItemArea.ItemFields(body))
                        if (!ItemArea.Protected.Contains(k, StringComparer.OrdinalIgnoreCase)) merged.Put(k, v?.DeepClone());
                    if (GenericArea.Duplicate(db, Model, merged, row.Str("Id")) is { } dup) return dup;
                    foreach (var (k, v) in merged.ToList()) row.Put(k, v?.DeepClone());
                }
                ItemArea.Touch(row, user.Id);
            }

            if (step == 2) ItemArea.WritePrice(db, ctx, row, body, "itemcostprice", "CostPriceI", ItemArea.CpFields, SpItemFields, ItemArea.CostAmounts);
            if (step == 3) ItemArea.WritePrice(db, ctx, row, body, "itemsellingprice", "SellingPriceI", ItemArea.SpFields, SpItemFields, ItemArea.SellingAmounts);
            return Results.Json(ItemArea.WithPrices(db, ctx, row, Model));
        }
    }

    /// <summary>
    /// A price row of a global item loaded for editing, as the global item with this price in the price fields;
    /// a price row of anything else goes on to the other endpoint of the same address (the item area's).
    /// </summary>
    private static async Task<IResult> PriceAsItem(DataStore db, HttpContext ctx, string model, string id, string compId)
    {
        lock (db.Lock)
        {
            var price = GenericArea.InCompany(db, model, id, compId);
            var row = price == null ? null : GenericArea.InCompany(db, Model, price.Str("Fk_Item_Name"), compId);
            if (row != null)
            {
                if (price!.Bool("GlobalStatus") == true || row.Bool("GlobalStatus") == true) return Json.Message("GlobalItem", 400);
                var item = ItemArea.WithPrices(db, ctx, row, Model);
                if (model == "itemcostprice") ItemArea.PutPrice(item, price, ItemArea.CpFields, "CostPriceI", "CostPriceRv");
                else ItemArea.PutPrice(item, price, ItemArea.SpFields, "SellingPriceI", "SellingPriceRv");
                return Results.Json(item);
            }
        }
        var self = ctx.GetEndpoint() as RouteEndpoint;
        var next = ctx.RequestServices.GetRequiredService<EndpointDataSource>().Endpoints.OfType<RouteEndpoint>()
            .FirstOrDefault(e => e != self && e.Order > self!.Order && e.RoutePattern.RawText == self.RoutePattern.RawText);
        if (next?.RequestDelegate == null) return Json.Message("NotFound", 404);
        await next.RequestDelegate(ctx);
        return Results.Empty;
    }
}
