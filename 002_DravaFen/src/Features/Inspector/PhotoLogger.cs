/*
 * Writes an info-level app event for each photo taken. Log has the (sender, path) shape of an
 * event handler, ignores the sender, and builds its message from the path and the time source's
 * current time.
 */
using SoldeNia.WPF.Infrastructure.Logging;
using SoldeNia.WPF.Shared.TimeSource;
using DravaFen.Features.Grid;
using DravaFen.Services;
using DravaFen.ViewModels;
using System.Windows;

namespace DravaFen.Features.Inspector;

public class PhotoLogger
{  
    private readonly ILogger logger;
    private readonly ITimeSourceService timeSource;
    private readonly GridPathSourceService gridPathSourceService;

    public PhotoLogger(ILogger logger, ITimeSourceService timeSource, GridPathSourceService gridPathSourceService)
    {
        this.logger = logger;
        this.timeSource = timeSource;
        this.gridPathSourceService = gridPathSourceService;
    }

    /// <summary>
    /// Handles a frame grab taken: logs the still, its path under the grid's base directory, at the
    /// time source's time.
    /// </summary>
    public void Log(object sender, string path)
    {
        // With no base directory the full path is logged; otherwise it is made relative, so base
        // C:\grid and path C:\grid\ch1\a.jpg log ch1\a.jpg. The time uses the round-trip O format.
        logger.LogEvent(SoldeNia.WPF.Infrastructure.Logging.Data.SoldeNiaLogCategory.AppEvent, SoldeNia.WPF.Infrastructure.Logging.Data.SoldeNiaLogSeverity.Info,
            $"Photo {(gridPathSourceService.BaseDirectory == null ? path : System.IO.Path.GetRelativePath(gridPathSourceService.BaseDirectory, path))} taken at {timeSource.Now():O}");
    }
}
