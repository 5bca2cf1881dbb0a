namespace DravaFen.Features.Nexus;

/// <summary>
/// A saved arrangement of the Nexus overlay: which fields show, in order, from a top-left corner.
/// </summary>
public class Layout
{
    public Guid Id { get; set; }

    public string Name { get; set; }

    public double X { get; set; }

    public double Y { get; set; }

    /// <summary>
    /// The keys of the fields shown; all fields when empty.
    /// </summary>
    public List<string> Keys { get; set; } = new();
}
