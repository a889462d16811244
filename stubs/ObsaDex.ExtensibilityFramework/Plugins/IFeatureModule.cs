// Stands in for the host app's feature module interface and the base its modules share.
using System.IO;

namespace ObsaDex.ExtensibilityFramework.Plugins
{
    /// <summary>
    /// A module a plug-in gives the host.
    /// </summary>
    public interface IFeatureModule
    {
        string ModuleId { get; }
    }

    /// <summary>
    /// What the host gives every module: its settings folder and its context.
    /// </summary>
    public abstract class ObsaDexModule : IFeatureModule
    {
        protected ObsaDexModule(ObsaDexPlugin plugin, IAppContextProvider contextProvider, string moduleId)
        {
            ModuleId = moduleId;
            SettingsDirectory = Path.Combine(contextProvider.SettingsRootDirectory, plugin.Name);
            Directory.CreateDirectory(SettingsDirectory);
            PluginContext = new PluginContext(contextProvider);
        }

        public string ModuleId { get; }

        protected string SettingsDirectory { get; }

        protected PluginContext PluginContext { get; }
    }

    /// <summary>
    /// The host's window a module's dialogs belong to.
    /// </summary>
    public sealed class PluginContext
    {
        private readonly IAppContextProvider _contextProvider;

        internal PluginContext(IAppContextProvider contextProvider)
        {
            _contextProvider = contextProvider;
        }

        public nint GetParentWindowHwnd()
        {
            return _contextProvider.MainWindowHandle;
        }
    }
}
