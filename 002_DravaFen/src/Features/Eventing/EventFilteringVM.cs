/*
 * Offers a command that shows the events filter dialog through EventsVM; the dialog's result is
 * not used.
 */
using SoldeNia.WPF.Features.Eventing.ViewModels;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight;

namespace DravaFen.Features.Eventing;

public class EventFilteringVM
{
    private readonly EventsVM vm;
    private RelayCommand showFiltersCmd;

    public EventFilteringVM(EventsVM vm)
    {
        this.vm = vm;
        ShowFiltersCmd = showFiltersCmd = new RelayCommand(() => this.vm.ShowDialog(() => new EventsFiltersDialog(), "Filter events"));
    }

    public RelayCommand ShowFiltersCmd { get; }
}
