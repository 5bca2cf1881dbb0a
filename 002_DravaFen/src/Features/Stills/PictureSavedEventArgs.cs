/*
 * Reports one saved still: its file and the channel Id of the path service used.
 */
using System.IO;

namespace DravaFen.Features.Stills
{
    public record PictureSavedEventArgs
    {
        public FileInfo SavedFile { get; init; }
        public int ChannelNumber { get; init; }
    }
}
