namespace SoldeNia.WPF.Features.DataLogging;

public class DataLoggingService
{
    /// <summary>
    /// The folder the data log is written to.
    /// </summary>
    public System.IO.DirectoryInfo Directory { get; set; }
}
