namespace PelmeNia.JWTService;

public interface IJwtRefreshService
{
    Task<string?> TryRefreshAsync();
}
