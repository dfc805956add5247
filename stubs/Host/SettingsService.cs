// Stand-in for the platform's settings store and credential vault: local settings, roaming
// settings and credentials, kept in one JSON file so that they survive a restart.
using System.IO;
using System.Net;
using Newtonsoft.Json.Linq;
using PelriFen.Core.Interfaces.Service;

namespace PelriFen.Host
{
    public class SettingsService : ISettingsService
    {
        private readonly string _path;
        private readonly JObject _store;

        public SettingsService(string path)
        {
            _path = path;
            _store = File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
        }

        private JObject Local => Section("Local");
        /// <summary>
        /// Roaming settings stay in the same local file as the rest in this stub, while the
        /// platform's roaming settings are synced between the user's devices.
        /// </summary>
        private JObject Roaming => Section("Roaming");
        private JObject Credentials => Section("Credentials");

        public object GetSetting(string key) => (Local[key] as JValue)?.Value;

        public T GetSetting<T>(string key, T defaultValue) => Get(Local, key, defaultValue);

        public NetworkCredential GetCredential(string identifier)
        {
            var credential = Credentials[identifier];
            return credential == null ? null : new NetworkCredential((string)credential["UserName"], (string)credential["Password"]);
        }

        public object GetRoamingSetting(string key) => (Roaming[key] as JValue)?.Value;

        public T GetRoamingSetting<T>(string key, T defaultValue) => Get(Roaming, key, defaultValue);

        public void SetSetting(string key, object value) => Set(Local, key, value);

        public void SetCredential(string identifier, string username, string password)
        {
            Credentials[identifier] = new JObject { ["UserName"] = username, ["Password"] = password };
            Save();
        }

        public void SetRoamingSetting(string key, object value) => Set(Roaming, key, value);

        public void DeleteCredential(string identifier)
        {
            Credentials.Remove(identifier);
            Save();
        }

        public void DeleteSetting(string key, object value)
        {
            Local.Remove(key);
            Save();
        }

        public void DeleteRoamingSetting(string key, object value)
        {
            Roaming.Remove(key);
            Save();
        }

        public bool ContainsSetting(string key) => Local.ContainsKey(key);

        public bool ContainsRoamingSetting(string key) => Roaming.ContainsKey(key);

        public void ClearSettings()
        {
            Local.RemoveAll();
            Save();
        }

        private JObject Section(string name)
        {
            if (!(_store[name] is JObject section))
                _store[name] = section = new JObject();
            return section;
        }

        /// <summary>
        /// What was stored is converted to T; a missing or null value gives the default.
        /// </summary>
        private static T Get<T>(JObject section, string key, T defaultValue)
        {
            var token = section[key];
            return token == null || token.Type == JTokenType.Null ? defaultValue : token.ToObject<T>();
        }

        private void Set(JObject section, string key, object value)
        {
            section[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
            Save();
        }

        private void Save()
        {
            lock (_store)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(_path));
                File.WriteAllText(_path, _store.ToString());
            }
        }
    }
}
