using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Features.MediaCaptureWizard
{
    /// <summary>
    /// Interaction logic for MediaFolderFiles.xaml
    /// </summary>
    public partial class MediaFolderFiles : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Each flag has a dependency property, so XAML bindings and validation react when it
        /// changes.
        /// </summary>
        public static readonly System.Windows.DependencyProperty CanChangeRecordProperty;
        /// <summary>
        /// Result of the last template check. Bind to this to block moving on while the templates
        /// are invalid.
        /// </summary>
        public static readonly System.Windows.DependencyProperty IsValidProperty;
        public static readonly System.Windows.DependencyProperty ShowDataProperty;
        public static readonly System.Windows.DependencyProperty ShowRecordingProperty;
        public static readonly System.Windows.DependencyProperty ShowStillsProperty;
        /// <summary>
        /// Templates are edited as rich text, so each edit raises TextChanged.
        /// </summary>
        internal System.Windows.Controls.RichTextBox DirectoryTemplate;
        internal System.Windows.Controls.RichTextBox FilenameTemplate;

        public bool CanChangeRecord { get; set; }

        /// <summary>
        /// Every edit re-runs validation. It is asynchronous so typing is not held up.
        /// </summary>
        private void DirectoryTemplate_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            SetIsValidAsync();
        }

        public bool ShowRecording { get; set; }
        public bool IsValid { get; set; }
        public bool ShowStills { get; set; }
        public bool ShowData { get; set; }

        /// <summary>
        /// Toggling any setting can change which templates are needed, so validation runs again.
        /// </summary>
        private void Setting_Changed(object sender, System.Windows.RoutedEventArgs e)
        {
            SetIsValidAsync();
        }

        private void FilenameTemplate_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            SetIsValidAsync();
        }

        private Task SetIsValidAsync()
        {
            throw new NotImplementedException("gap: issue 14");
        }
    }
}
