/*
 * Activates this machine with a remote activation server and reports the outcome to the UI.
 * ActivateAsync posts the activation code, the number of activations asked for and the machine
 * name. It then sets IsActivated and raises Activated with the same result. ActivateCmd runs
 * ActivateAsync and shows its result in a dialog, and it is disabled while IsActivating is true.
 */
using System;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Http.Json;
using System.Windows;
using SoldeNia.Standard.Models;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.WPF.Shared.Dialogs;
using DravaFen.ViewModels;

namespace DravaFen.Features.Cloud
{
    public class ActivationService : ObservableObject
    {
        private readonly Uri activationServer;
        private readonly IDialogService dialogService;
        private readonly int numberOfActivations;
        private readonly StreamCheck streamCheck;
        private RelayCommand activateCmd;
        private string activationCode;
        private bool? isActivated;
        private bool isActivating;
        private EventHandler<ActivationResult> activated;
        /// <summary>
        /// One client shared by every instance, so requests reuse its connections instead of
        /// opening a client per activation.
        /// </summary>
        private static readonly HttpClient Http = new();

        /// <param name="numberOfActivations">How many activations (channels) this machine asks for.</param>
        public ActivationService(Uri activationServer, IDialogService dialogService, int numberOfActivations, StreamCheck streamCheck)
        {
            this.activationServer = activationServer;
            this.dialogService = dialogService;
            this.numberOfActivations = numberOfActivations;
            this.streamCheck = streamCheck;
            // The lambda is async void, so the command returns before the request finishes; the
            // outcome appears only when the dialog opens.
            ActivateCmd = new RelayCommand(async () => ShowOutcome(await ActivateAsync()), CanExecuteSave);
        }

        /// <summary>
        /// Sends the activation code to the activation server; IsActivated and Activated carry its
        /// answer.
        /// </summary>
        public async Task<ActivationResult> ActivateAsync()
        {
            Set(nameof(IsActivating), ref isActivating, true);
            ActivationResult result;
            // Without a network no request is made; the result has IsActivated false and the
            // message No network.
            if (!streamCheck.HasNetwork)
            {
                result = new ActivationResult { StatusMessage = "No network" };
            }
            else
            {
                // The address resolves relative to activationServer. A base ending in a slash gets
                // activate added after its last segment, while a base without that slash has its
                // last segment replaced. Only HttpRequestException is turned into a result here.
                try
                {
                    using HttpResponseMessage response = await Http.PostAsJsonAsync(new Uri(activationServer, "activate"), new { Code = activationCode, Activations = numberOfActivations, Client = Environment.MachineName });
                    // Any 2xx status counts as activated; the response body, whatever the status,
                    // becomes the message shown to the user.
                    result = new ActivationResult { IsActivated = response.IsSuccessStatusCode, StatusMessage = await response.Content.ReadAsStringAsync() };
                }
                catch (HttpRequestException e)
                {
                    result = new ActivationResult { StatusMessage = e.Message };
                }
            }

            // IsActivated is set before IsActivating is cleared and before Activated is raised, so
            // handlers see the final state.
            Set(nameof(IsActivated), ref isActivated, (bool?)result.IsActivated);
            Set(nameof(IsActivating), ref isActivating, false);
            Activated?.Invoke(this, result);
            return result;
        }

        private void ShowOutcome(ActivationResult result)
        {
            dialogService.ShowDialog(result.StatusMessage, result.IsActivated ? "Activated" : "Activation failed", MessageBoxButton.OK);
        }

        public bool? IsActivated => isActivated;

        private bool CanExecuteSave()
        {
            return !IsActivating;
        }

        public bool IsActivating => isActivating;

        public event EventHandler<ActivationResult> Activated;

        public string ActivationCode { get => activationCode; set => Set(ref activationCode, value); }

        public RelayCommand ActivateCmd { get; }
    }
}
