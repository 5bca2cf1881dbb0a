using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Windows;

namespace SoldeNia.WPF.Infrastructure.Settings;

/// <summary>
/// Saves a Rect as its text, "x,y,width,height", in the invariant culture.
/// </summary>
public class RectJsonConverter : JsonConverter<Rect>
{
    public override Rect Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) => Rect.Parse(reader.GetString());

    public override void Write(Utf8JsonWriter writer, Rect value, JsonSerializerOptions options) => writer.WriteStringValue(value.ToString(CultureInfo.InvariantCulture));
}
