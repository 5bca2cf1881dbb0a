using SoldeNia.WPF.Infrastructure.Communication;

namespace DravaFen.Features.Data;

/// <summary>
/// Pairs a data IO collection view model with a SignalR receiving service, both assigned once.
/// </summary>
public class PresentationDataInputService
{
    private readonly DataIOCollectionVM dataIOCollection;
    private readonly SignalRDataReceivingService receivingService;
}
