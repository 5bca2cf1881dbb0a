using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DravaFen.Controls
{
    /// <summary>
    /// Interaction logic for ProjectSettings.xaml
    /// </summary>
    public partial class ProjectSettings : UserControl
    {
        /// <summary>
        /// Backs the Title property below, which the markup binds and the text box shows.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(ProjectSettings));
        /// <summary>
        /// Keeps the caret position so that it can be put back after the text is changed.
        /// </summary>
        private int lastCaretIndex;
        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }

        public ProjectSettings()
        {
            InitializeComponent();
        }
    }
}
