using DravaFen.Features.Signalling;
using DravaFen.Services;
using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Controls
{
    /// <summary>
    /// Interaction logic for NetworkStats.xaml
    /// </summary>
    public partial class NetworkStats : UserControl
    {
        /// <summary>
        /// The callback has each new value measured, whether markup or code sets it.
        /// </summary>
        public static readonly DependencyProperty ServerProperty = DependencyProperty.Register(nameof(Server), typeof(string), typeof(NetworkStats), new PropertyMetadata(new PropertyChangedCallback((d, e) => {
            // The type check keeps the callback quiet if it ever runs for another type of object.
            if (d is NetworkStats networkStats)
                (networkStats.DataContext as NetworkStatsSelectionService)?.Select((string)e.NewValue);
        })));

        public NetworkStats()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The server is measured as soon as it is set.
        /// </summary>
        public string Server { get => (string)GetValue(ServerProperty); set => SetValue(ServerProperty, value); }
    }
}
