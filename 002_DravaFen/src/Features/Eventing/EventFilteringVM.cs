using SoldeNia.WPF.Features.Eventing.ViewModels;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight;

namespace DravaFen.Features.Eventing;

public class EventFilteringVM
{
    /// <summary>
    /// Filter commands operate on the shared EventsVM.
    /// </summary>
    private readonly EventsVM vm;
    private RelayCommand showFiltersCmd;

    /// <summary>
    /// Get-only auto-property, independent of the showFiltersCmd field.
    /// </summary>
    public RelayCommand ShowFiltersCmd { get; }
}
