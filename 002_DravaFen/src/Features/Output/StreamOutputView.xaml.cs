using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Features.Output
{
    /// <summary>
    /// Interaction logic for StreamOutputView.xaml
    /// </summary>
    public class StreamOutputView : System.Windows.Controls.UserControl
    {
    }
}
