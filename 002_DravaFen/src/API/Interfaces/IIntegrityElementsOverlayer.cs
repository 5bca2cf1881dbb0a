namespace DravaFen.API.Interfaces;

public interface IIntegrityElementsOverlayer
{
}
