namespace SoldeNia.WPF.Shared.Abstractions;

/// <summary>
/// A recorded video file on one channel; the files of one recording share its SessionId.
/// </summary>
public class VideoInfo
{
    public int ChannelNumber { get; set; }

    public DateTimeOffset Created { get; set; }

    public TimeSpan Duration { get; set; }

    public string Path { get; set; }

    public Guid SessionId { get; set; }
}
