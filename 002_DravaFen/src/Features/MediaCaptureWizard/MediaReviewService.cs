using System.Collections.Concurrent;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace DravaFen.Features.MediaCaptureWizard
{
    /// <summary>
    /// Reviews captured media. It has no constructor dependencies.
    /// </summary>
    public class MediaReviewService
    {
        public MediaReviewService()
        {
        }

        /// <summary>
        /// Opens a media file, a folder of media or a camera's media address with the program that
        /// the system has for it.
        /// </summary>
        public void Review(string location)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(location) { UseShellExecute = true });
        }
    }
}
