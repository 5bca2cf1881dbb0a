/*
 * Converts a System.Drawing.Size to and from a JSON string of the form "width,height".
 */
using System.Drawing;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace SoldeNia.WPF.Infrastructure.Settings;

/// <summary>
/// Writes a System.Drawing.Size as "width,height" and reads it back.
/// </summary>
public class SizeJsonConverter : JsonConverter<Size>
{
    public override Size Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // For "640,480" the parts are "640" and "480", giving Size(640, 480); a string without a
        // comma has no parts[1] and throws.
        var parts = reader.GetString().Split(',');
        return new Size(int.Parse(parts[0]), int.Parse(parts[1]));
    }

    public override void Write(Utf8JsonWriter writer, Size value, JsonSerializerOptions options)
    {
        writer.WriteStringValue($"{value.Width},{value.Height}");
    }
}
