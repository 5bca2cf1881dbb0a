using GalaSoft.MvvmLight;

namespace SoldeNia.WPF.Shared.Unsorted;

/// <summary>
/// One sender whose data is relayed, with the latest data it sent.
/// </summary>
public class RelaySender : ObservableObject
{
    private string latestData;

    public RelaySender(string name)
    {
        Name = name;
    }

    public string Name { get; }

    public string LatestData
    {
        get => latestData;
        set => Set(ref latestData, value);
    }
}
