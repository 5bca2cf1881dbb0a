/*
 * Stored image row: path, channel number and UTC creation time, keyed by Id.
 */
namespace SoldeNia.WPF.Shared.Projects.Persistence;

public sealed class ImageInfoEntity
{
    public int ChannelNumber { get; set; }

    public DateTime CreatedUtc { get; set; }

    public long Id { get; set; }

    public string Path { get; set; } = null!;
}
