using CalteMex.Components.Base;
using PelmeNia.JWTService;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;

namespace CalteMex.Components.Layout.OtherSideNavMenu
{
    /// <summary>
    /// POS setup side menu: the way to the setup lists, each with its own page, and the simple masters that
    /// the generic list serves (/index/{model}).
    /// </summary>
    public class PosSetupSideNavMenu : BasePage, IDisposable
    {
        [Inject] private ISsoService SsoService { get; set; } = default!;
        [Inject] private IConfiguration Config { get; set; } = default!;

        private static readonly (string Route, string Label)[] SetupPages =
        {
            ("indexitem/item", "Item"),
            ("indextax/itemtax", "Tax"),
            ("indexpos/pos", "Pos"),
            ("indexbillsetting/billsetting", "Bill Setting"),
            ("indexthermalformat/invoicethermalformat", "Thermal Format"),
            ("indexa4format/invoicea4format", "A4 Format"),
            ("indexdiscount/discount", "Discount"),
            ("indexmenuitemmap/menuitemmap", "Menu Item Map"),
            ("indexmusubctg/menusubcategory", "Menu Sub Category"),
            ("indexcustomer/membershiptypecustomermap", "Member Type Customer"),
            ("indexglitem/glitem", "Global Item"),
            ("indexglobaltax/glitemtax", "Global Tax"),
        };

        private static readonly (string Model, string Label)[] Masters =
        {
            ("itembrand", "Item Brand"), ("itemcategory", "Item Category"), ("itemsubcategory", "Item Sub Category"),
            ("itemunit", "Item Unit"), ("itempack", "Item Pack"), ("itemtype", "Item Type"), ("itemsize", "Item Size"),
            ("itemsizefor", "Item Size For"), ("itemremark", "Item Remark"), ("itempricetype", "Price Type"),
            ("menu", "Menu"), ("menucategory", "Menu Category"), ("menuposmap", "Menu Pos Map"),
            ("membershiptype", "Membership Type"), ("salesperson", "Sales Person"), ("posusermap", "Pos User Map"),
            ("posledgermap", "Pos Ledger Map"), ("posbankmap", "Pos Bank Map"), ("poswalletmap", "Pos Wallet Map"),
            ("pospricetypemap", "Pos Price Type Map"),
        };

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "section");
            builder.AddAttribute(1, "class", "NvSdSn BrTpRtRs15 CrBdWe MnTp25 BxSwCrGy");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "NvSd");
            builder.OpenComponent<SideNavMenuLogo>(4);
            builder.CloseComponent();
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "NvSdDnLtRt CrBdWe95");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "NvSdLkSn");

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "NvSdLkCr");
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "NvSdLk");
            builder.AddAttribute(13, "LkName", "appsview");
            builder.AddMarkupContent(14, "<i class='CT-AppsSolid FtSe22'></i>");
            builder.OpenElement(15, "a");
            builder.AddAttribute(16, "class", "NvSdLkNe Wh100p");
            builder.AddAttribute(17, "style", "cursor:pointer;");
            builder.AddAttribute(18, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GoToAllApps));
            builder.AddContent(19, " All Apps");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            RenderLink(builder, 20, "appmodule", $"/appmodule/{comp.Id}?module=AppModule", " Sales & Inventory", "CT-POSComputer");
            RenderLink(builder, 21, "possetuphome", $"/possetuphome/{comp.Id}/{LayoutState.AppModuleId}", " Work Action", "CT-GearLine");
            foreach (var page in SetupPages)
                RenderLink(builder, 22, page.Route.Split('/')[0], $"/{page.Route}/{comp.Id}", " " + page.Label, "CT-List-OLine");
            foreach (var master in Masters)
                RenderLink(builder, 23, master.Model, $"/index/{master.Model}/{comp.Id}", " " + master.Label, "CT-List-OLine");

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(24, "<div class=\"NvSdOpenDv NvSdOnBn VwOyDp\">\r\n    N<br>\r\n    A<br>\r\n    V<br></div>");
        }

        /// <summary>
        /// One menu row in a region of its own, so the rows can share sequence numbers.
        /// </summary>
        private static void RenderLink(RenderTreeBuilder builder, int seq, string linkName, string href, string label, string icon)
        {
            builder.OpenRegion(seq);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "NvSdLkCr");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "NvSdLk");
            builder.AddAttribute(4, "LkName", linkName);
            builder.AddMarkupContent(5, $"<i class='{icon} FtSe22'></i>");
            builder.OpenElement(6, "a");
            builder.AddAttribute(7, "href", href);
            builder.AddAttribute(8, "class", "NvSdLkNe Wh100p");
            builder.AddContent(9, label);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        private async Task GoToAllApps()
        {
            var hubUrl = Config["HubUrl"]?.TrimEnd('/') ?? Nav.BaseUri.TrimEnd('/');
            var targetUrl = $"{hubUrl}/appsview/{comp.Id}";
            var ssoUrl = await SsoService.GetSsoUrlAsync(targetUrl);
            Nav.NavigateTo(ssoUrl ?? targetUrl, forceLoad: true);
        }

        protected override void OnInitialized()
        {
            Nav.LocationChanged += OnLocationChanged;
        }

        private void OnLocationChanged(object sender, LocationChangedEventArgs e)
        {
            LayoutState.SetSideNavFromRoute(e.Location);
            InvokeAsync(StateHasChanged);
        }

        public new void Dispose() => Nav.LocationChanged -= OnLocationChanged;

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                await JS.InvokeVoidAsync("SideNav.init", new { pinned = false, collapsible = true, autoExpand = false, showDelay = 20, hideDelay = 2000, width = "240px" });
                LayoutState.MarkReady();
                LayoutState.SetSideNavFromRoute(Nav.Uri);
            }
            var link = LayoutState.CurrentSideNavLink;
            if (LayoutState.IsReady && !string.IsNullOrWhiteSpace(link)
                && await JS.InvokeAsync<bool>("eval", "window.__sideNavReady === true"))
                await JS.InvokeVoidAsync("SideNav.highlight", new { link });
        }
    }
}
