/*
 * Asks a validation server whether this machine may stream, posting only the machine name, and
 * publishes the answer through IsValid and the Validated event. ValidateCmd runs ValidateAsync and
 * is disabled while IsValidating is true. Cancel cancels the shared token that every request
 * carries. A cancelled request leaves IsValid and Validated untouched and returns null.
 */
using System;
using System.Net.NetworkInformation;
using GalaSoft.MvvmLight;
using System.Net.Http;
using System.Net.Http.Json;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.Standard.Models;
using DravaFen.ViewModels;

namespace DravaFen.Features.Cloud
{
    public class ValidationService : ObservableObject
    {
        private readonly Uri validationServer;
        private bool? isValid;
        private bool isValidating;
        private StreamCheck streamCheck;
        private RelayCommand validateCmd;
        private EventHandler<ValidationResult> validated;
        private static readonly HttpClient Http = new();
        /// <summary>
        /// Created once and never replaced, so after Cancel every later ValidateAsync is cancelled
        /// as well and returns null.
        /// </summary>
        private CancellationTokenSource cancellation = new();

        public ValidationService(Uri validationServer, StreamCheck streamCheck)
        {
            this.validationServer = validationServer;
            this.streamCheck = streamCheck;
            ValidateCmd = new RelayCommand(async () => await ValidateAsync(), CanExecuteCommand);
        }

        /// <summary>
        /// Asks the validation server whether this client may stream; IsValid and Validated carry
        /// its answer. A cancelled validation reports nothing.
        /// </summary>
        public async Task<ValidationResult> ValidateAsync()
        {
            Set(nameof(IsValidating), ref isValidating, true);
            ValidationResult result = null;
            if (!streamCheck.HasNetwork)
            {
                // No request is made without a network; IsValid becomes false and the message is
                // No network.
                result = new ValidationResult { StatusMessage = "No network" };
            }
            else
            {
                try
                {
                    using HttpResponseMessage response = await Http.PostAsJsonAsync(new Uri(validationServer, "validate"), new { Client = Environment.MachineName }, cancellation.Token);
                    // Any 2xx status counts as valid and the body becomes the message; reading the
                    // body does not use the token.
                    result = new ValidationResult { IsValid = response.IsSuccessStatusCode, StatusMessage = await response.Content.ReadAsStringAsync() };
                }
                catch (HttpRequestException e)
                {
                    result = new ValidationResult { StatusMessage = e.Message };
                }
                catch (OperationCanceledException)
                {
                }
            }

            // IsValidating is cleared on every path, including cancellation, so the command is
            // enabled again.
            Set(nameof(IsValidating), ref isValidating, false);
            // result is null only when the request was cancelled.
            if (result is not null)
            {
                Set(nameof(IsValid), ref isValid, (bool?)result.IsValid);
                Validated?.Invoke(this, result);
            }
            return result;
        }

        /// <summary>
        /// Stops a validation under way, such as when the program closes.
        /// </summary>
        public void Cancel()
        {
            cancellation.Cancel();
        }

        public RelayCommand ValidateCmd { get; }

        private bool CanExecuteCommand()
        {
            return !IsValidating;
        }

        public event EventHandler<ValidationResult> Validated;

        public bool IsValidating => isValidating;

        public bool? IsValid => isValid;
    }
}
