/*
 * Describes one item the file dialog lists, with an id, name and parent id fixed at construction.
 * FileSystemFolderViewModel and FileSystemFileViewModel set IsFolderType to true and false, and
 * the dialog uses that flag to filter listings and picks.
 */
namespace FileSystemUI.ViewModels
{
    /// <summary>
    /// A file or folder of an IFileSystemProvider.
    /// </summary>
    public abstract class FileSystemItemViewModel
    {
        protected FileSystemItemViewModel(string id, string name, string parentId)
        {
            Id = id;
            Name = name;
            ParentId = parentId;
        }

        public string Id { get; }

        public string Name { get; }

        /// <summary>
        /// The folder holding the item; null for the root.
        /// </summary>
        public string ParentId { get; }

        /// <summary>
        /// OpenFolderAsync keeps only items with this set when files are hidden, and
        /// OkButtonClicked accepts only items whose flag matches the dialog mode.
        /// </summary>
        public abstract bool IsFolderType { get; }
    }

    public sealed class FileSystemFolderViewModel : FileSystemItemViewModel
    {
        public FileSystemFolderViewModel(string id, string name, string parentId) : base(id, name, parentId)
        {
        }

        /// <summary>
        /// ItemDoubleClicked opens an item by testing for this type, not by reading IsFolderType.
        /// </summary>
        public override bool IsFolderType => true;
    }

    public sealed class FileSystemFileViewModel : FileSystemItemViewModel
    {
        public FileSystemFileViewModel(string id, string name, string parentId) : base(id, name, parentId)
        {
        }

        public override bool IsFolderType => false;
    }
}
