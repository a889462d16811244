using System.Collections.Generic;
using System.Threading.Tasks;
using FileSystemUI.ViewModels;

namespace FileSystemUI
{
    /// <summary>
    /// The files and folders FileSystemFileDialog browses.
    /// </summary>
    public interface IFileSystemProvider
    {
        /// <returns>The item, or null when it can't be had.</returns>
        Task<FileSystemItemViewModel> GetFileInfoAsync(string id);

        Task<IEnumerable<FileSystemItemViewModel>> GetChildrenAsync(string folderId);
    }
}
