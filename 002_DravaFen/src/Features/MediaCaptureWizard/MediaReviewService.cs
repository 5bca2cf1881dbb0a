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
    }
}
