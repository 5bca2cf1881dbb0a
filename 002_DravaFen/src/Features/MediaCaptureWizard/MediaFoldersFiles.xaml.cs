using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Features.MediaCaptureWizard
{
    /// <summary>
    /// Interaction logic for MediaFoldersFiles.xaml
    /// </summary>
    public class MediaFoldersFiles : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Bindable flags that choose which media sections are shown and whether the record choice
        /// may change.
        /// </summary>
        public static readonly System.Windows.DependencyProperty CanChangeRecordProperty;
        public static readonly System.Windows.DependencyProperty ShowDataProperty;
        public static readonly System.Windows.DependencyProperty ShowRecordingProperty;
        public static readonly System.Windows.DependencyProperty ShowStillsProperty;

        public bool ShowStills { get; set; }
        public bool ShowRecording { get; set; }
        public bool CanChangeRecord { get; set; }
        public bool ShowData { get; set; }
    }
}
