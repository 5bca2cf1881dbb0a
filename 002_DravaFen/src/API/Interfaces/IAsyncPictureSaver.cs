using System.IO;

namespace DravaFen.API.Interfaces;

public interface IAsyncPictureSaver
{
    /// <summary>
    /// Writes the picture to the path, in the format that its extension names.
    /// </summary>
    Task<FileInfo> SavePictureAsync(byte[] picture, string path);
}
