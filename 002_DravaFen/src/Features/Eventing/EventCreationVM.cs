/*
 * Offers commands that add an event or an event category to the open project. Each asks EventsVM
 * to show its dialog, and adds only when the dialog returns true. Both commands can run only while
 * a project is open.
 */
using SoldeNia.WPF.Features.Eventing.ViewModels;
using GalaSoft.MvvmLight.CommandWpf;

namespace DravaFen.Features.Eventing;

public class EventCreationVM
{
    private readonly EventsVM vm;
    private RelayCommand addingEventCmd;
    private RelayCommand addingEventCategoryCmd;

    public EventCreationVM(EventsVM vm)
    {
        this.vm = vm;
        AddingEventCmd = addingEventCmd = new RelayCommand(async () =>
        {
            if (this.vm.ShowDialog(() => new NewEventDialog(), "New event"))
            {
                await this.vm.AddEventAsync();
            }
        }, () => this.vm.IsProjectOpen);
        AddingEventCategoryCmd = addingEventCategoryCmd = new RelayCommand(async () =>
        {
            if (this.vm.ShowDialog(() => new NewEventCategoryDialog(), "New event category"))
            {
                await this.vm.AddCategoryAsync();
            }
        }, () => this.vm.IsProjectOpen);
    }

    public RelayCommand AddingEventCmd { get; }

    public RelayCommand AddingEventCategoryCmd { get; }
}
