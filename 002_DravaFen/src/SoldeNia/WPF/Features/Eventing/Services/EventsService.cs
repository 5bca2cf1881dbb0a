/*
 * Keeps the catalogue and the logged events of the project whose stores were last given to
 * LoadAsync. Every change replaces the list with a new one and then raises Changed. The adding and
 * logging methods all write through the stores field, which is null until LoadAsync has run, so
 * LoadAsync must come first.
 */
using SoldeNia.WPF.Features.Eventing.Models;
using SoldeNia.WPF.Features.Eventing.ViewModels;
using SoldeNia.WPF.Shared.Projects.Persistence;
using SoldeNia.WPF.Shared.TimeSource;

namespace SoldeNia.WPF.Features.Eventing.Services;

/// <summary>
/// The open project's event catalogue (categories of event templates) and the events logged in it.
/// </summary>
public class EventsService
{
    private readonly IImageCaptureService imageCaptureService;
    private readonly ProjectPlanVM projectPlan;
    private readonly ITimeSourceService timeSource;
    private IProjectStores stores;

    public EventsService(ITimeSourceService timeSource, ProjectPlanVM projectPlan, IImageCaptureService imageCaptureService)
    {
        this.timeSource = timeSource;
        this.projectPlan = projectPlan;
        this.imageCaptureService = imageCaptureService;
    }

    public event EventHandler Changed;

    public IReadOnlyList<InspectionEventCategory> Categories { get; private set; } = Array.Empty<InspectionEventCategory>();

    public IReadOnlyList<EventRecord> Events { get; private set; } = Array.Empty<EventRecord>();

    public bool IsProjectOpen => stores != null;

    public async Task LoadAsync(IProjectStores stores)
    {
        Categories = await stores.InspectionEvents.GetCategoriesAsync();
        Events = await stores.Events.GetAllAsync();
        // Set only after both reads succeed, so a load that throws does not make IsProjectOpen
        // true.
        this.stores = stores;
        Changed?.Invoke(this, EventArgs.Empty);
    }

    public Task AddCategoryAsync(string name, string icon)
    {
        return SaveCategoriesAsync(Categories.Append(new InspectionEventCategory { Name = name, Icon = icon }).ToList());
    }

    public Task AddInspectionEventAsync(InspectionEventCategory category, InspectionEvent inspectionEvent)
    {
        // This changes a category object that Categories already holds, so the list saved next
        // includes the new event.
        category.InspectionEvents = category.InspectionEvents.Append(inspectionEvent).ToList();
        return SaveCategoriesAsync(Categories);
    }

    /// <summary>
    /// Logs the event at the time source's time, under the selected project plan item, with the
    /// category and severity of its template in the catalogue; a template that asks for a still gets
    /// one.
    /// </summary>
    public async Task<EventRecord> LogEventAsync(string eventName, string data)
    {
        // An unknown name leaves category and template null, so the record gets an empty category
        // name and the default severity. When a category is found, First cannot fail, because that
        // category has a matching template.
        var category = Categories.FirstOrDefault(c => c.InspectionEvents.Any(e => e.Name == eventName));
        var template = category?.InspectionEvents.First(e => e.Name == eventName);
        var record = await stores.Events.AddAsync(new EventRecord(timeSource.Now(), category?.Name ?? string.Empty, eventName, template?.Severity ?? default, data ?? string.Empty, projectPlan.SelectedDirectory));
        // The still is taken only after the record has been stored.
        if (template?.TakeStill == true)
        {
            imageCaptureService.CaptureImages();
        }
        // A new list, so code holding the previous Events list does not see it change.
        Events = Events.Append(record).ToList();
        Changed?.Invoke(this, EventArgs.Empty);
        return record;
    }

    private async Task SaveCategoriesAsync(IReadOnlyList<InspectionEventCategory> categories)
    {
        await stores.InspectionEvents.SaveCategoriesAsync(categories);
        // Assigned only after the store save completes, so a failed save does not replace
        // Categories.
        Categories = categories;
        Changed?.Invoke(this, EventArgs.Empty);
    }
}
