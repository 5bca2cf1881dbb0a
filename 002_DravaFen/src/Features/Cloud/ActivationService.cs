using System;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Windows;
using SoldeNia.Standard.Models;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.WPF.Shared.Dialogs;
using DravaFen.ViewModels;

namespace DravaFen.Features.Cloud
{
    /// <summary>
    /// Activates access against the activation server and reports the outcome through Activated.
    /// </summary>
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

        public bool? IsActivated => isActivated;

        /// <summary>
        /// Activation is blocked while one is already in progress, so requests never overlap
        /// through this command.
        /// </summary>
        private bool CanExecuteSave()
        {
            return !IsActivating;
        }

        public bool IsActivating => isActivating;

        public event EventHandler<ActivationResult> Activated;

        public string ActivationCode => activationCode;

        public RelayCommand ActivateCmd { get; }
    }
}
