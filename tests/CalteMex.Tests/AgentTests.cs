using Bunit;
using CalteMex.Components.AgentPages;
using CalteMex.Services;

namespace CalteMex.Tests;

/// <summary>
/// Issue: AI Agent Centre — the /agent-command page running CodingAgentService against the messages API stand-in.
/// </summary>
public class AgentTests : AppTest
{
    public AgentTests(StandIn api) : base(api) { }

    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    /// <summary>A temporary solution root with two projects, build output beside them and a file outside it.</summary>
    private static string NewRoot()
    {
        var root = Path.Combine(Path.GetTempPath(), "AgentTests_" + Guid.NewGuid().ToString("N"), "Solution");
        foreach (var file in new[] { "Shop/Shop.csproj", "Lib/Lib.csproj", "Shop/obj/Debug/Temp.csproj", "Lib/bin/Old.csproj" })
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(root, file)));
            File.WriteAllText(Path.Combine(root, file), "<Project />");
        }
        File.WriteAllText(Path.Combine(root, "..", "secret.txt"), "TOPSECRET");
        return root;
    }

    /// <summary>Saves a key and the root, then runs the prompt; returns when the run has ended.</summary>
    private static async Task Run(IRenderedComponent<AgentCommand> page, string root, string prompt)
    {
        await page.Find("#AgentApiKey").ChangeAsync("test-key");
        await page.Find("#AgentSolutionRoot").ChangeAsync(root);
        await page.Find("#AgentSaveConfig").ClickAsync();
        await page.Find("#AgentPrompt").ChangeAsync(prompt);
        await page.Find("#AgentRun").ClickAsync();
    }

    private static string[] Chunks(IRenderedComponent<AgentCommand> page, string type) =>
        page.FindAll($"#AgentOutput .AgentChunk.{type}").Select(c => c.TextContent).ToArray();

    [Fact]
    public async Task Run_ListsTheProjectsUnderTheRoot_ChunkByChunkWithRunDisabled_AndEndsWithDone()
    {
        var root = NewRoot();
        var cut = await SignInAndOpen("agent-command");
        cut.WaitForAssertion(() => Assert.Contains("Asha Owner", cut.Markup), Wait);
        var page = cut.FindComponent<AgentCommand>();
        Assert.Equal(AgentDefinitions.All.Select(a => a.Name), page.FindAll("div.FxWhHf25 .FtWt500").Skip(1).Select(e => e.TextContent));

        await page.FindAll("div.FxWhHf25").First(d => d.TextContent.Contains("Orchestrator")).ClickAsync();
        var quickPrompt = AgentDefinitions.All[0].QuickPrompts[0];
        await page.FindAll("button").First(b => b.TextContent == quickPrompt).ClickAsync();
        Assert.Equal(quickPrompt, page.Find("#AgentPrompt").GetAttribute("value"));

        var runningStates = new List<bool>();
        page.OnMarkupUpdated += (_, _) =>
        {
            if (page.FindAll("#AgentOutput .AgentChunk").Count > 0 && Chunks(page, "done").Length == 0)
                runningStates.Add(page.Find("#AgentRun").HasAttribute("disabled"));
        };
        await Run(page, root, page.Find("#AgentPrompt").GetAttribute("value"));

        page.WaitForAssertion(() => Assert.False(page.Find("#AgentRun").HasAttribute("disabled")), Wait);
        Assert.Equal(new[] { "info", "text", "tool", "result", "text", "done" },
            page.FindAll("#AgentOutput .AgentChunk").Select(c => c.ClassList[1]));
        Assert.Contains("list_projects", Chunks(page, "tool")[0]);
        var answer = Chunks(page, "text")[1];
        Assert.Contains("Lib/Lib.csproj\nShop/Shop.csproj", answer);
        Assert.DoesNotContain("Temp.csproj", answer);
        Assert.DoesNotContain("Old.csproj", answer);
        Assert.NotEmpty(runningStates);
        Assert.All(runningStates, Assert.True);

        await page.FindAll("div.FxWhHf25").First(d => d.TextContent.Contains("No agent")).ClickAsync();
        Assert.DoesNotContain(page.FindAll("button"), b => b.TextContent == quickPrompt);
    }

    [Fact]
    public async Task ReadingAPathOutsideTheRoot_IsRefused()
    {
        var root = NewRoot();
        var page = Render<AgentCommand>();

        await Run(page, root, "read_file {\"path\":\"../secret.txt\"}");

        page.WaitForAssertion(() => Assert.Single(Chunks(page, "done")), Wait);
        Assert.Contains("Path outside solution root: ../secret.txt", Chunks(page, "result")[0]);
        Assert.DoesNotContain("TOPSECRET", page.Markup);
    }

    [Fact]
    public async Task WritingARefusedExtension_IsRefusedAndWritesNothing()
    {
        var root = NewRoot();
        var page = Render<AgentCommand>();

        await Run(page, root, "write_file {\"path\":\"Shop/run.exe\",\"content\":\"x\"}");

        page.WaitForAssertion(() => Assert.Single(Chunks(page, "done")), Wait);
        Assert.Contains("Extension '.exe' not allowed.", Chunks(page, "result")[0]);
        Assert.False(File.Exists(Path.Combine(root, "Shop", "run.exe")));
    }

    [Fact]
    public async Task RunWithoutAKey_ShowsTheServicesErrorOnly()
    {
        var page = Render<AgentCommand>();

        await page.Find("#AgentPrompt").ChangeAsync("list the projects");
        await page.Find("#AgentRun").ClickAsync();

        page.WaitForAssertion(() => Assert.Single(page.FindAll("#AgentOutput .AgentChunk")), Wait);
        Assert.Contains("API key not configured", Chunks(page, "error")[0]);
        Assert.False(page.Find("#AgentRun").HasAttribute("disabled"));
    }
}
