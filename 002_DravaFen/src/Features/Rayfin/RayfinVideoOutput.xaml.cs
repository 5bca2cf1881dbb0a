using System.Windows.Controls;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// Interaction logic for RayfinVideoOutput.xaml
    /// </summary>
    public partial class RayfinVideoOutput : UserControl
    {
        public RayfinVideoOutput()
        {
            InitializeComponent();
        }
    }
}
