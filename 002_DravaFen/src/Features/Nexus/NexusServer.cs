namespace DravaFen.Features.Nexus;

public class NexusServer
{
    public class OverlayField
    {
    }
}
