using System.Text.Json.Serialization;

namespace SymeBex.SubCUI.Controls;

/// <summary>
/// An item that is dragged on a <see cref="DragHost"/> and snaps into place: where it sits, how big
/// it is, and what it shows.
/// </summary>
public class SnapItem
{
    public int Id { get; set; }

    public double X { get; set; }

    public double Y { get; set; }

    public double Width { get; set; }

    public double Height { get; set; }

    [JsonIgnore]
    public object Content { get; set; }
}
