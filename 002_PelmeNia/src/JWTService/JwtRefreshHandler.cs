/*
 * Adds a refreshed token to each outgoing request: it asks IJwtRefreshService before sending and
 * puts any non-blank result in the Bearer header. A 401 triggers one more refresh. If that yields
 * a token, the request is sent once more and that result is returned as is.
 */
using System.Net;
using System.Net.Http.Headers;

namespace PelmeNia.JWTService
{
    public class JwtRefreshHandler : DelegatingHandler
    {
        private readonly IJwtRefreshService _refreshService;
        private readonly ITokenStore _tokenStore;

        public JwtRefreshHandler(
            IJwtRefreshService refreshService,
            ITokenStore tokenStore)
        {
            _refreshService = refreshService;
            _tokenStore = tokenStore;
        }

        protected override async Task<HttpResponseMessage> SendAsync(
            HttpRequestMessage request,
            CancellationToken cancellationToken)
        {
            // 1️⃣ Try refresh BEFORE sending request
            var refreshedToken = await _refreshService.TryRefreshAsync();
            // A blank result leaves whatever Authorization header the request already had.
            if (!string.IsNullOrWhiteSpace(refreshedToken))
            {
                request.Headers.Authorization =
                    new AuthenticationHeaderValue("Bearer", refreshedToken);
            }

            // 2️⃣ Send original request
            var response = await base.SendAsync(request, cancellationToken);

            // 3️⃣ Emergency retry ONLY if still unauthorized
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                refreshedToken = await _refreshService.TryRefreshAsync();
                // If the second refresh returns nothing, the original 401 goes back to the caller.
                if (!string.IsNullOrWhiteSpace(refreshedToken))
                {
                    request.Headers.Authorization =
                        new AuthenticationHeaderValue("Bearer", refreshedToken);

                    // ⚠️ Dispose previous response to avoid handle leaks
                    response.Dispose();

                    // No further retry: a second 401 is returned unchanged.
                    return await base.SendAsync(request, cancellationToken);
                }
            }

            // ❌ Do NOT logout here
            // ❌ Do NOT navigate here
            // Blazor components decide UI behavior

            return response;
        }

    }
}
