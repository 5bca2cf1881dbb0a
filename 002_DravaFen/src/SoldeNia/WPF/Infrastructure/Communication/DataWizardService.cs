using System.IO;
using System.Net;
using System.Net.Sockets;
using DravaFen.Features.Nexus;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.WPF.Infrastructure.Settings;

namespace SoldeNia.WPF.Infrastructure.Communication;

/// <summary>
/// What the data wizards do: add a UDP or TCP data input or output, saved under its name so that it
/// is made again at start, and remove one.
/// </summary>
public class DataWizardService : ObservableObject
{
    public const string UDP = "UDP";
    public const string TCP = "TCP";
    private readonly JSONFileCRUD crud;
    private RelayCommand addInputCmd;
    private RelayCommand addOutputCmd;
    private RelayCommand<ISenderReceiver<CommunicationData>> removeCmd;

    public DataWizardService(JSONFileCRUD crud, DataIOCollectionVM dataIOCollection)
    {
        this.crud = crud;
        DataIOCollection = dataIOCollection;
    }

    public DataIOCollectionVM DataIOCollection { get; }

    public string[] Protocols { get; } = { UDP, TCP };

    public string Protocol { get; set; } = UDP;

    public string Name { get; set; }

    /// <summary>
    /// The host an output sends to over UDP.
    /// </summary>
    public string Host { get; set; }

    /// <summary>
    /// The port an input listens on, a TCP output serves on, or a UDP output sends to.
    /// </summary>
    public int Port { get; set; }

    public RelayCommand AddInputCmd => addInputCmd ??= new RelayCommand(() => { if (Create(true) is { } input) DataIOCollection.Add(input); }, CanAdd);

    public RelayCommand AddOutputCmd => addOutputCmd ??= new RelayCommand(() => { if (Create(false) is { } output) DataIOCollection.Outputs.Add(output); }, CanAdd);

    public RelayCommand<ISenderReceiver<CommunicationData>> RemoveCmd => removeCmd ??= new RelayCommand<ISenderReceiver<CommunicationData>>(Remove);

    /// <summary>
    /// A name that can name its file, and a port that can be one.
    /// </summary>
    private bool CanAdd() => !string.IsNullOrWhiteSpace(Name) && Name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && Port is >= 0 and <= IPEndPoint.MaxPort;

    /// <summary>
    /// Null where the port is taken or the input can't be saved; what it took is freed.
    /// </summary>
    private ICommunicator Create(bool isInput)
    {
        ICommunicator communicator = null;
        try
        {
            communicator = Protocol == TCP
                ? new NexusTCPServer("", Port)
                : isInput ? new SubCUDPListener(Port) : new SubCUDPListener(0) { RemoteHost = Host, RemotePort = Port };
            crud.UpdateCommunicator(isInput, Name, communicator);
        }
        catch (Exception e) when (e is SocketException or IOException or UnauthorizedAccessException)
        {
            communicator?.Dispose();
            return null;
        }
        DataIOCollection.SavedNames[communicator] = Name;
        return communicator;
    }

    private void Remove(ISenderReceiver<CommunicationData> item)
    {
        bool isInput = DataIOCollection.Remove(item);
        DataIOCollection.Outputs.Remove(item);
        if (item is ICommunicator communicator && DataIOCollection.SavedNames.Remove(communicator, out string name))
        {
            crud.DeleteCommunicator(isInput, name);
            communicator.Dispose();
        }
    }
}
