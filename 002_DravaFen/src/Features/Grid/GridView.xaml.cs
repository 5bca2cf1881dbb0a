/*
 * Code-behind for GridView; the constructor only loads the XAML layout through
 * InitializeComponent.
 */
using SoldeNia.WPF.Infrastructure.Settings;
using System.Windows.Controls;

namespace DravaFen.Features.Grid
{
    /// <summary>
    /// Interaction logic for GridView.xaml
    /// </summary>
    public partial class GridView : UserControl
    {
        public GridView()
        {
            InitializeComponent();
        }
    }
}
