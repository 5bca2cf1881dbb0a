namespace DravaFen.API.Interfaces;

public interface IInspectionFramegrabService
{
}
