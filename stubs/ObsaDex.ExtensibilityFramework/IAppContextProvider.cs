// Stands in for the host app's context provider: what the host tells a plug-in about itself.

namespace ObsaDex.ExtensibilityFramework
{
    /// <summary>
    /// Handed to a plug-in by the host when it loads the plug-in.
    /// </summary>
    public interface IAppContextProvider
    {
        /// <summary>
        /// Folder under which each plug-in keeps its settings in a folder of its own.
        /// </summary>
        string SettingsRootDirectory { get; }

        /// <summary>
        /// Handle of the host's main window, the owner of the plug-in's dialogs.
        /// </summary>
        nint MainWindowHandle { get; }
    }
}
