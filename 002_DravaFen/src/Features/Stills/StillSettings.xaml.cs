/*
 * Code-behind of the still settings control; it only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Features.Stills
{
    public partial class StillSettings : UserControl
    {
        public StillSettings()
        {
            InitializeComponent();
        }
    }
}
