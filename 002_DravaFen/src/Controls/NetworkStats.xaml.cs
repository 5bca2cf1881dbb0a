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
        /// The callback copies each new value into the plain Server property, so code can read it
        /// without calling GetValue.
        /// </summary>
        public static readonly DependencyProperty ServerProperty = DependencyProperty.Register(nameof(Server), typeof(string), typeof(NetworkStats), new PropertyMetadata(new PropertyChangedCallback((d, e) => {
            // The type check keeps the callback quiet if it ever runs for another type of object.
            if (d is NetworkStats networkStats)
                networkStats.Server = (string)e.NewValue;
        })));
        private string server;

        public NetworkStats()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The server is measured as soon as it is set.
        /// </summary>
        public string Server { get => server; set { server = value; (DataContext as NetworkStatsSelectionService)?.Select(value); } }
    }
}
