namespace SymeBex.FenreRia.Interfaces
{
    /// <summary>
    /// A view of a video input that stills can be grabbed from.
    /// </summary>
    public interface IFramegrabbable
    {
    }
}
