/*
 * A bindable, storable audio input setting that wraps one FenreRiaSource. The chosen device and
 * gain go straight to the source when they are set, and the start, stop and mute commands drive
 * the same source. Mute remembers the gain in use and restores it on unmute by setting AudioGain,
 * so the source follows. Commands and the device list are left out of JSON, and the settings store
 * builds its copy through the private constructor with a new source.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.AudioInput;
using SoldeNia.WPF.Shared.Dispatch;
using SoldeNia.WPF.Shared.Unsorted;
using DravaFen.Features.Recording;
using DravaFen.Services;
using SymeBex.FenreRia.Extensions;
using SymeBex.FenreRia.Models;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Text.Json.Serialization;

namespace DravaFen.Features.AudioInput
{
    [Obfuscation(Exclude = true)]
    public class AudioInputVM : ObservableObject , ISetting, IId
    {
        /// <summary>
        /// Every setter and command forwards to this source, which is fixed at construction.
        /// </summary>
        private readonly FenreRiaSource audioInput;
        private readonly AudioInputState audioInputState;
        private readonly IDispatcher dispatcher;
        private int audioGain;
        private double audioLevel;
        private string input;
        private bool isMuted;
        /// <summary>
        /// Null until StartCmd or StopCmd first runs, then true or false.
        /// </summary>
        private bool? isStarted;
        private RelayCommand muteCmd;
        /// <summary>
        /// The gain in use before muting, which is put back when the mute is lifted.
        /// </summary>
        private int previousGain;
        private RelayCommand startCmd;
        private RelayCommand stopCmd;

        [PrimaryKey]
        public int Id { get; set; }
        /// <summary>
        /// The device the audio is taken from, at the gain set.
        /// </summary>
        public string Input
        {
            get => input;
            set
            {
                Set(ref input, value);
                // The device is set together with the current gain, so choosing another device
                // keeps the level. The call is made even when the value has not changed.
                audioInput.SetAudioDevice(value, audioGain);
            }
        }

        /// <summary>
        /// The copy that the settings store reads back.
        /// </summary>
        [JsonConstructor]
        private AudioInputVM()
            : this(new FenreRiaSource())
        {
        }

        /// <summary>
        /// Lists the devices the source offers.
        /// </summary>
        public AudioInputVM(FenreRiaSource audioInput)
        {
            this.audioInput = audioInput;
            // A snapshot of the devices at construction; nothing here refreshes it.
            Inputs = new ObservableCollection<string>(audioInput.GetAudioDevices());
        }

        [JsonIgnore]
        public FenreRiaSource SelectedAudioInput => audioInput;
        [JsonIgnore]
        public RelayCommand MuteCmd => muteCmd ??= new RelayCommand(() =>
        {
            // The gain is recorded only when going into mute. For example, at gain 40, mute stores
            // 40 and sets 0, and muting again sets 40 back.
            if (!isMuted) previousGain = audioGain;
            Set(ref isMuted, !isMuted, nameof(IsMuted));
            // Goes through AudioGain rather than the field, so the source gets the new gain and
            // bindings are notified.
            AudioGain = isMuted ? 0 : previousGain;
        });
        [JsonIgnore]
        public RelayCommand StopCmd => stopCmd ??= new RelayCommand(() =>
        {
            audioInput.ObjectClose();
            Set(ref isStarted, false, nameof(IsStarted));
        });
        [JsonIgnore]
        public ObservableCollection<string> Inputs { get; }
        public int AudioGain
        {
            get => audioGain;
            set
            {
                Set(ref audioGain, value);
                audioInput.SetAudioGain(value);
            }
        }
        public bool? IsStarted => isStarted;
        [JsonIgnore]
        public RelayCommand StartCmd => startCmd ??= new RelayCommand(() =>
        {
            audioInput.ObjectStart(null);
            Set(ref isStarted, true, nameof(IsStarted));
        });
        public bool IsMuted => isMuted;
        public double AudioLevel => audioLevel;
    }
}
