/*
 * Settings-backed view model that plays a channel's preview out through a renderer device. The
 * user picks an output device from Outputs and picks input and output video formats. StartCmd
 * applies the formats and the device to the renderer and starts it on the preview; StopCmd closes
 * it. The format and output choices are stored with the settings under Id. The renderer, format
 * list and device list are built only by the constructor that takes a preview.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using MPLATFORMLib;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.Dialogs;
using SoldeNia.WPF.Shared.Unsorted;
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
        private readonly MRendererClass renderer;
        /// <summary>
        /// Both formats start as NTSC until a saved value or the user replaces them.
        /// </summary>
        private eMVideoFormat inputFormat = eMVideoFormat.eVidFormatNTSC;
        private bool isStarted = false;
        private string? output = "";
        private RelayCommand? startCmd;
        private RelayCommand? stopCmd;
        private eMVideoFormat videoFormat = eMVideoFormat.eVidFormatNTSC;

        /// <summary>
        /// The copy that the settings store reads back.
        /// </summary>
        [JsonConstructor]
        private VideoOutputVM()
        {
        }

        public VideoOutputVM(SymeBex.FenreRia.Models.SoldeNiaPreview preview, IDialogService dialogService)
        {
            this.preview = preview;
            this.dialogService = dialogService;
            renderer = new MRendererClass();
            VideoFormats = Enum.GetValues<eMVideoFormat>();
            // Outputs holds the renderer's device names as read at construction and is not
            // refreshed afterwards.
            Outputs = VideoCardService.Outputs(renderer);
        }

        /// <summary>
        /// Plays the channel's preview out of the chosen card in the chosen formats.
        /// </summary>
        private void Start()
        {
            // FormatVideoSet takes its props by ref, which needs a variable, so each format goes
            // into its own local struct first.
            var input = new M_VID_PROPS { eVideoFormat = inputFormat };
            var format = new M_VID_PROPS { eVideoFormat = videoFormat };
            renderer.FormatVideoSet(eMFormatType.eMFT_Input, ref input);
            renderer.FormatVideoSet(eMFormatType.eMFT_Output, ref format);
            // The formats and the device are set before ObjectStart is called.
            renderer.DeviceSet("renderer", output, string.Empty);
            try
            {
                // A COMException from starting is shown in a dialog and leaves IsStarted false.
                // Other exception types are not caught here.
                renderer.ObjectStart(preview);
                Set(ref isStarted, true, nameof(IsStarted));
            }
            catch (System.Runtime.InteropServices.COMException e)
            {
                ShowError(e.Message);
            }
        }

        private void ShowError(string message)
        {
            dialogService.ShowDialog(message, "Video output", System.Windows.MessageBoxButton.OK);
        }
        public eMVideoFormat InputFormat { get => inputFormat; set => Set(ref inputFormat, value); }
        [PrimaryKey] public int Id { get; set; }
        public string? Output { get => output; set => Set(ref output, value); }
        [JsonIgnore] public IEnumerable<eMVideoFormat> VideoFormats { get; }
        /// <summary>
        /// The command is created on first use by ??=. Running it closes the renderer object and
        /// clears IsStarted.
        /// </summary>
        [JsonIgnore] public RelayCommand StopCmd => stopCmd ??= new RelayCommand(() => { renderer.ObjectClose(); Set(ref isStarted, false, nameof(IsStarted)); });
        [JsonIgnore] public RelayCommand StartCmd => startCmd ??= new RelayCommand(Start);
        public eMVideoFormat VideoFormat { get => videoFormat; set => Set(ref videoFormat, value); }
        public bool IsStarted { get => isStarted; }
        [JsonIgnore] public IEnumerable<string> Outputs { get; }
    }
}
