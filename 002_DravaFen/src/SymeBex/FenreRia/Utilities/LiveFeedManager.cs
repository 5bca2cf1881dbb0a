using DravaFen.Features.Nexus;
using SoldeNia.WPF.Infrastructure.Communication;

namespace SymeBex.FenreRia.Utilities;

/// <summary>
/// The live feed: the live data (date, time, telemetry position and data) that the data server
/// receives as lines "date,time,lat,lon,data", and where the feed's JPG stills are kept.
/// </summary>
public class LiveFeedManager
{
    public delegate void DataChangedHandler(string date, string time, string telemLat, string telemLon, string liveData);

    public static LiveFeedManager Instance { get; } = new();

    public event DataChangedHandler OnDataChanged;

    /// <summary>
    /// The control API of the management server, which an independent feed reports to.
    /// </summary>
    public string AAPIBaseURI { get; set; }

    /// <summary>
    /// On unless turned off: the program launches the data server at start and stops it on close,
    /// and the data TCP server answers with what it receives.
    /// </summary>
    public bool EnableDataServer { get; set; } = true;

    /// <summary>
    /// Whether the feed stands without a data server of its own.
    /// </summary>
    public bool IsIndependent { get; set; }

    public bool DateIsPreReleaseActive { get; set; }

    /// <summary>
    /// The port of the data server; 0 takes a free one.
    /// </summary>
    public int DataServerPort { get; set; } = 5002;

    public NexusTCPServer DataServer { get; private set; }

    public string JPGDirectory { get; private set; }

    public string JPGNamePattern { get; private set; }

    public PictureURIPathSource PathSource { get; private set; }

    public void InitJPGStart(string directory, string namePattern, PictureURIPathSource pathSource)
    {
        JPGDirectory = directory;
        JPGNamePattern = namePattern;
        PathSource = pathSource;
    }

    public void LaunchDataServer()
    {
        DataServer = new NexusTCPServer("", DataServerPort);
        DataServer.DataReceived += (s, line) =>
        {
            string[] fields = line.Split(',', 5);
            if (fields.Length == 5)
            {
                OnDataChanged?.Invoke(fields[0], fields[1], fields[2], fields[3], fields[4]);
            }
        };
    }
}
