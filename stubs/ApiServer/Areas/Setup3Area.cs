// Part of the stand-in of the backend REST APIs and the sign-in service (not the real backend).
using System.Text.Json.Nodes;

namespace ApiServer;

/// <summary>
/// Points of sale and their bill formats. Lists, forms, dropdowns (GlPosType, GlPosTypeSub, Pos),
/// the geography autocompletes and the logo upload/serving are GenericArea's, LookupArea's and
/// FilesArea's; the one special call is creating a POS, which also creates its bill setting row
/// (the bill settings list holds one per POS), its store and its ledger.
/// </summary>
public sealed class Setup3Area : IApiArea
{
    public void Map(IEndpointRouteBuilder app)
    {
        // Literal "pos/Create" wins over GenericArea's "{model}/Create" by routing precedence.
        app.MapPost("pos/Create", async (HttpContext ctx, DataStore db) =>
        {
            if (await Json.ReadBody(ctx.Request) is not JsonObject body) return Json.Message("Invalid", 400);
            var user = ctx.Caller()!;
            lock (db.Lock)
            {
                var row = GenericArea.NewRow(db, ctx, "pos", body);
                if (GenericArea.Duplicate(db, "pos", row, null) is { } dup) return dup;
                // What billing reads and the form does not send: the company's default price type, and a
                // store and a ledger of the POS's own, named after it.
                row.Put("Fk_ItemPriceType_Name", GenericArea.Listed(db, "itempricetype", row.Str("CompId")!, false)
                    .FirstOrDefault(r => r.Bool("DefaultList") == true)?.Str("Id"));
                row.Put("Fk_Store_Name", Own(db, "store", row, user));
                row.Put("Fk_Lr_Ledger_Name", Own(db, "Ledger", row, user));
                db.Rows("pos").Add(row);

                var setting = new JsonObject
                {
                    ["posId"] = row.Str("Id"),
                    ["label"] = row.Str("Name"),
                    ["showRetailBilling"] = true,
                    ["showDefaultBilling"] = "Retail",
                    ["compId"] = row.Str("CompId"),
                    ["compGroupId"] = row.Str("CompGroupId")
                };
                DataStore.StampNew(setting, user.Id, row.Str("CompId"), user.CompGroupId);
                db.Rows("billsetting").Add(setting);

                return Results.Json(GenericArea.Out(db, ctx, "pos", row));
            }
        });
    }

    /// <summary>A new row of the model named after the POS, in its company; its Id.</summary>
    private static string? Own(DataStore db, string model, JsonObject pos, ApiUser user)
    {
        var own = new JsonObject { ["name"] = pos.Str("Name") };
        DataStore.StampNew(own, user.Id, pos.Str("CompId"), user.CompGroupId);
        db.Rows(model).Add(own);
        return own.Str("Id");
    }
}
