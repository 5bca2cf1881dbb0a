namespace SoldeNia.WPF.Infrastructure.Settings;

public static class Config
{
    /// <summary>
    /// The address of the cloud store that camera ROMs are downloaded from (appsettings.json).
    /// </summary>
    public static string S3Bucket { get; set; } = DravaFen.DravaFenInfo.Setting<string>(nameof(S3Bucket));
}
