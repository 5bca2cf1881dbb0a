using System.IO;
using System.Text.Json;
using DravaFen.Features.MSAL;

namespace DravaFen;

/// <summary>
/// The servers the program talks to. They are read from appsettings.json beside the program, so a
/// deployment (or the stand-ins of stubs/Servers) points them elsewhere; a test sets them.
/// </summary>
public class DravaFenInfo
{
    private static readonly JsonElement Settings = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "appsettings.json"))).RootElement;

    /// <summary>
    /// The program's name, as the window title and the management server show it.
    /// </summary>
    public static string ClientName => nameof(DravaFen);

    /// <summary>
    /// The program's version (its assembly's).
    /// </summary>
    public string Version => new ApplicationInfo().Version;

    /// <summary>
    /// The management server (MAPI) is reached at EdgeServiceProtocol + EdgeServiceUri : EdgeServicePort.
    /// </summary>
    public static string EdgeServiceProtocol { get; set; } = Setting<string>(nameof(EdgeServiceProtocol));

    public static string EdgeServiceUri { get; set; } = Setting<string>(nameof(EdgeServiceUri));

    public static int EdgeServicePort { get; set; } = Setting<int>(nameof(EdgeServicePort));

    /// <summary>
    /// The port of this program's own API, which the management server is told.
    /// </summary>
    public static int API_PORT { get; set; } = Setting<int>(nameof(API_PORT));

    public static Uri LicenseServer { get; set; } = Setting<Uri>(nameof(LicenseServer));

    public static Uri ActivationServer { get; set; } = Setting<Uri>(nameof(ActivationServer));

    public static Uri ValidationServer { get; set; } = Setting<Uri>(nameof(ValidationServer));

    /// <summary>
    /// The identity provider that users sign in to, and its Graph endpoint.
    /// </summary>
    public static AzureADConfig AzureAD { get; set; } = Setting<AzureADConfig>("AzureAD");

    public static MSGraphApiConfig MSGraph { get; set; } = Setting<MSGraphApiConfig>("MSGraph");

    /// <summary>
    /// The section of appsettings.json under the name, bound by property name; default when absent.
    /// </summary>
    public static T Setting<T>(string name) => Settings.TryGetProperty(name, out JsonElement value) ? value.Deserialize<T>() : default;
}
