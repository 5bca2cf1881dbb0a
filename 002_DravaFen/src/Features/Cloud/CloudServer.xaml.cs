using System.Windows.Controls;

namespace DravaFen.Features.Cloud
{
    /// <summary>
    /// Interaction logic for CloudServer.xaml
    /// </summary>
    public partial class CloudServer : UserControl
    {
        public CloudServer()
        {
            InitializeComponent();
        }
    }
}
