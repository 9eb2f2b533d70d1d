/*
 * Serves as an abstract base for Blazor pages that exposes the signed-in user's details from the
 * injected auth service and tracks when that auth state becomes ready. It re-reads the URL query
 * string and copies a routed CompId into the shared CompContext each time parameters are set. It
 * looks up a model type by class name across all loaded assemblies and reads its API-name and
 * table-display-name attributes. JavaScript calls are held back until the first render has
 * finished. Disposing the page unsubscribes it from the auth event.
 */
using CalteMex.Components.Layout;
using CalteMex.Helpers;
using CalteMex.Models;
using PelmeNia;
using PelmeNia.APIDataTransfer;
using PelmeNia.JWTService;
using PelmeNia.ModelValidation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.JSInterop;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Reflection;
using System.Web;

namespace CalteMex.Components.Base
{
    public abstract class BasePage : ComponentBase, IDisposable
    {
        [Inject] public LayoutState LayoutState { get; set; }

        [Inject] protected IApiPathFactory ApiFactory { get; set; }

        [Inject] public IJSRuntime JS { get; set; }
        [Inject] public NavigationManager Nav { get; set; } = default!;
        [Inject] public CompContext comp { get; set; }
        [Inject] protected AuthContextService AuthContext { get; set; } = default!;

        protected string UserId => AuthContext.UserId;
        protected string UserName => AuthContext.UserName;
        protected string Email => AuthContext.Email;
        protected string Country => AuthContext.Country;
        protected string CurrentTimeZone => AuthContext.CurrentTimeZone;
        protected string UserType => AuthContext.UserType;
        protected string Expiration => AuthContext.Expiration;
        protected string CompanyName => AuthContext.CompanyName;
        protected string CompLogo => AuthContext.CompLogo;
        protected string ParentCompany => AuthContext.ParentCompany;
        protected string CompanyGroupId => AuthContext.CompanyGroupId;
        protected string UserThemeMain => AuthContext.UserThemeMain;

        protected List<string> CyList => AuthContext.CyList;
        protected List<string> Roles => AuthContext.Roles;
        protected bool IsAuthenticated => AuthContext.IsAuthenticated;
        protected bool AuthReady { get; private set; } = false;
        protected System.Type ModelType { get; private set; }
        [Parameter] public string CompId { get; set; }

        protected override void OnInitialized()
        {
            // The page subscribes first and then checks IsReady, so it is covered whether auth
            // became ready before or after this page was created.
            AuthContext.AuthStateReady += OnAuthReady;

            if (AuthContext.IsReady)
                OnAuthReady();
        }

        protected override void OnParametersSet()
        {
            // This runs on every parameter set, so moving to the same page with a different query
            // string refreshes QueryParams.
            ExtractQueryParams();
            AssignCompIdIfPresent();
        }

        private void ExtractQueryParams()
        {
            var uri = Nav.ToAbsoluteUri(Nav.Uri);
            // StringValues.ToString joins repeated keys with commas, so "?a=1&a=2" gives "1,2".
            // The new dictionary uses the default comparer, so key lookups are case-sensitive.
            QueryParams = QueryHelpers.ParseQuery(uri.Query)
                                      .ToDictionary(k => k.Key, v => v.Value.ToString());
        }

        protected void AssignCompIdIfPresent()
        {
            // A blank CompId leaves comp.Id unchanged, so the shared context keeps whatever value
            // it had before.
            if (!string.IsNullOrWhiteSpace(CompId))
            {
                comp.Id = CompId;
            }
        }

        protected string GetApiName(string className)
        {
            // ModelType is re-resolved on every call, while TableDisplayName is only filled the
            // first time.
            ModelType = ResolveModelType(className);
            if (TableDisplayName == null)
                TableDisplayName = ResolveTableDisplayName(className);

            if (ModelType == null)
                return "DefaultAPIName";

            var apiAttr = ModelType
                .GetCustomAttribute<ApiNameAttribute>();

            // "DefaultAPIName" is returned both when no type matches and when the type has no
            // ApiNameAttribute.
            return apiAttr?.ApiName ?? "DefaultAPIName";
        }

        /// <summary>
        /// The Response a refused call sends back. A body that is empty or not JSON (a plain error
        /// page, say) gives null, so the caller's message checks fall through to its general error.
        /// </summary>
        protected static async Task<PelmeNia.OtherMethods.Response?> ReadFailureAsync(Stream body)
        {
            try
            {
                return await System.Text.Json.JsonSerializer.DeserializeAsync<PelmeNia.OtherMethods.Response>(body,
                    new System.Text.Json.JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            }
            catch (System.Text.Json.JsonException)
            {
                return null;
            }
        }

        private static System.Type ResolveModelType(string className)
        {
            return AppDomain.CurrentDomain
                .GetAssemblies()
                .SelectMany(a => {
                    // Assemblies whose types cannot be loaded add nothing instead of aborting the
                    // search.
                    try { return a.GetTypes(); }
                    catch { return Array.Empty<System.Type>(); }
                })
                .FirstOrDefault(t =>
                    t.Name.Equals(className, StringComparison.OrdinalIgnoreCase));
        }

        protected virtual void OnAuthReady()
        {
            AuthReady = true;
            // The auth event may be raised outside the renderer's context, so the re-render is
            // queued through InvokeAsync.
            InvokeAsync(StateHasChanged);
        }

        protected bool IsClient { get; private set; }
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // JS interop is not available until a render has completed, for example during
            // prerendering, so IsClient only turns true here.
            if (firstRender)
                IsClient = true;
        }
        protected async Task SafeJS(string functionName, params object[] args)
        {
            // Before the first render the call is skipped silently rather than queued.
            if (IsClient)
                await JS.InvokeVoidAsync(functionName, args);
        }

        protected string GetDisplayName(PropertyInfo prop) => DisplayNameHelper.Get(prop);
        protected string GetDisplayName(Type modelType, string propertyName) => DisplayNameHelper.Get(modelType, propertyName);

        protected string TableDisplayName { get; private set; }

        protected string ResolveTableDisplayName(string className)
        {
            var type = ResolveModelType(className);
            if (type == null)
                return className;

            var attr = type.GetCustomAttribute<TableDisplayNameAttribute>();
            // Falls back to the raw class name when the type is missing or carries no
            // TableDisplayNameAttribute.
            return attr?.Name ?? className;
        }


        /// <summary>
        /// Fills only the values that are still null, so earlier results are kept.
        /// </summary>
        protected void InitializeModelMetadata(string className)
        {
            if (ModelType == null)
                ModelType = ResolveModelType(className);

            if (TableDisplayName == null)
                TableDisplayName = ResolveTableDisplayName(className);
        }

        /// <summary>
        /// Unlike InitializeModelMetadata, this overwrites both values, for when the class name
        /// changes.
        /// </summary>
        protected void RefreshModelMetadata(string className)
        {
            ModelType = ResolveModelType(className);
            TableDisplayName = ResolveTableDisplayName(className);
        }

        protected bool IsDisposed { get; private set; }

        public void Dispose()
        {
            IsDisposed = true;
            // Unsubscribing stops the auth service from calling OnAuthReady on a page that is
            // gone.
            AuthContext.AuthStateReady -= OnAuthReady;
        }

        /// <summary>
        /// Starts empty, so reads made before the first OnParametersSet see no keys instead of
        /// null.
        /// </summary>
        protected IReadOnlyDictionary<string, string> QueryParams { get; private set; }
            = new Dictionary<string, string>();
    }
}
