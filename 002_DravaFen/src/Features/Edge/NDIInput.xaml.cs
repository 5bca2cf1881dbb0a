using System.Windows.Controls;

namespace DravaFen.Features.Edge
{
    /// <summary>
    /// Interaction logic for NDIInput.xaml
    /// </summary>
    public partial class NDIInput : UserControl
    {
        /// <summary>
        /// The code-behind only loads the XAML for the NDI input view.
        /// </summary>
        public NDIInput()
        {
            InitializeComponent();
        }
    }
}
