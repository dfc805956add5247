using System.Resources;
using PelriFen.Core.Interfaces.Service;

namespace PelriFen.Core.Service
{
    /// <summary>
    /// Reads the app's texts from the Strings/Resources.resx that ships in this assembly.
    /// </summary>
    public class ResourceService : IResourceService
    {
        private readonly ResourceManager _resourceManager =
            new ResourceManager("PelriFen.Core.Strings.Resources", typeof(ResourceService).Assembly);

        public string GetString(string key)
        {
            return _resourceManager.GetString(key);
        }
    }
}
