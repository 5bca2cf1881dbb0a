using Microsoft.AspNetCore.SignalR.Client;
using SoldeNia.WPF.Shared.Dispatch;
using SoldeNia.WPF.Shared.EventAggregator;
using SoldeNia.XPlatform.Interop.MLProxy;
using DravaFen.Messages;
using DravaFen.Services.API.Messages;
using DravaFen.Utilities.Helpers;
using System.Windows.Controls;

namespace DravaFen.Controls
{
    /// <summary>
    /// Interaction logic for GridBottomBar.xaml
    /// </summary>
    public partial class GridBottomBar : UserControl
    {
    }
}
