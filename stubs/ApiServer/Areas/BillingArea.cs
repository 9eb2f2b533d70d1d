// Part of the stand-in of the backend REST APIs and the sign-in service (not the real backend).
using System.Text.Json.Nodes;

namespace ApiServer;

/// <summary>
/// Retail billing (InvRetail/*): bills are rows "billcustomerinfo" keeping their lines ("lines",
/// billcustomeritem-shaped) and payments ("payments") inside the row. The bill arithmetic is done
/// here from the stored items, selling prices (itemsellingprice), taxes (itemtax), the entered
/// discounts and the POS's bill setting (billsetting); completing a bill takes the stock out of the
/// POS's store (storeitem) and writes the give/receive entries (storetran). The list family
/// (InvRetail/Index, TableSearch, DateSearch, FilterSearch, delete, revert, verify, activate) is
/// GenericArea's on "billcustomerinfo". Also the billing screen's look-ups: the customer's price
/// list and returnable items, and the POS's sales persons, banks and wallets.
/// </summary>
public sealed class BillingArea : IApiArea
{
    private const string Bills = "billcustomerinfo";

    private static bool Live(JsonObject r) => r.Bool("IsDeleted") != true;
    private static bool Same(string? a, string? b) => GenericArea.Same(a, b);
    private static decimal N(JsonObject o, string f) => o.Num(f) ?? 0;
    private static decimal R2(decimal d) => Math.Round(d, 2, MidpointRounding.AwayFromZero);

    public void Map(IEndpointRouteBuilder app)
    {
        // InvRetail/{list action} is the generic contract on the bill rows.
        ((IApplicationBuilder)app).Use((ctx, next) =>
        {
            if (ctx.Request.RouteValues.TryGetValue("model", out var m) && Same(m as string, "InvRetail"))
                ctx.Request.RouteValues["model"] = Bills;
            return next(ctx);
        });

        // The POS's bill settings for the billing screen (a blank bill).
        app.MapGet("InvRetail/Create/{posId}/{compId}", (string posId, string compId, DataStore db) =>
        {
            lock (db.Lock)
            {
                if (GenericArea.InCompany(db, "pos", posId, compId) == null) return Json.Message("NotFound", 404);
                var o = Settings(Setting(db, posId));
                o["posId"] = posId;
                o["compId"] = compId;
                return Results.Json(o);
            }
        });

        // One entry line: a new bill when Fk_BillCustomerInfo_Id is empty; ItemQty is added to the
        // item's line (negative takes away; the line goes at 0).
        app.MapPost("InvRetail/Create", async (HttpContext ctx, DataStore db) =>
        {
            if (await Json.ReadBody(ctx.Request) is not JsonObject body) return Json.Message("Invalid", 400);
            var user = ctx.Caller()!;
            var compId = GenericArea.Scope(ctx, body.Str("CompId"));
            lock (db.Lock)
            {
                JsonObject? stored = null;
                JsonObject bill;
                if (string.IsNullOrWhiteSpace(body.Str("Fk_BillCustomerInfo_Id")))
                {
                    var pos = GenericArea.InCompany(db, "pos", body.Str("PosId"), compId);
                    if (pos == null) return Json.Message("NotFound", 404);
                    var no = db.Rows(Bills).Where(b => Same(b.Str("PosId"), pos.Str("Id")))
                        .Select(b => int.TryParse(b.Str("BillNo"), out var n) ? n : 0).DefaultIfEmpty(0).Max() + 1;
                    bill = new JsonObject
                    {
                        ["posId"] = pos.Str("Id"),
                        ["fk_Store_Name"] = body.Str("PosStoreId") ?? pos.Str("Fk_Store_Name"),
                        ["fk_ItemPriceType_Name"] = body.Str("Fk_ItemPriceType_Name") ?? pos.Str("Fk_ItemPriceType_Name"),
                        ["billNo"] = no.ToString(),
                        ["formattedInv"] = $"{pos.Str("InvInitial")}-{no}",
                        ["billStatus"] = "Open",
                        ["lines"] = new JsonArray(),
                        ["payments"] = new JsonArray()
                    };
                    DataStore.StampNew(bill, user.Id, compId, body.Str("CompGroupId") ?? user.CompGroupId);
                }
                else
                {
                    stored = GenericArea.InCompany(db, Bills, body.Str("Fk_BillCustomerInfo_Id"), compId);
                    if (stored == null) return Json.Message("NotFound", 404);
                    if (Closed(stored) is { } closed) return closed;
                    var rv = body.Str("RowVersion");
                    if (!string.IsNullOrEmpty(rv) && rv != stored.Str("RowVersion")) return Json.Message("Concurrency", 409);
                    bill = (JsonObject)stored.DeepClone();
                    bill.Put("BillStatus", "Open");
                }

                if (!string.IsNullOrWhiteSpace(body.Str("Fk_Lr_Customer_Name"))) SetCustomer(db, bill, body.Str("Fk_Lr_Customer_Name")!);
                if (!string.IsNullOrWhiteSpace(body.Str("Fk_SalesPerson_UserName")))
                {
                    bill.Put("Fk_SalesPerson_UserName", body.Str("Fk_SalesPerson_UserName"));
                    bill.Put("SalesPerson", db.Find("User", body.Str("Fk_SalesPerson_UserName"))?.Str("FullName") ?? body.Str("Fk_SalesPerson_UserName"));
                }

                var itemId = body.Str("Fk_Item_Name");
                if (GenericArea.InCompany(db, "item", itemId, compId) == null) return Json.Message("NoItem", 400);
                var priceType = body.Str("Fk_ItemPriceType_Name") ?? bill.Str("Fk_ItemPriceType_Name");
                var lines = Lines(bill);
                var line = lines.OfType<JsonObject>().FirstOrDefault(l => Same(l.Str("Fk_Item_Name"), itemId) && Same(l.Str("Fk_ItemPriceType_Name"), priceType));
                var qty = body.Num("ItemQty") ?? 0;
                if (line == null)
                {
                    if (qty <= 0) return Json.Message("InvalidQty", 400);
                    line = new JsonObject
                    {
                        ["id"] = DataStore.NewId(), ["fk_Item_Name"] = itemId, ["fk_ItemPriceType_Name"] = priceType,
                        ["itemQty"] = 0, ["itemQtyFree"] = 0, ["createdOn"] = DataStore.Now, ["createdBy"] = user.Id
                    };
                    lines.Add(line);
                }
                line.Put("ItemQty", N(line, "ItemQty") + qty);
                line.Put("ItemQtyFree", N(line, "ItemQtyFree") + (body.Num("ItemQtyFree") ?? 0));
                // The entered item discount: a percent, else an amount a unit (kept until another is entered).
                if (body.Num("ItemDiscountPer") is > 0)
                {
                    line.Put("DiscItemAge", body.Num("ItemDiscountPer"));
                }
                else if (body.Num("ItemDiscountAmt") is > 0)
                {
                    line.Put("DiscItemAge", 0);
                    line.Put("DiscItemAmt", body.Num("ItemDiscountAmt"));
                }
                if (body.Num("CustomPriceAT") is > 0) line.Put("CustomPriceAT", body.Num("CustomPriceAT"));
                if (body.Num("ReceivedQty") != null) line.Put("ReceivedQty", body.Num("ReceivedQty"));
                if (body.Num("ReceivedWeight") != null) line.Put("ReceivedWeight", body.Num("ReceivedWeight"));
                if (N(line, "ItemQty") <= 0) lines.Remove(line);
                else if (Price(db, bill, line) is { } failed) return failed;

                Changed(db, bill, user.Id);
                if (stored == null) db.Rows(Bills).Add(bill);
                else foreach (var (k, v) in bill.ToList()) stored.Put(k, v?.DeepClone());
                return Results.Json(Composite(db, ctx, stored ?? bill, null));
            }
        });

        app.MapGet("InvRetail/DeleteBillItem/{lineId}/{billId}/{compId}", (string lineId, string billId, string compId, HttpContext ctx, DataStore db) =>
        {
            lock (db.Lock)
            {
                var bill = GenericArea.InCompany(db, Bills, billId, compId);
                if (bill == null) return Json.Message("NotFound", 404);
                if (Closed(bill) is { } closed) return closed;
                var lines = Lines(bill);
                var line = lines.OfType<JsonObject>().FirstOrDefault(l => Same(l.Str("Id"), lineId));
                if (line == null) return Json.Message("NotFound", 404);
                lines.Remove(line);
                Changed(db, bill, ctx.CallerId());
                return Results.Json(Composite(db, ctx, bill, null));
            }
        });

        // status: Hold (kept to go on with later) or Void (cancelled).
        app.MapGet("InvRetail/HoldNCancelBill/{billId}/{status}/{posId}/{compId}", (string billId, string status, string posId, string compId, HttpContext ctx, DataStore db) =>
        {
            if (!Same(status, "Hold") && !Same(status, "Void")) return Json.Message("InvalidAction", 400);
            lock (db.Lock)
            {
                var bill = GenericArea.InCompany(db, Bills, billId, compId);
                if (bill == null) return Json.Message("NotFound", 404);
                if (Closed(bill) is { } closed) return closed;
                bill.Put("BillStatus", Same(status, "Hold") ? "Hold" : "Void");
                Changed(db, bill, ctx.CallerId());
                return Results.Json(Composite(db, ctx, bill, null));
            }
        });

        // Paid in cash for what partial payments left; the stock goes out of the POS's store.
        app.MapGet("InvRetail/CompleteBill/{billId}/{compId}/{posId}/{posStoreId}", (string billId, string compId, string posId, string posStoreId, HttpContext ctx, DataStore db) =>
        {
            var user = ctx.Caller()!;
            lock (db.Lock)
            {
                var bill = GenericArea.InCompany(db, Bills, billId, compId);
                if (bill == null) return Json.Message("NotFound", 404);
                if (Closed(bill) is { } closed) return closed;
                var lines = Lines(bill).OfType<JsonObject>().ToList();
                if (lines.Count == 0) return Json.Message("EmptyBill", 400);
                var balance = N(bill, "BillAmount") - N(bill, "PaidAmount");
                if (balance > 0) Payments(bill).Add(Payment("Cash", balance, null));
                bill.Put("PaidAmount", N(bill, "BillAmount"));
                bill.Put("BillStatus", "Completed");
                bill.Put("BillType", "Paid");

                var pos = db.Find("pos", bill.Str("PosId") ?? posId);
                var store = string.IsNullOrWhiteSpace(posStoreId) ? bill.Str("Fk_Store_Name") : posStoreId;
                foreach (var line in lines)
                {
                    var item = db.Find("item", line.Str("Fk_Item_Name"));
                    if (pos?.Bool("StockStatusMaintain") != false && item?.Bool("StockStatusMaintain") == true)
                        TakeStock(db, user, compId, store, item, N(line, "ItemQty") + N(line, "ItemQtyFree"));
                    if (item?.Bool("IsAddBillItemToGiveReceive") == true && !string.IsNullOrEmpty(bill.Str("Fk_Lr_Customer_Name")))
                        GiveReceive(db, user, compId, bill, line);
                }
                Changed(db, bill, user.Id);
                return Results.Json(Composite(db, ctx, bill, null));
            }
        });

        // Part of the bill paid now in cash, by bank and / or wallet. Errors are plain text (the form shows them).
        app.MapPost("InvRetail/PartialPayment", async (HttpContext ctx, DataStore db) =>
        {
            if (await Json.ReadBody(ctx.Request) is not JsonObject body) return Results.Text("No payment was sent.", statusCode: 400);
            decimal cash = body.Num("CashPayment") ?? 0, bank = body.Num("BankPayment") ?? 0, wallet = body.Num("WalletPayment") ?? 0;
            if (cash < 0 || bank < 0 || wallet < 0 || cash + bank + wallet <= 0) return Results.Text("Enter an amount to pay.", statusCode: 400);
            if (bank > 0 && string.IsNullOrWhiteSpace(body.Str("Fk_Lr_Bank_Name"))) return Results.Text("Choose the bank.", statusCode: 400);
            if (wallet > 0 && string.IsNullOrWhiteSpace(body.Str("Fk_Lr_Wallet_Name"))) return Results.Text("Choose the wallet.", statusCode: 400);
            lock (db.Lock)
            {
                var bill = GenericArea.InCompany(db, Bills, body.Str("Fk_BillCustomerInfo_Id"), GenericArea.Scope(ctx, body.Str("CompId")));
                if (bill == null) return Results.Text("Add an item to the bill first.", statusCode: 404);
                if (Closed(bill) != null) return Results.Text($"The bill is {bill.Str("BillStatus")}.", statusCode: 400);
                var paid = N(bill, "PaidAmount") + cash + bank + wallet;
                if (paid > N(bill, "BillAmount")) return Results.Text($"More than the bill's balance of {N(bill, "BillAmount") - N(bill, "PaidAmount")}.", statusCode: 400);
                if (cash > 0) Payments(bill).Add(Payment("Cash", cash, null));
                if (bank > 0) Payments(bill).Add(Payment("Bank", bank, body.Str("Fk_Lr_Bank_Name")));
                if (wallet > 0) Payments(bill).Add(Payment("Wallet", wallet, body.Str("Fk_Lr_Wallet_Name")));
                bill.Put("PaidAmount", paid);
                // The lines stay as they are, so the bill keeps its row version (the screen goes on adding).
                bill.Put("ModifiedOn", DataStore.Now);
                return Results.Json(Composite(db, ctx, bill, null));
            }
        });

        // The same bill in the other print format: ThermalPrint or A4PaperPrint.
        app.MapGet("InvRetail/ChangeBillFormat/{billId}/{type}", (string billId, string type, HttpContext ctx, DataStore db) =>
        {
            if (!Same(type, "ThermalPrint") && !Same(type, "A4PaperPrint")) return Json.Message("InvalidAction", 400);
            lock (db.Lock)
            {
                var bill = GenericArea.InCompany(db, Bills, billId, ctx.Caller()!.CompId ?? "");
                return bill == null ? Json.Message("NotFound", 404) : Results.Json(Composite(db, ctx, bill, Same(type, "A4PaperPrint")));
            }
        });

        app.MapGet("InvRetail/Details/{id}/{compId}", (string id, string compId, HttpContext ctx, DataStore db) =>
        {
            lock (db.Lock)
            {
                var bill = GenericArea.InCompany(db, Bills, id, compId);
                return bill == null ? Json.Message("NotFound", 404) : Results.Json(Composite(db, ctx, bill, null));
            }
        });

        // The customer's own price list (membership), as plain text; "No" when the customer has none.
        app.MapGet("ItemPriceType/CustomerPriceDropDown/{customerId}/{compId}", (string customerId, string compId, DataStore db) =>
        {
            lock (db.Lock)
            {
                var map = db.Rows("membershiptypecustomermap").FirstOrDefault(r => Live(r) && Same(r.Str("CompId"), compId) && Same(r.Str("Fk_Lr_Customer_Name"), customerId));
                var priceType = map?.Str("Fk_ItemPriceType_Name") ?? db.Find("membershiptype", map?.Str("Fk_MembershipType_Name"))?.Str("Fk_ItemPriceType_Name");
                return Results.Text(string.IsNullOrWhiteSpace(priceType) ? "No" : priceType);
            }
        });

        // The customer's returnable items: given − received per item (storetran).
        app.MapGet("StoreTran/CustomerItem/{customerId}/{compId}", (string customerId, string compId, DataStore db) =>
        {
            lock (db.Lock)
                return Results.Json(db.Rows("storetran")
                    .Where(r => Live(r) && Same(r.Str("CompId"), compId) && Same(r.Str("Fk_Lr_Customer_Name"), customerId))
                    .GroupBy(r => r.Str("Fk_Item_Name") ?? "")
                    .Select(g => new JsonObject
                    {
                        ["itemId"] = g.Key,
                        ["itemName"] = db.Find("item", g.Key)?.Str("Name"),
                        ["giveQty"] = g.Sum(r => N(r, "TranGiveQty")),
                        ["receiveQty"] = g.Sum(r => N(r, "TranReceiveQty")),
                        ["balanceQty"] = g.Sum(r => N(r, "TranGiveQty") - N(r, "TranReceiveQty"))
                    }).ToList());
        });

        // The POS's sales persons (value = user id), banks and wallets.
        app.MapGet("SalesPerson/PosDropDown/{compId}/{posId}", (string compId, string posId, DataStore db) =>
            PosDropDown(db, compId, "salesperson", "PosId", posId, "Fk_An_AspNetUsers_FullName", "User", "FullName"));
        app.MapGet("PosBankMap/PosDropDown/{compId}/{posId}", (string compId, string posId, DataStore db) =>
            PosDropDown(db, compId, "posbankmap", "Fk_Pos_Name", posId, "Fk_Lr_Bank_Name", "Bank", "Name"));
        app.MapGet("PosWalletMap/PosDropDown/{compId}/{posId}", (string compId, string posId, DataStore db) =>
            PosDropDown(db, compId, "poswalletmap", "Fk_Pos_Name", posId, "Fk_Lr_Wallet_Name", "Wallet", "Name"));
    }

    // ------------------------------------------------------------------ helpers (call under Lock)

    private static JsonArray Lines(JsonObject bill) => ArrayOf(bill, "lines");
    private static JsonArray Payments(JsonObject bill) => ArrayOf(bill, "payments");

    private static JsonArray ArrayOf(JsonObject bill, string key)
    {
        if (bill.Get(key) is JsonArray a) return a;
        var n = new JsonArray();
        bill.Put(key, n);
        return n;
    }

    private static JsonObject Payment(string mode, decimal amount, string? account) => new()
    {
        ["id"] = DataStore.NewId(), ["paymentMode"] = mode, ["amount"] = amount, ["account"] = account, ["createdOn"] = DataStore.Now
    };

    private static IResult? Closed(JsonObject bill) =>
        Same(bill.Str("BillStatus"), "Completed") || Same(bill.Str("BillStatus"), "Void") ? Json.Message("BillClosed", 400) : null;

    private static JsonObject? Setting(DataStore db, string? posId) =>
        db.Rows("billsetting").FirstOrDefault(r => Live(r) && Same(r.Str("PosId"), posId));

    /// <summary>The bill-setting flags the billing screen reads (false when the POS has no setting).</summary>
    private static JsonObject Settings(JsonObject? s) => new()
    {
        ["showCustomer"] = s?.Bool("ShowCustomer") == true,
        ["showSalesPerson"] = s?.Bool("ShowSalesPerson") == true,
        ["showItemWiseDiscount"] = s?.Bool("ShowItemWiseDiscount") == true,
        ["showCustomPriceAT"] = s?.Bool("ShowCustomPriceAT") == true,
        ["showFreeItem"] = s?.Bool("ShowFreeItem") == true,
        ["showPartialPaymentBtn"] = s?.Bool("ShowPartialPaymentBtn") == true,
        ["showBillFormatChangeBtn"] = s?.Bool("ShowBillFormatChangeBtn") == true,
        ["showDefaultBilling"] = s?.Str("ShowDefaultBilling"),
        ["a4RetailBillFormat"] = s?.Bool("A4RetailBillFormat") == true
    };

    private static void SetCustomer(DataStore db, JsonObject bill, string customerId)
    {
        var c = db.Find("Customer", customerId) ?? db.Find("Ledger", customerId);
        bill.Put("Fk_Lr_Customer_Name", customerId);
        bill.Put("CustomerName", c?.Str("Name") ?? customerId);
        bill.Put("CustomerPhoneNo", c?.Str("PhoneNo"));
        bill.Put("CustomerGstNo", c?.Str("GstNo"));
        bill.Put("CustomerAddress", c?.Str("Address"));
    }

    /// <summary>
    /// Works out one line from the item's newest live selling price of the line's price list: the
    /// price before tax (the custom price or SRPAfterTax taken back through the taxes), the discounts a
    /// unit (amount, then trade and cash percent, then the item discount), the taxes on what is left
    /// (in their order, each on the amount grown by the earlier orders, when the bill setting applies
    /// taxes in sequence), and the line totals. Null when done, else the refusal.
    /// </summary>
    private static IResult? Price(DataStore db, JsonObject bill, JsonObject line)
    {
        var compId = bill.Str("CompId") ?? "";
        var item = db.Find("item", line.Str("Fk_Item_Name"))!;
        var sp = GenericArea.Listed(db, "itemsellingprice", compId, false)
            .FirstOrDefault(p => Same(p.Str("Fk_Item_Name"), item.Str("Id")) && Same(p.Str("Fk_ItemPriceType_Name"), line.Str("Fk_ItemPriceType_Name")));
        if (sp == null) return Json.Message("NoSellingPrice", 400);
        var inSequence = Setting(db, bill.Str("PosId"))?.Bool("ApplyTaxInSequence") == true;

        var rates = new decimal[4];
        var orders = new int[4];
        for (var i = 0; i < 4; i++)
        {
            var tax = db.Find("itemtax", sp.Str($"Fk_ItemTax_Name2{i + 1}"));
            rates[i] = tax?.Num("TaxPercent") ?? N(sp, $"TaxRate2{i + 1}");
            orders[i] = rates[i] == 0 ? 0 : Math.Max(1, (int)N(sp, $"TaxOrder2{i + 1}"));
            line.Put($"Fk_ItemTax_Name2{i + 1}", tax?.Str("Id"));
            line.Put($"TaxName2{i + 1}", tax?.Str("Name"));
            line.Put($"TaxRate2{i + 1}", rates[i]);
            line.Put($"TaxOrder2{i + 1}", orders[i]);
        }
        var taxFactor = 1 + TaxAmounts(1m, rates, orders, inSequence, false).Sum();

        var custom = line.Num("CustomPriceAT") ?? 0;
        var spBeforeTax = custom > 0 ? R2(custom / taxFactor)
            : sp.Bool("CalSPBeforeTax") == false ? R2(N(sp, "SRPAfterTax") / taxFactor) : N(sp, "SRPBeforeTax");
        // A custom price is the price after discounts and taxes, so it takes no further discount.
        var amountDisc = custom > 0 ? 0 : N(sp, "SellingAmountDiscount");
        var tradeAge = custom > 0 ? 0 : N(sp, "SellingTradeDiscount");
        var cashAge = custom > 0 ? 0 : N(sp, "SPCashDisc");
        var afterAmount = spBeforeTax - amountDisc;
        var trade = R2(afterAmount * tradeAge / 100);
        var cash = R2(afterAmount * cashAge / 100);
        var beforeItemDisc = afterAmount - trade - cash;
        var itemAge = custom > 0 ? 0 : N(line, "DiscItemAge");
        var itemDisc = custom > 0 ? 0 : itemAge > 0 ? R2(beforeItemDisc * itemAge / 100) : Math.Min(N(line, "DiscItemAmt"), beforeItemDisc);
        var net = beforeItemDisc - itemDisc;
        var taxes = TaxAmounts(net, rates, orders, inSequence, true);
        var qty = N(line, "ItemQty");

        line.Put("SPBeforeTax", spBeforeTax);
        line.Put("SellingAmountDiscountStatus", amountDisc > 0);
        line.Put("DiscSPAmountPerQty", amountDisc);
        line.Put("SellingTradeDiscountStatus", tradeAge > 0);
        line.Put("DiscSPTradeAgePerQty", tradeAge);
        line.Put("DiscSPTradeAmtPerQty", trade);
        line.Put("SPCashDiscStatus", cashAge > 0);
        line.Put("DiscSPCashAgePerQty", cashAge);
        line.Put("DiscSPCashAmtPerQty", cash);
        line.Put("DiscItemAge", itemAge);
        line.Put("DiscItemAmt", itemDisc);
        line.Put("DiscBillAge", 0);
        line.Put("DiscBillAmt", 0);
        line.Put("TotalItemDiscountAmount", R2((amountDisc + trade + cash + itemDisc) * qty));
        line.Put("NetItemPrice", net);
        for (var i = 0; i < 4; i++)
        {
            line.Put($"TaxAmount2{i + 1}", taxes[i]);
            line.Put($"TotalTaxAmount2{i + 1}", R2(taxes[i] * qty));
        }
        line.Put("ItemTotalBeforeDisc", R2(spBeforeTax * qty));
        line.Put("ItemTotalBeforeTax", R2(net * qty));
        line.Put("SPAfterTaxNetQty", R2((net + taxes.Sum()) * qty));

        line.Put("ItemCode", item.Str("ItemCode"));
        line.Put("ItemName", item.Str("Name"));
        line.Put("HSN", item.Str("HSN"));
        line.Put("SAC", item.Str("SAC"));
        line.Put("ItemUnit", db.Find("itemunit", item.Str("Fk_ItemUnit_Name"))?.Str("Name"));
        line.Put("MRP", sp.Num("MRP") ?? item.Num("MRP"));
        line.Put("Fk_ItemCategory_Name", item.Str("Fk_ItemCategory_Name"));
        line.Put("Fk_ItemCategorySub_Name", item.Str("Fk_ItemCategorySub_Name"));
        foreach (var f in new[] { "StockStatusMaintain", "IsAddBillItemToGiveReceive", "IsAddBillItemGiveWeightActive", "IsAddBillItemReceiveWeightActive" })
            line.Put(f, item.Bool(f) == true);
        if (item.Bool("IsAddBillItemToGiveReceive") == true)
            line.Put("ReceiveGiveOpeningQty", Balance(db, compId, bill.Str("Fk_Lr_Customer_Name"), item.Str("Id")));
        foreach (var f in new[] { "BillNo", "PosId", "CompId", "CompGroupId" })
            line.Put(f, bill.Str(f));
        line.Put("Fk_BillCustomerInfo_Id", bill.Str("Id"));
        line.Put("IsDeleted", false);
        return null;
    }

    /// <summary>
    /// Tax amounts of up to four taxes: each rate on the base; in sequence, taxes of one order form a
    /// stage and a tax of order n is charged on the base grown by the stages before it.
    /// </summary>
    private static decimal[] TaxAmounts(decimal baseAmount, decimal[] rates, int[] orders, bool inSequence, bool round)
    {
        var stage = new decimal[5];
        for (var i = 0; i < 4; i++)
            if (orders[i] is >= 1 and <= 4) stage[orders[i]] += rates[i];
        return Enumerable.Range(0, 4).Select(i =>
        {
            var before = inSequence && orders[i] is >= 1 and <= 4 ? stage.Skip(1).Take(orders[i] - 1).Sum() : 0;
            var amount = baseAmount * (1 + before / 100) * rates[i] / 100;
            return round ? R2(amount) : amount;
        }).ToArray();
    }

    /// <summary>The customer's balance of a returnable item: given − received.</summary>
    private static decimal Balance(DataStore db, string compId, string? customerId, string? itemId) =>
        string.IsNullOrEmpty(customerId) ? 0 : db.Rows("storetran")
            .Where(r => Live(r) && Same(r.Str("CompId"), compId) && Same(r.Str("Fk_Lr_Customer_Name"), customerId) && Same(r.Str("Fk_Item_Name"), itemId))
            .Sum(r => N(r, "TranGiveQty") - N(r, "TranReceiveQty"));

    /// <summary>The header's totals after a change, and a new row version.</summary>
    private static void Changed(DataStore db, JsonObject bill, string userId)
    {
        var lines = Lines(bill).OfType<JsonObject>().ToList();
        bill.Put("BillAmount", R2(lines.Sum(l => N(l, "SPAfterTaxNetQty"))));
        bill.Put("Discount", R2(lines.Sum(l => N(l, "TotalItemDiscountAmount"))));
        if (bill.Num("PaidAmount") == null) bill.Put("PaidAmount", 0);
        bill.Put("ModifiedOn", DataStore.Now);
        bill.Put("ModifiedBy", userId);
        bill.Put("ModificationFrequency", (int)N(bill, "ModificationFrequency") + 1);
        bill.Put("RowVersion", DataStore.NewRowVersion());
    }

    /// <summary>
    /// The bill as every bill call returns it (billing): header (with the lines' categories and the
    /// tax break-up by rate), lines, and the print format — the A4 one when asked or, unasked, when
    /// the bill setting prints retail bills on A4.
    /// </summary>
    private static JsonObject Composite(DataStore db, HttpContext ctx, JsonObject bill, bool? a4)
    {
        var setting = Setting(db, bill.Str("PosId"));
        var lines = Lines(bill).OfType<JsonObject>().ToList();
        var header = GenericArea.Out(db, ctx, Bills, bill);
        foreach (var key in new[] { "lines", "payments" })
            if (header.KeyOf(key) is { } k) header.Remove(k);
        var categories = lines.Select(l => l.Str("Fk_ItemCategory_Name")).OfType<string>().Distinct(StringComparer.OrdinalIgnoreCase)
            .Select(id => db.Find("itemcategory", id)).OfType<JsonObject>().ToList();
        header.Put("ItemCategoryList", new JsonArray(categories.Select(c => (JsonNode)new JsonObject { ["id"] = c.Str("Id"), ["name"] = c.Str("Name") }).ToArray()));
        var subCategories = lines.Select(l => l.Str("Fk_ItemCategorySub_Name")).OfType<string>().Distinct(StringComparer.OrdinalIgnoreCase)
            .Select(id => db.Find("itemsubcategory", id)).OfType<JsonObject>().ToList();
        header.Put("ItemSubCategoryList", new JsonArray(subCategories.Select(c => (JsonNode)new JsonObject
            { ["id"] = c.Str("Id"), ["name"] = c.Str("Name"), ["fk_ItemCategory_Name"] = c.Str("Fk_ItemCategory_Name") }).ToArray()));
        // Every tax a line pays, with the value it is charged on (grown by the earlier taxes when they apply in sequence).
        var inSequence = setting?.Bool("ApplyTaxInSequence") == true;
        var taxes = lines.SelectMany(l =>
        {
            var rates = Enumerable.Range(1, 4).Select(i => N(l, $"TaxRate2{i}")).ToArray();
            var charged = TaxAmounts(N(l, "ItemTotalBeforeTax"), rates, Enumerable.Range(1, 4).Select(i => (int)N(l, $"TaxOrder2{i}")).ToArray(), inSequence, false);
            return Enumerable.Range(0, 4).Where(i => rates[i] > 0)
                .Select(i => (Rate: rates[i], Tax: l.Str($"Fk_ItemTax_Name2{i + 1}"), On: charged[i] * 100 / rates[i], Amount: N(l, $"TotalTaxAmount2{i + 1}")));
        }).ToList();
        header.Put("TaxList", new JsonArray(taxes.GroupBy(t => t.Rate).OrderBy(g => g.Key).Select(g =>
        {
            var tax = db.Find("itemtax", g.First().Tax);
            var total = g.Sum(t => t.Amount);
            var split = !string.IsNullOrEmpty(tax?.Str("Tax1")) && N(tax!, "TaxPercent") > 0;
            var first = split ? R2(total * N(tax!, "Tax1Percentage") / N(tax!, "TaxPercent")) : total;
            return (JsonNode)new JsonObject
            {
                ["taxRate21"] = g.Key,
                ["itemTotalPrice"] = R2(g.Sum(t => t.On)),
                ["taxName21"] = split ? tax!.Str("Tax1") : tax?.Str("Name"),
                ["taxAmount21"] = first,
                ["taxName22"] = split ? tax!.Str("Tax2") : null,
                ["taxAmount22"] = split ? total - first : null
            };
        }).ToArray()));

        var settings = Settings(setting);
        var useA4 = a4 ?? settings["a4RetailBillFormat"]!.GetValue<bool>();
        settings["tblBillCustomerInfo"] = header;
        settings["tblBillCustomerItemlist"] = new JsonArray(lines.Select(l => l.DeepClone()).ToArray());
        settings["csBillFormat"] = Format(db, ctx, setting, useA4);
        return settings;
    }

    /// <summary>
    /// The print format (billformat): the bill setting's thermal or A4 format row, font sizes and logo
    /// sizes as CSS values, the logo's address, and the bill setting's grouping and column flags.
    /// </summary>
    private static JsonObject Format(DataStore db, HttpContext ctx, JsonObject? setting, bool a4)
    {
        var row = a4 ? db.Find("invoicea4format", setting?.Str("RetailBillFormatA4")) : db.Find("invoicethermalformat", setting?.Str("RetailBillFormatThin"));
        var f = new JsonObject();
        foreach (var (k, v) in row ?? new JsonObject())
            f[k] = (k.EndsWith("FtSe", StringComparison.OrdinalIgnoreCase) || Same(k, "LogoWidth") || Same(k, "LogoHeight")) && Json.AsDecimal(v) is { } px
                ? $"{px}px" : v?.DeepClone();
        var logo = a4 ? f.Str("LogoName") : f.Str("LogoImageName");
        f.Put("LogoImageName", logo);
        f.Put("LogoImageNameUrl", string.IsNullOrEmpty(logo) ? null
            : $"{ctx.Request.Scheme}://{ctx.Request.Host}/files/Images/PosRetailBillLogo/{Uri.EscapeDataString(logo)}");
        f.Put("Remarks", a4 ? "A4Format" : "ThinFormat");
        foreach (var flag in new[] { "ShowCtgInBill", "ShowSubCtgInBill", "ShowItemSrNo", "ShowItemTotalDis", "ShowItemUnitType", "ShowFreeItem", "ShowBillGiveReceiveSummary" })
            f.Put(flag, setting?.Bool(flag) == true);
        return f;
    }

    /// <summary>Takes sold stock out of the store's first store item row of the item (a new row when it has none).</summary>
    private static void TakeStock(DataStore db, ApiUser user, string compId, string? storeId, JsonObject item, decimal qty)
    {
        var row = db.Rows("storeitem").FirstOrDefault(r => Live(r) && Same(r.Str("CompId"), compId) && Same(r.Str("Fk_Store_Name"), storeId) && Same(r.Str("Fk_Item_Name"), item.Str("Id")));
        if (row == null)
        {
            row = new JsonObject { ["fk_Store_Name"] = storeId, ["fk_Item_Name"] = item.Str("Id"), ["itemName"] = item.Str("Name"), ["storeItemQuantity"] = 0 };
            DataStore.StampNew(row, user.Id, compId, user.CompGroupId);
            db.Rows("storeitem").Add(row);
        }
        var left = N(row, "StoreItemQuantity") - qty;
        row.Put("StoreItemQuantity", left);
        if (row.Num("MinStock") is { } min) row.Put("MinStatus", left <= min);
        row.Put("ModifiedOn", DataStore.Now);
        row.Put("RowVersion", DataStore.NewRowVersion());
    }

    /// <summary>The give (and receive back) of a returnable item to the bill's customer.</summary>
    private static void GiveReceive(DataStore db, ApiUser user, string compId, JsonObject bill, JsonObject line)
    {
        void Add(bool give, decimal qty, decimal? weight)
        {
            var row = new JsonObject
            {
                ["fk_Item_Name"] = line.Str("Fk_Item_Name"), ["fk_Lr_Customer_Name"] = bill.Str("Fk_Lr_Customer_Name"),
                ["fk_An_AspNetUsers_FullName"] = user.Name, ["quantity"] = qty, ["weight"] = weight,
                [give ? "tranGiveQty" : "tranReceiveQty"] = qty, [give ? "tranGiveWgt" : "tranReceiveWgt"] = weight,
                ["give"] = give, ["remarks"] = $"Bill {bill.Str("FormattedInv")}"
            };
            DataStore.StampNew(row, user.Id, compId, user.CompGroupId);
            db.Rows("storetran").Add(row);
        }
        if (N(line, "ItemQty") > 0) Add(true, N(line, "ItemQty"), line.Num("ItemWeight"));
        if (N(line, "ReceivedQty") > 0) Add(false, N(line, "ReceivedQty"), line.Num("ReceivedWeight"));
    }

    private static IResult PosDropDown(DataStore db, string compId, string model, string posField, string posId, string valueField, string nameModel, string nameField)
    {
        lock (db.Lock)
            return Results.Json(db.Rows(model)
                .Where(r => Live(r) && Same(r.Str("CompId"), compId) && Same(r.Str(posField), posId))
                .Select(r => LookupArea.Item(r.Str(valueField), db.Find(nameModel, r.Str(valueField))?.Str(nameField) ?? r.Str(valueField)))
                .ToList());
    }
}
