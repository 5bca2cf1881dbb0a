/*
 * Uses the playlist object itself as a preview input. `GetMObject` returns this object, and the
 * resolution comes from the output video format. Start and stop call play-start and play-stop on
 * the thread pool, then update `IsStarted`, which starts as null and raises `IsStartedChanged`
 * only on change. If the play call throws, the task faults and `IsStarted` keeps its old value.
 */
using MPLATFORMLib;
using SymeBex.FenreRia.Interfaces;
using System;
using System.Drawing;
using System.Threading.Tasks;

namespace SymeBex.FenreRia.Models
{
    public class PreviewPlaylist : MPlaylistClass, IPreviewInput
    {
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

        public IMObject GetMObject()
        {
            return this;
        }

        public Size GetResolution()
        {
            // Uses the output format, unlike `MPLink`, which reads its input format.
            FormatVideoGet(eMFormatType.eMFT_Output, out var videoFormat, out _, out _);
            return new Size(videoFormat.nWidth, videoFormat.nHeight);
        }

        public Task StartAsync()
        {
            return Task
                .Run(() =>
                {
                    FilePlayStart();
                    IsStarted = true;
                });
        }

        public Task StopAsync()
        {
            return Task
                .Run(() =>
                {
                    FilePlayStop(0);
                    IsStarted = false;
                });
        }
    }
}
