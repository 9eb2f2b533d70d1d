// Part of the stand-in of the backend REST APIs and the sign-in service (not the real backend).
using System.Text.Json.Nodes;

namespace ApiServer;

/// <summary>
/// Points of sale and their bill formats. Lists, forms, dropdowns (GlPosType, GlPosTypeSub, Pos),
/// the geography autocompletes and the logo upload/serving are GenericArea's, LookupArea's and
/// FilesArea's; the one special call is creating a POS, which also creates its bill setting row
/// (the bill settings list holds one per POS).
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
}
