using SoldeNia.WPF.Infrastructure.Communication;

namespace DravaFen.Features.Data;

/// <summary>
/// Pairs a data IO collection view model with a SignalR receiving service, both assigned once.
/// </summary>
public class PresentationDataInputService
{
    private readonly DataIOCollectionVM dataIOCollection;
    private readonly SignalRDataReceivingService receivingService;

    /// <summary>
    /// Adds the presentation data that the receiving service takes to the data inputs.
    /// </summary>
    public PresentationDataInputService(DataIOCollectionVM dataIOCollection, SignalRDataReceivingService receivingService)
    {
        this.dataIOCollection = dataIOCollection;
        this.receivingService = receivingService;
        dataIOCollection.Add(new DravaFen.Features.DataSync.CompositeDataReceiver(new[] { receivingService }));
    }
}
