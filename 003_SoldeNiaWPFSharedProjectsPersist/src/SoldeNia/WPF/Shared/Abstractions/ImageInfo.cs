namespace SoldeNia.WPF.Shared.Abstractions;

/// <summary>
/// A captured still on one channel.
/// </summary>
public class ImageInfo
{
    public int ChannelNumber { get; set; }

    public DateTimeOffset Created { get; set; }

    public string Path { get; set; }
}
