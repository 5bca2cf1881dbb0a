/*
 * Shows the last event from EventsService as one line, rebuilt on every Changed event, or null
 * text when there are no events.
 */
using SoldeNia.WPF.Features.Eventing.Services;

namespace SymeBex.Overlay.ViewModels;

/// <summary>
/// The latest event logged in the project.
/// </summary>
public class ShowEventOverlayVM : OverlayVM
{
    public ShowEventOverlayVM(EventsService eventsService)
    {
        eventsService.Changed += (s, e) =>
        {
            var latest = eventsService.Events.LastOrDefault();
            // Trim drops the trailing space left when the event name is null or empty.
            Text = latest == null ? null : $"{latest.Timestamp:HH:mm:ss} {latest.Category} {latest.EventName}".Trim();
        };
    }

    public void TurnOnOverlayForTimerAndDisable(TimeSpan time)
    {
        IsEnabled = true;
        // Showing it again before the time ends cancels the earlier wait, so IsEnabled stays on
        // until the newest time runs out.
        ShowFor(time, () => IsEnabled = false);
    }
}
