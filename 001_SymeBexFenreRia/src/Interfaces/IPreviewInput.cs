using MPLATFORMLib;
using System;
using System.Drawing;

namespace SymeBex.FenreRia.Interfaces
{
    /// <summary>
    /// An input the preview can show: it reports when it starts and stops and hands out the media
    /// object to preview.
    /// </summary>
    public interface IPreviewInput
    {
        event EventHandler<bool?> IsStartedChanged;

        bool? IsStarted { get; }

        IMObject GetMObject();

        Size GetResolution();
    }
}
