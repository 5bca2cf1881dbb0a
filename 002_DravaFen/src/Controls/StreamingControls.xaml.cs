/*
 * Holds six boolean dependency properties that a host or the markup can bind or set, each
 * registered with a default, plus wrappers that read them back. The constructor only loads the
 * markup and there is no other logic, so a flag changes the view only through whatever binds to
 * it.
 */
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
        /// Defaults to true, as do ShowPresentation, ShowTransmissionType and ShowOneTimeAddress,
        /// so a host that sets nothing gets these four on.
        /// </summary>
        public static readonly DependencyProperty ShowNetworkFactorProperty = DependencyProperty.Register("ShowNetworkFactor",typeof(bool), typeof(StreamingControls), new PropertyMetadata(true));
        public static readonly DependencyProperty ShowPresentationProperty = DependencyProperty.Register("ShowPresentation", typeof(bool), typeof(StreamingControls), new PropertyMetadata(true));
        /// <summary>
        /// Defaults to false, as does ShowAudio, so these two stay off until a host sets them to
        /// true.
        /// </summary>
        public static readonly DependencyProperty ShowServerProperty = DependencyProperty.Register("ShowServer", typeof(bool), typeof(StreamingControls), new PropertyMetadata(false));
        public static readonly DependencyProperty ShowTransmissionTypeProperty = DependencyProperty.Register("ShowTransmissionType", typeof(bool), typeof(StreamingControls), new PropertyMetadata(true));
        public static readonly DependencyProperty ShowAudioProperty = DependencyProperty.Register("ShowAudio", typeof(bool), typeof(StreamingControls), new PropertyMetadata(false));
        public static readonly DependencyProperty ShowOneTimeAddressProperty = DependencyProperty.Register("ShowOneTimeAddress", typeof(bool), typeof(StreamingControls), new PropertyMetadata(true));
        /// <summary>
        /// Wrappers of the dependency properties above, so code reads what bindings and the registered
        /// defaults set.
        /// </summary>
        public bool ShowPresentation { get => (bool)GetValue(ShowPresentationProperty); set => SetValue(ShowPresentationProperty, value); }
        public bool ShowServer { get => (bool)GetValue(ShowServerProperty); set => SetValue(ShowServerProperty, value); }
        public bool ShowAudio { get => (bool)GetValue(ShowAudioProperty); set => SetValue(ShowAudioProperty, value); }
        public bool ShowOneTimeAddress { get => (bool)GetValue(ShowOneTimeAddressProperty); set => SetValue(ShowOneTimeAddressProperty, value); }
        public bool ShowNetworkFactor { get => (bool)GetValue(ShowNetworkFactorProperty); set => SetValue(ShowNetworkFactorProperty, value); }
        public bool ShowTransmissionType { get => (bool)GetValue(ShowTransmissionTypeProperty); set => SetValue(ShowTransmissionTypeProperty, value); }

        public StreamingControls()
        {
            InitializeComponent();
        }
    }
}
