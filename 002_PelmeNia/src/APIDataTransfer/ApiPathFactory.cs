using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Configuration;
using PelmeNia.JWTService;
using System.Net.Http.Headers;

namespace PelmeNia.APIDataTransfer
{
    /// <summary>
    /// Scoped per circuit: the token handlers are built here, inside the circuit's scope, so they see its
    /// token store, authentication state and navigation. The pooled primary handler comes from the named
    /// client of the same API name.
    /// </summary>
    public class ApiPathFactory : IApiPathFactory
    {
        private readonly IConfiguration _config;
        private readonly ITokenStore _tokenStore;
        private readonly IHttpMessageHandlerFactory _handlerFactory;
        private readonly IJwtRefreshService _refreshService;
        private readonly AuthenticationStateProvider _authProvider;
        private readonly NavigationManager _nav;

        public ApiPathFactory(IConfiguration config, ITokenStore tokenStore, IHttpMessageHandlerFactory handlerFactory,
            IJwtRefreshService refreshService, AuthenticationStateProvider authProvider, NavigationManager nav)
        {
            _config = config;
            _tokenStore = tokenStore;
            _handlerFactory = handlerFactory;
            _refreshService = refreshService;
            _authProvider = authProvider;
            _nav = nav;
        }

        public async Task<HttpClient> CreateClient(string apiName, bool needsStaticAuth = false, bool needsTokenAuth = true)
        {
            var baseUrl = _config[$"ApiPaths:{apiName}"] ?? _config["ApiPaths:DefaultAPIName"];
            HttpMessageHandler handler = _handlerFactory.CreateHandler(apiName);
            string token = null;
            if (needsTokenAuth)
            {
                token = await _tokenStore.GetAsync("access_token");
                handler = new AuthFailureHandler(_authProvider, _nav)
                {
                    InnerHandler = new JwtRefreshHandler(_refreshService, _tokenStore) { InnerHandler = handler }
                };
            }
            var client = new HttpClient(handler, disposeHandler: false) { BaseAddress = new Uri(baseUrl) };
            if (!string.IsNullOrWhiteSpace(token))
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            return client;
        }
    }
}
