/*
 * Registers the OneDrive plugin with the host under a fixed id and gives it a name and an icon.
 * For each module id it creates two feature modules, one for output and one for import, both given
 * the same context provider.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using CommonManagedRes;
using ObsaDex.ExtensibilityFramework;
using ObsaDex.ExtensibilityFramework.Plugins;

namespace OneDrive
{
    [PluginMetadata("{808B71EE-F742-4561-9EEA-B75D85DFF706}", "4.6")]
    public sealed class OneDrivePlugin : ObsaDexPlugin
    {
        public override string Name => "OneDrive";

        public override Icon PluginIcon
        {
            get
            {
                // Builds a new Icon from the embedded resource stream on every read of the
                // property, and the stream is disposed when the block ends.
                using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("OneDrive.OneDrive.ico"))
                {
                    return new Icon(stream);
                }
            }
        }

        protected override IEnumerable<IFeatureModule> CreateModules(string moduleId)
        {
            return new IFeatureModule[]
            {
                new OneDriveOutput(this, ContextProvider, moduleId),
                new OneDrive.Import.OneDriveImport(this, ContextProvider, moduleId)
            };
        }
    }
}
