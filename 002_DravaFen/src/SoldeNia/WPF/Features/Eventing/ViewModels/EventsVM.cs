using GalaSoft.MvvmLight;
using SoldeNia.WPF.Features.Eventing.Models;
using SoldeNia.WPF.Features.Eventing.Services;
using SoldeNia.WPF.Shared.Dialogs;

namespace SoldeNia.WPF.Features.Eventing.ViewModels;

/// <summary>
/// The events of the open project as the event dialogs show them: the catalogue, the new event and
/// category being entered, and the logged events through the filters.
/// </summary>
public class EventsVM : ObservableObject
{
    private readonly IDialogService dialog;
    private readonly EventsService eventsService;
    private string filterCategory;
    private DateTime? filterFrom;
    private string filterText;
    private DateTime? filterTo;
    private IReadOnlyList<EventRecord> filteredEvents = Array.Empty<EventRecord>();

    public EventsVM(EventsService eventsService, IDialogService dialog)
    {
        this.eventsService = eventsService;
        this.dialog = dialog;
        eventsService.Changed += (s, e) =>
        {
            RaisePropertyChanged(nameof(Categories));
            ApplyFilters();
        };
    }

    public IReadOnlyList<InspectionEventCategory> Categories => eventsService.Categories;

    public bool IsProjectOpen => eventsService.IsProjectOpen;

    public string NewCategoryName { get; set; }

    public string NewCategoryIcon { get; set; }

    public InspectionEventCategory SelectedCategory { get; set; }

    public string NewEventName { get; set; }

    /// <summary>
    /// The names of the fields to fill in with the event, separated by commas.
    /// </summary>
    public string NewEventFields { get; set; }

    public bool NewEventTakeStill { get; set; }

    public string FilterText { get => filterText; set { filterText = value; ApplyFilters(); } }

    public string FilterCategory { get => filterCategory; set { filterCategory = value; ApplyFilters(); } }

    public DateTime? FilterFrom { get => filterFrom; set { filterFrom = value; ApplyFilters(); } }

    public DateTime? FilterTo { get => filterTo; set { filterTo = value; ApplyFilters(); } }

    public IReadOnlyList<EventRecord> FilteredEvents { get => filteredEvents; private set => Set(ref filteredEvents, value); }

    /// <summary>
    /// Shows the view, bound to this view model, as a dialog; true when the user confirms it.
    /// </summary>
    public bool ShowDialog(Func<object> createView, string caption)
    {
        return dialog.ShowDialog(createView, this, caption);
    }

    public async Task AddCategoryAsync()
    {
        if (string.IsNullOrWhiteSpace(NewCategoryName))
        {
            return;
        }
        await eventsService.AddCategoryAsync(NewCategoryName.Trim(), NewCategoryIcon);
        NewCategoryName = NewCategoryIcon = null;
    }

    public async Task AddEventAsync()
    {
        if (SelectedCategory == null || string.IsNullOrWhiteSpace(NewEventName))
        {
            return;
        }
        var fields = (NewEventFields ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        await eventsService.AddInspectionEventAsync(SelectedCategory, new InspectionEvent(NewEventName.Trim(), default, fields, NewEventTakeStill));
        NewEventName = NewEventFields = null;
        NewEventTakeStill = false;
    }

    private void ApplyFilters()
    {
        FilteredEvents = eventsService.Events.Where(e =>
            (string.IsNullOrEmpty(FilterText) || e.EventName.Contains(FilterText, StringComparison.OrdinalIgnoreCase) || e.Data.Contains(FilterText, StringComparison.OrdinalIgnoreCase))
            && (string.IsNullOrEmpty(FilterCategory) || e.Category == FilterCategory)
            && (FilterFrom == null || e.Timestamp.LocalDateTime.Date >= FilterFrom.Value.Date)
            && (FilterTo == null || e.Timestamp.LocalDateTime.Date <= FilterTo.Value.Date)).ToList();
    }
}
