namespace DravaFen.API.Interfaces;

public interface IInspectionFramegrabService
{
    event EventHandler<string> FramegrabTaken;

    /// <summary>
    /// Grabs a still of the preview under the service's path templates.
    /// </summary>
    Task TakeFramegrabAsync(SymeBex.FenreRia.Interfaces.IFramegrabbable preview);
}
