using SymeBex.Extras;

namespace SoldeNia.WPF.Infrastructure.Communication;

/// <summary>
/// Keeps the detections reported by their warning key.
/// </summary>
public class DetectionManager
{
    /// <summary>
    /// How many times each warning key was reported.
    /// </summary>
    public ObservableDictionary<string, int> Detections { get; } = new();

    /// <summary>
    /// Counts the detection and gives the overlay text for it: the key and how often it was reported.
    /// </summary>
    public string ReportGraphic(string warningKey)
    {
        Detections.TryGetValue(warningKey, out int count);
        Detections[warningKey] = ++count;
        return $"{warningKey} ({count})";
    }
}
