using System.Globalization;

namespace SymeBex.Overlay.ViewModels;

/// <summary>
/// A position in decimal degrees.
/// </summary>
public class Coordinates
{
    public double Latitude { get; set; }

    public double Longitude { get; set; }

    /// <summary>
    /// Reads "latitude, longitude" (a comma or spaces between them); null when the text is not a
    /// position.
    /// </summary>
    public static Coordinates ParseCoordinatesFromString(string value)
    {
        var parts = (value ?? string.Empty).Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 2
            && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double latitude) && Math.Abs(latitude) <= 90
            && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double longitude) && Math.Abs(longitude) <= 180)
        {
            return new Coordinates { Latitude = latitude, Longitude = longitude };
        }
        return null;
    }

    public override string ToString()
    {
        return string.Create(CultureInfo.InvariantCulture, $"{Latitude:F6}, {Longitude:F6}");
    }
}
