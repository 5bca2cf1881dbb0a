namespace SoldeNia.WPF.Features.Eventing.Services;

public class EventsService
{
}
