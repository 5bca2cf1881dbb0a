/*
 * Code-behind for the Edge streaming controls. Four bool dependency properties let the containing
 * view choose which parts show. ShowServer defaults to true, while ShowAudio, ShowNetworkFactor
 * and ShowTransmissionType default to false, so those appear only when a parent sets them.
 */
using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Features.Edge
{
    /// <summary>
    /// Interaction logic for EdgeStreamingControls.xaml
    /// </summary>
    public partial class EdgeStreamingControls : UserControl
    {
        public EdgeStreamingControls()
        {
            InitializeComponent();
        }

#pragma warning disable CA2211 // Non-constant fields should not be visible
        /// <summary>
        /// Registered with this control as owner, so each instance keeps its own value and falls
        /// back to the default in the metadata.
        /// </summary>
        public static readonly DependencyProperty ShowAudioProperty =
            DependencyProperty.Register(nameof(ShowAudio), typeof(bool), typeof(EdgeStreamingControls),
                new PropertyMetadata(false));

        /// <summary>
        /// The wrapper only forwards to GetValue and SetValue; bindings set the dependency property
        /// directly and skip it, so logic added here would not run for them.
        /// </summary>
        public bool ShowAudio
        {
            get => (bool)GetValue(ShowAudioProperty);
            set => SetValue(ShowAudioProperty, value);
        }

        public static readonly DependencyProperty ShowNetworkFactorProperty =
            DependencyProperty.Register(nameof(ShowNetworkFactor), typeof(bool), typeof(EdgeStreamingControls),
                new PropertyMetadata(false));

        public bool ShowNetworkFactor
        {
            get => (bool)GetValue(ShowNetworkFactorProperty);
            set => SetValue(ShowNetworkFactorProperty, value);
        }

        /// <summary>
        /// The only one of the four that is on by default.
        /// </summary>
        public static readonly DependencyProperty ShowServerProperty =
            DependencyProperty.Register(nameof(ShowServer), typeof(bool), typeof(EdgeStreamingControls),
                new PropertyMetadata(true));

        public bool ShowServer
        {
            get => (bool)GetValue(ShowServerProperty);
            set => SetValue(ShowServerProperty, value);
        }

        public static readonly DependencyProperty ShowTransmissionTypeProperty =
            DependencyProperty.Register(nameof(ShowTransmissionType), typeof(bool), typeof(EdgeStreamingControls),
                new PropertyMetadata(false));

        public bool ShowTransmissionType
        {
            get => (bool)GetValue(ShowTransmissionTypeProperty);
            set => SetValue(ShowTransmissionTypeProperty, value);
        }
#pragma warning restore CA2211 // Non-constant fields should not be visible
    }
}
