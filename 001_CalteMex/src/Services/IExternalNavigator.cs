/*
 * Navigates to a relative path on a given host.
 */
namespace CalteMex.Services
{
    public interface IExternalNavigator
    {
        Task NavigateAsync(string host, string relativePath);
    }
}
