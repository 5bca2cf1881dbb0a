namespace SoldeNia.WPF.Infrastructure.Settings;

public static class Config
{
    public static string S3Bucket { get; set; }
}
