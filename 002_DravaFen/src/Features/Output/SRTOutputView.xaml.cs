using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Features.Output
{
    /// <summary>
    /// Interaction logic for SRTOutputView.xaml
    /// </summary>
    public class SRTOutputView : System.Windows.Controls.UserControl
    {
    }
}
