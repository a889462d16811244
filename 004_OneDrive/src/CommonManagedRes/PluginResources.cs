namespace CommonManagedRes
{
    /// <summary>
    /// The text the plug-in shows.
    /// </summary>
    internal static class PluginResources
    {
        public const string ButtonTextOk = "OK";
        public const string ButtonTextUpload = "Upload";
        public const string MenuTextAccount = "Account";
        public const string MenuTextOptions = "Options";
        public const string DefaultEmptyFileName = "Untitled";
        public const string LoadingFolders = "Loading folders...";
        public const string UploadSuccessful = "The file was uploaded to OneDrive.";
        /// <summary>
        /// {0} takes the characters that aren't allowed and is filled with string.Format.
        /// </summary>
        public const string InvalidFileName = "A file name can't contain any of these characters: {0}";
        public const string OneDrive_LoginWindowTitle = "Sign in to OneDrive";
        public const string OneDrive_UploadingWindowTitle = "Upload to OneDrive";
        public const string OneDrive_UploadSettingDialogTitle = "OneDrive Upload Settings";
        public const string OneDrive_ImportWindowTitle = "Import from OneDrive";
        /// <summary>
        /// This name is shown in place of the root's own name. The root is the item without a
        /// parent id.
        /// </summary>
        public const string OneDrive_RootFolderName = "OneDrive";
        /// <summary>
        /// It is the title of the error boxes in AuthenticationManager, OneDriveFileProvider and
        /// OneDriveImport.
        /// </summary>
        public const string OneDrive_ErrorDialogTitle = "OneDrive";
        public const string OneDrive_ErrorFileToLarge = "The file is larger than 10 GB, the largest file that can be uploaded to OneDrive.";
        public const string OneDrive_ErrorOneDriveCommunication = "Could not communicate with OneDrive. Check your connection and try again.";
        /// <summary>
        /// {0} is the file name.
        /// </summary>
        public const string OneDrive_ErrorFileExists = "The upload folder already holds a file named \"{0}\". Choose another name.";
        public const string OneDrive_ErrorUploadFolderMissing = "The upload folder no longer exists on OneDrive. Choose another one in the options.";
        /// <summary>
        /// {0} is the file name, which OneDriveImport fills in with string.Format.
        /// </summary>
        public const string OneDrive_ErrorDownload = "\"{0}\" could not be downloaded from OneDrive.";
    }
}
