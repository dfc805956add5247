/*
 * Declares reading, writing, checking and deleting keyed settings in a local and a roaming scope,
 * plus storing credentials by identifier and clearing settings.
 */
using System.Net;

namespace PelriFen.Core.Interfaces.Service
{
    public interface ISettingsService
    {
        object GetSetting(string key);
        /// <summary>
        /// The generic overloads take a caller-supplied default value of the same type as the
        /// result.
        /// </summary>
        T GetSetting<T>(string key, T defaultValue);

        /// <summary>
        /// Credentials are read back as a NetworkCredential but written as separate username and
        /// password strings.
        /// </summary>
        NetworkCredential GetCredential(string identifier);

        object GetRoamingSetting(string key);
        T GetRoamingSetting<T>(string key, T defaultValue);

        void SetSetting(string key, object value);
        void SetCredential(string identifier, string username, string password);

        void SetRoamingSetting(string key, object value);

        void DeleteCredential(string identifier);

        void DeleteSetting(string key, object value);

        void DeleteRoamingSetting(string key, object value);

        bool ContainsSetting(string key);
        bool ContainsRoamingSetting(string key);

        void ClearSettings();
    }
}
