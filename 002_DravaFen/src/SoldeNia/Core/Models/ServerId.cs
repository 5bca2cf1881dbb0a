namespace SoldeNia.Core.Models;

/// <summary>
/// A server by the name it is shown under and the address it is reached at.
/// </summary>
public record ServerId(string Name, string Url);
