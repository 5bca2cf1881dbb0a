namespace SoldeNia.Core.Features.MAPI;

/// <summary>
/// The names of the receptions that the management server routes data to.
/// </summary>
public static class DataRoutingsManagerVM
{
    public const string AAPI = "AAPI";

    public const string StatusListener = "StatusListener";

    public const string ControlAPI = "ControlAPI";

    public const string ClientHubConnection = "ClientHubConnection";
}
