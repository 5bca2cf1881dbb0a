/*
 * Declares the asynchronous index of a project's images and videos: both can be added, listed
 * whole or asked for their first entry, which may be null. Only videos can be updated. An image
 * can also be looked up by a moment, a channel number and a tolerance, and that lookup may also
 * give null. Nothing here removes an entry.
 */
using SoldeNia.WPF.Shared.Abstractions;

namespace SoldeNia.WPF.Shared.Projects.Persistence;

/// <summary>
/// The index of a project's stills and recordings.
/// </summary>
public interface IProjectMediaStore
{
    Task AddImageAsync(ImageInfo image, CancellationToken cancellationToken = default);

    Task AddVideoAsync(VideoInfo video, CancellationToken cancellationToken = default);

    Task<ImageInfo?> GetFirstImageAsync(CancellationToken cancellationToken = default);

    Task<VideoInfo?> GetFirstVideoAsync(CancellationToken cancellationToken = default);

    Task<ImageInfo?> GetImageAtTimeAsync(DateTimeOffset dateTimeOffset, int channel, TimeSpan tolerance, CancellationToken cancellationToken = default);

    Task<IReadOnlyList<ImageInfo>> GetImagesAsync(CancellationToken cancellationToken = default);

    Task<IReadOnlyList<VideoInfo>> GetVideosAsync(CancellationToken cancellationToken = default);

    Task UpdateVideoAsync(VideoInfo video, CancellationToken cancellationToken = default);
}
