namespace DravaFen.Features.Nexus;

public interface INexusOverlay
{
}
