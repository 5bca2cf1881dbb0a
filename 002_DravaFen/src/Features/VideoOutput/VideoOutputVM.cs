using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using MPLATFORMLib;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.Dialogs;
using SoldeNia.WPF.Shared.Unsorted;
using DravaFen.Models;
using DravaFen.Services;
using SymeBex.FenreRia;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia.ViewModels;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace DravaFen.Features.VideoOutput
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public class VideoOutputVM : ObservableObject, ISetting, IId
    {
        private readonly IDialogService dialogService;
        private readonly SymeBex.FenreRia.Models.SoldeNiaPreview preview;
        /// <summary>
        /// MPlatform renderer that drives the video card output.
        /// </summary>
        private readonly MRendererClass renderer;
        /// <summary>
        /// Input and output formats both default to NTSC until chosen.
        /// </summary>
        private eMVideoFormat inputFormat = eMVideoFormat.eVidFormatNTSC;
        private bool isStarted = false;
        /// <summary>
        /// Empty string means no output device has been chosen yet.
        /// </summary>
        private string? output = "";
        private RelayCommand? startCmd;
        private RelayCommand? stopCmd;
        private eMVideoFormat videoFormat = eMVideoFormat.eVidFormatNTSC;
        public eMVideoFormat InputFormat { get => inputFormat; }
        [PrimaryKey] public int Id { get; set; }
        public string? Output { get => output; }
        /// <summary>
        /// The format list and available outputs are JsonIgnore, so they come from the hardware and
        /// are never saved.
        /// </summary>
        [JsonIgnore] public IEnumerable<eMVideoFormat> VideoFormats { get; }
        [JsonIgnore] public RelayCommand StopCmd { get; }
        [JsonIgnore] public RelayCommand StartCmd { get; }
        public eMVideoFormat VideoFormat { get => videoFormat;}
        public bool IsStarted { get => isStarted; }
        [JsonIgnore] public IEnumerable<string> Outputs { get; }
    }
}
