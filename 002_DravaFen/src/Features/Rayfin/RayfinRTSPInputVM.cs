/*
 * Holds the settings and commands for playing a camera's RTSP stream, building on the MPLink input
 * base class. The public constructor wires each command to the shared RestHelper. The quality
 * buttons and encoder settings go to the camera, and connecting plays the RTSP address through
 * MPLink and then writes the buffer bounds. BufferMin, BufferMax and SelectedEncoder are saved
 * with the settings, while the commands and the stream values the camera reports are marked
 * JsonIgnore. RayfinService calls Update with each polled state, which shows the camera's encoder,
 * bitrate and resolution.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.WPF.Infrastructure.Communication;
using SoldeNia.WPF.Infrastructure.Logging;
using SoldeNia.WPF.Shared.Dialogs;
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
        /// Only the public constructor sets these two defaults, to 5 and 10; the JSON constructor
        /// leaves them at 0.
        /// </summary>
        private readonly double defaultBufferMax;
        private readonly double defaultBufferMin;
        /// <summary>
        /// This is the same MPLink that is given to the base class; ConnectCameraAsync writes the
        /// buffer properties on it after connecting.
        /// </summary>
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
        /// <summary>
        /// Both the bitrate control and Update set this, so a poll that reports RtspBitrate
        /// replaces the value being edited.
        /// </summary>
        private int rtspBitrate;
        private string rtspEncoder;
        private string rtspResolution;
        private string selectedEncoder;
        private RelayCommand setQualityCmd;
        private RelayCommand ultraCmd;

        /// <summary>
        /// The copy that the settings store reads back.
        /// </summary>
        [JsonConstructor]
        private RayfinRTSPInputVM()
        {
        }

        public RayfinRTSPInputVM(MPLink mpLink, IDialogService dialog, ILogger logger, RestHelper restHelper)
            : base(mpLink, dialog, logger)
        {
            this.mpLink = mpLink;
            this.restHelper = restHelper;
            bufferMin = defaultBufferMin = 5;
            bufferMax = defaultBufferMax = 10;
            Encoders = new[] { "Encoder 0", "Encoder 1" };
            selectedEncoder = Encoders.First();
            // The command doesn't wait: the task is discarded, and the connect goes on with
            // whatever RTSPAddress held when it was clicked.
            ConnectCmd = new RelayCommand(() => _ = ConnectCameraAsync(RTSPAddress));
            LowCmd = new RelayCommand(() => _ = this.restHelper.SetRtspQualityAsync("Low"));
            MediumCmd = new RelayCommand(() => _ = this.restHelper.SetRtspQualityAsync("Medium"));
            HighCmd = new RelayCommand(() => _ = this.restHelper.SetRtspQualityAsync("High"));
            UltraCmd = new RelayCommand(() => _ = this.restHelper.SetRtspQualityAsync("Ultra"));
            // Sends the encoder chosen here with the bitrate held now, which is the last value
            // that the user or a poll set.
            SetQualityCmd = new RelayCommand(() => _ = this.restHelper.SetRtspEncoderAsync(selectedEncoder, rtspBitrate));
            RestartRtspCmd = new RelayCommand(async () =>
            {
                // The reconnect follows the restart call. RestHelper logs a failed or unanswered
                // call and returns, so the reconnect is tried either way.
                await this.restHelper.RestartRtspAsync();
                await ConnectCameraAsync(RTSPAddress);
            });
        }

        public string SelectedEncoder
        {
            get => selectedEncoder;
            set => Set(ref selectedEncoder, value);
        }

        [JsonIgnore]
        public RelayCommand ConnectCmd { get; }

        [JsonIgnore]
        public string RTSPEncoder => rtspEncoder;

        [JsonIgnore]
        public RelayCommand LowCmd { get; }

        public double BufferMax
        {
            get => bufferMax;
            set => Set(ref bufferMax, value);
        }

        [JsonIgnore]
        public RelayCommand SetQualityCmd { get; }

        [JsonIgnore]
        public string RtspResolution => rtspResolution;

        [JsonIgnore]
        public int RTSPBitrate
        {
            get => rtspBitrate;
            set => Set(ref rtspBitrate, value);
        }

        public override string ToString() => "Rayfin";

        [JsonIgnore]
        public RelayCommand MediumCmd { get; }

        [JsonIgnore]
        public RelayCommand HighCmd { get; }

        public double BufferMin
        {
            get => bufferMin;
            set => Set(ref bufferMin, value);
        }

        [JsonIgnore]
        public IEnumerable<string> Encoders { get; }

        [JsonIgnore]
        public RelayCommand RestartRtspCmd { get; }

        [JsonIgnore]
        public RelayCommand UltraCmd { get; }

        /// <summary>
        /// Plays the camera's RTSP address with the buffer bounds set.
        /// </summary>
        public async Task ConnectCameraAsync(string address)
        {
            await ConnectAsync(address);
            // InvariantCulture keeps the decimal point, so 7.5 is written as "7.5" even where the
            // system culture writes "7,5".
            mpLink.PropsSet("network.buffer_min", bufferMin.ToString(System.Globalization.CultureInfo.InvariantCulture));
            mpLink.PropsSet("network.buffer_max", bufferMax.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Shows the stream the camera reports in a polled state.
        /// </summary>
        public void Update(RayfinState state)
        {
            if (state.TryGet("RtspEncoder", out string encoder))
            {
                // RTSPEncoder has no setter, so the field is set with the property name given,
                // which raises its change.
                Set(nameof(RTSPEncoder), ref rtspEncoder, encoder);
            }

            if (state.TryGet("RtspBitrate", out int bitrate))
            {
                RTSPBitrate = bitrate;
            }

            if (state.TryGet("RtspResolution", out string resolution))
            {
                Set(nameof(RtspResolution), ref rtspResolution, resolution);
            }
        }
    }
}
