// Stands in for the host app's plug-in base class.
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;

namespace ObsaDex.ExtensibilityFramework.Plugins
{
    /// <summary>
    /// A plug-in the host loads: it names itself and gives the host its modules.
    /// </summary>
    public abstract class ObsaDexPlugin
    {
        public abstract string Name { get; }

        public abstract Icon PluginIcon { get; }

        protected IAppContextProvider ContextProvider { get; private set; }

        /// <summary>
        /// The host's call when it loads the plug-in: the modules get the id of the plug-in's
        /// PluginMetadataAttribute.
        /// </summary>
        public IEnumerable<IFeatureModule> Load(IAppContextProvider contextProvider)
        {
            ContextProvider = contextProvider;
            return CreateModules(GetType().GetCustomAttribute<PluginMetadataAttribute>().Id);
        }

        protected abstract IEnumerable<IFeatureModule> CreateModules(string moduleId);
    }
}
