namespace SoldeNia.Core.Desktop.Services;

public class TransitionerService
{
}
