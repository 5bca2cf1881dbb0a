/*
 * View model for the Edge server connection panel. ConnectCmd parses Address into the shared
 * EdgeServerModel. It then hands the resulting URL and the auto-reconnect choice to
 * EdgeSourcesService. The service's connection-state changes come back through the dispatcher into
 * IsConnected. Sources is the service's own collection, so the list refills whenever the service
 * refreshes.
 */
using CommunityToolkit.Mvvm.Messaging;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Services;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Infrastructure.Logging;
using SoldeNia.WPF.Infrastructure.Settings;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.WPF.Shared.Toasts;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Net.NetworkInformation;
using System.Text.Json.Serialization;
using System.Threading.Channels;
using SoldeNia.WPF.Shared.Dispatch;
using System.Runtime.CompilerServices;
using System.Net.Sockets;
using System.Net.Http;
using System.Runtime.Versioning;
using SoldeNia.WPF.Shared.Unsorted;
using System.Timers;
using Timer = System.Timers.Timer;

namespace DravaFen.Features.Edge;

[System.Reflection.Obfuscation(Exclude = true)]
public class EdgeServerVM : ObservableObject, ISetting, IId
{
    private readonly IDispatcher dispatcher;
    private readonly EdgeSourcesService edgeSourcesService;
    private readonly EdgeServerModel model;
    private readonly ToasterService toastService;
    private string address;
    private RelayCommand connectCmd;
    private RelayCommand disconnectCmd;
    private bool isAutoReconnect;
    /// <summary>
    /// This stays null until the service first reports a state.
    /// </summary>
    private bool? isConnected;
    private NetworkStatsService networkStatsService;
    private RelayCommand refreshCmd;

    /// <summary>
    /// The copy that the settings store reads back.
    /// </summary>
    [JsonConstructor]
    private EdgeServerVM()
    {
    }

    public EdgeServerVM(EdgeSourcesService edgeSourcesService, EdgeServerModel model, IDispatcher dispatcher, ToasterService toastService)
    {
        this.edgeSourcesService = edgeSourcesService;
        this.model = model;
        this.dispatcher = dispatcher;
        this.toastService = toastService;
        // This is the same instance, not a copy, so the service's refreshes appear here.
        Sources = edgeSourcesService.EdgeSources;
        // The service raises this from hub callbacks, so the update is moved onto the dispatcher.
        edgeSourcesService.IsConnectedChanged += (s, connected) => dispatcher.Invoke(() => SetIsConnected(connected));
    }

    private void SetIsConnected(bool? value)
    {
        // The property change is raised by hand because Set is not used, so it fires even when the
        // value is unchanged.
        isConnected = value;
        RaisePropertyChanged(nameof(IsConnected));
    }

    public bool? IsConnected => isConnected;

    /// <summary>
    /// Connects to the server at Address; a server that can't be reached leaves it disconnected, and
    /// any other failure (no such address or host, a server that drops) is shown to the user.
    /// </summary>
    [JsonIgnore]
    public RelayCommand ConnectCmd => connectCmd ??= new RelayCommand(async () =>
    {
        try
        {
            // SetAddress throws for text that does not form a valid URI, including a null Address,
            // and for a host that DNS cannot resolve; those errors reach the general catch.
            model.SetAddress(address);
            await edgeSourcesService.ConnectAsync(model.Url, isAutoReconnect);
        }
        catch (HttpRequestException)
        {
            // Here it only sets IsConnected to false, with no dialog.
            dispatcher.Invoke(() => SetIsConnected(false));
        }
        catch (Exception e)
        {
            ShowError(e.Message);
        }
    });

    /// <summary>
    /// Tells the user why the server could not be joined or listed.
    /// </summary>
    private void ShowError(string message)
    {
        // The dialog service is fetched from the container at each call, not injected.
        dispatcher.Invoke(() => SoldeNia.Core.Desktop.IOC.SimpleIoc.Default.GetService<SoldeNia.WPF.Shared.Dialogs.IDialogService>().ShowDialog(message, "Edge server", System.Windows.MessageBoxButton.OK));
    }

    [PrimaryKey]
    public int Id { get; set; }

    public bool IsAutoReconnect { get => isAutoReconnect; set => Set(ref isAutoReconnect, value); }

    [JsonIgnore]
    public ObservableCollection<EdgeSource> Sources { get; }

    [JsonIgnore]
    public NetworkStatsService NetworkStatsService => networkStatsService;

    [JsonIgnore]
    public RelayCommand RefreshCmd => refreshCmd ??= new RelayCommand(async () =>
    {
        try
        {
            // RefreshAsync throws EdgeStreamingException when no hub exists, and that error is
            // shown to the user.
            await edgeSourcesService.RefreshAsync();
        }
        catch (Exception e)
        {
            ShowError(e.Message);
        }
    });

    /// <summary>
    /// The Edge server, as "host:port".
    /// </summary>
    public string Address { get => address; set => Set(ref address, value); }

    [JsonIgnore]
    public RelayCommand DisconnectCmd => disconnectCmd ??= new RelayCommand(async () => await edgeSourcesService.DisconnectAsync());
}
