namespace SoldeNia.WPF.Features.DataLogging;

public class DataLoggingService
{
}
