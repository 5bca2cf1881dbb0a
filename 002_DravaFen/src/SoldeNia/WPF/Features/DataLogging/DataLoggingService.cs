using System.Collections.ObjectModel;
using System.Text.Json;
using SoldeNia.WPF.Infrastructure.Communication;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.TimeSource;
using SoldeNia.WPF.Shared.Unsorted;
using Timer = System.Timers.Timer;

namespace SoldeNia.WPF.Features.DataLogging;

/// <summary>
/// Keeps the data log: on each tick of its timer, an entry of the current data stamped by the time
/// source; the program adds its own entries beside them.
/// </summary>
public class DataLoggingService
{
    private readonly DataSelectionVM dataSelection;
    private readonly ITimeSourceService timeSource;
    private Timer timer;

    public DataLoggingService(DataSelectionVM dataSelection, ITimeSourceService timeSource)
    {
        this.dataSelection = dataSelection;
        this.timeSource = timeSource;
    }

    /// <summary>
    /// The kinds of entry: the data logged on the timer, and the events of the user and the program.
    /// </summary>
    public static class Types
    {
        public const string WatchdataLog = "WatchdataLog";
        public const string UserEventLog = "UserEventLog";
    }

    /// <summary>
    /// The entries the log file is written from.
    /// </summary>
    public ObservableCollection<DataLog> LoggerList { get; } = new();

    public ObservableCollection<DataLog> AllLogs { get; } = new();

    public UpdateOverlayLogVM UpdateOverlayLogVM { get; } = new();

    /// <summary>
    /// The folder the data log is written to.
    /// </summary>
    public System.IO.DirectoryInfo Directory { get; set; }

    /// <summary>
    /// The value of the current data selection at the latest tick.
    /// </summary>
    public string CurrentPointValue { get; private set; }

    /// <summary>
    /// The time source's time at the latest tick.
    /// </summary>
    public string CurrentTime { get; private set; }

    /// <summary>
    /// GPS time is used in the data log only when the UseGPSTime setting is on and the GPS source
    /// reports a valid time.
    /// </summary>
    public bool IsGpsTimeUsed => SettingsManager.GlobalSettings?.UseGPSTime == true && timeSource.GpsTimeSource?.IsValid == true;

    /// <summary>
    /// Logs the current data every interval, in milliseconds.
    /// </summary>
    public void StartTimer(int interval)
    {
        timer?.Dispose();
        timer = new Timer(interval);
        timer.Elapsed += (s, e) => Log();
        timer.Start();
    }

    private void Log()
    {
        // With "GPS time in the data log" off, the clock stands in where the time would be the GPS time.
        DateTimeOffset now = !IsGpsTimeUsed && timeSource.GpsTimeSource?.IsValid == true && timeSource.NexusTimeSource?.IsValid != true
            ? DateTimeOffset.Now
            : timeSource.Now();
        CurrentTime = now.ToString("HH:mm:ss.fff");
        CurrentPointValue = dataSelection.CurrentDataSelection?.Field.Value;
        string data;
        lock (dataSelection.JSONKeyValuePairs)
        {
            data = JsonSerializer.Serialize(dataSelection.JSONKeyValuePairs);
        }
        var item = new DataLog(now, data)
        {
            ID = LoggerList.Count,
            TimeString = now.ToString("HH:mm:ss"),
            DateString = now.ToString("MM/dd/yyyy"),
            SleuthScore = CurrentPointValue,
            SleuthTime = CurrentTime,
            ProvidedValue = data,
            DataType = Types.WatchdataLog
        };
        DispatcherProviderExtensions.UsePreviewInputDispatcher().InvokeOrRun(() =>
        {
            LoggerList.Add(item);
            AllLogs.Add(item);
            UpdateOverlayLogVM.FilteredLogsCollection.Add(item);
        });
    }
}

/// <summary>
/// The log entries the log overlay lists.
/// </summary>
public class UpdateOverlayLogVM
{
    public ObservableCollection<DataLog> FilteredLogsCollection { get; } = new();
}
