using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Features.Output
{
    /// <summary>
    /// Interaction logic for WebRTCOutputView.xaml
    /// </summary>
    public class WebRTCOutputView : System.Windows.Controls.UserControl
    {
    }
}
