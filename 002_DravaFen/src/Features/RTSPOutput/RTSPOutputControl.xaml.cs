/*
 * Code-behind for the RTSPOutputControl user control; the constructor only loads its XAML through
 * InitializeComponent.
 */
namespace DravaFen.Features.RTSPOutput
{
    using System.Windows;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;

    /// <summary>
    /// Interaction logic for RTSPOutputControl.xaml
    /// </summary>
    public partial class RTSPOutputControl : System.Windows.Controls.UserControl
    {
        public RTSPOutputControl()
        {
            InitializeComponent();
        }
    }
}
