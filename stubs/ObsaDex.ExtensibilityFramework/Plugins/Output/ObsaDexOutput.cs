// Stands in for the host app's output module base class.
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace ObsaDex.ExtensibilityFramework.Plugins.Output
{
    /// <summary>
    /// A module that sends the host's finished files somewhere.
    /// </summary>
    public abstract class ObsaDexOutput : ObsaDexModule
    {
        protected ObsaDexOutput(ObsaDexPlugin plugin, IAppContextProvider contextProvider, string moduleId) : base(plugin, contextProvider, moduleId)
        {
        }

        public abstract bool CanCancel { get; }
        public abstract bool CanReportProgress { get; }
        public abstract bool CanShowOptions { get; }
        public abstract bool CanOutputMultiple { get; }
        public abstract bool HasMenu { get; }

        public abstract IEnumerable<FileFormat> SupportedFileFormats { get; }

        public abstract void ShowOptions();

        public abstract List<IOutputMenuItem> GetMenu();

        /// <summary>
        /// The host's call for one output: OutputAsync runs only when PrepareOutputAsync agrees,
        /// else the output counts as cancelled.
        /// </summary>
        public async Task<OutputResultInfo> OutputFilesAsync(string suggestedFileName, IEnumerable<FileMetadata> files, bool promptlessOutput, IOutputListener listener, CancellationToken cancelToken)
        {
            if (!await PrepareOutputAsync(suggestedFileName, files, promptlessOutput))
            {
                return new OutputResultInfo { Result = OutputResult.Cancelled };
            }
            return await OutputAsync(files, listener, cancelToken);
        }

        protected abstract Task<bool> PrepareOutputAsync(string suggestedFileName, IEnumerable<FileMetadata> files, bool promptlessOutput);

        protected abstract Task<OutputResultInfo> OutputAsync(IEnumerable<FileMetadata> files, IOutputListener listener, CancellationToken cancelToken);
    }
}
