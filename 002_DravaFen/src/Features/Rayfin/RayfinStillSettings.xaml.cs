using System.Windows.Controls;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// Interaction logic for RayfinStillSettings.xaml
    /// </summary>
    public partial class RayfinStillSettings : UserControl
    {
        public RayfinStillSettings()
        {
            InitializeComponent();
        }
    }
}
