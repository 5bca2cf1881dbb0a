using Microsoft.AspNetCore.SignalR.Client;
using SoldeNia.WPF.Shared.Dispatch;
using System.Windows.Controls;

namespace DravaFen.Controls
{
    /// <summary>
    /// Interaction logic for BottomBar.xaml
    /// </summary>
    public partial class BottomBar : UserControl
    {
        public BottomBar()
        {
            InitializeComponent();
        }
    }
}
