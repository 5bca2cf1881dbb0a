namespace SymeBex.FenreRia.Interfaces
{
    /// <summary>
    /// A view of a video input that stills can be grabbed from.
    /// </summary>
    public interface IFramegrabbable
    {
        /// <summary>
        /// The current frame as a PNG picture.
        /// </summary>
        Task<byte[]> TakeFramegrabAsync();
    }
}
