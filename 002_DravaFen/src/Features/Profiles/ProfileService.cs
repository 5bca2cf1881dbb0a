using CommunityToolkit.Mvvm.Messaging;
using MLPROXYLib;
using SoldeNia.Core.Features.Client;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Dispatch;
using DravaFen.Features.Clients;
using DravaFen.Features.ClientIO;
using SymeBex.FenreRia.Services;
using System;
using System.Text.Json;

namespace DravaFen.Features.Profiles
{
    /// <summary>
    /// Runs stored channel profiles. It reports progress and blocks a second profile from starting
    /// while one is still running.
    /// </summary>
    public class ProfileService
    {
        private readonly DravaFen.Features.Clients.ChannelService channelService;
        private readonly int numberOfChannels;
        private readonly SoldeNia.WPF.Infrastructure.Settings.AutoIncrementCRUD<SoldeNia.Core.Features.Client.Profile> profileCRUD;
        private readonly SymeBex.FenreRia.Services.ProgressService progressService;

        /// <summary>
        /// Holds the profile number and the time it was run. It stays null until the first profile
        /// runs.
        /// </summary>
        public System.Tuple<int, System.DateTime> LastExecutedProfile { get; private set; }
        public bool IsExecutingProfile { get; private set; }

        /// <summary>
        /// Used as the command's can-execute test, so the run command is disabled while a profile
        /// is executing.
        /// </summary>
        private bool CanExecuteProfile()
        {
            return !IsExecutingProfile;
        }
    }
}
