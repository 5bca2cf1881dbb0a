namespace SoldeNia.WPF.Shared.Stage;

/// <summary>
/// The directory and file name templates a camera starts from, in the program's ${field} form: a
/// folder a day, and recordings and stills named as the topside recorder and stills name theirs.
/// </summary>
public static class StageConstants
{
    public static string RD => "${yyyy}${MM}${dd}";

    public static string RF => "${yyyy}${MM}${dd}${HH}${mm}${ss}${fff}";

    public static string SD => "${yyyy}${MM}${dd}";

    public static string SF => "${HH}${mm}${ss}_${fff}";
}
