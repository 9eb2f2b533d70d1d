using Microsoft.AspNetCore.Components;
using PelmeNia.JWTService;

namespace CalteMex.Services
{
    /// <summary>
    /// An app of this host (no host given) opens in place; another host is reached through single sign-on.
    /// </summary>
    public class ExternalNavigator : IExternalNavigator
    {
        private readonly NavigationManager _nav;
        private readonly ISsoService _sso;

        public ExternalNavigator(NavigationManager nav, ISsoService sso)
        {
            _nav = nav;
            _sso = sso;
        }

        public async Task NavigateAsync(string host, string relativePath)
        {
            if (string.IsNullOrWhiteSpace(host))
            {
                _nav.NavigateTo("/" + relativePath.TrimStart('/'));
                return;
            }
            var target = host.TrimEnd('/') + "/" + relativePath.TrimStart('/');
            _nav.NavigateTo(await _sso.GetSsoUrlAsync(target) ?? target, forceLoad: true);
        }
    }
}
