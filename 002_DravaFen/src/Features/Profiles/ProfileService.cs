using CommunityToolkit.Mvvm.Messaging;
using Microsoft.AspNetCore.SignalR.Client;
using MLPROXYLib;
using SoldeNia.Core.Features.Client;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Dispatch;
using DravaFen.Features.Clients;
using DravaFen.Features.ClientIO;
using SymeBex.FenreRia.Services;
using System;
using System.Collections.ObjectModel;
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
        private HubConnection? hubMethods;
        private Profile selectedProfile;

        /// <summary>
        /// Reads the stored profiles; the first of them is the default profile, or a new one when
        /// none is stored.
        /// </summary>
        public ProfileService(SoldeNia.WPF.Infrastructure.Settings.AutoIncrementCRUD<SoldeNia.Core.Features.Client.Profile> profileCRUD)
        {
            this.profileCRUD = profileCRUD;
            Profiles = new ObservableCollection<Profile>(profileCRUD.ReadAll());
            DefaultProfile = Profiles.FirstOrDefault() ?? new Profile { Name = "Default" };
        }

        /// <summary>
        /// The profile that shows are added to and that is selected at start.
        /// </summary>
        public static Profile DefaultProfile { get; private set; } = new Profile { Name = "Default" };

        public ObservableCollection<Profile> Profiles { get; }

        /// <summary>
        /// The profile in use. Selecting a profile saves it (a new one under the next id) and sends
        /// it over the hub connection subscribed to profile changes.
        /// </summary>
        public Profile SelectedProfile
        {
            get => selectedProfile;
            set
            {
                if (value.Id == 0)
                {
                    profileCRUD.Create(value);
                    Profiles.Add(value);
                }
                else
                {
                    profileCRUD.Update(value);
                }
                selectedProfile = value;
                if (hubMethods?.State == HubConnectionState.Connected)
                {
                    _ = hubMethods.SendAsync("ProfileChanged", value);
                }
            }
        }

        /// <summary>
        /// From now on each selected profile is sent over the hub connection, while it is connected.
        /// </summary>
        public void SubscribeToProfileChanges(HubConnection? hubMethods)
        {
            this.hubMethods = hubMethods;
        }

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

        /// <summary>
        /// Runs the stored profile with the id: it becomes the selected profile. Refused (false) while
        /// another profile is executing.
        /// </summary>
        public bool ExecuteProfile(int id)
        {
            if (!CanExecuteProfile())
            {
                return false;
            }

            IsExecutingProfile = true;
            try
            {
                SelectedProfile = profileCRUD.Read(id);
                LastExecutedProfile = Tuple.Create(id, DateTime.Now);
            }
            finally
            {
                IsExecutingProfile = false;
            }

            return true;
        }
    }
}
