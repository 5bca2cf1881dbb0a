using System.Collections.ObjectModel;
using System.Collections.Specialized;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Unsorted;

namespace SoldeNia.WPF.Infrastructure.Communication;

/// <summary>
/// The data inputs (the collection itself) and outputs, the saved ones made again at start. Each
/// line an input receives updates the data selections and is raised as DataReceived.
/// </summary>
public class DataIOCollectionVM : ObservableCollection<ISenderReceiver<CommunicationData>>
{
    private readonly DataSelectionVM dataSelection;

    public DataIOCollectionVM(JSONFileCRUD crud, DataSelectionVM dataSelection, DataSelectionVM outputDataSelection)
    {
        this.dataSelection = dataSelection;
        OutputDataSelection = outputDataSelection;
        foreach ((Type _, string name, ICommunicator input) in crud.JsonFilesCommunicationInputsAsCommunicator)
        {
            SavedNames[input] = name;
            Add(input);
        }
        foreach ((Type _, string name, ICommunicator output) in crud.JsonFilesCommunicationOutputsAsCommunicator)
        {
            SavedNames[output] = name;
            Outputs.Add(output);
        }
    }

    public event EventHandler<string> DataReceived;

    public ObservableCollection<ISenderReceiver<CommunicationData>> Outputs { get; } = new();

    public DataSelectionVM OutputDataSelection { get; }

    /// <summary>
    /// The name each saved input and output is kept under.
    /// </summary>
    public Dictionary<ICommunicator, string> SavedNames { get; } = new();

    public DataOverlays DataOverlays { get; } = new();

    public DetectionManager DetectionManager { get; } = new();

    public ObsGraphicOverlayApiHandler ObsGraphicOverlayApiHandler { get; } = new();

    public PictureURIPathSource PictureURIPathSource { get; } = new();

    protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
    {
        foreach (ISenderReceiver<CommunicationData> input in e.OldItems ?? Array.Empty<object>())
        {
            input.DataReceived -= OnDataReceived;
        }
        foreach (ISenderReceiver<CommunicationData> input in e.NewItems ?? Array.Empty<object>())
        {
            input.DataReceived += OnDataReceived;
        }
        base.OnCollectionChanged(e);
    }

    private void OnDataReceived(object sender, string line)
    {
        DispatcherProviderExtensions.UsePreviewInputDispatcher().InvokeOrRun(() => dataSelection.Update(line));
        DataReceived?.Invoke(sender, line);
    }
}

/// <summary>
/// The text and coordinates the live data overlays show.
/// </summary>
public class DataOverlays : GalaSoft.MvvmLight.ObservableObject
{
    private SymeBex.Overlay.ViewModels.Coordinates coordinates;
    private string liveOverlayText;

    public SymeBex.Overlay.ViewModels.Coordinates Coordinates
    {
        get => coordinates;
        set => Set(ref coordinates, value);
    }

    public string LiveOverlayText
    {
        get => liveOverlayText;
        set => Set(ref liveOverlayText, value);
    }
}
