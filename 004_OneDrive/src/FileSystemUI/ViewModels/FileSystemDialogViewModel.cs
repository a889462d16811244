using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using WPFCommonViewModel.Command;
using WPFCommonViewModel.ViewModel;

namespace FileSystemUI.ViewModels
{
    /// <summary>
    /// View model of FileSystemFileDialog: the open folder and what it holds.
    /// </summary>
    public sealed class FileSystemDialogViewModel : ViewModelBase
    {
        private readonly IFileSystemProvider _provider;
        private readonly bool _showFiles;
        private FileSystemItemViewModel _currentFolder;

        public FileSystemDialogViewModel(IFileSystemProvider provider, bool showFiles)
        {
            _provider = provider;
            _showFiles = showFiles;
        }

        public FileSystemItemViewModel CurrentFolder
        {
            get { return _currentFolder; }
            private set { SetProperty(ref _currentFolder, value); }
        }

        public ObservableCollection<FileSystemItemViewModel> Items { get; } = new ObservableCollection<FileSystemItemViewModel>();

        /// <summary>
        /// What the user chose, filled when the dialog closes with OK.
        /// </summary>
        public List<FileSystemItemViewModel> SelectedItems { get; } = new List<FileSystemItemViewModel>();

        public RelayCommand UpCommand => new RelayCommand(async () =>
        {
            if (CurrentFolder?.ParentId != null)
            {
                await OpenFolderAsync(CurrentFolder.ParentId);
            }
        });

        /// <summary>
        /// Lists the folder's items, its files only when the dialog shows files. An id that is not
        /// a folder that can be had leaves the dialog as it was.
        /// </summary>
        public async Task OpenFolderAsync(string folderId)
        {
            var folder = await _provider.GetFileInfoAsync(folderId);
            if (folder == null || !folder.IsFolderType)
            {
                return;
            }
            CurrentFolder = folder;
            Items.Clear();
            foreach (var item in await _provider.GetChildrenAsync(folderId))
            {
                if (_showFiles || item.IsFolderType)
                {
                    Items.Add(item);
                }
            }
        }
    }
}
