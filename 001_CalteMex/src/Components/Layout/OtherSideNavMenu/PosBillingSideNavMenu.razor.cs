/*
 * Renders the POS billing side navigation menu: a logo header with a collapse button, then rows
 * for All Apps, Sales & Inventory and My Pos. All Apps goes through the SSO service to the hub's
 * apps view with a full page load. The slide-left icon calls the script's partial toggle. The
 * JavaScript side nav is initialised once, after the first render. This menu loads no data, does
 * not follow navigation and sets no highlight.
 */
using CalteMex.Components.Base;
using PelmeNia.JWTService;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;

namespace CalteMex.Components.Layout.OtherSideNavMenu
{
    public class PosBillingSideNavMenu : BasePage
    {
        /// <summary>
        /// Whitespace markup placed between rows, so the rendered HTML keeps the spacing between
        /// row blocks.
        /// </summary>
        private const string RowGap = "\r\n\r\n                ";

        /// <summary>
        /// Used only by GoToAllApps, to turn the hub URL into a sign-on URL.
        /// </summary>
        [Inject] private ISsoService SsoService { get; set; } = default!;
        [Inject] private IConfiguration Config { get; set; } = default!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Opens the section and the NvSd div. The two branches of the logo check use separate
            // sequence numbers (8, and 9 to 10), so either one diffs cleanly against the other.
            builder.OpenElement(0, "section");
            builder.AddAttribute(1, "class", "NvSdSn BrTpRtRs15 CrBdWe MnTp25 BxSwCrGy");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "NvSd");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "NvSdLoSn BrTpRtRs10 Wh100p DyFx FxDnCn");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "NvSdLo MnTp4");
            // When AuthContext.CompLogo equals "NoLogo", an icon font glyph is shown; otherwise
            // the img source is this page's CompLogo.
            if (AuthContext.CompLogo == "NoLogo")
            {
                builder.AddMarkupContent(8, "<i class=\"Lg-MeltaVia CrTe60Lt FtSe85\"></i>");
            }
            else
            {
                builder.OpenElement(9, "img");
                builder.AddAttribute(10, "src", CompLogo);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.AddMarkupContent(11, "\r\n            ");
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "NvSdBnLk DyNe FxJyCtFxEd VwOyDpNvBn");
            builder.OpenElement(14, "i");
            builder.AddAttribute(15, "class", "CT-SlideLeft CrurPr NvSdMin");
            // Only the slide-left icon has a handler, and it calls TogglePartial; the close icon
            // after it is plain markup.
            builder.AddAttribute(16, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, TogglePartial));
            builder.CloseElement();
            builder.AddMarkupContent(17, "\r\n\r\n                <i class=\"CT-DivClose CrurPr NvSdHide\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(18, "\r\n\r\n        ");

            // Opens NvSdDnLtRt and NvSdLkSn. Together with the section and NvSd, these are the
            // four elements closed after the My Pos row.
            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "NvSdDnLtRt CrBdWe95");
            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "NvSdLkSn");

            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "NvSdLkCr");
            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "NvSdLk");
            builder.AddAttribute(27, "LkName", "AllApps");
            builder.AddMarkupContent(28, "<i class='CT-AppsSolid FtSe20'></i>\r\n                        ");
            builder.OpenElement(29, "a");
            builder.AddAttribute(30, "class", "NvSdLkNe Wh100p");
            builder.AddAttribute(31, "style", "cursor:pointer;");
            // All Apps has no href, so the pointer style and the click handler are what make it
            // act as a link.
            builder.AddAttribute(32, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GoToAllApps));
            builder.AddContent(33, " All Apps");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(34, RowGap);

            builder.OpenElement(35, "div");
            builder.AddAttribute(36, "class", "NvSdLkCr");
            builder.OpenElement(37, "div");
            builder.AddAttribute(38, "class", "NvSdLk");
            builder.AddAttribute(39, "LkName", "SalesInventory");
            builder.AddMarkupContent(40, "<i class='CT-POSComputer FtSe20'></i>\r\n                        ");
            builder.OpenElement(41, "a");
            builder.AddAttribute(42, "href", $"/appmodule/{comp.Id}?module=AppModule");
            builder.AddAttribute(43, "class", "NvSdLkNe Wh100p");
            builder.AddMarkupContent(44, " Sales & Inventory");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(45, RowGap);

            builder.OpenElement(46, "div");
            builder.AddAttribute(47, "class", "NvSdLkCr");
            builder.OpenElement(48, "div");
            builder.AddAttribute(49, "class", "NvSdLk");
            builder.AddAttribute(50, "LkName", "Pos");
            builder.OpenElement(51, "div");
            builder.AddAttribute(52, "class", "DyFx Fx1");
            builder.OpenElement(53, "a");
            // The POS billing home route carries the company id and LayoutState.AppModuleId.
            builder.AddAttribute(54, "href", $"/billinghome/{comp.Id}/{LayoutState.AppModuleId}?module=PosBilling");
            builder.AddAttribute(55, "class", "MnLt4 Wh100p");
            builder.AddMarkupContent(56, "<i class='CT-PointofSaleLine FtSe20'></i> My Pos");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(57, "\r\n\r\n\r\n");
            // A vertical "NAV" tab rendered after the section and outside it.
            builder.AddMarkupContent(58, "<div class=\"NvSdOpenDv NvSdOnBn VwOyDp\">\r\n    N<br>\r\n    A<br>\r\n    V<br></div>");
        }

        private async Task GoToAllApps()
        {
            // Falls back to the app's own base URI when HubUrl is not set. A trailing slash is
            // trimmed so that the join below adds exactly one.
            var hubUrl = Config["HubUrl"]?.TrimEnd('/') ?? Nav.BaseUri.TrimEnd('/');
            var targetUrl = $"{hubUrl}/appsview/{comp.Id}";
            var ssoUrl = await SsoService.GetSsoUrlAsync(targetUrl);
            // Navigates to the plain target when the SSO service returns null. forceLoad makes
            // this a full page load.
            Nav.NavigateTo(ssoUrl ?? targetUrl, forceLoad: true);
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // Called only after the first render, with no delay, and without marking
                // LayoutState ready.
                await JS.InvokeVoidAsync("SideNav.init", new
                {
                    pinned = false,
                    collapsible = true,
                    autoExpand = false,
                    showDelay = 20,
                    hideDelay = 2000,
                    width = "240px"
                });
            }
        }

        private async Task TogglePartial()
        {
            await JS.InvokeVoidAsync("SideNav.togglePartial");
        }
    }
}
