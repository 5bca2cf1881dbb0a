using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.AudioInput;
using SoldeNia.WPF.Shared.Dispatch;
using SoldeNia.WPF.Shared.Unsorted;
using DravaFen.Features.Recording;
using DravaFen.Services;
using SymeBex.FenreRia.Models;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Text.Json.Serialization;

namespace DravaFen.Features.AudioInput
{
    /// <summary>
    /// View model for one audio input. It exposes its gain, level, mute state and start state, and
    /// the start, stop and mute commands.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class AudioInputVM : ObservableObject , ISetting, IId
    {
        /// <summary>
        /// The live source and dispatcher are fixed at construction and are never replaced.
        /// </summary>
        private readonly FenreRiaSource audioInput;
        private readonly AudioInputState audioInputState;
        private readonly IDispatcher dispatcher;
        private int audioGain;
        private double audioLevel;
        private string input;
        private bool isMuted;
        /// <summary>
        /// Null means the start state is not known yet, as distinct from started or stopped.
        /// </summary>
        private bool? isStarted;
        private RelayCommand muteCmd;
        /// <summary>
        /// Holds the gain from before muting so that unmuting can put it back.
        /// </summary>
        private int previousGain;
        private RelayCommand startCmd;
        private RelayCommand stopCmd;

        /// <summary>
        /// Primary key in the data store, so each audio input record needs a distinct Id.
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }
        public string Input => input;
        /// <summary>
        /// Commands and the inputs list are marked JsonIgnore, so they stay out of saved settings.
        /// </summary>
        [JsonIgnore]
        public RelayCommand MuteCmd { get; }
        [JsonIgnore]
        public RelayCommand StopCmd { get; }
        [JsonIgnore]
        public ObservableCollection<string> Inputs { get; }
        public int AudioGain => audioGain;
        public bool? IsStarted => isStarted;
        [JsonIgnore]
        public RelayCommand StartCmd {  get; }
        public bool IsMuted => isMuted;
        public double AudioLevel => audioLevel;
    }
}
