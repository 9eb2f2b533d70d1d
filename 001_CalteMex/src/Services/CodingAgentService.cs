/*
 * Runs a tool-using chat loop against a remote model API that lets the model list, search, read
 * and write source files under a configurable solution root. Configure sets the key and root
 * first. SetAgent then builds the system prompt from the agent definition and the current root.
 * RunAsync streams AgentChunk records while it posts the growing message history, runs each
 * requested tool locally and feeds the tool output back as the next user turn.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using Microsoft.Extensions.Configuration;

namespace CalteMex.Services;

public class CodingAgentService
{
    private readonly HttpClient _http;
    private const string Model = "claude-sonnet-4-6";
    private readonly string ApiUrl;
    private string _apiKey = "";
    /// <summary>
    /// Configure replaces this default only when it is given a non-blank root.
    /// </summary>
    private string _solutionRoot = @"D:\C# Project\Sample Solution";
    private string _agentSystemPrompt = "";
    /// <summary>
    /// Listing and searching keep only files with these extensions, and writing rejects any other
    /// extension; the comparison is lower-cased.
    /// </summary>
    private static readonly string[] AllowedExt = { ".razor",".cs",".json",".css",".js",".csproj",".html",".md" };

    public CodingAgentService(IHttpClientFactory httpFactory, IConfiguration config)
    {
        _http = httpFactory.CreateClient();
        ApiUrl = config["AgentApiUrl"];
    }

    public void Configure(string apiKey, string solutionRoot)
    {
        _apiKey = apiKey;
        // Trailing separators are trimmed so that stripping the root from a full path leaves a
        // clean relative path, e.g. "C:\Repo\" becomes "C:\Repo" and "C:\Repo\src\A.cs" is shown
        // as "src\A.cs".
        if (!string.IsNullOrWhiteSpace(solutionRoot)) _solutionRoot = solutionRoot.TrimEnd('\\','/');
    }

    public void SetAgent(AgentDef agent)
    {
        // The root is copied into the prompt text here, so Configure must run before SetAgent;
        // changing the root afterwards leaves the prompt showing the old root.
        _agentSystemPrompt = agent.SystemPrompt + "\n\nSOLUTION ROOT: " + _solutionRoot +
            "\nUse your tools (list_projects, list_files, read_file, write_file, search_in_files) to explore and modify the codebase.";
    }

    public void ClearAgent() => _agentSystemPrompt = "";

    // ── Tools definition ──────────────────────────────────────────
    private static object[] GetTools() => new object[]
    {
        new { name = "list_projects", description = "List all .csproj files in the solution",
              input_schema = new { type = "object", properties = new { } } },
        new { name = "list_files", description = "List source files in a folder",
              input_schema = new { type = "object", properties = new { folder = new { type = "string" } } } },
        new { name = "read_file", description = "Read full content of a source file",
              input_schema = new { type = "object", properties = new { path = new { type = "string" } },
              required = new[]{"path"} } },
        new { name = "write_file", description = "Create or overwrite a source file",
              input_schema = new { type = "object", properties = new { path=new{type="string"},
              content=new{type="string"} }, required = new[]{"path","content"} } },
        new { name = "search_in_files", description = "Search for a text pattern in source files",
              input_schema = new { type = "object", properties = new { pattern=new{type="string"},
              folder=new{type="string"} }, required = new[]{"pattern"} } },
    };

    // ── Tool execution ────────────────────────────────────────────
    private Task<string> ExecuteToolAsync(string name, JsonElement input)
    {
        // Any exception from a tool, such as a missing input property or a path rejected by
        // CombineInRoot, becomes a "Tool error" string returned to the model instead of ending the
        // loop.
        try
        {
            // The tools run synchronously, so their result is wrapped in an already-completed
            // task.
            return Task.FromResult(name switch
            {
                "list_projects"    => ListProjects(),
                "list_files"       => ListFiles(input),
                "read_file"        => ReadFile(input),
                "write_file"       => WriteFile(input),
                "search_in_files"  => SearchFiles(input),
                _                  => "Unknown tool."
            });
        }
        catch (Exception ex) { return Task.FromResult("Tool error: " + ex.Message); }
    }

    private string CombineInRoot(string relative)
    {
        // Both paths are made absolute, and the target is accepted only if it equals the root or
        // starts with the root plus a separator, ignoring case. With root C:\Repo, "src\a.cs"
        // passes, while "..\Other\a.cs" resolves to C:\Other\a.cs and throws. The appended
        // separator stops C:\RepoX from matching as a prefix of C:\Repo.
        var combined = Path.Combine(_solutionRoot, relative);
        var root = Path.GetFullPath(_solutionRoot).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        var full = Path.GetFullPath(combined);
        if (!string.Equals(full.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar), root, StringComparison.OrdinalIgnoreCase) &&
            !full.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
            throw new UnauthorizedAccessException($"Path outside solution root: {relative}");
        // Returns the combined path rather than its normalised form.
        return combined;
    }

    // Build output folders are skipped whichever separator the paths use.
    private static bool InBuildOutput(string f) =>
        f.Replace('\\', '/').Contains("/obj/") || f.Replace('\\', '/').Contains("/bin/");

    private string ListProjects()
    {
        var files = Directory.GetFiles(_solutionRoot, "*.csproj", SearchOption.AllDirectories)
            .Where(f => !InBuildOutput(f))
            .Select(f => f.Replace(_solutionRoot, "").TrimStart('\\','/'))
            .OrderBy(f => f);
        // The list is sorted and newline-joined; if no project is found, the result is an empty
        // string.
        return string.Join("\n", files);
    }

    private string ListFiles(JsonElement input)
    {
        // A missing, null or blank folder means the whole solution root is listed.
        var folder = input.TryGetProperty("folder", out var f) ? f.GetString() ?? "" : "";
        var path = string.IsNullOrWhiteSpace(folder) ? _solutionRoot : CombineInRoot(folder);
        // A folder that does not exist is reported to the model as text rather than thrown.
        if (!Directory.Exists(path)) return $"Folder not found: {folder}";
        // At most the first 120 matching files found are kept, and only that subset is sorted.
        var files = Directory.GetFiles(path, "*.*", SearchOption.AllDirectories)
            .Where(f => AllowedExt.Contains(Path.GetExtension(f).ToLower()))
            .Where(f => !InBuildOutput(f))
            .Select(f => f.Replace(_solutionRoot, "").TrimStart('\\','/')).Take(120).OrderBy(f => f);
        return string.Join("\n", files);
    }

    private string ReadFile(JsonElement input)
    {
        var path = input.GetProperty("path").GetString()!;
        var full = CombineInRoot(path);
        if (!File.Exists(full)) return $"File not found: {path}";
        var content = File.ReadAllText(full);
        // Long files are cut to 18000 characters plus a marker; a 20000-character file returns its
        // first 18000 characters followed by "...[truncated]".
        return content.Length > 18000 ? content[..18000] + "\n...[truncated]" : content;
    }

    private string WriteFile(JsonElement input)
    {
        var path    = input.GetProperty("path").GetString()!;
        var content = input.GetProperty("content").GetString()!;
        var ext     = Path.GetExtension(path).ToLower();
        // The extension is checked before the root check, so "tool.exe" is refused even when it
        // lies inside the root.
        if (!AllowedExt.Contains(ext)) return $"Extension '{ext}' not allowed.";
        var full = CombineInRoot(path);
        // Missing parent folders are created so that new files can be written to new paths.
        Directory.CreateDirectory(Path.GetDirectoryName(full)!);
        File.WriteAllText(full, content);
        return $"✅ Written: {path}";
    }

    private string SearchFiles(JsonElement input)
    {
        var pattern = input.GetProperty("pattern").GetString()!;
        var folder  = input.TryGetProperty("folder", out var f) ? f.GetString() ?? "" : "";
        var path    = string.IsNullOrWhiteSpace(folder) ? _solutionRoot : CombineInRoot(folder);
        var results = new List<string>();
        foreach (var file in Directory.GetFiles(path, "*.*", SearchOption.AllDirectories)
            .Where(f => AllowedExt.Contains(Path.GetExtension(f).ToLower()))
            .Where(f => !InBuildOutput(f)))
        {
            // Files that cannot be read are skipped silently so that one bad file does not stop
            // the search.
            try
            {
                var lines = File.ReadAllLines(file);
                // Matching is a case-insensitive substring test, and line numbers are reported
                // 1-based.
                for (int i = 0; i < lines.Length; i++)
                    if (lines[i].Contains(pattern, StringComparison.OrdinalIgnoreCase))
                        results.Add($"{file.Replace(_solutionRoot,"").TrimStart('\\','/')}:{i+1}: {lines[i].Trim()}");
            } catch {}
            // The cap is checked only after a whole file is scanned, so 58 results followed by a
            // file with 5 matches gives 63 results before stopping.
            if (results.Count >= 60) break;
        }
        return results.Any() ? string.Join("\n", results) : $"No matches for '{pattern}'";
    }

    // ── Main agent loop ───────────────────────────────────────────
    public async IAsyncEnumerable<AgentChunk> RunAsync(string userRequest)
    {
        if (string.IsNullOrWhiteSpace(_apiKey))
        {
            // Without a key, only this error chunk is produced and no request is sent.
            yield return new AgentChunk("error", "⚠️ API key not configured. Open Config panel."); yield break;
        }

        // The history grows across iterations and is resent in full on every request.
        var messages = new List<object> { new { role = "user", content = userRequest } };
        yield return new AgentChunk("info", "🤖 Agent started…\n");

        // The shared client's default headers are replaced at the start of each run, so a changed
        // key takes effect on the next RunAsync.
        _http.DefaultRequestHeaders.Clear();
        _http.DefaultRequestHeaders.Add("x-api-key", _apiKey);
        _http.DefaultRequestHeaders.Add("anthropic-version", "2023-06-01");

        // Caps the conversation at 25 request rounds.
        for (int iter = 0; iter < 25; iter++)
        {
            var payload = new { model = Model, max_tokens = 8192, system = _agentSystemPrompt,
                                tools = GetTools(), messages };
            string respJson;
            string? httpErr = null;
            // C# does not allow yield inside a try block that has a catch clause, so failures are
            // stored in variables and yielded after the try.
            try
            {
                var resp = await _http.PostAsJsonAsync(ApiUrl, payload);
                respJson = await resp.Content.ReadAsStringAsync();
                if (!resp.IsSuccessStatusCode) httpErr = $"❌ Claude API {resp.StatusCode}: {respJson}";
            }
            catch (Exception ex) { httpErr = "❌ HTTP error: " + ex.Message; respJson = ""; }

            if (httpErr != null) { yield return new AgentChunk("error", httpErr); yield break; }

            string? jsonErr = null;
            JsonElement result;
            try { result = JsonSerializer.Deserialize<JsonElement>(respJson); }
            catch { jsonErr = "❌ Bad JSON from API"; result = default; }

            if (jsonErr != null) { yield return new AgentChunk("error", jsonErr); yield break; }

            var stopReason = result.GetProperty("stop_reason").GetString();
            var content    = result.GetProperty("content");
            var assistantContent = new List<object>();
            var toolResults      = new List<object>();
            bool hasTools = false;

            // Blocks are handled in order: text is streamed straight away, and each tool_use block
            // is run immediately, with its call and a result preview streamed.
            foreach (var block in content.EnumerateArray())
            {
                var blockType = block.GetProperty("type").GetString();
                if (blockType == "text")
                {
                    var text = block.GetProperty("text").GetString()!;
                    assistantContent.Add(new { type = "text", text });
                    yield return new AgentChunk("text", text);
                }
                else if (blockType == "tool_use")
                {
                    hasTools = true;
                    var id    = block.GetProperty("id").GetString()!;
                    var name  = block.GetProperty("name").GetString()!;
                    var input = block.GetProperty("input");
                    assistantContent.Add(new { type = "tool_use", id, name, input });
                    yield return new AgentChunk("tool", $"🔧 {name}({input})");
                    var toolResult = await ExecuteToolAsync(name, input);
                    // The preview keeps the first 120 characters plus an ellipsis; the full result
                    // is what goes back to the model.
                    var preview = toolResult.Length > 120 ? toolResult[..120] + "…" : toolResult;
                    yield return new AgentChunk("result", $"   ↳ {preview}");
                    toolResults.Add(new { type = "tool_result", tool_use_id = id, content = toolResult });
                }
            }

            // The assistant turn is appended before the tool results, so each tool_result's
            // tool_use_id refers to a block in the preceding message.
            messages.Add(new { role = "assistant", content = assistantContent });
            if (hasTools && toolResults.Any())
                messages.Add(new { role = "user", content = toolResults });

            // The loop stops only when the model ends its turn without calling a tool; any other
            // response starts another round.
            if (stopReason == "end_turn" && !hasTools)
            { yield return new AgentChunk("done", "\n✅ Agent finished!"); yield break; }
        }
        yield return new AgentChunk("error", "⚠️ Max iterations reached.");
    }
}
