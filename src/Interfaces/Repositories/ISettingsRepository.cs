/*
 * Declares fetching the user's settings from device, version and screen facts, sending a contact
 * message, and exposing the AppId.
 */
using System.Threading.Tasks;
using PelriFen.Core.Model;

namespace PelriFen.Core.Interfaces.Repositories
{
    public interface ISettingsRepository
    {
        string AppId { get; }

        Task<SettingsData> GetUserSettingsAsync(string deviceId, string key, string version, double screenWidth, double screenHeight, string os);
        Task<string> SendMessageAsync(MessageData messageData);
    }
}
