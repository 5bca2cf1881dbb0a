/*
 * Converts a DirectoryInfo to and from a JSON string holding its path.
 */
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace SoldeNia.WPF.Infrastructure.Settings;

/// <summary>
/// Saves a folder as its path.
/// </summary>
public class DirectoryInfoJsonConverter : JsonConverter<DirectoryInfo>
{
    public override DirectoryInfo Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // A JSON null or an empty string reads back as a null folder, not a DirectoryInfo.
        return reader.GetString() is { Length: > 0 } path ? new DirectoryInfo(path) : null;
    }

    public override void Write(Utf8JsonWriter writer, DirectoryInfo value, JsonSerializerOptions options)
    {
        // FullName is the absolute path, so a relative folder is saved already resolved.
        writer.WriteStringValue(value.FullName);
    }
}
