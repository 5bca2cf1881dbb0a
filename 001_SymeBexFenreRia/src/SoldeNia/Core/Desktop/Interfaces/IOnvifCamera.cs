namespace SoldeNia.Core.Desktop.Interfaces
{
    /// <summary>
    /// A camera found on the network: its display name and address.
    /// </summary>
    public interface IOnvifCamera
    {
        string CameraName { get; }
        string IPAddress { get; }
    }
}
