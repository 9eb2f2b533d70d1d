/*
 * Supplies the Blazor authentication state from the access token kept in ITokenStore. Until
 * InitializeAsync, SetTokenAsync, ForceRefreshAsync or LogoutAsync sets _isInitialized, it reports
 * an anonymous user without touching storage. After that, each request reads access_token and logs
 * out when it is blank or not three dot-separated parts; otherwise it turns the payload into
 * claims. Every change is announced with NotifyAuthenticationStateChanged, which subscribers such
 * as AuthContextService handle.
 */
using PelmeNia.OtherMethods;
using Microsoft.AspNetCore.Components.Authorization;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Text.Json;

namespace PelmeNia.JWTService;

public class JwtAuthStateProvider : AuthenticationStateProvider
{
    private readonly ITokenStore _tokenStore;
    /// <summary>
    /// Only ever set to true; nothing in this class resets it.
    /// </summary>
    private bool _isInitialized;

    public JwtAuthStateProvider(ITokenStore tokenStore)
    {
        _tokenStore = tokenStore;
    }


    public override async Task<AuthenticationState> GetAuthenticationStateAsync()
    {
        if (!_isInitialized)
        {
            // 🔥 DO NOT read storage before hydration
            return new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity()));
        }

        var token = await _tokenStore.GetAsync("access_token");

        if (string.IsNullOrWhiteSpace(token))
        {
            // LogoutAsync raises its own anonymous change, so subscribers are notified as well as
            // the caller getting this result.
            await LogoutAsync();
            return new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity()));
        }
        // BEFORE parsing token
        var parts = token.Split('.');
        if (parts.Length != 3)
        {
            await LogoutAsync();
            return new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity()));
        }


        // A non-empty authentication type makes the identity authenticated even when parsing
        // yields no claims.
        var identity = new ClaimsIdentity(ParseClaims(token), "jwt");
        var principal = new ClaimsPrincipal(identity);

        return new AuthenticationState(principal);
    }

    public async Task InitializeAsync()
    {
        _isInitialized = true;

        NotifyAuthenticationStateChanged(
            GetAuthenticationStateAsync()
        );
    }


    // Call this after a successful login
    public async Task SetTokenAsync(CsLoginCookies logincookies)
    {
        if (string.IsNullOrWhiteSpace(logincookies.AccessToken))
            return;

        await _tokenStore.SetAsync("access_token", logincookies.AccessToken);
        // The round-trip format "O" keeps the offset, which DateTimeOffset.TryParse in the refresh
        // service reads back.
        await _tokenStore.SetAsync("token_expiry", logincookies.Expiration.ToString("O"));
        await _tokenStore.SetAsync("token_minutes", logincookies.TokenExpiration.ToString());
        await _tokenStore.SetAsync("company_timezone", logincookies.Timezone);


        _isInitialized = true; // ✅ NOW storage reads are safe

        NotifyAuthenticationStateChanged(GetAuthenticationStateAsync());
    }

    private IEnumerable<Claim> ParseClaims(string jwt)
    {
        var claims = new List<Claim>();

        if (string.IsNullOrWhiteSpace(jwt))
            return claims;

        var parts = jwt.Split('.');
        if (parts.Length != 3)
            return claims;

        try
        {
            var payload = parts[1];
            var json = ParseBase64WithoutPadding(payload);

            // Values come back as JsonElement. An array becomes one claim per item and anything
            // else uses its JSON text, so {"role":["A","B"],"exp":1700} gives role=A, role=B,
            // exp=1700.
            var dict = JsonSerializer.Deserialize<Dictionary<string, object>>(json);
            if (dict == null)
                return claims;

            foreach (var kv in dict)
            {
                if (kv.Value is JsonElement element)
                {
                    if (element.ValueKind == JsonValueKind.Array)
                    {
                        foreach (var item in element.EnumerateArray())
                            claims.Add(new Claim(kv.Key, item.ToString()));
                    }
                    else
                    {
                        claims.Add(new Claim(kv.Key, element.ToString()));
                    }
                }
                else
                {
                    claims.Add(new Claim(kv.Key, kv.Value.ToString()));
                }
            }
        }
        catch
        {
            // Any decode or JSON failure returns the claims added before it, possibly none.
            return claims;
        }

        return claims;
    }

    private static byte[] ParseBase64WithoutPadding(string base64)
    {
        // JWT segments are base64url without padding: the decoder maps "-" and "_" and restores the
        // padding.
        return PelmeNia.CTSecurity.Base64UrlEncoder.DecodeBytes(base64);
    }

    /// <summary>
    /// Same steps as InitializeAsync: marks storage as readable and re-announces the state read
    /// from it.
    /// </summary>
    public async Task ForceRefreshAsync()
    {
        _isInitialized = true;

        NotifyAuthenticationStateChanged(
            GetAuthenticationStateAsync()
        );
    }

    /// <summary>
    /// Removes all four keys that SetTokenAsync writes, then announces an anonymous user directly
    /// without rereading storage.
    /// </summary>
    public async Task LogoutAsync()
    {
        await _tokenStore.RemoveAsync("access_token");
        await _tokenStore.RemoveAsync("token_expiry");
        await _tokenStore.RemoveAsync("token_minutes");
        await _tokenStore.RemoveAsync("company_timezone");

        _isInitialized = true;
        NotifyAuthenticationStateChanged(
            Task.FromResult(
                new AuthenticationState(
                    new ClaimsPrincipal(new ClaimsIdentity()))));
    }
}
