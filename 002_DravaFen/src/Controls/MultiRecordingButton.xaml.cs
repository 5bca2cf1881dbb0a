/*
 * Code-behind for the MultiRecording user control; the constructor only loads its XAML through
 * InitializeComponent and adds no behaviour of its own.
 */
namespace DravaFen.Controls
{
    using System.Windows;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;


    /// <summary>
    /// Interaction logic for MultiRecordingButton.xaml
    /// </summary>
    public partial class MultiRecording : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector
    {
        public MultiRecording()
        {
            InitializeComponent();
        }
    }
}
