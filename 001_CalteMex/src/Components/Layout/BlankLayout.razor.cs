/*
 * Renders a bare page layout by building the render tree by hand rather than from markup. It emits
 * an empty HeadContent, then a full-height main element whose nested sections hold a div with id
 * BlankRenderBody where the routed page Body goes, then a hidden full-screen spinner overlay with
 * id pageLoader, and finally a MustLayoutPopLoader component after main.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace CalteMex.Components.Layout
{
    public class BlankLayout : LayoutComponentBase
    {
        [Inject]
        private IJSRuntime JS { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The overlay starts with display:none and covers the viewport at z-index 9999.
            // Nothing in this class makes it visible, so that has to happen by changing its style
            // through the pageLoader id.
            const string pageLoader = "<div id=\"pageLoader\" style=\"display:none; position:fixed; inset:0; align-items:center; justify-content:center; background:rgba(0,0,0,0.3); z-index:9999;\"><div class=\"spinner-border text-primary\" role=\"status\"><span class=\"visually-hidden\">Loading...</span></div></div>";

            // Sequence numbers are fixed literals per call site so the renderer can match frames
            // between renders. Changing or reusing them across different call sites breaks
            // diffing.
            builder.OpenComponent<HeadContent>(0);
            builder.CloseComponent();
            builder.AddMarkupContent(1, "\r\n\r\n");

            builder.OpenElement(2, "main");
            builder.AddAttribute(3, "class", "WhMx100p OwHn PnRe Ht100vh");

            builder.OpenElement(4, "section");
            builder.AddAttribute(5, "class", "DyFx Gp5");
            builder.OpenElement(6, "section");
            builder.AddAttribute(7, "class", "FxGw1 WhMn82p Ht100vh");
            builder.AddAttribute(8, "style", "scrollbar-width: none;");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "id", "BlankRenderBody");
            builder.AddAttribute(11, "class", "Pg10 BrRs20 OwXHn");
            // Body is the content of the page that uses this layout. The id BlankRenderBody gives
            // script and CSS a fixed element to target.
            builder.AddContent(12, Body);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(13, "\r\n\r\n    \r\n    \r\n    ");
            builder.AddMarkupContent(14, pageLoader);
            // Closes main, so the loader overlay is a child of main placed after the content
            // section.
            builder.CloseElement();

            builder.AddMarkupContent(15, "\r\n\r\n");
            builder.OpenComponent<MustLayoutPopLoader>(16);
            builder.CloseComponent();
        }
    }
}
