using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;

namespace SoldeNia.WPF.Shared.TimeSource;

/// <summary>
/// The time sources the user can choose from; the first one added is chosen until another is.
/// </summary>
public class TimeSourceVM : ObservableObject
{
    private ITimeSourceService selected;

    public ObservableCollection<ITimeSourceService> TimeSources { get; } = new();

    public ITimeSourceService Selected
    {
        get => selected;
        set => Set(ref selected, value);
    }

    public void AddTimeSource(ITimeSourceService timeSource)
    {
        TimeSources.Add(timeSource);
        Selected ??= timeSource;
    }
}
