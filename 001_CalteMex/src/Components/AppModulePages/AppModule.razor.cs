/*
 * Renders a company's app launcher page: a header with the selected project's name and theme, then
 * a tile per app and, for developer companies, an extra Developer tile. After authentication is
 * ready, OnAuthReady loads the project list to fill AppName, AppColorTheme and the hue in
 * usercolorcode, then fetches the company's mapped apps into AppModuleList and ShowApps, and only
 * then asks for a re-render. BuildRenderTree reads only these fields, so until both loads finish
 * the page shows an empty header and no tiles. On first render the page also tells LayoutState
 * which side-nav module is active.
 */
using CalteMex.Components.AppModulePages;
using CalteMex.Components.Base;
using CalteMex.Components.Layout;
using CalteMex.Models;
using PelmeNia.OtherMethods;
using PelmeNia.Models.ViewCompany;
using PelmeNia.ViewAuth;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace CalteMex.Components.AppModulePages
{
    [Route("/appmodule/{CompId}")]
    public class AppModule : BasePage
    {
        public string? AppName { get; set; }
        public string? AppColorTheme { get; set; }
        string? ErrorMessage;
        bool ShowApps = false;
        List<CsProjectApp?> AppModuleList = new List<CsProjectApp?>();
        List<CsUserThemeAppModule?> csUserThemeAppModules = new List<CsUserThemeAppModule?>();
        /// <summary>
        /// Hue fallback used in --CrTeH when the project colour is missing or no hue can be parsed
        /// from it.
        /// </summary>
        string usercolorcode = "0deg";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Theme variables taken from the selected project
            if (AppColorTheme != null)
            {
                // The root style block is emitted only once a project colour is known; it exposes
                // the colour as --CrTe and the parsed hue as --CrTeH for the stylesheet classes
                // below.
                builder.OpenElement(0, "style");
                builder.AddMarkupContent(1, "\r\n        :root {\r\n            --CrTe: ");
                builder.AddContent(2, AppColorTheme);
                builder.AddMarkupContent(3, "; /*ColorTheme For Background Selected by User*/\r\n            --CrTeH: ");
                builder.AddContent(4, usercolorcode);
                builder.AddMarkupContent(5, "; /*Color Theme Hue*/\r\n        }\r\n    ");
                builder.CloseElement();
            }

            builder.AddMarkupContent(6, "<style>\r\n    .OnHrCr:hover div {\r\n        background-color: hsla( var(--CrYwH) 100% 40% / 1);\r\n        color: white;\r\n    }\r\n\r\n    .OnHrCr:hover i {\r\n        color: white;\r\n    }\r\n</style>\r\n\r\n");

            // Page header
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "PgLtRt10 DyFx FxAnImCr Wh100p BrRs15 Ht50");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "CrTeTtLt FxGw1");
            builder.OpenElement(11, "h1");
            builder.AddAttribute(12, "class", "FtSe20 Mm:FtSe25 Le:FtSe32");
            builder.AddContent(13, AppName);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(14, "\r\n\r\n");

            // App tiles
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "DyFx FxWp Pg10 BrRs10 MnTpBm10 CrBdWe91 BxSwCrBk");

            if (ShowApps)
            {
                // Built once per render, so the click handler and both anchors inside the
                // Developer tile point at the same URL.
                string developerLink = "/Developer/Home/Index?compid=" + comp.Id;

                builder.OpenElement(17, "div");
                builder.AddAttribute(18, "class", "FxWhHf25 Pg5 OnHrCr CrurPr");
                // The whole tile is clickable through Nav, while the inner anchors keep a real
                // href for normal link behaviour.
                builder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Nav.NavigateTo(developerLink)));
                builder.OpenElement(20, "div");
                builder.AddAttribute(21, "class", "DyFx FxDnCn FxJyCtCr FxAnIsCr Pg5 BrRs8 CrBrYw40Lt Br2 HrTmSe1o3 Ht100p BxSwCrGy HrTmSeo94");
                builder.OpenElement(22, "a");
                builder.AddAttribute(23, "href", developerLink);
                builder.AddMarkupContent(24, "<div class=\"FtSe55 Mm:FtSe65\"><i class=\"CT-AppsSolid CrYw40Lt\"></i></div>");
                builder.CloseElement();
                builder.AddMarkupContent(25, "\r\n                ");
                builder.OpenElement(26, "a");
                builder.AddAttribute(27, "href", developerLink);
                builder.AddMarkupContent(28, "<div class=\"FtSe15 Mm:FtSe20 FtWt500 CrYw40Lt\">Developer</div>");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            if (AppModuleList != null)
            {
                foreach (var item in AppModuleList)
                {
                    // Apps without a colour fall back to black, and the same value drives the
                    // border, icon and label colours as well as the hover handlers.
                    string color = item.ColorTheme ?? "#000";
                    // The inline hover scripts put the colour inside single-quoted JavaScript
                    // string literals, so it is JavaScript-encoded for those and left raw for the
                    // style attributes and the URL.
                    string jsColor = JavaScriptEncoder.Default.Encode(color);
                    string path = item.AppPath;
                    string icon = item.AppIcon;
                    string name = item.Name;

                    // Sequence numbers repeat on every loop pass, which Blazor expects for content
                    // generated in a loop; tiles are matched by position because no key is set.
                    builder.OpenElement(29, "a");
                    builder.AddAttribute(30, "class", "FxWhHf25 Pg5 CrurPr");
                    // Each lambda captures that iteration's path, color and item, so every tile
                    // navigates to its own app, e.g. path "/sale", company "7", app "12", colour
                    // "#f00" gives "/sale/7/12?color=%23f00".
                    builder.AddAttribute(31, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
                        () => Nav.NavigateTo($"{path}/{comp.Id}/{item.Id}?color={Uri.EscapeDataString(color)}")));

                    builder.OpenElement(32, "div");
                    builder.AddAttribute(33, "class", "DyFx FxDnCn FxJyCtCr FxAnIsCr Pg5 BrRs8 HrTmSe1o3 Ht100p BxSwCrGy HrTmSeo94");
                    builder.AddAttribute(34, "style", "border:2px solid " + color);
                    // Hover styling is done with inline DOM handlers because each tile's colour is
                    // per-item data rather than a CSS class; mouseout restores the colour only on
                    // the icon and the FtSe15 label.
                    builder.AddAttribute(35, "onmouseover", "this.style.backgroundColor='" + jsColor + "'; this.style.color='white'; this.querySelectorAll('i, div').forEach(el => el.style.color='white');");
                    builder.AddAttribute(36, "onmouseout", "this.style.backgroundColor=''; this.style.color=''; this.querySelectorAll('i').forEach(el => el.style.color='" + jsColor + "'); this.querySelectorAll('.FtSe15').forEach(el => el.style.color='" + jsColor + "');");

                    builder.OpenElement(37, "div");
                    builder.AddAttribute(38, "class", "FtSe55 Mm:FtSe65");
                    builder.OpenElement(39, "i");
                    builder.AddAttribute(40, "class", icon);
                    builder.AddAttribute(41, "style", "color: " + color);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(42, "\r\n\r\n                    ");

                    builder.OpenElement(43, "div");
                    builder.AddAttribute(44, "class", "FtSe15 Mm:FtSe20 FtWt500");
                    builder.AddAttribute(45, "style", "color: " + color);
                    builder.AddContent(46, name);
                    builder.CloseElement();

                    builder.CloseElement();
                    builder.CloseElement();
                }
            }

            builder.CloseElement();
        }

        protected override async Task OnParametersSetAsync() {
            // Only records a message here; rendering and loading still continue, and comp.Id is
            // still used in the request path.
            if (string.IsNullOrWhiteSpace(comp.Id))
            {
                ErrorMessage = "Company ID not provided.";
            }
        }
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // Runs only on the first render so the layout's module switch is not repeated on
                // every re-render.
                await LayoutState.SetModuleAsync(CsSideNavModule.AppModule);
            }
        }

        protected override async void OnAuthReady()
        {
            try
            {
                // The two loads run in sequence and the single StateHasChanged afterwards shows
                // the header and tiles together.
                await LoadProjectsAsync();
                await LoadAppsViewAsync();    // your existing data load
                if (!IsDisposed)
                {
                    // InvokeAsync marshals the re-render onto the renderer's context, since this
                    // continuation may resume elsewhere after the awaits.
                    await InvokeAsync(StateHasChanged);
                }
            }
            catch (ObjectDisposedException)
            {
                // User navigated away while async was running — safe to ignore
            }
            catch (Exception ex)
            {
                if (!IsDisposed)
                {
                    // The exception text is kept in ErrorMessage, and the re-render is attempted
                    // only while the component is still alive.
                    ErrorMessage = "Something went wrong: " + ex.Message;
                    try { await InvokeAsync(StateHasChanged); }
                    catch (ObjectDisposedException) { }
                }
            }
        }
        private async Task LoadProjectsAsync()
        {
            var projectname = new CsProjectName(ApiFactory);
            var list = await Task.Run(() => projectname.ReturnList());

            // Only the project with Id "3" supplies the header; if it is absent the method returns
            // early and the name, theme and hue keep their defaults.
            var val = list.FirstOrDefault(x => x.Id == "3");

            if (val is null) return;

            AppName = val.Name;
            AppColorTheme = val.Color;

            //lib theme
            int startIndex = AppColorTheme?.IndexOf("hsla(") + 5 ?? 0; // Find "hsla("
            // With a null colour, startIndex falls back to 0 and endIndex to -1, so the check
            // below fails and the default hue remains.
            int endIndex = AppColorTheme?.IndexOf(",", startIndex) ?? -1;

            if(endIndex > startIndex)
            {
                usercolorcode = AppColorTheme.Substring(startIndex, (endIndex - startIndex)).Trim() + "deg";

            }
        }
        private async Task LoadAppsViewAsync()
        {
            try
            {
                // The loader is hidden again on the success, failed-status and exception paths
                // below.
                await JS.InvokeVoidAsync("ShowLoader");

                // Prepare the partial response task
                HttpClient client = await ApiFactory.CreateClient("APISale");
                // ResponseHeadersRead returns once the headers arrive, so the body is deserialized
                // straight from the stream instead of being buffered first; the path carries the
                // company, the same literal 3 used for the project filter, and the user.
                HttpResponseMessage response = await client.GetAsync($"AppModuleSale/CompanyMappedProjectApps/{comp.Id}/{3}/{UserId}", HttpCompletionOption.ResponseHeadersRead);
                if (response.IsSuccessStatusCode)
                {
                    using (var responseStream = await response.Content.ReadAsStreamAsync())
                    {
                        // Case-insensitive matching lets the JSON property casing differ from the
                        // C# property names of CsProjectApp.
                        var json = await JsonSerializer.DeserializeAsync<CsProjectApp>(
                        responseStream, new JsonSerializerOptions
                        {
                            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                            PropertyNameCaseInsensitive = true
                        });

                        // AppsList feeds the tile loop and DeveloperCompany decides whether the
                        // Developer tile is drawn.
                        AppModuleList = json.AppsList;
                        ShowApps = json.DeveloperCompany;

                        await JS.InvokeVoidAsync("HideLoader");
                    }
                }
                else
                {
                    // Only the status code name is stored, e.g. "NotFound", and the previous app
                    // list is left unchanged.
                    ErrorMessage = response.StatusCode.ToString();
                    await JS.InvokeVoidAsync("HideLoader");
                }


            }
            catch (Exception ex)
            {
                ErrorMessage = "Something went wrong: " + ex.Message;
                await JS.InvokeVoidAsync("HideLoader");
            }
        }

    }
}
