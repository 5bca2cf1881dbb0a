using MPLATFORMLib;
using System;
using System.Threading.Tasks;

namespace SymeBex.FenreRia.Models
{
    /// <summary>
    /// A channel's preview object. It shows one source at a time and keeps it, so Stop and Start
    /// restart the preview on the same source; writers can be started on it (IMPlugins).
    /// </summary>
    public class SoldeNiaPreview : MPreviewClass
    {
        private IMObject source;
        private bool? isStarted;

        public event EventHandler<bool?> IsStartedChanged;

        public bool? IsStarted
        {
            get => isStarted;
            private set
            {
                if (isStarted != value)
                {
                    isStarted = value;
                    IsStartedChanged?.Invoke(this, value);
                }
            }
        }

        /// <summary>
        /// Starts on the thread pool so the blocking COM call stays off the UI thread.
        /// </summary>
        public Task StartAsync(IMObject source)
        {
            this.source = source;
            return Task.Run(Start);
        }

        public Task StopAsync()
        {
            return Task.Run(Stop);
        }

        /// <summary>
        /// Starts the preview on the source it was last given.
        /// </summary>
        public void Start()
        {
            ObjectStart(source);
            IsStarted = true;
        }

        public void Stop()
        {
            ObjectClose();
            IsStarted = false;
        }
    }
}
