namespace SymeBex.FenreRia.Interfaces
{
    /// <summary>
    /// A channel's preview that the Nexus overlay can be drawn on.
    /// </summary>
    public interface INexusPreview
    {
    }
}
