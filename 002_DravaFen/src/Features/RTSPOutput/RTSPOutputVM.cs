using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using MPLATFORMLib;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.Dialogs;
using SoldeNia.WPF.Shared.Unsorted;
using SymeBex.DVR.Services;
using SymeBex.FenreRia.Services;
using SymeBex.FenreRia.Extensions;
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
    /// <summary>
    /// View model for the network video output, persisted as a setting keyed by Id; defaults are
    /// the h264 encoder, 30 fps, port 5008 and 720x480.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class RTSPOutputVM : ObservableObject, ISetting, IId
    {
        private readonly IEnumerable<IPreviewInput> inputs;
        private readonly VideoScalingService scaler;

        private RelayCommand copyCmd;
        private string encoder = "h264";
        private double framerate = 30;
        private bool isErrorState;
        private bool isRestartOnOpen;
        /// <summary>
        /// Nullable so that "not yet started or stopped" can be told apart from an explicit false.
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
        /// Commands, address lists and encoder choices are runtime state and are kept out of the
        /// saved JSON.
        /// </summary>
        [JsonIgnore]
        public RelayCommand StartCmd { get; }

        [JsonIgnore]
        public Size Resolution => resolution;

        [JsonIgnore]
        public IPAddress IPAddress { get; set; }

        [JsonIgnore]
        public RelayCommand CopyCmd { get; }

        [JsonIgnore]
        public IEnumerable<string> Encoders { get; }

        [PrimaryKey]
        public int Id { get; set; }


        [JsonIgnore]
        public double Framerate => framerate;

        [JsonIgnore]
        public RelayCommand StopCmd { get; }
        /// <summary>
        /// Persisted without JsonIgnore, unlike the commands, so the last started state is stored
        /// with the setting.
        /// </summary>
        public bool? IsStarted => isStarted;


        [JsonIgnore] public string Encoder => encoder;
        [JsonIgnore]
        public List<IPAddress> IPAddresses { get; }

        /// <summary>
        /// The stream address and the restart flag are both serialized with the setting.
        /// </summary>
        public string StreamAddress => streamAddress;

        public bool IsRestartOnOpen => isRestartOnOpen;
    }
}
