namespace DravaFen.API.Interfaces;

public interface IAsyncPictureTaker
{
}
