using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.WPF.Infrastructure.Communication;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.Dispatch;
using SoldeNia.WPF.Shared.Unsorted;
using DravaFen.Features.EthernetInput;
using SymeBex.FenreRia.Models;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json.Serialization;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// Settings/RTSP client for talking with Rayfin cameras
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class RayfinRTSPInputVM : MPLinkInputVM, ISetting, IId
    {
        /// <summary>
        /// The configured defaults are kept beside the live buffer bounds so the current values can
        /// be compared with or reset to them.
        /// </summary>
        private readonly double defaultBufferMax;
        private readonly double defaultBufferMin;
        private readonly MPLink mpLink;
        private readonly RayfinRentalAssets rayfinRentalAssets;
        private readonly RestHelper restHelper;
        private double bufferMax;
        private double bufferMin;

        private RelayCommand connectCmd;
        private RelayCommand highCmd;
        private RelayCommand lowCmd;
        private RelayCommand mediumCmd;
        private RelayCommand restartRtspCmd;
        private int rTSPBitrate;
        private string rTSPEncoder;
        private string rtspResolution;
        private string selectedEncoder;
        private RelayCommand setQualityCmd;
        private RelayCommand ultraCmd;

        public RayfinRTSPInputVM(MPLink mpLink, SoldeNia.WPF.Shared.Dialogs.IDialogService dialog, SoldeNia.WPF.Infrastructure.Logging.ILogger logger)
            : base(mpLink, dialog, logger)
        {
            this.mpLink = mpLink;
        }

        /// <summary>
        /// Serialised with the settings, unlike the command and stream readouts marked JsonIgnore,
        /// which are runtime state.
        /// </summary>
        public string SelectedEncoder => selectedEncoder;

        [JsonIgnore]
        public RelayCommand ConnectCmd { get; }

        [JsonIgnore]
        public string RTSPEncoder => rTSPEncoder;

        [JsonIgnore]
        public RelayCommand LowCmd { get; }

        /// <summary>
        /// BufferMax and BufferMin carry no JsonIgnore, so they persist with the settings.
        /// </summary>
        public double BufferMax => bufferMax;

        [JsonIgnore]
        public RelayCommand SetQualityCmd { get; }

        [JsonIgnore]
        public string RtspResolution => rtspResolution;

        [JsonIgnore]
        public int RTSPBitrate => rTSPBitrate;

        /// <summary>
        /// Gives the input the fixed display name "Rayfin" wherever it is listed as text.
        /// </summary>
        public override string ToString() => "Rayfin";

        [JsonIgnore]
        public RelayCommand MediumCmd { get; }

        [JsonIgnore]
        public RelayCommand HighCmd { get; }

        public double BufferMin => bufferMin;

        [JsonIgnore]
        public IEnumerable<string> Encoders { get; }

        [JsonIgnore]
        public RelayCommand RestartRtspCmd { get; }

        [JsonIgnore]
        public RelayCommand UltraCmd { get; }
    }
}
