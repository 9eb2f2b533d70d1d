/*
 * Renders a module's landing page: a heading with Title above an empty panel. On each parameter
 * set it picks a color theme from the "color" query value, or from LayoutState when no theme is
 * held yet, and passes it with its hue to LayoutState.SetModuleAsync for Module and AppModuleId.
 * Once auth is ready it fetches the user's saved theme for the module from the APIAuthor client
 * and, if one comes back, applies it the same way.
 */
using System.Web;
using CalteMex.Components.Base;
using CalteMex.Models;
using PelmeNia.ViewAuth;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Primitives;

namespace CalteMex.Components.PosSetupPages;


[Route("/possetuphome/{CompId}/{AppModuleId}")]
public class PosSetupHome : BasePage
{
    [Parameter]
    public string AppModuleId { get; set; }

    private string ErrorMessage;

    /// <summary>
    /// The module whose side menu this home shows, and its title; the other module homes override both.
    /// </summary>
    protected virtual CsSideNavModule Module => CsSideNavModule.PosSetup;
    protected virtual string Title => "Pos-Setup Area";

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.AddMarkupContent(0, "<div class=\"Hg PgLtRt10 Wh100p BrRs15\"><div class=\"CrWe HgCn\"><h1 class=\"FxGw1 FtSe20 Mm:FtSe25 Le:FtSe32\">" + Title + "</h1></div></div>\r\n\r\n\r\n<div class=\"DyFx FxDnCn Pg10 BrRs10 MnTpBm10 CrBdWe91 BxSwCrBk\" style=\"min-height:90vh;\"></div>");
    }

    protected override async Task OnParametersSetAsync()
    {
        // Awaited first, so the later fallback reads of LayoutState.AppModuleColor and
        // AppModuleHue happen only after it completes.
        await LayoutState.EnsureAppModuleContextAsync();
        // ✅ Validate required parameters
        if (string.IsNullOrWhiteSpace(comp.Id))
        {
            ErrorMessage = "Company ID not provided.";
            // Without a company id the method stops here, and neither the query string nor the
            // layout state is consulted.
            return;
        }

        // Try to get from query string
        var uri = Nav.ToAbsoluteUri(Nav.Uri);
        var queryDictionary = QueryHelpers.ParseQuery(uri.Query);

        StringValues colorStrings;

        if (queryDictionary.TryGetValue("color", out colorStrings))
        {
            // ParseQuery has already decoded the value and it is unescaped once more; the parsing
            // below expects an "hsla(" color with a comma after the hue.
            AppModuleColorTheme = Uri.UnescapeDataString((string)colorStrings);

            var startIndex = AppModuleColorTheme.IndexOf("hsla(") + "hsla(".Length;
            var endIndex = AppModuleColorTheme.IndexOf(",", startIndex);
            // Takes the text between "hsla(" and the next comma as the hue: "hsla(210, 50%, 40%,
            // 1)" gives start 5, end 8, substring "210", so usercolorcode becomes "210deg".
            usercolorcode = AppModuleColorTheme.Substring(startIndex, endIndex - startIndex).Trim() + "deg";
        }
        else
        {
            // The stored layout color is used only when no theme is held yet; the hue then comes
            // from AppModuleHue, or "0deg" if that is null.
            if (string.IsNullOrWhiteSpace(AppModuleColorTheme) && !string.IsNullOrWhiteSpace(LayoutState.AppModuleColor))
            {
                AppModuleColorTheme = LayoutState.AppModuleColor;
                usercolorcode = LayoutState.AppModuleHue ?? "0deg";
            }
        }

        // ✅ Proceed with layout update
        if (!string.IsNullOrWhiteSpace(AppModuleId) && !string.IsNullOrWhiteSpace(AppModuleColorTheme))
        {
            // The layout is updated only when both a module id and a theme are present.
            await LayoutState.SetModuleAsync(Module, AppModuleId, AppModuleColorTheme, usercolorcode);
        }
      
    }
    protected override void OnAuthReady()
    {
        base.OnAuthReady();
        // OnAuthReady is synchronous, so this fetch starts here and finishes after the method
        // returns.
        UserThemeAppModuleList();
    }

    public string AppModuleColorTheme { get; set; }
    string usercolorcode = "0deg";
    private async Task UserThemeAppModuleList()
    {
        var client = await ApiFactory.CreateClient("APIAuthor");
        // The path is built from company id, user id and module id; a non-success status leaves
        // the theme as it was.
        using (var response = await client.GetAsync($"UserThemeAppModule/UserThemeAppModule/{comp.Id}/{UserId}/{AppModuleId}", HttpCompletionOption.ResponseHeadersRead))
        {
            if (response.IsSuccessStatusCode == true)
            {
                var responseStream = await response.Content.ReadAsStreamAsync();
                var options = new System.Text.Json.JsonSerializerOptions
                {
                    DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                    PropertyNameCaseInsensitive = true
                };
                var addedItem = await System.Text.Json.JsonSerializer.DeserializeAsync<CsUserThemeAppModule>(responseStream, options);
                csUserThemeAppModules = (CsUserThemeAppModule?)addedItem;
                // A null body keeps the current theme; otherwise ThemeColor replaces it, its hue
                // is cut out with the same hsla parsing as above, and the layout is updated.
                if (csUserThemeAppModules is not null)
                {
                    AppModuleColorTheme = csUserThemeAppModules.ThemeColor;
                    var startIndex = AppModuleColorTheme.IndexOf("hsla(") + "hsla(".Length;
                    var endIndex = AppModuleColorTheme.IndexOf(",", startIndex);
                    usercolorcode = AppModuleColorTheme.Substring(startIndex, endIndex - startIndex).Trim() + "deg";
                    await LayoutState.SetModuleAsync(Module, AppModuleId, AppModuleColorTheme, usercolorcode);
                }
            }
        }
    }
    CsUserThemeAppModule csUserThemeAppModules = new CsUserThemeAppModule();
}
