using CommunityToolkit.Mvvm.ComponentModel;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.WPF.Features.Eventing.Services;
using SoldeNia.WPF.Shared.Dispatch;
using DravaFen.Features.Reconnection;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Timers;
using Timer = System.Timers.Timer;
using System.Windows.Threading;

namespace DravaFen.Features
{
    /// <summary>
    /// Collects the per-input reconnection services into one status and a single stop command.
    /// </summary>
    public class MultiInputReconnectionService : GalaSoft.MvvmLight.ObservableObject
    {
        private readonly IDispatcher dispatcher;
        private readonly IEnumerable<InputReconnectionService> inputReconnectionServices;

        /// <summary>
        /// Drives when the extra help panel is shown during a long reconnect.
        /// </summary>
        private Timer additionalHelpTimer;
        private bool isReconnecting = false;
        /// <summary>
        /// Guards the stop command: CanStop is false while a stop is running, so it cannot be
        /// started twice.
        /// </summary>
        private bool isStopExecuting = false;
        private bool showAdditionalHelp = false;

        private bool isAdditionalHelpMinimized = false;
        private RelayCommand? stopCmd;
        private RelayCommand<bool>? toggleAdditionalHelpCmd;

        public bool IsReconnecting { get => isReconnecting; }
        public ObservableCollection<InputReconnectionService> ReconnectingInputs { get; }
        public bool IsAdditionalHelpMinimized { get => isAdditionalHelpMinimized; set => Set(ref isAdditionalHelpMinimized, value); }
        public RelayCommand<bool> ToggleAdditionalHelpCmd { get; }
        public bool IsStopExecuting { get => isStopExecuting; }
        public bool ShowAdditionalHelp { get => showAdditionalHelp; }
        public RelayCommand StopCmd { get; }

        private bool CanStop() => !IsStopExecuting;
        /// <summary>
        /// Bound command argument sets the minimized state directly rather than toggling it.
        /// </summary>
        private void ToggleAdditionalHelp(bool isMinimized)
        {
            IsAdditionalHelpMinimized = isMinimized;
        }
    }
}
