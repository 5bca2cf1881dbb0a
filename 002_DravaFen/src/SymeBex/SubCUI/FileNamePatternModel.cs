namespace SymeBex.SubCUI;

/// <summary>
/// A report file name pattern and the prefix that alternate DVR output file names are parsed with.
/// </summary>
public class FileNamePatternModel
{
    public FileNamePatternModel(string pattern, string alternatePrefix)
    {
        Pattern = pattern;
        AlternatePrefix = alternatePrefix;
    }

    /// <summary>
    /// The pattern that output reports are named with.
    /// </summary>
    public static FileNamePatternModel OutputReportNamePattern { get; set; }

    public string Pattern { get; }

    public string AlternatePrefix { get; }
}
