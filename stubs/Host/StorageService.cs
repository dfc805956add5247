// Stand-in for the platform's app storage: files and folders under a Local, a Roaming and a Temp
// root in the host's data folder.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using PelriFen.Core.Interfaces.Service;
using PelriFen.Core.Service.Utils;

namespace PelriFen.Host
{
    public class StorageService : IStorageService
    {
        private readonly string _root;

        public StorageService(string root)
        {
            _root = root;
        }

        public Task<IEnumerable<string>> GetFoldersAsync(string folderPath, StorageTargetType storageTargetType)
        {
            var folder = PathOf(storageTargetType, folderPath);
            var names = Directory.Exists(folder) ? Directory.GetDirectories(folder).Select(Path.GetFileName) : Enumerable.Empty<string>();
            return Task.FromResult(names);
        }

        public Task CreateFolderAsync(string folderPath, StorageTargetType storageTargetType)
        {
            Directory.CreateDirectory(PathOf(storageTargetType, folderPath));
            return Task.CompletedTask;
        }

        public async Task DeleteFolderAsync(string folderPath, StorageTargetType storageTargetType, bool recursive)
        {
            var folder = PathOf(storageTargetType, folderPath);
            // A file written into the folder while it is deleted fails a try; the next one takes it.
            for (var attempt = 1; Directory.Exists(folder); attempt++)
            {
                try
                {
                    Directory.Delete(folder, recursive);
                }
                catch (IOException) when (attempt < 5)
                {
                    await Task.Delay(10);
                }
            }
        }

        public Task WriteStringToStorageAsync(string fileName, string content, StorageTargetType storageTargetType, string folderPath)
        {
            Directory.CreateDirectory(PathOf(storageTargetType, folderPath));
            File.WriteAllText(PathOf(storageTargetType, folderPath, fileName), content);
            return Task.CompletedTask;
        }

        public Task<string> ReadStringFromStorageAsync(string fileName, StorageTargetType storageTargetType, string folderPath)
        {
            var file = PathOf(storageTargetType, folderPath, fileName);
            return Task.FromResult(File.Exists(file) ? File.ReadAllText(file) : null);
        }

        /// <summary>
        /// Writes into an existing folder only, so an image that arrives after its item's folder
        /// was deleted is not kept.
        /// </summary>
        public Task WriteBytesToStorageAsync(string fileName, byte[] content, StorageTargetType storageTargetType, string folderPath)
        {
            File.WriteAllBytes(PathOf(storageTargetType, folderPath, fileName), content);
            return Task.CompletedTask;
        }

        public Task<IEnumerable<string>> GetAllFilesListAsync(StorageTargetType storageTargetType, string folderPath)
        {
            var folder = PathOf(storageTargetType, folderPath);
            var names = Directory.Exists(folder) ? Directory.GetFiles(folder).Select(Path.GetFileName) : Enumerable.Empty<string>();
            return Task.FromResult(names);
        }

        /// <summary>
        /// The app separates folders with '\' and names the root "\".
        /// </summary>
        private string PathOf(StorageTargetType storageTargetType, string folderPath, string fileName = "")
        {
            var relative = (folderPath ?? string.Empty).Replace('\\', '/').Trim('/');
            return Path.Combine(_root, storageTargetType.ToString(), relative, fileName);
        }
    }
}
