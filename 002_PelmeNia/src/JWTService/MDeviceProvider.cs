using PelmeNia.APIDataTransfer;
using System.Threading.Tasks;

namespace PelmeNia.JWTService
{
    public class MDeviceProvider : IDeviceInfoProvider
    {
        public string? GetClientIp()
        {
            return null;
        }

        public Task<string?> GetUserAgentAsync()
        {
            var ua = $"{Microsoft.Maui.Devices.DeviceInfo.Platform} " +
                     $"{Microsoft.Maui.Devices.DeviceInfo.Model} " +
                     $"({Microsoft.Maui.Devices.DeviceInfo.VersionString})";

            return Task.FromResult<string?>(ua);
        }
    }
}
