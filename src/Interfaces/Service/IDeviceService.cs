namespace PelriFen.Core.Interfaces.Service
{
    /// <summary>
    /// Facts of the device the app runs on; the platform supplies it.
    /// </summary>
    public interface IDeviceService
    {
    }
}
