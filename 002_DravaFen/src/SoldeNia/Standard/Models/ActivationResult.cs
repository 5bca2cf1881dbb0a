namespace SoldeNia.Standard.Models;

/// <summary>
/// The outcome of an activation: whether the server activated this machine, and what it said.
/// </summary>
public class ActivationResult
{
    public bool IsActivated { get; init; }

    public string StatusMessage { get; init; }
}
