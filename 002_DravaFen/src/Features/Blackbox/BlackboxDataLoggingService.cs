using DravaFen.Services;
using DravaFen.ViewModels;
using System.Windows;

namespace DravaFen.Features.Blackbox;

/// <summary>
/// Derives from MVVM Light's ObservableObject so bound views can receive property change
/// notifications.
/// </summary>
[System.Reflection.Obfuscation(Exclude = true)]
public class BlackboxDataLoggingService : GalaSoft.MvvmLight.ObservableObject
{
    private readonly SoldeNia.WPF.Infrastructure.Logging.ILogger logger;
    private readonly SoldeNia.WPF.Shared.TimeSource.ITimeSourceService timeSourceService;
    private readonly SymeBex.DVR.ViewModels.BlackboxService blackboxService;
}
