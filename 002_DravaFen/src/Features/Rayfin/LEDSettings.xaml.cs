/*
 * Code-behind for the LEDSettings user control; its constructor only loads the markup through
 * InitializeComponent.
 */
namespace DravaFen.Features.Rayfin
{
    using System.Windows;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;


    /// <summary>
    /// Interaction logic for LEDSettings.xaml
    /// </summary>
    public partial class LEDSettings : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector
    {
        public LEDSettings()
        {
            InitializeComponent();
        }
    }
}
