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
    /// <summary>
    /// Maps a recorder to its channel number. It is supplied from outside rather than worked out
    /// here.
    /// </summary>
    private readonly Func<SoldeNiaRecorder, int> getChannelNumber;
    private readonly ILogger logger;
    private readonly ITimeSourceService timeSource;
    private readonly GridPathSourceService gridPathSourceService;
}
