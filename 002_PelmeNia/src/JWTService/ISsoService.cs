
namespace PelmeNia.JWTService
{
    public interface ISsoService
    {
        Task<string?> GetHandoffTokenAsync();
        Task<PelmeNia.OtherMethods.CsLoginCookies?> LoginByHandoffAsync(string token);
        Task<string?> GetSsoUrlAsync(string targetBaseUrl);
    }
}
