using GalaSoft.MvvmLight;

namespace SoldeNia.WPF.Infrastructure.Communication;

/// <summary>
/// Whether the routed data is one of the data inputs.
/// </summary>
public class DataRoutingVM : ObservableObject
{
    private readonly DataRoutingService dataRoutingService;
    private readonly DataIOCollectionVM dataIOCollection;

    public DataRoutingVM(DataRoutingService dataRoutingService, DataIOCollectionVM dataIOCollection)
    {
        this.dataRoutingService = dataRoutingService;
        this.dataIOCollection = dataIOCollection;
    }

    public bool IsRouting
    {
        get => dataIOCollection.Contains(dataRoutingService.Receiver);
        set
        {
            if (value == IsRouting)
            {
                return;
            }
            if (value)
            {
                dataIOCollection.Add(dataRoutingService.Receiver);
            }
            else
            {
                dataIOCollection.Remove(dataRoutingService.Receiver);
            }
            RaisePropertyChanged(nameof(IsRouting));
        }
    }
}
