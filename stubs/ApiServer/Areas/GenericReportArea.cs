// Part of the stand-in of the backend REST APIs and the sign-in service (not the real backend).
using System.Text.Json.Nodes;

namespace ApiServer;

/// <summary>
/// The table report of any model C (the app's /tablereport pages, ChartDataViewModel): the company's
/// live rows counted per day of CreatedOn, per user who made them (CreatedBy as the user's full name)
/// and in total.
/// </summary>
public sealed class GenericReportArea : IApiArea
{
    public void Map(IEndpointRouteBuilder app)
    {
        app.MapGet("{model}/TableReport/{compId}", (string model, string compId, DataStore db) =>
        {
            lock (db.Lock)
            {
                var rows = GenericArea.Listed(db, model, compId, false).Where(r => r.Date("CreatedOn") != null).ToList();
                var dates = rows.Select(Day).Distinct().OrderBy(d => d).ToList();
                var userData = new JsonObject();
                foreach (var byUser in rows.GroupBy(r => db.Find("User", r.Str("CreatedBy"))?.Str("FullName") ?? r.Str("CreatedBy") ?? "").OrderBy(g => g.Key))
                    userData[byUser.Key] = new JsonArray(dates.Select(d => (JsonNode)byUser.Count(r => Day(r) == d)).ToArray());
                return Results.Json(new JsonObject
                {
                    ["dates"] = new JsonArray(dates.Select(d => (JsonNode)d.ToString("yyyy-MM-dd")).ToArray()),
                    ["userData"] = userData,
                    ["totalEntriesPerDate"] = new JsonArray(dates.Select(d => (JsonNode)rows.Count(r => Day(r) == d)).ToArray()),
                    ["displayStartDate"] = dates.Count > 0 ? dates[0].ToString("dd,MMM,yyyy") : "",
                    ["displayEndDate"] = dates.Count > 0 ? dates[^1].ToString("dd,MMM,yyyy") : ""
                });
            }
        });
    }

    private static DateTime Day(JsonObject row) => row.Date("CreatedOn")!.Value.Date;
}
