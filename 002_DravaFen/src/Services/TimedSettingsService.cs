using SoldeNia.Core.Desktop.Services;
using SoldeNia.WPF.Infrastructure.Settings;
using DravaFen.Features.Cloud;
using DravaFen.Features.Cloud.Models;
using DravaFen.Features.Server;
using DravaFen.MediaCaptureWizard;
using DravaFen.Support.Utilities;
using DravaFen.ViewModels;
using SymeBex.Overlay.ViewModels;
using SymeBex.Shared.Services;
using SymeBex.Shared.ViewModels;
using SymeBex.FenreRia.ViewModels;
using System;
using System.Text.Json.Serialization;
using System.Timers;

namespace DravaFen.Services
{
    public partial class TimedSettingsService
    {
        /// <summary>
        /// The settings store that Save writes to.
        /// </summary>
        private readonly ICRUD settingsCrud;
        private SettingsService settings;
        public event EventHandler? SettingsLoaded;

        /// <summary>
        /// Every timer tick saves, so changes persist without an explicit save action.
        /// </summary>
        private void OnSaveTimerElapsed(object sender, ElapsedEventArgs e)
        {
            Save();
        }

        /// <summary>
        /// Raised with a message when loaded settings cannot be applied.
        /// </summary>
        public event EventHandler<string>? ApplySettingsError;
    }
}
