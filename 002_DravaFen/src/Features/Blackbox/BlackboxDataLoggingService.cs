/*
 * Logs each report raised by the blackbox service's Reported event as an info-level app event. The
 * constructor subscribes the handler, so logging starts as soon as the service is built; the
 * fields only keep the injected services.
 */
using DravaFen.Services;
using DravaFen.ViewModels;
using System.Windows;

namespace DravaFen.Features.Blackbox;

[System.Reflection.Obfuscation(Exclude = true)]
public class BlackboxDataLoggingService : GalaSoft.MvvmLight.ObservableObject
{
    private readonly SoldeNia.WPF.Infrastructure.Logging.ILogger logger;
    private readonly SoldeNia.WPF.Shared.TimeSource.ITimeSourceService timeSourceService;
    private readonly SymeBex.DVR.ViewModels.BlackboxService blackboxService;

    /// <summary>
    /// Logs each report of the blackbox, stamped with the time source's time.
    /// </summary>
    public BlackboxDataLoggingService(SoldeNia.WPF.Infrastructure.Logging.ILogger logger, SoldeNia.WPF.Shared.TimeSource.ITimeSourceService timeSourceService, SymeBex.DVR.ViewModels.BlackboxService blackboxService)
    {
        this.logger = logger;
        this.timeSourceService = timeSourceService;
        this.blackboxService = blackboxService;
        // The time is read from the time source when each report arrives, not when the service is
        // built, and .fff gives it millisecond resolution.
        blackboxService.Reported += (s, message) => logger.LogEvent(SoldeNia.WPF.Infrastructure.Logging.Data.SoldeNiaLogCategory.AppEvent, SoldeNia.WPF.Infrastructure.Logging.Data.SoldeNiaLogSeverity.Info, $"Blackbox {timeSourceService.Now():yyyy-MM-dd HH:mm:ss.fff}: {message}");
    }
}
