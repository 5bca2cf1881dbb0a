namespace SoldeNia.WPF.Features.Eventing.Models;

/// <summary>
/// How serious a logged or catalogued event is; stored as its number.
/// </summary>
public enum Severity
{
}
