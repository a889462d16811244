// Stands in for the host app's output types: file formats, the files handed to an output module,
// its progress listener, its result and its menu items.
using System;
using System.Collections.Generic;

namespace ObsaDex.ExtensibilityFramework.Plugins.Output
{
    public enum FileFormat
    {
        M4V,
        MOV,
        MP4,
        CAMREC,
        CAMREC_META,
        CAMREC_XSC,
        CAMREC_MPEG,
        CAMREC_UVC,
        CAMREC_VDA,
        CAMREC_VDA_DIR,
        CAMREC_VITAL,
        CAMTASIA,
        CAMTASIA_ARCHIVE,
        ETTH,
        SMRECZ,
        PDF,
        GIF,
        PNG,
        JPG
    }

    public static class FileFormatExtensions
    {
        /// <summary>
        /// The file name extensions of a format, with their dot: the format's name in lower case.
        /// </summary>
        public static IEnumerable<string> GetExtensions(this FileFormat format)
        {
            return new[] { "." + format.ToString().ToLowerInvariant() };
        }
    }

    /// <summary>
    /// A file the host hands to an output module.
    /// </summary>
    public sealed class FileMetadata
    {
        public string FilePath { get; set; }
        public long FileSize { get; set; }
        public FileFormat Format { get; set; }
    }

    public interface IOutputListener
    {
        void ReportOutputProgress(int percent, int fileIndex);
    }

    public enum OutputResult
    {
        Succeeded,
        Cancelled,
        Failed
    }

    /// <summary>
    /// What an output ended with, for the host to show and act on.
    /// </summary>
    public sealed class OutputResultInfo
    {
        public OutputResult Result { get; set; }
        public string Message { get; set; }
        public string ClipboardData { get; set; }
        public List<string> OutputLocations { get; set; }
        public Action OpenOutputDestinationAction { get; set; }
    }

    /// <summary>
    /// An entry of an output module's menu in the host.
    /// </summary>
    public interface IOutputMenuItem
    {
    }

    /// <summary>
    /// A menu entry the host shows with Text and runs Action for when it is clicked; without an
    /// action it is a heading.
    /// </summary>
    public sealed class ButtonOutputMenuItem : IOutputMenuItem
    {
        public ButtonOutputMenuItem(string text, Action action = null)
        {
            Text = text;
            Action = action;
        }

        public string Text { get; }
        public Action Action { get; }
    }

    public sealed class SeparatorOutputMenuItem : IOutputMenuItem
    {
    }
}
