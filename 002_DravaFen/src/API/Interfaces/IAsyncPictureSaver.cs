namespace DravaFen.API.Interfaces;

public interface IAsyncPictureSaver
{
}
