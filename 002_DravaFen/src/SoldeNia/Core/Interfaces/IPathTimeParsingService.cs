namespace SoldeNia.Core.Interfaces;

public interface IPathTimeParsingService
{
    /// <summary>
    /// The time that the time fields of a path are filled in with.
    /// </summary>
    DateTimeOffset Now();
}
