namespace SoldeNia.WPF.Shared.Projects.Persistence;

/// <summary>
/// Row for a recorded video; the duration is kept in ticks and filled in when the file is complete.
/// </summary>
public sealed class VideoInfoEntity
{
    public int ChannelNumber { get; set; }

    public DateTime CreatedUtc { get; set; }

    public long DurationTicks { get; set; }

    public long Id { get; set; }

    public string Path { get; set; } = null!;

    public Guid SessionId { get; set; }
}
