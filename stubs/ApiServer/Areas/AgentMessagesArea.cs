// Stand-in of the AI agent's messages API (not the real service), served by the API stand-in at /agent/v1/messages.
using System.Text.Json.Nodes;

namespace ApiServer;

/// <summary>
/// The AI agent's messages API (setting AgentApiUrl, POST /agent/v1/messages). It answers the
/// request CodingAgentService sends: on a user's request it asks for one of the request's tools;
/// once that tool's result comes back it ends the turn with a text built from the result. It reads
/// and writes nothing itself: the tools run in the app.
/// </summary>
public sealed class AgentMessagesArea : IApiArea
{
    public void Map(IEndpointRouteBuilder app)
    {
        // "agent" is not an API prefix, so the route is the full path. The API checks x-api-key, not a bearer token.
        app.MapPost("agent/v1/messages", async (HttpRequest req) =>
        {
            if (string.IsNullOrWhiteSpace(req.Headers["x-api-key"]))
                return Error(401, "authentication_error", "x-api-key header is required");
            if (await Json.ReadBody(req) is not JsonObject body || body.Get("messages") is not JsonArray { Count: > 0 } messages)
                return Error(400, "invalid_request_error", "messages: field required");

            var last = messages[^1] as JsonObject;
            var tools = (body.Get("tools") as JsonArray ?? new JsonArray()).OfType<JsonObject>().ToList();

            // A tool result: end the turn with a text built from it, naming the tool asked for in the turn before.
            if (last?.Get("content") is JsonArray blocks &&
                blocks.OfType<JsonObject>().FirstOrDefault(b => b.Str("type") == "tool_result") is { } result)
            {
                var toolName = messages.Count > 1 && messages[^2] is JsonObject prev && prev.Get("content") is JsonArray asked
                    ? asked.OfType<JsonObject>().FirstOrDefault(b => b.Str("type") == "tool_use" && b.Str("id") == result.Str("tool_use_id"))?.Str("name")
                    : null;
                return Reply(body, "end_turn", Text($"{toolName ?? "The tool"} returned:\n{result.Str("content")}"));
            }

            // A request: ask for the offered tool the request names, with the JSON object written after its name
            // as input (e.g. read_file {"path":"x.cs"}); else for the first tool that needs no input, with {}.
            var request = (last?.Get("content") is JsonArray parts
                ? string.Join(" ", parts.OfType<JsonObject>().Select(p => p.Str("text")))
                : last?.Str("content")) ?? "";
            var named = tools.Select(t => (tool: t, at: request.IndexOf(t.Str("name") ?? "\0", StringComparison.Ordinal)))
                .Where(x => x.at >= 0).OrderBy(x => x.at).Select(x => x.tool).FirstOrDefault();
            var tool = named
                       ?? tools.FirstOrDefault(t => (t.Get("input_schema") as JsonObject)?.Get("required") is not JsonArray { Count: > 0 })
                       ?? tools.FirstOrDefault();
            if (tool == null)
                return Reply(body, "end_turn", Text($"No tools were offered for: {request}"));
            return Reply(body, "tool_use", Text($"Looking into: {request}"), new JsonObject
            {
                ["type"] = "tool_use",
                ["id"] = "toolu_" + Guid.NewGuid().ToString("N"),
                ["name"] = tool.Str("name"),
                ["input"] = named != null ? InputAfter(request, tool.Str("name")!) : new JsonObject()
            });
        }).AllowAnonymous();
    }

    /// <summary>The JSON object written after the tool's name in the request, or {} when there is none.</summary>
    private static JsonObject InputAfter(string request, string toolName)
    {
        var start = request.IndexOf('{', request.IndexOf(toolName, StringComparison.Ordinal));
        var end = request.LastIndexOf('}');
        try { return start >= 0 && end > start && JsonNode.Parse(request[start..(end + 1)]) is JsonObject o ? o : new JsonObject(); }
        catch (System.Text.Json.JsonException) { return new JsonObject(); }
    }

    private static JsonObject Text(string text) => new() { ["type"] = "text", ["text"] = text };

    private static IResult Reply(JsonObject body, string stopReason, params JsonObject[] content) => Results.Json(new JsonObject
    {
        ["id"] = "msg_" + Guid.NewGuid().ToString("N"),
        ["type"] = "message",
        ["role"] = "assistant",
        ["model"] = body.Str("model"),
        ["content"] = new JsonArray(content.Cast<JsonNode>().ToArray()),
        ["stop_reason"] = stopReason
    });

    private static IResult Error(int status, string type, string message) => Results.Json(new JsonObject
    {
        ["type"] = "error",
        ["error"] = new JsonObject { ["type"] = type, ["message"] = message }
    }, statusCode: status);
}
