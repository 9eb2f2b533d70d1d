// Part of the stand-in of the backend REST APIs and the sign-in service (not the real backend).
using System.Text.Json.Nodes;

namespace ApiServer;

/// <summary>
/// Items (POS setup): the four save steps item/CreateNEdit1..4 (item fields, cost price, selling price,
/// info), item/Edit with the item's current prices, the per-item cost and selling price histories
/// (rows itemcostprice / itemsellingprice, Fk_Item_Name = item id) and their Edit as an item, the
/// item's images, and the tax-rate list the price forms read the rates from.
/// </summary>
public sealed class ItemArea : IApiArea
{
    internal static readonly string[] CpFields =
    {
        "SamePurchaseSaleTax", "CalCPBeforetax", "CPBeforeTax", "CPAfterTax", "HideCostPrice", "CashDiscountPurchase",
        "AmountDiscountPurchase", "SchemePurchase", "Fk_ItemTax_Name11", "Fk_ItemTax_Name12", "Fk_ItemTax_Name13",
        "Fk_ItemTax_Name14", "TaxOrder11", "TaxOrder12", "TaxOrder13", "TaxOrder14", "TaxRate11", "TaxRate12", "TaxRate13",
        "TaxRate14", "TaxAmount11", "TaxAmount12", "TaxAmount13", "TaxAmount14", "CostPrice", "SchemePurchaseAmt",
        "CashDiscountPurchaseAmt"
    };

    internal static readonly string[] SpFields =
    {
        "Fk_ItemPriceType_Name", "CalSPBeforeTax", "SRPBeforeTax", "SRPAfterTax", "SPCashDisc", "SellingAmountDiscount",
        "SellingTradeDiscount", "Fk_ItemTax_Name21", "Fk_ItemTax_Name22", "Fk_ItemTax_Name23", "Fk_ItemTax_Name24",
        "TaxOrder21", "TaxOrder22", "TaxOrder23", "TaxOrder24", "TaxRate21", "TaxRate22", "TaxRate23", "TaxRate24",
        "TaxAmount21", "TaxAmount22", "TaxAmount23", "TaxAmount24", "SPCashDiscAmt", "SellingTradeDiscountAmt"
    };

    /// <summary>The item's fields that a selling price row carries (price field, item field).</summary>
    internal static readonly (string Price, string Item)[] SpItemFields =
        new[] { "Name", "ItemCode", "MRP", "Fk_ItemPack_Name", "Fk_ItemUnit_Name", "Fk_ItemSize_Name", "Fk_ItemBrand_Name", "UnitQty" }.Select(f => (f, f)).ToArray();

    /// <summary>Form-only fields of an item that are not stored on the item row.</summary>
    internal static readonly string[] NotStored =
    {
        "CostPriceI", "CostPriceRv", "SellingPriceI", "SellingPriceRv", "TaxRate", "ShowCostPrice", "RowVersionBase64"
    };

    internal static readonly string[] Protected =
    {
        "Id", "CompId", "CompGroupId", "CreatedOn", "CreatedBy", "ModifiedOn", "ModifiedBy", "ModificationFrequency",
        "RowVersion", "IsDeleted", "DeletedOn", "DeletedBy", "VerifiedStatus", "VerifiedOn", "VerifiedBy",
        "ActiveStatus", "ActivatedOn", "ActivatedBy", "GlobalStatus", "SelectStatus"
    };

    public void Map(IEndpointRouteBuilder app)
    {
        // Step 1 creates the item (or updates it when its Id is known); steps 2-4 need the saved item.
        app.MapPost("item/CreateNEdit1", (HttpContext ctx, DataStore db) => Save(ctx, db, 1));
        app.MapPost("item/CreateNEdit2", (HttpContext ctx, DataStore db) => Save(ctx, db, 2));
        app.MapPost("item/CreateNEdit3", (HttpContext ctx, DataStore db) => Save(ctx, db, 3));
        app.MapPost("item/CreateNEdit4", (HttpContext ctx, DataStore db) => Save(ctx, db, 4));

        app.MapGet("item/Edit/{id}/{compId}", (string id, string compId, HttpContext ctx, DataStore db) =>
        {
            lock (db.Lock)
            {
                var row = GenericArea.InCompany(db, "item", id, compId);
                if (row == null) return Json.Message("NotFound", 404);
                if (row.Bool("GlobalStatus") == true) return Json.Message("GlobalItem", 400);
                return Results.Json(WithPrices(db, ctx, row));
            }
        });

        app.MapGet("ItemCostPrice/CPList/{compId}/{pageSize:int}/{pageNo:int}/{isDeleted:bool}/{itemId}",
            (string compId, int pageSize, int pageNo, bool isDeleted, string itemId, HttpContext ctx, DataStore db) =>
            {
                lock (db.Lock)
                    return GenericArea.Paged(db, ctx, "itemcostprice", Prices(db, "itemcostprice", compId, itemId, isDeleted), pageSize, pageNo);
            });
        app.MapGet("ItemSellingPrice/SPList/{compId}/{pageSize:int}/{pageNo:int}/{isDeleted:bool}/{itemId}",
            (string compId, int pageSize, int pageNo, bool isDeleted, string itemId, HttpContext ctx, DataStore db) =>
            {
                lock (db.Lock)
                    return GenericArea.Paged(db, ctx, "itemsellingprice", Prices(db, "itemsellingprice", compId, itemId, isDeleted), pageSize, pageNo);
            });

        // A price row loaded for editing, as the item it belongs to with this price in the price fields.
        app.MapGet("ItemCostPrice/Edit/{id}/{compId}", (string id, string compId, HttpContext ctx, DataStore db) =>
            PriceAsItem(db, ctx, "itemcostprice", id, compId));
        app.MapGet("ItemSellingPrice/Edit/{id}/{compId}", (string id, string compId, HttpContext ctx, DataStore db) =>
            PriceAsItem(db, ctx, "itemsellingprice", id, compId));

        // The item's (or global item's) images; isDeleted "No"/"Yes" (or a bool). Url = where the file is served.
        app.MapGet("ItemImage/ImageList/{compId}/{itemId}/{isDeleted}", (string compId, string itemId, string isDeleted, HttpContext ctx, DataStore db) =>
        {
            var deleted = isDeleted.Equals("Yes", StringComparison.OrdinalIgnoreCase) || isDeleted.Equals("true", StringComparison.OrdinalIgnoreCase);
            lock (db.Lock)
                return Results.Json(GenericArea.Listed(db, "itemimage", compId, deleted)
                    .Where(r => GenericArea.Same(r.Str("Fk_Item_Name"), itemId) || GenericArea.Same(r.Str("Fk_GlItem_Name"), itemId))
                    .Reverse()
                    .Select(r =>
                    {
                        var copy = GenericArea.Out(db, ctx, "itemimage", r);
                        if (string.IsNullOrWhiteSpace(copy.Str("Url")))
                            copy.Put("Url", $"{ctx.Request.Scheme}://{ctx.Request.Host}/files/Images/PosItem/{Uri.EscapeDataString(r.Str("Name") ?? "")}");
                        return copy;
                    }).ToList());
        });
    }

    private static async Task<IResult> Save(HttpContext ctx, DataStore db, int step)
    {
        if (await Json.ReadBody(ctx.Request) is not JsonObject body) return Json.Message("Invalid", 400);
        var user = ctx.Caller()!;
        lock (db.Lock)
        {
            var row = GenericArea.InCompany(db, "item", body.Str("Id"), GenericArea.Scope(ctx, body.Str("CompId")));
            if (row == null)
            {
                if (step != 1) return Json.Message("NotFound", 404);
                row = GenericArea.NewRow(db, ctx, "item", ItemFields(body));
                if (GenericArea.Duplicate(db, "item", row, null) is { } dup) return dup;
                db.Rows("item").Add(row);
            }
            else
            {
                if (row.Bool("GlobalStatus") == true) return Json.Message("GlobalItem", 400);
                if (row.Bool("VerifiedStatus") == true) return Json.Message("Verified", 400);
                // Steps 1 and 4 write the item's own fields; steps 2 and 3 only its cost / selling price.
                if (step is 1 or 4)
                {
                    var merged = (JsonObject)row.DeepClone();
                    foreach (var (k, v) in ItemFields(body))
                        if (!Protected.Contains(k, StringComparer.OrdinalIgnoreCase)) merged.Put(k, v?.DeepClone());
                    if (GenericArea.Duplicate(db, "item", merged, row.Str("Id")) is { } dup) return dup;
                    foreach (var (k, v) in merged.ToList()) row.Put(k, v?.DeepClone());
                }
                Touch(row, user.Id);
            }

            if (step == 2) WritePrice(db, ctx, row, body, "itemcostprice", "CostPriceI", CpFields, SpItemFields, CostAmounts);
            if (step == 3) WritePrice(db, ctx, row, body, "itemsellingprice", "SellingPriceI", SpFields, SpItemFields, SellingAmounts);
            return Results.Json(WithPrices(db, ctx, row));
        }
    }

    /// <summary>The body without the price fields and the form-only fields: what the item (or global item) row keeps.</summary>
    internal static JsonObject ItemFields(JsonObject body)
    {
        var o = new JsonObject();
        foreach (var (k, v) in body)
            if (!CpFields.Concat(SpFields).Concat(NotStored).Contains(k, StringComparer.OrdinalIgnoreCase) || GenericArea.Same(k, "Fk_ItemPriceType_Name"))
                o[k] = v?.DeepClone();
        return o;
    }

    /// <summary>
    /// Writes the price of a save (item or global item): the row named by the item's {idField} (CostPriceI /
    /// SellingPriceI) when it is one of this item's, else a new row of the item's price history. A selling price
    /// carries the item's {sellingItemFields}. The amounts are worked out here.
    /// </summary>
    internal static void WritePrice(DataStore db, HttpContext ctx, JsonObject item, JsonObject body, string model, string idField,
        string[] fields, (string Price, string Item)[] sellingItemFields, Action<JsonObject> amounts)
    {
        var price = GenericArea.InCompany(db, model, body.Str(idField), item.Str("CompId")!);
        if (price != null && !GenericArea.Same(price.Str("Fk_Item_Name"), item.Str("Id"))) price = null;
        var values = new JsonObject();
        foreach (var f in fields)
            values.Put(f, body.Get(f)?.DeepClone());
        if (model == "itemsellingprice")
            foreach (var (p, i) in sellingItemFields) values.Put(p, item.Get(i)?.DeepClone());
        amounts(values);

        if (price == null)
        {
            price = GenericArea.NewRow(db, ctx, model, values);
            price.Put("Fk_Item_Name", item.Str("Id"));
            price.Put("CompId", item.Str("CompId"));
            price.Put("CompGroupId", item.Str("CompGroupId"));
            db.Rows(model).Add(price);
        }
        else
        {
            foreach (var (k, v) in values) price.Put(k, v?.DeepClone());
            Touch(price, ctx.CallerId());
        }
    }

    /// <summary>
    /// Tax amounts of up to four taxes applied in order: taxes of one order form one stage, and a tax of order n is
    /// charged on the base grown by the stages before it: base × (1 + (stages 1..n-1) / 100) × rate / 100.
    /// </summary>
    internal static decimal[] TaxAmounts(decimal baseAmount, decimal[] rates, int[] orders)
    {
        var stage = new decimal[5];
        for (var i = 0; i < 4; i++)
            if (orders[i] is >= 1 and <= 4) stage[orders[i]] += rates[i];
        return Enumerable.Range(0, 4).Select(i =>
        {
            if (orders[i] is < 1 or > 4) return 0m;
            var before = stage.Skip(1).Take(orders[i] - 1).Sum();
            return Math.Round(baseAmount * (1 + before / 100) * rates[i] / 100, 2);
        }).ToArray();
    }

    private static decimal N(JsonObject o, string f) => o.Num(f) ?? 0;

    internal static void CostAmounts(JsonObject p)
    {
        var gross = N(p, "CPBeforeTax");
        var baseAmount = (gross - N(p, "AmountDiscountPurchase")) * (100 - (N(p, "CashDiscountPurchase") + N(p, "SchemePurchase"))) / 100;
        var amounts = TaxAmounts(baseAmount, Enumerable.Range(1, 4).Select(i => N(p, $"TaxRate1{i}")).ToArray(),
            Enumerable.Range(1, 4).Select(i => (int)N(p, $"TaxOrder1{i}")).ToArray());
        for (var i = 0; i < 4; i++) p.Put($"TaxAmount1{i + 1}", amounts[i]);
        p.Put("SchemePurchaseAmt", Math.Round(gross * N(p, "SchemePurchase") / 100, 2));
        p.Put("CashDiscountPurchaseAmt", Math.Round(gross * N(p, "CashDiscountPurchase") / 100, 2));
        p.Put("CostPrice", p.Num("CPAfterTax"));
    }

    internal static void SellingAmounts(JsonObject p)
    {
        var gross = N(p, "SRPBeforeTax");
        var baseAmount = (gross - N(p, "SellingAmountDiscount")) * (100 - (N(p, "SPCashDisc") + N(p, "SellingTradeDiscount"))) / 100;
        var amounts = TaxAmounts(baseAmount, Enumerable.Range(1, 4).Select(i => N(p, $"TaxRate2{i}")).ToArray(),
            Enumerable.Range(1, 4).Select(i => (int)N(p, $"TaxOrder2{i}")).ToArray());
        for (var i = 0; i < 4; i++) p.Put($"TaxAmount2{i + 1}", amounts[i]);
        p.Put("SPCashDiscAmt", Math.Round(gross * N(p, "SPCashDisc") / 100, 2));
        p.Put("SellingTradeDiscountAmt", Math.Round(gross * N(p, "SellingTradeDiscount") / 100, 2));
    }

    internal static void Touch(JsonObject row, string userId)
    {
        row.Put("ModifiedOn", DataStore.Now);
        row.Put("ModifiedBy", userId);
        row.Put("ModificationFrequency", (int)(row.Num("ModificationFrequency") ?? 0) + 1);
        row.Put("RowVersion", DataStore.NewRowVersion());
    }

    /// <summary>Live or deleted price rows of one item, newest first. Call under Lock.</summary>
    private static IEnumerable<JsonObject> Prices(DataStore db, string model, string compId, string itemId, bool isDeleted) =>
        GenericArea.Listed(db, model, compId, isDeleted).Where(r => GenericArea.Same(r.Str("Fk_Item_Name"), itemId));

    /// <summary>The item (of {model}: item or glitem) as the forms read it: its row plus its current (newest live) cost and selling price. Call under Lock.</summary>
    internal static JsonObject WithPrices(DataStore db, HttpContext ctx, JsonObject row, string model = "item")
    {
        var item = GenericArea.Out(db, ctx, model, row);
        var compId = row.Str("CompId") ?? "";
        if (Prices(db, "itemcostprice", compId, row.Str("Id")!, false).FirstOrDefault() is { } cp)
            PutPrice(item, cp, CpFields, "CostPriceI", "CostPriceRv");
        if (Prices(db, "itemsellingprice", compId, row.Str("Id")!, false).FirstOrDefault() is { } sp)
            PutPrice(item, sp, SpFields, "SellingPriceI", "SellingPriceRv");
        return item;
    }

    internal static void PutPrice(JsonObject item, JsonObject price, string[] fields, string idField, string rvField)
    {
        foreach (var f in fields)
            item.Put(f, price.Get(f)?.DeepClone());
        item.Put(idField, price.Str("Id"));
        item.Put(rvField, price.Str("RowVersion"));
    }

    private static IResult PriceAsItem(DataStore db, HttpContext ctx, string model, string id, string compId)
    {
        lock (db.Lock)
        {
            var price = GenericArea.InCompany(db, model, id, compId);
            var row = price == null ? null : GenericArea.InCompany(db, "item", price.Str("Fk_Item_Name"), compId);
            if (row == null) return Json.Message("NotFound", 404);
            if (price!.Bool("GlobalStatus") == true || row.Bool("GlobalStatus") == true) return Json.Message("GlobalItem", 400);
            var item = WithPrices(db, ctx, row);
            if (model == "itemcostprice") PutPrice(item, price, CpFields, "CostPriceI", "CostPriceRv");
            else PutPrice(item, price, SpFields, "SellingPriceI", "SellingPriceRv");
            return Results.Json(item);
        }
    }
}
