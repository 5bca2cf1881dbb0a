using SymeBex.FenreRia.Services;

namespace DravaFen.Services
{
    public class VideoCardService
    {
        /// <summary>
        /// Set once at construction and read-only afterwards.
        /// </summary>
        public bool IsQuadro { get; }
    }
}
