using PelmeNia.APIDataTransfer;
using PelmeNia.OtherMethods;

namespace PelmeNia.JWTService
{
    public class SsoService : ISsoService
    {
        private readonly IApiPathFactory _apiPathFactory;

        public SsoService(IApiPathFactory apiPathFactory)
        {
            _apiPathFactory = apiPathFactory;
        }

        public async Task<string?> GetHandoffTokenAsync()
        {
            try
            {
                var client = await _apiPathFactory.CreateClient("APIAuthor", false, true);

                var response = await client.GetAsync("Account/BrGetHandoffToken");

                if (!response.IsSuccessStatusCode)
                    return null;

                var token = await response.Content.ReadAsStringAsync();
                return token.Trim('"');
            }
            catch
            {
                return null;
            }
        }

        public async Task<CsLoginCookies?> LoginByHandoffAsync(string token)
        {
            try
            {
                var client = await _apiPathFactory.CreateClient("APIAuthor", false, false);

                var response = await client.GetAsync(
                    $"Account/BrLoginByHandoff/{token}");

                if (!response.IsSuccessStatusCode)
                    return null;

                return System.Text.Json.JsonSerializer
                    .Deserialize<CsLoginCookies>(
                        await response.Content.ReadAsStringAsync(),
                        new System.Text.Json.JsonSerializerOptions
                        {
                            PropertyNameCaseInsensitive = true
                        });
            }
            catch
            {
                return null;
            }
        }

        public async Task<string?> GetSsoUrlAsync(string targetBaseUrl)
        {
            var token = await GetHandoffTokenAsync();

            if (token == null)
                return null;

            var separator = targetBaseUrl.Contains('?') ? '&' : '?';

            return $"{targetBaseUrl.TrimEnd('/')}{separator}sso={token}";
        }
    }
}
