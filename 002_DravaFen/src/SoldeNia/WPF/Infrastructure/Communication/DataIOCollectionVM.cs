using System.Collections.ObjectModel;

namespace SoldeNia.WPF.Infrastructure.Communication;

public class DataIOCollectionVM : ObservableCollection<ISenderReceiver<CommunicationData>>
{
}
