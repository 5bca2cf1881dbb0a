/*
 * Code-behind for the UDPInput control; the constructor only loads its XAML layout through
 * InitializeComponent.
 */
namespace DravaFen.Features.Edge
{
    using System.Windows;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;


    /// <summary>
    /// Interaction logic for UDPInput.xaml
    /// </summary>
    public partial class UDPInput : System.Windows.Controls.UserControl
    {
        public UDPInput()
        {
            InitializeComponent();
        }
    }
}
