namespace SoldeNia.WPF.Infrastructure.Communication;

/// <summary>
/// A camera that announced itself on the network: its instance name and address.
/// </summary>
public class CameraInfo
{
    public string Name { get; init; }

    public string IPAddress { get; init; }
}
