using CalteMex.Components.Base;
using CalteMex.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CalteMex.Components.AgentPages
{
    /// <summary>
    /// AI Agent Centre: configures CodingAgentService, picks one of its agents and streams a run's
    /// chunks into the page as they come. Reached from the side menu's "AI Agent Centre" link.
    /// </summary>
    [Route("/agent-command")]
    public class AgentCommand : BasePage
    {
        [Inject] CodingAgentService Agent { get; set; }

        // AgentDefinitions.All builds a new list on every access, so it is read once here.
        readonly List<AgentDef> Agents = AgentDefinitions.All;
        AgentDef? SelectedAgent;
        string ApiKey = "";
        string SolutionRoot = "";
        bool ConfigSaved = false;
        string Prompt = "";
        bool Running = false;
        readonly List<AgentChunk> Chunks = new List<AgentChunk>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Page header
            builder.AddMarkupContent(0, "<div class=\"Hg PgLtRt10 Wh100p BrRs15\"><div class=\"CrWe HgCn\"><h1 class=\"FxGw1 FtSe20 Mm:FtSe32\">AI Agent Centre</h1></div></div>\r\n\r\n");

            // Config panel
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "Pg10 BrRs10 MnTpBm10 CrBdWe91 BxSwCrBk");
            builder.AddMarkupContent(3, "<h3 class=\"MnBm5\"><i class=\"CT-GearLine\"></i>&nbsp;Config</h3>\r\n    ");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "DyFx FxWp FxAnImCr Gp5");

            builder.OpenElement(6, "input");
            builder.AddAttribute(7, "id", "AgentApiKey");
            builder.AddAttribute(8, "type", "password");
            builder.AddAttribute(9, "class", "TxBxCnAe CrBrTe FxGw1");
            builder.AddAttribute(10, "placeholder", "API key");
            builder.AddAttribute(11, "autocomplete", "off");
            builder.AddAttribute(12, "value", BindConverter.FormatValue(ApiKey));
            builder.AddAttribute(13, "onchange", EventCallback.Factory.CreateBinder(this, value => ApiKey = value, ApiKey));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            builder.OpenElement(14, "input");
            builder.AddAttribute(15, "id", "AgentSolutionRoot");
            builder.AddAttribute(16, "type", "text");
            builder.AddAttribute(17, "class", "TxBxCnAe CrBrTe FxGw1");
            builder.AddAttribute(18, "placeholder", "Solution root (folder on the server)");
            builder.AddAttribute(19, "autocomplete", "off");
            builder.AddAttribute(20, "value", BindConverter.FormatValue(SolutionRoot));
            builder.AddAttribute(21, "onchange", EventCallback.Factory.CreateBinder(this, value => SolutionRoot = value, SolutionRoot));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            builder.OpenElement(22, "button");
            builder.AddAttribute(23, "id", "AgentSaveConfig");
            builder.AddAttribute(24, "type", "button");
            builder.AddAttribute(25, "class", "Bn Pg5 Br2 CrBrGn CrBdGn80Lt CrGn30Lt HrTmSeo94");
            builder.AddAttribute(26, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveConfig));
            builder.AddMarkupContent(27, "<i class=\"CT-CheckCircleLine\"></i>&nbsp;Save");
            builder.CloseElement();
            builder.CloseElement();

            if (ConfigSaved)
            {
                builder.OpenElement(28, "div");
                builder.AddAttribute(29, "class", "MnTp5 FtSe14 CrGn30Lt");
                builder.AddContent(30, "Config saved.");
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.AddMarkupContent(31, "\r\n\r\n");

            // Agent cards, with a first card for running without an agent
            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "DyFx FxWp Pg10 BrRs10 MnTpBm10 CrBdWe91 BxSwCrBk");

            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "FxWhHf25 Pg5 CrurPr");
            builder.AddAttribute(36, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ChooseAgent(null)));
            builder.OpenElement(37, "div");
            builder.AddAttribute(38, "class", "DyFx FxDnCn Pg10 BrRs8 Ht100p BxSwCrGy HrTmSeo94");
            builder.AddAttribute(39, "style", "border:2px solid " + (SelectedAgent == null ? "#888" : "#ddd"));
            builder.AddMarkupContent(40, "<div class=\"FtSe35\"><i class=\"CT-CancelCircleLine\"></i></div>\r\n            <div class=\"FtSe15 Mm:FtSe20 FtWt500\">No agent</div>\r\n            <div class=\"FtSe12\">Runs the request without an agent's instructions.</div>");
            builder.CloseElement();
            builder.CloseElement();

            foreach (var agent in Agents)
            {
                bool selected = SelectedAgent?.Id == agent.Id;

                builder.OpenElement(41, "div");
                builder.AddAttribute(42, "class", "FxWhHf25 Pg5 CrurPr");
                builder.AddAttribute(43, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ChooseAgent(agent)));
                builder.OpenElement(44, "div");
                builder.AddAttribute(45, "class", "DyFx FxDnCn Pg10 BrRs8 Ht100p BxSwCrGy HrTmSeo94");
                builder.AddAttribute(46, "style", $"background-color:{agent.ColorDim}; border:2px solid {(selected ? agent.Color : agent.ColorBorder)}");

                builder.OpenElement(47, "div");
                builder.AddAttribute(48, "class", "FtSe35");
                builder.OpenElement(49, "i");
                builder.AddAttribute(50, "class", agent.Icon);
                builder.AddAttribute(51, "style", "color: " + agent.Color);
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(52, "div");
                builder.AddAttribute(53, "class", "FtSe15 Mm:FtSe20 FtWt500");
                builder.AddAttribute(54, "style", "color: " + agent.Color);
                builder.AddContent(55, agent.Name);
                builder.CloseElement();

                builder.OpenElement(56, "div");
                builder.AddAttribute(57, "class", "FtSe12");
                builder.AddContent(58, agent.Description);
                builder.CloseElement();

                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.AddMarkupContent(59, "\r\n\r\n");

            // Prompt: the chosen agent's quick prompts, the prompt box and Run
            builder.OpenElement(60, "div");
            builder.AddAttribute(61, "class", "Pg10 BrRs10 MnTpBm10 CrBdWe91 BxSwCrBk");

            if (SelectedAgent != null)
            {
                builder.OpenElement(62, "div");
                builder.AddAttribute(63, "class", "DyFx FxWp Gp5 MnBm10");
                foreach (var quickPrompt in SelectedAgent.QuickPrompts)
                {
                    builder.OpenElement(64, "button");
                    builder.AddAttribute(65, "type", "button");
                    builder.AddAttribute(66, "class", "Bn Pg5 Br2 FtSe12 HrTmSeo94");
                    builder.AddAttribute(67, "style", $"background-color:{SelectedAgent.ColorDim}; border-color:{SelectedAgent.ColorBorder}");
                    builder.AddAttribute(68, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Prompt = quickPrompt));
                    builder.AddContent(69, quickPrompt);
                    builder.CloseElement();
                }
                builder.CloseElement();
            }

            builder.OpenElement(70, "textarea");
            builder.AddAttribute(71, "id", "AgentPrompt");
            builder.AddAttribute(72, "class", "TxBxCnAe CrBrTe Wh100p");
            builder.AddAttribute(73, "rows", "4");
            builder.AddAttribute(74, "placeholder", "What should the agent do?");
            builder.AddAttribute(75, "value", BindConverter.FormatValue(Prompt));
            builder.AddAttribute(76, "onchange", EventCallback.Factory.CreateBinder(this, value => Prompt = value, Prompt));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            builder.OpenElement(77, "button");
            builder.AddAttribute(78, "id", "AgentRun");
            builder.AddAttribute(79, "type", "button");
            builder.AddAttribute(80, "class", "Bn Pg5 MnTp5 Br2 CrBrBe CrBdBe80Lt CrBe30Lt HrTmSeo94");
            builder.AddAttribute(81, "disabled", Running);
            builder.AddAttribute(82, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RunAgent));
            builder.AddMarkupContent(83, Running ? "<i class=\"CT-GearLine\"></i>&nbsp;Running…" : "<i class=\"CT-GearLine\"></i>&nbsp;Run");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(84, "\r\n\r\n");

            // Output: the run's chunks in the order they came, styled by their type
            builder.OpenElement(85, "div");
            builder.AddAttribute(86, "id", "AgentOutput");
            builder.AddAttribute(87, "class", "Pg10 BrRs10 MnTpBm10 CrBdWe91 BxSwCrBk FtSe14");
            foreach (var chunk in Chunks)
            {
                builder.OpenElement(88, "div");
                builder.AddAttribute(89, "class", "AgentChunk " + chunk.Type + ChunkClass(chunk.Type));
                builder.AddAttribute(90, "style", "white-space:pre-wrap;" + (chunk.Type is "tool" or "result" ? " font-family:monospace;" : ""));
                builder.AddContent(91, chunk.Content);
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        static string ChunkClass(string type) => type switch
        {
            "error" => " CrRd30Lt",
            "done"  => " CrGn30Lt FtWt500",
            "tool"  => " CrBe30Lt",
            "info" or "result" => " CrGy",
            _ => ""
        };

        private void SaveConfig()
        {
            Agent.Configure(ApiKey, SolutionRoot);
            ConfigSaved = true;
        }

        private void ChooseAgent(AgentDef? agent)
        {
            SelectedAgent = agent;
            if (agent == null) Agent.ClearAgent();
            else Agent.SetAgent(agent);
        }

        /// <summary>
        /// Each chunk is shown as soon as RunAsync yields it; Run stays disabled until the run ends.
        /// </summary>
        private async Task RunAgent()
        {
            Running = true;
            Chunks.Clear();
            try
            {
                await foreach (var chunk in Agent.RunAsync(Prompt))
                {
                    Chunks.Add(chunk);
                    StateHasChanged();
                }
            }
            finally
            {
                Running = false;
            }
        }
    }
}
