/*
 * Fetches user settings and sends messages through the data service, returning null instead of
 * throwing when a call fails. A successful settings fetch also copies the settings' AppId into the
 * AppId property, which is null until then.
 */
using PelriFen.Core.Interfaces.Repositories;
using PelriFen.Core.Interfaces.Service;
using PelriFen.Core.Model;
using PelriFen.Core.Service.Utils;
using System;
using System.Threading.Tasks;

namespace PelriFen.Core.Service.Repositories
{
    public class SettingsRepository : ISettingsRepository
    {
        private readonly IDataService _dataService;
        private SettingsData _currentSettingsData;
        private string _messageDataResponse;

        /// <summary>
        /// Set only by a successful GetUserSettingsAsync; a failed fetch keeps the previous value.
        /// </summary>
        public string AppId { get; private set; }

        public SettingsRepository(IDataService dataService)
        {
            _dataService = dataService;
        }

        public async Task<SettingsData> GetUserSettingsAsync(string deviceId, string key, string version, double screenWidth, double screenHeight, string os)
        {
            DataServiceResponse<SettingsData> settingsData = await _dataService.GetUserSettingsAsync(deviceId, key, version, screenWidth, screenHeight, os);
            if(!settingsData.IsSuccess) return null;
            _currentSettingsData = settingsData.Response;
            AppId = _currentSettingsData.AppId;
            return _currentSettingsData;
        }

        public async Task<string> SendMessageAsync(MessageData messageData)
        {
            DataServiceResponse<string> response = await _dataService.SendMessageAsync(messageData);
            // As with settings, failure yields null, so callers must check the result; the last
            // successful reply stays in _messageDataResponse.
            if(!response.IsSuccess) return null;
            _messageDataResponse = response.Response;
            return _messageDataResponse;
        }
    }
}
