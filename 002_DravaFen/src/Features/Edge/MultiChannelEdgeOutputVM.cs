/*
 * Starts and stops the Edge outputs of several channels together. Start takes a snapshot of the
 * outputs in use and runs each one's StartCmd. Stop runs StopCmd on that snapshot joined with the
 * outputs in use now. Both update IsStreaming.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace DravaFen.Features.Edge
{
    public class MultiChannelEdgeOutputVM : ObservableObject
    {
        private readonly IEnumerable<EdgeOutputVM> outputVMs;
        private IEnumerable<EdgeOutputVM> started = [];
        private bool isStreaming;
        private RelayCommand startCmd;
        private RelayCommand stopCmd;

        /// <summary>
        /// The commands start and stop the outputs in use, Stop also those its Start started; EdgeOutputs
        /// holds every channel's output.
        /// </summary>
        public MultiChannelEdgeOutputVM(List<EdgeOutputVM> edgeOutputs, IEnumerable<EdgeOutputVM> outputsInUse)
        {
            EdgeOutputs = edgeOutputs;
            outputVMs = outputsInUse;
        }

        public List<EdgeOutputVM> EdgeOutputs { get; }

        public RelayCommand StopCmd
        {
            get
            {
                return stopCmd ??= new RelayCommand(() =>
                {
                    // Union stops each output once even if it is in both sets; with {A, B} started
                    // and {B, C} in use now, A, B and C are stopped.
                    foreach (var output in started.Union(outputVMs)) output.StopCmd.Execute(null);
                    isStreaming = false;
                    RaisePropertyChanged(nameof(IsStreaming));
                });
            }
        }

        public bool IsStreaming => isStreaming;

        public RelayCommand StartCmd
        {
            get
            {
                return startCmd ??= new RelayCommand(() =>
                {
                    // Every output in use needs an input before any of them starts; with no
                    // outputs in use the check passes and IsStreaming still becomes true.
                    if (!outputVMs.All(o => o.SelectedInput != null))
                    {
                        MessageBox.Show("Input must be selected", "Northwind Edge.BM", MessageBoxButton.OK);
                        return;
                    }
                    Start();
                });
            }
        }

        /// <summary>
        /// Starts every output, once each has an input.
        /// </summary>
        internal void Start()
        {
            // ToArray fixes the set as it is now, so later changes to the outputs in use don't
            // change what Stop treats as started.
            foreach (var output in started = outputVMs.ToArray()) output.StartCmd.Execute(null);
            isStreaming = true;
            RaisePropertyChanged(nameof(IsStreaming));
        }
    }
}
