namespace SoldeNia.Core.Features.MAPI;

/// <summary>
/// The messages of the management API.
/// </summary>
public static class MAPIMessages
{
    /// <summary>
    /// The commands the management server can drive on a client.
    /// </summary>
    public enum Commands
    {
        NEXUS_WRITELOG = 1
    }
}
