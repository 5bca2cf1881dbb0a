namespace DravaFen.Features.Nexus;

public class NexusServer
{
    /// <summary>
    /// A value the Nexus server sends for the overlay, under its key, with the label it shows with.
    /// </summary>
    public class OverlayField
    {
        public string Key { get; set; }

        public string Label { get; set; }

        public string Value { get; set; }
    }
}
