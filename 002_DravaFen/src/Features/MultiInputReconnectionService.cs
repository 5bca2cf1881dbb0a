/*
 * Gathers the reconnection state of several inputs into one view model. Each
 * InputReconnectionService reports through its IsReconnectingChanged event or its input's
 * Connected event. Update runs through the dispatcher and keeps one ReconnectingInputs entry for
 * each service that last reported it was reconnecting. IsReconnecting is true while that
 * collection has entries. When it turns true, a one-shot timer starts that shows the additional
 * help after AdditionalHelpDelay milliseconds; when it turns false, the timer stops and the help
 * hides. StopCmd stops every listed input, and Close stops every injected input, listed or not.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.WPF.Features.Eventing.Services;
using SoldeNia.WPF.Shared.Dispatch;
using DravaFen.Features.Reconnection;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Timers;
using Timer = System.Timers.Timer;
using System.Windows.Threading;

namespace DravaFen.Features
{
    public class MultiInputReconnectionService : GalaSoft.MvvmLight.ObservableObject
    {
        private readonly IDispatcher dispatcher;
        /// <summary>
        /// The constructor subscribes to every service here, and Close stops each one, including
        /// those not currently reconnecting.
        /// </summary>
        private readonly IEnumerable<InputReconnectionService> inputReconnectionServices;

        /// <summary>
        /// AutoReset is false, so the timer fires once per start. Update starts it when
        /// IsReconnecting turns true and stops it when it turns false.
        /// </summary>
        private Timer additionalHelpTimer;
        private bool isReconnecting = false;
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

        /// <summary>
        /// How long the inputs reconnect before the extra help shows.
        /// </summary>
        private const double AdditionalHelpDelay = 30000;

        public MultiInputReconnectionService(IEnumerable<InputReconnectionService> inputReconnectionServices, IDispatcher dispatcher)
        {
            this.inputReconnectionServices = inputReconnectionServices;
            this.dispatcher = dispatcher;
            ReconnectingInputs = new ObservableCollection<InputReconnectionService>();
            StopCmd = new RelayCommand(Stop, CanStop);
            ToggleAdditionalHelpCmd = new RelayCommand<bool>(ToggleAdditionalHelp);
            additionalHelpTimer = new Timer(AdditionalHelpDelay) { AutoReset = false };
            // Elapsed runs on a timer thread, so the change goes through the dispatcher. It passes
            // isReconnecting rather than true, so the help stays hidden if reconnection ended just
            // before the timer fired.
            additionalHelpTimer.Elapsed += (s, e) => dispatcher.Invoke(() => Set(ref showAdditionalHelp, isReconnecting, nameof(ShowAdditionalHelp)));
            foreach (var service in inputReconnectionServices)
            {
                // Each lambda captures this loop's service, so every handler updates its own
                // entry. An input that reports Connected counts as no longer reconnecting.
                service.IsReconnectingChanged += (s, reconnecting) => Update(service, reconnecting);
                service.Input.Connected += (s, e) => Update(service, false);
            }
        }

        /// <summary>
        /// Ends every reconnection, as the program closes.
        /// </summary>
        public void Close()
        {
            additionalHelpTimer.Dispose();
            foreach (var service in inputReconnectionServices) service.StopCmd.Execute(null);
        }

        /// <summary>
        /// Adds or removes the service, then recomputes IsReconnecting. The timer is started or
        /// stopped only when that value actually changes, because Set returns true only then.
        /// Example: input A starts reconnecting, which flips IsReconnecting to true and starts the
        /// 30 s timer. Input B then starts too, IsReconnecting stays true, the method returns
        /// early, and A's countdown is not restarted.
        /// </summary>
        private void Update(InputReconnectionService service, bool reconnecting) => dispatcher.Invoke(() =>
        {
            // Removing an absent service does nothing, and Contains keeps duplicates out, so
            // repeated reports of the same state change nothing.
            if (!reconnecting) ReconnectingInputs.Remove(service);
            else if (!ReconnectingInputs.Contains(service)) ReconnectingInputs.Add(service);
            if (!Set(ref isReconnecting, ReconnectingInputs.Count > 0, nameof(IsReconnecting))) return;
            if (isReconnecting) additionalHelpTimer.Start();
            else
            {
                additionalHelpTimer.Stop();
                Set(ref showAdditionalHelp, false, nameof(ShowAdditionalHelp));
            }
        });

        private void Stop()
        {
            // IsStopExecuting stays true while the loop runs, which makes CanStop return false.
            Set(ref isStopExecuting, true, nameof(IsStopExecuting));
            // ToList takes a snapshot because Update removes entries from ReconnectingInputs
            // during the loop. Iterating the live collection would throw once it is modified.
            foreach (var service in ReconnectingInputs.ToList())
            {
                service.StopCmd.Execute(null);
                // The entry is removed here directly, without waiting for the service to report
                // its own state change.
                Update(service, false);
            }
            Set(ref isStopExecuting, false, nameof(IsStopExecuting));
        }

        private bool CanStop() => !IsStopExecuting;
        private void ToggleAdditionalHelp(bool isMinimized)
        {
            IsAdditionalHelpMinimized = isMinimized;
        }
    }
}
