/*
 * Code-behind for an editor of directory and filename templates. It exposes show and edit flags as
 * dependency properties and keeps IsValid current. Edits to either template box, and any setting
 * change, all rerun the same check, which reads both rich-text boxes and sets IsValid.
 */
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
        /// Registered without metadata, so all five flags default to false, including IsValid
        /// before the first check runs.
        /// </summary>
        public static readonly System.Windows.DependencyProperty CanChangeRecordProperty = System.Windows.DependencyProperty.Register(nameof(CanChangeRecord), typeof(bool), typeof(MediaFolderFiles));
        public static readonly System.Windows.DependencyProperty IsValidProperty = System.Windows.DependencyProperty.Register(nameof(IsValid), typeof(bool), typeof(MediaFolderFiles));
        public static readonly System.Windows.DependencyProperty ShowDataProperty = System.Windows.DependencyProperty.Register(nameof(ShowData), typeof(bool), typeof(MediaFolderFiles));
        public static readonly System.Windows.DependencyProperty ShowRecordingProperty = System.Windows.DependencyProperty.Register(nameof(ShowRecording), typeof(bool), typeof(MediaFolderFiles));
        public static readonly System.Windows.DependencyProperty ShowStillsProperty = System.Windows.DependencyProperty.Register(nameof(ShowStills), typeof(bool), typeof(MediaFolderFiles));
        public MediaFolderFiles()
        {
            InitializeComponent();
        }

        public bool CanChangeRecord { get => (bool)GetValue(CanChangeRecordProperty); set => SetValue(CanChangeRecordProperty, value); }

        private void DirectoryTemplate_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // The returned task is already complete, so dropping it loses no work.
            SetIsValidAsync();
        }

        public bool ShowRecording { get => (bool)GetValue(ShowRecordingProperty); set => SetValue(ShowRecordingProperty, value); }
        public bool IsValid { get => (bool)GetValue(IsValidProperty); set => SetValue(IsValidProperty, value); }
        public bool ShowStills { get => (bool)GetValue(ShowStillsProperty); set => SetValue(ShowStillsProperty, value); }
        public bool ShowData { get => (bool)GetValue(ShowDataProperty); set => SetValue(ShowDataProperty, value); }

        private void Setting_Changed(object sender, System.Windows.RoutedEventArgs e)
        {
            SetIsValidAsync();
        }

        private void FilenameTemplate_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            SetIsValidAsync();
        }

        /// <summary>
        /// The templates are valid when both are filled in with what a path may hold.
        /// </summary>
        private Task SetIsValidAsync()
        {
            // IsValid is true only when both boxes pass. For example, "Media" and "clip" give
            // true, while a blank filename box, or text holding a control character such as a tab
            // inside it, gives false.
            IsValid = new[] { DirectoryTemplate, FilenameTemplate }.All(box =>
            {
                // The TextRange spans the whole document, and its text ends with a paragraph
                // break. Trim removes that break along with any spaces, so a box holding only
                // spaces counts as empty.
                string text = new System.Windows.Documents.TextRange(box.Document.ContentStart, box.Document.ContentEnd).Text.Trim();
                return text.Length > 0 && text.IndexOfAny(System.IO.Path.GetInvalidPathChars()) < 0;
            });
            // The check runs synchronously; a completed task is returned.
            return Task.CompletedTask;
        }
    }
}
