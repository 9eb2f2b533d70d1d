// Part of the stand-in of the backend REST APIs and the sign-in service (not the real backend).
using System.Text.Json.Nodes;

namespace ApiServer;

/// <summary>
/// Inventory: stock transactions (rows "storestocktran") listed per transaction type; saving one
/// adds its quantity to or takes it from the store's stock ("storeitem", one row per store and item)
/// as its type ("storestocktrantype") says: IsQtyAdd adds to the store, otherwise it takes; IsTwoStore
/// moves it from the store to the second store. The give and receive entries with customers
/// ("storetran", Give true/false) are listed per kind (?TranType=trangive|tranreceive), per customer,
/// item and dates (the customer's ledger), with their images ("storetranimage"). The item's details
/// carry its stock per store (ItemInventoryList). Everything else (details, delete, revert, verify,
/// activate, stars, dropdowns) is GenericArea's and LookupArea's.
/// </summary>
public sealed class InventoryArea : IApiArea
{
    private const string StockTrans = "storestocktran";
    private const string StoreItems = "storeitem";
    private const string Trans = "storetran";

    private static bool Live(JsonObject r) => r.Bool("IsDeleted") != true;
    private static bool Same(string? a, string? b) => GenericArea.Same(a, b);
    private static decimal N(JsonObject o, string f) => o.Num(f) ?? 0;

    /// <summary>An item's stock per store (ItemInventoryList); call under Lock.</summary>
    public static JsonArray Inventory(DataStore db, string compId, string? itemId) => new(db.Rows(StoreItems)
        .Where(r => Live(r) && Same(r.Str("CompId"), compId) && Same(r.Str("Fk_Item_Name"), itemId))
        .GroupBy(r => r.Str("Fk_Store_Name") ?? "")
        .Select(g => (JsonNode)new JsonObject
        {
            ["storeId"] = g.Key,
            ["storeName"] = db.Find("store", g.Key)?.Str("Name") ?? g.Key,
            ["quantity"] = g.Sum(r => N(r, "StoreItemQuantity")),
            ["minStock"] = g.Select(r => r.Num("MinStock")).FirstOrDefault(v => v != null),
            ["maxStock"] = g.Select(r => r.Num("MaxStock")).FirstOrDefault(v => v != null)
        }).ToArray());

    // The generic contract's row tests (table search, filter search, date range).
    private static bool TableMatch(JsonObject row, JsonObject filter) => GenericArea.TableMatch(row, filter);
    private static bool FilterMatch(JsonObject row, JsonObject c) => GenericArea.FilterMatch(row, c);
    private static bool InRange(DateTime? value, DateTime? from, DateTime? to) => GenericArea.InRange(value, from, to);

    public void Map(IEndpointRouteBuilder app)
    {
        // ---------------------------------------------------------------- stock transactions of one type

        app.MapGet("storestocktran/Index/{compId}/{pageSize:int}/{pageNo:int}/{isDeleted:bool}/{tranTypeId?}",
            (string compId, int pageSize, int pageNo, bool isDeleted, string? tranTypeId, HttpContext ctx, DataStore db) =>
            {
                lock (db.Lock)
                    return GenericArea.Paged(db, ctx, StockTrans, GenericArea.Listed(db, StockTrans, compId, isDeleted)
                        .Where(r => OfType(db, r, tranTypeId)), pageSize, pageNo);
            });

        app.MapPost("storestocktran/TableSearch", async (int? pageSelectedNum, int? pageSize, bool? isDeleted, string? tranTypeId, HttpContext ctx, DataStore db) =>
        {
            var filter = await Json.ReadBody(ctx.Request) as JsonObject ?? new JsonObject();
            lock (db.Lock)
                return GenericArea.Paged(db, ctx, StockTrans, GenericArea.Listed(db, StockTrans, GenericArea.Scope(ctx, filter.Str("CompId")), isDeleted ?? false)
                    .Where(r => OfType(db, r, tranTypeId) && TableMatch(r, filter)), pageSize ?? 0, pageSelectedNum ?? 0);
        });

        app.MapPost("storestocktran/DateSearch", (string? tranTypeId, HttpContext ctx, DataStore db) =>
            DateSearch(ctx, db, StockTrans, r => OfType(db, r, tranTypeId)));
        app.MapPost("storestocktran/FilterSearch", (string? tranTypeId, HttpContext ctx, DataStore db) =>
            FilterSearch(ctx, db, StockTrans, r => OfType(db, r, tranTypeId)));

        // Saves the entry and moves its stock; 400 {message:"Invalid", errors:{field: text}} when incomplete.
        app.MapPost("storestocktran/Create", async (HttpContext ctx, DataStore db) =>
        {
            if (await Json.ReadBody(ctx.Request) is not JsonObject body) return Json.Message("Invalid", 400);
            var user = ctx.Caller()!;
            lock (db.Lock)
            {
                var row = GenericArea.NewRow(db, ctx, StockTrans, body);
                var compId = row.Str("CompId")!;
                var type = TranType(db, compId, row.Str("Fk_StoreStockTranType_Name"));
                var item = Live(db, "item", compId, row.Str("Fk_Item_Name"));
                string? from = row.Str("Fk_Store_Name_From"), to = row.Str("Fk_Store_Name_To");
                var qty = N(row, "Quantity");
                var twoStore = type?.Bool("IsTwoStore") == true;

                var errors = new Dictionary<string, string>();
                if (type == null) errors["Fk_StoreStockTranType_Name"] = "Choose the transaction type.";
                if (item == null) errors["SearchItem"] = "Choose the item.";
                if (qty <= 0) errors["Quantity"] = "Enter a quantity above 0.";
                if (Live(db, "store", compId, from) == null) errors["Fk_Store_Name_From"] = "Choose the store.";
                if (twoStore && (Live(db, "store", compId, to) == null || Same(from, to))) errors["Fk_Store_Name_To"] = "Choose the other store.";
                if (type?.Bool("IsReason") == true && Live(db, "storestocktrantypereason", compId, row.Str("Fk_StoreStockTranTypeReason_Name")) == null)
                    errors["Fk_StoreStockTranTypeReason_Name"] = "Choose the reason.";
                if (errors.Count > 0) return Json.Message("Invalid", 400, errors);

                row.Put("Fk_StoreStockTranType_Name", type!.Str("Id"));
                foreach (var f in new[] { "Fk_ItemDepartment_Name", "Fk_ItemCategory_Name", "Fk_ItemCategorySub_Name" })
                    row.Put(f, item!.Str(f));
                if (row.Num("ItemSellingPrice") is { } price) row.Put("ItemSPTotal", price * qty);
                if (!twoStore) row.Put("Fk_Store_Name_To", null);

                var fromRow = Stock(db, user, compId, from!, item!, row);
                Move(fromRow, twoStore || type.Bool("IsQtyAdd") != true ? -qty : qty);
                // Limits asked for on the form are kept where the store item had none.
                foreach (var limit in new[] { "MinStock", "MaxStock" })
                    if (fromRow.Num(limit) == null && row.Num(limit) is { } value) fromRow.Put(limit, value);
                Move(fromRow, 0);
                if (twoStore) Move(Stock(db, user, compId, to!, item!, row), qty);

                db.Rows(StockTrans).Add(row);
                return Results.Json(GenericArea.Out(db, ctx, StockTrans, row));
            }
        });

        // The item's stock row in a store (its min and max stock), or null when it has none.
        app.MapGet("StoreItem/MinMaxVal/{itemId}/{storeId}/{compId}", (string itemId, string storeId, string compId, HttpContext ctx, DataStore db) =>
        {
            lock (db.Lock)
                return StoreItem(db, compId, storeId, itemId) is { } row
                    ? Results.Json(GenericArea.Out(db, ctx, StoreItems, row))
                    : Results.Text("null", "application/json");
        });

        // The item row (forms read its ItemCode) with its stock per store: ItemInventoryList [{storeId, storeName, quantity, minStock, maxStock}].
        app.MapGet("Item/ItemDetails/{id}/{compId}", (string id, string compId, HttpContext ctx, DataStore db) =>
        {
            lock (db.Lock)
            {
                if (Live(db, "item", compId, id) is not { } item) return Json.Message("NotFound", 404);
                var copy = GenericArea.Out(db, ctx, "item", item);
                copy.Put("ItemInventoryList", Inventory(db, compId, id));
                return Results.Json(copy);
            }
        }).WithOrder(-1);

        // ---------------------------------------------------------------- give and receive entries

        app.MapGet("storetran/Index/{compId}/{pageSize:int}/{pageNo:int}/{isDeleted:bool}",
            (string compId, int pageSize, int pageNo, bool isDeleted, string? tranType, HttpContext ctx, DataStore db) =>
            {
                lock (db.Lock)
                    return GenericArea.Paged(db, ctx, Trans, GenericArea.Listed(db, Trans, compId, isDeleted)
                        .Where(r => OfKind(r, tranType)), pageSize, pageNo);
            });

        app.MapPost("storetran/TableSearch", async (int? pageSelectedNum, int? pageSize, bool? isDeleted, string? tranType, HttpContext ctx, DataStore db) =>
        {
            var filter = await Json.ReadBody(ctx.Request) as JsonObject ?? new JsonObject();
            lock (db.Lock)
                return GenericArea.Paged(db, ctx, Trans, GenericArea.Listed(db, Trans, GenericArea.Scope(ctx, filter.Str("CompId")), isDeleted ?? false)
                    .Where(r => OfKind(r, tranType) && TableMatch(r, filter)), pageSize ?? 0, pageSelectedNum ?? 0);
        });

        app.MapPost("storetran/DateSearch", (string? tranType, HttpContext ctx, DataStore db) =>
            DateSearch(ctx, db, Trans, r => OfKind(r, tranType)));
        app.MapPost("storetran/FilterSearch", (string? tranType, HttpContext ctx, DataStore db) =>
            FilterSearch(ctx, db, Trans, r => OfKind(r, tranType)));

        // A give (Give true: TranGiveQty/Wgt) or a receive (Give false: TranReceiveQty/Wgt) of an item with a customer.
        app.MapPost("storetran/Create", async (HttpContext ctx, DataStore db) =>
        {
            if (await Json.ReadBody(ctx.Request) is not JsonObject body) return Json.Message("Invalid", 400);
            var user = ctx.Caller()!;
            lock (db.Lock)
            {
                var row = GenericArea.NewRow(db, ctx, Trans, body);
                var compId = row.Str("CompId")!;
                var give = row.Bool("Give") ?? N(row, "TranGiveQty") > 0;
                var qtyField = give ? "TranGiveQty" : "TranReceiveQty";
                var errors = new Dictionary<string, string>();
                if (Live(db, "item", compId, row.Str("Fk_Item_Name")) == null) errors["SearchItem"] = "Choose the item.";
                if (Live(db, "Customer", compId, row.Str("Fk_Lr_Customer_Name")) == null) errors["SearchCustomer"] = "Choose the customer.";
                if (N(row, qtyField) <= 0) errors[qtyField] = "Enter a quantity above 0.";
                if (errors.Count > 0) return Json.Message("Invalid", 400, errors);

                row.Put("Give", give);
                foreach (var f in give ? new[] { "TranReceiveQty", "TranReceiveWgt" } : new[] { "TranGiveQty", "TranGiveWgt" })
                    row.Put(f, null);
                row.Put("Quantity", row.Num(qtyField));
                row.Put("Weight", row.Num(give ? "TranGiveWgt" : "TranReceiveWgt"));
                row.Put("Fk_An_AspNetUsers_FullName", user.Name);
                db.Rows(Trans).Add(row);
                return Results.Json(GenericArea.Out(db, ctx, Trans, row));
            }
        });

        // The customer's ledger: entries by customer, item and dates ("No" = any), newest first.
        app.MapGet("StoreTran/TranList/{compId}/{pageSize:int}/{pageNo:int}/{isDeleted:bool}/{customerId}/{itemId}/{from}/{to}",
            (string compId, int pageSize, int pageNo, bool isDeleted, string customerId, string itemId, string from, string to, HttpContext ctx, DataStore db) =>
            {
                DateTime? start = DateTime.TryParse(from, out var f) ? f : null, end = DateTime.TryParse(to, out var t) ? t : null;
                lock (db.Lock)
                    return GenericArea.Paged(db, ctx, Trans, GenericArea.Listed(db, Trans, compId, isDeleted)
                        .Where(r => (Same(customerId, "No") || Same(r.Str("Fk_Lr_Customer_Name"), customerId))
                                    && (Same(itemId, "No") || Same(r.Str("Fk_Item_Name"), itemId))
                                    && InRange(r.Date("CreatedOn"), start, end)), pageSize, pageNo);
            });

        // The images of a give (TranType trangive) or receive entry, each with the address it is served at.
        app.MapGet("StoreTranImage/ImageList/{compId}/{tranId}/{tranType}", (string compId, string tranId, string tranType, HttpContext ctx, DataStore db) =>
        {
            var field = Same(tranType, "tranreceive") ? "Fk_StoreTranReceive_Id" : "Fk_StoreTranGive_Id";
            lock (db.Lock)
                return Results.Json(GenericArea.Listed(db, "storetranimage", compId, false)
                    .Where(r => Same(r.Str(field), tranId)).Reverse()
                    .Select(r =>
                    {
                        var copy = GenericArea.Out(db, ctx, "storetranimage", r);
                        copy.Put("ImageUrl", $"{ctx.Request.Scheme}://{ctx.Request.Host}/files/Images/StoreTranImage/{Uri.EscapeDataString(r.Str("Name") ?? "")}");
                        return copy;
                    }).ToList());
        });
    }

    // ------------------------------------------------------------------ helpers (call under Lock)

    private static JsonObject? Live(DataStore db, string model, string compId, string? id) =>
        GenericArea.InCompany(db, model, id, compId) is { } row && Live(row) ? row : null;

    /// <summary>The company's transaction type with this id (or, for older rows, this name).</summary>
    private static JsonObject? TranType(DataStore db, string compId, string? idOrName) =>
        Live(db, "storestocktrantype", compId, idOrName)
        ?? db.Rows("storestocktrantype").FirstOrDefault(r => Live(r) && Same(r.Str("CompId"), compId) && Same(r.Str("Name"), idOrName));

    /// <summary>True when the entry is of the type (by id or name); an empty type means any.</summary>
    private static bool OfType(DataStore db, JsonObject row, string? tranTypeId)
    {
        if (string.IsNullOrWhiteSpace(tranTypeId)) return true;
        var type = row.Str("Fk_StoreStockTranType_Name");
        return Same(type, tranTypeId) || Same(type, db.Find("storestocktrantype", tranTypeId)?.Str("Name"));
    }

    /// <summary>trangive: the gives, tranreceive: the receives, anything else: both.</summary>
    private static bool OfKind(JsonObject row, string? tranType)
    {
        var give = row.Bool("Give") ?? N(row, "TranGiveQty") > 0;
        return Same(tranType, "trangive") ? give : Same(tranType, "tranreceive") ? !give : true;
    }

    private static async Task<IResult> DateSearch(HttpContext ctx, DataStore db, string model, Func<JsonObject, bool> keep)
    {
        var s = await Json.ReadBody(ctx.Request) as JsonObject ?? new JsonObject();
        lock (db.Lock)
            return GenericArea.Paged(db, ctx, model, GenericArea.Listed(db, model, GenericArea.Scope(ctx, s.Str("CompId")), s.Bool("IsDeletedList") ?? false)
                .Where(r => keep(r) && InRange(r.Date("CreatedOn"), s.Date("FromDate"), s.Date("ToDate"))), (int)(s.Num("PageSize") ?? 0), (int)(s.Num("PageSelectedNum") ?? 0));
    }

    private static async Task<IResult> FilterSearch(HttpContext ctx, DataStore db, string model, Func<JsonObject, bool> keep)
    {
        var s = await Json.ReadBody(ctx.Request) as JsonObject ?? new JsonObject();
        var conditions = (s.Get("IndexSearchList") as JsonArray ?? new JsonArray()).OfType<JsonObject>().ToList();
        lock (db.Lock)
            return GenericArea.Paged(db, ctx, model, GenericArea.Listed(db, model, GenericArea.Scope(ctx, s.Str("CompId")), s.Bool("IsDeletedList") ?? false)
                .Where(r => keep(r) && conditions.All(c => FilterMatch(r, c))), (int)(s.Num("PageSize") ?? 0), (int)(s.Num("PageSelectedNum") ?? 0));
    }

    private static JsonObject? StoreItem(DataStore db, string compId, string? storeId, string? itemId) =>
        db.Rows(StoreItems).FirstOrDefault(r => Live(r) && Same(r.Str("CompId"), compId) && Same(r.Str("Fk_Store_Name"), storeId) && Same(r.Str("Fk_Item_Name"), itemId));

    /// <summary>The item's stock row in the store; a new one (quantity 0, the entry's location and lot) when it has none.</summary>
    private static JsonObject Stock(DataStore db, ApiUser user, string compId, string storeId, JsonObject item, JsonObject entry)
    {
        if (StoreItem(db, compId, storeId, item.Str("Id")) is { } row) return row;
        row = new JsonObject
        {
            ["fk_Store_Name"] = storeId, ["fk_Item_Name"] = item.Str("Id"), ["itemName"] = item.Str("Name"), ["storeItemQuantity"] = 0,
            ["fk_StoreLocation_Name"] = entry.Str("Fk_StoreLocation_Name"), ["lotNo"] = entry.Str("LotNo"),
            ["locationDescription"] = entry.Str("LocationDescription")
        };
        DataStore.StampNew(row, user.Id, compId, user.CompGroupId);
        db.Rows(StoreItems).Add(row);
        return row;
    }

    /// <summary>Adds to (or takes from) the stock and refreshes the min/max flags.</summary>
    private static void Move(JsonObject row, decimal delta)
    {
        var qty = N(row, "StoreItemQuantity") + delta;
        row.Put("StoreItemQuantity", qty);
        row.Put("MinStatus", row.Num("MinStock") is { } min && qty <= min);
        row.Put("MaxStatus", row.Num("MaxStock") is { } max && qty >= max);
        row.Put("ModifiedOn", DataStore.Now);
        row.Put("RowVersion", DataStore.NewRowVersion());
    }
}
