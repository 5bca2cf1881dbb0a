using System.IO;
using System.Text;

namespace SoldeNia.WPF.Features.DataLogging;

/// <summary>
/// Writes the data log's entries as a YAML file under the write path, named by the prefix and the
/// time logging began, until it is cancelled.
/// </summary>
public class DataLogger
{
    private readonly DataLoggingService dataLoggingService;
    private readonly CancellationTokenSource cancellation = new();
    private readonly object sync = new();
    private FileInfo file;

    public DataLogger(DataLoggingService dataLoggingService)
    {
        this.dataLoggingService = dataLoggingService;
    }

    public event EventHandler<FileInfo> LogFileCreated;

    public string WritePath { get; set; }

    public string PrefixName { get; set; }

    public bool IsLogging => !string.IsNullOrEmpty(Folder) && !cancellation.IsCancellationRequested;

    /// <summary>
    /// The data logging service's folder (where the recordings go) when it has one, else the write
    /// path.
    /// </summary>
    private string Folder => dataLoggingService.Directory?.FullName ?? WritePath;

    /// <summary>
    /// Writes the file again from every entry of the log.
    /// </summary>
    public void UpdateLogList()
    {
        var yaml = new StringBuilder();
        lock (sync)
        {
            if (!IsLogging)
            {
                return;
            }
            foreach (DataLog log in dataLoggingService.LoggerList.ToArray())
            {
                string dash = "- ";
                foreach (var property in typeof(DataLog).GetProperties())
                {
                    if (property.GetValue(log) is { } value && value.ToString() is { Length: > 0 } text)
                    {
                        yaml.Append(dash).Append(property.Name).Append(": '").Append(text.Replace("'", "''")).Append("'\n");
                        dash = "  ";
                    }
                }
            }
            string folder = Path.GetFullPath(Folder);
            bool created = file?.DirectoryName != folder;
            if (created)
            {
                Directory.CreateDirectory(folder);
                string name = string.IsNullOrEmpty(PrefixName) ? "" : PrefixName + "_";
                file = new FileInfo(Path.Combine(folder, $"{name}{DateTime.Now:yyyyMMdd_HHmmss}.yml"));
            }
            File.WriteAllText(file.FullName, yaml.ToString());
            if (created)
            {
                LogFileCreated?.Invoke(this, file);
            }
        }
    }

    /// <summary>
    /// Stops logging, once the write in progress is done.
    /// </summary>
    public void CancelToken()
    {
        lock (sync)
        {
            cancellation.Cancel();
        }
    }
}
