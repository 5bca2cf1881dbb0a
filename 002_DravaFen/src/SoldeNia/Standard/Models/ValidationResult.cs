namespace SoldeNia.Standard.Models;

/// <summary>
/// The outcome of a validation: whether it passed, and the status to show for it.
/// </summary>
public class ValidationResult
{
    public bool IsValid { get; init; }

    public string StatusMessage { get; init; }
}
