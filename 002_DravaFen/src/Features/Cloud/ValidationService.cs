using System;
using System.Net.NetworkInformation;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.Standard.Models;
using DravaFen.ViewModels;

namespace DravaFen.Features.Cloud
{
    /// <summary>
    /// Validates access against the validation server and reports the outcome through Validated.
    /// </summary>
    public class ValidationService : ObservableObject
    {
        private readonly Uri validationServer;
        private bool? isValid;
        private bool isValidating;
        private StreamCheck streamCheck;
        private RelayCommand validateCmd;
        private EventHandler<ValidationResult> validated;

        public RelayCommand ValidateCmd { get; }

        /// <summary>
        /// Validation is disabled while one is running, so two validations are not started
        /// together.
        /// </summary>
        private bool CanExecuteCommand()
        {
            return !IsValidating;
        }

        public event EventHandler<ValidationResult> Validated;

        public bool IsValidating => isValidating;

        public bool? IsValid => isValid;
    }
}
