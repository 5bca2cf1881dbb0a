namespace SoldeNia.WPF.Shared.TimeSource;

public interface ITimeSourceService
{
    DateTimeOffset Now();
}
