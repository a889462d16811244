using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FileSystemUI.ViewModels;

namespace FileSystemUI
{
    /// <summary>
    /// Interaction logic for FileSystemFileDialog.xaml: browses an IFileSystemProvider from a
    /// folder and lets the user pick folders or files.
    /// </summary>
    public partial class FileSystemFileDialog : Window
    {
        public enum DialogMode
        {
            Folder,
            File
        }

        public enum FileDialogResult
        {
            Ok,
            Cancel
        }

        /// <summary>
        /// The title shows the user's e-mail; the dialog opens in folderId and lists files only
        /// when showFiles is true.
        /// </summary>
        public FileSystemFileDialog(IFileSystemProvider provider, string userEmail, string folderId, bool showFiles)
        {
            InitializeComponent();
            Title = userEmail;
            ViewModel = new FileSystemDialogViewModel(provider, showFiles);
            DataContext = ViewModel;
            Loaded += async (sender, e) => await ViewModel.OpenFolderAsync(folderId);
        }

        public FileSystemDialogViewModel ViewModel { get; }

        public SelectionMode FileSelectionMode
        {
            get { return ItemList.SelectionMode; }
            set { ItemList.SelectionMode = value; }
        }

        /// <summary>
        /// Whether folders or files are picked.
        /// </summary>
        public DialogMode FileDialogMode { get; set; }

        public FileDialogResult Result { get; private set; } = FileDialogResult.Cancel;

        /// <summary>
        /// Takes the selected items of the kind being picked. In folder mode with none selected,
        /// the open folder is the one picked; in file mode the dialog stays open until a file is
        /// selected.
        /// </summary>
        private void OkButtonClicked(object sender, RoutedEventArgs e)
        {
            var picked = ItemList.SelectedItems.Cast<FileSystemItemViewModel>()
                .Where(item => item.IsFolderType == (FileDialogMode == DialogMode.Folder)).ToList();
            if (picked.Count == 0 && FileDialogMode == DialogMode.Folder && ViewModel.CurrentFolder != null)
            {
                picked.Add(ViewModel.CurrentFolder);
            }
            if (picked.Count == 0)
            {
                return;
            }
            ViewModel.SelectedItems.AddRange(picked);
            Result = FileDialogResult.Ok;
            Close();
        }

        /// <summary>
        /// A double-clicked folder is opened.
        /// </summary>
        private async void ItemDoubleClicked(object sender, MouseButtonEventArgs e)
        {
            if (ItemList.SelectedItem is FileSystemFolderViewModel folder)
            {
                await ViewModel.OpenFolderAsync(folder.Id);
            }
        }
    }
}
