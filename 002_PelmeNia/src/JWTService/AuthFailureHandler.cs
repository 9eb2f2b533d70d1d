/*
 * Checks every response passing through the HTTP pipeline. A 401 or 403 on a request that carried
 * an Authorization header clears the stored tokens and forces a full reload of /login. The
 * response is still returned to the caller in every case.
 */
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components;
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace PelmeNia.JWTService
{
    public class AuthFailureHandler : DelegatingHandler
    {
        private readonly JwtAuthStateProvider _auth;
        private readonly NavigationManager _nav;

        public AuthFailureHandler(
            AuthenticationStateProvider auth,
            NavigationManager nav)
        {
            // The cast throws if the registered provider is not a JwtAuthStateProvider.
            _auth = (JwtAuthStateProvider)auth;
            _nav = nav;
        }

        protected override async Task<HttpResponseMessage> SendAsync(
            HttpRequestMessage request,
            CancellationToken cancellationToken)
        {
            var response = await base.SendAsync(request, cancellationToken);

            if (response.StatusCode == HttpStatusCode.Unauthorized
                || response.StatusCode == HttpStatusCode.Forbidden)
            {
                // Only act if we had a token (i.e. authenticated app)
                if (request.Headers.Authorization != null)
                {
                    await _auth.LogoutAsync();
                    _nav.NavigateTo("/login", forceLoad: true);
                }
            }

            return response;
        }
    }
}
