/*
 * Code-behind of the recording settings control. It registers two bool dependency properties,
 * IsAudioEnabled and SaveAsSeparate, so outside bindings can set them.
 */
using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Features.Recording
{
    public partial class RecordingSettings : UserControl
    {
        /// <summary>
        /// Registered without metadata, so both default to false and have no change callback.
        /// </summary>
        public static readonly DependencyProperty IsAudioEnabledProperty = DependencyProperty.Register(nameof(IsAudioEnabled), typeof(bool), typeof(RecordingSettings));
        public static readonly DependencyProperty SaveAsSeparateProperty = DependencyProperty.Register(nameof(SaveAsSeparate), typeof(bool), typeof(RecordingSettings));
        public bool SaveAsSeparate { get => (bool)GetValue(SaveAsSeparateProperty); set => SetValue(SaveAsSeparateProperty, value); }

        public bool IsAudioEnabled { get => (bool)GetValue(IsAudioEnabledProperty); set => SetValue(IsAudioEnabledProperty, value); }

        public RecordingSettings()
        {
            InitializeComponent();
        }
    }
}
