namespace DravaFen.Features.Edge
{
    using System.Windows;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;


    /// <summary>
    /// Interaction logic for UDPInput.xaml
    /// </summary>
    public partial class UDPInput : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector
    {
        public UDPInput()
        {
            InitializeComponent();
        }
    }
}
