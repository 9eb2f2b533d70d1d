using System.Net.Http.Json;
using System.Text.Json;
using PelmeNia.OtherMethods;

namespace PelmeNia.JWTService
{
    public class JwtRefreshService : IJwtRefreshService
    {
        private readonly IHttpClientFactory _httpFactory;
        private readonly ITokenStore _tokenStore;

        public JwtRefreshService(IHttpClientFactory httpFactory, ITokenStore tokenStore)
        {
            _httpFactory = httpFactory;
            _tokenStore = tokenStore;
        }

        private readonly SemaphoreSlim _lock = new(1, 1);

        public async Task<string?> TryRefreshAsync()
        {
            await _lock.WaitAsync();
            try
            {
                var expiryStr = await _tokenStore.GetAsync("token_expiry");

                if (string.IsNullOrWhiteSpace(expiryStr))
                {
                    return null; // no expiry info
                }

                var expiry = DateTimeOffset.Parse(expiryStr);

                // 🔥 Still valid → skip refresh
                if (expiry > DateTimeOffset.UtcNow.AddSeconds(10))
                {
                    return await _tokenStore.GetAsync("access_token");
                }

                var client = _httpFactory.CreateClient("APIAuthor");
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(
                    "Bearer", await _tokenStore.GetAsync("access_token"));

                var response = await client.GetAsync("Account/RefreshMeWe");

                if (!response.IsSuccessStatusCode)
                {
                    return null;
                }

                var json = await response.Content.ReadAsStringAsync();
                var data = JsonSerializer.Deserialize<CsLoginCookies>(json, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                if (string.IsNullOrWhiteSpace(data?.AccessToken))
                {
                    return null;
                }

                // Save new token
                await _tokenStore.SetAsync("access_token", data.AccessToken);

                // Save new expiry, in the format SetTokenAsync stores
                await _tokenStore.SetAsync("token_expiry", data.Expiration.ToString("O"));

                return data.AccessToken;
            }
            finally
            {
                _lock.Release();
            }
        }
    }
}
