using ExifLibrary;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Win32;
using SoldeNia.Core.Features.Client;
using SoldeNia.Core.Features.Identity;
using SoldeNia.Core.Features.MAPI;
using SoldeNia.Core.Features.XAP;
using SoldeNia.IPCMPlatform.Features.MPlatform;
using SoldeNia.Mpeg.Common.Models;
using SoldeNia.Mpeg.Common.Services;
using SoldeNia.Notify;
using SoldeNia.Notify.Messages;
using SoldeNia.Standard.Models;
using SoldeNia.WPF.Infrastructure.Communication;
using SoldeNia.WPF.Infrastructure.Dialog;
using SoldeNia.WPF.Infrastructure.Helpers;
using SoldeNia.WPF.Infrastructure.Services;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.Dispatch;
using SoldeNia.WPF.Shared.Gear;
using SoldeNia.WPF.Shared.EventAggregator;
using SoldeNia.WPF.Shared.Helpers;
using SoldeNia.WPF.Shared.Presentation;
using SoldeNia.WPF.Shared.WindowManager;
using DravaFen.DataStore;
using DravaFen.DataStore.Abstractions;
using DravaFen.DataStore.Includes;
using DravaFen.DataStore.Models;
using DravaFen.Features.AudioInput;
using DravaFen.Features.Channels;
using DravaFen.Features.Cloud;
using DravaFen.Features.Management;
using DravaFen.Features.Recording;
using DravaFen.Factories;
using DravaFen.Features.Cloud.Includes;
using DravaFen.OneTime;
using DravaFen.Services;
using DravaFen.Utilities.Helpers;
using DravaFen.Utilities.Media;
using DravaFen.ViewModels;
using DravaFen.Windows;
using DravaFen.Windows.Capture;
using DravaFen.Windows.Settings;
using DravaFen.Windows.SoldeNiaTimer;
using SymeBex.DVR.Includes;
using SymeBex.FenreRia.EventArgs;
using SymeBex.FenreRia.Models;
using SymeBex.SubCUI.Commands;
using SymeBex.Zeroconf;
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

    }
}
