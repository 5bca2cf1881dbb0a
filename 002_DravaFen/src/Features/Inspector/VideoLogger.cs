/*
 * Writes an info-level app event when a recorder starts a video file. Log has the event-handler
 * shape and uses its sender to look up the channel number through the delegate given at
 * construction, so the owner decides how recorders map to channels.
 */
using SoldeNia.WPF.Infrastructure.Logging;
using SoldeNia.WPF.Shared.TimeSource;
using DravaFen.Features.Recording;
using DravaFen.Services;
using DravaFen.ViewModels;
using System;
using System.Windows;

namespace DravaFen.Features.Inspector;

public class VideoLogger
{
    private readonly Func<SoldeNiaRecorder, int> getChannelNumber;
    private readonly ILogger logger;
    private readonly ITimeSourceService timeSource;
    private readonly GridPathSourceService gridPathSourceService;

    public VideoLogger(Func<SoldeNiaRecorder, int> getChannelNumber, ILogger logger, ITimeSourceService timeSource, GridPathSourceService gridPathSourceService)
    {
        this.getChannelNumber = getChannelNumber;
        this.logger = logger;
        this.timeSource = timeSource;
        this.gridPathSourceService = gridPathSourceService;
    }

    /// <summary>
    /// Handles a recorder's file started: logs the video with its channel, its path under the grid's
    /// base directory and the time source's time.
    /// </summary>
    public void Log(object sender, string path)
    {
        // The sender must be a SoldeNiaRecorder, or the cast throws InvalidCastException. The path
        // is made relative to BaseDirectory only when one is set, and the time is written in
        // round-trip O format.
        logger.LogEvent(SoldeNia.WPF.Infrastructure.Logging.Data.SoldeNiaLogCategory.AppEvent, SoldeNia.WPF.Infrastructure.Logging.Data.SoldeNiaLogSeverity.Info,
            $"Video {(gridPathSourceService.BaseDirectory == null ? path : System.IO.Path.GetRelativePath(gridPathSourceService.BaseDirectory, path))} started on channel {getChannelNumber((SoldeNiaRecorder)sender)} at {timeSource.Now():O}");
    }
}
