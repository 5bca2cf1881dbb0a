/*
 * View model for the sign-in panel. It relays SignInService's commands and state to the UI and
 * mirrors the stream log-in validation. The sign-in command runs SignInAsync with a callback that
 * shows the identity provider's instructions, then shows the result's status in the same
 * SignInMessage. Changes to sign-in state and to stream log-in are copied into backing fields
 * through the dispatcher, so bound properties are raised there.
 */
using CommunityToolkit.Mvvm.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Graph;
using SoldeNia.Core.Features.MAPI;
using SoldeNia.WPF.Shared.Dispatch;
using DravaFen.Services;
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace DravaFen.Features.MSAL
{
    public class SignInVM : GalaSoft.MvvmLight.ObservableObject
    {
        private readonly SoldeNia.WPF.Shared.Dispatch.IDispatcher dispatcher;
        private readonly SoldeNia.Core.Features.MAPI.MAPIService service;
        private readonly SignInService signInService;
        private readonly DravaFen.Services.StreamLogInService streamLogInService;
        private bool isSignedIn;
        private bool isStreamAuthenticated;
        private System.Tuple<string, string> selectedGroup;
        private GalaSoft.MvvmLight.CommandWpf.RelayCommand signInCmd;
        private GalaSoft.MvvmLight.CommandWpf.RelayCommand signOutCmd;
        private Microsoft.Graph.Models.User user;

        public GalaSoft.MvvmLight.CommandWpf.RelayCommand SignOutCmd { get; }
        public Microsoft.AspNetCore.SignalR.Client.HubConnection Hub { get; }
        public System.Collections.ObjectModel.ObservableCollection<System.Tuple<string, string>> Groups { get; }
        public bool IsSignedIn => isSignedIn;
        public System.Tuple<string, string> SelectedGroup => selectedGroup;
        public GalaSoft.MvvmLight.CommandWpf.RelayCommand SignInCmd { get; }
        public bool IsStreamAuthenticated => isStreamAuthenticated;
        public Microsoft.Graph.Models.User User => user;

        public SignInVM(SoldeNia.WPF.Shared.Dispatch.IDispatcher dispatcher, SoldeNia.Core.Features.MAPI.MAPIService service, SignInService signInService, DravaFen.Services.StreamLogInService streamLogInService)
        {
            this.dispatcher = dispatcher;
            this.service = service;
            this.signInService = signInService;
            this.streamLogInService = streamLogInService;
            Groups = new System.Collections.ObjectModel.ObservableCollection<System.Tuple<string, string>>();
            // Both the device-code instructions and the final status pass through here. The
            // dispatcher call lets the service invoke it from any thread, and the explicit name
            // makes Set raise PropertyChanged for SignInMessage.
            void ShowMessage(string message) => dispatcher.Invoke(() => Set(nameof(SignInMessage), ref signInMessage, message));
            // Failures of the kinds SignInService catches come back as a status that starts with
            // "Error:" and are shown the same way as a success.
            SignInCmd = new GalaSoft.MvvmLight.CommandWpf.RelayCommand(async () => ShowMessage((await signInService.SignInAsync(ShowMessage)).StatusMessage));
            // The view's sign-out is the service's own command, so signing out goes through
            // SignOutAsync and its IsSignedInChanged raise.
            SignOutCmd = signInService.LogoutCommand;
            // Handed on without waiting: the start's sign-in check raises this while the UI thread waits for it.
            signInService.IsSignedInChanged += (s, signedIn) => _ = Task.Run(() => dispatcher.Invoke(() =>
            {
                // User is read when the dispatched work runs, not when the event fired. Succeed,
                // Fail and SignOutAsync all set User before raising, so it matches the signed-in
                // flag.
                Set(nameof(User), ref user, signInService.User);
                Set(nameof(IsSignedIn), ref isSignedIn, signedIn);
            }));
            // Any property change on the stream log-in service refreshes IsStreamAuthenticated
            // from IsValidated; Set raises only when the value differs.
            streamLogInService.PropertyChanged += (s, e) => dispatcher.Invoke(() => Set(nameof(IsStreamAuthenticated), ref isStreamAuthenticated, streamLogInService.IsValidated));
        }

        /// <summary>
        /// The sign-in service, whose LogoutCommand signs out.
        /// </summary>
        public SignInService SignIn => signInService;

        /// <summary>
        /// What the identity provider asks the user to do to complete the sign-in, then the sign-in's outcome.
        /// </summary>
        public string SignInMessage => signInMessage;

        private string signInMessage;
    }
}
