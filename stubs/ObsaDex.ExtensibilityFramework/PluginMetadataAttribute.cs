// Stands in for the host app's plug-in metadata attribute.
using System;

namespace ObsaDex.ExtensibilityFramework
{
    /// <summary>
    /// Identifies a plug-in class to the host; the id is also the id of the plug-in's modules.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginMetadataAttribute : Attribute
    {
        public PluginMetadataAttribute(string id, string version)
        {
            Id = id;
            Version = version;
        }

        public string Id { get; }

        public string Version { get; }
    }
}
