/*
 * Keeps the access token fresh with a one-shot timer. StartAsync reads the token lifetime and
 * expiry from the token store and schedules TryRefreshAsync. A successful refresh stores the new
 * token values, hands them to the JWT provider and calls StartAsync again, so each refresh
 * schedules the next. A non-success response stops the timer, logs out and reloads /login, while
 * exceptions end the chain silently.
 */
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components;
using PelmeNia.APIDataTransfer;
using PelmeNia.OtherMethods;
using System.Text.Json;

namespace PelmeNia.JWTService;

public sealed class AutoTokenRefreshService
    : IAutoTokenRefreshService, IDisposable
{
    private readonly ITokenStore _tokenStore;
    private readonly IApiPathFactory _apiFactory;
    private readonly JwtAuthStateProvider _authProvider;
    private readonly NavigationManager _navigation;

    private System.Threading.Timer? _timer;
    private string? _className;

    public AutoTokenRefreshService(
        ITokenStore tokenStore,
        IApiPathFactory apiFactory,
        AuthenticationStateProvider auth,
        NavigationManager navigation)
    {
        _tokenStore = tokenStore;
        _apiFactory = apiFactory;
        _authProvider = (JwtAuthStateProvider)auth;
        _navigation = navigation;
    }

    // 🔥 Call ONCE after login success
    public async Task StartAsync(string className)
    {
        _className = className;

        var minsStr = await _tokenStore.GetAsync("token_minutes");
        // A missing or non-numeric lifetime returns before the old timer is disposed, so any
        // earlier timer keeps running.
        if (!int.TryParse(minsStr, out int tokenMinutes))
            return;

        // Refresh 5 minutes before expiry, counted from the token's issue (expiry minus its
        // minutes), so a token stored before a reload is renewed on time too.
        var refreshIn = TimeSpan.FromMinutes(Math.Max(tokenMinutes - 5, 1));
        // Example: token_minutes 60 gives 55 minutes. With expiry 12:00 UTC the token was issued
        // at 11:00, so the refresh lands at 11:55, and at 11:30 the delay is 25 minutes. An
        // unparseable expiry leaves the delay at 55 minutes from now.
        if (DateTimeOffset.TryParse(await _tokenStore.GetAsync("token_expiry"), out var expiry))
            refreshIn = expiry.AddMinutes(-tokenMinutes) + refreshIn - DateTimeOffset.UtcNow;

        _timer?.Dispose();
        // InfiniteTimeSpan as the period makes it fire once; an overdue delay is clamped to zero
        // so it fires at once.
        _timer = new System.Threading.Timer(
            async _ => await TryRefreshAsync(),
            null,
            refreshIn < TimeSpan.Zero ? TimeSpan.Zero : refreshIn,
            System.Threading.Timeout.InfiniteTimeSpan);
    }

    public Task StopAsync()
    {
        _timer?.Dispose();
        _timer = null;
        return Task.CompletedTask;
    }

    // ----------------------------------------------------
    private async Task TryRefreshAsync()
    {
        try
        {
            if (_className == null) return;

            var http = await _apiFactory.CreateClient(_className, false, true);
            var response = await http.GetAsync("account/BrRefreshMeWe");

            // Any non-success status, not only 401, ends the session.
            if (!response.IsSuccessStatusCode)
            {
                await ForceLogoutAsync();
                return;
            }

            var loginCookies = await JsonSerializer.DeserializeAsync<CsLoginCookies>(await response.Content.ReadAsStreamAsync(),
                        new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

            // An empty token returns without rescheduling, so automatic refresh stops until
            // StartAsync runs again.
            if (string.IsNullOrWhiteSpace(loginCookies?.AccessToken))
                return;

            await _tokenStore.SetAsync("access_token", loginCookies.AccessToken);
            await _tokenStore.SetAsync("token_expiry", loginCookies.Expiration.ToString("O"));
            await _tokenStore.SetAsync("token_minutes", loginCookies.TokenExpiration.ToString());
            await _tokenStore.SetAsync("company_timezone", loginCookies.Timezone);

            // 🔔 Notify AuthState
            await _authProvider.SetTokenAsync(loginCookies);

            // Restart timer
            await StartAsync(_className);
        }
        catch
        {
            // swallow – never affect UI
        }
    }

    private async Task ForceLogoutAsync()
    {
        // Stopping first keeps the timer from firing during logout.
        await StopAsync();
        await _authProvider.LogoutAsync();

        // Redirect to login through the circuit's navigation
        _navigation.NavigateTo("/login", forceLoad: true);
    }

    public void Dispose()
    {
        _timer?.Dispose();
    }
}
