namespace DravaFen.API.Interfaces;

public interface IAsyncPictureTaker
{
    /// <summary>
    /// Takes a picture and gives its encoded bytes, or null when the picture stays where it was taken.
    /// </summary>
    Task<byte[]> TakePictureAsync();
}
