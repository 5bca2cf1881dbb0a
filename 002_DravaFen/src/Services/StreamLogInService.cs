/*
 * Tracks the stream login state. A successful activation starts a validation whose task is not
 * awaited. Each Validated result sets IsValidated and marks validation complete. A valid result
 * also stores its status message as GroupId and raises LoggedIn with it. The three state
 * properties are read-only and raise change notification only from OnValidated.
 */
using GalaSoft.MvvmLight;
using SoldeNia.Core.Desktop.IOC;
using SoldeNia.Core.Features.MAPI;
using SoldeNia.Standard.Models;
using DravaFen.Features.Cloud;
using System;
using System.Collections.Generic;

namespace DravaFen.Services
{
    public class StreamLogInService : GalaSoft.MvvmLight.ObservableObject
    {
        private readonly ActivationService activationService;
        private readonly SimpleIoc ioc;
        private readonly MAPIService managementService = new();
        private readonly int numberOfChannels;
        private readonly StreamCheck streamCheck;
        private readonly List<StreamClientInfo> streamClientRepo;
        private readonly ValidationService validationService;
        private string? groupId = null;
        private bool isValidated = false;
        private bool isValidationComplete = false;

        /// <summary>
        /// An activation that succeeds is followed by a validation; each validation's answer sets
        /// the login.
        /// </summary>
        public StreamLogInService(ActivationService activationService, ValidationService validationService)
        {
            this.activationService = activationService;
            this.validationService = validationService;
            activationService.Activated += (s, result) =>
            {
                if (result.IsActivated)
                {
                    // The discard drops the task, so the handler returns at once and the result
                    // arrives later through Validated.
                    _ = validationService.ValidateAsync();
                }
            };
            validationService.Validated += OnValidated;
        }

        /// <summary>
        /// A validation server that accepts the login names the group it belongs to.
        /// </summary>
        private void OnValidated(object sender, ValidationResult result)
        {
            isValidated = result.IsValid;
            isValidationComplete = true;
            // An invalid result clears GroupId, so a failure after a success leaves no group
            // behind. IsValidationComplete stays true from the first result on.
            groupId = result.IsValid ? result.StatusMessage : null;
            RaisePropertyChanged(nameof(IsValidated));
            RaisePropertyChanged(nameof(IsValidationComplete));
            RaisePropertyChanged(nameof(GroupId));
            if (result.IsValid)
            {
                LoggedIn?.Invoke(this, groupId);
            }
        }

        public bool IsValidated { get => isValidated; }
        public string? GroupId { get => groupId; }
        
        public event EventHandler<string>? LoggedIn;
        public bool IsValidationComplete { get => isValidationComplete; }
    }
}
