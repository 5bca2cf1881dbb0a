/*
 * Code-behind of the grid's bottom bar: it only loads its markup and keeps no state or handlers of
 * its own.
 */
using Microsoft.AspNetCore.SignalR.Client;
using SoldeNia.WPF.Shared.Dispatch;
using System.Windows.Controls;

namespace DravaFen.Controls
{
    /// <summary>
    /// Interaction logic for GridBottomBar.xaml
    /// </summary>
    public partial class GridBottomBar : UserControl
    {
        public GridBottomBar()
        {
            InitializeComponent();
        }
    }
}
