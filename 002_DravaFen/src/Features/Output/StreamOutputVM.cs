/*
 * View model over a StreamOutput. It exposes the inputs, the outputs, the selected output and the
 * started state for binding, plus start and stop commands that launch the model's async calls
 * without awaiting them. Selection and started state are pushed from the model's events into
 * observable properties.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.WPF.Shared.Dispatch;
using DravaFen.Services;
using SymeBex.DVR.Models;
using SymeBex.DVR.ViewModels;
using System.Collections.Generic;

namespace DravaFen.Features.Output
{
    public class StreamOutputVM : GalaSoft.MvvmLight.ObservableObject
    {
        private readonly StreamOutput streamOutput;
        private bool isStarted;
        private object selectedOutput;
        private GalaSoft.MvvmLight.CommandWpf.RelayCommand startCmd;
        private GalaSoft.MvvmLight.CommandWpf.RelayCommand stopCmd;

        public StreamOutputVM(StreamOutput streamOutput)
        {
            this.streamOutput = streamOutput;
            Inputs = streamOutput.Inputs;
            Outputs = streamOutput.Outputs;
            selectedOutput = streamOutput.SelectedOutput;
            streamOutput.SelectedOutputChanged += StreamOutput_SelectedOutputChanged;
            streamOutput.IsStartedChanged += StreamOutput_IsStartedChanged;
        }

        private void StreamOutput_SelectedOutputChanged(object sender, object e)
        {
            SelectedOutput = e;
        }

        /// <summary>
        /// Created on first access and then reused; the task is discarded, so exceptions from
        /// StartAsync do not reach the command.
        /// </summary>
        public GalaSoft.MvvmLight.CommandWpf.RelayCommand StartCmd => startCmd ??= new GalaSoft.MvvmLight.CommandWpf.RelayCommand(() => _ = streamOutput.StartAsync());
        public object SelectedOutput { get => selectedOutput; private set => Set(ref selectedOutput, value); }
        /// <summary>
        /// Built lazily like StartCmd; StopAsync's task is discarded the same way.
        /// </summary>
        public GalaSoft.MvvmLight.CommandWpf.RelayCommand StopCmd => stopCmd ??= new GalaSoft.MvvmLight.CommandWpf.RelayCommand(() => _ = streamOutput.StopAsync());
        public System.Collections.Generic.IEnumerable<object> Inputs { get; }
        private void StreamOutput_IsStartedChanged(object sender, bool e)
        {
            // Set raises PropertyChanged only when the value changes.
            IsStarted = e;
        }

        public bool IsStarted { get => isStarted; private set => Set(ref isStarted, value); }
        public System.Collections.Generic.IEnumerable<object> Outputs { get; }
    }
}
