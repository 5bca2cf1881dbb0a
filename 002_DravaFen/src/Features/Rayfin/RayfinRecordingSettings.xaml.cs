/*
 * Code-behind for the Rayfin recording settings control; its constructor only loads the XAML
 * layout.
 */
using DravaFen.ViewModels;
using System.Windows.Controls;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// Interaction logic for RayfinRecordingSettings.xaml
    /// </summary>
    public partial class RayfinRecordingSettings : UserControl
    {
        public RayfinRecordingSettings()
        {
            InitializeComponent();
           
        }
    }
}
