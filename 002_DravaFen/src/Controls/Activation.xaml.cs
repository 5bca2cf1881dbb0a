/*
 * Code-behind for the Activation user control; its constructor only loads the markup through
 * InitializeComponent, so its layout and bindings live in the XAML.
 */
namespace DravaFen.Controls
{
    using System.Windows;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;


    /// <summary>
    /// Interaction logic for Activation.xaml
    /// </summary>
    public partial class Activation : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector
    {
        public Activation()
        {
            InitializeComponent();
        }
    }
}
