using System.IO;

namespace SoldeNia.WPF.Shared.Projects.Persistence;

/// <summary>
/// A recording that never stopped cleanly (the program or the machine went down) keeps the zero
/// duration it was indexed with; its file was last written when the recording ended.
/// </summary>
public class ProjectMediaRepairService : IProjectMediaRepairService
{
    public async Task RepairAsync(IProjectStores stores, string projectDirectory)
    {
        foreach (var video in await stores.Media.GetVideosAsync())
        {
            string path = Path.Combine(projectDirectory, video.Path);
            if (video.Duration == TimeSpan.Zero && File.Exists(path))
            {
                var duration = new DateTimeOffset(File.GetLastWriteTimeUtc(path)) - video.Created;
                if (duration > TimeSpan.Zero)
                {
                    video.Duration = duration;
                    await stores.Media.UpdateVideoAsync(video);
                }
            }
        }
    }
}
