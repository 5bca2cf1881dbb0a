namespace DravaFen.Features.Nexus;

/// <summary>
/// A channel's overlay that a Nexus server fills with its fields.
/// </summary>
public interface INexusOverlay
{
    string ChannelName { get; }

    void SetOverlayFields(IEnumerable<NexusServer.OverlayField> fields);
}
