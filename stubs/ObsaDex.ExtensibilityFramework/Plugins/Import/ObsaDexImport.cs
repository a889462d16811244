// Stands in for the host app's import module base class.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ObsaDex.ExtensibilityFramework.Plugins.Import
{
    /// <summary>
    /// A module that brings files into the host.
    /// </summary>
    public abstract class ObsaDexImport : ObsaDexModule
    {
        protected ObsaDexImport(ObsaDexPlugin plugin, IAppContextProvider contextProvider, string moduleId) : base(plugin, contextProvider, moduleId)
        {
        }

        /// <summary>
        /// The host's call: puts the files into importDirectory and answers their paths, which the
        /// host then imports.
        /// </summary>
        public abstract Task<IEnumerable<string>> ImportAsync(string importDirectory);
    }
}
