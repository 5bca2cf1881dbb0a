/*
 * Code-behind for the RayfinSettings control; its constructor only loads the markup through
 * InitializeComponent.
 */
using SymeBex.FenreRia.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// Interaction logic for RayfinSettings.xaml
    /// </summary>
    public partial class RayfinSettings : UserControl
    {
        public RayfinSettings()
        {
            InitializeComponent();
        }
    }
}
