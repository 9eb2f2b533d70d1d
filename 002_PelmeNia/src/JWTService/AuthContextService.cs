/*
 * Holds a copy of the current user's claims as plain properties for components to read. The
 * constructor subscribes to the provider's change event and starts a fetch of the current state
 * that it does not wait for, so right after construction User is null and IsReady is false. Every
 * state change, whether from the provider or from that first fetch, runs OnAuthStateChanged. That
 * handler either clears the cached values or refills them from claims and raises AuthStateReady.
 * Dispose removes the subscription.
 */
using Microsoft.AspNetCore.Components.Authorization;
using System.Security.Claims;

namespace PelmeNia.JWTService
{
    public class AuthContextService : IDisposable
    {
        private readonly AuthenticationStateProvider _authProvider;

        public ClaimsPrincipal User { get; private set; }
        /// <summary>
        /// False while User is still null, before the first state has arrived, as well as for an
        /// anonymous principal.
        /// </summary>
        public bool IsAuthenticated => User?.Identity?.IsAuthenticated == true;

        public string? UserId { get; private set; }
        public string? UserName { get; private set; }
        public string? Email { get; private set; }
        public string? Country { get; private set; }
        public string? CurrentTimeZone { get; private set; }
        public string? UserType { get; private set; }
        public string? Expiration { get; private set; }
        public string? CompanyName { get; private set; }
        public string? CompLogo { get; private set; }
        public string? ParentCompany { get; private set; }
        public string? CompanyGroupId { get; private set; }

        public string? UserThemeMain { get; private set; }

        public event Action? AuthStateReady;
        public bool IsReady { get; private set; }

        /// <summary>
        /// Each change assigns a new list rather than clearing this one, so a reference taken
        /// earlier keeps the old values.
        /// </summary>
        public List<string> CyList { get; private set; } = new();
        public List<string> Roles { get; private set; } = new();

        public AuthContextService(AuthenticationStateProvider authProvider)
        {
            _authProvider = authProvider;
            _authProvider.AuthenticationStateChanged += OnAuthStateChanged;
            // Not awaited: the constructor returns before the state is known, and a fault in this
            // task is not observed here.
            _ = InitializeAsync(); // ⚠️ WASM bootstrap
        }

        private async Task InitializeAsync()
        {
            var authState = await _authProvider.GetAuthenticationStateAsync();
            OnAuthStateChanged(Task.FromResult(authState));
        }

        /// <summary>
        /// async void to fit the event's handler signature; the caller cannot await it, so readers
        /// learn about completion through AuthStateReady.
        /// </summary>
        private async void OnAuthStateChanged(Task<AuthenticationState> task)
        {
            var state = await task;
            User = state.User;

            // On logout, User is replaced and the cached fields and Roles are cleared; IsReady keeps
            // its previous value.
            if (!IsAuthenticated)
            {
                UserId = UserName = Email = Country = CurrentTimeZone = UserType = null;
                CompanyName = CompLogo = ParentCompany = CompanyGroupId = UserThemeMain = null;
                Roles = new();
                CyList = new();
                return;
            }

            // Claim types are matched by exact string, and the JWT provider uses payload keys as
            // claim types, so the token must carry these full URIs as its keys.
            UserId = User.FindFirst("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/nameidentifier")?.Value;
            UserName = User.Identity?.Name;
            Email = User.FindFirst("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/emailaddress")?.Value; // ClaimTypes.Email
            Country = User.FindFirst("timezone")?.Value;
            CurrentTimeZone = User.FindFirst("timezone")?.Value;
            UserType = User.FindFirst("userType")?.Value;
            CompanyName = User.FindFirst("companyName")?.Value;
            CompLogo = User.FindFirst("complogo")?.Value;
            ParentCompany = User.FindFirst("parentcompany")?.Value;
            CompanyGroupId = User.FindFirst("companyGroupId")?.Value;
            UserThemeMain = User.FindFirst("userthememain")?.Value;
            // An array in the token becomes one claim per element, so a two-role array yields two
            // entries here.
            Roles = User.FindAll("http://schemas.microsoft.com/ws/2008/06/identity/claims/role").Select(r => r.Value).ToList();

            CyList = User.FindAll("companylist")
                     .Select(r => r.Value)
                     .ToList();


            IsReady = true;

            // Raised on every authenticated change, including the one after each token refresh,
            // not just the first.
            AuthStateReady?.Invoke();

        }


        // Helper method to check role
        public bool IsInRole(string role) => Roles.Contains(role);

        // Event for Blazor Server components
        public event Action? OnChange;

        private void NotifyStateChanged() => OnChange?.Invoke();

        public void Dispose()
        {
            // Without this the provider keeps a reference to this instance and keeps calling its
            // handler after disposal.
            _authProvider.AuthenticationStateChanged -= OnAuthStateChanged;
        }

    }
}
