/*
 * A user control built in code, whose whole content is a new MediaFolderFiles kept in an internal
 * field.
 */
using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Features.MediaCaptureWizard
{
    /// <summary>
    /// Interaction logic for MediaCaptureSettings.xaml
    /// </summary>
    public class MediaCaptureSettings : System.Windows.Controls.UserControl
    {
        internal MediaFolderFiles MediaFolderFiles;

        public MediaCaptureSettings()
        {
            Content = MediaFolderFiles = new MediaFolderFiles();
        }
    }
}
