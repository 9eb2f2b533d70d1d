/*
 * Defines a Blazor component with no parameters or state that always renders the same fixed block:
 * a div holding one strong element.
 */
namespace CalteMex
{
    using Microsoft.AspNetCore.Components;

    public class Component1 : ComponentBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.AddMarkupContent(0, "<div class=\"my-component\" b-2qilfgp35l>\r\n    This component is defined in the <strong b-2qilfgp35l>CalteMex</strong> library.\r\n</div>");
        }
    }
}
