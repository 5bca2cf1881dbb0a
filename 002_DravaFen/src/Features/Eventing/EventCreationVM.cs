using SoldeNia.WPF.Features.Eventing.ViewModels;
using GalaSoft.MvvmLight.CommandWpf;

namespace DravaFen.Features.Eventing;

public class EventCreationVM
{
    /// <summary>
    /// Both commands act on the shared EventsVM held here.
    /// </summary>
    private readonly EventsVM vm;
    private RelayCommand addingEventCmd;
    private RelayCommand addingEventCategoryCmd;

    /// <summary>
    /// Get-only auto-property, separate from the addingEventCmd field; the field is not read
    /// through this getter.
    /// </summary>
    public RelayCommand AddingEventCmd { get; }

    public RelayCommand AddingEventCategoryCmd { get; }
}
