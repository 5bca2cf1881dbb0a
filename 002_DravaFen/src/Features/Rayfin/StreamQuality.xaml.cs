using GalaSoft.MvvmLight.Threading;
using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// Interaction logic for StreamQuality.xaml
    /// </summary>
    public partial class StreamQuality : UserControl
    {
        /// <summary>
        /// The TextBlock Bitrate and the Slider bitrate are separate controls whose names differ
        /// only in case; they and the Button SetQualityCmd are named in StreamQuality.xaml.
        /// </summary>
        public StreamQuality()
        {
            InitializeComponent();
        }
    }
}
