namespace SoldeNia.WPF.Infrastructure.Communication;

/// <summary>
/// How the stills of the live feed are named: the file name pattern and the postfix after it.
/// </summary>
public class PictureURIPathSource
{
    public string Directory { get; set; }

    public string FilenamePattern { get; set; } = "${yyyy}${MM}${dd}${HH}${mm}${ss}";

    public string ImagePostfix { get; set; } = "live";
}
