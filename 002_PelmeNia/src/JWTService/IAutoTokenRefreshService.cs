namespace PelmeNia.JWTService
{
    public interface IAutoTokenRefreshService
    {
        Task StartAsync(string className);
        Task StopAsync();
    }
}
