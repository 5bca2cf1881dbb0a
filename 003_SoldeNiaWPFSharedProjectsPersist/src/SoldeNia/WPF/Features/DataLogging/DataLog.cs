namespace SoldeNia.WPF.Features.DataLogging;

/// <summary>
/// One data log entry: the timestamped data the project database keeps, and the columns the
/// on-screen log list and log file show.
/// </summary>
public class DataLog
{
    public DataLog()
    {
    }

    public DataLog(DateTimeOffset timestamp, string data)
    {
        Timestamp = timestamp;
        Data = data;
    }

    public DateTimeOffset Timestamp { get; }

    public string Data { get; } = string.Empty;

    public int ID { get; set; }

    public string TimeString { get; set; }

    public string DateString { get; set; }

    public bool ConfigInput { get; set; }

    public string SleuthScore { get; set; }

    public string BackupDescription { get; set; }

    public string VideoType { get; set; }

    public string ProvidedValue { get; set; }

    public string DataType { get; set; }

    public string BodyCamTime { get; set; }

    public string TimeUTC { get; set; }

    /// <summary>
    /// Stamped only while the data logger is logging.
    /// </summary>
    public string SleuthTime { get; set; }
}
