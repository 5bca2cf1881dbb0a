using SoldeNia.WPF.Infrastructure.Logging;
using SoldeNia.WPF.Shared.TimeSource;
using DravaFen.Features.Grid;
using DravaFen.Services;
using DravaFen.ViewModels;
using System.Windows;

namespace DravaFen.Features.Inspector;

/// <summary>
/// Holds a logger, a time source and a grid path source, all fixed once set.
/// </summary>
public class PhotoLogger
{  
    private readonly ILogger logger;
    private readonly ITimeSourceService timeSource;
    private readonly GridPathSourceService gridPathSourceService;
}
