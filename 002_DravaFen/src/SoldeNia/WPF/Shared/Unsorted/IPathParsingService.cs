namespace SoldeNia.WPF.Shared.Unsorted;

public interface IPathParsingService
{
    /// <summary>
    /// The template with each of its ${field}s filled in for now.
    /// </summary>
    string Parse(string template);
}
