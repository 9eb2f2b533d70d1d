/*
 * Root of routing: everything is wrapped in CascadingAuthenticationState so routed pages can
 * receive the authentication state, and a Router looks up routable components in this assembly. A
 * matched address renders through RouteView with MainLayout as the default layout, then
 * FocusOnNavigate moves focus to the first h1. An unmatched address sets the title to "Not found"
 * and shows an alert inside MainLayout.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using System.Reflection;
using CalteMex.Components.Layout;

namespace CalteMex.Components;

public class Routes : ComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<Microsoft.AspNetCore.Components.Authorization.CascadingAuthenticationState>(0);
        __builder.AddAttribute(1, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) =>
        {
            __builder2.OpenComponent<Microsoft.AspNetCore.Components.Routing.Router>(2);
            // Route attributes on classes in this assembly are matched here: "/createtax/Tax/5"
            // selects HCreateTax with ClassName "Tax" and CompId "5".
            __builder2.AddComponentParameter(3, "AppAssembly", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Assembly>(typeof(Routes).Assembly));
            __builder2.AddAttribute(4, "Found", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.RouteData>)((Microsoft.AspNetCore.Components.RouteData routeData) => (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) =>
            {
                __builder3.OpenComponent<Microsoft.AspNetCore.Components.RouteView>(5);
                __builder3.AddComponentParameter(6, "RouteData", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<RouteData>(routeData));
                // Applied only to pages that do not declare a layout of their own.
                __builder3.AddComponentParameter(7, "DefaultLayout", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Type>(typeof(MainLayout)));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(8, "\r\n            ");
                __builder3.OpenComponent<Microsoft.AspNetCore.Components.Routing.FocusOnNavigate>(9);
                __builder3.AddComponentParameter(10, "RouteData", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<RouteData>(routeData));
                // Pages such as PosSetupHome and HCreateTax render their title in an h1, so focus
                // lands on that heading after each navigation.
                __builder3.AddComponentParameter(11, "Selector", (object)"h1");
                __builder3.CloseComponent();
            })));
            // Used when no route matches, so no page component is involved.
            __builder2.AddAttribute(12, "NotFound", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) =>
            {
                __builder3.OpenComponent<Microsoft.AspNetCore.Components.Web.PageTitle>(13);
                __builder3.AddAttribute(14, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) =>
                {
                    __builder4.AddContent(15, "Not found");
                }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(16, "\r\n            ");
                // Without a RouteView, the layout is applied explicitly here so the not-found
                // message keeps the usual page frame.
                __builder3.OpenComponent<Microsoft.AspNetCore.Components.LayoutView>(17);
                __builder3.AddComponentParameter(18, "Layout", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Type>(typeof(MainLayout)));
                __builder3.AddAttribute(19, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) =>
                {
                    __builder4.AddMarkupContent(20, "<p role=\"alert\">Sorry, there\'s nothing at this address.</p>");
                }));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    }
}
