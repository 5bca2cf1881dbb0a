using SoldeNia.WPF.Infrastructure.Formats;
using SoldeNia.WPF.Infrastructure.Settings;
using DravaFen.Shared.Telemetry;
using System.Windows.Controls;

namespace DravaFen.Features.Grid
{
    /// <summary>
    /// Interaction logic for GridView.xaml
    /// </summary>
    public partial class GridView : UserControl
    {
    }
}
