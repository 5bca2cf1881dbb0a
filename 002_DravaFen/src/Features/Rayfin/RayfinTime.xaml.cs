/*
 * Code-behind for the RayfinTime control; the constructor only loads its XAML layout through
 * InitializeComponent.
 */
using DravaFen.Services;
using DravaFen.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// Interaction logic for RayfinTime.xaml
    /// </summary>
    public partial class RayfinTime : UserControl
    {
        public RayfinTime()
        {
            InitializeComponent();
        }
    }
}
