namespace SoldeNia.Core.Interfaces;

public interface IPathTimeParsingService
{
}
