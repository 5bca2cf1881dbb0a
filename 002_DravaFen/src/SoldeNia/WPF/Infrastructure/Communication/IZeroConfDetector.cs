namespace SoldeNia.WPF.Infrastructure.Communication;

/// <summary>
/// Finds the instances of a zero-conf (mDNS) service type on the local network.
/// </summary>
public interface IZeroConfDetector
{
    /// <summary>
    /// Asks for the service type, such as "_rtsp._tcp", and returns the instances that answered within the listen time.
    /// </summary>
    Task<IReadOnlyList<CameraInfo>> BrowseAsync(string serviceType, TimeSpan listenTime);
}
