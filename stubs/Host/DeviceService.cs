// Stand-in for the platform's device facts; the app calls none of them.
using PelriFen.Core.Interfaces.Service;

namespace PelriFen.Host
{
    public class DeviceService : IDeviceService
    {
    }
}
