/*
 * Builds the inventory side navigation menu directly with RenderTreeBuilder. It renders fixed rows
 * for All Apps, Sales & Inventory and Work Action, four entity rows, one row per stock transaction
 * type fetched from the API, and Give and Receive rows. The transaction types are loaded in
 * OnAuthReady, and loaded again whenever navigation reaches an inventory home URL, after which the
 * menu re-renders. After the first render the JavaScript side nav is initialised and LayoutState
 * is marked ready; from then on, each render sends LayoutState's current link to the script to
 * highlight. The location handler subscribed in OnInitialized is removed in Dispose.
 */
using CalteMex.Components.Base;
using PelmeNia.JWTService;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using PelmeNia.ModelValidation;
using System.Net.Http.Json;

namespace CalteMex.Components.Layout.OtherSideNavMenu
{
    /// <summary>
    /// Uses members of BasePage (comp, LayoutState, Nav, JS, ApiFactory) for the ids in its URLs,
    /// route state and script calls, and implements IDisposable so that it can unsubscribe from
    /// navigation events.
    /// </summary>
    public class InventoryHomeSideNavMenu : BasePage, IDisposable
    {
        /// <summary>
        /// Whitespace markup placed between rows, so the rendered HTML keeps the spacing between
        /// row blocks.
        /// </summary>
        private const string RowGap = "\r\n\r\n                ";
        /// <summary>
        /// Whitespace placed between the three anchors inside one list row.
        /// </summary>
        private const string LinkGap = "\r\n                            ";

        private string? _lastHighlighted;

        /// <summary>
        /// The company's stock transaction types (value = id, text = name), one list link each.
        /// </summary>
        private List<DropDownItem> _tranTypes = new();

        /// <summary>
        /// Used only by GoToAllApps, to turn the hub URL into a sign-on URL.
        /// </summary>
        [Inject] private ISsoService SsoService { get; set; } = default!;
        /// <summary>
        /// Read only for the "HubUrl" setting in GoToAllApps.
        /// </summary>
        [Inject] private IConfiguration Config { get; set; } = default!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Opens four nested elements (section, NvSd, NvSdDnLtRt, NvSdLkSn); the four
            // CloseElement calls after the Receive row close them in reverse order.
            builder.OpenElement(0, "section");
            builder.AddAttribute(1, "class", "NvSdSn BrTpRtRs15 CrBdWe MnTp25 BxSwCrGy");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "NvSd");
            builder.OpenComponent<SideNavMenuLogo>(4);
            builder.CloseComponent();
            builder.AddMarkupContent(5, "\r\n\r\n        ");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "NvSdDnLtRt CrBdWe95");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "NvSdLkSn");

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "NvSdLkCr");
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "NvSdLk");
            builder.AddAttribute(14, "LkName", "appsview");
            builder.AddMarkupContent(15, "<i class='CT-AppsSolid FtSe22'></i>\r\n                        ");
            builder.OpenElement(16, "a");
            builder.AddAttribute(17, "class", "NvSdLkNe Wh100p");
            builder.AddAttribute(18, "style", "cursor:pointer;");
            // All Apps has no href, so the pointer style and the click handler are what make it
            // act as a link.
            builder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GoToAllApps));
            builder.AddContent(20, " All Apps");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(21, RowGap);

            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "NvSdLkCr");
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "NvSdLk");
            builder.AddAttribute(26, "LkName", "appmodule");
            builder.AddMarkupContent(27, "<i class='CT-POSComputer FtSe22'></i>\r\n                        ");
            builder.OpenElement(28, "a");
            builder.AddAttribute(29, "href", $"/appmodule/{comp.Id}?module=AppModule");
            builder.AddAttribute(30, "class", "NvSdLkNe Wh100p");
            builder.AddMarkupContent(31, " Sales & Inventory");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(32, RowGap);

            builder.OpenElement(33, "div");
            builder.AddAttribute(34, "class", "NvSdLkCr");
            builder.OpenElement(35, "div");
            builder.AddAttribute(36, "class", "NvSdLk");
            builder.AddAttribute(37, "LkName", "inventoryhome");
            builder.AddMarkupContent(38, "<i class='CT-LedgerPersonSolid FtSe22'></i>\r\n                        ");
            builder.OpenElement(39, "a");
            // Unlike the other fixed rows, this route also carries LayoutState.AppModuleId after
            // the company id.
            builder.AddAttribute(40, "href", $"/inventoryhome/{comp.Id}/{LayoutState.AppModuleId}?module=Inventory");
            builder.AddAttribute(41, "class", "NvSdLkNe Wh100p");
            builder.AddContent(42, " Work Action");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(43, RowGap);

            // Each entity row takes 20 sequence numbers starting at the one passed, so Store uses
            // 44 to 63 and the gap after it takes 64.
            RenderEntityLink(builder, 44, "store", "Store");
            builder.AddMarkupContent(64, RowGap);
            RenderEntityLink(builder, 65, "storelocation", "Store Location");
            builder.AddMarkupContent(85, RowGap);
            RenderEntityLink(builder, 86, "storestocktrantype", "Stock Tran Type");
            builder.AddMarkupContent(106, RowGap);
            RenderEntityLink(builder, 107, "storestocktrantypereason", "Stock Tran Type Reason");

            // The stock transaction list and entry of each type, then the give and receive lists.
            foreach (var type in _tranTypes)
            {
                // The type's id and name become path segments, escaped so that spaces or slashes
                // stay inside one segment. For example, id "3" and name "Stock In" give
                // storestocktran/{comp.Id}/3/Stock%20In?module=Inventory.
                var typePath = $"storestocktran/{comp.Id}/{Uri.EscapeDataString(type.Value)}/{Uri.EscapeDataString(type.Text)}?module=Inventory";
                // A region gives each loop pass its own sequence numbering, so every type row can
                // reuse 0 and 1 to 20 without clashing with the others.
                builder.OpenRegion(129);
                builder.AddMarkupContent(0, RowGap);
                // The row name includes the type id, such as "stocktran-3", so each type's row has
                // its own LkName.
                RenderListLink(builder, 1, "stocktran-" + type.Value, type.Text, "/createstocktran/" + typePath, "/indexstocktran/" + typePath);
                builder.CloseRegion();
            }
            builder.AddMarkupContent(130, RowGap);
            RenderListLink(builder, 131, "trangive", "Give", $"/storetrangivereceivecreate/storetran/{comp.Id}/trangive?module=Inventory", $"/storeindex/storetran/{comp.Id}/trangive?module=Inventory");
            builder.AddMarkupContent(151, RowGap);
            RenderListLink(builder, 152, "tranreceive", "Receive", $"/storetrangivereceivecreate/storetran/{comp.Id}/tranreceive?module=Inventory", $"/storeindex/storetran/{comp.Id}/tranreceive?module=Inventory");

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(127, "\r\n\r\n\r\n");
            // A vertical "NAV" tab rendered after the section and outside it.
            builder.AddMarkupContent(128, "<div class=\"NvSdOpenDv NvSdOnBn VwOyDp\">\r\n    N<br>\r\n    A<br>\r\n    V<br></div>");
        }

        /// <summary>
        /// Entity "store", for example, gives /create/store/{comp.Id}?module=Inventory for the
        /// label and add icon, and /index/store/{comp.Id}?module=Inventory for the list icon.
        /// </summary>
        private void RenderEntityLink(RenderTreeBuilder builder, int seq, string entity, string label) =>
            RenderListLink(builder, seq, entity, label, $"/create/{entity}/{comp.Id}?module=Inventory", $"/index/{entity}/{comp.Id}?module=Inventory");

        /// <summary>
        /// One row: the label and the add-file icon go to createUrl, the list icon to indexUrl; it
        /// uses seq..seq+19.
        /// </summary>
        private void RenderListLink(RenderTreeBuilder builder, int seq, string lkName, string label, string createUrl, string indexUrl)
        {
            // The row is built from three nested divs and three anchors, and it uses exactly seq
            // to seq+19. A caller must therefore leave 20 numbers free before its next sequence
            // number.
            builder.OpenElement(seq, "div");
            builder.AddAttribute(seq + 1, "class", "NvSdLkCr");
            builder.OpenElement(seq + 2, "div");
            builder.AddAttribute(seq + 3, "class", "NvSdLk");
            builder.AddAttribute(seq + 4, "LkName", lkName);
            builder.OpenElement(seq + 5, "div");
            builder.AddAttribute(seq + 6, "class", "DyFx Fx1");
            builder.OpenElement(seq + 7, "a");
            builder.AddAttribute(seq + 8, "href", createUrl);
            builder.AddAttribute(seq + 9, "class", "MnLt4 Wh100p");
            builder.AddContent(seq + 10, label);
            builder.CloseElement();
            builder.AddMarkupContent(seq + 11, LinkGap);
            builder.OpenElement(seq + 12, "a");
            builder.AddAttribute(seq + 13, "href", createUrl);
            builder.AddAttribute(seq + 14, "class", "PgRt4");
            builder.AddMarkupContent(seq + 15, "<i class=\"CT-AddFile\"></i>");
            builder.CloseElement();
            builder.AddMarkupContent(seq + 16, LinkGap);
            builder.OpenElement(seq + 17, "a");
            builder.AddAttribute(seq + 18, "href", indexUrl);
            builder.AddMarkupContent(seq + 19, "<i class=\"CT-List-OLine\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        private async Task GoToAllApps()
        {
            // Falls back to the app's own base URI when HubUrl is not set. A trailing slash is
            // trimmed so that the join below adds exactly one.
            var hubUrl = Config["HubUrl"]?.TrimEnd('/') ?? Nav.BaseUri.TrimEnd('/');
            var targetUrl = $"{hubUrl}/appsview/{comp.Id}";
            var ssoUrl = await SsoService.GetSsoUrlAsync(targetUrl);
            // Navigates to the plain target when the SSO service returns null. forceLoad makes
            // this a full page load rather than client-side routing.
            Nav.NavigateTo(ssoUrl ?? targetUrl, forceLoad: true);
        }

        protected override void OnInitialized()
        {
            // Subscribed here and removed in Dispose, so this component is not held by the
            // navigation manager after it is disposed.
            Nav.LocationChanged += OnLocationChanged;
            // The transaction types load once signed in.
            base.OnInitialized();
        }

        /// <summary>
        /// Loads the stock transaction types for their links (again on each visit to the inventory
        /// home, so a type added meanwhile shows).
        /// </summary>
        protected override async void OnAuthReady()
        {
            // Skips the fetch when there is no company id, leaving the current list as it is.
            base.OnAuthReady();
            if (string.IsNullOrEmpty(comp.Id))
                return;
            try
            {
                var client = await ApiFactory.CreateClient("APIPos");
                // A null body becomes an empty list, so the loop in BuildRenderTree then renders
                // no type rows.
                _tranTypes = await client.GetFromJsonAsync<List<DropDownItem>>($"StoreStockTranType/DropDown/{comp.Id}") ?? new();
                // Runs the re-render through InvokeAsync, because this method is also started from
                // the location handler.
                await InvokeAsync(StateHasChanged);
            }
            catch (Exception)
            {
                // Without the types the menu keeps its other links.
            }
        }

        /// <summary>
        /// Updates LayoutState's side nav link from the new URL. When the URL contains
        /// /inventoryhome/, it also reloads the transaction types; this call is not awaited.
        /// </summary>
        private void OnLocationChanged(object? sender, LocationChangedEventArgs e)
        {
            LayoutState.SetSideNavFromRoute(e.Location);
            if (e.Location.Contains("/inventoryhome/", StringComparison.OrdinalIgnoreCase))
                OnAuthReady();
            InvokeAsync(StateHasChanged);
        }

        public void Dispose()
        {
            Nav.LocationChanged -= OnLocationChanged;
            base.Dispose();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // Waits 50 ms after the first render before calling SideNav.init.
                await Task.Delay(50);
                await JS.InvokeVoidAsync("SideNav.init", new
                {
                    pinned = false,
                    collapsible = true,
                    autoExpand = false,
                    showDelay = 20,
                    hideDelay = 2000,
                    width = "240px"
                });
                // Marking the layout ready is what lets ApplyHighlightAsync get past its first
                // check; the route is then read from the current URI.
                LayoutState.MarkReady();
                LayoutState.SetSideNavFromRoute(Nav.Uri);
            }
            // Runs after every render, so the highlight is reapplied whenever the menu re-renders.
            await ApplyHighlightAsync();
        }

        private async Task ApplyHighlightAsync()
        {
            // Returns without any JS call until the first render has marked the layout ready, or
            // when there is no current link.
            if (!LayoutState.IsReady) return;

            var link = LayoutState.CurrentSideNavLink;
            if (string.IsNullOrWhiteSpace(link)) return;

            _lastHighlighted = link;

            // Asks the page whether window.__sideNavReady is true, and calls SideNav.highlight
            // with the link only when it is.
            var ready = await JS.InvokeAsync<bool>(
                "eval",
                "window.__sideNavReady === true");

            if (!ready) return;
            _lastHighlighted = link;
            await JS.InvokeVoidAsync("SideNav.highlight", new { link });
        }

    }
}
