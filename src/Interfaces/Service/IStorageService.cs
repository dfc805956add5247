using System.Collections.Generic;
using System.Threading.Tasks;
using PelriFen.Core.Service.Utils;

namespace PelriFen.Core.Interfaces.Service
{
    /// <summary>
    /// Files and folders of the app's local, roaming and temporary storage; folder paths are
    /// relative to the storage root and separated by '\'.
    /// </summary>
    public interface IStorageService
    {
        /// <summary>
        /// Names of the folders directly inside the folder; empty when it does not exist.
        /// </summary>
        Task<IEnumerable<string>> GetFoldersAsync(string folderPath, StorageTargetType storageTargetType);

        Task CreateFolderAsync(string folderPath, StorageTargetType storageTargetType);

        Task DeleteFolderAsync(string folderPath, StorageTargetType storageTargetType, bool recursive);

        Task WriteStringToStorageAsync(string fileName, string content, StorageTargetType storageTargetType, string folderPath);

        /// <summary>
        /// The file's text, or null when the file does not exist.
        /// </summary>
        Task<string> ReadStringFromStorageAsync(string fileName, StorageTargetType storageTargetType, string folderPath);

        Task WriteBytesToStorageAsync(string fileName, byte[] content, StorageTargetType storageTargetType, string folderPath);

        /// <summary>
        /// Names of the files in the folder; empty when it does not exist.
        /// </summary>
        Task<IEnumerable<string>> GetAllFilesListAsync(StorageTargetType storageTargetType, string folderPath);
    }
}
