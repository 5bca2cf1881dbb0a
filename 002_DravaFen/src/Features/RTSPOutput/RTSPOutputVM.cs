/*
 * Serves one preview input as an RTSP stream from this machine and keeps the stream's state for
 * the view. The constructor lists the machine's IPv4 addresses and selects the first. StartCmd
 * chooses an input, builds the URL from that address, the port and Id, and starts a new
 * MWriterClass on the scaled input. StopCmd closes the writer that the last StartCmd created, so
 * it needs a start first. CopyCmd copies the last URL that was built.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using MPLATFORMLib;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.Dialogs;
using SoldeNia.WPF.Shared.Unsorted;
using SymeBex.DVR.Services;
using SymeBex.FenreRia.Services;
using SymeBex.FenreRia.Interfaces;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json.Serialization;

namespace DravaFen.Features.RTSPOutput
{
    [Obfuscation(Exclude = true)]
    public class RTSPOutputVM : ObservableObject, ISetting, IId
    {
        /// <summary>
        /// StartCmd picks from these on each run; an empty sequence makes its First call throw.
        /// </summary>
        private readonly IEnumerable<IPreviewInput> inputs;
        private readonly VideoScalingService scaler;

        private RelayCommand copyCmd;
        private string encoder = "h264";
        private double framerate = 30;
        private bool isErrorState;
        private bool isRestartOnOpen;
        /// <summary>
        /// Null until the first start; after that the commands set it to true or false.
        /// </summary>
        private bool? isStarted;
        private int port = 5008;
        private Size resolution = new(720, 480);
        private IPreviewInput scaledInput;
        private RelayCommand startCmd;
        private RelayCommand stopCmd;
        private string streamAddress;

        private IPreviewInput streamingInput;
        private bool userStarted;
        private MWriterClass writer;

        /// <summary>
        /// The copy that the settings store reads back.
        /// </summary>
        [JsonConstructor]
        private RTSPOutputVM()
        {
        }

        public RTSPOutputVM(IEnumerable<IPreviewInput> inputs, VideoScalingService scaler)
        {
            this.inputs = inputs;
            this.scaler = scaler;
            Encoders = new[] { "h264", "mpeg4" };
            // Unicast addresses of all interfaces are kept only when their AddressFamily is
            // InterNetwork, so IPv6 addresses are dropped.
            IPAddresses = NetworkInterface.GetAllNetworkInterfaces()
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Select(a => a.Address)
                .Where(a => a.AddressFamily == AddressFamily.InterNetwork)
                .ToList();
            // Null when no interface has an IPv4 address; the URL's host is then empty.
            IPAddress = IPAddresses.FirstOrDefault();
        }

        /// <summary>
        /// Commands, address lists and encoder choices are runtime state and are kept out of the
        /// saved JSON.
        /// </summary>
        /// <summary>
        /// Serves the first started input, scaled, over RTSP on the chosen local address.
        /// </summary>
        [JsonIgnore]
        public RelayCommand StartCmd => startCmd ??= new RelayCommand(() =>
        {
            // Inputs whose IsStarted is null or false are skipped; if none is started, the first
            // input is used.
            streamingInput = inputs.FirstOrDefault(i => i.IsStarted == true) ?? inputs.First();
            streamAddress = $"rtsp://{IPAddress}:{port}/{Id}";
            writer = new MWriterClass();
            writer.ConfigSet("format", "rtsp", out var attributes);
            // The codec and the URL are added to the attributes that ConfigSet returned for the
            // rtsp format, before ObjectStart runs.
            writer.ConfigSetValue(attributes, "video", encoder, out _);
            writer.ConfigSetValue(attributes, "url", streamAddress, out _);
            // The writer gets the scaled input, so the stream runs at Resolution and Framerate:
            // 720x480 at 30 by default.
            writer.ObjectStart(scaler.Scale(streamingInput, resolution, framerate));
            userStarted = true;
            isStarted = true;
            // The fields were written directly, so the view is told here by hand.
            RaisePropertyChanged(nameof(StreamAddress));
            RaisePropertyChanged(nameof(IsStarted));
        });

        [JsonIgnore]
        public Size Resolution => resolution;

        [JsonIgnore]
        public IPAddress IPAddress { get; set; }

        [JsonIgnore]
        public RelayCommand CopyCmd => copyCmd ??= new RelayCommand(() => System.Windows.Clipboard.SetText(streamAddress));

        [JsonIgnore]
        public IEnumerable<string> Encoders { get; }

        [PrimaryKey]
        public int Id { get; set; }


        [JsonIgnore]
        public double Framerate => framerate;

        [JsonIgnore]
        public RelayCommand StopCmd => stopCmd ??= new RelayCommand(() =>
        {
            // StreamAddress is left as it was, so CopyCmd still copies the last URL.
            writer.ObjectClose();
            userStarted = false;
            isStarted = false;
            RaisePropertyChanged(nameof(IsStarted));
        });
        public bool? IsStarted => isStarted;


        [JsonIgnore] public string Encoder => encoder;
        [JsonIgnore]
        public List<IPAddress> IPAddresses { get; }

        public string StreamAddress => streamAddress;

        public bool IsRestartOnOpen => isRestartOnOpen;
    }
}
