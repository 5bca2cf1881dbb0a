namespace SymeBex.Overlay.ViewModels.Overlays;

/// <summary>
/// How the expression picks the value out of a matching line.
/// </summary>
public enum MatchTypes
{
    /// <summary>The expression is a regular expression; its first group, or else the whole match, is the value.</summary>
    Regex,
    /// <summary>The expression is the index of the comma-separated field that is the value.</summary>
    Field
}
