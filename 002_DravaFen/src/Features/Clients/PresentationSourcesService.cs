using ExifLibrary;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Win32;
using SoldeNia.Core.Features.Client;
using SoldeNia.Core.Features.Identity;
using SoldeNia.Standard.Models;
using SoldeNia.WPF.Infrastructure.Communication;
using SoldeNia.WPF.Infrastructure.Dialog;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.Dispatch;
using DravaFen.Features.AudioInput;
using DravaFen.Features.Channels;
using DravaFen.Features.Cloud;
using DravaFen.Features.Recording;
using DravaFen.Factories;
using DravaFen.Services;
using DravaFen.ViewModels;
using SymeBex.FenreRia.Models;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DravaFen.Features.Clients
{
    /// <summary>
    /// Holds the identity, management and peer services and the current group id.
    /// </summary>
    public class PresentationSourcesService
    {
        /// <summary>
        /// Assigned only at construction, so the instance keeps the same identity service for its
        /// lifetime.
        /// </summary>
        private readonly IdentityService identityService;
        /// <summary>
        /// Fully qualified so that it resolves to this MAPI service type even with the other
        /// imported namespaces.
        /// </summary>
        private readonly SoldeNia.Core.Features.MAPI.MAPIService managementService;
        private readonly PeerService peerService;
        /// <summary>
        /// Group id used by this service; it is settable from outside and may be null until
        /// assigned.
        /// </summary>
        public string GroupId { get; set; }

        public System.Collections.ObjectModel.ObservableCollection<Channel> Channels { get; } = new();
    }
}
