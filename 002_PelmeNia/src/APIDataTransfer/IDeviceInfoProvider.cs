namespace PelmeNia.APIDataTransfer
{
    public interface IDeviceInfoProvider
    {
        string? GetClientIp();
        Task<string?> GetUserAgentAsync();
    }
}
