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
        /// The callback mirrors each new value into the plain Title property.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(ProjectSettings), new PropertyMetadata(new PropertyChangedCallback((d,e) => {
            if (d is ProjectSettings projectSettings)
                projectSettings.Title = (string)e.NewValue;
        })));
        /// <summary>
        /// Keeps the caret position so that it can be put back after the text is changed.
        /// </summary>
        private int lastCaretIndex;
        public string Title { get; set; }

        public ProjectSettings()
        {
            InitializeComponent();
        }
    }
}
