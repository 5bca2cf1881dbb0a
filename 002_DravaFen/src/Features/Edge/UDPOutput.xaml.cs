using System.Windows.Controls;

namespace DravaFen.Features.Edge
{
    /// <summary>
    /// Interaction logic for UDPOutput.xaml
    /// </summary>
    public partial class UDPOutput : UserControl
    {
        /// <summary>
        /// The code-behind only loads the XAML for the UDP output view.
        /// </summary>
        public UDPOutput()
        {
            InitializeComponent();
        }
    }
}
