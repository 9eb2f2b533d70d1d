/*
 * Renders the application's page shell and drives sign-in setup on first render. The shell has an
 * optional module colour theme, a side nav taken from LayoutState or the default SideNavMenu, the
 * top nav, the routed body, and a bottom bar with the side-nav toggle and a user dropdown. The
 * first render works through a fixed sequence. It completes an SSO handoff carried in the "sso"
 * query value and initializes the JWT provider. It then starts automatic token refresh and marks
 * LayoutState ready. After that it restores the active module from storage or the URL and picks
 * the side nav from the route. LayoutState and AuthContext are shared with other components: the
 * layout registers itself in LayoutState and re-renders on its OnChange event. The AuthStateReady
 * event switches the welcome text from "Loading..". to the user name.
 */
using CalteMex.Components.Base;
using CalteMex.Components.Layout.OtherSideNavMenu;
using CalteMex.Models;
using PelmeNia.JWTService;
using PelmeNia.OtherMethods;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.WebUtilities;


namespace CalteMex.Components.Layout
{
    public class MainLayout : BaseLayout, IDisposable
    {
        [Inject] private ISsoService SsoService { get; set; } = default!;
        /// <summary>
        /// JwtAuthProvider is used to store tokens and to log out. Initialization goes through
        /// AuthProvider, and only when the registered AuthenticationStateProvider is actually a
        /// JwtAuthStateProvider.
        /// </summary>
        [Inject] private JwtAuthStateProvider JwtAuthProvider { get; set; } = default!;
        [Inject] private AuthenticationStateProvider AuthProvider { get; set; } = default!;
        [Inject] private SearchEventService SearchEvents { get; set; } = default!;
        [Inject] private AuthContextService AuthContext { get; set; } = default!;
        [Inject] private IAutoTokenRefreshService AutoTokenRefresh { get; set; } = default!;
        /// <summary>
        /// Guards the single CT.ItCr call at the end of the first render.
        /// </summary>
        bool _hotInitCalled;
        /// <summary>
        /// Stays false until AuthContext reports ready, either already at OnInitialized or later
        /// through AuthStateReady. While false, the dropdown shows "Loading.." instead of the user
        /// name.
        /// </summary>
        bool _authReady;
        private bool _sideNavRestored;

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2 = __builder;
            // The style block is emitted only for a non-empty module colour. It sets the two :root
            // custom properties from AppModuleColor and AppModuleHue. With no colour, this block
            // overrides neither property.
            if (!string.IsNullOrEmpty(this.LayoutState.AppModuleColor))
            {
                __builder2.OpenElement(0, "style");
                __builder2.AddAttribute(1, "b-h84rudvvyq");
                __builder2.AddMarkupContent(2, "\r\n        :root {\r\n            --CrTe: ");
                __builder2.AddContent(3, this.LayoutState.AppModuleColor);
                __builder2.AddMarkupContent(4, ";\r\n            --CrTeH: ");
                __builder2.AddContent(5, this.LayoutState.AppModuleHue);
                __builder2.AddMarkupContent(6, ";\r\n        }\r\n    ");
                __builder2.CloseElement();
            }
            __builder2.OpenElement(7, "div");
            __builder2.AddAttribute(8, "class", "page");
            __builder2.AddAttribute(9, "b-h84rudvvyq");
            __builder2.OpenElement(10, "main");
            __builder2.AddAttribute(11, "b-h84rudvvyq");
            __builder2.AddMarkupContent(12, "<div class=\"StTpBdDv\" b-h84rudvvyq></div>\r\n        ");
            __builder2.OpenElement(13, "section");
            __builder2.AddAttribute(14, "class", "DyFx Gp5");
            __builder2.AddAttribute(15, "b-h84rudvvyq");
            // Content placed in LayoutState.SideNav replaces the default SideNavMenu. When it is
            // null, the default menu is rendered.
            if (this.LayoutState.SideNav != null)
            {
                __builder2.AddContent(16, this.LayoutState.SideNav);
            }
            else
            {
                __builder2.OpenComponent<SideNavMenu>(17);
                __builder2.CloseComponent();
            }
            __builder2.OpenElement(18, "section");
            __builder2.AddAttribute(19, "class", "FxGw1 WhMn82p HtMx100p");
            __builder2.AddAttribute(20, "style", "scrollbar-width: none;");
            __builder2.AddAttribute(21, "b-h84rudvvyq");
            __builder2.OpenComponent<TopNavMenu>(22);
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(23, "\r\n                ");
            __builder2.OpenElement(24, "div");
            __builder2.AddAttribute(25, "id", "RenderBody");
            __builder2.AddAttribute(26, "class", "BrRs15 PgLt5 PgRt5 TtAnLt");
            __builder2.AddAttribute(27, "style", "min-height:90vh;");
            __builder2.AddAttribute(28, "b-h84rudvvyq");
#nullable restore
#nullable disable
            // Body is the routed page content, placed inside the element with id "RenderBody".
            __builder2.AddContent(29, Body);
#nullable restore
#nullable disable
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(30, "\r\n\r\n        ");
            __builder2.OpenElement(31, "div");
            __builder2.AddAttribute(32, "class", "VwOyMeTb PnFd PnBm0 Wh100p");
            __builder2.AddAttribute(33, "style", "z-index:100000000;");
            __builder2.AddAttribute(34, "b-h84rudvvyq");
            __builder2.OpenElement(35, "div");
            __builder2.AddAttribute(36, "class", "DyFx Gp5 FxAnIsCr PgTpBm10 PgLtRt10 CrBdTe70Lt91 FtWt600");
            __builder2.AddAttribute(37, "b-h84rudvvyq");
            __builder2.OpenElement(38, "div");
            __builder2.AddAttribute(39, "b-h84rudvvyq");
            __builder2.OpenElement(40, "i");
            __builder2.AddAttribute(41, "class", "CT-List-OLine FtSe20 NvSdOnBn Cr-rPr ");
            // The list icon toggles the side nav through TogglePartial, which calls the
            // SideNav.togglePartial script function.
            __builder2.AddAttribute(42, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new System.Func<System.Threading.Tasks.Task>(TogglePartial)));
            __builder2.AddAttribute(43, "b-h84rudvvyq");
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(44, "\r\n                <div class=\"FxGw1\" b-h84rudvvyq></div>\r\n                ");
            __builder2.OpenElement(45, "div");
            __builder2.AddAttribute(46, "class", "DyFx FxCr Gp3");
            __builder2.AddAttribute(47, "b-h84rudvvyq");
            __builder2.OpenElement(48, "div");
            __builder2.AddAttribute(49, "class", "DpDn FtSe16");
            __builder2.AddAttribute(50, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new System.Func<System.Threading.Tasks.Task>(AdjustUserDropdown)));
#nullable restore
#nullable disable
            // Stopping propagation keeps the dropdown click from reaching click handlers on
            // ancestor elements. The click itself still runs AdjustUserDropdown.
            Microsoft.AspNetCore.Components.Web.WebRenderTreeBuilderExtensions.AddEventStopPropagationAttribute(__builder2, 51, "onclick", true);
#nullable restore
#nullable disable
            __builder2.AddAttribute(52, "b-h84rudvvyq");
            __builder2.OpenElement(53, "div");
            __builder2.AddAttribute(54, "class", "FxCr Gp2");
            __builder2.AddAttribute(55, "b-h84rudvvyq");
            __builder2.AddMarkupContent(56, "<i class=\"CT-UserMaleFemale\" b-h84rudvvyq></i>");
            // The user name is read from AuthContext on each render, so it appears after the
            // re-render triggered by OnAuthReady.
            if (_authReady)
            {
                __builder2.OpenElement(57, "span");
                __builder2.AddAttribute(58, "b-h84rudvvyq");
                __builder2.AddContent(59, "Welcome ");
                __builder2.AddContent(60, AuthContext.UserName);
                __builder2.CloseElement();
            }
            else
            {
                __builder2.AddMarkupContent(61, "<span b-h84rudvvyq>Loading..</span>");
            }
            __builder2.CloseElement();
            __builder2.AddMarkupContent(62, "\r\n                        ");
            __builder2.OpenElement(63, "div");
            __builder2.AddAttribute(64, "class", "DpDnHrSw DpDnBmRt");
            __builder2.AddAttribute(65, "b-h84rudvvyq");
            __builder2.OpenElement(66, "div");
            __builder2.AddAttribute(67, "class", "DpDnLk");
            __builder2.AddAttribute(68, "style", "cursor:pointer;");
            __builder2.AddAttribute(69, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new System.Func<System.Threading.Tasks.Task>(Logout)));
            __builder2.AddAttribute(70, "b-h84rudvvyq");
            __builder2.AddMarkupContent(71, "<i class=\"CT-UserMSolid\" b-h84rudvvyq></i> &nbsp; Logout\r\n                            ");
            __builder2.CloseElement();
            __builder2.AddMarkupContent(72, "\r\n\r\n                            ");
            __builder2.OpenElement(73, "div");
            __builder2.AddAttribute(74, "class", "DpDnLk");
            __builder2.AddAttribute(75, "style", "cursor:pointer;");
            __builder2.AddAttribute(76, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new System.Func<System.Threading.Tasks.Task>(ShowChangePassForm)));
            __builder2.AddAttribute(77, "b-h84rudvvyq");
            __builder2.AddMarkupContent(78, "<i class=\"CT-KeyRightSolid\" b-h84rudvvyq></i> &nbsp; Change Password");
            __builder2.CloseElement();
            __builder2.AddMarkupContent(79, "\r\n                            ");
            __builder2.AddMarkupContent(80, "<div class=\"DpDnLk\" style=\"cursor:pointer;\" b-h84rudvvyq><i class=\"CT-Email\" b-h84rudvvyq></i> &nbsp; Change Email</div>");
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(81, "\r\n\r\n        ");
            __builder2.OpenComponent<MustLayoutPopLoader>(82);
            __builder2.CloseComponent();
            __builder2.CloseElement();
            __builder2.CloseElement();
        }

        /// <summary>
        /// Everything except the CT.ItCr call runs only on the first render, when script interop is
        /// available. The order matters. Tokens from a handoff must be stored before the provider
        /// initializes and refresh starts. The layout must be ready before the module and side nav
        /// are set from the URL.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                Uri currentUri = Nav.ToAbsoluteUri(Nav.Uri);

                // A handoff token arrives in the "sso" query value and is exchanged with the SSO
                // service for a token pair.
                if (QueryHelpers.ParseQuery(currentUri.Query).TryGetValue("sso", out var token))
                {
                    var tokens = await SsoService.LoginByHandoffAsync(token.ToString());

                    // When the exchange yields no access token, nothing is stored. The URL is
                    // still rewritten below, so a failed handoff is not retried on reload.
                    if (tokens?.AccessToken != null)
                    {

                        await JwtAuthProvider.SetTokenAsync(tokens);
                    }

                    // The replacement URL keeps only the path, so every query parameter, not just
                    // "sso", leaves the address bar. Because replace is true, Back does not return
                    // to the URL holding the handoff token.
                    Nav.NavigateTo(currentUri.AbsolutePath, forceLoad: false, replace: true);
                }


                if (AuthProvider is JwtAuthStateProvider jwtProvider)
                {
                    await jwtProvider.InitializeAsync();
                }
                // Signed in, at the handoff or with a stored token after a reload: the token is
                // renewed before it expires from now on.
                await AutoTokenRefresh.StartAsync("APIAuthor");

                // Readiness is also marked by AppModuleSideNavMenu after its own script setup.
                // That component skips highlighting while LayoutState.IsReady is false.
                LayoutState.MarkReady();

                await RestoreModuleFromUrlOrStorage();

                // The side nav is chosen from the current route now and again on every navigation.
                // The handler re-renders so that a changed side nav takes effect.
                LayoutState.SetSideNavFromRoute(Nav.Uri);
                Nav.LocationChanged += (_, e) =>
                {
                    LayoutState.SetSideNavFromRoute(e.Location);
                    StateHasChanged();
                };

                StateHasChanged();
            }

            // CT.ItCr runs once per layout instance, after the auth, module and side nav setup
            // above has completed.
            if (firstRender && !_hotInitCalled)
            {
                _hotInitCalled = true;
                await JS.InvokeVoidAsync("CT.ItCr");
            }
        }

        /// <summary>
        /// Registering this instance as LayoutState.Layout lets holders of LayoutState reach the
        /// layout. OnChange is marshalled through InvokeAsync because it may be raised outside the
        /// renderer's context.
        /// </summary>
        protected override void OnInitialized()
        {
            LayoutState.Layout = this;
            LayoutState.OnChange += () => InvokeAsync(StateHasChanged);

            // The event is subscribed before IsReady is checked. This way readiness is caught
            // whether it happened before this point or happens later.
            AuthContext.AuthStateReady += OnAuthReady;

            if (AuthContext.IsReady)
            {
                _authReady = true;
            }
        }

        private void OnAuthReady()
        {
            _authReady = true;
            // The event may fire outside the renderer's context, so the re-render is dispatched
            // through InvokeAsync.
            InvokeAsync(StateHasChanged);
        }

        async Task AdjustUserDropdown()
        {
            // Passes the trigger selector and the menu selector so the script can position the
            // dropdown relative to its trigger.
            await JS.InvokeVoidAsync("smartDropdownPosition", ".DpDn.FtSe16", ".DpDnHrSw");
        }

        /// <summary>
        /// Clears the tokens first, then forces the auth state to refresh so listeners see the
        /// signed-out user. Finally it does a full reload to /login, which discards all in-memory
        /// component state.
        /// </summary>
        async Task Logout()
        {
            await JwtAuthProvider.LogoutAsync();
            await JwtAuthProvider.ForceRefreshAsync();
            Nav.NavigateTo("/login", forceLoad: true);
        }

        /// <summary>
        /// Detaches OnAuthReady so the shared AuthContext stops calling into this layout after
        /// disposal.
        /// </summary>
        public void Dispose()
        {
            AuthContext.AuthStateReady -= OnAuthReady;

            LayoutState.OnChange -= StateHasChanged;
        }

        /// <summary>
        /// Builds the options for the CT.CeCr calendar script. Anonymous objects are serialized
        /// with the interop's default camelCase naming, so Ids.Id1 arrives as ids.id1. The options
        /// name the two date inputs, ShFromDate and ShToDate, and the target element SearchDataDv.
        /// </summary>
        public async Task InitCalendar()
        {
            var model = new
            {
                Ids = new
                {
                    Id1 = "ShFromDate",
                    Id2 = "ShToDate"
                },
                NextIconClass = "CT-ArrowRightCircleSolid",
                PrevIconClass = "CT-ArrowLeftCircleSolid",
                Size = new
                {
                    OverlayWidth = "70vw",
                    ContainerWidth = "250px",
                    CalendarWidth = "300px"
                },
                IsOverlayResponsive = false,
                Target = new
                {
                    CrudElementId = "SearchDataDv"
                },
                OverlayClass = "DyFx TtAnCr FxGw1 BxSwCrGy BrRs5 Pg3 FxDnCn BxSw CrBdTe80Lt",
                CalendarTitleClass = "Wh100pD7 DyTeCl PgTpBm5 Br1 CrBrGy90Lt HrCrBdTe CrurPr FtWt600", // Title
                CalendarTitleClassH = "Wh100pD7 DyTeCl PgTpBm5 Br1 CrBrGy90Lt FtWt600 CrGy80Lt", // Header
                ContainerClass = "CrBdTe70Lt",
                DayClass = "Wh100pD7 DyTeCl PgTpBm5 Br1 CrBrGy90Lt CrBdTe90Lt FtWt600",
                CalendarMonthClass = "FxCr FtSe10 CrBe",
                ZIndex = "ZIx10000000000"
            };
            await JS.InvokeVoidAsync("CT.CeCr", model);
        }

        /// <summary>
        /// Delegates the partial collapse and expand of the side nav to the SideNav script.
        /// </summary>
        async Task TogglePartial() => await JS.InvokeVoidAsync("SideNav.togglePartial");


        /// <summary>
        /// First restores the module saved by LayoutState, then lets a "module" query value
        /// override it. The override applies only when the value parses as a CsSideNavModule and
        /// differs from the active module. Enum.TryParse here is case-sensitive, so
        /// "?module=AppModule" can switch modules while "?module=appmodule" is ignored.
        /// </summary>
        private async Task RestoreModuleFromUrlOrStorage()
        {
            await LayoutState.RestoreModuleAsync();

            var query = QueryHelpers.ParseQuery(Nav.ToAbsoluteUri(Nav.Uri).Query);

            if (query.TryGetValue("module", out var moduleStr) &&
                Enum.TryParse<CsSideNavModule>(moduleStr, out var module)
                && LayoutState.ActiveModule != module)
            {
                await LayoutState.SetModuleAsync(module);
            }
        }

        /// <summary>
        /// Opens the change-password popup through CT.CePp, passing the partial name, an Id of 0
        /// and the container CSS. It then calls HideLoader once the popup call returns.
        /// </summary>
        public async Task ShowChangePassForm()
        {
            var popModel = new
            {
                PartialName = "ChangePasswordPpUo",
                Id = 0,
                Css = new
                {
                    PopupContainerClass = "ModalCT CrBdWe Pg10 BrRs20 Wh95vw Sl:Wh70vw Mm:Wh60vw Ht95vh PnRe BxSwCrGy Br1 CrBrTe PnRe MnLtAo MnRtAo MnTp20"
                }
            };

            await JS.InvokeVoidAsync("CT.CePp", popModel);
            await JS.InvokeVoidAsync("HideLoader");
        }
    }
}
