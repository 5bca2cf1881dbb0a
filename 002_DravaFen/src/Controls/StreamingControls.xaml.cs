using SoldeNia.WPF.Shared.Abstractions;
using DravaFen.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DravaFen.Controls
{
    /// <summary>
    /// Interaction logic for StreamingControls.xaml
    /// </summary>
    public partial class StreamingControls : UserControl
    {
        /// <summary>
        /// By default the network factor, presentation, transmission type and one-time address are
        /// shown, and the server and audio are hidden.
        /// </summary>
        public static readonly DependencyProperty ShowNetworkFactorProperty = DependencyProperty.Register("ShowNetworkFactor",typeof(bool), typeof(StreamingControls), new PropertyMetadata(true));
        public static readonly DependencyProperty ShowPresentationProperty = DependencyProperty.Register("ShowPresentation", typeof(bool), typeof(StreamingControls), new PropertyMetadata(true));
        /// <summary>
        /// Panels that need the server picker must set this to true.
        /// </summary>
        public static readonly DependencyProperty ShowServerProperty = DependencyProperty.Register("ShowServer", typeof(bool), typeof(StreamingControls), new PropertyMetadata(false));
        public static readonly DependencyProperty ShowTransmissionTypeProperty = DependencyProperty.Register("ShowTransmissionType", typeof(bool), typeof(StreamingControls), new PropertyMetadata(true));
        /// <summary>
        /// Audio is hidden by default and must be turned on where the panel uses it.
        /// </summary>
        public static readonly DependencyProperty ShowAudioProperty = DependencyProperty.Register("ShowAudio", typeof(bool), typeof(StreamingControls), new PropertyMetadata(false));
        public static readonly DependencyProperty ShowOneTimeAddressProperty = DependencyProperty.Register("ShowOneTimeAddress", typeof(bool), typeof(StreamingControls), new PropertyMetadata(true));
        /// <summary>
        /// Plain properties that pair with the dependency properties above; the registered defaults
        /// apply only to values read through those properties.
        /// </summary>
        public bool ShowPresentation { get; set; }
        public bool ShowServer { get; set; }
        public bool ShowAudio { get; set; }
        public bool ShowOneTimeAddress { get; set; }
        public bool ShowNetworkFactor { get; set; }
        public bool ShowTransmissionType { get; set; }
    }
}
