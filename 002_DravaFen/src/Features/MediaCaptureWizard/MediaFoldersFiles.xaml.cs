/*
 * A user control that holds four boolean dependency properties for bindings to set. It has no
 * content, constructor logic or handlers of its own. Each property is registered without metadata,
 * so each reads false until it is set or bound, and each getter's cast to bool always succeeds
 * because the registered type is bool.
 */
using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Features.MediaCaptureWizard
{
    /// <summary>
    /// Interaction logic for MediaFoldersFiles.xaml
    /// </summary>
    public class MediaFoldersFiles : System.Windows.Controls.UserControl
    {
        public static readonly System.Windows.DependencyProperty CanChangeRecordProperty = System.Windows.DependencyProperty.Register(nameof(CanChangeRecord), typeof(bool), typeof(MediaFoldersFiles));
        public static readonly System.Windows.DependencyProperty ShowDataProperty = System.Windows.DependencyProperty.Register(nameof(ShowData), typeof(bool), typeof(MediaFoldersFiles));
        public static readonly System.Windows.DependencyProperty ShowRecordingProperty = System.Windows.DependencyProperty.Register(nameof(ShowRecording), typeof(bool), typeof(MediaFoldersFiles));
        public static readonly System.Windows.DependencyProperty ShowStillsProperty = System.Windows.DependencyProperty.Register(nameof(ShowStills), typeof(bool), typeof(MediaFoldersFiles));

        public bool ShowStills { get => (bool)GetValue(ShowStillsProperty); set => SetValue(ShowStillsProperty, value); }
        public bool ShowRecording { get => (bool)GetValue(ShowRecordingProperty); set => SetValue(ShowRecordingProperty, value); }
        public bool CanChangeRecord { get => (bool)GetValue(CanChangeRecordProperty); set => SetValue(CanChangeRecordProperty, value); }
        public bool ShowData { get => (bool)GetValue(ShowDataProperty); set => SetValue(ShowDataProperty, value); }
    }
}
