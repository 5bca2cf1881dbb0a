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
        public static readonly DependencyProperty ServerProperty = DependencyProperty.Register("ServerProperty", typeof(string), typeof(NetworkStats), new PropertyMetadata(new PropertyChangedCallback((d, e) => {
            // The type check keeps the callback quiet if it ever runs for another type of object.
            if (d is NetworkStats networkStats)
                networkStats.Server = (string)e.NewValue;
        })));
        public string Server { get; set; }
    }
}
