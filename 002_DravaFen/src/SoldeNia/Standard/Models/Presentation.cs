namespace SoldeNia.Standard.Models;

/// <summary>
/// A presentation as a server lists it. Only the SHA-256 of its access code (hexadecimal) is
/// listed; a presentation without one needs no code.
/// </summary>
public class Presentation
{
    public int Id { get; set; }

    public string Name { get; set; }

    public string AccessCodeHash { get; set; }
}
