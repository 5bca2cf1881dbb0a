using System.Text.RegularExpressions;

namespace SymeBex.Overlay.ViewModels.Overlays;

/// <summary>
/// Finds a value in the data lines whose first field is the header, and raises it, formatted.
/// </summary>
public class Matcher
{
    public event EventHandler<string> MatchUpdated;

    /// <summary>
    /// Raises MatchUpdated when the line's first comma-separated field is the header (any line, with
    /// no header) and the expression finds a value; the format, when there is one, places the value
    /// as {0}.
    /// </summary>
    public void Match(string line, string header, string expression, MatchTypes matchType, string format)
    {
        string[] fields = line.Split(',');
        if (!string.IsNullOrEmpty(header) && fields[0].Trim() != header || string.IsNullOrEmpty(expression))
        {
            return;
        }

        string value = null;
        if (matchType == MatchTypes.Field)
        {
            if (int.TryParse(expression, out int index) && index >= 0 && index < fields.Length)
            {
                value = fields[index].Trim();
            }
        }
        else if (Regex.Match(line, expression) is { Success: true } match)
        {
            value = match.Groups.Count > 1 ? match.Groups[1].Value : match.Value;
        }

        if (value is not null)
        {
            MatchUpdated?.Invoke(this, string.IsNullOrEmpty(format) ? value : string.Format(format, value));
        }
    }
}
