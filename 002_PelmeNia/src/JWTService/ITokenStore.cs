namespace PelmeNia.JWTService
{
    public interface ITokenStore
    {
        Task SetAsync(string key, string value);
        Task<string?> GetAsync(string key);
        Task RemoveAsync(string key);
    }
}
