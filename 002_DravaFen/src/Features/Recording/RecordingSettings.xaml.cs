using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Features.Recording
{
    public partial class RecordingSettings : UserControl
    {
        /// <summary>
        /// Dependency properties backing the audio and separate-save options of the settings
        /// control.
        /// </summary>
        public static readonly DependencyProperty IsAudioEnabledProperty;
        public static readonly DependencyProperty SaveAsSeparateProperty;
        public bool SaveAsSeparate { get; set; }

        public bool IsAudioEnabled { get; set; }
    }
}
