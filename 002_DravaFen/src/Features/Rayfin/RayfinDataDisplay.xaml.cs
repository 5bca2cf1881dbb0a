/*
 * Code-behind that only loads the data display's XAML layout.
 */
using System.Windows.Controls;

namespace DravaFen.Features.Rayfin
{
    public partial class RayfinDataDisplay : UserControl
    {
        public RayfinDataDisplay()
        {
            InitializeComponent();
        }
    }
}
