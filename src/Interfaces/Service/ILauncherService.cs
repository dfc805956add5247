using System.Threading.Tasks;

namespace PelriFen.Core.Interfaces.Service
{
    /// <summary>
    /// Opens an address outside the app.
    /// </summary>
    public interface ILauncherService
    {
        Task OpenWebsiteAsync(string url);
    }
}
